/*
 * Holds one editable axis label: its value, display format, colors, visibility flags, a label type
 * and an integer id. Instances are built either by copying an AxisLabel or from explicit colors
 * and values, and are then edited through the categorized properties. ToString gives the text a
 * list shows for the label. CompareTo orders labels by Value alone, which lets a collection of
 * them be sorted. Only Custom labels accept a new Value; other types keep the value they were
 * built with.
 */
namespace RaldeNia.DataLogger.Labels
{
    using System;
    using System.Drawing;
    using RaldeNia.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// Represents a label with its own attributes and colors.
    /// </summary>
    public class EditorLabel : IComparable
    {
        #region Fields
        private string _formatString;
        private float _value;
        private Color _labelColor;
        private Color _lineColor;
        private bool _labelVisible;
        private bool _lineVisible;
        private LabelType _labelType;
        private int _customId;
        #endregion

        #region Constructors
        /// <summary>
        /// Copies the current value, colors, visibility and type from an existing axis label; the
        /// custom id starts at 0.
        /// </summary>
        internal EditorLabel(string formatString, AxisLabel label)
        {
            this._formatString = formatString;
            this._value = label.Value;
            this._labelColor = label.ForeColor;
            this._lineColor = label.LineColor;
            this._labelVisible = label.Visible;
            this._lineVisible = label.LineVisible;
            this._labelType = label.LabelType;
            this._customId = 0;
        }

        /// <summary>
        /// Creates a visible Custom label at value 0, whose value can later be changed through
        /// Value.
        /// </summary>
        internal EditorLabel(string formatString, Color labelColor, Color lineColor)
        {
            this._formatString = formatString;
            this._value = 0;
            this._labelColor = labelColor;
            this._lineColor = lineColor;
            this._labelVisible = true;
            this._lineVisible = true;
            this._labelType = LabelType.Custom;
            this._customId = 0;
        }

        /// <summary>
        /// The caller picks the type here; if it is not Custom, Value stays fixed at val.
        /// </summary>
        internal EditorLabel(string formatString, Color labelColor, Color lineColor, LabelType labelType, float val)
        {
            this._formatString = formatString;
            this._value = val;
            this._labelColor = labelColor;
            this._lineColor = lineColor;
            this._labelVisible = true;
            this._lineVisible = true;
            this._labelType = labelType;
            this._customId = 0;
        }

        /// <summary>
        /// Always makes a Predefined label, so val is fixed, and this is the only constructor that
        /// sets the custom id.
        /// </summary>
        internal EditorLabel(string formatString, Color labelColor, Color lineColor, float val, int customId) {
            this._formatString = formatString;
            this._value = val;
            this._labelColor = labelColor;
            this._lineColor = lineColor;
            this._labelVisible = true;
            this._lineVisible = true;
            this._labelType = LabelType.Predefined;
            this._customId = customId;
        }
        #endregion

        #region Methods
        public override string ToString()
        {   
            string idString;
            
            // A null format string falls back to the float's own ToString; otherwise the value
            // fills placeholder 0, so format "{0:F1}" with 2.5 gives "2.5" in a culture using a
            // dot.
            idString = (_formatString != null) ? String.Format(_formatString, _value) : _value.ToString();
            
            // Non-Custom labels get their type appended, e.g. "2.5 (Predefined)", so fixed labels
            // can be told apart in a list.
            if (_labelType != LabelType.Custom)
            {
                idString = String.Format("{0} ({1})", idString, _labelType.ToString());
            }

            return idString;
        }
        #endregion

        #region IComparable Members
        // Declare CompareTo.
        public int CompareTo(object label)
        {
            float firstval = _value;
            // The argument is cast directly, so a non-EditorLabel throws InvalidCastException and
            // null throws NullReferenceException when Value is read.
            float secondval = ((EditorLabel)label).Value;

            // If either value is NaN both comparisons are false, so the labels compare as equal.
            if (firstval > secondval)
                return 1;
            else if (firstval < secondval)
                return -1;
            else
                return 0;
        }
        #endregion

        #region Properties
        [CategoryAttribute("Data")]
        public float Value
        {
            get { return _value; }
            // Assignments to non-Custom labels are ignored without error.
            set { if (_labelType == LabelType.Custom) { _value = value; } }
        }

        [CategoryAttribute("Colors")]
        public Color LabelColor
        {
            get { return _labelColor; }
            set { _labelColor = value; }
        }

        [CategoryAttribute("Colors")]
        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; }
        }

        [CategoryAttribute("Behavior")]
        public bool LabelVisible
        {
            get { return _labelVisible; }
            set { _labelVisible = value; }
        }

        [CategoryAttribute("Behavior")]
        public bool LineVisible
        {
            get { return _lineVisible; }
            set { _lineVisible = value; }
        }

        [BrowsableAttribute(false)]
        public LabelType LabelType
        {
            get { return _labelType; }
        }

        [BrowsableAttribute(false)]
        public int CustomId
        {
            get { return _customId; }
            set { _customId = value; }
        }
        #endregion
    }
}
