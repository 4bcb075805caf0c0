using System.Drawing;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyMath;

namespace Cad.CyGUI
{
	/// <summary>
	/// Asks for one number below a description line; CurrentValue holds it after OK.
	/// </summary>
	public class EditValueDialog : Form
	{
		private readonly Label description = new Label { Dock = DockStyle.Top, Height = 36 };
		private readonly NumericEditor editor = new NumericEditor { Dock = DockStyle.Top };

		public EditValueDialog(double value)
		{
			EditPointDialog.Prepare(this, 80, editor, description);
			editor.Value = value;
		}

		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		public string Description
		{
			get { return description.Text; }
			set { description.Text = value; }
		}

		public NumericValueType ValueType
		{
			get { return editor.ValueType; }
			set { editor.ValueType = value; }
		}

		public double CurrentValue
		{
			get { return editor.Value; }
		}
	}

	/// <summary>
	/// Edits one line of text; CurrentValue holds it after OK.
	/// </summary>
	public class EditTextDialog : Form
	{
		private readonly TextBox editor = new TextBox { Dock = DockStyle.Top };

		public EditTextDialog(string text)
		{
			EditPointDialog.Prepare(this, editor.Height, editor);
			editor.Text = text;
		}

		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		public string CurrentValue
		{
			get { return editor.Text; }
		}
	}

	/// <summary>
	/// Edits the coordinates of a point; the point itself is changed only when the user accepts.
	/// </summary>
	public class EditPointDialog : Form
	{
		private readonly Vector3 point;
		private readonly NumericEditor[] editors = new NumericEditor[3];

		public EditPointDialog(Vector3 point)
		{
			this.point = point;
			Control[] rows = new Control[3];
			for (int i = 0; i < 3; i++)
			{
				editors[i] = new NumericEditor { Dock = DockStyle.Fill, ValueType = NumericValueType.Length, MinValue = -double.MaxValue };
				editors[i].Value = i == 0 ? point.x : i == 1 ? point.y : point.z;
				rows[i] = new Panel { Dock = DockStyle.Top, Height = editors[i].Height + 6 };
				rows[i].Controls.Add(editors[i]);
				rows[i].Controls.Add(new Label { Text = "XYZ".Substring(i, 1), Dock = DockStyle.Left, Width = 24, TextAlign = ContentAlignment.MiddleLeft });
			}
			// The last control added docks topmost, so X is added last.
			Prepare(this, 3 * rows[0].Height + 8, rows[2], rows[1], rows[0]);
		}

		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (!e.Cancel && DialogResult == DialogResult.OK)
			{
				point.x = editors[0].Value;
				point.y = editors[1].Value;
				point.z = editors[2].Value;
			}
		}

		/// <summary>Sets up a small fixed dialog with the controls on top of an OK/Cancel bar.</summary>
		internal static void Prepare(Form form, int height, params Control[] controls)
		{
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.CenterParent;
			form.Padding = new Padding(8, 8, 8, 0);
			Control bar = CyDialog.CreateButtonBar(form, DialogCreateFlags.OKCancel, null);
			form.ClientSize = new Size(280, height + bar.Height + 8);
			form.Controls.AddRange(controls);
			form.Controls.Add(bar);
		}
	}
}
