// Stand-in for SAP Crystal Reports, written from the program's calls (not the real library).

using System;
using System.Data;
using System.Globalization;
using System.IO;

namespace CrystalDecisions.CrystalReports.Engine
{
	/// <summary>
	/// Writes a data set as tab-separated text, table after table.
	/// </summary>
	internal static class DataSheetWriter
	{
		/// <summary>Writes the title, then every table; a null data set writes only the title.</summary>
		public static void Write(TextWriter writer, string title, DataSet data)
		{
			if (!String.IsNullOrEmpty(title))
			{
				writer.WriteLine(Cell(title));
				writer.WriteLine();
			}
			if (data == null)
				return;

			foreach (DataTable table in data.Tables)
			{
				writer.WriteLine(Cell(table.TableName));
				if (table.Rows.Count == 1)
				{
					DataRow row = table.Rows[0];
					foreach (DataColumn column in table.Columns)
					{
						if (IsText(column))
							writer.WriteLine(Cell(column.ColumnName) + "\t" + Format(row[column]));
					}
				}
				else
				{
					string line = null;
					foreach (DataColumn column in table.Columns)
					{
						if (IsText(column))
							line = line == null ? Cell(column.ColumnName) : line + "\t" + Cell(column.ColumnName);
					}
					writer.WriteLine(line);

					foreach (DataRow row in table.Rows)
					{
						if (row.RowState == DataRowState.Deleted)
							continue;
						line = null;
						foreach (DataColumn column in table.Columns)
						{
							if (IsText(column))
								line = line == null ? Format(row[column]) : line + "\t" + Format(row[column]);
						}
						writer.WriteLine(line);
					}
				}
				writer.WriteLine();
			}
		}

		/// <summary>Whether a column holds values that can be written as text.</summary>
		private static bool IsText(DataColumn column)
		{
			return column.DataType != typeof(byte[]);
		}

		/// <summary>Formats a value for the current culture, so a spreadsheet reads numbers.</summary>
		internal static string Format(object value)
		{
			if (value == null || value == DBNull.Value)
				return String.Empty;
			if (value is float)
				return ((float)value).ToString("G7", CultureInfo.CurrentCulture);
			if (value is double)
				return ((double)value).ToString("G15", CultureInfo.CurrentCulture);
			IFormattable formattable = value as IFormattable;
			string text = formattable != null
				? formattable.ToString(null, CultureInfo.CurrentCulture)
				: value.ToString();
			return Cell(text);
		}

		/// <summary>Replaces tabs and line breaks, which would split the cell.</summary>
		private static string Cell(string text)
		{
			return text.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
		}
	}
}
