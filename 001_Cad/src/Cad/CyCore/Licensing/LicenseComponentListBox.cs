/*
 * An owner-drawn list box that paints each LicenseComponentListBoxItem as a fixed 48-pixel row.
 * Each row shows an image, a bold name with the version beside it, and a description line. On the
 * right it shows either a checkbox or a coloured license status text. A click flips the checked
 * state of the selected item and repaints. The control owns its three fonts and, when disposed,
 * releases them together with every item still in Items.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Security.Permissions;
using Cad.CyUtil;
using Cad.CyUtil.Win32;
using Cad.CyUtil.Win32.Unmanaged;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Licensing
{
	/// <summary>
	/// ListBox that displays objects of <see cref="T:LicenseComponentListBoxItem"/>.
	/// </summary>
	public class LicenseComponentListBox : ListBox
	{
		#region Data fields

		private Font fontPlugInName;
		private Font fontPlugInVersion;
		private Font fontLicense;
		/// <summary>
		/// Only chooses what is painted on the right side of a row; OnClick toggles ItemChecked
		/// whether or not checkboxes are shown.
		/// </summary>
		private Boolean showCheckBoxes = false;
		private Boolean disposed = false;

		#region Constants

		/// <summary>
		/// Serves as the row height through ItemHeight and as the left x-offset of all text.
		/// </summary>
		private const Int32 ItemImageWidth = 48;
		private const Int32 ItemImageSpacing = 8;
		private const Int32 TextSpacing = 5;
		private const Int32 DescriptionTop = 28;
		/// <summary>
		/// Used both as the distance from the row's right edge and from its top when placing the
		/// checkbox.
		/// </summary>
		private const Int32 CheckBoxWidth = 20;

		#endregion

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="LicenseComponentListBox"/> class.
		/// </summary>
		public LicenseComponentListBox()
			:	base()
		{
			// Fixed owner drawing makes the list call OnDrawItem for every row, each ItemHeight
			// pixels tall.
			this.DrawMode = DrawMode.OwnerDrawFixed;

			this.fontPlugInName = new Font("Tahoma", 12f, FontStyle.Bold, GraphicsUnit.Point);
			this.fontPlugInVersion = new Font("Tahoma", 8f, FontStyle.Regular, GraphicsUnit.Point);
			this.fontLicense = new Font("Tahoma", 8f, FontStyle.Bold, GraphicsUnit.Point);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.ListBox"/> and its child controls
		/// and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only
		/// unmanaged resources.</param>
		protected override void Dispose(Boolean disposing)
		{
			// The finally block makes sure base.Dispose still runs if releasing a font or an item
			// throws.
			try
			{
				if (!disposed)
				{
					if (disposing)
					{
						if (fontPlugInName != null)
						{
							fontPlugInName.Dispose();
							fontPlugInName = null;
						}
						if (fontPlugInVersion != null)
						{
							fontPlugInVersion.Dispose();
							fontPlugInVersion = null;
						}
						if (fontLicense != null)
						{
							fontLicense.Dispose();
							fontLicense = null;
						}

						// Items are disposed here because the list box treats them as owned; each
						// item's Dispose releases its image.
						foreach (Object item in this.Items)
						{
							LicenseComponentListBoxItem lb = item as LicenseComponentListBoxItem;
							if (lb != null)
								lb.Dispose();
						}
					}

					// Set after the first pass, so later Dispose calls skip straight to
					// base.Dispose.
					disposed = true;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#region Public properties

		/// <summary>
		/// Gets or sets a value indicating whether to show checkboxes instead of licensing information.
		/// </summary>
		[DefaultValue(false)]
		[Browsable(true)]
		[Description("Indicating whether to show checkboxes instead of licensing information.")]
		public Boolean ShowCheckBoxes
		{
			get { return showCheckBoxes; }
			set { this.showCheckBoxes = value; }
		}

		/// <summary>
		/// Gets or sets the height, in pixels, of an item in the list box.
		/// </summary>
		public override Int32 ItemHeight
		{
			// Reads always return 48; a value passed to the setter reaches the base control but is
			// never reported back.
			get { return ItemImageWidth; }
			set { base.ItemHeight = value; }
		}

		#endregion

		#region Overridden methods

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Click"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);

			// base.OnClick runs first, so SelectedItem is the row the click just selected; Refresh
			// redraws it with the new check state.
			LicenseComponentListBoxItem lcItem = this.SelectedItem as LicenseComponentListBoxItem;
			if (lcItem != null)
			{
				lcItem.ItemChecked = !lcItem.ItemChecked;
				this.Refresh();
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.ListBox.DrawItem"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.DrawItemEventArgs"/> that contains the event data.</param>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			Graphics graph = e.Graphics;
			// DrawItem can arrive with index -1, for example when the list is empty, so such calls
			// paint nothing.
			if ((e.Index >= 0) && (e.Index < this.Items.Count))
			{
				LicenseComponentListBoxItem item = this.Items[e.Index] as LicenseComponentListBoxItem;
				if (item == null)
					return;

				// The selected state picks the gradient background and the "hot" checkbox
				// variants.
				Boolean selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

				Brush backgroundBrush;
				if (selected)
				{
					backgroundBrush = new LinearGradientBrush(e.Bounds,
						Color.FromArgb(0xd9, 0xe2, 0xea), Color.FromArgb(0xb8, 0xc8, 0xd8), LinearGradientMode.Vertical);
				}
				else
				{
                    backgroundBrush = new SolidBrush(Color.White);
				}
				graph.FillRectangle(backgroundBrush, e.Bounds);

				// Drawn at x = 8 and y = row top + 8, independent of e.Bounds.Left.
				graph.DrawImage(item.ItemImage, ItemImageSpacing, e.Bounds.Top + ItemImageSpacing);

				SizeF namesize = graph.MeasureString(item.ItemName, this.fontPlugInName);
				SizeF versize = graph.MeasureString(item.ItemVersion, this.fontPlugInVersion);

				graph.DrawString(item.ItemName, this.fontPlugInName, Brushes.Black,
					(Single)ItemImageWidth,
					(Single)(e.Bounds.Top + TextSpacing));
				// The version follows the name: x = 48 + name width + 5. It is shifted down by the
				// height difference so both strings share a baseline; a 20-pixel name and a
				// 13-pixel version put the version 7 pixels lower.
				graph.DrawString(item.ItemVersion, this.fontPlugInVersion, Brushes.Black,
					(Single)ItemImageWidth + namesize.Width + TextSpacing,
					(Single)e.Bounds.Top + TextSpacing + (namesize.Height - versize.Height));

				graph.DrawString(item.ItemDescription, this.fontPlugInVersion, Brushes.Black,
					(Single)ItemImageWidth,
					(Single)e.Bounds.Top + DescriptionTop);

				if (showCheckBoxes)
				{
					Point ptLocation = new Point(e.Bounds.Right - CheckBoxWidth, e.Bounds.Top + CheckBoxWidth);
					CheckBoxState checkBoxState;
					if (item.ItemChecked)
						checkBoxState = selected ? CheckBoxState.CheckedHot : CheckBoxState.CheckedNormal;
					else
						checkBoxState = selected ? CheckBoxState.UncheckedHot : CheckBoxState.UncheckedNormal;
					CheckBoxRenderer.DrawCheckBox(graph, ptLocation, checkBoxState);
				}
				else if (item.LicenseComponent != null)
				{
					String Text;
					Brush br;

					// Checked in order: licensed, then trial expired, then running trial, so a
					// licensed component never shows trial text.
					if (item.LicenseComponent.IsLicensed)
					{
						Text = ResourceHelper.GetString("strRegistered");
						br = Brushes.Green;
					}
					else if (item.LicenseComponent.TrialExpired)
					{
						Text = ResourceHelper.GetString("strTrialExpired");
						br = Brushes.Red;
					}
					else
					{
						StringBuilder sb = new StringBuilder(ResourceHelper.GetString("strTrial"));
						sb.Append(System.Environment.NewLine);
						Int32 trialdays = item.LicenseComponent.TrialDaysLeft;
						// Exactly one day uses the singular text; any other count, including 0,
						// goes through the format string.
						if (trialdays == 1)
							sb.Append(ResourceHelper.GetString("strTrialLeftOne"));
						else
							sb.Append(String.Format(ResourceHelper.GetString("strTrialLeft"), trialdays));
						Text = sb.ToString();
						br = Brushes.Orange;
					}

					// Nothing is drawn if the resource lookup produced an empty string.
					if (!String.IsNullOrEmpty(Text) && br != null)
					{
						StringFormat sf = new StringFormat();
						sf.Alignment = StringAlignment.Far;
						sf.LineAlignment = StringAlignment.Near;

						// The rectangle spans the whole row and the far alignment pushes the
						// status text to the right edge, 5 pixels below the top.
						Rectangle rec = new Rectangle(e.Bounds.Left, e.Bounds.Top + TextSpacing,
							e.Bounds.Width, e.Bounds.Height - TextSpacing);

						graph.DrawString(Text, this.fontLicense, br, rec, sf);
					}
				}

				// The brush is created per row and released after painting; the early return for a
				// non-item row happens before any brush exists.
				backgroundBrush.Dispose();
			}
		}

		#endregion
	}
}
