namespace Cad.CyCore.Licensing
{
	partial class UserInfoDialog
	{
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserInfoDialog));
			Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			this.expGroupShop = new Infragistics.Win.Misc.UltraExpandableGroupBox();
			this.expGroupShopPanel = new Infragistics.Win.Misc.UltraExpandableGroupBoxPanel();
			this.btnClipboard = new System.Windows.Forms.Button();
			this.lblShopDescription = new System.Windows.Forms.Label();
			this.btnBuyShop = new System.Windows.Forms.Button();
			this.lblShopDeviceSerial = new System.Windows.Forms.Label();
			this.txtShopDeviceSerial = new System.Windows.Forms.TextBox();
			this.expGroupMail = new Infragistics.Win.Misc.UltraExpandableGroupBox();
			this.expGroupMailPanel = new Infragistics.Win.Misc.UltraExpandableGroupBoxPanel();
			this.btnBuyMail = new System.Windows.Forms.Button();
			this.lblMailDescription = new System.Windows.Forms.Label();
			this.lblMailDeviceSerial = new System.Windows.Forms.Label();
			this.txtMailDeviceSerial = new System.Windows.Forms.TextBox();
			this.txtMailUserCompany = new System.Windows.Forms.TextBox();
			this.lblMailUserCompany = new System.Windows.Forms.Label();
			this.lblMailInfo = new System.Windows.Forms.Label();
			this.txtMailUserName = new System.Windows.Forms.TextBox();
			this.lblMailUserName = new System.Windows.Forms.Label();
			this.expGroupOffline = new Infragistics.Win.Misc.UltraExpandableGroupBox();
			this.expGroupOfflinePanel = new Infragistics.Win.Misc.UltraExpandableGroupBoxPanel();
			this.lblOfflineDescription = new System.Windows.Forms.Label();
			this.btnClipboard2 = new System.Windows.Forms.Button();
			this.lblDeviceSerial = new System.Windows.Forms.Label();
			this.txtDeviceSerial = new System.Windows.Forms.TextBox();
			this.txtUserCompany = new System.Windows.Forms.TextBox();
			this.lblUserCompany = new System.Windows.Forms.Label();
			this.lblInfo = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lblUserName = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.expGroupShop)).BeginInit();
			this.expGroupShop.SuspendLayout();
			this.expGroupShopPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.expGroupMail)).BeginInit();
			this.expGroupMail.SuspendLayout();
			this.expGroupMailPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.expGroupOffline)).BeginInit();
			this.expGroupOffline.SuspendLayout();
			this.expGroupOfflinePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// expGroupShop
			// 
			resources.ApplyResources(this.expGroupShop, "expGroupShop");
			this.expGroupShop.Controls.Add(this.expGroupShopPanel);
			this.expGroupShop.ExpandedSize = new System.Drawing.Size(390, 180);
			this.expGroupShop.ExpansionIndicator = Infragistics.Win.Misc.GroupBoxExpansionIndicator.CheckBox;
			appearance.FontData.BoldAsString = resources.GetString("resource.BoldAsString");
			appearance.FontData.SizeInPoints = (float)resources.GetObject("resource.SizeInPoints");
			this.expGroupShop.HeaderAppearance = appearance;
			this.expGroupShop.Name = "expGroupShop";
			this.expGroupShop.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2007;
			this.expGroupShop.ExpandedStateChanged += new System.EventHandler(this.exg_ExpandedStateChanged);
			this.expGroupShop.DoubleClick += new System.EventHandler(this.exg_DoubleClick);
			// 
			// expGroupShopPanel
			// 
			this.expGroupShopPanel.Controls.Add(this.btnClipboard);
			this.expGroupShopPanel.Controls.Add(this.lblShopDescription);
			this.expGroupShopPanel.Controls.Add(this.btnBuyShop);
			this.expGroupShopPanel.Controls.Add(this.lblShopDeviceSerial);
			this.expGroupShopPanel.Controls.Add(this.txtShopDeviceSerial);
			resources.ApplyResources(this.expGroupShopPanel, "expGroupShopPanel");
			this.expGroupShopPanel.Name = "expGroupShopPanel";
			// 
			// btnClipboard
			// 
			resources.ApplyResources(this.btnClipboard, "btnShopClipboard");
			this.btnClipboard.Name = "btnShopClipboard";
			this.btnClipboard.UseVisualStyleBackColor = true;
			this.btnClipboard.Click += new System.EventHandler(this.btnClipboard_Click);
			// 
			// lblShopDescription
			// 
			this.lblShopDescription.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblShopDescription, "lblShopDescription");
			this.lblShopDescription.Name = "lblShopDescription";
			// 
			// btnBuyShop
			// 
			resources.ApplyResources(this.btnBuyShop, "btnBuyShop");
			this.btnBuyShop.Name = "btnBuyShop";
			this.btnBuyShop.UseVisualStyleBackColor = true;
			this.btnBuyShop.Click += new System.EventHandler(this.btnBuyShop_Click);
			// 
			// lblShopDeviceSerial
			// 
			resources.ApplyResources(this.lblShopDeviceSerial, "lblShopDeviceSerial");
			this.lblShopDeviceSerial.BackColor = System.Drawing.Color.Transparent;
			this.lblShopDeviceSerial.Name = "lblShopDeviceSerial";
			// 
			// txtShopDeviceSerial
			// 
			resources.ApplyResources(this.txtShopDeviceSerial, "txtShopDeviceSerial");
			this.txtShopDeviceSerial.Name = "txtShopDeviceSerial";
			this.txtShopDeviceSerial.ReadOnly = true;
			// 
			// expGroupMail
			// 
			resources.ApplyResources(this.expGroupMail, "expGroupMail");
			this.expGroupMail.Controls.Add(this.expGroupMailPanel);
			this.expGroupMail.ExpandedSize = new System.Drawing.Size(390, 220);
			this.expGroupMail.ExpansionIndicator = Infragistics.Win.Misc.GroupBoxExpansionIndicator.CheckBox;
			appearance2.FontData.BoldAsString = resources.GetString("resource.BoldAsString1");
			appearance2.FontData.SizeInPoints = (float)resources.GetObject("resource.SizeInPoints1");
			this.expGroupMail.HeaderAppearance = appearance2;
			this.expGroupMail.Name = "expGroupMail";
			this.expGroupMail.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2007;
			this.expGroupMail.ExpandedStateChanged += new System.EventHandler(this.exg_ExpandedStateChanged);
			this.expGroupMail.DoubleClick += new System.EventHandler(this.exg_DoubleClick);
			// 
			// expGroupMailPanel
			// 
			this.expGroupMailPanel.Controls.Add(this.btnBuyMail);
			this.expGroupMailPanel.Controls.Add(this.lblMailDescription);
			this.expGroupMailPanel.Controls.Add(this.lblMailDeviceSerial);
			this.expGroupMailPanel.Controls.Add(this.txtMailDeviceSerial);
			this.expGroupMailPanel.Controls.Add(this.txtMailUserCompany);
			this.expGroupMailPanel.Controls.Add(this.lblMailUserCompany);
			this.expGroupMailPanel.Controls.Add(this.lblMailInfo);
			this.expGroupMailPanel.Controls.Add(this.txtMailUserName);
			this.expGroupMailPanel.Controls.Add(this.lblMailUserName);
			resources.ApplyResources(this.expGroupMailPanel, "expGroupMailPanel");
			this.expGroupMailPanel.Name = "expGroupMailPanel";
			// 
			// btnBuyMail
			// 
			resources.ApplyResources(this.btnBuyMail, "btnBuyMail");
			this.btnBuyMail.Name = "btnBuyMail";
			this.btnBuyMail.UseVisualStyleBackColor = true;
			this.btnBuyMail.Click += new System.EventHandler(this.btnBuyMail_Click);
			// 
			// lblMailDescription
			// 
			this.lblMailDescription.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblMailDescription, "lblMailDescription");
			this.lblMailDescription.Name = "lblMailDescription";
			// 
			// lblMailDeviceSerial
			// 
			resources.ApplyResources(this.lblMailDeviceSerial, "lblMailDeviceSerial");
			this.lblMailDeviceSerial.BackColor = System.Drawing.Color.Transparent;
			this.lblMailDeviceSerial.Name = "lblMailDeviceSerial";
			// 
			// txtMailDeviceSerial
			// 
			this.txtMailDeviceSerial.AcceptsReturn = true;
			resources.ApplyResources(this.txtMailDeviceSerial, "txtMailDeviceSerial");
			this.txtMailDeviceSerial.Name = "txtMailDeviceSerial";
			this.txtMailDeviceSerial.ReadOnly = true;
			// 
			// txtMailUserCompany
			// 
			resources.ApplyResources(this.txtMailUserCompany, "txtMailUserCompany");
			this.txtMailUserCompany.Name = "txtMailUserCompany";
			// 
			// lblMailUserCompany
			// 
			resources.ApplyResources(this.lblMailUserCompany, "lblMailUserCompany");
			this.lblMailUserCompany.BackColor = System.Drawing.Color.Transparent;
			this.lblMailUserCompany.Name = "lblMailUserCompany";
			// 
			// lblMailInfo
			// 
			resources.ApplyResources(this.lblMailInfo, "lblMailInfo");
			this.lblMailInfo.BackColor = System.Drawing.Color.Transparent;
			this.lblMailInfo.Name = "lblMailInfo";
			// 
			// txtMailUserName
			// 
			resources.ApplyResources(this.txtMailUserName, "txtMailUserName");
			this.txtMailUserName.Name = "txtMailUserName";
			// 
			// lblMailUserName
			// 
			resources.ApplyResources(this.lblMailUserName, "lblMailUserName");
			this.lblMailUserName.BackColor = System.Drawing.Color.Transparent;
			this.lblMailUserName.Name = "lblMailUserName";
			// 
			// expGroupOffline
			// 
			resources.ApplyResources(this.expGroupOffline, "expGroupOffline");
			this.expGroupOffline.Controls.Add(this.expGroupOfflinePanel);
			this.expGroupOffline.ExpandedSize = new System.Drawing.Size(390, 202);
			this.expGroupOffline.ExpansionIndicator = Infragistics.Win.Misc.GroupBoxExpansionIndicator.CheckBox;
			appearance3.FontData.BoldAsString = resources.GetString("resource.BoldAsString2");
			appearance3.FontData.SizeInPoints = (float)resources.GetObject("resource.SizeInPoints2");
			this.expGroupOffline.HeaderAppearance = appearance3;
			this.expGroupOffline.Name = "expGroupOffline";
			this.expGroupOffline.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2007;
			this.expGroupOffline.ExpandedStateChanged += new System.EventHandler(this.exg_ExpandedStateChanged);
			this.expGroupOffline.DoubleClick += new System.EventHandler(this.exg_DoubleClick);
			// 
			// expGroupOfflinePanel
			// 
			this.expGroupOfflinePanel.Controls.Add(this.lblOfflineDescription);
			this.expGroupOfflinePanel.Controls.Add(this.btnClipboard2);
			this.expGroupOfflinePanel.Controls.Add(this.lblDeviceSerial);
			this.expGroupOfflinePanel.Controls.Add(this.txtDeviceSerial);
			this.expGroupOfflinePanel.Controls.Add(this.txtUserCompany);
			this.expGroupOfflinePanel.Controls.Add(this.lblUserCompany);
			this.expGroupOfflinePanel.Controls.Add(this.lblInfo);
			this.expGroupOfflinePanel.Controls.Add(this.txtUserName);
			this.expGroupOfflinePanel.Controls.Add(this.lblUserName);
			resources.ApplyResources(this.expGroupOfflinePanel, "expGroupOfflinePanel");
			this.expGroupOfflinePanel.Name = "expGroupOfflinePanel";
			// 
			// lblOfflineDescription
			// 
			this.lblOfflineDescription.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblOfflineDescription, "lblOfflineDescription");
			this.lblOfflineDescription.Name = "lblOfflineDescription";
			// 
			// btnClipboard2
			// 
			resources.ApplyResources(this.btnClipboard2, "btnClipboard");
			this.btnClipboard2.Name = "btnClipboard";
			this.btnClipboard2.UseVisualStyleBackColor = true;
			this.btnClipboard2.Click += new System.EventHandler(this.btnClipboard_Click2);
			// 
			// lblDeviceSerial
			// 
			resources.ApplyResources(this.lblDeviceSerial, "lblDeviceSerial");
			this.lblDeviceSerial.BackColor = System.Drawing.Color.Transparent;
			this.lblDeviceSerial.Name = "lblDeviceSerial";
			// 
			// txtDeviceSerial
			// 
			resources.ApplyResources(this.txtDeviceSerial, "txtDeviceSerial");
			this.txtDeviceSerial.Name = "txtDeviceSerial";
			this.txtDeviceSerial.ReadOnly = true;
			// 
			// txtUserCompany
			// 
			resources.ApplyResources(this.txtUserCompany, "txtUserCompany");
			this.txtUserCompany.Name = "txtUserCompany";
			// 
			// lblUserCompany
			// 
			resources.ApplyResources(this.lblUserCompany, "lblUserCompany");
			this.lblUserCompany.BackColor = System.Drawing.Color.Transparent;
			this.lblUserCompany.Name = "lblUserCompany";
			// 
			// lblInfo
			// 
			resources.ApplyResources(this.lblInfo, "lblInfo");
			this.lblInfo.BackColor = System.Drawing.Color.Transparent;
			this.lblInfo.Name = "lblInfo";
			// 
			// txtUserName
			// 
			resources.ApplyResources(this.txtUserName, "txtUserName");
			this.txtUserName.Name = "txtUserName";
			// 
			// lblUserName
			// 
			resources.ApplyResources(this.lblUserName, "lblUserName");
			this.lblUserName.BackColor = System.Drawing.Color.Transparent;
			this.lblUserName.Name = "lblUserName";
			// 
			// UserInfoDialog
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.expGroupOffline);
			this.Controls.Add(this.expGroupMail);
			this.Controls.Add(this.expGroupShop);
			this.Name = "UserInfoDialog";
			this.ShowInTaskbar = true;
			this.Load += new System.EventHandler(this.OnLoad);
			this.Controls.SetChildIndex(this.expGroupShop, 0);
			this.Controls.SetChildIndex(this.expGroupMail, 0);
			this.Controls.SetChildIndex(this.expGroupOffline, 0);
			((System.ComponentModel.ISupportInitialize)(this.expGroupShop)).EndInit();
			this.expGroupShop.ResumeLayout(false);
			this.expGroupShopPanel.ResumeLayout(false);
			this.expGroupShopPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.expGroupMail)).EndInit();
			this.expGroupMail.ResumeLayout(false);
			this.expGroupMailPanel.ResumeLayout(false);
			this.expGroupMailPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.expGroupOffline)).EndInit();
			this.expGroupOffline.ResumeLayout(false);
			this.expGroupOfflinePanel.ResumeLayout(false);
			this.expGroupOfflinePanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
