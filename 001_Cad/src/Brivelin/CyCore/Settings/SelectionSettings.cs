using System;
using System.Drawing;
using System.Linq;

using Brivelin.CyCore;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Graphics3D;

using Brivelin.CyGUI.Base;

using Brivelin.CySolid;

using Brivelin.CyUtil;
using Brivelin.CyUtil.Configuration;
using Brivelin.CyUtil.Serialization;

namespace Brivelin.CyCore.Settings
{
	/// <summary>
	/// Holds the selection highlight preferences: colour, transparency, pick radius, frame mode,
	/// selectable types and handle style. It also supplies its own settings page and reads and
	/// writes them as user defaults.
	/// </summary>
	public class SelectionSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		#region INTERNAL TYPES

		public enum FrameSelectionType
		{
			CompleteInFrame = 0,
			HitByFrame = 1
		}

		#endregion

		/// <summary>
		/// Upper bound for SelectionTransparency, so a selection never becomes fully invisible.
		/// </summary>
		private const double MAX_TRANSPARENCY = 0.9;

		private Color m_SelectionColor;
		private int m_SelectionTolerance;
		private FrameSelectionType m_FrameSelectionType;

		private readonly TypeList m_SelectableObjectsList;

		private Color m_HookColor;
		private int m_HookSize;
		private HookType m_HookType;
		private bool m_HookFilled;

		private double m_Transparency;

		/// <summary>
		/// Construct an instance of the <see cref="SelectionSettings"/> class.
		/// </summary>
		public SelectionSettings()
		{
			m_SelectionColor = Color.Red;
			m_SelectionTolerance = 5;
			m_FrameSelectionType = FrameSelectionType.CompleteInFrame;

			// IsUnique is set on the list. Adding a type that is already present does not give it
			// a second entry.
			m_SelectableObjectsList = new TypeList() { IsUnique = true };

			m_HookColor = Color.Purple;
			m_Transparency = 0.5;
			m_HookSize = 10;
			// Set through the property; it has the same effect as writing the field.
			HookType = HookType.Circle;
		}

		/// <summary>
		/// Copy constructor for the <see cref="SelectionSettings"/> class.
		/// </summary>
		/// <param name="source">The instance from which to copy.</param>
		public SelectionSettings(SelectionSettings source)
			: base(source)
		{
			// The list is readonly, so the copy gets its own empty list before CopyAnyTo fills it.
			// The two instances never share one list.
			m_SelectableObjectsList = new TypeList() { IsUnique = true };

			source.CopyAnyTo(this);
		}

		/// <summary>
		/// Gets or sets the selection color for selected entities.
		/// </summary>
		public Color SelectionColor
		{
			get { return m_SelectionColor; }
			set { m_SelectionColor = value; }
		}

		/// <summary>
		/// Gets the color for drawing selected entities, which uses the <see cref="SelectionColor"/>
		/// with the opacity of the color adjusted by the current transparency.
		/// </summary>
		public Color DrawSelectionColor
		{
			// Alpha is 255 minus the transparency scaled to 255, then truncated. For example, 0.5
			// gives 127 and the 0.9 cap gives 25.
			get { return Color.FromArgb((int)((255.0 - m_Transparency * 255.0)), SelectionColor); }
		}

		/// <summary>
		/// Gets or sets the method of frame selection when rubber band selection of entities is performed.
		/// </summary>
		public FrameSelectionType FrameSelection
		{
			get { return m_FrameSelectionType; }
			set { m_FrameSelectionType = value; }
		}

		/// <summary>
		/// Gets the user's current selection of types to be made selectable.
		/// </summary>
		public TypeList SelectableObjectsList
		{
			get { return m_SelectableObjectsList; }
		}

		/// <summary>
		/// Gets or sets the radius around a user's mouse cursor within which entities will be selected.
		/// </summary>
		public int SelectionRadius
		{
			get { return m_SelectionTolerance; }
			set { m_SelectionTolerance = value; }
		}

		/// <summary>
		/// Gets or sets the size of the hook handles for selected entities.
		/// </summary>
		public int HookSize
		{
			get { return m_HookSize; }
			set { m_HookSize = value; }
		}

		/// <summary>
		/// Gets or sets the color of the hook handles for selected entities.
		/// </summary>
		public Color HookColor
		{
			get { return m_HookColor; }
			set { m_HookColor = value; }
		}

		/// <summary>
		/// Gets or sets the type of hook handles for selected entities.
		/// </summary>
		public HookType HookType
		{
			get { return m_HookType; }
			set { m_HookType = value; }
		}

		/// <summary>
		/// Gets or sets whether hook handles will be filled.
		/// </summary>
		public bool FillHooks
		{
			get { return m_HookFilled; }
			set { m_HookFilled = value; }
		}

		/// <summary>
		/// Gets or sets the transparency level for selected entities.
		/// </summary>
		public double SelectionTransparency
		{
			get { return m_Transparency; }
			// Values above 0.9 are clamped to 0.9; lower values are stored as given.
			set { m_Transparency = (value > MAX_TRANSPARENCY ? MAX_TRANSPARENCY : value); }
		}

		/// <summary>
		/// When implemented in a derived class, stores the <see cref="CyDialogData"/>
		/// instance that was provided to the current <see cref="CyDialogData"/> instance
		/// into the CyDialogData instance provided to this method.
		/// </summary>
		/// <param name="destination">The target <see cref="CyDialogData"/> where data will be stored.</param>
		/// <exception cref="ArgumentNullException"></exception>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
				throw (new BaseArgumentNullException("destination"));

			// Copying onto itself would clear the type list before reading it, which would empty
			// it.
			if (destination == this)
				return;

			SelectionSettings target = destination as SelectionSettings;

			// A destination of another type is ignored without an error.
			if (target == null)
				return;

			CopyAnyTo(target);
		}

		/// <summary>
		/// Request that this data source implementation provides its own dialog pages
		/// in response to a dialog initialization request.
		/// </summary>
		/// <param name="args">The <see cref="CyDialogPageArgs"/> that contains information
		/// about the active dialog requesting the dialog page providing.</param>
		/// <returns>True if the data source provides at least one <see cref="CyDialogPage"/>,
		/// False if no data or dialog pages are provided.</returns>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			if (args == null)
				return false;

			// The page is created deferred and completed later through PostInitialize.
			SelectionSettingsPage settingsPage = new SelectionSettingsPage(true);

			settingsPage.SetDataReference(this);
			settingsPage.ListImage = ResourceHelper.LoadBitmap("imgSelectionSettingsPage");
			settingsPage.TreeImage = null;

			if (args.ParentPageNode != null)
				args.ParentPageNode.PageNodes.Add(settingsPage);
			else
				args.PageContainer.PageNodes.Add(settingsPage);

			return true;
		}

		/// <summary>
		/// When implemented in a derived class, fetches default values from configuration files
		/// found in the user or application directory and stores those values in the data instance.
		/// </summary>
		/// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs"/> associated
		/// with reading default user or application values.</param>
		/// <returns>
		/// True if the method successfully reads a value from a user defaults file.
		/// </returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory cat = eventArgs.ConfigCategory;

			// read base data
			if (cat == null)
			{
				// Load from the Application config if empty
				if (m_SelectableObjectsList.Count == 0)
					Application.Categories.FillTypeList(m_SelectableObjectsList);

				return false;
			}

			m_SelectionColor = cat.GetValue<Color>("SelectionColor", Color.Red);
			m_Transparency = cat.GetValue<double>("SelectionTransparency", 0.0);
			m_SelectionTolerance = cat.GetValue<int>("SelectionRadius", 5);
			m_FrameSelectionType = cat.GetValue<FrameSelectionType>("FrameSelection", FrameSelectionType.CompleteInFrame);

			m_HookColor = cat.GetValue<Color>("HookColor", Color.Purple);
			m_HookSize = cat.GetValue<int>("HookSize", 5);
			m_HookType = cat.GetValue<HookType>("HookType", HookType.Circle);
			m_HookFilled = cat.GetValue<bool>("FillHooks", false);

			CyConfigOption opt;

			int i = 0;

			// SelectableObjectsList
			opt = cat.Options[string.Format("SelectableObjectsList{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, i)];

			// Clear the current list if the config file holds values
			if (opt != null && opt.Value != null)
				m_SelectableObjectsList.Clear();

			while (opt != null && opt.Value != null)
			{
				Type type = Type.GetType((string)opt.Value);

				// Types that no longer resolve are skipped. Their index is still consumed, so
				// later entries are still read.
				if (type != null)
					m_SelectableObjectsList.Add(type);

				i++;

				opt = cat.Options[string.Format("SelectableObjectsList{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, i)];
			}

			return true;
		}

		/// <summary>
		/// When implemented in a derived class, writes the current values
		/// of the object to a configuration file in the user directory.
		/// </summary>
		/// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs"/> associated
		/// with writing default user values.</param>
		/// <returns>
		/// True if the method successfully write data to a user defaults file.
		/// </returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory cat = eventArgs.ConfigCategory;

			if (cat == null)
				return false;

			// All options are cleared first, so list entries left over from a longer earlier list
			// are not read back.
			cat.Options.Clear();

			cat.SetValue("SelectionColor", m_SelectionColor);
			cat.SetValue("SelectionTransparency", m_Transparency);
			cat.SetValue("SelectionRadius", m_SelectionTolerance);
			cat.SetValue("FrameSelection", m_FrameSelectionType);

			cat.SetValue("HookColor", m_HookColor);
			cat.SetValue("HookSize", m_HookSize);
			cat.SetValue("HookType", m_HookType);
			cat.SetValue("FillHooks", m_HookFilled);

			int i = 0;

			foreach (Type type in m_SelectableObjectsList)
			{
				string option = string.Format("SelectableObjectsList{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, i);

				CyConfigOption opt = cat.Options[option, true];

				if (opt != null)
				{
					opt.Value = type.GetSmartTypeDescription();
					// The index only advances when an option was created, so the stored indices
					// stay contiguous for ReadDefaults.
					i++;
				}
			}

			return cat.Configuration.PersistChanges();
		}

		public override object Clone()
		{
			return new SelectionSettings(this);
		}

		private void CopyAnyTo(SelectionSettings target)
		{
			target.m_SelectionColor = m_SelectionColor;
			target.m_Transparency = m_Transparency;
			target.m_SelectionTolerance = m_SelectionTolerance;
			target.m_FrameSelectionType = m_FrameSelectionType;

			// The target's list is cleared before copying, so the result is a replacement and not
			// a merge.
			target.m_SelectableObjectsList.Clear();

			foreach (Type type in this.m_SelectableObjectsList)
				target.m_SelectableObjectsList.Add(type);

			target.m_HookColor = m_HookColor;
			target.m_HookSize = m_HookSize;
			target.m_HookType = m_HookType;
			target.m_HookFilled = m_HookFilled;
		}
	}
}
