// Stands in for the Infragistics.Win base types of the third-party Windows Forms controls.
using System.Drawing;

namespace Infragistics.Win
{
	/// <summary>A border style of an editor.</summary>
	public enum UIElementBorderStyle
	{
		Default,
		None,
		Solid
	}

	/// <summary>The look of a button.</summary>
	public enum UIElementButtonStyle
	{
		Default,
		FlatBorderless,
		Office2007RibbonButton
	}

	/// <summary>A boolean that can also be left to its default.</summary>
	public enum DefaultableBoolean
	{
		Default,
		True,
		False
	}

	/// <summary>Whether a combo box lets the user type.</summary>
	public enum DropDownStyle
	{
		Default,
		DropDownList
	}

	/// <summary>How a tooltip is drawn.</summary>
	public enum ToolTipDisplayStyle
	{
		Default,
		BalloonTip
	}

	/// <summary>The standard icon of a tooltip.</summary>
	public enum ToolTipImage
	{
		Default,
		None
	}

	/// <summary>
	/// The font part of an appearance, given as strings and sizes as the designer writes them.
	/// </summary>
	public class FontData
	{
		public string BoldAsString { get; set; }
		public float SizeInPoints { get; set; }

		/// <summary>The given font changed by the bold flag and size set here.</summary>
		public Font Apply(Font font)
		{
			FontStyle style = bool.TryParse(BoldAsString, out bool bold) ? (bold ? font.Style | FontStyle.Bold : font.Style & ~FontStyle.Bold) : font.Style;
			return new Font(font.FontFamily, SizeInPoints > 0 ? SizeInPoints : font.SizeInPoints, style);
		}
	}

	/// <summary>
	/// Look of an item: an image (an Image, or an index or key into the owner's image list) and font data.
	/// </summary>
	public class Appearance
	{
		public object Image { get; set; }
		public FontData FontData { get; } = new FontData();

		/// <summary>The image itself, taken from the image list when Image is an index or key.</summary>
		public Image GetImage(System.Windows.Forms.ImageList images)
		{
			switch (Image)
			{
				case Image img: return img;
				case int i when images != null && i >= 0 && i < images.Images.Count: return images.Images[i];
				case string k when images != null && images.Images.ContainsKey(k): return images.Images[k];
				default: return null;
			}
		}
	}

	/// <summary>An entry of an option set or combo box: a value, its text and its look.</summary>
	public class ValueListItem
	{
		public object DataValue { get; set; }
		public string DisplayText { get; set; }
		public Appearance Appearance { get; set; }

		/// <summary>Name under which the designer's resources apply to this item.</summary>
		public string ForceApplyResources { get; set; }

		public override string ToString()
		{
			return DisplayText ?? DataValue?.ToString() ?? string.Empty;
		}
	}
}
