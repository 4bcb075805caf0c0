/*
 * Dialog page that lists the viewpoints of a ViewPointsData as checkable, renamable nodes under a
 * root node named after the active document. OnInitDialogPage builds the tree from the data's
 * name/value pairs and stores each pair in its node's Tag. UpdateDialogData writes edited names
 * back into the data and collects the values of checked nodes in _guidColl. The delete button is
 * enabled only while that collection is non-empty, and it removes the checked pairs from both the
 * data and the tree, so ViewPointsHandler later deletes the matching viewpoints.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinTree;

using Cad.CyCore.Collections;
using Cad.CyGUI.Base;

namespace Cad.CyCore.Graphics3D;

public partial class ViewPointsDataPage : CyUserDialogPage
{
    // Fields...

    private UltraGroupBox grpAllViewPoints;
    private UltraTree treeViewPoints;
    private UltraButton btnDelete;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Holds the values of the checked nodes; it is rebuilt on each data update and consulted by
    /// the delete button.
    /// </summary>
    readonly GuidCollList _guidColl = new GuidCollList();

    #region Lifecycle...

    public ViewPointsDataPage()
        : this(false)
    {
    }

    /// <summary>
    /// With preInitialize the page only reads its size and title from resources and creates no
    /// controls; otherwise the full layout is built.
    /// </summary>
    public ViewPointsDataPage(bool preInitialize)
    {
        if(preInitialize)
        {
            this.preInitialized = true;
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ViewPointsDataPage));

            this.preInitSize = (System.Drawing.Size)(resources.GetObject("$this.Size"));
            this.preInitText = resources.GetString("$this.Text");
        }
        else
            this.InitializeLayout();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region UpdateDialogData
    protected override UpdateDialogDataResult UpdateDialogData(Boolean updateDialogData)
    {
        // Guards against re-entry while an update is in progress and returns None in that case.
        if (updatingDialogData)
            return UpdateDialogDataResult.None;

        ViewPointsData data = this.Data as ViewPointsData;

        if (data == null)
            return UpdateDialogDataResult.NotSupported;

        this.updatingDialogData = true;

        UpdateDialogDataResult result = UpdateDialogDataResult.None;

        if (updateDialogData)
        {
            // The checked set is rebuilt from scratch, so unchecking a node drops its value. Only
            // the children of the first root node are walked, which requires that OnInitDialogPage
            // has already added that root.
            this._guidColl.Clear();
            using NodeEnumerator enu = this.treeViewPoints.Nodes[0].Nodes.GetEnumerator();
            while (enu.MoveNext())
            {
                UltraTreeNode node = enu.Current;
                StringObjectPair o = (StringObjectPair)node.Tag;

                if (node.CheckedState == System.Windows.Forms.CheckState.Checked)
                    this._guidColl.Add((Guid)o.Value);

                // The node's possibly edited label becomes the pair's key, and the data entry with
                // the same value is replaced by this pair, so a rename reaches the data.
                o.Key = node.Text;
                for (int i = 0; i < data.ViewPoints.Count; i++)
                {
                    if (data.ViewPoints[i].Value == o.Value)
                        data.ViewPoints[i] = o;
                }
            }
            result |= UpdateDialogDataResult.DataChanged;
        }
        else
            result |= UpdateDialogDataResult.ControlChanged;

        this.updatingDialogData = false;

        // This runs after both branches, so the button state always follows the most recently
        // collected check set.
        this.btnDelete.Enabled = this._guidColl.Count > 0;

        return result;
    }
    #endregion

    #region OnInitDialogPage
    protected override void OnInitDialogPage(Object sender, CyInitDialogEventArgs e)
    {
        base.OnInitDialogPage(sender, e);

        ViewPointsData data = this.Data as ViewPointsData;
        // Without data or an active document, no tree is built.
        if (data == null || Application.ActiveDocument == null)
            return;

        UltraTreeNode root = new UltraTreeNode(Application.ActiveDocument.DocumentName);

        this.treeViewPoints.Nodes.Add(root);

        Int32 z;
        foreach(StringObjectPair o in data.ViewPoints)
        {
            // The suffix counter restarts at 2 for each pair, so keys Front, Front and Front give
            // nodes named Front, Front(2) and Front(3).
            z = 2;
            String name = o.Key;
            while (root.Nodes.Exists(name))
                name = o.Key + "(" + (z++).ToString() + ")";
            UltraTreeNode node = new UltraTreeNode(name);

            // Each node allows label editing and shows a checkbox, and it keeps its pair in Tag
            // for later updates and deletion.
            node.Override.LabelEdit = DefaultableBoolean.True;
            node.Override.NodeStyle = NodeStyle.CheckBox;
            node.Tag = o;
            root.Nodes.Add(node);
        }
    }
    #endregion

    #region Eventhandler...

    private void btnDelete_Click(object sender, EventArgs e)
    {
        ViewPointsData data = this.Data as ViewPointsData;

        if (data != null)
        {
            for (int i = 0; i < this.treeViewPoints.Nodes[0].Nodes.Count; i++)
            {
                UltraTreeNode tn = this.treeViewPoints.Nodes[0].Nodes[i];
                Guid vpGuid = (Guid)((StringObjectPair)tn.Tag).Value;

                // Only nodes whose value was collected as checked are removed, from the data
                // dictionary and from the tree alike.
                if (this._guidColl.Contains(vpGuid)) // Remove the viewpoint
                {
                    data.ViewPoints.Remove((StringObjectPair)tn.Tag);
                    this.treeViewPoints.Nodes[0].Nodes.Remove(tn);
                    // After a removal the index steps back, so the node that moved into position i
                    // is not skipped.
                    i--;
                }
            }
        }
        // This is raised even when nothing was deleted or the data is missing.
        this.OnDialogPageChanged(sender, e);
    }
    #endregion

    #region Layout...

    private void InitializeLayout()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewPointsDataPage));
        UltraTreeColumnSet rootColumnSet = new UltraTreeColumnSet();
        this.grpAllViewPoints = new UltraGroupBox();
        this.btnDelete = new UltraButton();
        this.treeViewPoints = new UltraTree();
        ((System.ComponentModel.ISupportInitialize)this.grpAllViewPoints).BeginInit();
        this.grpAllViewPoints.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)this.treeViewPoints).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this).BeginInit();
        this.SuspendLayout();

        // grpAllViewPoints
        this.grpAllViewPoints.Controls.Add(this.btnDelete);
        this.grpAllViewPoints.Controls.Add(this.treeViewPoints);
        resources.ApplyResources(this.grpAllViewPoints, "grpAllViewPoints");
        this.grpAllViewPoints.Name = "grpAllViewPoints";

        // btnDelete
        this.btnDelete.ButtonStyle = UIElementButtonStyle.Office2007RibbonButton;
        resources.ApplyResources(this.btnDelete, "btnDelete");
        this.btnDelete.Name = "btnDelete";
        this.btnDelete.Click += new EventHandler(this.btnDelete_Click);

        // treeViewPoints
        this.treeViewPoints.ColumnSettings.AllowCellEdit = AllowCellEdit.Full;
        rootColumnSet.AllowCellEdit = AllowCellEdit.Full;
        this.treeViewPoints.ColumnSettings.RootColumnSet = rootColumnSet;
        resources.ApplyResources(this.treeViewPoints, "treeViewPoints");
        this.treeViewPoints.Name = "treeViewPoints";
        // Checking or unchecking a node at once refreshes the checked set and the delete button
        // through UpdateDialogData(true).
        this.treeViewPoints.AfterCheck += (sender, e) => this.UpdateDialogData(true);

        // ViewPointsDataPage
        this.Controls.Add(this.grpAllViewPoints);
        this.Name = "ViewPointsDataPage";
        resources.ApplyResources(this, "$this");
        ((System.ComponentModel.ISupportInitialize)this.grpAllViewPoints).EndInit();
        this.grpAllViewPoints.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)this.treeViewPoints).EndInit();
        ((System.ComponentModel.ISupportInitialize)this).EndInit();
        this.ResumeLayout(false);
    }
    #endregion
}
