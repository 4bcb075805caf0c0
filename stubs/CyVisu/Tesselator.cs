// Stands in for the scene graph's polygon tesselator (Cad.CyVisu.Tesselator): ear clipping, holes joined by bridges.
using System.Collections.Generic;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;

namespace Cad.CyVisu
{
	/// <summary>Splits planar polygons into triangles.</summary>
	public static class Tesselator
	{
		/// <summary>The triangles of the polygon; null when it has no area.</summary>
		public static Triangle3List Tesselate(Poly3 polygon)
		{
			return polygon.Tesselate();
		}

		/// <summary>
		/// The triangles of the outline less its holes; null when it has no area. Each hole is joined to the
		/// outline by a bridge (two coincident edges), then the one polygon is ear clipped.
		/// </summary>
		public static Triangle3List Tesselate(Poly3Ex polygon)
		{
			Plane plane = polygon.GetPolygonPlane();
			if (plane == null)
				return null;
			Matrix4 m = plane.CreateInverseMatrix();
			List<List<Vector3>> contours = new List<List<Vector3>>();
			for (int i = 0; i < polygon.ContourCount; i++)
				contours.Add(Oriented(polygon[i], m, i == 0));
			List<Vector3> outline = contours[0];
			for (int h = 1; h < contours.Count; h++)
				Bridge(outline, contours[h], contours, m);
			return new Poly3(outline, true).Tesselate();
		}

		/// <summary>The contour's points, counter-clockwise in the plane for the outline, clockwise for a hole.</summary>
		private static List<Vector3> Oriented(Poly3 contour, Matrix4 m, bool counterClockwise)
		{
			List<Vector3> points = new List<Vector3>(contour.Points);
			List<Vector2> flat = points.ConvertAll(v => new Vector2(m.MultPoint(v)));
			if (new Poly2(flat, true).SignedArea > 0 != counterClockwise)
				points.Reverse();
			return points;
		}

		/// <summary>Splices the hole into the outline at the shortest join that crosses no edge.</summary>
		private static void Bridge(List<Vector3> outline, List<Vector3> hole, List<List<Vector3>> contours, Matrix4 m)
		{
			int bi = -1, bj = -1;
			double best = double.MaxValue;
			for (int i = 0; i < outline.Count; i++)
				for (int j = 0; j < hole.Count; j++)
				{
					double d = (outline[i] - hole[j]).Length;
					if (d < best && !Crosses(Flat(outline[i], m), Flat(hole[j], m), outline, m) && !contours.Exists(c => Crosses(Flat(outline[i], m), Flat(hole[j], m), c, m)))
					{
						best = d;
						bi = i;
						bj = j;
					}
				}
			if (bi < 0)
				return;
			List<Vector3> splice = new List<Vector3>();
			for (int k = 0; k <= hole.Count; k++)
				splice.Add(hole[(bj + k) % hole.Count]);
			splice.Add(outline[bi]);
			outline.InsertRange(bi + 1, splice);
		}

		private static Vector2 Flat(Vector3 v, Matrix4 m)
		{
			return new Vector2(m.MultPoint(v));
		}

		/// <summary>True if the segment a-b crosses an edge of the closed contour away from the ends of both.</summary>
		private static bool Crosses(Vector2 a, Vector2 b, List<Vector3> contour, Matrix4 m)
		{
			for (int i = 0; i < contour.Count; i++)
			{
				Vector2 c = Flat(contour[i], m), d = Flat(contour[(i + 1) % contour.Count], m);
				if (Side(a, b, c) * Side(a, b, d) < 0 && Side(c, d, a) * Side(c, d, b) < 0)
					return true;
			}
			return false;
		}

		private static double Side(Vector2 a, Vector2 b, Vector2 p)
		{
			double s = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
			return System.Math.Abs(s) < 1e-12 ? 0 : s;
		}
	}
}
