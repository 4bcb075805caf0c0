using System.Collections.Generic;
using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Collections;
using Brivelin.CyUtil.Configuration;

namespace Brivelin.CyCore.Settings
{
	/// <summary>
	/// Maintains the data members for the properties editable from the <see cref="MessageSettingsPage"/> user dialog page.
	/// </summary>
	public class MessageSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageSettings"/> class.
		/// </summary>
		public MessageSettings()
		{
			// Every known application message starts out enabled.
			foreach (KeyValuePair<string, string> item in Application.AppMessages)
			{
				this.messageStates.Add(item.Key, true);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageSettings"/> class.
		/// </summary>
		/// <param name="source">Original <see cref="MessageSettings"/> object to clone.</param>
		public MessageSettings(MessageSettings source)
			: base(source)
		{
			foreach (KeyValuePair<string, bool> item in source.messageStates)
			{
				this.messageStates.Add(item.Key, item.Value);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds to the specified dialog pages container.
		/// </summary>
		/// <param name="args">The arguments.</param>
		/// <returns>If successful true; otherwise false</returns>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			if (null == args)
				return false;

			MessageSettingsPage page = new MessageSettingsPage();
			page.SetDataReference(this);
			page.ListImage = ResourceHelper.LoadBitmap("imgMessageSettings32");
			page.TreeImage = ResourceHelper.LoadBitmap("imgMessageSettings16");

			if (null != args.ParentPageNode)
				args.ParentPageNode.PageNodes.Add(page);
			else
				args.PageContainer.PageNodes.Add(page);

			return true;
		}

		/// <summary>
		/// Reads the default or reset values for the dialog data.
		/// </summary>
		/// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs"/> instance containing the event data.</param>
		/// <returns>If successful true; otherwise false</returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory category = eventArgs.ConfigCategory;
			if (null == category) return false;
			BaseDictionary<string, bool> changedMessageStates = null;
			foreach (KeyValuePair<string, bool> item in messageStates)
			{
				// A message with no stored value defaults to shown (true).
				bool defaultState = category.GetValue<bool>(item.Key, true);
				if (defaultState != item.Value)
				{
					if (null == changedMessageStates)
						changedMessageStates = new BaseDictionary<string, bool>();
					changedMessageStates.Add(item.Key, defaultState);
				}
			}
			// Changes are collected first and applied afterwards because the dictionary cannot be
			// modified while it is being enumerated.
			if (null != changedMessageStates)
			{
				foreach (KeyValuePair<string, bool> item in changedMessageStates)
				{
					// Each entry is removed and then added again, which replaces its value without
					// requiring an indexer.
					messageStates.Remove(item.Key);
					messageStates.Add(item.Key, item.Value);
				}
			}
			return true;
		}

		/// <summary>
		/// Writes the specified values as default values for the dialog data.
		/// </summary>
		/// <param name="eventArgs">The <see cref="CyDialogDefaultsEventArgs"/> instance containing the event data.</param>
		/// <returns>If successful true; otherwise false.</returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory category = eventArgs.ConfigCategory;
			if (null == category) return false;
			foreach (KeyValuePair<string, bool> item in messageStates)
			{
				// Only messages currently in the dictionary are written; stored keys for other
				// messages are left as they are.
				category.SetValue(item.Key, item.Value);
			}
			return category.Configuration.PersistChanges();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Collection of state-informations for messages.
		/// </summary>
		public BaseDictionary<string, bool> MessageStates
		{
			get { return messageStates; }
		}

		#endregion

		#region CyDialogData

		/// <summary>
		/// Copies all data values to the specified destination.
		/// </summary>
		/// <param name="destination">The destination data object.</param>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (null == destination)
				throw new BaseArgumentNullException("destination");
			if (destination == this)
				return;

			MessageSettings settings = destination as MessageSettings;
			if (null == settings)
				return;

			// The destination is cleared first, so it ends up with exactly the source's set of
			// messages.
			settings.messageStates.Clear();
			foreach (KeyValuePair<string, bool> item in messageStates)
			{
				settings.messageStates.Add(item.Key, item.Value);
			}
		}

		/// <summary>
		/// Clones the current data object.
		/// </summary>
		/// <returns>The created data object</returns>
		public override object Clone()
		{
			return new MessageSettings(this);
		}

		#endregion

		#region Private Fields

		private readonly BaseDictionary<string, bool> messageStates = new BaseDictionary<string, bool>();

		#endregion
	}
}
