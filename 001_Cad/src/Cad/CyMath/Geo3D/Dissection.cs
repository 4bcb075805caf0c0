using System;
using System.Collections.Generic;
using System.Linq;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;

namespace Cad.CyMath.Geo3D
{
	/// <summary>
	/// A four-cornered polygon with (at least) one pair of parallel sides.
	/// </summary>
	[Serializable]
	public class Trapezoid3 : Poly3
	{
		public Trapezoid3(Poly3 p) : base(p) { }

		/// <summary>The first (or, when false, the second) of the parallel sides, both in the same direction.</summary>
		public Line3 GetParallelEdge(bool first)
		{
			int i = GetEdge(0).IsParallel(GetEdge(2)) ? 0 : 1;
			Line3 e = GetEdge(first ? i : i + 2);
			if (!first) e.SwapPoints();
			return e;
		}
	}

	/// <summary>
	/// A polygon split for area formulas into rectangles, trapezoids, triangles and polygons left to tessellate.
	/// </summary>
	public class DissectionResult3
	{
		public Poly3List Polygons = new Poly3List();
		public Rect3List Rectangles = new Rect3List();
		public List<Trapezoid3> Trapezoids = new List<Trapezoid3>();
		public Triangle3List Triangles = new Triangle3List();
		/// <summary>Free data of the caller.</summary>
		public object Tag;
	}
}
