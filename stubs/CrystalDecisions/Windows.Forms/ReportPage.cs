// Stand-in for SAP Crystal Reports, written from the program's calls (not the real library).

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;

using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
	/// <summary>
	/// Draws a report's single page at 96 dpi: the layout name as a title, the TestHeader text
	/// fields, ChartImage1, the MeterHeader statistics and ChartImage2 to ChartImage5. The page
	/// has the report's paper size and grows when the content does not fit.
	/// </summary>
	internal static class ReportPage
	{
		private const int Dpi = 96;
		private const int Gap = 12;

		/// <summary>Renders the page of a report source; never throws.</summary>
		public static Bitmap Render(object source)
		{
			try
			{
				return RenderCore(source);
			}
			catch (Exception ex)
			{
				return RenderMessage("The report could not be drawn: " + ex.Message);
			}
		}

		private static Bitmap RenderCore(object source)
		{
			ReportDocument report = source as ReportDocument;
			// Only a ReportDocument is drawn here; any other source gives a notice page. The real
			// viewer also accepts other sources, such as a string path to a report file, which it
			// loads and shows.
			if (report == null)
				return RenderMessage("This report source is not supported: " + source.GetType().FullName);

			PrintOptions options = report.PrintOptions;
			int pageWidth = options.PageWidth * Dpi / 1440;
			int pageHeight = options.PageHeight * Dpi / 1440;
			int margin = PrintOptions.Margin * Dpi / 1440;

			List<Image> images = ReadImages(report.Data);
			try
			{
				int contentWidth = pageWidth - 2 * margin;
				foreach (Image image in images)
				{
					if (image != null)
						contentWidth = Math.Max(contentWidth, image.Width);
				}
				pageWidth = contentWidth + 2 * margin;

				// Measure first on a scratch bitmap, then draw on a page of the needed height.
				int bottom;
				using (Bitmap scratch = new Bitmap(1, 1))
				using (Graphics g = Graphics.FromImage(scratch))
				{
					bottom = Draw(g, report, images, margin, contentWidth);
				}
				// The page grows taller so that all the content fits on one page. Crystal Reports
				// instead lays out the report's designed sections and splits long content across
				// several pages.
				pageHeight = Math.Max(pageHeight, bottom + margin);

				Bitmap page = new Bitmap(pageWidth, pageHeight);
				page.SetResolution(Dpi, Dpi);
				using (Graphics g = Graphics.FromImage(page))
				{
					g.Clear(Color.White);
					Draw(g, report, images, margin, contentWidth);
				}
				return page;
			}
			finally
			{
				foreach (Image image in images)
				{
					if (image != null)
						image.Dispose();
				}
			}
		}

		/// <summary>A small page that shows only a message.</summary>
		private static Bitmap RenderMessage(string message)
		{
			Bitmap page = new Bitmap(640, 160);
			using (Graphics g = Graphics.FromImage(page))
			using (Font font = new Font(FontFamily.GenericSansSerif, 10f))
			{
				g.Clear(Color.White);
				g.DrawString(message, font, Brushes.Black, new RectangleF(24, 24, 592, 112));
			}
			return page;
		}

		/// <summary>Draws the content from the top margin and returns its bottom.</summary>
		private static int Draw(Graphics g, ReportDocument report, List<Image> images, int margin, int width)
		{
			// Which content appears is fixed by table and column names in this stub: TestHeader,
			// MeterHeader and the chart image columns. Crystal Reports takes what it shows, and
			// where, from the report's own designed layout.
			DataSet data = report.Data;
			DataRow header = FirstRow(data, "TestHeader");
			DataTable meters = data == null ? null : data.Tables["MeterHeader"];
			int y = margin;

			using (Font titleFont = new Font(FontFamily.GenericSansSerif, 16f, FontStyle.Bold, GraphicsUnit.Point))
			using (Font boldFont = new Font(FontFamily.GenericSansSerif, 8.5f, FontStyle.Bold, GraphicsUnit.Point))
			using (Font font = new Font(FontFamily.GenericSansSerif, 8.5f, FontStyle.Regular, GraphicsUnit.Point))
			{
				string title = report.LayoutName;
				if (String.IsNullOrEmpty(title))
					title = "Report";
				y = DrawText(g, title, titleFont, margin, y, width);
				g.DrawLine(Pens.Gray, margin, y + 2, margin + width, y + 2);
				y += Gap;

				if (data == null)
				{
					y = DrawText(g, "No data is bound to this report.", font, margin, y, width);
					return y;
				}

				if (header != null)
					y = DrawFields(g, header, boldFont, font, margin, y, width);

				y = DrawImages(g, images, 0, 1, margin, y, width);

				if (meters != null)
					y = DrawStatistics(g, meters, boldFont, font, margin, y, width);

				y = DrawImages(g, images, 1, images.Count - 1, margin, y, width);
			}
			return y;
		}

		/// <summary>Draws wrapped text and returns the y below it.</summary>
		private static int DrawText(Graphics g, string text, Font font, int x, int y, int width)
		{
			SizeF size = g.MeasureString(text, font, width);
			g.DrawString(text, font, Brushes.Black, new RectangleF(x, y, width, size.Height + 1));
			return y + (int)Math.Ceiling(size.Height);
		}

		/// <summary>Draws the non-empty text fields of the header row as label and value.</summary>
		private static int DrawFields(Graphics g, DataRow row, Font labelFont, Font font, int x, int y, int width)
		{
			List<string> labels = new List<string>();
			List<string> values = new List<string>();
			foreach (DataColumn column in row.Table.Columns)
			{
				if (column.DataType != typeof(string) || row.IsNull(column))
					continue;
				string value = ((string)row[column]).Trim();
				if (value.Length == 0)
					continue;
				labels.Add(SplitWords(column.ColumnName));
				values.Add(value);
			}
			if (labels.Count == 0)
				return y;

			int labelWidth = 0;
			foreach (string label in labels)
				labelWidth = Math.Max(labelWidth, (int)Math.Ceiling(g.MeasureString(label, labelFont).Width));
			labelWidth = Math.Min(labelWidth + Gap, width / 3);
			int valueWidth = width - labelWidth;

			for (int i = 0; i < labels.Count; ++i)
			{
				int labelBottom = DrawText(g, labels[i], labelFont, x, y, labelWidth - 4);
				int valueBottom = DrawText(g, values[i], font, x + labelWidth, y, valueWidth);
				y = Math.Max(labelBottom, valueBottom) + 2;
			}
			return y + Gap;
		}

		/// <summary>
		/// Draws the meter statistics as a grid: one line per statistic, one column per meter.
		/// Statistics with no value for any meter are left out.
		/// </summary>
		private static int DrawStatistics(Graphics g, DataTable meters, Font boldFont, Font font, int x, int y, int width)
		{
			List<DataRow> rows = new List<DataRow>();
			foreach (DataRow row in meters.Rows)
			{
				if (row.RowState != DataRowState.Deleted)
					rows.Add(row);
			}
			if (rows.Count == 0)
				return y;

			List<DataColumn> statistics = new List<DataColumn>();
			foreach (DataColumn column in meters.Columns)
			{
				if (column.ColumnName == "TestId" || column.ColumnName == "MeterType" || column.DataType == typeof(byte[]))
					continue;
				foreach (DataRow row in rows)
				{
					if (!row.IsNull(column))
					{
						statistics.Add(column);
						break;
					}
				}
			}
			if (statistics.Count == 0)
				return y;

			y = DrawText(g, "Statistics", boldFont, x, y, width) + 4;

			int lineHeight = (int)Math.Ceiling(g.MeasureString("Ag", font).Height) + 4;
			int labelWidth = 0;
			foreach (DataColumn column in statistics)
				labelWidth = Math.Max(labelWidth, (int)Math.Ceiling(g.MeasureString(SplitWords(column.ColumnName), font).Width));
			labelWidth += Gap;
			int cellWidth = Math.Min(120, Math.Max(40, (width - labelWidth) / rows.Count));
			int tableWidth = labelWidth + cellWidth * rows.Count;

			StringFormat right = new StringFormat();
			right.Alignment = StringAlignment.Far;
			right.Trimming = StringTrimming.EllipsisCharacter;
			right.FormatFlags = StringFormatFlags.NoWrap;
			try
			{
				using (Brush headerBrush = new SolidBrush(Color.FromArgb(232, 232, 232)))
				{
					g.FillRectangle(headerBrush, x, y, tableWidth, lineHeight);
				}
				for (int i = 0; i < rows.Count; ++i)
				{
					object type = rows[i].Table.Columns.Contains("MeterType") ? rows[i]["MeterType"] : null;
					string name = type == null || type == DBNull.Value ? "Meter " + (i + 1) : "Meter " + type;
					g.DrawString(name, boldFont, Brushes.Black,
						new RectangleF(x + labelWidth + i * cellWidth, y + 2, cellWidth - 4, lineHeight - 2), right);
				}
				int top = y;
				y += lineHeight;

				foreach (DataColumn column in statistics)
				{
					g.DrawString(SplitWords(column.ColumnName), font, Brushes.Black, x + 2, y + 2);
					for (int i = 0; i < rows.Count; ++i)
					{
						g.DrawString(DataSheetFormat(rows[i][column]), font, Brushes.Black,
							new RectangleF(x + labelWidth + i * cellWidth, y + 2, cellWidth - 4, lineHeight - 2), right);
					}
					y += lineHeight;
					g.DrawLine(Pens.LightGray, x, y, x + tableWidth, y);
				}
				g.DrawRectangle(Pens.Gray, x, top, tableWidth, y - top);
			}
			finally
			{
				right.Dispose();
			}
			return y + Gap;
		}

		/// <summary>Draws images at their own size, side by side while they fit the width.</summary>
		private static int DrawImages(Graphics g, List<Image> images, int first, int count, int x, int y, int width)
		{
			int left = x;
			int lineBottom = y;
			for (int i = first; i < first + count && i < images.Count; ++i)
			{
				Image image = images[i];
				if (image == null)
					continue;
				if (left > x && left + image.Width > x + width)
				{
					left = x;
					y = lineBottom + Gap;
				}
				g.DrawImage(image, new Rectangle(left, y, image.Width, image.Height));
				left += image.Width + Gap;
				lineBottom = Math.Max(lineBottom, y + image.Height);
			}
			return lineBottom > y ? lineBottom + Gap : y;
		}

		/// <summary>Reads ChartImage1 to ChartImage5 of the header row; unreadable ones are null.</summary>
		private static List<Image> ReadImages(DataSet data)
		{
			List<Image> images = new List<Image>();
			DataRow header = FirstRow(data, "TestHeader");
			for (int i = 1; i <= 5; ++i)
			{
				string name = "ChartImage" + i;
				byte[] bytes = header != null && header.Table.Columns.Contains(name) ? header[name] as byte[] : null;
				images.Add(ReadImage(bytes));
			}
			return images;
		}

		/// <summary>Decodes image bytes (BMP, PNG...) into a bitmap that owns its pixels.</summary>
		private static Image ReadImage(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0)
				return null;
			try
			{
				using (MemoryStream stream = new MemoryStream(bytes))
				using (Image image = Image.FromStream(stream))
				{
					return new Bitmap(image);
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static DataRow FirstRow(DataSet data, string tableName)
		{
			if (data == null || !data.Tables.Contains(tableName))
				return null;
			foreach (DataRow row in data.Tables[tableName].Rows)
			{
				if (row.RowState != DataRowState.Deleted)
					return row;
			}
			return null;
		}

		private static string DataSheetFormat(object value)
		{
			if (value is float)
				return ((float)value).ToString("G5");
			if (value is double)
				return ((double)value).ToString("G5");
			return value == null || value == DBNull.Value ? String.Empty : value.ToString();
		}

		/// <summary>"MaterialDescription" becomes "Material Description".</summary>
		private static string SplitWords(string name)
		{
			StringBuilder text = new StringBuilder(name.Length + 4);
			for (int i = 0; i < name.Length; ++i)
			{
				if (i > 0 && Char.IsUpper(name[i]) && Char.IsLower(name[i - 1]))
					text.Append(' ');
				text.Append(name[i]);
			}
			return text.ToString();
		}
	}
}
