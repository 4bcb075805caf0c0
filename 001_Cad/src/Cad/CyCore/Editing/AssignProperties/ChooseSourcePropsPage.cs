using Cad.CyUtil;
using Cad.CyCore.Collections;
using Cad.CyGUI.Base;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace Cad.CyCore.Editing.AssignProperties
{
	/// <summary>
	/// This class provides a wizard page for choosing source or target objects with its properties.
	/// </summary>
	public class ChooseSourcePropsPage : CyWizardPage
	{
		#region Form Fields

		private System.ComponentModel.IContainer components = null;

		private AssignablePropertyInfoTree propertyInfoTree;
		private Panel optionsPanel;

		#endregion
		#region Constructor

		public ChooseSourcePropsPage()
		{
			InitializeComponent();
		}

		#endregion
		#region Protected Overriden Methods

		/// <see cref="CyDialogPanel.UpdateDialogData"/>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// Do not update recursively.
			if (updatingDialogData)
				return UpdateDialogDataResult.Unchanged;

			ChooseSourcePropsData data = Data as ChooseSourcePropsData;
			if (data == null)
				return UpdateDialogDataResult.DataIsNull;

			// Do not update recursively.
			updatingDialogData = true;

			// The method UpdateDialogData may be called also just only to clear the error provider.
			UpdateDialogDataResult result;
			// Nothing is read back from the tree here, yet the result is always reported as
			// Changed.
			if (updateDialogData)
			{
				result = UpdateDialogDataResult.Changed;
			}
			else
			{
				// Copy the value from the dialog data to the GUI controls.
				propertyInfoTree.PropertyInfo = data.PropertyInfo;
				result = UpdateDialogDataResult.Updated;
			}

			// Ensure to release locking.
			updatingDialogData = false;
			return result;
		}

		/// <summary>
		/// Clean up any resources being used.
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
		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseSourcePropsPage));
			this.propertyInfoTree = new Cad.CyCore.Editing.AssignProperties.AssignablePropertyInfoTree();
			this.optionsPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// propertyInfoTree
			// 
			resources.ApplyResources(this.propertyInfoTree, "propertyInfoTree");
			this.propertyInfoTree.CheckBoxes = true;
			this.propertyInfoTree.Name = "propertyInfoTree";
			this.propertyInfoTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnPropertyInfoTreeAfterSelect);
			// 
			// optionsPanel
			// 
			resources.ApplyResources(this.optionsPanel, "optionsPanel");
			this.optionsPanel.Name = "optionsPanel";
			// 
			// ChooseSourcePropsPage
			// 
			this.Controls.Add(this.optionsPanel);
			this.Controls.Add(this.propertyInfoTree);
			resources.ApplyResources(this, "$this");
			this.Name = "ChooseSourcePropsPage";
			this.ResumeLayout(false);

		}
		#endregion
		#region Event Handlers

		private void OnPropertyInfoTreeAfterSelect(object sender, TreeViewEventArgs e)
		{
			// Cleared on every selection so only the current node's control is shown. Clear
			// removes without disposing, so the same control instance can be added again when its
			// node is reselected.
			optionsPanel.Controls.Clear();
			// AfterSelect can report a node that is no longer selected. In that case the panel
			// stays empty.
			if (e.Node != null && e.Node.IsSelected)
			{
				AssignablePropertyInfo info = e.Node.Tag as AssignablePropertyInfo;
				if (info != null && info.OptionsControl != null)
					optionsPanel.Controls.Add(info.OptionsControl);
			}
		}
		#endregion
	}
}
