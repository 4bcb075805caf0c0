/*
 * Tool contract that exposes a read-only reference point as a Vector3.
 */
using Cad.CyMath;

namespace Cad.CyCore.Tools
{
	public interface IRefPointTool
	{
		#region Public Properties

		Vector3 RefPoint { get; }

		#endregion
	}
}
