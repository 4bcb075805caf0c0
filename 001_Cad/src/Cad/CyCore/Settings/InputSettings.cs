using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyCore.Serialization;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings
{
  /// <summary>
  /// The class are the input settings.
  /// </summary>
  /// <title>InputSettings</title>
  /// <module>CyCore</module>
  /// <machine>Любой</machine>
  /// <summary>Параметры ввода</summary>
  public class InputSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
  {
    #region Member Variables

    /// <summary>
    /// Starts as false here, but ReadDefaults uses true when the configuration has no "oldZoom"
    /// entry, so a fresh instance and a freshly read one can differ.
    /// </summary>
    bool oldZoom;               // Alt. Zoom-Verhalten

    #endregion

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
    /// <param name="source">The <see cref="InputSettings">options</see> to copy from.</param>
    public InputSettings(InputSettings source)
      : base(source)
    {
      // Besides what base(source) copies, this is the only field, so a new field must be added
      // here and in CopyValuesTo.
      this.oldZoom = source.oldZoom;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether the old zoom mode used.
    /// </summary>
    /// <value><c>true</c> if <see cref="P:OldZoom"/> is used; otherwise, <c>false</c>.</value>
    public bool OldZoom
    {
      get { return oldZoom; }
      set { oldZoom = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Copies the values of this instance to a new <see cref="InputSettings"/> instance.
    /// </summary>
    /// <param name="destination">The destination for copying.</param>
    /// <exception cref="BaseArgumentNullException">if <paramref name="destination"/> is null.</exception>
    /// <see cref="M:ICopyValues{T}.CopyValuesTo(T)"/>
    public override void CopyValuesTo(CyDialogData destination)
    {
      // A null destination is an error, but copying onto itself or onto another settings type
      // silently does nothing.
      if (destination == null) {
        throw new BaseArgumentNullException("destination");
      }
      if (destination == this) {
        return;
      }
      InputSettings inputSettings = destination as InputSettings;
      if (inputSettings == null) {
        return;
      }

      inputSettings.oldZoom = this.oldZoom;
    }

    /// <summary>
    /// Called by the framework to add the dialog pages to the container.
    /// </summary>
    /// <param name="args">An instance of <see cref="CyDialogPageArgs"/>.</param>
    /// <returns>TRUE if successful; otherwise, FALSE.</returns>
    public bool AddDialogPages(CyDialogPageArgs args)
    {
      // Returns false with no page added when args is null.
      if (args == null) {
        return false;
      }

      // Input Settings page
      var inputSettingsPage = new InputSettingsPage();
      inputSettingsPage.SetDataReference(this);
      inputSettingsPage.ListImage = ResourceHelper.LoadBitmap("imgInput32");
      inputSettingsPage.TreeImage = ResourceHelper.LoadBitmap("imgInput16");
      
      // Add as a child node?
      if (args.ParentPageNode != null) {
        // The page nests under ParentPageNode when one is given; otherwise it becomes a top-level
        // node of PageContainer.
        args.ParentPageNode.PageNodes.Add(inputSettingsPage);
      } else {
        args.PageContainer.PageNodes.Add(inputSettingsPage);
      }
      return true;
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
      // The key must match the one in WriteDefaults.
      this.oldZoom = cat.GetValue("oldZoom", true);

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
      // Only the value is set here; it reaches storage through PersistChanges, whose result is
      // returned.
      cat.SetValue("oldZoom", this.oldZoom);

      // Persist
      return cat.Configuration.PersistChanges();
    }

    /// <summary>
    /// Clones the options.
    /// </summary>
    /// <returns>An cloned instance of <see cref="P:InputSettings"/>.</returns>
    public override object Clone()
    {
      // Cloning goes through the copy constructor, so base state is copied as well.
      return new InputSettings(this);
    }

    #endregion
  }
}
