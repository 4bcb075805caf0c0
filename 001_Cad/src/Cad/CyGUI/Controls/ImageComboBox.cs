/*
 * Draws each entry of a drop-down list with its image, scaled to the row height, followed by its
 * text; items that are not ImageComboBoxItem show only their ToString text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Cad.CyGUI.Controls
{
	/// <summary>
	/// An entry of an ImageComboBox: text, image and the value it stands for.
	/// </summary>
	public class ImageComboBoxItem
	{
		public ImageComboBoxItem()
		{
		}

		public ImageComboBoxItem(string text, Image image, object value = null)
		{
			Text = text;
			Image = image;
			Value = value;
		}

		public string Text { get; set; }
		public Image Image { get; set; }
		public object Value { get; set; }
		public object Tag { get; set; }

		public override string ToString()
		{
			// The combo box shows this text, so an entry without text shows as empty rather than
			// failing.
			return Text ?? string.Empty;
		}
	}

	/// <summary>
	/// A drop-down list that shows each entry's image before its text.
	/// </summary>
	public class ImageComboBox : ComboBox
	{
		public ImageComboBox()
		{
			DrawMode = DrawMode.OwnerDrawFixed;
			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			// Index is -1 when there is no item to draw, so only the background and focus
			// rectangle are painted.
			if (e.Index >= 0)
			{
				object item = Items[e.Index];
				ImageComboBoxItem imageItem = item as ImageComboBoxItem;
				int x = e.Bounds.X + 2;
				if (imageItem != null && imageItem.Image != null)
				{
					int h = e.Bounds.Height - 2;
					// Keeps the image's aspect ratio: in an 18-pixel row, h is 16, so a 32×16
					// image is drawn 32 wide. A zero image height falls back to a square.
					int w = imageItem.Image.Height > 0 ? imageItem.Image.Width * h / imageItem.Image.Height : h;
					e.Graphics.DrawImage(imageItem.Image, x, e.Bounds.Y + 1, w, h);
					x += w + 4;
				}
				TextRenderer.DrawText(e.Graphics, item.ToString(), e.Font, new Point(x, e.Bounds.Y + 1), e.ForeColor);
			}
			e.DrawFocusRectangle();
			base.OnDrawItem(e);
		}
	}
}
