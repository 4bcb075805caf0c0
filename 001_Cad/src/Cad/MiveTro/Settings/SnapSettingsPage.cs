/*
 * Settings page that shows and edits a SnapSettings instance bound as the page's Data.
 * Construction takes one of two paths: with preInitialize it only reads its size and title from
 * resources and leaves control creation to PostInitialize, otherwise it builds the controls at
 * once. UpdateDialogData copies values between the checkboxes, the radius editor and the bound
 * SnapSettings, in the direction its argument selects. OnInitDialogPage hands the settings' type
 * list to the category tree, which the three selection buttons act on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Cad.CyCore.Controls;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;

namespace Cad.MiveTro.Settings
{
	public class SnapSettingsPage : CyUserDialogPage
	{
		/// <summary>
		/// Controls are built after base post-initialization. A page constructed with preInitialize
		/// true has no controls until this is called.
		/// </summary>
		public override void PostInitialize()
		{
			base.PostInitialize();
			InitializeComponent();
		}

		public SnapSettingsPage() : this(false)
		{
		}

		/// <summary>
		/// With preInitialize true, only the resource Size and Text are stored in inherited fields
		/// and no control is created. Without it, PostInitialize runs immediately.
		/// </summary>
		public SnapSettingsPage(bool preInitialize)
		{
			if (preInitialize)
			{
				preInitialized = true;
				ResourceManager resourceManager = new ResourceManager(typeof(SnapSettingsPage));
				preInitSize = (Size)resourceManager.GetObject("$this.Size");
				preInitText = resourceManager.GetString("$this.Text");
			}
			else
			{
				PostInitialize();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
			return;
		}

		private void btnSelectAll_Click(object sender, EventArgs e)
		{
			snapableObjectsTree.SelectAll();
		}

		private void btnSelectNothing_Click(object sender, EventArgs e)
		{
			snapableObjectsTree.SelectNone();
		}

		private void btnInvertSelection_Click(object sender, EventArgs e)
		{
			snapableObjectsTree.SelectionInvert();
		}

		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			// The tree receives the same TypeList object that the settings expose, assigned before
			// base initialization runs.
			SnapSettings snapSettings = Data as SnapSettings;
			if (snapSettings != null)
			{
				snapableObjectsTree.CheckedTypes = snapSettings.SnapableObjects;
			}
			base.OnInitDialogPage(sender, e);
			return;
		}

		/// <summary>
		/// An argument of false loads the controls from the bound SnapSettings, and true stores the
		/// control values back into it. A nested call during an update returns UpdatingData without
		/// doing anything, and an unbound page returns WithoutData.
		/// </summary>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			UpdateDialogDataResult result;
			if (updatingDialogData)
			{
				result = UpdateDialogDataResult.UpdatingData;
			}
			else
			{
				SnapSettings snapSettings = Data as SnapSettings;
				if (snapSettings == null)
				{
					result = UpdateDialogDataResult.WithoutData;
				}
				else
				{
					updatingDialogData = true;
					UpdateDialogDataResult updateDialogDataResult;
					if (!updateDialogData)
					{
						chkSnappingEnabled.Checked = snapSettings.Enabled;
						chkSnapLines.Checked = snapSettings.SnapLines;
						chkSnapLineEnds.Checked = snapSettings.SnapLineEndpoints;
						chkSnapHelperObjects.Checked = snapSettings.SnapHelperObjects;
						numSnapRadius.Value = (double)snapSettings.SnapRadius;
						updateDialogDataResult = UpdateDialogDataResult.Successful_WithData;
					}
					else
					{
						snapSettings.Enabled = chkSnappingEnabled.Checked;
						snapSettings.SnapLines = chkSnapLines.Checked;
						snapSettings.SnapLineEndpoints = chkSnapLineEnds.Checked;
						snapSettings.SnapHelperObjects = chkSnapHelperObjects.Checked;
						// This goes through the SnapRadius setter, so an editor value outside
						// 1..100 is clamped when stored.
						snapSettings.SnapRadius = (int)numSnapRadius.Value;
						updateDialogDataResult = UpdateDialogDataResult.Successful;
					}
					// This runs in both directions, so the mode group and the radius editor are
					// enabled exactly when snapping is checked.
					grpSnapModes.Enabled = chkSnappingEnabled.Checked;
					numSnapRadius.Enabled = chkSnappingEnabled.Checked;
					updatingDialogData = false;
					result = updateDialogDataResult;
				}
			}
			return result;
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SnapSettingsPage));
			this.grpSnapModes = new GroupBox();
			this.snapableObjectsTree = new CategoriesTree();
			this.chkSnapHelperObjects = new CheckBox();
			this.chkSnapLineEnds = new CheckBox();
			this.chkSnapLines = new CheckBox();
			this.btnSelectNothing = new Button();
			this.btnInvertSelection = new Button();
			this.btnSelectAll = new Button();
			this.chkSnappingEnabled = new CheckBox();
			this.lblSnapRadius = new Label();
			this.numSnapRadius = new NumericEditor();
			this.grpSnapModes.SuspendLayout();
			this.numSnapRadius.BeginInit();
			((ISupportInitialize)this).BeginInit();
			base.SuspendLayout();
			this.grpSnapModes.Controls.Add(this.snapableObjectsTree);
			this.grpSnapModes.Controls.Add(this.chkSnapHelperObjects);
			this.grpSnapModes.Controls.Add(this.chkSnapLineEnds);
			this.grpSnapModes.Controls.Add(this.chkSnapLines);
			this.grpSnapModes.Controls.Add(this.btnSelectNothing);
			this.grpSnapModes.Controls.Add(this.btnInvertSelection);
			this.grpSnapModes.Controls.Add(this.btnSelectAll);
			componentResourceManager.ApplyResources(this.grpSnapModes, "grpSnapModes");
			this.grpSnapModes.Name = "grpSnapModes";
			this.grpSnapModes.TabStop = false;
			this.snapableObjectsTree.ExtendedCheckBoxes = true;
			componentResourceManager.ApplyResources(this.snapableObjectsTree, "snapableObjectsTree");
			this.snapableObjectsTree.Name = "snapableObjectsTree";
			this.chkSnapHelperObjects.Checked = true;
			this.chkSnapHelperObjects.CheckState = CheckState.Checked;
			componentResourceManager.ApplyResources(this.chkSnapHelperObjects, "chkSnapHelperObjects");
			this.chkSnapHelperObjects.Name = "chkSnapHelperObjects";
			this.chkSnapLineEnds.Checked = true;
			this.chkSnapLineEnds.CheckState = CheckState.Checked;
			componentResourceManager.ApplyResources(this.chkSnapLineEnds, "chkSnapLineEnds");
			this.chkSnapLineEnds.Name = "chkSnapLineEnds";
			this.chkSnapLines.Checked = true;
			this.chkSnapLines.CheckState = CheckState.Checked;
			componentResourceManager.ApplyResources(this.chkSnapLines, "chkSnapLines");
			this.chkSnapLines.Name = "chkSnapLines";
			componentResourceManager.ApplyResources(this.btnSelectNothing, "btnSelectNothing");
			this.btnSelectNothing.Name = "btnSelectNothing";
			this.btnSelectNothing.Click += new EventHandler(this.btnSelectNothing_Click);
			componentResourceManager.ApplyResources(this.btnInvertSelection, "btnInvertSelection");
			this.btnInvertSelection.Name = "btnInvertSelection";
			this.btnInvertSelection.Click += new EventHandler(this.btnInvertSelection_Click);
			componentResourceManager.ApplyResources(this.btnSelectAll, "btnSelectAll");
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Click += new EventHandler(this.btnSelectAll_Click);
			this.chkSnappingEnabled.Checked = true;
			this.chkSnappingEnabled.CheckState = CheckState.Checked;
			componentResourceManager.ApplyResources(this.chkSnappingEnabled, "chkSnappingEnabled");
			this.chkSnappingEnabled.Name = "chkSnappingEnabled";
			componentResourceManager.ApplyResources(this.lblSnapRadius, "lblSnapRadius");
			this.lblSnapRadius.Name = "lblSnapRadius";
			this.numSnapRadius.BackColor = Color.Transparent;
			componentResourceManager.ApplyResources(this.numSnapRadius, "numSnapRadius");
			this.numSnapRadius.Name = "numSnapRadius";
			base.Controls.Add(this.numSnapRadius);
			base.Controls.Add(this.lblSnapRadius);
			base.Controls.Add(this.chkSnappingEnabled);
			base.Controls.Add(this.grpSnapModes);
			base.Name = "SnapSettingsPage";
			componentResourceManager.ApplyResources(this, "$this");
			this.grpSnapModes.ResumeLayout(false);
			this.numSnapRadius.EndInit();
			((ISupportInitialize)this).EndInit();
			base.ResumeLayout(false);
			return;
		}

		private IContainer components;

		private GroupBox grpSnapModes;

		private CheckBox chkSnapHelperObjects;

		private CheckBox chkSnapLineEnds;

		private CheckBox chkSnapLines;

		private Label lblSnapRadius;

		private Button btnSelectNothing;

		private Button btnInvertSelection;

		private Button btnSelectAll;

		private CheckBox chkSnappingEnabled;

		private NumericEditor numSnapRadius;

		private CategoriesTree snapableObjectsTree;
	}
}
