/*
 * Draws a live preview of a measurement while the measuring tool has a point placed: a line from
 * the start point to the cursor, filled arrowheads at both ends, and a distance label and an angle
 * label at the line's midpoint, turned to follow the line. Draw decides whether anything is drawn
 * at all, and DrawLine does the geometry and text. For LinePoint measuring, Draw first moves the
 * tool's StartPoint onto the snapped line and then draws from there. The cursor owns the label
 * font and frees it in Dispose.
 */
namespace Brivelin.CyCore.Measuring
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	using CyCore.Cursors;
	using CyCore.Tools;
	using CyMath;
	using CyUtil;

	public class CursorMeasuring : Cursors.Cursor
	{
		#region Constructors

		public CursorMeasuring(Tool tool) : base(tool)
		{
			// One font is created per cursor and reused for every repaint.
			textFont = new Font("Arial", 12);
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				// The Disposed flag means a second Dispose call does not free the font again,
				// while base.Dispose still runs on every call.
				if (!this.Disposed)
				{
					if ((disposing) && (textFont != null))
					{
						textFont.Dispose();
					}
				}
				this.Disposed = true;
			}
			finally
			{
				base.Dispose(disposing); // dispose unmanaged resources even if managed resource disposal fails
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Draws the cursor on a graphics surface.
		/// </summary>
		/// <param name="graphics">The graphics surface to draw into.</param>
		/// <param name="viewMap">The viewMap for calculating screen coordinates.</param>
		/// <param name="point">The reference point for drawing.</param>
		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw(graphics, viewMap, point);

			MeasuringTool measuringTool = Tool as MeasuringTool;
			if (measuringTool == null)
			{
				return;
			}

			// MeasuringTool.OnMouseDown stores StartViewMap when the first point is placed, so
			// views with a different view manager show no preview.
			if (viewMap.ViewMan != measuringTool.StartViewMap.ViewMan)
			{
				return;
			}

			ViewMap2D viewMap2D = viewMap as ViewMap2D;
			if (viewMap2D == null)
			{
				return;
			}

			if (measuringTool.Count < 1)
			{
				return;
			}

			switch (measuringTool.Type)
			{
				case MeasuringType.Distance:
					// Distance: with exactly one point placed, the preview runs from the stored
					// start point to the cursor. After the second point the tool creates the
					// object and resets its count to 0, so nothing is drawn.
					if (measuringTool.Count == 1)
					{
						DrawLine(graphics, viewMap2D, measuringTool.StartPoint, point);
					}
					break;
				case MeasuringType.LinePoint:
					// LinePoint: drawing waits until TransferPoint has taken a snapped line from
					// the first click.
					if (measuringTool.Count == 1 && measuringTool.SnapLine != null)
					{
						Vector2 line1P1 = viewMap2D.WCtoViewManC(measuringTool.SnapLine.p1);
						Vector2 line1P2 = viewMap2D.WCtoViewManC(measuringTool.SnapLine.p2);
						Vector2 line2P1 = viewMap2D.WCtoViewManC(point);
						// The cursor and a point one Direction step away from it form the second
						// line. MeasuringTool builds Direction from the view plane normal crossed
						// with the line direction, so the hit is where a line through the cursor
						// perpendicular to the snapped line meets it.
						Vector2 line2P2 = viewMap2D.WCtoViewManC(point + measuringTool.Direction);

						CyMath.Geo2D.Intersection2.LineIntersectionResult result =
							CyMath.Geo2D.Intersection2.IntersectionTwoLines(line1P1, line1P2, line2P1, line2P2);
						if (result.Hit)
						{
							// StartPoint is overwritten on every repaint, so CreateMeasuring later
							// uses the foot point from the last drawn cursor. If the lines do not
							// intersect, nothing is drawn and StartPoint keeps its old value.
							measuringTool.StartPoint = viewMap2D.ViewManCtoWC(result.IntersectionPoint);

							DrawLine(graphics, viewMap2D, measuringTool.StartPoint, point);
						}
					}
					break;
			}

		}

		private void DrawLine(Graphics graphics, ViewMap2D viewMap2D, Vector3 p1, Vector3 p2)
		{
			ViewMan2D viewMan2D = viewMap2D.ViewMan as ViewMan2D;
			if (viewMan2D == null)
			{
				return;
			}

			// The state is saved so that the text rotation set further down is undone in finally,
			// even if drawing throws.
			GraphicsState gs = graphics.Save();
			Matrix matrix = graphics.Transform;

			int offsetX = 0;
			int offsetY = 0;

			// The integer part of the current translation is kept because the text matrix below
			// replaces the whole Graphics transform.
			if (matrix != null)
			{
				offsetX = (int)graphics.Transform.OffsetX;
				offsetY = (int)graphics.Transform.OffsetY;
			}

			try
			{
				Vector3 p1VMC = viewMan2D.WCtoViewManC(p1);
				Vector3 p2VMC = viewMan2D.WCtoViewManC(p2) - p1VMC;

				Point p1Point = viewMap2D.WCtoDC(p1);
				Point p2Point = viewMap2D.WCtoDC(p2);

				graphics.DrawLine(Pens.Black, p1Point, p2Point);

				// calculate arrow size
				Vector2 dc00 = viewMap2D.DCtoViewManC(new Point(0, 0));

				// The arrow length is the view-manager distance that 12 device pixels span
				// horizontally, so arrowheads keep the same size on screen at any zoom. Each base
				// corner sits 0.4 of that to the side, for example 4.8 px from the axis.
				double len10 = viewMap2D.DCtoViewManC(new Point(12, 0)).x - dc00.x;
				double width10 = 0.4 * len10;

				Vector2 vmcP1 = viewMap2D.WCtoViewManC(p1);
				Vector2 vmcP2 = viewMap2D.WCtoViewManC(p2);

				// The unit vector runs from p1 to p2. The end arrow's base centre lies len10 back
				// from p2, and its corners lie width10 to either side of it.
				Vector2 vmcP1P2 = vmcP2.SubtractNormalized(vmcP1);
				Vector2 vmcP2s = vmcP2.AddedToPoint(len10, vmcP1P2.Inverted());

				Vector2 vmcP2Left = vmcP2s.AddedToPoint(width10, vmcP1P2.Perpendiculared());
				Vector2 vmcP2Right = vmcP2s.AddedToPoint(width10, vmcP1P2.PerpendicularedRight());

				// point 2
				Point p2Arrow = viewMap2D.ViewManCtoDC(vmcP2);
				Point pLeftArrow = viewMap2D.ViewManCtoDC(vmcP2Left);
				Point pRightArrow = viewMap2D.ViewManCtoDC(vmcP2Right);

				Point[] trianglePoints = {p2Arrow, pLeftArrow, pRightArrow};

				graphics.FillPolygon(Brushes.Blue, trianglePoints);

				// point 1
				Vector2 vmcP1s = vmcP1.AddedToPoint(len10, vmcP1P2);

				// The start arrow mirrors the end arrow: its tip is on p1 and its base lies len10
				// toward p2, with the two perpendicular sides swapped.
				vmcP2Left = vmcP1s.AddedToPoint(width10, vmcP1P2.PerpendicularedRight());
				vmcP2Right = vmcP1s.AddedToPoint(width10, vmcP1P2.Perpendiculared());

				trianglePoints[0] = viewMap2D.ViewManCtoDC(vmcP1);
				trianglePoints[1] = viewMap2D.ViewManCtoDC(vmcP2Left);
				trianglePoints[2] = viewMap2D.ViewManCtoDC(vmcP2Right);

				graphics.FillPolygon(Brushes.Blue, trianglePoints);

				// calculate distance

				Vector2 mP1 = viewMap2D.WCtoViewManC(p1);
				Vector2 mP2 = viewMap2D.WCtoViewManC(p2);

				Vector2 mP1P2 = mP1.MidPoint(mP2);

				StringFormat text = new StringFormat(StringFormat.GenericTypographic);
				text.Alignment = StringAlignment.Center;

				// The fallback label has three decimals and "m", so 2.5 gives "2.500 m". It is
				// replaced when a main length unit is configured.
				double distance = mP1.GetDistanceTo(mP2);
				string distanceStr = String.Format("{0:F3} {1}", distance, "m");

				Unit mainLengthUnit = Application.Settings.Unit.Units[CyMath.BaseDimension.Length];
				if (mainLengthUnit != null)
				{
					distanceStr = mainLengthUnit.FormatValue(distance, true);
				}

				Point p1P2 = viewMap2D.ViewManCtoDC(mP1P2);

				Matrix mxText = new Matrix();
				PointF pf =
					new PointF(
					(float)p1P2.X,
					(float)p1P2.Y);

				// The text is rotated by minus the line angle. When the line points left, half a
				// turn is added so the text stays upright. For example, 30° gives a 330° rotation,
				// and 150° gives 30°.
				if (vmcP1P2.x < 0)
				{
					mxText.RotateAt((float)Util.RadiansToDegrees(Math.PI - p2VMC.Angle), pf);
				}
				else
				{
					mxText.RotateAt((float)Util.RadiansToDegrees((2 * Math.PI) - p2VMC.Angle), pf);
				}

				// Appending the saved offset after the rotation places the text in the same
				// shifted frame as the line.
				mxText.Translate(offsetX, offsetY, MatrixOrder.Append);
				graphics.Transform = mxText;

				// Far puts the distance text above the midpoint and Near puts the angle text below
				// it, both in the same rotated frame.
				text.LineAlignment = StringAlignment.Far;
				graphics.DrawString(distanceStr, this.textFont, Brushes.Black, (float)p1P2.X, (float)p1P2.Y, text);

				// step2 : angle
				mP1 = viewMap2D.WCtoViewManC(p1);
				mP2 = viewMap2D.WCtoViewManC(p2);

				mP1P2 = mP1.MidPoint(mP2);

				double angle = p2VMC.Angle;

				if (mainLengthUnit != null)
				{
					// Converted to degrees here, so π/4 appears as "45.0 °".
					angle = Util.RadiansToDegrees(p2VMC.Angle);
				}

				string angleStr = String.Format("{0:F1} {1}", angle, "°");

				p1P2 = viewMap2D.ViewManCtoDC(mP1P2);

				text.LineAlignment = StringAlignment.Near;
				graphics.DrawString(angleStr, this.textFont, Brushes.Black, (float)p1P2.X, (float)p1P2.Y, text);

			}
			finally
			{
				// Restoring drops the rotated text transform so later drawing on this Graphics is
				// unaffected.
				graphics.Restore(gs);
			}
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Measuring text style
		/// </summary>
		private readonly Font textFont;

		/// <summary>
		/// Defines the disposing state of an instance.
		/// </summary>
		private bool Disposed { get; set; }

		#endregion

	}
}
