using Cad.CyUtil;
using Cad.CyCore;

namespace Cad.CyCore.Quantities
{
	/// <summary>
	/// Interface for objects that members of which provide the length property.
	/// </summary>
	public interface ILengthProvider
	{
		#region ILengthProvider Members

		/// <summary>
		/// Returns the length of the used selected edges, contours or the selected part considering the length
		/// multiplier settings.
		/// </summary>
		/// <returns>Length of the used selected edges, contours or the selected part considering the length
		/// multiplier settings</returns>
		double GetLength(params object[] options);

		/// <summary>
		/// Returns the detail breakdown of the length of the used selected edges, contours or the selected part considering the length
		/// multiplier settings.
		/// </summary>
		/// <returns>Length of the used selected edges, contours or the selected part considering the length
		/// multiplier settings</returns>
		LengthResult GetLengthResult(params object[] options);

		#endregion
	}
}
