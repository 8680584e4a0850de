// Stand-in for SAP Crystal Reports, written from the program's calls (not the real library).

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Windows.Forms
{
	/// <summary>
	/// Shows one page of a ReportDocument in a scrollable panel under a small toolbar, and
	/// exports or prints it. Setters and the constructor never throw.
	/// </summary>
	public class CrystalReportViewer : UserControl
	{
		private const string Caption = "Report";
		private const int PageGap = 12;
		private const int ZoomPageWidth = 1;
		private const int ZoomWholePage = 2;

		private static readonly int[] ZoomChoices = { ZoomPageWidth, ZoomWholePage, 50, 75, 100, 150, 200 };

		private readonly ToolStrip _toolStrip;
		private readonly ToolStripButton _refreshButton;
		private readonly ToolStripComboBox _zoomBox;
		private readonly Panel _scrollPanel;
		private readonly PageCanvas _canvas;

		private object _reportSource;
		private Bitmap _page;
		private int _zoomLevel = 100;
		private bool _showRefreshButton = true;
		private bool _settingZoomBox;

		/// <summary>Creates an empty viewer.</summary>
		public CrystalReportViewer()
		{
			SuspendLayout();

			_canvas = new PageCanvas();
			_canvas.Visible = false;

			_scrollPanel = new Panel();
			_scrollPanel.AutoScroll = true;
			_scrollPanel.BackColor = SystemColors.AppWorkspace;
			_scrollPanel.Dock = DockStyle.Fill;
			_scrollPanel.Controls.Add(_canvas);
			_scrollPanel.Resize += delegate { LayoutPage(); };

			ToolStripButton printButton = new ToolStripButton("Print");
			printButton.ToolTipText = "Print the report";
			printButton.Click += delegate { PrintReport(); };

			ToolStripButton exportButton = new ToolStripButton("Export");
			exportButton.ToolTipText = "Save the report to a file";
			exportButton.Click += delegate { ExportReport(); };

			_refreshButton = new ToolStripButton("Refresh");
			_refreshButton.ToolTipText = "Draw the report again";
			_refreshButton.Click += delegate { RefreshReport(); };

			_zoomBox = new ToolStripComboBox();
			_zoomBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_zoomBox.ToolTipText = "Zoom";
			foreach (int level in ZoomChoices)
				_zoomBox.Items.Add(ZoomText(level));
			_zoomBox.SelectedIndexChanged += OnZoomBoxChanged;

			_toolStrip = new ToolStrip();
			_toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			_toolStrip.Dock = DockStyle.Top;
			_toolStrip.Items.AddRange(new ToolStripItem[] { printButton, exportButton, _refreshButton, new ToolStripSeparator(), _zoomBox });

			Controls.Add(_scrollPanel);
			Controls.Add(_toolStrip);
			UpdateZoomBox();

			ResumeLayout(false);
		}

		/// <summary>Index of the shown view; -1 for none. Kept only, as there is one view.</summary>
		public int ActiveViewIndex { get; set; }

		/// <summary>Whether clicking a group opens its details. Kept only: nothing drills down.</summary>
		public bool EnableDrillDown { get; set; }

		/// <summary>Whether a close button is shown. Kept only.</summary>
		public bool ShowCloseButton { get; set; }

		/// <summary>Whether a go-to-page button is shown. Kept only: there is one page.</summary>
		public bool ShowGotoPageButton { get; set; }

		/// <summary>Whether a group tree button is shown. Kept only.</summary>
		public bool ShowGroupTreeButton { get; set; }

		/// <summary>Whether a text search button is shown. Kept only.</summary>
		public bool ShowTextSearchButton { get; set; }

		/// <summary>Whether a parameter panel button is shown. Kept only.</summary>
		public bool ShowParameterPanelButton { get; set; }

		/// <summary>Width of the side tool panel. Kept only: there is no side panel.</summary>
		public int ToolPanelWidth { get; set; }

		/// <summary>Whether the toolbar shows the Refresh button.</summary>
		public bool ShowRefreshButton
		{
			get { return _showRefreshButton; }
			set
			{
				_showRefreshButton = value;
				_refreshButton.Available = value;
			}
		}

		/// <summary>
		/// The report shown: a ReportDocument draws its page, null empties the viewer, and any
		/// other object shows a notice.
		/// </summary>
		public object ReportSource
		{
			get { return _reportSource; }
			set
			{
				_reportSource = value;
				RenderPage();
			}
		}

		/// <summary>Draws the page again from the report's current data.</summary>
		public void RefreshReport()
		{
			RenderPage();
		}

		/// <summary>
		/// Scales the page: 1 fits the page width to the viewer, 2 fits the whole page, other
		/// values are percent (10 to 400).
		/// </summary>
		public void Zoom(int zoomLevel)
		{
			if (zoomLevel != ZoomPageWidth && zoomLevel != ZoomWholePage)
				zoomLevel = Math.Max(10, Math.Min(400, zoomLevel));
			_zoomLevel = zoomLevel;
			UpdateZoomBox();
			LayoutPage();
		}

		/// <summary>
		/// Asks for a file and saves the page as a PNG or BMP image or a rich text document, or
		/// the report's data as tab-separated text for a spreadsheet, by the chosen file type.
		/// </summary>
		public void ExportReport()
		{
			if (_page == null)
			{
				ShowMessage("There is no report to export.", MessageBoxIcon.Information);
				return;
			}

			ReportDocument report = _reportSource as ReportDocument;
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Title = "Export Report";
				dialog.Filter = "PNG image (*.png)|*.png|Bitmap image (*.bmp)|*.bmp|Rich Text Format (*.rtf)|*.rtf"
					+ (report != null ? "|Excel file, tab-separated text (*.xls)|*.xls" : String.Empty);
				dialog.FilterIndex = 1;
				dialog.AddExtension = true;
				dialog.OverwritePrompt = true;
				string name = report != null ? report.LayoutName : null;
				dialog.FileName = String.IsNullOrEmpty(name) ? "Report" : name;

				if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
					return;

				try
				{
					SaveTo(dialog.FileName, dialog.FilterIndex);
				}
				catch (Exception ex)
				{
					ShowMessage("The report could not be saved: " + ex.Message, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Prints the page, scaled to fit the paper. Without an installed printer it offers to
		/// save the page instead.
		/// </summary>
		public void PrintReport()
		{
			if (_page == null)
			{
				ShowMessage("There is no report to print.", MessageBoxIcon.Information);
				return;
			}

			int printers;
			try
			{
				printers = PrinterSettings.InstalledPrinters.Count;
			}
			catch (Exception)
			{
				printers = 0;
			}
			if (printers == 0)
			{
				DialogResult answer = MessageBox.Show(FindForm(),
					"No printer is installed on this computer.\n\nDo you want to save the report page to a file instead?",
					Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
				if (answer == DialogResult.Yes)
					ExportReport();
				return;
			}

			ReportDocument report = _reportSource as ReportDocument;
			using (PrintDocument document = new PrintDocument())
			using (PrintDialog dialog = new PrintDialog())
			{
				string name = report != null ? report.LayoutName : null;
				document.DocumentName = String.IsNullOrEmpty(name) ? Caption : name;
				document.DefaultPageSettings.Landscape = report != null && report.PrintOptions.IsLandscape;
				document.PrintPage += OnPrintPage;
				dialog.Document = document;
				dialog.UseEXDialog = true;
				if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
					return;

				try
				{
					document.Print();
				}
				catch (Exception ex)
				{
					ShowMessage("The report could not be printed: " + ex.Message, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>Writes the page (filter 1 PNG, 2 BMP, 3 RTF) or the data (4) to a file.</summary>
		internal void SaveTo(string fileName, int filterIndex)
		{
			switch (filterIndex)
			{
				case 2:
					_page.Save(fileName, ImageFormat.Bmp);
					break;
				case 3:
					SaveRichText(fileName);
					break;
				case 4:
					((ReportDocument)_reportSource).ExportToDisk(ExportFormatType.Excel, fileName);
					break;
				default:
					_page.Save(fileName, ImageFormat.Png);
					break;
			}
		}

		/// <summary>Writes a rich text document holding the page as a PNG picture at its size.</summary>
		private void SaveRichText(string fileName)
		{
			using (MemoryStream png = new MemoryStream())
			{
				_page.Save(png, ImageFormat.Png);
				// A picture's goal size is in twips; the page is drawn at 96 dpi, 15 twips a pixel.
				File.WriteAllText(fileName, "{\\rtf1\\ansi{\\pict\\pngblip\\picw" + _page.Width + "\\pich" + _page.Height
					+ "\\picwgoal" + _page.Width * 15 + "\\pichgoal" + _page.Height * 15 + "\n"
					+ BitConverter.ToString(png.ToArray()).Replace("-", String.Empty) + "}}", Encoding.ASCII);
			}
		}

		/// <summary>Releases the page image.</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				SetPage(null);
			base.Dispose(disposing);
		}

		private void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			Bitmap page = _page;
			if (page != null)
			{
				// The printer's graphics units are hundredths of an inch; the page is at 96 dpi.
				Rectangle bounds = e.MarginBounds;
				float scale = Math.Min(bounds.Width / (page.Width * 100f / 96f), bounds.Height / (page.Height * 100f / 96f));
				scale = Math.Min(scale, 1f) * 100f / 96f;
				e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				e.Graphics.DrawImage(page, bounds.Left, bounds.Top, page.Width * scale, page.Height * scale);
			}
			e.HasMorePages = false;
		}

		private void OnZoomBoxChanged(object sender, EventArgs e)
		{
			if (_settingZoomBox || _zoomBox.SelectedIndex < 0)
				return;
			Zoom(ZoomChoices[_zoomBox.SelectedIndex]);
		}

		/// <summary>Draws the page for the current source; null empties the viewer.</summary>
		private void RenderPage()
		{
			SetPage(_reportSource == null ? null : ReportPage.Render(_reportSource));
			LayoutPage();
		}

		private void SetPage(Bitmap page)
		{
			Bitmap old = _page;
			_page = page;
			_canvas.Page = page;
			if (old != null)
				old.Dispose();
		}

		/// <summary>Sizes and places the page for the zoom level, centred across the viewer.</summary>
		private void LayoutPage()
		{
			if (_page == null)
			{
				_canvas.Visible = false;
				return;
			}

			Size client = _scrollPanel.ClientSize;
			float scale;
			if (_zoomLevel == ZoomPageWidth)
				scale = (client.Width - 2 * PageGap - SystemInformation.VerticalScrollBarWidth) / (float)_page.Width;
			else if (_zoomLevel == ZoomWholePage)
				scale = Math.Min((client.Width - 2 * PageGap) / (float)_page.Width, (client.Height - 2 * PageGap) / (float)_page.Height);
			else
				scale = _zoomLevel / 100f;
			scale = Math.Max(scale, 0.1f);

			Size size = new Size(Math.Max(1, (int)(_page.Width * scale)), Math.Max(1, (int)(_page.Height * scale)));
			Point scroll = _scrollPanel.AutoScrollPosition;
			int left = Math.Max(PageGap, (client.Width - size.Width) / 2);
			_canvas.Bounds = new Rectangle(left + scroll.X, PageGap + scroll.Y, size.Width, size.Height);
			_canvas.Visible = true;
			_scrollPanel.AutoScrollMinSize = new Size(size.Width + 2 * PageGap, size.Height + 2 * PageGap);
			_canvas.Invalidate();
		}

		private void UpdateZoomBox()
		{
			_settingZoomBox = true;
			try
			{
				_zoomBox.SelectedIndex = Array.IndexOf(ZoomChoices, _zoomLevel);
				if (_zoomBox.SelectedIndex < 0)
					_zoomBox.Text = ZoomText(_zoomLevel);
			}
			finally
			{
				_settingZoomBox = false;
			}
		}

		private static string ZoomText(int level)
		{
			if (level == ZoomPageWidth)
				return "Page width";
			if (level == ZoomWholePage)
				return "Whole page";
			return level + "%";
		}

		private void ShowMessage(string text, MessageBoxIcon icon)
		{
			MessageBox.Show(FindForm(), text, Caption, MessageBoxButtons.OK, icon);
		}

		/// <summary>Paints the page image scaled to the control's size.</summary>
		private sealed class PageCanvas : Control
		{
			public PageCanvas()
			{
				SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
					| ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
				BackColor = Color.White;
			}

			public Bitmap Page { get; set; }

			protected override void OnPaint(PaintEventArgs e)
			{
				Bitmap page = Page;
				if (page == null)
					return;
				e.Graphics.InterpolationMode = Width < page.Width
					? InterpolationMode.HighQualityBicubic
					: InterpolationMode.NearestNeighbor;
				e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
				e.Graphics.DrawImage(page, new Rectangle(0, 0, Width, Height));
				e.Graphics.DrawRectangle(Pens.DimGray, 0, 0, Width - 1, Height - 1);
			}
		}
	}
}
