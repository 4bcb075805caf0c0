using System;
using System.Windows.Forms;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings
{
	/// <summary>
	/// Check box and minutes of the reminder to save; the interval is 0 while the box is unchecked.
	/// </summary>
	public class ProposeSavingControl : UserControl
	{
		private readonly CheckBox chkRemind = new CheckBox { AutoSize = true, Dock = DockStyle.Left };
		private readonly NumericUpDown numMinutes = new NumericUpDown { Minimum = 1, Maximum = 480, Value = 30, Width = 60, Dock = DockStyle.Left };
		private readonly Label lblMinutes = new Label { AutoSize = true, Dock = DockStyle.Left, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };

		public ProposeSavingControl()
		{
			chkRemind.Text = ResourceHelper.GetString("strProposeSavingEvery");
			lblMinutes.Text = ResourceHelper.GetString("strMinutes");
			chkRemind.CheckedChanged += delegate { numMinutes.Enabled = chkRemind.Checked; };
			Controls.AddRange(new Control[] { lblMinutes, numMinutes, chkRemind });
			Height = numMinutes.PreferredHeight;
		}

		/// <summary>Minutes between two reminders; 0 turns the reminder off.</summary>
		public int Interval
		{
			get { return chkRemind.Checked ? (int)numMinutes.Value : 0; }
			set
			{
				chkRemind.Checked = value > 0;
				numMinutes.Enabled = value > 0;
				if (value > 0)
				{
					numMinutes.Value = Math.Min(numMinutes.Maximum, value);
				}
			}
		}

		/// <summary>Shows the interval the settings hold.</summary>
		public void Initialize(int interval)
		{
			Interval = interval;
		}
	}
}
