/*
 * Draws the cursor feedback for a relative-point tool, in both 2D and 3D views, and picks what to
 * show from the tool's Step (0, 1 or 2). In 2D, Draw rebuilds the cursor's 3D line list with
 * DrawCursor for the early steps. At step 2 it paints red dimension arrows with distance labels
 * straight onto the Graphics, then hands over to the parent tool's cursor. In 3D, Draw3D clears
 * the snap geometry node and the group node's lines and measurements. It then refills them with
 * highlighted triangles, border lines, an axis marker with guide lines and two measurements, and
 * adds the group node to the 3D view. Local frames come from the tool's reference plane matrix if
 * there is one, else from a rotation built from the reference line, else from a default matrix.
 * Several 3D helpers catch every exception and clear the snap geometry instead of failing the
 * frame.
 */
using g = System.Drawing;
using Brivelin.CyView;
using Brivelin.CyUtil;
using Brivelin.CyMath;
using System;
using Brivelin.CyMath.Collections;
using Brivelin.CyVisu.Public;
using Brivelin.CyMath.Geo3D;
using System.Drawing.Drawing2D;
namespace Brivelin.CyCore.Tools.Relative
{
	/// <summary>
	/// Zeichendelegat für NestToolPointRelativeTo.
	/// </summary>
	public class CursorPointRelativeTo : Brivelin.CyCore.Cursors.Cursor
	{
		/// <summary>
		/// Font for the distance labels that the 2D DrawLine paints; it is created once in the
		/// constructor and reused on every frame.
		/// </summary>
		private readonly g.Font m_font;
		/// <summary>
		/// Child of visuObject that receives the triangles under the cursor as faces; Draw3D clears
		/// it at the start of each call, and the helpers' catch blocks clear it again.
		/// </summary>
		private readonly IGeometryNode m_geometryNodeSnap;
		/// <summary>
		/// Supplies the line sets for the cursor glyph (GetAllLines) and for the axis arrows and
		/// letters; both DrawCursor and DrawIntersectionPoint use it.
		/// </summary>
		private f.G m_assi = new f.G();
		
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="tool">Tool des Cursors</param>
		public CursorPointRelativeTo(Tool tool) : base(tool)
		{
			// Group node that holds every 3D line, measurement and the snap geometry of this
			// cursor; Draw3D hands this single node to the 3D view.
			visuObject = SceneManager.CreateGroupNode();
			visuObject.LockDispose = true;
			
			// Parenting the snap node under the group node makes the highlighted triangles appear
			// wherever the group node is added.
			m_geometryNodeSnap = SceneManager.CreateGeometryNode();
			m_geometryNodeSnap.Parent = visuObject;
			// Highlighted faces are drawn pure red at half transparency, so the surface beneath
			// stays visible.
			m_geometryNodeSnap.Material.BaseColor = new CyVisu.Color4(1.0, 0.0, 0.0);
			m_geometryNodeSnap.Material.Transparency = 0.5;


			m_font = new g.Font("Arial", 12);
		}

		

		/// <summary>
		/// Setzt/Holt eine neue 3D Anzeige des Cursors.
		/// </summary>
		public override CyVisu.Public.ISceneNode Cursor3D
		{
			get
			{
				return base.Cursor3D;
			}
			set
			{
				base.Cursor3D = value;
			}
		}

		/// <summary>
		/// Zeichnet den Punkt-auf-Punkt-Cursor.
		/// </summary>
		/// <param name="graphics">Graphics-Interface</param>
		/// <param name="viewMap">Konkrete Viewmap</param>
		/// <param name="point">Aktueller Punkt</param>
		public override void Draw(g.Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			// Clearing first keeps DrawCursor's lines from piling up across repeated Draw calls.
			Lines3DClear();

			NestToolPointRelativeTo to = this.Tool as NestToolPointRelativeTo;
			if (to != null)
			{
				lineColor = g.Color.Red;
				lineWidth = 2;
				// Step 0 draws the cursor glyph only when there is no reference plane and the view
				// is not 3D. Step 1 always draws it. Step 2 draws dimension lines instead. Any
				// other step adds nothing here.
				switch (to.Step)
				{
					case 0:
						if (to.ReferencePlane == null && !(to.CurrentViewMap is CyCore.ViewMap3D))
						{
							DrawCursor(viewMap, null, to, true);
						}
						break;
					case 1:
						DrawCursor(viewMap, null, to, true);
						break;
					case 2:
						// Any exception from the dimension drawing or from the parent cursor is
						// discarded, so base.Draw below is still reached.
						try
						{
							DrawLine(graphics, viewMap, point, to);
							// The parent tool's cursor paints over the same Graphics after the
							// dimension arrows.
							to.ParentTool.Cursor.Draw(graphics, viewMap, point);
						}
						catch { }
						break;
				}
			}
			// Runs for every step, after lineColor and lineWidth have been set for this tool.
			base.Draw(graphics, viewMap, point);
		}
		/// <summary>
		/// Cursor: Rot
		/// </summary>
		/// <param name="viewMap">Aktuelle Viewmap</param>
		/// <param name="offset">Aktueller Punkt</param>
		/// <param name="tool">Zugehöriges Tool</param>
		/// <param name="drawGuides">Hilfslinien zeichnen?</param>
		private void DrawCursor(IViewMapGeo viewMap, Vector3 offset, NestToolPointRelativeTo tool, bool drawGuides)
		{
			// Glyph size is ten times the snap radius in world units around the current point, as
			// measured for this view map.
			double size = tool.GetSnapRadiusWC(tool.CurrentPoint, viewMap as ViewMapGeo) * 10;
			if (tool.ReferencePlane != null)
			{
				Vector3 origin = tool.ReferencePlaneMatrix.Origin;
				// Multiplying the plane matrix by the inverse of its origin translation cancels
				// the plane's position. The glyph then sits at the world origin but is oriented
				// like the plane.
				Matrix34 inverseTranslation = Matrix34.Invert(Matrix34.Translation(origin.x, origin.y, origin.z));
				Matrix34 transform = tool.ReferencePlaneMatrix * inverseTranslation;
				// Both calls in Draw pass a null offset; when one is given, the glyph moves by
				// minus its x and y only, and z is left alone.
				if (offset != null)
				{
					transform *= Matrix34.Translation(-offset.x, -offset.y, 0);
				}
				Lines3DAddLines(m_assi.GetAllLines(transform, size));
			}
			else if (tool.ReferenceLine != null)
			{
				// With only a reference line, the glyph's X axis follows the line direction (see
				// Cursor3DRotation).
				Matrix34 rotation = Cursor3DRotation(tool);
				if (offset != null)
				{
					rotation *= Matrix34.Translation(-offset.x, -offset.y, 0);
				}

				if (drawGuides)
				{
					// The guide length is the world distance covered by 5000 device pixels
					// horizontally, so each guide reaches about 5000 pixels from the origin in
					// both directions.
					Vector3 startWC = viewMap.DCtoWC(new System.Drawing.Point(0, 0));
					Vector3 endWC = viewMap.DCtoWC(new System.Drawing.Point(5000, 0));
					double length = startWC.GetDistanceTo(endWC);
					// Guides run from minus to plus the rotated X and Y axes, so they cross at the
					// origin along the line's frame.
					Vector3 axisX = rotation.MultNormalNotNormalize(new Vector3(length, 0.0, 0.0));
					Vector3 axisY = rotation.MultNormalNotNormalize(new Vector3(0.0, length, 0.0));
					Lines3DAddLine(new CyMath.Geo3D.Line3(axisX * -1, axisX));
					Lines3DAddLine(new CyMath.Geo3D.Line3(axisY * -1, axisY));
				}
				Lines3DAddLines(m_assi.GetAllLines(rotation, size));
			}
			else
			{
				if (drawGuides)
				{
					Vector3 startWC = viewMap.DCtoWC(new System.Drawing.Point(0, 0));
					Vector3 endWC = viewMap.DCtoWC(new System.Drawing.Point(5000, 0));
					double length = startWC.GetDistanceTo(endWC);
					// Without a plane or a line, the guides lie along the world X and Y axes
					// through the origin.
					Lines3DAddLine(new CyMath.Geo3D.Line3(0, -length, 0, 0, length, 0));
					Lines3DAddLine(new CyMath.Geo3D.Line3(-length, 0, 0, length, 0, 0));
				}
				// This is the default matrix, the same one that Cursor3DRotation returns when
				// there is no reference line.
				Matrix34 transform = new Matrix34();
				if (offset != null)
				{
					transform *= Matrix34.Translation(-offset.x, -offset.y, 0);
				}
				Lines3DAddLines(m_assi.GetAllLines(transform, size));
			}
		}
		/// <summary>
		/// Roation des Cursors
		/// </summary>
		/// <param name="tool">Zugehöriges Tool</param>
		/// <returns></returns>
		private static Matrix34 Cursor3DRotation(NestToolPointRelativeTo tool)
		{
			// Without a reference line, the default matrix is returned, so callers can use the
			// result in every case.
			if (tool.ReferenceLine == null)
			{
				return new Matrix34();
			}
			// The direction is flipped when its x is negative, so the frame's X axis never points
			// left. For example, p1 (5,0,0) and p2 (1,1,0) give (-4,1,0), which becomes (4,-1,0);
			// an x of exactly 0 is kept.
			Vector3 direction = tool.ReferenceLine.p2 - tool.ReferenceLine.p1;
			if (direction.x < 0.0)
			{
				direction = tool.ReferenceLine.p1 - tool.ReferenceLine.p2;
			}
			return Matrix34.FromTwoPoints(new Vector3(), direction);
		}
		/// <summary>
		/// Linie für Referenz zeichnen
		/// </summary>
		/// <param name="graphics">Grafikausgabe</param>
		/// <param name="viewMap">Aktuelle Viewmap</param>
		/// <param name="start">Startpunkt</param>
		/// <param name="end">Endpunkt</param>
		private void DrawLine(System.Drawing.Graphics graphics, ViewMap2D viewMap, Vector3 start, Vector3 end)
		{
			// Returns without drawing unless the view map is a ViewMap2D whose ViewMan is a
			// ViewMan2D; this is how calls from other view types end up drawing nothing.
			if (viewMap == null)
			{
				return;
			}
			ViewMan2D viewMan = viewMap.ViewMan as ViewMan2D;
			if (viewMan == null)
			{
				return;
			}
			// The Graphics state is saved here and restored in finally, so the rotated label
			// transform set below never leaks to later painting.
			System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
			Matrix transform = graphics.Transform;
			int offsetX = 0;
			int offsetY = 0;
			if (transform != null)
			{
				// The current transform's offsets are kept because the label transform built below
				// replaces the whole matrix and must reapply them.
				offsetX = (int)graphics.Transform.OffsetX;
				offsetY = (int)graphics.Transform.OffsetY;
			}
			try
			{
				// The delta in ViewMan coordinates is used only to find the label's rotation
				// angle.
				Vector3 startViewMan = viewMan.WCtoViewManC(start);
				Vector3 delta = viewMan.WCtoViewManC(end) - startViewMan;
				System.Drawing.Point startDC = viewMap.WCtoDC(start);
				System.Drawing.Point endDC = viewMap.WCtoDC(end);
				// Linie zeichnen
				graphics.DrawLine(g.Pens.Red, startDC, endDC);
				// Pfeilspitze zeichnen
				Vector2 origin = viewMap.DCtoViewManC(new System.Drawing.Point(0, 0));
				// The arrow length is the ViewMan x extent of 12 device pixels, so the head stays
				// 12 pixels long at any zoom. Its half-width is 0.4 of that, about 4.8 pixels on
				// each side.
				double arrowLength = (viewMap.DCtoViewManC(new System.Drawing.Point(12, 0)).x - origin.x);
				double arrowWidth = 0.4 * arrowLength;
				Vector2 start2D = viewMap.ConvertVector3ToVector2ForViewMan(start);
				Vector2 end2D = viewMap.ConvertVector3ToVector2ForViewMan(end);
				Vector2 direction = end2D.SubtractNormalized(start2D);
				// The arrow base lies one arrow length back from end along the line. The left and
				// right corners sit one arrow width to each side of it, and end itself is the tip.
				Vector2 arrowBase = end2D.AddedToPoint(arrowLength, direction.Inverted());
				Vector2 arrowLeft = arrowBase.AddedToPoint(arrowWidth, direction.Perpendiculared());
				Vector2 arrowRight = arrowBase.AddedToPoint(arrowWidth, direction.PerpendicularedRight());
				System.Drawing.Point tipDC = viewMap.ViewManCtoDC(end2D);
				System.Drawing.Point leftDC = viewMap.ViewManCtoDC(arrowLeft);
				System.Drawing.Point rightDC = viewMap.ViewManCtoDC(arrowRight);
				System.Drawing.Point[] arrowPoints = new System.Drawing.Point[3];
				arrowPoints[0] = tipDC;
				arrowPoints[1] = leftDC;
				arrowPoints[2] = rightDC;
				graphics.FillPolygon(g.Brushes.Red, arrowPoints);
				Vector2 labelStart = viewMap.ConvertVector3ToVector2ForViewMan(start);
				Vector2 labelEnd = viewMap.ConvertVector3ToVector2ForViewMan(end);
				Vector2 midPoint = labelStart.MidPoint(labelEnd);
				g.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
				format.Alignment = System.Drawing.StringAlignment.Center;
				// The label defaults to three decimals plus "m" (1.23456 becomes "1.235 m"). It is
				// replaced by the format of Units[1] when that unit exists.
				double distance = start.GetDistanceTo(end);
				string text = string.Format("{0:F3} {1}", distance, "m");
				Unit unit = CyView.Application.Settings.Unit.Units[1];
				if (unit != null)
				{
					text = unit.FormatValue(distance, true);
				}
				System.Drawing.Point midDC = viewMap.ViewManCtoDC(midPoint);
				transform = new System.Drawing.Drawing2D.Matrix();
				System.Drawing.PointF pivot = new System.Drawing.PointF((float)midDC.X, (float)midDC.Y);
				// The two rotation angles differ by π, so a line that points left gets its label
				// turned half a turn more than one that points right.
				if (direction.x < 0.0)
				{
					transform.RotateAt((float)(CyMath.Util.RadiansToDegrees(Math.PI - delta.Angle)), pivot);
				}
				else
				{
					transform.RotateAt((float)(CyMath.Util.RadiansToDegrees(2 * Math.PI - delta.Angle)), pivot);
				}
				// Appending the saved offsets applies the original Graphics translation after the
				// rotation about the label midpoint.
				transform.Translate(offsetX, offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
				graphics.Transform = transform;
				// LineAlignment Far puts the 3D distance above the midpoint, and Alignment Center
				// centers it horizontally on the midpoint.
				format.LineAlignment = g.StringAlignment.Far;
				graphics.DrawString(text, m_font, g.Brushes.Black, (float)midDC.X, (float)midDC.Y, format);
				// When the heights differ by more than 0.001, a second label below the midpoint
				// shows the XY-only distance. For example, start (0,0,0) and end (3,4,12) show 13
				// above and 5 below.
				if (Math.Abs(end.z - start.z) > 0.001)
				{
					double dx = end.x - start.x;
					double dy = end.y - start.y;
					distance = Math.Sqrt((dx * dx) + (dy * dy));
					text = string.Format("{0:F3} {1}", distance, "m");
					unit = CyView.Application.Settings.Unit.Units[1];
					if (unit != null)
					{
						text = unit.FormatValue(distance, true);
					}
					format.LineAlignment = g.StringAlignment.Near;
					graphics.DrawString(text, m_font, g.Brushes.Black, (float)midDC.X, (float)midDC.Y, format);
				}
			}
			finally
			{
				graphics.Restore(state);
			}
		}
		/// <summary>
		/// Linie für Position zeichnen.
		/// </summary>
		/// <param name="graphics">Aktuelle Grafikausgabe</param>
		/// <param name="viewMap">Aktuelle Viewmap</param>
		/// <param name="point">Zu zeichnender Punkt</param>
		/// <param name="tool">Aktuelles Tool</param>
		private void DrawLine(System.Drawing.Graphics graphics, IViewMapGeo viewMap, Vector3 point, NestToolPointRelativeTo tool)
		{
			// The frame is chosen the same way as in DrawCursor: plane orientation, then
			// reference-line rotation, then the default matrix.
			Matrix34 transform = null;
			Matrix34 inverse = null;
			if (tool.ReferencePlane != null)
			{
				Vector3 origin = tool.ReferencePlaneMatrix.Origin;
				inverse = Matrix34.Invert(Matrix34.Translation(origin.x, origin.y, origin.z));
				transform = tool.ReferencePlaneMatrix * inverse;
			}
			else if (tool.ReferenceLine != null)
			{
				transform = Cursor3DRotation(tool);
			}
			else
			{
				transform = new Matrix34();
			}

			double snapRadius = tool.GetSnapRadiusWC(tool.CurrentPoint, viewMap as ViewMapGeo) * 2;

			// Both points are expressed relative to point in the local frame. Their difference,
			// delta, is the local vector from Point1 to CurrentPoint, because the shared offset
			// cancels.
			inverse = Matrix34.Invert(transform);
			Vector3 firstOffset = inverse.MultPoint(tool.Point1 - point);
			Vector3 delta = inverse.MultPoint(tool.CurrentPoint - point) - firstOffset;
			// Row order applies the matrices left to right: shift by minus delta, orient into the
			// frame, then move to point. When point equals CurrentPoint, the local origin
			// therefore lands on Point1.
			transform = Matrix34.Translation(-delta.x, -delta.y, -delta.z) * transform;
			transform *= Matrix34.Translation(point.x, point.y, point.z);
			// Legs of 0.001 or less are skipped, so a purely horizontal offset draws only one
			// arrow.
			double length = Math.Abs(delta.x);
			if (length > 0.001)
			{
				// Atan2(0, delta.x) is 0 for a positive x and π for a negative x. A delta.x of -3
				// therefore draws a 3-unit leg pointing along local -X.
				Matrix34 transformX = Matrix34.RotationZ(-Math.Atan2(0, delta.x)) * transform;
				Vector3 startX = transformX.MultPoint(0, 0, 0);
				Vector3 endX = transformX.MultPoint(length, 0, 0);
				DrawLine(graphics, viewMap as ViewMap2D, startX, endX);
			}

			length = Math.Abs(delta.y);
			if (length > 0.001)
			{
				// The Y leg starts where the X leg ends, at local (delta.x, 0). Atan2(delta.y, 0)
				// turns it by ±π/2 so that it runs along local ±Y.
				Matrix34 transformY = Matrix34.RotationZ(-Math.Atan2(delta.y, 0)) * Matrix34.Translation(delta.x, 0, 0) * transform;
				Vector3 startY = transformY.MultPoint(0, 0, 0);
				Vector3 endY = transformY.MultPoint(length, 0, 0);
				DrawLine(graphics, viewMap as ViewMap2D, startY, endY);
			}
		}
		/// <summary>
		/// Fläche eines Dreiecks berechnen
		/// </summary>
		/// <param name="triangle">Zu vermessendes Dreieck</param>
		/// <returns></returns>
		private static double GetDistance3D(Brivelin.CyMath.Geo3D.Triangle3 triangle)
		{
            // Returns the triangle's area, half the length of the cross product of two edges. For
            // example, (0,0,0), (2,0,0), (0,3,0) gives the cross product (0,0,6) and an area of 3.
            Brivelin.CyMath.Vector3 edge1 = triangle.p2 - triangle.p1;
			Brivelin.CyMath.Vector3 edge2 = triangle.p3 - triangle.p1;
			Brivelin.CyMath.Vector3 cross = Brivelin.CyMath.Vector3.CrossProduct(edge1, edge2);
			return CyMath.Util.Abs(0.5 * cross.Length);
		}
		/// <summary>
		/// Markierte Flächen holen.
		/// </summary>
		/// <param name="tool">Zugehöriges Tool</param>
		/// <param name="far3D">Aktueller Punkt</param>
		/// <param name="onlyHitTriangle">Nur das getroffene Dreieck liefern?</param>
		/// <returns></returns>
		internal static Triangle3List TrianglesUnderCursor(Tool tool, Vector3 far3D, bool onlyHitTriangle)
		{
			try
			{
				// Only the first snap entry is used. Null comes back when there is no snap, no 3D
				// object, a negative triangle ID, a hit triangle with an area below 1e-8, or any
				// exception.
				SnapInfo snapInfo = tool.SnapInfo;
				if (snapInfo != null && snapInfo.Count > 0)
				{
					SnapData snapData = snapInfo[0];
					if (snapData.SnapObject3D == null || snapData.SnapObject3DTriangleID < 0)
					{
						return null;
					}
                    Brivelin.CyMath.Vector3 normal = new Brivelin.CyMath.Vector3();
                    Brivelin.CyMath.Vector3 faceNormal = new Brivelin.CyMath.Vector3();
                    Brivelin.CyVisu.Public.IDisplayList displayList = snapData.SnapObject3D.DisplayList;
                    int index1 = 0;
					int index2 = 0;
					int index3 = 0;
					Vector3 vertex1 = new Brivelin.CyMath.Vector3();
					Vector3 vertex2 = new Brivelin.CyMath.Vector3();
					Vector3 vertex3 = new Brivelin.CyMath.Vector3();
					Brivelin.CyMath.Collections.Triangle3List triangles = new Brivelin.CyMath.Collections.Triangle3List();
					// The hit triangle's vertices are read through the face's three vertex indices
					// from the object's display list.
					displayList.GetFace(snapData.SnapObject3DTriangleID, ref index1, ref index2, ref index3);
					displayList.GetVertex(index1, vertex1);
					displayList.GetVertex(index2, vertex2);
					displayList.GetVertex(index3, vertex3);
                    Brivelin.CyMath.Geo3D.Triangle3 hitTriangle = new Brivelin.CyMath.Geo3D.Triangle3(vertex1, vertex2, vertex3);
					if (GetDistance3D(hitTriangle) < 0.00000001)
					{
						return null;
					}
					// With onlyHitTriangle, the hit triangle is returned in display-list
					// coordinates, without the world transform that the other two paths apply.
					if (onlyHitTriangle)
					{
						triangles.Add(hitTriangle);
						return triangles;
					}
					normal = (hitTriangle.Normal.Clone() as Brivelin.CyMath.Vector3);
					// Above 10000 faces, only the hit triangle is taken (transformed to world
					// space), which avoids scanning every face.
					if (displayList.FaceCount > 10000)
					{
						hitTriangle.Transform(snapData.SnapObject3D.WorldTransform.Matrix);
						triangles.Add(hitTriangle);
					}
					else
					{
						for (int faceIndex = 0; faceIndex < displayList.FaceCount; faceIndex++)
						{
							displayList.GetFaceNormal(faceIndex, faceNormal);
							// A face counts as coplanar when its normal's dot product with the hit
							// normal is within 1e-5 of 1 (same orientation) and its plane D is
							// within 1e-5. The hit triangle itself passes this test.
							if (Brivelin.CyMath.Util.Abs(Brivelin.CyMath.Vector3.DotProduct(normal, faceNormal) - 1.0) < 0.00001)
							{
								displayList.GetFace(faceIndex, ref index1, ref index2, ref index3);
								displayList.GetVertex(index1, vertex1);
								displayList.GetVertex(index2, vertex2);
								displayList.GetVertex(index3, vertex3);
								displayList.GetFaceNormal(faceIndex, faceNormal);
								Plane facePlane = new Plane(faceNormal, vertex1);
								Plane hitPlane = new Plane(normal, hitTriangle.p1);
								if (Brivelin.CyMath.Util.Abs(facePlane.D - hitPlane.D) < 0.00001)
								{
                                    Brivelin.CyMath.Geo3D.Triangle3 triangle = new Brivelin.CyMath.Geo3D.Triangle3(vertex1, vertex2, vertex3);
									// Degenerate faces are dropped; the plane test above is done
									// before the world transform is applied.
									if (GetDistance3D(triangle) > 0.00000001)
									{
										triangle.Transform(snapData.SnapObject3D.WorldTransform.Matrix);
										triangles.Add(triangle);
									}
								}
							}
						}
					}
					return triangles;
				}
				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// Grenz-Linie (auf der a.a. X-Ebene) zeichnen 
		/// </summary>
		/// <param name="viewMap">Aktuelle Viewmap</param>
		/// <param name="point">Aktueller Punkt</param>
		/// <param name="tool">Zugehöriges Tool</param>
		private void DrawLinesForSnapPointBorder(IViewMapGeo viewMap, Vector3 point, NestToolPointRelativeTo tool)
		{
			try
			{
				// Nothing is drawn without a reference plane. Each outside line is copied into a
				// finite, always-on-top, 2-wide line with the default color under visuObject.
				if (tool.ReferencePlane == null)
				{
					return;
				}
				Line3[] outsideLines = tool.OutsideLines;
				for (int i = 0; i < outsideLines.Length; i++)
				{
					Line3 line = outsideLines[i];
					ColoredLine3 coloredLine = new ColoredLine3();
					coloredLine.Line.p1.CopyValuesFrom(line.p1);
					coloredLine.Line.p2.CopyValuesFrom(line.p2);
					coloredLine.Endless = false;
					coloredLine.StayOnTop = true;
					coloredLine.ParentNode = visuObject;
					coloredLine.Width = 2;
					visuObject.Lines3D.Add(coloredLine);
				}
			}
			catch (Exception)
			{
				// Clearing the snap geometry removes the highlighted triangles, but lines already
				// added to visuObject stay.
				m_geometryNodeSnap.ClearGeometry();
			}
		}
		/// <summary>
		/// Grenz-Linie (auf der a.a. X-Ebene) zeichnen 
		/// </summary>
		/// <param name="viewMap">Aktuelle Viewmap</param>
		/// <param name="point">Aktueller Punkt</param>
		/// <param name="tool">Zugehöriges Tool</param>
        /// <param name="width">Linien-Stärke</param>
        /// <param name="color">Farbe der Linie</param>
		private void DrawLinesForSnapPointBorder(IViewMapGeo viewMap, Vector3 point, NestToolPointRelativeTo tool, float width, g.Color color)
		{
			// Same as the overload above, but with a caller-chosen width; Color.Empty keeps
			// ColoredLine3's default color.
			try
			{
				if (tool.ReferencePlane == null)
				{
					return;
				}
				CyVisu.Color4 color4 = null;
				if (color != g.Color.Empty)
				{
					color4 = new CyVisu.Color4(color);
				}
				Line3[] outsideLines = tool.OutsideLines;
				for (int i = 0; i < outsideLines.Length; i++)
				{
					Line3 line = outsideLines[i];
					ColoredLine3 coloredLine = new ColoredLine3();
					if (color4 != null)
					{
						coloredLine.Color = color4;
					}
					coloredLine.Line.p1.CopyValuesFrom(line.p1);
					coloredLine.Line.p2.CopyValuesFrom(line.p2);
					coloredLine.Endless = false;
					coloredLine.StayOnTop = true;
					coloredLine.ParentNode = visuObject;
					coloredLine.Width = width;
					visuObject.Lines3D.Add(coloredLine);
				}
			}
			catch (Exception)
			{
				m_geometryNodeSnap.ClearGeometry();
			}
		}
		/// <summary>
		/// Zeichnet die Flächen-Kanten.
		/// </summary>
		/// <param name="viewMap">Aktuelle Viewmap</param>
		/// <param name="point">Aktuelle Position</param>
		/// <param name="tool">Zugehöriges Tool</param>
        private void DrawLinesForSnapObjEdges(IViewMapGeo viewMap, Vector3 point, NestToolPointRelativeTo tool)
        {
            try
            {
                bool flag = tool.ReferencePlane == null;
            }
            catch (Exception)
            {
                m_geometryNodeSnap.ClearGeometry();
            }
        }

		/// <summary>
		/// Zeichnet eine ganze Reihe Lines unterschiedlicher Farbe.
		/// </summary>
		/// <param name="lines">Linienarroy</param>
		/// <param name="width">Linienbreite</param>
		/// <param name="endless">Endlos?</param>
		/// <param name="stayOnTop">Immer im Vordergrund</param>
		/// <param name="color">Farbe der Linien</param>
        private void DrawLines(Line3[] lines, float width, bool endless, bool stayOnTop, g.Color color)
        {
            // Color.Empty leaves each line's default color. The points are copied by value into
            // each new ColoredLine3, which is attached to visuObject.
            CyVisu.Color4 color4 = null;
            if (color != g.Color.Empty)
            {
                color4 = new CyVisu.Color4(color);
            }
            foreach (Line3 line in lines)
            {
                ColoredLine3 coloredLine = new ColoredLine3();
                if (color4 != null)
                {
                    coloredLine.Color = color4;
                }
                coloredLine.Line.p1.CopyValuesFrom(line.p1);
                coloredLine.Line.p2.CopyValuesFrom(line.p2);
                coloredLine.Endless = endless;
                coloredLine.StayOnTop = stayOnTop;
                coloredLine.ParentNode = visuObject;
                coloredLine.Width = width;
                visuObject.Lines3D.Add(coloredLine);
            }
        }
		/// <summary>
		/// Zeichnet den Schnittpunkt der Koordinaten.
		/// </summary>
		/// <param name="viewMap">Aktuelle Viewmap</param>
		/// <param name="point">Aktuemller 3D-Standort</param>
		/// <param name="tool">Zugehöriges Tool</param>
		/// <param name="snapRadius">Größe</param>
		///<param name="drawLines">Ob Linien eingezeichnet werden sollen</param>
        private void DrawIntersectionPoint(IViewMapGeo viewMap, Vector3 point, NestToolPointRelativeTo tool, double snapRadius, bool drawLines)
        {
            try 
            {
                if (tool.ReferencePlane == null)
                {
                    // Without a plane, the marker is scaled to ten times the snap radius and
                    // turned into the reference-line frame before being moved to point. The row
                    // order is scale, then rotate, then translate.
                    double size = snapRadius * 10.0;
                    Vector3 position = point;
                    Matrix34 rotation = Cursor3DRotation(tool);
                    Matrix34 mat = Matrix34.Scaling(size, size, size) * rotation * Matrix34.Translation(position.x, position.y, position.z);
                    DrawIntersectionPoint(mat);
                    if (drawLines)
                    {
                        // Guide lines use the same frame without scaling, with a gap of
                        // snapRadius, a start of size and a length of 20 times size.
                        mat = rotation * Matrix34.Translation(position.x, position.y, position.z);
                        DrawDashedLines(mat, snapRadius, size, size * 20.0);
                    }
                }
                else
                {
                    if (tool.ReferencePlaneMatrix == null)
                    {
                        return;
                    }
                    double size = snapRadius * 10.0;
                    // With a plane, point is taken into plane-local coordinates and its z is
                    // zeroed, so the marker lies on the plane. For example, local (2,3,0.5)
                    // becomes (2,3,0).
                    Vector3 localPoint = tool.ReferencePlaneMatrixInvers.MultPoint(point);
                    localPoint.z = 0.0;
                    Matrix34 transform = Matrix34.Scaling(size, size, size) * Matrix34.Translation(localPoint.x, localPoint.y, 0.0) * tool.ReferencePlaneMatrix;
                    DrawIntersectionPoint(transform);
                    if (drawLines)
                    {
                        transform = Matrix34.Translation(localPoint.x, localPoint.y, 0.0) * tool.ReferencePlaneMatrix;
                        DrawDashedLines(transform, snapRadius, size, size * 20.0);
                    }
                }
            }
            catch (Exception) 
            {
                m_geometryNodeSnap.ClearGeometry();
            }
        }
		/// <summary>
		/// Zeichnet die Achsen.
		/// </summary>
		/// <param name="transform">Transformationsmatrix</param>
		private void DrawIntersectionPoint(Matrix34 transform)
        {
            // White X and Y arrows and red X and Y letters, all 2 wide and always on top.
            float width = 2;
            DrawLines(m_assi.GetArrowX(transform), width, false, true, g.Color.White);
            DrawLines(m_assi.GetArrowY(transform), width, false, true, g.Color.White);
            DrawLines(m_assi.GetLetterX(transform), width, false, true, g.Color.Red);
            DrawLines(m_assi.GetLetterY(transform), width, false, true, g.Color.Red);
        }
		/// <summary>
		/// Zeichnet die Linien für die Matrix durch die Transformationsmatrix.
		/// </summary>
		/// <param name="transform">Transformationsmatrix</param>
		/// <param name="gap">Wert der verwendet wird für die Linienberechnung</param>
		/// <param name="start">Wert der verwendet wird für die Linienberechnung</param>
		/// <param name="length">Wert der verwendet wird für die Linienberechnung</param>
		private void DrawDashedLines(Matrix34 transform, double gap, double start, double length)
        {
            float width = 1;
            Line3[] lines = new Line3[4];
            // The negative sides run from -(length+gap) to -gap and the positive sides from start
            // to start+length. With a snapRadius of 1 that gives X segments of -201 to -1 and 10
            // to 210.
            lines[0] = new Line3(transform.MultPoint(-length - gap, 0, 0), transform.MultPoint(-gap, 0, 0));
            lines[1] = new Line3(transform.MultPoint(start, 0, 0), transform.MultPoint(start + length, 0, 0));
            lines[2] = new Line3(transform.MultPoint(0, -length - gap, 0), transform.MultPoint(0, -gap, 0));
            lines[3] = new Line3(transform.MultPoint(0, start, 0), transform.MultPoint(0, start + length, 0));

            DrawLines(lines, width, false, true, g.Color.White);
        }
		/// <summary>
		/// Zeichnet alle Linien für den Schnittpunkt
		/// </summary>
		/// <param name="tool">Aktuelles Tool</param>
		/// <param name="point">Aktueller Punkt</param>
		/// <param name="viewMap">Aktuelle kartesiche Viewmap</param>
        private void DrawLinesForSnapObjEdgesPoints(NestToolPointRelativeTo tool, Vector3 point, ViewMapGeo viewMap)
        {
            // Only the intersectionWithEdge snap type draws anything; every other type is ignored.
            switch (tool.SnapType)
            {
                case NestToolPointRelativeTo.eSnapType.intersectionWithEdge:
                    {
                        Vector3 diagonal1 = NestToolPointRelativeTo.GetSnapRadiusDiagonalpoint(point, viewMap, true);
                        Vector3 diagonal2 = NestToolPointRelativeTo.GetSnapRadiusDiagonalpoint(point, viewMap, false);
                        if (diagonal1 != null && diagonal2 != null)
                        {
                            Line3[] lines = new Line3[2];
                            // Each line runs from the diagonal point mirrored through point to the
                            // diagonal point itself, so the two lines form a red cross centered on
                            // point.
                            Vector3 offset = diagonal1 - point;
                            lines[0] = new Line3(point - offset, point + offset);
                            offset = diagonal2 - point;
                            lines[1] = new Line3(point - offset, point + offset);
                            DrawLines(lines, 1f, false, true, g.Color.Red);
                        }
                        break;
                    }
                default:
                    break;
            }
        }
		/// <summary>
		/// Zeichnet die Flächen unter dem Cursor.
		/// </summary>
		/// <param name="viewMap">Aktuelle Viewmap</param>
		/// <param name="point">Aktuelle Position</param>
		/// <param name="tool">Zugehöriges Tool</param>
        private void DrawTrianglesUnderCursor(IViewMapGeo viewMap, Vector3 point, NestToolPointRelativeTo tool)
        {
            try
            {
                // Triangles come from the tool's TrianglesUnderCursor property and are drawn only
                // while a reference plane exists.
                if (tool.ReferencePlane == null)
                {
                    return;
                }
                Triangle3List trianglesUnderCursor = tool.TrianglesUnderCursor;
                if (trianglesUnderCursor == null)
                {
                    return;
                }
                foreach (Triangle3 triangle in trianglesUnderCursor)
                {
                    // Each vertex uses its own x and y as texture coordinates. AddFace follows
                    // every three vertices, giving one face per triangle.
                    m_geometryNodeSnap.AddVertex(triangle.p1, new Vector2(triangle.p1.x, triangle.p1.y));
                    m_geometryNodeSnap.AddVertex(triangle.p2, new Vector2(triangle.p2.x, triangle.p2.y));
                    m_geometryNodeSnap.AddVertex(triangle.p3, new Vector2(triangle.p3.x, triangle.p3.y));
                    m_geometryNodeSnap.AddFace();
                }
            }
            catch (Exception)
            {
                m_geometryNodeSnap.ClearGeometry();
            }
        }
		/// <summary>
		/// Zeichnet die Bemaßung vom ersten Punkt zum neuen Punkt.
		/// </summary>
		/// <param name="viewMap">Aktuelle Viewmap</param>
		/// <param name="point">Aktuelle Position</param>
		/// <param name="tool">Zugehöriges Tool</param>
		/// <param name="snapRadius">Snap-Radius</param>
		private void DrawLinesForNewPoint(IViewMapGeo viewMap, Vector3 point, NestToolPointRelativeTo tool, double snapRadius)
        {
            try
            {
                if (tool.ReferencePlane == null)
                {
                    Vector3 first = tool.Point1;
                    // Without a plane, the frame is the reference-line rotation placed at Point1,
                    // so Point1 maps to the local origin.
                    Matrix34 transform = Cursor3DRotation(tool) * Matrix34.Translation(first.x, first.y, first.z);
                    Matrix34 inverse = Matrix34.Invert(transform);
                    Vector3 localFirst = inverse.MultPoint(tool.Point1);
                    Vector3 localPoint = inverse.MultPoint(point);
                    // The corner takes point's local x and Point1's local y at z 0. For example,
                    // point at local (3,4,2) gives a corner at (3,0,0), and the two measurements
                    // span 3 and then (3,0,0) to (3,4,2).
                    Vector3 corner = transform.MultPoint(localPoint.x, localFirst.y, 0.0);
                    DrawLinesForNewPoint(tool.Point1, corner, point);
                }
                else
                {
                    if (tool.ReferencePlaneMatrix == null)
                    {
                        return;
                    }
                    Matrix34 planeMatrix = tool.ReferencePlaneMatrix;
                    // With a plane, the same corner is built in plane coordinates, so it lies on
                    // the plane at z 0.
                    Vector3 localFirst = tool.ReferencePlaneMatrixInvers.MultPoint(tool.Point1);
                    Vector3 localPoint = tool.ReferencePlaneMatrixInvers.MultPoint(point);
                    Vector3 corner = planeMatrix.MultPoint(localPoint.x, localFirst.y, 0.0);
                    DrawLinesForNewPoint(tool.Point1, corner, point);
                }
            }
            catch (Exception)
            {
                m_geometryNodeSnap.ClearGeometry();
            }
        }
		/// <summary>
		/// Zeichnet die Linien für den neuen Punkt.
		/// <seealso cref="DrawLinesForNewPoint(IViewMapGeo,Vector3,NestToolPointRelativeTo,double)"/> 
		/// </summary>
		/// <param name="first">Erster Punkt</param>
		/// <param name="corner">Eckpunkt</param>
		/// <param name="point">Zu zeichnender Punkt</param>
		private void DrawLinesForNewPoint(Vector3 first, Vector3 corner, Vector3 point)
        {
            CyVisu.Color4 color = new CyVisu.Color4(g.Color.Red);
            Measurement3D measurement = new Measurement3D();
            // Two red measurements, Point1 to corner and corner to point, with text height 36 and
            // an empty label. The factor is the Units[1] presentation value of 1.0.
            measurement.TextHeight = 36;
            measurement.Color = color;
            measurement.Node1 = visuObject;
            measurement.Node2 = visuObject;
            measurement.Label = "";
            measurement.Factor = GlobalConfig.Units[1].GetPresentationValue(1.0);
            measurement.Position1.CopyValuesFrom(first);
            measurement.Position2.CopyValuesFrom(corner);
            visuObject.Measures.Add(measurement);
            measurement = new Measurement3D();
            measurement.TextHeight = 36;
            measurement.Color = color;
            measurement.Node1 = visuObject;
            measurement.Node2 = visuObject;
            measurement.Label = "";
            measurement.Factor = GlobalConfig.Units[1].GetPresentationValue(1.0);
            measurement.Position1.CopyValuesFrom(corner);
            measurement.Position2.CopyValuesFrom(point);
            visuObject.Measures.Add(measurement);
        }
		/// <summary>
		/// Zeichnet eine Linie
		/// </summary>
		/// <param name="transform">Transformationsmatrix</param>
		/// <param name="start">Startpunkt der Linie</param>
		/// <param name="end">Endpunkt der Linie</param>
		/// <param name="headSize">Ungefähr die größe der Linie, wenn diese zu klein wird zeichnet die Funktion nur einen Pfeil</param>
		/// <param name="width">Stärke der Line</param>
		/// <param name="color">Farbe der Line</param>
		private void DrawArrow(Matrix34 transform, Vector3 start, Vector3 end, double headSize, float width, g.Color color)
        {
            // Arrows shorter than 0.001 are skipped. The local X axis is turned toward the XY
            // direction and placed at start before the caller's transform. The length is the full
            // 3D distance.
            double length = start.GetDistanceTo(end);
            if (length < 0.001)
            {
                return;
            }
            Vector3 direction = end - start;
            transform = Matrix34.RotationZ(-Math.Atan2(direction.y, direction.x)) * Matrix34.Translation(start.x, start.y, start.z) * transform;
            Line3[] lines = null;
            // Below headSize, only the shaft is drawn.
            if (length < headSize)
            {
                lines = new Line3[1];
                lines[0] = new Line3(transform.MultPoint(0, 0, 0), transform.MultPoint(length, 0, 0));
            }
            else
            {
                // The head is a closed triangle with its tip at end and back corners at
                // length-headSize, ±headSize/2. For example, length 10 and head 2 give corners at
                // (8,±1).
                double halfHead = 0.5 * headSize;
                lines = new Line3[4];
                lines[0] = new Line3(transform.MultPoint(0, 0, 0), transform.MultPoint(length, 0, 0));
                lines[1] = new Line3(lines[0].p2, transform.MultPoint(length - headSize, halfHead, 0));
                lines[2] = new Line3(lines[1].p2, transform.MultPoint(length - headSize, -halfHead, 0));
                lines[3] = new Line3(lines[2].p2, lines[0].p2);
            }
            DrawLines(lines, width, false, true, color);
        }
		/// <summary>
		/// 3D-Zeichnung "aktualisieren"
		/// </summary>
		/// <param name="viewMap">Aktuelle Viewmap</param>
		/// <param name="point">Aktuelle Position</param>
        public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            // The snap geometry is cleared on every call, even when the view is not 3D and the
            // method returns early.
            if (m_geometryNodeSnap != null)
            {
                m_geometryNodeSnap.ClearGeometry();
            }
            ViewMap3D viewMap3D = viewMap as ViewMap3D;
            if (viewMap3D == null)
            {
                return;
            }
            if (visuObject == null)
            {
                return;
            }
            // Lines and measurements are emptied so each step's helpers rebuild the whole 3D
            // cursor from nothing.
            visuObject.Lines3D.Clear();
            visuObject.Measures.Clear();
            NestToolPointRelativeTo tool = this.Tool as NestToolPointRelativeTo;
            if (tool != null)
            {
                lineColor = g.Color.Red;
                switch (tool.Step)
                {
                    // Step 0 shows the triangles under the cursor and the plane border; the axis
                    // marker at the current point is added only when there is no reference plane.
                    case 0:
                        {
                            DrawTrianglesUnderCursor(viewMap, point, tool);
                            DrawLinesForSnapPointBorder(viewMap, point, tool);
                            if (tool.ReferencePlane == null)
                            {
                                double snapRadius = tool.GetSnapRadiusWC(point, viewMap as ViewMapGeo);
                                if (tool.ReferenceLine != null)
                                {
                                    DrawIntersectionPoint(viewMap, tool.CurrentPoint, tool, snapRadius, true);
                                }
                                else
                                {
                                    DrawIntersectionPoint(viewMap, tool.CurrentPoint, tool, snapRadius, true);
                                }
                            }
                            viewMap3D.AddVisuObject(visuObject);
                            break;
                        }
                    // Step 1 shows the border and the axis marker with guides at CurrentPoint,
                    // sized by the snap radius at point.
                    case 1:
                        {
                            double snapRadius = tool.GetSnapRadiusWC(point, viewMap as ViewMapGeo);
                            DrawLinesForSnapPointBorder(viewMap, point, tool);
                            DrawIntersectionPoint(viewMap, tool.CurrentPoint, tool, snapRadius, true);
                            viewMap3D.AddVisuObject(visuObject);
                            break;
                        }
                    case 2:
                        {
                            // Step 2 sizes from Point1, draws the border white and 1 wide, and
                            // adds the two measurements. The parent cursor then draws, and any of
                            // its exceptions are ignored.
                            double snapRadius = tool.GetSnapRadiusWC(tool.Point1, viewMap as ViewMapGeo);
                            DrawLinesForSnapPointBorder(viewMap, point, tool, 1f, g.Color.White);
                            DrawLinesForNewPoint(viewMap, point, tool, snapRadius);
                            viewMap3D.AddVisuObject(visuObject);
                            try
                            {
                                tool.ParentTool.Cursor.Draw3D(viewMap, point);
                            }
                            catch
                            {
                            }
                            break;
                        }
                }
                // The edge-intersection cross is added after the switch, for every step value.
                DrawLinesForSnapObjEdgesPoints(tool, point, viewMap as ViewMapGeo);
            }
        }

        /// <summary>
        /// Clear3D
        /// </summary>
        /// <param name="viewMap"></param>
        public override void Clear3D(IViewMapGeo viewMap)
        {
            base.Clear3D(viewMap);
        }
	}

}
