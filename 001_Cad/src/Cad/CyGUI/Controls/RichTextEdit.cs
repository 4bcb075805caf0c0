using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyGUI.Drawing;

namespace Cad.CyGUI.Controls
{
	/// <summary>
	/// Edits a text with its look: the lines, the TextData (font, colour, alignment, edited in
	/// place) and the angle.
	/// </summary>
	public class RichTextEdit : UserControl
	{
		private readonly TextBox textBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical };
		private readonly TextDataSelector selector = new TextDataSelector { Dock = DockStyle.Right };
		private readonly NumericEditor numAngle = new NumericEditor { Dock = DockStyle.Bottom, MinValue = -2 * System.Math.PI, MaxValue = 2 * System.Math.PI, ValueType = NumericValueType.Angle };

		public RichTextEdit()
		{
			Controls.Add(textBox);
			Controls.Add(numAngle);
			Controls.Add(selector);
			Size = new Size(400, 160);
		}

		/// <summary>The box that holds the text.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextBox TextBox
		{
			get { return textBox; }
		}

		/// <summary>The angle of the text in radians.</summary>
		public double TextAngle
		{
			get { return numAngle.Value; }
			set { numAngle.Value = value; }
		}

		/// <summary>Whether the text itself can't be edited.</summary>
		[DefaultValue(false)]
		public bool TextBoxReadOnly
		{
			get { return textBox.ReadOnly; }
			set { textBox.ReadOnly = value; }
		}

		/// <summary>Whether the alignment can be edited.</summary>
		[DefaultValue(true)]
		public bool TextPositionControlsEnabled
		{
			get { return selector.TextPositionControlsEnabled; }
			set { selector.TextPositionControlsEnabled = value; }
		}

		/// <summary>Shows text and lets the user edit textData in place.</summary>
		public void SetText(string text, TextData textData)
		{
			textBox.Text = text ?? string.Empty;
			selector.TextData = textData;
			if (textData != null)
			{
				using (Font font = textData.CreateFont())
				{
					textBox.Font = new Font(font.FontFamily, Font.Size, font.Style);
				}
				textBox.ForeColor = textData.Color;
				textBox.TextAlign = textData.HAlign == HAlignment.Center ? HorizontalAlignment.Center : textData.HAlign == HAlignment.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
			}
		}
	}
}
