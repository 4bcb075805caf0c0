using System;
using System.Linq;

namespace Cad.CyMath.Geo3D
{
	/// <summary>Shapes of triangles the tools draw.</summary>
	public enum TriangleType { EquiLateral, IsoCeles, Isoceles = IsoCeles }

	/// <summary>
	/// A triangle p1, p2, p3; p1-p2 is its base.
	/// </summary>
	[Serializable]
	public class Triangle3 : IGeo3D
	{
		public Vector3 p1, p2, p3;

		/// <summary>Per edge (bit 0: p1-p2, 1: p2-p3, 2: p3-p1): joined smoothly to a neighbour, see TriangleNeighbours.</summary>
		internal int neighbourFlags;

		/// <summary>Free data of the caller.</summary>
		[NonSerialized]
		public object Tag;

		public Triangle3() { p1 = new Vector3(); p2 = new Vector3(); p3 = new Vector3(); }
		public Triangle3(Vector3 a, Vector3 b, Vector3 c) { p1 = new Vector3(a); p2 = new Vector3(b); p3 = new Vector3(c); }
		public Triangle3(Triangle3 t) : this(t.p1, t.p2, t.p3) { Tag = t.Tag; neighbourFlags = t.neighbourFlags; }
		/// <summary>The triangle of a polygon's first three points.</summary>
		public Triangle3(Poly3 p) : this(p[0], p[1], p[2]) { }

		/// <summary>Unit normal by the right-hand rule over p1, p2, p3.</summary>
		public Vector3 Normal => Vector3.CrossProduct(p2 - p1, p3 - p1).Normalized();
		public double Area => Vector3.CrossProduct(p2 - p1, p3 - p1).Length / 2;
		/// <summary>Distance of p3 from the base line p1-p2.</summary>
		public double Height => new Line3(p1, p2).GetDistanceTo(p3);
		public Vector3 GetCenter() { return (p1 + p2 + p3) / 3; }

		public Triangle3 Clone() { return new Triangle3(this); }
		object ICloneable.Clone() { return Clone(); }
		public void CopyValuesFrom(Triangle3 t) { p1.CopyValuesFrom(t.p1); p2.CopyValuesFrom(t.p2); p3.CopyValuesFrom(t.p3); Tag = t.Tag; neighbourFlags = t.neighbourFlags; }
		public void CopyValuesFrom(IGeo3D g) { CopyValuesFrom((Triangle3)g); }

		/// <summary>Sets corner i (0..2).</summary>
		public void SetPoint(int i, Vector3 p) { (i == 0 ? p1 : i == 1 ? p2 : p3).CopyValuesFrom(p); }

		/// <summary>1, 2 or 3 for the corner with a right angle, 0 when there is none.</summary>
		public int GetRightAnglePointIndex()
		{
			Vector3[] p = { p1, p2, p3 };
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = p[(i + 1) % 3] - p[i], b = p[(i + 2) % 3] - p[i];
				if (Math.Abs(Vector3.DotProduct(a, b)) < 1e-9 * Math.Max(1, a.Length * b.Length)) return i + 1;
			}
			return 0;
		}

		/// <summary>Moves p3 across the base so that the height becomes h.</summary>
		public void SetHeight(double h)
		{
			Vector3 foot = new Line3(p1, p2).PerpendicularPoint(p3), up = p3 - foot;
			if (up.Length < 1e-12) up = Vector3.CrossProduct(Normal.Length > 0.5 ? Normal : Vector3.unitZ, p2 - p1);
			p3.CopyValuesFrom(foot + up.Normalized() * h);
		}

		/// <summary>Stretches the base p1-p2 about its middle to length w.</summary>
		public void SetWidth(double w)
		{
			Vector3 m = (p1 + p2) * 0.5, d = (p2 - p1).Normalized() * (w / 2);
			p1.CopyValuesFrom(m - d);
			p2.CopyValuesFrom(m + d);
		}

		public Poly3 CreatePolygon() { return new Poly3(new[] { p1, p2, p3 }, true); }

		public void Translate(Vector3 v) { p1.Translate(v); p2.Translate(v); p3.Translate(v); }
		public void Transform(Matrix4 m) { p1.Transform(m); p2.Transform(m); p3.Transform(m); }
		public void Rotate(Vector3 center, Vector3 axis, double angle) { foreach (Vector3 p in new[] { p1, p2, p3 }) p.Rotate(center, axis, angle); }
	}
}
