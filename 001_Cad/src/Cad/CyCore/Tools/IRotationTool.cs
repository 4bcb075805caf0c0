/*
 * Tool contract whose only member is a write-only CurrentAngle setter.
 */
using Cad.CyMath;

namespace Cad.CyCore.Tools
{
	public interface IRotationTool
	{
		#region Public Properties


    double CurrentAngle { set; }

		#endregion
	}
}
