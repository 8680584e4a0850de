using System.Drawing;
using System.Windows.Forms;

namespace AlveTra.AutoAnalysis
{
	/// <summary>
	/// Drawing shared by the program's owner-drawn controls.
	/// </summary>
	internal static class UIHelper
	{
		/// <summary>
		/// Draws an owner-drawn tab: its background, then the text centred in the tab's bounds.
		/// </summary>
		public static void DrawTabItem(TabPage page, DrawItemEventArgs e, string text)
		{
			e.DrawBackground();
			using (StringFormat format = new StringFormat())
			{
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				e.Graphics.DrawString(text, e.Font, SystemBrushes.ControlText, e.Bounds, format);
			}
		}
	}
}
