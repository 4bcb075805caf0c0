/*
 * Binds a SelectionSettings object to a settings page for colors, radius, transparency, frame
 * selection mode, hook appearance and selectable object categories. UpdateDialogData copies values
 * in both directions, and its boolean argument picks the direction. OnInitDialogPage fills the
 * hook type list and the category tree before the base call runs. The controls exist only after
 * InitializeComponent, so a page built with preInitialize true has no controls until
 * PostInitialize is called.
 */
using System;
using System.Text;
using System.Drawing;
using System.Data;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;

using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyUtil.Configuration;
using Cad.CyGUI.Controls.ColorSelection;


using Infragistics.Win.UltraWinEditors;
using Cad.CyCore.Resources;


namespace Cad.CyCore.Settings
{
	public class SelectionSettingsPage : CyUserDialogPage
	{
		public override void PostInitialize()
		{
			base.PostInitialize();
			InitializeComponent();
		}

		#region Konstruktor(en)

		public SelectionSettingsPage() : this(false) {}
		/// <summary>
		/// With preInitialize true, only the page size and caption are read from the resources and
		/// the constructor returns, so no child controls are created yet. The caller must call
		/// PostInitialize before the page is shown or bound.
		/// </summary>
		public SelectionSettingsPage(bool preInitialize)
		{
			if(preInitialize)
			{
				preInitialized = true;
				ResourceManager resManager = new ResourceManager(typeof(SelectionSettingsPage));
				preInitSize = (Size)resManager.GetObject("$this.Size");
				preInitText = resManager.GetString("$this.Text");
				return;
			}

			PostInitialize();
		}
		#endregion



		#region Dispose

		/// <summary>
		/// The container created in InitializeComponent is disposed only on an explicit dispose. A
		/// pre-initialized page that never ran PostInitialize has a null container, and that case
		/// is skipped.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows-Formular-Designer generierter Code
		IContainer components;

		private GroupBox grpSelectableObjects;
		private Label lblFrameSelect1;
		private Label lblFrameSelect2;
		private Button btnSelectNothing;
		private Button btnInvertSelection;
		private Button btnSelectAll;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optFrameSelection;
		private Cad.CyCore.Controls.CategoriesTree selectableCategoriesTree;

		private GroupBox grpSelection;
		private ColorSelector colSelectionColor;
		private GroupBox grpHooks;
		private NumericEditor numSelectionRadius;
		private Label lblSelectionRadius;
		private NumericEditor numHookSize;
		private Label lblHookSize;
		private ColorSelector colHookColor;
		private CheckBox chkFillHooks;
		private Label lblHookType;
		private ComboBox cboHookTypes;
		private Panel panelAdvancedSelection;
		private NumericEditor numSelectionTransparency;
		private Label lblSelectionTransparency;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectionSettingsPage));
			this.optFrameSelection = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.lblFrameSelect2 = new System.Windows.Forms.Label();
			this.lblFrameSelect1 = new System.Windows.Forms.Label();
			this.grpSelectableObjects = new System.Windows.Forms.GroupBox();
			this.btnSelectNothing = new System.Windows.Forms.Button();
			this.btnInvertSelection = new System.Windows.Forms.Button();
			this.btnSelectAll = new System.Windows.Forms.Button();
			this.selectableCategoriesTree = new Cad.CyCore.Controls.CategoriesTree();
			this.grpSelection = new System.Windows.Forms.GroupBox();
			this.numSelectionTransparency = new Cad.CyGUI.Controls.NumericEditor();
			this.lblSelectionTransparency = new System.Windows.Forms.Label();
			this.numSelectionRadius = new Cad.CyGUI.Controls.NumericEditor();
			this.lblSelectionRadius = new System.Windows.Forms.Label();
			this.colSelectionColor = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
			this.grpHooks = new System.Windows.Forms.GroupBox();
			this.panelAdvancedSelection = new System.Windows.Forms.Panel();
			this.chkFillHooks = new System.Windows.Forms.CheckBox();
			this.lblHookType = new System.Windows.Forms.Label();
			this.cboHookTypes = new System.Windows.Forms.ComboBox();
			this.numHookSize = new Cad.CyGUI.Controls.NumericEditor();
			this.lblHookSize = new System.Windows.Forms.Label();
			this.colHookColor = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
			((System.ComponentModel.ISupportInitialize)(this.optFrameSelection)).BeginInit();
			this.grpSelectableObjects.SuspendLayout();
			this.grpSelection.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numSelectionTransparency)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numSelectionRadius)).BeginInit();
			this.grpHooks.SuspendLayout();
			this.panelAdvancedSelection.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numHookSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// optFrameSelection
			// 
			this.optFrameSelection.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			valueListItem1.DataValue = "WithinFrame";
			resources.ApplyResources(valueListItem1, "valueListItem1");
			valueListItem1.ForceApplyResources = "";
			valueListItem2.DataValue = "HitByFrame";
			resources.ApplyResources(valueListItem2, "valueListItem2");
			valueListItem2.ForceApplyResources = "";
			this.optFrameSelection.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
			this.optFrameSelection.ItemSpacingVertical = 2;
			resources.ApplyResources(this.optFrameSelection, "optFrameSelection");
			this.optFrameSelection.Name = "optFrameSelection";
			// 
			// lblFrameSelect2
			// 
			resources.ApplyResources(this.lblFrameSelect2, "lblFrameSelect2");
			this.lblFrameSelect2.Name = "lblFrameSelect2";
			// 
			// lblFrameSelect1
			// 
			resources.ApplyResources(this.lblFrameSelect1, "lblFrameSelect1");
			this.lblFrameSelect1.Name = "lblFrameSelect1";
			// 
			// grpSelectableObjects
			// 
			this.grpSelectableObjects.Controls.Add(this.btnSelectNothing);
			this.grpSelectableObjects.Controls.Add(this.btnInvertSelection);
			this.grpSelectableObjects.Controls.Add(this.btnSelectAll);
			this.grpSelectableObjects.Controls.Add(this.selectableCategoriesTree);
			resources.ApplyResources(this.grpSelectableObjects, "grpSelectableObjects");
			this.grpSelectableObjects.Name = "grpSelectableObjects";
			this.grpSelectableObjects.TabStop = false;
			// 
			// btnSelectNothing
			// 
			resources.ApplyResources(this.btnSelectNothing, "btnSelectNothing");
			this.btnSelectNothing.Name = "btnSelectNothing";
			this.btnSelectNothing.Click += new EventHandler(this.btnSelectNothing_Click);
			// 
			// btnInvertSelection
			// 
			resources.ApplyResources(this.btnInvertSelection, "btnInvertSelection");
			this.btnInvertSelection.Name = "btnInvertSelection";
			this.btnInvertSelection.Click += new EventHandler(this.btnInvertSelection_Click);
			// 
			// btnSelectAll
			// 
			resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Click += new EventHandler(this.btnSelectAll_Click);
			// 
			// selectableCategoriesTree
			// 
			this.selectableCategoriesTree.ExtendedCheckBoxes = true;
			resources.ApplyResources(this.selectableCategoriesTree, "selectableCategoriesTree");
			this.selectableCategoriesTree.Name = "selectableCategoriesTree";
			// 
			// grpSelection
			// 
			this.grpSelection.Controls.Add(this.numSelectionTransparency);
			this.grpSelection.Controls.Add(this.lblSelectionTransparency);
			this.grpSelection.Controls.Add(this.numSelectionRadius);
			this.grpSelection.Controls.Add(this.lblSelectionRadius);
			this.grpSelection.Controls.Add(this.colSelectionColor);
			resources.ApplyResources(this.grpSelection, "grpSelection");
			this.grpSelection.Name = "grpSelection";
			this.grpSelection.TabStop = false;
			// 
			// numSelectionTransparency
			// 
			this.numSelectionTransparency.BackColor = System.Drawing.Color.Transparent;
			this.numSelectionTransparency.LabelWidth = 16;
			resources.ApplyResources(this.numSelectionTransparency, "numSelectionTransparency");
			this.numSelectionTransparency.MaxValue = 0.9D;
			this.numSelectionTransparency.Name = "numSelectionTransparency";
			this.numSelectionTransparency.Value = 0D;
			this.numSelectionTransparency.ValueType = Cad.CyGUI.Controls.NumericValueType.Double;
			// 
			// lblSelectionTransparency
			// 
			resources.ApplyResources(this.lblSelectionTransparency, "lblSelectionTransparency");
			this.lblSelectionTransparency.Name = "lblSelectionTransparency";
			// 
			// numSelectionRadius
			// 
			this.numSelectionRadius.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numSelectionRadius, "numSelectionRadius");
			this.numSelectionRadius.Name = "numSelectionRadius";
			// 
			// lblSelectionRadius
			// 
			resources.ApplyResources(this.lblSelectionRadius, "lblSelectionRadius");
			this.lblSelectionRadius.Name = "lblSelectionRadius";
			// 
			// colSelectionColor
			// 
			this.colSelectionColor.Color = System.Drawing.Color.White;
			resources.ApplyResources(this.colSelectionColor, "colSelectionColor");
			this.colSelectionColor.Name = "colSelectionColor";
			// 
			// grpHooks
			// 
			this.grpHooks.Controls.Add(this.panelAdvancedSelection);
			this.grpHooks.Controls.Add(this.numHookSize);
			this.grpHooks.Controls.Add(this.lblHookSize);
			this.grpHooks.Controls.Add(this.colHookColor);
			resources.ApplyResources(this.grpHooks, "grpHooks");
			this.grpHooks.Name = "grpHooks";
			this.grpHooks.TabStop = false;
			// 
			// panelAdvancedSelection
			// 
			this.panelAdvancedSelection.Controls.Add(this.chkFillHooks);
			this.panelAdvancedSelection.Controls.Add(this.lblHookType);
			this.panelAdvancedSelection.Controls.Add(this.cboHookTypes);
			resources.ApplyResources(this.panelAdvancedSelection, "panelAdvancedSelection");
			this.panelAdvancedSelection.Name = "panelAdvancedSelection";
			// 
			// chkFillHooks
			// 
			resources.ApplyResources(this.chkFillHooks, "chkFillHooks");
			this.chkFillHooks.Name = "chkFillHooks";
			this.chkFillHooks.UseVisualStyleBackColor = true;
			// 
			// lblHookType
			// 
			resources.ApplyResources(this.lblHookType, "lblHookType");
			this.lblHookType.Name = "lblHookType";
			// 
			// cboHookTypes
			// 
			this.cboHookTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboHookTypes.FormattingEnabled = true;
			resources.ApplyResources(this.cboHookTypes, "cboHookTypes");
			this.cboHookTypes.Name = "cboHookTypes";
			// 
			// numHookSize
			// 
			this.numHookSize.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numHookSize, "numHookSize");
			this.numHookSize.Name = "numHookSize";
			// 
			// lblHookSize
			// 
			resources.ApplyResources(this.lblHookSize, "lblHookSize");
			this.lblHookSize.Name = "lblHookSize";
			// 
			// colHookColor
			// 
			this.colHookColor.Color = System.Drawing.Color.White;
			resources.ApplyResources(this.colHookColor, "colHookColor");
			this.colHookColor.Name = "colHookColor";
			// 
			// SelectionSettingsPage
			// 
			this.Controls.Add(this.grpHooks);
			this.Controls.Add(this.grpSelection);
			this.Controls.Add(this.grpSelectableObjects);
			this.Controls.Add(this.lblFrameSelect1);
			this.Controls.Add(this.optFrameSelection);
			this.Controls.Add(this.lblFrameSelect2);
			this.Name = "SelectionSettingsPage";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.optFrameSelection)).EndInit();
			this.grpSelectableObjects.ResumeLayout(false);
			this.grpSelection.ResumeLayout(false);
			this.grpSelection.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numSelectionTransparency)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numSelectionRadius)).EndInit();
			this.grpHooks.ResumeLayout(false);
			this.grpHooks.PerformLayout();
			this.panelAdvancedSelection.ResumeLayout(false);
			this.panelAdvancedSelection.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numHookSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Ereignisbehandlungsroutinen

		private void btnSelectAll_Click(object sender, EventArgs e)
		{
			selectableCategoriesTree.SelectAll();
		}

		private void btnSelectNothing_Click(object sender, EventArgs e)
		{
			selectableCategoriesTree.SelectNone();
		}

		private void btnInvertSelection_Click(object sender, EventArgs e)
		{
			selectableCategoriesTree.SelectionInvert();
		}
		#endregion

		#region "Abstracte Methoden überschrieben - DialogData"

		/// <summary>
		/// False copies settings into the controls and true copies the controls back into settings.
		/// The updatingDialogData flag makes a nested call, for example one raised by a control
		/// change during the copy, return Unchanged. The finally block clears the flag even when a
		/// control throws.
		/// </summary>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			if(updatingDialogData) return UpdateDialogDataResult.Unchanged;

			SelectionSettings settings = Data as SelectionSettings;

			if(settings == null) return UpdateDialogDataResult.SourceIsNull;

			updatingDialogData = true;

			try
			{
				if(!updateDialogData)
				{
					//data -> dialog
					colSelectionColor.Color = settings.SelectionColor;

					numSelectionRadius.Value = settings.SelectionRadius;
					
					// The raw enum value is compared with zero. Zero selects the first option and
					// any other frame type selects the second. On the way back, index 0 becomes
					// CompleteInFrame and every other index becomes HitByFrame.
					if((int)settings.FrameSelection == 0)
					{
						optFrameSelection.CheckedIndex = 0; 
					}
					else
					{
						optFrameSelection.CheckedIndex = 1; 
					}
					colHookColor.Color = settings.HookColor;
					numHookSize.Value = settings.HookSize;
					chkFillHooks.Checked = settings.FillHooks;

					// The enum value is used directly as a list index, so it must be below the
					// number of items added in OnInitDialogPage. Otherwise the ComboBox throws
					// ArgumentOutOfRangeException.
					cboHookTypes.SelectedIndex = (int)(settings.HookType);

					numSelectionTransparency.Value = settings.SelectionTransparency;

					return UpdateDialogDataResult.DataTraslatedToDialog;
				}
				else
				{
					//dialog -> data
					settings.SelectionColor = colSelectionColor.Color;
					settings.SelectionTransparency = numSelectionTransparency.Value;
					// The cast truncates toward zero: an editor value of 4.7 is stored as radius
					// 4. Hook size below is truncated the same way.
					settings.SelectionRadius = (int)numSelectionRadius.Value;

					if(optFrameSelection.CheckedIndex == 0) 
					{
						settings.FrameSelection = SelectionSettings.FrameSelectionType.CompleteInFrame;
					}
					else
					{
						settings.FrameSelection = SelectionSettings.FrameSelectionType.HitByFrame;						
					}
					settings.HookColor = colHookColor.Color;
					settings.HookSize = (int)(numHookSize.Value);
					// The combo index is cast back to HookType. This gives the right member only
					// while the enum values run 0, 1, 2 in the order Enum.GetNames returns them.
					settings.HookType = (HookType)cboHookTypes.SelectedIndex;
					settings.FillHooks = chkFillHooks.Checked;

					return UpdateDialogDataResult.DataTraslatedFromDialog;

				}

			}
			finally
			{
				updatingDialogData = false;
			}
		}
		#endregion

		#region "Abstracte Methoden überschrieben"

		/// <summary>
		/// The tree receives the settings' selectable object list itself, not a copy made here.
		/// With no SelectionSettings bound, the tree is left unchanged.
		/// </summary>
		protected override void OnInitDialogPage(object sender, Cad.CyGUI.Base.CyInitDialogEventArgs e)
		{
			#region "Kategorien der anwählbaren Objekte initialisieren"
			SelectionSettings settings = Data as SelectionSettings;

			if(settings != null)
				selectableCategoriesTree.CheckedTypes = settings.SelectableObjectsList;
			
			#endregion

			#region "HookTypes ComboBox initialisieren"
			// Enum.GetNames returns the names in value order, so item i is the localized text for
			// the i-th HookType value. The resource key is "HookType" followed by the member name.
			foreach (string hookTypeName in System.Enum.GetNames(typeof(HookType)))
			{
				cboHookTypes.Items.Add(ResourceHelper.GetString("HookType" + hookTypeName));
			}
			#endregion

			base.OnInitDialogPage(sender, e);
		}
		#endregion

	}//SelectionSettingsPage 
}//Cad.CyCore.Settings
