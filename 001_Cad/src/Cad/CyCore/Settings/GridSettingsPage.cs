/*
 * Shows a GridSettings object in a dialog page and writes edits back to it. UpdateDialogData works
 * in both directions, chosen by its flag. Grid size maps between four preset values, at option
 * indices 0 to 3, and a free value at index 4 that lives in numEdit. Radial division is stored in
 * radians but shown in degrees. Most control change events are forwarded to OnDialogPageChanged
 * through a single handler.
 */
namespace Cad.CyCore.Settings
{
  using System.ComponentModel;
  using System.Windows.Forms;

  using Cad.CyGUI.Base;
  using Cad.CyGUI.Controls;
  using Infragistics.Win.Misc;

  /// <summary>
  /// Dialog page for the grid settings.
  /// </summary>
  public class GridSettingsPage
    : CyUserDialogPage
  {
    #region Constants

    /// <summary>
    /// Constant <c>GRIDSIZE_LOW</c> defines a grid width of 0.125 inch. 
    /// </summary>
    private const float GRIDSIZE_LOW = 0.125f;

    /// <summary>
    /// Constant <c>GRIDSIZE_MEDIUM</c> defines a grid width of 0.25 inch. 
    /// </summary>
    private const float GRIDSIZE_MEDIUM = 0.25f;

    /// <summary>
    /// Constant <c>GRIDSIZE_HIGH</c> defines a grid width of 0.5 inch. 
    /// </summary>
    private const float GRIDSIZE_HIGH = 0.5f;

    /// <summary>
    /// Constant <c>GRIDSIZE_INCH</c> defines a grid width of 1.0 inch. 
    /// </summary>
    private const float GRIDSIZE_INCH = 1;

    #endregion Constants

    #region UI elements

    private CheckBox chkEnabled;
    private UltraGroupBox grpGridSize;
    /// <summary>
    /// Indices 0 to 3 select the four size constants in ascending order, and index 4 selects the
    /// custom size taken from numEdit.
    /// </summary>
    private Infragistics.Win.UltraWinEditors.UltraOptionSet optDefaultGridSize;
    /// <summary>
    /// Holds the custom grid size, accepting a double up to 200; it is editable only while option
    /// index 4 is checked.
    /// </summary>
    private NumericEditor numEdit;
    private UltraGroupBox grpRadialGrid;
    /// <summary>
    /// Shows the radial division in whole degrees, up to 90.
    /// </summary>
    private NumericEditor numGridDivision;
    private CheckBox chkEnableRadialGrid;
    private Label lblRadialGridDivision;
    private CheckBox chkRadialLengthDivision;
    private CheckBox chkProjectPoint;

    #endregion UI elements

    #region Private vars

    private IContainer components;

    #endregion Private vars

    #region Constructors and destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="GridSettingsPage"/> class.
    /// </summary>
    public GridSettingsPage()
    {
      // Until UpdateDialogData loads data, the controls keep the designer defaults: option index 2
      // and numEdit 0.5.
      this.InitializeComponent();
    }

    #endregion Constructors and destructors

    #region Dispose, Clean up

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion Dispose, Clean up

    #region Public methods

    /// <summary>
    /// Initializes the dialog control with data from data object or sets data from dialog control to data object.
    /// </summary>
    /// <param name="updateDialogData">If false then takes data from data object and initializes dialog control otherwise it takes
    /// data from dialog control and sets it to data object.</param>
    /// <returns>Returns a predefined number that determines the result of the call.</returns>
    protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
    {
      UpdateDialogDataResult result;

      // Setting controls below raises their change events, so a nested call made while this one
      // runs returns Okay without touching either side.
      if (this.updatingDialogData)
      {
        return UpdateDialogDataResult.Okay;
      }

      // Null data or data of any other type ends here before the guard flag is set.
      if (!(this.Data is GridSettings gridSettings))
      {
        return UpdateDialogDataResult.DataIsNull;
      }

      this.updatingDialogData = true;

      if (!updateDialogData)
      {
        this.chkEnabled.Checked = gridSettings.Enabled;
        // The preset match uses exact float equality. The constants are exact binary fractions, so
        // stored presets compare equal: 0.25 selects index 1, while 0.3 falls through to index 4
        // with numEdit showing 0.3.
        if (gridSettings.GridSize == GRIDSIZE_LOW)
        {
          this.optDefaultGridSize.CheckedIndex = 0;
        }
        else if (gridSettings.GridSize == GRIDSIZE_MEDIUM)
        {
          this.optDefaultGridSize.CheckedIndex = 1;
        }
        else if (gridSettings.GridSize == GRIDSIZE_HIGH)
        {
          this.optDefaultGridSize.CheckedIndex = 2;
        }
        else if (gridSettings.GridSize == GRIDSIZE_INCH)
        {
          this.optDefaultGridSize.CheckedIndex = 3;
        }
        else
        {
          this.optDefaultGridSize.CheckedIndex = 4;
          // numEdit is loaded only for a custom size; with a preset it keeps its previous value.
          this.numEdit.Value = gridSettings.GridSize;
        }
        this.chkEnableRadialGrid.Checked = gridSettings.RadialGridEnabled;
        // The division is converted for display; for example, π/12 radians shows as 15.
        this.numGridDivision.Value = Cad.CyMath.Util.RadiansToDegrees(gridSettings.RadialDivision);
        this.chkRadialLengthDivision.Checked = gridSettings.RadialLengthDivision;
        this.chkProjectPoint.Checked = gridSettings.RadialProjectPoint;
        result = UpdateDialogDataResult.Update;
      }
      else
      {
        gridSettings.Enabled = this.chkEnabled.Checked;
        switch (this.optDefaultGridSize.CheckedIndex)
        {
          case 0:
            gridSettings.GridSize = GRIDSIZE_LOW;
            break;

          case 1:
            gridSettings.GridSize = GRIDSIZE_MEDIUM;
            break;

          case 2:
            gridSettings.GridSize = GRIDSIZE_HIGH;
            break;

          case 3:
            gridSettings.GridSize = GRIDSIZE_INCH;
            break;

          default:
            // Any index other than 0 to 3 takes numEdit's double value, narrowed to float.
            gridSettings.GridSize = (float)this.numEdit.Value;
            break;
        }
        gridSettings.RadialGridEnabled = this.chkEnableRadialGrid.Checked;
        // Converted back from degrees, so an entry of 15 is stored as about 0.2618 radians.
        gridSettings.RadialDivision = Cad.CyMath.Util.DegreesToRadians(this.numGridDivision.Value);
        gridSettings.RadialLengthDivision = this.chkRadialLengthDivision.Checked;
        gridSettings.RadialProjectPoint = this.chkProjectPoint.Checked;
        result = UpdateDialogDataResult.Changed;
      }

      // After either direction, enablement follows the current state: the size group follows the
      // master checkbox, and numEdit is enabled only for the custom option.
      this.grpGridSize.Enabled = this.chkEnabled.Checked;
      if (this.optDefaultGridSize.CheckedIndex != 4)
      {
        this.numEdit.Enabled = false;
      }
      else
      {
        this.numEdit.Enabled = true;
      }

      // This is the only exit after the flag is set, so the guard is always cleared here.
      this.updatingDialogData = false;

      return result;
    }
    #endregion Public methods

    #region Private methods

    #region Event handlers

    /// <summary>
    /// Shared by every control whose change should report the page as changed; the sender is passed
    /// on unchanged.
    /// </summary>
    private void Control_DialogPageChanged(object sender, System.EventArgs e)
    {
      this.OnDialogPageChanged(sender, e);
    }

    #endregion Event handlers

    #region InitializeComponent

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridSettingsPage));
      var valueListItem1 = new Infragistics.Win.ValueListItem();
      var valueListItem2 = new Infragistics.Win.ValueListItem();
      var valueListItem3 = new Infragistics.Win.ValueListItem();
      var valueListItem4 = new Infragistics.Win.ValueListItem();
      var valueListItem5 = new Infragistics.Win.ValueListItem();
      this.chkEnabled = new System.Windows.Forms.CheckBox();
      this.grpGridSize = new Infragistics.Win.Misc.UltraGroupBox();
      this.numEdit = new Cad.CyGUI.Controls.NumericEditor();
      this.optDefaultGridSize = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this.grpRadialGrid = new Infragistics.Win.Misc.UltraGroupBox();
      this.chkProjectPoint = new System.Windows.Forms.CheckBox();
      this.chkRadialLengthDivision = new System.Windows.Forms.CheckBox();
      this.lblRadialGridDivision = new System.Windows.Forms.Label();
      this.numGridDivision = new Cad.CyGUI.Controls.NumericEditor();
      this.chkEnableRadialGrid = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.grpGridSize)).BeginInit();
      this.grpGridSize.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numEdit)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.optDefaultGridSize)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.grpRadialGrid)).BeginInit();
      this.grpRadialGrid.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numGridDivision)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // chkEnabled
      // 
      this.chkEnabled.Checked = true;
      this.chkEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
      resources.ApplyResources(this.chkEnabled, "chkGridEnabled");
      this.chkEnabled.Name = "chkGridEnabled";
      this.chkEnabled.CheckedChanged += new System.EventHandler(this.Control_DialogPageChanged);
      // 
      // grpGridSize
      // 
      this.grpGridSize.Controls.Add(this.numEdit);
      this.grpGridSize.Controls.Add(this.optDefaultGridSize);
      resources.ApplyResources(this.grpGridSize, "grpGridSize");
      this.grpGridSize.Name = "grpGridSize";
      // 
      // numEdit
      // 
      this.numEdit.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.numEdit, "numEdit");
      this.numEdit.MaxValue = 200D;
      this.numEdit.Name = "numEdit";
      this.numEdit.Value = 0.5D;
      this.numEdit.ValueType = Cad.CyGUI.Controls.NumericValueType.Double;
      this.numEdit.ValueChanged += new System.EventHandler(this.Control_DialogPageChanged);
      // 
      // optDefaultGridSize
      // 
      this.optDefaultGridSize.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      this.optDefaultGridSize.CheckedIndex = 2;
      valueListItem1.DataValue = "Default Item";
      resources.ApplyResources(valueListItem1, "valueListItem6");
      valueListItem2.DataValue = "ValueListItem1";
      resources.ApplyResources(valueListItem2, "valueListItem7");
      valueListItem3.DataValue = "ValueListItem2";
      resources.ApplyResources(valueListItem3, "valueListItem8");
      valueListItem4.DataValue = "ValueListItem3";
      resources.ApplyResources(valueListItem4, "valueListItem9");
      valueListItem5.DataValue = "ValueListItem4";
      resources.ApplyResources(valueListItem5, "valueListItem10");
      this.optDefaultGridSize.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5});
      this.optDefaultGridSize.ItemSpacingVertical = 2;
      resources.ApplyResources(this.optDefaultGridSize, "optDefaultGridSize");
      this.optDefaultGridSize.Name = "optDefaultGridSize";
      this.optDefaultGridSize.Click += new System.EventHandler(this.Control_DialogPageChanged);
      this.optDefaultGridSize.ValueChanged += new System.EventHandler(this.Control_DialogPageChanged);
      // 
      // grpRadialGrid
      // 
      this.grpRadialGrid.Controls.Add(this.chkProjectPoint);
      this.grpRadialGrid.Controls.Add(this.chkRadialLengthDivision);
      this.grpRadialGrid.Controls.Add(this.lblRadialGridDivision);
      this.grpRadialGrid.Controls.Add(this.numGridDivision);
      resources.ApplyResources(this.grpRadialGrid, "grpRadialGrid");
      this.grpRadialGrid.Name = "grpRadialGrid";
      // 
      // chkProjectPoint
      // 
      resources.ApplyResources(this.chkProjectPoint, "chkUsePointProjection");
      this.chkProjectPoint.Name = "chkUsePointProjection";
      this.chkProjectPoint.UseVisualStyleBackColor = true;
      this.chkProjectPoint.CheckedChanged += new System.EventHandler(this.Control_DialogPageChanged);
      // 
      // chkRadialLengthDivision
      // 
      resources.ApplyResources(this.chkRadialLengthDivision, "chkUseLengthDivision");
      this.chkRadialLengthDivision.Name = "chkUseLengthDivision";
      this.chkRadialLengthDivision.UseVisualStyleBackColor = true;
      this.chkRadialLengthDivision.CheckedChanged += new System.EventHandler(this.Control_DialogPageChanged);
      // 
      // lblRadialGridDivision
      // 
      resources.ApplyResources(this.lblRadialGridDivision, "lblRadialGridDivision");
      this.lblRadialGridDivision.Name = "lblRadialGridDivision";
      // 
      // numGridDivision
      // 
      this.numGridDivision.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.numGridDivision, "numGridDivision");
      this.numGridDivision.MaxValue = 90D;
      this.numGridDivision.Name = "numGridDivision";
      this.numGridDivision.Value = 1D;
      this.numGridDivision.ValueType = Cad.CyGUI.Controls.NumericValueType.Integer;
      this.numGridDivision.ValueChanged += new System.EventHandler(this.Control_DialogPageChanged);
      // 
      // chkEnableRadialGrid
      // 
      resources.ApplyResources(this.chkEnableRadialGrid, "chkEnableRadialGrid");
      this.chkEnableRadialGrid.Name = "chkEnableRadialGrid";
      // 
      // GridSettingsPage
      // 
      this.Controls.Add(this.grpRadialGrid);
      this.Controls.Add(this.chkEnableRadialGrid);
      this.Controls.Add(this.grpGridSize);
      this.Controls.Add(this.chkEnabled);
      this.Name = "GridSettingsPage";
      resources.ApplyResources(this, "$this");
      ((System.ComponentModel.ISupportInitialize)(this.grpGridSize)).EndInit();
      this.grpGridSize.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.numEdit)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.optDefaultGridSize)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.grpRadialGrid)).EndInit();
      this.grpRadialGrid.ResumeLayout(false);
      this.grpRadialGrid.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numGridDivision)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion InitializeComponent

    #endregion Private methods

  }
}
