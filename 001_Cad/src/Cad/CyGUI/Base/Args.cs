using System;
using System.Collections;
using System.Windows.Forms;

namespace Cad.CyGUI.Base
{
	public delegate void CyInitDialogEventHandler(object sender, CyInitDialogEventArgs e);
	public delegate void CyFinishDialogEventHandler(object sender, CyFinishDialogEventArgs e);
	public delegate void CyUpdateDialogEventHandler(object sender, CyUpdateDialogEventArgs e);
	public delegate void AddDialogPagesEventHandler(object sender, AddDialogPagesEventArgs e);

	/// <summary>
	/// Handed to the providers that add their pages to a page dialog.
	/// </summary>
	public class CyDialogPageArgs : EventArgs
	{
		public CyDialogPageArgs(CyPageDialog pageDialog, CyDialogPageContainer pageContainer)
		{
			PageDialog = pageDialog;
			PageContainer = pageContainer;
			DeepCopyDataObjects = true;
		}

		/// <summary>The dialog that shows the pages.</summary>
		public CyPageDialog PageDialog { get; }

		/// <summary>The top level of the dialog's pages.</summary>
		public CyDialogPageContainer PageContainer { get; }

		/// <summary>The node new pages go under; null puts them at the top level.</summary>
		public CyPageNode ParentPageNode { get; set; }

		/// <summary>Whether the dialog edits clones of the object's data.</summary>
		public bool DeepCopyDataObjects { get; set; }

		/// <summary>Adds a page under ParentPageNode, or at the top level when there is none.</summary>
		public CyPageNode AddDialogPage(CyDialogPage page)
		{
			return ParentPageNode != null ? ParentPageNode.PageNodes.Add(page) : PageContainer.PageNodes.Add(page);
		}
	}

	/// <summary>
	/// Handed to the providers that add their pages to a wizard.
	/// </summary>
	public class CyWizardPageArgs : EventArgs
	{
		public CyWizardPageArgs(CyWizard wizardDialog)
		{
			WizardDialog = wizardDialog;
		}

		/// <summary>The wizard the pages go to.</summary>
		public CyWizard WizardDialog { get; }
	}

	/// <summary>
	/// Raised around the adding of an object's dialog pages.
	/// </summary>
	public class AddDialogPagesEventArgs : EventArgs
	{
		public AddDialogPagesEventArgs(CyDialogPageArgs pageArgs)
		{
			PageArgs = pageArgs;
		}

		/// <summary>The arguments of the page dialog.</summary>
		public CyDialogPageArgs PageArgs { get; }
	}

	/// <summary>
	/// Raised when a dialog or page is about to be shown.
	/// </summary>
	public class CyInitDialogEventArgs : EventArgs
	{
		public CyInitDialogEventArgs(object data)
		{
			Data = data;
		}

		/// <summary>The data the dialog shows.</summary>
		public object Data { get; }
	}

	/// <summary>
	/// Raised when a dialog closes; setting Cancel while finishing keeps it open.
	/// </summary>
	public class CyFinishDialogEventArgs : EventArgs
	{
		public CyFinishDialogEventArgs(DialogResult result)
		{
			Result = result;
		}

		/// <summary>How the user closed the dialog.</summary>
		public DialogResult Result { get; }

		/// <summary>Set to keep the dialog open.</summary>
		public bool Cancel { get; set; }
	}

	/// <summary>Why data is applied to an object.</summary>
	public enum DialogChangeReason
	{
		PropData, ApplyDefaults
	}

	/// <summary>
	/// Describes the change a dialog (or other code) makes to an object.
	/// </summary>
	public class CyDialogChangeEventArgs : EventArgs
	{
		public CyDialogChangeEventArgs()
		{
		}

		public CyDialogChangeEventArgs(DialogChangeReason reason, EventArgs eventArgs)
		{
			Reason = reason;
			EventArgs = eventArgs;
		}

		/// <summary>Why the data is applied.</summary>
		public DialogChangeReason Reason { get; }

		/// <summary>The event that caused the change.</summary>
		public EventArgs EventArgs { get; }

		/// <summary>Free for the object, e.g. to carry state from before the change to after it.</summary>
		public object Tag { get; set; }
	}

	/// <summary>
	/// Raised when dialog data was applied to its object or must update its dialog.
	/// </summary>
	public class CyUpdateDialogEventArgs : EventArgs
	{
		public CyUpdateDialogEventArgs(CyDialogData data)
		{
			Data = data;
		}

		/// <summary>The data concerned.</summary>
		public CyDialogData Data { get; }
	}

	/// <summary>
	/// Raised when a checkable page of a page dialog is checked or unchecked.
	/// </summary>
	public class CyPageSelectionEventArgs : EventArgs
	{
		public CyPageSelectionEventArgs(CyPageNode node)
		{
			Node = node;
		}

		/// <summary>The node whose check changed.</summary>
		public CyPageNode Node { get; }
	}
}
