using System;
using System.Windows.Forms;
using Cad.CyUtil;
using Cad.CyUtil.Update;
using Cad.CyGUI.Base;
using Cad.CyCore.Update;

namespace Cad.CyCore.Settings
{
  /// <summary>
  /// The class represents the user interface for the update settings.
  /// </summary>
  /// <title>UpdateSettingsPage</title>
  /// <module>CyCore</module>
  /// <machine>Любой</machine>
  /// <summary>Параметры обновления</summary>
  public partial class UpdateSettingsPage : CyUserDialogPage
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="UpdateSettingsPage"/> class.
    /// </summary>
    public UpdateSettingsPage()
    {
      InitializeComponent();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Updates the controls with the data of <see cref="P:CyDialogPage.Data"/> or copies the controls value to this data.
    /// </summary>
    /// <param name="updateDialogData">TRUE to read <see cref="P:CyDialogPage.Data"/>; FALSE to copy all controls values to data.</param>
    /// <returns><see cref="T:UpdateDialogDataResult">UpdateDialogDataResult</see></returns>
    protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
    {
      // Guards against re-entry while controls are being set.
      if (updatingDialogData) {
        return UpdateDialogDataResult.Executing;   // We are already in a function call
      }

      UpdateSettings options = Data as UpdateSettings;
      if (options == null) {
        return UpdateDialogDataResult.NoData;
      }

      updatingDialogData = true;
      UpdateDialogDataResult result;
      try {
        if (!updateDialogData) {
          // The option items carry the data values 0, 10 and 20, so they must match the numeric
          // values of UpdateSearchType in both directions.
          this.optSearchType.Value = (int)options.UpdateOptions.SearchType;
          this.numDays.Value = options.UpdateOptions.UpdateInterval;
          this.chkShowDownloadedUpdatesOnStartup.Checked = options.UpdateOptions.ShowDownloadedUpdatesOnStartup;
          result = UpdateDialogDataResult.ToUI;
        } else {
          options.UpdateOptions.SearchType = (UpdateSearchType)this.optSearchType.Value;
          // The designer limits numDays to 1 to 31; the value is rounded to a whole day count.
          options.UpdateOptions.UpdateInterval = CyMath.Util.RoundToInt(this.numDays.Value);
          options.UpdateOptions.ShowDownloadedUpdatesOnStartup = this.chkShowDownloadedUpdatesOnStartup.Checked;
          result = UpdateDialogDataResult.FromUI;
        }

        // Adapt controls
        this.numDays.Enabled = options.UpdateOptions.SearchType == UpdateSearchType.DayInterval;
        // This runs in both directions, so the enabled states follow the search type just read or
        // stored. The day field applies only to DayInterval and the search button only to Manual.
        this.lblDays.Enabled = options.UpdateOptions.SearchType == UpdateSearchType.DayInterval;
        this.btnSearch.Enabled = options.UpdateOptions.SearchType == UpdateSearchType.Manual;
      } finally {
        updatingDialogData = false;
      }
      return result;
    }
    #endregion

    #region Events

    void OnSeachForUpdates(object sender, EventArgs e)
    {
      // Searches at once, without first storing the page's current values.
      Updater.SearchAndShowUpdates();
    }

    #endregion
  }
}
