using System;
using System.Collections.Generic;
using Cad.CyMath.Geo3D;

namespace Cad.CyMath.Geo2D
{
	/// <summary>
	/// A 2D line segment from p1 to p2.
	/// </summary>
	[Serializable]
	public class Line2
	{
		/// <summary>How two lines meet.</summary>
		public enum IntersectLineResult { NoIntersection, INTERSECTION_IN_RANGE, ORIGINAL_FIRST, Parallel, Overlapping, Collinear }

		public Vector2 p1, p2;

		public Line2() { p1 = new Vector2(); p2 = new Vector2(); }
		public Line2(Vector2 a, Vector2 b) { p1 = new Vector2(a); p2 = new Vector2(b); }
		public Line2(double x1, double y1, double x2, double y2) { p1 = new Vector2(x1, y1); p2 = new Vector2(x2, y2); }
		public Line2(Line2 l) : this(l.p1, l.p2) { }
		/// <summary>The xy projection of a 3D line.</summary>
		public Line2(Line3 l) : this(new Vector2(l.p1), new Vector2(l.p2)) { }
		public Line2(Vector3 a, Vector3 b) : this(new Vector2(a), new Vector2(b)) { }

		/// <summary>Free data of the caller.</summary>
		[NonSerialized]
		public object Tag;

		public double Length => (p2 - p1).Length;
		public Vector2 Direction => (p2 - p1).Normalized();
		/// <summary>Direction angle in radians.</summary>
		public double Angle => (p2 - p1).Angle;
		/// <summary>dy/dx; infinite for vertical lines.</summary>
		public double Slope => (p2.y - p1.y) / (p2.x - p1.x);
		public Vector2 MidPoint => Vector2.MidPoint(p1, p2);

		/// <summary>Foot of the perpendicular from p on the infinite line.</summary>
		public Vector2 PerpendicularPoint(Vector2 p)
		{
			Vector2 d = p2 - p1;
			double l = d.LengthSquared;
			return l == 0 ? new Vector2(p1) : p1 + d * (Vector2.DotProduct(p - p1, d) / l);
		}

		/// <summary>Signed distance of p from the infinite line, positive on the left.</summary>
		public double GetDistanceTo(Vector2 p)
		{
			double l = Length;
			return l == 0 ? p.GetDistanceTo(p1) : Vector2.CrossProduct(p2 - p1, p - p1) / l;
		}

		/// <summary>Distance of p from the segment.</summary>
		public double GetDistanceToSegment(Vector2 p)
		{
			Vector2 d = p2 - p1;
			double l = d.LengthSquared;
			double t = l == 0 ? 0 : Util.Clamp(Vector2.DotProduct(p - p1, d) / l, 0, 1);
			return (p1 + d * t).GetDistanceTo(p);
		}

		/// <summary>Parameters t (on this) and u (on l) of the crossing of both infinite lines; false when parallel.</summary>
		bool Params(Line2 l, out double t, out double u)
		{
			Vector2 d1 = p2 - p1, d2 = l.p2 - l.p1, r = l.p1 - p1;
			double den = Vector2.CrossProduct(d1, d2);
			t = u = 0;
			if (Math.Abs(den) < 1e-12 * Math.Max(1, d1.LengthSquared * d2.LengthSquared)) return false;
			t = Vector2.CrossProduct(r, d2) / den;
			u = Vector2.CrossProduct(r, d1) / den;
			return true;
		}

		/// <summary>Intersection of both infinite lines; false when parallel.</summary>
		public bool Intersect(Line2 l, out Vector2 point)
		{
			point = null;
			if (!Params(l, out double t, out _)) return false;
			point = p1 + (p2 - p1) * t;
			return true;
		}

		/// <summary>Intersection of both segments; false when they do not meet.</summary>
		public bool IntersectSegment(Line2 l, out Vector2 point)
		{
			point = null;
			const double e = 1e-9;
			if (!Params(l, out double t, out double u) || t < -e || t > 1 + e || u < -e || u > 1 + e) return false;
			point = p1 + (p2 - p1) * t;
			return true;
		}

		public Line2 Clone() { return new Line2(this); }
		public void CopyValuesFrom(Line2 l) { p1.CopyValuesFrom(l.p1); p2.CopyValuesFrom(l.p2); }
		public void CopyValuesTo(Line2 l) { l.CopyValuesFrom(this); }
		public bool NearEqual(Line2 l) { return p1.NearEqual(l.p1) && p2.NearEqual(l.p2); }
		public void SwapPoints() { Vector2 t = p1; p1 = p2; p2 = t; }
		public BBox2 GetBBox() { BBox2 b = new BBox2(); b.Add(p1); b.Add(p2); return b; }

		/// <summary>The point at distance from p1 towards p2.</summary>
		public Vector2 CreateCollinearPoint(double distance) { return p1.AddedToPoint(distance, p2 - p1); }
		/// <summary>Unit normal of the line, to its left.</summary>
		public Vector2 PerpendicularDirection() { return Direction.Perpendicular(); }
		/// <summary>Writes CreateParallel(distance) into result.</summary>
		public void CreateParallel(double distance, Line2 result) { result.CopyValuesFrom(CreateParallel(distance)); }

		/// <summary>A copy moved by distance to the left (negative: right).</summary>
		public Line2 CreateParallel(double distance)
		{
			Vector2 n = PerpendicularDirection() * distance;
			return new Line2(p1 + n, p2 + n);
		}

		/// <summary>Lengthens the line by before at p1 and by after at p2.</summary>
		public void Extend(double before, double after)
		{
			Vector2 d = Direction;
			p1 -= d * before;
			p2 += d * after;
		}

		/// <summary>Distance of p from the segment.</summary>
		public double GetDistanceToNew(Vector2 p) { return GetDistanceToSegment(p); }
		public bool OnLineSegment(Vector2 p) { return p.OnLineSegment(p1, p2); }
		public bool Contains(Vector2 p) { return OnLineSegment(p); }

		public void Translate(Vector2 v) { p1.Translate(v); p2.Translate(v); }
		public void Transform(Matrix4 m) { p1.Transform(m); p2.Transform(m); }
		/// <summary>Rotates both points by angle (radians) about center.</summary>
		public void Rotate(Vector2 center, double angle) { p1.Rotate(center, angle); p2.Rotate(center, angle); }
		/// <summary>Rotates about the origin.</summary>
		public void Rotate(double angle) { Rotate(Vector2.zeroVector, angle); }

		/// <summary>Stretches this line to cover the extreme points of the collinear lines along it.</summary>
		public void Merge(IEnumerable<Line2> lines, bool keepDirection)
		{
			Vector2 d = p2 - p1, a = p1, b = p2;
			double ta = 0, tb = d.LengthSquared;
			foreach (Line2 l in lines)
				foreach (Vector2 p in new[] { l.p1, l.p2 })
				{
					double t = Vector2.DotProduct(p - p1, d);
					if (t < ta) { ta = t; a = p; }
					if (t > tb) { tb = t; b = p; }
				}
			p1 = new Vector2(a);
			p2 = new Vector2(b);
			if (!keepDirection && p1.x > p2.x) SwapPoints();
		}

		/// <summary>Intersection of both infinite lines.</summary>
		public IntersectionResult Intersection(Line2 l)
		{
			return Intersect(l, out Vector2 p) ? new IntersectionResult(p) : new IntersectionResult();
		}

		public IntersectLineResult IntersectLine(Line2 l, Vector2 inter) { return IntersectLine(l, 1e-10, inter); }

		/// <summary>
		/// Classifies how l meets this line; a crossing point is written to inter. INTERSECTION_IN_RANGE: on both
		/// segments; ORIGINAL_FIRST: on l only; NoIntersection: off l.
		/// </summary>
		public IntersectLineResult IntersectLine(Line2 l, double tolerance, Vector2 inter)
		{
			Vector2 d1 = p2 - p1, d2 = l.p2 - l.p1;
			double den = Vector2.CrossProduct(d1, d2);
			if (Math.Abs(den) <= tolerance * Math.Max(1, d1.Length * d2.Length))
			{
				if (Math.Abs(GetDistanceTo(l.p1)) > Math.Max(tolerance, 1e-9)) return IntersectLineResult.Parallel;
				double l2 = d1.LengthSquared, s = Vector2.DotProduct(l.p1 - p1, d1) / l2, e = Vector2.DotProduct(l.p2 - p1, d1) / l2;
				return Math.Max(s, e) < 0 || Math.Min(s, e) > 1 ? IntersectLineResult.Collinear : IntersectLineResult.Overlapping;
			}
			Vector2 r = l.p1 - p1;
			double t = Vector2.CrossProduct(r, d2) / den, u = Vector2.CrossProduct(r, d1) / den;
			if (inter != null) inter.CopyValuesFrom(p1 + d1 * t);
			const double e0 = 1e-9;
			if (u < -e0 || u > 1 + e0) return IntersectLineResult.NoIntersection;
			return t < -e0 || t > 1 + e0 ? IntersectLineResult.ORIGINAL_FIRST : IntersectLineResult.INTERSECTION_IN_RANGE;
		}

		public override string ToString() { return $"{p1} - {p2}"; }
	}
}
