/*
 * Settings page for a bound UnitSettings. A combo list with one row per unit chooses each unit's
 * presentation, two checkboxes set format flags, and a combo box sets fractional precision.
 * UpdateDialogData fills these controls from the data or writes them back, and after either
 * direction UpdateSample renders a sample value using the page's data rather than the current
 * static settings. Row order and combo item order are what tie the controls to units and
 * descriptions, so AddUnitItem and the write-back loop depend on the same ordering.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Controls.ComboListView;
using Cad.CyUtil;

namespace Cad.MiveTro.Settings
{
	public class UnitSettingsPage : CyUserDialogPage
	{
		public UnitSettingsPage()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
			return;
		}

		/// <summary>
		/// An argument of false fills the controls, and true writes them back. A re-entrant call
		/// returns UpdatingData and an unbound page returns WithoutData. The flag is cleared in
		/// finally, so a failed update does not leave later calls reporting UpdatingData.
		/// </summary>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			UpdateDialogDataResult result;
			if (updatingDialogData)
			{
				result = UpdateDialogDataResult.UpdatingData;
			}
			else
			{
				UnitSettings unitSettings = Data as UnitSettings;
				if (unitSettings == null)
				{
					result = UpdateDialogDataResult.WithoutData;
				}
				else
				{
					updatingDialogData = true;
					UpdateDialogDataResult updateDialogDataResult;
					try
					{
						if (updateDialogData)
						{
							// Row i is taken as unit i, and the combo's SelectedIndex is used as
							// the description index. This matches because AddUnitItem adds rows in
							// Units order, with items in Descriptions order.
							for (int i = 0; i < unitSettings.Units.Length; i++)
							{
								ListViewItem listViewItem = comboListViewControl.Items[i];
								if (listViewItem != null)
								{
									ComboBox comboBox = listViewItem.SubItems[1].Tag as ComboBox;
									if (comboBox != null)
									{
										unitSettings.Units[i].SetPresentationDescription(comboBox.SelectedIndex);
									}
								}
							}
							// Each flag bit is set or cleared on its own, so other bits are kept.
							// For example, with both format bits set and only the combine box
							// unchecked, just FormatCombinesFootAndInch is removed.
							if (chkUseImperialFormat.Checked)
							{
								unitSettings.Flags |= UnitFlags.FormatUsesImperialUnits;
							}
							else
							{
								unitSettings.Flags &= ~UnitFlags.FormatUsesImperialUnits;
							}
							if (chkCombineFeetInch.Checked)
							{
								unitSettings.Flags |= UnitFlags.FormatCombinesFootAndInch;
							}
							else
							{
								unitSettings.Flags &= ~UnitFlags.FormatCombinesFootAndInch;
							}
							unitSettings.Precision = cboFractionalPrecision.SelectedPrecision;
							updateDialogDataResult = UpdateDialogDataResult.Successful;
						}
						else
						{
							foreach (Unit unit in unitSettings.Units)
							{
								AddUnitItem(unit);
							}
							chkUseImperialFormat.Checked = ((unitSettings.Flags & UnitFlags.FormatUsesImperialUnits) == UnitFlags.FormatUsesImperialUnits);
							chkCombineFeetInch.Checked = ((unitSettings.Flags & UnitFlags.FormatCombinesFootAndInch) == UnitFlags.FormatCombinesFootAndInch);
							comboListViewControl.AutoResizeHeader();
							cboFractionalPrecision.SelectedPrecision = unitSettings.Precision;
							updateDialogDataResult = UpdateDialogDataResult.Successful_WithData;
						}
					}
					finally
					{
						updatingDialogData = false;
					}
					UpdateSample();
					result = updateDialogDataResult;
				}
			}
			return result;
		}

		/// <summary>
		/// This adds one row showing the unit's name and current presentation, with a drop-down
		/// listing the localized names of the unit's descriptions in collection order.
		/// </summary>
		private void AddUnitItem(Unit unit)
		{
			List<string> list = new List<string>();
			foreach (UnitDescription unitDescription in unit.Descriptions)
			{
				list.Add(unitDescription.LocalizedName);
			}
			comboListViewControl.AddItem(unit.LocalizedName, unit.PresentationDescription.LocalizedName, list, false);
		}

		/// <summary>
		/// The sample formats the value 2.3 with the unit at index 1. Without bound data or that
		/// unit, the label is emptied.
		/// </summary>
		private void UpdateSample()
		{
			UnitSettings unitSettings = Data as UnitSettings;
			if (unitSettings == null)
			{
				lblSample.Text = "";
			}
			else
			{
				Unit unit = unitSettings.Units[1];
				if (unit == null)
				{
					lblSample.Text = "";
				}
				else
				{
					// The static settings are swapped for the page's values only while formatting
					// and are restored in finally. This way the preview leaves the static settings
					// as they were, even if FormatValue throws.
					UnitFlags flags = Unit.Flags;
					FractionalPrecision precision = Unit.Precision;
					Unit.Flags = unitSettings.Flags;
					Unit.Precision = unitSettings.Precision;
					try
					{
						lblSample.Text = unit.FormatValue(2.3, true);
					}
					finally
					{
						Unit.Flags = flags;
						Unit.Precision = precision;
					}
				}
			}
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(UnitSettingsPage));
			this.grpImperial = new GroupBox();
			this.cboFractionalPrecision = new FractionalPrecisionComboBox();
			this.panelSample = new Panel();
			this.lblSample = new Label();
			this.lblSampleText = new Label();
			this.lblFractionalPrecision = new Label();
			this.chkCombineFeetInch = new CheckBox();
			this.chkUseImperialFormat = new CheckBox();
			this.comboListViewControl = new ComboListViewControl();
			this.grpImperial.SuspendLayout();
			this.cboFractionalPrecision.BeginInit();
			this.panelSample.SuspendLayout();
			((ISupportInitialize)this).BeginInit();
			base.SuspendLayout();
			this.grpImperial.Controls.Add(this.cboFractionalPrecision);
			this.grpImperial.Controls.Add(this.panelSample);
			this.grpImperial.Controls.Add(this.lblFractionalPrecision);
			this.grpImperial.Controls.Add(this.chkCombineFeetInch);
			this.grpImperial.Controls.Add(this.chkUseImperialFormat);
			componentResourceManager.ApplyResources(this.grpImperial, "grpImperial");
			this.grpImperial.Name = "grpImperial";
			this.grpImperial.TabStop = false;
			this.cboFractionalPrecision.DrawMode = DrawMode.OwnerDrawFixed;
			this.cboFractionalPrecision.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboFractionalPrecision.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.cboFractionalPrecision, "cboFractionalPrecision");
			this.cboFractionalPrecision.Name = "cboFractionalPrecision";
			this.panelSample.BackColor = Color.LightSteelBlue;
			this.panelSample.BorderStyle = BorderStyle.FixedSingle;
			this.panelSample.Controls.Add(this.lblSample);
			this.panelSample.Controls.Add(this.lblSampleText);
			componentResourceManager.ApplyResources(this.panelSample, "panelSample");
			this.panelSample.Name = "panelSample";
			componentResourceManager.ApplyResources(this.lblSample, "lblSample");
			this.lblSample.Name = "lblSample";
			componentResourceManager.ApplyResources(this.lblSampleText, "lblSampleText");
			this.lblSampleText.Name = "lblSampleText";
			componentResourceManager.ApplyResources(this.lblFractionalPrecision, "lblFractionalPrecision");
			this.lblFractionalPrecision.Name = "lblFractionalPrecision";
			componentResourceManager.ApplyResources(this.chkCombineFeetInch, "chkCombineFeetInch");
			this.chkCombineFeetInch.Name = "chkCombineFeetInch";
			this.chkCombineFeetInch.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.chkUseImperialFormat, "chkUseImperialFormat");
			this.chkUseImperialFormat.Name = "chkUseImperialFormat";
			this.chkUseImperialFormat.UseVisualStyleBackColor = true;
			this.comboListViewControl.DropDownStyle = ComboBoxStyle.DropDown;
			componentResourceManager.ApplyResources(this.comboListViewControl, "comboListViewControl");
			this.comboListViewControl.Name = "comboListViewControl";
			base.Controls.Add(this.comboListViewControl);
			base.Controls.Add(this.grpImperial);
			base.Name = "UnitSettingsPage";
			componentResourceManager.ApplyResources(this, "$this");
			this.grpImperial.ResumeLayout(false);
			this.grpImperial.PerformLayout();
			this.cboFractionalPrecision.EndInit();
			this.panelSample.ResumeLayout(false);
			this.panelSample.PerformLayout();
			((ISupportInitialize)this).EndInit();
			base.ResumeLayout(false);
			return;
		}

		private IContainer components;

		private GroupBox grpImperial;

		private Panel panelSample;

		private Label lblSample;

		private Label lblSampleText;

		private Label lblFractionalPrecision;

		private CheckBox chkCombineFeetInch;

		private CheckBox chkUseImperialFormat;

		private FractionalPrecisionComboBox cboFractionalPrecision;

		private ComboListViewControl comboListViewControl;
	}
}
