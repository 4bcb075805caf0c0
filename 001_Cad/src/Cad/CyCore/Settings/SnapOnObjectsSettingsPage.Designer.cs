using System;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;

using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyCore.Controls;

namespace Cad.CyCore.Settings
{
	public partial class SnapOnObjectsSettingsPage : CyUserDialogPage
	{
		public override void PostInitialize()
		{
			base.PostInitialize();
			InitializeComponent();
		}

		#region Designer components - variables definitions


		private CheckBox checkBoxEnableSnapping;
		private GroupBox groupBoxSnapModes;
		private Label snapRadiusLabel;
		private Button btnSelectNone;
		private Button btnSelectAll;
		private Button btnSelectInvert;
		private NumericEditor numericEditorSnapRadius;
		private CategoriesTree snapableObjectsTree;
		private NumericEditor searchRadiusEditor;
		private Label searchRadiusLabel;
		private IContainer components = null;

		#endregion
		#region Constructors


		public SnapOnObjectsSettingsPage() : this(false)
		{}

		public SnapOnObjectsSettingsPage(bool preInitialize)
		{
			if(preInitialize)
			{
				preInitialized = true;

				//We only need the size and text really
				ResourceManager rm = new ResourceManager(typeof(SnapOnObjectsSettingsPage));
				preInitSize = (Size)rm.GetObject("$this.Size");
				preInitText = rm.GetString("$this.Text");
				return;
			}//end if

			PostInitialize();
		}//end ctor

		#endregion
		#region Disposal


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}//end if
			
			base.Dispose( disposing );
		}//end Dispose(bool)
		#endregion
		#region Event handlers

		void btnSelectAll_Click(object sender, EventArgs e)
		{
			snapableObjectsTree.SelectAll();
		}//end btnSelectAll_Click

		void btnSelectNone_Click(object sender, EventArgs e)
		{
			snapableObjectsTree.SelectNone();
		}//end btnSelectNone_Click

		void btnSelectInvert_Click(object sender, EventArgs e)
		{
			snapableObjectsTree.SelectionInvert();
		}//end btnSelectInvert_Click

		#endregion
		#region Protected methods


		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			SnapOnObjectsSettings data = this.Data as SnapOnObjectsSettings;
			
			if(data != null)
			{				
				snapableObjectsTree.SupportedCategories = data.SnapableCategories;						
				snapableObjectsTree.CheckedTypes = data.SnapableObjects;
			}//end if
				
			this.snapableObjectsTree.Update();
			
			base.OnInitDialogPage(sender, e);
		}//end OnInitDialogPage

		/// <summary>
		/// Updates the UI with the data and vice versa
		/// </summary>
		/// <param name="updateDialogData">True - Update the data object with the UI data otherwise the other way around.</param>
		/// <returns>The outcome of the update.</returns>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			if(updatingDialogData)
				return UpdateDialogDataResult.NoAction;

			SnapOnObjectsSettings specificData = (this.Data as SnapOnObjectsSettings);
			if(specificData == null)
				return UpdateDialogDataResult.Error;

			updatingDialogData = true;
			
			UpdateDialogDataResult result;
			
			if(!updateDialogData)
			{
				this.checkBoxEnableSnapping.Checked = specificData.Enabled;
				this.numericEditorSnapRadius.Value = specificData.SnapRadius;			
				this.searchRadiusEditor.Value = specificData.SearchRadius;			

				result = UpdateDialogDataResult.ReadSuccess;
			}//end if
			else
			{
				specificData.Enabled = this.checkBoxEnableSnapping.Checked;
				specificData.SnapRadius = (int)this.numericEditorSnapRadius.Value;		
				specificData.SearchRadius = (int)this.searchRadiusEditor.Value;		

				result = UpdateDialogDataResult.WriteSuccess;
			}//end else

			this.groupBoxSnapModes.Enabled = this.checkBoxEnableSnapping.Checked;
			this.numericEditorSnapRadius.Enabled = this.checkBoxEnableSnapping.Checked;
						
			updatingDialogData = false;

			return result;
		}//end UpdateDialogData

		#endregion
		#region Designer code


		#region InitializeComponent()
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapOnObjectsSettingsPage));
			
			this.groupBoxSnapModes = new GroupBox();
			this.snapableObjectsTree = new CategoriesTree();
			this.btnSelectNone = new Button();
			this.btnSelectInvert = new Button();
			this.btnSelectAll = new Button();
			
			this.checkBoxEnableSnapping = new CheckBox();
			this.snapRadiusLabel = new Label();
			this.numericEditorSnapRadius = new NumericEditor();
			this.searchRadiusEditor = new NumericEditor();
			this.searchRadiusLabel = new Label();
			
			this.groupBoxSnapModes.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericEditorSnapRadius)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.searchRadiusEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();

			// groupBoxSnapModes
			this.groupBoxSnapModes.Controls.Add(this.snapableObjectsTree);
			this.groupBoxSnapModes.Controls.Add(this.btnSelectNone);
			this.groupBoxSnapModes.Controls.Add(this.btnSelectInvert);
			this.groupBoxSnapModes.Controls.Add(this.btnSelectAll);
			resources.ApplyResources(this.groupBoxSnapModes, "grpSnapModes");
			this.groupBoxSnapModes.Name = "grpSnapModes";
			this.groupBoxSnapModes.TabStop = false;

			// snapableObjectsTree
			this.snapableObjectsTree.ExtendedCheckBoxes = true;
			resources.ApplyResources(this.snapableObjectsTree, "snapableObjectsTree");
			this.snapableObjectsTree.Name = "snapableObjectsTree";

			// btnSelectNone
			resources.ApplyResources(this.btnSelectNone, "btnSelectNothing");
			this.btnSelectNone.Name = "btnSelectNothing";
			this.btnSelectNone.Click += this.btnSelectNone_Click;

			// btnSelectInvert
			resources.ApplyResources(this.btnSelectInvert, "btnInvertSelection");
			this.btnSelectInvert.Name = "btnInvertSelection";
			this.btnSelectInvert.Click += this.btnSelectInvert_Click;

			// btnSelectAll
			resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Click += this.btnSelectAll_Click;

			// checkBoxEnableSnapping
			this.checkBoxEnableSnapping.Checked = true;
			this.checkBoxEnableSnapping.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.checkBoxEnableSnapping, "chkSnappingEnabled");
			this.checkBoxEnableSnapping.Name = "chkSnappingEnabled";

			// snapRadiusLabel
			resources.ApplyResources(this.snapRadiusLabel, "lblSnapRadius");
			this.snapRadiusLabel.Name = "lblSnapRadius";

			// numericEditorSnapRadius
			this.numericEditorSnapRadius.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numericEditorSnapRadius, "numSnapRadius");
			this.numericEditorSnapRadius.Name = "numSnapRadius";

			// searchRadiusEditor
			this.searchRadiusEditor.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.searchRadiusEditor, "numSearchRadius");
			this.searchRadiusEditor.MaxValue = 3000;
			this.searchRadiusEditor.Name = "numSearchRadius";

			// searchRadiusLabel
			resources.ApplyResources(this.searchRadiusLabel, "lblSearchRadius");
			this.searchRadiusLabel.Name = "lblSearchRadius";

			// SnapOnObjectsSettingsPage
			this.Controls.Add(this.searchRadiusEditor);
			this.Controls.Add(this.searchRadiusLabel);
			this.Controls.Add(this.numericEditorSnapRadius);
			this.Controls.Add(this.snapRadiusLabel);
			this.Controls.Add(this.checkBoxEnableSnapping);
			this.Controls.Add(this.groupBoxSnapModes);
			this.Name = "SnapOnObjectsSettingsPage";
			resources.ApplyResources(this, "$this");

			this.groupBoxSnapModes.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericEditorSnapRadius)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.searchRadiusEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#endregion
	}//end class SnapOnObjectsSettingsPage
}//end namespace
