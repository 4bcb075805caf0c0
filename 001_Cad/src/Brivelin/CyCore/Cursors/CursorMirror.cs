namespace Brivelin.CyCore.Cursors
{
	#region Using directives

	using System;
	using System.Drawing;

	using Brivelin.CyCore.Tools;
	using Brivelin.CyMath;
	using Brivelin.CyMath.Geo2D;

	#endregion Using directives

	///-------------------------------------------------------------------------------------------------
	/// <summary>Cursor mirror.</summary>
	/// <seealso cref="Brivelin.CyCore.Cursor"/>
	///-------------------------------------------------------------------------------------------------
	public class CursorMirror : CursorStandard
	{
		#region Fields

		/// <summary>
		/// Set by CalculateHelpValues from the snapped polygon. upperLeft stays null until then and
		/// marks whether drawing mode is active.
		/// </summary>
		private Vector2 upperCenter;
		private Vector2 lowerCenter;
		private Vector2 leftCenter;
		private Vector2 rightCenter;
		private Vector2 upperLeft;

		#endregion Fields

		#region Constructors

		///-------------------------------------------------------------------------------------------------
		/// <summary>Default constructor.</summary>
		/// <param name="tool">      The tool.</param>
		/// <param name="cursorType">Type of the cursor.</param>
		///-------------------------------------------------------------------------------------------------
		public CursorMirror(Tool tool, CursorType cursorType) : base(tool, cursorType)
		{
		} // CursorMirror

		#endregion Constructors

		#region Public overwritten methods

		///----------------------------------------------------------------------------------------------------
		/// <summary>Draws.</summary>
		/// <param name="graphics">  The graphics.</param>
		/// <param name="viewMap">   The view map.</param>
		/// <param name="point">     The point.</param>
		///----------------------------------------------------------------------------------------------------
		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			var tool =  Tool as ToolMirror;
			// Nothing at all is drawn when the tool is not a ToolMirror.
			if (tool != null)
			{
				// Drawing mode needs both a snapped polygon and the helper points; otherwise the
				// standard cursor is drawn.
				if(tool.SnappedPoly == null || upperLeft == (Vector2)null)
				{
					// not in drawing mode
					base.Draw(graphics, viewMap, point);
					return;
				} // if !drawing mode.
				// Must be a ViewMap2D here, since XOrDrawingAxisCursor converts through it.
				var viewMap2D = viewMap as ViewMap2D;
				// The axis line is reused as the segment from the midpoint between leftCenter and
				// rightCenter to the cursor.
				var axis = new Line2(leftCenter, rightCenter);	
				var preview = axis.CreateCollinearPoint(axis.Length / 2);
				// line from the axis center to the cursor point, taken into view-manager
				// coordinates like the centers
				axis.p1.CopyValuesFrom(preview);
				var cursorPoint = viewMap2D.WCtoViewManC(point);
				axis.p2.x = cursorPoint.x;
				axis.p2.y = cursorPoint.y;
				// draw the axis cursor depending on the slope
				if (axis.Slope > 1 ||
					(axis.Slope < 0 && axis.Slope < -1))
				{
					// Steep segment (slope above 1 or below -1): the line through the left and
					// right side centers is drawn. Example: center (0,0), cursor (1,3), slope 3.
					XOrDrawingAxisCursor(tool, graphics, viewMap2D, leftCenter, rightCenter);
				} // if slope greater 1.
				else
				{
					// Flat segment: the line through the lower and upper side centers is drawn.
					// Example: center (0,0), cursor (3,1), slope 1/3.
					XOrDrawingAxisCursor(tool, graphics, viewMap2D, lowerCenter, upperCenter);
				} // if slope not greater 1.
			} // if tool is ToolMirror.
		} // Draw

		#endregion Public overwritten methods

		#region Private methods

		///-------------------------------------------------------------------------------------------------
		/// <summary>(Un)Draws this object.</summary>
		/// <param name="tool">    The mirror tool.</param>
		/// <param name="graphics">The graphics.</param>
		/// <param name="viewMap"> The view map.</param>
		/// <param name="a">       The Vector2 to process.</param>
		/// <param name="b">       The Vector2 to process.</param>
		///-------------------------------------------------------------------------------------------------
		private void XOrDrawingAxisCursor(ToolMirror tool, Graphics graphics, ViewMap2D viewMap, Vector2 a, Vector2 b)
		{
			// find perpendicular to axis
			tool.Axis.x = tool.Axis.y = tool.Axis.z = 0;
			// Converted to device coordinates before extending, so the extension is in screen
			// units at any zoom.
			var start = viewMap.ViewManCtoDC(a);
			var end = viewMap.ViewManCtoDC(b);
			var line = new Brivelin.CyMath.Geo2D.Line2(start.X, start.Y, end.X, end.Y);
			// Direction is taken in model coordinates and turned a quarter turn before being
			// stored as the tool axis. For a horizontal a to b the stored axis is vertical.
			var perpendicular = new Vector2(a - b).Normalized();
			perpendicular.Perpendicular();
			tool.Axis = new Vector3(perpendicular);
			// Lengthened by 100 device units at each end so the line reaches past the polygon.
			line.Extend(100, 100);
			// GDI needs integer device coordinates.
			start.X = Util.RoundToInt(line.p1.x);
			start.Y = Util.RoundToInt(line.p1.y);
			end.X = Util.RoundToInt(line.p2.x);
			end.Y = Util.RoundToInt(line.p2.y);

			// Drawn with GdiXorDrawing; erasing it needs the same start and end again.
			using (var drawing = new GdiXorDrawing(graphics, lineWidth, lineColor))
			{
				drawing.DrawLine(start, end);
			} // using drawing.
		} // XOrDrawingAxisCursor

		///-------------------------------------------------------------------------------------------------
		/// <summary>calculates the preview additional values.</summary>
		///-------------------------------------------------------------------------------------------------
		internal void CalculateHelpValues()
		{
			// Must run before Draw can enter drawing mode, and requires Tool to be a ToolMirror
			// with a snapped polygon.
			var poly = new Poly2((Tool as ToolMirror).SnappedPoly);
			poly.Winding = Util.WindingRule.Unknown;
			Vector2 upperRight;
			Vector2 lowerRight;
			Vector2 lowerLeft;
			if (poly.IsRectangle)
			{
				// For a rectangle, the walk starts at the point with the minimum X and takes the
				// next three points in polygon order. The corner names follow that order, not the
				// corners' actual positions.
				upperLeft = poly.GetPointMin(Util.AxisType.X);
				var index = poly.Points.IndexOf(upperLeft);
				// The step wraps from the last point back to 0. Example: four points with the
				// start at index 2 visit 3, 0, 1.
				index += (index + 1 == poly.Points.Count) ? -index : 1;
				upperRight = poly.Points[index];
				index += (index + 1 == poly.Points.Count) ? -index : 1;
				lowerRight = poly.Points[index];
				index += (index + 1 == poly.Points.Count) ? -index : 1;
				lowerLeft = poly.Points[index];
			} // if polygon is rectangle.
			else
			{
				// Any other shape uses its axis-aligned bounding box corners.
				var minMax = poly.GetBBox();
				lowerLeft = minMax.min;
				upperRight = minMax.max;
				upperLeft = new Vector2(lowerLeft.x, upperRight.y);
				lowerRight = new Vector2(upperRight.x, lowerLeft.y);
			} // if polygon is NOT rectangle.
			// Midpoints of the four sides. Draw picks the left/right pair or the upper/lower pair
			// as the mirror line.
			leftCenter = lowerLeft.MidPoint(upperLeft);
			rightCenter = lowerRight.MidPoint(upperRight);
			upperCenter = upperRight.MidPoint(upperLeft);
			lowerCenter = lowerRight.MidPoint(lowerLeft);
		} // CalculateHelpValues

		#endregion Private methods
	} // class CursorMirror
} // namespace Brivelin.CyCore.Cursors
