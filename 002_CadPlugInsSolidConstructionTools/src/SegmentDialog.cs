namespace Cad.PlugIns.SolidConstruction.Tools
{
	using System.Windows.Forms;

	/// <summary>
	/// Asks after each path point whether the last segment is divided onto the terrain, and
	/// whether the path ends there.
	/// </summary>
	public class SegmentDialog : Form
	{
		private readonly CheckBox withSegments = new CheckBox { Text = "Divide segment", Checked = true, AutoSize = true };
		private readonly NumericUpDown segmentLength = new NumericUpDown { DecimalPlaces = 2, Increment = 0.1m, Minimum = 0.01m, Maximum = 10000, Value = 1 };
		private readonly CheckBox showAgain = new CheckBox { Text = "Ask again", Checked = true, AutoSize = true };

		public SegmentDialog()
		{
			Text = "Segments";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			// The program's main window owns the dialog: it is centred on it and its view gets the keyboard back.
			Owner = Cad.CyCore.Application.MDIParent as Form;
			Button ok = new Button { Text = "Next point", DialogResult = DialogResult.OK };
			Button finish = new Button { Text = "Finish", DialogResult = DialogResult.OK };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			finish.Click += (s, e) => Finish = true;
			FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
			panel.Controls.AddRange(new Control[] { withSegments, new Label { Text = "Segment length:", AutoSize = true }, segmentLength, showAgain, ok, finish, cancel });
			Controls.Add(panel);
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			AcceptButton = ok;
			CancelButton = cancel;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			// Under Mono no window has the keyboard after a modal dialog, so Escape would not reach the tool:
			// the active view takes the focus once the dialog's loop has ended.
			Form view = Owner?.ActiveMdiChild;
			if (view != null)
				Owner.BeginInvoke(new MethodInvoker(() => view.Focus()));
		}

		/// <summary>
		/// True when the segment is divided, and when the path ends here: the caller reads Finish only with segments.
		/// </summary>
		public bool WithSegments { get { return withSegments.Checked || Finish; } }

		/// <summary>The length to divide by; 0 when the segment is not divided.</summary>
		public double SegmentLength { get { return withSegments.Checked ? (double)segmentLength.Value : 0.0; } }

		/// <summary>False once the user turned off asking again.</summary>
		public bool ShowAgain { get { return showAgain.Checked; } }

		/// <summary>True when the path ends with this point.</summary>
		public bool Finish { get; private set; }
	}
}
