/*
 * Edits a GuideProperties object through a line-style preview and an angle editor, which
 * InitializeComponent lays out from resources. OnInitDialogPage shows the angle controls only for
 * angular guide lines. UpdateDialogData copies values between the controls and the data, in the
 * direction its argument selects.
 */
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Drawing;

namespace Cad.CyCore.Guides
{
  /// <summary>
  /// Represents the dialog page to modify guide properties.
  /// </summary>
  public class GuidePropertyPage : CyUserDialogPage
  {
    public GuidePropertyPage()
    {
      InitializeComponent();
    }

    #region Windows Form Designer generated code

    Label lblColor;
    Label lblAngle;
    NumericEditor edtAngle;
    LinePropertiesPreview prvLineProps;
    System.ComponentModel.Container components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    /// <summary>
    /// Leaves the controls untouched when the page data is not a GuideProperties.
    /// </summary>
    protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e) {
      GuideProperties data = Data as GuideProperties;
      if (data == null)
        return;

      bool flag = data.LineType == GuideLineType.Angular;
      lblAngle.Visible = flag;
      edtAngle.Visible = flag;

      prvLineProps.LineProperties = data.LineProps;

      base.OnInitDialogPage(sender, e);
    }

    protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData) {
      // The updatingDialogData flag turns away a nested call while a copy is under way, and it is
      // reset before returning.
      if (updatingDialogData)
        return UpdateDialogDataResult.UpdateNotNeeded;
      GuideProperties data = Data as GuideProperties;
      if (data == null)
        return UpdateDialogDataResult.UpdateFailed;

      updatingDialogData = true;

      UpdateDialogDataResult result;
      // True writes the preview and angle values into the data; false loads the controls from the
      // data.
      if (updateDialogData) {
        data.LineProps = prvLineProps.LineProperties;
        data.Angle = edtAngle.Value;
        result = UpdateDialogDataResult.UpdateSuccessful;
      } else {
        prvLineProps.LineProperties = data.LineProps;
        edtAngle.Value = data.Angle;
        result = UpdateDialogDataResult.DataUpdated;
      }

      updatingDialogData = false;
      return result;
    }

    void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GuidePropertyPage));
      this.lblColor = new System.Windows.Forms.Label();
      this.lblAngle = new System.Windows.Forms.Label();
      this.edtAngle = new Cad.CyGUI.Controls.NumericEditor();
      this.prvLineProps = new Cad.CyGUI.Drawing.LinePropertiesPreview();
      ((System.ComponentModel.ISupportInitialize)(this.edtAngle)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // lblColor
      // 
      resources.ApplyResources(this.lblColor, "lblColor");
      this.lblColor.Name = "lblColor";
      // 
      // lblAngle
      // 
      resources.ApplyResources(this.lblAngle, "lblAngle");
      this.lblAngle.Name = "lblAngle";
      // 
      // edtAngle
      // 
      this.edtAngle.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.edtAngle, "edtAngle");
      this.edtAngle.Name = "edtAngle";
      this.edtAngle.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
      // 
      // prvLineProps
      // 
      this.prvLineProps.Cursor = System.Windows.Forms.Cursors.Hand;
      resources.ApplyResources(this.prvLineProps, "prvLineProps");
      this.prvLineProps.Name = "prvLineProps";
      this.prvLineProps.TabStop = false;
      // 
      // GuidePropertyPage
      // 
      this.Controls.Add(this.prvLineProps);
      this.Controls.Add(this.edtAngle);
      this.Controls.Add(this.lblAngle);
      this.Controls.Add(this.lblColor);
      this.Name = "GuidePropertyPage";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this.edtAngle)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
