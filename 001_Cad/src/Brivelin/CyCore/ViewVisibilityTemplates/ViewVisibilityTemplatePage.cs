/*
 * Dialog page for editing one view visibility template: a name box and a category tree whose
 * checked items show what the template keeps visible. The settings object passed as Data stores
 * the opposite, lists of excluded types and of excluded sub-types. OnInitDialog turns those
 * exclusions into checked items, and UpdateDialogData, when writing back, turns checked items into
 * exclusions again. OnFinishingDialog then checks an OK close, asking before a new name replaces
 * an existing saved template and refusing an empty name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win;
using Brivelin.CyCore.Controls;
using Brivelin.CyCore.Collections;
using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;
using Brivelin.CyCore.PlugIn;
using Infragistics.Win.UltraWinToolbars;
using System.Linq;
using Infragistics.Win.Misc;

namespace Brivelin.CyCore.ViewVisibilityTemplates
{
    public class ViewVisibilityTemplatePage : CyDialog
    {
        private System.ComponentModel.IContainer components = null;

        private GroupBox grpVisibleCategories;
        private CategoriesTree treeVisibleCategories;
        private UltraGroupBox grpName;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor edtName;

        /// <summary>
        /// Working lists built from supportedCategories in OnInitDialog; they start with every
        /// supported type or sub-type and are pruned by the stored exclusions before going to the
        /// tree.
        /// </summary>
        private TypeList baseObjectTypesList;
        private VisibilitySubTypeList visibilitySubTypesList;
        /// <summary>
        /// Categories the tree offers; UpdateDialogData uses it again to rebuild the full type list
        /// from which checked types are subtracted.
        /// </summary>
        private Categories supportedCategories;

        public ViewVisibilityTemplatePage() 
        {
            InitializeComponent();

            // Both the tree and the name box report their edits through OnDialogChanged.
            treeVisibleCategories.CheckedTypesChanged += this.OnDialogChanged;
            edtName.TextChanged += this.OnDialogChanged;
        }

        protected override void OnInitDialog(object sender, CyInitDialogEventArgs e)
        {
            // The cast yields null when Data is of another type, and the tree is then left as the
            // designer built it.
            var dd = this.Data as ViewVisibilityTemplateSettings;
            if (dd != null && dd.VisibleCategories != null)
            {
                var visibleCategories = dd.VisibleCategories;
                if (visibleCategories != null)
                {
                    // A template limited to its own categories restricts the tree to them; with
                    // none it falls back to all application categories and leaves the tree's
                    // SupportedCategories as it was.
                    if (visibleCategories.Categories.Count > 0)
                    {
                        supportedCategories = visibleCategories.Categories;
						treeVisibleCategories.SupportedCategories = supportedCategories;
                    }
                    else
                    {
                        supportedCategories = Application.Categories;
                    }
                }

                baseObjectTypesList = supportedCategories.CreateTypeList();
                visibilitySubTypesList = supportedCategories.CreateSubTypeList();

                // Tree updates are batched, and the finally block ends the batch even if a type or
                // sub-type step throws.
                treeVisibleCategories.BeginTreeUpdate();
                try
                {
                    // Checked types are all supported types minus the excluded ones; e.g.
                    // supported A, B, C with B excluded checks A and C.
                    foreach (var type in visibleCategories.ExcludedTypes)
                    {
                        baseObjectTypesList.Remove(type);
                    }
                    treeVisibleCategories.CheckedTypes = baseObjectTypesList;

                    // Stored sub-types hold inverted flags, so each is copied onto the matching
                    // full sub-type and inverted back to the checked state; one whose base type
                    // has no entry in the list is skipped.
                    foreach (var excludedSubType in visibleCategories.ExcludedSubTypes)
                    {
                        var vis = visibilitySubTypesList.GetVisibilitySubType(excludedSubType.BaseObjectType);
                        if (vis != null)
                        {
                            vis.CopyFlagValuesFrom(excludedSubType);
                            vis.SelectionInvert();
                        }
                    }
                    treeVisibleCategories.CheckedSubTypes = visibilitySubTypesList;
                }
                finally
                {
                    treeVisibleCategories.EndTreeUpdate();
                }
            }

            base.OnInitDialog(sender, e);
        }

        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // A nested call made while this one is still writing controls or data returns Handled
            // at once and changes nothing.
            if (this.updatingDialogData)
                return UpdateDialogDataResult.Handled;

            var dd = this.Data as ViewVisibilityTemplateSettings;
            var visibleCategories = dd?.VisibleCategories;
            if (visibleCategories == null)
                return UpdateDialogDataResult.NotHandled;

            this.updatingDialogData = true;
            UpdateDialogDataResult result;
            // False means copy data into the controls; when an existing template is edited the
            // name box is locked so its name cannot be changed.
            if (!updateDialogData)
            {
                if (dd.IsEditAction)
                {
                    edtName.Enabled = false;
                }
                edtName.Text = dd.ViewName;
                result = UpdateDialogDataResult.UpdatedControls;
            }
            else
            {
                // Excluded types are rebuilt as every supported type minus the checked ones, the
                // inverse of OnInitDialog; e.g. supported A, B, C with A and C checked stores B.
                dd.ViewName = edtName.Text;
                visibleCategories.ExcludedTypes.Clear();
                supportedCategories.FillTypeList(visibleCategories.ExcludedTypes);
                foreach (var type in treeVisibleCategories.CheckedTypes)
                {
                    visibleCategories.ExcludedTypes.Remove(type);
                }

                // Only sub-types with at least one unchecked flag are stored, as fresh copies with
                // inverted flags, so checked [true, false, true] becomes excluded [false, true,
                // false]; fully checked sub-types leave no entry.
                visibleCategories.ExcludedSubTypes.Clear();
                foreach (var subType in treeVisibleCategories.CheckedSubTypes)
                {
                    if (subType.HasUncheckedFlags)
                    {
                        var excludedSubType = new VisibilitySubType(subType.BaseObjectType, subType.Flags.Length);
                        excludedSubType.CopyFlagValuesFrom(subType);
                        excludedSubType.SelectionInvert();
                        visibleCategories.ExcludedSubTypes.Add(excludedSubType);
                    }
                }

                result = UpdateDialogDataResult.UpdatedData;
            }

            updatingDialogData = false;
            return result;
        }

        protected override void OnFinishingDialog(object sender, CyFinishDialogEventArgs e)
        {
            base.OnFinishingDialog(sender, e);
            // Only an OK close is checked; setting e.Cancel rejects it.
            if (e.Result == DialogResult.OK)
            {
                var dd = this.Data as ViewVisibilityTemplateSettings;
                // The overwrite prompt appears only for a new template whose name matches an
                // existing config entry; Yes marks the data so SaveSettings replaces that entry
                // instead of adding one, No cancels.
                if (dd != null && GlobalConfig.ViewVisibilityTemplates.Categories.Contains(edtName.Text) && !dd.IsEditAction)
                {
                    if (MessageBox.Show(ResourceHelper.GetString("strViewTemplateAskOverwrite"), ResourceHelper.GetString("strViewTemplateVisibilities"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        dd.IsOverWriteAction = true;
                    }
                }

                // An empty name is refused even after the overwrite question has been answered.
                if (string.IsNullOrEmpty(edtName.Text))
                {
                    MessageBox.Show(ResourceHelper.GetString("strViewTemplateNoName"));
                    e.Cancel = true;
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewVisibilityTemplatePage));
            this.grpVisibleCategories = new System.Windows.Forms.GroupBox();
            this.treeVisibleCategories = new Brivelin.CyCore.Controls.CategoriesTree();
            this.grpName = new Infragistics.Win.Misc.UltraGroupBox();
            this.edtName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.grpVisibleCategories.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpName)).BeginInit();
            this.grpName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtName)).BeginInit();
            this.SuspendLayout();
            // 
            // grpVisibleCategories
            // 
            this.grpVisibleCategories.Controls.Add(this.treeVisibleCategories);
            resources.ApplyResources(this.grpVisibleCategories, "grpVisibleCategories");
            this.grpVisibleCategories.Name = "grpVisibleCategories";
            this.grpVisibleCategories.TabStop = false;
            // 
            // treeVisibleCategories
            // 
            this.treeVisibleCategories.ExtendedCheckBoxes = true;
            resources.ApplyResources(this.treeVisibleCategories, "treeVisibleCategories");
            this.treeVisibleCategories.Name = "treeVisibleCategories";
            this.treeVisibleCategories.ShowVisibilitySubTypes = true;
            // 
            // grpName
            // 
            this.grpName.Controls.Add(this.edtName);
            resources.ApplyResources(this.grpName, "grpName");
            this.grpName.Name = "grpName";
            // 
            // edtName
            // 
            resources.ApplyResources(this.edtName, "edtName");
            this.edtName.Name = "edtName";
            // 
            // ViewVisibilityTemplatePage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.grpVisibleCategories);
            this.Controls.Add(this.grpName);
            this.Name = "ViewVisibilityTemplatePage";
            this.Controls.SetChildIndex(this.grpName, 0);
            this.Controls.SetChildIndex(this.grpVisibleCategories, 0);
            this.grpVisibleCategories.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpName)).EndInit();
            this.grpName.ResumeLayout(false);
            this.grpName.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtName)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
