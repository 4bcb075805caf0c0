using System;
using Cad.CyMath.Geo2D;

namespace Cad.CyAEC.Elements.PathConstruction
{
	/// <summary>
	/// The cross section swept along a construction path, in its own plane.
	/// </summary>
	[Serializable]
	public class PathFace
	{
		private readonly Poly2 outline;

		public PathFace(Poly2 outline)
		{
			this.outline = outline;
		}

		/// <summary>
		/// A copy of the outline, closed or open.
		/// </summary>
		public Poly2 GetPoly2(bool closed)
		{
			return new Poly2(outline) { Closed = closed };
		}
	}
}
