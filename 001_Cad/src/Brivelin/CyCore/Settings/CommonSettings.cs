using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Configuration;

namespace Brivelin.CyCore.Settings
{
	/// <summary>
	/// Maintains the data members for the properties editable from the <see cref="CommonSettingsPage"/> user dialog page.
	/// </summary>
	public class CommonSettings : CyDialogData, ICyDialogDefaultsProvider
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CommonSettings"/> class.
		/// </summary>
		public CommonSettings()
		{
			this.showLineWidth = true;
			this.showGuides = true;
			// Constructor defaults match the fallbacks used in ReadDefaults.
			this.maxCursorLineCount = CommonSettings.KeyMaxCursorLineCountDefault;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CommonSettings"/> class.
		/// </summary>
		/// <param name="source">Original <see cref="CommonSettings"/> object to clone.</param>
		public CommonSettings(CommonSettings source)
			: base(source)
		{
			// Base state is handled by the base constructor; CopyTo copies the three fields.
			source.CopyTo(this);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Reads the default or reset values for the dialog data.
		/// </summary>
		/// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs"/> instance containing the event data.</param>
		/// <returns>If successful true; otherwise false</returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory category = eventArgs.ConfigCategory;
			if (null == category) return false;
			this.showLineWidth = category.GetValue<bool>("ShowLineWidth", true);
			this.showGuides = category.GetValue<bool>("ShowGuides", true);
			// The count is read without any range check; any stored int, including zero or a
			// negative, is accepted.
			this.maxCursorLineCount = category.GetValue<int>("MaxCursorLineCount", CommonSettings.KeyMaxCursorLineCountDefault);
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
			category.SetValue("ShowLineWidth", this.showLineWidth);
			category.SetValue("ShowGuides", this.showGuides);
			category.SetValue("MaxCursorLineCount", this.maxCursorLineCount);
			return category.Configuration.PersistChanges();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Specifies if style dialogs should expose line width functionality.
		/// </summary>
		public bool ShowLineWidth
		{
			get { return this.showLineWidth; }
			set { this.showLineWidth = value; }
		}

		/// <summary>
		/// Specifies if line creation facilities should show guides.
		/// </summary>
		public bool ShowGuides
		{
			get { return this.showGuides; }
			set { this.showGuides = value; }
		}

		/// <summary>
		/// Specifies the max count of cursor lines which will be shown.
		/// </summary>
		public int MaxCursorLineCount
		{
			get { return this.maxCursorLineCount; }
			set { this.maxCursorLineCount = value; }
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

			CommonSettings settings = destination as CommonSettings;
			if (null == settings)
				return;

			// Copying onto itself is skipped; a destination of another type is silently ignored.
			this.CopyTo(settings);
		}

		/// <summary>
		/// Clones the current data object.
		/// </summary>
		/// <returns>The created data object</returns>
		public override object Clone()
		{
			return new CommonSettings(this);
		}

		#endregion
		#region Private Methods

		private void CopyTo(CommonSettings settings)
		{
			settings.showLineWidth = this.showLineWidth;
			settings.showGuides = this.showGuides;
			settings.maxCursorLineCount = this.maxCursorLineCount;
		}

		#endregion

		#region Private Fields

		private bool showLineWidth;
		private bool showGuides;
		private int maxCursorLineCount;

		#endregion

		#region Private Constants

		private const int KeyMaxCursorLineCountDefault = 500;

		#endregion
	}
}
