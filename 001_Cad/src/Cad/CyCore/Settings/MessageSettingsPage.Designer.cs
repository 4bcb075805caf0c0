using Cad.CyCore.Controls;
using Cad.CyCore.Serialization;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cad.CyCore.Settings
{
  partial class MessageSettingsPage
  {
    GroupBox grpAppMessages;
    AppMessagesListBox amlbMessageStates;
    ProposeSavingControl saveIntervalCtrl;

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageSettingsPage));
      this.grpAppMessages = new System.Windows.Forms.GroupBox();
      this.amlbMessageStates = new AppMessagesListBox();
      this.saveIntervalCtrl = new ProposeSavingControl();
      this.grpAppMessages.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // grpAppMessages
      // 
      this.grpAppMessages.Controls.Add(this.amlbMessageStates);
      resources.ApplyResources(this.grpAppMessages, "grpAppMessages");
      this.grpAppMessages.Name = "grpAppMessages";
      this.grpAppMessages.TabStop = false;
      // 
      // amlbMessageStates
      // 
      this.amlbMessageStates.CheckOnClick = true;
      this.amlbMessageStates.FormattingEnabled = true;
      resources.ApplyResources(this.amlbMessageStates, "amlbMessageStates");
      this.amlbMessageStates.Name = "amlbMessageStates";
      // 
      // saveIntervalCtrl
      // 
      this.saveIntervalCtrl.Interval = 0;

      resources.ApplyResources(this.saveIntervalCtrl, "saveIntervalCtrl");
      this.saveIntervalCtrl.Name = "saveIntervalCtrl";
      this.Controls.Add(this.saveIntervalCtrl);
      this.Controls.Add(this.grpAppMessages);
      this.Name = "MessageSettingsPage";
      resources.ApplyResources(this, "$this");
      this.grpAppMessages.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
