using System;

namespace Cad.CyMath.Geo2D
{
	/// <summary>
	/// A 2D outline with the point it is placed and turned about.
	/// </summary>
	[Serializable]
	public class Profile2
	{
		public Poly2 Contour;
		public Vector2 origin = new Vector2();

		public Profile2(Poly2 contour) { Contour = contour; }
	}
}
