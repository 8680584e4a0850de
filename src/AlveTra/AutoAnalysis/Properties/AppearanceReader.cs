/*
 * Loads a named appearance scheme from configuration into the four settings objects that the
 * property pages use. ReadConfiguration builds every key by putting the scheme name in front of a
 * setting name. It reads each color, flag and line style through Config, passing a default with
 * each read. The global object receives its sixteen values in one SetProperties call. Voltage,
 * temperature and humidity then each receive the same nine meter values, read under their own
 * middle key segment. The objects are updated in place, so the caller's array must already hold
 * objects of the right types at the fixed indices.
 */
using System;
using System.Globalization;
using System.Drawing;
using RaldeNia;
using RaldeNia.Windows.Forms;

namespace AlveTra.AutoAnalysis.Properties
{
	/// <summary>
	/// Summary description for AppearanceReader.
	/// </summary>
	public class AppearanceReader
	{
		/// <summary>
		/// Setting names. Each is appended to the scheme name to form a configuration key, and the
		/// meter settings also get Voltage, Temperature or Humidity in the middle.
		/// </summary>
		private const string backgroundColorKey = "BackgroundColor";
		private const string trimColorKey = "TrimColor";
		private const string topAxisColorKey = "TopAxisColor";
		private const string bottomAxisColorKey = "BottomAxisColor";
		private const string highPointsColorKey = "HighPointsColor";
		private const string highPointsLabelColorKey = "HighPointsLabelColor";
		private const string highPointsLineColorKey = "HighPointsLineColor";
		private const string highPointsLabelVisibleKey = "HighPointsLabelVisible";
		private const string lowPointsColorKey = "LowPointsColor";
		private const string lowPointsLabelColorKey = "LowPointsLabelColor";
		private const string lowPointsLineColorKey = "LowPointsLineColor";
		private const string lowPointsLabelVisibleKey = "LowPointsLabelVisible";
		/// <summary>
		/// Read as an integer and cast straight to TempAxesVisibility, with no range cap, unlike
		/// the line styles.
		/// </summary>
		private const string tempAxesVisibilityKey = "TempAxesVisibility";
		private const string verticalGridVisibleKey = "VerticalGridVisible";
		private const string initialVoltageLabelColorKey = "InitialVoltageLabelColor";
		private const string initialVoltageLineColorKey = "InitialVoltageLineColor";
		/// <summary>
		/// Middle segments of the three-part keys; they choose which meter's settings a read refers
		/// to.
		/// </summary>
		private const string voltageKey = "Voltage";
		private const string temperatureKey = "Temperature";
		private const string humidityKey = "Humidity";
		private const string axisColorKey = "AxisColor";
		private const string previewLineColorKey = "PreviewLineColor";
		private const string previewLineStyleKey = "PreviewLineStyle";
		private const string captureLineColorKey = "CaptureLineColor";
		private const string captureLineStyleKey = "CaptureLineStyle";
		private const string labelColorKey = "LabelColor";
		private const string labelLineColorKey = "LabelLineColor";
		private const string gridVisibleKey = "GridVisible";
		private const string labelsVisibleKey = "LabelsVisible";

		/// <summary>
		/// Upper bound for every line style integer read below. Math.Min lowers larger values to
		/// this number, while smaller ones, including negatives, pass through unchanged.
		/// </summary>
		private const int maxLineStyle = 2;

		/// <summary>
		/// Requires at least four entries, with a GlobalProperties at GLOBAL_PROPERTIES and a
		/// MeterProperties at each meter index. Otherwise the indexing or the casts throw before
		/// any object is changed.
		/// </summary>
		public static void ReadConfiguration(string scheme, PropertyObject[] propertyObjects)
		{
			// With scheme "Dark", keyFormat1 gives "Dark.BackgroundColor" and keyFormat2 gives
			// "Dark.Voltage.PreviewLineStyle".
			string keyFormat1 = "{0}.{1}";
			string keyFormat2 = "{0}.{1}.{2}";

			// The casts throw InvalidCastException if a slot holds the other subclass. The
			// PropertyObject index constants fix which slot is which.
			GlobalProperties globalProperties = (GlobalProperties) propertyObjects[PropertyObject.GLOBAL_PROPERTIES];
			MeterProperties voltageProperties = (MeterProperties) propertyObjects[PropertyObject.VOLTAGE_PROPERTIES];
			MeterProperties temperatureProperties = (MeterProperties) propertyObjects[PropertyObject.TEMPERATURE_PROPERTIES];
			MeterProperties humidityProperties = (MeterProperties) propertyObjects[PropertyObject.HUMIDITY_PROPERTIES];

			// These defaults equal the values the GlobalProperties and MeterProperties
			// constructors assign. So whenever Config hands back the defaults, an object ends up
			// in its freshly constructed state.
			Color defaultBackgroundColor = Color.White;
			Color defaultTrimColor = Color.Black;
			Color defaultTopAxisColor = Color.Black;
			Color defaultBottomAxisColor = Color.Black;
			Color defaultHighPointLabelColor = Color.Black;
			Color defaultLowPointLabelColor = Color.Black;
			Color defaultOffsetLabelColor = Color.Black;
			Color defaultAxisColor = Color.Black;
			Color defaultPreviewLineColor = Color.Black;
			Color defaultCaptureLineColor = Color.Black;
			Color defaultLabelColor = Color.Black;
			Color defaultLabelLineColor = Color.Black;
			Color defaultHighPointLineColor = Color.Black;
			Color defaultLowPointLineColor = Color.Black;
			Color defaultInitialVoltageLineColor = Color.Black;
			LineStyle defaultPreviewLineStyle = LineStyle.Solid;
			LineStyle defaultCaptureLineStyle = LineStyle.Solid;
			bool defaultHighPointsLabelVisible = false;
			bool defaultLowPointsLabelVisible = false;
			bool defaultGridVisible = false;
			bool defaultLineLabelsVisible = true;
			TempAxesVisibility defaultTempLabelFormat = TempAxesVisibility.Both;

			// Global
			TempAxesVisibility tempLabelFormat = (TempAxesVisibility) Config.GetInteger(string.Format(keyFormat1, scheme, tempAxesVisibilityKey),
				NumberStyles.Integer, ((int) defaultTempLabelFormat));

			// Arguments are positional and must follow the parameter order of
			// GlobalProperties.SetProperties. The two high-points colors share one default, the
			// two low-points colors share another, and the vertical grid flag reuses
			// defaultGridVisible.
			globalProperties.SetProperties(Config.GetColor(string.Format(keyFormat1, scheme, backgroundColorKey), defaultBackgroundColor),
				Config.GetColor(string.Format(keyFormat1, scheme, trimColorKey), defaultTrimColor),
				Config.GetColor(string.Format(keyFormat1, scheme, topAxisColorKey), defaultTopAxisColor),
				Config.GetColor(string.Format(keyFormat1, scheme, bottomAxisColorKey), defaultBottomAxisColor),
				Config.GetColor(string.Format(keyFormat1, scheme, highPointsColorKey), defaultHighPointLabelColor),
				Config.GetColor(string.Format(keyFormat1, scheme, highPointsLabelColorKey), defaultHighPointLabelColor),
				Config.GetColor(string.Format(keyFormat1, scheme, highPointsLineColorKey), defaultHighPointLineColor),
				Config.GetBool(string.Format(keyFormat1, scheme, highPointsLabelVisibleKey), defaultHighPointsLabelVisible),
				Config.GetColor(string.Format(keyFormat1, scheme, lowPointsColorKey), defaultLowPointLabelColor),
				Config.GetColor(string.Format(keyFormat1, scheme, lowPointsLabelColorKey), defaultLowPointLabelColor),
				Config.GetColor(string.Format(keyFormat1, scheme, lowPointsLineColorKey), defaultLowPointLineColor),
				Config.GetBool(string.Format(keyFormat1, scheme, lowPointsLabelVisibleKey), defaultLowPointsLabelVisible),
				tempLabelFormat,
				Config.GetBool(string.Format(keyFormat1, scheme, verticalGridVisibleKey), defaultGridVisible),
				Config.GetColor(string.Format(keyFormat1, scheme, initialVoltageLabelColorKey), defaultOffsetLabelColor),
				Config.GetColor(string.Format(keyFormat1, scheme, initialVoltageLineColorKey), defaultInitialVoltageLineColor));

			// Voltage
			LineStyle voltagePreviewLineStyle = (LineStyle)Math.Min(Config.GetInteger(string.Format(keyFormat2, scheme, voltageKey,
				previewLineStyleKey), NumberStyles.Integer, (int)defaultPreviewLineStyle), maxLineStyle);
			// The value is capped before the cast. For example, a stored 7 becomes Math.Min(7, 2)
			// = 2, and a stored 1 stays 1.
			LineStyle voltageCaptureLineStyle = (LineStyle)Math.Min(Config.GetInteger(string.Format(keyFormat2, scheme, voltageKey,
				captureLineStyleKey), NumberStyles.Integer, (int)defaultCaptureLineStyle), maxLineStyle);

			// Nine positional arguments in the order of MeterProperties.SetProperties. Temperature
			// and humidity below repeat this with the same setting names and a different middle
			// segment.
			voltageProperties.SetProperties(Config.GetColor(string.Format(keyFormat2, scheme, voltageKey, axisColorKey), defaultAxisColor),
				Config.GetColor(string.Format(keyFormat2, scheme, voltageKey, previewLineColorKey), defaultPreviewLineColor),
				voltagePreviewLineStyle,
				Config.GetColor(string.Format(keyFormat2, scheme, voltageKey, captureLineColorKey), defaultCaptureLineColor),
				voltageCaptureLineStyle,
				Config.GetColor(string.Format(keyFormat2, scheme, voltageKey, labelColorKey), defaultLabelColor),
				Config.GetColor(string.Format(keyFormat2, scheme, voltageKey, labelLineColorKey), defaultLabelLineColor),
				Config.GetBool(string.Format(keyFormat2, scheme, voltageKey, gridVisibleKey), defaultGridVisible),
				Config.GetBool(string.Format(keyFormat2, scheme, voltageKey, labelsVisibleKey), defaultLineLabelsVisible));

			// Temperature
			LineStyle temperaturePreviewLineStyle = (LineStyle)Math.Min(Config.GetInteger(string.Format(keyFormat2, scheme, temperatureKey,
				previewLineStyleKey), NumberStyles.Integer, (int)defaultPreviewLineStyle), maxLineStyle);
			// Same cap of maxLineStyle as for voltage, applied to the temperature keys.
			LineStyle temperatureCaptureLineStyle = (LineStyle)Math.Min(Config.GetInteger(string.Format(keyFormat2, scheme, temperatureKey,
				captureLineStyleKey), NumberStyles.Integer, (int)defaultCaptureLineStyle), maxLineStyle);

			// Same argument order as the voltage call; only the middle key segment differs.
			temperatureProperties.SetProperties(Config.GetColor(string.Format(keyFormat2, scheme, temperatureKey, axisColorKey), defaultAxisColor),
				Config.GetColor(string.Format(keyFormat2, scheme, temperatureKey, previewLineColorKey), defaultPreviewLineColor),
				temperaturePreviewLineStyle,
				Config.GetColor(string.Format(keyFormat2, scheme, temperatureKey, captureLineColorKey), defaultCaptureLineColor),
				temperatureCaptureLineStyle,
				Config.GetColor(string.Format(keyFormat2, scheme, temperatureKey, labelColorKey), defaultLabelColor),
				Config.GetColor(string.Format(keyFormat2, scheme, temperatureKey, labelLineColorKey), defaultLabelLineColor),
				Config.GetBool(string.Format(keyFormat2, scheme, temperatureKey, gridVisibleKey), defaultGridVisible),
				Config.GetBool(string.Format(keyFormat2, scheme, temperatureKey, labelsVisibleKey), defaultLineLabelsVisible));

			// Humidity
			LineStyle humidityPreviewLineStyle = (LineStyle)Math.Min(Config.GetInteger(string.Format(keyFormat2, scheme, humidityKey,
				previewLineStyleKey), NumberStyles.Integer, (int)defaultPreviewLineStyle), maxLineStyle);
			// Same cap, applied to the humidity keys.
			LineStyle humidityCaptureLineStyle = (LineStyle)Math.Min(Config.GetInteger(string.Format(keyFormat2, scheme, humidityKey,
				captureLineStyleKey), NumberStyles.Integer, (int)defaultCaptureLineStyle), maxLineStyle);

			// Last of the four objects filled; nothing is returned, since every result lives in
			// the passed objects.
			humidityProperties.SetProperties(Config.GetColor(string.Format(keyFormat2, scheme, humidityKey, axisColorKey), defaultAxisColor),
				Config.GetColor(string.Format(keyFormat2, scheme, humidityKey, previewLineColorKey), defaultPreviewLineColor),
				humidityPreviewLineStyle,
				Config.GetColor(string.Format(keyFormat2, scheme, humidityKey, captureLineColorKey), defaultCaptureLineColor),
				humidityCaptureLineStyle,
				Config.GetColor(string.Format(keyFormat2, scheme, humidityKey, labelColorKey), defaultLabelColor),
				Config.GetColor(string.Format(keyFormat2, scheme, humidityKey, labelLineColorKey), defaultLabelLineColor),
				Config.GetBool(string.Format(keyFormat2, scheme, humidityKey, gridVisibleKey), defaultGridVisible),
				Config.GetBool(string.Format(keyFormat2, scheme, humidityKey, labelsVisibleKey), defaultLineLabelsVisible));
		}
	}
}
