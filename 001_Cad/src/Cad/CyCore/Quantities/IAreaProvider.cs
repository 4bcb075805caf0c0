using Cad.CyUtil;
using Cad.CyCore;

namespace Cad.CyCore.Quantities
{
	/// <summary>
	/// Interface for objects that members of which provide the area property.
	/// </summary>
	public interface IAreaProvider
	{
		#region IAreaProvider Members

		/// <summary>
		/// Returns the area of the used selected edges, contours or the selected part
		/// considering the area multiplier settings.
		/// </summary>
		/// <returns>Area of the used selected edges, contours or the selected part considering the area
		/// multiplier settings</returns>
		double GetArea(params object[] options);

		/// <summary>
		/// Returns the detail breakdown of the area of the used selected edges, contours or the selected part
		/// considering the area multiplier settings.
		/// </summary>
		/// <returns>Area of the used selected edges, contours or the selected part considering the area
		/// multiplier settings</returns>
		AreaResult GetAreaResult(params object[] options);

		#endregion
	}
}
