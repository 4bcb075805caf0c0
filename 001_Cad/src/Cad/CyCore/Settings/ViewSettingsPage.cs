/*
 * Edits the display mode and background settings of a ViewSettings object held in the page's Data.
 * UpdateDialogData copies values in either direction: with false it fills the controls from the
 * data, and with true it writes the controls back into the data. Both directions then enable only
 * the controls that the selected background mode uses. A busy flag turns nested calls into
 * StackedCall results. Clicking the image field opens a file dialog, and the chosen file is stored
 * only in that field until the next write-back.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Cad.CyGUI;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Controls.ColorSelection;

using Cad.CyCore.Controls;

using Cad.CyUtil.IO;

using Cad.CyVisu.Public;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Cad.CyCore.Settings
{
  /// <summary>
  /// A <see cref="CyDialogPage"/> which is used by <see cref="ViewSettings"/>.
  /// Here, the display mode and the background settings of the default
  /// viewing can be edited.
  /// </summary>
  public class ViewSettingsPage : CyUserDialogPage
  {
    /// <summary>
    /// The controls start with designer values here; they show the settings only after
    /// UpdateDialogData(false) has run.
    /// </summary>
    public ViewSettingsPage()
    {
      InitializeComponent();
    }

    #region Fields
    private Cad.CyCore.Controls.DisplayModeComboBox cboDisplayModes;
    private Label lblChooseDisplayMode;
    private GroupBox grpBackground;
    private Infragistics.Win.UltraWinEditors.UltraOptionSet optBackgroundMode;
    private PathLabel edtImage;
    private Label lblImage;
    private Label lblUpperColors;
    private Label lblColor;
    private Label lblTopColor;
    private Cad.CyGUI.Controls.ColorSelection.ColorSelector colColor;
    private Cad.CyGUI.Controls.ColorSelection.ColorSelector colTopColor;
    private Cad.CyGUI.Controls.ColorSelection.ColorSelector colHighColor;
    private Cad.CyGUI.Controls.ColorSelection.ColorSelector colLowColor;
    private Cad.CyGUI.Controls.ColorSelection.ColorSelector colBottomColor;
    private Label lblHighColor;
    private Label lblLowerColors;
    private Label lblLowColor;
    private Label lblBottomColor;

    private System.ComponentModel.IContainer components;
    #endregion Fields

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Does nothing unless Data is a ViewSettings. The dialog opens on the current image if one is
    /// set, and otherwise in the default backgrounds folder when that category exists.
    /// </summary>
    void OnEditBackgroundImage(Object sender, System.EventArgs e)
    {
      ViewSettings vsData = Data as ViewSettings;
      if (vsData == null)
        return;

      CyOpenFileDialog dlg = new CyOpenFileDialog(CyFileType.PhotoFile, IOManager.IORegistry[CyFileType.PhotoFile].Loaders);

      IFileTypeCategory dirBackgrounds = IOManager.IOCategories[FileTypeCategoryType.DirBackgrounds];

      // The BackgroundImage getter returns the stored name resolved to an absolute path, so the
      // dialog receives a full file name.
      if (vsData.BackgroundImage != null && vsData.BackgroundImage.Length > 0)
        dlg.InitialFile = vsData.BackgroundImage;
      else if (dirBackgrounds != null)
        // Use the picture directory only if no initial file is given:
        dlg.InitialFolder = new FileSystemFolder(dirBackgrounds.DefaultPaths.GetDefaultPath());

      dlg.FileTypeCategory = dirBackgrounds;

      // The field shows the path relative to the backgrounds folder when that category exists, and
      // otherwise the chosen file unchanged. The data is not touched until UpdateDialogData(true)
      // runs.
      if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
      {
        string strPath = null;
        if (dirBackgrounds != null)
          strPath = dirBackgrounds.DefaultPaths.GetRelativePath(dlg.ChosenFile);

        edtImage.Text = (strPath != null) ? strPath : dlg.ChosenFile;
        OnDialogPageChanged(this, null);
      }
    }

    #region ICyModelessDialogPage Members

    protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
    {
      // The flag is cleared on both return paths below, including Failed, so a later call is not
      // rejected as stacked.
      if (updatingDialogData == true)
        return UpdateDialogDataResult.StackedCall;

      updatingDialogData = true;
      ViewSettings vsData = Data as ViewSettings;
      if (vsData == null)
      {
        updatingDialogData = false;
        return UpdateDialogDataResult.Failed;
      }
      UpdateDialogDataResult result;
      if (updateDialogData == false)
      {
        cboDisplayModes.SelectedMode = vsData.DisplayMode;
        // The option items carry DataValues 0 to 5, so the mode's integer value selects the item
        // with the same DataValue. UpdateDialogData(true) casts it back the same way.
        optBackgroundMode.Value = (int)vsData.BackgroundMode;
        colColor.Color = vsData.BackgroundColor;
        // The data's getter yields an absolute path, which is shortened again for display.
        edtImage.Text = ViewSettings.GetRelativePath(vsData.BackgroundImage);
        colTopColor.Color = vsData.TopColor;
        colHighColor.Color = vsData.HighColor;
        colLowColor.Color = vsData.LowColor;
        colBottomColor.Color = vsData.BottomColor;
        result = UpdateDialogDataResult.Succeeded;
      }
      else
      {
        vsData.DisplayMode = cboDisplayModes.SelectedMode;
        vsData.BackgroundMode = (BackgroundMode)optBackgroundMode.Value;
        vsData.BackgroundColor = colColor.Color;
        // The setter ignores an empty name or one that does not resolve to an existing file, so
        // the previous image is kept in that case.
        vsData.BackgroundImage = edtImage.Text;
        vsData.TopColor = colTopColor.Color;
        vsData.HighColor = colHighColor.Color;
        vsData.LowColor = colLowColor.Color;
        vsData.BottomColor = colBottomColor.Color;
        result = UpdateDialogDataResult.DataUpdated;
      }

      // Enable or disable items:
      UpdateControlsState();

      updatingDialogData = false;
      return result;
    }
    #endregion ICyModelessDialogPage Members

    /// <summary>
    /// Reads the mode from the option set rather than from the data, so the enabled state follows
    /// the user's current pick before it is written back. A mode not listed in the switch leaves
    /// every background control disabled.
    /// </summary>
    private void UpdateControlsState()
    {
      /* We disable all items contained in the aggregate first and enable afterward only those
       * ones which are needed. This is much easier than to check all cases. */
      lblColor.Enabled = false;
      colColor.Enabled = false;


      lblImage.Enabled = false;
      edtImage.Enabled = false;
      lblTopColor.Enabled = false;
      lblUpperColors.Enabled = false;
      colTopColor.Enabled = false;
      lblColor.Enabled = false;
      lblHighColor.Enabled = false;
      colHighColor.Enabled = false;
      lblBottomColor.Enabled = false;
      lblLowerColors.Enabled = false;
      lblLowColor.Enabled = false;
      colLowColor.Enabled = false;
      lblLowColor.Enabled = false;
      colBottomColor.Enabled = false;

      // SingleColor enables the single color, the four image modes enable the image path, and
      // FourColors enables the four gradient colors.
      switch ((BackgroundMode)optBackgroundMode.Value)
      {
        case BackgroundMode.SingleColor:
          lblColor.Enabled = true;
          colColor.Enabled = true;
          break;

        case BackgroundMode.ImageCenter:
        case BackgroundMode.ImageTopLeft:
        case BackgroundMode.ImageTopRight:
        case BackgroundMode.ImageBottomLeft:
          lblImage.Enabled = true;
          edtImage.Enabled = true;
          break;

        case BackgroundMode.FourColors:
          lblTopColor.Enabled = true;
          lblUpperColors.Enabled = true;
          colTopColor.Enabled = true;
          lblHighColor.Enabled = true;
          colHighColor.Enabled = true;
          lblBottomColor.Enabled = true;
          lblLowerColors.Enabled = true;
          lblLowColor.Enabled = true;
          colLowColor.Enabled = true;
          lblLowColor.Enabled = true;
          colBottomColor.Enabled = true;
          break;
      } // switch

    }

    #region Control factory

    /// <summary>
    /// Each display-mode item's Tag holds the DisplayMode it selects. The option items' DataValues
    /// 0 to 5 must match BackgroundMode's integer values because UpdateDialogData casts between
    /// them. A click on edtImage is wired to OnEditBackgroundImage.
    /// </summary>
    void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewSettingsPage));
      ImageComboBoxItem imageComboBoxItem1 = new ImageComboBoxItem();
      ImageComboBoxItem imageComboBoxItem2 = new ImageComboBoxItem();
      ImageComboBoxItem imageComboBoxItem3 = new ImageComboBoxItem();
      ImageComboBoxItem imageComboBoxItem4 = new ImageComboBoxItem();
      ImageComboBoxItem imageComboBoxItem5 = new ImageComboBoxItem();
      ValueListItem valueListItem1 = new ValueListItem();
      ValueListItem valueListItem2 = new ValueListItem();
      ValueListItem valueListItem3 = new ValueListItem();
      ValueListItem valueListItem4 = new ValueListItem();
      ValueListItem valueListItem5 = new ValueListItem();
      ValueListItem valueListItem6 = new ValueListItem();
      this.cboDisplayModes = new Cad.CyCore.Controls.DisplayModeComboBox();
      this.lblChooseDisplayMode = new System.Windows.Forms.Label();
      this.grpBackground = new System.Windows.Forms.GroupBox();
      this.colBottomColor = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
      this.colLowColor = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
      this.colHighColor = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
      this.colTopColor = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
      this.colColor = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
      this.lblBottomColor = new System.Windows.Forms.Label();
      this.lblLowerColors = new System.Windows.Forms.Label();
      this.lblLowColor = new System.Windows.Forms.Label();
      this.lblHighColor = new System.Windows.Forms.Label();
      this.lblUpperColors = new System.Windows.Forms.Label();
      this.lblTopColor = new System.Windows.Forms.Label();
      this.lblColor = new System.Windows.Forms.Label();
      this.edtImage = new Cad.CyGUI.Controls.PathLabel();
      this.lblImage = new System.Windows.Forms.Label();
      this.optBackgroundMode = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      ((System.ComponentModel.ISupportInitialize)(this.cboDisplayModes)).BeginInit();
      this.grpBackground.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.optBackgroundMode)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // cboDisplayModes
      // 
      this.cboDisplayModes.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
      this.cboDisplayModes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this.cboDisplayModes, "displayModeCombo");
      imageComboBoxItem1.Image = ((System.Drawing.Image)(resources.GetObject("imageComboBoxItem1.Image")));
      imageComboBoxItem1.Tag = Cad.CyVisu.Public.DisplayMode.shaded;
      imageComboBoxItem1.Text = "Normale Ansicht";
      imageComboBoxItem2.Image = ((System.Drawing.Image)(resources.GetObject("imageComboBoxItem2.Image")));
      imageComboBoxItem2.Tag = Cad.CyVisu.Public.DisplayMode.shadedWithEdges;
      imageComboBoxItem2.Text = "Drahtgitter";
      imageComboBoxItem3.Image = ((System.Drawing.Image)(resources.GetObject("imageComboBoxItem3.Image")));
      imageComboBoxItem3.Tag = Cad.CyVisu.Public.DisplayMode.hiddenLine;
      imageComboBoxItem3.Text = "Drahtgitter/verdeckte Linien";
      imageComboBoxItem4.Image = ((System.Drawing.Image)(resources.GetObject("imageComboBoxItem4.Image")));
      imageComboBoxItem4.Tag = Cad.CyVisu.Public.DisplayMode.wireframe;
      imageComboBoxItem4.Text = "Skizzenansicht";
      imageComboBoxItem5.Image = ((System.Drawing.Image)(resources.GetObject("imageComboBoxItem5.Image")));
      imageComboBoxItem5.Tag = Cad.CyVisu.Public.DisplayMode.wireframeWithVisibleEdges;
      imageComboBoxItem5.Text = "Präsentation";
      this.cboDisplayModes.Items.AddRange(new object[] {
            imageComboBoxItem1,
            imageComboBoxItem2,
            imageComboBoxItem3,
            imageComboBoxItem4,
            imageComboBoxItem5});
      this.cboDisplayModes.Name = "displayModeCombo";
      this.cboDisplayModes.SelectedMode = Cad.CyVisu.Public.DisplayMode.shaded;
      // 
      // lblChooseDisplayMode
      // 
      resources.ApplyResources(this.lblChooseDisplayMode, "lblDisplayMode");
      this.lblChooseDisplayMode.Name = "lblDisplayMode";
      // 
      // grpBackground
      // 
      this.grpBackground.Controls.Add(this.colBottomColor);
      this.grpBackground.Controls.Add(this.colLowColor);
      this.grpBackground.Controls.Add(this.colHighColor);
      this.grpBackground.Controls.Add(this.colTopColor);
      this.grpBackground.Controls.Add(this.colColor);
      this.grpBackground.Controls.Add(this.lblBottomColor);
      this.grpBackground.Controls.Add(this.lblLowerColors);
      this.grpBackground.Controls.Add(this.lblLowColor);
      this.grpBackground.Controls.Add(this.lblHighColor);
      this.grpBackground.Controls.Add(this.lblUpperColors);
      this.grpBackground.Controls.Add(this.lblTopColor);
      this.grpBackground.Controls.Add(this.lblColor);
      this.grpBackground.Controls.Add(this.edtImage);
      this.grpBackground.Controls.Add(this.lblImage);
      this.grpBackground.Controls.Add(this.optBackgroundMode);
      resources.ApplyResources(this.grpBackground, "grpBackgorund");
      this.grpBackground.Name = "grpBackgorund";
      // 
      // colBottomColor
      // 
      this.colBottomColor.Color = System.Drawing.Color.White;
      resources.ApplyResources(this.colBottomColor, "colBottomColor");
      this.colBottomColor.Name = "colBottomColor";
      // 
      // colLowColor
      // 
      this.colLowColor.Color = System.Drawing.Color.White;
      resources.ApplyResources(this.colLowColor, "colLowColor");
      this.colLowColor.Name = "colLowColor";
      // 
      // colHighColor
      // 
      this.colHighColor.Color = System.Drawing.Color.White;
      resources.ApplyResources(this.colHighColor, "colHighColor");
      this.colHighColor.Name = "colHighColor";
      // 
      // colTopColor
      // 
      this.colTopColor.Color = System.Drawing.Color.White;
      resources.ApplyResources(this.colTopColor, "colTopColor");
      this.colTopColor.Name = "colTopColor";
      // 
      // colColor
      // 
      this.colColor.Color = System.Drawing.Color.White;
      resources.ApplyResources(this.colColor, "colColor");
      this.colColor.Name = "colColor";
      // 
      // lblBottomColor
      // 
      resources.ApplyResources(this.lblBottomColor, "lblBottomColor");
      this.lblBottomColor.Name = "lblBottomColor";
      // 
      // lblLowerColors
      // 
      resources.ApplyResources(this.lblLowerColors, "lblLowerColors");
      this.lblLowerColors.Name = "lblLowerColors";
      // 
      // lblLowColor
      // 
      resources.ApplyResources(this.lblLowColor, "lblLowColor");
      this.lblLowColor.Name = "lblLowColor";
      // 
      // lblHighColor
      // 
      resources.ApplyResources(this.lblHighColor, "lblHighColor");
      this.lblHighColor.Name = "lblHighColor";
      // 
      // lblUpperColors
      // 
      resources.ApplyResources(this.lblUpperColors, "lblUpperColors");
      this.lblUpperColors.Name = "lblUpperColors";
      // 
      // lblTopColor
      // 
      resources.ApplyResources(this.lblTopColor, "lblTopColor");
      this.lblTopColor.Name = "lblTopColor";
      // 
      // lblColor
      // 
      resources.ApplyResources(this.lblColor, "lblColor");
      this.lblColor.Name = "lblColor";
      // 
      // edtImage
      // 
      this.edtImage.BackColor = System.Drawing.SystemColors.Window;
      this.edtImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.edtImage.Cursor = System.Windows.Forms.Cursors.Hand;
      resources.ApplyResources(this.edtImage, "edtImage");
      this.edtImage.Name = "edtImage";
      this.edtImage.Click += new System.EventHandler(this.OnEditBackgroundImage);
      // 
      // lblImage
      // 
      resources.ApplyResources(this.lblImage, "lblImage");
      this.lblImage.Name = "lblImage";
      // 
      // optBackgroundMode
      // 
      this.optBackgroundMode.BackColor = System.Drawing.Color.Transparent;
      this.optBackgroundMode.BackColorInternal = System.Drawing.Color.Transparent;
      this.optBackgroundMode.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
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
      valueListItem6.DataValue = 5;
      resources.ApplyResources(valueListItem6, "valueListItem6");
      this.optBackgroundMode.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5,
            valueListItem6});
      this.optBackgroundMode.ItemSpacingVertical = 2;
      resources.ApplyResources(this.optBackgroundMode, "optBackgroundMode");
      this.optBackgroundMode.Name = "optBackgroundMode";
      // 
      // ViewSettingsPage
      // 
      this.Controls.Add(this.grpBackground);
      this.Controls.Add(this.lblChooseDisplayMode);
      this.Controls.Add(this.cboDisplayModes);
      this.Name = "ViewSettingsPage";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this.cboDisplayModes)).EndInit();
      this.grpBackground.ResumeLayout(false);
      this.grpBackground.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.optBackgroundMode)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion Control factory
  }
}
