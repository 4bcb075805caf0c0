/*
 * Drives the user-facing side of updates, add-ons, plug-ins and news. Each public method asks the
 * static UpdateManager what is available, shows a CommonInfoDialog, NewsInfoDialog or message box
 * owned by Application.MDIWindow, and passes the user's choice back to UpdateManager. Most entry
 * points return silently when UpdateManager.IsAvailable is false. Whenever an availability dialog
 * closes with OK, VerifyDownloadPath runs next: it makes sure the download drive has room, lets
 * the user pick another folder or cancel, and only then starts the confirmed downloads.
 */
using System;
using System.Text;
using NineRays.Obfuscator;

using System.Windows.Forms;
using System.IO;
using Cad.CyUtil.Update;
using Cad.CyUtil;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Update
{
    public static class Updater
    {
        /// <summary>
        /// The two checks are independent. After handling new updates, it still offers earlier
        /// downloads, but only when the ShowDownloadedUpdatesOnStartup option is set. The tray call
        /// runs on every path past the availability check.
        /// </summary>
        public static void ShowUpdatesOnStartup()
        {
            if (!UpdateManager.IsAvailable) return;

            // check first for new updates
            if (UpdateManager.NewUpdatesAvailable)
            {
                using (CommonInfoDialog frmInfo = new CommonInfoDialog(CommonInfoDialog.DialogScenario.NewUpdatesAvailable))
                {
                    if (frmInfo.ShowDialog(Application.MDIWindow) == DialogResult.OK)
                    {
                        // validate download path
                        VerifyDownloadPath();
                    }
                }
            }

            // check for previous downloads
            if (UpdateManager.Options.ShowDownloadedUpdatesOnStartup &&
                UpdateManager.NewDownloadsInstallable)
            {
                using (CommonInfoDialog frmInfo = new CommonInfoDialog(CommonInfoDialog.DialogScenario.NewDownloadsInstallable))
                {
                    DialogResult dr = frmInfo.ShowDialog(Application.MDIWindow);
                    // OK alone installs nothing; a component is installed only when the dialog
                    // also reports a non-empty InstallNowId.
                    if (dr == DialogResult.OK && !string.IsNullOrEmpty(frmInfo.InstallNowId))
                    {
                        // install this update
                        UpdateManager.InstallComponent(frmInfo.InstallNowId);
                    }
                }

            }

            // show tray message, if installations need a restart
            UpdateManager.ShowUpdateTrayIfNecessary();
        }

        public static void SearchAndShowUpdates()
        {
            SearchAndShow(CommonInfoDialog.DialogScenario.NewUpdatesAvailable, () => UpdateManager.NewUpdatesAvailable, "msgNoUpdatesAvailable");
        }

        /// <summary>
        /// Add-ons come from a message and link in VersionResources; without them, from the add-ons
        /// of UpdateManager's list, as plug-ins do.
        /// </summary>
        public static void SearchAndShowAddOns()
        {
            string msg = string.Empty;
            string url = string.Empty;

            // The resource store is opened, both keys are read with empty defaults, and the store
            // is closed before any dialog appears.
            VersionResources.ReadOpen();
            msg = VersionResources.ReadValue<string>("msgAddOns", string.Empty);
            url = VersionResources.ReadValue<string>("lnkAddOns", string.Empty);
            VersionResources.ReadClose();

            // If either the message or the link is missing, the update list's add-ons are offered.
            if (string.IsNullOrEmpty(msg) || string.IsNullOrEmpty(url))
            {
                SearchAndShow(CommonInfoDialog.DialogScenario.NewAddOnsAvailable, () => UpdateManager.NewAddOnsAvailable, "msgNoAddOnsAvailable");
                return;
            }

            // The link is handed to Process.Start as a file name. A failure to launch it is logged
            // rather than shown, and the Process object is disposed right after starting.
            if (MessageBox.Show(Application.MDIWindow, msg, ResourceHelper.GetString("strUpdateManager"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
            {
                try
                {
                    using (System.Diagnostics.Process proc = new System.Diagnostics.Process())
                    {
                        proc.StartInfo.FileName = url;
                        proc.Start();
                    }
                }
                catch (Exception e)
                {
                    Logging.Log(null, e);
                }
            }
        }

        public static void SearchAndShowPlugIns()
        {
            SearchAndShow(CommonInfoDialog.DialogScenario.NewPlugInsAvailable, () => UpdateManager.NewPlugInsAvailable, "msgNoPlugInsAvailable");
        }

        /// <summary>
        /// Forces CheckForUpdates, then offers what the scenario lists if available() is true, else
        /// shows the message of key noneMessage.
        /// </summary>
        private static void SearchAndShow(CommonInfoDialog.DialogScenario scenario, Func<bool> available, string noneMessage)
        {
            if (!UpdateManager.IsAvailable) return;

            // A fresh check runs before available() is evaluated, so the lambda reads the results
            // of this check. The none message is formatted with the product name as its only
            // argument.
            UpdateManager.CheckForUpdates(false);
            if (available())
            {
                using (CommonInfoDialog frmInfo = new CommonInfoDialog(scenario))
                {
                    if (frmInfo.ShowDialog(Application.MDIWindow) == DialogResult.OK)
                    {
                        // validate download path
                        VerifyDownloadPath();
                    }
                }
            }
            else
            {
                // no newer downloads available
                MessageBox.Show(Application.MDIWindow, string.Format(ResourceHelper.GetString(noneMessage), System.Windows.Forms.Application.ProductName), ResourceHelper.GetString("strUpdateManager"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Both flags are read once, after ValidateInstallation. When downloads are both
        /// installable and in progress, the two dialogs appear one after the other, and the closing
        /// message appears only when neither was found.
        /// </summary>
        public static void ShowUpdateStatus()
        {
            if (!UpdateManager.IsAvailable) return;

            // check system state
            UpdateManager.ValidateInstallation();

            // check for previous downloads
            bool bDownloadsFound = UpdateManager.NewDownloadsInstallable;
            bool bDownloadsStarted = UpdateManager.AnyDownloadsInProgress;

            if (bDownloadsFound)
            {
                using (CommonInfoDialog frmInfo = new CommonInfoDialog(CommonInfoDialog.DialogScenario.NewDownloadsInstallable))
                {
                    DialogResult dr = frmInfo.ShowDialog(Application.MDIWindow);
                    if (dr == DialogResult.OK)
                    {
                        if (!string.IsNullOrEmpty(frmInfo.InstallNowId))
                        {
                            // install this update
                            UpdateManager.InstallComponent(frmInfo.InstallNowId);
                        }

                        // ShutDownApp is checked after any OK, even when this dialog requested no
                        // install.
                        if (UpdateManager.ShutDownApp)
                        {
                            // close application
                            Application.MDIForm.Close();
                        }

                    }
                }
            }

            if (bDownloadsStarted)
            {
                using (CommonInfoDialog frmInfo = new CommonInfoDialog(CommonInfoDialog.DialogScenario.ShowUpdateStatus))
                {
                    DialogResult dr = frmInfo.ShowDialog(Application.MDIWindow);
                    if (dr == DialogResult.OK)
                    {
                        if (!string.IsNullOrEmpty(frmInfo.InstallNowId))
                        {
                            // install this update
                            UpdateManager.InstallComponent(frmInfo.InstallNowId);
                        }

                        if (UpdateManager.ShutDownApp)
                        {
                            // close application
                            Application.MDIForm.Close();
                        }
                    }
                }
            }

            if (!bDownloadsFound && !bDownloadsStarted)
            {
                // no newer downloads available
                MessageBox.Show(Application.MDIWindow, ResourceHelper.GetString("msgNoUpdateStatusAvailable"), ResourceHelper.GetString("strUpdateManager"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Shows at most one item per call, the one GetNextNews returns. The user's
        /// don't-show-again choice and the current time are stored on it and then persisted through
        /// WriteNewsStatus and the options. With onStartup true, finding no item stays silent; when
        /// NewsAvailable is false, the method is silent in both modes.
        /// </summary>
        public static void ShowNews(bool onStartup)
        {
            if (!UpdateManager.NewsAvailable) return;

            NewsInfo ni = UpdateManager.GetNextNews();
            if (ni != null)
            {
                using (NewsInfoDialog frmNews = new NewsInfoDialog())
                {
                    frmNews.News = ni;
                    frmNews.ShowDialog(Application.MDIWindow);
                    ni.DontShowAgain = frmNews.DontShowAgain;
                    ni.LastShown = DateTime.Now;

                    // update local status
                    UpdateManager.WriteNewsStatus();

                    // update local settings
                    UpdateManager.Options.RememberLastNewsShownDate();
                }
            }
            else
            {
                if (!onStartup)
                {
                    // no news available
                    MessageBox.Show(Application.MDIWindow, ResourceHelper.GetString("msgNoNewsAvailable"), ResourceHelper.GetString("strUpdateManager"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        #region Internal methods

        /// <summary>
        /// Loops until the drive of the current DownloadPath has room for the confirmed size. On
        /// each pass, OK opens a folder picker starting from the My Computer special folder, and a
        /// chosen folder becomes the new DownloadPath and is tested again. Closing the picker
        /// without a choice just repeats the warning. Cancel resets the confirmed components and
        /// returns without downloading anything.
        /// </summary>
        private static void VerifyDownloadPath()
        {
            long ulSize = UpdateManager.GetConfirmedDownloadSize();
            bool bPathUpdated = false;

            while (IsNotEnoughSpace(ulSize))
            {
                if (MessageBox.Show(Application.MDIWindow, ResourceHelper.GetString("msgNotEnoughDiscspace"), ResourceHelper.GetString("strUpdateManager"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                {
                    using (FolderBrowserDialog frmBrowse = new FolderBrowserDialog())
                    {
                        frmBrowse.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                        if (frmBrowse.ShowDialog() == DialogResult.OK)
                        {
                            UpdateManager.Options.DownloadPath = frmBrowse.SelectedPath;
                            bPathUpdated = true;
                        }
                    }
                }
                else
                {
                    // cancel update process
                    UpdateManager.ResetConfirmedComponents();
                    return;
                }
            }

            // The confirmed downloads are told about the new folder only if the user actually
            // picked one during the loop.
            if (bPathUpdated)
            {
                // update downloads, if path has changed
                UpdateManager.UpdateConfirmedDownloadPath();
            }

            // start update process
            UpdateManager.DownloadConfirmedComponents();
        }

        /// <summary>
        /// Compares size with the AvailableFreeSpace of the drive at the root of DownloadPath; for
        /// example, 500 MB needed against 200 MB free returns true. If the DriveInfo cannot be
        /// created, the error is logged and false is returned, so the caller goes ahead as if there
        /// were enough room.
        /// </summary>
        private static bool IsNotEnoughSpace(long size)
        {
            DriveInfo drv = null;
            try
            {
                drv = new DriveInfo(Path.GetPathRoot(UpdateManager.Options.DownloadPath));
            }
            catch (Exception e)
            {
                Logging.Log(null, e);
            }

            if (null != drv && size > drv.AvailableFreeSpace)
            {
                // not enough space
                return true;
            }

            return false;
        }

        #endregion
    }
}
