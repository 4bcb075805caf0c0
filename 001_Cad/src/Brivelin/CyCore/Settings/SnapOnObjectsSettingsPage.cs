/*
 * Edits snap-on-objects settings: an enable checkbox, snap and search radius editors, and a
 * category tree of snapable types. The constructor either runs PostInitialize at once or, when
 * pre-initializing, only reads the page size and caption from the resources and marks the
 * instance. OnInitDialogPage loads the tree with the categories and checked types from
 * SnapOnObjectsSettings. UpdateDialogData copies Enabled and both radii between the settings and
 * the controls in either direction, then enables or disables parts of the page to match the
 * checkbox.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Brivelin.CyCore.Collections;
using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Configuration;
using Brivelin.CyCore.Controls;
using Brivelin.CyGUI.Controls;

namespace Brivelin.CyCore.Settings
{
	/// <summary>
	/// Represents the editor page for dialog data in the context of the <see cref="SnapOnObjectsSettings"/> class.
	/// </summary>
	public class SnapOnObjectsSettingsPage : CyUserDialogPage
	{
		/// <summary>
		/// Chaining with false makes PostInitialize run during construction.
		/// </summary>
		public SnapOnObjectsSettingsPage():this(false) {}

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SnapOnObjectsSettingsPage"/> class.
		/// </summary>
		/// <param name="preInitialize">if set to true the call of <see cref="CyUserDialogPage.PostInitialize"/>
		/// must be done later because this was already completed</param>
		public SnapOnObjectsSettingsPage(bool preInitialize)
		{
			// With preInitialize true, PostInitialize is not called here; only the "$this.Size"
			// and "$this.Text" resource entries are kept in preInitSize and preInitText.
			if (preInitialize)
			{
				// A later instance creation used the pre initialized instance as template.
				this.preInitialized = true;
				ResourceManager resources = new ResourceManager(typeof(SnapOnObjectsSettingsPage));
				this.preInitSize = (Size)resources.GetObject("$this.Size");
				this.preInitText = resources.GetString("$this.Text");
			}
			else
			{
				PostInitialize();
			}
		}

		#endregion
		#region Dispose

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The three selection handlers, wired to the buttons in InitializeComponent, only forward
		/// to the category tree and do not touch the settings.
		/// </summary>
		private void OnSelectAll(object sender, System.EventArgs e)
		{
			snapableObjectsTree.SelectAll();
		}

		private void OnSelectNone(object sender, System.EventArgs e)
		{
			snapableObjectsTree.SelectNone();
		}

		private void OnSelectionInvert(object sender, System.EventArgs e)
		{
			snapableObjectsTree.SelectionInvert();
		}

		#endregion

		#region CyDialogPage overrides

		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			SnapOnObjectsSettings settings = Data as SnapOnObjectsSettings;
			if (settings != null)
			{
				// SnapableCategories is a static list that SnapOnObjectsSettings.ReadDefaults
				// builds on its first call, so it stays null until ReadDefaults has run.
				snapableObjectsTree.SupportedCategories = settings.SnapableCategories;
				snapableObjectsTree.CheckedTypes = settings.SnapableObjects;
			}

			// Update runs even when Data is not a SnapOnObjectsSettings.
			snapableObjectsTree.Update();

			base.OnInitDialogPage(sender, e);
		}

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			if (updatingDialogData)
				return UpdateDialogDataResult.Undefined;
			SnapOnObjectsSettings settings = Data as SnapOnObjectsSettings;
			if (null == settings)
				return UpdateDialogDataResult.BadDataObject;

			updatingDialogData = true;
			UpdateDialogDataResult result;
			if (!updateDialogData)
			{
				enableSnappingCheckBox.Checked = settings.Enabled;
				snapRadiusNumericEditor.Value = settings.SnapRadius;
				searchRadiusNumericEditor.Value = settings.SearchRadius;

				result = UpdateDialogDataResult.DialogDataToUi;
			}
			else
			{
				settings.Enabled = enableSnappingCheckBox.Checked;
				// The property setters clamp the values, so 0 from the snap editor is stored as 1,
				// and 3000 from the search editor (MaxValue 3000) is stored as 500.
				settings.SnapRadius = (int)snapRadiusNumericEditor.Value;
				settings.SearchRadius = (int)searchRadiusNumericEditor.Value;

				result = UpdateDialogDataResult.UiToDialogData;
			}
			// This runs after either direction, so clearing the checkbox disables the group box
			// with the tree and its three buttons, and also the snap-radius editor; the
			// search-radius editor is not changed.
			snappingGroupBox.Enabled = enableSnappingCheckBox.Checked;
			snapRadiusNumericEditor.Enabled = enableSnappingCheckBox.Checked;
			updatingDialogData = false;

			return result;
		}

		#endregion

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapOnObjectsSettingsPage));
			this.snappingGroupBox = new System.Windows.Forms.GroupBox();
			this.snapableObjectsTree = new Brivelin.CyCore.Controls.CategoriesTree();
			this.selectNoneButton = new System.Windows.Forms.Button();
			this.invertSelectionButton = new System.Windows.Forms.Button();
			this.selectAllButton = new System.Windows.Forms.Button();
			this.enableSnappingCheckBox = new System.Windows.Forms.CheckBox();
			this.snapRadiusLabel = new System.Windows.Forms.Label();
			this.snapRadiusNumericEditor = new Brivelin.CyGUI.Controls.NumericEditor();
			this.searchRadiusNumericEditor = new Brivelin.CyGUI.Controls.NumericEditor();
			this.searchRadiusLabel = new System.Windows.Forms.Label();
			this.snappingGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.snapRadiusNumericEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.searchRadiusNumericEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// grpSnapModes
			// 
			this.snappingGroupBox.Controls.Add(this.snapableObjectsTree);
			this.snappingGroupBox.Controls.Add(this.selectNoneButton);
			this.snappingGroupBox.Controls.Add(this.invertSelectionButton);
			this.snappingGroupBox.Controls.Add(this.selectAllButton);
			resources.ApplyResources(this.snappingGroupBox, "grpSnapModes");
			this.snappingGroupBox.Name = "grpSnapModes";
			this.snappingGroupBox.TabStop = false;
			// 
			// snapableObjectsTree
			// 
			this.snapableObjectsTree.ExtendedCheckBoxes = true;
			resources.ApplyResources(this.snapableObjectsTree, "snapableObjectsTree");
			this.snapableObjectsTree.Name = "snapableObjectsTree";
			// 
			// btnSelectNothing
			// 
			resources.ApplyResources(this.selectNoneButton, "btnSelectNothing");
			this.selectNoneButton.Name = "btnSelectNothing";
			this.selectNoneButton.Click += new System.EventHandler(this.OnSelectNone);
			// 
			// btnInvertSelection
			// 
			resources.ApplyResources(this.invertSelectionButton, "btnInvertSelection");
			this.invertSelectionButton.Name = "btnInvertSelection";
			this.invertSelectionButton.Click += new System.EventHandler(this.OnSelectionInvert);
			// 
			// btnSelectAll
			// 
			resources.ApplyResources(this.selectAllButton, "btnSelectAll");
			this.selectAllButton.Name = "btnSelectAll";
			this.selectAllButton.Click += new System.EventHandler(this.OnSelectAll);
			// 
			// chkSnappingEnabled
			// 
			this.enableSnappingCheckBox.Checked = true;
			this.enableSnappingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.enableSnappingCheckBox, "chkSnappingEnabled");
			this.enableSnappingCheckBox.Name = "chkSnappingEnabled";
			// 
			// lblSnapRadius
			// 
			resources.ApplyResources(this.snapRadiusLabel, "lblSnapRadius");
			this.snapRadiusLabel.Name = "lblSnapRadius";
			// 
			// numSnapRadius
			// 
			this.snapRadiusNumericEditor.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.snapRadiusNumericEditor, "numSnapRadius");
			this.snapRadiusNumericEditor.Name = "numSnapRadius";
			// 
			// numSearchRadius
			// 
			this.searchRadiusNumericEditor.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.searchRadiusNumericEditor, "numSearchRadius");
			this.searchRadiusNumericEditor.MaxValue = 3000;
			this.searchRadiusNumericEditor.Name = "numSearchRadius";
			// 
			// lblSearchRadius
			// 
			resources.ApplyResources(this.searchRadiusLabel, "lblSearchRadius");
			this.searchRadiusLabel.Name = "lblSearchRadius";
			// 
			// SnapOnObjectsSettingsPage
			// 
			this.Controls.Add(this.searchRadiusNumericEditor);
			this.Controls.Add(this.searchRadiusLabel);
			this.Controls.Add(this.snapRadiusNumericEditor);
			this.Controls.Add(this.snapRadiusLabel);
			this.Controls.Add(this.enableSnappingCheckBox);
			this.Controls.Add(this.snappingGroupBox);
			this.Name = "SnapOnObjectsSettingsPage";
			resources.ApplyResources(this, "$this");
			this.snappingGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.snapRadiusNumericEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.searchRadiusNumericEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.CheckBox enableSnappingCheckBox;
		private System.Windows.Forms.GroupBox snappingGroupBox;
		private System.Windows.Forms.Label snapRadiusLabel;
		private System.Windows.Forms.Button selectNoneButton;
		private System.Windows.Forms.Button selectAllButton;
		private System.Windows.Forms.Button invertSelectionButton;
		private Brivelin.CyGUI.Controls.NumericEditor snapRadiusNumericEditor;
		private CategoriesTree snapableObjectsTree;
		private NumericEditor searchRadiusNumericEditor;
		private System.Windows.Forms.Label searchRadiusLabel;

		#endregion
	}
}
