/*
 * Shows the display modes as image items in a combo box and converts the choice to and from a
 * DisplayMode value. The list is filled by EndInit, so the designer's BeginInit/EndInit pair must
 * run before SelectedMode can find an item. Each item's Tag holds its mode, and both the getter
 * and the setter of SelectedMode read that Tag.
 */
namespace Brivelin.CyCore.Controls
{
	using Brivelin.CyCore.Collections;
	using Brivelin.CyGUI.Controls;
	using Brivelin.CyVisu.Public;
	using System.ComponentModel;

	///-------------------------------------------------------------------------------------------------
	/// <summary>The display mode combo box</summary>
	///-------------------------------------------------------------------------------------------------
	public class DisplayModeComboBox : ImageComboBox, ISupportInitialize
	{
		#region ISupportInitialize

		///-------------------------------------------------------------------------------------------------
		/// <summary>Signals that the initialization starts.</summary>
		///-------------------------------------------------------------------------------------------------
		public void BeginInit()
		{
		} // BeginInit

		///-------------------------------------------------------------------------------------------------
		/// <summary>Indicating the initialization is complete</summary>
		///-------------------------------------------------------------------------------------------------
		public void EndInit()
		{
			// Filling happens here and not in the constructor, so the list is built once
			// initialization is complete.
			PopulateCombo();
		} // EndInit

		#endregion ISupportInitialize

		#region Public properties

		///-------------------------------------------------------------------------------------------------
		/// <summary>Gets or sets the selected mode.</summary>
		/// <value>The selected mode.</value>
		///-------------------------------------------------------------------------------------------------
		public DisplayMode SelectedMode
		{
			get
			{
				// A negative index means nothing is selected, and the getter then reports
				// DmGouraud, the mode of the first item.
				if (SelectedIndex >= 0)
				{
					var curItem = SelectedItem as ImageComboBoxItem;
					// A selected entry that is not an ImageComboBoxItem falls back to DmFull.
					return curItem != null ? (DisplayMode) curItem.Tag : DisplayMode.DmFull;
				} // if selectedindex grader 0.
				return DisplayMode.DmGouraud;
			} // get
			set
			{
				// Items are scanned in list order and the first item whose Tag equals the value is
				// selected. For example, DmWire selects the second entry.
				foreach (var it in Items)
				{
					var curItem = it as ImageComboBoxItem;
					if(curItem!= null && value == (DisplayMode)curItem.Tag)
					{
						SelectedItem = curItem;
						// Returning here skips the reset below, which runs only when no item
						// matches.
						return;
					} // if value == DisplayMode
				} // foreach item.
				// if NOT found anything
				SelectedIndex = -1;
			} // set
		} // SelectedMode

		#endregion Public properties

		#region Private methods

		///-------------------------------------------------------------------------------------------------
		/// <summary>Populate combo box</summary>
		///-------------------------------------------------------------------------------------------------
		private void PopulateCombo()
		{
			// Clearing first means a repeated EndInit rebuilds the list instead of adding the five
			// entries a second time.
			Items.Clear();
			ImageComboBoxItem newItem;
			// Each entry pairs a localized text and a bitmap, both looked up by resource key, with
			// the mode stored in its Tag.
			newItem = new ImageComboBoxItem(ResourceHelper.GetString("strDisplayModeGouraudTextured"),
				ResourceHelper.LoadBitmap("imgDisplayModeGouraudTextured"))
			{
				Tag = Brivelin.CyVisu.Public.DisplayMode.DmGouraud
			};
			Items.Add(newItem);
			newItem = new ImageComboBoxItem(ResourceHelper.GetString("strDisplayModeWire"),
				ResourceHelper.LoadBitmap("imgDisplayModeWire"))
			{
				Tag = Brivelin.CyVisu.Public.DisplayMode.DmWire
			};
			Items.Add(newItem);
			newItem = new ImageComboBoxItem(ResourceHelper.GetString("strDisplayModeHiddenLine"),
				ResourceHelper.LoadBitmap("imgDisplayModeHiddenLine"))
			{
				Tag = Brivelin.CyVisu.Public.DisplayMode.DmHiddenLine
			};
			Items.Add(newItem);
			// The "Inklined" resources belong to the DmHatch mode.
			newItem = new ImageComboBoxItem(ResourceHelper.GetString("strDisplayModeInklined"), 
				ResourceHelper.LoadBitmap("imgDisplayModeInklined"))
			{
				Tag = Brivelin.CyVisu.Public.DisplayMode.DmHatch
			};
			Items.Add(newItem);
			newItem = new ImageComboBoxItem(ResourceHelper.GetString("strDisplayModeFullFeatured"),
				ResourceHelper.LoadBitmap("imgDisplayModeFullFeatured"))
			{
				Tag = Brivelin.CyVisu.Public.DisplayMode.DmFull
			};
			// The last entry, DmFull, is the mode the getter falls back to.
			Items.Add(newItem);
		} // PopulateCombo

		#endregion Private methods
	} // DisplayModeComboBox
} // namespace Brivelin.CyCore.Controls
