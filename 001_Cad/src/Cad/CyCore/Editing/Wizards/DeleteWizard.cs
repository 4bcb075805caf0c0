using System;
using System.Collections.Generic;
using System.Text;
using Cad.CyGUI.Base;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using System.Windows.Forms;

namespace Cad.CyCore.Editing.Wizards
{
	/// <summary>
	/// Summary description for DeleteWizard.
	/// </summary>
	public sealed class DeleteWizard
	{
		#region Private static fields

		/// <summary>
		/// The type data of the running wizard.
		/// </summary>
		private static ChooseTypeData data0;

		/// <summary>
		/// The scope data of the running wizard.
		/// </summary>
		private static ChooseScopeData data1;

		/// <summary>
		/// The type data of the last finished wizard.
		/// </summary>
		private static ChooseTypeData data0Backup;

		/// <summary>
		/// The scope data of the last finished wizard.
		/// </summary>
		private static ChooseScopeData data1Backup;

		#endregion

		#region Constructors

		/// <summary>
		/// Prevents a default instance of the <see cref="DeleteWizard" /> class from being created.
		/// </summary>
		private DeleteWizard()
		{
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Handles a "delete wizard" request by showing a dialog.
		/// </summary>
		/// <param name="activeView">The active view.</param>
		/// <param name="parentToolID">The parent tool ID.</param>
		public static void OnDeleteWizard(IView activeView, Guid parentToolID)
		{
			// A fresh type data object is built for every run, so edits made in the dialog never
			// touch the backup until the wizard finishes with OK.
			DeleteWizard.data0 = new ChooseTypeData();

			// With no earlier finished run, the type page starts from its defaults; otherwise it
			// starts from the values of the last run.
			if (DeleteWizard.data0Backup != null)
			{
				data0.CopyValuesFrom(DeleteWizard.data0Backup);
			}
			else
			{
				data0.SetDefaults();
			}

			// The scope data is bound to the active view's document, so a remembered scope is
			// copied onto a new object rather than reusing the backup, which may belong to another
			// document.
			DeleteWizard.data1 = new ChooseScopeData(activeView.Document);

			if (DeleteWizard.data1Backup != null)
			{
				data1.CopyValuesFrom(DeleteWizard.data1Backup);
			}

			CyDialogDataList dataList = new CyDialogDataList(null, 2);

			dataList.Add(data0);
			dataList.Add(data1);

			CyWizard wizard = new CyWizard();
			wizard.Text = ResourceHelper.GetString("strEditingDeleteWizard");

			// Both handlers are static, so they are removed again in OnWizard_Disposed to keep the
			// wizard from staying referenced by this class.
			wizard.FinishedDialog += DeleteWizard.OnWizard_FinishedDialog;
			wizard.Disposed += DeleteWizard.OnWizard_Disposed;

			// ShowDialog is modal, so the finished handler has already run when Dispose is called
			// below.
			wizard.ShowDialog(Application.MDIWindow, dataList);
			wizard.Dispose();
		}

		/// <summary>
		/// Called when the wizard is disposed.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event data.</param>
		private static void OnWizard_Disposed(object sender, EventArgs e)
		{
			CyWizard wizard = sender as CyWizard;

			if (wizard != null)
			{
				wizard.FinishedDialog -= DeleteWizard.OnWizard_FinishedDialog;
				wizard.Disposed -= DeleteWizard.OnWizard_Disposed;
			}

			// Clearing the running data marks that no wizard is open; the finished handler returns
			// early when either field is null.
			DeleteWizard.data0 = null;
			DeleteWizard.data1 = null;
		}

		/// <summary>
		/// Called when the wizard is finished.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event data.</param>
		private static void OnWizard_FinishedDialog(object sender, CyFinishDialogEventArgs e)
		{
			if (e.Result != DialogResult.OK)
			{
				return;
			}

			if ((DeleteWizard.data0 == null) || (DeleteWizard.data1 == null))
			{
				return;
			}

			// The backup is created on the first OK and only overwritten afterwards, so Cancel
			// keeps the values of the last successful run.
			if (DeleteWizard.data0Backup == null)
			{
				DeleteWizard.data0Backup = new ChooseTypeData(DeleteWizard.data0);
			}
			else
			{
				DeleteWizard.data0Backup.CopyValuesFrom(DeleteWizard.data0);
			}

			if (DeleteWizard.data1Backup == null)
			{
				DeleteWizard.data1Backup = new ChooseScopeData(DeleteWizard.data1);
			}
			else
			{
				DeleteWizard.data1Backup.CopyValuesFrom(DeleteWizard.data1);
			}

			// Only the settings are remembered; the found objects are dropped so the next run does
			// not start with a stale object list.
			DeleteWizard.data1Backup.ResultingObjects.Clear();

			// Objects are gathered first and removed in a second loop because ResultingObjects
			// cannot be changed while it is being enumerated.
			Collections.BaseObjectCollList objectsToDelete = new Collections.BaseObjectCollList();

			foreach (IBaseObject obj in DeleteWizard.data1.ResultingObjects)
			{
				// This collects the objects whose IsMutableBy check for Delete is false and takes
				// them out of the list before Document.Remove is called.
				if (!obj.IsMutableBy(Modifications.Delete))
				{
					objectsToDelete.Add(obj);
				}
			}

			foreach (IBaseObject obj in objectsToDelete)
			{
				DeleteWizard.data1.ResultingObjects.Remove(obj);
			}

			// The remaining objects are removed in one call with one undo item, so a single undo
			// restores all of them.
			DeleteWizard.data1.Document.Remove(DeleteWizard.data1.ResultingObjects, Document.UndoMode.CreateItem);
			Application.MDIParent.SetSelectionMode(true);
		}

		#endregion
	}



	/// <summary>
	/// Summary description for CloseViewsWizard.
	/// </summary>
	public sealed class CloseViewsWizard
	{
		#region Private static fields

		/// <summary>
		/// A data area for all wizard dialogs.
		/// </summary>
		private static Views.ChooseViewsData data0;

		#endregion

		#region Public Static Fields

		/// <summary>
		/// Indicates that currently at least one view is being closed.
		/// </summary>
		public static bool IsClosingViews = false;

		#endregion

		#region Constructors

		/// <summary>
		/// Prevents a default instance of the <see cref="CloseViewsWizard" /> class from being created.
		/// </summary>
		private CloseViewsWizard()
		{
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Handles a "close views wizard"-request by showing a dialog.
		/// </summary>
		/// <param name="activeView">The active view.</param>
		/// <param name="parentToolID">The parent tool ID.</param>
		public static void OnCloseViewsWizard(IView activeView, Guid parentToolID)
		{
			// A new view list is built from the active document on every run, and all entries
			// start unselected (-1 applies to every entry).
			CloseViewsWizard.data0 = new Views.ChooseViewsData(new Views.ViewSelectionList(activeView.Document, null));
			CloseViewsWizard.data0.ViewSelection.SetSelected(-1, false);

			CyDialogDataList dataList = new CyDialogDataList(null, 1);

			dataList.Add(data0);

			CyWizard wizard = new CyWizard();
			wizard.Text = ResourceHelper.GetString("strEditingCloseViewsWizard");

			wizard.FinishedDialog += CloseViewsWizard.OnWizard_FinishedDialog;
			wizard.Disposed += CloseViewsWizard.OnWizard_Disposed;

			wizard.ShowDialog(Application.MDIWindow, dataList);
			wizard.Dispose();
		}

		/// <summary>
		/// Called when the wizard is disposed.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event data.</param>
		private static void OnWizard_Disposed(object sender, EventArgs e)
		{
			CyWizard wizard = sender as CyWizard;

			if (wizard != null)
			{
				wizard.FinishedDialog -= CloseViewsWizard.OnWizard_FinishedDialog;
				wizard.Disposed -= CloseViewsWizard.OnWizard_Disposed;
			}

			CloseViewsWizard.data0 = null;
		}

		/// <summary>
		/// Called when the wizard is finished.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event data.</param>
		private static void OnWizard_FinishedDialog(object sender, CyFinishDialogEventArgs e)
		{
			if (e.Result != DialogResult.OK)
			{
				return;
			}

			if (CloseViewsWizard.data0 == null)
			{
				return;
			}

			// The warning is shown at most once, even if several selected views hold objects on
			// their view foil.
			bool foilObjectsExist = false;

			for (int i = 0; i < CloseViewsWizard.data0.ViewSelection.Count; i++)
			{
				IView pView = CloseViewsWizard.data0.ViewSelection.GetView(i);

				if ((pView != null) && CloseViewsWizard.data0.ViewSelection.IsSelected(i)
					&& (pView.ViewMap != null) && (pView.ViewMap.ViewFoil != null) && (pView.ViewMap.ViewFoil.BaseObjectList.Count > 0))
				{
					foilObjectsExist = true;

					break;
				}
			}

			// Cancel in the warning aborts the whole close; no view has been closed at this point.
			if (foilObjectsExist && (MessageBox.Show(Application.MDIWindow,
				ResourceHelper.GetString("msgWarningAnyViewSpecificData"), ResourceHelper.GetString("strEditingCloseViewsWizard"),
				MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel))
			{
				return;
			}

			CyProgressDialog progDlg = new CyProgressDialog();
			progDlg.Text = ResourceHelper.GetString("strEditingCloseViewsWizard");
			progDlg.OverallText = ResourceHelper.GetString("strEditingClosingViews");
			// The maximum is the number of selected views; the value is raised once per view that
			// passes the checks below.
			progDlg.OverallMaximum = CloseViewsWizard.data0.ViewSelection.SelectionCount;
			progDlg.OverallValue = 0;
			progDlg.ShowBothBars = false;
			progDlg.Show(sender as System.Windows.Forms.IWin32Window);

			try
			{
				// Other code can read this flag to tell that views are being closed by this
				// wizard; the finally block resets it even if a close throws.
				CloseViewsWizard.IsClosingViews = true;

				for (int i = 0; i < CloseViewsWizard.data0.ViewSelection.Count; i++)
				{
					IView pView = CloseViewsWizard.data0.ViewSelection.GetView(i);

					if ((pView != null) && CloseViewsWizard.data0.ViewSelection.IsSelected(i)
						&& (pView.ViewMap != null) && (pView.ViewMap.ViewForm != null))
					{
						(pView.ViewMap.ViewForm as Form)?.Close();

						IHideableView pHideableView = pView.ViewMap?.ViewMan as IHideableView;

						if (pHideableView != null)
						{
							// A hideable view is closed for good only if no section in its
							// document still refers to it as its section view.
							List<Sections.BSection> pSections = pHideableView.ViewManDoc.FindBaseObjectsByType<Sections.BSection>(false, null, true);
							bool sectionViewHasParent = false;

							foreach (Sections.BSection pSection in pSections)
							{
								if (ReferenceEquals(pSection.FindSectionView(), pView))
								{
									sectionViewHasParent = true;

									break;
								}
							}

							// A view whose form close already removed it from its document has had
							// its closing and closed notifications.
							if (!sectionViewHasParent && pView.Document.Views.Contains(pView))
							{
								// HardCloseView is set before the closing notifications so the
								// view is not merely hidden.
								pHideableView.HardCloseView = true;

								// The MDI closing and closed notifications are raised directly, as
								// the view is closed here outside the normal form close path.
								Application.OnMdiChildClosing(pView, new System.ComponentModel.CancelEventArgs());
								Application.OnMdiChildClosed(pView);
							}
						}

						progDlg.OverallValue++;
					}
				}
			}
			finally
			{
				CloseViewsWizard.IsClosingViews = false;
				progDlg.Close();
			}

			Application.MDIParent.SetSelectionMode(true);
		}

		#endregion
	}



	/// <summary>
	/// Summary description for SelectWizard.
	/// </summary>
	public sealed class SelectWizard
	{
		#region Private static fields

		/// <summary>
		/// The type data of the running wizard.
		/// </summary>
		private static ChooseTypeData data0;

		/// <summary>
		/// The scope data of the running wizard.
		/// </summary>
		private static ChooseScopeData data1;

		/// <summary>
		/// The type data of the last finished wizard.
		/// </summary>
		private static ChooseTypeData data0Backup;

		/// <summary>
		/// The scope data of the last finished wizard.
		/// </summary>
		private static ChooseScopeData data1Backup;

		#endregion

		#region Constructors

		/// <summary>
		/// Prevents a default instance of the <see cref="SelectWizard" /> class from being created.
		/// </summary>
		private SelectWizard()
		{
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Handles a "select wizard" request by showing a dialog.
		/// </summary>
		/// <param name="activeView">The active view.</param>
		/// <param name="parentToolID">The parent tool ID.</param>
		public static void OnSelectWizard(IView activeView, Guid parentToolID)
		{
			SelectWizard.data0 = new ChooseTypeData();

			if (SelectWizard.data0Backup != null)
			{
				data0.CopyValuesFrom(SelectWizard.data0Backup);
			}
			else
			{
				data0.SetDefaults();
			}

			SelectWizard.data1 = new ChooseScopeData(activeView.Document);

			if (SelectWizard.data1Backup != null)
			{
				data1.CopyValuesFrom(SelectWizard.data1Backup);
			}

			CyDialogDataList dataList = new CyDialogDataList(null, 2);

			dataList.Add(data0);
			dataList.Add(data1);

			CyWizard wizard = new CyWizard();
			wizard.Text = ResourceHelper.GetString("strEditingSelectWizard");

			wizard.FinishedDialog += SelectWizard.OnWizard_FinishedDialog;
			wizard.Disposed += SelectWizard.OnWizard_Disposed;

			wizard.ShowDialog(Application.MDIWindow, dataList);
			wizard.Dispose();
		}

		/// <summary>
		/// Called when the wizard is disposed.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event data.</param>
		private static void OnWizard_Disposed(object sender, EventArgs e)
		{
			CyWizard wizard = sender as CyWizard;

			if (wizard != null)
			{
				wizard.FinishedDialog -= SelectWizard.OnWizard_FinishedDialog;
				wizard.Disposed -= SelectWizard.OnWizard_Disposed;
			}

			SelectWizard.data0 = null;
			SelectWizard.data1 = null;
		}

		/// <summary>
		/// Called when the wizard is finished.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event data.</param>
		private static void OnWizard_FinishedDialog(object sender, CyFinishDialogEventArgs e)
		{
			if (e.Result != DialogResult.OK)
			{
				return;
			}

			if ((SelectWizard.data0 == null) || (SelectWizard.data1 == null))
			{
				return;
			}

			if (SelectWizard.data0Backup == null)
			{
				SelectWizard.data0Backup = new ChooseTypeData(SelectWizard.data0);
			}
			else
			{
				SelectWizard.data0Backup.CopyValuesFrom(SelectWizard.data0);
			}

			if (SelectWizard.data1Backup == null)
			{
				SelectWizard.data1Backup = new ChooseScopeData(SelectWizard.data1);
			}
			else
			{
				SelectWizard.data1Backup.CopyValuesFrom(SelectWizard.data1);
			}

			// Only the settings are remembered; the found objects are dropped from the backup.
			SelectWizard.data1Backup.ResultingObjects.Clear();
			Application.MDIParent.SetSelectionMode(true);
			SelectionList selectionList = new SelectionList();

			foreach (BaseObject obj in SelectWizard.data1.ResultingObjects)
			{
				selectionList.Add(new Selection(obj, 0.0));
			}

			// Each found object is selected with a distance of 0.0; the second argument of
			// SelectObjects is true.
			SelectWizard.data1.Document.SelectObjects(selectionList, true);
		}

		#endregion
	}
}
