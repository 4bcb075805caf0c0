using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

using Cad.Preview;

using Cad.CyCore.Controls;

using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;

using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.IO;

using Cad.CyVisu.Public;
using Cad.MiveTro;

namespace Cad.CyCore.Settings
{
  /// <summary>
  /// <see cref="BaseProperties"/> subclass for viewing settings
  /// </summary>
  [Serializable]
  public class ViewSettings : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
  {
    #region fields
    private DisplayMode _displayMode;
    private BackgroundMode _backgroundMode; /* Backgroud mode. */      
    /* Background color. */
    private Color _backgroundColor;  
    private string _backgroundImage; /* Background image file name or file system path. */      
    /* Top, high, low, and bottom color for FourColors background mode. */
    private Color _topColor; 
    private Color _highColor; 
    private Color _lowColor; 
    private Color _bottomColor;
    #endregion fields

    #region Construnction
    /// <summary>
    /// standard constructor: initialization of fields
    /// </summary>
    public ViewSettings()
      : base(typeof(BView3D), 0)
    {
      _displayMode = DisplayMode.shaded;
      _backgroundMode = BackgroundMode.FourColors;
      _backgroundColor = Color.LightSteelBlue;
      _backgroundImage = string.Empty;
      _topColor = Color.SlateGray;
      _highColor = Color.LightSteelBlue;
      _lowColor = Color.LightSteelBlue;
      _bottomColor = Color.SlateGray;
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="source">The <b>ViewSettings</b> instance to be copied to
    /// this instance.</param>
    public ViewSettings(ViewSettings source)
      : base(source)
    {
      // The base constructor copies the base state; the view fields are then copied directly,
      // skipping the image setter's file check.
      source.CopyValues(this);
    }

    /// <summary>
    /// Constructor used for deserialization
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected ViewSettings(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // Keys must match those written in GetObjectData; renaming either side breaks reading of
      // stored settings.
      _displayMode = (DisplayMode)info.GetValue("displayMode", typeof(DisplayMode));
      _backgroundMode = (BackgroundMode)info.GetValue("backgroundMode", typeof(BackgroundMode));
      _backgroundColor = (Color)info.GetValue("backgroundColor", typeof(Color));
      _backgroundImage = (string)info.GetValue("backgroundImage", typeof(string));
      _topColor = (Color)info.GetValue("topColor", typeof(Color));
      _highColor = (Color)info.GetValue("highColor", typeof(Color));
      _lowColor = (Color)info.GetValue("lowColor", typeof(Color));
      _bottomColor = (Color)info.GetValue("bottomColor", typeof(Color));
    }
    #endregion Construnction

    #region properties
    /// <summary>
    /// Display mode (Wireframe, shaded, ...) as defined in
    /// <see cref="Cad.CyVisu.Public.DisplayMode"/>.</summary>
    public DisplayMode DisplayMode
    {
      get
      {
        return _displayMode;
      }
      set
      {
        _displayMode = value;
      }
    }

    /// <summary>
    /// Gets or sets the background mode in form of a
    /// <see cref="BackgroundMode">BackgroundMode Value</see>
    /// </summary>
    public BackgroundMode BackgroundMode
    {
      get
      {
        return _backgroundMode;
      }
      set
      {
        _backgroundMode = value;
      }
    }

    /// <summary>
    /// Gets or sets the background color.
    /// </summary>
    public Color BackgroundColor
    {
      get
      {
        return _backgroundColor;
      }
      set
      {
        _backgroundColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the filename and path of a background image.
    /// </summary>
    public string BackgroundImage
    {
      get
      {
        // The field may hold a path relative to the backgrounds directory; the getter always hands
        // out the absolute form, so callers and serialization see different strings for the same
        // image.
        return GetAbsolutePath(_backgroundImage);
      }
      set
      {
        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        /* Check, whether the passed file name is accessible. The passed string may contain either
         * a relative or an absolute path. If the file does not exist, the value is ignored. */
        string providedName = GetAbsolutePath(value);
        if ((string.IsNullOrEmpty(providedName)) || (!File.Exists(providedName)))
        {
          return;
        }

        // The stored value keeps the caller's original form before shortening; an empty, null or
        // unreachable path never reaches this line, so a rejected value leaves the previous image
        // in place rather than clearing it.
        _backgroundImage = value;

        /* We try to shorten the path by replacing it by a relative one. */
        _backgroundImage = GetRelativePath(_backgroundImage);

        /* If no relative path could be found, we use the absolute path: */
        if (string.IsNullOrEmpty(_backgroundImage))
          _backgroundImage = providedName;
      }
    }

    /// <summary>
    /// Gets or sets the top upper color. It is used with FourColors
    /// background mode only.
    /// </summary>
    public Color TopColor
    {
      get
      {
        return _topColor;
      }
      set
      {
        _topColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the upper high color. It is used with FourColors
    /// background mode only.
    /// </summary>
    public Color HighColor
    {
      get
      {
        return _highColor;
      }
      set
      {
        _highColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the lower low color. It is used with FourColors
    /// background mode only.
    /// </summary>
    public Color LowColor
    {
      get
      {
        return _lowColor;
      }
      set
      {
        _lowColor = value;
      }
    }

    /// <summary>
    /// Gets or sets the bottom lower color. It is used with FourColors
    /// background mode only.
    /// </summary>
    public Color BottomColor
    {
      get
      {
        return _bottomColor;
      }
      set
      {
        _bottomColor = value;
      }
    }
    #endregion properties

    public void ApplyToPreview(CadPreview previewControl)
    {
      previewControl.DisplayMode = DisplayMode;
      previewControl.BackgroundMode = BackgroundMode;
      previewControl.BackgroundColor = BackgroundColor;
      previewControl.BackpicURL = BackgroundImage;
      previewControl.BackgroundTopColor = TopColor;
      previewControl.BackgroundHighColor = HighColor;
      previewControl.BackgroundLowColor = LowColor;
      previewControl.BackgroundBottomColor = BottomColor;
    }

    public void RetrieveFromPreview(CadPreview previewControl)
    {
      DisplayMode = previewControl.DisplayMode;
      BackgroundMode = previewControl.BackgroundMode;
      BackgroundColor = previewControl.BackgroundColor;
      BackgroundImage = previewControl.BackpicURL;
      TopColor = previewControl.BackgroundTopColor;
      HighColor = previewControl.BackgroundHighColor;
      LowColor = previewControl.BackgroundLowColor;
      BottomColor = previewControl.BackgroundBottomColor;
    }

    public void ApplyToViewMap(ViewMap3D viewMap)
    {
      viewMap.DisplayMode = DisplayMode;
      viewMap.BackgroundMode = BackgroundMode;
      // The view map's colours are filled in place from the private fields rather than replaced by
      // new objects.
      viewMap.BackgroundColor.CopyValuesFrom(_backgroundColor);
      viewMap.BackgroundImageFileName = BackgroundImage;
      viewMap.BackgroundTopColor.CopyValuesFrom(_topColor);
      viewMap.BackgroundHighColor.CopyValuesFrom(_highColor);
      viewMap.BackgroundLowColor.CopyValuesFrom(_lowColor);
      viewMap.BackgroundBottomColor.CopyValuesFrom(_bottomColor);
    }

    /// <summary>
    /// Despite its name this overload reads from a view map, mirroring ApplyToViewMap.
    /// </summary>
    public void RetrieveFromPreview(ViewMap3D viewMap)
    {
      DisplayMode = viewMap.DisplayMode;
      BackgroundMode = viewMap.BackgroundMode;
      // Colours are copied straight into the fields via out parameters, bypassing the property
      // setters; only the image goes through its setter and so is checked for existence.
      viewMap.BackgroundColor.CopyValuesTo(out _backgroundColor);
      BackgroundImage = viewMap.BackgroundImageFileName;
      viewMap.BackgroundTopColor.CopyValuesTo(out _topColor);
      viewMap.BackgroundHighColor.CopyValuesTo(out _highColor);
      viewMap.BackgroundLowColor.CopyValuesTo(out _lowColor);
      viewMap.BackgroundBottomColor.CopyValuesTo(out _bottomColor);
    }

    internal static string GetAbsolutePath(string path)
    {
      string absolutePath;

      // The backgrounds category is preferred; the photo file register's default paths are used
      // only when that category is absent. With neither, the path is returned unchanged, relative
      // or not.
      IFileTypeCategory dirBackgrounds = IOManager.IOCategories[FileTypeCategoryType.DirBackgrounds];
      if (dirBackgrounds != null)
      {
        if (PathListItem.IsRelativePath(path))
          absolutePath = dirBackgrounds.DefaultPaths.GetAbsolutePath(path);
        else
          absolutePath = path;
      }
      else
      {
        IORegister photofile = IOManager.IORegistry[CyFileType.PhotoFile];
        if ((photofile != null) && (PathListItem.IsRelativePath(path)))
          absolutePath = photofile.DefaultPaths.GetAbsolutePath(path);
        else
          absolutePath = path;
      }
      return absolutePath;
    }

    /// <summary>
    /// Returns null when the path is absolute and no directory list is available; callers must
    /// treat null or empty as "no relative form".
    /// </summary>
    internal static string GetRelativePath(string path)
    {
      // Stays null if neither the backgrounds category nor the photo file register is available.
      string relPath = null;
      IFileTypeCategory dirBackgrounds = IOManager.IOCategories[FileTypeCategoryType.DirBackgrounds];

      if (dirBackgrounds != null)
      {
        if (PathListItem.IsRelativePath(path))
          relPath = path;
        else
          relPath = dirBackgrounds.DefaultPaths.GetRelativePath(path);
      }
      else
      {
        if (PathListItem.IsRelativePath(path))
          relPath = path;
        else
        {
          IORegister photofile = IOManager.IORegistry[CyFileType.PhotoFile];
          // When only the photo file register exists, this branch returns a result from
          // GetAbsolutePath, so the stored value can stay absolute.
          if (photofile != null)
            relPath = photofile.DefaultPaths.GetAbsolutePath(path);
        }
      }
      return relPath;
    }

    #region IO and Cloneable Interface

    /// <summary>
    /// Creates a copy of this instance of the <see cref="ViewSettings"/> class.
    /// </summary>
    /// <returns>The copy of this instance.</returns>
    public override object Clone()
    {
      return new ViewSettings(this);
    }

    /// <summary>
    /// Serializer method used by runtime serialization
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("displayMode", _displayMode);
      info.AddValue("backgroundMode", _backgroundMode);
      info.AddValue("backgroundColor", _backgroundColor);
      // The stored, possibly relative, form is written, not the absolute path from the property.
      info.AddValue("backgroundImage", _backgroundImage);
      info.AddValue("topColor", _topColor);
      info.AddValue("highColor", _highColor);
      info.AddValue("lowColor", _lowColor);
      info.AddValue("bottomColor", _bottomColor);
    }

    void CopyValues(ViewSettings destination)
    {
      destination._displayMode = _displayMode;
      destination._backgroundMode = _backgroundMode;
      destination._backgroundColor = _backgroundColor;
      destination._backgroundImage = _backgroundImage;
      destination._topColor = _topColor;
      destination._highColor = _highColor;
      destination._lowColor = _lowColor;
      destination._bottomColor = _bottomColor;
    }
    #endregion IO and Cloneable Interface


    #region ICyDialogPageProvider / ICyDialogDefaultsProvider
    /// <summary>
    /// Copies all values from this object into the passed instance.
    /// </summary>
    /// <param name="destination">The destination instance.</param>
    /// <remarks>It is assumed that the passed instance is of appropriate data type.</remarks>
    public override void CopyValuesTo(CyDialogData destination)
    {
      if (destination == null)
        throw new BaseArgumentNullException("destination");
      else if (destination == this)
        return;

      ViewSettings target = destination as ViewSettings;
      if (target == null)
        return;

      CopyValues(target);
    }

    /// <summary>
    /// Creates a <see cref="ViewSettingsPage"/> for this instance and adds it
    /// to the parent page node or to the page container passed.
    /// </summary>
    /// <param name="args">The <see cref="CyDialogPageArgs"/> instance that
    /// provides the parent node or container the page is added to.</param>
    /// <returns>True, if the page was added, false otherwise.</returns>
    public bool AddDialogPages(CyDialogPageArgs args)
    {
      if (args == null)
        return false;

      ViewSettingsPage dlgPage = new ViewSettingsPage();
      // assign the data reference by calling SetDataReference:
      dlgPage.SetDataReference(this);

      // assign an image to use in the list of a CyOptionsDialog.
      dlgPage.ListImage = (Image)ResourceHelper.LoadBitmap("imgViewSettingsPage");
      // assign an image to use in the Tree of a CyOptionsDialog...
      dlgPage.TreeImage = null;
      // and add the pages to the dialog.
      if (args.ParentPageNode != null)
        args.ParentPageNode.PageNodes.Add(dlgPage);
      else
        args.PageContainer.PageNodes.Add(dlgPage);
      return true;
    }

    /// <summary>
    /// Method called by <see cref="Cad.CyGUI.DefaultsDlg">DefaultsDlg Class</see>
    /// during reading default values to be shown in this dialog.
    /// </summary>
    /// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs"/>
    /// instance providing relevant information to this method.</param>
    /// <returns>True, if the method completed successfully, false otherwise.</returns>
    public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      // Retrieve the category for 'Viewing Settings':
      CyConfigCategory category = eventArgs.ConfigCategory;
      if (category == null) return false;

      // Read the individual options ...
      CyConfigOption opt = category.Options["DisplayMode"];
      if (opt != null && opt.Value != null)
        _displayMode = (DisplayMode)opt.Value;
      else
        _displayMode = DisplayMode.shaded;

      opt = category.Options["BackgroundMode"];
      if (opt != null && opt.Value != null)
        _backgroundMode = (BackgroundMode)opt.Value;
      else
        _backgroundMode = BackgroundMode.FourColors;

      opt = category.Options["BackgroundColor"];
      if (opt != null && opt.Value != null)
        _backgroundColor = (Color)opt.Value;
      else
        _backgroundColor = Color.LightSteelBlue;

      opt = category.Options["BackgroundImage"];
      // Read into the field directly, so a stored path is not checked for existence until it is
      // assigned through the property.
      if (opt != null && opt.Value != null)
        _backgroundImage = (string)opt.Value;
      else
        _backgroundImage = string.Empty;

      // These fallbacks differ from the constructor's defaults, so a fresh instance and one read
      // from an empty category show different gradients.
      opt = category.Options["TopColor"];
      if (opt != null && opt.Value != null)
        _topColor = (Color)opt.Value;
      else
        _topColor = Color.Blue;

      opt = category.Options["HighColor"];
      if (opt != null && opt.Value != null)
        _highColor = (Color)opt.Value;
      else
        _highColor = Color.Azure;

      opt = category.Options["LowColor"];
      if (opt != null && opt.Value != null)
        _lowColor = (Color)opt.Value;
      else
        _lowColor = Color.LightGreen;

      opt = category.Options["BottomColor"];
      if (opt != null && opt.Value != null)
        _bottomColor = (Color)opt.Value;
      else
        _bottomColor = Color.Green;

      return true;
    }

    /// <summary>
    /// Method called by <see cref="Cad.CyGUI.DefaultsDlg">DefaultsDlg Class</see>
    /// during saving default values after changes were made in this dialog.
    /// </summary>
    /// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs"/>
    /// instance providing relevant information to this method.</param>
    /// <returns>True, if the method completed successfully, false otherwise.</returns>
    public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      // Retrieve the category for 'Viewing Settings':
      CyConfigCategory category = eventArgs.ConfigCategory;
      if (category == null) return false;

      // Store the individual options...
      CyConfigOption opt = category.Options["DisplayMode", true];
      if (opt != null)
        opt.Value = _displayMode;

      opt = category.Options["BackgroundMode", true];
      if (opt != null)
        opt.Value = _backgroundMode;

      opt = category.Options["BackgroundColor", true];
      if (opt != null)
        opt.Value = _backgroundColor;

      opt = category.Options["BackgroundImage", true];
      if (opt != null)
        opt.Value = _backgroundImage;

      opt = category.Options["TopColor", true];
      if (opt != null)
        opt.Value = _topColor;

      opt = category.Options["HighColor", true];
      if (opt != null)
        opt.Value = _highColor;

      opt = category.Options["LowColor", true];
      if (opt != null)
        opt.Value = _lowColor;

      opt = category.Options["BottomColor", true];
      if (opt != null)
        opt.Value = _bottomColor;

      // Save changes to config 'file':
      return category.Configuration.PersistChanges();
    }
    #endregion ICyDialogPageProvider
  }
}
