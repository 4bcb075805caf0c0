/*
 * Shows a TextData's font, colour, height and alignment in stacked controls and writes each user
 * change straight back into that same object, then raises TextDataChanged. Fill copies the object
 * into the controls with the filling flag set, so the change events it triggers don't run Store
 * and write half-filled values back; Store copies the controls into the object. The font button
 * edits family, size and style through a font dialog and then refills. While TextData is null the
 * control does nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyGUI.Controls.ColorSelection;
using Cad.CyGUI.Drawing;

namespace Cad.CyGUI.Controls
{
	/// <summary>
	/// Edits a TextData in place: font, colour, height and alignment.
	/// </summary>
	public class TextDataSelector : UserControl
	{
		private readonly Button btnFont = new Button { Dock = DockStyle.Top };
		private readonly ColorSelector colColor = new ColorSelector { Dock = DockStyle.Top };
		/// <summary>
		/// NumericEditor clamps to these bounds, so a WorldHeight of 2000 shows as 1000, and the
		/// next change to any other control stores 1000 back through Store.
		/// </summary>
		private readonly NumericEditor numHeight = new NumericEditor { Dock = DockStyle.Top, MinValue = 0.001, MaxValue = 1000, ValueType = NumericValueType.Length };
		private readonly ComboBox cboHAlign = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly ComboBox cboVAlign = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
		private TextData textData;
		private bool filling;

		/// <summary>Raised when the user changed the text data.</summary>
		public event EventHandler TextDataChanged;

		public TextDataSelector()
		{
			cboHAlign.Items.AddRange(new object[] { HAlignment.Left, HAlignment.Center, HAlignment.Right });
			cboVAlign.Items.AddRange(new object[] { VAlignment.Top, VAlignment.Center, VAlignment.Bottom });
			// Listed in reverse: top-docked controls later in the collection dock first, so the
			// font button ends up at the top and the vertical alignment at the bottom.
			Controls.AddRange(new Control[] { cboVAlign, cboHAlign, numHeight, colColor, btnFont });
			btnFont.Click += OnFontClick;
			colColor.ColorChanged += delegate { Store(); };
			// NumericEditor raises ValueChanged only for committed user entries, so Fill setting
			// the value never reaches Store this way.
			numHeight.ValueChanged += delegate { Store(); };
			cboHAlign.SelectedIndexChanged += delegate { Store(); };
			cboVAlign.SelectedIndexChanged += delegate { Store(); };
			Size = new Size(200, 120);
		}

		/// <summary>The text data shown and edited in place.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextData TextData
		{
			get { return textData; }
			set
			{
				// The object is not copied; every edit changes the caller's instance.
				textData = value;
				Fill();
			}
		}

		/// <summary>Whether the alignment can be edited.</summary>
		[DefaultValue(true)]
		public bool TextPositionControlsEnabled
		{
			get { return cboHAlign.Enabled; }
			set { cboHAlign.Enabled = cboVAlign.Enabled = value; }
		}

		private void Fill()
		{
			// With null the controls keep showing the previous values.
			if (textData == null)
			{
				return;
			}
			filling = true;
			// The caption shows family and point size, e.g. "Arial, 10".
			btnFont.Text = textData.FamilyName + ", " + textData.Height;
			colColor.Color = textData.Color;
			numHeight.Value = textData.WorldHeight;
			cboHAlign.SelectedItem = textData.HAlign;
			cboVAlign.SelectedItem = textData.VAlign;
			filling = false;
		}

		private void Store()
		{
			// Skipped during Fill, whose assignments raise the combo and colour events before all
			// controls hold the new values.
			if (filling || textData == null)
			{
				return;
			}
			textData.Color = colColor.Color;
			textData.WorldHeight = numHeight.Value;
			// A null selection leaves the alignment unchanged rather than failing the cast.
			if (cboHAlign.SelectedItem != null)
			{
				textData.HAlign = (HAlignment)cboHAlign.SelectedItem;
			}
			if (cboVAlign.SelectedItem != null)
			{
				textData.VAlign = (VAlignment)cboVAlign.SelectedItem;
			}
			TextDataChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnFontClick(object sender, EventArgs e)
		{
			if (textData == null)
			{
				return;
			}
			// The dialog's Font property is read before the font created here is disposed at the
			// end of the block.
			using (Font font = textData.CreateFont())
			using (FontDialog dialog = new FontDialog { Font = font })
			{
				if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
				{
					textData.FamilyName = dialog.Font.FontFamily.Name;
					textData.Height = dialog.Font.Size;
					textData.Style = dialog.Font.Style;
					// Fill runs with the filling flag set, so the event is raised here directly.
					Fill();
					TextDataChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}
	}
}
