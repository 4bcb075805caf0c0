/*
 * Draws the cursor for choosing a plane. In 2D views it draws a small pair of arrowed axes at the
 * pointer, and in top views it adds a red label with the active foil's drop level under the
 * pointer. In 3D views it draws a crosswire and fills the triangles of the first usable snap entry
 * as faces. The constructor sets colour, width and font before it builds the axis lines and the
 * default 3D cursor, and Dispose releases that font.
 */
using System;
using System.Drawing;
using Brivelin.CyCore.Tools;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Brivelin.CyVisu;
using Line3 = Brivelin.CyMath.Geo3D.Line3;

namespace Brivelin.CyCore.Cursors
{
	/// <summary>
	/// Cursor spezifisch für die Auswahl einer Ebene
	/// </summary>
	public class CursorChoosePlane : Cursor
	{
		//--- Constructor ---
		// ---------------------------------------------------------
		public CursorChoosePlane(Tool tool)
			: base(tool)
		{

			lineColor = Color.Red;
			lineWidth = 1;

			// This cursor owns the font, and only Dispose(true) releases it.
			font = new System.Drawing.Font("Arial", 12f);
			CreateViewManCursorLines();
			CreateDefaultCursor3D();
		}
		//--- Dispose ---
		// ---------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// The finally block makes base.Dispose run even if releasing the font throws, and the
			// disposed flag keeps a second call from disposing the font again.
			try
			{
				if (!disposed)
				{
					if (disposing)
					{
						// Release the native system font resources.
						if (font != null)
							font.Dispose();
					}
				}
				disposed = true;
			}
			finally
			{
				// Release unmanaged resources even if a managed resource threw an exception.
				base.Dispose(disposing);
			}
		}

		//"Overrides"
		// ---------------------------------------------------------
		//--- Draw ---
		// ---------------------------------------------------------
		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw(graphics, viewMap, point);

			// Only the view the tool is working in gets the axes and label, so other views keep
			// just the base drawing.
			if (viewMap != tool.CurrentViewMap)
				return;

			ViewMap2D map2d = viewMap as ViewMap2D;
			if (map2d != null)
			{
				Vector3 originAbsolute = null;
				// das Softcury liegt im lokalem ViewMan Koordinatensystem ...
				if (map2d.ViewMan is ViewManSection)
				{
					// ... soll aber unten im globalen System angezeigt werden
					originAbsolute = map2d.ViewManCtoWC(Vector2.zeroVector);
				}

				// In a section view the point is made relative to the world position of the
				// view-local origin before the axes are drawn; in every other view it is passed
				// unchanged.
				DrawViewManLines2D(graphics, viewMap, originAbsolute != null ? point - originAbsolute : point, viewManCursorLines); 

				if(map2d.ViewMan is ViewManTopView)
				{
					double dropLevel = map2d.ActiveFoil.GetDropLevel(point.x, point.y);

					Vector2 sceenPoint = map2d.WCtoViewManC(point);

					// The second entry of the unit settings formats the level. If that entry is
					// null, the fallback prints three decimals and "m", so 1.5 becomes "+1.500 m".
					Unit distUnit = Application.Settings.Unit.Units[1];
					string label = "";
					// Near-zero levels get "±" and positive levels get "+". Negative levels get no
					// added prefix.
					if (Util.NearZero(dropLevel)) label += "±";
					else if (0 < dropLevel) label += "+";

					if (distUnit != null)
						label += distUnit.FormatValue(dropLevel, true);
					else
						label += String.Format("{0:F3} {1}", dropLevel, "m");

					// In device coordinates the label sits 4 pixels right of the pointer and 28
					// pixels above it.
					Point p = map2d.ViewManCtoDC(sceenPoint);
					p.X += 4;
					p.Y -= 28;

					graphics.DrawString(label, font, Brushes.Red, p.X, p.Y);
				}	
			}
		}
		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
			ViewMap3D viewMap3D = viewMap as ViewMap3D;
			if (viewMap3D == null)
				return;

			if (visuObject == null)
				return;
			// The lines are cleared on every call, so crosswires from earlier pointer positions do
			// not pile up.
			visuObject.Lines3D.Clear();

			DrawCrosswire3D(point, null);

			DrawSnapObjectPlane3D();

			viewMap3D.AddVisuObject(visuObject);
		}
		
		//"My Own Stuff"
		// ---------------------------------------------------------
		protected void CreateViewManCursorLines()
		{
			// Builds two arrows in view-local units. One is a vertical shaft from the origin to
			// (0, 0.8) with head strokes back to (±0.1, 0.6); the other is the same arrow along x.
			// That makes six lines, which matches the list's initial capacity.
			viewManCursorLines.Clear();
			viewManCursorLines.Add(new Line2(0.0, 0.0, 0.0, 0.8));
			viewManCursorLines.Add(new Line2(0.0, 0.8, 0.1, 0.6));
			viewManCursorLines.Add(new Line2(0.0, 0.8, -0.1, 0.6));
			viewManCursorLines.Add(new Line2(0.0, 0.0, 0.8, 0.0));
			viewManCursorLines.Add(new Line2(0.8, 0.0, 0.6, 0.1));
			viewManCursorLines.Add(new Line2(0.8, 0.0, 0.6, -0.1));
		}
		protected virtual void DrawSnapObjectPlane3D()
		{
			// Children and face geometry are reset on every call, so a frame with no snap shows no
			// faces.
			visuObject.RemoveChildren();

			visuFaces.ClearGeometry();

			SnapInfo info = tool != null ? tool.SnapInfo : null;
			if (info != null && info.Count > 0)
			{
				// Entries are checked in order. The first entry with a 3D object, a non-negative
				// triangle ID and non-null triangles is drawn, and the return skips all later
				// entries.
				for (int i = 0; i < info.Count; i++)
				{
					if (info[i].SnapObject3D != null && info[i].SnapObject3DTriangleID >= 0)
					{
						Triangle3List triangles = info[i].GetSnapTriangles3D();
						if (triangles != null)
						{
							foreach (Triangle3 t3 in triangles)
							{
								// Each vertex uses its own x and y as texture coordinates.
								visuFaces.AddVertex(t3.p1, new Vector2(t3.p1.x, t3.p1.y));
								visuFaces.AddVertex(t3.p2, new Vector2(t3.p2.x, t3.p2.y));
								visuFaces.AddVertex(t3.p3, new Vector2(t3.p3.x, t3.p3.y));
								visuFaces.AddFace();
							}

							visuObject.AddChild(visuFaces);
							return;
						}
					}
				}
			}
		}

		protected readonly Line2List viewManCursorLines = new Line2List(6);
		readonly System.Drawing.Font font;
		bool disposed;
	}
}
