using Cad.CyUtil;
using Cad.CyCore;

namespace Cad.CyCore.Quantities
{
	/// <summary>
	/// Interface for objects that members of which provide the volume property.
	/// </summary>
	public interface IVolumeProvider
	{
		#region IVolumeProvider Members

		/// <summary>
		/// Returns the volume of the selected part considering the volume
		/// multiplier settings.
		/// </summary>
		/// <returns>Volume of the selected part considering the volume
		/// multiplier settings.</returns>
		double GetVolume(params object[] options);

		/// <summary>
		/// Returns the detail breakdown of the volume of the selected part.
		/// </summary>
		/// <returns>Volume of the selected part.</returns>
		VolumeResult GetVolumeResult(params object[] options);

		#endregion
	}
}
