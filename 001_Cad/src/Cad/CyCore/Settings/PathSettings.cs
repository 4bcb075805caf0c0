namespace Cad.CyCore.Settings
{
  using System;
  using System.IO;

  using Cad.CyCore.Resources;
  using Cad.CyGUI.Base;
  using Cad.CyUtil;
  using Cad.CyUtil.Configuration;
  using Cad.CyUtil.IO;

  /// <summary>
  /// Settings holding the search paths for materials, objects, textures, 2D graphics, object groups and power symbols.
  /// </summary>
  public class PathSettings
    : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
  {
    #region Private fields

    private readonly PathList objectPath;
    private readonly PathList texturePath;
    private readonly PathList materialsPath;
    private readonly PathList graphic2DPath;
    private readonly PathList objectGroupPath;
    private readonly PathList powerSymbolGroupPath;

    #endregion Private fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PathSettings"/> class.
    /// </summary>
    public PathSettings()
    {
      // With the IO manager initialized, each list comes from the registry entry for its file
      // type. Otherwise every list starts empty, so the properties never return null.
      if (Cad.CyUtil.IO.IOManager.IsInitialized)
      {
        this.materialsPath = Cad.CyUtil.IO.IOManager.IORegistry[CyFileType.Material].DefaultPaths;
        this.objectPath = Cad.CyUtil.IO.IOManager.IORegistry[CyFileType.CadObject].DefaultPaths;
        this.texturePath = Cad.CyUtil.IO.IOManager.IORegistry[CyFileType.Texture].DefaultPaths;
        this.graphic2DPath = Cad.CyUtil.IO.IOManager.IORegistry[CyFileType.Graphic2D].DefaultPaths;
        this.objectGroupPath = Cad.CyUtil.IO.IOManager.IORegistry[CyFileType.ObjectGroup].DefaultPaths;
        this.powerSymbolGroupPath = Cad.CyUtil.IO.IOManager.IORegistry[CyFileType.PowerSymbol].DefaultPaths;
      }
      else
      {
        this.materialsPath = new PathList();
        this.objectPath = new PathList();
        this.texturePath = new PathList();
        this.graphic2DPath = new PathList();
        this.objectGroupPath = new PathList();
        this.powerSymbolGroupPath = new PathList();
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PathSettings"/> class.
    /// </summary>
    /// <param name="source">The data to be copied.</param>
    public PathSettings(PathSettings source)
      : base(source)
    {
      // The copy starts with its own empty lists, which doCopyValuesTo then fills with clones of
      // the source items.
      this.materialsPath = new PathList();
      this.objectPath = new PathList();
      this.texturePath = new PathList();
      this.graphic2DPath = new PathList();
      this.objectGroupPath = new PathList();
      this.powerSymbolGroupPath = new PathList();
      source.doCopyValuesTo(this);
    }
    #endregion Constructors

    #region Public properties

    #region MaterialPaths

    /// <summary>
    /// Gets the <see cref="Cad.CyUtil.IO.PathList">PathList</see> for Material path.
    /// </summary>
    /// <value>The <see cref="Cad.CyUtil.IO.PathList">PathList</see> for Material path.</value>
    public PathList MaterialPaths
    {
      get
      {
        return this.materialsPath;
      }
    }
    #endregion MaterialPaths

    #region ObjectPaths

    /// <summary>
    /// Gets the <see cref="Cad.CyUtil.IO.PathList">PathList</see> for Object path.
    /// </summary>
    /// <value>The <see cref="Cad.CyUtil.IO.PathList">PathList</see> for Object path.</value>
    public PathList ObjectPaths
    {
      get
      {
        return this.objectPath;
      }
    }
    #endregion ObjectPaths

    #region TexturePaths

    /// <summary>
    /// Gets the <see cref="Cad.CyUtil.IO.PathList">PathList</see> for Texture path.
    /// </summary>
    /// <value>The <see cref="Cad.CyUtil.IO.PathList">PathList</see> for Texture path.</value>
    public PathList TexturePaths
    {
      get
      {
        return this.texturePath;
      }
    }

    /// <summary>
    /// Gets the <see cref="Cad.CyUtil.IO.PathList">PathList</see> for ObjectGroup path.
    /// </summary>
    /// <value>The <see cref="Cad.CyUtil.IO.PathList">PathList</see> for ObjectGroup path.</value>
    public PathList ObjectGroupPaths
    {
      get
      {
        return this.objectGroupPath;
      }
    }

    /// <summary>
    /// Gets the <see cref="Cad.CyUtil.IO.PathList">PathList</see> for Graphics2D path.
    /// </summary>
    /// <value>The <see cref="Cad.CyUtil.IO.PathList">PathList</see> for Graphics2D path.</value>
    public PathList Graphics2DPaths
    {
      get
      {
        return this.graphic2DPath;
      }
    }

    /// <summary>
    /// Gets the <see cref="Cad.CyUtil.IO.PathList">PathList</see> for PowerSymbol path.
    /// </summary>
    /// <value>The <see cref="Cad.CyUtil.IO.PathList">PathList</see> for PowerSymbol path.</value>
    public PathList PowerSymbolGroupPaths
    {
      get
      {
        return this.powerSymbolGroupPath;
      }
    }
    #endregion TexturePaths

    #endregion Public properties

    #region Public methods

    /// <summary>
    /// Copies its own values to another dialog data object.
    /// This method is used by the Clone method.
    /// Each class derived from CyDialogData should implement this method.
    /// </summary>
    /// <param name="destination">The destination dialog data object.</param>
    /// <exception cref="Cad.CyUtil.BaseArgumentNullException">Thrown when parameter destination is null.</exception> 
    public override void CopyValuesTo(CyDialogData destination)
    {
      if (destination is null)
      {
        throw new Cad.CyUtil.BaseArgumentNullException("destination");
      }

      // No need to continue, if it's the same object.
      if (destination == this)
      {
        return;
      }

      // A destination of another type is left unchanged and no error is raised.
      if (!(destination is PathSettings tgt))
      {
        return;
      }

      this.doCopyValuesTo(tgt);
    }

    /// <summary>
    /// This method adds dialog pages to the dialog.
    /// </summary>
    /// <param name="args">The AddDialogPagesEventArgs structure lets you specify the container for your dialog pages.
    /// To add nodes use the PageNodes collection of the ParentPageNode or PageContainer objects.</param>
    /// <returns>Returns true if page was added, false else.</returns>
    public bool AddDialogPages(CyDialogPageArgs args)
    {
      if (args is null)
      {
        return false;
      }

      PathSettingsPage newNode = new PathSettingsPage();
      // The page edits this settings instance through the data reference.
      newNode.SetDataReference(this);
      newNode.ListImage = (System.Drawing.Image)ResourceHelper.LoadBitmap("imgPathSettingsPage");
      newNode.TreeImage = null;
      // The page goes under the parent node when one is given, otherwise at the top level of the
      // container.
      if (args.ParentPageNode != null)
      {
        args.ParentPageNode.PageNodes.Add(newNode);
      }
      else
      {
        args.PageContainer.PageNodes.Add(newNode);
      }
      return true;
    }

    #region ReadDefaults, WriteDefaults
    /// <summary>
    /// This method reads the actual default settings from the registry.
    /// </summary>
    /// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs">CyDialogDefaultsEventArgs</see>
    /// structure can be used to perform actions based on the current click mode.</param>
    /// <returns>true if settings were read successful, false otherwise.</returns>
    public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      bool result = true;

      #region Read registry

      // eventArgs must not be null. Only a missing category makes the result false.
      CyConfigCategory category = eventArgs.ConfigCategory;
      if (!(category is null))
      {
        CyConfigOption rootOption;
        CyConfigOption option;
        int i = 0;
        // Entries are read as a numbered run, #0, #1 and so on, and the loop stops at the first
        // missing index, so a gap hides every later entry. An entry with a null value is skipped,
        // but the index still advances.
        while ((rootOption = category.Options[string.Format("MaterialPath#{0}", i)]) != null)
        {
          if (rootOption.Value != null)
          {
            // Entries are appended to whatever the lists already hold, which are the registry
            // defaults when the IO manager was initialized.
            this.MaterialPaths.AddPath((string)rootOption.Value);
          }
          ++i;
        }

        i = 0;
        while ((rootOption = category.Options[string.Format("ObjectPath#{0}", i)]) != null)
        {
          // When the text option is missing, the path gets a null display name.
          option = category.Options[string.Format("ObjectPathText#{0}", i)];
          if (rootOption.Value != null)
          {
            // Every path read from the configuration is marked as a System location.
            this.ObjectPaths.AddPath((string)rootOption.Value, PathFlags.None, option != null ? option.Value as string : null, PathLocation.System);
          }
          ++i;
        }

        i = 0;
        while ((rootOption = category.Options[string.Format("TexturePath#{0}", i)]) != null)
        {
          option = category.Options[string.Format("TexturePathText#{0}", i)];
          if (rootOption.Value != null)
          {
            this.TexturePaths.AddPath((string)rootOption.Value, PathFlags.None, option != null ? option.Value as string : null, PathLocation.System);
          }
          ++i;
        }

        i = 0;
        while ((rootOption = category.Options[string.Format("Graphics2DPath#{0}", i)]) != null)
        {
          option = category.Options[string.Format("Graphics2DPathText#{0}", i)];
          if (rootOption.Value != null)
          {
            this.graphic2DPath.AddPath((string)rootOption.Value, PathFlags.None, option != null ? option.Value as string : null, PathLocation.System);
          }
          ++i;
        }

        i = 0;
        while ((rootOption = category.Options[string.Format("ObjectGroupPath#{0}", i)]) != null)
        {
          option = category.Options[string.Format("ObjectGroupPathText#{0}", i)];
          if (rootOption.Value != null)
          {
            this.objectGroupPath.AddPath((string)rootOption.Value, PathFlags.None, option != null ? option.Value as string : null, PathLocation.System);
          }
          ++i;
        }

        i = 0;
        while ((rootOption = category.Options[string.Format("PowerSymbolGroupPaths#{0}", i)]) != null)
        {
          option = category.Options[string.Format("PowerSymbolGroupPathsText#{0}", i)];
          if (rootOption.Value != null)
          {
            this.powerSymbolGroupPath.AddPath((string)rootOption.Value, PathFlags.None, option != null ? option.Value as string : null, PathLocation.System);
          }
          ++i;
        }
      }
      else
      {
        result = false;
      }
      #endregion Read registry
      // The per-user file is merged even when the category is missing. The result reflects only
      // the configuration part.
      this.LoadCategoryPaths();
      return result;
    }

    /// <summary>
    /// This method writes the current default settings into the registry.
    /// </summary>
    /// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs">CyDialogDefaultsEventArgs</see>
    /// structure can be used to perform actions based on the current click mode.</param>
    /// <returns>true if settings were written successful, false otherwise.</returns>
    public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      var result = true;

      #region Write registry
      CyConfigCategory category = eventArgs.ConfigCategory;
      if (!(category is null))
      {
        // Clearing first removes entries left at higher indexes by a longer earlier list, so the
        // stored run ends exactly where the current list ends.
        category.Options.Clear();

        var i = 0;
        // Only items that are not read-only are written, and the index advances only when an item
        // is stored. This keeps the run gapless for ReadDefaults. For example, A (read-only), B, C
        // store B at #0 and C at #1.
        foreach (PathListItem item in this.MaterialPaths)
        {
          if (!item.IsReadOnly == true)
          {
            var o = category.Options[string.Format("MaterialPath#{0}", i), true];
            // An item is stored only when the option is non-null. Otherwise it
            // is skipped and its index is reused by the next item.
            if (o != null)
            {
              o.Value = item.Path;
              category.Options[string.Format("MaterialPathText#{0}", i), true].Value = item.UserName;
              i++;
            }
          }
        }

        i = 0;
        foreach (PathListItem item in this.ObjectPaths)
        {
          if (item.IsReadOnly == false)
          {
            var o = category.Options[string.Format("ObjectPath#{0}", i), true];
            if (o != null)
            {
              o.Value = item.Path;
              category.Options[string.Format("ObjectPathText#{0}", i), true].Value = item.UserName;
              i++;
            }
          }
        }

        i = 0;
        foreach (PathListItem item in this.TexturePaths)
        {
          if (!item.IsReadOnly == true)
          {
            var o = category.Options[string.Format("TexturePath#{0}", i), true];
            if (o != null)
            {
              o.Value = item.Path;
              category.Options[string.Format("TexturePathText#{0}", i), true].Value = item.UserName;
              i++;
            }
          }
        }

        i = 0;
        foreach (PathListItem item in this.graphic2DPath)
        {
          if (!item.IsReadOnly == true)
          {
            var o = category.Options[string.Format("Graphics2DPath#{0}", i), true];
            if (o != null)
            {
              o.Value = item.Path;
              category.Options[string.Format("Graphics2DPathText#{0}", i), true].Value = item.UserName;
              i++;
            }
          }
        }

        i = 0;
        foreach (PathListItem item in this.objectGroupPath)
        {
          if (!item.IsReadOnly == true)
          {
            var o = category.Options[string.Format("ObjectGroupPath#{0}", i), true];
            if (o != null)
            {
              o.Value = item.Path;
              category.Options[string.Format("ObjectGroupPathText#{0}", i), true].Value = item.UserName;
              i++;
            }
          }
        }

        i = 0;
        foreach (PathListItem item in this.powerSymbolGroupPath)
        {
          if (!item.IsReadOnly == true)
          {
            var o = category.Options[string.Format("PowerSymbolGroupPaths#{0}", i), true];
            if (o != null)
            {
              o.Value = item.Path;
              category.Options[string.Format("PowerSymbolGroupPathsText#{0}", i), true].Value = item.UserName;
              i++;
            }
          }
        }
        // The result is the outcome of persisting the configuration. The per-user file below is
        // written regardless and does not affect it.
        result = category.Configuration.PersistChanges();
      }
      else
      {
        result = false;
      }
      #endregion Write registry
      // This runs even when no category was given.
      this.WriteUserTypes();
      return result;
    }
    #endregion ReadDefaults, WriteDefaults

    /// <summary>
    /// Creates a new object that is an independent copy of the value of the current class.
    /// </summary>
    /// <returns>An independent copy of value of this class.</returns>
    public override object Clone()
    {
      return new PathSettings(this);
    }
    #endregion Public methods

    #region Private methods

    /// <summary>
    /// Copies this settings into another settings object.
    /// </summary>
    /// <param name="destination">The destination object instance.</param>
    private void doCopyValuesTo(PathSettings destination)
    {
      // A null destination is ignored without an error.
      if (destination != null)
      {
        // Each destination list is cleared and refilled with clones of the source items, not the
        // source items themselves.
        destination.MaterialPaths.Clear();
        foreach (PathListItem pathListItem in this.MaterialPaths)
        {
          destination.MaterialPaths.Add((PathListItem)pathListItem.Clone());
        }
        destination.ObjectPaths.Clear();
        foreach (PathListItem pathListItem in this.ObjectPaths)
        {
          destination.ObjectPaths.Add((PathListItem)pathListItem.Clone());
        }
        destination.TexturePaths.Clear();
        foreach (PathListItem pathListItem in this.TexturePaths)
        {
          destination.TexturePaths.Add((PathListItem)pathListItem.Clone());
        }
        destination.graphic2DPath.Clear();
        foreach (PathListItem pathListItem in this.graphic2DPath)
        {
          destination.graphic2DPath.Add((PathListItem)pathListItem.Clone());
        }
        destination.objectGroupPath.Clear();
        foreach (PathListItem pathListItem in this.objectGroupPath)
        {
          destination.objectGroupPath.Add((PathListItem)pathListItem.Clone());
        }
        destination.powerSymbolGroupPath.Clear();
        foreach (PathListItem pathListItem in this.powerSymbolGroupPath)
        {
          destination.powerSymbolGroupPath.Add((PathListItem)pathListItem.Clone());
        }
      }
    }

    /// <summary>
    /// Write user defined paths into xml-file.
    /// </summary>
    public void WriteUserTypes()
    {
      string filename;
      FileInfo file;

      filename = System.IO.Path.Combine(Cad.CyUtil.GlobalConfig.GetLocalStoragePath(CyConfigStorageType.None, true), Strings.filUserPaths);
      file = new FileInfo(filename);

      CyConfig config = new CyConfig(filename, true);
      // The file is rebuilt from scratch so it holds only the current lists. These category names,
      // including "TexturesPaths", must match the ones LoadCategoryPaths reads.
      config.Categories.Clear();
      CreateCategory(config, "ObjectPaths", this.ObjectPaths);
      CreateCategory(config, "TexturesPaths", this.TexturePaths);
      CreateCategory(config, "MaterialPaths", this.MaterialPaths);
      CreateCategory(config, "Graphics2DPaths", this.Graphics2DPaths);
      CreateCategory(config, "ObjectGroupPaths", this.ObjectGroupPaths);
      CreateCategory(config, "PowerSymbolGroupPaths", this.PowerSymbolGroupPaths);
      config.PersistChanges();      
    }

    private void CreateCategory(CyConfig config, string category, PathList paths)
    {
      CyConfigCategory mainCategory = config.Categories[category, true];

      for (int i = 0; i < paths.Count; i++)
      {
        var path = paths[i];

        if (path.IsReadOnly == false)
        {
          // The subcategory name is the position in the full list, with read-only items counted.
          // Names can therefore skip numbers, such as 0 and 2, and the reader enumerates
          // subcategories rather than counting.
          var sub = mainCategory.Categories[i.ToString(), true];
          sub.Options["Path", true].Value = path.Path;
          sub.Options["PathText", true].Value = path.UserName;
        }
      }
    }

    /// <summary>
    /// Loads the Category Paths
    /// </summary>
    public void LoadCategoryPaths()
    {
      string filename;
      CyConfig config;

      filename = Cad.CyUtil.GlobalConfig.GetLocalStoragePath(CyConfigStorageType.None, true);
      filename = string.Concat(System.IO.Path.Combine(filename, string.Concat(Strings.filUserPaths, ".xml")));

      // Without the user file, the lists stay as they were read from the configuration.
      if (!File.Exists(filename))
      {
        return;
      }

      // Categories are looked up with false, and CreateCategoryPath ignores a null category.
      config = new CyConfig(filename);
      CreateCategoryPath(this.objectPath, config.Categories["ObjectPaths", false]);
      CreateCategoryPath(this.texturePath, config.Categories["TexturesPaths", false]);
      CreateCategoryPath(this.materialsPath, config.Categories["MaterialPaths", false]);
      CreateCategoryPath(this.graphic2DPath, config.Categories["Graphics2DPaths", false]);
      CreateCategoryPath(this.objectGroupPath, config.Categories["ObjectGroupPaths", false]);
      CreateCategoryPath(this.powerSymbolGroupPath, config.Categories["PowerSymbolGroupPaths", false]);
    }

    private void CreateCategoryPath(PathList pathList, CyConfigCategory category)
    {
      if (category != null)
      {
        string path;
        string user;
        foreach (CyConfigCategory sub in category.Categories)
        {
          // A missing Path or PathText option yields null.
          path = sub.Options["Path"]?.Value as string;
          user = sub.Options["PathText"]?.Value as string;
          bool found = false;
          foreach (PathListItem p in pathList)
          {
            // Paths are compared case-insensitively. A match only takes the stored name when that
            // name is non-empty, and it is marked as System, so no duplicate entry is added.
            if (p.Path.ToLower() == path?.ToLower())
            {
              found = true;

              if (!string.IsNullOrEmpty(user))
              {
                p.UserName = user;
              }
              p.LocationType = PathLocation.System;
              break;
            }
          }
          if (!found)
          {
            // A path not yet in the list is appended at the end as a System location.
            pathList.Add(new PathListItem(path, PathFlags.None, user, PathLocation.System));
          }          
        }        
      }
    }
    #endregion Private methods

  }
}
