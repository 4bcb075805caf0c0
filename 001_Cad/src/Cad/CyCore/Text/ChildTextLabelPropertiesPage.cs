/*
 * A dialog page that edits the ChildTextLabelProperties object held in the page's Data.
 * OnInitDialogPage hands the data's line and fill settings to the two preview controls.
 * UpdateDialogData copies the text and label-type settings from the controls into the data, or
 * from the data into the controls, and the updatingDialogData flag guards it against re-entry.
 * After each transfer UpdateControlStates enables or disables controls from the check boxes and
 * the selected label type.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Text;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Drawing;
using Cad.CyUtil.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace Cad.CyCore.Text
{
	public class ChildTextLabelPropertiesPage : CyUserDialogPage
	{
		public ChildTextLabelPropertiesPage()
		{
			InitializeComponent();
			// The label type is the combo's index, so the combo holds its items before the data is shown.
			cboLabelType.InitializeContent();
		}

		private GroupBox grpText;

		private CheckBox chkItemText;

		private CheckBox chkAutoItemDescription;

		private TextBox txtItemDescription;

		private CheckBox chkItemDescription;

		private TextBox txtSeparator;

		private CheckBox chkSeparator;

		private TextBox txtItemText;

		private CheckBox chkAutoItemText;

		private GroupBox grpLayout;

		/// <summary>
		/// SelectedIndex is cast to and from ChildTextLabelType, so the order in which
		/// LabelTypeComboBox.InitializeContent adds its items decides which type each index stands
		/// for.
		/// </summary>
		private LabelTypeComboBox cboLabelType;

		private Label lblFillProps;

		private Label lblLineProps;

		private Label lblLabelType;

		private Cad.CyCore.Graphics2D.FillPropertiesPreview prvFillProps;

		private Cad.CyGUI.Drawing.LinePropertiesPreview prvLineProps;

		private CheckBox chkFreeItemText;

		/// <summary>
		/// InitializeComponent never assigns this field, so the null check in Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Runs before the base handler so the previews show the data's line and fill settings;
		/// when Data is not a ChildTextLabelProperties the previews keep their earlier contents.
		/// </summary>
		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			ChildTextLabelProperties childTextLabelProperties = base.Data as ChildTextLabelProperties;
			if (childTextLabelProperties != null)
			{
				this.prvLineProps.LineProperties = childTextLabelProperties.LineProps;
				this.prvFillProps.FillProperties = childTextLabelProperties.FillProps;
			}
			base.OnInitDialogPage(sender, e);
		}

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			UpdateDialogDataResult updateDialogDataResult;
			// Setting control values below can raise change events; while a transfer runs, any
			// call back into this method returns None instead of starting a second transfer.
			if (this.updatingDialogData)
			{
				return UpdateDialogDataResult.None;
			}
			ChildTextLabelProperties childTextLabelProperty = base.Data as ChildTextLabelProperties;
			// Returns before the flag is set, so a failed type check never leaves
			// updatingDialogData stuck at true.
			if (childTextLabelProperty == null)
			{
				return UpdateDialogDataResult.Error;
			}
			this.updatingDialogData = true;
			if (updateDialogData)
			{
				childTextLabelProperty.ShowItemText = this.chkItemText.Checked;
				childTextLabelProperty.AutoItemText = this.chkAutoItemText.Checked;
				childTextLabelProperty.ItemText = this.txtItemText.Text;
				childTextLabelProperty.ShowSeparator = this.chkSeparator.Checked;
				childTextLabelProperty.Separator = this.txtSeparator.Text;
				childTextLabelProperty.ShowItemDescription = this.chkItemDescription.Checked;
				childTextLabelProperty.AutoItemDescription = this.chkAutoItemDescription.Checked;
				childTextLabelProperty.ItemDescription = this.txtItemDescription.Text;
				childTextLabelProperty.FreeItemText = this.chkFreeItemText.Checked;
				childTextLabelProperty.LabelType = (ChildTextLabelType)this.cboLabelType.SelectedIndex;
				updateDialogDataResult = UpdateDialogDataResult.DataUpdated;
			}
			else
			{
				this.chkItemText.Checked = childTextLabelProperty.ShowItemText;
				this.txtItemText.Text = childTextLabelProperty.ItemText;
				this.chkAutoItemText.Checked = childTextLabelProperty.AutoItemText;
				this.chkSeparator.Checked = childTextLabelProperty.ShowSeparator;
				this.txtSeparator.Text = childTextLabelProperty.Separator;
				this.chkItemDescription.Checked = childTextLabelProperty.ShowItemDescription;
				this.txtItemDescription.Text = childTextLabelProperty.ItemDescription;
				this.chkAutoItemDescription.Checked = childTextLabelProperty.AutoItemDescription;
				this.chkFreeItemText.Checked = childTextLabelProperty.FreeItemText;
				// The ComboBox throws ArgumentOutOfRangeException when the type's numeric value is
				// neither -1 nor a valid item index.
				this.cboLabelType.SelectedIndex = (int)childTextLabelProperty.LabelType;
				updateDialogDataResult = UpdateDialogDataResult.DialogUpdated;
			}
			// Runs after both directions so the enabled states match the check box values just
			// written or read.
			this.UpdateControlStates();
			this.updatingDialogData = false;
			return updateDialogDataResult;
		}

		/// <summary>
		/// With free item text checked, all eight text controls are disabled. Otherwise the check
		/// boxes stay enabled, and each text box is enabled only when its show box is checked and,
		/// for item text and description, its auto box is clear. For example, show checked and auto
		/// checked leave txtItemText disabled. The fill settings are enabled only for an index
		/// above 1, which with the combo's item order means RoundBoxItemText, RoundBox and Rect.
		/// </summary>
		private void UpdateControlStates()
		{
			if (this.chkFreeItemText.Checked)
			{
				this.chkItemText.Enabled = false;
				this.txtItemText.Enabled = false;
				this.chkAutoItemText.Enabled = false;
				this.chkSeparator.Enabled = false;
				this.txtSeparator.Enabled = false;
				this.chkItemDescription.Enabled = false;
				this.txtItemDescription.Enabled = false;
				this.chkAutoItemDescription.Enabled = false;
			}
			else
			{
				this.chkItemText.Enabled = true;
				this.txtItemText.Enabled = (this.chkItemText.Checked ? !this.chkAutoItemText.Checked : false);
				this.chkAutoItemText.Enabled = true;
				this.chkSeparator.Enabled = true;
				this.txtSeparator.Enabled = this.chkSeparator.Checked;
				this.chkItemDescription.Enabled = true;
				this.txtItemDescription.Enabled = (this.chkItemDescription.Checked ? !this.chkAutoItemDescription.Checked : false);
				this.chkAutoItemDescription.Enabled = true;
			}
			bool selectedIndex = this.cboLabelType.SelectedIndex > 1;
			this.lblFillProps.Enabled = selectedIndex;
			this.prvFillProps.Enabled = selectedIndex;
		}

		/// <summary>
		/// Only the CheckedChanged event of chkAutoItemText is wired, to OnDialogPageChanged;
		/// positions and captions come from ApplyResources.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ChildTextLabelPropertiesPage));
			this.grpText = new GroupBox();
			this.chkAutoItemDescription = new CheckBox();
			this.txtItemDescription = new TextBox();
			this.chkItemDescription = new CheckBox();
			this.txtSeparator = new TextBox();
			this.chkSeparator = new CheckBox();
			this.txtItemText = new TextBox();
			this.chkAutoItemText = new CheckBox();
			this.chkItemText = new CheckBox();
			this.grpLayout = new GroupBox();
			this.lblFillProps = new Label();
			this.lblLineProps = new Label();
			this.lblLabelType = new Label();
			this.prvFillProps = new Cad.CyCore.Graphics2D.FillPropertiesPreview();
			this.prvLineProps = new Cad.CyGUI.Drawing.LinePropertiesPreview();
			this.cboLabelType = new LabelTypeComboBox();
			this.chkFreeItemText = new CheckBox();
			this.grpText.SuspendLayout();
			this.grpLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this).BeginInit();
			base.SuspendLayout();
			this.grpText.Controls.Add(this.chkFreeItemText);
			this.grpText.Controls.Add(this.chkAutoItemDescription);
			this.grpText.Controls.Add(this.txtItemDescription);
			this.grpText.Controls.Add(this.chkItemDescription);
			this.grpText.Controls.Add(this.txtSeparator);
			this.grpText.Controls.Add(this.chkSeparator);
			this.grpText.Controls.Add(this.txtItemText);
			this.grpText.Controls.Add(this.chkAutoItemText);
			this.grpText.Controls.Add(this.chkItemText);
			componentResourceManager.ApplyResources(this.grpText, "grpText");
			this.grpText.Name = "grpText";
			this.grpText.TabStop = false;
			componentResourceManager.ApplyResources(this.chkAutoItemDescription, "chkAutoItemDescription");
			this.chkAutoItemDescription.Name = "chkAutoItemDescription";
			this.chkAutoItemDescription.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.txtItemDescription, "txtItemDescription");
			this.txtItemDescription.Name = "txtItemDescription";
			componentResourceManager.ApplyResources(this.chkItemDescription, "chkItemDescription");
			this.chkItemDescription.Name = "chkItemDescription";
			this.chkItemDescription.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.txtSeparator, "txtSeparator");
			this.txtSeparator.Name = "txtSeparator";
			componentResourceManager.ApplyResources(this.chkSeparator, "chkSeparator");
			this.chkSeparator.Name = "chkSeparator";
			this.chkSeparator.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.txtItemText, "txtItemText");
			this.txtItemText.Name = "txtItemText";
			componentResourceManager.ApplyResources(this.chkAutoItemText, "chkAutoItemText");
			this.chkAutoItemText.Name = "chkAutoItemText";
			this.chkAutoItemText.UseVisualStyleBackColor = true;
			this.chkAutoItemText.CheckedChanged += new System.EventHandler(this.OnDialogPageChanged);
			componentResourceManager.ApplyResources(this.chkItemText, "chkItemText");
			this.chkItemText.Name = "chkItemText";
			this.chkItemText.UseVisualStyleBackColor = true;
			this.grpLayout.Controls.Add(this.lblFillProps);
			this.grpLayout.Controls.Add(this.lblLineProps);
			this.grpLayout.Controls.Add(this.lblLabelType);
			this.grpLayout.Controls.Add(this.prvFillProps);
			this.grpLayout.Controls.Add(this.prvLineProps);
			this.grpLayout.Controls.Add(this.cboLabelType);
			componentResourceManager.ApplyResources(this.grpLayout, "grpLayout");
			this.grpLayout.Name = "grpLayout";
			this.grpLayout.TabStop = false;
			componentResourceManager.ApplyResources(this.lblFillProps, "lblFillProps");
			this.lblFillProps.Name = "lblFillProps";
			componentResourceManager.ApplyResources(this.lblLineProps, "lblLineProps");
			this.lblLineProps.Name = "lblLineProps";
			componentResourceManager.ApplyResources(this.lblLabelType, "lblLabelType");
			this.lblLabelType.Name = "lblLabelType";
			this.prvFillProps.Cursor = System.Windows.Forms.Cursors.Hand;
			this.prvFillProps.FillProperties = null;
			componentResourceManager.ApplyResources(this.prvFillProps, "prvFillProps");
			this.prvFillProps.Name = "prvFillProps";
			this.prvLineProps.Cursor = System.Windows.Forms.Cursors.Hand;
			componentResourceManager.ApplyResources(this.prvLineProps, "prvLineProps");
			this.prvLineProps.Name = "prvLineProps";
			this.cboLabelType.DrawMode = DrawMode.OwnerDrawVariable;
			this.cboLabelType.DropDownHeight = 120;
			this.cboLabelType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboLabelType.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.cboLabelType, "cboLabelType");
			this.cboLabelType.Name = "cboLabelType";
			componentResourceManager.ApplyResources(this.chkFreeItemText, "chkFreeItemText");
			this.chkFreeItemText.Name = "chkFreeItemText";
			this.chkFreeItemText.UseVisualStyleBackColor = true;
			base.Controls.Add(this.grpLayout);
			base.Controls.Add(this.grpText);
			base.Name = "ChildTextLabelPropertiesPage";
			componentResourceManager.ApplyResources(this, "$this");
			this.grpText.ResumeLayout(false);
			this.grpText.PerformLayout();
			this.grpLayout.ResumeLayout(false);
			this.grpLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this).EndInit();
			base.ResumeLayout(false);
		}
	}
}
