using System;
using System.Windows.Forms;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Collections;
using Cad.CyGUI.Base;
using Cad.CyCore.Serialization;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings
{
  /// <summary>
  /// The class is a collection of the application messages and their states.
  /// </summary>
  /// <title>MessageSettings</title>
  /// <module>CyCore</module>
  /// <machine>Любой</machine>
  /// <summary>Параметры сообщений</summary>
  public class MessageSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
  {
    #region Member Variables

    /// <summary>
    /// timer raises the save reminder every SaveInterval minutes; retryTimer is a two-second retry used
    /// while the user is busy.
    /// </summary>
    private readonly Timer timer;
    readonly BaseDictionary<string, bool> messageStates = new BaseDictionary<string, bool>();
    private Timer retryTimer = new Timer();

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MessageSettings"/> class with the default values.
    /// </summary>
    public MessageSettings()
    {
      // Every known application message starts enabled. ReadDefaults looks up only these keys, so
      // stored entries for other keys are never read.
      foreach (var message in Application.AppMessages) {
        this.messageStates.Add(message.Key, true);
      }

      // The default is 30 minutes, 30 * 60000 = 1,800,000 ms. The reminder runs from construction,
      // before any configuration is read.
      this.SaveInterval = 30;
      this.timer = new Timer();
      this.timer.Interval = 60000 * SaveInterval;
      this.timer.Tick += OnSaving;
      this.timer.Start();
      // retryTimer shares the handler but is not started here; only OnSaving starts it.
      this.retryTimer.Tick += OnSaving;
      this.retryTimer.Interval = 2000;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MessageSettings"/> class from an existing instance.
    /// </summary>
    /// <param name="source">The existing <see cref="MessageSettings">options</see>.</param>
    public MessageSettings(MessageSettings source)
      : base(source)
    {
      // A copy takes only the states and the interval. Its timer stays null and its retryTimer has no
      // handler, so only an instance from the default constructor raises reminders.
      foreach (var message in source.messageStates) {
        this.messageStates.Add(message.Key, message.Value);
      }
      this.SaveInterval = source.SaveInterval;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the application messages and their states.
    /// </summary>
    /// <value>The message states.</value>
    public BaseDictionary<string, bool> MessageStates
    {
      get { return messageStates; }
    }
    
    /// <summary>
    /// Gets or sets an automatic save interval in minutes (zero to disable).
    /// </summary>
    public int SaveInterval { get; set; }
    #endregion

    #region Methods

    /// <summary>
    /// Copies all values to a <see cref="MessageSettings"/> instance <paramref name="destination"/>.
    /// </summary>
    /// <param name="destination">The destination <paramref name="MessageSettings"/>.</param>
    /// <exception cref="BaseArgumentNullException">If <paramref name="destination"/> is null.</exception>
    /// <see cref="M:ICopyValues{T}.CopyValuesTo(T)"/>
    public override void CopyValuesTo(CyDialogData destination)
    {
      if (destination == null) {
        throw new BaseArgumentNullException("destination");
      }
      if (destination == this) {
        return;
      }
      MessageSettings msg = destination as MessageSettings;
      if (msg == null) {
        return;
      }
      
      // Clearing first means the destination ends up with exactly this instance's keys.
      msg.messageStates.Clear();
      foreach (var message in this.messageStates) {
        msg.messageStates.Add(message.Key, message.Value);
      }
      msg.SaveInterval = this.SaveInterval;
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
      
      // Message Settings page
      var messageSettingsPage = new MessageSettingsPage();
      messageSettingsPage.SetDataReference(this);
      messageSettingsPage.ListImage = ResourceHelper.LoadBitmap("imgMessageSettings32");
      messageSettingsPage.TreeImage = ResourceHelper.LoadBitmap("imgMessageSettings16");
      
      // Add as a child node?
      if (args.ParentPageNode != null) {
        args.ParentPageNode.PageNodes.Add(messageSettingsPage);
      } else {
        args.PageContainer.PageNodes.Add(messageSettingsPage);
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

      // Take over the stored message states
      BaseDictionary<string, bool> removed = null;
      // Changed values are collected separately so the dictionary being enumerated is not modified
      // inside the loop. A missing entry reads as true.
      foreach (var message in this.messageStates) {
        bool newValue = cat.GetValue(message.Key, true);
        if (newValue != message.Value) {
          if (removed == null) {
            removed = new BaseDictionary<string, bool>();
          }
          removed.Add(message.Key, newValue);
        }
      }
      if (removed != null) {
        foreach (var message in removed) {
          // Remove then Add replaces the value of a key that is already present.
          this.messageStates.Remove(message.Key);
          this.messageStates.Add(message.Key, message.Value);
        }
      }

      // With no stored value this falls back to 30. UpdateTimer(false) resets the countdown only
      // if the interval changed.
      SaveInterval = cat.GetValue("saveInterval", 30);
      this.UpdateTimer(false);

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

      // Store Message States
      foreach (var state in messageStates) {
        cat.SetValue(state.Key, state.Value);
      }

      // Persist
      cat.SetValue("saveInterval", SaveInterval);
      // The timer takes the new interval before persisting, so it follows the value even if
      // PersistChanges returns false.
      this.UpdateTimer(false);

      return cat.Configuration.PersistChanges();
    }

    /// <summary>
    /// Clones the options.
    /// </summary>
    /// <returns>An cloned instance of <see cref="MessageSettings"/>.</returns>
    public override object Clone()
    {
      return new MessageSettings(this);
    }

    void OnSaving(object sender, EventArgs e)
    {
      // Nothing to save without open forms or documents
      if (System.Windows.Forms.Application.OpenForms.Count == 0
        || Application.DocList.Count == 0) {
        // Stop then Start restarts the full interval, so the next check comes one interval later.
        this.timer.Stop();

        this.timer.Start();
        // Skip this time but try again later
        return;
      }
      // The retry stays stopped while the forms are checked and restarts only if a busy form is
      // found.
      this.retryTimer.Stop();
      // Any open form counts as busy except: views and MDI parents while the active document's
      // tool stack is empty, the two browsers while a view is active, and tooltip forms. With no
      // active document, views and MDI parents count as busy.
      foreach (Form form in System.Windows.Forms.Application.OpenForms) {
        if (form is IView || form is IMDIParent) {
          if (Application.ActiveDocument != null
            && Application.ActiveDocument.ToolStack.IsEmpty) {
            continue;
          }
        }
        if (form.ToString().Contains("PlugIns.Converter.ConvBrowser")
          || form.ToString().Contains("PlugIns.Diagnostics.DocBrowser")) {
          if (Application.ActiveView != null) {
            continue;
          }
        }
        if(form.ToString().Contains("Infragistics.Win.ToolTipFormEx")) {
          continue;
        }
        // The user is busy, try again shortly
        this.retryTimer.Start();
        return;
      }

      // The main timer stays stopped while the modal dialog is open, so it cannot fire on top of
      // it.
      this.timer.Interval = 20000;
      // Ask the user whether the documents should be saved
      ProposeSavingDialog dialog = new ProposeSavingDialog();
      this.timer.Stop();
      // The dialog starts from the application-wide message settings, not necessarily from this
      // instance.
      dialog.Interval = Application.Settings.Message.SaveInterval;
      if (dialog.ShowDialog(Application.MDIWindow) == DialogResult.OK) {
        // On OK the new interval takes effect at once with a full countdown and is written to the
        // configuration. An interval of 0 stops the reminder.
        SaveInterval = dialog.Interval;
        UpdateTimer(true);
        // Store value
        this.WriteDefaults(new CyDialogDefaultsEventArgs(this,
           true));
      } else {
        UpdateTimer(true);
      };
      
    }

    public override DialogResult ShowDialog()
    {
      var dialogResult = base.ShowDialog();
      // The timer changes only when the dialog is confirmed.
      if (dialogResult == DialogResult.OK) { 
        UpdateTimer(false);
      }
      return dialogResult;
    }

    public void UpdateTimer(bool restart)
    {
      // Zero disables the reminder. Both this instance and the saved configuration keep 0.
      if (SaveInterval == 0) {
        timer.Stop();
        return;
      }
      // Minutes to milliseconds, e.g. 15 * 60000 = 900000. Passing restart stops the timer even
      // when the interval is unchanged, so the countdown starts over.
      bool resetInterval = timer.Interval != SaveInterval * 60000 || restart;
      if (resetInterval) {
        timer.Stop();
        timer.Interval = SaveInterval * 60000;
      }
      // A timer stopped earlier, for example by a 0 interval or the modal dialog, starts again
      // here.
      if (timer!=null && !timer.Enabled) {
        timer.Start();
      }
    }

    /// <summary>
    /// Both timers are stopped; UpdateTimer starts only the main one again.
    /// </summary>
    public void StopTimer() {
      if (timer != null) {
        timer.Stop();
      }
      if (retryTimer != null) {
        retryTimer.Stop();
      }
    }

    #endregion
  }
}
