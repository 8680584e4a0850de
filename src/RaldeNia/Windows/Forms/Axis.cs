/*
 * Lays out and paints one chart axis: its line, tick marks, numeric labels, grid lines, user-added
 * labels, a tracking label and trimmed (hatched) regions, and maps between label values and chart
 * coordinates. Label values map to screen offsets through BaseNumber, Unit, PixelsPerUnit and the
 * X or Y factor and center position of the shared ChartPoints object; Fit rescales those same
 * ChartPoints fields. Paint first runs the Calculate…LabelRects methods to place and thin out user
 * labels, then the Draw…Numbers methods fill the gaps with evenly spaced values and draw the
 * remaining user labels on top. Property setters and label collection changes request repaints of
 * the axis strip or the chart area through the owning ChartControl, which SetChartControl must
 * supply.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RaldeNia.Windows.Forms
{
	#region  RaldeNia.Windows.Forms.Axis
	////<summary>
	////Represents the drawing area and data for the <see cref='RaldeNia.Windows.Forms.Axis'/>.
	////</summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class Axis : Component
	{

        /// <summary>
        /// Owning collection, chart and location, all set together by SetChartControl; while _chart
        /// is null the repaint and update helpers do nothing and colors and font fall back to their
        /// own defaults.
        /// </summary>
        private AxisCollection _axes;
        private ChartControl _chart;
        /// <summary>
        /// Coordinate state shared with the plotted data; it supplies the factors, center positions
        /// and screen extents used by every mapping in this class.
        /// </summary>
        private ChartPoints _chartPoints;
        private AxisLocation _location;

		/// <summary>
		/// Thickness of the axis strip in pixels; Extent reports 0 instead while the axis is
		/// hidden.
		/// </summary>
		private int _extent;

		private Rectangle _displayRect;

		/// <summary>
		/// Screen pixels for one Unit step before the ChartPoints factor is applied; label offset =
		/// (value - _baseNumber) * _pixelsPerUnit / _unit * factor.
		/// </summary>
		private int _pixelsPerUnit;
		private float _unit;
		/// <summary>
		/// Label value shown at the chart's center position; automatic labels step outward from it
		/// in both directions.
		/// </summary>
		private float _baseNumber;

		/// <summary>
		/// Automatic labels outside _minValue.._maxValue are not drawn, and GetLabelWidth measures
		/// these two values to size horizontal labels.
		/// </summary>
		private float _minValue;
		private float _maxValue;

		/// <summary>
		/// Composite format with one argument, applied to every label value, e.g. "{0:N2}" turns
		/// 3.14159 into "3.14" (culture-dependent separators).
		/// </summary>
		private string _formatStr;

		/// <summary>
		/// Color.Empty means "use the chart's color"; see BackColor and ForeColor.
		/// </summary>
		private Color _backColor;
		private Color _foreColor;
		private Color _trimColor;
		private Font _font;

        private bool _tracking;
        /// <summary>
        /// Last point passed to DrawTrackingLabel; only read while _tracking is true.
        /// </summary>
        private Point _trackingPoint;

		private bool _visible;
		private bool _gridVisible;
		private bool _labelsVisible;

		/// <summary>
		/// Reused for every DrawString; PaintLabels overwrites its alignment on each paint
		/// according to the axis location.
		/// </summary>
		private StringFormat _stringFormatter;

		////<summary>
		////Initializes a new Instance of the <see cref='RaldeNia.Windows.Forms.Axis'/>
		////class.
		////</summary>
		public Axis()
		{
			// Defaults: 16-pixel strip, 100 pixels per unit of 1 starting at 0, two-decimal
			// labels, colors inherited from the chart except black trim.
			_extent = 16;

			_location = AxisLocation.None;

            _displayRect = Rectangle.Empty;

			_pixelsPerUnit = 100;
            _unit = 1;
			_baseNumber = 0;

			_formatStr = "{0:N2}";

			_backColor = Color.Empty;
			_foreColor = Color.Empty;
			_trimColor = Color.Black;

			_visible = true;
			_labelsVisible = true;

			_stringFormatter = new StringFormat();

            _labels = new AxisLabelCollection(this);
            // NaN marks a trim as unset; the trim painting code and FitOption.Trimmed test for NaN
            // rather than a sentinel number.
            _lowerTrim = float.NaN;
            _upperTrim = float.NaN;
  		}

        /// <summary>
        /// Forwards to the chart so a batch of label changes can be grouped; does nothing while the
        /// axis is detached.
        /// </summary>
        private void BeginUpdate()
        {
            ChartControl chart = _chart;

            if (chart != null)
            {
                chart.BeginUpdate();
            }
        }

        private void EndUpdate()
        {
            ChartControl chart = _chart;

            if (chart != null)
            {
                chart.EndUpdate();
            }
        }

		////<summary>
		////Computes the display location of all text labels for the horizontal axis.
		////</summary>
		private void CalculateHorizontalLabelRects(int xPos, int width)
		{
            // Places every user label in the horizontal strip and decides which are hidden: a
            // label is kept only if it does not overlap the previously kept label or the tracking
            // label. Labels at or above BaseNumber are walked outward to the right first; the ones
            // below are then walked outward to the left, starting from the first right-hand label.
            Rectangle displayRect = _displayRect;

            ChartPoints cp = _chartPoints;

            Rectangle rect1 = Rectangle.Empty;
			Rectangle rectFirst = Rectangle.Empty;

			// Becomes the number of labels below BaseNumber once the first label at or above it is
			// reached; it stays at the full count if none reaches BaseNumber, so then the second
			// loop handles every label.
			int count = _labels.Count;

            int ppu = _pixelsPerUnit;
            float unit = _unit;
            float baseNumber = _baseNumber;
            float xFactor = cp.XFactor;

            bool tracking = _tracking;

            Point tp = Point.Empty;

            Rectangle rectTrack = Rectangle.Empty;

            if(tracking)
            {
                tp = this._trackingPoint;
                // The tracking label occupies one label width starting at the tracking X; user
                // labels that overlap it are hidden.
                rectTrack = new Rectangle(tp.X, displayRect.Top, width, displayRect.Height);
            }
			float distRight = Math.Abs(cp.ScreenXMax - xPos);
			float distLeft = Math.Abs(xPos - cp.ScreenXMin);
			
			// Label units covered by the pixels between the center and the right edge; the later
			// distRight / unitsRight simplifies to xFactor * ppu / unit pixels per label unit.
			// Example: unit 1, ppu 100, xFactor 2 gives 200 pixels per unit.
			float unitsRight = unit * distRight / xFactor / ppu;
			float unitsLeft = unit * distLeft / xFactor / ppu;

			int index = 0;

			float xLabel;

			int xLabelPos;
			Rectangle rect2;
            foreach(AxisLabel label in _labels)
			{
				// Every label starts hidden and is shown only after it passes the overlap checks;
				// labels below BaseNumber stay hidden until the second loop.
				label.IsSupressed = true;

				xLabel = label.Value;
				if(xLabel >= baseNumber)
				{
					// Example with xPos 300, baseNumber 0, 200 pixels per unit: a label of 1.5
					// gets its left edge at 300 + 300 = 600.
					xLabelPos = xPos + (int)((distRight * (xLabel - baseNumber) / unitsRight));

					rect2 = label.DisplayRect = new Rectangle(xLabelPos, displayRect.Top, width, displayRect.Height);
					// True only for the first label at or above BaseNumber, because index never
					// decreases afterwards; it records that label's position and rectangle as the
					// start for the leftward pass.
					if(count > index)
					{
						count = index;
						rectFirst = rect2;
					}

                    if (rect2.IntersectsWith(rect1) ||
                        (tracking && rect2.IntersectsWith(rectTrack)))
                    {
                        // Skips past index++ as well, which is harmless because count has already
                        // been fixed by this point.
                        continue;
                    }

                    // A label that passed the overlap test is still hidden if its own Visible flag
                    // is off, yet it becomes the new reference rectangle either way.
                    label.IsSupressed = !label.Visible;

					rect1 = rect2;
				}

				index++;
			}

			// The leftward pass measures overlap against the label nearest the base on the right,
			// so the two directions do not collide at the center.
			rect1 = rectFirst;

			// Walks from the label just below BaseNumber down to the lowest, i.e. outward to the
			// left.
			for(int ind = count; ind > 0; ind--)
			{
                AxisLabel label = _labels[ind - 1];

				// label.Value - baseNumber is negative here, so the offset moves left of xPos.
				xLabelPos = xPos + (int)(distLeft * (label.Value - baseNumber) / unitsLeft);

                rect2 = label.DisplayRect = new Rectangle(xLabelPos, displayRect.Top, width, displayRect.Height);
				if(!rect2.IntersectsWith(rect1))
				{
                    if(!tracking || !rect2.IntersectsWith(rectTrack))
                    {
    					label.IsSupressed = !label.Visible;

						rect1 = rect2;
					}
				}
			}
		}

		////<summary>
		////Computes the display location of all text labels for the vertical axis.
		////</summary>
		private void CalculateVerticalLabelRects(int yPos, int height)
		{
            // Vertical counterpart of CalculateHorizontalLabelRects: the same two outward passes,
            // but values grow upward, so screen Y decreases as the label value increases.
            Rectangle displayRect = _displayRect;

            ChartPoints cp = _chartPoints;

            Rectangle rect1 = Rectangle.Empty;
			Rectangle rectFirst = Rectangle.Empty;

			int count = _labels.Count;

            int ppu = _pixelsPerUnit;
			float unit = _unit;
			float baseNumber = _baseNumber;
			float yFactor = cp.YFactor;

            bool tracking = _tracking;

            Point tp = Point.Empty;

            Rectangle rectTrack = Rectangle.Empty;

            if(tracking)
            {
                tp = this._trackingPoint;
                // The tracking rectangle sits just above the tracking Y, matching how label
                // rectangles end at their tick line.
                rectTrack = new Rectangle(displayRect.Left, tp.Y - height, displayRect.Width, height);
            }
			// Pixels above the center (toward ScreenYMax) and below it; they scale the upward and
			// downward passes separately.
			float distUp = Math.Abs(yPos - cp.ScreenYMax);
			float distDown = Math.Abs(cp.ScreenYMin - yPos);
			
			float unitsUp = unit * distUp / yFactor / ppu;
			float unitsDown = unit * distDown / yFactor / ppu;

			int index = 0;

			float yLabel;

			int yLabelPos;
			Rectangle rect2;

            foreach(AxisLabel label in _labels)
			{
				label.IsSupressed = true;

				yLabel = label.Value;
				if(yLabel >= baseNumber)
				{
					// Subtracted because screen Y grows downward. Example: yPos 400, 100 pixels
					// per unit, value 2 gives y 200.
					yLabelPos = yPos - (int)((distUp * (yLabel - baseNumber) / unitsUp));

					// The rectangle ends at yLabelPos, so the text sits above its tick line;
					// PaintHorizontalLines and the tick drawing in DrawVerticalNumbers use
					// DisplayRect.Bottom as the line position for this reason.
					rect2 = label.DisplayRect = new Rectangle(displayRect.Left, yLabelPos - height, displayRect.Width, height);
					if(count > index)
					{
						count = index;
						rectFirst = rect2;
					}

                    if (rect2.IntersectsWith(rect1) ||
                        (tracking && rect2.IntersectsWith(rectTrack)))
                    {
                        continue;
                    }

                    label.IsSupressed = !label.Visible;

					rect1 = rect2;
				}

				index++;
			}

			rect1 = rectFirst;

			for(int ind = count; ind > 0; ind--)
			{
                AxisLabel label = _labels[ind - 1];

				// Values below BaseNumber make the subtraction move the label down the screen.
				yLabelPos = yPos - (int)(distDown * (label.Value - baseNumber) / unitsDown);

                rect2 = label.DisplayRect = new Rectangle(displayRect.Left, yLabelPos - height, displayRect.Width, height);
				if(!rect2.IntersectsWith(rect1))
				{
                    if (!tracking || !rect2.IntersectsWith(rectTrack))
                    {
                        label.IsSupressed = !label.Visible;

						rect1 = rect2;
					}
				}
			}
		}

		////<summary>
		////Gets the <see cref='RaldeNia.Windows.Forms.AxisLabel'/> which interferes with the specified display rectangle.
		////</summary>
        private AxisLabel GetInterferingAxisLabel(ref Rectangle rect)
		{
            // Returns the first shown user label whose rectangle overlaps rect and replaces rect
            // with that label's rectangle through the ref parameter, so callers treat the user
            // label's space as taken. Returns null and leaves rect unchanged if none overlaps.
            Rectangle rect2;
            foreach(AxisLabel label in _labels)
			{
				if(!label.IsSupressed)
				{
					rect2 = label.DisplayRect;
					if(rect2.IntersectsWith(rect))
					{
						rect = rect2;
						return label;
					}
				}
			}

			return null;
		}

		////<summary>
		////Gets the maximum width for the axis labels.
		////</summary>
		private int GetLabelWidth(Graphics g)
		{
			// Measures the formatted minimum and maximum values and uses the wider one plus one
			// pixel as the width of every horizontal label.
			int wMin, wMax;

            SizeF sizf = g.MeasureString(string.Format(_formatStr, _minValue), Font);
			wMin = (int)sizf.Width;

			wMax = (int)g.MeasureString(string.Format(_formatStr, _maxValue), Font).Width;

			return Math.Max(wMin, wMax) + 1;
		}

		////<summary>
		////Gets the height for the axis labels.
		////</summary>
		private int GetLabelHeight(Graphics g)
		{
            // Height of one line of text in the current font; the value formatted hardly matters
            // because only Height is used.
            return (int)g.MeasureString(string.Format(_formatStr, _unit), Font).Height;
        }

		////<summary>
		////Draws the axis axis line.
		////</summary>
		private void DrawAxisLine(Graphics g, Pen pen)
		{
            // Draws the edge of the strip that faces the chart: the right edge for a Left axis,
            // the left edge for Right, the bottom edge for Top and the top edge for Bottom. For
            // AxisLocation.None both points stay empty and a zero-length line is drawn.
            Rectangle displayRect = _displayRect;
            AxisLocation location = _location;
            Point p1 = Point.Empty;
            Point p2 = Point.Empty;

            switch (location)
            {
                case AxisLocation.Left:
                    p1 = new Point(displayRect.Right - 1, displayRect.Top);
                    p2 = new Point(displayRect.Right - 1, displayRect.Bottom - 1);
                    break;
                case AxisLocation.Right:
                    p1 = new Point(displayRect.Left, displayRect.Top);
                    p2 = new Point(displayRect.Left, displayRect.Bottom - 1);
                    break;
                case AxisLocation.Top:
                    p1 = new Point(displayRect.Left, displayRect.Bottom - 1);
                    p2 = new Point(displayRect.Right - 1, displayRect.Bottom - 1);
                    break;
                case AxisLocation.Bottom:
                    p1 = new Point(displayRect.Left, displayRect.Top);
                    p2 = new Point(displayRect.Right - 1, displayRect.Top);
                    break;
            }

            g.DrawLine(pen, p1, p2);
        }

		////<summary>
		////Draws the axis values for the horizontal axis.
		////</summary>
		private void DrawHorizontalNumbers(Graphics g, Brush brush, Pen pen, int xPos, StringFormat sf, ref Rectangle clipRect, ref Rectangle chartRect)
		{
            // Draws the automatic, user and tracking labels for a Top or Bottom axis, with xPos as
            // the screen X of BaseNumber. Automatic values step by Unit: first leftward from
            // BaseNumber - Unit down to MinValue, then rightward from BaseNumber up to MaxValue,
            // each stopping at the strip edge. A value is skipped if it crowds the previous one,
            // overlaps a shown user label, or overlaps the tracking label.
            Rectangle displayRect = _displayRect;
            ChartPoints cp = _chartPoints;

            Rectangle rectTrack = Rectangle.Empty;

            Point tp = Point.Empty;

            string fs = _formatStr;

            bool labelsVisible = _labelsVisible;
            bool gridVisible = _gridVisible;

            Font font = Font;

            bool top = (_location == AxisLocation.Top);
			// Ticks are 8 pixels long and start at the edge touching the chart: the bottom of a
			// Top axis or the top of a Bottom axis.
			int yTick = top ? displayRect.Bottom - 8 : displayRect.Top;

			int width = GetLabelWidth(g);

            int ppu = _pixelsPerUnit;
            // Must run before the passes below, because GetInterferingAxisLabel reads the
            // DisplayRect and IsSupressed values it sets.
            CalculateHorizontalLabelRects(xPos, width);

			// The shared pen stays dotted for the rest of the paint, so ticks and grid lines drawn
			// with it are dotted.
			pen.DashStyle = DashStyle.Dot;

            bool tracking = _tracking;

            if(tracking)
            {
                tp = this._trackingPoint;
                rectTrack = new Rectangle(tp.X, displayRect.Top, width, displayRect.Height);
            }

			float minVal = _minValue;
			float maxVal = _maxValue;

			float labelVal = _baseNumber;
			float baseNumber = _baseNumber;
			float unit = _unit;

			float xFactor = cp.XFactor;

			float distRight = Math.Abs(cp.ScreenXMax - xPos);
			float distLeft = Math.Abs(xPos - cp.ScreenXMin);
			
			float unitsRight = unit * distRight / xFactor / ppu;
			float unitsLeft = unit * distLeft / xFactor / ppu;

			AxisLabel interferingAxisLabel = null;

            // Rectangle of the label at BaseNumber; inflating a copy by half a width on each side
            // makes each next label keep at least half a label width of free space.
            Rectangle middleRect = new Rectangle(xPos, displayRect.Top, width, displayRect.Height);
			Rectangle lastRect = middleRect;
            lastRect.Inflate(width / 2, 0);

			int xPosLabel = xPos;

			// The assignment inside the condition steps labelVal down first, so BaseNumber itself
			// is not drawn by this pass; the loop stops below MinValue or once the position
			// reaches the strip's left edge.
			while(((labelVal = labelVal - unit) >= minVal) &&
                  ((xPosLabel = xPos + (int)(distLeft * (labelVal - baseNumber) / unitsLeft)) > displayRect.Left))
			{
				Rectangle rectIter = new Rectangle(xPosLabel, displayRect.Top, width, displayRect.Height);
				// May swap rectIter for an overlapping user label's rectangle, so the spacing
				// check and lastRect then use the user label's space.
				interferingAxisLabel = GetInterferingAxisLabel(ref rectIter);

                if(!rectIter.IntersectsWith(lastRect))
				{
                    lastRect = rectIter;
                    lastRect.Inflate(width / 2, 0);

                    // When an automatic value would land on the tracking label, the user label
                    // there (if any) is hidden as well, so only the tracking text shows.
                    if(tracking && rectTrack.IntersectsWith(rectIter))
                    {
                        if(interferingAxisLabel != null)
                        {
                            interferingAxisLabel.IsSupressed = true;
                        }
                    }
                    else if(interferingAxisLabel == null)
					{
						// Tick and text are drawn only inside the invalidated area, but grid lines
						// are drawn regardless because they are clipped to the chart separately.
						if(rectIter.IntersectsWith(clipRect))
						{
							g.DrawLine(pen, xPosLabel, yTick, xPosLabel, yTick + 8);
                            RectangleF rectflIter = new RectangleF((float)rectIter.Left, (float)rectIter.Top, (float)rectIter.Width, (float)rectIter.Height);

                            if(labelsVisible)
							{
								g.DrawString(String.Format(fs, labelVal), font, brush, rectflIter, sf);
							}
						}

                        if(gridVisible)
						{
							PaintVerticalGridLine(g, pen, xPosLabel, ref chartRect);
						}
					}
                }
			}
            
            // The rightward pass starts at BaseNumber with the unpadded middle rectangle.
            lastRect = middleRect;
            labelVal = baseNumber;
            xPosLabel = xPos;

            while((xPosLabel < displayRect.Right) && 
                  (labelVal <= maxVal))
			{
				Rectangle rectIter = new Rectangle(xPosLabel, displayRect.Top, width, displayRect.Height);
				interferingAxisLabel = GetInterferingAxisLabel(ref rectIter);

//make sure that the center-aligned label is drawn exactly once:
                if(!rectIter.IntersectsWith(lastRect) ||
                   (rectIter == middleRect))
				{
                    // Values below MinValue are stepped over without being drawn or updating
                    // lastRect, which lets the pass reach MinValue when BaseNumber is below it.
                    if(labelVal >= minVal)
                    {
                        lastRect = rectIter;
                        lastRect.Inflate(width / 2, 0);

                        if(!tracking || !rectTrack.IntersectsWith(rectIter))
                        {
                            if(interferingAxisLabel == null)
                            {
                                if(rectIter.IntersectsWith(clipRect))
								{
									g.DrawLine(pen, xPosLabel, yTick, xPosLabel, yTick + 8);
                                    RectangleF rectflIter = new RectangleF((float)rectIter.Left, (float)rectIter.Top, (float)rectIter.Width, (float)rectIter.Height);

                                    if(labelsVisible)
                                    {
                                        g.DrawString(String.Format(fs, labelVal), font, brush, rectflIter, sf);
                                    }
								}

                                if(gridVisible)
								{
									PaintVerticalGridLine(g, pen, xPosLabel, ref chartRect);
								}
							}
                        }
                        else if(interferingAxisLabel != null)
                        {
                            interferingAxisLabel.IsSupressed = true;
                        }
					}
				}

                labelVal = labelVal + unit;
                // The position is recomputed from labelVal each step rather than accumulated, so
                // rounding errors do not add up.
                xPosLabel = xPos + (int)(distRight * (labelVal - baseNumber) / unitsRight);
			}

            AxisLabel label;
            Rectangle rect;
            RectangleF rectfl;
            Brush br;
            Pen rectPen;
            // User labels are drawn after the automatic ones, so they are painted on top; their
            // tick sits at the rectangle's left edge, matching where the automatic ticks are
            // placed.
            foreach(AxisLabel axisLabel in _labels)
			{
                label = axisLabel;

				rect = label.DisplayRect;
				if(rect.IntersectsWith(clipRect) && !label.IsSupressed)
				{
					rectfl = new RectangleF((float)rect.Left, (float)rect.Top, (float)rect.Width, rect.Height);

					// Labels in the axis color reuse the shared brush and dotted pen; others get a
					// temporary solid brush and pen that are disposed right after drawing.
					if(label.ForeColor == this.ForeColor)
					{
						g.DrawLine(pen, rect.Left, yTick, rect.Left, yTick + 8);
                        g.DrawString(String.Format(fs, label.Value), font, brush, rectfl, sf);
					}
					else
					{
						using(br = new SolidBrush(label.ForeColor))
						{
							using(rectPen = new Pen(br))
							{
                                g.DrawLine(rectPen, rect.Left, yTick, rect.Left, yTick + 8);
                                g.DrawString(String.Format(fs, label.Value), font, br, rectfl, sf);
							}
						}
					}
				}
			}

            RectangleF rectfl2;
            if(tracking)
			{
                g.DrawLine(pen, tp.X, yTick, tp.X, yTick + 8);

                rectfl2 = new RectangleF((float)rectTrack.Left, (float)rectTrack.Top, (float)rectTrack.Width, (float)rectTrack.Height);

                // Converts the tracking X back to a label value with the scale of the side it
                // falls on. Example: baseNumber 0, unitsRight 3 over distRight 600, tp.X 100
                // pixels right of xPos gives 0 + 3 * 100 / 600 = 0.5.
                labelVal = baseNumber + (xPos > tp.X ? (unitsLeft * (tp.X - xPos) / distLeft) : 
                                                  (unitsRight * (tp.X - xPos) / distRight));

                g.DrawString(string.Format(fs, labelVal), font, brush, rectfl2, sf);
			}
		}

		////<summary>
		////Draws the axis values for the vertical axis.
		////</summary>
		private void DrawVerticalNumbers(Graphics g, Brush brush, Pen pen, int yPos, StringFormat sf, ref Rectangle clipRect, ref Rectangle chartRect)
		{
            // Vertical counterpart of DrawHorizontalNumbers for Left and Right axes, with yPos as
            // the screen Y of BaseNumber; the downward pass runs from BaseNumber - Unit to
            // MinValue and the upward pass from BaseNumber to MaxValue.
            Rectangle displayRect = _displayRect;
            ChartPoints cp = _chartPoints;

            Rectangle rectTrack = Rectangle.Empty;

            Point tp = Point.Empty;

            string fs = _formatStr;

            bool labelsVisible = _labelsVisible;
            bool gridVisible = _gridVisible;

            Font font = Font;

            bool left = (_location == AxisLocation.Left);
            // Ticks are 8 pixels long at the edge touching the chart: the right side of a Left
            // axis or the left side of a Right axis.
            int xTick = left ? displayRect.Right - 8 : displayRect.Left;

            int height = GetLabelHeight(g);

            int ppu = _pixelsPerUnit;
            CalculateVerticalLabelRects(yPos, height);

			pen.DashStyle = DashStyle.Dot;

            bool tracking = _tracking;

            if(tracking)
            {
                tp = this._trackingPoint;
                rectTrack = new Rectangle(displayRect.Left, tp.Y - height, displayRect.Width, height);
            }

			float minVal = _minValue;
			float maxVal = _maxValue;

			float labelVal = _baseNumber;
			float baseNumber = _baseNumber;
			float unit = _unit;

			float yFactor = cp.YFactor;

			float distUp = Math.Abs(yPos - cp.ScreenYMax);
			float distDown = Math.Abs(cp.ScreenYMin - yPos);
			
			float unitsUp = unit * distUp / yFactor / ppu;
			float unitsDown = unit * distDown / yFactor / ppu;

			AxisLabel interferingAxisLabel = null;

            Rectangle middleRect = new Rectangle(displayRect.Left, yPos - height, displayRect.Width, height);
			Rectangle lastRect = middleRect;
            // Labels are padded by three text heights above and below, so automatic vertical
            // labels keep at least three lines of space between them.
            lastRect.Inflate(0, 3 * height);

			int yPosLabel = yPos;

			while(((labelVal = labelVal - unit) >= minVal) &&
                  ((yPosLabel = yPos - (int)(distDown * (labelVal - baseNumber) / unitsDown)) < displayRect.Bottom + height))
			{
				Rectangle rectIter = new Rectangle(displayRect.Left, yPosLabel - height, displayRect.Width, height);
				interferingAxisLabel = GetInterferingAxisLabel(ref rectIter);

                if(!rectIter.IntersectsWith(lastRect))
				{
                    lastRect = rectIter;
                    lastRect.Inflate(0, 3 * height);

                    if(tracking && rectTrack.IntersectsWith(rectIter))
                    {
                        if(interferingAxisLabel != null)
                        {
                            interferingAxisLabel.IsSupressed = true;
                        }
                    }
                    else if(interferingAxisLabel == null)
					{
						if(rectIter.IntersectsWith(clipRect))
						{
							g.DrawLine(pen, xTick, yPosLabel, xTick + 8, yPosLabel);
                            // Text is inset one pixel from each side of the strip.
                            RectangleF rectflIter = new RectangleF((float)(rectIter.Left + 1), (float)rectIter.Top, (float)(rectIter.Width - 2), (float)rectIter.Height);

                            if(labelsVisible)
							{
								g.DrawString(String.Format(fs, labelVal), font, brush, rectflIter, sf);
							}
						}

                        if(gridVisible)
						{
							PaintHorizontalGridLine(g, pen, yPosLabel, ref chartRect);
						}
					}
                }
			}

            lastRect = middleRect;
            labelVal = baseNumber;
            yPosLabel = yPos;

            // Stops once the tick position reaches the top edge of the strip or the value passes
            // MaxValue.
            while((yPosLabel > displayRect.Top) &&
                  (labelVal <= maxVal))
			{
				Rectangle rectIter = new Rectangle(displayRect.Left, yPosLabel - height, displayRect.Width, height);
				interferingAxisLabel = GetInterferingAxisLabel(ref rectIter);

//make sure that the center-aligned label is drawn exactly once:
                if(!rectIter.IntersectsWith(lastRect) ||
                   (rectIter == middleRect))
				{
                    if(labelVal >= minVal)
                    {
                        lastRect = rectIter;
                        lastRect.Inflate(0, 3 * height);

                        if(!tracking || !rectTrack.IntersectsWith(rectIter))
                        {
                            if(interferingAxisLabel == null)
                            {
                                if(rectIter.IntersectsWith(clipRect))
								{
									g.DrawLine(pen, xTick, yPosLabel, xTick + 8, yPosLabel);
                                    RectangleF rectflIter = new RectangleF((float)(rectIter.Left + 1), (float)rectIter.Top, (float)(rectIter.Width - 2), (float)rectIter.Height);

                                    if(labelsVisible)
                                    {
                                        g.DrawString(String.Format(fs, labelVal), font, brush, rectflIter, sf);
                                    }
								}

                                if(gridVisible)
								{
									PaintHorizontalGridLine(g, pen, yPosLabel, ref chartRect);
								}
							}
                        }
                        else if(interferingAxisLabel != null)
                        {
                            interferingAxisLabel.IsSupressed = true;
                        }
					}
				}

                labelVal = labelVal + unit;
                // Upward offsets are subtracted from yPos because screen Y decreases as values
                // grow.
                yPosLabel = yPos - (int)(distUp * (labelVal - baseNumber) / unitsUp);
			}

            AxisLabel label;
            Rectangle rect;
            RectangleF rectfl;
            Brush br;
            Pen rectPen;
            foreach(AxisLabel axisLabel in _labels)
			{
                label = axisLabel;

				rect = label.DisplayRect;
				if(rect.IntersectsWith(clipRect) && !label.IsSupressed)
				{
					rectfl = new RectangleF((float)(rect.Left + 1), (float)rect.Top, (float)(rect.Width - 2), (float)rect.Height);

					if(label.ForeColor == this.ForeColor)
					{
						// The tick for a user label is at DisplayRect.Bottom, which is the label's
						// value position.
						g.DrawLine(pen, xTick, rect.Bottom, xTick + 8, rect.Bottom);
                        g.DrawString(String.Format(fs, label.Value), font, brush, rectfl, sf);
					}
					else
					{
						using(br = new SolidBrush(label.ForeColor))
						{
							using(rectPen = new Pen(br))
							{
                                g.DrawLine(rectPen, xTick, rect.Bottom, xTick + 8, rect.Bottom);
                                g.DrawString(String.Format(fs, label.Value), font, br, rectfl, sf);
							}
						}
					}
				}
			}

            RectangleF rectfl2;
            if(tracking)
			{
                g.DrawLine(pen, xTick, tp.Y, xTick + 8, tp.Y);

                rectfl2 = new RectangleF((float)(rectTrack.Left + 1), (float)rectTrack.Top, (float)(rectTrack.Width - 2), (float)rectTrack.Height);

                // Inverse of the vertical mapping: a point above yPos uses the upward scale and
                // one below uses the downward scale. Example: unitsUp 2 over distUp 200, tp.Y 50
                // above yPos gives baseNumber + 0.5.
                labelVal = baseNumber + (yPos > tp.Y ? (unitsUp * (yPos - tp.Y) / distUp) : 
                                                   (unitsDown * (yPos - tp.Y) / distDown));

                g.DrawString(string.Format(fs, labelVal), font, brush, rectfl2, sf);
			}
		}

		////<summary>
		////Draws all text labels for the axis.
		////</summary>
		private void PaintLabels(Graphics g, Brush brush, Pen pen, ref Rectangle clipRect, ref Rectangle chartRect)
		{
            // Converts the chart's center position into strip coordinates (strip origin plus
            // scroll position) and picks text alignment so labels sit against the axis line:
            // right-aligned on a Left axis, bottom-aligned on a Top axis. AxisLocation.None draws
            // nothing.
            ChartControl chart = _chart;
			ChartPoints cp = _chartPoints;

            Rectangle displayRect = _displayRect;
            AxisLocation location = _location;

            int x = displayRect.Left;
            int y = displayRect.Top;

            if(chart != null)
            {
                x += chart.ScrollPosition.X;
                y += chart.ScrollPosition.Y;
            }

			int xCenterPos = cp.XCenterPos;
			int yCenterPos = cp.YCenterPos;

			StringFormat sf = _stringFormatter;

            switch(location)
			{
				case AxisLocation.Left:
                    sf.LineAlignment = StringAlignment.Near;
                    sf.Alignment = StringAlignment.Far;
                    DrawVerticalNumbers(g, brush, pen, y + yCenterPos, sf, ref clipRect, ref chartRect);
                    break;
                case AxisLocation.Right:
                    sf.LineAlignment = StringAlignment.Near;
                    sf.Alignment = StringAlignment.Near;
                    DrawVerticalNumbers(g, brush, pen, y + yCenterPos, sf, ref clipRect, ref chartRect);
					break;
				case AxisLocation.Top:
                    sf.LineAlignment = StringAlignment.Far;
                    sf.Alignment = StringAlignment.Near;
                    DrawHorizontalNumbers(g, brush, pen, x + xCenterPos, sf, ref clipRect, ref chartRect);
                    break;
                case AxisLocation.Bottom:
					sf.LineAlignment = StringAlignment.Near;
					sf.Alignment = StringAlignment.Near;
					DrawHorizontalNumbers(g, brush, pen, x + xCenterPos, sf, ref clipRect, ref chartRect);
					break;
			}
		}

		////<summary>
		////Paints a single horizontal grid (reference) line.
		////</summary>
		private void PaintHorizontalGridLine(Graphics g, Pen pen, int y, ref Rectangle chartRect)
		{
            // Computes a 0 or 1 pixel shift of the line start from the parity of the negated
            // scroll X and the chart's left edge; C# binds & tighter than ^. Example: values
            // giving 3 and 10 yield (3 & 1) ^ (10 & 1) = 1.
            int yOffset = (_chart != null) ? -_chart.ScrollPosition.X & 1 ^ chartRect.Left & 1 : 0;
            Rectangle rect = new Rectangle(chartRect.Left + yOffset, y, chartRect.Width, 1);

            if (rect.IntersectsWith(chartRect))
            {
                // Saves the caller's clip, draws clipped to the chart rectangle and restores it,
                // so the grid line never spills onto the axis strips.
                Region clip = g.Clip;
                g.Clip = new Region(chartRect);

                g.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);

                g.Clip = clip;
            }
		}

		////<summary>
		////Paints all the horizontal grid (reference) lines.
		////</summary>
		private void PaintHorizontalLines(Graphics g, Pen pen, ref Rectangle clipRect)
		{
            // Draws a dotted reference line across the clip rectangle for each user label with
            // LineVisible set, at the label's DisplayRect.Bottom, which is the value position set
            // by CalculateVerticalLabelRects.
            int yOffset = (_chart != null) ? -_chart.ScrollPosition.X & 1 ^ clipRect.Left & 1 : 0;
            Rectangle rect;
            Brush br;
            Pen rectPen;
            foreach(AxisLabel label in _labels)
            {
                if(label.LineVisible)
				{
                    rect = new Rectangle(clipRect.Left + yOffset, label.DisplayRect.Bottom, clipRect.Width, 1);
                    if(rect.IntersectsWith(clipRect))
					{
						if(label.LineColor == ForeColor)
						{
							g.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
						}
						else
						{
							using(br = new SolidBrush(label.LineColor))
							{
								using(rectPen = new Pen(br))
								{
									// Temporary pens start solid, so the dot style is set here to
									// match the shared pen.
									rectPen.DashStyle = DashStyle.Dot;
									g.DrawLine(rectPen, rect.Left, rect.Top, rect.Right, rect.Top);
								}
							}
						}
					}
				}
			}
		}

		////<summary>
		////Paints a single vertical grid (reference) line.
		////</summary>
		private void PaintVerticalGridLine(Graphics g, Pen pen, int x, ref Rectangle chartRect)
		{
            // Computes a 0 or 1 pixel shift of the line start from the parity of the negated
            // scroll Y and the chart's top edge.
            int xOffset = (_chart != null) ? -_chart.ScrollPosition.Y & 1 ^ chartRect.Top & 1 : 0;
            Rectangle rect = new Rectangle(x, chartRect.Top + xOffset, 1, chartRect.Height);
            
            if (rect.IntersectsWith(chartRect))
            {
                Region clip = g.Clip;
                g.Clip = new Region(chartRect);

                g.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);

                g.Clip = clip;
            }
		}

		////<summary>
		////Paints all the vertical grid (reference) lines.
		////</summary>
		private void PaintVerticalLines(Graphics g, Pen pen, ref Rectangle clipRect)
		{
            // Draws a dotted reference line down the clip rectangle for each user label with
            // LineVisible set, at the label's DisplayRect.Left, where its tick is drawn.
            int xOffset = (_chart != null) ? -_chart.ScrollPosition.Y & 1 ^ clipRect.Top & 1 : 0;
            Rectangle rect;
            Brush br;
            Pen rectPen;
            foreach(AxisLabel label in _labels)
            {
                if(label.LineVisible)
				{
                    rect = new Rectangle(label.DisplayRect.Left, clipRect.Top + xOffset, 1, clipRect.Height);
                    if(rect.IntersectsWith(clipRect))
					{
						if(label.LineColor == this.ForeColor)
						{
							g.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
						}
						else
						{
							using(br = new SolidBrush(label.LineColor))
							{
								using(rectPen = new Pen(br))
								{
									rectPen.DashStyle = DashStyle.Dot;
									g.DrawLine(rectPen, rect.Left, rect.Top, rect.Left, rect.Bottom);
								}
							}
						}
					}
				}
			}
		}

		private void PaintHorizontalTrimAreas(Graphics g, Pen pen, ref Rectangle rect)
		{

		}

		private void PaintVerticalTrimmedArea(Graphics g, Pen pen, ref Rectangle rect, bool right)
		{
            // The container restores the Graphics clip and state on EndContainer, so the clip set
            // here does not leak to later drawing.
            GraphicsContainer gc = g.BeginContainer();
            g.Clip = new Region(rect);

            pen.DashStyle = DashStyle.Solid;

            // Diagonal hatch lines every 10 pixels from the left edge up to the top edge; going up
            // to Height + Width lets the lines cover the whole rectangle before clipping.
            for (int ind = 10; ind < (rect.Height + rect.Width); ind += 10)
            {
                g.DrawLine(pen, rect.Left, rect.Top + ind, rect.Left + ind, rect.Top);
            }

            // The dotted border goes on the edge facing the untrimmed area: the left edge of the
            // upper-trim region (right = true) and the right edge of the lower-trim region.
            int xPos = right ? rect.Left : rect.Right - 1;

            pen.DashStyle = DashStyle.Dot;
            // Leaves the caller's pen in Dot style.
            g.DrawLine(pen, xPos, rect.Top, xPos, rect.Bottom);

            g.EndContainer(gc);
        }

		private void PaintVerticalTrimAreas(Graphics g, Pen pen, ref Rectangle chartRect)
		{
			// Runs only if at least one trim is set; each set trim gets a hatched region between
			// the chart edge and the trim's screen position.
			if(!(float.IsNaN(_lowerTrim) && float.IsNaN(_upperTrim)))
			{
                ChartControl chart = _chart;
				ChartPoints cp = _chartPoints;
			
				// Screen X of chart coordinate 0: the center position minus the scaled data
				// offset, plus the scroll position when attached.
				int x = cp.XCenterPos - (int)(cp.XPos * cp.XFactor);
				int y = 0;
            
                if (chart != null)
                {
                    x += chart.ScrollPosition.X;
                    y += chart.ScrollPosition.Y;
                }

				if(!(float.IsNaN(_lowerTrim)))
				{
                    Rectangle rect = chartRect;
					int xPos = (int)(cp.XFactor * ChartFromLabel(_lowerTrim));
					// Lower region runs from the chart's left edge to the lower trim's screen X,
					// one pixel wider so it includes the trim line.
					rect = new Rectangle(rect.Left, rect.Top + y, xPos + x + 1, rect.Height - y);
					if(rect.IntersectsWith(chartRect))
					{
						PaintVerticalTrimmedArea(g, pen, ref rect, false);
					}
				}

				if(!(float.IsNaN(_upperTrim)))
				{
                    Rectangle rect = chartRect;
					int xPos = (int)(cp.XFactor * ChartFromLabel(_upperTrim));
					// Upper region starts at the upper trim's screen X and extends to the chart's
					// right edge.
					rect = new Rectangle(rect.Left + x + xPos, rect.Top + y, rect.Width - xPos - x, rect.Height - y);
					if(rect.IntersectsWith(chartRect))
					{
						PaintVerticalTrimmedArea(g, pen, ref rect, true);
					}
				}
			}
		}

		/// <summary>
		/// Lets the owning collection recompute the layout after Extent or Visible changes; a
		/// detached axis does nothing.
		/// </summary>
		internal void AdjustExtent()
		{
			AxisCollection axes = _axes;

			if(axes != null)
			{
				axes.AdjustExtent();
			}
		}

        /// <summary>
        /// Records the point and repaints the strip only while tracking is on and the axis is
        /// attached to a chart.
        /// </summary>
        internal void DrawTrackingLabel(Point pt)
        {
            ChartControl chart = _chart;

            if (_tracking && (chart != null))
            { 
                this._trackingPoint = pt;

                this.Repaint();
            }
        }

		////<summary>
		////Paints the axis.
		////</summary>
		internal void Paint(Graphics g, ref Rectangle clipRect, ref Rectangle chartRect)
		{
			// The clip limits the background fill to the part of clipRect inside this axis's
			// strip.
			g.Clip = new Region(_displayRect);
			using(Brush br = new SolidBrush(BackColor))
			{
				g.FillRectangle(br, clipRect);
			}

			// Only the background is painted until ChartPoints is assigned, since every label
			// position depends on it.
			if(_chartPoints != null)
			{
				using(Brush brush = new SolidBrush(ForeColor))
				{
                    using (Pen pen = new Pen(brush))
					{
						DrawAxisLine(g, pen);
                        PaintLabels(g, brush, pen, ref clipRect, ref chartRect);
                    }
				}
			}
		}

        /// <summary>
        /// Paints trimmed regions inside the chart area for the axis direction; Top and Bottom axes
        /// draw the vertical hatched regions from LowerTrim and UpperTrim.
        /// </summary>
        internal void PaintTrimAreas(Graphics g, ref Rectangle chartRect)
        {
            AxisLocation location = _location;

            g.Clip = new Region(chartRect);
            using(Brush brush = new SolidBrush(TrimColor))
            {
                using(Pen pen = new Pen(brush))
				{
                    switch(location)
					{
						case AxisLocation.Left:
						case AxisLocation.Right:
                            PaintHorizontalTrimAreas(g, pen, ref chartRect);
							break;
						case AxisLocation.Top:
						case AxisLocation.Bottom:
                            PaintVerticalTrimAreas(g, pen, ref chartRect);
                            break;
					}
				}
			}
        }

        /// <summary>
        /// Draws the dotted reference lines of user labels across the clip area: horizontal lines
        /// for Left and Right axes, vertical ones for Top and Bottom.
        /// </summary>
        internal void PaintReferenceLines(Graphics g, ref Rectangle clipRect)
		{
            AxisLocation location = _location;
                
			g.Clip = new Region(clipRect);

			using(Brush brush = new SolidBrush(ForeColor))
			{
                using(Pen pen = new Pen(brush))
				{
					pen.DashStyle = DashStyle.Dot;
					switch(location)
					{
						case AxisLocation.Left:
						case AxisLocation.Right:
                            PaintHorizontalLines(g, pen, ref clipRect);
							break;
						case AxisLocation.Top:
						case AxisLocation.Bottom:
                            PaintVerticalLines(g, pen, ref clipRect);
                            break;
					}
				}
			}
		}

		/// <summary>
		/// Invalidates just this axis's strip; RepaintChartArea is used instead when a change
		/// affects lines or regions drawn inside the chart.
		/// </summary>
		internal void Repaint()
		{
            if(_chart != null)
            {
                _chart.Repaint(_displayRect);
            }
		}

        internal void RepaintChartArea()
        {
            if(_chart != null)
            {
                _chart.Repaint(_chart.ChartDisplayRect);
            }
        }

		////<summary>
		////Sets the chart control containing this axis.
		////</summary>
        internal void SetChartControl(ChartControl chart, AxisCollection axes, AxisLocation location)
		{
            // Must be called before anything repaints, tracks or inherits chart colors; until then
            // those paths are skipped or use the axis's own values.
            _chart = chart;
            _axes = axes;
            _location = location;
		}

#region Public Method

        /// <summary>
        /// Removes every label whose LabelType is not Normal, with the removals grouped between
        /// BeginUpdate and EndUpdate.
        /// </summary>
        public void CancelSpecialLabels()
        {
            this.BeginUpdate();

            int index = 0;
            while(index < this.Labels.Count)
            {
                // index is advanced first and stepped back on removal, so the element that shifts
                // into the freed slot is checked next. Example: removing item 2 of 5 leaves index
                // 2 pointing at the former item 3.
                if(this.Labels[index++].LabelType != LabelType.Normal)
                {
                    this.Labels.RemoveAt(--index);
                }
            }

            this.EndUpdate();
        }

        /// <summary>
        /// Same as the parameterless overload but removes only labels of the given type.
        /// </summary>
        public void CancelSpecialLabels(LabelType labelType)
        {
            this.BeginUpdate();

            int index = 0;
            while(index < this.Labels.Count)
            {
                if(this.Labels[index++].LabelType == labelType)
                {
                    this.Labels.RemoveAt(--index);
                }
            }

            this.EndUpdate();
        }

        ////<summary>
        ////Ensables tracking of an axis label, focused on the chart's point.
        ////Returns false if tracking was already active or the axis is not visible.
        ////</summary>
        public bool StartTracking(Point pt)
        {
            // Sets the flag before DrawTrackingLabel, which ignores the point unless tracking is
            // on.
            if(!_tracking && _visible)
            {
                _tracking = true;

                this.DrawTrackingLabel(pt);

                return true;
            }

            return false;
        }
            
        ////<summary>
        ////Ends tracking of an axis label.
        ////</summary>
        public void EndTracking()
        {
            // Repaints so the tracking label and the user labels it had hidden are redrawn
            // normally.
            if(_tracking)
            {
                _tracking = false;

                this.Repaint();
            }
        }

		////<summary>
		////Adjusts the axis to the display size and min and max values.
		////</summary>
		public void Fit(ref FitParams fitParams, int width, int height)
		{
            // Scales the ChartPoints factor for this axis so a chosen span fills the available
            // pixels minus the margins, then moves the center position so that span starts at the
            // margin. The span is fitParams.Min..Max (Range), the trims or the data extents when a
            // trim is unset (Trimmed), or the data extents (MinMax). Returns without change if
            // there are no chart points or the span is empty or reversed.
            AxisLocation location = _location;

            ChartPoints cp = _chartPoints;
			
            if(cp == null)
            {
                return;
            }
			
			float screenMax = 0;
			float screenMin = 0;
			
			int low = fitParams.LowMargin;
			int high = fitParams.HighMargin;
			
            int xCenterPos;

			switch(location)
            {
                case AxisLocation.Left:
                case AxisLocation.Right:

                    FitOption fitOption = fitParams.FitOption;
                    switch(fitOption)
                    {
                        case FitOption.Range:

                            screenMax = ChartFromLabel(fitParams.Max) * cp.YFactor;
                            screenMin = ChartFromLabel(fitParams.Min) * cp.YFactor;

                            if(screenMin >= screenMax)
                            {
                                return;
                            }

                            // Example: height 300, margins 10 and 10, span 140 screen pixels: the
                            // factor is multiplied by 280 / 140 = 2.
                            cp.YFactor *= (height - low - high) / (screenMax - screenMin);
                            screenMax = ChartFromLabel(fitParams.Max) * cp.YFactor;

                            // Recomputed with the new factor so the top of the span lands high
                            // pixels below the strip top.
                            cp.YCenterPos = (int)screenMax + high;
                            break;
                        case FitOption.Trimmed:

                            screenMax = float.IsNaN(_upperTrim) ? cp.ScreenYMax : ChartFromLabel(_upperTrim) * cp.YFactor;
                            screenMin = float.IsNaN(_lowerTrim) ? cp.ScreenYMin : ChartFromLabel(_lowerTrim) * cp.YFactor;

                            if(screenMin >= screenMax)
                            {
                                return;
                            }

                            cp.YFactor *= (height - low - high) / (screenMax - screenMin);
                            screenMax = float.IsNaN(_upperTrim) ? cp.ScreenYMax : ChartFromLabel(_upperTrim) * cp.YFactor;

                            cp.YCenterPos = (int)screenMax + high;
                            break;
                        case FitOption.MinMax:

                            screenMax = cp.ScreenYMax;
                            screenMin = cp.ScreenYMin;

                            if(screenMin >= screenMax)
                            {
                                return;
                            }

                            cp.YFactor *= (height - low - high) / (screenMax - screenMin);

                            // Uses ScreenYMax as read after the factor change.
                            cp.YCenterPos = (int)cp.ScreenYMax + high;
                            break;
                    }

                    break;

                case AxisLocation.Top:
                case AxisLocation.Bottom:

                    xCenterPos = cp.XPos;

                    switch(fitParams.FitOption)
                    {
                        case FitOption.Range:

                            // An open bound (NaN) keeps the data extent and gets no margin on that
                            // side.
                            low = float.IsNaN(fitParams.Min) ? 0 : fitParams.LowMargin;
                            high = float.IsNaN(fitParams.Max) ? 0 : fitParams.HighMargin;

                            screenMax = float.IsNaN(fitParams.Max) ? cp.ScreenXMax : ChartFromLabel(fitParams.Max) * cp.XFactor;
                            screenMin = float.IsNaN(fitParams.Min) ? cp.ScreenXMin : ChartFromLabel(fitParams.Min) * cp.XFactor;

                            if(screenMin >= screenMax)
                            {
                                return;
                            }

                            cp.XFactor *= (width - low - high) / (screenMax - screenMin);
                            // screenMax is reused to hold the left bound's position under the new
                            // factor, which the next line places at the low margin.
                            screenMax = float.IsNaN(fitParams.Min) ? cp.ScreenXMin : ChartFromLabel(fitParams.Min) * cp.XFactor;

                            cp.XCenterPos = -(int)screenMax + low;
                            break;
                        case FitOption.Trimmed:

                            low = float.IsNaN(_lowerTrim) ? 0 : fitParams.LowMargin;
                            high = float.IsNaN(_upperTrim) ? 0 : fitParams.HighMargin;

                            // The data offset XPos is subtracted before scaling in this case, so
                            // the trims are measured relative to it.
                            screenMax = float.IsNaN(_upperTrim) ? cp.ScreenXMax : (ChartFromLabel(_upperTrim) - xCenterPos) * cp.XFactor;
                            screenMin = float.IsNaN(_lowerTrim) ? cp.ScreenXMin : (ChartFromLabel(_lowerTrim) - xCenterPos) * cp.XFactor;

                            if(screenMin >= screenMax)
                            {
                                return;
                            }

                            cp.XFactor *= (width - low - high) / (screenMax - screenMin);
                            screenMax = float.IsNaN(_lowerTrim) ? cp.ScreenXMin : (ChartFromLabel(_lowerTrim) - xCenterPos) * cp.XFactor;

                            cp.XCenterPos = -(int)screenMax + low;
                            break;
                        case FitOption.MinMax:

                            screenMax = cp.ScreenXMax;
                            screenMin = cp.ScreenXMin;

                            if(screenMin >= screenMax)
                            {
                                return;
                            }

                            cp.XFactor *= (width - low - high) / (screenMax - screenMin);

                            // Shifts the center so the data minimum lands low pixels from the left
                            // edge.
                            cp.XCenterPos = -(int)cp.ScreenXMin + low;
                            break;
                    }

                    break;
            }
		}

		////<summary>
		////Converts a coordinate in the chart points to the axis's units.
		////</summary>
		public float LabelFromChartIndex(int index)
		{
			// Converts data point number index into a label value along this axis, measured from
			// the ChartPoints X or Y position. Example: base 0, unit 1, ppu 100, point X 250, XPos
			// 50 gives 2.0. AxisLocation.None returns NaN.
			AxisLocation location = this._location;
			ChartPoints cp = _chartPoints;

			switch(location)
			{
				case AxisLocation.Left:
				case AxisLocation.Right:
					return _baseNumber + (cp[index].Y - cp.YPos) * _unit / _pixelsPerUnit;
				case AxisLocation.Top:
				case AxisLocation.Bottom:
					return _baseNumber + (cp[index].X - cp.XPos) * _unit / _pixelsPerUnit;
			}
			return float.NaN;
		}

		////<summary>
		////Converts from chart points to labelValue.
		////</summary>
		public float LabelFromChart(float chartValue)
		{
			// Inverse of ChartFromLabel, before any factor is applied. Example: base 0.5, unit
			// 0.5, ppu 100: 400 maps to 0.5 + 400 * 0.5 / 100 = 2.5.
			return _baseNumber + chartValue * _unit / _pixelsPerUnit;
		}

		////<summary>
		////Converts from labelValue to chart points.
		////</summary>
		public float ChartFromLabel(float labelValue)
		{
			// Example with base 0.5, unit 0.5, ppu 100: label 2.5 maps to 100 * 2 / 0.5 = 400
			// chart units.
			return _pixelsPerUnit * (labelValue - _baseNumber) / _unit;
		}

        ////<summary>
        ////Sets the left and right trims of the axis.
        ////</summary>
        public void SetTrims(float lowerTrim, float upperTrim)
        {
            // Both trims change together only if lower is strictly below upper; equal, reversed or
            // NaN arguments leave both unchanged without error.
            if(lowerTrim < upperTrim)
            {
                _lowerTrim = lowerTrim;
                _upperTrim = upperTrim;

                this.RepaintChartArea();
            }
        }
#endregion

#region Public Property
		internal AxisCollection Axes
		{
			get { return _axes; }
		}

		internal AxisLocation Location
		{
			get { return _location; }
		}

        internal Rectangle DisplayRect
		{
			get { return _displayRect; }
            set { _displayRect = value; }
        }

        ////<summary>
        ////Gets or sets the background color for the <see cref='RaldeNia.Windows.Forms.Axis'/>.
        ////</summary>
        [Category("Appearance")]
        public Color BackColor
        {
            get
            {
                // An empty stored color inherits the chart's back color whenever one is attached.
                return (_backColor != Color.Empty || _chart == null) ? _backColor : _chart.BackColor;
            }

            set
            {
                if(_backColor != value)
                {
                    // Setting the chart's own color stores Empty, so the axis keeps following
                    // later changes of the chart color.
                    _backColor = (_chart != null && _chart.BackColor == value) ? Color.Empty : value;
                    this.Repaint();
                }
            }
        }

        ////<summary>
        ////Gets or sets the foreground color for the <see cref='RaldeNia.Windows.Forms.Axis'/> and its labels.
        ////</summary>
        [Category("Appearance")]
        public Color ForeColor
        {
            get
            {
                return (_foreColor != Color.Empty || _chart == null) ? _foreColor : _chart.ForeColor;
            }

            set
            {
                if(_foreColor != value)
                {
                    // Same inheritance rule as BackColor; ForeColor is also what label and line
                    // colors are compared against to decide whether a separate pen is needed.
                    _foreColor = (_chart != null && _chart.ForeColor == value) ? Color.Empty : value;
                    this.Repaint();
                }
            }
        }

        ////<summary>
        ////Gets or sets the color for trimmed areas
        ////</summary>
        [Category("Appearance")]
        public Color TrimColor
        {
            get
            {
                return _trimColor;
            }

            set
            {
                if(_trimColor != value)
                {
                    _trimColor = value;
                    this.Repaint();
                }
            }
        }

        ////<summary>
        ////Gets or sets the font for the axis labels.
        ////</summary>
        public Font Font
        {
            get
            {
                // A font set on the axis wins over the chart's font. DefaultFont is used only when
                // there is neither.
                return (_font != null) ? _font : ((_chart == null || _chart.Font == null) ? Control.DefaultFont : _chart.Font);
            }

            set
            {
                // Null clears the override so the chart font, or failing that Control.DefaultFont,
                // is used again.
                _font = value;
                this.Repaint();
            }
        }

        ////<summary>
        ////Gets or sets the Pixels Per Unit pixels for the axis display.
        ////</summary>
        [Category("Appearance"), DefaultValue(100)]
        public int PixelsPerUnit
        {
            get
            {
                return _pixelsPerUnit;
            }

            set
            {
                if(_pixelsPerUnit != value)
                {
                    // Values of zero or less are ignored, since the mappings divide by or scale
                    // with this value.
                    if(value > 0)
                    {
                        _pixelsPerUnit = value;
                        this.Repaint();
                    }
                }
            }
        }

        public int Extent
        {
            get
            {
                // A hidden axis reports zero thickness so no strip space is reserved for it.
                return _visible ? _extent : 0;
            }

            set
            {
                if(_extent != value)
				{
					_extent = value;
					// Changes the layout rather than only repainting, because the strip size
					// affects the other axes and the chart area.
					AdjustExtent();
				}
            }
        }

		////<summary>
		////Gets or sets the interval of values between axis lines.
		////</summary>
        [Category("Appearance")]
		public float Unit
		{
			get
			{
				return _unit;
			}
			set
			{
				// Unit sets both the spacing of automatic labels and the scale of every value
				// mapping.
				if(_unit != value)
				{
					_unit = value;
					
					Repaint();
				}
			}
		}

        ////<summary>
        ////Gets or sets the base number for the axis.
        ////</summary>
        public float BaseNumber
		{
			get
			{
				return _baseNumber;
			}
			set
			{
				if(_baseNumber != value)
				{
					_baseNumber = value;
					
					Repaint();
				}
			}
		}

        ////<summary>
        ////Gets or sets the minimum value for ruler display.
        ////</summary>
        public float MinValue
        {
            get
            {
                return _minValue;
            }

            set
            {
                if(_minValue != value)
                {
                    _minValue = value;

                    Repaint();
                }
            }
        }

        ////<summary>
        ////Gets or sets the maximum value for ruler display.
        ////</summary>
        public float MaxValue
        {
            get
            {
                return _maxValue;
            }

            set
            {
                if(_maxValue != value)
                {
                    _maxValue = value;

                    Repaint();
                }
            }
        }

		////<summary>
		////Gets or sets the format string for the axis labels.
		////</summary>
        [Category("Appearance"), DefaultValue("{0:N2}")]
		public string FormatStr
		{
			get
			{
				return _formatStr;
			}
			set
			{
				if(_formatStr != value)
				{
					_formatStr = value;
						
					Repaint();
				}
			}
		}

        ////<summary>
        ////Gets or sets the left trim for the axis in the display.
        ////</summary>
        [Browsable(false), DefaultValue(float.NaN)]
        public float LowerTrim
        {
            get
            {
                return _lowerTrim;
            }

            set
            {
                // Accepted if either trim is unset (NaN) or the new lower trim stays strictly
                // below the upper one; other values are ignored without error.
                if(float.IsNaN(value) || float.IsNaN(_upperTrim) || value < _upperTrim)
                {
                    _lowerTrim = value;
                    this.RepaintChartArea();
                }
            }
        }

        ////<summary>
        ////Gets or sets the right trim for the axis in the display.
        ////</summary>
        [Browsable(false), DefaultValue(float.NaN)]
        public float UpperTrim
        {
            get
            {
                return _upperTrim;
            }

            set
            {
                // Accepted if either trim is unset (NaN) or the new upper trim stays strictly
                // above the lower one.
                if(float.IsNaN(value) || float.IsNaN(_lowerTrim) || value > _lowerTrim)
                {
                    _upperTrim = value;
                    this.RepaintChartArea();
                }
            }
        }

        ////<summary>
        ////Reveals whether the axis is visible in the display.
        ////</summary>
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return _visible;
            }

            set
            {
                if(_visible != value)
                {
                    _visible = value;
                    // Visibility changes the reserved extent, so the layout is recomputed rather
                    // than just repainted.
                    this.AdjustExtent();
                }
            }
        }

        ////<summary>
        ////Reveals whether the grid lines for the axis is visible in the chart.
        ////</summary>
        public bool GridVisible
        {
            get
            {
                return _gridVisible;
            }

            set
            {
                if(_gridVisible != value)
                {
                    _gridVisible = value;
                    // Grid lines are drawn inside the chart, so the chart area is repainted rather
                    // than the strip.
                    this.RepaintChartArea();
                }
            }
        }

        ////<summary>
        ////Reveals whether the labels for the axis is visible in the display.
        ////</summary>
        [DefaultValue(true)]
        public bool LabelsVisible
        {
            get
            {
                return _labelsVisible;
            }

            set
            {
                if(_labelsVisible != value)
                {
                    _labelsVisible = value;
                    this.Repaint();
                }
            }
        }

        ////<summary>
        ////Gets or sets the chart points for the axis.
        ////</summary>
        public ChartPoints ChartPoints
        {
            get
            {
                return _chartPoints;
            }

            set
            {
                // Keeps ChartPoints.Axes in step: the axis leaves its old points' list before
                // joining the new one; assigning the same object again does nothing.
                if(_chartPoints != value)
                {
                    if(_chartPoints != null)
                    {
                        _chartPoints.Axes.Remove(this);
                    }

                    _chartPoints = value;

                    if(_chartPoints != null)
                    {
                        _chartPoints.Axes.Add(this);
                    }

                    this.Repaint();
                }
            }
        }
#endregion

		////<summary>
		////Gets the axis label collection for the <see cref='RaldeNia.Windows.Forms.Axis'/>.
		////</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AxisLabelCollection Labels
		{
            get { return _labels; }
        }

        /// <summary>
        /// Created in the constructor and never replaced, so the collection can be serialized by
        /// content.
        /// </summary>
        private AxisLabelCollection _labels;
        private float _lowerTrim;
        private float _upperTrim;

		/// <summary>
		/// Label list that binds each label to its axis, keeps the list sorted and triggers
		/// repaints on every change; the chart area is repainted as well when a label with a
		/// visible line is added or removed.
		/// </summary>
		public class AxisLabelCollection : System.Collections.CollectionBase
		{
            private Axis _axis;

            internal AxisLabelCollection(Axis axis)
            {
                _axis = axis;
            }

            internal void SortLabels()
            {
                // Sorts with the labels' own ordering; the Calculate…LabelRects methods take the
                // labels before the first one at or above BaseNumber as the ones below it, so they
                // depend on this order.
                this.InnerList.Sort();
            }

            protected override void OnInsertComplete(int index, object label)
            {
                base.OnInsertComplete(index, label);

                ((AxisLabel)label).SetAxis(_axis);

                // Because the list is re-sorted after each insert, the index returned by Add can
                // differ from the label's final position.
                this.SortLabels();

                _axis.Repaint();

                if (((AxisLabel)label).LineVisible)
                {
                    _axis.RepaintChartArea();
                }
            }

            protected override void OnRemoveComplete(int index, object label)
            {
                base.OnRemoveComplete(index, label);

                ((AxisLabel)label).SetAxis(null);

                _axis.Repaint();

                if (((AxisLabel)label).LineVisible)
                {
                    _axis.RepaintChartArea();
                }
            }

            protected override void OnClear()
            {
                // Labels are detached before the base class empties the list, while they can still
                // be enumerated.
                foreach (AxisLabel label in this)
                {
                    label.SetAxis(null);
                }
                
                base.OnClear();
            }

            protected override void OnClearComplete()
            {
                base.OnClearComplete();
                
                // Both areas are repainted since a cleared label might have had a visible line.
                _axis.Repaint();
                _axis.RepaintChartArea();
            }

			////<summary>
			////Adds a new <see cref='RaldeNia.Windows.Forms.AxisLabel'/> to the <see cref='RaldeNia.Windows.Forms.AxisLabelCollection'/>.
			////</summary>
			public int Add(AxisLabel label)
			{
				return List.Add(label);
			}

			////<summary>
			////Adds a new <see cref='RaldeNia.Windows.Forms.AxisLabel'/> to the <see cref='RaldeNia.Windows.Forms.AxisLabelCollection'/>.
			////</summary>
            public int Add(int index, AxisLabel label)
            {
                // Sets the label's value from data point number index via LabelFromChartIndex
                // before adding, so the label follows that point's position.
                label.SetValue(_axis.LabelFromChartIndex(index), index);
                return List.Add(label);
            }

            public AxisLabel FindLabelFromIndex(int index)
            {
                foreach (AxisLabel label in this)
                {
                    if (label.Index == index)
                    {
                        return label;
                    }
                }

                return null;
            }

            /// <summary>
            /// Uses exact float equality, so a computed value only matches if it is bit-for-bit
            /// equal to the stored one.
            /// </summary>
            public AxisLabel FindLabelFromValue(float value)
            {
                foreach (AxisLabel label in this)
                {
                    if (label.Value == value)
                    {
                        return label;
                    }
                }

                return null;
            }

			////<summary>
			////Removes a <see cref='RaldeNia.Windows.Forms.AxisLabel'/> from the <see cref='RaldeNia.Windows.Forms.AxisLabelCollection'/>.
			////</summary>
			public void Remove(AxisLabel label)
			{
				// Goes through List so OnRemoveComplete detaches the label and repaints.
				List.Remove(label);
			}

			////<summary>
			////Represents the entry at the specified index of the <see cref='RaldeNia.Windows.Forms.AxisLabel'/>.
			////</summary>
			////<param name='index'> The zero-based index of the <see cref='RaldeNia.Windows.Forms.AxisLabel'/> to access.</param>
			////<value>
			////The AxisLabel at the specified index.
			////</value>
			public AxisLabel this[int index]
			{
				// Read-only indexer; positions follow the sorted order, not the insertion order.
				get { return (AxisLabel)List[index]; }
			}

        }
	}
	#endregion
}
