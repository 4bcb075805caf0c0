using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Cad.CyGUI.Base;

namespace Cad.CyGUI.Drawing
{
	/// <summary>
	/// How an area is filled: style, fore and back colour, hatch, image and transparency.
	/// </summary>
	[Serializable]
	public partial class FillProperties : CyDialogData, ICyDialogPageProvider, ICyDialogPageCustomizer
	{
		private FillStyle fillStyle;
		private Color fillColor;
		private Color backColor = Color.Transparent;
		private HatchStyle hatchStyle;
		private double transparency;
		private string imagePath;
		private bool zoomImage;
		[NonSerialized]
		private Image image;
		/// <summary>Title and images of the page, when customized.</summary>
		[NonSerialized]
		protected string customText;
		[NonSerialized]
		protected Image customListImage;
		[NonSerialized]
		protected Image customTreeImage;

		public FillProperties()
			: this(FillStyle.Empty, Color.Black, HatchStyle.BackwardDiagonal)
		{
		}

		public FillProperties(FillStyle fillStyle, Color fillColor, HatchStyle hatchStyle)
		{
			this.fillStyle = fillStyle;
			this.fillColor = fillColor;
			this.hatchStyle = hatchStyle;
		}

		public FillProperties(FillProperties source)
			: base(source)
		{
			source.CopyFields(this);
		}

		protected FillProperties(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			fillStyle = (FillStyle)info.GetValue("FillStyle", typeof(FillStyle));
			fillColor = (Color)info.GetValue("FillColor", typeof(Color));
			backColor = (Color)info.GetValue("BackColor", typeof(Color));
			hatchStyle = (HatchStyle)info.GetValue("HatchStyle", typeof(HatchStyle));
			transparency = info.GetDouble("Transparency");
			imagePath = info.GetString("ImagePath");
			zoomImage = info.GetBoolean("ZoomImage");
		}

		public FillStyle FillStyle
		{
			get { return fillStyle; }
			set { fillStyle = value; }
		}

		/// <summary>The colour of the fill, or of the hatch lines.</summary>
		public Color FillColor
		{
			get { return fillColor; }
			set { fillColor = value; }
		}

		/// <summary>The colour between the hatch lines.</summary>
		public Color BackColor
		{
			get { return backColor; }
			set { backColor = value; }
		}

		public HatchStyle HatchStyle
		{
			get { return hatchStyle; }
			set { hatchStyle = value; }
		}

		/// <summary>0 opaque to 1 invisible.</summary>
		public double Transparency
		{
			get { return transparency; }
			set { transparency = Math.Max(0.0, Math.Min(1.0, value)); }
		}

		/// <summary>The fill colour with the transparency as alpha.</summary>
		public Color DrawFillColor
		{
			get { return Color.FromArgb((int)(255.0 - transparency * 255.0), fillColor); }
		}

		/// <summary>The file of the image fill.</summary>
		public string ImagePath
		{
			get { return imagePath; }
			set
			{
				imagePath = value;
				image = null;
				LoadImage();
			}
		}

		/// <summary>The image of an image fill, loaded from ImagePath.</summary>
		public Image Image
		{
			get { return image; }
			set { image = value; }
		}

		/// <summary>Whether the image is stretched over the area instead of tiled.</summary>
		public bool ZoomImage
		{
			get { return zoomImage; }
			set { zoomImage = value; }
		}

		private void LoadImage()
		{
			if (image == null && !string.IsNullOrEmpty(imagePath) && System.IO.File.Exists(imagePath))
			{
				try
				{
					image = Image.FromFile(imagePath);
				}
				catch (OutOfMemoryException)
				{
					image = null;
				}
			}
		}

		public virtual Brush CreateBrush()
		{
			return CreateBrush(Rectangle.Empty);
		}

		public virtual Brush CreateBrush(Rectangle rect)
		{
			return CreateBrush(rect, DrawFillColor);
		}

		/// <summary>A brush of this fill in the given colour; null for an empty fill.</summary>
		public Brush CreateBrush(Rectangle rect, Color color)
		{
			switch (fillStyle)
			{
				case FillStyle.Solid:
					return new SolidBrush(color);
				case FillStyle.Hatch:
					return new HatchBrush(hatchStyle, color, backColor);
				case FillStyle.Image:
					return image != null ? new TextureBrush(image) : null;
				default:
					return null;
			}
		}

		/// <summary>Whether the brush must be placed with TransformBrush before drawing.</summary>
		public bool IsTransformableBrush(Brush brush)
		{
			return brush is TextureBrush || brush is LinearGradientBrush;
		}

		/// <summary>Places a texture brush at the drawing's corner, stretched over it when ZoomImage is set.</summary>
		public virtual void TransformBrush(Brush brush, Rectangle drawingRect)
		{
			TextureBrush texture = brush as TextureBrush;
			if (texture == null)
			{
				return;
			}
			texture.ResetTransform();
			texture.TranslateTransform(drawingRect.X, drawingRect.Y);
			if (zoomImage && texture.Image.Width > 0 && texture.Image.Height > 0)
			{
				texture.ScaleTransform(Math.Max(1, drawingRect.Width) / (float)texture.Image.Width, Math.Max(1, drawingRect.Height) / (float)texture.Image.Height);
			}
		}

		/// <summary>Width over height of the image, 1 without an image.</summary>
		public double GetImageAspectRatio()
		{
			return image != null && image.Height > 0 ? image.Width / (double)image.Height : 1.0;
		}

		public virtual bool AddDialogPages(CyDialogPageArgs args)
		{
			if (args == null)
			{
				return false;
			}
			FillPropertiesPage page = new FillPropertiesPage();
			page.SetDataReference(this);
			if (!string.IsNullOrEmpty(customText))
			{
				page.Text = customText;
			}
			page.ListImage = customListImage ?? page.ListImage;
			page.TreeImage = customTreeImage ?? page.TreeImage;
			args.AddDialogPage(page);
			return true;
		}

		public int PageCount
		{
			get { return 1; }
		}

		public void CustomizeText(int pageIndex, string text)
		{
			customText = text;
		}

		public void CustomizeImage(int pageIndex, Image listImage, Image treeImage)
		{
			customListImage = listImage;
			customTreeImage = treeImage;
		}

		public override void CopyValuesTo(CyDialogData destination)
		{
			FillProperties d = destination as FillProperties;
			if (d != null && d != this)
			{
				CopyFields(d);
			}
		}

		private void CopyFields(FillProperties d)
		{
			d.fillStyle = fillStyle;
			d.fillColor = fillColor;
			d.backColor = backColor;
			d.hatchStyle = hatchStyle;
			d.transparency = transparency;
			d.imagePath = imagePath;
			d.zoomImage = zoomImage;
			d.image = image;
		}

		public override object Clone()
		{
			return new FillProperties(this);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("FillStyle", fillStyle);
			info.AddValue("FillColor", fillColor);
			info.AddValue("BackColor", backColor);
			info.AddValue("HatchStyle", hatchStyle);
			info.AddValue("Transparency", transparency);
			info.AddValue("ImagePath", imagePath);
			info.AddValue("ZoomImage", zoomImage);
		}

		/// <summary>Loads the image again from ImagePath.</summary>
		public override void OnDeserialization(object sender)
		{
			LoadImage();
		}
	}
}
