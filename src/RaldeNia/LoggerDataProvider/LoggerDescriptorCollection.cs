/*
 * Holds LoggerDescriptor items in a CollectionBase list; code in this assembly can add, remove or
 * clear them, while outside callers only read by index.
 */
using System.Collections;

namespace RaldeNia.LoggerDataProvider {
	public class LoggerDescriptorCollection : CollectionBase {

		/// <summary>
		/// Returns the index at which the item was stored.
		/// </summary>
		internal int Add(LoggerDescriptor logger) {
			return List.Add(logger);
		}
		internal void Clear() {
			List.Clear();
		}
		internal void Remove(LoggerDescriptor logger) {
			List.Remove(logger);
		}
		internal void RemoveAt(int index) {
			List.RemoveAt(index);
		}
		public LoggerDescriptor this[int index] {
			get { return (LoggerDescriptor) List[index]; }
		}
	}
}
