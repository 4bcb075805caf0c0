/*
 * Dialog that applies one chosen view visibility template to the views the user checks. On init it
 * lists every template by name and builds a tree of the active document's views under a root node.
 * Views in a category appear under that category, and the rest appear directly under the root. The
 * template list keeps only one item checked and remembers its name. On OK the dialog stays open
 * unless a template and at least one view are checked; it then copies the template's excluded
 * types and subtypes into each checked view's visibility settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Resources;
using Cad.CyCore.Settings;
using Cad.CyCore.ViewCategories;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Infragistics.Win;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;

namespace Cad.CyCore.ViewVisibilityTemplates
{
    public class ChooseTemplateViews : CyDialog
    {
        #region Private

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private UltraTree treeView;
        private UltraListView ultraListView1;
        /// <summary>
        /// Set by the list's check handler and matched by name when the dialog closes. It is null
        /// until a template is checked.
        /// </summary>
        private string selectedTemplateName;
        /// <summary>
        /// Guards the check handler against reentry, because unchecking the other items raises the
        /// same event.
        /// </summary>
        private bool isProcessingItemChecked;

        #endregion

        #region Constructor

        public ChooseTemplateViews()
        {
            InitializeComponent();
        }

        #endregion

        #region Overrided: CyDialog

        protected override void OnInitDialog(object sender, CyInitDialogEventArgs e)
        {
            // An empty image size leaves list items without images.
            ultraListView1.ViewSettingsList.ImageSize = Size.Empty;
            foreach (var item in Application.ViewVisibilityTemplateSettings.ViewTemplates)
            {
                // Key and text are both the template name, and the name is what the close step
                // matches on.
                ultraListView1.Items.Add(item.ViewName, item.ViewName);
            }
            LoadTreeData(Application.ActiveDocument);
        }

        protected override void OnFinishingDialog(object sender, CyFinishDialogEventArgs e)
        {
            // Only an OK result is validated. Setting e.Cancel keeps the dialog open.
            if (e.Result != DialogResult.OK) return;

            // The match is by name, so if names are duplicated the first template in the settings
            // wins.
            var viewTemplate = Application.ViewVisibilityTemplateSettings.ViewTemplates.Find(x => x.ViewName == selectedTemplateName);

            if (viewTemplate == null)
            {
                MessageBox.Show(Strings.strViewTemplateNoneChosen, Strings.strViewTemplateAssign, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            int sumOfCheckedViews = 0;
            // Ensure that at least one view is checked
            CheckIfAnyNodeChecked(treeView.Nodes[0].Nodes, ref sumOfCheckedViews);
            if (sumOfCheckedViews == 0)
            {
                MessageBox.Show(Strings.strViewTemplateNoViewChosen, Strings.strViewTemplateAssign, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            // Walks the root's children and their children. Uncategorized views sit at the first
            // level and categorized views at the second. Category nodes carry a ViewCategory tag,
            // so the IView test skips them.
            foreach (UltraTreeNode node in treeView.Nodes[0].Nodes)
            {
                if (node.CheckedState == CheckState.Checked)
                {
                    if (node.Tag is IView view)
                    {
                        SetTemplateToView(view, viewTemplate);
                    }
                }
                if (node.Nodes.Count > 0)
                {
                    foreach (UltraTreeNode subnode in node.Nodes)
                    {
                        if (subnode.CheckedState == CheckState.Checked)
                        {
                            if (subnode.Tag is IView view)
                            {
                                SetTemplateToView(view, viewTemplate);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Keeps a single template checked: every other checked item is unchecked, and the changed
        /// item's name becomes the selection. The name is taken from the changed item on every
        /// state change.
        /// </summary>
        private void ultraListView1_ItemCheckStateChanged(object sender, ItemCheckStateChangedEventArgs e)
        {
            if (isProcessingItemChecked) return;
            var listView = sender as UltraListView;
            try
            {
                isProcessingItemChecked = true;

                var toBeUnchecked = new List<UltraListViewItem>();
                if (listView != null)
                {
                    foreach (UltraListViewItem item in listView.CheckedItems)
                    {
                        if (!ReferenceEquals(item, e.Item))
                        {
                            toBeUnchecked.Add(item);
                        }
                    }
                    // The events this call raises return at once because the flag is set.
                    listView.CheckedItems.SetCheckState(toBeUnchecked.ToArray(), CheckState.Unchecked);
                    this.selectedTemplateName = e.Item.Text;
                }
            }
            finally
            {
                isProcessingItemChecked = false;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Load the data of view categories to the tree
        /// </summary>
        private void LoadTreeData(Document activeDocument)
        {
            // Updates stay suspended while the tree is rebuilt from scratch.
            treeView.BeginUpdate();
            treeView.Nodes.Clear();

            UltraTreeNode viewsNode = treeView.Nodes.Add(activeDocument.DocumentGuid.ToString() + ", Views", ResourceHelper.GetString("strViewPlural"));

            // Collects the guids of views that belong to any category, so those views appear only
            // under their category and not again at the root.
            List<Guid> categorizedViewGuids = new List<Guid>();

            foreach (ViewCategory viewCategory in activeDocument.ViewCategories)
            {
                viewCategory.ViewGuidList.ForEach(categorizedViewGuids.Add);
                InsertViewCategoryNode(Application.ActiveDocument, viewsNode, viewCategory);
            }
            foreach (IView view in activeDocument.Views)
            {
                if (!(categorizedViewGuids.Contains(view.ViewGuid)))
                {
                    InsertViewNode(Application.ActiveDocument, viewsNode, view);
                }
            }
            viewsNode.Expanded = true;
            treeView.EndUpdate(true);
        }

        private void InsertViewCategoryNode(Document document, UltraTreeNode parentNode, ViewCategory viewCategory)
        {
            // get node identification
            string key = viewCategory.ViewCategoryGuid.ToString();
            // The key is prefixed with the document guid. Without a document no node is added and
            // the method returns.
            if (document != null) key = document.DocumentGuid + key;

            UltraTreeNode viewCatNode = null;
            try
            {
                if (document != null) viewCatNode = parentNode.Nodes.Add(key, viewCategory.ViewCategoryName);
            }
            catch (Exception e)
            {
                // If adding the node fails, the error is logged and the whole category is skipped.
                Logging.Log(null, "InsertViewCategoryNode", e, LoggingType.UnknownError);
                return;
            }
            if (viewCatNode is null) return;
            viewCatNode.Override.LabelEdit = DefaultableBoolean.True;
            viewCatNode.Tag = viewCategory;
            viewCatNode.LeftImages.Add(ResourceHelper.LoadBitmap("imgFolder"));
            // Guids that match no view in the document are skipped.
            if (viewCategory.ViewGuidList.Count > 0)
            {
                foreach (Guid guid in viewCategory.ViewGuidList)
                {
                    IView view = document.Views.GetByKey(guid);
                    if (view != null) InsertViewNode(document, viewCatNode, view);
                }
            }
            viewCatNode.Expanded = true;
        }

        private void InsertViewNode(Document document, UltraTreeNode parentNode, IView view)
        {
            // get node identification
            string key = view.ViewGuid.ToString();
            if (document != null) key = document.DocumentGuid + key;

            UltraTreeNode viewNode = null;
            var foil = view.ViewMap.ViewFoil;
            try
            {
                // The label joins the document name and the view name of the view's foil.
                if (document != null) viewNode = parentNode.Nodes.Add(key, document.DocumentName + Document.docNameViewNameSeperator + foil.ViewName);
            }
            catch (Exception e)
            {
                Logging.Log(null, "InsertViewNode", e, LoggingType.UnknownError);
                return;
            }
            if (viewNode != null) 
            { 
                viewNode.LeftImages.Add(foil.CreateTreeImage());
                viewNode.Override.LabelEdit = DefaultableBoolean.True;
                // View nodes get check boxes and start unchecked. The view in the tag is what the
                // close step applies the template to.
                viewNode.Override.NodeStyle = NodeStyle.CheckBoxTriState;
                viewNode.CheckedState = CheckState.Unchecked;
                viewNode.Tag = view;
            }
        }

        /// <summary>
        /// Counts checked nodes at every depth below the given collection. The close step only
        /// needs to know whether the total is above zero.
        /// </summary>
        private void CheckIfAnyNodeChecked(TreeNodesCollection nodes, ref int sumOfCheckedViews)
        {
            foreach (UltraTreeNode node in nodes)
            {
                if (node.CheckedState == CheckState.Checked)
                {
                    sumOfCheckedViews++;
                }
                if (node.Nodes.Count > 0)
                {
                    CheckIfAnyNodeChecked(node.Nodes, ref sumOfCheckedViews);
                }
            }
        }

        /// <summary>
        /// Apply the template to given view
        /// </summary>
        private static void SetTemplateToView(IView view, ViewVisibilityTemplate viewTemplate)
        {
            // Replaces rather than merges: both exclusion lists are cleared before the template's
            // lists are copied in, and AdjustVisibility then applies them.
            view.ViewMap.ViewMan.ViewVisibilities.ExcludedBaseObjectTypes.Clear();
            view.ViewMap.ViewMan.ViewVisibilities.ExcludedBaseObjectTypes.AddRange(viewTemplate.VisibleCategories.ExcludedTypes);
            view.ViewMap.ViewMan.ViewVisibilities.ExcludedSubTypes.Clear();
            view.ViewMap.ViewMan.ViewVisibilities.ExcludedSubTypes.AddRange(viewTemplate.VisibleCategories.ExcludedSubTypes);
            view.ViewMap.ViewMan.AdjustVisibility();
        }

        #endregion

        #region Designer code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseTemplateViews));
            Infragistics.Win.UltraWinTree.Override treeView_NodeStyleOverride = new Infragistics.Win.UltraWinTree.Override();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.treeView = new Infragistics.Win.UltraWinTree.UltraTree();
            this.ultraListView1 = new Infragistics.Win.UltraWinListView.UltraListView();
            ((System.ComponentModel.ISupportInitialize)(this.treeView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraListView1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // treeView
            // 
            resources.ApplyResources(this.treeView, "treeView");
            this.treeView.Name = "treeView";
            treeView_NodeStyleOverride.NodeDoubleClickAction = Infragistics.Win.UltraWinTree.NodeDoubleClickAction.ToggleCheck;
            this.treeView.Override = treeView_NodeStyleOverride;
            // 
            // ultraListView1
            // 
            resources.ApplyResources(this.ultraListView1, "ultraListView1");
            this.ultraListView1.Name = "ultraListView1";
            this.ultraListView1.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.List;
            this.ultraListView1.ViewSettingsList.CheckBoxStyle = Infragistics.Win.UltraWinListView.CheckBoxStyle.CheckBox;
            this.ultraListView1.ItemCheckStateChanged += new Infragistics.Win.UltraWinListView.ItemCheckStateChangedEventHandler(this.ultraListView1_ItemCheckStateChanged);
            // 
            // ChooseTemplateViews
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ultraListView1);
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "ChooseTemplateViews";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.treeView, 0);
            this.Controls.SetChildIndex(this.ultraListView1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.treeView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraListView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

    }
}
