/*
 * Contract that exposes a transformation matrix and its list of V2D objects.
 */
using Cad.CyMath;

namespace Cad.CyCore.V2D
{
	public interface IV2DObjectContainer
	{
		#region Public Properties

		Cad.CyMath.Matrix4 Transformation { get; }
		Cad.CyCore.V2D.V2DObjectList V2DObjects { get; }

		#endregion
	}
}
