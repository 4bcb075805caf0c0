using System.Diagnostics;
using Cad.CyUtil;
using Cad.CyGUI.Base;
using Cad.CyUtil.Configuration;

namespace Cad.CyCore.Settings
{
  /// <summary>
  /// The class are the common settings.
  /// </summary>
  /// <title>CommonSettings</title>
  /// <module>CyCore</module>
  /// <machine>Любой</machine>
  /// <summary>Общие параметры</summary>
  public class CommonSettings : CyDialogData, ICyDialogDefaultsProvider
  {
    #region Member Variables

    /// <summary>
    /// A new field must be added to the constructor, CopyValues, ReadDefaults and WriteDefaults.
    /// </summary>
    bool showLineWidth;                 // show LineWidth
    bool showGuides;                    // show guides
    int maxCursorLineCount;             // Max. number of lines to rotation display
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CommonSettings"/> class.
    /// </summary>
    public CommonSettings()
    {
      showLineWidth = true;
      showGuides = true;
      // These defaults must match the fallbacks in ReadDefaults: true, true and 500.
      maxCursorLineCount = 500;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CommonSettings"/> class.
    /// </summary>
    /// <param name="source">The <see cref="CommonSettings">options</see> to copy from.</param>
    public CommonSettings(CommonSettings source)
      : base(source)
    {
      // Copy construction and CopyValuesTo share CopyValues, so the copied fields are listed in
      // one place.
      source.CopyValues(this);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether to show the line width in the Header.
    /// </summary>
    /// <value><c>true</c> if show; otherwise, <c>false</c>.</value>
    public bool ShowLineWidth
    {
      get { return this.showLineWidth; }
      set { this.showLineWidth = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to show the guide lines in the Header.
    /// </summary>
    /// <value><c>true</c> if show; otherwise, <c>false</c>.</value>
  public bool ShowGuides
    {
      get { return this.showGuides; }
      set { this.showGuides = value; }
    }

    /// <summary>
    /// No range check. Any integer is stored and persisted as given.
    /// </summary>
    public int MaxCursorLineCount
    {
      get { return this.maxCursorLineCount; }
      set { this.maxCursorLineCount = value; }
    }
    #endregion
    
    #region Methods
  /// <summary>
    /// Copies the values of this instance to a new <see cref="CommonSettings"/> instance.
    /// </summary>
  /// <param name="destination">The destination for copying.</param>
    /// <exception cref="BaseArgumentNullException">if <paramref name="destination"/> is null.</exception>
    /// <see cref="M:ICopyValues{T}.CopyValuesTo(T)"/>
    public override void CopyValuesTo(CyDialogData destination)
    {
      // A null destination is an error; copying onto itself or onto another settings type does
      // nothing.
      if (destination == null) {
        throw new BaseArgumentNullException("destination");
      }
      if (destination == this) {
        return;
      }
      CommonSettings commonSettings = destination as CommonSettings;
      if (commonSettings == null) {
        return;
      }
      
      this.CopyValues(commonSettings);
    }
    
    /// <summary>
    /// Called by the framework to read the application defaults, if the dialog pages doesn't have its own defined
    /// or if the dialog's values need to update.
    /// </summary>
    /// <param name="eventArgs">Args containing references to <see cref="CyConfigCategory"/> and this object.</param>
    /// <returns>TRUE if successful (or handled); otherwise, FALSE.</returns>
    public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      CyConfigCategory cat = eventArgs.ConfigCategory;
      if (cat == null) {
        return false;
      }
      // The keys must match those in WriteDefaults. A missing entry falls back to the constructor
      // defaults.
      this.showLineWidth = cat.GetValue("ShowLineWidth", true);
      this.showGuides = cat.GetValue("ShowGuides", true);
      this.maxCursorLineCount = cat.GetValue("MaxCursorLineCount", 500);
      return true;
    }

    /// <summary>
    /// Called by the framework to write the application defaults, if the dialog pages doesn't have its own defined
    /// or if the dialog's values need to update.
    /// </summary>
    /// <param name="eventArgs">Args containing references to <see cref="CyConfigCategory"/> and this object.</param>
    /// <returns>TRUE if successful (or handled); otherwise, FALSE.</returns>
    public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      CyConfigCategory cat = eventArgs.ConfigCategory;
      if (cat == null) {
        return false;
      }
      cat.SetValue("ShowLineWidth", this.showLineWidth);
      cat.SetValue("ShowGuides", this.showGuides);
      // Values go to the category first; the result of PersistChanges decides the return value.
      cat.SetValue("MaxCursorLineCount", this.maxCursorLineCount);

      // Persist
      return cat.Configuration.PersistChanges();
    }

    /// <summary>
    /// Clones the options.
    /// </summary>
    /// <returns>An cloned instance of <see cref="CommonSettings"/>.</returns>
    public override object Clone()
    {
      return new CommonSettings(this);
    }

    /// <summary>
    /// Debug.Assert checks only in debug builds; in release builds a null destination throws
    /// NullReferenceException.
    /// </summary>
    private void CopyValues(CommonSettings destination)
    {
      Debug.Assert(destination != null, "CommonSettings::CopyValues : destination==null");
      destination.showLineWidth = this. showLineWidth;
      destination.showGuides = this.showGuides;
      destination.maxCursorLineCount = this.maxCursorLineCount;
    }

    #endregion
  }
}
