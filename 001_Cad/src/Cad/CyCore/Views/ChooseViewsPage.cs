/*
 * A wizard page that shows the views of a ChooseViewsData object as a checked list, where views
 * can be checked one by one or through select-all, select-none and invert buttons. On
 * initialisation the page gives the list box the data object's own ViewSelectionList, so check
 * changes write straight into the data object. The list box's change event is wired to
 * OnWizardPageChanged, so the wizard hears about each change. UpdateDialogData copies nothing
 * because the list is already shared, and only reports a result.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cad.CyCore.Views
{
  /// <summary>
  /// Page for choosing views
  /// </summary>
  public class ChooseViewsPage : Cad.CyGUI.Base.CyWizardPage
  {
    public ChooseViewsPage()
      : base()
    {
      InitializeComponent();

      // Clicks and the three buttons both raise ViewSelectionChanged, so each route notifies the
      // wizard base class.
      viewSelectionListBox.ViewSelectionChanged += new EventHandler(this.OnWizardPageChanged);
    }

    protected override void OnInitDialogPage(object sender, Cad.CyGUI.Base.CyInitDialogEventArgs e)
    {
      // Read values from data object.
      ChooseViewsData data = base.Data as ChooseViewsData;
      if (data != null)
      {
        // Init view selection list box
        viewSelectionListBox.ViewSelection = data.ViewSelection;
      }
        
      // standard processing: read data from 'data' into dialog fields
      base.OnInitDialogPage(sender, e);
    }


    protected override Cad.CyGUI.Base.UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
    {
      if (updatingDialogData) // disable recursive calls
        return Cad.CyGUI.Base.UpdateDialogDataResult.None;

      if (!(this.Data is ChooseViewsData))
        return Cad.CyGUI.Base.UpdateDialogDataResult.DataObjectBad;

      updatingDialogData = true;
      Cad.CyGUI.Base.UpdateDialogDataResult result;
      // No values move in either direction because the list box edits the shared list itself; the
      // flag only chooses between the Updated and All results.
      if (updateDialogData)
      {
        result = Cad.CyGUI.Base.UpdateDialogDataResult.Updated;
      }
      else
      {
        result = Cad.CyGUI.Base.UpdateDialogDataResult.All;
      }
      updatingDialogData = false;
      return result;        
    }

    #region CheckedListBox EventHandling

    /// <summary>
    /// Each list box call changes the shared list, redraws the items and then raises
    /// ViewSelectionChanged.
    /// </summary>
    private void OnBtnSelectAll(object sender, EventArgs e)
    {
      viewSelectionListBox.SelectAll();
    }

    private void OnBtnSelectNothing(object sender, EventArgs e)
    {
      viewSelectionListBox.SelectNone();
    }

    private void OnBtnInvertSelection(object sender, EventArgs e)
    {
      viewSelectionListBox.SelectionInvert();
    }

    #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseViewsPage));
      this.btnSelectNothing = new System.Windows.Forms.Button();
      this.btnInvertSelection = new System.Windows.Forms.Button();
      this.btnSelectAll = new System.Windows.Forms.Button();
      this.viewSelectionListBox = new Cad.CyCore.Views.ViewSelectionListBox();
      this.SuspendLayout();
      // 
      // btnSelectNothing
      // 
      resources.ApplyResources(this.btnSelectNothing, "btnSelectNothing");
      this.btnSelectNothing.Name = "btnSelectNothing";
      this.btnSelectNothing.Click += new System.EventHandler(this.OnBtnSelectNothing);
      // 
      // btnInvertSelection
      // 
      resources.ApplyResources(this.btnInvertSelection, "btnInvertSelection");
      this.btnInvertSelection.Name = "btnInvertSelection";
      this.btnInvertSelection.Click += new System.EventHandler(this.OnBtnInvertSelection);
      // 
      // btnSelectAll
      // 
      resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
      this.btnSelectAll.Name = "btnSelectAll";
      this.btnSelectAll.Click += new System.EventHandler(this.OnBtnSelectAll);
      // 
      // viewSelectionListBox
      // 
      this.viewSelectionListBox.CheckOnClick = true;
      this.viewSelectionListBox.FormattingEnabled = true;
      resources.ApplyResources(this.viewSelectionListBox, "viewSelectionListBox");
      this.viewSelectionListBox.Name = "viewSelectionListBox";
      // 
      // ChooseViewsPage
      // 
      this.Controls.Add(this.viewSelectionListBox);
      this.Controls.Add(this.btnSelectNothing);
      this.Controls.Add(this.btnInvertSelection);
      this.Controls.Add(this.btnSelectAll);
      resources.ApplyResources(this, "$this");
      this.Name = "ChooseViewsPage";
      this.ResumeLayout(false);

    }
    #endregion

    private IContainer components;
    private Button btnSelectNothing;
    private Button btnInvertSelection;
    private Button btnSelectAll;
    private ViewSelectionListBox viewSelectionListBox;
  }
}
