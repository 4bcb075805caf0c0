using System.Drawing;
using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.Tools;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;

namespace Brivelin.CyCore.Guides
{
	/// <summary> Represents the guide in a document graphically. </summary>
	public class CursorGuideLineMulti : CursorStandard
	{
		#region constructors

		/// <summary> Creates a new instance of CursorGuideLineMulti type. </summary>
		/// <param name="tool">The multi line tool.</param>
		/// <param name="cursorType">Cursor type to set the cursor to. See <see cref="CursorStandard.CursorType">CursorType</see> for posible values.</param>
		public CursorGuideLineMulti( Tool tool, CursorType cursorType )
		: base( tool, cursorType )
		{
			// The cross-wire is drawn in every state of this cursor.
			cursorCrossWireAlways = true;
		}

		#endregion constructors

		#region properties

		/// <summary> Sets and gets the angle of the cross hair. If you set this property the reference cross hair will change to new angle.</summary>
		/// <value>Angle of the cross hair in radian.</value>
		internal double Angle
		{
			get; set;
		}
		#endregion properties

		#region methods

		#region draw operations

		/// <summary>
		/// This function draws the cursor in the specified plane <i>viewMap</i> in its current cursor position with the specified graphics environment. Each view is able to call this function multiple times with a different graphics environment.
		/// </summary>
		/// <param name="graphics">The graphics environment.</param>
		/// <param name="viewMap">View the cursor is drawn in.</param>
		/// <param name="point">Current <see cref="Vector3">point</see> the cursor should be drawn at in world coordinates.</param>
		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw(graphics, viewMap, point);
			var tool = Tool as GuideLineMultiTool;
			if(tool != null)
			{
				// Guides are drawn only in the start view; other views show the plain cursor only.
				if(viewMap.ViewMan != tool.StartViewMap.ViewMan)
				{
					return;
				}

				DrawGuideLines(graphics, viewMap, point, tool);
			}
		}
		/// <summary>
		/// Gets or sets if the guide should be drawn at the cursor. This is used to first define the direction of a set of guides.
		/// </summary>
		internal bool DrawGuideAtMouse { get; set; }
		void DrawGuideLines(Graphics graphics, IViewMapGeo viewMap, Vector3 point, GuideLineMultiTool tool)
		{
			if (viewMap != tool.StartViewMap)
			{
				return;
			}
			var view = viewMap as ViewMap2D;
			if (view == null)
			{
				return;			
			}

			var form = viewMap.View as System.Windows.Forms.Form;
			if (form != null)
			{
				var rect = form.ClientRectangle;
				var leftUp = view.DCtoWC(new Point(rect.Left, rect.Top));
				var rightDown = view.DCtoWC(new Point(rect.Right, rect.Bottom));

				// The diagonal of the visible client area, in world units, is long enough to
				// extend any line past both edges of the view.
				var lengthOfLines = leftUp.GetDistanceTo(rightDown);
				// The preview line follows the mouse while the direction is still being chosen, or
				// while the last line is selected.
				if (tool.DrawCursorGuideLine && ((tool.Count > 0 && tool.Line3ToDistMaps.Count == 0) || (tool.Line3ToDistMaps.Count > 0 && tool.SelectedGuideLine == tool.Line3ToDistMaps.Count - 1)))
				{
					Vector2 start, end;

					if (tool.Line3ToDistMaps.Count == 0)
					{
						var wcStartPoint = view.WCtoPlane(tool.StartPoint);
						var wcCurrentPoint = view.WCtoPlane(point);
						var wcLastCommitedPoint =  new Vector2(wcCurrentPoint);
						// The preview is perpendicular to the start-to-mouse line, matching the
						// first guide that TransferPoint creates.
						wcLastCommitedPoint.Rotate(wcStartPoint, MathHelpers.PIHalf);

						var dc1 = view.WCtoDC(view.PlaneToWC( wcStartPoint));
						var dc2 = view.WCtoDC(view.PlaneToWC( wcCurrentPoint));
						// XOR drawing lets the cursor be erased by drawing the same line a second
						// time.
						using (Cursor.GdiXorDrawing gdiXor = new Cursor.GdiXorDrawing(graphics, lineWidth, tool.GuideMultiData.LineProps.LineColor))
						{
							gdiXor.DrawLine(dc1, dc2);
						}
						start = wcStartPoint;
						end = wcLastCommitedPoint;
					}
					else
					{
						var lastLine = tool.Line3ToDistMaps[tool.Line3ToDistMaps.Count - 1].Line3;
						var vec = lastLine.PerpendicularPoint(point) - point;
						var parilleLastLine = new Line3(lastLine);
						// A copy of the last line is shifted through the mouse point, giving a
						// parallel preview there.
						parilleLastLine.Translate(-vec);
						start = view.WCtoPlane(parilleLastLine.p1);
						end = view.WCtoPlane(parilleLastLine.p2);
					}

					var dirStartEnd = end.SubtractNormalized(start);
					var wcDrawStart1 = start.AddedToPoint(lengthOfLines, dirStartEnd.Inverted());
					var wcDrawEnd1 = end.AddedToPoint(lengthOfLines, dirStartEnd);

					var dcDraw1 = view.WCtoDC(view.PlaneToWC(wcDrawStart1));
					var dcDraw2 = view.WCtoDC(view.PlaneToWC(wcDrawEnd1));
					var copyOfLine2 = new Line2(wcDrawStart1, wcDrawEnd1);
					// Keeps the preview angle so that CurrentAngle can report it before any line
					// is stored.
					Angle = copyOfLine2.Angle;
					using (Cursor.GdiXorDrawing gdiXor = new Cursor.GdiXorDrawing(graphics, lineWidth, tool.GuideMultiData.LineProps.LineColor))
					{
						gdiXor.DrawLine(dcDraw1, dcDraw2);
					}

				}
				if (tool.Count > 1)
				{
					for (int index = 0; index < tool.Line3ToDistMaps.Count; ++index)
					{
						Line3ToDistMap line3ToDistMap = tool.Line3ToDistMaps[index];
						var start = view.WCtoPlane(line3ToDistMap.Line3.p1);
						var end = view.WCtoPlane(line3ToDistMap.Line3.p2);
						var dirFromStartToEnd = end.SubtractNormalized(start);
						var draw1 = start.AddedToPoint(lengthOfLines, dirFromStartToEnd.Inverted());
						var draw2 = end.AddedToPoint(lengthOfLines, dirFromStartToEnd);
						var viewDraw1 = view.WCtoDC(view.PlaneToWC(draw1));
						var viewDraw2 = view.WCtoDC(view.PlaneToWC(draw2));
						// The selected line is drawn in the selection color so that the C and V
						// keys can be seen working.
						using (Cursor.GdiXorDrawing gdiXor = new Cursor.GdiXorDrawing(graphics, lineWidth, tool.SelectedGuideLine == index ? Application.Settings.Selection.SelectionColor : tool.GuideMultiData.LineProps.LineColor))
						{
							gdiXor.DrawLine(viewDraw1, viewDraw2);
						}
					}
				}
			}
		}

		#endregion draw operations

		#endregion methods
	}
}
