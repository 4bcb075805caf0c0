using System;
using System.Windows.Forms;

namespace Cad.CyUtil.Windows.Forms
{
	/// <summary>Carries the result of a dialog shown for an event.</summary>
	public class DialogEventArgs : EventArgs
	{
		public DialogResult DialogResult { get; set; } = DialogResult.None;
	}
}
