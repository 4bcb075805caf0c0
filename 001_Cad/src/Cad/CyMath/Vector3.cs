using System;

namespace Cad.CyMath
{
	/// <summary>
	/// A point or direction in 3D space.
	/// </summary>
	[Serializable]
	public class Vector3 : IGeo3D
	{
		public double x, y, z;

		public Vector3() { }
		public Vector3(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(Vector3 v) : this(v.x, v.y, v.z) { }
		/// <summary>A 2D point at z = 0.</summary>
		public Vector3(Vector2 v) : this(v.x, v.y, 0) { }
		public Vector3(Vector2 v, double z) : this(v.x, v.y, z) { }

		/// <summary>Free data of the caller.</summary>
		[NonSerialized]
		public object Tag;

		public static Vector3 zeroVector => new Vector3();
		public static Vector3 unitX => new Vector3(1, 0, 0);
		public static Vector3 unitY => new Vector3(0, 1, 0);
		public static Vector3 unitZ => new Vector3(0, 0, 1);
		public static Vector3 negativeUnitX => new Vector3(-1, 0, 0);
		public static Vector3 negativeUnitY => new Vector3(0, -1, 0);
		public static Vector3 negativeUnitZ => new Vector3(0, 0, -1);

		/// <summary>Length; setting it rescales the vector (a zero vector stays zero).</summary>
		public double Length
		{
			get { return Math.Sqrt(x * x + y * y + z * z); }
			set { double l = Normalize(); if (l > 0) { x *= value; y *= value; z *= value; } }
		}
		public double LengthSquared => x * x + y * y + z * z;

		/// <summary>Makes this vector unit length (a zero vector stays zero); returns its former length.</summary>
		public double Normalize()
		{
			double l = Length;
			if (l > 0) { x /= l; y /= l; z /= l; }
			return l;
		}

		/// <summary>A unit length copy.</summary>
		public Vector3 Normalized() { Vector3 v = new Vector3(this); v.Normalize(); return v; }

		public static double DotProduct(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 CrossProduct(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		public double DotProduct(Vector3 v) { return DotProduct(this, v); }
		public Vector3 CrossProduct(Vector3 v) { return CrossProduct(this, v); }

		public double GetDistanceTo(Vector3 v) { return (this - v).Length; }

		/// <summary>Angle between this and v in radians, 0..PI.</summary>
		public double GetAngleTo(Vector3 v)
		{
			double l = Length * v.Length;
			return l == 0 ? 0 : Util.ACos(DotProduct(this, v) / l);
		}

		/// <summary>Foot of the perpendicular from p onto the infinite line through a and b.</summary>
		public static Vector3 PlumbPoint(Vector3 p, Vector3 a, Vector3 b)
		{
			double t = 0;
			return PlumbPoint(p, a, b, ref t);
		}

		/// <summary>Foot of the perpendicular from p onto the line through a and b; t gets its place (0 at a, 1 at b).</summary>
		public static Vector3 PlumbPoint(Vector3 p, Vector3 a, Vector3 b, ref double t)
		{
			Vector3 d = b - a;
			double l = d.LengthSquared;
			t = l == 0 ? 0 : DotProduct(p - a, d) / l;
			return a + d * t;
		}

		/// <summary>Intersection of the infinite line through a and b with the plane through p0 with normal n; null when parallel.</summary>
		public static Vector3 IntersectionLinePlane(Vector3 a, Vector3 b, Vector3 p0, Vector3 n)
		{
			return new Plane(n, p0).Intersection(a, b);
		}

		/// <summary>Whether p lies on the segment a-b.</summary>
		public static bool OnLineSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 d = b - a;
			if (CrossProduct(d, p - a).Length > 1e-6 * Math.Max(1, d.Length)) return false;
			double t = DotProduct(p - a, d);
			return t >= -1e-9 && t <= d.LengthSquared + 1e-9;
		}

		public bool NearEqual(Vector3 v) { return Util.NearEqual(x, v.x) && Util.NearEqual(y, v.y) && Util.NearEqual(z, v.z); }
		public static bool NearEqual(Vector3 a, Vector3 b) { return a.NearEqual(b); }
		public bool NearEqual(Vector3 v, double tolerance) { return GetDistanceTo(v) <= tolerance; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, double s) { return new Vector3(a.x * s, a.y * s, a.z * s); }
		public static Vector3 operator *(double s, Vector3 a) { return a * s; }
		public static Vector3 operator /(Vector3 a, double s) { return new Vector3(a.x / s, a.y / s, a.z / s); }

		/// <summary>Direction angle of the xy part in radians, -PI..PI, as Vector2.Angle.</summary>
		public double Angle => Math.Atan2(y, x);

		/// <summary>The greatest of x, y and z.</summary>
		public double MaxVal() { return Math.Max(x, Math.Max(y, z)); }

		public Vector3 Clone() { return new Vector3(this); }
		object ICloneable.Clone() { return Clone(); }
		public void CopyValuesFrom(IGeo3D g) { CopyValuesFrom((Vector3)g); }
		public void CopyValuesFrom(Vector3 v) { x = v.x; y = v.y; z = v.z; }
		public void CopyValuesFrom(Vector2 v) { x = v.x; y = v.y; }
		public void SetValues(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
		/// <summary>Exchanges the values of this and v.</summary>
		public void Swap(Vector3 v)
		{
			Vector3 t = new Vector3(v);
			v.CopyValuesFrom(this);
			CopyValuesFrom(t);
		}

		public Vector3 Invert() { x = -x; y = -y; z = -z; return this; }
		public Vector3 Inverted() { return -this; }
		public Vector3 MidPoint(Vector3 v) { return (this + v) * 0.5; }
		public Vector3 Translate(Vector3 v) { x += v.x; y += v.y; z += v.z; return this; }
		public Vector3 Translate(double dx, double dy, double dz) { x += dx; y += dy; z += dz; return this; }
		public Vector3 Translated(Vector3 v) { return this + v; }
		public Vector3 Scale(double sx, double sy, double sz) { x *= sx; y *= sy; z *= sz; return this; }
		public Vector3 Transform(Matrix4 m) { CopyValuesFrom(m.MultPoint(this)); return this; }
		public Vector3 Transformed(Matrix4 m) { return m.MultPoint(this); }

		/// <summary>Rotates this point by angle (radians) about the axis through center, clockwise as in Matrix4.</summary>
		public Vector3 Rotate(Vector3 center, Vector3 axis, double angle)
		{
			CopyValuesFrom(new Matrix4().InitAxisRotated(axis, angle).MultPoint(this - center) + center);
			return this;
		}
		public Vector3 RotateZ(Vector3 center, double angle) { return Rotate(center, unitZ, angle); }
		public Vector3 RotateZ(double angle) { return Rotate(zeroVector, unitZ, angle); }
		public Vector3 RotatedZ(double angle) { return new Vector3(this).RotateZ(angle); }

		/// <summary>The coordinate axis this direction runs along, None when it runs along none.</summary>
		public Util.AxisType GetNormalAxis()
		{
			Vector3 n = Normalized();
			if (Math.Abs(Math.Abs(n.x) - 1) < 1e-9) return Util.AxisType.AxisX;
			if (Math.Abs(Math.Abs(n.y) - 1) < 1e-9) return Util.AxisType.AxisY;
			if (Math.Abs(Math.Abs(n.z) - 1) < 1e-9) return Util.AxisType.AxisZ;
			return Util.AxisType.None;
		}

		/// <summary>Equal when x, y and z are equal.</summary>
		public override bool Equals(object obj) { return obj is Vector3 v && x == v.x && y == v.y && z == v.z; }
		public override int GetHashCode() { return (x.GetHashCode() * 397 ^ y.GetHashCode()) * 397 ^ z.GetHashCode(); }

		public override string ToString() { return $"({x}, {y}, {z})"; }
	}
}
