/*
 * Lets callers read or replace an object's list of 3D anchor points.
 */
using Cad.CyMath.Collections;

namespace Cad.CyCore
{
	public interface IAnchorPointsProvider
	{
		Vector3List AnchorPoints { get; set; }
	}
}
