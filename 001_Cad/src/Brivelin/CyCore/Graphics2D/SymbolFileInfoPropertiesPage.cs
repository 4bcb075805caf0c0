/*
 * Shows a symbol file's product and company names with their links, a PDF chunk button and the
 * file path, all read from a SymbolFileInfoProperties data object. Building the controls can be
 * put off: with preInitialize true the constructor reads only the page size and caption from
 * resources, and PostInitialize builds the controls later through Initialize. OnInitDialogPage
 * fills the controls, so they must exist before it runs.
 */
using System.Windows.Forms;
using Brivelin.CyGUI.Base;
using System.Drawing;

namespace Brivelin.CyCore.Graphics2D
{
	/// <summary>
	/// Page of symbol dialog containing general settings.
	/// </summary>
	public class SymbolFileInfoPropertiesPage : CyUserDialogPage
	{
		#region Construction / Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolFileInfoPropertiesPage"/> class.
		/// </summary>
		public SymbolFileInfoPropertiesPage()
			: this(false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolFileInfoPropertiesPage"/> class.
		/// </summary>
		public SymbolFileInfoPropertiesPage(bool preInitialize)
		{
			// Returns early without creating any child controls; preInitialized, preInitSize and
			// preInitText are set instead, and the controls are built only when PostInitialize
			// calls Initialize.
			if (preInitialize)
			{
				preInitialized = true;
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Brivelin.CyCore.Graphics2D.SymbolFileInfoPropertiesPage));
				preInitSize = (System.Drawing.Size)resources.GetObject("$this.Size");
				preInitText = resources.GetString("$this.Text");
				return;
			}

			// Without pre-initialization the controls are built right away by the designer code.
			Initialize();
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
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

		#endregion Construction / Destruction

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SymbolFileInfoPropertiesPage));
			this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
			this.lblPathValue = new Brivelin.CyGUI.Controls.PathLabel();
			this.btnPDF = new Brivelin.CyGUI.Controls.PdfChunkButton();
			this.lnkCompanyLink = new Brivelin.CyGUI.Controls.CyLinkLabel();
			this.lnkProductLink = new Brivelin.CyGUI.Controls.CyLinkLabel();
			this.lblCompanyLink = new System.Windows.Forms.Label();
			this.lblProductLink = new System.Windows.Forms.Label();
			this.lblCompanyValue = new System.Windows.Forms.Label();
			this.lblCompany = new System.Windows.Forms.Label();
			this.lblProductValue = new System.Windows.Forms.Label();
			this.lblProduct = new System.Windows.Forms.Label();
			this.lblFile = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
			this.ultraGroupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			//
			// ultraGroupBox1
			//
			this.ultraGroupBox1.Controls.Add(this.lblPathValue);
			this.ultraGroupBox1.Controls.Add(this.btnPDF);
			this.ultraGroupBox1.Controls.Add(this.lnkCompanyLink);
			this.ultraGroupBox1.Controls.Add(this.lnkProductLink);
			this.ultraGroupBox1.Controls.Add(this.lblCompanyLink);
			this.ultraGroupBox1.Controls.Add(this.lblProductLink);
			this.ultraGroupBox1.Controls.Add(this.lblCompanyValue);
			this.ultraGroupBox1.Controls.Add(this.lblCompany);
			this.ultraGroupBox1.Controls.Add(this.lblProductValue);
			this.ultraGroupBox1.Controls.Add(this.lblProduct);
			this.ultraGroupBox1.Controls.Add(this.lblFile);
			resources.ApplyResources(this.ultraGroupBox1, "ultraGroupBox1");
			this.ultraGroupBox1.Name = "ultraGroupBox1";
			//
			// lblPathValue
			//
			this.lblPathValue.BackColor = System.Drawing.Color.Transparent;
			this.lblPathValue.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.lblPathValue, "lblPathValue");
			this.lblPathValue.Name = "lblPathValue";
			//
			// btnPDF
			//
			resources.ApplyResources(this.btnPDF, "btnPDF");
			this.btnPDF.Name = "btnPDF";
			//
			// lnkCompanyLink
			//
			resources.ApplyResources(this.lnkCompanyLink, "lnkCompanyLink");
			this.lnkCompanyLink.Name = "lnkCompanyLink";
			//
			// lnkProductLink
			//
			resources.ApplyResources(this.lnkProductLink, "lnkProductLink");
			this.lnkProductLink.Name = "lnkProductLink";
			//
			// lblCompanyLink
			//
			resources.ApplyResources(this.lblCompanyLink, "lblCompanyLink");
			this.lblCompanyLink.BackColor = System.Drawing.Color.Transparent;
			this.lblCompanyLink.Name = "lblCompanyLink";
			//
			// lblProductLink
			//
			resources.ApplyResources(this.lblProductLink, "lblProductLink");
			this.lblProductLink.BackColor = System.Drawing.Color.Transparent;
			this.lblProductLink.Name = "lblProductLink";
			//
			// lblCompanyValue
			//
			this.lblCompanyValue.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblCompanyValue, "lblCompanyValue");
			this.lblCompanyValue.Name = "lblCompanyValue";
			//
			// lblCompany
			//
			resources.ApplyResources(this.lblCompany, "lblCompany");
			this.lblCompany.BackColor = System.Drawing.Color.Transparent;
			this.lblCompany.Name = "lblCompany";
			//
			// lblProductValue
			//
			this.lblProductValue.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.lblProductValue, "lblProductValue");
			this.lblProductValue.Name = "lblProductValue";
			//
			// lblProduct
			//
			resources.ApplyResources(this.lblProduct, "lblProduct");
			this.lblProduct.BackColor = System.Drawing.Color.Transparent;
			this.lblProduct.Name = "lblProduct";
			//
			// lblFile
			//
			resources.ApplyResources(this.lblFile, "lblFile");
			this.lblFile.Name = "lblFile";
			//
			// SymbolFileInfoPropertiesPage
			//
			this.Controls.Add(this.ultraGroupBox1);
			this.Name = "SymbolFileInfoPropertiesPage";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
			this.ultraGroupBox1.ResumeLayout(false);
			this.ultraGroupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		private System.ComponentModel.IContainer components = null;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
		private Brivelin.CyGUI.Controls.PathLabel lblPathValue;
		private Brivelin.CyGUI.Controls.PdfChunkButton btnPDF;
		private Brivelin.CyGUI.Controls.CyLinkLabel lnkCompanyLink;
		private Brivelin.CyGUI.Controls.CyLinkLabel lnkProductLink;
		private System.Windows.Forms.Label lblCompanyLink;
		private System.Windows.Forms.Label lblProductLink;
		private System.Windows.Forms.Label lblCompanyValue;
		private System.Windows.Forms.Label lblCompany;
		private System.Windows.Forms.Label lblProductValue;
		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.Label lblFile;
		#region Overrides

		/// <summary>
		/// Called when the dialog page should be initialized.
		/// </summary>
		/// <param name="sender">The <see cref="ICyDialogPage"/> object that fires the event.</param>
		/// <param name="e">The <see cref="CyInitDialogEventArgs"/> instance containing the event data.</param>
		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			// Any other Data type returns here, before base.OnInitDialogPage is called.
			SymbolFileInfoProperties dialogData = Data as SymbolFileInfoProperties;
			if (dialogData == null)
				return;

			// Without SymbolInfo, the name and link controls keep the values they got from
			// resources in InitializeComponent.
			if (dialogData.SymbolInfo != null)
			{
				lnkProductLink.SetValues(dialogData.SymbolInfo.ProductLink, dialogData.SymbolInfo.ProductLinkText);
				lblCompanyValue.Text = dialogData.SymbolInfo.Company;
				lnkCompanyLink.SetValues(dialogData.SymbolInfo.CompanyLink, dialogData.SymbolInfo.CompanyLinkText);
				lblProductValue.Text = dialogData.SymbolInfo.Product;
			}

			// A null PDFChunk leaves btnPDF with whatever chunk it already holds.
			if (dialogData.PDFChunk != null)
			{
				btnPDF.PdfChunk = dialogData.PDFChunk;
			}

			// The file path is shown whether or not SymbolInfo is present.
			lblPathValue.Text = dialogData.FileName;
			base.OnInitDialogPage(sender, e);
		}

		#endregion Overrides

		#region Construction / Destruction

		/// <summary>
		/// Wraps InitializeComponent so that the constructor and PostInitialize build the controls
		/// the same way.
		/// </summary>
		private void	Initialize()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

		#endregion Construction / Destruction

		#region ICyDialogPage

		/// <summary>
		/// Post-initializes the dialog page.
		/// </summary>
		public override void PostInitialize()
		{
			// The base post-initialization runs first; for a page constructed with preInitialize
			// true, this call is where the controls are actually created.
			base.PostInitialize();
			Initialize();
		}
		#endregion ICyDialogPage
	}
}
