using Cad.CyMath.Collections;

namespace Cad.CyCore
{
	/// <summary>
	/// Supplies the anchor points of an object; setting replaces the whole list rather than
	/// merging.
	/// </summary>
	public interface IAnchorPointsProvider
	{
		Vector3List AnchorPoints { get; set; }
	}
}
