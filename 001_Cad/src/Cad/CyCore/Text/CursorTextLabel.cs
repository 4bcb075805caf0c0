/*
 * Draws the rubber-band preview for TextLabelTool: an XOR crosshair at the cursor and, once the
 * tool holds a point, a polyline from the tool's points to the cursor followed by an outline of
 * the label's text box anchored at the cursor. The outline's size comes from worldHeight and
 * worldWidth, which UpdateDimensions sets from the tool's TextProperties. Its placement around the
 * cursor follows the text's horizontal and vertical alignment. The box edges run along the view's
 * X and Y axes mapped into world coordinates.
 */
using System.Drawing;
using Cad.CyCore.Cursors;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo3D;

namespace Cad.CyCore.Text
{
	public class CursorTextLabel : Cursor
	{
		private readonly TextLabelTool labelTool;

		/// <summary>
		/// Text box height and width in world units, as used by AddTextFrame; both are 0.1 until
		/// UpdateDimensions overwrites them.
		/// </summary>
		private double worldHeight = 0.1;

		private double worldWidth = 0.1;

		public CursorTextLabel(TextLabelTool labelTool)
			:
			base(labelTool)
		{
			this.labelTool = labelTool;
		}

		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			if (this.labelTool == null)
			{
				return;
			}
			Point pointDC = viewMap.WCtoDC(point);
			// Lines3D is cleared on each draw so earlier frames do not build up; the polyline is
			// the tool's points, then the cursor, then the frame.
			if (this.labelTool.Count > 0)
			{
				this.Lines3D.Clear();
				Poly3 poly3 = new Poly3(this.labelTool.Points);
				poly3.Points.Add(point);
				this.AddTextFrame(viewMap.ViewMan as ViewMan2D, poly3, point);
				base.Lines3DAddPoly(poly3);
				base.Draw(graphics, viewMap, new Vector3());
			}
			// The crosshair is drawn in device pixels with arms 10 pixels on each side of the
			// cursor, so its size does not change with zoom.
			using (Cad.CyCore.Cursors.Cursor.GdiXorDrawing gdiXorDrawing = new Cad.CyCore.Cursors.Cursor.GdiXorDrawing(graphics, this.lineWidth, this.lineColor))
			{
				Point armStart = new Point(pointDC.X, pointDC.Y - 10);
				Point armEnd = new Point(pointDC.X, pointDC.Y + 10);
				gdiXorDrawing.DrawLine(armStart, armEnd);
				armStart.X = pointDC.X - 10;
				armStart.Y = pointDC.Y;
				armEnd.X = pointDC.X + 10;
				armEnd.Y = pointDC.Y;
				gdiXorDrawing.DrawLine(armStart, armEnd);
			}
		}

		/// <summary>
		/// UpdateWorldDimensions fills both fields by reference. For text whose Scaled is false in
		/// a 2D view, both are then multiplied by the view scale, so a height of 0.1 at scale 50
		/// becomes 5. Null arguments leave the previous size in place.
		/// </summary>
		internal void UpdateDimensions(IView view, TextProperties textProperties)
		{
			if (view == null || textProperties == null)
			{
				return;
			}
			textProperties.UpdateWorldDimensions(view, ref this.worldHeight, ref this.worldWidth);
			ViewMan2D viewMan = view.ViewMap.ViewMan as ViewMan2D;
			if (!textProperties.TextData.Scaled && viewMan != null)
			{
				this.worldHeight *= viewMan.Scale;
				this.worldWidth *= viewMan.Scale;
			}
		}

		/// <summary>
		/// Appends the frame to poly, whose last point is already pnt1, so each case walks the box
		/// corners and returns to pnt1. heightDir and widthDir are the view's unit Y and X axes as
		/// world vectors. Example: width 2, height 1, axes (1,0,0) and (0,1,0), pnt1 (10,5) with
		/// Left Bottom. Here pnt1 is the lower-left corner and the points added are (10,6), (12,6),
		/// (12,5), (10,5). Alignment pairs not matched below add nothing.
		/// </summary>
		private void AddTextFrame(ViewMan2D viewMan, Poly3 poly, Vector3 pnt1)
		{
			TextProperties textProps = this.labelTool.TextProps;
			if (textProps == null || viewMan == null)
			{
				return;
			}
			Vector3 origin = viewMan.ViewManCtoWC(Vector3.zeroVector);
			Vector3 xAxisEnd = viewMan.ViewManCtoWC(Vector3.unitX);
			Vector3 heightDir = viewMan.ViewManCtoWC(Vector3.unitY) - origin;
			Vector3 widthDir = xAxisEnd - origin;
			if (heightDir == null || widthDir == null)
			{
				return;
			}
			if (textProps.TextData.HAlign == HAlignment.Left && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Bottom)
			{
				poly.Points.Add(pnt1 + heightDir * this.worldHeight);
				poly.Points.Add(pnt1 + widthDir * this.worldWidth + heightDir * this.worldHeight);
				poly.Points.Add(pnt1 + widthDir * this.worldWidth);
				poly.Points.Add(pnt1);
				return;
			}
			// With vertical centring, pnt1 is the middle of the left edge, so the outline goes up
			// half the height first and comes back up to pnt1 at the end.
			if (textProps.TextData.HAlign == HAlignment.Left && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Center)
			{
				poly.Points.Add(pnt1 + heightDir * 0.5 * this.worldHeight);
				poly.Points.Add(pnt1 + widthDir * this.worldWidth + heightDir * 0.5 * this.worldHeight);
				poly.Points.Add(pnt1 + widthDir * this.worldWidth - heightDir * 0.5 * this.worldHeight);
				poly.Points.Add(pnt1 - heightDir * 0.5 * this.worldHeight);
				poly.Points.Add(pnt1);
				return;
			}
			if (textProps.TextData.HAlign == HAlignment.Left && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Top)
			{
				poly.Points.Add(pnt1 + widthDir * this.worldWidth);
				poly.Points.Add(pnt1 + widthDir * this.worldWidth - heightDir * this.worldHeight);
				poly.Points.Add(pnt1 - heightDir * this.worldHeight);
				poly.Points.Add(pnt1);
				return;
			}
			if (textProps.TextData.HAlign == HAlignment.Center && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Top)
			{
				poly.Points.Add(pnt1 + widthDir * 0.5 * this.worldWidth);
				poly.Points.Add(pnt1 + widthDir * 0.5 * this.worldWidth - heightDir * this.worldHeight);
				poly.Points.Add(pnt1 - widthDir * 0.5 * this.worldWidth - heightDir * this.worldHeight);
				poly.Points.Add(pnt1 - widthDir * 0.5 * this.worldWidth);
				poly.Points.Add(pnt1);
				return;
			}
			if (textProps.TextData.HAlign == HAlignment.Right && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Top)
			{
				poly.Points.Add(pnt1 - heightDir * this.worldHeight);
				poly.Points.Add(pnt1 - widthDir * this.worldWidth - heightDir * this.worldHeight);
				poly.Points.Add(pnt1 - widthDir * this.worldWidth);
				poly.Points.Add(pnt1);
				return;
			}
			if (textProps.TextData.HAlign == HAlignment.Right && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Center)
			{
				poly.Points.Add(pnt1 - heightDir * 0.5 * this.worldHeight);
				poly.Points.Add(pnt1 - widthDir * this.worldWidth - heightDir * 0.5 * this.worldHeight);
				poly.Points.Add(pnt1 - widthDir * this.worldWidth + heightDir * 0.5 * this.worldHeight);
				poly.Points.Add(pnt1 + heightDir * 0.5 * this.worldHeight);
				poly.Points.Add(pnt1);
				return;
			}
			if (textProps.TextData.HAlign == HAlignment.Right && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Bottom)
			{
				poly.Points.Add(pnt1 - widthDir * this.worldWidth);
				poly.Points.Add(pnt1 - widthDir * this.worldWidth + heightDir * this.worldHeight);
				poly.Points.Add(pnt1 + heightDir * this.worldHeight);
				poly.Points.Add(pnt1);
				return;
			}
			if (textProps.TextData.HAlign == HAlignment.Center && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Bottom)
			{
				poly.Points.Add(pnt1 - widthDir * 0.5 * this.worldWidth);
				poly.Points.Add(pnt1 - widthDir * 0.5 * this.worldWidth + heightDir * this.worldHeight);
				poly.Points.Add(pnt1 + widthDir * 0.5 * this.worldWidth + heightDir * this.worldHeight);
				poly.Points.Add(pnt1 + widthDir * 0.5 * this.worldWidth);
				poly.Points.Add(pnt1);
				return;
			}
			// Here pnt1 is the box centre, so the leader is cut at the bottom edge. Where the last
			// leader segment meets that edge, its end point is replaced by the intersection, the
			// four corners follow, and the intersection is added again to close the outline.
			// Without an intersection the corners follow pnt1 directly.
			if (textProps.TextData.HAlign == HAlignment.Center && textProps.TextData.VAlign == Cad.CyGUI.Drawing.VAlignment.Center)
			{
				Line3 line3 = new Line3(pnt1 - widthDir * 0.5 * this.worldWidth - heightDir * 0.5 * this.worldHeight, pnt1 + widthDir * 0.5 * this.worldWidth - heightDir * 0.5 * this.worldHeight);
				Cad.CyMath.IntersectionResult intersectionResult = new Line3(poly.GetEdge(poly.EdgeCount - 1)).Intersection(line3);
				if (intersectionResult.IsIntersecting)
				{
					poly.Points.RemoveAt(poly.Points.Count - 1);
					poly.Points.Add(intersectionResult.Intersection3);
				}
				poly.Points.Add(pnt1 - widthDir * 0.5 * this.worldWidth - heightDir * 0.5 * this.worldHeight);
				poly.Points.Add(pnt1 - widthDir * 0.5 * this.worldWidth + heightDir * 0.5 * this.worldHeight);
				poly.Points.Add(pnt1 + widthDir * 0.5 * this.worldWidth + heightDir * 0.5 * this.worldHeight);
				poly.Points.Add(pnt1 + widthDir * 0.5 * this.worldWidth - heightDir * 0.5 * this.worldHeight);
				if (intersectionResult.IsIntersecting)
				{
					poly.Points.Add(intersectionResult.Intersection3);
				}
			}
		}
	}
}
