using System;

namespace Cad.CyMath
{
	/// <summary>
	/// A 4x4 transformation for row vectors (p' = p * M, translation in row 3); a * b applies a first, then b.
	/// Angles are in radians; a positive rotation turns clockwise seen from the tip of its axis (about z:
	/// x towards -y), as the program's callers expect.
	/// </summary>
	[Serializable]
	public class Matrix4
	{
		readonly double[,] m = new double[4, 4];

		/// <summary>An identity matrix.</summary>
		public Matrix4() { InitIdentity(); }
		public Matrix4(Matrix4 a) { Array.Copy(a.m, m, 16); }

		public static Matrix4 identityMatrix => new Matrix4();

		/// <summary>The translation row.</summary>
		public Vector3 Origin => new Vector3(m[3, 0], m[3, 1], m[3, 2]);
		public Vector3 XAxis => new Vector3(m[0, 0], m[0, 1], m[0, 2]);
		public Vector3 YAxis => new Vector3(m[1, 0], m[1, 1], m[1, 2]);
		public Vector3 ZAxis => new Vector3(m[2, 0], m[2, 1], m[2, 2]);

		public void CopyValuesFrom(Matrix4 a) { Array.Copy(a.m, m, 16); }

		public override bool Equals(object obj)
		{
			Matrix4 a = obj as Matrix4;
			if (ReferenceEquals(a, null)) return false;
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					if (Math.Abs(a.m[i, j] - m[i, j]) > 1e-12) return false;
			return true;
		}
		public override int GetHashCode() { return m[3, 0].GetHashCode() ^ m[0, 0].GetHashCode(); }
		/// <summary>Equal by value (see Equals).</summary>
		public static bool operator ==(Matrix4 a, Matrix4 b) { return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b)); }
		public static bool operator !=(Matrix4 a, Matrix4 b) { return !(a == b); }

		public double this[int row, int col] { get { return m[row, col]; } set { m[row, col] = value; } }

		public Matrix4 InitIdentity()
		{
			Array.Clear(m, 0, 16);
			m[0, 0] = m[1, 1] = m[2, 2] = m[3, 3] = 1;
			return this;
		}

		public Matrix4 InitTranslated(double x, double y, double z)
		{
			InitIdentity();
			m[3, 0] = x; m[3, 1] = y; m[3, 2] = z;
			return this;
		}

		public Matrix4 InitScaled(double x, double y, double z)
		{
			InitIdentity();
			m[0, 0] = x; m[1, 1] = y; m[2, 2] = z;
			return this;
		}

		/// <summary>Rotation by angle about the axis through the origin (clockwise seen from the axis' tip).</summary>
		public Matrix4 InitAxisRotated(Vector3 axis, double angle)
		{
			Vector3 a = new Vector3(axis).Normalized();
			double c = Math.Cos(angle), s = -Math.Sin(angle), t = 1 - c;
			InitIdentity();
			// column-vector form R, stored transposed for row vectors
			double[,] r =
			{
				{ t * a.x * a.x + c, t * a.x * a.y - s * a.z, t * a.x * a.z + s * a.y },
				{ t * a.x * a.y + s * a.z, t * a.y * a.y + c, t * a.y * a.z - s * a.x },
				{ t * a.x * a.z - s * a.y, t * a.y * a.z + s * a.x, t * a.z * a.z + c }
			};
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					m[j, i] = r[i, j];
			return this;
		}

		public Matrix4 InitZRotated(double angle) { return InitAxisRotated(Vector3.unitZ, angle); }

		/// <summary>Mirroring at the plane through center with normal axis.</summary>
		public Matrix4 InitMirrored(Vector3 center, Vector3 axis) { return InitMirrored(new Plane(axis, center)); }

		public Matrix4 InitMirrored(Plane plane)
		{
			Vector3 n = plane.Normal;
			double[] v = { n.x, n.y, n.z };
			InitIdentity();
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++) m[i, j] -= 2 * v[i] * v[j];
				m[3, i] = 2 * plane.D * v[i];
			}
			return this;
		}

		/// <summary>Maps the unit axes onto xAxis, yAxis, zAxis and the origin onto origin.</summary>
		public Matrix4 SetCoordinateSystem(Vector3 origin, Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
		{
			InitIdentity();
			Vector3[] rows = { xAxis, yAxis, zAxis, origin };
			for (int i = 0; i < 4; i++)
			{
				m[i, 0] = rows[i].x; m[i, 1] = rows[i].y; m[i, 2] = rows[i].z;
			}
			return this;
		}

		public static Matrix4 Translation(double x, double y, double z) { return new Matrix4().InitTranslated(x, y, z); }
		public static Matrix4 Translation(Vector3 v) { return Translation(v.x, v.y, v.z); }
		public static Matrix4 Scaling(double x, double y, double z) { return new Matrix4().InitScaled(x, y, z); }
		public static Matrix4 RotationX(double angle) { return new Matrix4().InitAxisRotated(Vector3.unitX, angle); }
		/// <summary>RotationX by the angle of the given cosine and sine.</summary>
		public static Matrix4 RotationX(double cos, double sin) { return RotationX(Math.Atan2(sin, cos)); }
		public static Matrix4 RotationZ(double angle) { return new Matrix4().InitAxisRotated(Vector3.unitZ, angle); }
		public static Matrix4 Mirror(Plane plane) { return new Matrix4().InitMirrored(plane); }

		public static Matrix4 operator *(Matrix4 a, Matrix4 b)
		{
			Matrix4 r = new Matrix4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					double s = 0;
					for (int k = 0; k < 4; k++) s += a.m[i, k] * b.m[k, j];
					r.m[i, j] = s;
				}
			return r;
		}

		/// <summary>This transformation followed by a.</summary>
		public Matrix4 PostConcat(Matrix4 a) { Array.Copy((this * a).m, m, 16); return this; }
		/// <summary>a followed by this transformation.</summary>
		public Matrix4 PreConcat(Matrix4 a) { Array.Copy((a * this).m, m, 16); return this; }
		public Matrix4 PostTranslate(Vector3 v) { return PostConcat(Translation(v)); }
		public Matrix4 PreTranslate(Vector3 v) { return PreConcat(Translation(v)); }

		/// <summary>The transformed point (with perspective divide).</summary>
		public Vector3 MultPoint(double x, double y, double z)
		{
			double w = x * m[0, 3] + y * m[1, 3] + z * m[2, 3] + m[3, 3];
			Vector3 r = new Vector3(x * m[0, 0] + y * m[1, 0] + z * m[2, 0] + m[3, 0],
				x * m[0, 1] + y * m[1, 1] + z * m[2, 1] + m[3, 1],
				x * m[0, 2] + y * m[1, 2] + z * m[2, 2] + m[3, 2]);
			return w != 0 && w != 1 ? r / w : r;
		}
		public Vector3 MultPoint(Vector3 p) { return MultPoint(p.x, p.y, p.z); }

		/// <summary>The transformed direction, without translation, not normalized.</summary>
		public Vector3 MultNormalNotNormalize(Vector3 v)
		{
			return new Vector3(v.x * m[0, 0] + v.y * m[1, 0] + v.z * m[2, 0],
				v.x * m[0, 1] + v.y * m[1, 1] + v.z * m[2, 1],
				v.x * m[0, 2] + v.y * m[1, 2] + v.z * m[2, 2]);
		}

		/// <summary>The inverse (Gauss-Jordan); the identity when singular.</summary>
		public Matrix4 Inverse()
		{
			double[,] a = (double[,])m.Clone();
			Matrix4 r = new Matrix4();
			for (int c = 0; c < 4; c++)
			{
				int p = c;
				for (int i = c + 1; i < 4; i++) if (Math.Abs(a[i, c]) > Math.Abs(a[p, c])) p = i;
				if (Math.Abs(a[p, c]) < 1e-300) return new Matrix4();
				for (int j = 0; j < 4; j++)
				{
					double t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t;
					t = r.m[c, j]; r.m[c, j] = r.m[p, j]; r.m[p, j] = t;
				}
				double d = a[c, c];
				for (int j = 0; j < 4; j++) { a[c, j] /= d; r.m[c, j] /= d; }
				for (int i = 0; i < 4; i++)
				{
					if (i == c) continue;
					double f = a[i, c];
					for (int j = 0; j < 4; j++) { a[i, j] -= f * a[c, j]; r.m[i, j] -= f * r.m[c, j]; }
				}
			}
			return r;
		}

		/// <summary>
		/// Splits an affine matrix into scale, translation, rotation (Euler angles about X, Y, Z, applied in that
		/// order) and shear (xy, xz, yz); fills the given vectors.
		/// </summary>
		public void Decompose(out Vector3 scale, out Vector3 translation, out Vector3 rotation, out Vector3 shear)
		{
			scale = new Vector3(); translation = new Vector3(); rotation = new Vector3(); shear = new Vector3();
			Decompose(this, scale, translation, rotation, shear);
		}

		public static void Decompose(Matrix4 a, Vector3 scale, Vector3 translation, Vector3 rotation, Vector3 shear)
		{
			Vector3 r0 = new Vector3(a.m[0, 0], a.m[0, 1], a.m[0, 2]);
			Vector3 r1 = new Vector3(a.m[1, 0], a.m[1, 1], a.m[1, 2]);
			Vector3 r2 = new Vector3(a.m[2, 0], a.m[2, 1], a.m[2, 2]);
			translation.x = a.m[3, 0]; translation.y = a.m[3, 1]; translation.z = a.m[3, 2];
			scale.x = r0.Length;
			r0.Normalize();
			shear.x = Vector3.DotProduct(r0, r1);
			r1 -= r0 * shear.x;
			scale.y = r1.Length;
			r1.Normalize();
			shear.y = Vector3.DotProduct(r0, r2);
			r2 -= r0 * shear.y;
			shear.z = Vector3.DotProduct(r1, r2);
			r2 -= r1 * shear.z;
			scale.z = r2.Length;
			r2.Normalize();
			if (scale.y != 0) shear.x /= scale.y;
			if (scale.z != 0) { shear.y /= scale.z; shear.z /= scale.z; }
			if (Vector3.DotProduct(r0, Vector3.CrossProduct(r1, r2)) < 0)
			{
				scale.x = -scale.x; r0 = -r0;
			}
			rotation.y = Util.ASin(-r0.z);
			if (Math.Cos(rotation.y) > 1e-9)
			{
				rotation.x = Math.Atan2(r1.z, r2.z);
				rotation.z = Math.Atan2(r0.y, r0.x);
			}
			else
			{
				rotation.x = Math.Atan2(-r2.y, r1.y);
				rotation.z = 0;
			}
			// the angles above turn counter-clockwise; this library turns clockwise
			rotation.x = -rotation.x; rotation.y = -rotation.y; rotation.z = -rotation.z;
		}
	}
}
