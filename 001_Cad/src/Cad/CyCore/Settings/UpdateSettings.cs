using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Update;
using Cad.CyCore.Serialization;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings
{
  /// <summary>
  /// The class are the update settings.
  /// </summary>
  /// <title>UpdateSettings</title>
  /// <module>CyCore</module>
  /// <machine>Любой</machine>
  /// <summary>Параметры обновления</summary>
  public class UpdateSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
  {
    #region Member Variables

    /// <summary>
    /// A private copy of the options. Edits reach UpdateManager only in WriteDefaults.
    /// </summary>
    private readonly UpdateOptions options;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="UpdateSettings"/> class.
    /// </summary>
    public UpdateSettings()
    {
      // A snapshot of UpdateManager.Options taken at construction. Later changes to the manager
      // are not seen.
      this.options = new UpdateOptions(UpdateManager.Options);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UpdateSettings"/> class.
    /// </summary>
    /// <param name="source">The <see cref="UpdateSettings">options</see> to copy from.</param>
    public UpdateSettings(UpdateSettings source)
      : base(source)
    {
      this.options = new UpdateOptions(source.options);
    }

    #endregion

    #region Properties

    /// <summary>
    /// The same instance is returned each time, and callers such as the page change it in place.
    /// </summary>
    public UpdateOptions UpdateOptions
    {
      get { return this.options; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Copies the values of this instance to a new <see cref="UpdateSettings"/> instance.
    /// </summary>
    /// <param name="destination">The destination for copying.</param>
    /// <exception cref="BaseArgumentNullException">if <paramref name="destination"/> is null.</exception>
    /// <see cref="M:ICopyValues{T}.CopyValuesTo(T)"/>
    public override void CopyValuesTo(CyDialogData destination)
    {
      if (destination == null) {
        throw new BaseArgumentNullException("destination");
      }
      if (destination == this) {
        return;
      }
      UpdateSettings target = destination as UpdateSettings;
      if (target == null) {
        return;
      }

      // The field is readonly, so values are copied into the destination's existing options object
      // instead of replacing it.
      this.options.CopyValuesTo(target.options);
    }

    /// <summary>
    /// Called by the framework to add the dialog pages to the container.
    /// </summary>
    /// <param name="args">An instance of <see cref="CyDialogPageArgs"/>.</param>
    /// <returns>TRUE if successful; otherwise, FALSE.</returns>
    public bool AddDialogPages(CyDialogPageArgs args)
    {
      if (args == null) {
        return false;
      }

      // Update Settings page
      var updateSettingsPage = new UpdateSettingsPage();
      updateSettingsPage.SetDataReference(this);
      updateSettingsPage.ListImage = ResourceHelper.LoadBitmap("imgUpdate32");
      // This page has no tree image.
      updateSettingsPage.TreeImage = null;

      // Add as a child node?
      if (args.ParentPageNode != null) {
        args.ParentPageNode.PageNodes.Add(updateSettingsPage);
      } else {
        args.PageContainer.PageNodes.Add(updateSettingsPage);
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
      // The configuration category is ignored. Values come only from the snapshot taken in the
      // constructor.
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
      // The category in eventArgs is not used. Values are copied into UpdateManager.Options, and
      // UpdateManager's write result is returned.
      UpdateManager.Options.CopyValuesFrom(this.options);
      return UpdateManager.WriteDefaults();
    }

    /// <summary>
    /// Clones the options.
    /// </summary>
    /// <returns>An cloned instance of <see cref="P:UpdateSettings"/>.</returns>
    public override object Clone()
    {
      return new UpdateSettings(this);
    }

    #endregion
  }
}
