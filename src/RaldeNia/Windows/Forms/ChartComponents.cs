/*
 * Parts of a chart. Collections of axes and axis descriptions attach each member to their chart on
 * insert, detach it on remove, and ask for layout or repaint when a chart is set. Axis labels ask
 * their axis to re-sort and repaint. The chart area draws series as lines, bars or spaced circles.
 * ChartPainter copies a ChartControl's series, then its axes, then its descriptions into its own
 * chartless collections. It lays them out around a central area using each side's total extent and
 * paints them into a bitmap. Colors set on the painter pass down to every axis and description.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Windows.Forms.Design;

namespace RaldeNia.Windows.Forms {
  /// <summary>
  /// Axis descriptions of one chart. The insert and remove hooks set or clear each description's
  /// chart. _chart may be null, as ChartPainter creates it; then the descriptions get no chart and
  /// no repaint is asked for.
  /// </summary>
  public class AxisDescriptionCollection : System.Collections.CollectionBase {
    private ChartControl _chart;

    internal AxisDescriptionCollection(ChartControl chart) {
      _chart = chart;
    }

    /// <summary>
    /// Removes from the end and disposes each description after removal, so OnRemoveComplete has
    /// already detached it.
    /// </summary>
    internal void Dispose() {
      while (Count > 0) {
        AxisDescription tmp = this[Count - 1];
        RemoveAt(Count - 1);
        tmp.Dispose();
      }
    }

    /// <summary>
    /// The overlap r only decides whether a description is painted. Once picked, each description
    /// paints its whole rectangle.
    /// </summary>
    internal void Paint(PaintEventArgs e) {
      Rectangle r = Rectangle.Empty;
      Graphics g = e.Graphics;

      foreach (AxisDescription ad in this) {
        r = Rectangle.Intersect(ad.DisplayRect, e.ClipRectangle);
        if (!r.IsEmpty) {
          ad.Paint(g);
        }
      }
    }

    internal void SetBackColor(Color backColor) {
      foreach (AxisDescription ad in this) {
        ad.BackColor = backColor;
      }
    }

    internal void SetForeColor(Color foreColor) {
      foreach (AxisDescription ad in this) {
        ad.ForeColor = foreColor;
      }
    }

    #region overrides
    /// <summary>
    /// The description is given the chart before the repaint, so its colors and font can fall back
    /// to the chart's.
    /// </summary>
    protected override void OnInsertComplete(int index, object axisDescription) {
      base.OnInsertComplete(index, axisDescription);

      ((AxisDescription)axisDescription).SetChartControl(_chart);
      if (_chart != null)
        _chart.Repaint(((AxisDescription)axisDescription).DisplayRect);
    }

    protected override void OnRemoveComplete(int index, object axisDescription) {
      base.OnRemoveComplete(index, axisDescription);

      ((AxisDescription)axisDescription).SetChartControl(null);
      if (_chart != null)
        _chart.Repaint(((AxisDescription)axisDescription).DisplayRect);
    }

    /// <summary>
    /// Clear does not run the per-item remove hook, so descriptions are detached here. A single
    /// full repaint follows in OnClearComplete.
    /// </summary>
    protected override void OnClear() {
      foreach (AxisDescription ad in this) {
        ad.SetChartControl(null);
      }
      base.OnClear();
    }

    protected override void OnClearComplete() {
      base.OnClearComplete();

      if (_chart != null)
        _chart.Repaint();
    }
    #endregion

    #region exposed methods
    public int Add(AxisDescription axisDescription) {
      return List.Add(axisDescription);
    }

    public void Remove(AxisDescription axisDescription) {
      List.Remove(axisDescription);
    }
    #endregion
    #region properties

    public AxisDescription this[int index] {
      get { return (AxisDescription)List[index]; }
    }

    #endregion
  }

  /// <summary>
  /// A value mark on an axis, with an optional line across the chart area. Labels whose LabelType
  /// is not None ignore sets of Value; their value and index change only through SetValue.
  /// </summary>
  [DesignTimeVisible(false), ToolboxItem(false)]
  public class AxisLabel : Component, IComparable {
    private Axis _axis;
    private Rectangle _displayRect;
    private bool _isSupressed;
    private float _value;
    private Color _foreColor;
    private Color _lineColor;
    private bool _visible;
    private bool _lineVisible;
    private LabelType _labelType;
    private int _index;
    private int _customId;

    public AxisLabel()
      : base() {
      _foreColor = Color.Empty;
      _visible = true;
      _lineVisible = true;
      _labelType = LabelType.None;
      // An index of -1 marks a label without a fixed position. Copy uses this to choose which
      // Labels.Add overload to call.
      _index = -1;
      _customId = 0;
    }

    public AxisLabel(LabelType labelType, float val)
      : base() {
      _value = val;
      _foreColor = Color.Empty;
      _visible = true;
      _lineVisible = true;
      _labelType = labelType;
      _index = -1;
      _customId = 0;
    }

    public override string ToString() {
      return _value.ToString();
    }

    private void RepaintAxis() {
      if (_axis != null)
        _axis.Repaint();
    }

    private void RepaintChartArea() {
      if (_axis != null)
        _axis.RepaintChartArea();
    }

    private void SortLabels() {
      if (_axis != null)
        _axis.Labels.SortLabels();
    }

    internal void SetAxis(Axis axis) {
      _axis = axis;
    }

    /// <summary>
    /// Sets the value and index with no sort and no repaint. It is the only way shown to move a
    /// label whose type is not None.
    /// </summary>
    internal void SetValue(float val, int index) {
      _value = val;
      _index = index;
    }

    #region IComparable Members

    /// <summary>
    /// Orders labels by Value, ascending. d1 is the other label and d2 is this one; for example,
    /// this 2.0 against another 5.0 returns -1. The cast throws for any argument that is not an
    /// AxisLabel.
    /// </summary>
    public int CompareTo(object label) {
      double d1 = ((AxisLabel)label).Value;
      double d2 = _value;
      if (d2 < d1)
        return -1;
      else if (d2 > d1)
        return 1;

      return 0;
    }

    #endregion

    #region properties

    internal Rectangle DisplayRect {
      get { return _displayRect; }
      set { _displayRect = value; }
    }

    internal bool IsSupressed {
      get { return _isSupressed; }
      set { _isSupressed = value; }
    }

    public float Value {
      get {
        return _value;
      }
      set {
        // Only plain labels accept a new value. After a change the axis re-sorts its labels and
        // repaints itself, and the chart area is repainted only when the label's line is drawn.
        if (_value != value && _labelType == LabelType.None) {
          _value = value;
          SortLabels();
          RepaintAxis();
          if (_lineVisible) {
            RepaintChartArea();
          }
        }
      }
    }

    public Color ForeColor {
      get {
        // Empty means "use the axis ForeColor". A label without an axis returns Empty.
        if (_foreColor == Color.Empty && _axis != null)
          return _axis.ForeColor;
        return _foreColor;
      }
      set {
        if (_foreColor != value) {
          _foreColor = value;
          RepaintAxis();
        }
      }
    }

    public Color LineColor {
      get {
        // An unset line color also falls back to the axis ForeColor.
        if (_lineColor == Color.Empty && _axis != null)
          return _axis.ForeColor;
        return _lineColor;
      }
      set {
        if (_lineColor != value) {
          _lineColor = value;
          RepaintAxis();
        }
      }
    }

    public bool Visible {
      get {
        return _visible;
      }
      set {
        if (_visible != value) {
          _visible = value;
          RepaintAxis();
        }
      }
    }

    public bool LineVisible {
      get {
        return _lineVisible;
      }
      set {
        if (_lineVisible != value) {
          _lineVisible = value;
          // The line lies in the chart area, so only the chart area is repainted.
          RepaintChartArea();
        }
      }
    }

    [Browsable(false)]
    public LabelType LabelType {
      get { return _labelType; }
    }

    public int CustomId {
      get { return _customId; }
      set { _customId = value; }
    }

    [Browsable(false)]
    public int Index {
      get { return _index; }
    }
    #endregion

  }

  /// <summary>
  /// The axes on one side of a chart. _totalExtent holds the sum of the member extents and is kept
  /// up to date on insert, remove and clear. Layout reserves that much space on the side.
  /// </summary>
  public class AxisCollection : System.Collections.CollectionBase {
    private ChartControl _chart;
    private ChartPointsCollection _charts;
    private AxisLocation _location;
    private Rectangle _displayRect;
    private int _totalExtent;

    internal AxisCollection(ChartControl chart, ChartPointsCollection charts, AxisLocation location) {
      _chart = chart;
      _charts = charts;
      _location = location;
    }

    private void BeginUpdate() {
      ChartControl chart = _chart;
      if (chart != null)
        chart.BeginUpdate();
    }

    private void EndUpdate() {
      ChartControl chart = _chart;
      if (chart != null)
        chart.EndUpdate();
    }

    /// <summary>
    /// Rebuilds the sum from scratch, then asks for layout. For example, axes with extents 30 and
    /// 20 give 50.
    /// </summary>
    internal void AdjustExtent() {
      int totalExtent = 0;

      foreach (Axis axis in this) {
        totalExtent += axis.Extent;
      }

      _totalExtent = totalExtent;
      PerformLayout();
    }

    /// <summary>
    /// Turns this collection into a copy of srcAxes. It clears, then adds a new Axis with the
    /// settings and labels of each source axis. The series of each copy is the series at the same
    /// index in this collection's own list, so the series must be copied first. Nothing happens
    /// when srcAxes is null or its chart has no series collection.
    /// </summary>
    internal void Copy(AxisCollection srcAxes) {
      if (srcAxes != null) {
        ChartPointsCollection charts = srcAxes.Chart.Charts;
        if (charts != null) {
          Clear();

          Axis srcAxis;
          Axis destAxis;
          int ii;

          foreach (Axis axis in srcAxes) {
            srcAxis = axis;
            destAxis = new Axis();
            destAxis.BaseNumber = srcAxis.BaseNumber;
            destAxis.Extent = srcAxis.Extent;
            destAxis.GridVisible = srcAxis.GridVisible;
            destAxis.LabelsVisible = srcAxis.LabelsVisible;
            destAxis.LowerTrim = srcAxis.LowerTrim;
            destAxis.UpperTrim = srcAxis.UpperTrim;
            destAxis.MaxValue = srcAxis.MaxValue;
            destAxis.MinValue = srcAxis.MinValue;
            destAxis.PixelsPerUnit = srcAxis.PixelsPerUnit;
            destAxis.Unit = srcAxis.Unit;
            destAxis.BackColor = srcAxis.BackColor;
            destAxis.ForeColor = srcAxis.ForeColor;
            destAxis.TrimColor = srcAxis.TrimColor;
            destAxis.FormatStr = srcAxis.FormatStr;
            destAxis.Visible = srcAxis.Visible;

            // The match is by position in the source chart's series list. A source series that is
            // not found (-1), or a missing own list, leaves ChartPoints unset.
            ii = charts.IndexOf(srcAxis.ChartPoints);

            if (ii >= 0 && _charts != null) {
              destAxis.ChartPoints = _charts[ii];
            }

            Add(destAxis);

            // furthermore, copy labels of the axis
            foreach (AxisLabel label in srcAxis.Labels) {
              AxisLabel destLabel;
              // Value is passed to the constructor because the Value setter ignores labels whose
              // type is not None.
              destLabel = new AxisLabel(label.LabelType, label.Value);
              destLabel.CustomId = label.CustomId;
              destLabel.LineColor = label.LineColor;
              destLabel.LineVisible = label.LineVisible;
              destLabel.Visible = label.Visible;
              // A label with a fixed index is re-added at that index. Other labels use the plain
              // Add.
              if (label.Index >= 0) {
                destAxis.Labels.Add(label.Index, destLabel);
              } else {
                destAxis.Labels.Add(destLabel);
              }
            }
          }
        }
      }
    }

    internal void Dispose() {
      while (Count > 0) {
        Axis tmp = this[Count - 1];
        RemoveAt(Count - 1);
        tmp.Dispose();
      }
    }

    /// <summary>
    /// Paints an axis when its own rectangle is in the clip, or when its grid is on and the chart
    /// area is in the clip, because grid lines fall inside the chart area. For each axis, trim
    /// areas and reference lines are then drawn over the chart area whenever that area overlaps the
    /// clip.
    /// </summary>
    internal void Paint(PaintEventArgs e, ref Rectangle chartRect) {
      Rectangle r1 = Rectangle.Empty;
      Rectangle r2 = Rectangle.Empty;
      Graphics g = e.Graphics;

      foreach (Axis axis in this) {
        r1 = Rectangle.Intersect(axis.DisplayRect, e.ClipRectangle);
        r2 = Rectangle.Intersect(chartRect, e.ClipRectangle);
        if (!r1.IsEmpty || (axis.GridVisible && !r2.IsEmpty)) {
          axis.Paint(g, ref r1, ref r2);
        }
        // paint trim areas
        r1 = Rectangle.Intersect(chartRect, e.ClipRectangle);
        if (!r1.IsEmpty) {
          axis.PaintTrimAreas(g, ref chartRect);
          axis.PaintReferenceLines(g, ref r1);
        }
      }
    }

    internal void PerformLayout() {
      if (_chart != null)
        _chart.PerformLayout();
    }

    internal void ResetTracking() {
      foreach (Axis axis in this) {
        axis.EndTracking();
      }
    }

    internal void SetBackColor(Color backColor) {
      foreach (Axis axis in this) {
        axis.BackColor = backColor;
      }
    }

    internal void SetForeColor(Color foreColor) {
      foreach (Axis axis in this) {
        axis.ForeColor = foreColor;
      }
    }

    #region overrides
    /// <summary>
    /// Attaches the axis to this chart, this collection and this side, adds its extent to the
    /// total, and asks for layout. OnRemoveComplete reverses each step.
    /// </summary>
    protected override void OnInsertComplete(int index, object axis) {
      base.OnInsertComplete(index, axis);

      ChartControl chart = _chart;

      ((Axis)axis).SetChartControl(chart, this, _location);

      _totalExtent += ((Axis)axis).Extent;

      if (chart != null)
        chart.PerformLayout();
    }

    protected override void OnRemoveComplete(int index, object axis) {
      base.OnRemoveComplete(index, axis);

      ChartControl chart = _chart;

      ((Axis)axis).SetChartControl(null, null, AxisLocation.None);

      _totalExtent -= ((Axis)axis).Extent;

      if (chart != null)
        chart.PerformLayout();
    }

    /// <summary>
    /// Clear does not run the per-item hooks, so the axes are detached and the total is reset here.
    /// </summary>
    protected override void OnClear() {
      foreach (Axis axis in this) {
        axis.SetChartControl(null, null, AxisLocation.None);
      }
      _totalExtent = 0;
      base.OnClear();
    }

    protected override void OnClearComplete() {
      base.OnClearComplete();

      if (_chart != null)
        _chart.PerformLayout();
    }
    #endregion

    #region exposed methods
    public int Add(Axis axis) {
      return List.Add(axis);
    }

    /// <summary>
    /// Each List.Add runs the insert hook, so layout is asked for once per axis.
    /// </summary>
    public void AddRange(Axis[] axes) {
      foreach (Axis a in axes) {
        List.Add(a);
      }
    }

    public int IndexOf(Axis axis) {
      return List.IndexOf(axis);
    }

    public void Remove(Axis axis) {
      List.Remove(axis);
    }

    /// <summary>
    /// The calls for each axis sit between the chart's BeginUpdate and EndUpdate. With no chart,
    /// both of those are skipped.
    /// </summary>
    public void CancelSpecialLabels() {
      BeginUpdate();
      foreach (Axis axis in this) {
        axis.CancelSpecialLabels();
      }
      EndUpdate();
    }

    public void CancelSpecialLabels(LabelType labelType) {
      BeginUpdate();
      foreach (Axis axis in this) {
        axis.CancelSpecialLabels(labelType);
      }
      EndUpdate();
    }
    #endregion

    #region properties
    internal ChartControl Chart {
      get { return _chart; }
    }

    internal Rectangle DisplayRect {
      get { return _displayRect; }
      set { _displayRect = value; }
    }

    public Axis this[int index] {
      get { return (Axis)List[index]; }
    }

    public int TotalExtent {
      get { return _totalExtent; }
    }

    #endregion
  }

  /// <summary>
  /// The rectangle between the axes where series are drawn. A series point becomes a screen point
  /// by adding the area's origin, the series' center offset and the chart's scroll position. Y is
  /// subtracted because screen Y grows downward.
  /// </summary>
  public class ChartArea {

    /// <summary>
    /// Smallest horizontal gap, in pixels, between two circles drawn in Points style.
    /// </summary>
    private const int DISTANCE_BETWEEN_TEMPERATURE_POINTS = 11;

    private ChartControl _chart;
    private ChartPointsCollection _chartPoints;
    private Rectangle _displayRect;

    /// <summary>
    /// Center of the last circle drawn. It is kept across series and across paint calls, so the
    /// spacing depends on drawing order.
    /// </summary>
    private Point _previosulyDrawnCircleCenter;

    internal ChartArea(ChartControl chart, ChartPointsCollection chartPoints) {
      this._previosulyDrawnCircleCenter.X = 0;this._previosulyDrawnCircleCenter.Y = 0;
      _chart = chart;
      _chartPoints = chartPoints;
      _displayRect = Rectangle.Empty;
    }

    /// <summary>
    /// Draws the segment from point index-1 to point index. For example, with Left 40, XCenterPos
    /// 10, no scroll and point X 25, the screen X is 75. With Top 20, YCenterPos 200 and point Y
    /// 50, the screen Y is 170. The segment's bounding box, at least 1 pixel each way, is tested
    /// against clipRect to skip segments that are not visible.
    /// </summary>
    private void DrawLineCore(Graphics g, ChartPoints chartPoints, int index, ref Rectangle clipRect) {
      Point p1 = chartPoints.ScreenPoint(index - 1);
      Point p2 = chartPoints.ScreenPoint(index);

      ChartControl chart = _chart;
      Rectangle r = _displayRect;
      int xPos = r.Left + chartPoints.XCenterPos;
      int yPos = r.Top + chartPoints.YCenterPos;
      if (chart != null) {
        xPos += chart.ScrollPosition.X;
        yPos += chart.ScrollPosition.Y;
      }

      p1.X = xPos + p1.X;
      p2.X = xPos + p2.X;
      p1.Y = yPos - p1.Y;
      p2.Y = yPos - p2.Y;

      int x = Math.Min(p1.X, p2.X);
      int y = Math.Min(p1.Y, p2.Y);
      int w = Math.Abs(p2.X - p1.X) + 1;
      int h = Math.Abs(p2.Y - p1.Y) + 1;

      if (clipRect.IntersectsWith(new Rectangle(x, y, w, h))) {
        using (Brush brush = new SolidBrush(chartPoints.LineColor)) {
          using (Pen linePen = new Pen(brush)) {

            switch (chartPoints.LineStyle) {
              case LineStyle.Solid:
                g.DrawLine(linePen, p1, p2);
                break;

              case LineStyle.Bars:
                // Bars draw only the horizontal step at the earlier point's height, out to the
                // later X.
                g.DrawLine(linePen, p1, new Point(p2.X, p1.Y));
                break;

              case LineStyle.Points:
                // Points draw a 4-pixel circle at the earlier point, and only when it is far
                // enough from the last circle.
                if (TimeToAllowNextCircle(p1)) {
                  g.DrawEllipse(linePen, p1.X - 2, p1.Y - 2, 4, 4);
                  this._previosulyDrawnCircleCenter = p1;
                }
                break;
            }
          }
        }
      }
    }

    /// <summary>
    /// It would get messy if we drew circles everywhere. 
    /// </summary>
    /// <param name="proposedPoint">The point where we intend to draw the circle for representing the temperature measurement</param>
    /// <returns>True if the circle is far enough from previously drawn circle representing the temperature</returns>
    private bool TimeToAllowNextCircle(Point proposedPoint) {
      // Only horizontal distance counts. For example, after a circle at X 100, X 111 is skipped
      // (gap 11) and X 112 is drawn (gap 12).
      return Math.Abs(this._previosulyDrawnCircleCenter.X - proposedPoint.X) > ChartArea.DISTANCE_BETWEEN_TEMPERATURE_POINTS;
    }

    /// <summary>
    /// Draws one segment on its own, without a full paint, when the series is visible.
    /// </summary>
    internal void DrawLine(Graphics g, ChartPoints chartPoints, int index) {
      if (chartPoints.Visible) {
        // Sets the clip on the caller's Graphics and leaves it there.
        g.Clip = new Region(_displayRect);
        DrawLineCore(g, chartPoints, index, ref _displayRect);
      }
    }

    /// <summary>
    /// Only the overlap of the area and the clip is drawn. A visible series with n points gives n-1
    /// segments, starting at index 1; a series with 0 or 1 points draws nothing.
    /// </summary>
    internal void Paint(PaintEventArgs e) {
      Rectangle r = _displayRect;
      r.Intersect(e.ClipRectangle);
      if (r == Rectangle.Empty)
        return;

      Graphics g = e.Graphics;

      foreach (ChartPoints chartPoints in _chartPoints) {
        if (chartPoints.Visible) {
          int j = 1;
          int setSize = chartPoints.Count;
          for (; j < setSize; j++) {
            DrawLineCore(g, chartPoints, j, ref r);
          }
        }
      }
    }

    internal void Repaint() {
      ChartControl chart = _chart;
      if (chart != null) {
        chart.Repaint(DisplayRect);
      }
    }

    #region properties
    internal Rectangle DisplayRect {
      get { return _displayRect; }
      set {
        _displayRect = value;
      }
    }

    /// <summary>
    /// Negative sizes clamp to 0, as when the axis extents exceed the layout size.
    /// </summary>
    public int Height {
      get {
        int height = _displayRect.Bottom - _displayRect.Top;
        return height <= 0 ? 0 : height;
      }
    }

    public int Width {
      get {
        int width = _displayRect.Right - _displayRect.Left;
        return width <= 0 ? 0 : width;
      }
    }
    #endregion
  }

  /// <summary>
  /// Text in the corner where a horizontal and a vertical axis meet. The x position and width come
  /// from the vertical axis, and the y position and height from the horizontal one.
  /// </summary>
  [DesignTimeVisible(false), ToolboxItem(false)]
  public class AxisDescription : Component {
    private ChartControl _chart;
    private Axis _horizontalAxis;
    private Axis _verticalAxis;
    private Rectangle _displayRect;
    private string _description;
    private Color _backColor;
    private Color _foreColor;
    private Font _font;

    public AxisDescription() : base() {
      _backColor = Color.Empty;
      _foreColor = Color.Empty;
    }

    /// <summary>
    /// Both axes are needed. With either one missing the rectangle is empty, so the collection's
    /// overlap test never paints it.
    /// </summary>
    internal void CalcDisplayRect() {
      if (_horizontalAxis != null &&
          _verticalAxis != null) {
        _displayRect = new Rectangle(_verticalAxis.DisplayRect.Left,
                                     _horizontalAxis.DisplayRect.Top, 
                                     _verticalAxis.DisplayRect.Width,
                                     _horizontalAxis.DisplayRect.Height);
      } else {
        _displayRect = Rectangle.Empty;
      }
    }

    internal void Paint(Graphics g) {
      // The clip is set on the shared Graphics and stays set after this returns.
      g.Clip = new Region(_displayRect);

      using (Brush brush = new SolidBrush(BackColor)) {
        g.FillRectangle(brush, _displayRect);
      }

      using (Brush brush = new SolidBrush(ForeColor)) {
        StringFormat drawFormat = new StringFormat();
        drawFormat.Alignment = StringAlignment.Center;

        // The text is centered horizontally and starts at the top of the rectangle.
        g.DrawString(_description, Font, brush, _displayRect, drawFormat);
      }
    }

    internal void Repaint() {
      if (_chart != null)
        _chart.Repaint(_displayRect);
    }

    internal void SetChartControl(ChartControl chart) {
      _chart = chart;
    }

    #region properties
    [Category("Appearance")]
    public Color BackColor {
      get {
        if (_backColor == Color.Empty && _chart != null)
          return _chart.BackColor;
        return _backColor;
      }
      set {
        if (_backColor != value) {
          // Setting the chart's own color stores Empty. The description then keeps following the
          // chart if the chart's color changes later.
          _backColor = _chart != null && _chart.BackColor == value ? Color.Empty : value;
          Repaint();
        }
      }
    }

    [Category("Appearance")]
    public Color ForeColor {
      get {
        if (_foreColor == Color.Empty && _chart != null)
          return _chart.ForeColor;
        return _foreColor;
      }
      set {
        if (_foreColor != value) {
          _foreColor = _chart != null && _chart.ForeColor == value ? Color.Empty : value;
          Repaint();
        }
      }
    }

    [Category("Appearance")]
    public Font Font {
      get {
        // When the chart has a font, it wins over one set here. _font is used only when there is
        // no chart or no chart font.
        if (_chart != null && _chart.Font != null)
          return _chart.Font;
        return (_font == null) ? Control.DefaultFont : _font;
      }
      set {
        _font = value;
        Repaint();
      }
    }

    public Rectangle DisplayRect {
      get { return _displayRect; }
    }

    public Axis HorizontalAxis {
      get { return _horizontalAxis; }
      set {
        if (_horizontalAxis != value) {
          // Only a top or bottom axis is accepted; any other location throws ArgumentException.
          if (value.Location != AxisLocation.Bottom &&
             value.Location != AxisLocation.Top) {
            throw new ArgumentException("Invalid axis location");
          }
          _horizontalAxis = value;
          CalcDisplayRect();
          Repaint();
        }
      }
    }

    public Axis VerticalAxis {
      get { return _verticalAxis; }
      set {
        if (_verticalAxis != value) {
          if (value.Location != AxisLocation.Left &&
             value.Location != AxisLocation.Right) {
            throw new ArgumentException("Invalid axis location");
          }
          _verticalAxis = value;
          CalcDisplayRect();
          Repaint();
        }
      }
    }

    public string Description {
      get {
        return _description;
      }
      set {
        if (_description != value) {
          _description = value;
          Repaint();
        }
      }
    }
    #endregion
  }

  /// <summary>
  /// Draws a chart off-screen. Assigning ChartControl copies the chart's colors, series, axes and
  /// descriptions into the painter's own collections. Those collections are created without a
  /// chart, so changes to them ask for no repaint. CreateImage lays them out for a size and paints
  /// them into a 24-bit bitmap.
  /// </summary>
  public class ChartPainter : Component
  {
    private ChartControl _chart;
    private ChartPointsCollection _charts;
    private ChartArea _chartArea;
    private AxisCollection _topAxes;
    private AxisCollection _bottomAxes;
    private AxisCollection _leftAxes;
    private AxisCollection _rightAxes;
    private AxisDescriptionCollection _axisDescriptions;
    private Color _backColor;
    private Color _foreColor;

    public ChartPainter()
    {
      // Reading Charts creates the painter's own series list. The chart area draws whatever
      // Charts.Copy later puts into that list.
      _chartArea = new ChartArea(null, this.Charts);
      // make sure the following 2 lines are before anything else
      // because the colors are assigned to each axis
      BackColor = Color.White;
      ForeColor = Color.Black;
    }

    /// <summary>
    /// Rebuilds each description against this painter's axes. The side and index of each source
    /// axis pick the copied axis, so the axes must be copied first, and every source description
    /// needs both axes.
    /// </summary>
    private void CopyAxisDescriptions(AxisDescriptionCollection srcAxisDescriptions)
    {
      if (srcAxisDescriptions != null)
      {
        AxisDescriptions.Clear();

        AxisDescription destAxisDescription;
        Axis src, dest;
        int hh;
        int vv;
        foreach (AxisDescription ad in srcAxisDescriptions)
        {
          destAxisDescription = new AxisDescription();
          src = ad.HorizontalAxis;
          dest = ad.VerticalAxis;
          // src.Axes is the collection that holds the source axis, so hh is its position on its
          // side.
          hh = src.Axes.IndexOf(src);
          vv = dest.Axes.IndexOf(dest);

          if (src.Location == AxisLocation.Top)
          {
            destAxisDescription.HorizontalAxis = TopAxes[hh];
          }
          else if (src.Location == AxisLocation.Bottom)
          {
            destAxisDescription.HorizontalAxis = BottomAxes[hh];
          }
          if (dest.Location == AxisLocation.Left)
          {
            destAxisDescription.VerticalAxis = LeftAxes[vv];
          }
          else if (dest.Location == AxisLocation.Right)
          {
            destAxisDescription.VerticalAxis = RightAxes[vv];
          }

          destAxisDescription.BackColor = ad.BackColor;
          destAxisDescription.ForeColor = ad.ForeColor;
          destAxisDescription.Description = ad.Description;

          AxisDescriptions.Add(destAxisDescription);
        }
      }
    }

    /// <summary>
    /// The series come first, because AxisCollection.Copy finds series by index in this painter's
    /// Charts. Axes come before descriptions, which refer to them. A part is copied only when the
    /// source part has items; a null chart clears everything.
    /// </summary>
    private void SetChartControl(ChartControl chart)
    {
      _chart = chart;
      if (chart != null)
      {
        // Colors are set first and pass down to existing axes. Copied axes then take their source
        // axis colors.
        BackColor = chart.BackColor;
        ForeColor = chart.ForeColor;

        if (chart.Charts.Count > 0)
        {

          Charts.Copy(chart.Charts);
        }
        if (chart.TopAxes.Count > 0)
        {
          TopAxes.Copy(chart.TopAxes);
        }
        if (chart.BottomAxes.Count > 0)
        {
          BottomAxes.Copy(chart.BottomAxes);
        }
        if (chart.LeftAxes.Count > 0)
        {
          LeftAxes.Copy(chart.LeftAxes);
        }
        if (chart.RightAxes.Count > 0)
        {
          RightAxes.Copy(chart.RightAxes);
        }
        if (chart.AxisDescriptions.Count > 0)
        {
          CopyAxisDescriptions(chart.AxisDescriptions);
        }
      }
      else
      {
        Charts.Clear();
        TopAxes.Clear();
        BottomAxes.Clear();
        LeftAxes.Clear();
        RightAxes.Clear();
        AxisDescriptions.Clear();
      }
    }

    /// <summary>
    /// Only clipRect's size is used, not its origin. The chart area is what is left after each
    /// side's TotalExtent, and axes stack outward from its edges with the first axis nearest. For
    /// example, 400x300 with left 50, right 0, top 10 and bottom 40 gives an area of
    /// (50,10,350,250), and a bottom axis starts at y 260.
    /// </summary>
    private void PerformLayout(Rectangle clipRect)
    {
      int x0 = this.LeftAxes.TotalExtent;
      int y0 = this.TopAxes.TotalExtent;
      int w = clipRect.Width - x0 - this.RightAxes.TotalExtent;
      int h = clipRect.Height - y0 - this.BottomAxes.TotalExtent;

      _chartArea.DisplayRect = new Rectangle(x0, y0, w, h);

      // assign top axes
      int yCur = y0;
      foreach (Axis axis in this.TopAxes)
      {
        // The first top axis touches the area: its top is y0 minus its extent.
        yCur -= axis.Extent;
        axis.DisplayRect = new Rectangle(x0, yCur, w, axis.Extent);
      }
      this.TopAxes.DisplayRect = new Rectangle(x0, yCur, w, this.TopAxes.TotalExtent);

      // assign bottom axes
      yCur = y0 + h;
      foreach (Axis axis in this.BottomAxes)
      {
        axis.DisplayRect = new Rectangle(x0, yCur, w, axis.Extent);
        yCur += axis.Extent;
      }
      this.BottomAxes.DisplayRect = new Rectangle(x0, y0 + h, w, this.BottomAxes.TotalExtent);

      // assign left axes

      int xCur = x0;
      foreach (Axis axis in this.LeftAxes)
      {
        xCur -= axis.Extent;
        axis.DisplayRect = new Rectangle(xCur, y0, axis.Extent, h);
      }
      this.LeftAxes.DisplayRect = new Rectangle(xCur, y0, this.LeftAxes.TotalExtent, h);

      // assign right axes
      xCur = x0 + w;
      foreach (Axis axis in this.RightAxes)
      {
        axis.DisplayRect = new Rectangle(xCur, y0, axis.Extent, h);
        xCur += axis.Extent;
      }
      this.RightAxes.DisplayRect = new Rectangle(x0 + w, y0, this.RightAxes.TotalExtent, h);

      foreach (AxisDescription ad in AxisDescriptions)
      {
        ad.CalcDisplayRect();
      }
    }

    /// <summary>
    /// Passes the painter color to each collection that exists; collections not yet created are
    /// skipped.
    /// </summary>
    private void SetBackColor()
    {
      Color backColor = _backColor;
      if (this._topAxes != null)
      {
        this._topAxes.SetBackColor(backColor);
      }
      if (this._bottomAxes != null)
      {
        this._bottomAxes.SetBackColor(backColor);
      }
      if (this._leftAxes != null)
      {
        this._leftAxes.SetBackColor(backColor);
      }
      if (this._rightAxes != null)
      {
        this._rightAxes.SetBackColor(backColor);
      }
      if (this._axisDescriptions != null)
      {
        this._axisDescriptions.SetBackColor(backColor);
      }
    }

    private void SetForeColor()
    {
      Color foreColor = _foreColor;
      if (_topAxes != null)
      {
        _topAxes.SetForeColor(foreColor);
      }
      if (_bottomAxes != null)
      {
        _bottomAxes.SetForeColor(foreColor);
      }
      if (_leftAxes != null)
      {
       _leftAxes.SetForeColor(foreColor);
      }
      if (_rightAxes != null)
      {
        _rightAxes.SetForeColor(foreColor);
      }
      if (_axisDescriptions != null)
      {
        _axisDescriptions.SetForeColor(foreColor);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (_charts != null)
        {
          _charts.Dispose();
        }
        if (_topAxes != null)
        {
          _topAxes.Dispose();
        }
        if (_bottomAxes != null)
        {
          _bottomAxes.Dispose();
        }
        if (_leftAxes != null)
        {
          _leftAxes.Dispose();
        }
        if (_rightAxes != null)
        {
          _rightAxes.Dispose();
        }
        if (_axisDescriptions != null)
        {
          _axisDescriptions.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The background is filled over the clip first, then the series are drawn, then the axes with
    /// their grids, trims and reference lines over the series, and the descriptions last.
    /// </summary>
    protected virtual void OnPaint(PaintEventArgs e)
    {
      using (Brush bkgBrush = new SolidBrush(BackColor))
      {
        e.Graphics.FillRectangle(bkgBrush, e.ClipRectangle);
      }

      // paint chart area
      this._chartArea.Paint(e);

      Rectangle r = _chartArea.DisplayRect;

      // paint axes
      if (_topAxes != null)
        _topAxes.Paint(e, ref r);
      if (_bottomAxes != null)
        _bottomAxes.Paint(e, ref r);
      if (_leftAxes != null)
        _leftAxes.Paint(e, ref r);
      if (_rightAxes != null)
        _rightAxes.Paint(e, ref r);

      // Paint axis descriptions
      if (_axisDescriptions != null)
        _axisDescriptions.Paint(e);
    }

    /// <summary>
    /// Runs layout for the bitmap size before painting. The caller owns the returned bitmap.
    /// </summary>
    public Bitmap CreateImage(int width, int height)
    {
      Bitmap bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb);
      using (Graphics g = Graphics.FromImage(bmp))
      {
        Rectangle clipRect = new Rectangle(0, 0, width, height);
        this.PerformLayout(clipRect);
        this.OnPaint(new PaintEventArgs(g, clipRect));
      }
      return bmp;
    }

    /// <summary>
    /// A MemoryStream over a given array cannot grow, so the encoded BMP must fit in 4 bytes per
    /// pixel. Bytes after it stay zero.
    /// </summary>
    public byte[] GetImageBytes(int width, int height)
    {
      Bitmap bmp = CreateImage(width, height);
      byte[] imageBytes = new byte[4 * width * height];

      MemoryStream ms = new MemoryStream(imageBytes);
      try
      {
        bmp.Save(ms, ImageFormat.Bmp);
      }
      finally
      {
        ms.Close();
      }

      return imageBytes;
    }

    #region properties

    [Browsable(false)]
    public ChartArea ChartArea
    {
      get { return _chartArea; }
    }

    public ChartControl ChartControl
    {
      get { return _chart; }
      set { this.SetChartControl(value); }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    Category("Layout")]
    public AxisCollection TopAxes
    {
      // Created on first use without a chart, so inserts ask for no layout or repaint.
      get
      {
        if (_topAxes == null)
        {
          _topAxes = new AxisCollection(null, this.Charts, AxisLocation.Top);
        }
        return _topAxes;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    Category("Layout")]
    public AxisCollection BottomAxes
    {
      get
      {
        if (_bottomAxes == null)
        {
          _bottomAxes = new AxisCollection(null, this.Charts, AxisLocation.Bottom);
        }
        return _bottomAxes;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    Category("Layout")]
    public AxisCollection LeftAxes
    {
      get
      {
        if (_leftAxes == null)
        {
          _leftAxes = new AxisCollection(null, this.Charts, AxisLocation.Left);
        }
        return _leftAxes;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    Category("Layout")]
    public AxisCollection RightAxes
    {
      get
      {
        if (_rightAxes == null)
        {
          _rightAxes = new AxisCollection(null, this.Charts, AxisLocation.Right);
        }
        return _rightAxes;
      }
    }

    public AxisDescriptionCollection AxisDescriptions
    {
      get
      {
        if (_axisDescriptions == null)
        {
          _axisDescriptions = new AxisDescriptionCollection(null);
        }
        return _axisDescriptions;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    Category("Layout")]
    public ChartPointsCollection Charts
    {
      get
      {
        if (_charts == null)
        {
          _charts = new ChartPointsCollection();
        }
        return _charts;
      }
    }

    [Category("Appearance")]
    public Color BackColor {
      get { return _backColor; }
      // Only a real change is passed down to the axes and descriptions.
      set {
        if (_backColor != value) {
          _backColor = value;
          this.SetBackColor();
        }
      }
    }

    [Category("Appearance")]
    public Color ForeColor {
      get { return _foreColor; }
      set {
        if (_foreColor != value) {
          _foreColor = value;
          this.SetForeColor();
        }
      }
    }
    #endregion
  }

  /// <summary>
  /// Groups a fit option, a min/max range and two margins. The constructor chains to this() so
  /// every field is assigned.
  /// </summary>
  public struct FitParams {
    public FitOption FitOption;
    public float Min;
    public float Max;
    public int LowMargin;
    public int HighMargin;

    public FitParams(FitOption fitOption, float min, float max, int lowMargin, int highMargin)
      : this() {
      this.FitOption = fitOption;
      this.Min = min;
      this.Max = max;
      this.LowMargin = lowMargin;
      this.HighMargin = highMargin;
    }
  }
}
