namespace Cad.CyCore.Guides
{
	partial class GuideDistanceDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GuideDistanceDialog));
            this.edtDistance = new global::Cad.CyGUI.Controls.NumericEditor();
            this.lblDistance = new System.Windows.Forms.Label();
            this.chkRememberDistance = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.edtDistance)).BeginInit();
            this.SuspendLayout();
            // 
            // edtDistance
            // 
            this.edtDistance.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.edtDistance, "edtDistance");
            this.edtDistance.Name = "edtDistance";
            this.edtDistance.ValueType = Cad.CyGUI.Controls.NumericValueType.LineWidth;
            // 
            // lblDistance
            // 
            resources.ApplyResources(this.lblDistance, "lblDistance");
            this.lblDistance.Name = "lblDistance";
            // 
            // chkRememberDistance
            // 
            resources.ApplyResources(this.chkRememberDistance, "chkRememberDistance");
            this.chkRememberDistance.Name = "chkRememberDistance";
            this.chkRememberDistance.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // GuideDistanceDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkRememberDistance);
            this.Controls.Add(this.lblDistance);
            this.Controls.Add(this.edtDistance);
            this.Name = "GuideDistanceDialog";
            this.Controls.SetChildIndex(this.edtDistance, 0);
            this.Controls.SetChildIndex(this.lblDistance, 0);
            this.Controls.SetChildIndex(this.chkRememberDistance, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.edtDistance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private global::Cad.CyGUI.Controls.NumericEditor edtDistance;
		private System.Windows.Forms.Label lblDistance;
		private System.Windows.Forms.CheckBox chkRememberDistance;
		private System.Windows.Forms.Label label1;
	}
}
