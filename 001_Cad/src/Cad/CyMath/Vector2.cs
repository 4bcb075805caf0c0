using System;

namespace Cad.CyMath
{
	/// <summary>
	/// A point or direction in the plane.
	/// </summary>
	[Serializable]
	public class Vector2
	{
		public double x, y;

		public Vector2() { }
		public Vector2(double x, double y) { this.x = x; this.y = y; }
		public Vector2(Vector2 v) : this(v.x, v.y) { }
		/// <summary>The x and y of a 3D point.</summary>
		public Vector2(Vector3 v) : this(v.x, v.y) { }
		/// <summary>A 2D point from 3D coordinates; z is dropped.</summary>
		public Vector2(double x, double y, double z) : this(x, y) { }
		/// <summary>Projection of a 3D point along the axis: AxisX keeps (y, z), AxisY keeps (x, z), else (x, y).</summary>
		public Vector2(Vector3 v, Util.AxisType axis)
			: this(axis == Util.AxisType.AxisX ? v.y : v.x, axis == Util.AxisType.AxisX || axis == Util.AxisType.AxisY ? v.z : v.y) { }

		/// <summary>Free data of the caller.</summary>
		[NonSerialized]
		public object Tag;

		public static Vector2 zeroVector => new Vector2();
		public static Vector2 unitX => new Vector2(1, 0);
		public static Vector2 unitY => new Vector2(0, 1);

		/// <summary>Length; setting it rescales the vector (a zero vector stays zero).</summary>
		public double Length
		{
			get { return Math.Sqrt(x * x + y * y); }
			set { double l = Normalize(); if (l > 0) { x *= value; y *= value; } }
		}
		public double LengthSquared => x * x + y * y;
		/// <summary>Direction angle in radians, -PI..PI, as Math.Atan2 gives it: the callers fold negative angles themselves.</summary>
		public double Angle => Math.Atan2(y, x);

		/// <summary>Makes this vector unit length (a zero vector stays zero); returns its former length.</summary>
		public double Normalize()
		{
			double l = Length;
			if (l > 0) { x /= l; y /= l; }
			return l;
		}

		public double GetDistanceTo(Vector2 v) { return (this - v).Length; }
		public static double DotProduct(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		/// <summary>z of the 3D cross product.</summary>
		public static double CrossProduct(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
		public static Vector2 MidPoint(Vector2 a, Vector2 b) { return new Vector2((a.x + b.x) / 2, (a.y + b.y) / 2); }
		public static bool NearEqual(Vector2 a, Vector2 b) { return Util.NearEqual(a.x, b.x) && Util.NearEqual(a.y, b.y); }

		/// <summary>Side of the directed line a-b this point lies on.</summary>
		public Util.VectorSide GetLocation(Vector2 a, Vector2 b)
		{
			double c = CrossProduct(b - a, this - a);
			return Util.NearZero(c) ? Util.VectorSide.OnLine : c > 0 ? Util.VectorSide.Left : Util.VectorSide.Right;
		}

		/// <summary>Rotates this point by angle (radians) about the origin and returns it.</summary>
		public Vector2 Rotate(double angle) { return Rotate(zeroVector, angle); }

		/// <summary>
		/// Rotates this point counter-clockwise by angle (radians) about center, as texts are drawn and Angle counts,
		/// and returns it: the opposite sense of Matrix4, which callers turning 3D and 2D together (BaseArrow) negate.
		/// </summary>
		public Vector2 Rotate(Vector2 center, double angle)
		{
			double c = Math.Cos(angle), s = Math.Sin(angle), dx = x - center.x, dy = y - center.y;
			x = center.x + dx * c - dy * s;
			y = center.y + dx * s + dy * c;
			return this;
		}

		/// <summary>The unit vector of the given direction angle.</summary>
		public static Vector2 Vector2FromAngle(double angle) { return new Vector2(Math.Cos(angle), Math.Sin(angle)); }

		public Vector2 Clone() { return new Vector2(this); }
		public void CopyValuesFrom(Vector2 v) { x = v.x; y = v.y; }
		public void CopyValuesFrom(Vector3 v) { x = v.x; y = v.y; }
		public bool NearEqual(Vector2 v) { return NearEqual(this, v); }
		public bool NearEqual(Vector2 v, double tolerance) { return GetDistanceTo(v) <= tolerance; }
		public void SetValues(double x, double y) { this.x = x; this.y = y; }
		public double GetAngleTo(Vector2 v) { double l = Length * v.Length; return l == 0 ? 0 : Util.ACos(DotProduct(this, v) / l); }

		public Vector2 Add(Vector2 v) { x += v.x; y += v.y; return this; }
		public Vector2 Added(Vector2 v) { return this + v; }
		public Vector2 Subtracted(Vector2 v) { return this - v; }
		public Vector2 Multiplied(double s) { return this * s; }
		public Vector2 Invert() { x = -x; y = -y; return this; }
		public Vector2 Inverted() { return -this; }
		public Vector2 Normalized() { Vector2 v = new Vector2(this); v.Normalize(); return v; }
		/// <summary>Unit vector from p to this point.</summary>
		public Vector2 SubtractNormalized(Vector2 p) { return (this - p).Normalized(); }
		/// <summary>Moves this point by distance along dir and returns it.</summary>
		public Vector2 AddToPoint(double distance, Vector2 dir) { return Add(dir.Normalized() * distance); }
		/// <summary>The point at distance along dir from this point.</summary>
		public Vector2 AddedToPoint(double distance, Vector2 dir) { return this + dir.Normalized() * distance; }
		/// <summary>AddedToPoint as a 3D point at z = 0.</summary>
		public Vector3 AddedToPoint3(double distance, Vector2 dir) { return new Vector3(AddedToPoint(distance, dir)); }
		public Vector2 Translate(Vector2 v) { return Add(v); }
		public Vector2 Translate(double dx, double dy) { x += dx; y += dy; return this; }
		public Vector2 Translated(Vector2 v) { return this + v; }
		/// <summary>Turns this vector by +90 degrees (to the left).</summary>
		public Vector2 Perpendicular() { double t = x; x = -y; y = t; return this; }
		/// <summary>Turns this vector by -90 degrees (to the right).</summary>
		public Vector2 PerpendicularRight() { double t = x; x = y; y = -t; return this; }
		public Vector2 Perpendiculared() { return new Vector2(-y, x); }
		public Vector2 PerpendicularedRight() { return new Vector2(y, -x); }
		public Vector2 Clamp(double min, double max) { x = Util.Clamp(x, min, max); y = Util.Clamp(y, min, max); return this; }
		public Vector2 Transform(Matrix4 m) { Vector3 r = m.MultPoint(x, y, 0); x = r.x; y = r.y; return this; }
		public Vector2 MidPoint(Vector2 v) { return MidPoint(this, v); }

		/// <summary>Whether this point lies left of the directed line a-b.</summary>
		public bool OnLeftSide(Vector2 a, Vector2 b) { return GetLocation(a, b) == Util.VectorSide.Left; }

		/// <summary>Whether this point lies on the segment a-b.</summary>
		public bool OnLineSegment(Vector2 a, Vector2 b)
		{
			Vector2 d = b - a;
			if (Math.Abs(CrossProduct(d, this - a)) > 1e-6 * Math.Max(1, d.Length)) return false;
			double t = DotProduct(this - a, d);
			return t >= -1e-9 && t <= d.LengthSquared + 1e-9;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, double s) { return new Vector2(a.x * s, a.y * s); }
		public static Vector2 operator *(double s, Vector2 a) { return a * s; }
		public static Vector2 operator /(Vector2 a, double s) { return new Vector2(a.x / s, a.y / s); }

		public override string ToString() { return $"({x}, {y})"; }
	}
}
