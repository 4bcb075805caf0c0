using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings
{
	/// <summary>
	/// Reminds the user to save: saves all documents or not, and lets the reminder's interval be
	/// changed. Both buttons close with OK, so the caller takes the interval either way.
	/// </summary>
	public class ProposeSavingDialog : Form
	{
		private readonly ProposeSavingControl intervalCtrl = new ProposeSavingControl { Dock = DockStyle.Top };

		public ProposeSavingDialog()
		{
			Text = ResourceHelper.GetString("strProposeSavingTitle");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(380, 120);
			Padding = new Padding(8);
			Label message = new Label { Text = ResourceHelper.GetString("strProposeSavingText"), Dock = DockStyle.Top, Height = 40 };
			Button btnSave = new Button { Text = ResourceHelper.GetString("strSaveAll"), DialogResult = DialogResult.OK, Width = 120 };
			Button btnLater = new Button { Text = ResourceHelper.GetString("strLater"), DialogResult = DialogResult.OK, Width = 120 };
			btnSave.Click += delegate { Application.DocManager.SaveAllDocuments(this); };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
			buttons.Controls.AddRange(new Control[] { btnLater, btnSave });
			Controls.AddRange(new Control[] { buttons, intervalCtrl, message });
			AcceptButton = btnSave;
		}

		/// <summary>Minutes between two reminders; 0 turns the reminder off.</summary>
		public int Interval
		{
			get { return intervalCtrl.Interval; }
			set { intervalCtrl.Interval = value; }
		}
	}
}
