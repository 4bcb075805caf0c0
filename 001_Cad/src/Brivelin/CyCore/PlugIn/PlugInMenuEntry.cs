using System.Collections.Generic;
using Brivelin.CyCore.Collections;
using Brivelin.DalraVel;
using Brivelin.CyUtil;
using Brivelin.CySolid;
using Brivelin.CyVisu.Type;

namespace Brivelin.CyCore.PlugIn
{
	/// <summary>
	/// Menu entry object that is used to add and configure new menu 
	/// entries to the UI.
	/// </summary>
	public class PlugInMenuEntry
	{
        #region Member Fields

        /// <summary>
        /// The constructor does not check plugIn, so it may be null.
        /// </summary>
        private readonly IPlugIn plugIn;
		private string entryName = string.Empty;
		/// <summary>
		/// Both category defaults are always overwritten by the constructor.
		/// </summary>
		private MenuCategories entryCategory = MenuCategories.Output;
		private SubMenuCategories entrySubCategory = SubMenuCategories.ReportsLists;
		private MenuEntryActivation entryActivation = null; 
		private MenuEntryEventHandler entryHandler = null;
		private TypeList targetObjects = null;
		private string customCategory = string.Empty;
		private string customSubCategory = string.Empty;
		/// <summary>
		/// -1 marks an index that has not been assigned.
		/// </summary>
		private int imageIndex = -1;
		private int entryIndex = -1;
		private int plugInIndex = -1;
		private MenuEntryFlags flags;
		private List<PlugInMenuEntry> subEntries;
	    private string id;

	    #endregion

	    /// <summary>
	    /// Base instance for a plug-in menu entry.
	    /// </summary>
	    /// <param name="plugIn">The instance of the plug-in that created this entry.</param>
	    /// <param name="entryName">The name of the menu entry.</param>
	    /// <param name="entryCategory">The category to add the entry to.</param>
	    /// <param name="entrySubCategory">The subcategory to add the entry to.</param>
	    /// <param name="entryHandler">The function that should be called once the item is activated.</param>
	    /// <param name="index">Plug-In index in categroy ContextMenu</param>
	    /// <param name="id">Unique menu id as a string</param>
	    public PlugInMenuEntry(IPlugIn plugIn, string entryName,
							   MenuCategories entryCategory, SubMenuCategories entrySubCategory, 
							   MenuEntryEventHandler entryHandler, int index = -1, string id = null)
		{
			// Null and empty names throw different exceptions, so every entry starts with a
			// non-empty name.
			if (entryName == null)
				throw new BaseArgumentNullException("entryName");
			if (entryName == string.Empty)
				throw new BaseArgumentOutOfRangeException("entryName");

			this.plugIn = plugIn;
			this.entryName = entryName;
			this.entryCategory = entryCategory;
			this.entrySubCategory = entrySubCategory;
			this.entryHandler = entryHandler;
			this.plugInIndex = index;
		    this.id = id;
		}
	
		/// <summary>
		/// Access to the plug-in that registered the menu entry.
		/// </summary>
		public IPlugIn PlugIn
		{
			get { return plugIn; }
		}

		#region Menu Settings

		/// <summary>
		/// Gets and sets the menu entry text.
		/// </summary>
		public string Name
		{
			get { return entryName; }
			// Null or empty values are ignored, so the name can never become empty after
			// construction.
			set { if (!string.IsNullOrEmpty(value)) entryName = value;}
		}
		
		/// <summary>
		/// Gets and sets the menu entry category
		/// </summary>
		public MenuCategories Category
		{
			get { return entryCategory; }
			set { entryCategory = value; }
		}
		
		/// <summary>
		/// Gets and sets the menu entry sub-category
		/// </summary>
		public SubMenuCategories SubCategory
		{
			get { return entrySubCategory; }
			set { entrySubCategory = value; }
		}

		/// <summary>
		/// Gets and sets an optional activation handler for the menu entry.
		/// </summary>
		public MenuEntryActivation Activate
		{
			get { return entryActivation; }
			set { entryActivation = value; }
		}

		/// <summary>
		/// Gets and sets the event handler for the menu entry.
		/// </summary>
		public MenuEntryEventHandler EventHandler
		{
			get { return entryHandler; }
			// Null is ignored, so a handler cannot be cleared here, even though the constructor
			// may store null.
			set { if (value != null) entryHandler = value; }
		}

		/// <summary>
		/// Gets and sets the optional target type-list support for the menu entry.
		/// All target objects that support the given types are checked.
		/// If those types are checked to the menu given to the CreateMenu method,
		/// the entry is added.
		/// </summary>
		public TypeList TargetObjects
		{
			get { return targetObjects; }
			set { targetObjects = value; }
		}
		#endregion

		#region Auto-Create Menu Settings

		/// <summary>
		/// Provides a mechanism to create new sub-categories if the standard categories
		/// are not fitting for the plug-in menu entry.
		/// </summary>
		public string CustomCategory
		{
			get { return customCategory; }
			set 
			{ 
				// Null or empty values are ignored, so once a custom category is set it cannot be
				// cleared.
				if (!string.IsNullOrEmpty(value)) 
					customCategory = value; 
			}
		}

		/// <summary>
		/// Provides a mechanism to create new sub-categories if the standard sub-categories
		/// are not fitting for the plug-in menu entry.
		/// </summary>
		public string CustomSubCategory
		{
			get { return customSubCategory; }
			set 
			{ 
				// Null or empty values are ignored, as for CustomCategory.
				if (!string.IsNullOrEmpty(value)) 
					customSubCategory = value; 
			}
		}

		/// <summary>
		/// Key build of Name, Menu-Categorie and Sub-Categroie for easy access the
		/// saved commands and hotkeys
		/// </summary>
		public string Key
		{
			get
			{
                // An explicit id always wins. Otherwise a category whose value is 0 is replaced by
                // the custom text. For example, category 0 with CustomCategory "Tools", a non-zero
                // sub-category named ReportsLists and the name "Export" give "Tools, ReportsLists,
                // Export". Without an id, renaming the entry or changing a category changes the
                // key.
                if (!string.IsNullOrEmpty(id))
                    return id;

				string category = entryCategory == 0 ? customCategory : entryCategory.ToString();
				string subCategory = entrySubCategory == 0 ? customSubCategory : entrySubCategory.ToString();

				return string.Format("{0}, {1}, {2}", category, subCategory, entryName);
			}
		}
		
		/// <summary>
		/// Returns the index of the image used for the menu entry.
		/// </summary>
		public int ImageIndex
		{
			get { return imageIndex; }
			set { imageIndex = value; }
		}
		
		/// <summary>
		/// Returns the index of the menu entry in the MenuEntries.
		/// </summary>
		public int EntryIndex
		{
			get { return entryIndex; }
			set { entryIndex = value; }
		}

		/// <summary>
		/// Returns the index of the menu entry in teh respective sub-categroy-list of plug-ins (range:1.xx.xx)
		/// </summary>
		public int PlugInIndex
		{
			get { return plugInIndex; }
			set { plugInIndex = value; }
		}

		public bool IsCheckable
		{
			// flags starts with no bits set. The setter goes through an int for the FlagSet
			// helpers and changes only the Checkable bit.
			get { return FlagSet.AllFlagsSet(flags, MenuEntryFlags.Checkable); }
			set
			{
				int _flags = (int)flags;
				if (value) 
					FlagSet.SetFlag(ref _flags, (int)MenuEntryFlags.Checkable);
				else
					FlagSet.RemoveFlag(ref _flags, (int)MenuEntryFlags.Checkable);

				flags = (MenuEntryFlags)_flags;
			}
		}
		

		/// <summary>
		/// Null until assigned; no list is created here.
		/// </summary>
		public List<PlugInMenuEntry> SubEntries
		{
			get { return subEntries; }
			set { subEntries = value; }
		}
		#endregion
	}
}
