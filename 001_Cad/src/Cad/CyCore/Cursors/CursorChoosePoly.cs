/*
 * Draws the cursor for ToolChoosePoly as a green, 2-pixel outline of the polygon the tool holds
 * for each view map. In 3D it adds a crosswire and the triangles of a snap hit. Draw swaps the
 * inherited 3D line list for the polygon's edges before calling the base Draw. Draw3D rebuilds its
 * visual object on each call and hands it to the 3D map.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Cursors;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Public;
using Cad.MiveTro;


namespace Cad.CyCore.Cursors
{
	public class CursorChoosePoly: Cursor
	{
		// Definition of viewManCursorLines
		protected readonly Line2List viewManCursorLines = new Line2List(6);

		public CursorChoosePoly(Tools.Tool tool) : base(tool)
		{
			this.lineColor = System.Drawing.Color.Green;
			this.lineWidth = 2;

			Tools.ToolChoosePoly choosePolyTool = tool as Tools.ToolChoosePoly;
			// Any other tool, or one limited to Only2D, gets no default 3D cursor here.
			if (choosePolyTool != null && !choosePolyTool.Only2D)
			{
				this.CreateDefaultCursor3D();
			}
		}

		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			// Get Poly
			Tools.ToolChoosePoly choosePolyTool = tool as Tools.ToolChoosePoly;
			// Without an entry for this view map the previous lines are kept and drawn again; a
			// null entry leaves the list empty.
			if (choosePolyTool != null && choosePolyTool.ViewMapPolys.ContainsKey(viewMap))
			{
				this.Lines3DClear();
				Poly3 p3 = choosePolyTool.ViewMapPolys[viewMap];
				if (p3 != null)
				{
					this.lines3D.AddRange(p3.GetEdges());
				}
			}
			// The base call gets the zero vector, not the mouse point.
			base.Draw(graphics, viewMap, Vector3.zeroVector);
		}

		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
			ViewMap3D vmap = viewMap as ViewMap3D;
			if (vmap == null) { return; }
			if (this.visuObject == null) { return; }

			Tools.ToolChoosePoly choosePolyTool = tool as Tools.ToolChoosePoly;
			if (choosePolyTool != null && choosePolyTool.Only2D) { return; }

			this.visuObject.Lines3D.Clear();

			// crosswire
			this.DrawCrosswire3D(point, null);

			this.DrawSnapObjectPlane3D();
			vmap.AddVisuObject(this.visuObject);
		}

		protected virtual void DrawSnapObjectPlane3D()
		{
			this.visuObject.RemoveChildren();
			visuFaces.ClearGeometry();
			SnapInfo snapInfo = this.tool?.SnapInfo;

			// Only the first snap entry with a 3D object, a triangle ID of zero or more and a
			// non-null triangle list is shown; each vertex reuses its x and y as texture
			// coordinates.
			if (snapInfo != null && snapInfo.Count > 0)
			{
				for (int i = 0; i < snapInfo.Count; i++)
				{
					if (snapInfo[i].SnapObject3D != null && snapInfo[i].SnapObject3DTriangleID >= 0)
					{
						Triangle3List triangles = snapInfo[i].GetSnapTriangles3D();
						if (triangles != null)
						{
							foreach (Triangle3 tri in triangles)
							{
								visuFaces.AddVertex(tri.p1, new Vector2(tri.p1.x, tri.p1.y));
								visuFaces.AddVertex(tri.p2, new Vector2(tri.p2.x, tri.p2.y));
								visuFaces.AddVertex(tri.p3, new Vector2(tri.p3.x, tri.p3.y));

								visuFaces.AddFace();
							}
							this.visuObject.AddChild(visuFaces);
							return;
						}
					}
				}
			}
		}
	}
}
