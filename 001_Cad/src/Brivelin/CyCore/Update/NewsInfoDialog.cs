/*
 * Fixed-size dialog that shows a news item's HTML text in an embedded browser, with drops, context
 * menu, shortcuts and scroll bars turned off, and reports whether the user ticked the
 * don't-show-again box.
 */
using System.Windows.Forms;
using Brivelin.CyGUI.Base;
using Brivelin.CyGUI;

namespace Brivelin.CyCore.Update
{
    public class NewsInfoDialog : CyDialog
    {
        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Windows.Forms.CheckBox chkDontShowAgain;

        public NewsInfoDialog()
            : base(DialogCreateFlags.FixedSize)
        {
            InitializeComponent();
        }

        protected override void OnInitDialog(object sender, CyInitDialogEventArgs e)
        {
            base.OnInitDialog(sender, e);
        }

        public Brivelin.CyUtil.Update.NewsInfo News
        {
            set
            {
                // A null value leaves whatever page is already shown unchanged.
                if (value != null)
                {
                    webBrowser.DocumentText = value.News;
                }
            }
        }

        /// <summary>
        /// Reads the check box state at the time of the call.
        /// </summary>
        public bool DontShowAgain { get { return chkDontShowAgain.Checked; } }

        private void InitializeComponent()
        {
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
    }
}
