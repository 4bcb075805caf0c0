using System;
using System.Collections.Generic;
using System.Linq;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;

namespace Cad.CyMath.Geo3D
{
	/// <summary>
	/// A 3D polyline, a polygon when Closed.
	/// </summary>
	[Serializable]
	public class Poly3 : IGeo3D
	{
		/// <summary>Checks of UserValidation.</summary>
		[Flags]
		public enum UserValidationFlags
		{
			None = 0, NoDoubledPoints = 1, Polygon = 2, Coplanar = 4, SelfIntersectionCheck = 8, CheckConsistency = 16, SetResult = 32,
			FlagInhibitStacking = 64, FlagCheckCoplanarity = Coplanar, FlagCheckContinuity = CheckConsistency
		}

		Vector3List points = new Vector3List();
		bool closed;

		/// <summary>Free data of the caller.</summary>
		[NonSerialized]
		public object Tag;

		public Poly3() { }
		public Poly3(int capacity, bool closed) { points.Capacity = capacity; this.closed = closed; }
		public Poly3(IEnumerable<Vector3> pts, bool closed) { foreach (Vector3 v in pts) points.Add(new Vector3(v)); this.closed = closed; }
		public Poly3(Poly3 p) : this(p.points, p.closed) { Tag = p.Tag; }
		/// <summary>A 2D polyline at z = 0.</summary>
		public Poly3(IEnumerable<Vector3> pts) : this(pts, false) { }
		public Poly3(Poly2 p) : this(p.Points.Select(v => new Vector3(v)), p.Closed) { }

		public Vector3List Points => points;
		public int PointCount => points.Count;
		public bool Closed { get { return closed; } set { closed = value; } }
		public Vector3 this[int i] { get { return points[i]; } set { points[i] = value; } }
		public Vector3 FirstPoint => points[0];
		public Vector3 LastPoint => points[points.Count - 1];
		public int EdgeCount => points.Count < 2 ? 0 : closed ? points.Count : points.Count - 1;

		public Poly3 Clone() { return new Poly3(this); }
		object ICloneable.Clone() { return Clone(); }
		public void CopyValuesFrom(Poly3 p) { points.Clear(); foreach (Vector3 v in p.points) points.Add(new Vector3(v)); closed = p.closed; Tag = p.Tag; }
		public void CopyValuesFrom(IGeo3D g) { CopyValuesFrom((Poly3)g); }

		/// <summary>Unit normal by Newell's method (right-hand rule over the point order); zero when degenerate.</summary>
		public Vector3 Normal
		{
			get
			{
				return NewellSum().Normalized();
			}
		}

		/// <summary>Newell's sum over the edges: twice the projected areas, unnormalized.</summary>
		private Vector3 NewellSum()
		{
			Vector3 n = new Vector3();
			for (int i = 0; i < points.Count; i++)
			{
				Vector3 a = points[i], b = points[(i + 1) % points.Count];
				n.x += (a.y - b.y) * (a.z + b.z);
				n.y += (a.z - b.z) * (a.x + b.x);
				n.z += (a.x - b.x) * (a.y + b.y);
			}
			return n;
		}

		/// <summary>Area of the (planar) polygon.</summary>
		public double Area
		{
			get
			{
				Vector3 s = NewellSum();
				return Math.Abs(Vector3.DotProduct(s, s.Normalized())) / 2;
			}
		}

		/// <summary>Orientation seen from +z (from +y or +x when the polygon stands upright).</summary>
		public Util.WindingRule Winding
		{
			get
			{
				Vector3 n = NewellSum();
				double s = Math.Abs(n.z) > 1e-12 ? n.z : Math.Abs(n.y) > 1e-12 ? n.y : n.x;
				return s < 0 ? Util.WindingRule.ClockWise : Util.WindingRule.CounterClockWise;
			}
			set { if (value != Winding) points.Reverse(); }
		}

		/// <summary>Whether the polygon has 4 corners with right angles.</summary>
		public bool IsRectangle => points.Count == 4 && Enumerable.Range(0, 4).All(i => new Triangle3(points[i], points[(i + 1) % 4], points[(i + 2) % 4]).GetRightAnglePointIndex() == 2);

		/// <summary>The plane of the polygon; null when it has no area.</summary>
		public Plane GetPolygonPlane()
		{
			Vector3 n = Normal;
			return n.Length < 0.5 ? null : new Plane(n, points[0]);
		}

		/// <summary>Angle (radians) of the first edge in the xy plane.</summary>
		public double FlatAngle => points.Count < 2 ? 0 : (points[1] - points[0]).Angle;
		/// <summary>Extent along the first edge.</summary>
		public double FlatWidth => Extent(true);
		/// <summary>Extent across the first edge, within the polygon's plane.</summary>
		public double FlatHeight => Extent(false);

		double Extent(bool along)
		{
			if (points.Count < 2) return 0;
			Vector3 u = (points[1] - points[0]).Normalized();
			Vector3 n = Normal;
			if (n.Length < 0.5) n = Vector3.unitZ;
			Vector3 d = along ? u : Vector3.CrossProduct(n, u).Normalized();
			double min = double.MaxValue, max = double.MinValue;
			foreach (Vector3 p in points)
			{
				double t = Vector3.DotProduct(p - points[0], d);
				min = Math.Min(min, t); max = Math.Max(max, t);
			}
			return max - min;
		}

		public Line3 GetEdge(int i) { return new Line3(points[i], points[(i + 1) % points.Count]); }
		public void GetEdge(int i, Line3 edge) { edge.CopyValuesFrom(GetEdge(i)); }
		public Line3List GetEdges() { Line3List l = new Line3List(); for (int i = 0; i < EdgeCount; i++) l.Add(GetEdge(i)); return l; }
		/// <summary>The edges' xy projections.</summary>
		public Line2List GetEdges2() { return new Line2List(GetEdges()); }

		public BBox3 GetBBox() { BBox3 b = new BBox3(); foreach (Vector3 v in points) b.Add(v); return b; }
		/// <summary>Centre of the bounding box.</summary>
		public Vector3 GetCenter() { return GetBBox().GetCenter(); }

		/// <summary>The point with the greatest coordinate along the axis.</summary>
		public Vector3 GetPointMax(Util.AxisType axis)
		{
			return points.OrderByDescending(v => axis == Util.AxisType.AxisX ? v.x : axis == Util.AxisType.AxisY ? v.y : v.z).FirstOrDefault();
		}

		/// <summary>Whether p lies inside the polygon (on its outline when includeBorder), tested in the polygon's plane; unless ignoreDistance p must lie in that plane.</summary>
		public bool IsPointInside(Vector3 p, bool includeBorder, bool ignoreDistance)
		{
			Plane pl = GetPolygonPlane();
			if (pl == null || (!ignoreDistance && Math.Abs(pl.GetDistanceTo(p)) > 1e-6)) return false;
			Matrix4 m = pl.CreateInverseMatrix();
			Poly2 flat = new Poly2(points.Select(v => new Vector2(m.MultPoint(v))), true);
			Vector2 q = new Vector2(m.MultPoint(p));
			if (flat.GetEdges().Any(e => e.OnLineSegment(q))) return includeBorder;
			return flat.IsPointInside(q);
		}

		/// <summary>At least 2 points (3 with area when Closed), no doubled neighbours, no crossing edges.</summary>
		public bool IsValid => UserValidation(UserValidationFlags.NoDoubledPoints | UserValidationFlags.SelfIntersectionCheck | (closed ? UserValidationFlags.Polygon : 0), false);

		/// <summary>
		/// Checks the polygon against the flags; SetResult first drops doubled points. The report flag is for
		/// interactive callers; this library shows nothing.
		/// </summary>
		public bool UserValidation(UserValidationFlags flags, bool report)
		{
			if ((flags & UserValidationFlags.SetResult) != 0) RemoveDuplicates();
			if (points.Count < 2) return false;
			if ((flags & (UserValidationFlags.NoDoubledPoints | UserValidationFlags.CheckConsistency)) != 0)
				for (int i = 0; i < EdgeCount; i++) if (GetEdge(i).Length < 1e-9) return false;
			if ((flags & UserValidationFlags.Polygon) != 0 && (points.Count < 3 || Area < 1e-12)) return false;
			if ((flags & UserValidationFlags.Coplanar) != 0)
			{
				Plane pl = GetPolygonPlane();
				if (pl == null || points.Any(v => Math.Abs(pl.GetDistanceTo(v)) > 1e-6)) return false;
			}
			if ((flags & (UserValidationFlags.SelfIntersectionCheck | UserValidationFlags.CheckConsistency)) != 0 && SelfIntersects()) return false;
			return true;
		}

		/// <summary>Whether two edges that are not neighbours cross (in the polygon's plane).</summary>
		bool SelfIntersects()
		{
			Plane pl = GetPolygonPlane();
			Matrix4 m = pl == null ? new Matrix4() : pl.CreateInverseMatrix();
			List<Line2> e = GetEdges().Select(l => new Line2(new Vector2(m.MultPoint(l.p1)), new Vector2(m.MultPoint(l.p2)))).ToList();
			for (int i = 0; i < e.Count; i++)
				for (int j = i + 2; j < e.Count; j++)
				{
					if (closed && i == 0 && j == e.Count - 1) continue;
					if (e[i].IntersectSegment(e[j], out _)) return true;
				}
			return false;
		}

		/// <summary>Drops points equal to their predecessor (and a closing point equal to the first).</summary>
		public void RemoveDuplicates()
		{
			for (int i = points.Count - 1; i > 0; i--) if (points[i].NearEqual(points[i - 1])) points.RemoveAt(i);
			if (closed && points.Count > 1 && points[points.Count - 1].NearEqual(points[0])) points.RemoveAt(points.Count - 1);
		}

		/// <summary>Drops doubled points and points that lie on the line between their neighbours.</summary>
		public void RemoveUnnecessaryPoints()
		{
			RemoveDuplicates();
			for (int i = points.Count - 1; i >= 0 && points.Count > 2; i--)
			{
				if (!closed && (i == 0 || i == points.Count - 1)) continue;
				Vector3 a = points[(i - 1 + points.Count) % points.Count], b = points[(i + 1) % points.Count];
				if (Vector3.CrossProduct(points[i] - a, b - a).Length < 1e-9 * Math.Max(1, (b - a).LengthSquared)) points.RemoveAt(i);
			}
		}

		/// <summary>Outer normal of edge i in the polygon's plane.</summary>
		Vector3 EdgeNormal(int i, Vector3 n)
		{
			return Vector3.CrossProduct(GetEdge(i).Direction, n).Normalized();
		}

		/// <summary>Moves edge i by distance along its outer normal.</summary>
		public void MoveEdgeParallel(int i, double distance)
		{
			Vector3 n = Normal;
			if (n.Length < 0.5) n = Vector3.unitZ;
			Vector3 d = EdgeNormal(i, n) * distance;
			points[i].Translate(d);
			points[(i + 1) % points.Count].Translate(d);
		}

		/// <summary>Grows the polygon by distance at the edge opposite edge i (away from it).</summary>
		public void Extend(double distance, int i) { MoveEdgeParallel((i + points.Count / 2) % points.Count, distance); }

		/// <summary>Offsets all edges by distance within the plane (outwards for positive values), joining them at their crossings.</summary>
		public void MoveEdgesParallel(double distance, Plane plane)
		{
			Vector3 n = Normal;
			if (n.Length < 0.5) n = plane.Normal;
			Matrix4 m = new Plane(n, points[0]).CreateInverseMatrix(), back = m.Inverse();
			List<Vector2> flat = points.Select(v => new Vector2(m.MultPoint(v))).ToList();
			List<Vector2> r = Poly2.Offset(flat, closed, -distance);
			for (int i = 0; i < r.Count; i++) points[i] = back.MultPoint(r[i].x, r[i].y, 0);
		}

		public void Translate(Vector3 v) { foreach (Vector3 p in points) p.Translate(v); }
		public void Translate(double x, double y, double z) { Translate(new Vector3(x, y, z)); }
		public void Scale(double sx, double sy, double sz) { foreach (Vector3 p in points) p.Scale(sx, sy, sz); }
		public void Transform(Matrix4 m) { foreach (Vector3 p in points) p.Transform(m); }
		public void Rotate(Vector3 center, Vector3 axis, double angle) { foreach (Vector3 p in points) p.Rotate(center, axis, angle); }

		/// <summary>Splits the polygon into triangles by ear clipping in its plane; null when it has no area.</summary>
		public Triangle3List Tesselate()
		{
			Plane pl = GetPolygonPlane();
			if (pl == null) return null;
			Matrix4 m = pl.CreateInverseMatrix();
			List<int> idx = Enumerable.Range(0, PointCount).ToList();
			List<Vector2> p = points.Select(v => new Vector2(m.MultPoint(v))).ToList();
			if (new Poly2(p, true).SignedArea < 0) idx.Reverse();
			Triangle3List r = new Triangle3List();
			while (idx.Count > 3)
			{
				int ear = -1;
				for (int i = 0; i < idx.Count && ear < 0; i++)
				{
					int a = idx[(i - 1 + idx.Count) % idx.Count], b = idx[i], c = idx[(i + 1) % idx.Count];
					if (Vector2.CrossProduct(p[b] - p[a], p[c] - p[a]) <= 1e-12) continue;
					Poly2 t = new Poly2(new[] { p[a], p[b], p[c] }, true);
					if (!idx.Any(k => !p[k].NearEqual(p[a]) && !p[k].NearEqual(p[b]) && !p[k].NearEqual(p[c]) && t.IsPointInside(p[k]))) ear = i;
				}
				if (ear < 0) break;
				r.Add(new Triangle3(points[idx[(ear - 1 + idx.Count) % idx.Count]], points[idx[ear]], points[idx[(ear + 1) % idx.Count]]));
				idx.RemoveAt(ear);
			}
			if (idx.Count == 3) r.Add(new Triangle3(points[idx[0]], points[idx[1]], points[idx[2]]));
			return r;
		}

		/// <summary>The horizontal rectangle with the corners min and max (in x and y) at the height of min.</summary>
		public static Poly3 CreateShapeRectangular(Vector3 min, Vector3 max)
		{
			Poly3 p = CreateShapeRectangular(max.x - min.x, max.y - min.y, 0);
			p.Translate(min);
			return p;
		}

		/// <summary>The horizontal rectangle from (0, 0, z) to (width, depth, z), counter-clockwise.</summary>
		public static Poly3 CreateShapeRectangular(double width, double depth, double z)
		{
			return new Poly3(new[] { new Vector3(0, 0, z), new Vector3(width, 0, z), new Vector3(width, depth, z), new Vector3(0, depth, z) }, true);
		}

		/// <summary>
		/// The rectangle with the diagonal a-b in the plane through a with the normal; its sides run
		/// horizontally and up the plane (along x and y when the plane is horizontal).
		/// </summary>
		public static Poly3 CreateShapeRectangular(Vector3 a, Vector3 b, Vector3 normal)
		{
			Vector3 n = new Vector3(normal).Normalized();
			Vector3 u = Vector3.CrossProduct(Vector3.unitZ, n);
			if (u.Length < 1e-9) u = Vector3.unitX;
			u.Normalize();
			Vector3 v = Vector3.CrossProduct(n, u).Normalized();
			Vector3 d = b - a;
			double du = Vector3.DotProduct(d, u), dv = Vector3.DotProduct(d, v);
			return new Poly3(new[] { a, a + u * du, a + u * du + v * dv, a + v * dv }, true);
		}
	}
}
