/*
 * Holds an editable snapshot of a chart axis label: its value, label and line colours, visibility
 * flags and label type, plus a format string used for display. An instance is either copied from
 * an AxisLabel or built fresh with a given type. Sorting compares values only, so a list of labels
 * orders by position along the axis. The type is fixed at construction, and it controls whether
 * Value can be changed afterwards.
 */
namespace AlveTra.AutoAnalysis.Labels
{
    using System;
    using System.Drawing;
    using System.ComponentModel;

    using RaldeNia.Windows.Forms;

    public class EditorLabel : System.IComparable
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
        /// All copied members are value types, so later changes to the source AxisLabel do not
        /// reach this object. CustomId always starts at 0.
        /// </summary>
        internal EditorLabel(string formatString, AxisLabel label)
        {
            _formatString = formatString;
            _value = label.Value;
            _labelColor = label.ForeColor;
            _lineColor = label.LineColor;
            _labelVisible = label.Visible;
            _lineVisible = label.LineVisible;
            _labelType = label.LabelType;
            _customId = 0;
        }

        /// <summary>
        /// Creates a new Custom label at value 0 with both the label and its line visible.
        /// </summary>
        internal EditorLabel(string formatString, Color labelColor, Color lineColor)
        {
            _formatString = formatString;
            _value = 0.0f;
            _labelColor = labelColor;
            _lineColor = lineColor;
            _labelVisible = true;
            _lineVisible = true;
            _labelType = LabelType.Custom;
            _customId = 0;
        }

        internal EditorLabel(string formatString, Color labelColor, Color lineColor, LabelType labelType, float val)
        {
            _formatString = formatString;
            _value = val;
            _labelColor = labelColor;
            _lineColor = lineColor;
            _labelVisible = true;
            _lineVisible = true;
            _labelType = labelType;
            _customId = 0;
        }

        /// <summary>
        /// The type is always HardwareCallout here, which makes the Value setter ignore later
        /// assignments.
        /// </summary>
        internal EditorLabel(string formatString, Color labelColor, Color lineColor, float val, int customId)
        {
            _formatString = formatString;
            _value = val;
            _labelColor = labelColor;
            _lineColor = lineColor;
            _labelVisible = true;
            _lineVisible = true;
            _labelType = LabelType.HardwareCallout;
            _customId = customId;
        }

        #endregion

        #region Public methods

        public override string ToString()
        {
            // A null format falls back to the float's default ToString.
            string text = _formatString != null ? string.Format(_formatString, _value) : _value.ToString();

            // Non-Custom labels get their type name appended. For example, format "{0:F2}" with
            // value 1.5 gives "1.50" for a Custom label and "1.50 (HardwareCallout)" for a
            // callout.
            if (_labelType != LabelType.Custom)
            {
                text = string.Format("{0} ({1})", text, _labelType.ToString());                
            }

            return text;
        }

        public int CompareTo(object label)
        {
            float d1 = _value;
            // The cast requires another EditorLabel. A null argument fails when Value is read.
            float d2 = ((EditorLabel)label).Value;

            if (d1 > d2) return 1;
            if (d1 < d2) return -1;
            // If either value is NaN, both comparisons are false, so the labels compare as equal.
            return 0;
        }

        #endregion

        #region Properties

        [Category("Data")]
        public float Value
        {
            get { return _value; }
            // For any type other than Custom, assignments are silently dropped and the constructed
            // value is kept.
            set { if (_labelType == LabelType.Custom) { _value = value; } }
        }

        [Category("Colors")]
        public Color LabelColor
        {
            get { return _labelColor; }
            set { _labelColor = value; }
        }

        [Category("Colors")]
        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; }
        }

        [Category("Behavior")]
        public bool LabelVisible
        {
            get { return _labelVisible; }
            set { _labelVisible = value; }
        }

        [Category("Behavior")]
        public bool LineVisible
        {
            get { return _lineVisible; }
            set { _lineVisible = value; }
        }

        [Browsable(false)]
        public LabelType LabelType
        {
            // There is no setter, so the type chosen by the constructor is permanent.
            get { return _labelType; }
        }

        [Browsable(false)]
        public int CustomId
        {
            get { return _customId; }
            set { _customId = value; }
        }

        #endregion
    }
}
