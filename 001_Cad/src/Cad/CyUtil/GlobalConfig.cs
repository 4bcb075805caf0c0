using System;
using System.Globalization;
using System.IO;
using Cad.CyUtil.Configuration;

namespace Cad.CyUtil
{
	/// <summary>The application-wide settings: paths, units, logging and the user's configuration.</summary>
	public static class GlobalConfig
	{
		private static CyConfig userConfig;
		private static CyConfig viewVisibilityTemplates;
		private static Unit[] units;

		/// <summary>How much is logged.</summary>
		public static LoggingLevelType LoggingLevel { get; set; } = LoggingLevelType.Full;

		/// <summary>When true, no undo steps are recorded.</summary>
		public static bool DisableUndoRedo { get; set; }

		/// <summary>Milliseconds a view waits for its render thread to draw.</summary>
		public static int RenderDrawTimeOut { get; set; } = 500;

		/// <summary>Milliseconds a view waits for a fast draw.</summary>
		public static int RenderDrawFastTimeOut { get; set; } = 100;

		/// <summary>Milliseconds a view waits for an aborted render thread to end.</summary>
		public static int RenderAbortTimeOut { get; set; } = 2000;

		/// <summary>The user's data folder of the application.</summary>
		public static string AppDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Cad");

		/// <summary>The folder of the plug-ins, beside the program.</summary>
		public static string AppPlugInPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlugIns");

		/// <summary>The plug-ins' folder of the current UI culture.</summary>
		public static string AppPlugInCulturePath
		{
			get { return Path.Combine(AppPlugInPath, CultureInfo.CurrentUICulture.Name); }
		}

		/// <summary>The folder of the catalog shipped with the program.</summary>
		public static string CatalogPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Catalog");

		/// <summary>The units, indexed by <see cref="PhysicalMagnitude"/>.</summary>
		public static Unit[] Units
		{
			get { return units ?? (units = Unit.CreateDefaults()); }
		}

		/// <summary>The user's configuration, stored in the data folder.</summary>
		public static CyConfig UserConfig
		{
			get { return userConfig ?? (userConfig = new CyConfig(Path.Combine(AppDataPath, "UserConfig"))); }
			set { userConfig = value; }
		}

		/// <summary>The top categories of the user's configuration.</summary>
		public static CyConfigCategoryList Categories
		{
			get { return UserConfig.Categories; }
		}

		/// <summary>The stored view visibility templates.</summary>
		public static CyConfig ViewVisibilityTemplates
		{
			get { return viewVisibilityTemplates ?? (viewVisibilityTemplates = new CyConfig(Path.Combine(AppDataPath, "ViewVisibilityTemplates"))); }
		}

		/// <summary>The folder of local files of the given storage type; created if create is true.</summary>
		public static string GetLocalStoragePath(CyConfigStorageType storageType, bool create)
		{
			if (create)
				Directory.CreateDirectory(AppDataPath);
			return AppDataPath;
		}

		private static string TypeName(object owner)
		{
			return owner == null ? string.Empty : (owner as Type ?? owner.GetType()).FullName;
		}

		/// <summary>The configuration category name of an owner (object or type) for the category type.</summary>
		public static string GetCategoryName(CyConfigCategoryType categoryType, object owner)
		{
			return categoryType + "\\" + TypeName(owner);
		}

		/// <summary>The category name of an object type and sub-type, as seen by the owner.</summary>
		public static string GetCategoryName(CyConfigCategoryType categoryType, Type type, int subType, object owner)
		{
			return GetCategoryName(categoryType, owner) + "\\" + TypeName(type) + CyConfig.DefaultTypeSubTypeSeparator + subType;
		}

		/// <summary>True if the category was named for another object, which embeds the given one.</summary>
		public static bool IsEmbeddedCategory(CyConfigCategory category, object obj)
		{
			return category != null && obj != null && category.ItemName.IndexOf(TypeName(obj), StringComparison.Ordinal) < 0;
		}

		/// <summary>The sub-category of an embedded object, keyed by its type and index; created if missing.</summary>
		public static CyConfigCategory CreateSubCategory(CyConfigCategory category, object obj, int prefixIndex)
		{
			return category?.Categories[obj.GetType().Name + CyConfig.DefaultTypeSubTypeSeparator + prefixIndex, true];
		}
	}
}
