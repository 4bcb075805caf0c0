/*
 * Shows a list of update, add-on or plug-in entries taken from UpdateManager, filtered by the
 * chosen scenario, and records what the user picked when the dialog closes with OK. Each entry may
 * carry a tooltip image, which a single shared WebClient downloads one at a time; further requests
 * wait in toolTipWaiting until a download completes. A one-second timer polls download jobs to
 * refresh progress, closes the dialog when the list is empty, and switches the scenario to
 * NewDownloadsInstallable once every entry is installable. A right-click stores clickItem and
 * clickItemJob, and the context menu handlers then act on them.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Infragistics.Win;
using Infragistics.Win.UltraWinToolTip;

using Cad.CyUtil;
using Cad.CyUtil.Update;
using Cad.CyUtil.Bits;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Update
{
	public class CommonInfoDialog : CyDialog
	{
		/// <summary>
		/// Uses the NewUpdatesAvailable scenario as the default.
		/// </summary>
		public CommonInfoDialog() : this(DialogScenario.NewUpdatesAvailable)
		{
		}

		#region Info

		/// <summary>
		/// The scenario sets the texts, the categories and entries that FillListBox keeps, whether
		/// check boxes show, and which branch runs on OK.
		/// </summary>
		public enum DialogScenario
		{
			NewUpdatesAvailable,
			NewAddOnsAvailable,
			NewPlugInsAvailable,
			ShowUpdateStatus,
			NewDownloadsInstallable,
		}

		#endregion

		#region Data

		private Label						lblDesc			= null;
		private CommonInfoListBox			infoListBox		= null;
		private Label						lblHint			= null;
		private UltraToolTipManager			ultraToolTipMgr	= null;
		private Cad.CyGUI.Controls.CyLinkLabel		lnkMoreInfo		= null;
		private ContextMenuStrip			contextMenu		= null;
		private ToolStripMenuItem			toolMenuSuspend	= null;
		private ToolStripMenuItem			toolMenuResume	= null;
		private ToolStripMenuItem			toolMenuRemove	= null;
		private System.Windows.Forms.Timer	jobTimer		= null;
		private System.ComponentModel.IContainer		components		= null;

		/// <summary>
		/// Index of the entry whose tooltip is shown, or -1 for none. listBox_MouseHover compares
		/// against it so that hovering over the same entry does not show the tooltip again.
		/// </summary>
		private int							mouseItemIndex	= -1;
		private DialogScenario				scenario		= DialogScenario.NewUpdatesAvailable;

		/// <summary>
		/// Cleared at every OK and set only when the NewDownloadsInstallable branch finds an
		/// installable entry, so the value stays null in the other scenarios.
		/// </summary>
		private string						installNowId	= null;
		/// <summary>
		/// One client serves every tooltip download, so FillListBox checks IsBusy and sends later
		/// URLs to toolTipWaiting.
		/// </summary>
		private System.Net.WebClient		webClient		= new System.Net.WebClient();

		/// <summary>
		/// Set by a right-click in listBox_MouseDown and read by the Suspend, Resume and Remove
		/// menu handlers.
		/// </summary>
		private CommonInfoListBoxItem		clickItem		= null;
		private BitsJob						clickItemJob	= null;

		/// <summary>
		/// Entries whose tooltip download must wait for the busy client. OnToolTipDownloadCompleted
		/// starts them one per completion.
		/// </summary>
		private List<CommonInfoListBoxItem>	toolTipWaiting	= new List<CommonInfoListBoxItem>();

		#endregion

		public string InstallNowId
		{
			get { return installNowId; }
		}

		#region Implementation

		/// <summary>
		/// InitializeComponent must run first, because InitDialogText writes to the labels, list
		/// box and timer that it creates.
		/// </summary>
		public CommonInfoDialog(DialogScenario dialogScenario) : base(DialogCreateFlags.HelpButton)
		{
			InitializeComponent();

			this.scenario = dialogScenario;
			InitDialogText();

			this.initiallyFocusedControl = infoListBox;

			// This handler is detached again in OnFinishingDialog before any pending download is
			// cancelled.
			webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(OnToolTipDownloadCompleted);
		}

		/// <summary>
		/// The components container owns the tooltip manager, the context menu and the timer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
					if (components != null)
						components.Dispose();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		protected override void OnInitDialog(object sender, CyInitDialogEventArgs e)
		{
			base.OnInitDialog (sender, e);

			// Add the items to the list box
			infoListBox.Items.Clear();
			// Selecting index 0 raises SelectedIndexChanged, which sets the More Info link and,
			// when installing downloads, the hint text for the first entry.
			FillListBox();
			infoListBox.SelectedIndex = 0;

			// Start the job timer
			jobTimer.Start();
		}

		/// <summary>
		/// With OK, the installable scenario marks one entry for installation. The other scenarios
		/// store the checked entries and write the status. Pending tooltip downloads are cancelled
		/// only if closing goes ahead.
		/// </summary>
		protected override void OnFinishingDialog(object sender, CyFinishDialogEventArgs e)
		{
			if (e.Result == DialogResult.OK)
			{
				// Store the item, which will be installed and therefore downloaded first
				installNowId = null;

				if (scenario == DialogScenario.NewDownloadsInstallable)
				{
					UpdateInfo installNowInfo = null;

					// Search the item, which will be installed and therefore downloaded first
					CommonInfoListBoxItem selItem = this.infoListBox.SelectedItem as CommonInfoListBoxItem;
					if (selItem != null)
					{
						UpdateInfo selInfo = selItem.CommonInfo as UpdateInfo;
						if (selInfo != null && selInfo.Status.DownloadInstallable)
							installNowInfo = selInfo;
					}
					if (installNowInfo == null)
					{
						foreach (CommonInfoListBoxItem item in this.infoListBox.Items)
						{
							if (item != null)
							{
								UpdateInfo info = item.CommonInfo as UpdateInfo;
								if (info != null && info.Status.DownloadInstallable)
								{
									installNowInfo = info;
									break;
								}
							}
						}
					}

					// Remember the item and set the UpdateStatus in order to trigger installation on application exit,
					// after the download finished.
					if (installNowInfo != null)
					{
						// The id becomes available through InstallNowId, and the status change is
						// what the comment above relies on to trigger installation.
						installNowId = installNowInfo.UniqueStatusID;
						installNowInfo.Status.UpdateStatus = UpdateStatusType.InstallOnNextStart;

						// Inform the user that the application will exit
						if (installNowInfo.ShutDownAppToInstall &&
							MessageBox.Show(
								Application.MDIWindow,
								ResourceHelper.GetString("msgWarningApplicationExit"),
								ResourceHelper.GetString("strUpdateManager"),
								MessageBoxButtons.OKCancel,
								MessageBoxIcon.Question) == DialogResult.Cancel)
						{
							// Keeps the dialog open. The return skips stopping the timer and
							// cancelling downloads, so polling continues.
							e.Cancel = true;
							return;
						}
					}
					jobTimer.Stop();
				}
				else
				{
					// Stop running jobs
					jobTimer.Stop();

					// Set status of install items that are checked
					SetListboxItemStatus();

					// Write the changes made
					UpdateManager.WriteUpdateStatus();
				}
			}

			// Cancel pending asynchronous downloads
			if (!e.Cancel)
			{
				// The handler is detached before CancelAsync, so the completion that the cancel
				// raises does not start the next queued download.
				try
				{
					webClient.DownloadFileCompleted -= new System.ComponentModel.AsyncCompletedEventHandler(OnToolTipDownloadCompleted);
					if (webClient.IsBusy)
						webClient.CancelAsync();
				}
				catch (System.Net.WebException)
				{
					// Ignore exception that could arise because the download could be finished
				}
				catch (Exception ex)
				{
					Logging.Log(this, ex);
				}
			}
		}

		#endregion

		#region Scenario

		/// <summary>
		/// Resets the link, check boxes and timer to defaults first, then applies the scenario's
		/// texts. Because of this reset, the method can run again from jobTimer_Tick when the
		/// scenario changes.
		/// </summary>
		private void InitDialogText()
		{
			this.lnkMoreInfo.SetLink(string.Empty);
			this.lnkMoreInfo.Enabled = false;
			this.infoListBox.ShowCheckBoxes = true;
			this.jobTimer.Enabled = false;

			switch (scenario)
			{
				case DialogScenario.NewUpdatesAvailable:
					{
						this.Text = ResourceHelper.GetString("strNewUpdatesAvailableTitle");
						this.lblDesc.Text = ResourceHelper.GetString("strNewComponentsAvailableText");
						this.lblHint.Text = ResourceHelper.GetString("strNewComponentsAvailableHint");
					}
					break;

				case DialogScenario.NewAddOnsAvailable:
					{
						this.Text = ResourceHelper.GetString("strNewAddOnsAvailableTitle");
						this.lblDesc.Text = ResourceHelper.GetString("strNewComponentsAvailableText");
						this.lblHint.Text = ResourceHelper.GetString("strNewComponentsAvailableHint");
					}
					break;

				case DialogScenario.NewPlugInsAvailable:
					{
						this.Text = ResourceHelper.GetString("strNewPlugInsAvailableTitle");
						this.lblDesc.Text = ResourceHelper.GetString("strNewComponentsAvailableText");
						this.lblHint.Text = ResourceHelper.GetString("strNewComponentsAvailableHint");
					}
					break;

				case DialogScenario.ShowUpdateStatus:
					{
						this.Text = ResourceHelper.GetString("strShowUpdateStatusTitle");
						this.lblDesc.Text = ResourceHelper.GetString("strShowUpdateStatusText");
						this.lblHint.Text = ResourceHelper.GetString("strShowUpdateStatusHint");
						this.infoListBox.ShowCheckBoxes = false;
						// Only this scenario turns the timer on here. OnInitDialog still calls
						// Start afterwards.
						this.jobTimer.Enabled = true;
					}
					break;

				case DialogScenario.NewDownloadsInstallable:
					{
						this.Text = ResourceHelper.GetString("strNewDownloadsInstallableTitle");
						this.lblDesc.Text = ResourceHelper.GetString("strNewComponentsAvailableText");
						// listBox_SelectedIndexChanged replaces this hint per entry, depending on
						// ShutDownAppToInstall.
						this.lblHint.Text = string.Format(ResourceHelper.GetString("strNewDownloadsInstallableHint"), System.Windows.Forms.Application.ProductName);
						this.infoListBox.ShowCheckBoxes = false;
					}
					break;
			}
		}

		/// <summary>
		/// ShowUpdateStatus and NewDownloadsInstallable take entries from all categories. The three
		/// check scenarios each take one category type.
		/// </summary>
		private void FillListBox()
		{
			foreach (UpdateCategory category in UpdateManager.UpdateInformation.Categories)
			{
				if (scenario == DialogScenario.NewUpdatesAvailable && category.CategoryType != UpdateCategoryType.NewComponents)
					continue;

				if (scenario == DialogScenario.NewAddOnsAvailable && category.CategoryType != UpdateCategoryType.AddOns)
					continue;

				if (scenario == DialogScenario.NewPlugInsAvailable && category.CategoryType != UpdateCategoryType.PlugIns)
					continue;

				// In the three check scenarios, an entry is skipped if its status is no longer
				// Unknown. In the NewComponents category, it is also skipped unless it updates an
				// installed component.
				foreach (UpdateInfo info in category.Infos)
				{
					// Skip components that aren't installed
					if (category.CategoryType == UpdateCategoryType.NewComponents &&
						(scenario == DialogScenario.NewUpdatesAvailable ||
						 scenario == DialogScenario.NewAddOnsAvailable ||
						 scenario == DialogScenario.NewPlugInsAvailable) &&
						!info.IsUpdateOfInstalledComponent)
						continue;

					// Skip if user already took action
					if ((scenario == DialogScenario.NewUpdatesAvailable ||
						 scenario == DialogScenario.NewAddOnsAvailable ||
						 scenario == DialogScenario.NewPlugInsAvailable) &&
						info.Status.UpdateStatus != UpdateStatusType.Unknown)
						continue;

					// Filter by scenario
					switch (scenario)
					{
						case DialogScenario.NewUpdatesAvailable:
						case DialogScenario.NewAddOnsAvailable:
						case DialogScenario.NewPlugInsAvailable:
							{
								if (info.Status.UpdateStatus != UpdateStatusType.Unknown)
									continue;
							}
							break;

						case DialogScenario.ShowUpdateStatus:
							{
								// Shows only entries that have an update status.
								if (!info.Status.UpdateStatusAvailable)
									continue;
							}
							break;

						case DialogScenario.NewDownloadsInstallable:
							{
								// Shows only entries whose download can be installed.
								if (!info.Status.DownloadInstallable)
									continue;
							}
							break;
					}

					CommonInfoListBoxItem item = new CommonInfoListBoxItem(info);
					// Entries start checked, so on OK every entry the user did not uncheck becomes
					// SelectedForDownload.
					item.ItemChecked = true;

					try
					{
						// Add the tool tips
						if (!string.IsNullOrEmpty(item.CommonInfo.ToolTipURL))
						{
							// A temp file is reserved for each entry with a tooltip URL. The
							// completion handler reads it back by this path.
							item.ToolTipFile = System.IO.Path.GetTempFileName();
							// A busy client means the entry waits in toolTipWaiting until the
							// running download completes.
							if (webClient.IsBusy)
								toolTipWaiting.Add(item);
							else
								webClient.DownloadFileAsync(new Uri(item.CommonInfo.ToolTipURL, UriKind.Absolute), item.ToolTipFile, item);
						}

						if (scenario == DialogScenario.ShowUpdateStatus)
						{
							// Get infos about download job
							BitsJob job = UpdateManager.GetDownloadJob(info.UniqueStatusID);
							if (job != null)
							{
								// Entries without a download job keep their default
								// SuspendedDownload value.
								if (job.State == JobState.Suspended)
									item.SuspendedDownload = true;
								else
									item.SuspendedDownload = false;
							}
						}
					}
					catch (Exception ex)
					{
						// A failure with a tooltip or a job lookup is logged, and the entry is
						// still added.
						Logging.Log(this, ex);
					}

					// Add it to the list
					this.infoListBox.Items.Add(item);
				}
			}
		}

		/// <summary>
		/// Only entries that are still Unknown and checked are promoted. Unchecked entries stay
		/// Unknown and can be offered again next time.
		/// </summary>
		private void SetListboxItemStatus()
		{
			if (scenario == DialogScenario.NewUpdatesAvailable ||
				scenario == DialogScenario.NewAddOnsAvailable ||
				scenario == DialogScenario.NewPlugInsAvailable)
			{
				// Store selected items
				foreach (CommonInfoListBoxItem item in this.infoListBox.Items)
				{
					if (item != null)
					{
						UpdateInfo info = item.CommonInfo as UpdateInfo;
						if (info != null && info.Status.UpdateStatus == UpdateStatusType.Unknown && item.ItemChecked)
							info.Status.UpdateStatus = UpdateStatusType.SelectedForDownload;
					}
				}
			}
		}

		/// <summary>
		/// Resetting mouseItemIndex to -1 lets the next hover show a tooltip even over the same
		/// entry.
		/// </summary>
		private void ResetToolTipInfo()
		{
			// Hide tool tip
			this.ultraToolTipMgr.HideToolTip();

			UltraToolTipInfo toolTipInfo;
			toolTipInfo = this.ultraToolTipMgr.GetUltraToolTip(this);
			toolTipInfo.Enabled = DefaultableBoolean.False;

			this.mouseItemIndex = -1;
		}

		/// <summary>
		/// Entries that are not UpdateInfo are ignored, and an empty list returns true.
		/// jobTimer_Tick handles the empty case first by closing the dialog.
		/// </summary>
		private bool IsEverythingDownloadInstallable()
		{
			foreach (CommonInfoListBoxItem item in this.infoListBox.Items)
			{
				if (item != null)
				{
					UpdateInfo info = item.CommonInfo as UpdateInfo;
					if (info != null && !info.Status.DownloadInstallable)
						return false;
				}
			}

			return true;
		}

		#endregion

		#region Event handlers

		// Show more info
		private void listBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Get the component object
			CommonInfoListBoxItem item = this.infoListBox.SelectedItem as CommonInfoListBoxItem;
			// The selection can be null, for example while the list is being cleared and refilled.
			if (item == null)
				return;

			UpdateInfo info = item.CommonInfo as UpdateInfo;
			// The hint mentions an application shutdown only for entries that need one to install.
			if (scenario == DialogScenario.NewDownloadsInstallable && info != null)
			{
				if (info.ShutDownAppToInstall)
					this.lblHint.Text = string.Format(ResourceHelper.GetString("strNewDownloadsInstallableHint"), System.Windows.Forms.Application.ProductName);
				else
					this.lblHint.Text = string.Format(ResourceHelper.GetString("strNewDownloadsInstallableHintNoShutDown"), System.Windows.Forms.Application.ProductName);
			}

			// Entries without a More Info URL leave the link disabled and empty.
			if (string.IsNullOrEmpty(item.CommonInfo.MoreInfoURL))
			{
				this.lnkMoreInfo.SetLink(string.Empty);
				this.lnkMoreInfo.Enabled = false;
			}
			else
			{
				this.lnkMoreInfo.SetLink(item.CommonInfo.MoreInfoURL);
				this.lnkMoreInfo.Enabled = true;
			}
		}

		private void OnToolTipDownloadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			// On an error, the method returns here, so no queued download is started from this
			// completion.
			if (e.Error != null)
			{
				// Write to log for debugging purposes
				Logging.Log(this, e.Error);
				return;
			}

			CommonInfoListBoxItem item = e.UserState as CommonInfoListBoxItem;
			if (item != null)
			{
				try
				{
					// Failure to load the image sets ToolTipImage to null, so the entry shows no
					// tooltip.
					if (System.IO.File.Exists(item.ToolTipFile))
						item.ToolTipImage = Image.FromFile(item.ToolTipFile);
				}
				catch (Exception)
				{
					item.ToolTipImage = null;
				}
			}

			// Start the next item in the waiting queue
			if (toolTipWaiting.Count > 0)
			{
				// Takes the last waiting entry. With waiting entries A, B and C, C starts next,
				// then B, then A.
				int index = toolTipWaiting.Count-1;
				try
				{
					CommonInfoListBoxItem nextItem = toolTipWaiting[index];
					webClient.DownloadFileAsync(new Uri(nextItem.CommonInfo.ToolTipURL, UriKind.Absolute), nextItem.ToolTipFile, nextItem);
					// The entry is removed only after its download started. If DownloadFileAsync
					// throws, the entry stays in the list.
					toolTipWaiting.RemoveAt(index);
				}
				catch (Exception ex)
				{
					Logging.Log(this, ex);
				}
			}
		}

		private void listBox_MouseHover(object sender, System.EventArgs e)
		{
			// Find the item under the cursor
			int index = this.infoListBox.IndexFromPoint(this.infoListBox.PointToClient(Cursor.Position));
			// The check against mouseItemIndex keeps a hover over the entry already shown from
			// showing the tooltip again.
			if (index >= 0 && index < this.infoListBox.Items.Count && index != mouseItemIndex)
			{
				CommonInfoListBoxItem item = this.infoListBox.Items[index] as CommonInfoListBoxItem;
				if (item != null && item.ToolTipImage != null)
				{
					// Set the tool tip image
					UltraToolTipInfo toolTipInfo = this.ultraToolTipMgr.GetUltraToolTip(this);
					toolTipInfo.Appearance.Image = item.ToolTipImage;
					toolTipInfo.ToolTipImage = ToolTipImage.None;
					toolTipInfo.Enabled = DefaultableBoolean.True;

					// Show the tool tip
					this.ultraToolTipMgr.ShowToolTip(this);

					mouseItemIndex = index;
				}
			}
		}

		private void listBox_MouseLeave(object sender, System.EventArgs e)
		{
			ResetToolTipInfo();
		}

		private void listBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ResetToolTipInfo();

			// Ignore all other cases
			if (e.Button != MouseButtons.Right || scenario != DialogScenario.ShowUpdateStatus)
				return;

			// Cleared first, so a click on empty space cannot leave the menu handlers acting on an
			// entry from an earlier click.
			clickItem = null;
			clickItemJob = null;

			// Find the item under the cursor
			int index = this.infoListBox.IndexFromPoint(e.Location);
			if (index < 0 || index >= this.infoListBox.Items.Count)
				return;
			clickItem = this.infoListBox.Items[index] as CommonInfoListBoxItem;
			if (clickItem == null)
				return;

			UpdateInfo info = clickItem.CommonInfo as UpdateInfo;
			if (info == null)
				return;

			// Get infos about download job
			clickItemJob = UpdateManager.GetDownloadJob(info.UniqueStatusID);
			// The menu opens only for jobs in a state missing from the list below, such as
			// Transferring or Suspended.
			if (clickItemJob == null)
				return;
			// -> Don't allow for finished updates
			if (clickItemJob.State == JobState.Cancelled ||
				clickItemJob.State == JobState.Error ||
				clickItemJob.State == JobState.Queued ||
				clickItemJob.State == JobState.Transferred ||
				clickItemJob.State == JobState.TransientError)
				return;

			// Update the menu entries
			this.toolMenuSuspend.Visible = (clickItemJob.State == JobState.Transferring);
			// Suspend shows only while the job is transferring, and Resume only while it is
			// suspended. Remove is always visible.
			this.toolMenuResume.Visible = (clickItemJob.State == JobState.Suspended);

			// Show the context menu
			this.contextMenu.Show(this.infoListBox, e.Location);
		}

		/// <summary>
		/// Acts on the job stored by the last right-click. SuspendedDownload and the redraw keep
		/// the row in step with the job.
		/// </summary>
		private void toolMenuSuspend_Click(object sender, System.EventArgs e)
		{
			if (clickItemJob == null)
				return;

			// Suspend the job
			clickItemJob.Suspend();
			// Update data item
			if (clickItem != null)
			{
				clickItem.SuspendedDownload = true;
				// Redraws the whole list so that the row shows its new suspended state.
				this.infoListBox.Invalidate();
			}
		}

		private void toolMenuResume_Click(object sender, System.EventArgs e)
		{
			if (clickItemJob == null)
				return;

			// Resume the job
			clickItemJob.Resume();
			// Update data item
			if (clickItem != null)
			{
				clickItem.SuspendedDownload = false;
				this.infoListBox.Invalidate();
			}
		}

		/// <summary>
		/// The status is reset to Unknown, the progress to 0 and the change is saved before the job
		/// is cancelled. The list is then rebuilt from UpdateManager, which also starts the tooltip
		/// downloads again.
		/// </summary>
		private void toolMenuRemove_Click(object sender, System.EventArgs e)
		{
			if (clickItemJob == null || clickItem == null)
				return;

			UpdateInfo info = clickItem.CommonInfo as UpdateInfo;
			if (info == null)
				return;

			// Reset the update status
			info.Status.UpdateStatus = UpdateStatusType.Unknown;
			info.Status.DownloadProgress = 0;
			UpdateManager.WriteUpdateStatus();

			// Cancel job
			UpdateManager.CancelDownloadJob(clickItemJob);

			// Refresh
			this.infoListBox.Items.Clear();
			FillListBox();
			if (this.infoListBox.Items.Count > 0)
				this.infoListBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Runs every 1000 ms once started. It refreshes progress per row, then closes the dialog
		/// or switches the scenario.
		/// </summary>
		private void jobTimer_Tick(object sender, System.EventArgs e)
		{
			// Get download job status
			for (int index=0; index<this.infoListBox.Items.Count; index++)
			{
				CommonInfoListBoxItem item = this.infoListBox.Items[index] as CommonInfoListBoxItem;
				if (item != null)
				{
					UpdateInfo info = item.CommonInfo as UpdateInfo;
					if (info == null)
						continue;

					// Only entries with an update status are looked up, and only jobs that are
					// transferring or done report progress.
					if (info.Status.UpdateStatusAvailable)
					{
						BitsJob job = UpdateManager.GetDownloadJob(info.UniqueStatusID);
						if (job != null)
						{
							if (job.State == JobState.Transferred ||
								job.State == JobState.Transferring ||
								job.State == JobState.Acknowledged)
							{
								// Fetch new progress data
								double oldValue = info.Status.DownloadProgress;
								// Progress is a fraction, not a percentage. For example, 512 of
								// 2048 bytes gives 0.25.
								info.Status.DownloadProgress = ((double)job.Progress.BytesTransferred) / ((double)job.Progress.BytesTotal);
								// Only the changed row is redrawn, which limits painting on each
								// tick.
								if (!Util.NearEqual(oldValue, info.Status.DownloadProgress))
								{
									Rectangle rect = this.infoListBox.GetItemRectangle(index);
									this.infoListBox.Invalidate(rect);
								}
							}
						}
					}
				}
			}

			// Check if nothing is left -> close dialog
			if (this.infoListBox.Items.Count == 0)
			{
				// An empty list, for example after Remove, closes the dialog.
				this.Close();
				return;
			}

			// Check if everything that is left os installable -> update dialog
			if (IsEverythingDownloadInstallable())
			{
				// Stop the timer
				jobTimer.Stop();

				// Update the dialog
				scenario = DialogScenario.NewDownloadsInstallable;
				// Check boxes turn off and the texts change to the install wording, so on OK the
				// installable branch runs.
				InitDialogText();
			}
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// This method is required for Windows Form designer support.  Do not change 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommonInfoDialog));
			this.infoListBox = new CyCore.Update.CommonInfoListBox();
			this.lblDesc = new System.Windows.Forms.Label();
			this.lblHint = new System.Windows.Forms.Label();
			this.ultraToolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
			this.lnkMoreInfo = new Cad.CyGUI.Controls.CyLinkLabel();
			this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolMenuSuspend = new System.Windows.Forms.ToolStripMenuItem();
			this.toolMenuResume = new System.Windows.Forms.ToolStripMenuItem();
			this.toolMenuRemove = new System.Windows.Forms.ToolStripMenuItem();
			this.jobTimer = new System.Windows.Forms.Timer(this.components);
			this.contextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// infoListBox
			// 
			this.infoListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.infoListBox.FormattingEnabled = true;
			resources.ApplyResources(this.infoListBox, "infoListBox");
			this.infoListBox.Name = "infoListBox";
			this.infoListBox.ShowCheckBoxes = true;
			this.infoListBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
			this.infoListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseDown);
			this.infoListBox.MouseLeave += new System.EventHandler(this.listBox_MouseLeave);
			this.infoListBox.MouseHover += new System.EventHandler(this.listBox_MouseHover);
			// 
			// lblDesc
			// 
			resources.ApplyResources(this.lblDesc, "lblDesc");
			this.lblDesc.Name = "lblDesc";
			// 
			// lblHint
			// 
			resources.ApplyResources(this.lblHint, "lblHint");
			this.lblHint.Name = "lblHint";
			// 
			// ultraToolTipMgr
			// 
			this.ultraToolTipMgr.ContainingControl = this;
			this.ultraToolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.BalloonTip;
			// 
			// lnkMoreInfo
			// 
			resources.ApplyResources(this.lnkMoreInfo, "lnkMoreInfo");
			this.lnkMoreInfo.Name = "lnkMoreInfo";
			this.lnkMoreInfo.TabStop = true;
			// 
			// contextMenu
			// 
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolMenuSuspend,
            this.toolMenuResume,
            this.toolMenuRemove});
			this.contextMenu.Name = "contextMenu";
			resources.ApplyResources(this.contextMenu, "contextMenu");
			// 
			// toolMenuSuspend
			// 
			resources.ApplyResources(this.toolMenuSuspend, "toolMenuSuspend");
			this.toolMenuSuspend.Name = "toolMenuSuspend";
			this.toolMenuSuspend.Click += new System.EventHandler(this.toolMenuSuspend_Click);
			// 
			// toolMenuResume
			// 
			resources.ApplyResources(this.toolMenuResume, "toolMenuResume");
			this.toolMenuResume.Name = "toolMenuResume";
			this.toolMenuResume.Click += new System.EventHandler(this.toolMenuResume_Click);
			// 
			// toolMenuRemove
			// 
			resources.ApplyResources(this.toolMenuRemove, "toolMenuRemove");
			this.toolMenuRemove.Name = "toolMenuRemove";
			this.toolMenuRemove.Click += new System.EventHandler(this.toolMenuRemove_Click);
			// 
			// jobTimer
			// 
			this.jobTimer.Interval = 1000;
			this.jobTimer.Tick += new System.EventHandler(this.jobTimer_Tick);
			// 
			// CommonInfoDialog
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lnkMoreInfo);
			this.Controls.Add(this.lblHint);
			this.Controls.Add(this.lblDesc);
			this.Controls.Add(this.infoListBox);
			this.Name = "CommonInfoDialog";
			this.ShowInTaskbar = true;
			this.Controls.SetChildIndex(this.infoListBox, 0);
			this.Controls.SetChildIndex(this.lblDesc, 0);
			this.Controls.SetChildIndex(this.lblHint, 0);
			this.Controls.SetChildIndex(this.lnkMoreInfo, 0);
			this.contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Windows Form Designer generated code
	}
}
