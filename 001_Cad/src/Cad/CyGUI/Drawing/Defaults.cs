/*
 * Lets LineProperties, FillProperties and TextData load and save their fields as named values in
 * the configuration category carried by dialog-defaults event arguments. Every read and write
 * first resolves the category through LineProperties.Category, which switches to a sub-category
 * chosen by the arguments' PrefixIndex when GlobalConfig reports the object as embedded in that
 * category. Without arguments or a category each method returns false and changes nothing. Reads
 * pass the current field as fallback, so a key missing from the category leaves its field as it
 * was.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;

namespace Cad.CyGUI.Drawing
{
	public partial class LineProperties : ICyDialogDefaultsProvider
	{
		/// <summary>
		/// Read and write use the same key names; renaming a key on only one side loses the saved
		/// value.
		/// </summary>
		public virtual bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory c = Category(eventArgs, this);
			if (c == null)
			{
				return false;
			}
			// The current width is the fallback, e.g. a category without "LineWidth" keeps the
			// width unchanged.
			width = c.GetValue("LineWidth", width);
			lineColor = c.GetValue("LineColor", lineColor);
			penStyle = c.GetValue("PenStyle", penStyle);
			endCap = c.GetValue("EndCap", endCap);
			return true;
		}

		public virtual bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory c = Category(eventArgs, this);
			if (c == null)
			{
				return false;
			}
			c.SetValue("LineWidth", width);
			c.SetValue("LineColor", lineColor);
			c.SetValue("PenStyle", penStyle);
			c.SetValue("EndCap", endCap);
			return true;
		}

		/// <summary>The category of eventArgs, or the sub-category of data when data is embedded in another's category.</summary>
		internal static CyConfigCategory Category(CyDialogDefaultsEventArgs eventArgs, object data)
		{
			CyConfigCategory c = eventArgs?.ConfigCategory;
			// An embedded object gets its own sub-category, so e.g. the line and fill of one
			// dialog don't share the same keys.
			return c != null && GlobalConfig.IsEmbeddedCategory(c, data) ? GlobalConfig.CreateSubCategory(c, data, eventArgs.PrefixIndex) : c;
		}
	}

	public partial class FillProperties : ICyDialogDefaultsProvider
	{
		public virtual bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory c = LineProperties.Category(eventArgs, this);
			if (c == null)
			{
				return false;
			}
			fillStyle = c.GetValue("FillStyle", fillStyle);
			fillColor = c.GetValue("FillColor", fillColor);
			backColor = c.GetValue("BackColor", backColor);
			hatchStyle = c.GetValue("HatchStyle", hatchStyle);
			transparency = c.GetValue("Transparency", transparency);
			// Unlike the other fields, the image path is set through its property, so its setter
			// runs on load.
			ImagePath = c.GetValue("ImagePath", imagePath);
			zoomImage = c.GetValue("ZoomImage", zoomImage);
			return true;
		}

		public virtual bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory c = LineProperties.Category(eventArgs, this);
			if (c == null)
			{
				return false;
			}
			c.SetValue("FillStyle", fillStyle);
			c.SetValue("FillColor", fillColor);
			c.SetValue("BackColor", backColor);
			c.SetValue("HatchStyle", hatchStyle);
			c.SetValue("Transparency", transparency);
			// A null image path is saved as an empty string.
			c.SetValue("ImagePath", imagePath ?? string.Empty);
			c.SetValue("ZoomImage", zoomImage);
			return true;
		}
	}

	public partial class TextData : ICyDialogDefaultsProvider
	{
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory c = LineProperties.Category(eventArgs, this);
			if (c == null)
			{
				return false;
			}
			familyName = c.GetValue("FamilyName", familyName);
			style = c.GetValue("Style", style);
			height = c.GetValue("Height", height);
			color = c.GetValue("Color", color);
			scaled = c.GetValue("Scaled", scaled);
			// Height and WorldHeight are kept as separate keys, and both are read and written
			// along with Scaled.
			worldHeight = c.GetValue("WorldHeight", worldHeight);
			hAlign = c.GetValue("HAlign", hAlign);
			vAlign = c.GetValue("VAlign", vAlign);
			return true;
		}

		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory c = LineProperties.Category(eventArgs, this);
			if (c == null)
			{
				return false;
			}
			c.SetValue("FamilyName", familyName);
			c.SetValue("Style", style);
			c.SetValue("Height", height);
			c.SetValue("Color", color);
			c.SetValue("Scaled", scaled);
			c.SetValue("WorldHeight", worldHeight);
			c.SetValue("HAlign", hAlign);
			c.SetValue("VAlign", vAlign);
			return true;
		}
	}
}
