using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics3D
{
	/// <summary>
	/// A dialog page built in code: one row per value, its label (from the strings) beside its control.
	/// </summary>
	public abstract class PropertyRowsPage : CyUserDialogPage
	{
		private readonly TableLayoutPanel rows = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };

		protected PropertyRowsPage()
		{
			Controls.Add(rows);
		}

		/// <summary>Adds a row; a check box shows the text itself across both columns.</summary>
		protected T AddRow<T>(string key, T control) where T : Control
		{
			control.Dock = DockStyle.Fill;
			if (control is CheckBox)
			{
				control.Text = ResourceHelper.GetString(key);
				rows.Controls.Add(control);
				rows.SetColumnSpan(control, 2);
			}
			else
			{
				rows.Controls.Add(new Label { Text = ResourceHelper.GetString(key), AutoSize = true, Anchor = AnchorStyles.Left });
				rows.Controls.Add(control);
			}
			return control;
		}

		/// <summary>A number editor of the kind and range.</summary>
		protected static NumericEditor Number(NumericValueType type, double min, double max)
		{
			return new NumericEditor { ValueType = type, MinValue = min, MaxValue = max };
		}

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			if (updatingDialogData || Data == null)
			{
				return UpdateDialogDataResult.None;
			}
			updatingDialogData = true;
			try
			{
				Exchange(updateDialogData);
				return updateDialogData ? UpdateDialogDataResult.UpdateData : UpdateDialogDataResult.UpdateDialog;
			}
			finally
			{
				updatingDialogData = false;
			}
		}

		/// <summary>Writes the controls to Data (true) or fills them from it (false).</summary>
		protected abstract void Exchange(bool toData);
	}
}
