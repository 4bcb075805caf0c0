/*
 * Read-only state of a tool placing the next point from a previous one: the current distance and
 * angle, whether each is held, and the previous point.
 */
using Cad.CyMath;
using Cad.CyVisu;

namespace Cad.CyCore.Tools
{
		public interface INextPointTool
		{
			#region Public Properties

      double CurrentDistance { get; }

      double CurrentAngle { get; }	

      bool HoldAngle { get; }

      bool HoldDistance { get; }

			Vector3 PreviousPoint { get; }

			#endregion
		}
}
