using System;
using Cad.CyMath.Geo2D;

namespace Cad.CyMath.Geo3D
{
	/// <summary>
	/// A 3D line segment from p1 to p2.
	/// </summary>
	[Serializable]
	public class Line3 : IGeo3D
	{
		public Vector3 p1, p2;

		/// <summary>Free data of the caller.</summary>
		[NonSerialized]
		public object Tag;

		public Line3() { p1 = new Vector3(); p2 = new Vector3(); }
		public Line3(Vector3 a, Vector3 b) { p1 = new Vector3(a); p2 = new Vector3(b); }
		public Line3(double x1, double y1, double z1, double x2, double y2, double z2) { p1 = new Vector3(x1, y1, z1); p2 = new Vector3(x2, y2, z2); }
		public Line3(Line3 l) : this(l.p1, l.p2) { }
		/// <summary>A 2D line at z = 0.</summary>
		public Line3(Line2 l) : this(new Vector3(l.p1), new Vector3(l.p2)) { }
		/// <summary>The line from start along direction with the given length.</summary>
		public Line3(Vector3 start, Vector3 direction, double length) : this(start, start + direction.Normalized() * length) { }

		public double Length => (p2 - p1).Length;
		/// <summary>Unit direction from p1 to p2.</summary>
		public Vector3 Direction => (p2 - p1).Normalized();
		public Vector3 MidPoint => (p1 + p2) * 0.5;
		/// <summary>Direction angle of the xy projection in radians, -PI..PI.</summary>
		public double Angle => (p2 - p1).Angle;
		/// <summary>dy/dx of the xy projection; infinite for lines along y.</summary>
		public double Slope => p2.x == p1.x ? double.PositiveInfinity : (p2.y - p1.y) / (p2.x - p1.x);

		/// <summary>Direction p1 to p2, unit length when normalized.</summary>
		public Vector3 GetDirection(bool normalized = false) { return normalized ? Direction : p2 - p1; }

		public Line3 Clone() { return new Line3(this); }
		object ICloneable.Clone() { return Clone(); }
		public void CopyValuesFrom(IGeo3D g) { CopyValuesFrom((Line3)g); }
		public void CopyValuesFrom(Line3 l) { p1.CopyValuesFrom(l.p1); p2.CopyValuesFrom(l.p2); }
		public bool NearEqual(Line3 l) { return p1.NearEqual(l.p1) && p2.NearEqual(l.p2); }
		public void SwapPoints() { Vector3 t = p1; p1 = p2; p2 = t; }
		/// <summary>Reverses the line when swap is set.</summary>
		public void SwapDirection(bool swap) { if (swap) SwapPoints(); }
		public BBox3 GetBBox() { BBox3 b = new BBox3(); b.Add(p1); b.Add(p2); return b; }

		/// <summary>The point at distance from p1 towards p2.</summary>
		public Vector3 CreateCollinearPoint(double distance) { return p1 + Direction * distance; }
		/// <summary>The point at fraction t of the way from p1 to p2.</summary>
		public Vector3 CreateCollinearPointEx(double t) { return p1 + (p2 - p1) * t; }

		/// <summary>A copy moved by distance to the left in the xy plane.</summary>
		public Line3 CreateParallel(double distance) { return CreateParallel(distance, new Plane(Vector3.unitZ, 0)); }

		/// <summary>A copy moved by distance to the left within the plane.</summary>
		public Line3 CreateParallel(double distance, Plane plane)
		{
			Vector3 n = Vector3.CrossProduct(plane.Normal, Direction).Normalized() * distance;
			return new Line3(p1 + n, p2 + n);
		}

		public Line3 CreateParallelEx(double distance, Plane plane) { return CreateParallel(distance, plane); }

		/// <summary>A copy moved by distance to the left in the plane that holds the line and the z axis (up when vertical).</summary>
		public Line3 CreateParallel3D(double distance)
		{
			Vector3 n = Vector3.CrossProduct(Vector3.unitZ, Direction);
			if (n.Length < 1e-9) n = Vector3.unitX;
			n = n.Normalized() * distance;
			return new Line3(p1 + n, p2 + n);
		}

		/// <summary>Lengthens the line by before at p1 and by after at p2.</summary>
		public void Extend(double before, double after)
		{
			Vector3 d = Direction;
			p1 -= d * before;
			p2 += d * after;
		}

		/// <summary>Foot of the perpendicular from p on the infinite line.</summary>
		public Vector3 PerpendicularPoint(Vector3 p) { return Vector3.PlumbPoint(p, p1, p2); }
		public Vector3 Project(Vector3 p) { return PerpendicularPoint(p); }
		/// <summary>Distance of p from the infinite line.</summary>
		public double GetDistanceTo(Vector3 p) { return PerpendicularPoint(p).GetDistanceTo(p); }
		public bool OnLineSegment(Vector3 p) { return Vector3.OnLineSegment(p, p1, p2); }

		/// <summary>Distance of p from the line within the plane, negative on the left (where CreateParallel with a positive distance goes).</summary>
		public double GetDistanceTo(Vector3 p, Plane plane) { return Vector3.DotProduct(p - p1, Vector3.CrossProduct(Direction, plane.Normal).Normalized()); }

		/// <summary>Direction angle (radians, 0..2PI) of the line projected onto a principal plane, from its first axis.</summary>
		public double GetAngleTo(Util.PlaneType plane)
		{
			Vector3 d = p2 - p1;
			double a = plane == Util.PlaneType.PlaneXZ ? Math.Atan2(d.z, d.x) : plane == Util.PlaneType.PlaneYZ ? Math.Atan2(d.z, d.y) : Math.Atan2(d.y, d.x);
			return Util.NormalizeAngle(a);
		}

		/// <summary>Whether both lines run in the same or opposite direction.</summary>
		public bool IsParallel(Line3 l) { return Vector3.CrossProduct(Direction, l.Direction).Length < 1e-9; }

		/// <summary>
		/// Point of this infinite line nearest to the infinite line l (their intersection when they meet);
		/// false when parallel.
		/// </summary>
		public bool Intersect(Line3 l, out Vector3 point)
		{
			point = null;
			Vector3 d1 = p2 - p1, d2 = l.p2 - l.p1, r = p1 - l.p1;
			double a = Vector3.DotProduct(d1, d1), b = Vector3.DotProduct(d1, d2), e = Vector3.DotProduct(d2, d2);
			double den = a * e - b * b;
			if (a == 0 || e == 0 || Math.Abs(den) < 1e-12 * a * e) return false;
			double t = (b * Vector3.DotProduct(d2, r) - e * Vector3.DotProduct(d1, r)) / den;
			point = p1 + d1 * t;
			return true;
		}

		/// <summary>Intersection of both infinite lines, see Intersect.</summary>
		public IntersectionResult Intersection(Line3 l) { return Intersect(l, out Vector3 p) ? new IntersectionResult(p) : new IntersectionResult(); }
		public IntersectionResult IntersectionNew(Line3 l) { return Intersection(l); }

		/// <summary>Where the infinite line meets the plane through point with the normal; null when parallel.</summary>
		public Vector3 IntersectionPlaneNew(Vector3 normal, Vector3 point) { return new Plane(normal, point).Intersection(p1, p2); }

		public void Translate(Vector3 v) { p1.Translate(v); p2.Translate(v); }
		public void Translate(double x, double y, double z) { Translate(new Vector3(x, y, z)); }
		public void Transform(Matrix4 m) { p1.Transform(m); p2.Transform(m); }
		public void Rotate(Vector3 center, Vector3 axis, double angle) { p1.Rotate(center, axis, angle); p2.Rotate(center, axis, angle); }

		public override string ToString() { return $"{p1} - {p2}"; }
	}
}
