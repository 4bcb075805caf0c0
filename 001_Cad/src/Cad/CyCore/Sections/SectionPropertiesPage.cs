using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using Cad.CyGUI.Base;

namespace Cad.CyCore.Sections
{
	//*************************************
	/// <summary>
	/// This is the property page for 'SectionProperties'.
	/// </summary>
	public partial class SectionPropertiesPage : CyUserDialogPage
	{
		//==========
		private Infragistics.Win.Misc.UltraGroupBox grpAppearance;
		private Cad.CyGUI.Drawing.LinePropertiesPreview prvLineProps;
		private Label lblName;
		private Label lblLineStyle;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optFormat;
		private Cad.CyGUI.Controls.ColorSelection.ColorSelector colSymbol;
		private Label lblSymbolColor;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		//====================================
		/// <summary>
		/// constructor
		/// </summary>
		public SectionPropertiesPage()
			: this(false)
		{
		}

    //==================================================
    /// <summary>
    /// Initializes a new instance of the <see cref="SectionPropertiesPage"></see> class.
    /// </summary>
    /// <param name="preInitialize">if true, initialize the preInitialized members.</param>
    public SectionPropertiesPage(bool preInitialize)
    {
      // In pre-initialized mode only the size and caption are read from resources; the controls
      // are built later, when PostInitialize calls InitializeComponent.
      if (preInitialize)
      {
        preInitialized = preInitialize;

        ResourceManager resManager = new ResourceManager(typeof(SectionPropertiesPage));

        // get the initial size 
        preInitSize = (System.Drawing.Size)resManager.GetObject("$this.Size");
        preInitText = resManager.GetString("$this.Text");
      }
      else
      {
        InitializeComponent();
      }
    }

		//====================================
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		//==================================================
		/// <summary>
		/// This private method initializes the user dialog page.
		/// </summary>
		//====================================
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SectionPropertiesPage));
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
      this.grpAppearance = new Infragistics.Win.Misc.UltraGroupBox();
      this.lblSymbolColor = new System.Windows.Forms.Label();
      this.colSymbol = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
      this.optFormat = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this.lblName = new System.Windows.Forms.Label();
      this.lblLineStyle = new System.Windows.Forms.Label();
      this.prvLineProps = new Cad.CyGUI.Drawing.LinePropertiesPreview();
      ((System.ComponentModel.ISupportInitialize)(this.grpAppearance)).BeginInit();
      this.grpAppearance.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.optFormat)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // grpAppearance
      // 
      this.grpAppearance.Controls.Add(this.lblSymbolColor);
      this.grpAppearance.Controls.Add(this.colSymbol);
      this.grpAppearance.Controls.Add(this.optFormat);
      this.grpAppearance.Controls.Add(this.lblName);
      this.grpAppearance.Controls.Add(this.lblLineStyle);
      this.grpAppearance.Controls.Add(this.prvLineProps);
      resources.ApplyResources(this.grpAppearance, "grpAppearance");
      this.grpAppearance.Name = "grpAppearance";
      // 
      // lblSymbolColor
      // 
      resources.ApplyResources(this.lblSymbolColor, "lblSymbolColor");
      this.lblSymbolColor.Name = "lblSymbolColor";
      // 
      // colSymbol
      // 
      this.colSymbol.Color = System.Drawing.Color.White;
      resources.ApplyResources(this.colSymbol, "colSymbol");
      this.colSymbol.Name = "colSymbol";
      // 
      // optFormat
      // 
      this.optFormat.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      valueListItem1.DataValue = "Default Item";
      resources.ApplyResources(valueListItem1, "valueListItem1");
      valueListItem2.DataValue = "ValueListItem1";
      resources.ApplyResources(valueListItem2, "valueListItem2");
      this.optFormat.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
      resources.ApplyResources(this.optFormat, "optFormat");
      this.optFormat.Name = "optFormat";
      // 
      // lblName
      // 
      resources.ApplyResources(this.lblName, "lblName");
      this.lblName.Name = "lblName";
      // 
      // lblLineStyle
      // 
      resources.ApplyResources(this.lblLineStyle, "lblLineStyle");
      this.lblLineStyle.Name = "lblLineStyle";
      // 
      // prvLineProps
      // 
      this.prvLineProps.Cursor = System.Windows.Forms.Cursors.Hand;
      resources.ApplyResources(this.prvLineProps, "prvLineProps");
      this.prvLineProps.Name = "prvLineProps";
      // 
      // SectionPropertiesPage
      // 
      this.Controls.Add(this.grpAppearance);
      this.Name = "SectionPropertiesPage";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this.grpAppearance)).EndInit();
      this.grpAppearance.ResumeLayout(false);
      this.grpAppearance.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.optFormat)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);

		}

		//******************************************************************************
		/// <summary>
		/// This method does the dialog data update.
		/// </summary>
		/// <param name="updateDialogData">if true, the dialog data is applied to dialog. Otherwise the dialog is updated from the dialog data</param>
		/// <returns>
    ///   0: nothing done
    ///   2: dialog data updated
    ///   4: dialog updated
		/// </returns>
    protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
    {
      // Re-entrancy guard: setting control values below can raise change events that call back
      // into this method.
      if (updatingDialogData)
        return UpdateDialogDataResult.Nothing;

      updatingDialogData = true;

      SectionProperties sectionData = base.Data as SectionProperties;
      if (sectionData == null)
      {
        // The flag is reset before the early return, otherwise every later update would be
        // skipped.
        updatingDialogData = false;
        return UpdateDialogDataResult.Error;
      }
      UpdateDialogDataResult result;
      if (updateDialogData)
      {
        // The checked index is cast straight to the enum, so the order of the option items must
        // match the numbering of SectionDisplayFormat.
        sectionData.DisplayFormat = (SectionDisplayFormat)optFormat.CheckedIndex;
        sectionData.SymbolColor = colSymbol.Color;

        result = UpdateDialogDataResult.DataChanged;
      }
      else
      {
        optFormat.CheckedIndex = (int)sectionData.DisplayFormat;
        colSymbol.Color = sectionData.SymbolColor;

        result = UpdateDialogDataResult.DialogChanged;
      }
      updatingDialogData = false;

      return result;
    }

    //======================================================================
    /// <summary>
    ///   This method initializes the dialog page from the passed data after this dialog page has been created.
    /// </summary>
    /// <param name="sender">event sender</param>
    /// <param name="e">initialization arguments</param>
    protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
    {
      SectionProperties secData = base.Data as SectionProperties;
      if (secData != null)
      {
        // The line preview shows the shared line properties object; UpdateDialogData does not
        // transfer it.
        prvLineProps.LineProperties = secData.Line2DProps.LineProps;
      }

      base.OnInitDialogPage(sender, e);
    }

    //**********************************************************************
    /// <summary>
    /// PostInitialize.
    /// This method is called when the dialog has been initialized and the transition between
    /// pre initialization and the real initialization is complete.
    /// </summary>
    /// <pre>
    ///   preInitialized is true.
    /// </pre>
    public override void PostInitialize()
    {
      base.PostInitialize();

      // The controls are built only after the base has finished its post-initialization.
      InitializeComponent();
    }
  }
}
