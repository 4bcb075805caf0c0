/*
 * Option panel for a SolidToolFree with three fields: a vertical angle, a horizontal angle and a
 * length. Nothing reaches the tool until Apply is clicked. Apply passes both angles to
 * ChangeInputDirection in radians and the length unchanged.
 */
namespace Cad.PlugIns.SolidConstruction.Tools
{
	using System;
	using System.Windows.Forms;
	using Cad.CyCore.Tools;

	/// <summary>
	/// Turns the input direction of a SolidToolFree by angles (degrees) and adds a point at a
	/// given length along it.
	/// </summary>
	public class ToolFreePathOptionControl : ToolOptionsControl
	{
		private readonly NumericUpDown vertical = NewNumber(-360, 360);
		private readonly NumericUpDown horizontal = NewNumber(-360, 360);
		private readonly NumericUpDown length = NewNumber(0, 100000);

		public ToolFreePathOptionControl(SolidToolFree tool) : base(tool)
		{
			Button apply = new Button { Text = "Apply" };
			apply.Click += (s, e) => tool.ChangeInputDirection(ToRadians(vertical), ToRadians(horizontal), (double)length.Value);
			FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
			panel.Controls.AddRange(new Control[] { new Label { Text = "Vertical angle:", AutoSize = true }, vertical, new Label { Text = "Horizontal angle:", AutoSize = true }, horizontal, new Label { Text = "Length:", AutoSize = true }, length, apply });
			Controls.Add(panel);
			AutoSize = true;
		}

		public override void SetFocus()
		{
			vertical.Focus();
		}

		/// <summary>
		/// All three fields show two decimal places. The angles range from -360 to 360 and the
		/// length from 0 to 100000.
		/// </summary>
		private static NumericUpDown NewNumber(int min, int max)
		{
			return new NumericUpDown { DecimalPlaces = 2, Minimum = min, Maximum = max };
		}

		/// <summary>
		/// The field holds degrees, so 90 becomes 90 × π / 180 ≈ 1.5708 radians.
		/// </summary>
		private static double ToRadians(NumericUpDown n)
		{
			return (double)n.Value * Math.PI / 180.0;
		}
	}
}
