using System.Windows.Forms;
using Cad.CyCore.Collections;
using Cad.CyGUI.Base;

namespace Cad.CyCore.Editing.AssignProperties
{
	/// <summary>
	/// Interface for an object that provides controls to add advanced options to the choose target objects
	/// dialog. It is used to filter rooms by a certain full-text or if only a certain type of rooms is still
	/// to be allowed in the selection.
	/// </summary>
	public interface IChooseTargetOptionsProvider
	{
		/// <summary>
		/// Options data is created first, then bound to the control. The same data later drives
		/// filtering.
		/// </summary>
		UserControl CreateOptionsControl(CyDialogData optionsData);

		CyDialogData CreateOptionsData();

		/// <summary>
		/// Filters targetObjects in place, using the options the user chose.
		/// </summary>
		void FilterTargetObjects(BaseObjectCollList targetObjects, CyDialogData optionsData);
	}
}
