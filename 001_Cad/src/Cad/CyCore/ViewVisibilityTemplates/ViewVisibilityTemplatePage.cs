/*
 * Lets the user name a view visibility template and tick which categories and subtypes stay
 * visible, while the settings object in Data stores the opposite: the excluded types and subtypes.
 * OnInitDialog fills the tree by starting from every type of the chosen categories and removing
 * the stored exclusions. UpdateDialogData moves the name between Data and the edit box, and on the
 * way back rebuilds the exclusions as everything left unchecked. OnFinishingDialog runs on OK: it
 * rejects an empty name and asks before overwriting an existing template unless the dialog is
 * editing one. Tree check changes and name edits both raise OnDialogChanged, and the three buttons
 * pass straight to the tree's select-all, select-none and invert methods.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyGUI.Base;
using Cad.CyCore.Collections;
using Cad.CyCore.Controls;
using System.Collections.Generic;
using Cad.CyCore.Resources;
using Cad.MiveTro.Settings;


namespace Cad.CyCore.ViewVisibilityTemplates
{
    /// <summary>
    /// Klasse: Seite fuer die CyDialog
    /// </summary>
    public class ViewVisibilityTemplatePage
        : CyDialog
    {
        #region Klassenvariablen
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox grpVisibleCategories;
        /// <summary>
        /// Shows checked items as visible, which is the inverse of the exclusion lists held in
        /// Data.
        /// </summary>
        private CategoriesTree treeVisibleCategories;
        private Infragistics.Win.Misc.UltraGroupBox grpName;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor edtName;
        /// <summary>
        /// Full type list of Categories minus the template's excluded types, built in OnInitDialog
        /// and handed to the tree as its checked set.
        /// </summary>
        private TypeList Types;
        /// <summary>
        /// Full subtype list of Categories, with the stored exclusions applied in OnInitDialog
        /// before it is handed to the tree.
        /// </summary>
        private VisibilitySubTypeList SubTypes;
        private System.Windows.Forms.Button btnSelectNothing;
        private System.Windows.Forms.Button btnInvertSelection;
        private System.Windows.Forms.Button btnSelectAll;
        /// <summary>
        /// Set in OnInitDialog to the template's own categories or the application-wide ones;
        /// UpdateDialogData uses it to rebuild the full type list.
        /// </summary>
        private Categories Categories;
        #endregion

        #region CTOR
        /// <summary>
        /// Konstruktor
        /// </summary>
        public ViewVisibilityTemplatePage()
        {
            //
            // Required for Windows Forms.
            //
            InitializeComponent();

            //
            // Eigene Sachen initialisieren
            //

            // Events
            this.treeVisibleCategories.CheckedTypesChanged += new System.EventHandler(this.OnDialogChanged);
            // Both the tree's check changes and edits of the name are routed to the base dialog's
            // change handler.
            this.edtName.TextChanged += new System.EventHandler(this.OnDialogChanged);
        }
        #endregion

        #region protected-Methoden
        /// <summary>
        /// Diese Methode wird aufgerufen, wenn der Dialog initalisiert wird.
        /// Hier kann der Dialog initialisiert werden.
        /// </summary>
        /// <param name="sender">Der Event-Sender.</param>
        /// <param name="e">Die Event-Argumente.</param>
        /// <remarks>
        /// Bitte beachten: Wenn <i>AutoSaveAndLoad</i> auf <b>true</b> gesetzt ist,
        /// kann in dieser Methode bereits eine Initialisierung der Daten vorgenommen
        /// werden. Im letzteren Fall ist diese auf <b>false</b> gesetzt, und die <i>Data</i>
        /// enthaelt null- oder Defaultwerte.<br/>
        /// Die Datenuebernahme ist danach Aufgabe der <see cref="OnInitDialog" />-Methode.
        /// </remarks>
        protected override void OnInitDialog(object sender, CyInitDialogEventArgs e)
        {
            ViewVisibilityTemplateSettings pSettings = Data as ViewVisibilityTemplateSettings;
            if (pSettings != null && pSettings.VisibleCategories != null)
            {
                ViewVisibleCategories pTemplate = pSettings.VisibleCategories;
                if (pTemplate != null)
                {
                    // A template that brings its own base object categories also restricts the
                    // tree to them; otherwise the application categories are used and the tree's
                    // SupportedCategories is left as it is.
                    if (pTemplate.Categories.BaseObjectCategories.Count > 0)
                    {
                        Categories = pTemplate.Categories;
                        treeVisibleCategories.SupportedCategories = Categories;
                    }
                    else
                        Categories = Application.Categories;
                }

                // The visible set is "all minus excluded", so the lists start complete.
                Types = Categories.CreateTypeList();
                SubTypes = Categories.CreateSubTypeList();

                // The tree update is ended in finally, so it is closed even if one of the
                // assignments throws.
                treeVisibleCategories.BeginTreeUpdate();
                try
                {
                    // Example: categories with types A, B and C and excluded type B leave A and C
                    // checked.
                    foreach (Type oType in pTemplate.ExcludedTypes)
                        Types.Remove(oType);

                    treeVisibleCategories.CheckedTypes = Types;

                    // Stored subtypes list hidden flags: copying them into the matching full
                    // subtype and inverting leaves those flags unchecked. Excluded subtypes with
                    // no match in SubTypes are skipped.
                    foreach (VisibilitySubType oExcludedSubType in pTemplate.ExcludedSubTypes)
                    {
                        VisibilitySubType pVisSubType = SubTypes.GetVisibilitySubType(oExcludedSubType.BaseObjectType);
                        if (pVisSubType != null)
                        {
                            pVisSubType.CopyFlagValuesFrom(oExcludedSubType);
                            pVisSubType.SelectionInvert();
                        }
                    }

                    treeVisibleCategories.CheckedSubTypes = SubTypes;
                }
                finally
                {
                    treeVisibleCategories.EndTreeUpdate();
                }
            }

            // Methode der Basisklasse aufrufen...
            base.OnInitDialog(sender, e);
        }

        /// <summary>
        /// Uebertraegt die internen Werte von der Data-Instanz in die Dialogfelder.
        /// </summary>
        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // Guard against a nested call while a transfer is running; such a call reports Failed
            // and changes nothing.
            if (updatingDialogData)
                return UpdateDialogDataResult.Failed;

            ViewVisibilityTemplateSettings pSettings = Data as ViewVisibilityTemplateSettings;
            ViewVisibleCategories pTemplate = pSettings?.VisibleCategories;
            // Data of another type, or settings without visible categories, is reported as
            // UnsupportedDataType before the guard is set.
            if (pTemplate == null)
                return UpdateDialogDataResult.UnsupportedDataType;

            updatingDialogData = true;
            UpdateDialogDataResult result;

            if (updateDialogData == false)
            {
                // When editing an existing template the name box is disabled, so its name cannot
                // be changed.
                if (pSettings.IsEditAction == true)
                {
                    this.edtName.Enabled = false;
                }
                // Von der Variable in die Dialogfelder...
                edtName.Text = pSettings.ViewName;

                result = UpdateDialogDataResult.Succeeded;
            }
            else
            {
                // Von den Dialogfeldern in die Variable...
                pSettings.ViewName = edtName.Text;

                // Exclusions are rebuilt from scratch: all types of Categories are added, then
                // every checked type is removed. Example: types A, B, C with A and C checked leave
                // only B excluded.
                pTemplate.ExcludedTypes.Clear();

                Categories.FillTypeList(pTemplate.ExcludedTypes);

                foreach (Type oType in treeVisibleCategories.CheckedTypes)
                    pTemplate.ExcludedTypes.Remove(oType);

                pTemplate.ExcludedSubTypes.Clear();

                foreach (VisibilitySubType oSubType in treeVisibleCategories.CheckedSubTypes)
                {
                    // Only subtypes with at least one unchecked flag are stored, as an inverted
                    // copy so its set flags mark what is hidden; fully checked subtypes produce no
                    // entry.
                    if (oSubType.HasUncheckedFlags == true)
                    {
                        VisibilitySubType pExclSubType = new VisibilitySubType(oSubType.BaseObjectType, oSubType.Flags.Length);

                        pExclSubType.CopyFlagValuesFrom(oSubType);
                        pExclSubType.SelectionInvert();

                        pTemplate.ExcludedSubTypes.Add(pExclSubType);
                    }
                }

                result = UpdateDialogDataResult.Changed;
            }

            // Clears the guard so later transfers can run.
            updatingDialogData = false;
            return result;
        }

        /// <summary>
        /// Wird beim Beenden des Dialogs aufgerufen.
        /// </summary>
        /// <param name="sender">Der Event-Sender.</param>
        /// <param name="e">Die Event-Argumente.</param>
        /// <remarks>
        /// In dieser Methode kann ggf. die Validierung der Pflichteingabevariablen
        /// und der Datei- und Pfadnamen (falls vorhanden) vorgenommen werden.
        /// Im Erfolgsfall werden die Dialogwerte automatisch an die Variablen zurueckgegeben.
        /// </remarks>
        protected override void OnFinishingDialog(object sender, CyFinishDialogEventArgs e)
        {
            // The base handler runs first; the checks below only apply when the dialog was closed
            // with OK.
            base.OnFinishingDialog(sender, e);

            if (e.Result == DialogResult.OK)
            {
                ViewVisibilityTemplateSettings settings = Data as ViewVisibilityTemplateSettings;
                if (settings != null)
                {
                    // An existing template of the same name in the global config triggers a
                    // question unless this is an edit. No keeps the dialog open; Yes marks the
                    // save as an overwrite, which WriteToConfigFile then uses to replace the
                    // entry.
                    if (GlobalConfig.ViewVisibilityTemplates.Categories.Contains(this.edtName.Text) && settings.IsEditAction != true)
                    {
                        if (MessageBox.Show(ResourceHelper.GetString("strViewTemplateAskOverwrite"), ResourceHelper.GetString("strViewTemplateVisibilities"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            settings.IsOverWriteAction = true;
                        }
                    }
                }

                // An empty name is rejected even after the overwrite question, and also when Data
                // is not a settings object.
                if (string.IsNullOrEmpty(this.edtName.Text))
                {
                    MessageBox.Show(ResourceHelper.GetString("strViewTemplateNoName"));
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Initialisierung der Kontrollelemente für das Dialogfeld
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewVisibilityTemplatePage));
            this.grpVisibleCategories = new System.Windows.Forms.GroupBox();
            this.treeVisibleCategories = new Cad.CyCore.Controls.CategoriesTree();
            this.grpName = new Infragistics.Win.Misc.UltraGroupBox();
            this.edtName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.btnSelectNothing = new System.Windows.Forms.Button();
            this.btnInvertSelection = new System.Windows.Forms.Button();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.grpVisibleCategories.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpName)).BeginInit();
            this.grpName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtName)).BeginInit();
            this.SuspendLayout();
            // 
            // grpVisibleCategories
            // 
            this.grpVisibleCategories.Controls.Add(this.btnSelectNothing);
            this.grpVisibleCategories.Controls.Add(this.btnInvertSelection);
            this.grpVisibleCategories.Controls.Add(this.btnSelectAll);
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
            // btnSelectNothing
            // 
            resources.ApplyResources(this.btnSelectNothing, "btnSelectNothing");
            this.btnSelectNothing.Name = "btnSelectNothing";
            this.btnSelectNothing.Click += new System.EventHandler(this.btnSelectNothing_Click);
            // 
            // btnInvertSelection
            // 
            resources.ApplyResources(this.btnInvertSelection, "btnInvertSelection");
            this.btnInvertSelection.Name = "btnInvertSelection";
            this.btnInvertSelection.Click += new System.EventHandler(this.btnInvertSelection_Click);
            // 
            // btnSelectAll
            // 
            resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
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

        #endregion
        #region Event-Methoden
        /// <summary>
        /// Select All: Event-Handler 
        /// </summary>
        /// <param name="sender">Der Event-Sender.</param>
        /// <param name="e">Die Event-Argumente.</param>
        private void btnSelectAll_Click(object sender, System.EventArgs e)
        {
            // Each of the three buttons only forwards to the tree, which raises
            // CheckedTypesChanged as with any other check change.
            treeVisibleCategories.SelectAll();
        }

        /// <summary>
        /// Select Nothing: Event-Handler 
        /// </summary>
        /// <param name="sender">Der Event-Sender.</param>
        /// <param name="e">Die Event-Argumente.</param>
        private void btnSelectNothing_Click(object sender, System.EventArgs e)
        {
            treeVisibleCategories.SelectNone();
        }

        /// <summary>
        /// Invert Selection: Event-Handler 
        /// </summary>
        /// <param name="sender">Der Event-Sender.</param>
        /// <param name="e">Die Event-Argumente.</param>
        private void btnInvertSelection_Click(object sender, System.EventArgs e)
        {
            treeVisibleCategories.SelectionInvert();
        }

        #endregion
    }
}
