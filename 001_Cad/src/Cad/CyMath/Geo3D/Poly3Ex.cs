using System;
using System.Collections.Generic;
using System.Linq;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Collections;

namespace Cad.CyMath.Geo3D
{
	/// <summary>
	/// A planar 3D polygon with holes: Contours[0] is the outline, the others are holes.
	/// </summary>
	[Serializable]
	public class Poly3Ex : IGeo3D
	{
		Poly3List contours = new Poly3List();

		/// <summary>Free data of the caller.</summary>
		[NonSerialized]
		public object Tag;

		public Poly3Ex() { }
		public Poly3Ex(Poly3 outline) { contours.Add(outline); }
		public Poly3Ex(int capacity) { contours.Capacity = capacity; }
		/// <summary>A 2D polygon at z = 0.</summary>
		public Poly3Ex(Poly2Ex p) { foreach (Poly2 c in p.Contours) contours.Add(new Poly3(c)); }
		public Poly3Ex(Poly3Ex p) { foreach (Poly3 c in p.contours) contours.Add(new Poly3(c)); Tag = p.Tag; }

		public Poly3List Contours => contours;
		public int ContourCount => contours.Count;
		public Poly3 this[int i] => contours[i];

		public void AddPoly(Poly3 p) { contours.Add(p); }
		/// <summary>Whether contour i is a hole (every contour after the outline).</summary>
		public bool ContourIsHole(int i) { return i > 0; }

		public Poly3Ex Clone() { return new Poly3Ex(this); }
		object ICloneable.Clone() { return Clone(); }
		public void CopyValuesFrom(Poly3Ex p) { contours.Clear(); foreach (Poly3 c in p.contours) contours.Add(new Poly3(c)); Tag = p.Tag; }
		public void CopyValuesFrom(IGeo3D g) { CopyValuesFrom((Poly3Ex)g); }
		public void CopyValuesTo(Poly3Ex p) { p.CopyValuesFrom(this); }

		public bool NearEqual(Poly3Ex p)
		{
			if (p == null || p.ContourCount != ContourCount) return false;
			for (int i = 0; i < ContourCount; i++)
			{
				Poly3 a = contours[i], b = p.contours[i];
				if (a.PointCount != b.PointCount || Enumerable.Range(0, a.PointCount).Any(k => !a[k].NearEqual(b[k]))) return false;
			}
			return true;
		}

		/// <summary>Area of the outline less the holes.</summary>
		public double Area { get { double a = 0; for (int i = 0; i < contours.Count; i++) a += i == 0 ? contours[i].Area : -contours[i].Area; return a; } }

		/// <summary>The plane of the outline; null when it has none.</summary>
		public Plane GetPolygonPlane() { return contours.Count == 0 ? null : contours[0].GetPolygonPlane(); }

		/// <summary>
		/// Splits the polygon for area formulas: a lone rectangle, trapezoid or triangle goes to its list, any other
		/// shape (holes joined to the outline by bridges) to Polygons.
		/// </summary>
		public DissectionResult3 Dissect()
		{
			DissectionResult3 r = new DissectionResult3 { Tag = Tag };
			if (contours.Count == 0) return r;
			Poly3 p = new Poly3(contours[0]);
			p.RemoveUnnecessaryPoints();
			if (contours.Count > 1) r.Polygons.Add(JoinHoles());
			else if (p.PointCount == 3) r.Triangles.Add(new Triangle3(p));
			else if (p.PointCount == 4 && new Triangle3(p[0], p[1], p[2]).GetRightAnglePointIndex() == 2 && new Triangle3(p[2], p[3], p[0]).GetRightAnglePointIndex() == 2)
				r.Rectangles.Add(new Rect3(p[0], p[3], p[2]));
			else if (p.PointCount == 4 && (p.GetEdge(0).IsParallel(p.GetEdge(2)) || p.GetEdge(1).IsParallel(p.GetEdge(3))))
				r.Trapezoids.Add(new Trapezoid3(p));
			else r.Polygons.Add(p);
			return r;
		}

		/// <summary>One outline that runs into each hole and back along a bridge from its nearest visible corner.</summary>
		Poly3 JoinHoles()
		{
			Plane pl = GetPolygonPlane();
			Matrix4 m = pl.CreateInverseMatrix();
			Func<Poly3, List<Vector3>> flat = c => c.Points.Select(v => m.MultPoint(v)).ToList();
			List<Vector3> outer = flat(contours[0]);
			bool ccw = new Poly2(outer.Select(v => new Vector2(v)), true).SignedArea > 0;
			List<List<Vector3>> holes = contours.Skip(1).Select(flat).OrderByDescending(h => h.Max(v => v.x)).ToList();
			foreach (List<Vector3> hole in holes)
			{
				if (new Poly2(hole.Select(v => new Vector2(v)), true).SignedArea > 0 == ccw) hole.Reverse();
				int hi = hole.IndexOf(hole.OrderByDescending(v => v.x).First());
				List<Line2> edges = new List<Line2>();
				foreach (List<Vector3> c in new[] { outer }.Concat(holes))
					for (int i = 0; i < c.Count; i++) edges.Add(new Line2(new Vector2(c[i]), new Vector2(c[(i + 1) % c.Count])));
				Vector2 h = new Vector2(hole[hi]);
				int oi = Enumerable.Range(0, outer.Count).OrderBy(i => new Vector2(outer[i]).GetDistanceTo(h))
					.FirstOrDefault(i => !edges.Any(e => Crosses(e, new Line2(h, new Vector2(outer[i])))));
				List<Vector3> joined = outer.Take(oi + 1).ToList();
				for (int k = 0; k <= hole.Count; k++) joined.Add(hole[(hi + k) % hole.Count]);
				joined.AddRange(outer.Skip(oi));
				outer = joined;
			}
			Matrix4 back = m.Inverse();
			return new Poly3(outer.Select(back.MultPoint), true);
		}

		/// <summary>Whether the segments cross away from their end points.</summary>
		static bool Crosses(Line2 a, Line2 b)
		{
			if (!a.IntersectSegment(b, out Vector2 p)) return false;
			return !(p.NearEqual(a.p1) || p.NearEqual(a.p2) || p.NearEqual(b.p1) || p.NearEqual(b.p2));
		}

		public BBox3 GetBBox() { BBox3 b = new BBox3(); foreach (Poly3 c in contours) b.Add(c.GetBBox()); return b; }
		public void Translate(Vector3 v) { foreach (Poly3 c in contours) c.Translate(v); }
		public void Transform(Matrix4 m) { foreach (Poly3 c in contours) c.Transform(m); }
		public void Rotate(Vector3 center, Vector3 axis, double angle) { foreach (Poly3 c in contours) c.Rotate(center, axis, angle); }
	}
}
