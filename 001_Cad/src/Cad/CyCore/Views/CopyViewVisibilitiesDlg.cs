/*
 * A dialog that lists views other than the active view and lets the user check one of them as the
 * source, whose view manager SourceViewMan returns. While the current-project box is checked,
 * which is the designer default, only the active document's views are listed; unchecking it lists
 * the views of every document in the application's list. The list is rebuilt on each toggle and
 * the first item is checked after filling. The ItemChecked handler unchecks all other items, so at
 * most one stays checked. isListBoxUpdating stops the handler from reacting to checks that the
 * code itself makes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cad.CyCore.Views
{
  /// <summary>
  /// Dialog for selecting one single source view.
  /// </summary>
  public class CopyViewVisibilitiesDlg : Cad.CyGUI.Base.CyDialog
  {
    #region Contructors

    public CopyViewVisibilitiesDlg()
    {
      InitializeComponent();
      // The argument is negated because a checked box means the active document only.
      FillCurrentViewList(!chkCurrentProject.Checked);
    }

    #endregion

    #region Private methods

    private void FillCurrentViewList(bool allDocuments)
    {
      // Set before the list is cleared and refilled so ItemChecked events raised meanwhile are
      // ignored; the finally resets it even if enumeration throws.
      isListBoxUpdating = true;
      listViewSourceView.Items.Clear();

      try
      {
        foreach(Document document in CyCore.Application.DocList)
        {
          if (CyCore.Application.ActiveDocument == document || allDocuments)
          {
            foreach(IView iView in document.Views)
            {
              if (iView != CyCore.Application.ActiveView)
              {
                ListViewItem listViewItem = new ListViewItem(iView.ViewName);
                listViewItem.Tag = iView;
                listViewSourceView.Items.Add(listViewItem);
              }
            }
            // Runs after each included document, so Items[0] is the first view listed overall and
            // is the only item the code checks.
            if (listViewSourceView.Items.Count > 0)
              listViewSourceView.Items[0].Checked = true;
          }
        }
      }
      finally
      {
        isListBoxUpdating = false;
      }
    }

    #endregion

    #region ListView NotCheckedListBox event handling

    private void OnListViewBodiesItemChecked(object sender, ItemCheckedEventArgs e)
    {
      if (isListBoxUpdating)
        return;

      isListBoxUpdating = true;
      try
      {
        // Unchecking an item changes nothing else, so the dialog can end with nothing checked, and
        // SourceViewMan then returns null.
        if (e.Item.Checked == true)
        {
          foreach(ListViewItem item2 in listViewSourceView.Items)
          {
            if (item2 != e.Item)
            {
              item2.Checked = false;
            }
          }
        }
      }
      finally
      {
        isListBoxUpdating = false;
      }
    }

    #endregion

    private void OnCurrentProjectCheckedChanged(object sender, EventArgs e)
    {
      this.FillCurrentViewList(!chkCurrentProject.Checked);
    }

    #region Public properties

    public CyCore.ViewMan SourceViewMan
    {
      get
      {
        // Also null when the checked item's tag is not an IView or its view map is null.
        if (listViewSourceView.CheckedItems.Count > 0)
          return (listViewSourceView.CheckedItems[0].Tag as CyCore.IView)?.ViewMap.ViewMan;
        else
          return null;
      }
    }

    #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyViewVisibilitiesDlg));
      this.listViewSourceView = new System.Windows.Forms.ListView();
      this.grpViews = new System.Windows.Forms.GroupBox();
      this.chkCurrentProject = new System.Windows.Forms.CheckBox();
      this.grpViews.SuspendLayout();
      this.SuspendLayout();
      // 
      // listViewSourceView
      // 
      resources.ApplyResources(this.listViewSourceView, "listViewSourceView");
      this.listViewSourceView.CheckBoxes = true;
      this.listViewSourceView.HideSelection = false;
      this.listViewSourceView.Name = "listViewSourceView";
      this.listViewSourceView.UseCompatibleStateImageBehavior = false;
      this.listViewSourceView.View = System.Windows.Forms.View.List;
      this.listViewSourceView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnListViewBodiesItemChecked);
      // 
      // grpViews
      // 
      resources.ApplyResources(this.grpViews, "grpViews");
      this.grpViews.Controls.Add(this.chkCurrentProject);
      this.grpViews.Controls.Add(this.listViewSourceView);
      this.grpViews.Name = "grpViews";
      this.grpViews.TabStop = false;
      // 
      // chkCurrentProject
      // 
      resources.ApplyResources(this.chkCurrentProject, "chkCurrentProject");
      this.chkCurrentProject.Checked = true;
      this.chkCurrentProject.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkCurrentProject.Name = "chkCurrentProject";
      this.chkCurrentProject.UseVisualStyleBackColor = true;
      this.chkCurrentProject.CheckedChanged += new System.EventHandler(this.OnCurrentProjectCheckedChanged);
      // 
      // CopyViewVisibilitiesDlg
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.grpViews);
      this.Name = "CopyViewVisibilitiesDlg";
      this.Controls.SetChildIndex(this.grpViews, 0);
      this.grpViews.ResumeLayout(false);
      this.grpViews.PerformLayout();
      this.ResumeLayout(false);
    }
    #endregion

    private bool isListBoxUpdating;
    private IContainer components;
    private ListView listViewSourceView;
    private GroupBox grpViews;
    private CheckBox chkCurrentProject;
  }
}
