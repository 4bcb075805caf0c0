using Cad.CyMath;

namespace Cad.MiveTro.Graphics2D
{
	/// <summary>
	/// A 2D entity that can be loaded from DXF and turned in the view plane.
	/// </summary>
	public interface IDXFLoadable
	{
		/// <summary>
		/// Rotates the entity by angle (radian) around center in the current view plane.
		/// </summary>
		void RotateInViewPlane(Vector3 center, double angle);
	}
}
