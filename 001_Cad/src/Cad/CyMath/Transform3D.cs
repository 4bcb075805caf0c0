using System;

namespace Cad.CyMath
{
	/// <summary>
	/// The placement of an object: a Matrix4 with helpers that move, turn and scale it in place.
	/// </summary>
	[Serializable]
	public class Transform3D : ICloneable
	{
		Matrix4 matrix = new Matrix4();

		public Transform3D() { }
		public Transform3D(Transform3D t) { matrix = new Matrix4(t.matrix); }
		public Transform3D(Matrix4 m) { matrix = new Matrix4(m); }

		public Matrix4 Matrix { get { return matrix; } set { matrix = new Matrix4(value); } }

		/// <summary>Rotation about z in radians.</summary>
		public double Rotation
		{
			get
			{
				Vector3 s = new Vector3(), t = new Vector3(), r = new Vector3(), h = new Vector3();
				Matrix4.Decompose(matrix, s, t, r, h);
				return r.z;
			}
		}

		public Transform3D Clone() { return new Transform3D(this); }
		object ICloneable.Clone() { return Clone(); }
		public void CopyValuesFrom(Transform3D t) { matrix = new Matrix4(t.matrix); }

		public void Reset() { matrix.InitIdentity(); }
		public Matrix4 InverseMatrix => matrix.Inverse();
		public Vector3 ExtractTranslate() { return matrix.Origin; }

		/// <summary>Applies m after the current transformation.</summary>
		public void Transform(Matrix4 m) { matrix.PostConcat(m); }
		public void Move(Vector3 v) { matrix.PostTranslate(v); }
		public void Move(double x, double y) { Move(new Vector3(x, y, 0)); }
		/// <summary>Puts the origin at p, keeping rotation and scale.</summary>
		public void MoveTo(Vector3 p) { matrix[3, 0] = p.x; matrix[3, 1] = p.y; matrix[3, 2] = p.z; }
		public void MoveTo(double x, double y, double z) { MoveTo(new Vector3(x, y, z)); }
		/// <summary>Puts the origin at (p.x, p.y), keeping z.</summary>
		public void MoveTo(Vector2 p) { MoveTo(p.x, p.y, matrix[3, 2]); }

		/// <summary>Turns by angle (radians) about the axis through center.</summary>
		public void Rotate(Vector3 center, Vector3 axis, double angle)
		{
			matrix.PostConcat(Matrix4.Translation(-center) * new Matrix4().InitAxisRotated(axis, angle) * Matrix4.Translation(center));
		}
		/// <summary>Turns by angle (radians) about the z axis through the origin of the object.</summary>
		public void RotateZ(double angle) { Rotate(matrix.Origin, Vector3.unitZ, angle); }
		public void Rotate(double angle) { RotateZ(angle); }
		/// <summary>Turns about the x, y and z axes through the origin by the angles in r, in that order (as Matrix4.Decompose gives them).</summary>
		public void Rotate(Vector3 r)
		{
			matrix.PostConcat(new Matrix4().InitAxisRotated(Vector3.unitX, r.x) * new Matrix4().InitAxisRotated(Vector3.unitY, r.y) * new Matrix4().InitZRotated(r.z));
		}

		/// <summary>Scales about the origin of the object.</summary>
		public void Scale(Vector3 s) { Scale(s.x, s.y, s.z); }
		public void Scale(double sx, double sy, double sz = 1)
		{
			Vector3 o = matrix.Origin;
			matrix.PostConcat(Matrix4.Translation(-o) * Matrix4.Scaling(sx, sy, sz) * Matrix4.Translation(o));
		}
	}

	/// <summary>
	/// An affine 3D transformation for row vectors; a * b applies a first. Rotations turn as in Matrix4.
	/// </summary>
	[Serializable]
	public class Matrix34
	{
		readonly Matrix4 m;

		public Matrix34() { m = new Matrix4(); }
		Matrix34(Matrix4 a) { m = a; }

		public Vector3 Origin => m.Origin;

		public static Matrix34 operator *(Matrix34 a, Matrix34 b) { return new Matrix34(a.m * b.m); }
		public Vector3 MultPoint(Vector3 p) { return m.MultPoint(p); }
		public Vector3 MultPoint(double x, double y, double z) { return m.MultPoint(x, y, z); }
		public Vector3 MultNormalNotNormalize(Vector3 v) { return m.MultNormalNotNormalize(v); }

		public static Matrix34 Invert(Matrix34 a) { return new Matrix34(a.m.Inverse()); }
		public static Matrix34 Translation(double x, double y, double z) { return new Matrix34(Matrix4.Translation(x, y, z)); }
		public static Matrix34 Scaling(double x, double y, double z) { return new Matrix34(Matrix4.Scaling(x, y, z)); }
		public static Matrix34 RotationX(double angle) { return new Matrix34(Matrix4.RotationX(angle)); }
		/// <summary>RotationX by the angle of the given cosine and sine.</summary>
		public static Matrix34 RotationX(double cos, double sin) { return RotationX(Math.Atan2(sin, cos)); }
		public static Matrix34 RotationZ(double angle) { return new Matrix34(Matrix4.RotationZ(angle)); }
		/// <summary>RotationZ by the angle of the given cosine and sine.</summary>
		public static Matrix34 RotationZ(double cos, double sin) { return RotationZ(Math.Atan2(sin, cos)); }

		/// <summary>The frame at a with its x axis towards b and its z axis up (x when a-b is vertical).</summary>
		public static Matrix34 FromTwoPoints(Vector3 a, Vector3 b)
		{
			Vector3 x = (b - a).Normalized();
			Vector3 y = Vector3.CrossProduct(Vector3.unitZ, x);
			if (y.Length < 1e-9) y = Vector3.CrossProduct(x, Vector3.unitX);
			y.Normalize();
			return new Matrix34(new Matrix4().SetCoordinateSystem(a, x, y, Vector3.CrossProduct(x, y)));
		}
	}

	/// <summary>
	/// A plane given by a point and its normal.
	/// </summary>
	[Serializable]
	public class PlanePN
	{
		public PlanePN(Vector3 point, Vector3 normal) { Point = new Vector3(point); Normal = new Vector3(normal).Normalized(); }

		public Vector3 Point { get; }
		public Vector3 Normal { get; }

		/// <summary>Where the infinite line through a and b meets the plane; null when parallel.</summary>
		public Vector3 Intersection(Vector3 a, Vector3 b) { return new Plane(Normal, Point).Intersection(a, b); }
	}

	/// <summary>
	/// A colour of four doubles 0..1.
	/// </summary>
	[Serializable]
	public class Color4
	{
		public double r, g, b, a = 1;

		public Color4() { }
		public Color4(double r, double g, double b, double a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color4(System.Drawing.Color c) : this(c.R / 255.0, c.G / 255.0, c.B / 255.0, c.A / 255.0) { }
		public Color4(Color4 c) : this(c.r, c.g, c.b, c.a) { }

		/// <summary>0 when every component differs by at most tolerance, else the sign of the first difference.</summary>
		public int CompareTo(Color4 c, double tolerance)
		{
			foreach (double d in new[] { r - c.r, g - c.g, b - c.b, a - c.a })
				if (Math.Abs(d) > tolerance) return Math.Sign(d);
			return 0;
		}

		public void Set(double r, double g, double b) { this.r = r; this.g = g; this.b = b; }
		public void CopyValuesFrom(Color4 c) { r = c.r; g = c.g; b = c.b; a = c.a; }
		public void CopyValuesFrom(System.Drawing.Color c) { CopyValuesFrom(new Color4(c)); }

		public void CopyValuesTo(out System.Drawing.Color c)
		{
			Func<double, int> f = v => (int)Math.Round(Util.Clamp(v, 0, 1) * 255);
			c = System.Drawing.Color.FromArgb(f(a), f(r), f(g), f(b));
		}
	}
}
