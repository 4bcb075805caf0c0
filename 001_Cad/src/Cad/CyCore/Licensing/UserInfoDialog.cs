/*
 * Lets the user request a licence through one of three expandable sections: opening a shop page,
 * mailing an XML license request through MAPI, or copying the same request to the clipboard for
 * offline use. The constructor reads every caption, the shop URL and the mail address from
 * VersionResources. When a section is expanded or collapsed, exg_ExpandedStateChanged sets the
 * other sections' states, and UpdateLayout then stacks the sections and resizes the form. The
 * updatingDialogData flag keeps those Expanded changes from re-entering the handler.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Infragistics.Win.Misc;

namespace Cad.CyCore.Licensing
{
	using Cad.CyGUI.Base;
	using Cad.CyUtil;
	using Cad.CyCore.Resources;

	public partial class UserInfoDialog:CyDialog
	{
		#region Constructors and Destructors

		public UserInfoDialog()
			: this("ArchitectureCADBasicV3")
		{ }

		public UserInfoDialog(string appIdentifier)
			: base()
		{
			InitializeComponent();

			appID = appIdentifier;

			this.initiallyFocusedControl = btnBuyShop;

			// Additional Initialization
			VersionResources.ReadOpen();
			this.expGroupShop.Text = VersionResources.ReadValue("strBuyShopTitle", string.Empty);
			lblShopDescription.Text = VersionResources.ReadValue("strBuyShopText", string.Empty);
			btnBuyShop.Text = VersionResources.ReadValue("strBuyShopButton", string.Empty);
			string url = VersionResources.ReadValue("strBuyShopURL", string.Empty);
			// A template containing {0} receives appID, so under the default constructor a query
			// ending in app={0} becomes app=ArchitectureCADBasicV3; if string.Format throws on a
			// malformed template, the catch logs it and keeps the raw string.
			try
			{
	            if (url.Contains("{0}"))
		            shopUrl = string.Format(url, appID);
	            else
		            shopUrl = url;

			}
			catch (Exception ex)
			{
                Logging.Log(this,"Constructor",ex);
	            shopUrl	= url;
			}

			this.expGroupMail.Text = VersionResources.ReadValue("strBuyMailTitle", string.Empty);
			lblMailDescription.Text = VersionResources.ReadValue("strBuyMailText", string.Empty);
			btnBuyMail.Text = VersionResources.ReadValue("strBuyMailButton", string.Empty);
			// Used by btnBuyMail_Click as the MAPI recipient.
			mailAddress = VersionResources.ReadValue("strBuyMailAddress", string.Empty);

			this.expGroupOffline.Text = VersionResources.ReadValue("strBuyOfflineTitle", string.Empty);
			lblOfflineDescription.Text = VersionResources.ReadValue("strBuyOfflineText", string.Empty);

			this.Text = VersionResources.ReadValue("strBuyTitle", string.Empty);
			VersionResources.ReadClose();
		}

		#endregion Constructors and Destructors

		#region Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		/// true if managed resources should be disposed; otherwise, false.
		/// </param>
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

		#region Private functions

		private void OnLoad(object sender, EventArgs e)
		{
			// The frame and title bar height, measured once the form exists; UpdateLayout adds it
			// so the client area fits the stacked sections.
			topOutOfClientArea = this.Height - this.ClientSize.Height;

			// With the flag set, expanding the shop section does not run the event handler, so the
			// overload is called directly to set the other sections and lay out once.
			updatingDialogData = true;
			try
			{
				expGroupShop.Expanded = true;

				exg_ExpandedStateChanged(expGroupShop);
			}
			finally
			{
				updatingDialogData = false;
			}
		}

		private void btnClipboard_Click(object sender, EventArgs e)
		{
			Clipboard.SetText(txtShopDeviceSerial.Text);
		}

		private void btnBuyShop_Click(object sender, EventArgs e)
		{
			// Any exception from starting the process is logged and swallowed, so the dialog stays
			// open.
			try
			{
				Process p = new Process();
				p.StartInfo.FileName = shopUrl;
				p.Start();
			}
			catch (Exception ex)
			{
				Logging.Log(this, "btnBuyShop_Click", ex);
			}
		}

		private void btnBuyMail_Click(object sender, EventArgs e)
		{
			string license = MakeLicenseRequest(false);

			// The request goes to a fixed file name in the temp folder, so each send overwrites
			// the previous file; it is written as UTF-8 before MAPI attaches it.
			string tempFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "LicenseRequest.xml");
			System.IO.File.WriteAllText(tempFile, license, Encoding.UTF8);

			Cad.CyUtil.Win32.MAPI mapi = new Cad.CyUtil.Win32.MAPI();
			mapi.AddAttachment(tempFile);
			mapi.AddRecipientTo(mailAddress);
			mapi.SendMailPopup(ResourceHelper.GetString("strLicenseMailSubject"), appID);
		}

		private void btnClipboard_Click2(object sender, EventArgs e)
		{
			Clipboard.SetText(MakeLicenseRequest(true));
		}

		private void exg_DoubleClick(object sender, EventArgs e)
		{
			UltraExpandableGroupBox uegb = sender as UltraExpandableGroupBox;
			// Senders that are not UltraExpandableGroupBox are ignored.
			if (uegb != null)
				uegb.Expanded = true;
		}

		private void exg_ExpandedStateChanged(object sender, EventArgs nouse)
		{
			// The overload below sets Expanded on the other sections, which raises this event
			// again; returning here stops that recursion, and it also skips the handler during
			// OnLoad.
			if (updatingDialogData)
				return;

			updatingDialogData = true;
			try
			{
				exg_ExpandedStateChanged(sender as Infragistics.Win.Misc.UltraExpandableGroupBox);
			}
			finally
			{
				updatingDialogData = false;
			}
		}

		private string MakeLicenseRequest(bool clipboard)
		{
			StringBuilder licenceRequest = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			licenceRequest.Append(Environment.NewLine);
			licenceRequest.AppendLine("<LicenseRequest>");
			licenceRequest.AppendFormat("  <AppID>{0}</AppID>{1}", appID, Environment.NewLine);
			// When clipboard is true, name, company and serial come from the offline section
			// exactly as typed; when it is false they come from the mail section, with '&' in name
			// and company written as &amp;.
			string lus = txtMailUserName.Text.Replace("&", "&amp;");
			string luc = txtMailUserCompany.Text.Replace("&", "&amp;");
			licenceRequest.AppendFormat("  <UserName>{0}</UserName>{1}", clipboard ? txtUserName.Text : lus, Environment.NewLine);
			licenceRequest.AppendFormat("  <UserCompany>{0}</UserCompany>{1}", clipboard ? txtUserCompany.Text : luc, Environment.NewLine);
			licenceRequest.AppendFormat("  <DeviceSerial>{0}</DeviceSerial>{1}", clipboard ? txtDeviceSerial.Text : txtMailDeviceSerial.Text, Environment.NewLine);
			licenceRequest.AppendLine("</LicenseRequest>");

			return licenceRequest.ToString();
		}

		private void exg_ExpandedStateChanged(UltraExpandableGroupBox expGroup)
		{
			// Shop and mail act as a pair: expanding one collapses the other and collapsing one
			// expands the other, while offline is collapsed. Expanding offline collapses both, and
			// collapsing offline expands shop. E.g. when the user collapses shop, mail expands and
			// offline collapses.
			bool expanded = expGroup.Expanded;
			if (expGroup == expGroupShop)
			{
				expGroupMail.Expanded = !expanded;
				expGroupOffline.Expanded = false;
			}
			else if (expGroup == expGroupMail)
			{
				expGroupShop.Expanded = !expanded;
				expGroupOffline.Expanded = false;
			}
			else if (expGroup == expGroupOffline)
			{
				expGroupShop.Expanded = !expanded;
				expGroupMail.Expanded = false;
			}

			UpdateLayout();
		}

		/// <summary>
		/// The gap in pixels above, between and below the three sections.
		/// </summary>
		const int vSpace = 12;
		/// <summary>
		/// Places the sections top to bottom by their current heights, then sets the form height.
		/// E.g. heights 180, 30 and 30 give tops 12, 204 and 246 and a client height of 288.
		/// </summary>
		private void UpdateLayout()
		{
			int top = vSpace;
			expGroupShop.Top = top;
			top += expGroupShop.Height;
			top += vSpace;

			expGroupMail.Top = top;
			top += expGroupMail.Height;
			top += vSpace;

			expGroupOffline.Top = top;
			top += expGroupOffline.Height;
			top += vSpace;

			Height = top + topOutOfClientArea;
		}

		#endregion// Private functions

		#endregion Methods

		#region Fields

		readonly private IContainer components;
		private Infragistics.Win.Misc.UltraExpandableGroupBox expGroupShop;
		private Infragistics.Win.Misc.UltraExpandableGroupBoxPanel expGroupShopPanel;
		private Infragistics.Win.Misc.UltraExpandableGroupBox expGroupMail;
		private Infragistics.Win.Misc.UltraExpandableGroupBoxPanel expGroupMailPanel;
		private Label lblMailDeviceSerial;
		private TextBox txtMailUserCompany;
		private TextBox txtMailUserName;
		private Label lblMailUserCompany;
		private Label lblMailInfo;
		private TextBox txtMailDeviceSerial;
		private Label lblMailUserName;
		private Infragistics.Win.Misc.UltraExpandableGroupBox expGroupOffline;
		private Infragistics.Win.Misc.UltraExpandableGroupBoxPanel expGroupOfflinePanel;
		private Button btnClipboard;
		private Label lblDeviceSerial;
		private TextBox txtDeviceSerial;
		private TextBox txtUserCompany;
		private Label lblUserCompany;
		private Label lblInfo;
		private TextBox txtUserName;
		private Label lblUserName;
		private Button btnBuyShop;
		private Label lblShopDeviceSerial;
		private TextBox txtShopDeviceSerial;
		private Label lblShopDescription;
		private Label lblMailDescription;
		private Button btnBuyMail;
		private Label lblOfflineDescription;
		private Button btnClipboard2;

		/// <summary>
		/// Placed in the shop URL, in the license request and in the mail call.
		/// </summary>
		readonly private string appID;

		readonly private string shopUrl;
		readonly private string mailAddress;

		private int topOutOfClientArea;

		private const string appIdentifier = "ArchitectureCADBasicV3";

		#endregion Fields
    }
}
