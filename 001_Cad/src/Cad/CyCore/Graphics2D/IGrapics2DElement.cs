/*
 * Contract for 2D elements rotated by an angle around a center in the view plane.
 */
using Cad.CyMath;

namespace Cad.CyCore.Graphics2D
{
	public interface IGrapics2DElement
	{
		void RotateInViewPlane(Vector3 center, double angle);
	}
}
