using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Configuration;

namespace Brivelin.CyCore.Settings
{
	/// <summary>
	/// Maintains the data members for the properties editable from the <see cref="InputSettingsPage"/> user dialog page.
	/// </summary>
	public class InputSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="InputSettings"/> class.
		/// </summary>
		public InputSettings()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputSettings"/> class.
		/// </summary>
		/// <param name="source">Original <see cref="InputSettings"/> object to clone.</param>
		public InputSettings(InputSettings source)
			: base(source)
		{
			// The copy constructor copies only oldZoom; base state is handled by the base
			// constructor.
			oldZoom = source.oldZoom;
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
			// A null args yields false, and no page is created or added.
			if (null == args)
				return false;

			InputSettingsPage page = new InputSettingsPage();
			page.SetDataReference(this);
			page.ListImage = ResourceHelper.LoadBitmap("imgInput32");
			page.TreeImage = ResourceHelper.LoadBitmap("imgInput16");

			// The page goes under the parent node when one is given, otherwise at the top level of
			// the container.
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
			CyConfigCategory category = eventArgs.ConfigCategory;
			if (null == category) return false;
			// A missing "oldZoom" key reads as true, so the default is the old view-centred zoom,
			// while a freshly constructed instance starts with false.
			oldZoom = category.GetValue<bool>("oldZoom", true);
			return true;
		}

		/// <summary>
		/// Writes the specified values as default values for the dialog data.
		/// </summary>
		/// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs"/> instance containing the event data.</param>
		/// <returns>If successful true; otherwise false.</returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory category = eventArgs.ConfigCategory;
			if (null == category) return false;
			category.SetValue("oldZoom", oldZoom);
			// The value is written into the category first; the result reports whether the whole
			// configuration could be persisted.
			return category.Configuration.PersistChanges();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Determines whether to use the old zoom behavior, zooming towards the view port center or use the new behavior
		/// zooming towards the mouse cursor.
		/// </summary>
		/// <value>
		/// If true, old zoom behavior is enabled; otherwise the new one.
		/// </value>
		public bool OldZoom
		{
			get { return oldZoom; }
			set { oldZoom = value; }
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
			// Copying onto itself is skipped; a destination of another type is silently ignored.
			if (destination == this)
				return;

			InputSettings settings = destination as InputSettings;
			if (null == settings)
				return;

			settings.oldZoom = oldZoom;
		}

		/// <summary>
		/// Clones the current data object.
		/// </summary>
		/// <returns>The created data object</returns>
		public override object Clone()
		{
			return new InputSettings(this);
		}

		#endregion

		#region Private Fields

		private bool oldZoom;

		#endregion
	}
}
