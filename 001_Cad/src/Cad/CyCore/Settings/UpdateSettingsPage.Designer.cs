using Cad.CyGUI.Controls;

namespace Cad.CyCore.Settings
{
  partial class UpdateSettingsPage
  {
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used. 
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateSettingsPage));
      Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
      Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
      Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
      this.grpSearch = new System.Windows.Forms.GroupBox();
      this.btnSearch = new System.Windows.Forms.Button();
      this.lblDays = new System.Windows.Forms.Label();
      this.numDays = new NumericEditor();
      this.optSearchType = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this.chkShowDownloadedUpdatesOnStartup = new System.Windows.Forms.CheckBox();
      this.grpSearch.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numDays)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.optSearchType)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // grpSearch
      // 
      this.grpSearch.Controls.Add(this.btnSearch);
      this.grpSearch.Controls.Add(this.lblDays);
      this.grpSearch.Controls.Add(this.numDays);
      this.grpSearch.Controls.Add(this.optSearchType);
      resources.ApplyResources(this.grpSearch, "grpSearch");
      this.grpSearch.Name = "grpSearch";
      this.grpSearch.TabStop = false;
      // 
      // btnSearch
      // 
      resources.ApplyResources(this.btnSearch, "btnSearch");
      this.btnSearch.Name = "btnSearch";
      this.btnSearch.UseVisualStyleBackColor = true;
      this.btnSearch.Click += new System.EventHandler(this.OnSeachForUpdates);
      // 
      // lblDays
      // 
      resources.ApplyResources(this.lblDays, "lblDays");
      this.lblDays.Name = "lblDays";
      // 
      // numDays
      // 
      this.numDays.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.numDays, "numDays");
      this.numDays.MaxValue = 31D;
      this.numDays.MinValue = 1D;
      this.numDays.Name = "numDays";
      // 
      // optSearchType
      // 
      this.optSearchType.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      this.optSearchType.CheckedIndex = 2;
      valueListItem1.DataValue = 0;
      resources.ApplyResources(valueListItem1, "valueListItem1");
      valueListItem2.DataValue = 10;
      resources.ApplyResources(valueListItem2, "valueListItem2");
      valueListItem3.DataValue = 20;
      resources.ApplyResources(valueListItem3, "valueListItem3");
      this.optSearchType.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3});
      this.optSearchType.ItemSpacingVertical = 4;
      resources.ApplyResources(this.optSearchType, "optSearchType");
      this.optSearchType.Name = "optSearchType";
      this.optSearchType.ValueChanged += new System.EventHandler(this.OnDialogPageChanged);
      // 
      // chkShowDownloadedUpdatesOnStartup
      // 
      resources.ApplyResources(this.chkShowDownloadedUpdatesOnStartup, "chkShowDownloadedUpdatesOnStartup");
      this.chkShowDownloadedUpdatesOnStartup.Name = "chkShowDownloadedUpdatesOnStartup";
      // 
      // UpdateSettingsPage
      // 
      this.Controls.Add(this.chkShowDownloadedUpdatesOnStartup);
      this.Controls.Add(this.grpSearch);
      this.Name = "UpdateSettingsPage";
      resources.ApplyResources(this, "$this");
      this.grpSearch.ResumeLayout(false);
      this.grpSearch.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numDays)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.optSearchType)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.GroupBox grpSearch;
    private Infragistics.Win.UltraWinEditors.UltraOptionSet optSearchType;
    private NumericEditor numDays;
    private System.Windows.Forms.CheckBox chkShowDownloadedUpdatesOnStartup;
    private System.Windows.Forms.Button btnSearch;
    private System.Windows.Forms.Label lblDays;
  }
}
