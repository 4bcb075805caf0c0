/*
 * Tool contract that exposes its object detection arguments and a settable current BaseObject.
 */
using Cad.CyUtil;
using Cad.CyMath;

namespace Cad.CyCore.Tools
{
	public interface IChooseObjectTool
	{
		#region Public Properties

		ObjectDetectionArgs DetectionArgs { get; }

    BaseObject CurrentObject { get; set; }

		#endregion
	}
}
