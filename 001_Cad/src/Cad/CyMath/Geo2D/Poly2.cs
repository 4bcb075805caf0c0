using System;
using System.Collections.Generic;
using System.Linq;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;

namespace Cad.CyMath.Geo2D
{
	/// <summary>
	/// A 2D polyline, a polygon when Closed.
	/// </summary>
	[Serializable]
	public class Poly2 : IGeo2D
	{
		Vector2List points = new Vector2List();
		bool closed;

		public Poly2() { }
		public Poly2(int capacity, bool closed) { points.Capacity = capacity; this.closed = closed; }
		public Poly2(IEnumerable<Vector2> pts, bool closed) { foreach (Vector2 v in pts) points.Add(new Vector2(v)); this.closed = closed; }
		public Poly2(Poly2 p) : this(p.points, p.closed) { }
		/// <summary>The xy projection of a 3D polyline.</summary>
		public Poly2(Poly3 p) : this(p, Util.AxisType.AxisZ) { }

		/// <summary>Projection of a 3D polyline along an axis: AxisX keeps (y, z), AxisY keeps (x, z), None the plane facing its normal most, else (x, y).</summary>
		public Poly2(Poly3 p, Util.AxisType axis)
		{
			closed = p.Closed;
			if (axis == Util.AxisType.None)
			{
				Vector3 n = p.Normal;
				axis = Math.Abs(n.x) >= Math.Abs(n.y) && Math.Abs(n.x) >= Math.Abs(n.z) ? Util.AxisType.AxisX
					: Math.Abs(n.y) >= Math.Abs(n.z) ? Util.AxisType.AxisY : Util.AxisType.AxisZ;
			}
			foreach (Vector3 v in p.Points)
				points.Add(axis == Util.AxisType.AxisX ? new Vector2(v.y, v.z) : axis == Util.AxisType.AxisY ? new Vector2(v.x, v.z) : new Vector2(v.x, v.y));
		}
		/// <summary>The outline of a box.</summary>
		public Poly2(BBox2 b) : this(b.CreatePolygon()) { }
		public Poly2(Triangle3 t) : this(t.CreatePolygon()) { }

		public Vector2List Points => points;
		public int PointCount => points.Count;
		public bool Closed { get { return closed; } set { closed = value; } }
		public Vector2 this[int i] { get { return points[i]; } set { points[i] = value; } }
		public int EdgeCount => points.Count < 2 ? 0 : closed ? points.Count : points.Count - 1;

		public void AddPoint(Vector2 p) { points.Add(p); }
		public Poly2 Clone() { return new Poly2(this); }
		object ICloneable.Clone() { return Clone(); }
		public void CopyValuesFrom(Poly2 p) { points.Clear(); foreach (Vector2 v in p.points) points.Add(new Vector2(v)); closed = p.closed; }
		public void CopyValuesTo(Poly2 p) { p.CopyValuesFrom(this); }

		public bool NearEqual(Poly2 p)
		{
			if (p == null || p.closed != closed || p.PointCount != PointCount) return false;
			for (int i = 0; i < PointCount; i++) if (!points[i].NearEqual(p.points[i])) return false;
			return true;
		}

		/// <summary>Signed area, positive when counter-clockwise.</summary>
		public double SignedArea
		{
			get
			{
				double a = 0;
				for (int i = 0; i < points.Count; i++) a += Vector2.CrossProduct(points[i], points[(i + 1) % points.Count]);
				return a / 2;
			}
		}
		public double Area => Math.Abs(SignedArea);

		/// <summary>Length of the path, with the closing edge when Closed.</summary>
		public double Length { get { double l = 0; for (int i = 0; i < EdgeCount; i++) l += GetEdge(i).Length; return l; } }

		public Util.WindingRule Winding
		{
			get { return SignedArea < 0 ? Util.WindingRule.ClockWise : Util.WindingRule.CounterClockWise; }
			set { if (value != Winding) points.Reverse(); }
		}

		/// <summary>Whether the polygon has 4 corners with right angles.</summary>
		public bool IsRectangle
		{
			get
			{
				if (points.Count != 4) return false;
				for (int i = 0; i < 4; i++)
				{
					Vector2 a = points[(i + 1) % 4] - points[i], b = points[(i + 2) % 4] - points[(i + 1) % 4];
					if (Math.Abs(Vector2.DotProduct(a, b)) > 1e-9 * Math.Max(1, a.Length * b.Length)) return false;
				}
				return true;
			}
		}

		public Line2 GetEdge(int i) { return new Line2(points[i], points[(i + 1) % points.Count]); }
		public void GetEdge(int i, Line2 edge) { edge.CopyValuesFrom(GetEdge(i)); }
		public Line2List GetEdges() { Line2List l = new Line2List(); for (int i = 0; i < EdgeCount; i++) l.Add(GetEdge(i)); return l; }

		public BBox2 GetBBox() { BBox2 b = new BBox2(); foreach (Vector2 v in points) b.Add(v); return b; }
		/// <summary>Centre of the bounding box.</summary>
		public Vector2 GetCenter() { return GetBBox().GetCenter(); }

		/// <summary>The point with the least coordinate along the axis (AxisX: x, else y).</summary>
		public Vector2 GetPointMin(Util.AxisType axis)
		{
			return points.OrderBy(v => axis == Util.AxisType.AxisX ? v.x : v.y).FirstOrDefault();
		}

		/// <summary>Even-odd test; points on the outline count as inside.</summary>
		public bool IsPointInside(Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
			{
				Vector2 a = points[i], b = points[j];
				if (p.OnLineSegment(a, b)) return true;
				if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
			}
			return inside;
		}

		/// <summary>Whether p lies inside (on the outline when includeBorder); an open polyline holds points only when asClosed.</summary>
		public bool IsPointInside(Vector2 p, bool includeBorder, bool asClosed)
		{
			if (!closed && !asClosed) return false;
			if (new Poly2(points, true).GetEdges().Any(e => e.OnLineSegment(p))) return includeBorder;
			return IsPointInside(p);
		}

		/// <summary>Whether all points of this polygon lie inside p.</summary>
		public bool IsInside(Poly2 p) { return points.All(p.IsPointInside); }
		/// <summary>Whether all points lie inside the box.</summary>
		public bool IsInside(BBox2 b) { return points.All(b.IsPointInside); }

		/// <summary>Crossings of the segment line with the edges, ordered from line.p1.</summary>
		public Vector2List IntersectLine(Line2 line, bool removeDuplicates)
		{
			Vector2List r = new Vector2List();
			foreach (Line2 e in GetEdges())
				if (line.IntersectSegment(e, out Vector2 p) && !(removeDuplicates && r.Any(q => q.NearEqual(p)))) r.Add(p);
			r.Sort((a, b) => line.p1.GetDistanceTo(a).CompareTo(line.p1.GetDistanceTo(b)));
			return r;
		}

		public void Translate(Vector2 v) { foreach (Vector2 p in points) p.Translate(v); }
		public void Translate(double dx, double dy) { Translate(new Vector2(dx, dy)); }
		public void Scale(double sx, double sy) { foreach (Vector2 p in points) { p.x *= sx; p.y *= sy; } }
		/// <summary>Rotates about the origin by angle (radians).</summary>
		public void Rotate(double angle) { foreach (Vector2 p in points) p.Rotate(Vector2.zeroVector, angle); }
		public void Transform(Matrix4 m) { foreach (Vector2 p in points) p.Transform(m); }

		/// <summary>Moves edge i by distance along its outer normal (to the right of a counter-clockwise outline).</summary>
		public void MoveEdgeParallel(int i, double distance)
		{
			Line2 e = GetEdge(i);
			Vector2 n = e.Direction.PerpendicularRight() * (Winding == Util.WindingRule.CounterClockWise ? distance : -distance);
			points[i].Translate(n);
			points[(i + 1) % points.Count].Translate(n);
		}

		/// <summary>Offsets all edges outwards by distance (inwards when negative), joining them at their crossings.</summary>
		public void MoveEdgesParallel(double distance)
		{
			List<Vector2> r = Offset(points, closed, Winding == Util.WindingRule.CounterClockWise ? -distance : distance);
			for (int i = 0; i < r.Count; i++) points[i] = r[i];
		}

		/// <summary>Offsets all edges outwards by distance.</summary>
		public void Inflate(double distance) { MoveEdgesParallel(distance); }

		/// <summary>Points of the path moved by distance to the left of each edge, mitred at the corners.</summary>
		internal static List<Vector2> Offset(IList<Vector2> pts, bool closed, double distance)
		{
			int n = pts.Count;
			List<Vector2> r = new List<Vector2>();
			for (int i = 0; i < n; i++)
			{
				bool hasPrev = closed || i > 0, hasNext = closed || i < n - 1;
				Line2 prev = hasPrev ? new Line2(pts[(i - 1 + n) % n], pts[i]).CreateParallel(distance) : null;
				Line2 next = hasNext ? new Line2(pts[i], pts[(i + 1) % n]).CreateParallel(distance) : null;
				if (prev != null && next != null && prev.Intersect(next, out Vector2 x)) r.Add(x);
				else r.Add(next != null ? next.p1 : prev != null ? prev.p2 : new Vector2(pts[i]));
			}
			return r;
		}

		/// <summary>An outline that encloses the path at a distance of radius (for hit tests).</summary>
		public Poly2 CreateBoundingPolygon(double radius)
		{
			if (points.Count == 1) return CreateShapeRectangular(points[0].x - radius, points[0].y - radius, points[0].x + radius, points[0].y + radius);
			if (closed)
			{
				Poly2 p = new Poly2(this);
				p.Inflate(radius);
				return p;
			}
			List<Vector2> pts = new List<Vector2>(points);
			Vector2 d0 = (pts[1] - pts[0]).Normalized() * radius, d1 = (pts[pts.Count - 1] - pts[pts.Count - 2]).Normalized() * radius;
			pts[0] = pts[0] - d0;
			pts[pts.Count - 1] = pts[pts.Count - 1] + d1;
			List<Vector2> left = Offset(pts, false, radius), right = Offset(pts, false, -radius);
			right.Reverse();
			return new Poly2(left.Concat(right), true);
		}

		/// <summary>The closed rectangle between the corners (x1, y1) and (x2, y2).</summary>
		public static Poly2 CreateShapeRectangular(double x1, double y1, double x2, double y2)
		{
			return new Poly2(new[] { new Vector2(x1, y1), new Vector2(x2, y1), new Vector2(x2, y2), new Vector2(x1, y2) }, true);
		}

		/// <summary>Convex hull (counter-clockwise, closed) of points.</summary>
		public static Poly2 ConvexHull(IEnumerable<Vector2> pts)
		{
			List<Vector2> p = pts.OrderBy(v => v.x).ThenBy(v => v.y).ToList();
			List<Vector2> h = new List<Vector2>();
			for (int pass = 0; pass < 2; pass++)
			{
				int start = h.Count;
				foreach (Vector2 v in p)
				{
					while (h.Count >= start + 2 && Vector2.CrossProduct(h[h.Count - 1] - h[h.Count - 2], v - h[h.Count - 2]) <= 0) h.RemoveAt(h.Count - 1);
					h.Add(v);
				}
				h.RemoveAt(h.Count - 1);
				p.Reverse();
			}
			if (h.Count == 0 && p.Count > 0) h.Add(p[0]);
			return new Poly2(h, true);
		}
		public static Poly2 ConvexHull(IEnumerable<Line2> lines) { return ConvexHull(lines.SelectMany(l => new[] { l.p1, l.p2 })); }
		public static Poly2 ConvexHull(IEnumerable<Poly2> polys) { return ConvexHull(polys.SelectMany(p => p.points)); }
	}
}
