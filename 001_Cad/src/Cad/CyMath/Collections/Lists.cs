using System;
using System.Collections.Generic;
using System.Linq;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;

namespace Cad.CyMath.Collections
{
	/// <summary>A list of 2D points.</summary>
	[Serializable]
	public class Vector2List : List<Vector2>
	{
		public Vector2List() { }
		public Vector2List(IEnumerable<Vector2> items) : base(items) { }
		public Vector2List(int capacity) : base(capacity) { }

		public BBox2 GetBBox() { BBox2 b = new BBox2(); foreach (Vector2 v in this) b.Add(v); return b; }
		/// <summary>Drops points equal to their predecessor.</summary>
		public void RemoveDuplicates() { for (int i = Count - 1; i > 0; i--) if (this[i].NearEqual(this[i - 1])) RemoveAt(i); }

		/// <summary>Drops points on the line between their neighbours (the first and last too when closed).</summary>
		public void RemoveColinearPoints(bool closed)
		{
			for (int i = Count - 1; i >= 0 && Count > 2; i--)
			{
				if (!closed && (i == 0 || i == Count - 1)) continue;
				Vector2 a = this[(i - 1 + Count) % Count], b = this[(i + 1) % Count];
				if (Math.Abs(Vector2.CrossProduct(this[i] - a, b - a)) < 1e-9 * Math.Max(1, (b - a).LengthSquared)) RemoveAt(i);
			}
		}
	}

	/// <summary>An indexed list of 3D points.</summary>
	public interface IVector3List : IList<Vector3> { }

	/// <summary>A list of 3D points.</summary>
	[Serializable]
	public class Vector3List : List<Vector3>, IVector3List
	{
		public Vector3List() { }
		public Vector3List(IEnumerable<Vector3> items) : base(items) { }
		public Vector3List(int capacity) : base(capacity) { }
		public Vector3List(params Vector3[] items) : base(items) { }

		/// <summary>A deep copy.</summary>
		public Vector3List Copy() { return new Vector3List(this.Select(v => new Vector3(v))); }
		public void CopyValuesFrom(IEnumerable<Vector3> l) { Clear(); AddRange(l.Select(v => new Vector3(v))); }
		public BBox3 GetBBox() { BBox3 b = new BBox3(); foreach (Vector3 v in this) b.Add(v); return b; }
		public Vector3 GetNearestPoint(Vector3 p) { return this.OrderBy(v => v.GetDistanceTo(p)).FirstOrDefault(); }
		/// <summary>Drops every point equal to an earlier one.</summary>
		public void RemoveDuplicates() { for (int i = Count - 1; i > 0; i--) if (this.Take(i).Any(v => v.NearEqual(this[i]))) RemoveAt(i); }
		public void Translate(Vector3 t) { foreach (Vector3 v in this) v.Translate(t); }
		public void Transform(Matrix4 m) { foreach (Vector3 v in this) v.Transform(m); }
	}

	/// <summary>A list of 2D lines.</summary>
	[Serializable]
	public class Line2List : List<Line2>
	{
		/// <summary>Free data of the caller.</summary>
		[NonSerialized]
		public object Tag;

		public Line2List() { }
		public Line2List(IEnumerable<Line2> items) : base(items) { }
		public Line2List(int capacity) : base(capacity) { }
		/// <summary>The xy projections of 3D lines.</summary>
		public Line2List(IEnumerable<Line3> items) { foreach (Line3 l in items) Add(new Line2(l)); }

		/// <summary>A deep copy.</summary>
		public Line2List Copy() { return new Line2List(this.Select(l => new Line2(l))); }
		public BBox2 GetBBox() { BBox2 b = new BBox2(); foreach (Line2 l in this) b.Add(l.GetBBox()); return b; }
		/// <summary>Drops every line equal (either way round) to an earlier one.</summary>
		public void RemoveDuplicates()
		{
			for (int i = Count - 1; i > 0; i--)
			{
				Line2 l = this[i];
				if (this.Take(i).Any(o => o.NearEqual(l) || (o.p1.NearEqual(l.p2) && o.p2.NearEqual(l.p1)))) RemoveAt(i);
			}
		}
		public void Transform(Matrix4 m) { foreach (Line2 l in this) l.Transform(m); }
	}

	/// <summary>A list of 3D lines.</summary>
	[Serializable]
	public class Line3List : List<Line3>
	{
		public Line3List() { }
		public Line3List(IEnumerable<Line3> items) : base(items) { }
		public Line3List(int capacity) : base(capacity) { }
		/// <summary>2D lines at z = 0.</summary>
		public Line3List(IEnumerable<Line2> items) { foreach (Line2 l in items) Add(new Line3(l)); }

		/// <summary>A copy of the list holding the same lines; changes to it do not reach the source.</summary>
		public static Line3List ReadOnly(Line3List l) { return new Line3List(l); }

		/// <summary>A deep copy.</summary>
		public Line3List Copy() { return new Line3List(this.Select(l => new Line3(l))); }

		public BBox3 GetBBox() { BBox3 b = new BBox3(); foreach (Line3 l in this) b.Add(l.GetBBox()); return b; }
		public void Translate(Vector3 t) { foreach (Line3 l in this) l.Translate(t); }
		public void Translate(double x, double y, double z) { Translate(new Vector3(x, y, z)); }
		public void Transform(Matrix4 m) { foreach (Line3 l in this) l.Transform(m); }

		/// <summary>
		/// Joins touching or overlapping collinear lines that run along y (alongY) or x into one line each; other
		/// lines stay. Joined lines point along the axis unless keepDirection.
		/// </summary>
		public static Line3List MergeLines(Line3List lines, bool alongY, bool keepDirection)
		{
			Vector3 axis = alongY ? Vector3.unitY : Vector3.unitX;
			Line3List rest = new Line3List(), merged = new Line3List();
			List<Line3> todo = new List<Line3>();
			foreach (Line3 l in lines)
				(l.Length > 0 && Vector3.CrossProduct(l.Direction, axis).Length < 1e-9 ? todo : (List<Line3>)rest).Add(l);
			while (todo.Count > 0)
			{
				Line3 cur = new Line3(todo[0]);
				todo.RemoveAt(0);
				if (!keepDirection && Vector3.DotProduct(cur.p2 - cur.p1, axis) < 0) cur.SwapPoints();
				for (bool grown = true; grown;)
				{
					grown = false;
					for (int i = todo.Count - 1; i >= 0; i--)
					{
						Line3 o = todo[i];
						if (cur.GetDistanceTo(o.p1) > 1e-9 || cur.GetDistanceTo(o.p2) > 1e-9) continue;
						Vector3 d = cur.Direction;
						double a = Vector3.DotProduct(o.p1 - cur.p1, d), b = Vector3.DotProduct(o.p2 - cur.p1, d), len = cur.Length;
						if (Math.Max(a, b) < -1e-9 || Math.Min(a, b) > len + 1e-9) continue;
						double lo = Math.Min(0, Math.Min(a, b)), hi = Math.Max(len, Math.Max(a, b));
						cur = new Line3(cur.p1 + d * lo, cur.p1 + d * hi);
						todo.RemoveAt(i);
						grown = true;
					}
				}
				merged.Add(cur);
			}
			merged.AddRange(rest);
			return merged;
		}
	}

	/// <summary>A list of 2D polylines.</summary>
	[Serializable]
	public class Poly2List : List<Poly2>
	{
		public Poly2List() { }
		public Poly2List(IEnumerable<Poly2> items) : base(items) { }
		public Poly2List(int capacity) : base(capacity) { }

		public BBox2 GetBBox() { BBox2 b = new BBox2(); foreach (Poly2 p in this) b.Add(p.GetBBox()); return b; }
		public void Translate(Vector2 t) { foreach (Poly2 p in this) p.Translate(t); }
		public void Transform(Matrix4 m) { foreach (Poly2 p in this) p.Transform(m); }
	}

	/// <summary>A list of 3D polylines.</summary>
	[Serializable]
	public class Poly3List : List<Poly3>
	{
		public Poly3List() { }
		public Poly3List(IEnumerable<Poly3> items) : base(items) { }
		public Poly3List(int capacity) : base(capacity) { }

		/// <summary>A deep copy.</summary>
		public Poly3List Copy() { return new Poly3List(this.Select(p => new Poly3(p))); }
	}

	/// <summary>A list of 2D polygons with holes.</summary>
	[Serializable]
	public class Poly2ExList : List<Poly2Ex>
	{
		public Poly2ExList() { }
		public Poly2ExList(IEnumerable<Poly2Ex> items) : base(items) { }
		public Poly2ExList(int capacity) : base(capacity) { }

		/// <summary>A deep copy.</summary>
		public Poly2ExList Copy() { return new Poly2ExList(this.Select(p => new Poly2Ex(p))); }
		public bool NearEqual(Poly2ExList l) { return l != null && l.Count == Count && this.Zip(l, (a, b) => a.NearEqual(b)).All(x => x); }
		public void Translate(Vector2 t) { foreach (Poly2Ex p in this) p.Translate(t); }
	}

	/// <summary>A list of 3D polygons with holes.</summary>
	[Serializable]
	public class Poly3ExList : List<Poly3Ex>
	{
		public Poly3ExList() { }
		public Poly3ExList(IEnumerable<Poly3Ex> items) : base(items) { }
		public Poly3ExList(int capacity) : base(capacity) { }

		/// <summary>A copy of the list holding the same polygons; changes to it do not reach the source.</summary>
		public static Poly3ExList ReadOnly(Poly3ExList l) { return new Poly3ExList(l); }

		/// <summary>A deep copy.</summary>
		public Poly3ExList Copy() { return new Poly3ExList(this.Select(p => new Poly3Ex(p))); }
		public double Area => this.Sum(p => p.Area);
		public BBox3 GetBBox() { BBox3 b = new BBox3(); foreach (Poly3Ex p in this) b.Add(p.GetBBox()); return b; }
		public bool NearEqual(Poly3ExList l) { return l != null && l.Count == Count && this.Zip(l, (a, b) => a.NearEqual(b)).All(x => x); }
		public void Translate(Vector3 t) { foreach (Poly3Ex p in this) p.Translate(t); }
	}

	/// <summary>A list of triangles.</summary>
	[Serializable]
	public class Triangle3List : List<Triangle3>
	{
		public Triangle3List() { }
		public Triangle3List(IEnumerable<Triangle3> items) : base(items) { }
		public Triangle3List(int capacity) : base(capacity) { }

		public void TrimToSize() { TrimExcess(); }

		/// <summary>Takes pairs of right triangles that share their hypotenuse out of the list and returns them as rectangles.</summary>
		public Rect3List ExtractRectangles()
		{
			Rect3List r = new Rect3List();
			for (int i = 0; i < Count; i++)
				for (int j = i + 1; j < Count; j++)
				{
					int ri = this[i].GetRightAnglePointIndex(), rj = this[j].GetRightAnglePointIndex();
					if (ri == 0 || rj == 0) continue;
					Vector3[] a = Corners(this[i], ri), b = Corners(this[j], rj);
					bool same = (a[1].NearEqual(b[1]) && a[2].NearEqual(b[2])) || (a[1].NearEqual(b[2]) && a[2].NearEqual(b[1]));
					if (!same || !(a[0] + b[0]).NearEqual(a[1] + a[2])) continue;
					r.Add(new Rect3(a[1], a[0], a[2]));
					RemoveAt(j);
					RemoveAt(i);
					i--;
					break;
				}
			return r;
		}

		/// <summary>The right-angle corner first, then the hypotenuse's ends.</summary>
		static Vector3[] Corners(Triangle3 t, int right)
		{
			Vector3[] p = { t.p1, t.p2, t.p3 };
			return new[] { p[right - 1], p[right % 3], p[(right + 1) % 3] };
		}

		/// <summary>The outline of the triangles' union (edges used once), its points projected onto the plane.</summary>
		public Poly3 CreatePolygon(Plane plane)
		{
			List<Line3> edges = new List<Line3>();
			foreach (Triangle3 t in this)
				foreach (Line3 e in new[] { new Line3(t.p1, t.p2), new Line3(t.p2, t.p3), new Line3(t.p3, t.p1) })
				{
					int k = edges.FindIndex(o => (o.p1.NearEqual(e.p2) && o.p2.NearEqual(e.p1)) || o.NearEqual(e));
					if (k >= 0) edges.RemoveAt(k); else edges.Add(e);
				}
			Poly3 p = new Poly3 { Closed = true };
			if (edges.Count == 0) return p;
			Line3 cur = edges[0];
			edges.RemoveAt(0);
			p.Points.Add(plane.Project(cur.p1));
			while (true)
			{
				int k = edges.FindIndex(o => o.p1.NearEqual(cur.p2));
				if (k < 0) break;
				p.Points.Add(plane.Project(cur.p2));
				cur = edges[k];
				edges.RemoveAt(k);
			}
			return p;
		}
	}

	/// <summary>A list of numbers.</summary>
	[Serializable]
	public class DoubleList : List<double> { }

	/// <summary>A list of pixel lines.</summary>
	public class LinePixList : List<LinePix> { }

	/// <summary>A list of rectangles.</summary>
	[Serializable]
	public class Rect3List : List<Rect3> { }

	/// <summary>A list of polygon dissections.</summary>
	[Serializable]
	public class DissectionResult3List : List<DissectionResult3>
	{
		public DissectionResult3List() { }
		public DissectionResult3List(int capacity) : base(capacity) { }
	}
}
