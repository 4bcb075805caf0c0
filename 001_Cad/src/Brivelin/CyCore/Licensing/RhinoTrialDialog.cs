/*
 * Shows a start-up dialog that tells the user how many days of a trial or a limited license
 * remain, offers to buy or load a license file, and shows a rotating banner image. The constructor
 * loads the button captions and message templates from VersionResources between ReadOpen and
 * ReadClose. OnInitDialog then picks the limited or trial branch through LicenseHelper.IsLimited,
 * fills the description label and sets which button is visible from the stored templates, and
 * calls ShowBanner. ShowBanner keeps a registry counter so each showing loads the next numbered
 * banner file, going back to the first when the next one is missing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Brivelin.CyMath;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Win32;
using Brivelin.CyGUI.Base;
using DialogResult = System.Windows.Forms.DialogResult;
using Image = System.Drawing.Image;

namespace Brivelin.CyCore.Licensing
{
    using Licensing = Brivelin.CyUtil.Licensing;

    public class RhinoTrialDialog : CyDialog
    {
        #region Variables

        private Label                  lblDesc;
        private PictureBox             picBanner;
        private Button                 btnReadLicense;
        private Button                 btnBuyLicense;
        private Button                 btnAppQuit;
        private Button                 btnAppTry;
        private readonly Container     components;

        /// <summary>
        /// Message templates for the trial branch; strTrialDaysFormat is passed to string.Format
        /// with the day count as argument {0}, while the One and Zero strings cover counts of 1 and
        /// 0.
        /// </summary>
        private readonly string        strTrialDaysFormat;
        private readonly string        strTrialDaysOne;
        private readonly string        strTrialDaysZero;
        private readonly string        strTrialExpired;
        private readonly string        strTrialAppTry;

        /// <summary>
        /// Counterparts of the trial strings, used when LicenseHelper reports a limited license for
        /// ProductKey.
        /// </summary>
        private readonly string        strLimitedDaysFormat;
        private readonly string        strLimitedDaysOne;
        private readonly string        strLimitedDaysZero;
        private readonly string        strLimitedExpired;
        private readonly string        strLimitedAppTry;

        /// <summary>
        /// Registry value name holding the number of the next banner to show.
        /// </summary>
        private const string BannerIndexName = "BannerIndex";

        /// <summary>
        /// Identifier passed to the LicenseHelper calls about the license itself; the trial calls
        /// use Application.AppGuid instead.
        /// </summary>
        private const string ProductKey = "cadvillaProfessionalV8";

        #endregion Variables

        #region Constructors

        public RhinoTrialDialog() 
            : base(DialogCreateFlags.UseVisualStyles)
        {
            // The controls must exist before their Text is set below.
            InitializeComponent();

            // Each read happens between ReadOpen and ReadClose, with string.Empty given as the
            // default value.
            VersionResources.ReadOpen();
            btnBuyLicense.Text = VersionResources.ReadValue("strTrialBuyLicense", string.Empty);
            btnReadLicense.Text = VersionResources.ReadValue("strTrialReadLicense", string.Empty);
            // btnAppTry gets no caption here because its text depends on the branch chosen in
            // OnInitDialog.
            btnAppQuit.Text = VersionResources.ReadValue("strTrialAppQuit", string.Empty);

            strTrialDaysFormat = VersionResources.ReadValue("strTrialDaysFormat", string.Empty);
            strTrialDaysOne = VersionResources.ReadValue("strTrialDaysOne", string.Empty);
            strTrialDaysZero = VersionResources.ReadValue("strTrialDaysZero", string.Empty);
            strTrialExpired = VersionResources.ReadValue("strTrialExpired", string.Empty);
            strTrialAppTry = VersionResources.ReadValue("strTrialAppTry", string.Empty);

            strLimitedDaysFormat = VersionResources.ReadValue("strLimitedDaysFormat", string.Empty);
            strLimitedDaysOne = VersionResources.ReadValue("strLimitedDaysOne", string.Empty);
            strLimitedDaysZero = VersionResources.ReadValue("strLimitedDaysZero", string.Empty);
            strLimitedExpired = VersionResources.ReadValue("strLimitedExpired", string.Empty);
            strLimitedAppTry = VersionResources.ReadValue("strLimitedAppTry", string.Empty);
            VersionResources.ReadClose();

            // The Buy License button gets the focus when the dialog opens.
            initiallyFocusedControl = btnBuyLicense;
        }

        #endregion Constructors

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Methods

        #region Event Handlers

        protected override void OnInitDialog(object sender, CyInitDialogEventArgs e)
        {
            // Puts the VersionResources caption before the title applied from the form resources,
            // so caption "X" and title "Trial" give "X - Trial".
            Text = string.Format("{0} - {1}", VersionResources.Caption, Text);

            base.OnInitDialog(sender, e);

            // A limited license takes precedence; the trial state is shown only when the product
            // is not limited.
            if (Licensing.LicenseHelper.IsLimited(ProductKey))
                LimitedExpirationInfo();
            else
                TrialExpirationInfo();

            ShowBanner();
        }

        #endregion Event Handlers

        #region Private Methods

        private void BtnBuyLicense_Click(object sender, EventArgs e)
        {
            // The user info dialog is opened modally over this one; its result is not checked and
            // this dialog stays open.
            new UserInfoDialog().ShowDialog(this);
        }

        private void BtnReadLicense_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog()
            {
                Filter = ResourceHelper.GetString("strLicensingFileFilter"),
                Title = btnReadLicense.Text
            };

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // Only the name part is kept, so the license can be copied into
                // GlobalConfig.LicensesPath under the same name.
                string fileName = Path.GetFileName(dialog.FileName);

                try
                {
                    if (string.IsNullOrEmpty(fileName))
                        throw new InvalidPathException("Invalid file name.");

                    // A rejected license shows the helper's last error with the picker title and
                    // leaves the dialog open for another try.
                    if (!Licensing.LicenseHelper.AddLicense(dialog.FileName, ProductKey))
                    {
                        Licensing.LicenseHelper.ShowLastError(dialog.Title);
                        return;
                    }

                    string licFilePath = Path.Combine(GlobalConfig.LicensesPath, fileName);
                    // The copy is skipped when the picked file already sits at the target path
                    // (compared case-insensitively), because copying a file onto itself would
                    // throw.
                    if (!licFilePath.Equals(dialog.FileName, StringComparison.InvariantCultureIgnoreCase))
                        File.Copy(dialog.FileName, licFilePath);

                    MessageBox.Show(ResourceHelper.GetString("strLicenseSuccess"), dialog.Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    // The dialog closes only after the license was added and copied.
                    Close();
                }
                catch (Licensing.LicensingValidationException ex)
                {
                    // Validation failures show the helper's last error and are logged; any other
                    // exception is only logged, and the dialog stays open in both cases.
                    Licensing.LicenseHelper.ShowLastError(dialog.Title);
                    Logging.Log(this, ex);
                }

                catch (Exception ex)
                {
                    Logging.Log(this, ex);
                }
            }
        }

        /// <summary>
        /// btnAppTry also has DialogResult set to Ignore in InitializeComponent, so clicking it
        /// gives the form that result.
        /// </summary>
        private void BtnAppTry_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void BtnAppQuit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Display information about limited expiration
        /// </summary>
        private void LimitedExpirationInfo()
        {
            // Try is shown only while IsLicensed is true; once it is false, Quit is shown instead.
            btnAppTry.Text = strLimitedAppTry;

            if (Licensing.LicenseHelper.IsLicensed(ProductKey))
            {
                btnAppQuit.Visible = false;
                btnAppTry.Visible = true;
            }
            else
            {
                btnAppQuit.Visible = true;
                btnAppTry.Visible = false;
            }

            if (Licensing.LicenseHelper.IsLicensed(ProductKey))
            {
                // Picks the message by count: 5 gives strLimitedDaysFormat with {0} = 5, 1 gives
                // strLimitedDaysOne, and 0 gives strLimitedDaysZero.
                int days = Licensing.LicenseHelper.DaysToExpirationLeft(ProductKey);
                if (days == 0)
                    lblDesc.Text = strLimitedDaysZero;

                else if (days == 1)
                    lblDesc.Text = strLimitedDaysOne;

                else
                    lblDesc.Text = string.Format(strLimitedDaysFormat, days);
            }
            else
                // Another - your active daily license has been expired
                lblDesc.Text = strLimitedExpired;
        }

        /// <summary>
        /// Display a trial days left or expired info
        /// </summary>
        private void TrialExpirationInfo()
        {
            btnAppTry.Text = strTrialAppTry;

            // The trial state is keyed on the application GUID: an expired trial hides Try and
            // shows Quit, otherwise the reverse.
            if (Licensing.LicenseHelper.HasExpired(Application.AppGuid))
            {
                btnAppQuit.Visible = true;
                btnAppTry.Visible = false;
            }
            else
            {
                btnAppQuit.Visible = false;
                btnAppTry.Visible = true;
            }

            if (!Licensing.LicenseHelper.HasExpired(Application.AppGuid))
            {
                // Uses the same 0, 1 or formatted-count selection as the limited branch.
                int days = Licensing.LicenseHelper.TrialDaysLeft(Application.AppGuid);
                if (days == 0)
                    lblDesc.Text = strTrialDaysZero;

                else if (days == 1)
                    lblDesc.Text = strTrialDaysOne;

                else
                    lblDesc.Text = string.Format(strTrialDaysFormat, days);
            }
            else
                // Your demo period has been expired
                lblDesc.Text = strTrialExpired;
        }

        private void ShowBanner()
        {
            // Banners are read from a Banner folder beside the executable and named Banner001.jpg,
            // Banner002.jpg and so on through the D3 format.
            string bannerFolderPath = Path.Combine(System.Windows.Forms.Application.StartupPath, "Banner");

            // Defaults to 1 when no value is stored.
            int bannerIndex = RegistryAccess.GetIntRegistryValue(BannerIndexName, 1);
            string bannerFilePath = Path.Combine(bannerFolderPath, string.Format("Banner{0:D3}.jpg", bannerIndex));

            // A missing file restarts the cycle at Banner001.jpg; for example, a stored 4 with
            // only three files falls back to 1.
            if (!File.Exists(bannerFilePath))
            {
                bannerIndex = 1;
                bannerFilePath = Path.Combine(bannerFolderPath, string.Format("Banner{0:D3}.jpg", bannerIndex));
            }

            if (File.Exists(bannerFilePath))
            {
                // The counter advances only when a file exists, so the next showing tries the
                // following number.
                bannerIndex++;
                RegistryAccess.SetIntRegistryValue(BannerIndexName, bannerIndex);

                try
                {
                    picBanner.Image = Image.FromFile(bannerFilePath);
                }
                catch (Exception ex)
                {
                    // A file that fails to load is logged at debug level and replaced by the
                    // about-page logo, which is also used when even Banner001.jpg is absent.
                    Logging.Log(this, "OnInitDialog", ex, LoggingType.Debug);

                    picBanner.Image = VersionResources.AboutPageLogo;
                }
            }
            else
              picBanner.Image = VersionResources.AboutPageLogo;
        }

        /// <summary>
        /// Creates the controls, applies their texts and layout from the form's resources, and
        /// wires each button's Click handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RhinoTrialDialog));
            this.lblDesc = new System.Windows.Forms.Label();
            this.btnReadLicense = new System.Windows.Forms.Button();
            this.picBanner = new System.Windows.Forms.PictureBox();
            this.btnAppQuit = new System.Windows.Forms.Button();
            this.btnAppTry = new System.Windows.Forms.Button();
            this.btnBuyLicense = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDesc
            // 
            resources.ApplyResources(this.lblDesc, "lblDesc");
            this.lblDesc.Name = "lblDesc";
            // 
            // btnReadLicense
            // 
            resources.ApplyResources(this.btnReadLicense, "btnReadLicense");
            this.btnReadLicense.Name = "btnReadLicense";
            this.btnReadLicense.UseVisualStyleBackColor = true;
            this.btnReadLicense.Click += new System.EventHandler(this.BtnReadLicense_Click);
            // 
            // picBanner
            // 
            resources.ApplyResources(this.picBanner, "picBanner");
            this.picBanner.Name = "picBanner";
            this.picBanner.TabStop = false;
            // 
            // btnAppQuit
            // 
            resources.ApplyResources(this.btnAppQuit, "btnAppQuit");
            this.btnAppQuit.Name = "btnAppQuit";
            this.btnAppQuit.UseVisualStyleBackColor = true;
            this.btnAppQuit.Click += new System.EventHandler(this.BtnAppQuit_Click);
            // 
            // btnAppTry
            // 
            this.btnAppTry.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            resources.ApplyResources(this.btnAppTry, "btnAppTry");
            this.btnAppTry.Name = "btnAppTry";
            this.btnAppTry.UseVisualStyleBackColor = true;
            this.btnAppTry.Click += new System.EventHandler(this.BtnAppTry_Click);
            // 
            // btnBuyLicense
            // 
            resources.ApplyResources(this.btnBuyLicense, "btnBuyLicense");
            this.btnBuyLicense.Name = "btnBuyLicense";
            this.btnBuyLicense.UseVisualStyleBackColor = true;
            this.btnBuyLicense.Click += new System.EventHandler(this.BtnBuyLicense_Click);
            // 
            // RhinoTrialDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnBuyLicense);
            this.Controls.Add(this.btnAppTry);
            this.Controls.Add(this.btnAppQuit);
            this.Controls.Add(this.picBanner);
            this.Controls.Add(this.btnReadLicense);
            this.Controls.Add(this.lblDesc);
            this.Name = "RhinoTrialDialog";
            this.ShowInTaskbar = true;
            this.Controls.SetChildIndex(this.lblDesc, 0);
            this.Controls.SetChildIndex(this.btnReadLicense, 0);
            this.Controls.SetChildIndex(this.picBanner, 0);
            this.Controls.SetChildIndex(this.btnAppQuit, 0);
            this.Controls.SetChildIndex(this.btnAppTry, 0);
            this.Controls.SetChildIndex(this.btnBuyLicense, 0);
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Private Methods
    }
}
