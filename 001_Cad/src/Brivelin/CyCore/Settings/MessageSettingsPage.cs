/*
 * Lets the user switch individual application messages on or off by moving their states between a
 * MessageSettings object and an AppMessagesListBox. UpdateDialogData works in two directions: with
 * the flag false it assigns the settings' MessageStates dictionary to the list box, and with the
 * flag true it rebuilds that dictionary from the list items. A member flag makes any call that
 * arrives while an update is running return Undefined.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Brivelin.CyCore.Controls;
using Brivelin.CyGUI.Base;

namespace Brivelin.CyCore.Settings
{
	/// <summary>
	/// Represents the editor page for dialog data in the context of the <see cref="MessageSettings"/> class.
	/// </summary>
	public class MessageSettingsPage : CyUserDialogPage
	{
		#region Dispose

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region CyDialogPage overrides

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// A nested call made during an update changes neither the controls nor the settings.
			if (updatingDialogData)
				return UpdateDialogDataResult.Undefined;
			MessageSettings settings = Data as MessageSettings;
			if (null == settings)
				return UpdateDialogDataResult.BadDataObject;

			updatingDialogData = true;
			UpdateDialogDataResult result = UpdateDialogDataResult.Undefined;
			try
			{
				if (!updateDialogData)
				{
					appMessagesListBox.MessageStates = settings.MessageStates;
					result = UpdateDialogDataResult.DialogDataToUi;
				}
				else
				{
					// The dictionary is cleared and refilled, so only identifiers that are still
					// list items survive, and items that are not AppMessagesListBoxItem are
					// skipped; two message items give exactly two entries.
					settings.MessageStates.Clear();
					foreach (object item in appMessagesListBox.Items)
					{
						AppMessagesListBoxItem lbItem = item as AppMessagesListBoxItem;
						if (null != lbItem)
						{
							settings.MessageStates.Add(lbItem.Identifier, lbItem.State);
						}
					}
					result = UpdateDialogDataResult.UiToDialogData;
				}
			}
			finally
			{
				// Clearing the flag in finally keeps a throwing control from blocking every later
				// update.
				updatingDialogData = false;
			}

			return result;
		}

		#endregion

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageSettingsPage));
			this.grpAppMessages = new System.Windows.Forms.GroupBox();
			this.appMessagesListBox = new Brivelin.CyCore.Controls.AppMessagesListBox();
			this.grpAppMessages.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// grpAppMessages
			// 
			this.grpAppMessages.Controls.Add(this.appMessagesListBox);
			resources.ApplyResources(this.grpAppMessages, "grpAppMessages");
			this.grpAppMessages.Name = "grpAppMessages";
			this.grpAppMessages.TabStop = false;
			// 
			// amlbMessageStates
			// 
			this.appMessagesListBox.CheckOnClick = true;
			this.appMessagesListBox.FormattingEnabled = true;
			resources.ApplyResources(this.appMessagesListBox, "amlbMessageStates");
			this.appMessagesListBox.Name = "amlbMessageStates";
			// 
			// MessageSettingsPage
			// 
			this.Controls.Add(this.grpAppMessages);
			this.Name = "MessageSettingsPage";
			resources.ApplyResources(this, "$this");
			this.grpAppMessages.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		private System.Windows.Forms.GroupBox grpAppMessages;
		private AppMessagesListBox appMessagesListBox;

		#endregion
	}
}
