/*
 * Property page that moves a light source's settings between a LightSourceProperties object and
 * its controls, in whichever direction the caller asks. The direction is shown as two angles: an
 * azimuth in the XY plane, limited to 0 to 2π, and an elevation limited to −π/2 to π/2. Writing
 * back turns the two angles into a vector and normalizes it. A flag stops nested calls, and the
 * smooth-shadow radius and sample count are enabled only while smooth shadows are checked.
 */
using System;
using System.Windows.Forms;

using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyGUI.Base;
using Cad.CyCore.Graphics3D;

using Infragistics.Win.UltraWinEditors;

namespace Cad.CyCore.Graphics3D {
  /// <summary>
  /// Der zum LightSource-Objekt gehörige Eigenschaften-Dialog.
  /// </summary>
  public class DirectionalLightSourcePropertyPage : CyUserDialogPage {
    private Infragistics.Win.Misc.UltraGroupBox groupCommon;
    private Label lblName;
    private UltraTextEditor edtName;
    private Label lblAmbient;
    private Label lblLightColor;
    private Cad.CyGUI.Controls.NumericEditor numIntensity;
    private UltraCheckEditor chkEnabled;
    private UltraCheckEditor chkCastsShadows;
    private Infragistics.Win.Misc.UltraGroupBox groupDirection;
    private Label lblDirectionZ;
    private Cad.CyGUI.Controls.NumericEditor numDirectionZ;
    private Label lblDirectionXY;
    private Cad.CyGUI.Controls.NumericEditor numDirectionXY;
    private Cad.CyGUI.Controls.ColorSelection.ColorSelector colLightColor;
    private Infragistics.Win.Misc.UltraGroupBox groupSmoothShadows;
    private Label lblShadowSamples;
    private Label lblRadius;
    private Cad.CyGUI.Controls.NumericEditor numRadius;
    private UltraCheckEditor chkCastsSmoothShadows;
    private UltraCheckEditor chkLightPreview;
    private Cad.CyGUI.Controls.NumericEditor numShadowSamples;
    private System.ComponentModel.IContainer components;

    public DirectionalLightSourcePropertyPage() {
      InitializeComponent();
    }

    /// <summary>
    /// The designer container, if created, is disposed together with the page.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if( disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Die Funktion benötigt der Komponentendesigner beim Erstellen von 
    /// überladenen Seiten. Erzeugt die für die Seite benötigten Controls.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectionalLightSourcePropertyPage));
      this.groupCommon = new Infragistics.Win.Misc.UltraGroupBox();
      this.colLightColor = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
      this.chkLightPreview = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.chkCastsShadows = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.lblAmbient = new System.Windows.Forms.Label();
      this.lblLightColor = new System.Windows.Forms.Label();
      this.lblName = new System.Windows.Forms.Label();
      this.edtName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this.chkEnabled = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.numIntensity = new Cad.CyGUI.Controls.NumericEditor();
      this.groupDirection = new Infragistics.Win.Misc.UltraGroupBox();
      this.lblDirectionXY = new System.Windows.Forms.Label();
      this.lblDirectionZ = new System.Windows.Forms.Label();
      this.numDirectionXY = new Cad.CyGUI.Controls.NumericEditor();
      this.numDirectionZ = new Cad.CyGUI.Controls.NumericEditor();
      this.groupSmoothShadows = new Infragistics.Win.Misc.UltraGroupBox();
      this.numShadowSamples = new Cad.CyGUI.Controls.NumericEditor();
      this.chkCastsSmoothShadows = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.lblShadowSamples = new System.Windows.Forms.Label();
      this.lblRadius = new System.Windows.Forms.Label();
      this.numRadius = new Cad.CyGUI.Controls.NumericEditor();
      ((System.ComponentModel.ISupportInitialize)(this.groupCommon)).BeginInit();
      this.groupCommon.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.edtName)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numIntensity)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupDirection)).BeginInit();
      this.groupDirection.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numDirectionXY)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numDirectionZ)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupSmoothShadows)).BeginInit();
      this.groupSmoothShadows.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numRadius)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numShadowSamples)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // groupCommon
      // 
      this.groupCommon.Controls.Add(this.colLightColor);
      this.groupCommon.Controls.Add(this.chkLightPreview);
      this.groupCommon.Controls.Add(this.chkCastsShadows);
      this.groupCommon.Controls.Add(this.lblAmbient);
      this.groupCommon.Controls.Add(this.lblLightColor);
      this.groupCommon.Controls.Add(this.lblName);
      this.groupCommon.Controls.Add(this.edtName);
      this.groupCommon.Controls.Add(this.chkEnabled);
      this.groupCommon.Controls.Add(this.numIntensity);
      resources.ApplyResources(this.groupCommon, "groupCommon");
      this.groupCommon.Name = "groupCommon";
      // 
      // colLightColor
      // 
      this.colLightColor.Color = global::System.Drawing.Color.White;
      resources.ApplyResources(this.colLightColor, "colLightColor");
      this.colLightColor.Name = "colLightColor";
      // 
      // chkLightPreview
      // 
      resources.ApplyResources(this.chkLightPreview, "chkLightPreview");
      this.chkLightPreview.Name = "chkLightPreview";
      // 
      // chkCastsShadows
      // 
      resources.ApplyResources(this.chkCastsShadows, "chkCastsShadows");
      this.chkCastsShadows.Name = "chkCastsShadows";
      // 
      // lblAmbient
      // 
      resources.ApplyResources(this.lblAmbient, "lblAmbient");
      this.lblAmbient.Name = "lblAmbient";
      // 
      // lblLightColor
      // 
      resources.ApplyResources(this.lblLightColor, "lblLightColor");
      this.lblLightColor.Name = "lblLightColor";
      // 
      // lblName
      // 
      resources.ApplyResources(this.lblName, "lblName");
      this.lblName.Name = "lblName";
      // 
      // edtName
      // 
      resources.ApplyResources(this.edtName, "edtName");
      this.edtName.Name = "edtName";
      // 
      // chkEnabled
      // 
      resources.ApplyResources(this.chkEnabled, "chkEnabled");
      this.chkEnabled.Name = "chkEnabled";
      // 
      // numIntensity
      // 
      this.numIntensity.BackColor = global::System.Drawing.Color.Transparent;
      resources.ApplyResources(this.numIntensity, "numIntensity");
      this.numIntensity.MaxValue = 1D;
      this.numIntensity.Name = "numIntensity";
      this.numIntensity.Value = 1D;
      this.numIntensity.ValueType = Cad.CyGUI.Controls.NumericValueType.Double;
      // 
      // groupDirection
      // 
      this.groupDirection.Controls.Add(this.lblDirectionXY);
      this.groupDirection.Controls.Add(this.lblDirectionZ);
      this.groupDirection.Controls.Add(this.numDirectionXY);
      this.groupDirection.Controls.Add(this.numDirectionZ);
      resources.ApplyResources(this.groupDirection, "groupDirection");
      this.groupDirection.Name = "groupDirection";
      // 
      // lblDirectionXY
      // 
      resources.ApplyResources(this.lblDirectionXY, "lblDirectionXY");
      this.lblDirectionXY.Name = "lblDirectionXY";
      // 
      // lblDirectionZ
      // 
      resources.ApplyResources(this.lblDirectionZ, "lblDirectionZ");
      this.lblDirectionZ.Name = "lblDirectionZ";
      // 
      // numDirectionXY
      // 
      this.numDirectionXY.BackColor = global::System.Drawing.Color.Transparent;
      resources.ApplyResources(this.numDirectionXY, "numDirectionXY");
      this.numDirectionXY.MaxValue = 6.2831853071795862D;
      this.numDirectionXY.Name = "numDirectionXY";
      this.numDirectionXY.Value = 1D;
      this.numDirectionXY.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
      // 
      // numDirectionZ
      // 
      this.numDirectionZ.BackColor = global::System.Drawing.Color.Transparent;
      resources.ApplyResources(this.numDirectionZ, "numDirectionZ");
      this.numDirectionZ.MaxValue = 1.5707963267948966D;
      this.numDirectionZ.MinValue = -1.5707963267948966D;
      this.numDirectionZ.Name = "numDirectionZ";
      this.numDirectionZ.Value = 1D;
      this.numDirectionZ.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
      // 
      // groupSmoothShadows
      // 
      this.groupSmoothShadows.Controls.Add(this.numShadowSamples);
      this.groupSmoothShadows.Controls.Add(this.chkCastsSmoothShadows);
      this.groupSmoothShadows.Controls.Add(this.lblShadowSamples);
      this.groupSmoothShadows.Controls.Add(this.lblRadius);
      this.groupSmoothShadows.Controls.Add(this.numRadius);
      resources.ApplyResources(this.groupSmoothShadows, "groupSmoothShadows");
      this.groupSmoothShadows.Name = "groupSmoothShadows";
      // 
      // numShadowSamples
      // 
      this.numShadowSamples.BackColor = global::System.Drawing.Color.Transparent;
      this.numShadowSamples.LabelWidth = 20;
      resources.ApplyResources(this.numShadowSamples, "numShadowSamples");
      this.numShadowSamples.MaxValue = 35D;
      this.numShadowSamples.MinValue = 1D;
      this.numShadowSamples.Name = "numShadowSamples";
      this.numShadowSamples.Value = 1D;
      // 
      // chkCastsSmoothShadows
      // 
      resources.ApplyResources(this.chkCastsSmoothShadows, "chkCastsSmoothShadows");
      this.chkCastsSmoothShadows.Name = "chkCastsSmoothShadows";
      // 
      // lblShadowSamples
      // 
      resources.ApplyResources(this.lblShadowSamples, "lblShadowSamples");
      this.lblShadowSamples.Name = "lblShadowSamples";
      // 
      // lblRadius
      // 
      resources.ApplyResources(this.lblRadius, "lblRadius");
      this.lblRadius.Name = "lblRadius";
      // 
      // numRadius
      // 
      this.numRadius.BackColor = global::System.Drawing.Color.Transparent;
      resources.ApplyResources(this.numRadius, "numRadius");
      this.numRadius.MaxValue = 1D;
      this.numRadius.Name = "numRadius";
      this.numRadius.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
      // 
      // DirectionalLightSourcePropertyPage
      // 
      this.Controls.Add(this.groupSmoothShadows);
      this.Controls.Add(this.groupCommon);
      this.Controls.Add(this.groupDirection);
      this.Name = "DirectionalLightSourcePropertyPage";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this.groupCommon)).EndInit();
      this.groupCommon.ResumeLayout(false);
      this.groupCommon.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.edtName)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numIntensity)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupDirection)).EndInit();
      this.groupDirection.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.numDirectionXY)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numDirectionZ)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupSmoothShadows)).EndInit();
      this.groupSmoothShadows.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.numRadius)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numShadowSamples)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    protected override UpdateDialogDataResult UpdateDialogData(
                                                     bool updateDialogData) {
      // A call made while an update is still running returns None and changes nothing.
      if (updatingDialogData) {
        return UpdateDialogDataResult.None;
      }
      updatingDialogData = true;
      LightSourceProperties ls = Data as LightSourceProperties;
      // Data of any other type cancels the update; the flag is cleared first so later calls are
      // not blocked.
      if (ls == null) {
        updatingDialogData = false;
        return UpdateDialogDataResult.Canceled;
      }
      UpdateDialogDataResult res;
      if (updateDialogData) {
        ls.Name           = edtName.Text;
        ls.Enabled        = chkEnabled.Checked;
        ls.CastsShadows   = chkCastsShadows.Checked;
        ls.LightColor     = colLightColor.Color;
        ls.Intensity      = numIntensity.Value;
        // X and y form a unit vector from the azimuth and z is the tangent of the elevation, so
        // after normalizing the elevation is kept: 45° elevation at azimuth 0 gives (1,0,1),
        // normalized to about (0.707,0,0.707).
        ls.Direction.z    = Util.Tan(numDirectionZ.Value);
        ls.Direction.x    = Util.Cos(numDirectionXY.Value);
        ls.Direction.y    = Util.Sin(numDirectionXY.Value);
        ls.Direction.Normalize();
        ls.ShowLightPreview   = chkLightPreview.Checked;
        ls.Radius             = numRadius.Value;
        // The control allows 1 to 35; the cast drops any fractional part.
        ls.ShadowSamples      = (int)numShadowSamples.Value;
        ls.CastsSmoothShadows = chkCastsSmoothShadows.Checked;
        res = UpdateDialogDataResult.UpdateData;
      }
      else {
        edtName.Text          = ls.Name;
        chkEnabled.Checked    = ls.Enabled;
        chkCastsShadows.Checked = ls.CastsShadows;
        colLightColor.Color   = ls.LightColor;
        numIntensity.Value    = ls.Intensity;
        // This reverses the conversion above: elevation is atan2 of z over the horizontal length,
        // azimuth is atan2(y,x), so (0.707,0,0.707) gives 45° and 0.
        double x = Util.Sqrt(ls.Direction.x*ls.Direction.x + 
                             ls.Direction.y*ls.Direction.y);
        double y = ls.Direction.z;
        numDirectionZ.Value   = Util.Atan2(y, x);
        numDirectionXY.Value  = Util.Atan2(ls.Direction.y, ls.Direction.x);
        chkLightPreview.Checked   = ls.ShowLightPreview;
        numRadius.Value           = ls.Radius;
        numShadowSamples.Value    = ls.ShadowSamples;
        chkCastsSmoothShadows.Checked = ls.CastsSmoothShadows;
        res = UpdateDialogDataResult.UpdateDialog;
      }
      // This runs after either direction, so the enabled state always follows the checkbox as it
      // is now.
      numRadius.Enabled         = chkCastsSmoothShadows.Checked;
      numShadowSamples.Enabled  = chkCastsSmoothShadows.Checked;
      updatingDialogData = false;
      return res;
    }
  }
}
