/*
 * Shows a news item as HTML in an embedded web browser inside a dialog, and reports whether the
 * user ticked the 'don't show again' box. The caller assigns News before showing the dialog, which
 * pushes the HTML into the browser, and reads DontShowAgain after it closes. InitializeComponent
 * turns off the browser's drag and drop, context menu, keyboard shortcuts, scroll bars and script
 * error prompts, so the content can only be viewed.
 */
namespace Cad.CyCore.Update
{
    #region Includes.

    using Cad.CyGUI.Base;
    using Cad.CyUtil.Update;
    using System.Resources;
    using System.Windows.Forms;

    #endregion Includes.

    /// <summary>
    /// Dialog for news info.
    /// </summary>
    public class NewsInfoDialog : CyDialog {

        #region Constructors.
        /// <summary>
        /// Creates a <see cref="NewsInfoDialog"/> instance.
        /// </summary>
        public NewsInfoDialog() : base(DialogCreateFlags.Dialog) {
            
            #region Initialize form.

            InitializeComponent();

            #endregion Initialize form.
        }
        #endregion Constructors.

        #region Protected methods.

        /// <summary>
        /// Called when a dialog is initialized to receive a dialog with initial data.
        /// </summary>
        protected override void OnInitDialog(object sender, CyInitDialogEventArgs e) {
            base.OnInitDialog(sender, e);
        }

       #endregion Protected methods.

        /// <summary>
        /// (Write-Only) The news to display.
        /// </summary>
        public NewsInfo News {
            set {
                // A null value is ignored, so the browser keeps whatever document it already
                // shows.
                if (value != null) {
                    this.webBrowser.DocumentText = value.News;
                }
            }
        }

        /// <summary>
        /// (Read-Only) True if 'don't show again' is checked, false otherwise.
        /// </summary>
        public bool DontShowAgain {
            get {
                // Reads the check box directly, so the value is only meaningful once the user has
                // closed the dialog.
                return this.chkDontShowAgain.Checked;
            }
        }

        #region Private methods.

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewsInfoDialog));
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.chkDontShowAgain = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            resources.ApplyResources(this.webBrowser, "webBrowser");
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // chkDontShowAgain
            // 
            resources.ApplyResources(this.chkDontShowAgain, "chkDontShowAgain");
            this.chkDontShowAgain.Name = "chkDontShowAgain";
            this.chkDontShowAgain.UseVisualStyleBackColor = true;
            // 
            // NewsInfoDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.chkDontShowAgain);
            this.Controls.Add(this.webBrowser);
            this.Name = "NewsInfoDialog";
            this.ShowInTaskbar = true;
            this.Controls.SetChildIndex(this.webBrowser, 0);
            this.Controls.SetChildIndex(this.chkDontShowAgain, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Private methods.

        #region Private members.
        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Windows.Forms.CheckBox chkDontShowAgain;
        #endregion Private members.
    }
}
