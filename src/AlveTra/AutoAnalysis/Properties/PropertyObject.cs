/*
 * Defines the appearance settings for four pages: one global page and three meter pages, for
 * voltage, temperature and humidity. PropertyObject carries the page's group name, which ToString
 * returns, and index constants that fix where each page sits in a settings array. GlobalProperties
 * and MeterProperties store their settings as plain fields behind properties tagged with Category
 * and Description attributes, which a PropertyGrid uses for grouping and help text.
 * CopyAppearanceOptions builds a new array of new objects and fills each one through CopyFrom.
 * Every copied field is a value type, so later edits to the copy leave the source array's objects
 * unchanged.
 */
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using RaldeNia.Windows.Forms;

namespace AlveTra.AutoAnalysis.Properties
{
	/// <summary>
	/// Summary description for PropertyObject.
	/// </summary>
	public class PropertyObject
	{
		/// <summary>
		/// Fixed slots in the four-element arrays used by CopyAppearanceOptions and
		/// AppearanceReader.ReadConfiguration. Slot 0 is the only global slot.
		/// </summary>
		public const int GLOBAL_PROPERTIES = 0;
		public const int VOLTAGE_PROPERTIES = 1;
		public const int TEMPERATURE_PROPERTIES = 2;
		public const int HUMIDITY_PROPERTIES = 3;

		/// <summary>
		/// Required array length; CopyAppearanceOptions returns null for any other length.
		/// </summary>
		public const int PROPERTY_PAGE_COUNT = 4;

		/// <summary>
		/// Set once by the constructor. It serves as the display text and is the name carried into
		/// copies.
		/// </summary>
		private string _propertyGroupName;

		/// <summary>
		/// Internal, so only code in this assembly can create settings objects.
		/// </summary>
		internal PropertyObject(string propertyGroupName)
		{
			_propertyGroupName = propertyGroupName;
		}

		/// <summary>
		/// The base version copies nothing. Each subclass overrides it to copy its own fields, but
		/// only from an object of exactly its own type.
		/// </summary>
		internal virtual void CopyFrom(PropertyObject propertyObject)
		{
		}

		/// <summary>
		/// CopyAppearanceOptions reads this to give each copy the same group name as its source.
		/// </summary>
		public override string ToString()
		{
			return _propertyGroupName;
		}

		/// <summary>
		/// Returns null for a null array or a wrong length instead of throwing. A null element
		/// inside a valid-length array throws when ToString is called on it.
		/// </summary>
		public static PropertyObject[] CopyAppearanceOptions(PropertyObject[] appearanceOptions)
		{
			if (appearanceOptions == null || appearanceOptions.Length != PROPERTY_PAGE_COUNT)
			{
				return null;
			}
			else
			{
				// The literal 4 equals PROPERTY_PAGE_COUNT, which bounds the loop; the two must
				// change together.
				PropertyObject[] optionsCopy = new PropertyObject[4];
				for (int ctr = 0; ctr < PROPERTY_PAGE_COUNT; ctr++)
				{
					// The new object's type is chosen by index, not by the source element's
					// runtime type.
					if (ctr == GLOBAL_PROPERTIES)
					{
						optionsCopy[ctr] = new GlobalProperties(appearanceOptions[ctr].ToString());
					}
					else
					{
						optionsCopy[ctr] = new MeterProperties(appearanceOptions[ctr].ToString());
					}
					// When the source element's type differs from the new object's type, CopyFrom
					// copies nothing and the copy keeps its constructor defaults. For example, a
					// MeterProperties in slot 0 yields a default GlobalProperties that carries the
					// source's name.
					optionsCopy[ctr].CopyFrom(appearanceOptions[ctr]);
				}
				return optionsCopy;
			}
		}
	}

	/// <summary>
	/// Summary description for Appearance.
	/// </summary>
	public class GlobalProperties : PropertyObject
	{
		// Colors
		private Color _backgroundColor;
		/// <summary>
		/// Color, bool and the enum are all value types, so plain assignment in CopyFrom and
		/// SetProperties gives this object its own independent values.
		/// </summary>
		private Color _trimColor;
		private Color _topAxisColor;
		private Color _bottomAxisColor;
		private Color _highPointsColor;
		private Color _highPointsLabelColor;
		private Color _highPointsLineColor;
		private Color _lowPointsColor;
		private Color _lowPointsLabelColor;
		private Color _lowPointsLineColor;
		private Color _initialVoltageLabelColor;
		private Color _initialVoltageLineColor;

		// Appearance
		private bool _highPointsLabelVisible;
		private bool _lowPointsLabelVisible;
		/// <summary>
		/// Stored as given. Neither the setter nor SetProperties checks that it is a defined
		/// TempAxesVisibility value.
		/// </summary>
		private TempAxesVisibility _tempAxesVisibility;
		private bool _gridVisible;

		/// <summary>
		/// Starting values match the defaults AppearanceReader passes to Config: a white
		/// background, black for every other color, hidden point labels, both temperature axes and
		/// no grid.
		/// </summary>
		internal GlobalProperties(string propertyGroupName) : base(propertyGroupName)
		{
			_backgroundColor = Color.White;
			_trimColor = Color.Black;
			_topAxisColor = Color.Black;
			_bottomAxisColor = Color.Black;
			_highPointsColor = Color.Black;
			_highPointsLabelColor = Color.Black;
			_highPointsLineColor = Color.Black;
			_highPointsLabelVisible = false;
			_lowPointsColor = Color.Black;
			_lowPointsLabelColor = Color.Black;
			_lowPointsLineColor = Color.Black;
			_lowPointsLabelVisible = false;
			_tempAxesVisibility = TempAxesVisibility.Both;
			_gridVisible = false;
			_initialVoltageLabelColor = Color.Black;
			_initialVoltageLineColor = Color.Black;
		}

		/// <summary>
		/// Overwrites every field in one call, in the argument order AppearanceReader supplies. The
		/// standingPoints parameters fill the high-points fields, and the walkingPoints parameters
		/// fill the low-points fields.
		/// </summary>
		internal void SetProperties(Color backgroundColor, Color trimColor, Color topAxisColor, Color bottomAxisColor, Color standingPointsColor, Color standingPointsLabelColor, Color standingPointsLineColor,
			bool standingPointsLabelVisible, Color walkingPointsColor, Color walkingPointsLabelColor, Color walkingPointsLineColor, bool walkingPointsLabelVisible, TempAxesVisibility tempAxesVisibility,
			bool gridVisible, Color intialVoltageLabelColor, Color initialVoltageLineColor)
		{
			_backgroundColor = backgroundColor;
			_trimColor = trimColor;
			_topAxisColor = topAxisColor;
			_bottomAxisColor = bottomAxisColor;
			_highPointsColor = standingPointsColor;
			_highPointsLabelColor = standingPointsLabelColor;
			_highPointsLineColor = standingPointsLineColor;
			_highPointsLabelVisible = standingPointsLabelVisible;
			_lowPointsColor = walkingPointsColor;
			_lowPointsLabelColor = walkingPointsLabelColor;
			_lowPointsLineColor = walkingPointsLineColor;
			_lowPointsLabelVisible = walkingPointsLabelVisible;
			_tempAxesVisibility = tempAxesVisibility;
			// AppearanceReader fills this from the configuration entry named VerticalGridVisible.
			_gridVisible = gridVisible;
			_initialVoltageLabelColor = intialVoltageLabelColor;
			_initialVoltageLineColor = initialVoltageLineColor;
		}

		internal override void CopyFrom(PropertyObject propertyObject)
		{
			// An exact type comparison, so a derived type or a MeterProperties is skipped silently
			// and this object's fields stay as they were. A null argument throws on GetType.
			if (propertyObject.GetType() == typeof(GlobalProperties))
			{
				GlobalProperties appearanceCopy = (GlobalProperties)propertyObject;
				
				// Colors
				_backgroundColor = appearanceCopy.BackgroundColor;
				_trimColor = appearanceCopy.TrimColor;
				_topAxisColor = appearanceCopy.TopAxisColor;
				_bottomAxisColor = appearanceCopy.BottomAxisColor;
				_highPointsColor = appearanceCopy.HighPointsColor;
				_highPointsLabelColor = appearanceCopy.HighPointsLabelColor;
				_highPointsLineColor = appearanceCopy.HighPointsLineColor;
				_highPointsLabelVisible = appearanceCopy.HighPointsLabelVisible;
				_lowPointsColor = appearanceCopy.LowPointsColor;
				_lowPointsLabelColor = appearanceCopy.LowPointsLabelColor;
				_lowPointsLineColor = appearanceCopy.LowPointsLineColor;
				_lowPointsLabelVisible = appearanceCopy.LowPointsLabelVisible;
				_tempAxesVisibility = appearanceCopy.TempAxesVisibility;
				_gridVisible = appearanceCopy.GridVisible;
				_initialVoltageLabelColor = appearanceCopy.InitialVoltageLabelColor;
				_initialVoltageLineColor = appearanceCopy.InitialVoltageLineColor;
			}
		}

		#region Categorized Display Properties

		// Colors
		[Category("Colors"), Description("The backgroud color used to display charts and axes")]
		public Color BackgroundColor
		{
			// Like every property here, the setter stores the value without checks and raises no
			// change notification.
			get { return _backgroundColor; }
			set { _backgroundColor = value; }
		}

		[Category("Colors"), Description("The color used to draw trimmed area lines")]
		public Color TrimColor
		{
			get { return _trimColor; }
			set { _trimColor = value; }
		}

		[Category("Colors"), Description("The color used to draw top axis labels")]
		public Color TopAxisColor
		{
			get { return _topAxisColor; }
			set { _topAxisColor = value; }
		}

		[Category("Colors"), Description("The color used to draw bottom axis labels")]
		public Color BottomAxisColor
		{
			get { return _bottomAxisColor; }
			set { _bottomAxisColor = value; }
		}

		[Category("Colors"), Description("The color used to draw high points")]
		public Color HighPointsColor
		{
			get { return _highPointsColor; }
			set { _highPointsColor = value; }
		}

		[Category("Colors"), Description("The color used to draw high point labels")]
		public Color HighPointsLabelColor
		{
			get { return _highPointsLabelColor; }
			set { _highPointsLabelColor = value; }
		}

		[Category("Colors"), Description("The color used to draw vertical lines related to high point labels")]
		public Color HighPointsLineColor
		{
			get { return _highPointsLineColor; }
			set { _highPointsLineColor = value; }
		}

		[Category("Colors"), Description("The color used to draw low points")]
		public Color LowPointsColor
		{
			get { return _lowPointsColor; }
			set { _lowPointsColor = value; }
		}

		[Category("Colors"), Description("The color used to draw low point labels")]
		public Color LowPointsLabelColor
		{
			get { return _lowPointsLabelColor; }
			set { _lowPointsLabelColor = value; }
		}

		[Category("Colors"), Description("The color used to draw vertical lines related to low point labels")]
		public Color LowPointsLineColor
		{
			get { return _lowPointsLineColor; }
			set { _lowPointsLineColor = value; }
		}

		[Category("Colors"), Description("The color used to draw initial voltage reference line labels")]
		public Color InitialVoltageLabelColor
		{
			get { return _initialVoltageLabelColor; }
			set { _initialVoltageLabelColor = value; }
		}

		[Category("Colors"), Description("The color used to draw initial voltage reference lins")]
		public Color InitialVoltageLineColor
		{
			get { return _initialVoltageLineColor; }
			set { _initialVoltageLineColor = value; }
		}

		// Appearance
		[Category("Appearance"), Description("Determines the visibility of high point labels")]
		public bool HighPointsLabelVisible
		{
			get { return _highPointsLabelVisible; }
			set { _highPointsLabelVisible = value; }
		}

		[Category("Appearance"), Description("Determines the visibility of low point labels")]
		public bool LowPointsLabelVisible
		{
			get { return _lowPointsLabelVisible; }
			set { _lowPointsLabelVisible = value; }
		}

		[Category("Appearance"), Description("Determines the visibility of temperature axes")]
		public TempAxesVisibility TempAxesVisibility
		{
			// Holds whatever enum value is assigned, including values read from configuration
			// without a range check.
			get { return _tempAxesVisibility; }
			set { _tempAxesVisibility = value; }
		}

		[Category("Appearance"), Description("Indicates whether grid lines are visible")]
		public bool GridVisible
		{
			// This global grid flag is separate from each meter's own GridVisible.
			get { return _gridVisible; }
			set { _gridVisible = value; }
		}

		#endregion
	}

	/// <summary>
	/// Summary description for MeterProperties.
	/// </summary>
	public class MeterProperties : PropertyObject
	{
		// Colors
		private Color _axisColor;
		/// <summary>
		/// Preview and capture each keep their own color and line style, so the two modes can be
		/// drawn differently.
		/// </summary>
		private Color _previewLineColor;
		private LineStyle _previewLineStyle;
		private Color _captureLineColor;
		private LineStyle _captureLineStyle;
		private Color _labelColor;
		private Color _labelLineColor;

		// Appearance
		private bool _gridVisible;
		private bool _labelsVisible;

		/// <summary>
		/// Defaults mirror the meter defaults in AppearanceReader: black colors, solid lines, no
		/// grid, and labels shown.
		/// </summary>
		internal MeterProperties(string propertyGroupName) : base(propertyGroupName)
		{
			_axisColor = Color.Black;
			_previewLineColor = Color.Black;
			_previewLineStyle = LineStyle.Solid;
			_captureLineColor = Color.Black;
			_captureLineStyle = LineStyle.Solid;
			_labelColor = Color.Black;
			_labelLineColor = Color.Black;
			_gridVisible = false;
			_labelsVisible = true;
		}

		/// <summary>
		/// Overwrites all nine fields, in the argument order AppearanceReader uses for each of the
		/// three meters.
		/// </summary>
		internal void SetProperties(Color axisColor, Color previewLineColor, LineStyle previewLineStyle, Color captureLineColor,
			LineStyle captureLineStyle, Color labelColor, Color labelLineColor, bool gridVisible, bool labelsVisible)
		{
			_axisColor = axisColor;
			_previewLineColor = previewLineColor;
			_previewLineStyle = previewLineStyle;
			_captureLineColor = captureLineColor;
			_captureLineStyle = captureLineStyle;
			_labelColor = labelColor;
			_labelLineColor = labelLineColor;
			_gridVisible = gridVisible;
			_labelsVisible = labelsVisible;
		}

		internal override void CopyFrom(PropertyObject propertyObject)
		{
			// Same exact-type rule as GlobalProperties.CopyFrom: a GlobalProperties or a derived
			// type is ignored, and this object is left unchanged.
			if (propertyObject.GetType() == typeof(MeterProperties))
			{
				MeterProperties appearanceCopy = (MeterProperties) propertyObject;
				
				// Colors
				_axisColor = appearanceCopy.AxisColor;
				_previewLineColor = appearanceCopy.PreviewLineColor;
				_previewLineStyle = appearanceCopy.PreviewLineStyle;
				_captureLineColor = appearanceCopy.CaptureLineColor;
				_captureLineStyle = appearanceCopy.CaptureLineStyle;
				_labelColor = appearanceCopy.LabelColor;
				_labelLineColor = appearanceCopy.LabelLineColor;
				
				// Appearance
				_gridVisible = appearanceCopy.GridVisible;
				_labelsVisible = appearanceCopy.LabelsVisible;
			}
		}

		#region Categorized Display Properties

		// Colors
		[Category("Colors"), Description("The color used to draw axis labels")]
		public Color AxisColor
		{
			get { return _axisColor; }
			set { _axisColor = value; }
		}

		[Category("Colors"), Description("The color used to draw the chart line in preview mode")]
		public Color PreviewLineColor
		{
			get { return _previewLineColor; }
			set { _previewLineColor = value; }
		}

		[Category("Lines"), Description("The line style used to draw the chart line in preview mode")]
		public LineStyle PreviewLineStyle
		{
			get { return _previewLineStyle; }
			// The setter accepts any LineStyle value, without the cap of maxLineStyle that
			// AppearanceReader applies when reading from configuration.
			set { _previewLineStyle = value; }
		}

		[Category("Colors"), Description("The color used to draw the chart line in capture mode")]
		public Color CaptureLineColor
		{
			get { return _captureLineColor; }
			set { _captureLineColor = value; }
		}

		[Category("Lines"), Description("The line style used to draw the chart line in capture mode")]
		public LineStyle CaptureLineStyle
		{
			get { return _captureLineStyle; }
			// Like PreviewLineStyle, this is stored uncapped when set directly.
			set { _captureLineStyle = value; }
		}

		[Category("Colors"), Description("The default color used to draw custom axis labels")]
		public Color LabelColor
		{
			get { return _labelColor; }
			set { _labelColor = value; }
		}

		[Category("Colors"), Description("The default color used to draw lines related to custom axis labels")]
		public Color LabelLineColor
		{
			get { return _labelLineColor; }
			set { _labelLineColor = value; }
		}

		// Appearance
		[Category("Appearance"), Description("Indicates whether grid lines are visible")]
		public bool GridVisible
		{
			get { return _gridVisible; }
			// Per-meter flag; the global page's GridVisible is a separate value.
			set { _gridVisible = value; }
		}

		[Category("Appearance"), Description("Indicates whether regular labels are visible")]
		public bool LabelsVisible
		{
			get { return _labelsVisible; }
			// Starts true from the constructor, unlike the other visibility flags, which start
			// false.
			set { _labelsVisible = value; }
		}

		#endregion
	}
}
