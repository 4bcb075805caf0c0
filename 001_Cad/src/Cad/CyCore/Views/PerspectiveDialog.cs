/*
 * A dialog that edits a view angle and a slope through two numeric editors, each limited to the
 * range -1000 to 1000 by its designer settings. Each direction of sync has its own path: typing in
 * an editor updates the matching field through its ValueChanged handler. Callers set ViewAngle and
 * Slope and then call RefreshValues to push those values into the editors.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

namespace Cad.CyCore.Views
{
  public class PerspectiveDialog : Cad.CyGUI.Base.CyDialog
  {
    public PerspectiveDialog()
    {
      InitializeComponent();
    }

    #region Private methods

    private void OnNumViewAngleValueChanged(object sender, EventArgs e)
    {
      viewAngle = numViewAngle.Value;
    }

    private void OnNumSlopeValueChanged(object sender, EventArgs e)
    {
      slope = numSlope.Value;
    }
    #endregion
    /// <summary>
    /// Call this after setting the properties, since their setters only store the fields and leave
    /// the editors showing their old values.
    /// </summary>
    public void RefreshValues()
    {
      numViewAngle.Value = viewAngle;
      numSlope.Value = slope;
    }

    public double ViewAngle
    {
      get
      {
        return viewAngle;
      }
      set
      {
        viewAngle = value;
      }
    }

    public double Slope
    {
      get
      {
        return slope;
      }
      set
      {
        slope = value;
      }
    }

    #region Beteiligt
    /// <summary>Clean up any resources being used.</summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) )
        components.Dispose();
      base.Dispose( disposing );
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary>Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode muß nicht mit dem Code-Editor bearbeitet werden.</summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PerspectiveDialog));
      this.lblSlope = new System.Windows.Forms.Label();
      this.numSlope = new Cad.CyGUI.Controls.NumericEditor();
      this.lblViewAngle = new System.Windows.Forms.Label();
      this.numViewAngle = new Cad.CyGUI.Controls.NumericEditor();
      ((System.ComponentModel.ISupportInitialize)(this.numSlope)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numViewAngle)).BeginInit();
      this.SuspendLayout();
      // 
      // lblSlope
      // 
      resources.ApplyResources(this.lblSlope, "lblSlope");
      this.lblSlope.Name = "lblSlope";
      // 
      // numSlope
      // 
      this.numSlope.BackColor = System.Drawing.Color.Transparent;
      this.numSlope.DecimalPlaces = -4;
      resources.ApplyResources(this.numSlope, "numSlope");
      this.numSlope.MaxValue = 1000;
      this.numSlope.MinValue = -1000;
      this.numSlope.Name = "numSlope";
      this.numSlope.Value = 1;
      this.numSlope.ValueType = global::Cad.CyGUI.Controls.NumericValueType.Double;
      this.numSlope.ValueChanged += new System.EventHandler(this.OnNumSlopeValueChanged);
      // 
      // lblViewAngle
      // 
      resources.ApplyResources(this.lblViewAngle, "lblViewAngle");
      this.lblViewAngle.Name = "lblViewAngle";
      // 
      // numViewAngle
      // 
      this.numViewAngle.BackColor = System.Drawing.Color.Transparent;
      this.numViewAngle.DecimalPlaces = -4;
      resources.ApplyResources(this.numViewAngle, "numViewAngle");
      this.numViewAngle.MaxValue = 1000;
      this.numViewAngle.MinValue = -1000;
      this.numViewAngle.Name = "numViewAngle";
      this.numViewAngle.Value = 1;
      this.numViewAngle.ValueType = global::Cad.CyGUI.Controls.NumericValueType.Double;
      this.numViewAngle.ValueChanged += new System.EventHandler(this.OnNumViewAngleValueChanged);
      // 
      // PerspectiveDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.lblSlope);
      this.Controls.Add(this.numSlope);
      this.Controls.Add(this.lblViewAngle);
      this.Controls.Add(this.numViewAngle);
      this.Name = "PerspectiveDialog";
      ((System.ComponentModel.ISupportInitialize)(this.numSlope)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numViewAngle)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label lblSlope;
    private System.Windows.Forms.Label lblViewAngle;
    private Cad.CyGUI.Controls.NumericEditor numSlope;
    private Cad.CyGUI.Controls.NumericEditor numViewAngle;
    private double viewAngle;
    private double slope;
    #endregion
  }
}
