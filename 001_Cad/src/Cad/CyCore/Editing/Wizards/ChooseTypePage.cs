using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Cad.CyGUI.Base;

namespace Cad.CyCore.Editing.Wizards
{
	/// <summary>
	/// A wizard page for choosing the object types to take into account.
	/// </summary>
	public class ChooseTypePage : CyWizardPage
	{
		#region Data fields

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnSelectNothing;
		private System.Windows.Forms.Button btnInvertSelection;
		private System.Windows.Forms.Button btnSelectAll;
		private Cad.CyCore.Controls.CategoriesTree categoriesTree;

		#endregion

		#region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ChooseTypePage"/> class.
        /// </summary>
        public ChooseTypePage()
        {
            InitializeComponent();

            // Changes to the checked types in the tree mark the page as changed.
            this.categoriesTree.CheckedTypesChanged += new EventHandler(this.OnWizardPageChanged);
        }

		#endregion

		#region Overriden methods

		/// <summary>
		/// Called on page initializing.
		/// </summary>
		/// <param name="sender">The object that raised the event.</param>
		/// <param name="e">The event data.</param>
		protected override void OnInitDialogPage(Object sender, CyInitDialogEventArgs e)
		{
			ChooseTypeData data = this.Data as ChooseTypeData;
			if (data != null)
			{
                // The tree is given the data's TypeList before the base initialisation runs.
                this.categoriesTree.CheckedTypes = data.ObjectTypes;
			}
			base.OnInitDialogPage(sender, e);
		}

		/// <summary>
		/// Transfers the dialog data between data list from CADEMIA and GUI of the dialog page.
		/// </summary>
		/// <param name="updateDialogData">A value indicating whether to perform transfer from
		/// PowerDialog to data list (<c>true</c>) or from data list to PowerDialog (<c>false</c>).</param>
		/// <returns>Returns an <see cref="T:CyGUI.Base.UpdateDialogDataResult"/> value indicating if the data transfer
		/// between data list and dialog has been updated successfully.</returns>
		protected override UpdateDialogDataResult UpdateDialogData(Boolean updateDialogData)
		{
			// Neither direction copies any values here; only the result code differs. The types
			// reach the tree only through OnInitDialogPage.
			if (this.updatingDialogData)
				return UpdateDialogDataResult.NoChange;

            ChooseTypeData data = this.Data as ChooseTypeData;
            if (data == null)
                return UpdateDialogDataResult.Error;
			this.updatingDialogData = true;

            UpdateDialogDataResult result;
			if (updateDialogData)
			{
				result = UpdateDialogDataResult.UpdatedValue;
			}
			else
			{
				result = UpdateDialogDataResult.UpdatedGUI;
			}
			this.updatingDialogData = false;

			return result;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the component or its child components and optionally releases the
		/// managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources;
		/// <c>false</c> to release only unmanaged resources</param>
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

		/// <summary>
		/// These buttons act only on the tree. The data changes only through what the tree does
		/// with its checked types.
		/// </summary>
		private void btnSelectAll_Click(Object sender, EventArgs e)
		{
			this.categoriesTree.SelectAll();
		}

		private void btnSelectNothing_Click(Object sender, EventArgs e)
		{
			this.categoriesTree.SelectNone();
		}

		private void btnInvertSelection_Click(Object sender, EventArgs e)
		{
			this.categoriesTree.SelectionInvert();
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseTypePage));
			this.btnSelectNothing = new System.Windows.Forms.Button();
			this.btnInvertSelection = new System.Windows.Forms.Button();
			this.btnSelectAll = new System.Windows.Forms.Button();
			this.categoriesTree = new Cad.CyCore.Controls.CategoriesTree();
			this.SuspendLayout();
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
	}
}
