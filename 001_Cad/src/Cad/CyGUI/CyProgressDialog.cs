using System;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyGUI.Controls;

namespace Cad.CyGUI
{
	/// <summary>
	/// A modeless window with an overall progress bar and, optionally, one for the current step.
	/// </summary>
	public class CyProgressDialog : Form
	{
		private readonly Label lblOverall = new Label { Dock = DockStyle.Top, Height = 20 };
		private readonly ProgressBar barOverall = new ProgressBar { Dock = DockStyle.Top, Height = 18 };
		private readonly Label lblSub = new Label { Dock = DockStyle.Top, Height = 20, Visible = false };
		private readonly PathLabel lblSubPath = new PathLabel { Dock = DockStyle.Top, Height = 20, Visible = false };
		private readonly ProgressBar barSub = new ProgressBar { Dock = DockStyle.Top, Height = 18, Visible = false };

		/// <summary>Raised when the user presses Cancel.</summary>
		public event EventHandler CancelClicked;

		public CyProgressDialog()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			ControlBox = false;
			ClientSize = new Size(360, 150);
			Padding = new Padding(8);
			Button cancel = new Button { Text = ResourceHelper.GetString("strCancel"), Dock = DockStyle.Bottom };
			cancel.Click += delegate { CancelClicked?.Invoke(this, EventArgs.Empty); };
			Controls.AddRange(new Control[] { cancel, barSub, lblSubPath, lblSub, barOverall, lblOverall });
		}

		/// <summary>Whether the bar of the current step shows too.</summary>
		public bool ShowBothBars
		{
			get { return barSub.Visible; }
			set { barSub.Visible = lblSub.Visible = value; }
		}

		/// <summary>Whether the step's text is shown as a shortened path.</summary>
		public bool ShowSubPathLabel
		{
			get { return lblSubPath.Visible; }
			set
			{
				lblSubPath.Visible = value;
				lblSub.Visible = !value && ShowBothBars;
			}
		}

		public string OverallText
		{
			get { return lblOverall.Text; }
			set { lblOverall.Text = value; Refresh(); }
		}

		public int OverallMaximum
		{
			get { return barOverall.Maximum; }
			set { barOverall.Maximum = Math.Max(0, value); }
		}

		/// <summary>The overall progress, kept within 0 and OverallMaximum.</summary>
		public int OverallValue
		{
			get { return barOverall.Value; }
			set { barOverall.Value = Math.Max(barOverall.Minimum, Math.Min(barOverall.Maximum, value)); Application.DoEvents(); }
		}

		public string SubText
		{
			get { return lblSub.Text; }
			set { lblSub.Text = lblSubPath.Text = value; Refresh(); }
		}

		public int SubMaximum
		{
			get { return barSub.Maximum; }
			set { barSub.Maximum = Math.Max(0, value); }
		}

		/// <summary>The progress of the current step, kept within 0 and SubMaximum.</summary>
		public int SubValue
		{
			get { return barSub.Value; }
			set { barSub.Value = Math.Max(barSub.Minimum, Math.Min(barSub.Maximum, value)); Application.DoEvents(); }
		}
	}
}
