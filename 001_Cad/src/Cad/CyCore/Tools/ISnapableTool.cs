/*
 * Snapping tool contract that exposes a snap source, a restricted direction vector and tool snap
 * options, all read-only.
 */
using Cad.CyMath.Collections;
using Cad.CyMath;
using Cad.CyGUI;

namespace Cad.CyCore.Tools
{
	public interface ISnapableTool
	{
		#region Public Properties

		ISnapable SnapSource { get; }

		Vector3 RestrictedDir { get; }

		ToolSnapOptions SnapSnapOptions { get; }


		#endregion
	}
}
