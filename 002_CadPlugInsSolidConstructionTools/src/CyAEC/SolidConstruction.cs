using Cad.CySolid.Csg;

namespace Cad.CyAEC.Elements
{
	/// <summary>
	/// Names shared by the solid construction tools.
	/// </summary>
	public static class SolidConstruction
	{
		/// <summary>
		/// The name of the tool that builds a solid of the given primitive; also its undo text.
		/// </summary>
		public static string GetToolName(PrimitiveType type)
		{
			return (type == PrimitiveType.SWEEP ? "Sweep" : type.ToString()) + " solid";
		}
	}
}
