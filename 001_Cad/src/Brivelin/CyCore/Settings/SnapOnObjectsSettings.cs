using System;
using System.Collections.Generic;
using Brivelin.CyCore.Collections;
using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Configuration;
using Brivelin.CyUtil.Serialization;

namespace Brivelin.CyCore.Settings
{
	/// <summary>
	/// Maintains the data members for the properties editable from the <see cref="SnapOnObjectsSettingsPage"/> user dialog page.
	/// </summary>
	public class SnapOnObjectsSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		/// <summary>
		/// Used to specify the type of snapable object.
		/// </summary>
		public enum SnapableObjectType
		{
			Object,
			Column,
			Door,
			Label,
			Roof,
			Wall,
			Window
		};

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SnapOnObjectsSettings"/> class.
		/// </summary>
		public SnapOnObjectsSettings()
		{
			enabled = false;
			snapRadius = 20;
			searchRadius = 300;
			snapableObjects = new TypeList();
			snapableObjects.IsUnique = true;
		}

		/// <summary>
		/// Initialize snapable categories
		/// </summary>
		private void InitializeSnapableCategories()
		{
			snapableCategories = new Categories();
			foreach (BaseObjectCategory category in Application.Categories.Items)
			{
				BaseObjectCategory snapableCategory = new BaseObjectCategory(category.Parent, category.Name, category.Visible, (null != category.Children), (null != category.BaseObjectSubTypes));
				bool subTypesAdded = false;
				for (int typeIndex = 0; typeIndex < category.BaseObjectTypes.Count; typeIndex++)
				{
					TypeStringPair typeStringPair = category.BaseObjectTypes[typeIndex];
					// A type counts as snapable when it implements an interface named like
					// ISnapable; matching is by name, ignoring case.
					Type type = typeStringPair.Key.GetInterface(typeof(ISnapable).Name, true);
					if (null != type)
					{
						snapableCategory.BaseObjectTypes.Add(typeStringPair.Key, typeStringPair.Value);
						// Subtypes are examined only for categories that contain at least one
						// snapable base type, and they are added once per category.
						if (null != category.BaseObjectSubTypes && !subTypesAdded)
						{
							subTypesAdded = true;
							foreach (KeyValuePair<Type, string[]> subTypePair in category.BaseObjectSubTypes)
							{
								type = subTypePair.Key.GetInterface(typeof(ISnapable).Name, true);
								if (null != type)
								{
									snapableCategory.BaseObjectSubTypes.Add(subTypePair.Key, subTypePair.Value);
								}
							}
						}
					}
				}
				snapableCategories.Items.Add(snapableCategory);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SnapOnObjectsSettings"/> class.
		/// </summary>
		/// <param name="source">Original <see cref="SnapOnObjectsSettings"/> object to clone.</param>
		public SnapOnObjectsSettings(SnapOnObjectsSettings source)
			: base(source)
		{
			// The list must exist and be unique before CopyTo fills it.
			snapableObjects = new TypeList();
			snapableObjects.IsUnique = true;
			source.CopyTo(this);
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

			SnapOnObjectsSettingsPage page = new SnapOnObjectsSettingsPage(true);
			page.SetDataReference(this);
			page.ListImage = ResourceHelper.LoadBitmap("imgMagnet32");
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
			// The snapable categories are static, so they are built once from
			// Application.Categories and then shared by all instances.
			if (null == snapableCategories)
			{
				InitializeSnapableCategories();
			}

			CyConfigCategory category = eventArgs.ConfigCategory;
			if (null == category)
			{
				// With no config category, the snapable list is filled from all snapable
				// categories, but only when it is still empty, so a user selection is never
				// overwritten; false is still returned.
				if (0 == snapableObjects.Count) snapableCategories.FillTypeList(snapableObjects);
				return false;
			}

			// SnapOnOjectsSettingsPage
			enabled = category.GetValue<bool>("Enabled", false);
			// These read defaults (50 and 5) differ from the constructor values (300 and 20), and
			// they bypass the property clamps, so out-of-range stored values are kept.
			searchRadius = category.GetValue<int>("SearchRadius", 50);
			snapRadius = category.GetValue<int>("SnapRadius", 5);
			int index = 0;
			CyConfigOption option = category.Options[String.Format("SnapableObjects{0}{1}",
				CyConfig.DefaultTypeSubTypeSeparator, index)];
			// The current list is cleared only when at least entry 0 exists, so an empty
			// configuration keeps the existing selection.
			if (null != option && null != option.Value)
			{
				snapableObjects.Clear();
			}
			// Entries are read as SnapableObjects, separator, 0, 1, 2 and so on until the first
			// missing index; a gap ends the list. Type names that no longer resolve are skipped.
			while (null != option && null != option.Value)
			{
				Type type = Type.GetType((string)option.Value);
				if (null != type)
				{
					snapableObjects.Add(type);
				}
				index++;
				option = category.Options[String.Format("SnapableObjects{0}{1}",
					CyConfig.DefaultTypeSubTypeSeparator, index)];
			}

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
			if (null == category)
				return false;

			// All options are cleared first so that entries beyond the new count do not survive;
			// with 3 types, indices 0 to 2 are written and any old 3 or later is removed.
			category.Options.Clear();
			category.SetValue("Enabled", enabled);
			category.SetValue("SearchRadius", searchRadius);
			category.SetValue("SnapRadius", snapRadius);
			int index = 0;
			foreach (Type type in snapableObjects)
			{
				CyConfigOption option = category.Options[String.Format("SnapableObjects{0}{1}",
					CyConfig.DefaultTypeSubTypeSeparator, index), true];
				if (null != option)
				{
					option.Value = Util.GetSmartTypeDescription(type);
					// The index advances only when an option was created, so the written indices
					// stay contiguous for the reader.
					index++;
				}
			}

			return category.Configuration.PersistChanges();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// If set, enables/disables live snapping.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		/// <summary>
		/// Defines the snap radius.
		/// </summary>
		public int SnapRadius
		{
			get
			{
				return snapRadius;
			}

			// The setter clamps to 1..100; for example 0 becomes 1 and 250 becomes 100.
			set
			{
				snapRadius = value;
				if (snapRadius < 1)
				{
					snapRadius = 1;
				}
				else if (snapRadius > 100)
				{
					snapRadius = 100;
				}
			}
		}

		/// <summary>
		/// Defines the search radius.
		/// </summary>
		public int SearchRadius
		{
			get
			{
				return searchRadius;
			}

			// The setter clamps to 10..500; for example 3 becomes 10 and 3000 becomes 500.
			set
			{
				searchRadius = value;
				if (searchRadius < 10)
				{
					searchRadius = 10;
				}
				else if (searchRadius > 500)
				{
					searchRadius = 500;
				}
			}
		}

		/// <summary>
		/// List of snapable object types.
		/// </summary>
		public TypeList SnapableObjects
		{
			get { return snapableObjects; }
		}

		/// <summary>
		/// List of snapable categories - categories which contain types/subTypes.
		/// </summary>
		public Categories SnapableCategories
		{
			get { return snapableCategories; }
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

			SnapOnObjectsSettings settings = destination as SnapOnObjectsSettings;
			if (null == settings)
				return;

			CopyTo(settings);
		}

		/// <summary>
		/// Clones the current data object.
		/// </summary>
		/// <returns>The created data object</returns>
		public override object Clone()
		{
			return new SnapOnObjectsSettings(this);
		}

		#endregion
        #region Private Methods

        private void CopyTo(SnapOnObjectsSettings settings)
		{
			settings.enabled = enabled;
			settings.snapRadius = snapRadius;
			settings.searchRadius = searchRadius;
			// CopyTo allocates a list when the target has none; that new list does not get
			// IsUnique set.
			if (null == settings.snapableObjects)
			{
				settings.snapableObjects = new TypeList();
			}
			else
			{
				settings.snapableObjects.Clear();
			}
			foreach (Type type in snapableObjects)
			{
				settings.snapableObjects.Add(type);
			}
		}

		#endregion

		#region Private Fields

		private bool enabled;
		private int snapRadius;
		private int searchRadius;
		private TypeList snapableObjects;
		private static Categories snapableCategories;

		#endregion

		#region Private Constants

		// Application specific object snapping limits. May need modification...
		private const int KeySnapRadiusMinimum = 1;
		private const int KeySnapRadiusMaximum = 100;
		private const int KeySearchRadiusMinimum = 10;
		private const int KeySearchRadiusMaximum = 500;

		#endregion
	}
}
