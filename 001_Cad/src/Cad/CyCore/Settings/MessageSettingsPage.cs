using System;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyUtil.Collections;
using Cad.CyCore.Controls;
using Cad.CyCore.Serialization;

namespace Cad.CyCore.Settings
{
  /// <summary>
  /// The class represents the user interface to control the message settings.
  /// </summary>
  /// <title>MessageSettingsPage</title>
  /// <module>CyCore</module>
  /// <machine>Любой</machine>
  /// <summary>Параметры сообщений</summary>
  public partial class MessageSettingsPage : CyUserDialogPage
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="MessageSettingsPage"/> class.
    /// </summary>
    public MessageSettingsPage()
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
      // Guards against re-entry while controls are being set, since that can trigger another
      // update.
      if (updatingDialogData) {
        return UpdateDialogDataResult.Executing;   // We are already in a function call
      }

      MessageSettings messageOptions = Data as MessageSettings;
      if (messageOptions == null) {
        return UpdateDialogDataResult.NoData;
      }

      updatingDialogData = true;
      try {
        // false fills the controls from the data; true stores the control values back into the
        // data.
        if (!updateDialogData) {
          // To UI
          amlbMessageStates.MessageStates = messageOptions.MessageStates;
          saveIntervalCtrl.Interval =  messageOptions.SaveInterval;
          return UpdateDialogDataResult.ToUI;
        }

        // The states are rebuilt only from list items. Items of another type are dropped, and a
        // message missing from the list loses its entry.
        messageOptions.MessageStates.Clear();
        foreach (var item in amlbMessageStates.Items) {
          AppMessagesListBoxItem entry = item as AppMessagesListBoxItem;
          if (entry != null) {
            messageOptions.MessageStates.Add(entry.Identifier, entry.State);
          }
        }
        // The new interval reaches the timer only when MessageSettings.UpdateTimer runs.
        messageOptions.SaveInterval = saveIntervalCtrl.Interval;
        return UpdateDialogDataResult.FromUI;
      } finally {
        // The guard is reset even on an early return or an exception.
        updatingDialogData = false;
      }
    }

    /// <summary>
    /// Called when dialog page has to change.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected override void OnDialogPageChanged(object sender, EventArgs e)
    {
      base.OnDialogPageChanged(sender, e);
    }


    /// <summary>
    /// Called when user have to chane data in this dialog.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="CyInitDialogEventArgs"/> instance containing the event data.</param>
    protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
    {
      MessageSettings msgOptions = Data as MessageSettings;
      if (msgOptions != null) {
        // The interval control is initialized before the base handler runs.
        saveIntervalCtrl.Initialize(msgOptions.SaveInterval);
      }
      base.OnInitDialogPage(sender, e);
    }
    #endregion
  }
}
