using System;

namespace AlveTra.AutoAnalysis.Document
{
	/// <summary>
	/// What the import from Excel dialog hands to a new document: the readings in ms and V, the
	/// test type and date, and the conditions in tenths.
	/// </summary>
	public class DocumentImportData
	{
		public int[] TimeData;
		public int[] VoltageData;
		public DocumentType TestType;
		public DateTime TestDateTime;
		public int Temperature;
		public int Humidity;
	}
}
