using System.Windows.Forms;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// A child window of the main window (a view that plug-ins may add).
	/// </summary>
	public class CyBaseChild : Form
	{
		public CyBaseChild()
		{
			ShowInTaskbar = false;
		}
	}
}
