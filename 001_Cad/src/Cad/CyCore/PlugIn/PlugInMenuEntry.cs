using System;
using System.Collections.Generic;

using Cad.CyUtil;
using Cad.DalraVel;
using Cad.CyCore.Collections;

namespace Cad.CyCore.PlugIn
{
  /// <summary>
  /// PlugIn menu entry. 
  /// </summary>
  public class PlugInMenuEntry
  {
    #region Private Members (15)
    private readonly IPlugIn _PlugIn;

    // Activation (method) after activation completed
    // also called when PlugIn is unloading
    private MenuEntryActivation _Activator;

    // Event handler triggered after
    // menu item was clicked
    private MenuEntryEventHandler _EventHandler;

    private string _Name          = string.Empty;
    private MenuCategories _Category      = MenuCategories.Output;
    private SubMenuCategories _SubCategory   = SubMenuCategories.ReportsLists;

    // Accepted target object types
    private TypeList _TargetObjects;

    // collection of auxillary flags used to fine tune
    // the plugin menu entries behaviour.
    private MenuEntryFlags _MenuFlags;

    private string _CustomCategory  = string.Empty;
    private string _CustomSubCategory = string.Empty;

    /// <summary>
    /// -1 means no index has been assigned yet.
    /// </summary>
    private int _ImageIndex      = -1;
    private int _EntryIndex      = -1;
    private int _PlugInIndex     = -1;

    // Collection of submenu entries (owned)
    private List<PlugInMenuEntry> _SubEntries;

    // user definable key 
    private string _EntryKey;
    #endregion

    #region Constructors (1)

    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="plugIn"></param>
    /// <param name="entryName"></param>
    /// <param name="entryCategory"></param>
    /// <param name="entrySubCategory"></param>
    /// <param name="entryHandler"></param>
    /// <param name="index"></param>
    /// <param name="id"></param>
    public PlugInMenuEntry(IPlugIn plugIn, string entryName, MenuCategories entryCategory, SubMenuCategories entrySubCategory,
        MenuEntryEventHandler entryHandler, int index = -1, string id = null)
    {
      // The name feeds the derived Key, so null and empty names are rejected here with separate
      // exception types.
      if (entryName == null)
        throw new BaseArgumentNullException("entryName");

      if (entryName == string.Empty)
        throw new BaseArgumentOutOfRangeException("entryName");

      _PlugIn       = plugIn;
      _Name         = entryName;
      _Category     = entryCategory;
      _SubCategory  = entrySubCategory;
      _EventHandler = entryHandler;
      // -1 is the default when the caller gives no index.
      _PlugInIndex  = index;
      _EntryKey     = id;
    }
    #endregion

    #region Properties (16)
    // plugin that this entry refers to.
    public IPlugIn PlugIn
    {
      get { return _PlugIn; }
    }

    /// <summary>
    /// Name of menu entry.
    /// </summary>
    public string Name
    {
      get { return _Name; }
      // Null or empty values are ignored, so the non-empty name checked by the constructor stays
      // non-empty.
      set { if (!string.IsNullOrEmpty(value)) _Name = value; }
    }

    /// <summary>
    /// Category of menu entry a.k.a. Tools/Output & Analysis/Dialogs 
    /// System/Customer/Name.
    /// </summary>
    public MenuCategories Category 
    {
      get { return _Category; }
      set { _Category = value; }
    }

    /// <summary>
    /// SubCategory of menu entry a.k.a. Tools/Output & Analysis/Dialogs/
    /// System/Customer/Name. For System and Customer subcategory must be set
    /// to Default;
    /// </summary>
    public SubMenuCategories SubCategory
    {
      get { return _SubCategory; }
      set { _SubCategory = value; }
    }

    /// <summary>
    /// Activation method which is called after activation completed
    /// and when the plugin is unloading.
    /// </summary>
    public MenuEntryActivation Activate
    {
      get { return _Activator; }
      set { _Activator = value; }
    }

    /// <summary>
    /// Plugin call this very method if its called by the client application.
    /// </summary>
    public MenuEntryEventHandler EventHandler
    {
      get { return _EventHandler; }
      // A null value is ignored, so a handler cannot be cleared once set. It is still null if the
      // constructor was given null.
      set { if (value != null) _EventHandler = value; }
    }

    /// <summary>
    /// List of accepted Base Object types to trigger EventHandler. 
    /// </summary>
    public TypeList TargetObjects
    {
      get { return _TargetObjects; }
      set { _TargetObjects = value; }
    }

    /// <summary>
    /// Optional category defined by user.
    /// </summary>
    public string CustomCategory
    {
      get { return _CustomCategory; }
      set
      {
        // Null or empty values are ignored, so a custom category cannot be cleared once set.
        if (!string.IsNullOrEmpty(value))
          _CustomCategory = value;
      }
    }

    /// <summary>
    /// Optional subcategory defined by user.
    /// </summary>
    public string CustomSubCategory
    {
      get { return _CustomSubCategory; }
      set
      {
        if (!string.IsNullOrEmpty(value))
          _CustomSubCategory = value;
      }
    }

    /// <summary>
    /// Returns unique menu entry key across all menu entries of all loaded plugins.
    /// Such a key can be considered and implemented as a unique access point (entry point) to 
    /// any installed plugin used by a third party application. 
    /// </summary>
    /// <remarks>
    /// The entry key is derived of Category, SubCategory and the entry's name.
    /// If the Category/SubCategory is set to System/Global, the custom category and sub category 
    /// is used.
    /// </remarks>
    public string Key
    {
      get
      {
        // An explicit id given at construction takes precedence over the derived key.
        if (!String.IsNullOrEmpty(_EntryKey))
          return _EntryKey;

        // Only PlugInDefined switches to the custom category and to the custom subcategory.
        // Defaults with name "Export" give "Output, ReportsLists, Export". With PlugInDefined and
        // CustomCategory "Mesh" they give "Mesh, ReportsLists, Export". An unset custom value
        // leaves that part empty: ", ReportsLists, Export".
        string category    = (_Category    == MenuCategories.PlugInDefined)      ? _CustomCategory    : _Category.ToString();
        string subCategory = (_SubCategory == SubMenuCategories.PlugInDefined) ? _CustomSubCategory : _SubCategory.ToString();
        
        return string.Format("{0}, {1}, {2}", category, subCategory, _Name);
        
      }
    }

    /// <summary>
    /// Image index within plugins image list needed to generate the image for
    /// the main and toolstrip menu.
    /// </summary>
    public int ImageIndex
    {
      get { return _ImageIndex; }
      set { _ImageIndex = value; }
    }

    /// <summary>
    ///	Index to PlugIn entry at plugin menu control list. 
    /// </summary>
    public int EntryIndex
    {
      get { return _EntryIndex; }
      set { _EntryIndex = value; }
    }

    /// <summary>
    ///	Index of menu entry in PlugInMenuList. 
    /// </summary>
    public int PlugInIndex
    {
      get { return _PlugInIndex; }
      set { _PlugInIndex = value; }
    }

    /// <summary>
    /// Returns true if entry is checkable.
    /// </summary>
    public bool IsCheckable
    {
      get { return FlagSet.AllFlagsSet(_MenuFlags, MenuEntryFlags.Checkable); }
      set
      {
        // FlagSet works on a ref int, so the flags go through an int and back. Only the Checkable
        // bit changes; other bits are kept.
        int menuFlags = (int)_MenuFlags;
        if (value)
          FlagSet.SetFlag(ref menuFlags, (int)MenuEntryFlags.Checkable);
        else
          FlagSet.RemoveFlag(ref menuFlags, (int)MenuEntryFlags.Checkable);

        _MenuFlags = (MenuEntryFlags)menuFlags;
      }
    }

    /// <summary>
    /// Returns an optional list of sub menu entries. return Null if no submenu is available.
    /// </summary>
    public List<PlugInMenuEntry> SubEntries
    {
      // Null when the entry has no submenu.
      get { return _SubEntries; }
      set { _SubEntries = value; }
    }
    #endregion
  }
}
