/*
 * Internal read-only contract exposing line properties, selection and redraw flags, and a polygon.
 */
using Cad.CyCore.Graphics2D;
using Cad.CyMath;
using Cad.CyMath.Geo2D;

namespace Cad.CyCore
{
	internal interface ICollectionGraphics2DAttib
	{
		Line2DProperties LineProps { get; }
		bool IsSelected { get; }
		bool ReforceRedraw { get; }
		Poly2 DrawPoly { get; }
	}
}
