using System;

namespace Cad.CyMath.Geo3D
{
	/// <summary>
	/// An ellipse in the plane through Center with Normal; its x axis is the plane's horizontal direction
	/// turned counter-clockwise about the normal by Angle (radians).
	/// </summary>
	[Serializable]
	public class Ellipse3 : IGeo3D
	{
		Vector3 center, normal;
		public double RadiusX, RadiusY;
		/// <summary>Rotation of the x axis about the normal, radians.</summary>
		public double Angle;

		public Ellipse3(Vector3 center, double radiusX, double radiusY, Vector3 normal, double angle = 0)
		{
			this.center = new Vector3(center); this.normal = new Vector3(normal).Normalized();
			RadiusX = radiusX; RadiusY = radiusY; Angle = angle;
		}
		public Ellipse3(Ellipse3 e) : this(e.center, e.RadiusX, e.RadiusY, e.normal, e.Angle) { }

		public Vector3 Center => center;
		public Vector3 Normal => normal;

		/// <summary>Unit x and y axes of the ellipse.</summary>
		protected void Axes(out Vector3 u, out Vector3 v)
		{
			u = Vector3.CrossProduct(Vector3.unitZ, normal);
			if (u.Length < 1e-9) u = Vector3.unitX;
			u = u.Normalized().Rotate(Vector3.zeroVector, normal, -Angle);
			v = Vector3.CrossProduct(normal, u).Normalized();
		}

		/// <summary>The point at parameter t (radians).</summary>
		public Vector3 PointAt(double t)
		{
			Axes(out Vector3 u, out Vector3 v);
			return center + u * (RadiusX * Math.Cos(t)) + v * (RadiusY * Math.Sin(t));
		}

		/// <summary>Parameter of the point p (projected into the plane).</summary>
		public double ParameterOf(Vector3 p)
		{
			Axes(out Vector3 u, out Vector3 v);
			Vector3 d = p - center;
			return Util.NormalizeAngle(Math.Atan2(Vector3.DotProduct(d, v) / RadiusY, Vector3.DotProduct(d, u) / RadiusX));
		}

		/// <summary>The outline as segments points, counter-clockwise about the normal.</summary>
		public Poly3 Discretize(int segments = 32, bool closed = true)
		{
			Poly3 p = new Poly3(segments, closed);
			for (int i = 0; i < segments; i++) p.Points.Add(PointAt(Util.TWO_PI * i / segments));
			return p;
		}

		/// <summary>The enclosing rectangle in the ellipse's plane, along its axes.</summary>
		public Rect3 GetBoundingRect()
		{
			Axes(out Vector3 u, out Vector3 v);
			u *= RadiusX; v *= RadiusY;
			return new Rect3(center - u - v, center - u + v, center + u + v);
		}

		public Ellipse3 Clone() { return (Ellipse3)MemberwiseCloneDeep(); }
		object ICloneable.Clone() { return Clone(); }
		/// <summary>A copy with its own vectors.</summary>
		protected object MemberwiseCloneDeep()
		{
			Ellipse3 e = (Ellipse3)MemberwiseClone();
			e.center = new Vector3(center); e.normal = new Vector3(normal);
			e.CopyPoints(this);
			return e;
		}
		/// <summary>Copies further points of derived shapes.</summary>
		protected virtual void CopyPoints(Ellipse3 source) { }

		public void CopyValuesFrom(IGeo3D g)
		{
			Ellipse3 e = (Ellipse3)g;
			center = new Vector3(e.center); normal = new Vector3(e.normal);
			RadiusX = e.RadiusX; RadiusY = e.RadiusY; Angle = e.Angle;
			CopyPoints(e);
		}

		public virtual void Translate(Vector3 t) { center.Translate(t); }

		public virtual void Rotate(Vector3 c, Vector3 axis, double angle)
		{
			Axes(out Vector3 u, out _);
			center.Rotate(c, axis, angle);
			normal.Rotate(Vector3.zeroVector, axis, angle);
			SetXAxis(u.Rotate(Vector3.zeroVector, axis, angle));
		}

		public virtual void Transform(Matrix4 m)
		{
			Axes(out Vector3 u, out Vector3 v);
			Vector3 tu = m.MultNormalNotNormalize(u * RadiusX), tv = m.MultNormalNotNormalize(v * RadiusY);
			center.Transform(m);
			normal = Vector3.CrossProduct(tu, tv).Normalized();
			RadiusX = tu.Length; RadiusY = tv.Length;
			SetXAxis(tu);
		}

		/// <summary>Sets Angle so that the x axis runs along u.</summary>
		void SetXAxis(Vector3 u)
		{
			Angle = 0;
			Axes(out Vector3 u0, out Vector3 v0);
			Angle = Math.Atan2(Vector3.DotProduct(u, v0), Vector3.DotProduct(u, u0));
		}
	}

	/// <summary>
	/// A circle in the plane through Center with Normal.
	/// </summary>
	[Serializable]
	public class Circle3 : Ellipse3
	{
		public Circle3(Vector3 center, double radius, Vector3 normal) : base(center, radius, radius, normal) { }

		public double Radius { get { return RadiusX; } set { RadiusX = RadiusY = value; } }
		public new Circle3 Clone() { return (Circle3)MemberwiseCloneDeep(); }
	}

	/// <summary>
	/// An elliptic arc from StartPoint counter-clockwise (about the normal) to EndPoint.
	/// </summary>
	[Serializable]
	public class Arc3 : Ellipse3
	{
		Vector3 start, end;

		public Arc3(Vector3 center, double radiusX, double radiusY, Vector3 startPoint, Vector3 endPoint, Vector3 normal, double angle = 0)
			: base(center, radiusX, radiusY, normal, angle)
		{
			start = new Vector3(startPoint); end = new Vector3(endPoint);
		}

		public Vector3 StartPoint => start;
		public Vector3 EndPoint => end;

		/// <summary>Swept angle of the parameter, 0..2PI (a full turn when start and end meet).</summary>
		public double Sweep
		{
			get
			{
				double s = Util.NormalizeAngle(ParameterOf(end) - ParameterOf(start));
				return s < 1e-12 ? Util.TWO_PI : s;
			}
		}

		/// <summary>
		/// The arc as segments + 1 points from start to end (segments by default 32); pie adds the centre and
		/// closes the outline, closedEnd ends exactly on EndPoint.
		/// </summary>
		public Poly3 Discretize(bool pie, int segments, bool closedEnd)
		{
			double t0 = ParameterOf(start), sweep = Sweep;
			Poly3 p = new Poly3(segments + 2, pie);
			for (int i = 0; i <= segments; i++) p.Points.Add(PointAt(t0 + sweep * i / segments));
			if (closedEnd) { p.Points[0] = new Vector3(start); p.Points[segments] = new Vector3(end); }
			if (pie) p.Points.Add(new Vector3(Center));
			return p;
		}
		public Poly3 Discretize(bool pie, bool closedEnd) { return Discretize(pie, 32, closedEnd); }
		public Poly3 Discretize(bool pie) { return Discretize(pie, 32, true); }

		public new Arc3 Clone() { return (Arc3)MemberwiseCloneDeep(); }
		protected override void CopyPoints(Ellipse3 source)
		{
			Arc3 a = (Arc3)source;
			start = new Vector3(a.start); end = new Vector3(a.end);
		}

		public override void Translate(Vector3 t) { base.Translate(t); start.Translate(t); end.Translate(t); }
		public override void Rotate(Vector3 c, Vector3 axis, double angle) { base.Rotate(c, axis, angle); start.Rotate(c, axis, angle); end.Rotate(c, axis, angle); }
		public override void Transform(Matrix4 m) { base.Transform(m); start.Transform(m); end.Transform(m); }
	}
}
