/*
 * Holds print settings: fit parameters for time, voltage, temperature and humidity, flags for
 * minimum and maximum reference lines, and an appearance scheme number with a flag for whether to
 * use it. Values are set by the full constructor, direct field writes or CopyFrom.
 */
using RaldeNia.Windows.Forms;

namespace AlveTra.AutoAnalysis.Document
{
	public class PrintOptions
	{
		public FitParams TimeFitParams;
		public FitParams VoltageFitParams;
		public FitParams TemperatureFitParams;
		public FitParams HumidityFitParams;
		public bool PrintMinRefLines;
		public bool PrintMaxRefLines;
		public bool UsePrintAppearanceScheme;
		/// <summary>
		/// Kept apart from UsePrintAppearanceScheme; nothing in this class checks that flag when
		/// the number is set or read.
		/// </summary>
		public int PrintAppearanceScheme;

		/// <summary>
		/// Leaves every field at its default, so all three flags start false and the scheme number
		/// starts at zero.
		/// </summary>
		public PrintOptions() { }
		public PrintOptions(FitParams timeFitParams,
					FitParams voltageFitParams,
					FitParams temperatureFitParams,
					FitParams humidityFitParams,
					bool printMinRefLines,
					bool printMaxRefLines,
					bool usePrintAppearanceScheme,
					int printAppearanceScheme)
		{
			this.TimeFitParams = timeFitParams;
			this.VoltageFitParams = voltageFitParams;
			this.TemperatureFitParams = temperatureFitParams;
			this.HumidityFitParams = humidityFitParams;
			this.PrintMinRefLines = printMinRefLines;
			this.PrintMaxRefLines = printMaxRefLines;
			this.UsePrintAppearanceScheme = usePrintAppearanceScheme;
			this.PrintAppearanceScheme = printAppearanceScheme;
		}

		/// <summary>
		/// Takes every field of another instance, so the two stay separate objects.
		/// </summary>
		public void CopyFrom(PrintOptions other)
		{
			// A null argument throws NullReferenceException here, before any field is changed.
			this.TimeFitParams = other.TimeFitParams;
			this.VoltageFitParams = other.VoltageFitParams;
			this.TemperatureFitParams = other.TemperatureFitParams;
			this.HumidityFitParams = other.HumidityFitParams;
			this.PrintMinRefLines = other.PrintMinRefLines;
			this.PrintMaxRefLines = other.PrintMaxRefLines;
			this.UsePrintAppearanceScheme = other.UsePrintAppearanceScheme;
			this.PrintAppearanceScheme = other.PrintAppearanceScheme;
		}
	}
}
