using System;

namespace Cad.CyMath
{
	/// <summary>
	/// Outcome of a line or ray intersection; the point is set in the dimension that was intersected.
	/// </summary>
	public class IntersectionResult
	{
		public bool IsIntersecting;
		public Vector2 Intersection2;
		public Vector3 Intersection3;
		/// <summary>The line where two planes meet.</summary>
		public Geo3D.Line3 IntersectionLine;

		public IntersectionResult() { }
		public IntersectionResult(Vector2 p) { IsIntersecting = p != null; Intersection2 = p; Intersection3 = p == null ? null : new Vector3(p); }
		public IntersectionResult(Vector3 p) { IsIntersecting = p != null; Intersection3 = p; Intersection2 = p == null ? null : new Vector2(p); }
	}

	/// <summary>
	/// Outcome of a ray test: whether it hits and at which distance along the ray direction.
	/// </summary>
	public struct IntersectResult
	{
		public bool Hit;
		public double Distance;

		public IntersectResult(bool hit, double distance) { Hit = hit; Distance = distance; }
	}

	/// <summary>
	/// A half line from origin along direction, with the length up to a hit.
	/// </summary>
	[Serializable]
	public class Ray
	{
		public Vector3 origin, direction;
		public double length = double.MaxValue;

		public Ray() { origin = new Vector3(); direction = Vector3.unitZ; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = new Vector3(origin); this.direction = new Vector3(direction); }
		public Ray(Ray r) : this(r.origin, r.direction) { length = r.length; }
		/// <summary>The ray from l.p1 through l.p2, as long as the line.</summary>
		public Ray(Geo3D.Line3 l) : this(l.p1, l.p2 - l.p1) { length = l.Length; }

		/// <summary>Distance along direction (in its units) to the plane; no hit when parallel or behind.</summary>
		public IntersectResult IntersectsPlane(Plane plane)
		{
			double den = Vector3.DotProduct(plane.Normal, direction);
			if (Math.Abs(den) < 1e-12) return new IntersectResult(false, 0);
			double t = -plane.GetDistanceTo(origin) / den;
			return new IntersectResult(t >= 0, t);
		}

		/// <summary>Point where the ray meets the plane.</summary>
		public IntersectionResult Intersection(Plane plane)
		{
			IntersectResult r = IntersectsPlane(plane);
			return r.Hit ? new IntersectionResult(origin + direction * r.Distance) : new IntersectionResult();
		}
	}
}
