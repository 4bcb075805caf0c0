using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Cad.CyGUI.Base;
using Cad.CyUtil.Collections;
using Cad.CyUtil.Windows.Forms;

namespace Cad.CyCore.Settings
{
    /// <summary>
    /// The dialog page to be used for the tool settings (<see cref="ToolSettings"/>).
    /// </summary>
    public partial class ToolSettingsPage : CyUserDialogPage
    {
        #region Fields
        private UltraGroupBox groupBoxOptionsControlTools;
        private Button buttonSelectAll;
        private Button buttonSelectNone;
        private Button buttonSelectionInvert;
        private CheckableTypeListBox listBoxOptionsControlTools;
        private Label lblHint;
        private readonly IContainer components;
        #endregion

        #region Initialize / Dispose
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public ToolSettingsPage() : this(false)
        {
        }

        /// <summary>
        /// With preInitialize true only the size and title come from resources; the controls are
        /// deferred to PostInitialize, so fields stay null until then.
        /// </summary>
        public ToolSettingsPage(bool preInitialize)
        {
            if (preInitialize)
            {
                preInitialized = true;
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ToolSettingsPage));
                // The cast throws if the resource has no $this.Size entry.
                preInitSize = (System.Drawing.Size)(resources.GetObject("$this.Size"));
                preInitText = resources.GetString("$this.Text");
            }
            else
            {
                initializeControls();
            }
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        /// <param name="disposing">
        /// Whether or not to release managed resources in addition to unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// <see cref="CyUserDialogPage.PostInitialize"/>
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();

            // Runs for every PostInitialize, including pages already built by the parameterless
            // constructor, which calls initializeControls right away.
            initializeControls();
        }
        #endregion
        #region Event handling / callbacks
        private void onButtonSelectAllClicked(object sender, EventArgs e)
        {
            listBoxOptionsControlTools.SelectAll();
        }

        private void onButtonSelectNoneClicked(object sender, EventArgs e)
        {
            listBoxOptionsControlTools.SelectNone();
        }

        private void onButtonSelectionInvertClicked(object sender, EventArgs e)
        {
            listBoxOptionsControlTools.SelectionInvert();
        }
        #endregion

        #region Data handling
        /// <summary>
        /// Passes dialog data around
        /// </summary>
        /// <param name="updateDialogData">
        /// Set to <see langword="false"/> to get dialog data
        /// </param>
        /// <returns>
        /// Set to "<i>DataChanged</i>" when setting data from dialog or
        /// "<i>AllUnchanged</i>" for getting data back into the dialog
        /// </returns>
        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // avoid endless recursion
            if (updatingDialogData)
            {
                return UpdateDialogDataResult.NoChanges;
            }

            // do we have the expected data object?
            if (!(Data is ToolSettings))
            {
                return UpdateDialogDataResult.IncorrectDataObject;
            }

            // remember that we're now updating the dialog
            updatingDialogData = true;

            // Nothing is copied here: the list box is bound to the settings list itself in
            // OnInitDialogPage, so check changes already land in the data.
            UpdateDialogDataResult result;
            if (updateDialogData)
            {
                result = UpdateDialogDataResult.DataChanged;
            }
            else
            {
                result = UpdateDialogDataResult.AllUnchanged;
            }

            // remember that we're no longer updating the dialog
            updatingDialogData = false;

            return result;
        }

        /// <summary>
        /// Called when the dialog page has just been initialized.
        /// </summary>
        /// <param name="sender">
        /// The sender of this event.
        /// </param>
        /// <param name="e">
        /// A <see cref="CyInitDialogEventArgs"/> instance.
        /// </param>
        protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
        {
            // Binding the live list means edits take effect on the settings object before any OK
            // or cancel decision.
            if (Data is ToolSettings settings)
            {
                listBoxOptionsControlTools.TypeSelection = settings.ToolsWithOptionsControl;
            }

            // The list is bound before the base handler runs, so it is filled when the base
            // initialisation proceeds.
            base.OnInitDialogPage(sender, e);
        }
        #endregion

        #region Private class methods
        /// <summary>
        /// Creates and lays out the controls of this page.
        /// </summary>
        private void initializeControls()
        {
            // Creates the group box, hint label, checkable list and the three selection buttons,
            // and wires the buttons to the list box.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ToolSettingsPage));
            groupBoxOptionsControlTools = new UltraGroupBox();
            lblHint = new Label();
            listBoxOptionsControlTools = new CheckableTypeListBox();
            buttonSelectNone = new Button();
            buttonSelectionInvert = new Button();
            buttonSelectAll = new Button();
            ((ISupportInitialize)groupBoxOptionsControlTools).BeginInit();
            groupBoxOptionsControlTools.SuspendLayout();
            // Layout is suspended until every control is added and its resources applied, so the
            // page lays out once.
            BeginInit();
            SuspendLayout();

            groupBoxOptionsControlTools.Controls.Add(lblHint);
            groupBoxOptionsControlTools.Controls.Add(listBoxOptionsControlTools);
            groupBoxOptionsControlTools.Controls.Add(buttonSelectNone);
            groupBoxOptionsControlTools.Controls.Add(buttonSelectionInvert);
            groupBoxOptionsControlTools.Controls.Add(buttonSelectAll);
            resources.ApplyResources(groupBoxOptionsControlTools, "grpShowToolOptionsControl");
            groupBoxOptionsControlTools.Name = "grpShowToolOptionsControl";

            // With CheckOnClick a single click toggles an entry instead of first only selecting
            // it.
            listBoxOptionsControlTools.CheckOnClick = true;
            listBoxOptionsControlTools.FormattingEnabled = true;
            resources.ApplyResources(listBoxOptionsControlTools, "optionsControlTools");
            listBoxOptionsControlTools.Name = "optionsControlTools";

            resources.ApplyResources(buttonSelectNone, "btnSelectNothing");
            buttonSelectNone.Name = "btnSelectNothing";
            buttonSelectNone.Click += onButtonSelectNoneClicked;

            resources.ApplyResources(buttonSelectionInvert, "btnInvertSelection");
            buttonSelectionInvert.Name = "btnInvertSelection";
            buttonSelectionInvert.Click += onButtonSelectionInvertClicked;

            resources.ApplyResources(buttonSelectAll, "btnSelectAll");
            buttonSelectAll.Name = "btnSelectAll";
            buttonSelectAll.Click += onButtonSelectAllClicked;

            resources.ApplyResources(lblHint, "lblHint");
            lblHint.Name = "lblHint";

            Controls.Add(groupBoxOptionsControlTools);
            Name = "ToolSettingsPage";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)groupBoxOptionsControlTools).EndInit();
            groupBoxOptionsControlTools.ResumeLayout(false);
            EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
