using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace AlveTra.AutoAnalysis.Import
{
	/// <summary>
	/// The import dialog's part that talks to Excel.
	/// </summary>
	public partial class ImportFromExcelForm
	{
		/// <summary>
		/// Excel, started on first use; closing its workbook closes this dialog.
		/// </summary>
		private Excel.Application ExcelApplication
		{
			get
			{
				if (_excelApp == null)
				{
					_excelApp = new Excel.Application();
					_excelApp.WorkbookBeforeClose += excelApp_WorkbookBeforeClose;
				}
				return _excelApp;
			}
		}

		private int[] GetDataArray(float factor, out string rangeStr)
		{
			// Clear string.
			rangeStr = String.Empty;
			
			// Try to convert selection.
			Excel.Range range = _excelApp.Selection as Excel.Range;
			// A selection that is not a cell range yields null with no message.
			if (range != null)
			{
				// Only OneDimensional ranges are allowed.
				if (range.Areas.Count > 1)
				{
					ReportError("Multiple selections no allowed");
					return null;
				}
				
				// Check for one dimensional range.
				if ((range.Columns.Count != 1) && (range.Rows.Count != 1))
				{
					ReportError("Selected range must contain only one column or row");
					return null;
				}
				
				// Try to get data from selection.
				Array data = range.Cells.Value2 as Array;
				// Value2 of a single cell is a scalar, not an Array, so such a selection ends here
				// with null.
				if (data != null)
				{
					// One slot per cell; the loop fills them in selection order, so result[k] is
					// the k-th cell.
					int[] result = new int[data.Length];
					
					int i = 0;
					foreach(Object o in data)
					{
						// An empty cell rejects the whole selection, returning null with no
						// message.
						if (o != null)
						{
							try
							{
								// Only FormatException is turned into a message; parsing follows
								// the current culture's number format.
								float f = (float) Single.Parse(o.ToString());
								// The cast truncates toward zero, so with factor 1 the value 12.7
								// is stored as 12 and -0.5 as 0.
								result[i++] = (int) (f * factor);
							}
							catch (FormatException)
							{
								ReportError("Non numeric data encountered in selected range");
								return null;
							}
						}
						else
							return null;
					}
					
					// Get range.
					rangeStr = range.get_Address(0, 0, Excel.XlReferenceStyle.xlA1, null, null);
					
					return result;
				}
			}
			
			// Return null.
			return null;
		}
	}
}
