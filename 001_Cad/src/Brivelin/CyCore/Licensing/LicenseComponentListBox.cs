/*
 * Draws each plugin entry itself in a fixed-height row: an icon, a bold name followed by the
 * version, a description line, and on the right either a check box or the license status. The
 * fonts are created once in the constructor. Dispose releases them together with the items' own
 * resources. A click flips the selected item's checked flag and repaints, and OnDrawItem reads
 * that flag back when ShowCheckBoxes is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Licensing
{
	/// <summary>
	/// Provides a list box for license components which will have a graphic
	/// representation and some additional information about the license status.
	/// </summary>
	public class LicenseComponentListBox : ListBox
	{
		#region Members

		/// <summary>
		/// Fonts live as long as the control and are reused for every row instead of being created
		/// on each paint.
		/// </summary>
		private Font _fontHeadline = null;
		private Font _fontDetails = null;
		private Font _fontStatus = null;
		private bool _showCheckBoxes = false;
		/// <summary>
		/// Prevents fonts and items from being disposed again on a repeated Dispose call.
		/// </summary>
		private bool _bDisposed = false;
		/// <summary>
		/// Row height, also used as the x position where all text in a row starts.
		/// </summary>
		private const int ItemHeightConst = 48;
		/// <summary>
		/// Left and top inset of the icon inside a row.
		/// </summary>
		private const int IconMargin = 8;
		/// <summary>
		/// Offsets from the row top: the headline at 5, the description at 28.
		/// </summary>
		private const int DistanceTopHeadline = 5;
		private const int DistanceTopDetails = 28;
		/// <summary>
		/// Distance of the check box from the row's right edge and from its top.
		/// </summary>
		private const int Indents = 20;
		#endregion Members

		#region Construction & Destruction

		public LicenseComponentListBox()
		{
			// In owner-drawn fixed mode the list box calls OnDrawItem for every row, and all rows
			// have the same height.
			this.DrawMode = DrawMode.OwnerDrawFixed;
			_fontHeadline = new Font("Tahoma", 12, FontStyle.Bold, GraphicsUnit.Point);
			_fontDetails = new Font("Tahoma", 8, FontStyle.Regular, GraphicsUnit.Point);
			_fontStatus = new Font("Tahoma", 8, FontStyle.Bold, GraphicsUnit.Point);
		}
		protected override void Dispose(bool pDisposing)
		{
			try
			{
				if (!_bDisposed)
				{
					if (pDisposing)
					{
						// Fonts to dispose
						if (_fontHeadline != null)
						{
							_fontHeadline.Dispose();
							_fontHeadline = null;
						}
						if (_fontDetails != null)
						{
							_fontDetails.Dispose();
							_fontDetails = null;
						}
						if (_fontStatus != null)
						{
							_fontStatus.Dispose();
							_fontStatus = null;
						}
						// Items to dispose
						foreach (object item in this.Items)
						{
							// Items of any other type are left alone.
							LicenseComponentListBoxItem listItem = item as LicenseComponentListBoxItem;
							if (listItem != null)
							{
								listItem.Dispose();
							}
						}
					}
					_bDisposed = true;
				}
			}
			finally
			{
				// base.Dispose runs in finally, so the control is released even if disposing a
				// font or an item throws.
				base.Dispose(pDisposing);
			}
		}
		#endregion Construction & Destruction

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether to show checkboxes instead of licensing information.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Indicating whether to show checkboxes instead of licensing information.")]
		public bool ShowCheckBoxes
		{
			get { return _showCheckBoxes; }
			set { _showCheckBoxes = value; }
		}
		public override int ItemHeight
		{
			// Gets or sets the height of an item in the LicenseComponentListBox. This has no effect since this LicenseComponentListBox sets the height of an item.
			get { return ItemHeightConst; }
			set { base.ItemHeight = value; }
		}
		#endregion Properties

		#region Methods

		#region Event Handling Methods

		protected override void OnClick(EventArgs pE)
		{
			base.OnClick(pE);

			// The toggle applies to any selected item, even when check boxes are hidden; Refresh
			// repaints so a visible check box shows the new state.
			LicenseComponentListBoxItem item = this.SelectedItem as LicenseComponentListBoxItem;
			if (item != null)
			{
				item.ItemChecked = !item.ItemChecked;
				Refresh();
			}
		}
		protected override void OnDrawItem(DrawItemEventArgs pE)
		{
		   // Get the Graphics object.
			Graphics grfx = pE.Graphics;

			// Draw the background.
			int pindex = pE.Index;
			// The index can be -1, for example in an empty list, so indices outside the item range
			// draw nothing.
			if ((pindex >= 0) && (pindex < this.Items.Count))
			{
				LicenseComponentListBoxItem item = this.Items[pindex] as LicenseComponentListBoxItem;
				if (item == null)
				{
					return;
				}
				bool isItemSelected = ((pE.State & DrawItemState.Selected) == DrawItemState.Selected);
				Brush brushFill;
				// Selected rows get a vertical gradient between two blue-grey tones; all other
				// rows are plain white.
				if (isItemSelected)
				{
					brushFill = new LinearGradientBrush(pE.Bounds,
										 Color.FromArgb(217, 226, 234),
										 Color.FromArgb(184, 200, 216),
										 LinearGradientMode.Vertical);
				}
				else
				{
					brushFill = new SolidBrush(Color.White);
				}
				// The fill brush is created for each row and disposed at the end of this method;
				// the stock Brushes used for text are not disposed.
				grfx.FillRectangle(brushFill, pE.Bounds);

				// Draw image
				grfx.DrawImage(item.ItemImage, IconMargin, pE.Bounds.Top + IconMargin);

				// Draw Headline
				SizeF headLenght = grfx.MeasureString(item.ItemName, _fontHeadline);
				SizeF lenghtVersionString = grfx.MeasureString(item.ItemVersion, _fontDetails);
				grfx.DrawString(item.ItemName, _fontHeadline, Brushes.Black, ItemHeightConst, pE.Bounds.Top + DistanceTopHeadline);
				// The version sits 5 units after the name and is lowered by the difference between
				// the two fonts' heights, so their bottoms line up. For example, a name 20 high
				// and a version 13 high put the version 7 lower.
				grfx.DrawString(item.ItemVersion, _fontDetails, Brushes.Black, ItemHeightConst + headLenght.Width + 5, (pE.Bounds.Top + DistanceTopHeadline) + (headLenght.Height - lenghtVersionString.Height));

				// Draw Details
				grfx.DrawString(item.ItemDescription, _fontDetails, Brushes.Black, ItemHeightConst, pE.Bounds.Top + DistanceTopDetails);

				// Draw RightSide of Item
				if (_showCheckBoxes)
				{
					// Draw Checkboxes
					Point checkBoxPosition = new Point(pE.Bounds.Right - Indents, pE.Bounds.Top + Indents);
					// Selected rows use the hot check box state; other rows use the normal state.
					System.Windows.Forms.VisualStyles.CheckBoxState stateCheckBox;
					if (item.ItemChecked)
					{
						// Checkbox is checked
						stateCheckBox = isItemSelected
							? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedHot
							: System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal;
					}
					else
					{
						// Checkbox is not checked
						stateCheckBox = isItemSelected
							? System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedHot
							: System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
					}
					CheckBoxRenderer.DrawCheckBox(grfx, checkBoxPosition, stateCheckBox);
				}
				else
				{
					// Draw license components licensing information
					if (item.LicenseComponent != null)
					{
						string theText; Brush theColor;
						if (item.LicenseComponent.IsLicensed)
						{
							theText = ResourceHelper.GetString("strRegistered");
							theColor = Brushes.Green;
						}
						else
						{
							if (item.LicenseComponent.TrialExpired)
							{
								theText = ResourceHelper.GetString("strTrialExpired");
								theColor = Brushes.Red;
							}
							else
							{
								StringBuilder sb = new StringBuilder(ResourceHelper.GetString("strTrial"));
								sb.Append(Environment.NewLine);
								int remainingTrialDays = item.LicenseComponent.TrialDaysLeft;
								// One remaining day has its own singular text; every other count,
								// including zero, is formatted into the plural text.
								if (remainingTrialDays == 1)
								{
									sb.Append(ResourceHelper.GetString("strTrialLeftOne"));
								}
								else
								{
									sb.Append(string.Format(ResourceHelper.GetString("strTrialLeft"), remainingTrialDays));
								}
								theText = sb.ToString();
								theColor = Brushes.Orange;
							}
						}

						// The status is drawn right-aligned at the top of the row, starting 5
						// units below its top edge.
						if (!string.IsNullOrEmpty(theText) && theColor != null)
						{
							StringFormat format = new StringFormat();
							format.Alignment = StringAlignment.Far;
							format.LineAlignment = StringAlignment.Near;
							Rectangle rect = new Rectangle(pE.Bounds.Left, pE.Bounds.Top + DistanceTopHeadline, pE.Bounds.Width, pE.Bounds.Height - DistanceTopHeadline);

							// Draw Status
							grfx.DrawString(theText, _fontStatus, theColor, rect, format);
						}
					}
				}

				// Dispose item objects
				brushFill.Dispose();
			}
		}

		#endregion Event Handling Methods

		#endregion Methods
	}
}
