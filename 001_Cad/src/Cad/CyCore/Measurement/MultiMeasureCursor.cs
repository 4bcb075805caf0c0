/*
 * Mouse cursor for the angle tool. It draws the angle with XOR lines and a value label in the
 * tool's start view while the user picks points. Up to the third point it draws like the base
 * angle cursor. After that it computes the angle between the two picked legs and draws both legs
 * with their vertex at the mouse position. It also writes that mouse offset back into
 * MultiMeasureTool.Offset, which the tool uses when the fourth point places the measurement.
 */
using System;
using System.Drawing;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyCore;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;

namespace Cad.CyCore.Measurement {
	class MultiMeasureCursor : Cad.CyCore.Cursors.CursorAngle{
		public MultiMeasureCursor(Tool tool)
			: base(tool) { /* Do nothing... */ }

		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point) {
			if (graphics == null || viewMap == null || point == null) {
				return;
			}

			// Draws only in the view where the tool started, so the other views show no cursor.
			if (viewMap != tool.StartViewMap) {
				return;
			}

			MultiMeasureTool mTool = tool as MultiMeasureTool;

			if (mTool != null) {
				if (mTool.Points.Count < 3) {
					base.Draw(graphics, viewMap, point);
					return;
				}


				ViewMap2D vMap = viewMap as ViewMap2D;

				if (vMap == null) {
					return;
				}

				if (vMap.ViewMan2D == null) {
					return;
				}
				Line2 lV1 = null, lV2 = null;
				double angle = 0.0;

				using (GdiXorDrawing xorDrawing = new GdiXorDrawing(graphics, lineWidth, lineColor)) {
					BView2D v = vMap.ViewFoil as BView2D;

					if (v != null) {
						Vector2 pText = vMap.WCtoViewManC(point);
						Point ptText = vMap.ViewManCtoDC(pText);

						// Both legs end at Points[0], so the angle is measured at that vertex.
						Line3 l1 = new Line3(mTool.Points[2], mTool.Points[0]);
						Line3 l2 = new Line3(mTool.Points[1], mTool.Points[0]);
						ViewManSection s = vMap.ViewMan as ViewManSection;

						if (s != null) {
							// In section views the legs are first taken back through the inverse
							// section transform, so the angle is computed in the section plane.
							Line3 l1v = new Line3(l1);
							Line3 l2v = new Line3(l2);
							l2v.Transform(s.Transform.Inverse());
							l1v.Transform(s.Transform.Inverse());

							angle = -(l2v.Angle - l1v.Angle); // Done this way cause of clockwise.
						}
						else {
							angle = -(l2.Angle - l1.Angle); // Done this way cause of clockwise.
						}

						if (l1.Length > 0) {
							// A leg longer than zero is cut to length 1.5: for a length of 10 it
							// is extended by -8.5.
							l1.Extend(-(l1.Length - 1.5), 0.0);
						}

						if (l2.Length > 0) {
							l2.Extend(-(l2.Length - 1.5), 0.0);
						}

						Vector2 p2Proj = vMap.WCtoViewManC(l2.p2);
						// The terms cancel algebraically to point minus Points[0], the mouse
						// offset from the vertex that the tool later passes to the measurement.
						mTool.Offset = l1.p2 - mTool.Points[0] + (point - l1.p1) - (l1.p2 - l1.p1);

						Point ptV1 = vMap.ViewManCtoDC(p2Proj);

						Point ptV2 = vMap.ViewManCtoDC(
							v.IsSectionView ? vMap.WCtoViewManC(l1.p1) : new Vector2(l1.p1));

						Point ptV0 = vMap.ViewManCtoDC(
							v.IsSectionView ? vMap.WCtoViewManC(l2.p1) : new Vector2(l2.p1));

						Size legOffset = new Size(ptV1.X - ptV2.X, ptV1.Y - ptV2.Y);
						// This works out to ptText minus ptV1. For a cursor at (100,50) and a
						// vertex at (40,20) the shift is (60,30), which puts the drawn vertex
						// under the cursor.
						Size cursorShift = (Size)(new Point(ptText.X - ptV2.X, ptText.Y - ptV2.Y) - legOffset);

						xorDrawing.DrawLine(
							new Point(ptV1.X + cursorShift.Width, ptV1.Y + cursorShift.Height),
							new Point(ptV2.X + cursorShift.Width, ptV2.Y + cursorShift.Height));

						xorDrawing.DrawLine(
							new Point(ptV1.X + cursorShift.Width, ptV1.Y + cursorShift.Height),
							new Point(ptV0.X + cursorShift.Width, ptV0.Y + cursorShift.Height));

						lV1 = new Line2(
							new Vector2(ptV1.X + cursorShift.Width, ptV1.Y + cursorShift.Height),
							new Vector2(ptV2.X + cursorShift.Width, ptV2.Y + cursorShift.Height));

						lV2 = new Line2(
							new Vector2(ptV1.X + cursorShift.Width, ptV1.Y + cursorShift.Height),
							new Vector2(ptV0.X + cursorShift.Width, ptV0.Y + cursorShift.Height));
					}
				}

				// The text is drawn after the XOR drawing is disposed, and only when both legs
				// were built.
				if (lV1 != null) {
					DrawAngleText(graphics, lV2, lV1, angle);
				}
			}
		}
	}
}
