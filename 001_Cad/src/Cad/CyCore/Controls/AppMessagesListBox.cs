using System;
using System.Windows.Forms;
using System.ComponentModel;
using Cad.CyUtil;
using Cad.CyUtil.Collections;

namespace Cad.CyCore.Controls
{
	/// <summary>
	/// A <see cref="ListBox"/> derived control managing messages.
	/// </summary>
	[ToolboxItem(true)]
	public class AppMessagesListBox : CheckedListBox
	{
		private BaseDictionary<string, bool> messageStates;
		/// <summary>
		/// Set while UpdateItems runs. SetItemChecked raises ItemCheck, which must not fire
		/// MessageStateChanged then.
		/// </summary>
		private bool loadingItems;

		/// <summary>
		/// Constructs the control with default values.
		/// </summary>
		public AppMessagesListBox()
            : base()
		{
			CheckOnClick = true;
		}

		#region Events

		/// <summary>
		/// Occurs when the checked-state of an item changed.
		/// </summary>
		[Description("Occurs when the checked-state of an item changed.")]
		[Category("AppMessagesListBox")]
		public event EventHandler MessageStateChanged;

		#endregion
		#region Public Properties

		/// <summary>
		/// Gets or sets the messages with its global state hold by this control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public BaseDictionary<string, bool> MessageStates
		{
			get { return messageStates; }
			set
			{
				// Null only empties the list. No event is raised.
				if (value == null)
				{
					Items.Clear();
					return;
				}

				messageStates = value;
				loadingItems = true;
				UpdateItems();
				loadingItems = false;
			}
		}
		#endregion

		#region Protected Methods

		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			// ItemCheck fires before the check state changes, so the new state must be taken from
			// ice.NewValue.
			base.OnItemCheck(ice);

			if (loadingItems)
				return;

			OnItemCheckHandler(ice);
		}

		protected virtual void FireMessageStateChanged(EventArgs e)
		{
            if (MessageStateChanged != null)
                MessageStateChanged(this, e);
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Updates items of <see cref="CheckedListBox"/> .
		/// </summary>
		private void UpdateItems()
		{
			Items.Clear();
			foreach (System.Collections.Generic.KeyValuePair<string, bool> item in messageStates)
			{
				// Items follow the dictionary's enumeration order. Each item's index is its
				// position in that order.
				Items.Add(new AppMessagesListBoxItem(item.Key, item.Value));
				SetItemChecked(Items.Count-1, item.Value);
			}
		}

		/// <summary>
		/// Handler for processing occurred changes of checkboxes and raise event <see cref="MessageStateChanged"/>
		/// </summary>
		/// <param name="ice"></param>
		private void OnItemCheckHandler(ItemCheckEventArgs ice)
		{
			AppMessagesListBoxItem item = Items[ice.Index] as AppMessagesListBoxItem;
			if (item == null)
				return;

			// The state is stored on the item. The messageStates dictionary is not written here.
			item.State = ice.NewValue == CheckState.Checked;
			// The ItemCheckEventArgs is passed on, so handlers can cast it to get the index and
			// the new value.
			FireMessageStateChanged(ice);
		}
		#endregion
	}
}
