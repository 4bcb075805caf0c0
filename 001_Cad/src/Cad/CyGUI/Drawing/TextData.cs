/*
 * Describes the look of a text: font family, style, point size, colour, whether it scales with the
 * drawing, its height in world units, and its alignment at its anchor. A new instance is Arial 10
 * pt black, left and top aligned, with a world height of 0.25. Copies go field by field through
 * CopyValuesTo, which both the copy constructor and Clone use. GetObjectData stores each field
 * under a named key, and the serialization constructor reads the same keys back, so the two key
 * lists must match.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using Cad.CyGUI.Base;

namespace Cad.CyGUI.Drawing
{
	/// <summary>
	/// The look of a text: font, colour, height and alignment at its anchor.
	/// </summary>
	[Serializable]
	public partial class TextData : CyDialogData
	{
		private string familyName = "Arial";
		private FontStyle style;
		private float height = 10f;
		private Color color = Color.Black;
		private bool scaled;
		private double worldHeight = 0.25;
		private HAlignment hAlign;
		private VAlignment vAlign = VAlignment.Top;

		public TextData()
		{
		}

		/// <summary>
		/// With a null font, the family, style and size keep their defaults of Arial, regular and
		/// 10 pt; only the other arguments are applied.
		/// </summary>
		public TextData(Font font, Color color, bool scaled, double worldHeight, HAlignment hAlign, VAlignment vAlign)
		{
			if (font != null)
			{
				familyName = font.FontFamily.Name;
				style = font.Style;
				height = font.Size;
			}
			this.color = color;
			this.scaled = scaled;
			this.worldHeight = worldHeight;
			this.hAlign = hAlign;
			this.vAlign = vAlign;
		}

		public TextData(TextData source)
			: base(source)
		{
			// The base constructor runs first, then every field of this type is copied from source
			// through CopyValuesTo.
			source.CopyValuesTo(this);
		}

		protected TextData(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			familyName = info.GetString("FamilyName");
			style = (FontStyle)info.GetValue("Style", typeof(FontStyle));
			height = info.GetSingle("Height");
			color = (Color)info.GetValue("Color", typeof(Color));
			scaled = info.GetBoolean("Scaled");
			worldHeight = info.GetDouble("WorldHeight");
			hAlign = (HAlignment)info.GetValue("HAlign", typeof(HAlignment));
			vAlign = (VAlignment)info.GetValue("VAlign", typeof(VAlignment));
		}

		public string FamilyName
		{
			get { return familyName; }
			set { familyName = value; }
		}

		public FontStyle Style
		{
			get { return style; }
			set { style = value; }
		}

		/// <summary>Font size in points.</summary>
		public float Height
		{
			get { return height; }
			set { height = value; }
		}

		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>Whether the text scales with the drawing (WorldHeight) instead of keeping its point size.</summary>
		public bool Scaled
		{
			get { return scaled; }
			set { scaled = value; }
		}

		/// <summary>Height of a scaled text in world units.</summary>
		public double WorldHeight
		{
			get { return worldHeight; }
			set { worldHeight = value; }
		}

		public HAlignment HAlign
		{
			get { return hAlign; }
			set { hAlign = value; }
		}

		public VAlignment VAlign
		{
			get { return vAlign; }
			set { vAlign = value; }
		}

		/// <summary>A new font of this family, size and style.</summary>
		public Font CreateFont()
		{
			// A height of zero or less falls back to 1 pt, because System.Drawing.Font rejects a
			// size that is not positive.
			return new Font(familyName, height > 0 ? height : 1f, style);
		}

		public override void CopyValuesTo(CyDialogData destination)
		{
			TextData d = destination as TextData;
			// A destination that is null, not a TextData, or this same instance is left untouched.
			if (d == null || d == this)
			{
				return;
			}
			d.familyName = familyName;
			d.style = style;
			d.height = height;
			d.color = color;
			d.scaled = scaled;
			d.worldHeight = worldHeight;
			d.hAlign = hAlign;
			d.vAlign = vAlign;
		}

		public override object Clone()
		{
			return new TextData(this);
		}

		/// <summary>
		/// These keys must match the ones the serialization constructor reads, or deserializing
		/// stored data fails for the missing key.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("FamilyName", familyName);
			info.AddValue("Style", style);
			info.AddValue("Height", height);
			info.AddValue("Color", color);
			info.AddValue("Scaled", scaled);
			info.AddValue("WorldHeight", worldHeight);
			info.AddValue("HAlign", hAlign);
			info.AddValue("VAlign", vAlign);
		}
	}
}
