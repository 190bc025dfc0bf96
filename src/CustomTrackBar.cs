/*
 * A slider control that keeps an integer value between Minimum and Maximum. The user changes it by
 * dragging a thumb, clicking the track or turning the mouse wheel. Three nested parts share the
 * control as owner: Axis maps values to pixel positions and back, Button draws the thumb and
 * reports its rectangle, and Tick computes and draws the tick marks. Ticks and axis are painted
 * once into a cached Background bitmap, which layout and style changes dispose. The thumb is
 * redrawn on every paint over a copy of that cache. Axis positions must be recomputed before tick
 * positions, because ticks read the axis ends.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace TextViewer
{
    /// <summary>
    /// Owns one Axis, one Button and one Tick, all created in the constructor, and exposes flat
    /// wrapper properties that forward to them. The three parts reach back through their Owner
    /// reference for the range, the orientation, the value and each other's geometry.
    /// </summary>
    public class CustomTrackBar : Control
    {
        /// <summary>
        /// Names where Minimum lies and which way values grow. LeftToRight and TopToBottom put
        /// Minimum at the axis head (left or top), while RightToLeft and BottomToTop put it at the
        /// tail (right or bottom). Horizontal orientations give a thumb that is ButtonThickness
        /// wide and ButtonSize tall, and vertical ones swap those extents.
        /// </summary>
        public enum BarOrientation
        {
            LeftToRight,
            TopToBottom,
            RightToLeft,
            BottomToTop
        };


        #region Public Property

        /// <summary>
        /// Upper bound of the range, 100 by default, so the range starts as 0 to 100 with Value 0.
        /// </summary>
        private int maximum = 100;
        public int Maximum
        {
            get { return maximum; }
            set
            {
                // The field is written first so the Value clamp below already sees the new bound.
                // A lowered Maximum pulls Value down and raises ValueChanged: Value 80 and a new
                // Maximum of 50 give Value 50. Gap and tick positions depend on the range, so both
                // are recomputed, axis first, and the cached background is dropped.
                maximum = value;
                if (position > maximum)
                    Value = maximum;
                AxisBar.UpdatePosition();
                Ticker.UpdateTickPosition();
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                this.Invalidate();
            }
        }

        private int minimum;
        public int Minimum
        {
            get { return this.minimum; }
            set
            {
                // Mirror of the Maximum setter: a raised Minimum pushes Value up through the
                // clamping setter before the axis and ticks are rebuilt. SetRange changes both
                // bounds with a single rebuild.
                minimum = value;
                if (position < minimum)
                    Value = minimum;
                AxisBar.UpdatePosition();
                Ticker.UpdateTickPosition();
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                this.Invalidate();
            }
        }

        private int position = 0;
        public int Value
        {
            get { return this.position; }
            // Out-of-range values are clamped to Minimum or Maximum first. Setting the current
            // value again, clamped or not, returns early, with no repaint and no ValueChanged
            // event.
            set
            {
                if (value < Minimum)
                    value = Minimum;
                else if (value > Maximum)
                    value = Maximum;
                if (value == position)
                    return;

                // The thumb rectangle is invalidated at the old position before the change and at
                // the new one after it. The old thumb is erased from the screen and the new one
                // drawn, and both areas repaint from the cached background.
                Invalidate(TrackButton.GetBound());
                position = value;
                // Raised after position is updated, so handlers that read Value see the new
                // number.
                OnValueChanged(new EventArgs());
                Invalidate(TrackButton.GetBound());
            }
        }

        /// <summary>
        /// Value as a fraction of the range, 0 at Minimum and 1 at Maximum. For example, a range of
        /// 10 to 30 with Value 15 gives 0.25. An empty range reports 1.
        /// </summary>
        public float RatioValue
        {
            get
            {
                if (this.maximum == this.minimum)
                    return 1.0F;
                return (float)(this.position - this.minimum) / (float)(this.maximum - this.minimum);
            }
            set
            {
                // Inverse of the getter, rounded to the nearest integer and then clamped by the
                // Value setter. For example, a range of 10 to 30 with ratio 0.25 gives 20 * 0.25 +
                // 10 = 15, and a ratio above 1 ends at Maximum.
                Value = (int)Math.Round((this.maximum - this.minimum) * value + this.minimum);
            }
        }

        private int largeChange = 10;
        public int LargeChange
        {
            get { return this.largeChange; }
            set { this.largeChange = value; }
        }

        /// <summary>
        /// Step applied for each mouse-wheel notch, 10 by default.
        /// </summary>
        private int smallChange = 10;
        public int SmallChange
        {
            get { return this.smallChange; }
            set { this.smallChange = value; }
        }

        private BarOrientation orientation;
        public BarOrientation Orientation
        {
            get { return orientation; }
            set
            {
                // Orientation decides the axis ends, the conversion delegates, the tick order and
                // the thumb's bounds and shape, so all three parts are rebuilt before the repaint.
                orientation = value;
                AxisBar.UpdatePosition();
                Ticker.UpdateTickPosition();
                TrackButton.UpdateButtonType();
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                this.Invalidate();
            }
        }
        #endregion


        #region Parts

        #region Axis

        /// <summary>
        /// The track. It holds its pixel extent along the control and its position across it, and
        /// converts between values and points. UpdatePosition picks the drawing and conversion
        /// delegates for the current orientation. It must run after any change to orientation,
        /// range, size, padding or thumb size, before those delegates or positions are used.
        /// </summary>
        public class Axis
        {
            /// <summary>
            /// Where the axis sits across the control. LeftTop and RightBottom place it half a
            /// thumb size in from that edge, so a centred thumb stays inside the padded area.
            /// Center uses the midline. None draws nothing, while positions still use the midline.
            /// </summary>
            public enum AxisStyle
            {
                None,
                LeftTop,
                Center,
                RightBottom
            };

            /// <summary>
            /// Signatures of the orientation-specific converters; UpdatePosition stores one of each
            /// in PointOfValue and PointToValue.
            /// </summary>
            internal delegate PointF PointOfValueHandler(int value);
            internal delegate int PointToValueHandler(PointF pt);

            internal CustomTrackBar Owner { get; private set; }
            internal PaintHandler OnDraw { get; private set; }
            internal PointOfValueHandler PointOfValue { get; private set; }
            internal PointToValueHandler PointToValue { get; private set; }

            /// <summary>
            /// Pixels per value unit, recomputed in UpdatePosition. With an empty range it is 1, so
            /// the converters never divide by zero.
            /// </summary>
            float Gap = 0;

            private AxisStyle style;
            public AxisStyle Style
            {
                get { return style; }
                set
                {
                    style = value;
                    OnChanged();
                }
            }

            private int thickness = 1;
            public int Thickness
            {
                get { return thickness; }
                set
                {
                    thickness = value;
                    OnChanged();
                }
            }

            private Color axisColor = SystemColors.ScrollBar;
            public Color AxisColor
            {
                get { return axisColor; }
                set
                {
                    axisColor = value;
                    OnChanged();
                }
            }

            /// <summary>
            /// Cross-axis coordinate of the axis line (Y when horizontal, X when vertical), and the
            /// pixel coordinates of its two ends along the axis, taken from the padded client area.
            /// </summary>
            internal int AlignedPos { get; private set; }
            internal int HeadPos { get; private set; }
            internal int TailPos { get; private set; }

            /// <summary>
            /// Shared by the Style, Thickness and AxisColor setters. It recomputes positions, which
            /// depend on Style, drops the cached background the axis is drawn into, and repaints
            /// the whole control.
            /// </summary>
            protected void OnChanged()
            {
                this.UpdatePosition();
                if (Owner.Background != null)
                {
                    Owner.Background.Dispose();
                    Owner.Background = null;
                }
                Owner.Invalidate();
            }

            internal void UpdatePosition()
            {
                // Works in the client area minus padding. For example, a 250 by 40 client with
                // padding 5 on every side gives head 5, tail 245 and, for Center, AlignedPos (35 +
                // 5) / 2 = 20.
                Rectangle rect = Owner.ActualRectangle;
                if (Owner.Orientation == BarOrientation.LeftToRight || Owner.Orientation == BarOrientation.RightToLeft)
                {
                    HeadPos = rect.Left;
                    TailPos = rect.Right;
                    if (style == AxisStyle.LeftTop)
                        AlignedPos = rect.Top + Owner.TrackButton.ButtonSize / 2;
                    else if (style == AxisStyle.RightBottom)
                        AlignedPos = rect.Bottom - Owner.TrackButton.ButtonSize / 2;
                    else
                        AlignedPos = (rect.Bottom + rect.Top) / 2;
                    OnDraw = new PaintHandler(OnDrawHorizontal);
                    if (Owner.Orientation == BarOrientation.LeftToRight)
                    {
                        PointOfValue = new PointOfValueHandler(this.PointOfValueLR);
                        PointToValue = new PointToValueHandler(this.PointToValueLR);
                    }
                    else if (Owner.Orientation == BarOrientation.RightToLeft)
                    {
                        PointOfValue = new PointOfValueHandler(this.PointOfValueRL);
                        PointToValue = new PointToValueHandler(this.PointToValueRL);
                    }
                }
                else if (Owner.Orientation == BarOrientation.TopToBottom || Owner.Orientation == BarOrientation.BottomToTop)
                {
                    HeadPos = rect.Top;
                    TailPos = rect.Bottom;
                    if (style == AxisStyle.LeftTop)
                        AlignedPos = rect.Left + Owner.TrackButton.ButtonSize / 2;
                    else if (style == AxisStyle.RightBottom)
                        AlignedPos = rect.Right - Owner.TrackButton.ButtonSize / 2;
                    else
                        AlignedPos = (rect.Right + rect.Left) / 2;
                    OnDraw = new PaintHandler(OnDrawVertical);
                    if (Owner.Orientation == BarOrientation.TopToBottom)
                    {
                        PointOfValue = new PointOfValueHandler(this.PointOfValueTB);
                        PointToValue = new PointToValueHandler(this.PointToValueTB);
                    }
                    else if (Owner.Orientation == BarOrientation.BottomToTop)
                    {
                        PointOfValue = new PointOfValueHandler(this.PointOfValueBT);
                        PointToValue = new PointToValueHandler(this.PointToValueBT);
                    }
                }//end if
                // Gap spreads the whole range over the full length, so a length of 200 with a
                // range of 0 to 100 gives 2 pixels per unit.
                if (Owner.Maximum == Owner.Minimum)
                    Gap = 1;
                else
                    Gap = (float)(TailPos - HeadPos) / (float)(Owner.Maximum - Owner.Minimum);
            }

            /// <summary>
            /// Reads Owner.TrackButton.ButtonSize, so the owner must create its Button before its
            /// Axis.
            /// </summary>
            internal Axis(CustomTrackBar owner)
            {
                Owner = owner;
                UpdatePosition();
            }

            /// <summary>
            /// Fills a band from head to tail that is Thickness pixels tall and centred on
            /// AlignedPos. With AlignedPos 20 and Thickness 5 the band covers rows 18 to 22.
            /// </summary>
            private void OnDrawHorizontal(Graphics g)
            {
                if (style == AxisStyle.None) return;
                Brush b = new SolidBrush(axisColor);
                using (b)
                {
                    g.FillRectangle(b, HeadPos, AlignedPos - Thickness / 2, TailPos - HeadPos, Thickness);
                }
            }

            /// <summary>
            /// Same band as the horizontal case with the axes swapped: Thickness pixels wide,
            /// centred on AlignedPos, running from head to tail down the control.
            /// </summary>
            private void OnDrawVertical(Graphics g)
            {
                if (style == AxisStyle.None) return;
                Brush b = new SolidBrush(axisColor);
                using (b)
                {
                    g.FillRectangle(b, AlignedPos - Thickness / 2, HeadPos, Thickness, TailPos - HeadPos);
                }
            }

            #region Functions for Point Convert

            /// <summary>
            /// Value to point, starting at HeadPos for Minimum. Example: Minimum 0, Gap 2 and value
            /// 25 give HeadPos + 50.
            /// </summary>
            internal PointF PointOfValueLR(int value)
            {
                return new PointF(HeadPos + (value - Owner.Minimum) * Gap, AlignedPos);
            }
            /// <summary>
            /// Mirror of the left-to-right mapping: Minimum lies at TailPos and larger values move
            /// left.
            /// </summary>
            internal PointF PointOfValueRL(int value)
            {
                return new PointF(TailPos - (value - Owner.Minimum) * Gap, AlignedPos);
            }
            /// <summary>
            /// Vertical counterpart of PointOfValueLR: Minimum at HeadPos (the top) with values
            /// growing downward, and X fixed at AlignedPos.
            /// </summary>
            internal PointF PointOfValueTB(int value)
            {
                return new PointF(AlignedPos, HeadPos + (value - Owner.Minimum) * Gap);
            }
            /// <summary>
            /// Minimum at TailPos (the bottom) with values growing upward.
            /// </summary>
            internal PointF PointOfValueBT(int value)
            {
                return new PointF(AlignedPos, TailPos - (value - Owner.Minimum) * Gap);
            }

            /// <summary>
            /// Inverse of PointOfValueLR. The cast truncates toward zero, so with Minimum 0 a point
            /// 3 px past HeadPos with Gap 2 gives 1. Callers clamp the result to the range.
            /// </summary>
            internal int PointToValueLR(PointF pt)
            {
                return Owner.Minimum + (int)((pt.X - HeadPos) / Gap);
            }
            /// <summary>
            /// Measured from TailPos, so points to the right of TailPos give values below Minimum,
            /// which callers clamp.
            /// </summary>
            internal int PointToValueRL(PointF pt)
            {
                return Owner.Minimum + (int)((TailPos - pt.X) / Gap);
            }
            /// <summary>
            /// Vertical inverse measured from the top. As in the horizontal forms, points outside
            /// the axis give out-of-range values for callers to clamp.
            /// </summary>
            internal int PointToValueTB(PointF pt)
            {
                return Owner.Minimum + (int)((pt.Y - HeadPos) / Gap);
            }
            /// <summary>
            /// Measured upward from the bottom. With Minimum 0 and Gap 2, a point 7 pixels above
            /// TailPos gives 3.
            /// </summary>
            internal int PointToValueBT(PointF pt)
            {
                return Owner.Minimum + (int)((TailPos - pt.Y) / Gap);
            }
            #endregion
        }

        #endregion


        #region Button

        /// <summary>
        /// The thumb. Its rectangle is computed from the current Value through the axis on every
        /// call, so it moves without stored coordinates. UpdateButtonType chooses the bound
        /// function and the shape painter from the orientation, style and border.
        /// </summary>
        public class Button
        {
            /// <summary>
            /// Box draws a rectangle. The arrow styles draw a pentagon pointing across the axis
            /// toward the left/top or the right/bottom side, and BothArrow draws a hexagon pointing
            /// both ways.
            /// </summary>
            public enum ButtonStyle
            {
                Box,
                LeftTopArrow,
                RightBottomArrow,
                BothArrow
            };

            /// <summary>
            /// Returns the thumb rectangle in client coordinates; UpdateButtonType assigns
            /// GetBoundsH or GetBoundsV.
            /// </summary>
            public delegate Rectangle GetBoundHandler();

            private BorderStyle border;
            public BorderStyle Border
            {
                get { return border; }
                set
                {
                    border = value;
                    // Border and Style both change which painter OnDraw holds, so the type is
                    // chosen again before the thumb area is invalidated.
                    UpdateButtonType();
                    Owner.Invalidate(GetBound());
                }
            }

            private ButtonStyle style;
            public ButtonStyle Style
            {
                get { return style; }
                set
                {
                    style = value;
                    UpdateButtonType();
                    Owner.Invalidate(GetBound());
                }
            }

            /// <summary>
            /// Extent of the thumb across the axis, 12 pixels by default. Axis also uses half of it
            /// to inset LeftTop and RightBottom axes.
            /// </summary>
            private int size = 12;
            public int ButtonSize
            {
                get
                {
                    return size;
                }

                set
                {
                    // Invalidates the old rectangle before the change and the new one after it, so
                    // a shrinking thumb leaves no stale pixels.
                    Owner.Invalidate(GetBound());
                    size = value;
                    Owner.Invalidate(GetBound());
                }
            }

            /// <summary>
            /// Extent of the thumb along the axis, 4 pixels by default. The arrow shapes use half
            /// of it as the depth of each point, and the ticks use half of it to clear the thumb.
            /// </summary>
            private int Thickness = 4;
            public int ButtonThickness
            {
                get { return Thickness; }
                set
                {
                    Owner.Invalidate(GetBound());
                    Thickness = value;
                    Owner.Invalidate(GetBound());
                }
            }

            private Color foreColor = SystemColors.Control;
            public Color ForeColor
            {
                set
                {
                    foreColor = value;
                    Owner.Invalidate(GetBound());
                }
                get
                {
                    // When highlighted, each channel is 20 percent of the set colour and 80
                    // percent of the system hot-track colour; red channels of 200 and 0 blend to
                    // 40. The result is opaque, and the setter stores the unblended colour.
                    if (Highlight == false)
                        return foreColor;
                    Color clrHotTrack = SystemColors.HotTrack;
                    return Color.FromArgb((int)(foreColor.R * 0.2 + clrHotTrack.R * 0.8),
                                  (int)(foreColor.G * 0.2 + clrHotTrack.G * 0.8),
                                  (int)(foreColor.B * 0.2 + clrHotTrack.B * 0.8));
                }
            }

            private Color borderColor = SystemColors.ActiveBorder;
            /// <summary>
            /// Border color when BorderStyle set to FixedSingle
            /// </summary>
            public Color BorderColor
            {
                set
                {
                    borderColor = value;
                    Owner.Invalidate(GetBound());
                }
                get { return borderColor; }
            }

            private Color borderLightColor = SystemColors.ControlLight;
            /// <summary>
            /// Color for the left and top border when BorderStyle set to Fixed3D
            /// </summary>
            public Color BorderLightColor
            {
                set
                {
                    borderLightColor = value;
                    Owner.Invalidate(GetBound());
                }
                get { return borderLightColor; }
            }

            private Color borderDarkColor = SystemColors.ControlDark;
            /// <summary>
            /// Color for the right and bottom border when BorderStyle set to Fixed3D
            /// </summary>
            public Color BorderDarkColor
            {
                set
                {
                    borderDarkColor = value;
                    Owner.Invalidate(GetBound());
                }
                get { return borderDarkColor; }
            }

            private bool highlight = false;
            internal bool Highlight
            {
                set
                {
                    // Returns early when the state is unchanged, so mouse moves that keep the
                    // pointer on or off the thumb trigger no repaint.
                    if (highlight == value) return;
                    highlight = value;
                    Owner.Invalidate(GetBound());
                }

                get { return highlight; }
            }
            internal CustomTrackBar Owner { get; private set; }
            /// <summary>
            /// Both delegates are reassigned by UpdateButtonType, and GetBound reads the live Value
            /// each time it is called.
            /// </summary>
            public GetBoundHandler GetBound { get; private set; }
            internal PaintHandler OnDraw { get; private set; }

            /// <summary>
            /// Needs only Owner.Orientation here, so the Button can be created before the Axis.
            /// GetBound, which uses the axis, is first called later.
            /// </summary>
            internal Button(CustomTrackBar owner)
            {
                Owner = owner;
                UpdateButtonType();
            }

            #region ButtonTypes Drawing
            internal void UpdateButtonType()
            {
                // GetBound follows the orientation alone. The painter follows the style and
                // border, and for arrows the orientation as well.
                bool flagHorizontal = false;
                if (Owner.Orientation == BarOrientation.LeftToRight || Owner.Orientation == BarOrientation.RightToLeft)
                {
                    GetBound = new GetBoundHandler(this.GetBoundsH);
                    flagHorizontal = true;
                }
                else
                {
                    GetBound = new GetBoundHandler(this.GetBoundsV);
                    flagHorizontal = false;
                }
                // Box shapes look the same in every orientation, so the choice ends here. Any
                // border value other than None or FixedSingle is drawn as 3D.
                if (style == ButtonStyle.Box)
                {
                    if (this.border == BorderStyle.None)
                        OnDraw = new PaintHandler(OnDrawNoneBox);
                    else if (border == BorderStyle.FixedSingle)
                        OnDraw = new PaintHandler(OnDrawFlatBox);
                    else
                        OnDraw = new PaintHandler(OnDraw3DBox);
                    return;
                }
                // Across a horizontal axis the thumb points up or down. LeftTopArrow draws the
                // upward shape, and BothArrow draws the shape with points at the top and bottom.
                if (flagHorizontal == true)
                {
                    if (Style == ButtonStyle.LeftTopArrow)
                    {
                        OnDraw = new PaintHandler(OnDrawTop);
                        return;
                    }
                    else if (Style == ButtonStyle.RightBottomArrow)
                    {
                        OnDraw = new PaintHandler(OnDrawBottom);
                        return;
                    }
                    else if (Style == ButtonStyle.BothArrow)
                    {
                        OnDraw = new PaintHandler(OnDrawVertical);
                        return;
                    }
                }//end if
                else
                {
                    // Across a vertical axis the thumb points left or right instead.
                    if (Style == ButtonStyle.LeftTopArrow)
                    {
                        OnDraw = new PaintHandler(OnDrawLeft);
                        return;
                    }
                    else if (Style == ButtonStyle.RightBottomArrow)
                    {
                        OnDraw = new PaintHandler(OnDrawRight);
                        return;
                    }
                    else if (Style == ButtonStyle.BothArrow)
                    {
                        OnDraw = new PaintHandler(OnDrawHorizontal);
                        return;
                    }
                }//end else
            }

            /// <summary>
            /// Fills the whole bound with the current colour, including the highlight blend.
            /// </summary>
            private void OnDrawNoneBox(Graphics g)
            {
                Rectangle rect = GetBound();
                Brush b = new SolidBrush(ForeColor);
                using (b)
                {
                    g.FillRectangle(b, rect);
                }
            }

            private void OnDrawFlatBox(Graphics g)
            {
                // Reduced by 1 so the right and bottom border lines fall inside the bound.
                Rectangle rect = GetBound();
                rect.Width -= 1;
                rect.Height -= 1;
                Brush b = new SolidBrush(ForeColor);
                Pen p = new Pen(this.BorderColor);
                using (b)
                {
                    g.FillRectangle(b, rect);
                }
                using (p)
                {
                    g.DrawRectangle(p, rect);
                }
            }

            /// <summary>
            /// The face is filled with ForeColor, so the highlight blend shows too. The rectangle
            /// is reduced by 1 so the right and bottom border lines fall inside the bound.
            /// </summary>
            private void OnDraw3DBox(Graphics g)
            {
                Rectangle rect = GetBound();
                rect.Width -= 1;
                rect.Height -= 1;
                Brush b = new SolidBrush(ForeColor);
                using (b)
                {
                    g.FillRectangle(b, rect);
                }
                Pen pLight = new Pen(BorderLightColor);
                using (pLight)
                {
                    g.DrawLine(pLight, rect.Left, rect.Bottom, rect.Left, rect.Top);	// left
                    g.DrawLine(pLight, rect.Left, rect.Top, rect.Right, rect.Top);		// Top
                }
                Pen pDark = new Pen(BorderDarkColor);
                using (pDark)
                {
                    g.DrawLine(pDark, rect.Right, rect.Top, rect.Right, rect.Bottom);	// right
                    g.DrawLine(pDark, rect.Right, rect.Bottom, rect.Left, rect.Bottom);	// Bottom
                }
            }

            /// <summary>
            /// Fills the polygon in ForeColor. The arrow painters call this before any border so
            /// the outline stays on top.
            /// </summary>
            private void DrawButtonFace(Graphics g, Point[] pts)
            {
                Brush brush = new SolidBrush(ForeColor);
                using (brush)
                {
                    g.FillPolygon(brush, pts);
                }
            }

            /// <summary>
            /// Outlines the closed polygon in BorderColor.
            /// </summary>
            private void DrawFlatBorder(Graphics g, Point[] pts)
            {
                Pen p = new Pen(BorderColor);
                using (p)
                {
                    g.DrawPolygon(p, pts);
                }
            }

            /// <summary>
            /// Draws the first nLight edges, from pts[0] through pts[nLight], in the light colour.
            /// The remaining edges, including the closing one back to pts[0], use the dark colour.
            /// For example, with five points and nLight 2, edges 0-1 and 1-2 are light, and 2-3,
            /// 3-4 and 4-0 are dark.
            /// </summary>
            private void Draw3DBorder(Graphics g, Point[] pts, int nLight)
            {
                using (Pen lightPen = new Pen(BorderLightColor))
                {
                    for (int i = 0; i < nLight; i++)
                        g.DrawLine(lightPen, pts[i], pts[i + 1]);
                }
                using (Pen darkPen = new Pen(BorderDarkColor))
                {
                    for (int i = nLight; i < pts.Length - 1; i++)
                        g.DrawLine(darkPen, pts[i], pts[i + 1]);
                    g.DrawLine(darkPen, pts[pts.Length - 1], pts[0]);
                }
            }

            /// <summary>
            /// Pentagon pointing left, with the tip at the left middle and the shoulders half a
            /// thumb thickness in. The bound is ButtonThickness tall in vertical orientation, so
            /// the tip edges slope at about 45 degrees. An nLight of 2 lights the upper tip edge
            /// and the top edge.
            /// </summary>
            private void OnDrawLeft(Graphics g)
            {
                Rectangle rc = GetBound();
                rc.Height -= 1;
                rc.Width -= 1;
                Point[] points = new Point[5];
                points[0] = new Point(rc.Left, (rc.Top + rc.Bottom) / 2);
                points[1] = new Point(rc.Left + ButtonThickness / 2, rc.Top);
                points[2] = new Point(rc.Right, rc.Top);
                points[3] = new Point(rc.Right, rc.Bottom);
                points[4] = new Point(rc.Left + ButtonThickness / 2, rc.Bottom);

                DrawButtonFace(g, points);
                if (Border == BorderStyle.FixedSingle)
                {
                    DrawFlatBorder(g, points);
                }
                else if (Border == BorderStyle.Fixed3D)
                {
                    Draw3DBorder(g, points, 2);
                }
            }

            /// <summary>
            /// Pentagon pointing right. The points run from the bottom-left up the left side, so an
            /// nLight of 3 lights the left edge, the top and the upper tip edge, leaving the lower
            /// tip edge and the bottom dark.
            /// </summary>
            private void OnDrawRight(Graphics g)
            {
                Rectangle rc = GetBound();
                rc.Height -= 1;
                rc.Width -= 1;
                Point[] points = new Point[5];
                points[0] = new Point(rc.Left, rc.Bottom);
                points[1] = new Point(rc.Left, rc.Top);
                points[2] = new Point(rc.Right - ButtonThickness / 2, rc.Top);
                points[3] = new Point(rc.Right, (rc.Top + rc.Bottom) / 2);
                points[4] = new Point(rc.Right - ButtonThickness / 2, rc.Bottom);

                DrawButtonFace(g, points);
                if (Border == BorderStyle.FixedSingle)
                {
                    DrawFlatBorder(g, points);
                }
                else if (Border == BorderStyle.Fixed3D)
                {
                    Draw3DBorder(g, points, 3);
                }
            }

            /// <summary>
            /// Pentagon pointing up, for a horizontal axis, with the tip at the top middle. An
            /// nLight of 3 lights the left side and both upper slopes, and the right side and
            /// bottom are dark.
            /// </summary>
            private void OnDrawTop(Graphics g)
            {
                Rectangle rc = GetBound();
                rc.Height -= 1;
                rc.Width -= 1;
                Point[] points = new Point[5];
                points[0] = new Point(rc.Left, rc.Bottom);
                points[1] = new Point(rc.Left, rc.Top + ButtonThickness / 2);
                points[2] = new Point((rc.Left + rc.Right) / 2, rc.Top);
                points[3] = new Point(rc.Right, rc.Top + ButtonThickness / 2);
                points[4] = new Point(rc.Right, rc.Bottom);

                DrawButtonFace(g, points);
                if (Border == BorderStyle.FixedSingle)
                {
                    DrawFlatBorder(g, points);
                }
                else if (Border == BorderStyle.Fixed3D)
                {
                    Draw3DBorder(g, points, 3);
                }
            }

            /// <summary>
            /// Pentagon pointing down. An nLight of 2 lights the left side and the top, while the
            /// right side and both lower slopes are dark.
            /// </summary>
            private void OnDrawBottom(Graphics g)
            {
                Rectangle rc = GetBound();
                rc.Height -= 1;
                rc.Width -= 1;
                Point[] points = new Point[5];
                points[0] = new Point(rc.Left, rc.Bottom - ButtonThickness / 2);
                points[1] = new Point(rc.Left, rc.Top);
                points[2] = new Point(rc.Right, rc.Top);
                points[3] = new Point(rc.Right, rc.Bottom - ButtonThickness / 2);
                points[4] = new Point((rc.Left + rc.Right) / 2, rc.Bottom);

                DrawButtonFace(g, points);
                if (Border == BorderStyle.FixedSingle)
                {
                    DrawFlatBorder(g, points);
                }
                else if (Border == BorderStyle.Fixed3D)
                {
                    Draw3DBorder(g, points, 2);
                }
            }

            /// <summary>
            /// Hexagon with points at the left and right, used for BothArrow on a vertical axis. An
            /// nLight of 3 lights the upper-left slope, the top and the upper-right slope.
            /// </summary>
            private void OnDrawHorizontal(Graphics g)
            {
                Rectangle rc = GetBound();
                rc.Height -= 1;
                rc.Width -= 1;
                int midPos = (rc.Top + rc.Bottom) / 2;
                Point[] points = new Point[6];
                points[0] = new Point(rc.Left, midPos);
                points[1] = new Point(rc.Left + ButtonThickness / 2, rc.Top);
                points[2] = new Point(rc.Right - ButtonThickness / 2, rc.Top);
                points[3] = new Point(rc.Right, midPos);
                points[4] = new Point(rc.Right - ButtonThickness / 2, rc.Bottom);
                points[5] = new Point(rc.Left + ButtonThickness / 2, rc.Bottom);

                DrawButtonFace(g, points);
                if (Border == BorderStyle.FixedSingle)
                {
                    DrawFlatBorder(g, points);
                }
                else if (Border == BorderStyle.Fixed3D)
                {
                    Draw3DBorder(g, points, 3);
                }
            }

            /// <summary>
            /// Hexagon with points at the top and bottom, used for BothArrow on a horizontal axis.
            /// An nLight of 3 lights the left side and both upper slopes.
            /// </summary>
            private void OnDrawVertical(Graphics g)
            {
                Rectangle rc = GetBound();
                rc.Height -= 1;
                rc.Width -= 1;
                int midPos = (rc.Left + rc.Right) / 2;
                Point[] points = new Point[6];
                points[0] = new Point(rc.Left, rc.Bottom - ButtonThickness / 2);
                points[1] = new Point(rc.Left, rc.Top + ButtonThickness / 2);
                points[2] = new Point(midPos, rc.Top);
                points[3] = new Point(rc.Right, rc.Top + ButtonThickness / 2);
                points[4] = new Point(rc.Right, rc.Bottom - ButtonThickness / 2);
                points[5] = new Point(midPos, rc.Bottom);

                DrawButtonFace(g, points);
                if (Border == BorderStyle.FixedSingle)
                {
                    DrawFlatBorder(g, points);
                }
                else if (Border == BorderStyle.Fixed3D)
                {
                    Draw3DBorder(g, points, 3);
                }
            }
            #endregion

            #region Bound Functions

            /// <summary>
            /// Centres a ButtonThickness by ButtonSize rectangle on the value's point, truncating
            /// the float coordinates. For example, point (50, 20) with thickness 4 and size 12
            /// gives (48, 14, 4, 12).
            /// </summary>
            private Rectangle GetBoundsH()
            {
                PointF pt = Owner.AxisBar.PointOfValue(Owner.Value);
                return new Rectangle((int)pt.X - ButtonThickness / 2, (int)pt.Y - ButtonSize / 2,
                                      ButtonThickness, ButtonSize);
            }

            /// <summary>
            /// Same centring with the extents swapped: ButtonSize wide and ButtonThickness tall.
            /// </summary>
            private Rectangle GetBoundsV()
            {
                PointF pt = Owner.AxisBar.PointOfValue(Owner.Value);
                return new Rectangle((int)pt.X - ButtonSize / 2, (int)pt.Y - ButtonThickness / 2,
                                      ButtonSize, ButtonThickness);
            }
            #endregion
        }

        #endregion


        #region Tick

        /// <summary>
        /// Tick marks spaced evenly along the axis. UpdateTickPosition caches their pixel
        /// coordinates from the axis ends, so it must run after Axis.UpdatePosition whenever the
        /// range, size, orientation or frequency changes. Drawing only reads that cache.
        /// </summary>
        public class Tick
        {
            /// <summary>
            /// Side of the axis the marks are drawn on; None draws nothing.
            /// </summary>
            public enum TickStyle
            {
                None,
                LeftTop,
                Center,
                RightBottom
            };

            internal CustomTrackBar Owner { get; private set; }
            /// <summary>
            /// Pixel coordinates along the axis, one per mark, in order from the Minimum end.
            /// </summary>
            internal int[] TickPosition { get; private set; }
            internal PaintHandler OnDraw { get; private set; }

            private TickStyle style;
            public TickStyle Style
            {
                get { return style; }
                set
                {
                    style = value;
                    this.OnChanged();
                }
            }

            /// <summary>
            /// Value units per mark, used only to count the marks. It must not be zero, since
            /// TickCount divides by it.
            /// </summary>
            private int frequency = 1;
            public int TickFrequency
            {
                get { return this.frequency; }
                set
                {
                    this.frequency = value;
                    UpdateTickPosition();
                    OnChanged();
                }
            }

            /// <summary>
            /// Number of tick marks: the range divided by frequency, using integer division.
            /// Example: range 100 and frequency 10 give 10 ticks, while frequency 30 gives 3. A
            /// range whose Minimum lies above Maximum gives none.
            /// </summary>
            private int TickCount
            {
                get { return Math.Max(0, (Owner.Maximum - Owner.Minimum) / frequency); }
            }

            private Color tickColor = SystemColors.WindowText;
            public Color TickColor
            {
                get { return tickColor; }
                set
                {
                    tickColor = value;
                    OnChanged();
                }
            }

            /// <summary>
            /// Length of each mark across the axis, 5 pixels by default. It changes no positions,
            /// so only the cached background is dropped.
            /// </summary>
            private int width = 5;
            public int Width
            {
                get { return width; }
                set
                {
                    width = value;
                    if (Owner.Background != null)
                    {
                        Owner.Background.Dispose();
                        Owner.Background = null;
                    }
                    Owner.Invalidate();
                }
            }

            /// <summary>
            /// Width of each mark along the axis, centred on its position.
            /// </summary>
            private int thickness = 1;
            public int Thickness
            {
                get { return thickness; }
                set
                {
                    thickness = value;
                    UpdateTickPosition();
                    if (Owner.Background != null)
                    {
                        Owner.Background.Dispose();
                        Owner.Background = null;
                    }
                    Owner.Invalidate();
                }
            }

            /// <summary>
            /// Drops the cached background, into which ticks are drawn, and repaints. It does not
            /// recompute positions; callers do that first when needed.
            /// </summary>
            protected void OnChanged()
            {
                if (Owner.Background != null)
                {
                    Owner.Background.Dispose();
                    Owner.Background = null;
                }
                Owner.Invalidate();
            }

            /// <summary>
            /// Reads Owner.AxisBar, so the owner must create its Axis before its Tick.
            /// </summary>
            internal Tick(CustomTrackBar owner)
            {
                Owner = owner;
                TickPosition = null;
                UpdateTickPosition();
            }

            internal void UpdateTickPosition()
            {
                // Marks are spread over the pixel length, not placed at multiples of the
                // frequency. For example, a length of 200 and a range of 0 to 100 with frequency
                // 30 give 3 marks, interval 66.7, at head + 0, 66 and 133. The first mark is at
                // the Minimum end, and none lands at the Maximum end.
                int length = Owner.AxisBar.TailPos - Owner.AxisBar.HeadPos;
                bool needInverse = false;
                if (Owner.Orientation == BarOrientation.RightToLeft ||
                    Owner.Orientation == BarOrientation.BottomToTop)
                    needInverse = true;
                int count = TickCount;
                // With a count of 0 the float division yields infinity or NaN instead of throwing.
                // The array is then empty, so that interval is never used.
                float interval = (float)length / (float)count;
                TickPosition = new int[count];
                if (needInverse == false)
                {
                    float cur = Owner.AxisBar.HeadPos;
                    for (int i = 0; i < TickPosition.Length; i++)
                    {
                        TickPosition[i] = (int)cur;
                        cur += interval;
                    }
                }
                else
                {
                    // Reversed orientations start at the tail, where Minimum lies, and step back
                    // toward the head.
                    float cur = Owner.AxisBar.TailPos;
                    for (int i = 0; i < TickPosition.Length; i++)
                    {
                        TickPosition[i] = (int)cur;
                        cur -= interval;
                    }
                }

                // The painter depends on the orientation, so it is chosen here along with the
                // positions.
                if (Owner.Orientation == BarOrientation.LeftToRight || Owner.Orientation == BarOrientation.RightToLeft)
                {
                    OnDraw = new PaintHandler(OnDrawHorizontal);
                    return;
                }
                OnDraw = new PaintHandler(OnDrawVertical);
            }

            /// <summary>
            /// Draws each mark as a Thickness by Width rectangle at its position. LeftTop makes the
            /// marks end half a thumb thickness before AlignedPos. RightBottom starts them half a
            /// thumb thickness plus the axis thickness after it, and Center centres them on it. For
            /// example, AlignedPos 20, thumb thickness 4 and Width 5 give a top of 13 for LeftTop
            /// and, with axis thickness 1, a top of 23 for RightBottom.
            /// </summary>
            private void OnDrawHorizontal(Graphics g)
            {
                if (style == TickStyle.None) return;
                int aligned = 0;
                switch (this.style)
                {
                    case TickStyle.LeftTop:
                        aligned = this.Owner.AxisBar.AlignedPos - this.Owner.button.ButtonThickness / 2 - this.Width;
                        break;
                    case TickStyle.RightBottom:
                        aligned = Owner.AxisBar.AlignedPos + this.Owner.button.ButtonThickness / 2 + Owner.AxisBar.Thickness;
                        break;
                    case TickStyle.Center:
                        aligned = Owner.AxisBar.AlignedPos - Width / 2;
                        break;
                }
                Brush brush = new SolidBrush(this.tickColor);
                using (brush)
                {
                    for (int i = 0; i < TickPosition.Length; i++)
                    {
                        g.FillRectangle(brush, TickPosition[i] - Thickness / 2, aligned, Thickness, this.width);
                    }
                }
            }

            /// <summary>
            /// Vertical form of the same placement: the marks run across as Width by Thickness
            /// rectangles, with the offsets applied to X.
            /// </summary>
            private void OnDrawVertical(Graphics g)
            {
                if (style == TickStyle.None) return;
                int aligned = 0;
                switch (this.style)
                {
                    case TickStyle.LeftTop:
                        aligned = this.Owner.AxisBar.AlignedPos - this.Owner.button.ButtonThickness / 2 - this.Width;
                        break;
                    case TickStyle.RightBottom:
                        aligned = Owner.AxisBar.AlignedPos + this.Owner.button.ButtonThickness / 2 + Owner.AxisBar.Thickness;
                        break;
                    case TickStyle.Center:
                        aligned = Owner.AxisBar.AlignedPos - Width / 2;
                        break;
                }
                Brush brush = new SolidBrush(this.tickColor);
                using (brush)
                {
                    for (int i = 0; i < TickPosition.Length; i++)
                    {
                        g.FillRectangle(brush, aligned, TickPosition[i] - Thickness / 2, width, Thickness);
                    }
                }
            }
        }
        #endregion

        #endregion


        #region Public event

        /// <summary>
        /// Raised by the Value setter only when the clamped value actually changes, whether from
        /// code, a drag, a click or the wheel.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion


        #region public property other
        private int fadeout = 5;
        public int Fadeout
        {
            get { return fadeout; }
            set { fadeout = value; }
        }

        private int fadeoutSpeed = 5;
        public int FadeoutSpeed
        {
            get { return fadeoutSpeed; }
            set { fadeoutSpeed = value; }
        }

        /// <summary>
        /// This wrapper and each one after it drop the cached background before forwarding to their
        /// part. The next paint then rebuilds the cache even when the part's own setter only
        /// invalidates the thumb.
        /// </summary>
        public Axis.AxisStyle AxisStyle
        {
            get { return AxisBar.Style; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                AxisBar.Style = value;
            }
        }

        public int AxisThickness
        {
            get { return AxisBar.Thickness; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                AxisBar.Thickness = value;
            }
        }

        public Color AxisColor
        {
            get { return AxisBar.AxisColor; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                AxisBar.AxisColor = value;
            }
        }

        public BorderStyle TrackerBorder
        {
            get { return TrackButton.Border; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                TrackButton.Border = value;
            }
        }

        public Button.ButtonStyle TrackerStyle
        {
            get { return TrackButton.Style; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                TrackButton.Style = value;
            }
        }

        public int TrackerSize
        {
            get { return TrackButton.ButtonSize; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                TrackButton.ButtonSize = value;
                // LeftTop and RightBottom axes sit half a thumb size in from the edge.
                AxisBar.UpdatePosition();
                this.Invalidate();
            }
        }

        public int TrackerThickness
        {
            get { return TrackButton.ButtonThickness; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                TrackButton.ButtonThickness = value;
            }
        }

        public Color TrackerColor
        {
            get { return TrackButton.ForeColor; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                TrackButton.ForeColor = value;
            }
        }

        public Color TrackerBorderColor
        {
            get { return TrackButton.BorderColor; }
            set {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                TrackButton.BorderColor = value; }
        }

        public Color TrackerBorderLightColor
        {
            get { return TrackButton.BorderLightColor; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                TrackButton.BorderLightColor = value;
            }
        }

        public Color TrackerBorderDarkColor
        {
            get { return TrackButton.BorderDarkColor; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                TrackButton.BorderDarkColor = value;
            }
        }

        public Tick.TickStyle TickStyle
        {
            get { return Ticker.Style; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                Ticker.Style = value;
            }
        }

        public int TickFrequency
        {
            get { return Ticker.TickFrequency; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                Ticker.TickFrequency = value;
            }
        }

        public Color TickColor
        {
            get { return Ticker.TickColor; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                Ticker.TickColor = value;
            }
        }

        public int TickWidth
        {
            get { return Ticker.Width; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                Ticker.Width = value;
            }
        }

        public int TickThickness
        {
            get { return Ticker.Thickness; }
            set
            {
                if (Background != null)
                {
                    Background.Dispose();
                    Background = null;
                }
                Ticker.Thickness = value;
            }
        }

        public Axis AxisBar
        {
            get { return axis; }
        }

        public Button TrackButton
        {
            get { return button; }
        }

        public Tick Ticker
        {
            get { return tick; }
        }

        /// <summary>
        /// Client area shrunk by Padding. All axis and tick geometry is measured within it.
        /// </summary>
        internal Rectangle ActualRectangle
        {
            get
            {
                Rectangle rect = ClientRectangle;
                return new Rectangle(rect.Left + this.Padding.Left, ClientRectangle.Top + this.Padding.Top,
                      ClientSize.Width - Padding.Left - Padding.Right, ClientSize.Height - Padding.Top - Padding.Bottom);
            }
        }
        #endregion


        #region Internal properties
        /// <summary>
        /// Signature shared by every part's OnDraw. Each part reassigns its OnDraw when the
        /// orientation or style changes, and OnPaint calls whichever is current.
        /// </summary>
        internal delegate void PaintHandler(Graphics g);

        /// <summary>
        /// The three parts, assigned only in the constructor.
        /// </summary>
        private Button button;
        private Axis axis;
        private Tick tick;
        /// <summary>
        /// Distance from the grab point to the thumb centre, set on mouse down and used for the
        /// whole drag.
        /// </summary>
        SizeF sizeTrackOffset = new SizeF(0.0F, 0.0F);
        /// <summary>
        /// True between a left press on the thumb and its release or the loss of capture. While
        /// set, mouse moves drive Value instead of the hover highlight.
        /// </summary>
        bool bButtonDragging;

        /// <summary>
        /// Cached bitmap of the ticks and axis at client size, built in OnPaint when null. Changes
        /// that affect those layers dispose it and set it to null. The thumb is never drawn into
        /// it.
        /// </summary>
        Image Background;
        #endregion


        #region Construct Function

        public CustomTrackBar()
        {
            InitializeComponent();

            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // The parts are created in this order because the Axis constructor reads the thumb
            // size and the Tick constructor reads the axis ends.
            button = new Button(this);
            axis = new Axis(this);
            tick = new Tick(this);
            Background = null;
        }

        #endregion

        /// <summary>
        /// Sets both bounds before recomputing anything, so the positions are updated only once.
        /// Value is then clamped to the new range.
        /// </summary>
        public void SetRange(int minValue, int maxValue)
        {
            this.minimum = minValue;
            this.maximum = maxValue;
            // Assigning the current position back runs it through the setter's clamp against both
            // new bounds. ValueChanged is raised only if the value moves.
            Value = position;
            AxisBar.UpdatePosition();
            Ticker.UpdateTickPosition();
            if (Background != null)
            {
                Background.Dispose();
                Background = null;
            }
            this.Invalidate();
        }

        /// <summary>
        /// Converts a client point through the current orientation's converter and clamps it to the
        /// range. For example, LeftToRight with head 5, Gap 2 and Minimum 0 maps X 400 to 197,
        /// which is clamped to 100.
        /// </summary>
        public int PointToValue(PointF pt)
        {
            int val = axis.PointToValue(pt);
            if (val > this.Maximum) val = this.Maximum;
            if (val < this.Minimum) val = this.Minimum;
            return val;
        }

        /// <summary>
        /// The clamped value as a fraction of the range, as RatioValue gives it.
        /// </summary>
        public float PointToRatio(PointF pt)
        {

            int val = axis.PointToValue(pt);
            if (val > this.Maximum) val = this.Maximum;
            if (val < this.Minimum) val = this.Minimum;
            if (this.Maximum == this.Minimum)
                return 1.0F;
            return (float)(val - this.Minimum) / (float)(this.Maximum - this.Minimum);
        }

        #region public events
        /// <summary>
        /// Raised only by the mouse wheel, after a step changes Value. Drags and clicks raise
        /// ValueChanged alone.
        /// </summary>
        public event System.EventHandler Scroll;

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        protected virtual void OnScroll(EventArgs e)
        {
            if (Scroll != null)
            {
                Scroll(this, e);
            }
        }
        #endregion


        #region Controls Events

        /// <summary>
        /// Initial size used when the control is created without an explicit size.
        /// </summary>
        protected override Size DefaultSize
        {
            get { return new Size(250, 40); }
        }

        /// <summary>
        /// Rebuilds the cache when needed on a bitmap of the client size with the screen Graphics'
        /// resolution, drawing the ticks first and then the axis over them. Only the clip rectangle
        /// is copied from the cache, at the same coordinates, and the thumb is drawn on top each
        /// time. Moving the thumb therefore repaints only the two small areas the Value setter
        /// invalidates.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Background == null)
            {
                Bitmap bmp = new Bitmap(this.ClientSize.Width, this.ClientSize.Height, e.Graphics);
                Graphics g = Graphics.FromImage(bmp);
                this.Ticker.OnDraw(g);
                this.AxisBar.OnDraw(g);
                g.Dispose();
                Background = bmp;
            }
            e.Graphics.DrawImage(Background, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
            this.TrackButton.OnDraw(e.Graphics);
        }

        /// <summary>
        /// Each notch moves Value by SmallChange only when the full step fits in the range, so near
        /// an end the wheel does nothing rather than stopping at the bound. For example, with
        /// Maximum 100, Value 95 and SmallChange 10, an upward turn is ignored. Scroll is raised
        /// only when a step is taken.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Delta > 0)
            {
                if (Value + SmallChange <= Maximum)
                {
                    Value += SmallChange;
                    OnScroll(e);
                }
            }
            else if (e.Delta < 0)
            {
                if (Value - SmallChange >= Minimum)
                {
                    Value -= SmallChange;
                    OnScroll(e);
                }
            }
        }

        /// <summary>
        /// The axis ends, Gap and tick positions depend on the client size, and the bitmap was
        /// sized to the old client, so all of them are rebuilt.
        /// </summary>
        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            if (Background != null)
            {
                Background.Dispose();
                Background = null;
            }
            AxisBar.UpdatePosition();
            Ticker.UpdateTickPosition();
            this.Invalidate();
        }

        /// <summary>
        /// While dragging, the offset stored at mouse down is added back, so the thumb centre, not
        /// the pointer, maps to the value. For example, a thumb centre of (100, 20) grabbed at
        /// (102, 25) gives offset (-2, -5). Moving to (112, 25) then maps (110, 20), which with
        /// head 0, Gap 2 and Minimum 0 is Value 55.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (bButtonDragging)
            {
                PointF pt = new PointF(e.X + sizeTrackOffset.Width,
                    e.Y + sizeTrackOffset.Height);

                int val = AxisBar.PointToValue(pt);
                if (val > this.Maximum) val = this.Maximum;
                if (val < this.Minimum) val = this.Minimum;
                Value = val;
                // Repaints the invalidated thumb areas at once, so the thumb keeps up with fast
                // drags instead of waiting for queued paint messages.
                Update();
            }
            else
            {
                // Without a drag, hovering sets the highlight, and the Highlight setter ignores
                // repeats.
                if (TrackButton.GetBound().Contains(e.Location))
                {
                    TrackButton.Highlight = true;
                }
                else
                {
                    TrackButton.Highlight = false;
                }
            }
        }

        /// <summary>
        /// A left press on the thumb starts a drag and keeps the value. A left press elsewhere
        /// jumps Value straight to the clicked point, and other buttons are ignored.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                Rectangle rect = TrackButton.GetBound();
                if (rect.Contains(e.Location))
                {
                    // Capture keeps mouse moves and the release coming to this control even after
                    // the pointer leaves it.
                    this.Capture = true;
                    PointF pos = this.AxisBar.PointOfValue(this.Value);

                    // Offset from the press point to the thumb centre; OnMouseMove and OnMouseUp
                    // add it back.
                    sizeTrackOffset = new SizeF(
                        pos.X - e.Location.X,
                        pos.Y - e.Location.Y);
                    bButtonDragging = true;
                    TrackButton.Highlight = true;
                    return;
                }
                else
                {
                    // Maps the press point itself, clamped. No drag starts, so the thumb stays
                    // there until the next press.
                    int val = AxisBar.PointToValue(e.Location);
                    if (val > this.Maximum) val = this.Maximum;
                    if (val < this.Minimum) val = this.Minimum;
                    Value = val;
                }
            }
        }

        /// <summary>
        /// Ends a drag begun by a left press and sets the final value from the release point, using
        /// the same offset as the moves.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (bButtonDragging && e.Button == MouseButtons.Left)
            {
                TrackButton.Highlight = false;
                bButtonDragging = false;
                // The flag and highlight are cleared before capture is released.
                // OnMouseCaptureChanged, if raised, clears the same state, so they stay consistent
                // either way.
                this.Capture = false;

                PointF pt = new PointF(e.X + sizeTrackOffset.Width,
                    e.Y + sizeTrackOffset.Height);

                int val = AxisBar.PointToValue(pt);
                if (val > this.Maximum) val = this.Maximum;
                if (val < this.Minimum) val = this.Minimum;
                Value = val;
            }
        }

        /// <summary>
        /// Losing capture for any reason, such as another window taking the mouse, ends the drag
        /// and clears the highlight without changing Value.
        /// </summary>
        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            base.OnMouseCaptureChanged(e);
            bButtonDragging = false;
            TrackButton.Highlight = false;
        }
        #endregion


        #region Auto generate controls
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The cached bitmap holds a GDI+ image, so it is released here along with the
            // components.
            if (disposing && Background != null)
            {
                Background.Dispose();
                Background = null;
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        #endregion
    }
}
