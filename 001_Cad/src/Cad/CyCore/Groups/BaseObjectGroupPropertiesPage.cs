/*
 * Provides the dialog page that shows and edits the properties of an object group. The constructor
 * either only reads the page size and text from resources, or builds the controls at once; a page
 * built the first way gets its controls later through PostInitialize. OnInitDialogPage fills the
 * read-only file box from the chunks in AdditionalInformation and from the owning group's file
 * name. UpdateDialogData then moves the object name between the text box and the properties. Only
 * the name is edited here: ImbedFlags and the additional chunks are shown or kept, never written
 * back by this page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Cad.CyCore.Collections;
using Cad.CyCore.Resources;
using Cad.CyCore.Serialization;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyUtil;
using Cad.CyVisu.Files;
using Cad.CyUtil.IO;

namespace Cad.CyCore.Groups
{
	/// <summary>
	/// Implements a page for processing <see cref="BaseObjectGroupProperties"/>.
	/// </summary>
	public partial class BaseObjectGroupPropertiesPage : CyUserDialogPage
	{
		#region Fields

		private IContainer components;
		private TextBox m_txtName;
		private Label m_lblName;
		private GroupBox m_grpFile;
		private PathLabel m_lblPathValue;
		private PdfChunkButton m_btnPDF;
		private CyLinkLabel m_lnkCompanyLink;
		private CyLinkLabel m_lnkProductLink;
		private Label m_lblCompanyLink;
		private Label m_lblProductLink;
		private Label m_lblCompanyValue;
		private Label m_lblCompany;
		private Label m_lblProductValue;
		private Label m_lblProduct;
		private Label m_lblFile;
		private BaseObjectCollList m_baseObjects = new BaseObjectCollList ();

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public BaseObjectGroupPropertiesPage ()
			: this (false)
		{
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Instantiates this object.
		/// </summary>
		/// <param name="preInitialize"><c>true</c> to store global properties in overrides of <see cref="CyUserDialogPage"/>.
		/// Otherwise <c>false</c> to apply them to this instance.</param>
		public BaseObjectGroupPropertiesPage (bool preInitialize)
		{
			// In the pre-initialized path, only the size and caption are read from the "$this"
			// resource entries and the constructor returns before any control exists, so no
			// control field may be touched until PostInitialize has run.
			if (preInitialize) {
				preInitialized = true;
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof (BaseObjectGroupPropertiesPage));
				preInitSize = (Size)resources.GetObject ("$this.Size");
				preInitText = resources.GetString ("$this.Text");
				return;
			}

			// Normal path: the controls are created and laid out immediately.
			InitializeComponent ();
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
		protected override void Dispose (bool disposing)
		{
			// components is disposed only when it was set, and the base class then disposes the
			// child controls.
			if (disposing && (components != null)) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		private void InitializeComponent ()
		{
			// Each control gets its localized text, size and position from the resource entry
			// whose key equals the Name given to it below, for example "txtName" for m_txtName.
			ComponentResourceManager resources = new ComponentResourceManager (typeof (BaseObjectGroupPropertiesPage));
			this.m_txtName = new TextBox ();
			this.m_lblName = new Label ();
			this.m_grpFile = new GroupBox ();
			this.m_lblPathValue = new PathLabel ();
			this.m_btnPDF = new PdfChunkButton ();
			this.m_lnkCompanyLink = new CyLinkLabel ();
			this.m_lnkProductLink = new CyLinkLabel ();
			this.m_lblCompanyLink = new Label ();
			this.m_lblProductLink = new Label ();
			this.m_lblCompanyValue = new Label ();
			this.m_lblCompany = new Label ();
			this.m_lblProductValue = new Label ();
			this.m_lblProduct = new Label ();
			this.m_lblFile = new Label ();
			// Layout stays suspended on the group box and the page until the matching ResumeLayout
			// calls at the end, so applying resources control by control does not trigger a layout
			// pass each time.
			this.m_grpFile.SuspendLayout ();
			((ISupportInitialize)(this)).BeginInit ();
			this.SuspendLayout ();
			//
			// m_txtName
			//
			resources.ApplyResources (this.m_txtName, "txtName");
			this.m_txtName.Name = "txtName";
			//
			// m_lblName
			//
			resources.ApplyResources (this.m_lblName, "lblName");
			this.m_lblName.Name = "lblName";
			//
			// m_grpFile
			//
			this.m_grpFile.Controls.Add (this.m_lblPathValue);
			this.m_grpFile.Controls.Add (this.m_btnPDF);
			this.m_grpFile.Controls.Add (this.m_lnkCompanyLink);
			this.m_grpFile.Controls.Add (this.m_lnkProductLink);
			this.m_grpFile.Controls.Add (this.m_lblCompanyLink);
			this.m_grpFile.Controls.Add (this.m_lblProductLink);
			this.m_grpFile.Controls.Add (this.m_lblCompanyValue);
			this.m_grpFile.Controls.Add (this.m_lblCompany);
			this.m_grpFile.Controls.Add (this.m_lblProductValue);
			this.m_grpFile.Controls.Add (this.m_lblProduct);
			this.m_grpFile.Controls.Add (this.m_lblFile);
			resources.ApplyResources (this.m_grpFile, "grpFile");
			this.m_grpFile.Name = "grpFile";
			this.m_grpFile.TabStop = false;
			//
			// m_lblPathValue
			//
			resources.ApplyResources (this.m_lblPathValue, "lblPathValue");
			this.m_lblPathValue.BackColor = Color.Transparent;
			this.m_lblPathValue.ForeColor = SystemColors.ControlText;
			this.m_lblPathValue.Name = "lblPathValue";
			//
			// m_btnPDF
			//
			resources.ApplyResources (this.m_btnPDF, "btnPDF");
			this.m_btnPDF.Name = "btnPDF";
			//
			// m_lnkCompanyLink
			//
			resources.ApplyResources (this.m_lnkCompanyLink, "lnkCompanyLink");
			this.m_lnkCompanyLink.Name = "lnkCompanyLink";
			//
			// m_lnkProductLink
			//
			resources.ApplyResources (this.m_lnkProductLink, "lnkProductLink");
			this.m_lnkProductLink.Name = "lnkProductLink";
			//
			// m_lblCompanyLink
			//
			resources.ApplyResources (this.m_lblCompanyLink, "lblCompanyLink");
			this.m_lblCompanyLink.BackColor = Color.Transparent;
			this.m_lblCompanyLink.Name = "lblCompanyLink";
			//
			// m_lblProductLink
			//
			resources.ApplyResources (this.m_lblProductLink, "lblProductLink");
			this.m_lblProductLink.BackColor = Color.Transparent;
			this.m_lblProductLink.Name = "lblProductLink";
			//
			// m_lblCompanyValue
			//
			this.m_lblCompanyValue.BackColor = Color.Transparent;
			resources.ApplyResources (this.m_lblCompanyValue, "lblCompanyValue");
			this.m_lblCompanyValue.Name = "lblCompanyValue";
			//
			// m_lblCompany
			//
			resources.ApplyResources (this.m_lblCompany, "lblCompany");
			this.m_lblCompany.BackColor = Color.Transparent;
			this.m_lblCompany.Name = "lblCompany";
			//
			// m_lblProductValue
			//
			this.m_lblProductValue.BackColor = Color.Transparent;
			resources.ApplyResources (this.m_lblProductValue, "lblProductValue");
			this.m_lblProductValue.Name = "lblProductValue";
			//
			// m_lblProduct
			//
			resources.ApplyResources (this.m_lblProduct, "lblProduct");
			this.m_lblProduct.BackColor = Color.Transparent;
			this.m_lblProduct.Name = "lblProduct";
			//
			// m_lblFile
			//
			resources.ApplyResources (this.m_lblFile, "lblFile");
			this.m_lblFile.Name = "lblFile";
			//
			// BaseObjectGroupPropertiesPage
			//
			this.Controls.Add (this.m_grpFile);
			this.Controls.Add (this.m_lblName);
			this.Controls.Add (this.m_txtName);
			this.Name = "BaseObjectGroupPropertiesPage";
			resources.ApplyResources (this, "$this");
			this.FinishedDialogPage += new CyFinishDialogEventHandler (this.Page_FinishedDialogPage);
			this.m_grpFile.ResumeLayout (false);
			this.m_grpFile.PerformLayout ();
			((ISupportInitialize)(this)).EndInit ();
			this.ResumeLayout (false);
			this.PerformLayout ();
		}

		#endregion

		#region CyDialogPage Overrides

		/// <summary>
		/// Raises the <see cref="CyDialogPage.InitDialogPage"/> event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="CyInitDialogEventArgs"/> instance containing the event data.</param>
		protected override void OnInitDialogPage (object sender, CyInitDialogEventArgs e)
		{
			// Data is the properties object the page was bound to through SetDataReference; for
			// any other type the file box keeps its designed defaults and only the base handling
			// runs.
			BaseObjectGroupProperties properties = Data as BaseObjectGroupProperties;
			if (properties != null) {
				// Every chunk is tested against both IDs, so if several PDF chunks exist the last
				// one ends up on the button. If an info chunk cannot be decoded, the product and
				// company controls keep their resource text.
				foreach (FileChunk chunk in properties.AdditionalInformation) {
					if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_PDF) {
						this.m_btnPDF.PdfChunk = chunk;
					}
					if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_INFO) {
						CygFileInfo fileInfo = CygFile.DecodeInfoChunk (chunk);
						if (fileInfo != null) {
							this.m_lblProductValue.Text = fileInfo.Product;
							this.m_lnkProductLink.SetValues (fileInfo.ProductLink, fileInfo.ProductLinkText);
							this.m_lblCompanyValue.Text = fileInfo.Company;
							this.m_lnkCompanyLink.SetValues (fileInfo.CompanyLink, fileInfo.CompanyLinkText);
						}
					}
				}

				// A parent that is not a group, or a group without a file name, yields an empty
				// path label. Otherwise the path is shown in the same relative form that
				// BBaseObjectGroup.GetObjectData stores under "relativeFile".
				var group = properties.Parent as BBaseObjectGroup;
				string path = group?.FileName;
				if (!string.IsNullOrEmpty (path)) {
					path = ObjectGroupLoader.GetRelativeGroupPath (path, true);
				} else {
					path = String.Empty;
				}
				m_lblPathValue.Text = path;
			}

			base.OnInitDialogPage (sender, e);
		}

		/// <summary>
		/// Updates either the properties from the dialog controls or the dialog controls from the properties.
		/// </summary>
		protected override UpdateDialogDataResult UpdateDialogData (bool updateDialogData)
		{
			// Re-entry guard: setting m_txtName.Text can raise events that call back into this
			// method, and a nested call returns Error instead of recursing.
			if (updatingDialogData) {
				return UpdateDialogDataResult.Error;
			}
			updatingDialogData = true;

			BaseObjectGroupProperties properties = Data as BaseObjectGroupProperties;
			// The flag has to be cleared before this early return. Otherwise every later call
			// would stop at the guard and return Error.
			if (properties == null) {
				updatingDialogData = false;
				return UpdateDialogDataResult.WrongData;
			}

			UpdateDialogDataResult result;
			// update instance
			if (updateDialogData) {
				// Dialog to properties: only the name is copied, and the result is Updated even
				// when the text did not change.
				properties.ObjectName = m_txtName.Text;
				result = UpdateDialogDataResult.Updated;
			}
			// update dialog
			else {
				// Properties to dialog: the stored name fills the text box and the result is
				// NotChanged.
				m_txtName.Text = properties.ObjectName;
				result = UpdateDialogDataResult.NotChanged;
			}

			updatingDialogData = false;

			return result;
		}

		/// <summary>
		/// Raises the finishing event of this dialog page.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="CyFinishDialogEventArgs"/> instance containing the event data.</param>
		protected override void OnFinishingDialogPage (object sender, CyFinishDialogEventArgs e)
		{
			base.OnFinishingDialogPage (sender, e);
		}
		#endregion

		#region Event Handler

		/// <summary>
		/// Called occures while finishing the dialog.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_FinishedDialogPage (object sender, CyFinishDialogEventArgs e)
		{
		}
		#endregion

		#region PropertyPage Member

		/// <summary>
		/// Initializes components after deserializing of this object.
		/// This function is not called after <see cref="PropertiesPage"/>.<see cref="PropertiesPage.PreInitialize"/>.
		/// </summary>
		public override void PostInitialize ()
		{
			// The base initialization runs first, then the controls are created. This is the step
			// a page built with preInitialize set to true needs, because its constructor skipped
			// InitializeComponent.
			base.PostInitialize ();
			InitializeComponent ();
		}
		#endregion
	}
}
