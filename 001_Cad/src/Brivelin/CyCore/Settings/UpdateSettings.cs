using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Update;

namespace Brivelin.CyCore.Settings
{
	/// <summary>
	/// Maintains the data members for the properties editable from the <see cref="UpdateSettingsPage"/> user dialog page.
	/// </summary>
	public class UpdateSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateSettings"/> class.
		/// </summary>
		public UpdateSettings()
		{
			// A separate copy of the global update options is edited, so changes take effect only
			// in WriteDefaults.
			this.updateOptions = new UpdateOptions(UpdateManager.Options);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateSettings"/> class.
		/// </summary>
		/// <param name="source">Original <see cref="UpdateSettings"/> object to clone.</param>
		public UpdateSettings(UpdateSettings source)
			: base(source)
		{
			this.updateOptions = new UpdateOptions(source.updateOptions);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds to the specified dialog pages container.
		/// </summary>
		/// <param name="args">The arguments.</param>
		/// <returns>If successful true; otherwise false</returns>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			if (null == args)
				return false;

			UpdateSettingsPage page = new UpdateSettingsPage();
			page.SetDataReference(this);
			page.ListImage = ResourceHelper.LoadBitmap("imgUpdate32");
			page.TreeImage = null;

			if (null != args.ParentPageNode)
				args.ParentPageNode.PageNodes.Add(page);
			else
				args.PageContainer.PageNodes.Add(page);

			return true;
		}

		/// <summary>
		/// Reads the default or reset values for the dialog data.
		/// </summary>
		/// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs"/> instance containing the event data.</param>
		/// <returns>If successful true; otherwise false</returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// There is nothing to read here; the options come from UpdateManager when the object
			// is constructed.
			return true;
		}

		/// <summary>
		/// Writes the specified values as default values for the dialog data.
		/// </summary>
		/// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs"/> instance containing the event data.</param>
		/// <returns>If successful true; otherwise false.</returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			// The config category is ignored; the edited values go to the global options and are
			// persisted by UpdateManager.
			UpdateManager.Options.CopyValuesFrom(this.updateOptions);
			return UpdateManager.WriteDefaults();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Options controlling the application update.
		/// </summary>
		public UpdateOptions UpdateOptions
		{
			get { return this.updateOptions; }
		}

		#endregion

		#region CyDialogData

		/// <summary>
		/// Copies all data values to the specified destination.
		/// </summary>
		/// <param name="destination">The destination data object.</param>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (null == destination)
				throw new BaseArgumentNullException("destination");
			if (destination == this)
				return;

			UpdateSettings settings = destination as UpdateSettings;
			if (null == settings)
				return;

			// The values are copied into the destination's existing options object, which is
			// readonly and never replaced.
			this.updateOptions.CopyValuesTo(settings.updateOptions);
		}

		/// <summary>
		/// Clones the current data object.
		/// </summary>
		/// <returns>The created data object</returns>
		public override object Clone()
		{
			return new UpdateSettings(this);
		}

		#endregion

		#region Private Fields

		private readonly UpdateOptions updateOptions;

		#endregion
	}
}
