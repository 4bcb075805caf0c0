using System;

namespace Cad.CyMath.Geo2D
{
	/// <summary>
	/// A circle in the plane.
	/// </summary>
	[Serializable]
	public class Circle2
	{
		public Vector2 Center;
		public double Radius;

		public Circle2(Vector2 center, double radius) { Center = new Vector2(center); Radius = radius; }

		/// <summary>The outline as segments points, counter-clockwise.</summary>
		public Poly2 Discretize(int segments = 32, bool closed = true)
		{
			Poly2 p = new Poly2(segments, closed);
			for (int i = 0; i < segments; i++)
			{
				double t = Util.TWO_PI * i / segments;
				p.Points.Add(new Vector2(Center.x + Radius * Math.Cos(t), Center.y + Radius * Math.Sin(t)));
			}
			return p;
		}

		/// <summary>Lower left and upper right corner of the enclosing square.</summary>
		public void GetCorners(out Vector2 min, out Vector2 max)
		{
			min = new Vector2(Center.x - Radius, Center.y - Radius);
			max = new Vector2(Center.x + Radius, Center.y + Radius);
		}
	}

	/// <summary>
	/// An ellipse in the plane: radii and counter-clockwise rotation of the x axis (radians).
	/// </summary>
	[Serializable]
	public class Ellipse2
	{
		public Vector2 Center;
		public double RadiusX, RadiusY, Angle;

		public Ellipse2(Vector2 center, double radiusX, double radiusY, double angle = 0)
		{
			Center = new Vector2(center); RadiusX = radiusX; RadiusY = radiusY; Angle = angle;
		}

		/// <summary>The outline as segments points, counter-clockwise.</summary>
		public Poly2 Discretize(int segments = 32)
		{
			Arc2 a = new Arc2(RadiusX, RadiusY, Angle, 0, Util.TWO_PI) { Center = Center };
			Poly2 p = new Poly2(segments, true);
			for (int i = 0; i < segments; i++) p.Points.Add(a.PointAt(Util.TWO_PI * i / segments));
			return p;
		}
	}

	/// <summary>
	/// An elliptic arc in the plane: radii, counter-clockwise rotation of the x axis, start parameter and sweep
	/// (radians).
	/// </summary>
	[Serializable]
	public class Arc2
	{
		public Vector2 Center = new Vector2();
		public double RadiusX, RadiusY, Angle, StartAngle, SweepAngle;

		/// <summary>An arc about the origin.</summary>
		public Arc2(double radiusX, double radiusY, double angle, double startAngle, double sweepAngle)
		{
			RadiusX = radiusX; RadiusY = radiusY; Angle = angle; StartAngle = startAngle; SweepAngle = sweepAngle;
		}

		/// <summary>The arc from startPoint counter-clockwise to endPoint.</summary>
		public Arc2(Vector2 center, double radiusX, double radiusY, Vector2 startPoint, Vector2 endPoint, double angle)
		{
			Center = new Vector2(center); RadiusX = radiusX; RadiusY = radiusY; Angle = angle;
			StartAngle = ParameterOf(startPoint);
			SweepAngle = Util.NormalizeAngle(ParameterOf(endPoint) - StartAngle);
			if (SweepAngle < 1e-12) SweepAngle = Util.TWO_PI;
		}

		double ParameterOf(Vector2 p)
		{
			Vector2 d = new Vector2(p - Center).Rotate(Vector2.zeroVector, -Angle);
			return Math.Atan2(d.y / RadiusY, d.x / RadiusX);
		}

		public Vector2 PointAt(double t)
		{
			return new Vector2(RadiusX * Math.Cos(t), RadiusY * Math.Sin(t)).Rotate(Vector2.zeroVector, Angle) + Center;
		}

		/// <summary>The arc as segments + 1 points; pie adds the centre and closes the outline.</summary>
		public Poly2 Discretize(bool pie, int segments = 32) { return Discretize(pie, segments, false); }

		/// <summary>As Discretize; the last point lies on the end of the arc whether or not closedEnd is set.</summary>
		public Poly2 Discretize(bool pie, int segments, bool closedEnd)
		{
			Poly2 p = new Poly2(segments + 2, pie);
			for (int i = 0; i <= segments; i++) p.Points.Add(PointAt(StartAngle + SweepAngle * i / segments));
			if (pie) p.Points.Add(new Vector2(Center));
			return p;
		}
	}

	/// <summary>
	/// An axis parallel rectangle from its lower left corner.
	/// </summary>
	[Serializable]
	public class Rect2
	{
		public Vector2 leftBottom;
		public double Width, Height;

		public Rect2(Vector2 leftBottom, double width, double height) { this.leftBottom = new Vector2(leftBottom); Width = width; Height = height; }

		public Poly2 CreatePolygon() { return Poly2.CreateShapeRectangular(leftBottom.x, leftBottom.y, leftBottom.x + Width, leftBottom.y + Height); }
		public void Translate(double dx, double dy) { leftBottom.Translate(dx, dy); }
	}
}

namespace Cad.CyMath.Geo2D
{
	/// <summary>
	/// Intersections of 2D lines.
	/// </summary>
	public static class Intersection2
	{
		/// <summary>How two lines meet: crossing on both segments, crossing off a segment, parallel or on one line.</summary>
		public enum LineIntersectionType { None, LineCrossing, Outside, Parallel, LinesIdentical, Intersection = LineCrossing, Intersecting = LineCrossing }

		/// <summary>Whether two lines meet (cross or lie on one line) and where.</summary>
		public struct LineIntersectionResult
		{
			public bool Hit;
			public LineIntersectionType Type;
			public Vector2 IntersectionPoint;
		}

		/// <summary>Crossing of the lines a1-a2 and b1-b2, see the other overload.</summary>
		public static LineIntersectionResult IntersectionTwoLines(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
		{
			return IntersectionTwoLines(new Line2(a1, a2), new Line2(b1, b2));
		}

		/// <summary>
		/// Crossing of the infinite lines a and b. Lines on one line hit with b.p1 as point; parallel ones miss.
		/// </summary>
		public static LineIntersectionResult IntersectionTwoLines(Line2 a, Line2 b)
		{
			LineIntersectionResult r = new LineIntersectionResult();
			Vector2 p = new Vector2();
			Line2.IntersectLineResult k = a.IntersectLine(b, 1e-10, p);
			switch (k)
			{
				case Line2.IntersectLineResult.Parallel: r.Type = LineIntersectionType.Parallel; break;
				case Line2.IntersectLineResult.Collinear:
				case Line2.IntersectLineResult.Overlapping: r.Hit = true; r.Type = LineIntersectionType.LinesIdentical; r.IntersectionPoint = new Vector2(b.p1); break;
				default:
					r.Hit = true;
					r.IntersectionPoint = p;
					r.Type = k == Line2.IntersectLineResult.INTERSECTION_IN_RANGE ? LineIntersectionType.LineCrossing : LineIntersectionType.Outside;
					break;
			}
			return r;
		}
	}
}

namespace Cad.CyMath.Geo2D
{
	/// <summary>
	/// A line segment between two device (pixel) points.
	/// </summary>
	public class LinePix
	{
		public System.Drawing.Point p1, p2;

		public LinePix(System.Drawing.Point p1, System.Drawing.Point p2) { this.p1 = p1; this.p2 = p2; }
		public LinePix(int x1, int y1, int x2, int y2) : this(new System.Drawing.Point(x1, y1), new System.Drawing.Point(x2, y2)) { }

		/// <summary>Rounded length in pixels.</summary>
		public int Length => (int)Math.Round(Math.Sqrt((double)(p2.X - p1.X) * (p2.X - p1.X) + (double)(p2.Y - p1.Y) * (p2.Y - p1.Y)));

		/// <summary>Whether p lies on the infinite line through p1 and p2 (within half a pixel).</summary>
		public bool Contains(System.Drawing.Point p)
		{
			double dx = p2.X - p1.X, dy = p2.Y - p1.Y, l = Math.Sqrt(dx * dx + dy * dy);
			double c = dx * (p.Y - p1.Y) - dy * (p.X - p1.X);
			return l == 0 ? p == p1 : Math.Abs(c) / l <= 0.5;
		}

		/// <summary>Place of p along the line: 0 at p2, 1 at p1, outside 0..1 beyond the ends.</summary>
		public double SectionIndicator(System.Drawing.Point p)
		{
			double dx = p1.X - p2.X, dy = p1.Y - p2.Y, l2 = dx * dx + dy * dy;
			return l2 == 0 ? 0 : ((p.X - p2.X) * dx + (p.Y - p2.Y) * dy) / l2;
		}
	}
}
