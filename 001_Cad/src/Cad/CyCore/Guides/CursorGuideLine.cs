/*
 * Draws the live preview of a guide line on top of the standard cross-wire cursor while the guide
 * line tool collects points. Draw looks at the tool's extension type, its guide type and how many
 * points it has taken, and picks one of two private routines. DrawViewExtension draws a line
 * stretched across the whole view. DrawTotalExtension draws a segment bounded by the picked points
 * and the cursor. Both draw only in the exact view map where the tool started, and convert between
 * world, view-manager and device coordinates through ViewMap2D. Most branches also write the drawn
 * endpoints into the tool's P1 and P2, so drawing keeps the tool's current line up to date.
 */
using System;
using System.Drawing;
using Cad.CyCore;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;

namespace Cad.CyCore.Guides
{
	/// <summary>
	/// Implements a cursor for the GuideLineTool.
	/// </summary>
	public class CursorGuideLine : CursorStandard
	{
		/// <summary>
		/// Initializes a new instance of the <c>CursorGuideLine</c> class.
		/// </summary>
		/// <param name="tool">
		/// A reference to a <see cref="GuideLineTool"/> object.
		/// </param>
		/// <param name="cursorType">
		/// The type of the cursor, e.g. cursor cross, rotated cursor cross, 
		/// cursor 3 lines, cursor 4 lines.
		/// </param>
		public CursorGuideLine (Tool tool, CursorType cursorType) : base(tool, cursorType)
		{
			// Base class field, set in the constructor so that it already applies on the first
			// call to Draw.
			cursorCrossWireAlways = true;
		}

		/// <summary>
		/// Draw the cursor to the specified <see cref="Graphics"/> object.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> object.</param>
		/// <param name="viewMap">The <see cref="IViewMapGeo"/> object.</param>
		/// <param name="point">The cursor point.</param>
		public override void Draw (Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			// The standard cursor is drawn first in every view, including views where the guide
			// preview is skipped below.
			base.Draw (graphics, viewMap, point);

			GuideLineTool tool = Tool as GuideLineTool;

			if (tool != null)
			{
				// A view whose view manager differs from the start view map's view manager gets
				// only the base cursor; both draw routines narrow this further to the exact start
				// view map.
				if (!ReferenceEquals(viewMap.ViewMan, tool.StartViewMap.ViewMan))
				{
					return;
				}

				// With infinite extension, every stage draws the view-wide line.
				if (tool.ExtensionType == GuideLineExtensionType.Infinite)
				{
					DrawViewExtension (graphics, viewMap, point, tool);
				}
				else
				{
					// Otherwise the view-wide line is used only for the early stages listed here,
					// e.g. Parallel before its second point and Angular before its first. Later
					// stages, and Vertical, Horizontal and UserDefined at any stage, go to the
					// bounded segment.
					if (tool.Type == GuideLineType.Central && tool.Count == 1)
					{
						DrawViewExtension (graphics, viewMap, point, tool);
					}
					else if (tool.Type == GuideLineType.Perpendicular && tool.Count == 0)
					{
						DrawViewExtension (graphics, viewMap, point, tool);
					}
					else if (tool.Type == GuideLineType.Parallel && tool.Count <= 1)
					{
						DrawViewExtension (graphics, viewMap, point, tool);
					}
					else if (tool.Type == GuideLineType.ParallelDistance && tool.Count <= 1)
					{
						DrawViewExtension (graphics, viewMap, point, tool);
					}
					else if (tool.Type == GuideLineType.Angular && tool.Count == 0)
					{
						DrawViewExtension (graphics, viewMap, point, tool);
					}
					else
					{
						// DrawTotalExtension has no UserDefined case, so in this mode that type
						// shows only the base cursor.
						DrawTotalExtension (graphics, viewMap, point, tool);
					}
				}
			}
		}

		/// <summary>
		/// Draws a infinite line on the current working plane.
		/// </summary>
		/// <remarks>
		/// The line will be infinitly extended so that it will hit the sides of the current view.
		/// </remarks>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="viewMap">The IViewMapGeo object.</param>
		/// <param name="point">The point.</param>
		/// <param name="tool">The Tool object.</param>
		private void DrawViewExtension (Graphics graphics, IViewMapGeo viewMap, Vector3 point, GuideLineTool tool)
		{
			// This is a reference comparison, so another view map of the same view manager still
			// draws nothing.
			if (!ReferenceEquals(viewMap, tool.StartViewMap))
				return;

			ViewMap2D viewMap2D = viewMap as ViewMap2D;
			if (viewMap2D == null)
				return;

			Point cursorPointDC = viewMap2D.WCtoDC(point);

			// Only views hosted in a Form have a client rectangle to span; any other view gets no
			// preview.
			System.Windows.Forms.Form form = viewMap.View as System.Windows.Forms.Form;
			if (form != null)
			{
				Rectangle clientRect = form.ClientRectangle;

				// The client corners are mapped to world coordinates and back, so the device
				// extents used below come from the view map's own conversion.
				Vector3 pTopLeftWC = viewMap2D.DCtoWC(new Point(clientRect.Left, clientRect.Top));
				Vector3 pBottomRightWC = viewMap2D.DCtoWC(new Point(clientRect.Right, clientRect.Bottom));

				Point pTopLeftDC = viewMap2D.WCtoDC(pTopLeftWC);
				Point pBottomRightDC = viewMap2D.WCtoDC(pBottomRightWC);

				// World-space length of the client diagonal. The cases below use it as the
				// distance to extend a line on each side of its anchor point.
				double diagonal = pTopLeftWC.GetDistanceTo(pBottomRightWC);

				switch (tool.Type)
				{
					case GuideLineType.Vertical:

						// Vertical line at the cursor's x, running from the client bottom edge
						// (stored as P1) to the top edge (stored as P2); both are stored in world
						// coordinates.
						Point topCursor = new Point(cursorPointDC.X, pBottomRightDC.Y); //Cursor verschieben, damit er auf gleicher Höhe ist
						Point bottomCursor = new Point(cursorPointDC.X, pTopLeftDC.Y); // Cursor verschieben, damit er auf gleicher Höhe ist

						tool.P1 = viewMap2D.DCtoWC(topCursor);
						tool.P2 = viewMap2D.DCtoWC(bottomCursor);

						using (Cursor.GdiXorDrawing d = new Cursor.GdiXorDrawing (graphics, lineWidth, lineColor))
						{
							d.DrawLine (topCursor, bottomCursor);
						}

						break;

					case GuideLineType.Horizontal:

						// Horizontal counterpart: a line at the cursor's y from the left edge (P1)
						// to the right edge (P2).
						Point leftCursor = new Point(pTopLeftDC.X, cursorPointDC.Y);
						Point rightCursor = new Point(pBottomRightDC.X, cursorPointDC.Y);

						tool.P1 = viewMap2D.DCtoWC(leftCursor);
						tool.P2 = viewMap2D.DCtoWC(rightCursor);

						using (Cursor.GdiXorDrawing d = new Cursor.GdiXorDrawing (graphics, lineWidth, lineColor))
						{
							d.DrawLine (leftCursor, rightCursor);
						}
						break;

					case GuideLineType.UserDefined:

						// Before the first point there is no start point, so nothing is drawn.
						if (tool.Count > 0)
						{
							Vector2 pStartViewManC = viewMap2D.WCtoViewManC (tool.StartPoint);
							Vector2 pEndViewManC = viewMap2D.WCtoViewManC (point);

							// Only P2 is updated here; P1 keeps whatever value the tool already
							// holds.
							tool.P2 = point;
							// Unit direction from the start point to the cursor. The line is
							// extended by the diagonal behind the start and beyond the cursor,
							// e.g. start (0,0), cursor (1,0) and diagonal 50 give (-50,0) to
							// (51,0).
							Vector2 dir = pEndViewManC.SubtractNormalized (pStartViewManC);
							Vector2 from = pStartViewManC.AddedToPoint (diagonal, dir.Inverted ());
							Vector2 to = pEndViewManC.AddedToPoint (diagonal, dir);

							Point fromDC = viewMap2D.WCtoDC (viewMap2D.ViewManCtoWC (from));
							Point toDC = viewMap2D.WCtoDC (viewMap2D.ViewManCtoWC (to));

							using (Cursor.GdiXorDrawing d = new Cursor.GdiXorDrawing (graphics, lineWidth, lineColor))
							{
								d.DrawLine (fromDC, toDC);
							}
						}

						break;

					case GuideLineType.Perpendicular:
					case GuideLineType.Parallel:
					case GuideLineType.ParallelDistance:

						// Only ParallelDistance with a remembered distance and at least one point
						// taken uses this branch. Every other combination jumps to the Angular
						// handling.
						if (tool.Count > 0 && tool.ToolData.RememberDistance && 
							tool.Type == GuideLineType.ParallelDistance)
						{
							Vector2 lEnd = viewMap2D.WCtoViewManC (point);

							double distance = tool.ToolData.ParallelDistance;

							// The sign picks the side of the offset: negative when the cursor lies
							// left of p1→p2, positive otherwise. CreateParallel applies this
							// signed distance to the snap line.
							if (lEnd.OnLeftSide (tool.SnapLine.p1, tool.SnapLine.p2))
							{
								distance = -tool.ToolData.ParallelDistance;
							}

							Line2 newLine = new Line2 ();
							tool.SnapLine.CreateParallel (distance, newLine);

							Vector3 m = new Vector3 ();
							// The midpoint of the offset line anchors the preview, which is then
							// extended along the snap direction.
							m.x = (newLine.p1.x + newLine.p2.x) / 2.0;
							m.y = (newLine.p1.y + newLine.p2.y) / 2.0;

							Vector2 center = new Vector2 (m.x, m.y);
							Vector2 from = center.AddedToPoint (diagonal, tool.SnapDirection.Inverted ());
							Vector2 to = center.AddedToPoint (diagonal, tool.SnapDirection);

							Vector3 fromWC = viewMap2D.ViewManCtoWC (from);
							Vector3 toWC = viewMap2D.ViewManCtoWC (to);

							Point fromDC = viewMap2D.WCtoDC (fromWC);
							Point toDC = viewMap2D.WCtoDC (toWC);

							// This preview uses a fixed 1-pixel red pen and writes neither P1 nor
							// P2.
							using (Cursor.GdiXorDrawing d = new Cursor.GdiXorDrawing (graphics, 1, Cursor.GdiXorDrawing.RGB (255, 0, 0)))
							{
								d.DrawLine (fromDC, toDC);
							}
						}
						else
						{
							// Perpendicular, Parallel and ParallelDistance without a remembered
							// distance share the Angular handling.
							goto case GuideLineType.Angular;
						}

						break;

					case GuideLineType.Angular:

						// Before the first point, the line runs through the tool's CurrentPoint
						// along SnapDirection in the red 1-pixel pen. Once a point exists, it runs
						// through the cursor in the normal pen. Both variants write P1 and P2.
						if (tool.Count == 0)
						{
							Vector2 pCenter = viewMap2D.WCtoViewManC (tool.CurrentPoint);
							Vector2 from = pCenter.AddedToPoint (diagonal, tool.SnapDirection.Inverted ());
							Vector2 to = pCenter.AddedToPoint (diagonal, tool.SnapDirection);

							tool.P1 = viewMap2D.ViewManCtoWC (from);
							tool.P2 = viewMap2D.ViewManCtoWC (to);

							Point fromDC = viewMap2D.WCtoDC (tool.P1);
							Point toDC = viewMap2D.WCtoDC (tool.P2);

							using (Cursor.GdiXorDrawing d = new Cursor.GdiXorDrawing (graphics, 1, Cursor.GdiXorDrawing.RGB (255, 0, 0)))
							{
								d.DrawLine (fromDC, toDC);
							}
						}

						if (tool.Count > 0)
						{
							Vector2 pCenter = viewMap2D.WCtoViewManC (point);
							Vector2 from = pCenter.AddedToPoint (diagonal, tool.SnapDirection.Inverted ());
							Vector2 to = pCenter.AddedToPoint (diagonal, tool.SnapDirection);

							tool.P1 = viewMap2D.ViewManCtoWC (from);
							tool.P2 = viewMap2D.ViewManCtoWC (to);

							Point fromDC = viewMap2D.WCtoDC (tool.P1);
							Point toDC = viewMap2D.WCtoDC (tool.P2);

							using (Cursor.GdiXorDrawing d = new Cursor.GdiXorDrawing (graphics, lineWidth, lineColor))
							{
								d.DrawLine (fromDC, toDC);
							}
						}

						break;

					case GuideLineType.Central:
						// Shows the segment from the start point to the cursor plus its
						// perpendicular bisector. For example, start (0,0) and cursor (4,0) give
						// center (2,0) and direction (1,0), so the bisector lies along x = 2,
						// extended by the diagonal both ways.
						if (tool.Count > 0)
						{
							Vector2 pStart = viewMap2D.WCtoViewManC (tool.StartPoint);
							Vector2 pEnd = viewMap2D.WCtoViewManC (point);
							Point pStartDC = viewMap2D.ViewManCtoDC (pStart);
							Point pEndDC = viewMap2D.ViewManCtoDC (pEnd);

							using (Cursor.GdiXorDrawing d = new Cursor.GdiXorDrawing (graphics, lineWidth, lineColor))
							{
								d.DrawLine (pStartDC, pEndDC);
							}

							// Second Point
							Vector2 pCenter = Vector2.MidPoint (pStart, pEnd);
							Vector2 dir = pEnd.SubtractNormalized (pStart);
							Vector2 from = pCenter.AddedToPoint (diagonal, dir.Perpendiculared ());
							Vector2 to = pCenter.AddedToPoint (diagonal, dir.PerpendicularedRight ());
							// P1 and P2 become the ends of the bisector; the Central case of
							// DrawTotalExtension reads tool.P1 back.
							tool.P1 = viewMap2D.ViewManCtoWC (from);
							tool.P2 = viewMap2D.ViewManCtoWC (to);

							pStartDC = viewMap2D.WCtoDC (tool.P1);
							pEndDC = viewMap2D.WCtoDC (tool.P2);

							using (Cursor.GdiXorDrawing d = new Cursor.GdiXorDrawing (graphics, lineWidth, lineColor))
							{
								d.DrawLine (pStartDC, pEndDC);
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Draws a guide line extended to all viewports and worldplanes.
		/// </summary>
		/// <param name="graphics">The Graphics object.</param>
		/// <param name="viewMap">The IViewMapGeo object.</param>
		/// <param name="point">The point.</param>
		/// <param name="tool">The Tool object.</param>
		private void DrawTotalExtension (Graphics graphics, IViewMapGeo viewMap, Vector3 point, GuideLineTool tool)
		{
			if (!ReferenceEquals(viewMap, tool.StartViewMap))
				return;

			ViewMap2D viewMap2D = viewMap as ViewMap2D;
			if (viewMap2D == null)
				return;

			// A single pen serves every case in this routine, always drawn with lineWidth and
			// lineColor.
			using (Cursor.GdiXorDrawing d = new Cursor.GdiXorDrawing (graphics, lineWidth, lineColor))
			{
				// Only the Form check is needed here, because the client rectangle is not used.
				if (viewMap.View is System.Windows.Forms.Form)
				{
					switch (tool.Type)
					{
						case GuideLineType.Vertical:

							if (tool.Count > 0)
							{
								Vector2 pStart = viewMap2D.WCtoViewManC (tool.StartPoint); //Point in der View
								Vector2 pEnd = viewMap2D.WCtoViewManC (point);
							
								// Segment from the start point straight along the view-manager y
								// axis to the cursor's height, ignoring the cursor's x. Start
								// (2,3) and cursor (5,-1) give direction (0,-1), length 4 and end
								// (2,-1).
								Vector2 direction = new Vector2 (0.0, 1.0); //direction of the second Point

								if (pEnd.y < pStart.y)
								{
									direction.y = -1.0;
								}

								double length = Util.Abs (pStart.y - pEnd.y);
								Vector2 nEnd = pStart.AddedToPoint (length, direction); //Extended Point

								tool.P1 = viewMap2D.ViewManCtoWC (pStart);
								tool.P2 = viewMap2D.ViewManCtoWC (nEnd);

								Point pStartDC = viewMap2D.WCtoDC (tool.P1);
								Point pEndDC = viewMap2D.WCtoDC (tool.P2);

								d.DrawLine (pStartDC, pEndDC);
							}

							break;

						case GuideLineType.Horizontal:

							if (tool.Count > 0)
							{
								Vector2 pStart = viewMap2D.WCtoViewManC (tool.StartPoint);
								Vector2 pEnd = viewMap2D.WCtoViewManC (point);

								// Same construction along x: start (2,3) and cursor (-1,7) give
								// direction (-1,0), length 3 and end (-1,3).
								Vector2 direction = new Vector2 (1.0, 0.0);

								if (pEnd.x < pStart.x)
								{
									direction.x = -1.0;
								}

								double length = Util.Abs (pStart.x - pEnd.x);
								Vector2 nEnd = pStart.AddedToPoint (length, direction);

								tool.P1 = viewMap2D.ViewManCtoWC (pStart);
								tool.P2 = viewMap2D.ViewManCtoWC (nEnd);

								Point pStartDC = viewMap2D.WCtoDC (tool.P1);
								Point pEndDC = viewMap2D.WCtoDC (tool.P2);

								d.DrawLine (pStartDC, pEndDC);
							}

							break;

						case GuideLineType.Perpendicular:
						case GuideLineType.Angular:
							if (tool.Count == 1)
							{
								//Intersectionpoint (Perpendicular Line)

								Vector2 pStart = viewMap2D.WCtoViewManC (tool.StartPoint);
								// The 10-unit step only defines a second point on the snap line.
								// The perpendicular through the cursor meets that line at the
								// cursor's foot point, so the segment runs from the start point to
								// that foot.
								Vector2 pEnd = pStart.AddedToPoint(10.0, tool.SnapDirection);

								Vector2 pPerpStart = viewMap2D.WCtoViewManC(point);
								Vector2 pPerpEnd = pPerpStart.AddedToPoint(10.0, tool.SnapDirection.Perpendiculared());

								Intersection2.LineIntersectionResult result =
									Intersection2.IntersectionTwoLines(pStart, pEnd, pPerpStart, pPerpEnd);

								// When IntersectionTwoLines reports no hit, nothing is drawn and
								// P1 and P2 keep their values.
								if (result.Hit == true)
								{
									tool.P1 = viewMap2D.ViewManCtoWC (pStart);

									tool.P2 = viewMap2D.ViewManCtoWC (result.IntersectionPoint);

									Point pStartDC = viewMap2D.WCtoDC (tool.P1);
									Point pEndDC = viewMap2D.WCtoDC (tool.P2);

									d.DrawLine (pStartDC, pEndDC);
								}
							}
							break;

						case GuideLineType.Parallel:
						case GuideLineType.ParallelDistance:
							// Same foot-point construction from the start point, applied only once
							// two points have been taken.
							if (tool.Count == 2)
							{
								// Parallel Line
								Vector2 pEnd = viewMap2D.WCtoViewManC (tool.StartPoint);
								Vector2 pStart = pEnd.AddedToPoint(10.0, tool.SnapDirection);

								// Perpendicular Line
								Vector2 pPerpendicularStart = viewMap2D.WCtoViewManC(point);
								Vector2 pPerpendicularEnd = pPerpendicularStart.AddedToPoint(10.0, tool.SnapDirection.Perpendiculared());

								Intersection2.LineIntersectionResult result =
									Intersection2.IntersectionTwoLines(pEnd, pStart, pPerpendicularStart,
											pPerpendicularEnd);

								if (result.Hit == true)
								{
									tool.P1 = viewMap2D.ViewManCtoWC (pEnd);
									tool.P2 = viewMap2D.ViewManCtoWC (result.IntersectionPoint);

									Point pStartDC = viewMap2D.WCtoDC (tool.P1);
									Point pEndDC = viewMap2D.WCtoDC (tool.P2);

									d.DrawLine (pStartDC, pEndDC);
								}
							}

							break;

						case GuideLineType.Central:
							if (tool.Count == 2)
							{
								// First line
								Vector2 pPointC1 = viewMap2D.WCtoViewManC (tool.StartPoint);
								// Direction from the start point to the stored P1. The segment
								// lies on the line through P1 perpendicular to this direction, and
								// it ends where the line through the cursor, running in this
								// direction, crosses it.
								Vector2 pPointC2 = viewMap2D.WCtoViewManC (tool.P1);

								Vector2 direction = pPointC2.SubtractNormalized (pPointC1);

								//First Line
								Vector2 pSecondPointL1 = viewMap2D.WCtoViewManC (tool.P1);
								Vector2 pThirdPointL1 = pSecondPointL1.AddedToPoint (10.0, direction.Perpendiculared ());

								//Second Line
								Vector2 pFirstPointL2 = viewMap2D.WCtoViewManC (point);
								Vector2 pSecondPointL2 = pFirstPointL2.AddedToPoint (10.0, direction);

								Intersection2.LineIntersectionResult result =
									Intersection2.IntersectionTwoLines (pSecondPointL1, pThirdPointL1, pFirstPointL2,
											pSecondPointL2);

								if (result.Hit == true)
								{
									// P1 is rewritten from its own view-manager projection, and P2
									// takes the intersection point.
									tool.P1 = viewMap2D.ViewManCtoWC (pSecondPointL1);
									tool.P2 = viewMap2D.ViewManCtoWC (result.IntersectionPoint);

									Point pStartDC = viewMap2D.WCtoDC (tool.P1);
									Point pEndDC = viewMap2D.WCtoDC (tool.P2);

									d.DrawLine (pStartDC, pEndDC);
								}
							}
							break;
					}
				}
			}
		}
	}
}
