using System;
using Cad.CyMath.Geo3D;

namespace Cad.CyMath
{
	/// <summary>
	/// An infinite plane: the points p with Normal·p = D (Normal unit length).
	/// </summary>
	[Serializable]
	public class Plane
	{
		Vector3 normal = Vector3.unitZ;
		double d;

		public Plane() { }
		public Plane(Vector3 normal, double d) { this.normal = new Vector3(normal).Normalized(); this.d = d; }
		/// <summary>The plane through point with the given normal.</summary>
		public Plane(Vector3 normal, Vector3 point)
		{
			this.normal = new Vector3(normal).Normalized();
			d = Vector3.DotProduct(this.normal, point);
		}
		/// <summary>The plane through three points, normal by the right-hand rule.</summary>
		public Plane(Vector3 p0, Vector3 p1, Vector3 p2) : this(Vector3.CrossProduct(p1 - p0, p2 - p0), p0) { }
		public Plane(Plane p) { normal = new Vector3(p.normal); d = p.d; }
		/// <summary>The plane of a polygon.</summary>
		public Plane(Poly3 poly) : this(poly.Normal, poly[0]) { }

		/// <summary>Free data of the caller.</summary>
		[NonSerialized]
		public object Tag;

		public Vector3 Normal { get { return normal; } set { normal = new Vector3(value).Normalized(); } }
		public double D { get { return d; } set { d = value; } }
		/// <summary>The point of the plane nearest the origin.</summary>
		public Vector3 PlanePoint => normal * d;

		public double A => normal.x;
		public double B => normal.y;
		public double C => normal.z;

		public Plane Clone() { return new Plane(this); }
		public void CopyValuesFrom(Plane p) { normal = new Vector3(p.normal); d = p.d; Tag = p.Tag; }

		public Vector3 GetPointInPlane() { return PlanePoint; }

		/// <summary>Signed distance of p, positive on the side the normal points to.</summary>
		public double GetDistanceTo(Vector3 p) { return Vector3.DotProduct(normal, p) - d; }

		public Util.PlaneSide GetPlaneSide(Vector3 p)
		{
			double s = GetDistanceTo(p);
			return Math.Abs(s) < 1e-9 ? Util.PlaneSide.OnPlane : s > 0 ? Util.PlaneSide.Positive : Util.PlaneSide.Negative;
		}

		public double GetDistance(Vector3 p) { return GetDistanceTo(p); }

		/// <summary>z of the plane above (x, y); NaN for upright planes.</summary>
		public double GetZHeightAt(double x, double y)
		{
			return Math.Abs(normal.z) < 1e-12 ? double.NaN : (d - normal.x * x - normal.y * y) / normal.z;
		}

		public double GetZHeightAt(Vector2 p) { return GetZHeightAt(p.x, p.y); }

		/// <summary>
		/// The transformation from world into plane coordinates: the plane becomes z = 0 with its normal as z, its
		/// horizontal direction as x.
		/// </summary>
		public Matrix4 CreateInverseMatrix()
		{
			Vector3 u = Vector3.CrossProduct(Vector3.unitZ, normal);
			if (u.Length < 1e-9) u = Vector3.unitX;
			u.Normalize();
			Vector3 v = Vector3.CrossProduct(normal, u).Normalized();
			return new Matrix4().SetCoordinateSystem(PlanePoint, u, v, normal).Inverse();
		}

		/// <summary>Signed distances of the 8 box corners.</summary>
		double[] CornerDistances(Vector3 min, Vector3 max)
		{
			double[] r = new double[8];
			for (int i = 0; i < 8; i++)
				r[i] = GetDistanceTo(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z));
			return r;
		}

		/// <summary>Whether the box lies wholly on the positive side.</summary>
		public bool EnclosesBounds(Vector3 min, Vector3 max) { return Array.TrueForAll(CornerDistances(min, max), t => t >= 0); }

		/// <summary>Whether the plane cuts the box.</summary>
		public bool IntersectsBounds(Vector3 min, Vector3 max)
		{
			double[] t = CornerDistances(min, max);
			return Array.Exists(t, x => x <= 0) && Array.Exists(t, x => x >= 0);
		}

		/// <summary>Orthogonal projection of p onto the plane.</summary>
		public Vector3 Project(Vector3 p) { return p - normal * GetDistanceTo(p); }

		/// <summary>Point where the ray meets the plane.</summary>
		public IntersectionResult Intersection(Ray ray) { return ray.Intersection(this); }

		/// <summary>The line where both planes meet (IntersectionLine); none when parallel.</summary>
		public IntersectionResult Intersection(Plane p)
		{
			Vector3 dir = Vector3.CrossProduct(normal, p.normal);
			double l2 = dir.LengthSquared;
			if (l2 < 1e-18) return new IntersectionResult();
			Vector3 point = (Vector3.CrossProduct(p.normal, dir) * d + Vector3.CrossProduct(dir, normal) * p.d) / l2;
			return new IntersectionResult(point) { IntersectionLine = new Line3(point, point + dir.Normalized()) };
		}

		/// <summary>Intersection of the infinite line through a and b; null when parallel.</summary>
		public Vector3 Intersection(Vector3 a, Vector3 b)
		{
			Vector3 dir = b - a;
			double den = Vector3.DotProduct(normal, dir);
			if (Math.Abs(den) < 1e-12) return null;
			return a + dir * (-GetDistanceTo(a) / den);
		}
	}
}
