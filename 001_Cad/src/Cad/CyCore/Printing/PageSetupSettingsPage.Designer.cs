namespace Cad.CyCore.Printing
{
	partial class PageSetupSettingsPage
	{
		const float oneInch = 0.25f;
		const float threeQuartersOfInch = 0.125f;
		const float halfInch = 1/2f;
		const float twoInches = 2/2f;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSetupSettingsPage));
			this.grpPaper = new System.Windows.Forms.GroupBox();
			this.grpMargins = new System.Windows.Forms.GroupBox();
			this.lblMarginLeft = new System.Windows.Forms.Label();
			this.numMarginLeft = new Cad.CyGUI.Controls.NumericEditor();
			this.lblPaperSize = new System.Windows.Forms.Label();
			this.cboPaperSize = new System.Windows.Forms.ComboBox();
			this.lblMarginRight = new System.Windows.Forms.Label();
			this.numMarginRight = new Cad.CyGUI.Controls.NumericEditor();
			this.lblMarginBottom = new System.Windows.Forms.Label();
			this.numMarginBottom = new Cad.CyGUI.Controls.NumericEditor();
			this.lblMarginTop = new System.Windows.Forms.Label();
			this.numMarginTop = new Cad.CyGUI.Controls.NumericEditor();
			this.lblOrientation = new System.Windows.Forms.Label();
			this.cboOrientation = new System.Windows.Forms.ComboBox();
			this.grpPaper.SuspendLayout();
			this.grpMargins.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numMarginLeft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMarginRight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMarginBottom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numMarginTop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// grpPaper
			// 
			this.grpPaper.Controls.Add(this.cboOrientation);
			this.grpPaper.Controls.Add(this.lblOrientation);
			this.grpPaper.Controls.Add(this.cboPaperSize);
			this.grpPaper.Controls.Add(this.lblPaperSize);
			resources.ApplyResources(this.grpPaper, "grpPaper");
			this.grpPaper.Name = "grpPaper";
			this.grpPaper.TabStop = false;
			// 
			// grpMargins
			// 
			this.grpMargins.Controls.Add(this.lblMarginBottom);
			this.grpMargins.Controls.Add(this.numMarginBottom);
			this.grpMargins.Controls.Add(this.lblMarginTop);
			this.grpMargins.Controls.Add(this.numMarginTop);
			this.grpMargins.Controls.Add(this.lblMarginRight);
			this.grpMargins.Controls.Add(this.numMarginRight);
			this.grpMargins.Controls.Add(this.lblMarginLeft);
			this.grpMargins.Controls.Add(this.numMarginLeft);
			resources.ApplyResources(this.grpMargins, "grpMargins");
			this.grpMargins.Name = "grpMargins";
			this.grpMargins.TabStop = false;
			// 
			// lblMarginLeft
			// 
			resources.ApplyResources(this.lblMarginLeft, "lblMarginLeft");
			this.lblMarginLeft.Name = "lblMarginLeft";
			// 
			// numMarginLeft
			// 
			this.numMarginLeft.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numMarginLeft, "numMarginLeft");
			this.numMarginLeft.Name = "numMarginLeft";
			this.numMarginLeft.Value = 0D;
			this.numMarginLeft.ValueType = Cad.CyGUI.Controls.NumericValueType.Double;
			this.numMarginLeft.ValueChanged += new System.EventHandler(this.OnPageSetupChanged);
			// 
			// lblPaperSize
			// 
			resources.ApplyResources(this.lblPaperSize, "lblPaperSize");
			this.lblPaperSize.Name = "lblPaperSize";
			// 
			// cboPaperSize
			// 
			this.cboPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPaperSize.FormattingEnabled = true;
			resources.ApplyResources(this.cboPaperSize, "cboPaperSize");
			this.cboPaperSize.Name = "cboPaperSize";
			this.cboPaperSize.SelectedIndexChanged += new System.EventHandler(this.OnPageSetupChanged);
			// 
			// lblMarginRight
			// 
			resources.ApplyResources(this.lblMarginRight, "lblMarginRight");
			this.lblMarginRight.Name = "lblMarginRight";
			// 
			// numMarginRight
			// 
			this.numMarginRight.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numMarginRight, "numMarginRight");
			this.numMarginRight.Name = "numMarginRight";
			this.numMarginRight.Value = 0D;
			this.numMarginRight.ValueType = Cad.CyGUI.Controls.NumericValueType.Double;
			this.numMarginRight.ValueChanged += new System.EventHandler(this.OnPageSetupChanged);
			// 
			// lblMarginBottom
			// 
			resources.ApplyResources(this.lblMarginBottom, "lblMarginBottom");
			this.lblMarginBottom.Name = "lblMarginBottom";
			// 
			// numMarginBottom
			// 
			this.numMarginBottom.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numMarginBottom, "numMarginBottom");
			this.numMarginBottom.Name = "numMarginBottom";
			this.numMarginBottom.Value = 0D;
			this.numMarginBottom.ValueType = Cad.CyGUI.Controls.NumericValueType.Double;
			this.numMarginBottom.ValueChanged += new System.EventHandler(this.OnPageSetupChanged);
			// 
			// lblMarginTop
			// 
			resources.ApplyResources(this.lblMarginTop, "lblMarginTop");
			this.lblMarginTop.Name = "lblMarginTop";
			// 
			// numMarginTop
			// 
			this.numMarginTop.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numMarginTop, "numMarginTop");
			this.numMarginTop.Name = "numMarginTop";
			this.numMarginTop.Value = 0D;
			this.numMarginTop.ValueType = Cad.CyGUI.Controls.NumericValueType.Double;
			this.numMarginTop.ValueChanged += new System.EventHandler(this.OnPageSetupChanged);
			// 
			// lblOrientation
			// 
			resources.ApplyResources(this.lblOrientation, "lblOrientation");
			this.lblOrientation.Name = "lblOrientation";
			// 
			// cboOrientation
			// 
			this.cboOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboOrientation.FormattingEnabled = true;
			this.cboOrientation.Items.AddRange(new object[] {
            resources.GetString("cboOrientation.Items"),
            resources.GetString("cboOrientation.Items1")});
			resources.ApplyResources(this.cboOrientation, "cboOrientation");
			this.cboOrientation.Name = "cboOrientation";
			this.cboOrientation.SelectedIndexChanged += new System.EventHandler(this.OnPageSetupChanged);
			// 
			// PageSetupSettingsPage
			// 
			this.Controls.Add(this.grpMargins);
			this.Controls.Add(this.grpPaper);
			this.Name = "PageSetupSettingsPage";
			resources.ApplyResources(this, "$this");
			this.grpPaper.ResumeLayout(false);
			this.grpPaper.PerformLayout();
			this.grpMargins.ResumeLayout(false);
			this.grpMargins.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numMarginLeft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMarginRight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMarginBottom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numMarginTop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox grpPaper;
		private System.Windows.Forms.GroupBox grpMargins;
		private Cad.CyGUI.Controls.NumericEditor numMarginLeft;
		private System.Windows.Forms.Label lblMarginLeft;
		private System.Windows.Forms.ComboBox cboPaperSize;
		private System.Windows.Forms.Label lblPaperSize;
		private System.Windows.Forms.Label lblMarginRight;
		private Cad.CyGUI.Controls.NumericEditor numMarginRight;
		private System.Windows.Forms.Label lblMarginBottom;
		private Cad.CyGUI.Controls.NumericEditor numMarginBottom;
		private System.Windows.Forms.Label lblMarginTop;
		private Cad.CyGUI.Controls.NumericEditor numMarginTop;
		private System.Windows.Forms.Label lblOrientation;
		private System.Windows.Forms.ComboBox cboOrientation;
	}
}
