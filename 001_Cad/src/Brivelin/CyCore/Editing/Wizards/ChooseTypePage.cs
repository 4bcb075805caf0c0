using System;
using System.Resources;
using System.Windows.Forms;
using Brivelin.CyGUI.Base;

namespace Brivelin.CyCore.Editing.Wizards
{
	/// <summary>
	/// Wizard dialog page, selecting the data to check for.
	/// </summary>
	public class ChooseTypePage : CyWizardPage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ChooseTypePage"/> class.
		/// </summary>
		public ChooseTypePage()
		{
			InitializeComponent();
			// Checking or unchecking types in the tree counts as a page change.
			categoriesTree.CheckedTypesChanged += OnWizardPageChanged;
		}

		/// <summary>
		/// Called when the dialog page should be initialized.
		/// </summary>
		/// <param name="sender">The <see cref="ICyDialogPage"/> object that fires the event.</param>
		/// <param name="e">The <see cref="CyInitDialogEventArgs"/> instance containing the event data.</param>
		protected override void OnInitDialogPage(object sender, Brivelin.CyGUI.Base.CyInitDialogEventArgs e)
		{
			ChooseTypeData dialogData = Data as ChooseTypeData;
			if (dialogData != null)
			{
				// This is the only place where the data's type list reaches the tree.
				// UpdateDialogData moves no values either way.
				categoriesTree.CheckedTypes = dialogData.ObjectTypes;
			}
			base.OnInitDialogPage(sender, e);
		}

		/// <summary>
		/// Updates the displayed dialog data or the underlying CyDialogData object.
		/// </summary>
		/// <param name="updateDialogData">Flag set to <b>true</b> if the underlying CyDialogData object should be updated.</param>
		/// <returns>A combination of <see cref="UpdateDialogDataResult"/>.</returns>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// This guards against nested calls in the same way as ChooseScopePage.
			if (updatingDialogData)
				return UpdateDialogDataResult.NotUpdated;

			ChooseTypeData dialogData = Data as ChooseTypeData;

			if (dialogData == null)
				return UpdateDialogDataResult.NoData;

			updatingDialogData = true;

			UpdateDialogDataResult result;
			if (updateDialogData)
			{
				// No values are copied in either direction. The result only reports which
				// direction was asked for.
				result = UpdateDialogDataResult.DialogDataUpdated;
			}
			else
			{
				result = UpdateDialogDataResult.DialogUpdated;
			}

			updatingDialogData = false;
			return result;
		}

		#region Gui event handlers

		/// <summary>
		/// These three handlers are wired to the buttons in InitializeComponent and act only on the
		/// tree.
		/// </summary>
		private void OnSelectAll(Object sender, EventArgs e)
		{
			categoriesTree.SelectAll();
		}

		private void OnInvertSelection(Object sender, EventArgs e)
		{
			categoriesTree.SelectionInvert();
		}

		private void OnSelectNothing(Object sender, EventArgs e)
		{
			categoriesTree.SelectNone();
		}
		#endregion Gui event handlers

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="CyWizardPage"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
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

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseTypePage));
			this.btnSelectNothing = new System.Windows.Forms.Button();
			this.btnInvertSelection = new System.Windows.Forms.Button();
			this.btnSelectAll = new System.Windows.Forms.Button();
			this.categoriesTree = new Brivelin.CyCore.Controls.CategoriesTree();
			this.SuspendLayout();
			// 
			// btnSelectNothing
			// 
			resources.ApplyResources(this.btnSelectNothing, "btnSelectNothing");
			this.btnSelectNothing.Name = "btnSelectNothing";
			this.btnSelectNothing.Click += new System.EventHandler(this.OnSelectNothing);
			// 
			// btnInvertSelection
			// 
			resources.ApplyResources(this.btnInvertSelection, "btnInvertSelection");
			this.btnInvertSelection.Name = "btnInvertSelection";
			this.btnInvertSelection.Click += new System.EventHandler(this.OnInvertSelection);
			// 
			// btnSelectAll
			// 
			resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Click += new System.EventHandler(this.OnSelectAll);
			// 
			// categoriesTree
			// 
			this.categoriesTree.ExtendedCheckBoxes = true;
			resources.ApplyResources(this.categoriesTree, "categoriesTree");
			this.categoriesTree.Name = "categoriesTree";
			// 
			// ChooseTypePage
			// 
			this.Controls.Add(this.btnSelectNothing);
			this.Controls.Add(this.btnInvertSelection);
			this.Controls.Add(this.btnSelectAll);
			this.Controls.Add(this.categoriesTree);
			resources.ApplyResources(this, "$this");
			this.Name = "ChooseTypePage";
			this.ResumeLayout(false);

		}
		#endregion

		#region Fields

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnSelectNothing;
		private System.Windows.Forms.Button btnInvertSelection;
		private System.Windows.Forms.Button btnSelectAll;
		private Brivelin.CyCore.Controls.CategoriesTree categoriesTree;
		#endregion Fields
	}
}
