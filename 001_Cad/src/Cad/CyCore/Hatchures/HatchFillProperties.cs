/*
 * Lets a fill also be drawn as a tiled vector symbol or a placed texture image, on top of the
 * plain fill settings it inherits. Setting SymbolPath loads the symbol from a file and records its
 * size. For the symbol style, CreateBrush scales the stored symbol to the current view, recolours
 * its objects in place, renders it to a bitmap and wraps that in a tiling TextureBrush.
 * TransformBrush is then called with that brush to scale, anchor and rotate the pattern for one
 * drawing rectangle. The same fields are kept consistent across binary serialization,
 * configuration defaults and copying through CopyFieldsTo.
 */
namespace Cad.CyCore.Hatchures
{
    using Cad.CyCore.Graphics2D;
    using Cad.CyCore.V2D;
    using Cad.CyGUI.Base;
    using Cad.CyGUI.Drawing;
    using Cad.CyMath;
    using Cad.CyMath.Geo2D;
    using Cad.CyUtil;
    using Cad.CyUtil.Attributes;
    using Cad.CyUtil.Configuration;
    using Cad.CyUtil.IO;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.Serialization;

    /// <summary>
    /// The class version attribute and DataVersion, which GetObjectData sets, both use
    /// CurrentClassVersion, so the two stay in step.
    /// </summary>
    [Serializable, ClassVersion(HatchFillProperties.CurrentClassVersion)]
    public class HatchFillProperties : FillProperties
    {
        /// <summary>
        /// Vector objects of the current symbol. The SymbolPath setter replaces this list, and
        /// FitSymbolToView reworks it in place on every symbol brush creation.
        /// </summary>
        private V2DObjectList symbol;
        private string symbolPath;
        private Color symbolLineColor;
        private Color symbolFillColor;
        /// <summary>
        /// When true, TransformBrush anchors the symbol tiles at the world origin; when false, they
        /// are anchored at the point passed as maxYPoint and also turned by Rotation.
        /// </summary>
        private bool symbolAsHatchure;
        private float symbolLineWidth;
        private bool customSymbolLineWidth = true;
        private bool customSymbolLineColor = true;
        private bool keepSymbolAspectRatio = true;
        /// <summary>
        /// Held in radians, since TransformBrush converts it with RadiansToDegrees before rotating
        /// the brush.
        /// </summary>
        private double userSymbolRotation;
        /// <summary>
        /// Target width and height used by FitSymbolToView. The SymbolPath setter overwrites both
        /// with the loaded symbol's bounding-box size, and CopyFieldsTo copies values into the
        /// destination's own vector rather than sharing it.
        /// </summary>
        private Vector2 symbolDimensions = new Vector2(1.0, 1.0);
        private Transform3D transform;
        private Vector2 textureDimensions = new Vector2(1.0, 1.0);
        /// <summary>
        /// Radians, added to the user rotation only when the image or symbol is not anchored as a
        /// hatchure.
        /// </summary>
        private double rotation;
        private double userTextureRotation;
        /// <summary>
        /// In this class it is only stored, copied, serialized and kept in the configuration
        /// defaults.
        /// </summary>
        private double autoScaleWidth;
        /// <summary>
        /// Written to DataVersion before the base class serializes; change it together with any
        /// change to the serialized keys.
        /// </summary>
        private const int CurrentClassVersion = 0x1b;
        private bool showSymbolInSectionView;
        private bool keepImageAspectRatio = true;
        private bool imageAsHatchure;
        /// <summary>
        /// These four are shared static instances, so any change made through a reference to one is
        /// seen by every user of it; call Clone for an independent copy.
        /// </summary>
        public static readonly HatchFillProperties Default = new HatchFillProperties(FillStyle.SolidColor, Color.White);
        public static readonly HatchFillProperties DefaultBlack = new HatchFillProperties(FillStyle.SolidColor, Color.Black);
        public static readonly HatchFillProperties DefaultHatch = new HatchFillProperties(FillStyle.Hatch, Color.Black);
        public static readonly HatchFillProperties Empty = new HatchFillProperties();

        /// <summary>
        /// Chains to FillStyle.None with black and, through the next constructor, a
        /// BackwardDiagonal hatch style.
        /// </summary>
        public HatchFillProperties()
            : this(FillStyle.None, Color.Black)
        {
        }

        public HatchFillProperties(FillStyle fillStyle, Color fillColor)
            : this(fillStyle, fillColor, System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal)
        {
        }

        /// <summary>
        /// Builds a hatch fill from any FillProperties; a null argument fails at the first call
        /// with a NullReferenceException.
        /// </summary>
        public HatchFillProperties(FillProperties fillProps)
        {
            // CopyValuesTo is virtual, so a HatchFillProperties source also copies its symbol and
            // texture fields through its own override.
            fillProps.CopyValuesTo(this);
            // An image path that arrived without an image runs the deserialization hook. Here that
            // hook only forwards to the base class.
            if ((base.Image == null) && (base.ImagePath != null))
            {
                OnDeserialization(null);
            }
            // These colours overwrite any symbol colours copied above. Unlike the other
            // constructors, this one leaves symbolLineWidth at 0.
            this.SymbolFillColor = Color.White;
            this.SymbolLineColor = Color.Black;
        }

        /// <summary>
        /// Sets the symbol defaults shared with the serialization constructor: black lines, white
        /// fill and width 0.13.
        /// </summary>
        public HatchFillProperties(FillStyle fillStyle, Color fillColor, System.Drawing.Drawing2D.HatchStyle hatchStyle) : base(fillStyle, fillColor, hatchStyle)
        {
            this.SymbolLineColor = Color.Black;
            this.SymbolFillColor = Color.White;
            this.symbolLineWidth = 0.13f;
        }

        public HatchFillProperties(HatchFillProperties fillProps) : base(fillProps)
        {
            if (fillProps == null)
            {
                throw new BaseArgumentNullException("fillProps");
            }
            // Copies every symbol and texture field, including its own symbol list and transform,
            // so the copy can be changed independently of the source.
            fillProps.CopyFieldsTo(this);
        }

        /// <summary>
        /// Defaults are set before the entries are read, so data written without a key keeps them.
        /// For example, data lacking "SymbolLineWidth" loads with 0.13. Keys the switch does not
        /// know are ignored.
        /// </summary>
        protected HatchFillProperties(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.SymbolLineColor = Color.Black;
            this.SymbolFillColor = Color.White;
            this.symbolLineWidth = 0.13f;
            // The keys "autoScaleWidth" and "showSymbolInSectionView" are matched by the lower-case
            // names that GetObjectData writes.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "Symbol":
                        this.symbol = (V2DObjectList) info.GetValue("Symbol", typeof(V2DObjectList));
                        break;
                    case "SymbolPath":
                        this.symbolPath = (string) info.GetValue("SymbolPath", typeof(string));
                        break;
                    case "KeepSymbolAspectRatio":
                        this.keepSymbolAspectRatio = info.GetBoolean("KeepSymbolAspectRatio");
                        break;
                    case "SymbolLineColor":
                        this.SymbolLineColor = (Color) info.GetValue("SymbolLineColor", typeof(Color));
                        break;
                    case "SymbolFillColor":
                        this.SymbolFillColor = (Color) info.GetValue("SymbolFillColor", typeof(Color));
                        break;
                    case "SymbolAsHatchure":
                        this.symbolAsHatchure = info.GetBoolean("SymbolAsHatchure");
                        break;
                    case "UserSymbolRotation":
                        this.userSymbolRotation = info.GetDouble("UserSymbolRotation");
                        break;
                    case "SymbolDimensions":
                        // The as cast yields null when the stored value is not a Vector2; the same
                        // holds for TextureDimensions below.
                        this.symbolDimensions = info.GetValue("SymbolDimensions", typeof(Vector2)) as Vector2;
                        break;
                    case "CustomSymbolLineWidth":
                        this.customSymbolLineWidth = info.GetBoolean("CustomSymbolLineWidth");
                        break;
                    case "CustomSymbolLineColor":
                        this.customSymbolLineColor = info.GetBoolean("CustomSymbolLineColor");
                        break;
                    case "SymbolLineWidth":
                        this.symbolLineWidth = info.GetSingle("SymbolLineWidth");
                        break;
                    case "TextureDimensions":
                        this.textureDimensions = info.GetValue("TextureDimensions", typeof(Vector2)) as Vector2;
                        break;
                    case "Rotation":
                        this.rotation = info.GetDouble("Rotation");
                        break;
                    case "KeepImageAspectRatio":
                        this.keepImageAspectRatio = info.GetBoolean("KeepImageAspectRatio");
                        break;
                    case "ImageAsHatchure":
                        this.imageAsHatchure = info.GetBoolean("ImageAsHatchure");
                        break;
                    case "UserTextureRotation":
                        this.userTextureRotation = info.GetDouble("UserTextureRotation");
                        break;
                    case "autoScaleWidth":
                        this.autoScaleWidth = info.GetDouble("autoScaleWidth");
                        break;
                    case "showSymbolInSectionView":
                        this.showSymbolInSectionView = info.GetBoolean("showSymbolInSectionView");
                        break;
                }
            }
        }

        /// <summary>
        /// The getter returns the stored path, which the setter may have turned into an absolute
        /// path.
        /// </summary>
        public string SymbolPath
        {
            get
            {
                return this.symbolPath;
            }
            set
            {
                this.symbolPath = value;
                // Without a registered symbol file type, the raw value stays stored and no symbol
                // is loaded, so Symbol and SymbolDimensions keep their old values.
                IORegister register = IOManager.IORegistry[CyFileType.Symbol];
                if (register == null)
                {
                    return;
                }
                // A relative path is resolved against the register's default paths, so the loader
                // and later saves see the absolute form.
                if (PathListItem.IsRelativePath(value))
                {
                    this.symbolPath = register.DefaultPaths.GetAbsolutePath(this.symbolPath);
                }
                else
                {
                    this.symbolPath = value;
                }
                // The loader is picked by file extension. With no matching graphics loader, the
                // path changes but the old symbol stays.
                IGraphics2DLoader loader = register.FindLoaderByExtension(this.symbolPath) as IGraphics2DLoader;
                if (loader != null)
                {
                    this.symbol = loader.Load(this.symbolPath);
                    // A null result from Load clears the symbol and leaves the dimensions
                    // untouched. Otherwise the dimensions are mutated in place, so any caller
                    // holding the SymbolDimensions vector sees the new size.
                    if (this.symbol != null)
                    {
                        BBox2 boundingBox = this.symbol.GetBoundingBox();
                        this.symbolDimensions.x = boundingBox.Width;
                        this.symbolDimensions.y = boundingBox.Height;
                    }
                }
            }
        }

        public V2DObjectList Symbol
        {
            get
            {
                return this.symbol;
            }
            set
            {
                this.symbol = value;
            }
        }

        /// <summary>
        /// Returns the internal vector itself, so changing its x or y changes this object's target
        /// symbol size.
        /// </summary>
        public Vector2 SymbolDimensions
        {
            get
            {
                return this.symbolDimensions;
            }
            set
            {
                this.symbolDimensions = value;
            }
        }

        public Vector2 TextureDimensions
        {
            get
            {
                return this.textureDimensions;
            }
            set
            {
                this.textureDimensions = value;
            }
        }

        public double Rotation
        {
            get
            {
                return this.rotation;
            }
            set
            {
                this.rotation = value;
            }
        }

        public bool KeepImageAspectRatio
        {
            get
            {
                return this.keepImageAspectRatio;
            }
            set
            {
                this.keepImageAspectRatio = value;
            }
        }

        public bool KeepSymbolAspectRatio
        {
            get
            {
                return this.keepSymbolAspectRatio;
            }
            set
            {
                this.keepSymbolAspectRatio = value;
            }
        }

        public Color SymbolLineColor
        {
            get
            {
                return this.symbolLineColor;
            }
            set
            {
                this.symbolLineColor = value;
            }
        }

        public Color SymbolFillColor
        {
            get
            {
                return this.symbolFillColor;
            }
            set
            {
                this.symbolFillColor = value;
            }
        }

        public Color DrawSymbolFillColor
        {
            get
            {
                // Alpha is the inverse of Transparency, truncated. A Transparency of 0.25 gives
                // 255 - 63.75 = 191.25, which becomes 191. Values of Transparency outside 0 to 1
                // give an alpha outside 0 to 255, and Color.FromArgb throws.
                return Color.FromArgb((int) (255.0 - (base.Transparency * 255.0)), this.symbolFillColor);
            }
        }

        public bool SymbolAsHatchure
        {
            get
            {
                return this.symbolAsHatchure;
            }
            set
            {
                this.symbolAsHatchure = value;
            }
        }

        public bool ImageAsHatchure
        {
            get
            {
                return this.imageAsHatchure;
            }
            set
            {
                this.imageAsHatchure = value;
            }
        }

        public double UserTextureRotation
        {
            get
            {
                return this.userTextureRotation;
            }
            set
            {
                this.userTextureRotation = value;
            }
        }

        public double UserSymbolRotation
        {
            get
            {
                return this.userSymbolRotation;
            }
            set
            {
                this.userSymbolRotation = value;
            }
        }

        public float SymbolLineWidth
        {
            get
            {
                return this.symbolLineWidth;
            }
            set
            {
                this.symbolLineWidth = value;
            }
        }

        public bool CustomSymbolLineWidth
        {
            get
            {
                return this.customSymbolLineWidth;
            }
            set
            {
                this.customSymbolLineWidth = value;
            }
        }

        public bool CustomSymbolLineColor
        {
            get
            {
                return this.customSymbolLineColor;
            }
            set
            {
                this.customSymbolLineColor = value;
            }
        }

        public double AutoScaleWidth
        {
            get
            {
                return this.autoScaleWidth;
            }
            set
            {
                this.autoScaleWidth = value;
            }
        }

        public bool ShowSymbolInSectionView
        {
            get
            {
                return this.showSymbolInSectionView;
            }
            set
            {
                this.showSymbolInSectionView = value;
            }
        }

        /// <summary>
        /// Uses the base draw colour with a pen width of 0, and an empty rectangle in this
        /// overload.
        /// </summary>
        public override Brush CreateBrush()
        {
            return this.CreateBrush(Rectangle.Empty, base.DrawFillColor, 0.0);
        }

        public override Brush CreateBrush(Rectangle rect)
        {
            return this.CreateBrush(rect, base.DrawFillColor, 0.0);
        }

        /// <summary>
        /// Only the symbol style takes the view-dependent path; every other style goes straight to
        /// the base brush. The seven-argument overload sends non-symbol styles back here, so the
        /// two never loop.
        /// </summary>
        public Brush CreateBrush(Rectangle rect, Color curFillColor, double penWidth)
        {
            if (base.FillStyle == FillStyle.Symbol)
            {
                // Falls back to the active view map and to 96 dpi on both axes.
                return this.CreateBrush(rect, curFillColor, Application.ActiveViewMap as ViewMap2D, penWidth, 96f, 96f);
            }
            return base.CreateBrush(rect, curFillColor);
        }

        /// <summary>
        /// Returns false only for null arguments; otherwise exactly one fill page bound to this
        /// object is added.
        /// </summary>
        public override bool AddDialogPages(CyDialogPageArgs args)
        {
            if (args == null)
            {
                return false;
            }
            CyUserDialogPage page = new Cad.CyGUI.Drawing.FillPropertiesPage();
            page.SetDataReference(this);
            // The custom text and images come from the base class and replace the page's own text
            // and the images loaded from resources.
            if ((this.customText != null) && (this.customText.Length > 0))
            {
                page.Text = this.customText;
            }
            if (this.customListImage != null)
            {
                page.ListImage = this.customListImage;
            }
            else
            {
                page.ListImage = Cad.CyGUI.ResourceHelper.LoadBitmap("imgFillPropertiesPage32");
            }
            if (this.customTreeImage != null)
            {
                page.TreeImage = this.customTreeImage;
            }
            else
            {
                page.TreeImage = Cad.CyGUI.ResourceHelper.LoadBitmap("imgFillPropertiesPage16");
            }
            args.AddDialogPage(page);
            return true;
        }

        /// <summary>
        /// Copying onto itself does nothing. Otherwise the base part is copied first, and the type
        /// check follows it.
        /// </summary>
        public override void CopyValuesTo(CyDialogData destination)
        {
            if (destination == null)
            {
                throw new BaseArgumentNullException("destination");
            }
            if (destination != this)
            {
                base.CopyValuesTo(destination);
                HatchFillProperties props = destination as HatchFillProperties;
                if (props == null)
                {
                    throw new BaseArgumentException("Parameter has not type 'HatchFillProperties'.", "destination");
                }
                this.CopyFieldsTo(props);
            }
        }

        /// <summary>
        /// Symbol brush: the stored symbol is fitted to the view, coloured, and rendered at screen
        /// resolution into one tile. Returns Brushes.Transparent when there is no symbol, no path
        /// or no 2D view map. That is a shared system brush, so callers that dispose the result
        /// must not dispose it.
        /// </summary>
        public Brush CreateBrush(Rectangle rect, Color curFillColor, ViewMap2D viewMap, double penWidth, float dpiX, float dpiY, bool drawSelected = false)
        {
            if (base.FillStyle != FillStyle.Symbol)
            {
                return this.CreateBrush(rect, curFillColor, penWidth);
            }
            if ((this.symbol == null) || string.IsNullOrEmpty(this.SymbolPath))
            {
                return Brushes.Transparent;
            }
            if (viewMap == null)
            {
                viewMap = Application.ActiveViewMap as ViewMap2D;
            }
            if (viewMap == null)
            {
                return Brushes.Transparent;
            }
            // This rescales and moves the stored symbol itself, so the symbol geometry after the
            // call is in view coordinates at SymbolDimensions size.
            this.FitSymbolToView(viewMap.ViewMan2D);
            V2DBoundingBox boundingBox = this.symbol.GetBoundingBox();
            double distancePerPixel = viewMap.GetDistancePerPixel();
            // Bitmap size in pixels is the model size divided by model units per pixel, truncated.
            // A width of 10 at 0.5 units per pixel gives 20 pixels, while a width of 0.3 gives 0
            // and leads to the 16 by 16 fallback bitmap below.
            int bitmapWidth = (int) (boundingBox.Width / distancePerPixel);
            int bitmapHeight = (int) (boundingBox.Height / distancePerPixel);
            // One fill object and one line object are built here and shared by every symbol object
            // that has none of its own.
            HatchFillProperties symbolFillProps = new HatchFillProperties();
            symbolFillProps.BackColor = this.SymbolFillColor;
            symbolFillProps.FillColor = this.SymbolLineColor;
            LineProperties symbolLineProps = new LineProperties();
            symbolLineProps.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            // When the caller passes the selection colour as the fill colour, symbol lines default
            // to that colour instead of the symbol line colour.
            symbolLineProps.LineColor = (Application.Settings.Selection.SelectionColor == curFillColor) ? curFillColor : this.SymbolLineColor;
            if (this.customSymbolLineWidth)
            {
                symbolLineProps.Width = this.symbolLineWidth;
            }
            // This also keys on customSymbolLineWidth, so when that flag is set, the colour chosen
            // above is replaced by SymbolLineColor.
            if (this.customSymbolLineWidth)
            {
                symbolLineProps.LineColor = this.SymbolLineColor;
            }
            // The changes below go to the symbol's own objects and stay on them after the brush is
            // built.
            for (int j = 0; j < this.symbol.Count; j++)
            {
                V2DObject obj = this.symbol[j];
                // Objects with their own fill keep it, and only its back colour is set to the
                // symbol fill colour.
                if (obj.FillProps == null)
                {
                    obj.FillProps = symbolFillProps;
                }
                else
                {
                    obj.FillProps.BackColor = this.SymbolFillColor;
                }
                if (obj.LineProps == null)
                {
                    obj.LineProps = symbolLineProps;
                }
                else
                {
                    // Existing line settings keep their colour unless customSymbolLineColor is
                    // set. Drawing as selected then uses the caller's colour.
                    if (this.customSymbolLineColor)
                    {
                        obj.LineProps.LineColor = drawSelected ? curFillColor : this.SymbolLineColor;
                    }
                    // Objects that already had line settings get square caps, while those given
                    // the shared settings get round caps.
                    obj.LineProps.EndCap = System.Drawing.Drawing2D.LineCap.Square;
                    if (this.customSymbolLineWidth)
                    {
                        obj.LineProps.Width = this.symbolLineWidth;
                    }
                }
            }
            // When drawing as selected, the selection draw colour is used with its own alpha.
            // Otherwise the symbol fill colour is used with the fill transparency applied.
            Color fillColor = drawSelected ? Color.FromArgb(Application.Settings.Selection.DrawSelectionColor.A, Application.Settings.Selection.DrawSelectionColor) : this.DrawSymbolFillColor;
            // A tile with a zero side cannot be rendered, so an empty 16 by 16 bitmap is used
            // instead, which yields an empty pattern.
            Image bitmap = (bitmapWidth > 0) && (bitmapHeight > 0) ? viewMap.ViewMan2D.DrawObjectsToHatchStyle(this.symbol, bitmapWidth, bitmapHeight, fillColor, this.symbolLineWidth, dpiX, dpiY) : new Bitmap(0x10, 0x10);
            // WrapMode.Tile repeats the rendered symbol across the filled area; the caller owns
            // the returned brush.
            TextureBrush textureBrush = new TextureBrush(bitmap, WrapMode.Tile);
            bitmap.Dispose();
            return textureBrush;
        }

        /// <summary>
        /// Goes through the copy constructor, so the clone gets its own symbol list, vectors and
        /// transform.
        /// </summary>
        public override object Clone()
        {
            return new HatchFillProperties(this);
        }

        /// <summary>
        /// Every key written here has to match a case in the serialization constructor, including
        /// the two lower-case ones.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Set before the base call so the base serialization runs with the current version.
            base.DataVersion = CurrentClassVersion;
            base.GetObjectData(info, context);
            info.AddValue("TextureDimensions", this.textureDimensions);
            info.AddValue("Symbol", this.symbol);
            info.AddValue("SymbolPath", this.symbolPath);
            info.AddValue("Rotation", this.rotation);
            info.AddValue("KeepImageAspectRatio", this.keepImageAspectRatio);
            info.AddValue("KeepSymbolAspectRatio", this.keepSymbolAspectRatio);
            info.AddValue("SymbolDimensions", this.symbolDimensions);
            info.AddValue("SymbolLineColor", this.symbolLineColor);
            info.AddValue("SymbolFillColor", this.symbolFillColor);
            info.AddValue("SymbolAsHatchure", this.symbolAsHatchure);
            info.AddValue("ImageAsHatchure", this.imageAsHatchure);
            info.AddValue("UserTextureRotation", this.userTextureRotation);
            info.AddValue("UserSymbolRotation", this.userSymbolRotation);
            info.AddValue("SymbolLineWidth", this.symbolLineWidth);
            info.AddValue("CustomSymbolLineWidth", this.customSymbolLineWidth);
            info.AddValue("CustomSymbolLineColor", this.customSymbolLineColor);
            info.AddValue("autoScaleWidth", this.autoScaleWidth);
            info.AddValue("showSymbolInSectionView", this.showSymbolInSectionView);
        }

        /// <summary>
        /// Returns 1.0 when no symbol is loaded.
        /// </summary>
        public double GetSymbolAspectRatio()
        {
            double ratio = 1.0;
            if (this.symbol != null)
            {
                V2DBoundingBox boundingBox = this.symbol.GetBoundingBox();
                // A box 4 wide and 2 high gives 2.0. A height of 0 gives infinity, or NaN when the
                // width is 0 too.
                ratio = boundingBox.Width / boundingBox.Height;
            }
            return ratio;
        }

        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
        }

        /// <summary>
        /// The base defaults are read first. Returns false only when no configuration category can
        /// be obtained.
        /// </summary>
        public override bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            base.ReadDefaults(eventArgs);
            CyConfigCategory configCategory = eventArgs.ConfigCategory;
            // An embedded category is swapped for a sub-category keyed by this object and the
            // prefix index, so several embedded fills keep separate values.
            if (GlobalConfig.IsEmbeddedCategory(configCategory, this))
            {
                configCategory = GlobalConfig.CreateSubCategory(configCategory, this, eventArgs.PrefixIndex);
            }
            if (configCategory == null)
            {
                return false;
            }
            // Assigns the field directly rather than through SymbolPath, so no relative path is
            // resolved and no symbol is loaded here.
            this.symbolPath = configCategory.GetValue<string>("SymbolPath", string.Empty);
            this.keepImageAspectRatio = configCategory.GetValue<bool>("KeepImageAspectRatio", true);
            this.keepSymbolAspectRatio = configCategory.GetValue<bool>("KeepSymbolAspectRatio", true);
            this.symbolDimensions = configCategory.GetValue<Vector2>("SymbolDimensions", new Vector2(1.0, 1.0));
            this.textureDimensions = configCategory.GetValue<Vector2>("TextureDimensions", new Vector2(1.0, 1.0));
            this.symbolLineColor = configCategory.GetValue<Color>("SymbolLineColor", Color.Black);
            this.symbolFillColor = configCategory.GetValue<Color>("SymbolFillColor", Color.White);
            this.symbolAsHatchure = configCategory.GetValue<bool>("SymbolAsHatchure", true);
            this.imageAsHatchure = configCategory.GetValue<bool>("ImageAsHatchure", false);
            this.userTextureRotation = configCategory.GetValue<double>("UserTextureRotation", 0.0);
            this.userSymbolRotation = configCategory.GetValue<double>("UserSymbolRotation", 0.0);
            // The fallbacks here do not all match the constructors. Line width falls back to 0.25,
            // not 0.13, and both custom flags fall back to false, not true.
            this.symbolLineWidth = configCategory.GetValue<float>("SymbolLineWidth", 0.25f);
            this.customSymbolLineWidth = configCategory.GetValue<bool>("CustomSymbolLineWidth", false);
            this.customSymbolLineColor = configCategory.GetValue<bool>("CustomSymbolLineColor", false);
            this.autoScaleWidth = configCategory.GetValue<double>("autoScaleWidth", 0.0);
            this.showSymbolInSectionView = configCategory.GetValue<bool>("showSymbolInSectionView", false);
            return true;
        }

        /// <summary>
        /// Uses the same category choice as ReadDefaults, so values written here are found there
        /// again.
        /// </summary>
        public override bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory configCategory = eventArgs.ConfigCategory;
            if (GlobalConfig.IsEmbeddedCategory(configCategory, this))
            {
                configCategory = GlobalConfig.CreateSubCategory(configCategory, this, eventArgs.PrefixIndex);
            }
            if (configCategory == null)
            {
                return false;
            }
            configCategory.SetValue("KeepImageAspectRatio", this.keepImageAspectRatio);
            configCategory.SetValue("KeepSymbolAspectRatio", this.keepSymbolAspectRatio);
            configCategory.SetValue("SymbolDimensions", this.symbolDimensions);
            configCategory.SetValue("TextureDimensions", this.textureDimensions);
            configCategory.SetValue("SymbolLineColor", this.symbolLineColor);
            configCategory.SetValue("SymbolFillColor", this.symbolFillColor);
            configCategory.SetValue("SymbolAsHatchure", this.symbolAsHatchure);
            configCategory.SetValue("ImageAsHatchure", this.imageAsHatchure);
            configCategory.SetValue("UserTextureRotation", this.userTextureRotation);
            configCategory.SetValue("UserSymbolRotation", this.userSymbolRotation);
            configCategory.SetValue("SymbolLineWidth", this.symbolLineWidth);
            configCategory.SetValue("CustomSymbolLineWidth", this.customSymbolLineWidth);
            configCategory.SetValue("CustomSymbolLineColor", this.customSymbolLineColor);
            configCategory.SetValue("autoScaleWidth", this.autoScaleWidth);
            configCategory.SetValue("showSymbolInSectionView", this.showSymbolInSectionView);
            // The base defaults are written last, and their result is this method's result.
            return base.WriteDefaults(eventArgs);
        }

        /// <summary>
        /// Positions a brush from CreateBrush for one drawing rectangle. CrossHatch goes to the
        /// base class, and any brush that is not a TextureBrush is left as it is.
        /// </summary>
        public void TransformBrush(Brush brush, Rectangle drawingRect, ViewMap2D viewMap, Point maxYPoint)
        {
            if (base.FillStyle == FillStyle.CrossHatch)
            {
                base.TransformBrush(brush, drawingRect);
            }
            else
            {
                TextureBrush textureBrush = brush as TextureBrush;
                if (textureBrush != null)
                {
                    if (base.FillStyle == FillStyle.Image)
                    {
                        Vector2 vcBottom = viewMap.DCtoViewManC(new Point(drawingRect.Bottom, 0));
                        Vector2 vcTop = viewMap.DCtoViewManC(new Point(drawingRect.Top, 0));
                        // The extent of the drawing rectangle in view-manager units, used to turn
                        // model sizes into pixels below.
                        double viewHeight = Math.Abs(vcBottom.x - vcTop.x);
                        // Pixels per model unit. For example, 200 px over 4 units gives 50. The
                        // value keeps its fraction, and a viewHeight of 0 gives infinity.
                        double pixelsPerUnit = ((double) drawingRect.Height) / viewHeight;
                        Matrix matrix = new Matrix();
                        if (!base.ZoomImage)
                        {
                            textureBrush.Transform.Scale((float) this.textureDimensions.x, (float) this.textureDimensions.x);
                        }
                        // Rotation is held in radians. Negative angles are moved into range: -30
                        // degrees becomes 330, and -400 becomes -40 and then 40 through Math.Abs.
                        float angle = (float) Util.RadiansToDegrees(this.UserTextureRotation);
                        angle = Math.Abs((angle < 0f) ? (360f + angle) : angle);
                        if (base.FillStyle == FillStyle.Image)
                        {
                            float scaleY;
                            float scaleX;
                            // Zoomed images are stretched to the rectangle. A 200-pixel-high
                            // rectangle over a 100-pixel image gives a scale of 2, and Util.Max
                            // keeps an empty rectangle from giving a zero scale.
                            if (base.ZoomImage)
                            {
                                scaleY = ((float) Util.Max(1, drawingRect.Height)) / ((float) textureBrush.Image.Height);
                                scaleX = ((float) Util.Max(1, drawingRect.Width)) / ((float) textureBrush.Image.Width);
                            }
                            else
                            {
                                // Sets the image to cover TextureDimensions model units. A
                                // 100-pixel image over 4 units is 25 pixels per unit, so at 50
                                // screen pixels per unit the scale is 2.
                                scaleY = ((float) pixelsPerUnit) / (((float) base.Image.Height) / (float) this.TextureDimensions.y);
                                scaleX = ((float) pixelsPerUnit) / (((float) base.Image.Width) / (float) this.TextureDimensions.x);
                            }
                            matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
                            // As a hatchure, the pattern is pinned to the world origin in device
                            // coordinates, so it stays fixed to the drawing rather than moving
                            // with the shape.
                            if (this.imageAsHatchure)
                            {
                                Point point = viewMap.WCtoDC(Vector3.zeroVector);
                                matrix.Translate((float) point.X, (float) point.Y, MatrixOrder.Append);
                            }
                            else
                            {
                                // A free-standing image also takes the object's rotation, and is
                                // anchored at the rectangle's top-left corner.
                                angle += (float) Util.RadiansToDegrees(this.Rotation);
                                matrix.Translate((float) drawingRect.Left, (float) drawingRect.Top, MatrixOrder.Append);
                                // Moves the anchor across to the maxYPoint column. With Left 100
                                // and maxYPoint.X 130, the two translations give 100 + 30 = 130.
                                int offsetX = maxYPoint.X - drawingRect.Left;
                                matrix.Translate((float) offsetX, 0f, MatrixOrder.Append);
                            }
                            textureBrush.Transform = matrix;
                            // RotateTransform prepends by default, so the pattern turns about the
                            // anchor before the scale and translation take effect. The angle is
                            // applied negated.
                            textureBrush.RotateTransform(-angle);
                        }
                    }
                    else
                    {
                        // No scaling is applied to symbol brushes, because CreateBrush already
                        // rendered the tile at screen resolution.
                        float symbolAngle = (float) Util.RadiansToDegrees(this.UserSymbolRotation);
                        symbolAngle = Math.Abs((symbolAngle < 0f) ? (360f + symbolAngle) : symbolAngle);
                        Matrix symbolMatrix = new Matrix();
                        // Same anchoring rule as for images: world origin as a hatchure, otherwise
                        // maxYPoint plus the object's rotation.
                        if (this.symbolAsHatchure)
                        {
                            Point origin = viewMap.WCtoDC(Vector3.zeroVector);
                            symbolMatrix.Translate((float) origin.X, (float) origin.Y, MatrixOrder.Append);
                        }
                        else
                        {
                            symbolAngle += (float) Util.RadiansToDegrees(this.Rotation);
                            symbolMatrix.Translate((float) maxYPoint.X, (float) maxYPoint.Y, MatrixOrder.Append);
                        }
                        textureBrush.Transform = symbolMatrix;
                        textureBrush.RotateTransform(-symbolAngle);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the copy constructor and CopyValuesTo. The destination must already hold its
        /// two dimension vectors, since values are copied into them.
        /// </summary>
        private void CopyFieldsTo(HatchFillProperties props)
        {
            // The destination gets its own V2DObjectList built from the source, or null when the
            // source has no symbol.
            props.symbol = (this.symbol != null) ? new V2DObjectList(this.symbol) : null;
            props.symbolPath = this.symbolPath;
            props.keepSymbolAspectRatio = this.keepSymbolAspectRatio;
            props.symbolDimensions.CopyValuesFrom(this.symbolDimensions);
            props.symbolFillColor = this.symbolFillColor;
            props.symbolLineColor = this.symbolLineColor;
            props.symbolAsHatchure = this.symbolAsHatchure;
            props.userSymbolRotation = this.userSymbolRotation;
            props.symbolLineWidth = this.symbolLineWidth;
            props.customSymbolLineWidth = this.customSymbolLineWidth;
            props.textureDimensions.CopyValuesFrom(this.textureDimensions);
            props.rotation = this.rotation;
            props.keepImageAspectRatio = this.keepImageAspectRatio;
            props.imageAsHatchure = this.imageAsHatchure;
            props.userTextureRotation = this.userTextureRotation;
            props.autoScaleWidth = this.autoScaleWidth;
            props.userSymbolRotation = this.userSymbolRotation;
            props.showSymbolInSectionView = this.showSymbolInSectionView;
            props.customSymbolLineColor = this.customSymbolLineColor;
            // The transform is copied only when the source has one. When the source has none, the
            // destination keeps whatever transform it had.
            if (this.transform != null)
            {
                if (props.transform == null)
                {
                    props.transform = new Transform3D(this.transform);
                }
                else
                {
                    props.transform.CopyValuesFrom(this.transform);
                }
            }
        }

        /// <summary>
        /// Called on every symbol brush creation. It rebuilds the stored symbol at SymbolDimensions
        /// size and places it in view-manager coordinates.
        /// </summary>
        private void FitSymbolToView(ViewMan2D viewman)
        {
            BBox2 boundingBox = this.symbol.GetBoundingBox();
            // Centring at the origin first means the resizing below works about the symbol's
            // centre, and repeated calls start from the same place.
            this.symbol.Translate(-boundingBox.GetCenter());
            // The symbol is wrapped in a temporary BSymbol whose width and height are set from
            // SymbolDimensions. ApplyDataToObject then produces the resized objects that replace
            // the stored list.
            BSymbol sizedSymbol = new BSymbol(null, this.symbol, this.SymbolPath, null);
            sizedSymbol.Props.Width = this.SymbolDimensions.x;
            sizedSymbol.Props.Height = this.SymbolDimensions.y;
            sizedSymbol.ApplyDataToObject(sizedSymbol.Props, null);
            boundingBox = this.symbol.GetBoundingBox();
            this.symbol = sizedSymbol.V2DObjects;
            boundingBox = this.symbol.GetBoundingBox();
            Vector3 S = new Vector3();
            Vector3 T = new Vector3();
            Vector3 R = new Vector3();
            Vector3 shear = new Vector3();
            // Only the scale factors in S and the translation in T are used below, and the
            // temporary BSymbol is disposed once they are extracted.
            Matrix4.Decompose(sizedSymbol.Transformation.Matrix, S, T, R, shear);
            sizedSymbol.Dispose();
            Vector3 translation = new Vector3();
            translation.Translate(T);
            // The translation is converted from world to view-manager coordinates, so it matches
            // the coordinates the symbol is drawn in.
            Vector3 viewPosition = viewman.WCtoViewManC(translation);
            // Builds scaling followed by translation and applies both to the new symbol objects.
            Matrix4 transformMatrix = Matrix4.Scaling(S.x, S.y, S.z);
            transformMatrix.PostTranslate(viewPosition);
            this.symbol.Transform(transformMatrix);
        }
    }
}
