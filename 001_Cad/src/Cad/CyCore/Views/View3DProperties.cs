namespace Cad.CyCore.Views {
	#region Includes.

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using Cad.CyUtil;
	using System.Resources;
	using Cad.CyUtil.Configuration;
	using Cad.CyGUI.Base;
	using Cad.CyCore.Graphics2D;
	using Cad.CyGUI.Controls;
	using Cad.CyGUI.Drawing;
	using Infragistics.Win.UltraWinEditors;
	using Infragistics.Win.Misc;
	using System.Windows.Forms;
	using Cad.CyMath;
	using Cad.CyCore.Sections;
	using System.Runtime.Serialization;
	using System.Text;
	using Cad.CyCore.Resources;

	#endregion Includes.
	
	/// <summary>
	/// Data for the properties of a 3D-view.
	/// </summary>
	[Serializable()]
	public class View3DProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider {

		#region Constructors.
		
		/// <summary>
		/// Constructs a data object for the properties of a 3D-view.
		/// </summary>
		public View3DProperties()
			: base(typeof(BView3D), 0) {
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="source">The data object to copy.</param>
		public View3DProperties(View3DProperties source)
			: base(source) {
			// The base constructor copies the inherited state. This call copies the values this
			// class adds.
			CopyValuesFrom(source);
		}

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		/// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/>.</param>
		/// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/>.</param>
		protected View3DProperties(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}

		#endregion Constructors.

		#region Public methods.

		/// <summary>
		/// Copies the values of this data object to the data object specified.
		/// </summary>
		/// <param name="destination"><see cref="CyDialogData"/> object that should receive the values.</param>
		public override void CopyValuesTo(CyDialogData destination) {
			if (destination == null) {
				throw new BaseArgumentNullException("destination");
			}

			// Copying onto itself would change nothing.
			if (destination == this) {
				// Copying from step to step is pointless.
				return;
			}

			View3DProperties dest = destination as View3DProperties;

			// Any other data type is rejected after the null and self checks.
			if (!(destination is View3DProperties)) {
				throw new BaseArgumentException(
					"Parameter has not type 'View3DProperties'.", "destination");
			}

			// Only the name is exchanged. A new field must be copied here as well, or clones and
			// copies lose it.
			dest.objectName = this.objectName;
		}

		/// <summary>
		/// Called when dialog page should be added.
		/// </summary>
		/// <param name="args">Arguments to pass.</param>
		/// <returns>True if the provider has added at least on dialog page.</returns>
		public bool AddDialogPages(CyDialogPageArgs args) {
			// No arguments means no page is added.
			if (args == null) {
				return false;
			}

			View3DPropertiesPage page = new View3DPropertiesPage();
			// The page edits this instance directly.
			page.SetDataReference(this);

			page.ListImage = ResourceHelper.LoadBitmap("imgViewProperties32");
			page.TreeImage = ResourceHelper.LoadBitmap("imgViewProperties16");

			// The page goes under the given parent node, or at the top level of the container if
			// there is none.
			if (args.ParentPageNode != null) {
				args.ParentPageNode.PageNodes.Add(page);
			} else {
				args.PageContainer.PageNodes.Add(page);
			}
			
			return true;
		}

		/// <summary>
		/// Called when dialog should be initialized with default data from configuration.
		/// </summary>
		/// <param name="eventArgs">Arguments holding the configuration category used.</param>
		/// <returns>True if the defaults have been read.</returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs) {
			
			// Get configuration.
			CyConfigCategory confCat = eventArgs.ConfigCategory;
			
			// Without a category, the current name is left unchanged.
			if (confCat == null) {
				return false;
			}

			// Name.
			CyConfigOption confOpt = confCat.Options["Name"];

			// A missing or null option resets the name to empty, so a name from before is never
			// kept as a default.
			if (confOpt != null && confOpt.Value != null) {
				this.objectName = (string) confOpt.Value;
			} else {
				this.objectName = String.Empty;
			}
			
			return true;
		}

		/// <summary>
		/// Called when values in dialog have been changed and dialog should be saved.
		/// </summary>
		/// <param name="eventArgs">Arguments holding the configuration category used.</param>
		/// <returns>True if the changes have been persisted.</returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs) {

			// Get configuration.
			CyConfigCategory confCat = eventArgs.ConfigCategory;
			
			if (confCat == null) {
				return false;
			}
			
			// Name.
			CyConfigOption confOpt = confCat.Options["Name", true];
			
			// When no option is returned, nothing is written, but the configuration is still
			// persisted.
			if (confOpt != null) {
				confOpt.Value = this.objectName;
			}

			// The result is that of persisting the whole configuration, not just this option.
			return confCat.Configuration.PersistChanges();
		}
				
		#endregion Public methods.

		#region BaseProperties members.

		/// <summary>
		/// Gets a copy of this data object.
		/// </summary>
		/// <returns>The data object.</returns>
		public override object Clone() {
			// Cloning goes through the copy constructor, so it copies the same values as
			// CopyValuesFrom.
			return new View3DProperties(this);
		}

		#endregion Public cloning.
	}

	/// <summary>
	/// Dialog page for the properties of a 3D-view.
	/// </summary>
	public class View3DPropertiesPage : CyUserDialogPage {
		#region Constructors.
		/// <summary>
		/// Initializes a new instance of the <see cref="View3DPropertiesPage"/> class.
		/// </summary>
		public View3DPropertiesPage()
		{
			InitializeComponent();
		}
		#endregion Constructors.

		#region Protected methods.
		/// <summary>
		/// Frees unmanaged resources.
		/// </summary>
		protected override void Dispose(bool disposing){
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Updates the dialog.
		/// If updateDialogData is TRUE, data updates the dialog with the data.
		/// For FALSE, data is updated with the values of the dialog.
		/// The return value is the result of the data exchange between
		/// the dialog and the edited data.
		/// </summary>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData) {
			// Setting edtName.Text raises TextChanged, which calls OnDialogPageChanging. This flag
			// keeps that from re-entering the exchange.
			if (updatingDialogData) {
				return UpdateDialogDataResult.NotPossible;
			}

			View3DProperties props = Data as View3DProperties;

			if (props == null) {

				// Update failed.
				return UpdateDialogDataResult.Failed;
			}

			updatingDialogData = true;

			UpdateDialogDataResult result;
			
			// True writes the text box into the data. False fills the text box from the data.
			if (updateDialogData) {
				props.ObjectName = edtName.Text;

				result = UpdateDialogDataResult.DataNowValid;
			} else {
				edtName.Text = props.ObjectName;

				result = UpdateDialogDataResult.DialogControlsChanged;
			}

			updatingDialogData = false;

			return result;
		}
		#endregion Protected methods.

		#region Private methods.
		/// <summary>
		/// Creates and lays out the controls of the page.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(View3DPropertiesPage));
			this.lblName = new Label();
			this.edtName = new UltraTextEditor();
			((System.ComponentModel.ISupportInitialize)(this.edtName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.AccessibleDescription = resources.GetString("lblName.AccessibleDescription");
			this.lblName.AccessibleName = resources.GetString("lblName.AccessibleName");
			this.lblName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lblName.Anchor")));
			this.lblName.AutoSize = ((bool)(resources.GetObject("lblName.AutoSize")));
			this.lblName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lblName.Dock")));
			this.lblName.Enabled = ((bool)(resources.GetObject("lblName.Enabled")));
			this.lblName.Font = ((System.Drawing.Font)(resources.GetObject("lblName.Font")));
			this.lblName.Image = ((System.Drawing.Image)(resources.GetObject("lblName.Image")));
			this.lblName.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblName.ImageAlign")));
			this.lblName.ImageIndex = ((int)(resources.GetObject("lblName.ImageIndex")));
			this.lblName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblName.ImeMode")));
			this.lblName.Location = ((System.Drawing.Point)(resources.GetObject("lblName.Location")));
			this.lblName.Name = "lblName";
			this.lblName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lblName.RightToLeft")));
			this.lblName.Size = ((System.Drawing.Size)(resources.GetObject("lblName.Size")));
			this.lblName.TabIndex = ((int)(resources.GetObject("lblName.TabIndex")));
			this.lblName.Text = resources.GetString("lblName.Text");
			this.lblName.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblName.TextAlign")));
			this.lblName.Visible = ((bool)(resources.GetObject("lblName.Visible")));
			// 
			// edtName
			// 
			this.edtName.AccessibleDescription = resources.GetString("edtName.AccessibleDescription");
			this.edtName.AccessibleName = resources.GetString("edtName.AccessibleName");
			this.edtName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("edtName.Anchor")));
			this.edtName.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("edtName.BackgroundImage")));
			this.edtName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("edtName.Dock")));
			this.edtName.Enabled = ((bool)(resources.GetObject("edtName.Enabled")));
			this.edtName.Font = ((System.Drawing.Font)(resources.GetObject("edtName.Font")));
			this.edtName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("edtName.ImeMode")));
			this.edtName.Location = ((System.Drawing.Point)(resources.GetObject("edtName.Location")));
			this.edtName.Multiline = ((bool)(resources.GetObject("edtName.Multiline")));
			this.edtName.Name = "edtName";
			this.edtName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("edtName.RightToLeft")));
			this.edtName.Size = ((System.Drawing.Size)(resources.GetObject("edtName.Size")));
			this.edtName.TabIndex = ((int)(resources.GetObject("edtName.TabIndex")));
			this.edtName.Text = resources.GetString("edtName.Text");
			this.edtName.Visible = ((bool)(resources.GetObject("edtName.Visible")));
			this.edtName.Leave += new System.EventHandler(this.OnDialogPageMayChanged);
			this.edtName.TextChanged += new System.EventHandler(this.OnDialogPageChanging);
			// 
			// View3DPropertiesPage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.edtName);
			this.Controls.Add(this.lblName);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "View3DPropertiesPage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Text = resources.GetString("$this.Text");
			((System.ComponentModel.ISupportInitialize)(this.edtName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion Private methods.

		#region Private members.
		/// <summary>
		/// <see cref="Label"/> for the view name.
		/// </summary>
		private  Label lblName;
		/// <summary>
		/// <see cref="UltraTextEditor"/> for the view name.
		/// </summary>
		private  UltraTextEditor edtName;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion Private members.
	}
}
