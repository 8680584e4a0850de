// Stand-in for SAP Crystal Reports, written from the program's calls (not the real library).

using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;

using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
	/// <summary>
	/// A report: a layout name, page setup and a private copy of the data set bound to it.
	/// The layout file itself is not read.
	/// </summary>
	public class ReportDocument : Component
	{
		private string _layoutName;
		private bool _isLoaded;
		private DataSet _data;
		private PrintOptions _printOptions;
		private ReportDefinition _reportDefinition;

		/// <summary>Creates an empty report.</summary>
		public ReportDocument()
		{
		}

		/// <summary>True once Load has been called.</summary>
		public bool IsLoaded
		{
			get { return _isLoaded; }
		}

		/// <summary>Page setup of the report.</summary>
		public PrintOptions PrintOptions
		{
			get
			{
				if (_printOptions == null)
					_printOptions = new PrintOptions();
				return _printOptions;
			}
		}

		/// <summary>Layout of the report.</summary>
		public ReportDefinition ReportDefinition
		{
			get
			{
				if (_reportDefinition == null)
					_reportDefinition = new ReportDefinition();
				return _reportDefinition;
			}
		}

		/// <summary>
		/// Remembers the layout's name, the file name without extension. The file need not
		/// exist.
		/// </summary>
		public void Load(string filename)
		{
			if (String.IsNullOrEmpty(filename))
				throw new ArgumentNullException("filename");

			_layoutName = NameWithoutExtension(filename);
			_isLoaded = true;
		}

		/// <summary>
		/// Binds a copy of the data set, so later changes to the caller's data set do not
		/// reach the report. Null unbinds.
		/// </summary>
		public void SetDataSource(DataSet dataSet)
		{
			DataSet old = _data;
			_data = dataSet == null ? null : dataSet.Copy();
			if (old != null)
				old.Dispose();
		}

		/// <summary>
		/// Writes the bound data to a file. Excel writes tab-separated text (UTF-8): each
		/// single-row table as name/value lines, other tables as a header line and one line
		/// per row. Image (byte array) columns are left out.
		/// </summary>
		public void ExportToDisk(ExportFormatType formatType, string fileName)
		{
			if (String.IsNullOrEmpty(fileName))
				throw new ArgumentNullException("fileName");
			if (formatType != ExportFormatType.Excel)
				throw new NotSupportedException("Export format " + formatType + " is not supported.");

			using (StreamWriter writer = new StreamWriter(fileName, false, new UTF8Encoding(true)))
			{
				writer.NewLine = "\r\n";
				DataSheetWriter.Write(writer, LayoutName, _data);
			}
		}

		/// <summary>Name of the layout, from Load or from the report class; may be null.</summary>
		internal string LayoutName
		{
			get { return _layoutName ?? DefaultLayoutName; }
		}

		/// <summary>Layout name used before Load.</summary>
		internal virtual string DefaultLayoutName
		{
			get { return null; }
		}

		/// <summary>The bound copy of the data, or null.</summary>
		internal DataSet Data
		{
			get { return _data; }
		}

		/// <summary>File name without folder and extension; accepts both kinds of slash.</summary>
		internal static string NameWithoutExtension(string path)
		{
			if (path == null)
				return null;
			int slash = Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
			string name = path.Substring(slash + 1);
			int dot = name.LastIndexOf('.');
			return dot > 0 ? name.Substring(0, dot) : name;
		}

		/// <summary>Releases the bound data.</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _data != null)
			{
				_data.Dispose();
				_data = null;
			}
			base.Dispose(disposing);
		}
	}
}
