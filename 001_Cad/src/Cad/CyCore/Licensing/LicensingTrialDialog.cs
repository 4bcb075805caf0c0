/*
 * Declares three empty dialog classes, one deriving from Form and two from CyDialog.
 */
using System.Windows.Forms;

namespace Cad.CyCore.Licensing
{
	using Cad.CyGUI.Base;
	using Cad.CyUtil;

	public class LicensingTrialDialog: Form
	{
	}

	public class RhinoPlugInDialog: CyDialog
	{
	}

	public class RhinoTrialDialog :	CyDialog
	{
	}

}
