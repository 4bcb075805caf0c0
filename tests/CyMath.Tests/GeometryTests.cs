/*
 * Tests the geometry library: 2D and 3D line intersections, plane cuts, angle normalising,
 * rotations and matrix decomposition, polygon area and containment, rectangles, bounding boxes of
 * transformed points, and hidden-line removal. Each test builds small shapes whose answers can be
 * worked out by hand and compares results within a tolerance. Near compares vectors within 1e-9
 * and prints both on failure.
 */
using System;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.HiddenLine;
using Xunit;

namespace Cad.CyMath.Tests
{
	public class GeometryTests
	{
		static void Near(Vector3 e, Vector3 a) { Assert.True(e.NearEqual(a, 1e-9), $"{e} != {a}"); }

		[Fact]
		public void LinesIntersectOrReportParallel()
		{
			Line2 a = new Line2(0, 0, 2, 0);
			Vector2 p = new Vector2();
			// a runs from (0,0) to (2,0); the vertical segment x=1 crosses it at (1,0), inside
			// both segments.
			Assert.Equal(Line2.IntersectLineResult.INTERSECTION_IN_RANGE, a.IntersectLine(new Line2(1, -1, 1, 1), 1e-10, p));
			Assert.True(p.NearEqual(new Vector2(1, 0)));
			// x=5 meets a's extension at (5,0), beyond a's end at x=2.
			Assert.Equal(Line2.IntersectLineResult.ORIGINAL_FIRST, a.IntersectLine(new Line2(5, -1, 5, 1), 1e-10, p));
			// The segment from (1,1) to (1,2) ends above a; its line would reach y=0 only at
			// (1,0), outside that segment.
			Assert.Equal(Line2.IntersectLineResult.NoIntersection, a.IntersectLine(new Line2(1, 1, 1, 2), 1e-10, p));
			// Same direction at y=1 is Parallel; sharing (1,0)..(2,0) is Overlapping; lying on y=0
			// but at 3..4, apart from a, is Collinear.
			Assert.Equal(Line2.IntersectLineResult.Parallel, a.IntersectLine(new Line2(0, 1, 2, 1), 1e-10, p));
			Assert.Equal(Line2.IntersectLineResult.Overlapping, a.IntersectLine(new Line2(1, 0, 3, 0), 1e-10, p));
			Assert.Equal(Line2.IntersectLineResult.Collinear, a.IntersectLine(new Line2(3, 0, 4, 0), 1e-10, p));
			Assert.False(Intersection2.IntersectionTwoLines(a, new Line2(0, 1, 2, 1)).Hit);

			// The expected point (2,0,0) lies past the first segment's end at (1,0,0).
			Assert.True(new Line3(0, 0, 0, 1, 0, 0).Intersect(new Line3(2, -1, 0, 2, 1, 0), out Vector3 q));
			Near(new Vector3(2, 0, 0), q);
			Assert.False(new Line3(0, 0, 0, 1, 0, 0).Intersection(new Line3(0, 1, 0, 1, 1, 0)).IsIntersecting);
		}

		[Fact]
		public void PlanesCutLinesRaysAndPlanes()
		{
			// The plane z=2 with its normal pointing up +z.
			Plane floor = new Plane(Vector3.unitZ, new Vector3(0, 0, 2));
			// The segment from z=0 to z=5 at x=y=1 crosses z=2 at (1,1,2); the segment at 294
			// stays in z=0 and gives null.
			Near(new Vector3(1, 1, 2), floor.Intersection(new Vector3(1, 1, 0), new Vector3(1, 1, 5)));
			Assert.Null(floor.Intersection(new Vector3(0, 0, 0), new Vector3(1, 0, 0)));
			// The origin lies below z=2, on the side opposite the normal.
			Assert.Equal(Util.PlaneSide.Negative, floor.GetPlaneSide(Vector3.zeroVector));

			// From z=10 straight down, z=2 is reached after 10-2=8; pointing up, the ray never
			// reaches it.
			IntersectResult hit = new Ray(new Vector3(0, 0, 10), -Vector3.unitZ).IntersectsPlane(floor);
			Assert.True(hit.Hit);
			Assert.Equal(8, hit.Distance, 9);
			Assert.False(new Ray(new Vector3(0, 0, 10), Vector3.unitZ).IntersectsPlane(floor).Hit);

			// The plane x=3 cuts z=2 along a line parallel to y through points (3, y, 2).
			Line3 cut = new Plane(Vector3.unitX, 3.0).Intersection(floor).IntersectionLine;
			Assert.Equal(3, cut.p1.x, 9);
			Assert.Equal(2, cut.p1.z, 9);
			Assert.True(Math.Abs(cut.Direction.y) > 0.999);
		}

		[Fact]
		public void AnglesNormaliseIntoOneTurn()
		{
			// -3π/2 + 2π = π/2, and 2π+0.5 drops the full turn to give 0.5.
			Assert.Equal(Math.PI / 2, Util.NormalizeAngle(-3 * Math.PI / 2), 12);
			Assert.Equal(0.5, Util.NormalizeAngle(2 * Math.PI + 0.5), 12);
		}

		[Fact]
		public void RotationTurnsAboutTheAxis()
		{
			// positive angles turn clockwise seen from the axis' tip
			Near(new Vector3(1, 0, 5), new Vector3(2, 1, 5).Rotate(new Vector3(1, 1, 0), Vector3.unitZ, Math.PI / 2));
			// RotationZ and RotationX turn the same way: X goes to -Y, and Y goes to -Z.
			Near(new Vector3(0, -1, 0), Matrix4.RotationZ(Math.PI / 2).MultPoint(Vector3.unitX));
			Near(new Vector3(0, 0, -1), Matrix4.RotationX(Math.PI / 2).MultPoint(Vector3.unitY));

			// The product applies the scale, then the z rotation of 0.3, then the translation;
			// Decompose must give each one back, with the rotation in r.z. h is passed but not
			// checked.
			Matrix4 m = Matrix4.Scaling(2, 3, 4) * new Matrix4().InitZRotated(0.3) * Matrix4.Translation(5, 6, 7);
			Vector3 s = new Vector3(), t = new Vector3(), r = new Vector3(), h = new Vector3();
			Matrix4.Decompose(m, s, t, r, h);
			Near(new Vector3(2, 3, 4), s);
			Near(new Vector3(5, 6, 7), t);
			Assert.Equal(0.3, r.z, 9);
			Near(new Vector3(1, 1, 1), (m * m.Inverse()).MultPoint(new Vector3(1, 1, 1)));
		}

		[Fact]
		public void PolygonAreaAndPointInside()
		{
			// A 2×2 square missing its upper-right 1×1 quarter, with area 4-1=3 and corners listed
			// counterclockwise. (0.5,1.5) lies in the upper arm, (1.5,1.5) lies in the missing
			// quarter, and (2,0.5) on the right edge counts as inside.
			Poly2 l = new Poly2(new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) }, true);
			Assert.Equal(3, l.Area, 12);
			Assert.Equal(Util.WindingRule.CounterClockWise, l.Winding);
			Assert.True(l.IsPointInside(new Vector2(0.5, 1.5)));
			Assert.False(l.IsPointInside(new Vector2(1.5, 1.5)));
			Assert.True(l.IsPointInside(new Vector2(2, 0.5)));

			// A 2 by 3 rectangle in the plane y=0 with area 6; (1,0,4) lies above its top at z=3.
			// Dissecting it gives back one rectangle of area 6, and tesselating it gives two
			// pieces.
			Poly3 upright = new Poly3(new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 3), new Vector3(0, 0, 3) }, true);
			Assert.Equal(6, upright.Area, 12);
			Assert.True(upright.IsPointInside(new Vector3(1, 0, 1), true, false));
			Assert.False(upright.IsPointInside(new Vector3(1, 0, 4), true, false));
			Assert.Equal(6, new Poly3Ex(upright).Dissect().Rectangles[0].Area, 12);
			Assert.Equal(2, upright.Tesselate().Count);
		}

		[Fact]
		public void RectangleSpansItsTwoCorners()
		{
			// As a symbol passes its half sizes and a mesh its box at negative coordinates.
			Poly2 r = Poly2.CreateShapeRectangular(-3, -2, 1, 2);
			// The corners (-3,-2) and (1,2) span 4 by 4, which is 16; x=1.5 lies beyond the right
			// side.
			Assert.Equal(16, r.Area, 12);
			Assert.True(r.IsPointInside(new Vector2(0.5, 1.5)));
			Assert.False(r.IsPointInside(new Vector2(1.5, 1.5)));
		}

		[Fact]
		public void BoundingBoxOfTransformedPoints()
		{
			Vector3List pts = new Vector3List(new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 1, 1));
			// The rotation is applied first, then the shift: (2,0,0) turns to (0,-2,0) and shifts
			// to (10,-2,0), and (2,1,1) ends at (11,-2,1). So x spans 1 (Width) and y spans 2
			// (Depth).
			pts.Transform(new Matrix4().InitZRotated(Math.PI / 2) * Matrix4.Translation(10, 0, 0));
			BBox3 b = pts.GetBBox();
			Near(new Vector3(10, -2, 0), b.min);
			Near(new Vector3(11, 0, 1), b.max);
			Assert.Equal(1, b.Width, 9);
			Assert.Equal(2, b.Depth, 9);
		}

		[Fact]
		public void HiddenLinesDropWhatLiesBehind()
		{
			HiddenLineProcessor h = new HiddenLineProcessor(eUnitOfMeasurement.Meter);
			// At y=0 the triangle at z=-1 covers x from -0.5 to 0.5, along its edges from (±1,-1)
			// to (0,1). So the other triangle's base edge from -2 to 2 is expected to split into
			// two visible pieces outside that range, and only lines tagged "back" remain.
			h.AddTriangle(new Vector3(-1, -1, -1), new Vector3(1, -1, -1), new Vector3(0, 1, -1), false, false, false, false, "front");
			h.AddTriangle(new Vector3(-2, 0, 0), new Vector3(2, 0, 0), new Vector3(0, 3, 0), true, false, false, false, "back");
			Poly2List visible = h.Compute();
			Assert.Equal(2, visible.Count);
			foreach (Poly2 p in visible)
			{
				Assert.Equal("back", ((hPolyLine)p).HiddenTag);
				Assert.True(Math.Abs(p.Points[0].x) >= 0.5 - 1e-9 && Math.Abs(p.Points[1].x) >= 0.5 - 1e-9);
			}
		}
	}
}
