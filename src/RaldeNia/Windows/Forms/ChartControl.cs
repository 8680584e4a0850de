/*
 * Draws point series in a central chart area ringed by stacked axis collections on four sides,
 * with its own scroll bars and a keyboard and mouse crosshair. OnLayout carves the chart area from
 * the client rectangle by subtracting each side's axis extents and any visible scroll bar, then
 * places bars, axes and axis descriptions. Content size grows from the charts' screen bounds, and
 * MoveTo clamps the non-positive scroll offset to it and shifts drawn pixels with ScrollWindowEx.
 * Tracking lines are reversible, so each draw is later undone by a second one. A
 * BeginUpdate/EndUpdate counter suppresses repaints meanwhile.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using ArrayList = System.Collections.ArrayList;
using RaldeNia.Windows.Forms;

namespace RaldeNia.Windows.Forms
{
	#region ChartControl Class
	/// <summary>
	/// The ChartControl class is a highly usable control class that 
	/// represents a grid-like two-dimensional graphing area with
	/// configurable axes.
	/// </summary>
	public class ChartControl: Control
	{
		/// <summary>
		/// Signature of DrawLine, used to post that call to the UI thread with BeginInvoke.
		/// </summary>
		private delegate void DrawLineHandler(ChartPoints chartPoints, int index);

		/// <summary>
		/// Cached delegate to MoveTo, so calls from other threads can be re-sent through Invoke.
		/// </summary>
		private Action<Point>          _moveTo;
		/// <summary>
		/// Axis collections per side; each is created on first access by the matching property, so
		/// code that must not create them tests these fields for null instead.
		/// </summary>
		private AxisCollection         _topAxes;
		private AxisCollection         _bottomAxes;
		private AxisCollection         _leftAxes;
		private AxisCollection         _rightAxes;
		private ChartArea              _chartArea;
		private ChartPointsCollection  _charts;
		private AxisDescriptionCollection _axisDescriptions;
		private HScrollBar             _hScroll;
		private VScrollBar             _vScroll;
		/// <summary>
		/// When true, SetupScrollVisibility decides bar visibility from the content size; when
		/// false, the bars' current Visible values are kept.
		/// </summary>
		private bool                   _autoScrollBars;
		/// <summary>
		/// Wanted visibility, computed by SetupScrollVisibility and applied to the bars by
		/// AdjustScrollBars.
		/// </summary>
		private bool                   _hScrollVisible;
		private bool                   _vScrollVisible;
		private bool                   _hScrollTop;
		private bool                   _vScrollLeft;
		/// <summary>
		/// Running bounds of all measured points relative to each chart's center, widened by
		/// CalcScrollSize and set to inverted extremes by InitBounds.
		/// </summary>
		private int                    _xMin;
		private int                    _xMax;
		private int                    _yMin;
		private int                    _yMax;
		/// <summary>
		/// Content offset in pixels; never positive, and kept no lower than chart area size minus
		/// content size by MoveTo and AdjustScrollBars.
		/// </summary>
		private Point                  _scrollPosition;
		/// <summary>
		/// Content size; grows only through AdjustScrollSize and is rebuilt from every chart by
		/// ResetScrollSize.
		/// </summary>
		private Size                   _scrollSize;
		/// <summary>
		/// When set, Scroll jumps to the far end of the content in that direction after the content
		/// grows.
		/// </summary>
		private bool                   _hAutoScroll;
		private bool                   _vAutoScroll;
		/// <summary>
		/// X tracking draws a vertical line labelled on the top and bottom axes; y tracking a
		/// horizontal line labelled on the left and right axes.
		/// </summary>
		private bool                   _xTracking;
		private bool                   _yTracking;
		/// <summary>
		/// Crosshair position in client coordinates.
		/// </summary>
		private Point                  _trackingPoint;
		private DrawLineHandler        _drawLineHandler;
		/// <summary>
		/// Nesting depth of BeginUpdate calls; while above zero, Repaint and DrawLine do nothing.
		/// </summary>
		private int					   _updateLevel;

		#region Explicit Events

		/// <summary>
		/// Raised by FinishTracking only if tracking was active; the arguments say whether it was
		/// cancelled and where the crosshair stood.
		/// </summary>
		public event EndTrackingEventHandler EndTracking;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs an instance of the ChartControl class.
		/// </summary>
		public ChartControl()
		{
			int vScrollWidth = SystemInformation.VerticalScrollBarWidth;
			int hScrollHeight = SystemInformation.HorizontalScrollBarHeight;

			// Set up the scroll bars.
			SuspendLayout();

			// Reading Charts here creates the point collection, which the chart area receives
			// before any layout runs.
			_chartArea = new ChartArea(this, Charts);
			_hScroll = new HScroller(this);
			// Initial positions use the current size; OnLayout places the bars again.
			_hScroll.Location = new Point(0, Height-hScrollHeight);
			_hScroll.Name = "hScroll";
			_hScroll.Size = new Size(Width, hScrollHeight);
			_hScroll.LargeChange = 1;
			_hScroll.Minimum = 0;
			// A range of 0 to 0 leaves nothing to scroll until AdjustScrollBars sets one for
			// content larger than the chart area.
			_hScroll.Maximum = 0;
			_hScroll.Value = 0;
			
			_vScroll = new VScroller(this);
			_vScroll.Location = new Point(Width-vScrollWidth, 0);
			_vScroll.Name = "vScroll";
			_vScroll.Size = new Size(vScrollWidth, Height);
			_vScroll.LargeChange = 1;
			_vScroll.Minimum = 0;
			_vScroll.Maximum = 0;
			_vScroll.Value = 0;

			Controls.Add(_hScroll);
			Controls.Add(_vScroll);

			// With false no layout pass runs yet; OnLayout sizes everything later.
			ResumeLayout(false);

			// Inverted bounds let the first measured chart replace them in CalcScrollSize.
			InitBounds();

			// Set up layout specific variables.
			_scrollPosition = new Point(0, 0);
			_scrollSize = new Size(0, 0);
			
			// Set up tracking variables.
			_trackingPoint = Point.Empty;
			_drawLineHandler = new DrawLineHandler(DrawLine);

			// TabStop with the Selectable style lets the control take focus, which StartTracking
			// requires and keyboard tracking needs.
			TabStop = true;
			SetStyle(ControlStyles.AllPaintingInWmPaint |
					ControlStyles.ContainerControl |
					ControlStyles.DoubleBuffer |
					ControlStyles.Selectable |
					ControlStyles.UserPaint,
					true);

			this._moveTo = new Action<Point>(this.MoveTo);
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Clamps the scroll offset from below and syncs the bars with it. The lowest allowed
		/// offset is chart area size minus content size, or 0 when the content fits: a 300 pixel
		/// wide area over 500 pixels of content allows -200, so -250 becomes -200. The upper limit
		/// of 0 is enforced only by MoveTo. Call SetupScrollVisibility first, since this applies
		/// its flags.
		/// </summary>
		private void AdjustScrollBars()
		{
			// Sanity check.
			int xMin = Math.Min(0, _chartArea.Width - _scrollSize.Width);
			int yMin = Math.Min(0, _chartArea.Height - _scrollSize.Height);
			int hScrollPosition = Math.Max(xMin, _scrollPosition.X);
			int vScrollPosition = Math.Max(yMin, _scrollPosition.Y);
			_scrollPosition = new Point(hScrollPosition, vScrollPosition);

			// Set up the scroll parameters of the scroll bars.
			if (_scrollSize.Width > _chartArea.Width)
			{
				// Value is the negated offset (offset -200 gives Value 200) and LargeChange is the
				// visible size, so the thumb shows the visible share of the content.
				_hScroll.LargeChange = Math.Max(0, _chartArea.Width);
				_hScroll.Minimum = 0;
				_hScroll.Maximum = _scrollSize.Width;
				_hScroll.Value = -hScrollPosition;
			}
			if (_scrollSize.Height > _chartArea.Height)
			{
				_vScroll.LargeChange = Math.Max(0, _chartArea.Height);
				_vScroll.Minimum = 0;
				_vScroll.Maximum = _scrollSize.Height;
				_vScroll.Value = -vScrollPosition;
			}
			// When the content fits, the bar keeps its previous range and is only disabled.
			_hScroll.Enabled = _scrollSize.Width > _chartArea.Width;
			_vScroll.Enabled = _scrollSize.Height > _chartArea.Height;

			// Set their visibility as defined.
			_hScroll.Visible = _hScrollVisible;
			_vScroll.Visible = _vScrollVisible;
		}

		/// <summary>
		/// Measures one chart and widens the shared bounds with it. X extents are taken relative to
		/// XCenterPos; y is flipped against YCenterPos, since screen y grows downward, so yMin
		/// comes from ScreenYMax. Only the accumulated maxima form the returned size, so the result
		/// depends on earlier calls, which is why ResetScrollSize calls InitBounds first. An empty
		/// chart returns 0 by 0 and leaves the bounds untouched.
		/// </summary>
		private Size CalcScrollSize(ChartPoints chartPoints)
		{
			if (chartPoints.Count > 0)
			{
				int xCenterPos = chartPoints.XCenterPos;
				int yCenterPos = chartPoints.YCenterPos;
				int xMin = (int)chartPoints.ScreenXMin-xCenterPos;
				int xMax = (int)chartPoints.ScreenXMax-xCenterPos;
				int yMin = yCenterPos-(int)chartPoints.ScreenYMax;
				int yMax = yCenterPos-(int)chartPoints.ScreenYMin;
				if (xMin < _xMin)
				{
					_xMin = xMin;
				}
				if (xMax > _xMax)
				{
					_xMax = xMax;
				}
				if (yMin < _yMin)
				{
					_yMin = yMin;
				}
				if (yMax > _yMax)
				{
					_yMax = yMax;
				}
				// Adds one for the pixel at offset 0: an accumulated _xMax of 499 gives width 500.
				return new Size(Math.Abs(_xMax)+1, Math.Abs(_yMax)+1);
			}
			return new Size(0, 0);
		}

		private void DrawTrackingLabels(AxisCollection axes)
		{
			foreach (Axis axis in axes)
			{
				axis.DrawTrackingLabel(_trackingPoint);
			}
		}

		/// <summary>
		/// Inverts the crosshair pixels on screen, so calling it twice at the same point restores
		/// the display; TrackToPoint and FinishTracking rely on that pairing. Points go through
		/// PointToScreen because reversible lines take screen coordinates, and each line spans the
		/// chart area.
		/// </summary>
		private void DrawTrackingLines()
		{
			bool xTracking = _xTracking;
			bool yTracking = _yTracking;
			Rectangle displayRect = _chartArea.DisplayRect;
			Point trackingPoint = _trackingPoint;
			if (xTracking)
			{
				ControlPaint.DrawReversibleLine(
					PointToScreen(new Point(trackingPoint.X, displayRect.Top)),
					PointToScreen(new Point(trackingPoint.X, displayRect.Bottom)),
					BackColor);
			}
			if (yTracking)
			{
				ControlPaint.DrawReversibleLine(
					PointToScreen(new Point(displayRect.Left, trackingPoint.Y)),
					PointToScreen(new Point(displayRect.Right, trackingPoint.Y)),
					BackColor);
			}
			// Labels follow the line direction: a vertical line is labelled on the top and bottom
			// axes.
			if (xTracking)
			{
				DrawTrackingLabels(TopAxes);
				DrawTrackingLabels(BottomAxes);
			}
			if (yTracking)
			{
				DrawTrackingLabels(LeftAxes);
				DrawTrackingLabels(RightAxes);
			}
		}

		/// <summary>
		/// Ends tracking if active, erasing the crosshair and raising EndTracking; when not
		/// tracking it does nothing, so OnLostFocus and OnMouseDown can call it freely.
		/// </summary>
		private void FinishTracking(bool cancelled)
		{
			if (_xTracking || _yTracking)
			{
				Capture = false;
				// Must come before the flags are cleared: with both false this call would draw
				// nothing and the inverted lines would stay on screen.
				DrawTrackingLines();
				_xTracking = _yTracking = false;
				// Fields are checked so ending tracking never creates an axis collection.
				if (_leftAxes != null)
				{
					_leftAxes.ResetTracking();
				}
				if (_rightAxes != null)
				{
					_rightAxes.ResetTracking();
				}
				if (_topAxes != null)
				{
					_topAxes.ResetTracking();
				}
				if (_bottomAxes != null)
				{
					_bottomAxes.ResetTracking();
				}
				OnEndTracking(new EndTrackingEventArgs(cancelled, _trackingPoint));
			}
		}

		/// <summary>
		/// Until a non-empty chart is measured, XMin and YMin return int.MaxValue and XMax and YMax
		/// int.MinValue.
		/// </summary>
		private void InitBounds()
		{
			_xMin = int.MaxValue;
			_xMax = int.MinValue;
			_yMin = int.MaxValue;
			_yMax = int.MinValue;
		}

		/// <summary>
		/// Shifts the pixels already drawn inside one axis collection's rectangle by (dx, dy) and
		/// repaints only the strip uncovered by the shift.
		/// </summary>
		private void MoveAxes(AxisCollection axes, int dx, int dy)
		{
			Win32.RECT boundsRect = new Win32.RECT(axes.DisplayRect);
			Win32.RECT clipRect;
			Win32.ScrollWindowEx(Handle, dx, dy, ref boundsRect, ref boundsRect, IntPtr.Zero, out clipRect, Win32.ScrollWindowExFlags.SW_ERASE|Win32.ScrollWindowExFlags.SW_INVALIDATE);
			this.Invalidate(clipRect.ToRectangle ());
		}

		/// <summary>
		/// Scrolls the content to newPosition after clamping each component to the range from chart
		/// area size minus content size up to 0; only the change that survives clamping moves
		/// pixels.
		/// </summary>
		private void MoveTo(Point newPosition)
		{
			if (this.InvokeRequired)
			{
				// When called from another thread in order to manage control data
				// flow we execute the callback on the thread affinity that the control
				// was created upon.
				Invoke(this._moveTo, new object[] { newPosition });
				return;
			}

			ChartArea chartArea = _chartArea;
			Point scrollPosition = _scrollPosition;
			Size  scrollSize = _scrollSize;
			int dx = newPosition.X-scrollPosition.X;
			int dy = newPosition.Y-scrollPosition.Y;
			int xMin = Math.Min(0, chartArea.Width-scrollSize.Width);
			int yMin = Math.Min(0, chartArea.Height-scrollSize.Height);
			// Example: area 300 wide, content 500, offset -50, requested -400: the sum -400 passes
			// the cap at 0, then is raised to the minimum -200.
			int hScrollPosition = Math.Max(xMin, Math.Min(0, scrollPosition.X+dx));
			int vScrollPosition = Math.Max(yMin, Math.Min(0, scrollPosition.Y+dy));
			// A request that clamps to the current offset changes nothing and draws nothing.
			if (hScrollPosition != scrollPosition.X || vScrollPosition != scrollPosition.Y)
			{
				_scrollPosition = new Point(hScrollPosition, vScrollPosition);
				// Continuing the example, dx becomes -150, the distance actually scrolled.
				dx = hScrollPosition-scrollPosition.X;
				dy = vScrollPosition-scrollPosition.Y;
				// Without a window handle only the stored offset changes.
				if (this.IsHandleCreated)
				{
					Win32.RECT boundsRect = new Win32.RECT(_chartArea.DisplayRect);
					// restrict scrolling to only one direction at a time. in either
					// scrolling direction, the visibility of the axes must be
					// expanded by the scrolling amount so that they are displayed
					// without fill artifacts.
					if (dx != 0 && dy != 0)
					{
						// For a diagonal move each axis collection is shifted along its own axis
						// only: top and bottom horizontally, left and right vertically.
						MoveAxes(TopAxes, dx, 0);
						MoveAxes(BottomAxes, dx, 0);
						MoveAxes(LeftAxes, 0, dy);
						MoveAxes(RightAxes, 0, dy);
					}
					else
					{
						if (dx != 0)
						{
							boundsRect.top -= TopAxes.TotalExtent;
							boundsRect.bottom += BottomAxes.TotalExtent;
						}
						else
						{
							// Here dx is 0, so this branch handles a vertical move.
							boundsRect.left -= LeftAxes.TotalExtent;
							boundsRect.right += RightAxes.TotalExtent;
						}
					}
					Win32.RECT clipRect;
					// In the diagonal case boundsRect is just the chart area, scrolled both ways
					// at once.
					Win32.ScrollWindowEx(Handle, dx, dy, ref boundsRect, ref boundsRect, IntPtr.Zero, out clipRect, Win32.ScrollWindowExFlags.SW_ERASE|Win32.ScrollWindowExFlags.SW_INVALIDATE);
					Invalidate(clipRect.ToRectangle());
					// Paints the uncovered strips now rather than at the next message loop pass.
					Update();
				}
			}
		}

		/// <summary>
		/// Moves to the far end of the content in each auto scroll direction: display width minus
		/// content width, for example 300 - 500 = -200, shows the last 300 pixels. When the content
		/// fits, the positive result is clamped to 0 by MoveTo. A direction without auto scroll
		/// keeps its current offset.
		/// </summary>
		private void Scroll()
		{
			if (_hAutoScroll || _vAutoScroll)
			{
				Rectangle displayRect = _chartArea.DisplayRect;
				Point scrollPosition = _scrollPosition;
				Size  scrollSize = _scrollSize;
				int xPos = scrollPosition.X;
				int yPos = scrollPosition.Y;
				if (_hAutoScroll && _vAutoScroll)
				{
					xPos = displayRect.Width-scrollSize.Width;
					yPos = displayRect.Height-scrollSize.Height;
				}
				else if (_hAutoScroll)
				{
					xPos = displayRect.Width-scrollSize.Width;
				}
				else if (_vAutoScroll)
				{
					yPos = displayRect.Height-scrollSize.Height;
				}
				MoveTo(new Point(xPos, yPos));
			}
		}

		/// <summary>
		/// Sets the wanted bar visibility flags without touching the bars; the available size
		/// excludes the axes but not the scroll bars.
		/// </summary>
		private void SetupScrollVisibility()
		{
			// Determine scroll visibility.
			int vScrollWidth = SystemInformation.VerticalScrollBarWidth;
			int hScrollHeight = SystemInformation.HorizontalScrollBarHeight;
			int displayWidth = Width-LeftAxes.TotalExtent-RightAxes.TotalExtent;
			int displayHeight = Height-TopAxes.TotalExtent-BottomAxes.TotalExtent;
			if (_autoScrollBars)
			{
				Size scrollSize = _scrollSize;
				// A needed bar takes space from the other direction, which may then overflow too.
				// Example: available 400 by 300, bar height 17, content 500 by 290: the width
				// overflows and 290 exceeds 300 - 17, so both bars are shown.
				if (scrollSize.Width > displayWidth &&
					scrollSize.Height > displayHeight-hScrollHeight ||
					scrollSize.Height > displayHeight &&
					scrollSize.Width > displayWidth-vScrollWidth)
				{
					_hScrollVisible = _vScrollVisible = true;
				}
				else
				{
					_hScrollVisible = scrollSize.Width > displayWidth;
					_vScrollVisible = scrollSize.Height > displayHeight;
				}
			}
			else
			{
				// Manual mode keeps whatever the bars currently show.
				_hScrollVisible = _hScroll.Visible;
				_vScrollVisible = _vScroll.Visible;
			}
		}

		/// <summary>
		/// Erases the crosshair at the old point, then draws it at the new one.
		/// </summary>
		private void TrackToPoint(Point pt)
		{
			DrawTrackingLines();
			_trackingPoint = pt;
			DrawTrackingLines();
		}
		
		#endregion
		#region Internal Methods

		/// <summary>
		/// Grows the content size to cover one more chart; it never shrinks here, so
		/// ResetScrollSize is needed to shrink it. Setting ScrollSize updates the bars only when
		/// the size changed.
		/// </summary>
		internal void AdjustScrollSize(ChartPoints chartPoints)
		{
			Size size = CalcScrollSize(chartPoints);
			int xWidth = Math.Max(_scrollSize.Width, size.Width);
			int yHeight = Math.Max(_scrollSize.Height, size.Height);
			this.ScrollSize = new Size(xWidth, yHeight);
			System.Windows.Forms.Form owningForm = this.FindForm();
			// Auto scroll runs only when the control is on a form that is not minimized.
			if (owningForm != null && owningForm.WindowState != FormWindowState.Minimized)
			{
				Scroll();
			}
		}

		/// <summary>
		/// Hands a single index of one chart to the chart area to draw straight onto the screen
		/// instead of invalidating; skipped while updates are suspended, since EndUpdate repaints
		/// everything.
		/// </summary>
		internal void DrawLine(ChartPoints chartPoints, int index)
		{
			if (_updateLevel == 0)
			{
				if (!InvokeRequired)
				{
					using (Graphics g = CreateGraphics())
					{
						_chartArea.DrawLine(g, chartPoints, index);
					}
				}
				else
				{
					// Asynchronous: the caller does not wait, and _updateLevel is checked again
					// when the posted call runs on the UI thread.
					this.BeginInvoke(_drawLineHandler, new object[] { chartPoints, index });
				}
			}
		}

		/// <summary>
		/// Invalidates and paints immediately unless updates are suspended; the rectangle overload
		/// below limits this to one area.
		/// </summary>
		internal void Repaint()
		{
			if (_updateLevel <= 0)
			{
				Invalidate();
				Update();
			}
		}

		internal void Repaint(Rectangle rect)
		{
			if (_updateLevel <= 0)
			{
				Invalidate (rect);
				Update ();
			}
		}

		/// <summary>
		/// Reassigns the current offset through the setter so MoveTo clamps it to the present
		/// sizes, for instance after the content shrank, and the bars are synced again.
		/// </summary>
		internal void ResetScrollPosition()
		{
			this.ScrollPosition = ScrollPosition;
		}

		/// <summary>
		/// Rebuilds the content size from scratch: bounds are reset, every chart is measured again
		/// and the largest size wins. With no charts the size becomes 0 by 0.
		/// </summary>
		internal void ResetScrollSize()
		{
			int xWidth = 0;
			int yHeight = 0;
			this.InitBounds();
			foreach (ChartPoints chartPoints in _charts)
			{
				Size size = CalcScrollSize(chartPoints);
				xWidth = Math.Max(xWidth, size.Width);
				yHeight = Math.Max(yHeight, size.Height);
			}
			this.ScrollSize = new Size(xWidth, yHeight);
		}
		#endregion
		#region Protected Methods

		/// <summary>
		/// Causes a dispose of the control resources.
		/// </summary>
		/// <param name="disposing">
		/// true of the unmanaged objects are to be disposed.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// Locally held managed objects.
			if (disposing)
			{
				// Only collections already created are disposed; fields are tested instead of the
				// properties, which would create new ones.
				if (null != _charts)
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
			// Call base.Dispose().
			base.Dispose(disposing);
		}

		/// <summary>
		/// Arrow keys, Return and Escape are claimed as input keys so they reach OnKeyDown instead
		/// of moving focus or activating dialog buttons.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				case Keys.Return:
				case Keys.Escape:
					return true;
				default:
					return base.IsInputKey(keyData);
			}
		}

		/// <summary>
		/// Called by the framework to perform end tracking event notification.
		/// </summary>
		protected virtual void OnEndTracking(EndTrackingEventArgs e)
		{
			if (EndTracking != null)
			{
				EndTracking(this, e);
			}
		}

		/// <summary>
		/// Drives the crosshair from the keyboard while focused and tracking: arrows move it by 1
		/// pixel, or 10 with Ctrl; Return ends tracking and Escape cancels it. Left and Right act
		/// only with x tracking, Up and Down only with y tracking.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (this.Focused)
			{
				if (_xTracking || _yTracking)
				{
					Rectangle displayRect = _chartArea.DisplayRect;
					Point trackingPoint = _trackingPoint;
					if (_xTracking && (e.KeyCode == Keys.Left ||
						e.KeyCode == Keys.Right))
					{
						// Example: crosshair at x 150, Ctrl+Left gives 140.
						int delta = (e.KeyCode == Keys.Left) ? -1 : 1;
						trackingPoint.X += delta*(e.Control ? 10 : 1);
						// A step that would leave the chart area is ignored and the crosshair
						// stays put.
						if (displayRect.Contains(trackingPoint.X, trackingPoint.Y))
						{
							TrackToPoint(trackingPoint);
						}
					}
					else if (_yTracking && (e.KeyCode == Keys.Up ||
						e.KeyCode == Keys.Down))
					{
						int delta = (e.KeyCode == Keys.Up) ? -1 : 1;
						trackingPoint.Y += delta*(e.Control ? 10 : 1);
						if (displayRect.Contains(trackingPoint.X, trackingPoint.Y))
						{
							TrackToPoint(trackingPoint);
						}
					}
					else if (e.KeyCode == Keys.Return)
					{
						FinishTracking(false);
					}
					else if (e.KeyCode == Keys.Escape)
					{
						FinishTracking(true);
					}
				}
			}
			base.OnKeyDown (e);
		}

		/// <summary>
		/// Called by the framework to perform layout of the ChartControl.
		/// </summary>
		/// <param name="levent"></param>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			// The chart area is the client size minus each side's TotalExtent, minus any visible
			// bar, whose thickness also shifts the origin when it sits on top or left. Example:
			// width 600, left axes 50, right axes 30, vertical bar 17 on the right: x = 50, w =
			// 600 - 50 - 30 - 17 = 503. Reading the axis properties here creates all four
			// collections.
			int vScrollWidth = SystemInformation.VerticalScrollBarWidth;
			int hScrollHeight = SystemInformation.HorizontalScrollBarHeight;

			// Layout the charing area.
			int x = LeftAxes.TotalExtent;
			int y = TopAxes.TotalExtent;
			int w = Width-x-RightAxes.TotalExtent;
			int h = Height-y-BottomAxes.TotalExtent;
			// Visibility flags must be set before the bar thickness is subtracted.
			SetupScrollVisibility();
			if (_hScrollVisible)
			{
				if (_hScrollTop)
				{
					y += hScrollHeight;
				}
				h -= hScrollHeight;
			}
			if (_vScrollVisible)
			{
				if (_vScrollLeft)
				{
					x += vScrollWidth;
				}
				w -= vScrollWidth;
			}
			_chartArea.DisplayRect = new Rectangle(x, y, w, h);

			// Layout the scroll bars.
			_hScroll.Location = new Point(x, _hScrollTop ? 0 : Height-hScrollHeight);
			// Bars span only the chart area's width or height and sit at the control edge, outside
			// the axes.
			_hScroll.Size = new Size(w, hScrollHeight);
			_vScroll.Location = new Point(_vScrollLeft ? 0 : Width-vScrollWidth, y);
			_vScroll.Size = new Size(vScrollWidth, h);

			// Layout axes.
			int offset = y;
			// Top axes stack upward from the chart area, so the first axis in the collection sits
			// next to it; the collection rectangle starts at the outermost axis and spans them
			// all.
			foreach (Axis axis in TopAxes)
			{
				offset -= axis.Extent;
				axis.DisplayRect = new Rectangle(x, offset, w, axis.Extent);
			}
			TopAxes.DisplayRect = new Rectangle(x, offset, w, TopAxes.TotalExtent);
			offset = y+h;
			// Bottom axes stack downward, the first one nearest the chart area.
			foreach (Axis axis in BottomAxes)
			{
				axis.DisplayRect = new Rectangle(x, offset, w, axis.Extent);
				offset += axis.Extent;
			}
			BottomAxes.DisplayRect = new Rectangle(x, y+h, w, BottomAxes.TotalExtent);
			offset = x;
			// Left axes stack leftward like top axes, right axes rightward like bottom ones.
			foreach (Axis axis in LeftAxes)
			{
				offset -= axis.Extent;
				axis.DisplayRect = new Rectangle(offset, y, axis.Extent, h);
			}
			LeftAxes.DisplayRect = new Rectangle(offset, y, LeftAxes.TotalExtent, h);
			offset = x+w;
			foreach (Axis axis in RightAxes)
			{
				axis.DisplayRect = new Rectangle(offset, y, axis.Extent, h);
				offset += axis.Extent;
			}
			RightAxes.DisplayRect = new Rectangle(x+w, y, RightAxes.TotalExtent, h);

			// Descriptions are placed after the axis rectangles are set.
			foreach (AxisDescription axisDescription in AxisDescriptions)
			{
				axisDescription.CalcDisplayRect();
			}

			// The chart area size changed, so the scroll ranges and offset limits are recomputed
			// before painting.
			AdjustScrollBars();

			Repaint ();

			base.OnLayout(levent);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			FinishTracking(true);
			base.OnLostFocus(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Any click ends tracking: inside the chart area it counts as confirmed, outside as
			// cancelled.
			FinishTracking(!_chartArea.DisplayRect.Contains(e.X, e.Y));
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// While tracking, the crosshair follows the mouse; positions outside the chart area
			// leave it where it is.
			if (this.Focused)
			{
				if (_xTracking || _yTracking)
				{
					if (_chartArea.DisplayRect.Contains(new Point(e.X, e.Y)))
					{
						TrackToPoint(new Point(e.X, e.Y));
					}
				}
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Called os draw the control.
		/// </summary>
		/// <param name="e">
		///	Paint event.
		/// </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Paint the chart area first.
			_chartArea.Paint(e);
			
			// Paint the axes.
			Rectangle displayRect = _chartArea.DisplayRect;
			// Fields are tested so painting never creates an axis collection; the same displayRect
			// variable is passed by reference to each collection in turn.
			if (_topAxes != null)
			{
				_topAxes.Paint(e, ref displayRect);
			}
			if (_bottomAxes != null)
			{
				_bottomAxes.Paint(e, ref displayRect);
			}
			if (_leftAxes != null)
			{
				_leftAxes.Paint(e, ref displayRect);
			}
			if (_rightAxes != null)
			{
				_rightAxes.Paint(e, ref displayRect);
			}

			if (_axisDescriptions != null)
			{
				_axisDescriptions.Paint(e);
			}

			// Call base.
			base.OnPaint(e);
		}
		#endregion
		#region Public Methods

		/// <summary>
		/// Returns the new nesting depth; each call needs a matching EndUpdate.
		/// </summary>
		public int BeginUpdate()
		{
			return ++_updateLevel;
		}

		public void EndUpdate()
		{
			// Only the call that brings the depth to zero or below repaints; resetting to 0 keeps
			// extra EndUpdate calls from leaving a negative count.
			if (--_updateLevel <= 0)
			{
				Invalidate();
				Update();
				_updateLevel = 0;
			}
		}

		public void CancelSpecialLabels()
		{
			// Repaint calls made while the depth is raised are skipped, and EndUpdate then
			// repaints once unless an outer BeginUpdate is still open.
			this.BeginUpdate ();
			if (_topAxes != null)
			{
				_topAxes.CancelSpecialLabels();
			}
			if (_bottomAxes != null)
			{
				_bottomAxes.CancelSpecialLabels();
			}
			if (_leftAxes != null)
			{
				_leftAxes.CancelSpecialLabels();
			}
			if (_rightAxes != null)
			{
				_rightAxes.CancelSpecialLabels();
			}
			this.EndUpdate ();
		}

		public void CancelSpecialLabels(LabelType labelType)
		{
			this.BeginUpdate ();
			if (_topAxes != null)
			{
				_topAxes.CancelSpecialLabels(labelType);
			}
			if (_bottomAxes != null)
			{
				_bottomAxes.CancelSpecialLabels(labelType);
			}
			if (_leftAxes != null)
			{
				_leftAxes.CancelSpecialLabels(labelType);
			}
			if (_rightAxes != null)
			{
				_rightAxes.CancelSpecialLabels(labelType);
			}
			this.EndUpdate ();
		}

		/// <summary>
		/// Starts tracking at the center of the chart area and captures the mouse; returns false
		/// with pt empty when focus cannot be taken or tracking is already active. Example: chart
		/// area (50, 20, 500, 300) gives (300, 170).
		/// </summary>
		public bool StartTracking(bool xTracking, bool yTracking, out Point pt)
		{
			pt = Point.Empty;
			if (Focus() && !_xTracking && !_yTracking) {
				this.Capture = true;
				_xTracking = xTracking;
				_yTracking = yTracking;
				Rectangle displayRect = _chartArea.DisplayRect;
				pt = _trackingPoint = new Point(
					displayRect.Left+displayRect.Width/2,
					displayRect.Top+displayRect.Height/2);
				// First of the paired reversible draws; FinishTracking makes the second.
				DrawTrackingLines();
				return true;
			}
			return false;
		}

		public void StopTracking()
		{
			FinishTracking(false);
		}

		public void StopTracking(bool cancel)
		{
			FinishTracking(cancel);
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Get the AxisCollection for axes located at the top.
		/// </summary>
		[Category ("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AxisCollection TopAxes
		{
			// Created on first read, bound to this control, the point collection and its side; any
			// read, including from layout or painting, can therefore create it.
			get
			{
				if (null == _topAxes)
				{
					_topAxes = new AxisCollection(this, this.Charts, AxisLocation.Top);
				}
				return _topAxes;
			}
		}

		/// <summary>
		/// Get the AxisCollection for axes located at the bottom.
		/// </summary>
		[Category ("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AxisCollection BottomAxes
		{
			get
			{
				if (null == _bottomAxes)
				{
					_bottomAxes = new AxisCollection(this, this.Charts, AxisLocation.Bottom);
				}
				return _bottomAxes;
			}
		}

		/// <summary>
		/// Get the AxisCollection for axes located on the left.
		/// </summary>
		[Category ("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AxisCollection LeftAxes
		{
			get
			{
				if (null == _leftAxes)
				{
					_leftAxes = new AxisCollection(this, this.Charts, AxisLocation.Left);
				}
				return _leftAxes;
			}
		}

		/// <summary>
		/// Get the AxisCollection for axes located at the right.
		/// </summary>
		[Category ("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AxisCollection RightAxes
		{
			get
			{
				if (null == _rightAxes)
				{
					_rightAxes = new AxisCollection(this, this.Charts, AxisLocation.Right);
				}
				return _rightAxes;
			}
		}

		/// <summary>
		/// Get the ChartPointsCollection.
		/// </summary>
		[Category ("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ChartPointsCollection Charts
		{
			// Created on first read; the constructor reads it, so it exists from then on.
			get
			{
				if (null == _charts)
				{
					_charts = new ChartPointsCollection(this);
				}
				return _charts;
			}
		}

		[Category ("Layout"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AxisDescriptionCollection AxisDescriptions
		{
			get
			{
				if (_axisDescriptions == null)
				{
					_axisDescriptions = new AxisDescriptionCollection(this);
				}
				return _axisDescriptions;
			}
		}

		/// <summary>
		/// Get the charting area display rectangle.
		/// </summary>
		[Browsable (false)]
		public Rectangle ChartDisplayRect
		{
			get
			{
				return _chartArea.DisplayRect;
			}
		}

		/// <summary>
		/// Accumulated bounds from CalcScrollSize, relative to the charts' center positions; see
		/// InitBounds for the values before any chart is measured.
		/// </summary>
		[Browsable (false)]
		public int XMin
		{
			get
			{
				return _xMin;
			}
		}

		[Browsable (false)]
		public int XMax
		{
			get
			{
				return _xMax;
			}
		}

		[Browsable (false)]
		public int YMin
		{
			get
			{
				return _yMin;
			}
		}

		[Browsable (false)]
		public int YMax
		{
			get
			{
				return _yMax;
			}
		}

		/// <summary>
		/// Changing it re-runs layout, which recomputes bar visibility.
		/// </summary>
		[DefaultValue (false), Category ("Layout")]
		public bool AutoScrollBars
		{
			get
			{
				return _autoScrollBars;
			}
			set
			{
				if (_autoScrollBars != value)
				{
					_autoScrollBars = value;
					PerformLayout();
				}
			}
		}

		[Browsable (false)]
		public Size ScrollSize
		{
			get
			{
				return _scrollSize;
			}
			set
			{
				// On change, bar visibility and ranges are recomputed; no layout pass runs here.
				if (_scrollSize != value)
				{
					_scrollSize = value;
					SetupScrollVisibility();
					AdjustScrollBars();
				}
			}
		}

		/// <summary>
		/// Read only by Scroll after content grows; setting it does not scroll right away.
		/// </summary>
		[DefaultValue (false), Category ("Layout")]
		public bool HAutoScroll
		{
			get
			{
				return _hAutoScroll;
			}
			set
			{
				_hAutoScroll = value;
			}
		}

		[DefaultValue (false), Category ("Layout")]
		public bool VAutoScroll
		{
			get
			{
				return _vAutoScroll;
			}
			set
			{
				_vAutoScroll = value;
			}
		}

		[Browsable (false)]
		public Point ScrollPosition
		{
			get
			{
				return _scrollPosition;
			}
			set
			{
				// MoveTo clamps the value, so reading back may give a different point: setting
				// (100, 0) stores (0, 0).
				MoveTo(value);
				SetupScrollVisibility();
				AdjustScrollBars();
			}
		}

		[DefaultValue (false), Category ("Layout")]
		public bool HScrollBarOnTop
		{
			get
			{
				return _hScrollTop;
			}
			set
			{
				if (_hScrollTop != value)
				{
					_hScrollTop = value;
					PerformLayout();
				}
			}
		}

		[DefaultValue (false), Category ("Layout")]
		public bool VScrollBarOnLeft
		{
			get
			{
				return _vScrollLeft;
			}
			set
			{
				if (_vScrollLeft != value)
				{
					_vScrollLeft = value;
					PerformLayout();
				}
			}
		}

		[DefaultValue (true), Category ("Layout")]
		public bool HScrollBarVisible
		{
			get
			{
				return _hScroll.Visible;
			}
			set
			{
				// Ignored while AutoScrollBars is on or when the bar already has that visibility;
				// the getter reads the bar itself rather than the flag.
				if (!_autoScrollBars && _hScroll.Visible != value)
				{
					_hScrollVisible = value;
					_hScroll.Visible = value;
					PerformLayout();
				}
			}
		}

		[DefaultValue (true), Category ("Layout")]
		public bool VScrollBarVisible
		{
			get
			{
				return _vScroll.Visible;
			}
			set
			{
				if (!_autoScrollBars && _vScroll.Visible != value)
				{
					_vScrollVisible = value;
					_vScroll.Visible = value;
					PerformLayout();
				}
			}
		}

		#endregion
	}
	#endregion
}
