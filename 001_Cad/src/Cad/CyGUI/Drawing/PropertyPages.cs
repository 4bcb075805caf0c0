/*
 * Dialog pages that edit a LineProperties or a FillProperties, and small dialogs that each host
 * one such page. Each page builds its labelled rows through PropertyLayout and hooks every
 * control's change event to OnDialogPageChanged. UpdateDialogData moves values in one direction
 * only: with true it writes the controls into the data, and with false it loads the data into the
 * controls. PageHostDialog points its page at the dialog's Data before each transfer, so the page
 * always edits the object the dialog currently holds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Controls.ColorSelection;

namespace Cad.CyGUI.Drawing
{
	/// <summary>
	/// A CyDialog that shows one page for its data.
	/// </summary>
	public abstract class PageHostDialog : CyDialog
	{
		private readonly CyDialogPage page;

		protected PageHostDialog(CyDialogPage page)
		{
			this.page = page;
			page.Dock = DockStyle.Fill;
			// The page already has its size here, because PropertyLayout.Build sets it in the page
			// constructor; for the three line rows that is 320 by 130, and the dialog's client
			// area takes that size before the page docks into it.
			ClientSize = page.Size;
			Controls.Add(page);
		}

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// The reference is set again on every call rather than once, so the page follows
			// whatever Data the dialog holds at that moment.
			page.SetDataReference(Data);
			return page.DoUpdateDialogData(updateDialogData);
		}
	}

	/// <summary>
	/// Page for the width, colour and dash style of a line.
	/// </summary>
	public class LinePropertiesPage : CyUserDialogPage
	{
		private readonly NumericEditor numWidth = new NumericEditor { MaxValue = 100, ValueType = NumericValueType.Double, DecimalPlaces = -2, LabelWidth = 0 };
		private readonly ColorSelector colColor = new ColorSelector();
		private readonly ComboBox cboPenStyle = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

		public LinePropertiesPage()
		{
			Text = ResourceHelper.GetString("strLineProperties");
			// Every PenStyle value is added as a boxed enum, so SelectedItem casts straight back
			// to PenStyle and assigning props.PenStyle finds its matching item by value.
			cboPenStyle.Items.AddRange(Array.ConvertAll((PenStyle[])Enum.GetValues(typeof(PenStyle)), s => (object)s));
			PropertyLayout.Build(this, new[] { "strWidth", "strColor", "strPenStyle" }, new Control[] { numWidth, colColor, cboPenStyle });
			numWidth.ValueChanged += OnDialogPageChanged;
			colColor.ColorChanged += OnDialogPageChanged;
			cboPenStyle.SelectedIndexChanged += OnDialogPageChanged;
		}

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			LineProperties props = Data as LineProperties;
			if (props == null)
			{
				return UpdateDialogDataResult.DataIsNull;
			}
			// The flag is true only while values move between the controls and the data, and is
			// cleared again before returning.
			updatingDialogData = true;
			if (updateDialogData)
			{
				props.Width = (float)numWidth.Value;
				props.LineColor = colColor.Color;
				props.PenStyle = (PenStyle)cboPenStyle.SelectedItem;
			}
			else
			{
				numWidth.Value = props.Width;
				colColor.Color = props.LineColor;
				cboPenStyle.SelectedItem = props.PenStyle;
			}
			updatingDialogData = false;
			// DataChanged reports that the data was written from the controls, and DataUpdated
			// that the controls were loaded from the data.
			return updateDialogData ? UpdateDialogDataResult.DataChanged : UpdateDialogDataResult.DataUpdated;
		}
	}

	/// <summary>
	/// Page for the style, colours, hatch and transparency of a fill.
	/// </summary>
	public class FillPropertiesPage : CyUserDialogPage
	{
		private readonly ComboBox cboFillStyle = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly ColorSelector colFill = new ColorSelector();
		private readonly ColorSelector colBack = new ColorSelector();
		private readonly ComboBox cboHatch = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		/// <summary>
		/// Transparency is edited as a whole percent from 0 to 100; for example, 35 is stored as
		/// 0.35, and 0.347 loads back as 35.
		/// </summary>
		private readonly NumericEditor numTransparency = new NumericEditor { MaxValue = 100, ValueType = NumericValueType.Integer };

		public FillPropertiesPage()
		{
			Text = ResourceHelper.GetString("strFillProperties");
			// Only the five primary fill styles are listed, so the alias names, which share their
			// values, do not add duplicate entries.
			cboFillStyle.Items.AddRange(new object[] { FillStyle.Empty, FillStyle.Solid, FillStyle.Hatch, FillStyle.Image, FillStyle.Symbol });
			foreach (HatchStyle h in Enum.GetValues(typeof(HatchStyle)))
			{
				// A value already in the list is skipped, so HatchStyle names that share a value
				// appear only once.
				if (!cboHatch.Items.Contains(h))
				{
					cboHatch.Items.Add(h);
				}
			}
			PropertyLayout.Build(this, new[] { "strFillStyle", "strColor", "strBackColor", "strHatchStyle", "strTransparency" },
				new Control[] { cboFillStyle, colFill, colBack, cboHatch, numTransparency });
			cboFillStyle.SelectedIndexChanged += OnDialogPageChanged;
			colFill.ColorChanged += OnDialogPageChanged;
			colBack.ColorChanged += OnDialogPageChanged;
			cboHatch.SelectedIndexChanged += OnDialogPageChanged;
			numTransparency.ValueChanged += OnDialogPageChanged;
		}

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			FillProperties props = Data as FillProperties;
			if (props == null)
			{
				return UpdateDialogDataResult.DataIsNull;
			}
			updatingDialogData = true;
			if (updateDialogData)
			{
				props.FillStyle = (FillStyle)cboFillStyle.SelectedItem;
				props.FillColor = colFill.Color;
				props.BackColor = colBack.Color;
				props.HatchStyle = (HatchStyle)cboHatch.SelectedItem;
				props.Transparency = numTransparency.Value / 100.0;
			}
			else
			{
				cboFillStyle.SelectedItem = props.FillStyle;
				colFill.Color = props.FillColor;
				colBack.Color = props.BackColor;
				cboHatch.SelectedItem = props.HatchStyle;
				numTransparency.Value = Math.Round(props.Transparency * 100.0);
			}
			// The hatch style and back colour apply only to hatch fills, so both controls are
			// enabled only when the style is Hatch; after either transfer, the data and the combo
			// hold the same style.
			cboHatch.Enabled = colBack.Enabled = props.FillStyle == FillStyle.Hatch || (FillStyle)cboFillStyle.SelectedItem == FillStyle.Hatch;
			updatingDialogData = false;
			return updateDialogData ? UpdateDialogDataResult.DataChanged : UpdateDialogDataResult.DataUpdated;
		}
	}

	/// <summary>Dialog that edits a LineProperties.</summary>
	public class LinePropertiesDialog : PageHostDialog
	{
		public LinePropertiesDialog()
			: base(new LinePropertiesPage())
		{
			Text = ResourceHelper.GetString("strLineProperties");
		}
	}

	/// <summary>Dialog that edits a FillProperties.</summary>
	public class FillPropertiesDialog : PageHostDialog
	{
		public FillPropertiesDialog()
			: base(new FillPropertiesPage())
		{
			Text = ResourceHelper.GetString("strFillProperties");
		}
	}

	/// <summary>
	/// Lays labelled controls out in rows.
	/// </summary>
	internal static class PropertyLayout
	{
		public static void Build(Control parent, string[] labelKeys, Control[] controls)
		{
			// There is one row per control plus one extra row; the 120 px first column holds the
			// labels and the second column takes the remaining width.
			TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = controls.Length + 1, Padding = new Padding(8) };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			for (int i = 0; i < controls.Length; i++)
			{
				// labelKeys must have at least as many entries as controls, because both arrays
				// are read with the same index.
				table.Controls.Add(new Label { Text = ResourceHelper.GetString(labelKeys[i]), AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
				controls[i].Anchor = AnchorStyles.Left | AnchorStyles.Right;
				table.Controls.Add(controls[i], 1, i);
			}
			parent.Controls.Add(table);
			// The parent grows 30 px per row on top of a 40 px base; the five fill rows give 320
			// by 190.
			parent.Size = new Size(320, 40 + 30 * controls.Length);
		}
	}
}
