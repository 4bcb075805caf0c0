/*
 * Dialog page showing information about a symbol file: company, product, their links, an attached
 * PDF chunk and the file path. With preInitialize set, the constructor only reads the page size
 * and text from resources, and the controls are not created until PostInitialize runs.
 * OnInitDialogPage then copies the values from the page's Data into those controls, so the
 * controls must already exist by then.
 */
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Infragistics.Win.Misc;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Cad.CyCore.Graphics2D
{
	public class SymbolFileInfoPropertiesPage : CyUserDialogPage
	{
		private IContainer components;

		private UltraGroupBox ultraGroupBox1;

		private PathLabel lblPathValue;

		private PdfChunkButton btnPDF;

		private CyLinkLabel lnkCompanyLink;

		private CyLinkLabel lnkProductLink;

		private Label lblCompanyLink;

		private Label lblProductLink;

		private Label lblCompanyValue;

		private Label lblCompany;

		private Label lblProductValue;

		private Label lblProduct;

		private Label lblFile;

		public SymbolFileInfoPropertiesPage()
			: this(false)
		{
		}

		public SymbolFileInfoPropertiesPage(bool preInitialize)
		{
			// In the pre-initialized state none of the control fields are set, so OnInitDialogPage
			// would fail on them until PostInitialize has created them.
			if (preInitialize)
			{
				base.preInitialized = true;
				ResourceManager resourceManager = new ResourceManager(typeof(SymbolFileInfoPropertiesPage));
				base.preInitSize = (Size)resourceManager.GetObject("$this.Size");
				base.preInitText = resourceManager.GetString("$this.Text");
			}
			else
			{
				this.InitializeMyComponent();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SymbolFileInfoPropertiesPage));
			ultraGroupBox1 = new UltraGroupBox();
			lblPathValue = new PathLabel();
			btnPDF = new PdfChunkButton();
			lnkCompanyLink = new CyLinkLabel();
			lnkProductLink = new CyLinkLabel();
			lblCompanyLink = new Label();
			lblProductLink = new Label();
			lblCompanyValue = new Label();
			lblCompany = new Label();
			lblProductValue = new Label();
			lblProduct = new Label();
			lblFile = new Label();
			((ISupportInitialize)ultraGroupBox1).BeginInit();
			ultraGroupBox1.SuspendLayout();
			((ISupportInitialize)this).BeginInit();
			SuspendLayout();
			ultraGroupBox1.Controls.Add(lblPathValue);
			ultraGroupBox1.Controls.Add(btnPDF);
			ultraGroupBox1.Controls.Add(lnkCompanyLink);
			ultraGroupBox1.Controls.Add(lnkProductLink);
			ultraGroupBox1.Controls.Add(lblCompanyLink);
			ultraGroupBox1.Controls.Add(lblProductLink);
			ultraGroupBox1.Controls.Add(lblCompanyValue);
			ultraGroupBox1.Controls.Add(lblCompany);
			ultraGroupBox1.Controls.Add(lblProductValue);
			ultraGroupBox1.Controls.Add(lblProduct);
			ultraGroupBox1.Controls.Add(lblFile);
			componentResourceManager.ApplyResources(ultraGroupBox1, "ultraGroupBox1");
			ultraGroupBox1.Name = "ultraGroupBox1";
			lblPathValue.BackColor = Color.Transparent;
			lblPathValue.ForeColor = SystemColors.ControlText;
			componentResourceManager.ApplyResources(lblPathValue, "lblPathValue");
			lblPathValue.Name = "lblPathValue";
			componentResourceManager.ApplyResources(btnPDF, "btnPDF");
			btnPDF.Name = "btnPDF";
			componentResourceManager.ApplyResources(lnkCompanyLink, "lnkCompanyLink");
			lnkCompanyLink.Name = "lnkCompanyLink";
			componentResourceManager.ApplyResources(lnkProductLink, "lnkProductLink");
			lnkProductLink.Name = "lnkProductLink";
			componentResourceManager.ApplyResources(lblCompanyLink, "lblCompanyLink");
			lblCompanyLink.BackColor = Color.Transparent;
			lblCompanyLink.Name = "lblCompanyLink";
			componentResourceManager.ApplyResources(lblProductLink, "lblProductLink");
			lblProductLink.BackColor = Color.Transparent;
			lblProductLink.Name = "lblProductLink";
			lblCompanyValue.BackColor = Color.Transparent;
			componentResourceManager.ApplyResources(lblCompanyValue, "lblCompanyValue");
			lblCompanyValue.Name = "lblCompanyValue";
			componentResourceManager.ApplyResources(lblCompany, "lblCompany");
			lblCompany.BackColor = Color.Transparent;
			lblCompany.Name = "lblCompany";
			lblProductValue.BackColor = Color.Transparent;
			componentResourceManager.ApplyResources(lblProductValue, "lblProductValue");
			lblProductValue.Name = "lblProductValue";
			componentResourceManager.ApplyResources(lblProduct, "lblProduct");
			lblProduct.BackColor = Color.Transparent;
			lblProduct.Name = "lblProduct";
			componentResourceManager.ApplyResources(lblFile, "lblFile");
			lblFile.Name = "lblFile";
			base.Controls.Add(ultraGroupBox1);
			base.Name = "SymbolFileInfoPropertiesPage";
			componentResourceManager.ApplyResources(this, "$this");
			((ISupportInitialize)ultraGroupBox1).EndInit();
			ultraGroupBox1.ResumeLayout(false);
			ultraGroupBox1.PerformLayout();
			((ISupportInitialize)this).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// Leaves the controls empty when Data is not a SymbolFileInfoProperties instance. Company,
		/// product and link fields are filled only when SymbolInfo is present, and the PDF button
		/// only when a chunk is present. The path label is always set.
		/// </summary>
		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			SymbolFileInfoProperties symbolFileInfoProperties = base.Data as SymbolFileInfoProperties;
			if (symbolFileInfoProperties == null)
			{
				return;
			}
			if (symbolFileInfoProperties.SymbolInfo != null)
			{
				lnkProductLink.SetValues(symbolFileInfoProperties.SymbolInfo.ProductLink, symbolFileInfoProperties.SymbolInfo.ProductLinkText);
				lblCompanyValue.Text = symbolFileInfoProperties.SymbolInfo.Company;
				lnkCompanyLink.SetValues(symbolFileInfoProperties.SymbolInfo.CompanyLink, symbolFileInfoProperties.SymbolInfo.CompanyLinkText);
				lblProductValue.Text = symbolFileInfoProperties.SymbolInfo.Product;
			}
			if (symbolFileInfoProperties.PDFChunk != null)
			{
				btnPDF.PdfChunk = symbolFileInfoProperties.PDFChunk;
			}
			lblPathValue.Text = symbolFileInfoProperties.FileName;
			base.OnInitDialogPage(sender, e);
		}

		private void InitializeMyComponent()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The base part runs before the controls are created.
		/// </summary>
		public override void PostInitialize()
		{
			base.PostInitialize();
			this.InitializeMyComponent();
		}
	}
}
