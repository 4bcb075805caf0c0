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
		private static ChooseTypeData typeData;

		/// <summary>
		/// The scope data of the running wizard.
		/// </summary>
		private static ChooseScopeData scopeData;

		/// <summary>
		/// The type data of the last finished wizard.
		/// </summary>
		private static ChooseTypeData typeDataBackup;

		/// <summary>
		/// The scope data of the last finished wizard.
		/// </summary>
		private static ChooseScopeData scopeDataBackup;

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
			DeleteWizard.typeData = new ChooseTypeData();

			// With no earlier finished run, the type page starts from its defaults; otherwise it
			// starts from the values of the last run.
			if (DeleteWizard.typeDataBackup != null)
			{
				typeData.CopyValuesFrom(DeleteWizard.typeDataBackup);
			}
			else
			{
				typeData.SetDefaults();
			}

			// The scope data is bound to the active view's document, so a remembered scope is
			// copied onto a new object rather than reusing the backup, which may belong to another
			// document.
			DeleteWizard.scopeData = new ChooseScopeData(activeView.Document);

			if (DeleteWizard.scopeDataBackup != null)
			{
				scopeData.CopyValuesFrom(DeleteWizard.scopeDataBackup);
			}

			CyDialogDataList dataList = new CyDialogDataList(null, 2);

			dataList.Add(typeData);
			dataList.Add(scopeData);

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
			DeleteWizard.typeData = null;
			DeleteWizard.scopeData = null;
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

			if ((DeleteWizard.typeData == null) || (DeleteWizard.scopeData == null))
			{
				return;
			}

			// The backup is created on the first OK and only overwritten afterwards, so Cancel
			// keeps the values of the last successful run.
			if (DeleteWizard.typeDataBackup == null)
			{
				DeleteWizard.typeDataBackup = new ChooseTypeData(DeleteWizard.typeData);
			}
			else
			{
				DeleteWizard.typeDataBackup.CopyValuesFrom(DeleteWizard.typeData);
			}

			if (DeleteWizard.scopeDataBackup == null)
			{
				DeleteWizard.scopeDataBackup = new ChooseScopeData(DeleteWizard.scopeData);
			}
			else
			{
				DeleteWizard.scopeDataBackup.CopyValuesFrom(DeleteWizard.scopeData);
			}

			// Only the settings are remembered; the found objects are dropped so the next run does
			// not start with a stale object list.
			DeleteWizard.scopeDataBackup.ResultingObjects.Clear();

			// Objects are gathered first and removed in a second loop because ResultingObjects
			// cannot be changed while it is being enumerated.
			Collections.BaseObjectCollList objectsToDelete = new Collections.BaseObjectCollList();

			foreach (IBaseObject obj in DeleteWizard.scopeData.ResultingObjects)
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
				DeleteWizard.scopeData.ResultingObjects.Remove(obj);
			}

			// The remaining objects are removed in one call with one undo item, so a single undo
			// restores all of them.
			DeleteWizard.scopeData.Document.Remove(DeleteWizard.scopeData.ResultingObjects, Document.UndoMode.CreateItem);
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
		private static Views.ChooseViewsData viewsData;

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
			CloseViewsWizard.viewsData = new Views.ChooseViewsData(new Views.ViewSelectionList(activeView.Document, null));
			CloseViewsWizard.viewsData.ViewSelection.SetSelected(-1, false);

			CyDialogDataList dataList = new CyDialogDataList(null, 1);

			dataList.Add(viewsData);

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

			CloseViewsWizard.viewsData = null;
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

			if (CloseViewsWizard.viewsData == null)
			{
				return;
			}

			// The warning is shown at most once, even if several selected views hold objects on
			// their view foil.
			bool foilObjectsExist = false;

			for (int i = 0; i < CloseViewsWizard.viewsData.ViewSelection.Count; i++)
			{
				IView pView = CloseViewsWizard.viewsData.ViewSelection.GetView(i);

				if ((pView != null) && CloseViewsWizard.viewsData.ViewSelection.IsSelected(i)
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
			progDlg.OverallMaximum = CloseViewsWizard.viewsData.ViewSelection.SelectionCount;
			progDlg.OverallValue = 0;
			progDlg.ShowBothBars = false;
			progDlg.Show(sender as System.Windows.Forms.IWin32Window);

			try
			{
				// Other code can read this flag to tell that views are being closed by this
				// wizard; the finally block resets it even if a close throws.
				CloseViewsWizard.IsClosingViews = true;

				for (int i = 0; i < CloseViewsWizard.viewsData.ViewSelection.Count; i++)
				{
					IView pView = CloseViewsWizard.viewsData.ViewSelection.GetView(i);

					if ((pView != null) && CloseViewsWizard.viewsData.ViewSelection.IsSelected(i)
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
		private static ChooseTypeData typeData;

		/// <summary>
		/// The scope data of the running wizard.
		/// </summary>
		private static ChooseScopeData scopeData;

		/// <summary>
		/// The type data of the last finished wizard.
		/// </summary>
		private static ChooseTypeData typeDataBackup;

		/// <summary>
		/// The scope data of the last finished wizard.
		/// </summary>
		private static ChooseScopeData scopeDataBackup;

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
			SelectWizard.typeData = new ChooseTypeData();

			if (SelectWizard.typeDataBackup != null)
			{
				typeData.CopyValuesFrom(SelectWizard.typeDataBackup);
			}
			else
			{
				typeData.SetDefaults();
			}

			SelectWizard.scopeData = new ChooseScopeData(activeView.Document);

			if (SelectWizard.scopeDataBackup != null)
			{
				scopeData.CopyValuesFrom(SelectWizard.scopeDataBackup);
			}

			CyDialogDataList dataList = new CyDialogDataList(null, 2);

			dataList.Add(typeData);
			dataList.Add(scopeData);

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

			SelectWizard.typeData = null;
			SelectWizard.scopeData = null;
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

			if ((SelectWizard.typeData == null) || (SelectWizard.scopeData == null))
			{
				return;
			}

			if (SelectWizard.typeDataBackup == null)
			{
				SelectWizard.typeDataBackup = new ChooseTypeData(SelectWizard.typeData);
			}
			else
			{
				SelectWizard.typeDataBackup.CopyValuesFrom(SelectWizard.typeData);
			}

			if (SelectWizard.scopeDataBackup == null)
			{
				SelectWizard.scopeDataBackup = new ChooseScopeData(SelectWizard.scopeData);
			}
			else
			{
				SelectWizard.scopeDataBackup.CopyValuesFrom(SelectWizard.scopeData);
			}

			// Only the settings are remembered; the found objects are dropped from the backup.
			SelectWizard.scopeDataBackup.ResultingObjects.Clear();
			Application.MDIParent.SetSelectionMode(true);
			SelectionList selectionList = new SelectionList();

			foreach (BaseObject obj in SelectWizard.scopeData.ResultingObjects)
			{
				selectionList.Add(new Selection(obj, 0.0));
			}

			// Each found object is selected with a distance of 0.0; the second argument of
			// SelectObjects is true.
			SelectWizard.scopeData.Document.SelectObjects(selectionList, true);
		}

		#endregion
	}
}
