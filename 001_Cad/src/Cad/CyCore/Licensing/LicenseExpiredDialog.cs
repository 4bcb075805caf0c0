using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Resources;
using System.Security.Permissions;
using System.Reflection;
using Cad.CyCore.PlugIn;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Win32;
using Cad.CyUtil.Win32.Unmanaged;
using Cad.DalraVel;
using Cad.MiveTro.PlugIn;

namespace Cad.CyCore.Licensing
{
	/// <summary>
	/// Dialog that lists the plug-ins whose trial period has expired.
	/// </summary>
	public class LicenseExpiredDialog : CyDialog
	{
		#region Data fields

		private Label lblDesc;
		private LicenseComponentListBox lstLicenseComponents;
		private Button btnBuyOnline;
		private Button btnRemoveLicenses;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Indicates the registry key for the list of PlugIn assembly names from plug-ins that should be removed
		/// till the next start of CADEMIA.
		/// </summary>
		public const String RemoveExpiredPlugInsKey = "RemoveExpiredPlugIns";

		#endregion

		/// <summary>
		/// The version-specific button text is set after InitializeComponent so that it replaces
		/// the text applied from the form resources.
		/// </summary>
		public LicenseExpiredDialog()
			:	base(DialogCreateFlags.PreventValidation)
		{
			InitializeComponent();

			this.btnBuyOnline.Text = VersionResources.LicenseBuyOnlineText;
			this.initiallyFocusedControl = this.btnBuyOnline;
		}

		#region Overrides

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

		/// <summary>
		/// Called when the dialog is initialized.
		/// </summary>
		/// <param name="sender">The object that raised the event.</param>
		/// <param name="e">The event data.</param>
		protected override void OnInitDialog(Object sender, CyInitDialogEventArgs e)
		{
			base.OnInitDialog(sender, e);

			// Clearing first keeps a repeated initialisation from listing a plug-in twice. The
			// filter must match ReportPlugInsExpired, or the dialog could open with an empty list.
			lstLicenseComponents.Items.Clear();
			foreach (PlugInData plugInData in DalraVelHost.PlugIns)
			{
				ILicenseComponent plugIn = plugInData.PlugIn as ILicenseComponent;
				if ((plugIn != null) && (!plugIn.IsLicensed) && (plugIn.TrialExpired))
				{
					lstLicenseComponents.Items.Add(new LicenseComponentListBoxItem(plugInData));
				}
			}
		}

		#endregion

		#region Event handlers

		private void btnBuyOnline_Click(Object sender, EventArgs e)
		{
			try
			{
				// The URL is passed as the file name so the shell opens it with its default
				// handler. A failure is only logged, and the dialog closes either way.
				Process p = new Process();
				p.StartInfo.FileName = VersionResources.LicenseBuyOnlineURL;
				p.Start();
			}
			catch (Exception ex)
			{
				Logging.Log(this, "btnBuyOnline_Click", ex, LoggingType.Error);
			}

			this.Close();
		}

		private void btnRemoveLicenses_Click(Object sender, EventArgs e)
		{
			// Builds a semicolon-separated list of the assembly locations of the checked items
			// only, e.g. two checked plug-ins give "pathA;pathB".
			StringBuilder sb = new StringBuilder();

			foreach (Object o in lstLicenseComponents.Items)
			{
				LicenseComponentListBoxItem item = o as LicenseComponentListBoxItem;
				if ((item != null) && (item.ItemChecked))
				{
					Assembly a = Assembly.GetAssembly(item.LicenseComponent.GetType());
					if (a == null)
						continue;

					if (sb.Length > 0)
						sb.Append(';');
					sb.Append(a.Location);
				}
			}

			// If nothing is checked, the key is removed, so a list stored by an earlier run is not
			// acted on.
			if (sb.Length > 0)
				RegistryAccess.SetStringRegistryValue(RemoveExpiredPlugInsKey, sb.ToString());
			else
				RegistryAccess.RemoveRegistryKey(RemoveExpiredPlugInsKey);

			this.Close();
		}

		#endregion

		/// <summary>
		/// Reports all plug-ins that have expired their trial period.  If one or more plug-ins have expired then shows
		/// this dialog.
		/// </summary>
		public static void ReportPlugInsExpired()
		{
			// Stops at the first unlicensed plug-in whose trial has expired. The modal dialog is
			// shown only if at least one is found.
			Boolean bExpired = false;
			foreach (PlugInData pid in DalraVelHost.PlugIns)
			{
				ILicenseComponent lc = pid.PlugIn as ILicenseComponent;
				if ((lc != null) && (!lc.IsLicensed) && (lc.TrialExpired))
				{
					bExpired = true;
					break;
				}
			}

			if (bExpired)
			{
				new LicenseExpiredDialog().ShowDialog(Application.MDIWindow);
			}
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseExpiredDialog));
			this.lstLicenseComponents = new Cad.CyCore.Licensing.LicenseComponentListBox();
			this.btnBuyOnline = new System.Windows.Forms.Button();
			this.lblDesc = new System.Windows.Forms.Label();
			this.btnRemoveLicenses = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lstLicenseComponents
			// 
			this.lstLicenseComponents.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lstLicenseComponents.FormattingEnabled = true;
			resources.ApplyResources(this.lstLicenseComponents, "licenseComponentListBox");
			this.lstLicenseComponents.Name = "licenseComponentListBox";
			this.lstLicenseComponents.ShowCheckBoxes = true;
			// 
			// btnBuyOnline
			// 
			resources.ApplyResources(this.btnBuyOnline, "btnBuyOnline");
			this.btnBuyOnline.Name = "btnBuyOnline";
			this.btnBuyOnline.UseVisualStyleBackColor = true;
			this.btnBuyOnline.Click += new System.EventHandler(this.btnBuyOnline_Click);
			// 
			// lblDesc
			// 
			resources.ApplyResources(this.lblDesc, "lblDesc");
			this.lblDesc.Name = "lblDesc";
			// 
			// btnRemoveLicenses
			// 
			resources.ApplyResources(this.btnRemoveLicenses, "btnRemoveLicenses");
			this.btnRemoveLicenses.Name = "btnRemoveLicenses";
			this.btnRemoveLicenses.UseVisualStyleBackColor = true;
			this.btnRemoveLicenses.Click += new System.EventHandler(this.btnRemoveLicenses_Click);
			// 
			// LicenseExpiredDialog
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnRemoveLicenses);
			this.Controls.Add(this.lblDesc);
			this.Controls.Add(this.btnBuyOnline);
			this.Controls.Add(this.lstLicenseComponents);
			this.Name = "LicenseExpiredDialog";
			this.ShowInTaskbar = true;
			this.Controls.SetChildIndex(this.lstLicenseComponents, 0);
			this.Controls.SetChildIndex(this.btnBuyOnline, 0);
			this.Controls.SetChildIndex(this.lblDesc, 0);
			this.Controls.SetChildIndex(this.btnRemoveLicenses, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	}
}
