namespace Cad.CyCore.Tools.MultiCopy
{
    partial class ToolMultiCopyOptionsControl
    {
        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolMultiCopyOptionsControl));
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
            this.btnOk = new System.Windows.Forms.Button();
            this.grpCopies = new System.Windows.Forms.GroupBox();
            this.lblIncreaseLevel = new System.Windows.Forms.Label();
            this.numIncreaseLevel = new Cad.CyGUI.Controls.NumericEditor();
            this.lblIncreaseRotateZ = new System.Windows.Forms.Label();
            this.numIncreaseRotateZ = new Cad.CyGUI.Controls.NumericEditor();
            this.chkUseClearance = new System.Windows.Forms.CheckBox();
            this.lblIncreaseDistance = new System.Windows.Forms.Label();
            this.lblDistance = new System.Windows.Forms.Label();
            this.lblQuantity = new System.Windows.Forms.Label();
            this.numIncreaseDistance = new Cad.CyGUI.Controls.NumericEditor();
            this.numDistance = new Cad.CyGUI.Controls.NumericEditor();
            this.numQuantity = new Cad.CyGUI.Controls.NumericEditor();
            this.grpDirection = new System.Windows.Forms.GroupBox();
            this.lblIncreaseAngle = new System.Windows.Forms.Label();
            this.numIncreaseAngle = new Cad.CyGUI.Controls.NumericEditor();
            this.optDirection = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.optPlane = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.numDirectionAngle = new Cad.CyGUI.Controls.NumericEditor();
            this.btnDefault = new System.Windows.Forms.Button();
            this.grpCopies.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIncreaseLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIncreaseRotateZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIncreaseDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numQuantity)).BeginInit();
            this.grpDirection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIncreaseAngle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optDirection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optPlane)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDirectionAngle)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.button_Finish);
            // 
            // grpCopies
            // 
            this.grpCopies.Controls.Add(this.lblIncreaseLevel);
            this.grpCopies.Controls.Add(this.numIncreaseLevel);
            this.grpCopies.Controls.Add(this.lblIncreaseRotateZ);
            this.grpCopies.Controls.Add(this.numIncreaseRotateZ);
            this.grpCopies.Controls.Add(this.chkUseClearance);
            this.grpCopies.Controls.Add(this.lblIncreaseDistance);
            this.grpCopies.Controls.Add(this.lblDistance);
            this.grpCopies.Controls.Add(this.lblQuantity);
            this.grpCopies.Controls.Add(this.numIncreaseDistance);
            this.grpCopies.Controls.Add(this.numDistance);
            this.grpCopies.Controls.Add(this.numQuantity);
            resources.ApplyResources(this.grpCopies, "grpCopies");
            this.grpCopies.Name = "grpCopies";
            this.grpCopies.TabStop = false;
            // 
            // lblIncreaseLevel
            // 
            resources.ApplyResources(this.lblIncreaseLevel, "lblIncreaseLevel");
            this.lblIncreaseLevel.Name = "lblIncreaseLevel";
            // 
            // numIncreaseLevel
            // 
            this.numIncreaseLevel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numIncreaseLevel, "numIncreaseLevel");
            this.numIncreaseLevel.MinValue = -100D;
            this.numIncreaseLevel.Name = "numIncreaseLevel";
            this.numIncreaseLevel.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
            this.numIncreaseLevel.ValueChanging += new System.EventHandler(this.numIncreaseLevel_ValueChanging);
            this.numIncreaseLevel.ValueChanged += new System.EventHandler(this.numIncreaseLevel_ValueChanged);
            // 
            // lblIncreaseRotateZ
            // 
            resources.ApplyResources(this.lblIncreaseRotateZ, "lblIncreaseRotateZ");
            this.lblIncreaseRotateZ.Name = "lblIncreaseRotateZ";
            // 
            // numIncreaseRotateZ
            // 
            this.numIncreaseRotateZ.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numIncreaseRotateZ, "numIncreaseRotateZ");
            this.numIncreaseRotateZ.MaxValue = 6.283185307179586D;
            this.numIncreaseRotateZ.MinValue = -6.283185307179586D;
            this.numIncreaseRotateZ.Name = "numIncreaseRotateZ";
            this.numIncreaseRotateZ.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
            this.numIncreaseRotateZ.ValueChanging += new System.EventHandler(this.numIncreaseRotateZ_ValueChanging);
            this.numIncreaseRotateZ.ValueChanged += new System.EventHandler(this.numIncreaseRotateZ_ValueChanged);
            // 
            // chkUseClearance
            // 
            resources.ApplyResources(this.chkUseClearance, "chkUseClearance");
            this.chkUseClearance.Name = "chkUseClearance";
            this.chkUseClearance.UseVisualStyleBackColor = true;
            this.chkUseClearance.CheckedChanged += new System.EventHandler(this.chkUseClearance_CheckedChanged);
            // 
            // lblIncreaseDistance
            // 
            resources.ApplyResources(this.lblIncreaseDistance, "lblIncreaseDistance");
            this.lblIncreaseDistance.Name = "lblIncreaseDistance";
            // 
            // lblDistance
            // 
            resources.ApplyResources(this.lblDistance, "lblDistance");
            this.lblDistance.Name = "lblDistance";
            // 
            // lblQuantity
            // 
            resources.ApplyResources(this.lblQuantity, "lblQuantity");
            this.lblQuantity.Name = "lblQuantity";
            // 
            // numIncreaseDistance
            // 
            this.numIncreaseDistance.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numIncreaseDistance, "numIncreaseDistance");
            this.numIncreaseDistance.MinValue = -100D;
            this.numIncreaseDistance.Name = "numIncreaseDistance";
            this.numIncreaseDistance.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
            this.numIncreaseDistance.ValueChanging += new System.EventHandler(this.numIncreaseDistance_ValueChanging);
            this.numIncreaseDistance.ValueChanged += new System.EventHandler(this.numIncreaseDistance_ValueChanged);
            // 
            // numDistance
            // 
            this.numDistance.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numDistance, "numDistance");
            this.numDistance.MaxValue = 1000D;
            this.numDistance.Name = "numDistance";
            this.numDistance.ValueType = Cad.CyGUI.Controls.NumericValueType.Length;
            this.numDistance.ValueChanging += new System.EventHandler(this.numDistance_ValueChanging);
            this.numDistance.ValueChanged += new System.EventHandler(this.numDistance_ValueChanged);
            // 
            // numQuantity
            // 
            this.numQuantity.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numQuantity, "numQuantity");
            this.numQuantity.MaxValue = 1000D;
            this.numQuantity.MinValue = 1D;
            this.numQuantity.Name = "numQuantity";
            this.numQuantity.ValueChanging += new System.EventHandler(this.numQuantity_ValueChanging);
            this.numQuantity.ValueChanged += new System.EventHandler(this.numQuantity_ValueChanged);
            // 
            // grpDirection
            // 
            this.grpDirection.Controls.Add(this.lblIncreaseAngle);
            this.grpDirection.Controls.Add(this.numIncreaseAngle);
            this.grpDirection.Controls.Add(this.optDirection);
            this.grpDirection.Controls.Add(this.optPlane);
            this.grpDirection.Controls.Add(this.numDirectionAngle);
            resources.ApplyResources(this.grpDirection, "grpDirection");
            this.grpDirection.Name = "grpDirection";
            this.grpDirection.TabStop = false;
            // 
            // lblIncreaseAngle
            // 
            resources.ApplyResources(this.lblIncreaseAngle, "lblIncreaseAngle");
            this.lblIncreaseAngle.Name = "lblIncreaseAngle";
            // 
            // numIncreaseAngle
            // 
            this.numIncreaseAngle.BackColor = System.Drawing.Color.Transparent;
            this.numIncreaseAngle.LabelWidth = 24;
            resources.ApplyResources(this.numIncreaseAngle, "numIncreaseAngle");
            this.numIncreaseAngle.MaxValue = 6.283185307179586D;
            this.numIncreaseAngle.MinValue = -6.283185307179586D;
            this.numIncreaseAngle.Name = "numIncreaseAngle";
            this.numIncreaseAngle.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
            this.numIncreaseAngle.ValueChanging += new System.EventHandler(this.numIncreaseAngle_ValueChanging);
            this.numIncreaseAngle.ValueChanged += new System.EventHandler(this.numIncreaseAngle_ValueChanged);
            // 
            // optDirection
            // 
            this.optDirection.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            valueListItem1.DataValue = 0;
            resources.ApplyResources(valueListItem1, "valueListItem1");
            valueListItem2.DataValue = 1;
            resources.ApplyResources(valueListItem2, "valueListItem2");
            valueListItem3.DataValue = 2;
            resources.ApplyResources(valueListItem3, "valueListItem3");
            valueListItem4.DataValue = 3;
            resources.ApplyResources(valueListItem4, "valueListItem4");
            valueListItem5.DataValue = 4;
            resources.ApplyResources(valueListItem5, "valueListItem5");
            this.optDirection.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5});
            this.optDirection.ItemSpacingVertical = 4;
            resources.ApplyResources(this.optDirection, "optDirection");
            this.optDirection.Name = "optDirection";
            this.optDirection.ValueChanged += new System.EventHandler(this.optDirection_ValueChanged);
            // 
            // optPlane
            // 
            this.optPlane.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            valueListItem6.DataValue = 0;
            resources.ApplyResources(valueListItem6, "valueListItem6");
            valueListItem7.DataValue = 1;
            resources.ApplyResources(valueListItem7, "valueListItem7");
            valueListItem8.DataValue = 2;
            resources.ApplyResources(valueListItem8, "valueListItem8");
            valueListItem9.DataValue = 3;
            resources.ApplyResources(valueListItem9, "valueListItem9");
            this.optPlane.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem6,
            valueListItem7,
            valueListItem8,
            valueListItem9});
            this.optPlane.ItemSpacingVertical = 2;
            resources.ApplyResources(this.optPlane, "optPlane");
            this.optPlane.Name = "optPlane";
            this.optPlane.ValueChanged += new System.EventHandler(this.optPlane_ValueChanged);
            // 
            // numDirectionAngle
            // 
            this.numDirectionAngle.BackColor = System.Drawing.Color.Transparent;
            this.numDirectionAngle.LabelWidth = 24;
            resources.ApplyResources(this.numDirectionAngle, "numDirectionAngle");
            this.numDirectionAngle.MaxValue = 6.283185307179586D;
            this.numDirectionAngle.MinValue = -6.283185307179586D;
            this.numDirectionAngle.Name = "numDirectionAngle";
            this.numDirectionAngle.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
            this.numDirectionAngle.ValueChanging += new System.EventHandler(this.numDirectionAngle_ValueChanging);
            this.numDirectionAngle.ValueChanged += new System.EventHandler(this.numDirectionAngle_ValueChanged);
            // 
            // btnDefault
            // 
            resources.ApplyResources(this.btnDefault, "btnDefault");
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Click += new System.EventHandler(this.DefaultsClick);
            // 
            // ToolMultiCopyOptionsControl
            // 
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.grpDirection);
            this.Controls.Add(this.grpCopies);
            this.Controls.Add(this.btnOk);
            this.Name = "ToolMultiCopyOptionsControl";
            resources.ApplyResources(this, "$this");
            this.grpCopies.ResumeLayout(false);
            this.grpCopies.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIncreaseLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIncreaseRotateZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIncreaseDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numQuantity)).EndInit();
            this.grpDirection.ResumeLayout(false);
            this.grpDirection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIncreaseAngle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optDirection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optPlane)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDirectionAngle)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.GroupBox grpCopies;
        private System.Windows.Forms.Label lblIncreaseDistance;
        private System.Windows.Forms.Label lblDistance;
        private System.Windows.Forms.Label lblIncreaseRotateZ;
        private Cad.CyGUI.Controls.NumericEditor numIncreaseRotateZ;
        private System.Windows.Forms.Label lblQuantity;
        private Cad.CyGUI.Controls.NumericEditor numIncreaseDistance;
        private Cad.CyGUI.Controls.NumericEditor numDistance;
        private Cad.CyGUI.Controls.NumericEditor numQuantity;
        private System.Windows.Forms.CheckBox chkUseClearance;
        private System.Windows.Forms.GroupBox grpDirection;
        private Cad.CyGUI.Controls.NumericEditor numDirectionAngle;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet optPlane;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet optDirection;
        private System.Windows.Forms.Label lblIncreaseAngle;
        private Cad.CyGUI.Controls.NumericEditor numIncreaseAngle;
        private System.Windows.Forms.Label lblIncreaseLevel;
        private Cad.CyGUI.Controls.NumericEditor numIncreaseLevel;
    }
}
