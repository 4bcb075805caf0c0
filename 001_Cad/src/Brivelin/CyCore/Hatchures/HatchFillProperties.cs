using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Graphics2D;
using Brivelin.CyCore.V2D;
using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.Configuration;
using Brivelin.CyUtil.Data;
using Brivelin.CyUtil;
using Brivelin.CyUtil.IO;
using Brivelin.CyVisu;

namespace Brivelin.CyCore.Hatchures
{
    /// <summary>
    /// Represents hatch fill properties of a section.
    /// </summary>
    [Serializable]
    [ClassVersion(27)]
    public class HatchFillProperties : FillProperties
    {
        #region members

        /// <summary>
        /// Holds the loaded symbol geometry; it is replaced, not just moved, each time a symbol
        /// brush is built, because ScaleSymbolToAspectRatio stores the scaled copy here.
        /// </summary>
        private V2DObjectList m_symbolList;
        private string m_symbolPath;
        private Color m_symbolLineColor;
        private Color m_symbolFillColor;
        private bool m_symbolAsHatchure;
        private float m_symbolLineWidth;
        private double m_userSymbolRotation;
        private Transform3D m_objectCutTransform;
        private double m_rotation;
        private bool m_imageAsHatchure;
        private double m_userTextureRotation;
        private double m_autoScaleWidth;
        private bool m_showSymbolInSectionView;
        private bool m_customSymbolLineWidth = true;
        private bool m_customSymbolLineColor = true;
        private bool m_keepSymbolAspectRatio = true;
        /// <summary>
        /// Symbol and texture sizes start at 1 x 1 and are never null after construction; SetTo
        /// copies into the existing vectors, so it relies on the target's vectors being present.
        /// </summary>
        private Vector2 m_symbolDimensions = new Vector2(1.0, 1.0);
        private Vector2 m_textureDimensions = new Vector2(1.0, 1.0);
        private bool m_keepImageAspectRatio = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HatchFillProperties"/> class.
        /// </summary>
        public HatchFillProperties()
            : this(FillStyle.None, Color.Black)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HatchFillProperties"/> class.
        /// </summary>
        /// <param name="fillStyle">The fill style.</param>
        /// <param name="fillColor">The fill color.</param>
        public HatchFillProperties(FillStyle fillStyle, Color fillColor)
            : this(fillStyle, fillColor, HatchStyle.BackwardDiagonal)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HatchFillProperties"/> class.
        /// </summary>
        /// <param name="fillStyle">The fill style.</param>
        /// <param name="fillColor">The fill color.</param>
        /// <param name="hatchStyle">The hatch style.</param>
        public HatchFillProperties(FillStyle fillStyle, Color fillColor, HatchStyle hatchStyle)
            : base(fillStyle, fillColor, hatchStyle)
        {
            // These three symbol values are set here rather than in field initializers; the
            // deserialization constructor repeats them so that streams lacking the keys still get
            // black lines, white fill and a width of 0.13.
            m_symbolLineColor = Color.Black;
            m_symbolFillColor = Color.White;
            m_symbolLineWidth = 0.13f;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HatchFillProperties"/> class.
        /// </summary>
        /// <param name="fillProps">The fill props.</param>
        /// <exception cref="CyUtil.BaseArgumentNullException"><paramref name="fillProps"/> is a null reference.</exception>
        public HatchFillProperties(HatchFillProperties fillProps)
            : base(fillProps)
        {
            // The base constructor has already run with fillProps by the time this check happens,
            // so a null argument may fail in the base before this exception is reached.
            if (fillProps == null)
                throw new BaseArgumentNullException("fillProps");
            // Copies the symbol and texture fields from the source into this new instance; SetTo
            // writes into its argument, so the direction is source to target.
            fillProps.SetTo(this);
        }

        /// <summary>
        /// Deserializes the specified instance using the <see cref="SerializationInfo"/> and the <see cref="StreamingContext"/>.
        /// </summary>
        /// <param name="info">The info to use.</param>
        /// <param name="context">The context to use.</param>
        protected HatchFillProperties(SerializationInfo info, StreamingContext context)
            :base(info, context)
        {
            m_symbolLineColor = Color.Black;
            m_symbolFillColor = Color.White;
            m_symbolLineWidth = 0.13f;

            // set deserialized values to fields
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            string s;
            // Walks the stored entries rather than reading keys directly, so a key missing from an
            // older stream keeps its default instead of throwing. Unknown keys are ignored.
            while (enumerator.MoveNext())
            {
                s = enumerator.Name;
                switch (s)
                {
                    case "Symbol":
                        m_symbolList = (V2DObjectList)info.GetValue("Symbol", typeof(V2DObjectList));
                        break;
                    case "SymbolPath":
                        m_symbolPath = (string)info.GetValue("SymbolPath", typeof(string));
                        break;
                    case "KeepSymbolAspectRatio":
                        m_keepSymbolAspectRatio = info.GetBoolean("KeepSymbolAspectRatio");
                        break;
                    case "SymbolLineColor":
                        m_symbolLineColor = (Color)info.GetValue("SymbolLineColor", typeof(Color));
                        break;
                    case "SymbolFillColor":
                        m_symbolFillColor = (Color)info.GetValue("SymbolFillColor", typeof(Color));
                        break;
                    case "SymbolAsHatchure":
                        m_symbolAsHatchure = info.GetBoolean("SymbolAsHatchure");
                        break;
                    case "UserSymbolRotation":
                        m_userSymbolRotation = info.GetDouble("UserSymbolRotation");
                        break;
                    case "SymbolDimensions":
                        // With "as", a stored value of another type becomes null here instead of
                        // throwing.
                        m_symbolDimensions = info.GetValue("SymbolDimensions", typeof(Vector2)) as Vector2;
                        break;
                    case "CustomSymbolLineWidth":
                        m_customSymbolLineWidth = info.GetBoolean("CustomSymbolLineWidth");
                        break;
                    case "CustomSymbolLineColor":
                        m_customSymbolLineColor = info.GetBoolean("CustomSymbolLineColor");
                        break;
                    case "SymbolLineWidth":
                        m_symbolLineWidth = info.GetSingle("SymbolLineWidth");
                        break;
                    case "TextureDimensions":
                        m_textureDimensions = info.GetValue("TextureDimensions", typeof(Vector2)) as Vector2;
                        break;
                    case "Rotation":
                        m_rotation = info.GetDouble("Rotation");
                        break;
                    case "KeepImageAspectRatio":
                        m_keepImageAspectRatio = info.GetBoolean("KeepImageAspectRatio");
                        break;
                    case "ImageAsHatchure":
                        m_imageAsHatchure = info.GetBoolean("ImageAsHatchure");
                        break;
                    case "UserTextureRotation":
                        m_userTextureRotation = info.GetDouble("UserTextureRotation");
                        break;
                    case "autoScaleWidth":
                        m_autoScaleWidth = info.GetDouble("autoScaleWidth");
                        break;
                    case "showSymbolInSectionView":
                        m_showSymbolInSectionView = info.GetBoolean("showSymbolInSectionView");
                        break;
                } // switch
            } // while
        } // HatchFillProperties(..)

        /// <summary>
        /// Initializes a new instance of the <see cref="HatchFillProperties"/> class.
        /// </summary>
        /// <param name="fillProps">The fill properties to use.</param>
        public HatchFillProperties(FillProperties fillProps)
        {
            // Only the base values are copied from a plain FillProperties; the symbol and texture
            // fields keep their field defaults.
            fillProps.CopyValuesTo(this);
            // If the source had an image path but no loaded image, this reloads it the same way a
            // finished deserialization would.
            if (Image == null && ImagePath != null)
                OnDeserialization(null);
            // Symbol line width is not set here, so it stays 0 on this path, unlike the other
            // constructors that set 0.13.
            m_symbolFillColor = Color.White;
            m_symbolLineColor = Color.Black;
        } // HatchFillProperties

        #endregion

        #region Static members

        /// <summary>
        /// Represents an empty state.
        /// </summary>
        public static readonly HatchFillProperties Empty = new HatchFillProperties();
        /// <summary>
        /// Represents the default state.
        /// </summary>
        public static readonly HatchFillProperties Default = new HatchFillProperties(FillStyle.Solid, Color.White);
        /// <summary>
        /// Represents the default state (black).
        /// </summary>
        public static readonly HatchFillProperties DefaultBlack = new HatchFillProperties(FillStyle.Solid, Color.Black);
        /// <summary>
        /// Represents a hatch (black).
        /// </summary>
        public static readonly HatchFillProperties DefaultHatch = new HatchFillProperties(FillStyle.Hatch, Color.Black);

        #endregion

        #region Overridden members of FillProperties

        /// <summary>
        /// Creates the brush object.
        /// </summary>
        /// <returns></returns>
        /// <remarks>In fill style <b>Hatch</b> current draw color and document is needed. 
        /// If <see cref="Rectangle.Empty"/> the whole scene is changed.</remarks>
        public override Brush CreateBrush()
        {
            return CreateBrush(Rectangle.Empty, DrawFillColor, 0.0);
        }

        /// <summary>
        /// Creates the brush object.
        /// </summary>
        /// <param name="rect">The <see cref="Rectangle"/> to compute. If <see cref="Rectangle.Empty"/>
        /// the whole scene is changed.</param>
        /// <returns></returns>
        /// <remarks>In fill style <b>Hatch</b> current draw color is needed.</remarks>
        public override Brush CreateBrush(Rectangle rect)
        {
            return CreateBrush(rect, DrawFillColor, 0.0);
        }

        /// <summary>
        /// Creates the brush object.
        /// </summary>
        /// <param name="rect">The <see cref="Rectangle"/> to compute. If <see cref="Rectangle.Empty"/>
        /// the whole scene is changed.</param>
        /// <param name="curFillColor">Current fill color</param>
        /// <param name="penWidth">Width of the pen used for drawing. Controls granularity of texture</param>
        /// <returns>New brush object or <see cref="SystemBrushes.Control"/> if <paramref name="rect"/> and Document.Rect is empty or <see cref="System.Drawing.SystemBrushes.Control"/> for a <b>Image</b> fill style when no image is loaded (or loaded image is not found).</returns>
        /// <remarks>In fill style <b>Hatch</b> current draw color and document is needed.</remarks>
        public Brush CreateBrush(Rectangle rect, Color curFillColor, double penWidth)
        {
            // Only the symbol style needs the view, so the active 2D view map at 96 x 96 dpi is
            // used; every other style goes to the base brush.
            if (FillStyle == FillStyle.Symbol)
                return CreateBrush(rect, curFillColor, Application.ActiveViewMap as ViewMap2D, penWidth, 96f, 96f);
            return base.CreateBrush(rect, curFillColor);
        } // CreateBrush

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the symbol path.
        /// </summary>
        /// <value>The symbol path.</value>
        /// <remarks>The default value is <see cref="string.Empty"/>.</remarks>
        public string SymbolPath
        {
            get
            {
                return m_symbolPath;
            }
            set
            {
                // The raw value is stored first, so if no symbol file type is registered the path
                // is kept as given and no symbol is loaded.
                m_symbolPath = value;
                IORegister reg = IOManager.IORegistry[CyFileType.CyCoreSymbol];
                if (reg == null)
                    return;
                // A relative path is resolved against the registered default symbol folders before
                // the loader is chosen by extension.
                if (PathListItem.IsRelativePath(value))
                    m_symbolPath = reg.DefaultPaths.GetAbsolutePath(m_symbolPath);
                else
                    m_symbolPath = value;
                IGraphics2DLoader loader = reg.FindLoaderByExtension(m_symbolPath) as IGraphics2DLoader;
                if (loader != null)
                {
                    // A failed load leaves the symbol list null and the old dimensions unchanged;
                    // a success overwrites the dimensions with the symbol's bounding box size.
                    m_symbolList = loader.Load(m_symbolPath);
                    if (m_symbolList != null)
                    {
                        BBox2 box = m_symbolList.GetBoundingBox();
                        m_symbolDimensions.x = box.Width;
                        m_symbolDimensions.y = box.Height;
                    }
                }
            }
        } // SymbolPath

        /// <summary>
        /// Gets or sets the symbol.
        /// </summary>
        /// <value>The symbol.</value>
        public V2DObjectList Symbol
        {
            get
            {
                return m_symbolList;
            }
            set
            {
                m_symbolList = value;
            }
        }

        /// <summary>
        /// Gets or sets the symbol dimensions.
        /// </summary>
        /// <value>The symbol dimensions.</value>
        /// <remarks>Is in mm.</remarks>
        public Vector2 SymbolDimensions
        {
            get
            {
                return m_symbolDimensions;
            }
            set
            {
                m_symbolDimensions = value;
            }
        }

        /// <summary>
        /// Gets or sets the texture dimensions.
        /// </summary>
        /// <value>The texture dimensions.</value>
        /// <remarks>Is in mm.</remarks>
        public Vector2 TextureDimensions
        {
            get
            {
                return m_textureDimensions;
            }
            set
            {
                m_textureDimensions = value;
            }
        }

        /// <summary>
        /// Gets or sets the rotation of the hatch.
        /// </summary>
        /// <value>The rotation.</value>
        /// <remarks>The default value is 0.0.</remarks>
        public double Rotation
        {
            get
            {
                return m_rotation;
            }
            set
            {
                m_rotation = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether keep image aspect ratio for the manual data set.
        /// </summary>
        /// <value>
        /// <c>true</c> if keep image aspect ratio; otherwise, <c>false</c>.
        /// </value>
        public bool KeepImageAspectRatio
        {
            get
            {
                return m_keepImageAspectRatio;
            }
            set
            {
                m_keepImageAspectRatio = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether keep symbol aspect ratio for the manual data set.
        /// </summary>
        /// <value>
        /// <c>true</c> if keep symbol aspect ratio; otherwise, <c>false</c>.
        /// </value>
        public bool KeepSymbolAspectRatio
        {
            get
            {
                return m_keepSymbolAspectRatio;
            }
            set
            {
                m_keepSymbolAspectRatio = value;
            }
        }

        /// <summary>
        /// Gets or sets the symbol line color.
        /// </summary>
        /// <value>The color of the symbol line.</value>
        public Color SymbolLineColor
        {
            get
            {
                return m_symbolLineColor;
            }
            set
            {
                m_symbolLineColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the symbol fill color.
        /// </summary>
        /// <value>The color of the symbol fill.</value>
        public Color SymbolFillColor
        {
            get
            {
                return m_symbolFillColor;
            }
            set
            {
                m_symbolFillColor = value;
            }
        }

        /// <summary>
        /// Gets the symbol fill color depending on transparency.
        /// </summary>
        /// <value>The color of the symbol fill.</value>
        public Color DrawSymbolFillColor
        {
            get
            {
                // Transparency is taken as 0 to 1 here; for example 0.25 gives alpha (int)(255 -
                // 63.75) = 191.
                return Color.FromArgb((int)(255 - Transparency * 255), m_symbolFillColor);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether symbol will be used as a hatchure.
        /// </summary>
        /// <value>
        /// <c>true</c> if symbol will be used as a hatchure; otherwise, <c>false</c>.
        /// </value>
        public bool SymbolAsHatchure
        {
            get
            {
                return m_symbolAsHatchure;
            }
            set
            {
                m_symbolAsHatchure = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether image will be used as a hatchure.
        /// </summary>
        /// <value>
        /// <c>true</c> if image will be used as a hatchure; otherwise, <c>false</c>.
        /// </value>
        public bool ImageAsHatchure
        {
            get
            {
                return m_imageAsHatchure;
            }
            set
            {
                m_imageAsHatchure = value;
            }
        }

        /// <summary>
        /// Gets or sets the user texture rotation (in Degree).
        /// </summary>
        /// <value>The user texture rotation.</value>
        public double UserTextureRotation
        {
            get
            {
                return m_userTextureRotation;
            }
            set
            {
                m_userTextureRotation = value;
            }
        }

        /// <summary>
        /// Gets or sets the user symbol rotation (in Degree).
        /// </summary>
        /// <value>The user texture rotation.</value>
        public double UserSymbolRotation
        {
            get
            {
                return m_userSymbolRotation;
            }
            set
            {
                m_userSymbolRotation = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the symbol line (in millimeters).
        /// </summary>
        /// <value>The width of the symbol line.</value>
        public float SymbolLineWidth
        {
            get
            {
                return m_symbolLineWidth;
            }
            set
            {
                m_symbolLineWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether use custom symbol line width.
        /// </summary>
        /// <value>
        /// <c>true</c> if use custom symbol line width; otherwise, <c>false</c>.
        /// </value>
        public bool CustomSymbolLineWidth
        {
            get
            {
                return m_customSymbolLineWidth;
            }
            set
            {
                m_customSymbolLineWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether use custom symbol line color.
        /// </summary>
        /// <value>
        /// <c>true</c> if use custom symbol line color; otherwise, <c>false</c>.
        /// </value>
        public bool CustomSymbolLineColor
        {
            get
            {
                return m_customSymbolLineColor;
            }
            set
            {
                m_customSymbolLineColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the auto scale.
        /// </summary>
        /// <value>
        /// The width of the auto scale.
        /// </value>
        public double AutoScaleWidth
        {
            get
            {
                return m_autoScaleWidth;
            }
            set
            {
                m_autoScaleWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show symbol in section view (closed view).
        /// </summary>
        /// <value>
        /// <c>true</c> if show symbol in section view; otherwise, <c>false</c>.
        /// </value>
        public bool ShowSymbolInSectionView
        {
            get
            {
                return m_showSymbolInSectionView;
            }
            set
            {
                m_showSymbolInSectionView = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Copy all object data to the destination object.
        /// </summary>
        /// <param name="fillProps">The target object. It will be initialized.</param>
        private void SetTo(HatchFillProperties fillProps)
        {
            // The symbol list gets its own copy, so changes to one instance's geometry do not
            // reach the other.
            fillProps.m_symbolList = m_symbolList != null ? new V2DObjectList(m_symbolList) : null;
            fillProps.m_symbolPath = m_symbolPath;
            fillProps.m_keepSymbolAspectRatio = m_keepSymbolAspectRatio;
            fillProps.m_symbolDimensions.CopyValuesFrom(m_symbolDimensions);
            fillProps.m_symbolFillColor = m_symbolFillColor;
            fillProps.m_symbolLineColor = m_symbolLineColor;
            fillProps.m_symbolAsHatchure = m_symbolAsHatchure;
            fillProps.m_userSymbolRotation = m_userSymbolRotation;
            fillProps.m_symbolLineWidth = m_symbolLineWidth;
            fillProps.m_customSymbolLineWidth = m_customSymbolLineWidth;
            fillProps.m_textureDimensions.CopyValuesFrom(m_textureDimensions);
            fillProps.m_rotation = m_rotation;
            fillProps.m_keepImageAspectRatio = m_keepImageAspectRatio;
            fillProps.m_imageAsHatchure = m_imageAsHatchure;
            fillProps.m_userTextureRotation = m_userTextureRotation;
            fillProps.m_autoScaleWidth = m_autoScaleWidth;
            fillProps.m_userSymbolRotation = m_userSymbolRotation;
            fillProps.m_showSymbolInSectionView = m_showSymbolInSectionView;
            fillProps.m_customSymbolLineColor = m_customSymbolLineColor;
            // A null transform on the source leaves the target's transform unchanged rather than
            // clearing it.
            if (m_objectCutTransform != null)
            {
                if (fillProps.m_objectCutTransform == null)
                    fillProps.m_objectCutTransform = new Transform3D(m_objectCutTransform);
                else
                    fillProps.m_objectCutTransform.CopyValuesFrom(m_objectCutTransform);
            }
        } // SetTo

        /// <summary>
        /// Centers the symbol at the origin, scales it to m_symbolDimensions through a temporary
        /// BSymbol, and then applies that scale and the translation, taken into view coordinates,
        /// to the symbol list, which is then replaced by the symbol's object list.
        /// </summary>
        private void ScaleSymbolToAspectRatio(ViewMan2D viewMan)
        {
            // Translate symbol list to it's center
            BBox2 symbolBoundingBox = m_symbolList.GetBoundingBox();
            // Translates the stored list in place, so each call changes m_symbolList itself.
            m_symbolList.Translate(-symbolBoundingBox.GetCenter());
            BSymbol symbol = new BSymbol(null, m_symbolList, m_symbolPath);
            symbol.Props.Width = m_symbolDimensions.x;
            symbol.Props.Height = m_symbolDimensions.y;
            symbol.ApplyDataToObject(symbol.Props);
            symbolBoundingBox = m_symbolList.GetBoundingBox();
            m_symbolList = symbol.V2DObjects;
            symbolBoundingBox = m_symbolList.GetBoundingBox();
            Vector3 scale = new Vector3();
            Vector3 translate = new Vector3();
            Vector3 temp1 = new Vector3();
            Vector3 temp2 = new Vector3();
            // Only the scale and translation parts of the symbol transform are used; the other two
            // parts are discarded.
            Matrix4.Decompose(symbol.Transformation.Matrix, scale, translate, temp1, temp2);
            symbol.Dispose();
            Vector3 translateWC = new Vector3();
            translateWC.Translate(translate);
            Vector3 translateVMC = viewMan.WCtoViewManC(translateWC);
            Matrix4 transformation = Matrix4.Scaling(scale.x, scale.y, scale.z);
            transformation.PostTranslate(translateVMC);
            m_symbolList.Transform(transformation);
        } // ScaleSymbolToAspectRatio

        /// <summary>
        /// Creates the brush object.
        /// </summary>
        /// <param name="rect">The <see cref="Rectangle"/> to compute. If <see cref="Rectangle.Empty"/>
        /// the whole scene is changed.</param>
        /// <param name="curFillColor">Current fill color</param>
        /// <param name="viewMap">The view map.</param>
        /// <param name="penWidth">The width of the pen (in mm).</param>
        /// <param name="dpiX">The dpi x.</param>
        /// <param name="dpiY">The dpi y.</param>
        /// <param name="drawSelected">If <c>true</c> draw with selection properties.</param>
        /// <returns>New brush object or <see cref="SystemBrushes.Control"/> if <paramref name="rect"/> and Document.Rect is empty or <see cref="System.Drawing.SystemBrushes.Control"/> for a <b>Image</b> fill style when no image is loaded (or loaded image is not found).</returns>
        /// <remarks>In fill style <b>Hatch</b> current draw color and document is needed.</remarks>
        public Brush CreateBrush(Rectangle rect, Color curFillColor, ViewMap2D viewMap, double penWidth, float dpiX, float dpiY, bool drawSelected = false)
        {
            // A symbol brush needs both loaded geometry and a path; without either, or without any
            // 2D view, a transparent brush comes back instead of throwing.
            if (FillStyle == FillStyle.Symbol)
            {
                if (m_symbolList == null || string.IsNullOrEmpty(SymbolPath))
                    return Brushes.Transparent;
                if (viewMap == null)
                    viewMap = Application.ActiveViewMap as ViewMap2D;
                if (viewMap == null)
                    return Brushes.Transparent;

                // create symbol list with aspect ration according to symbol dimensions and view
                ScaleSymbolToAspectRatio(viewMap.ViewMan2D);

                // convert symbol dimensions to device pixels
                BBox2 symbolBB = m_symbolList.GetBoundingBox();
                Point p1 = viewMap.ViewManCtoDC(symbolBB.min);
                Point p2 = viewMap.ViewManCtoDC(symbolBB.max);
                // The symbol size in device pixels sets the bitmap tile size; a zero size in
                // either direction falls back to a 16 x 16 bitmap.
                int symbolWidth = Util.Abs(p2.X - p1.X);
                int symbolHeight = Util.Abs(p2.Y - p1.Y);

                HatchFillProperties symFillProps = new HatchFillProperties();
                symFillProps.BackColor = m_symbolFillColor;
                symFillProps.FillColor = m_symbolLineColor;
                LineProperties symLineProps = new LineProperties();
                symLineProps.EndCap = LineCap.Round;
                // When the requested fill color equals the selection color, lines draw in it so
                // the symbol shows as selected; the custom color set just below overrides this.
                symLineProps.LineColor = Application.Settings.Selection.SelectionColor == curFillColor ? curFillColor : m_symbolLineColor;
                if (m_customSymbolLineWidth)
                    symLineProps.Width = m_symbolLineWidth;
                if (m_customSymbolLineColor)
                    symLineProps.LineColor = m_symbolLineColor;

                // set new symbol properties
                for (int i = 0; i < m_symbolList.Count; i++)
                {
                    V2DObject obj = m_symbolList[i];
                    // Objects without their own properties share these new instances; objects that
                    // have properties are changed in place, which alters the stored symbol
                    // geometry.
                    if (obj.FillProps == null)
                        obj.FillProps = symFillProps;
                    else
                        obj.FillProps.BackColor = m_symbolFillColor;
                    if (obj.LineProps == null)
                    {
                        obj.LineProps = symLineProps;
                    }
                    else
                    {
                        if (m_customSymbolLineColor)
                            obj.LineProps.LineColor = drawSelected ? curFillColor : m_symbolLineColor;
                        // The end cap differs by case: Round for objects that got the new
                        // properties, Square for objects that already had their own.
                        obj.LineProps.EndCap = LineCap.Square;
                        if (m_customSymbolLineWidth)
                            obj.LineProps.Width = m_symbolLineWidth;
                    }
                }

                // create color to draw
                Color selectionColor;
                if (drawSelected)
                    selectionColor = Color.FromArgb(Application.Settings.Selection.DrawSelectionColor.A, Application.Settings.Selection.DrawSelectionColor);
                else
                    selectionColor = DrawSymbolFillColor;

                // convert symbol to self-made bitmap
                Bitmap symbolBitmap = symbolWidth > 0 && symbolHeight > 0 ? (Bitmap)viewMap.ViewMan2D.DrawObjectsToHatchStyle(m_symbolList,
                    symbolWidth, symbolHeight, selectionColor, m_symbolLineWidth, dpiX, dpiY) : new Bitmap(16, 16);
                // The bitmap is disposed right after the brush is built, so the brush must not
                // depend on the bitmap staying alive.
                TextureBrush result = new TextureBrush(symbolBitmap, WrapMode.Tile);
                symbolBitmap.Dispose();
                return result;
            }
            return CreateBrush(rect, curFillColor, penWidth);
        } // CreateBrush

        /// <summary>
        /// Gets the AspectRatio of the <see cref="Symbol"/> if present.
        /// </summary>
        /// <returns>
        /// AspectRatio as Width/Height. If Symbol is not present or has null boundings returns 1.0 value.
        /// </returns>
        public double GetSymbolAspectRatio()
        {
            // Stays 1.0 with no symbol. A zero-height bounding box is not guarded against, so the
            // division then gives infinity or NaN.
            double result = 1.0;
            if (m_symbolList != null)
            {
                V2DBoundingBox symbolBox = m_symbolList.GetBoundingBox();
                result = symbolBox.Width / symbolBox.Height;
            }
            return result;
        }

        /// <summary>
        /// Transformes the <see cref="Brush"/>.
        /// </summary>
        /// <param name="brush">The <see cref="Brush"/> to transform.</param>
        /// <param name="drawingRect">The drawing rect of section.</param>
        /// <param name="viewMap">The view map.</param>
        /// <param name="maxYPoint">The maximum y point.</param>
        public void TransformBrush(Brush brush, Rectangle drawingRect, ViewMap2D viewMap, Point maxYPoint)
        {
            // Gradient brushes are placed by the base class; here only texture brushes are
            // positioned.
            if (FillStyle == FillStyle.Gradient)
            {
                base.TransformBrush(brush, drawingRect);
                return;
            }
            TextureBrush textureBrush = brush as TextureBrush;
            if (textureBrush != null)
            {
                // transform 'Hatch' or 'Image' style
                if (FillStyle == FillStyle.Image)
                {
                    Matrix transform = new Matrix();
                    if (!ZoomImage)
                        textureBrush.Transform.Scale((float)m_textureDimensions.x, (float)m_textureDimensions.x);
                    Vector2 p1 = viewMap.DCtoViewManC(new Point(drawingRect.Bottom, 0));
                    Vector2 p2 = viewMap.DCtoViewManC(new Point(drawingRect.Top, 0));
                    double width = Math.Abs(p1.x - p2.x);
                    float textureRectangleWidth = (float)(drawingRect.Height / width);
                    // Rotations are stored in radians and converted to degrees here. Negative
                    // values are moved into 0..360; for example -30 becomes 330.
                    float textureRotation = (float)Util.RadiansToDegrees(UserTextureRotation);
                    // workarround starts
                    textureRotation = Math.Abs(textureRotation < 0 ? 360 + textureRotation : textureRotation);
                    // workarround ends
                    if (FillStyle == FillStyle.Image)
                    {
                        float scaleHeight, scaleWidth;
                        if (ZoomImage)
                        {
                            // With ZoomImage the image is stretched over the whole drawing
                            // rectangle; Max(1, …) keeps an empty rectangle from giving a zero
                            // scale.
                            scaleHeight = ((float)Util.Max(1, drawingRect.Height)) / textureBrush.Image.Height;
                            scaleWidth = ((float)Util.Max(1, drawingRect.Width)) / textureBrush.Image.Width;
                        }
                        else
                        {
                            // Without zoom, the image is scaled so that one texture dimension unit
                            // maps to textureRectangleWidth pixels.
                            scaleHeight = textureRectangleWidth / (Image.Height / (float)m_textureDimensions.y);
                            scaleWidth = textureRectangleWidth / (Image.Width / (float)m_textureDimensions.x);
                        }

                        transform.Scale(scaleWidth, scaleHeight, MatrixOrder.Append);
                        // A hatchure texture is anchored at the world origin, so patterns in
                        // neighboring sections line up. Otherwise it is anchored to this section
                        // and also gets the section rotation.
                        if (m_imageAsHatchure)
                        {
                            // transform hatch texture to the center of world coordinate system
                            Point wc = viewMap.WCtoDC(Vector3.zeroVector);
                            transform.Translate(wc.X, wc.Y, MatrixOrder.Append);
                        }
                        else
                        {
                            textureRotation += (float)Util.RadiansToDegrees(m_rotation);
                            // transform fFill to the upper left corner of the 'drawingRect'
                            transform.Translate(drawingRect.Left, drawingRect.Top, MatrixOrder.Append);
                            // transform the drawingRect to the position of the maximum Y value in the section
                            int xTranslation = maxYPoint.X - drawingRect.Left;
                            transform.Translate(xTranslation, 0, MatrixOrder.Append);
                        }
                        // The whole transform is assigned before rotating, so the rotation applies
                        // on top of the scale and translation set above.
                        textureBrush.Transform = transform;
                        textureBrush.RotateTransform(-textureRotation);
                        return;
                    } // if
                }
                else // if
                {
                    float symbolRotation = (float)Util.RadiansToDegrees(UserSymbolRotation);
                    // workarround starts
                    symbolRotation = Math.Abs(symbolRotation < 0 ? 360 + symbolRotation : symbolRotation);
                    Matrix transform = new Matrix();
                    // As with images, a symbol hatchure is anchored at the world origin, and a
                    // non-hatchure symbol is anchored at maxYPoint with the section rotation
                    // added.
                    if (m_symbolAsHatchure)
                    {
                        // transform hatch texture to the center of world coordinate system
                        Point wc = viewMap.WCtoDC(Vector3.zeroVector);
                        transform.Translate(wc.X, wc.Y, MatrixOrder.Append);
                    }
                    else
                    {
                        symbolRotation += (float)Util.RadiansToDegrees(m_rotation);
                        // transform hatch texture to the upper left corner of the 'drawingRect'
                        transform.Translate(maxYPoint.X, maxYPoint.Y, MatrixOrder.Append);
                    }
                    textureBrush.Transform = transform;
                    textureBrush.RotateTransform(-symbolRotation);
                } // else // if
            }
        } // TransformBrush

        /// <summary>
        /// Reads the default values from the global application settings.
        /// </summary>
        /// <param name="eventArgs">The <see cref="ConfigHandlerArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        /// <exception cref="CyUtil.BaseArgumentNullException"><paramref name="eventArgs"/> is a null reference.</exception>
        public override bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            base.ReadDefaults(eventArgs);
            CyConfigCategory conf = eventArgs.ConfigCategory;
            // An embedded category is replaced by a sub-category for this object and prefix index;
            // a null result means there is nothing to read.
            if (GlobalConfig.IsEmbeddedCategory(conf, this))
                conf = GlobalConfig.CreateSubCategory(conf, this, eventArgs.PrefixIndex);
            if (conf == null)
                return false;
            // read values from configuration
            m_symbolPath = conf.GetValue("SymbolPath", string.Empty);
            m_keepImageAspectRatio = conf.GetValue("KeepImageAspectRatio", true);
            m_keepSymbolAspectRatio = conf.GetValue("KeepSymbolAspectRatio", true);
            m_symbolDimensions = conf.GetValue("SymbolDimensions", new Vector2(1, 1));
            m_textureDimensions = conf.GetValue("TextureDimensions", new Vector2(1, 1));
            m_symbolLineColor = conf.GetValue("SymbolLineColor", Color.Black);
            m_symbolFillColor = conf.GetValue("SymbolFillColor", Color.White);
            m_symbolAsHatchure = conf.GetValue("SymbolAsHatchure", true);
            m_imageAsHatchure = conf.GetValue("ImageAsHatchure", false);
            m_userTextureRotation = conf.GetValue("UserTextureRotation", 0.0);
            m_userSymbolRotation = conf.GetValue("UserSymbolRotation", 0.0);
            m_symbolLineWidth = conf.GetValue("SymbolLineWidth", 0.25f);
            m_customSymbolLineWidth = conf.GetValue("CustomSymbolLineWidth", false);
            m_customSymbolLineColor = conf.GetValue("CustomSymbolLineColor", false);
            // These two keys start in lower case; the same spelling must be kept in WriteDefaults
            // and GetObjectData.
            m_autoScaleWidth = conf.GetValue("autoScaleWidth", 0.0);
            m_showSymbolInSectionView = conf.GetValue("showSymbolInSectionView", false);
            return true;
        } // ReadDefaults

        /// <summary>
        /// Writes the default values to the global settings. Default values are only modified not created.
        /// </summary>
        /// <param name="eventArgs">The <see cref="ConfigHandlerArgs" /> instance containing the event data.</param>
        /// <returns></returns>
        /// <exception cref="CyUtil.BaseArgumentNullException"><paramref name="eventArgs" /> is a null reference.</exception>
        public override bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory conf = eventArgs.ConfigCategory;
            if (GlobalConfig.IsEmbeddedCategory(conf, this))
                conf = GlobalConfig.CreateSubCategory(conf, this, eventArgs.PrefixIndex);
            if (conf == null)
                return false;

            // SymbolPath is read by ReadDefaults but never written back here.
            conf.SetValue("KeepImageAspectRatio", m_keepImageAspectRatio);
            conf.SetValue("KeepSymbolAspectRatio", m_keepSymbolAspectRatio);
            conf.SetValue("SymbolDimensions", m_symbolDimensions);
            conf.SetValue("TextureDimensions", m_textureDimensions);
            conf.SetValue("SymbolLineColor", m_symbolLineColor);
            conf.SetValue("SymbolFillColor", m_symbolFillColor);
            conf.SetValue("SymbolAsHatchure", m_symbolAsHatchure);
            conf.SetValue("ImageAsHatchure", m_imageAsHatchure);
            conf.SetValue("UserTextureRotation", m_userTextureRotation);
            conf.SetValue("UserSymbolRotation", m_userSymbolRotation);
            conf.SetValue("SymbolLineWidth", m_symbolLineWidth);
            conf.SetValue("CustomSymbolLineWidth", m_customSymbolLineWidth);
            conf.SetValue("CustomSymbolLineColor", m_customSymbolLineColor);
            conf.SetValue("autoScaleWidth", m_autoScaleWidth);
            conf.SetValue("showSymbolInSectionView", m_showSymbolInSectionView);
            return conf.Configuration.PersistChanges();
        } // WriteDefaults

        /// <summary>
        /// Copy all object data to the destination object.
        /// </summary>
        /// <param name="destination">The target object. It will be initialized. It must be a <see cref="HatchFillProperties"/>.</param>
        /// <remarks>The property <see cref="FillProperties.KeepAspectRatioManual"/> is not copied.</remarks>
        /// <exception cref="CyUtil.BaseArgumentNullException"><paramref name="destination"/> is a null reference.</exception>
        /// <exception cref="CyUtil.BaseArgumentException"><paramref name="destination"/> has not type '<see cref="HatchFillProperties"/>'.</exception>
        public override void CopyValuesTo(CyDialogData destination)
        {
            if (destination == null)
                throw new BaseArgumentNullException("destination");
            // Copying an object onto itself is skipped, because SetTo would otherwise copy each
            // field onto itself.
            if (destination == this)
                return;
            base.CopyValuesTo(destination);
            HatchFillProperties dest = destination as HatchFillProperties;
            if (dest == null)
                throw new BaseArgumentException("Parameter has not type 'HatchFillProperties'.", "destination");
            SetTo(dest);
        } // CopyValuesTo

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The <see cref="StreamingContext"/> for this serialization (unused).</param>
        /// <remarks>Overridden here to allow for loading of images in Format2D files.</remarks>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version is set by hand before the base writes its data, so the stored version is
            // 27 whatever the attribute lookup gives.
            DataVersion = 27; // Explicit number because BinaryFormatter does not get the right attribute automatically.
            base.GetObjectData(info, context);
            info.AddValue("TextureDimensions", m_textureDimensions);
            // Rotation, AutoScaleWidth and ShowSymbolInSectionView are written here and read back
            // by the deserialization constructor.
            info.AddValue("Symbol", m_symbolList);
            info.AddValue("SymbolPath", m_symbolPath);
            info.AddValue("Rotation", m_rotation);
            info.AddValue("KeepImageAspectRatio", m_keepImageAspectRatio);
            info.AddValue("KeepSymbolAspectRatio", m_keepSymbolAspectRatio);
            info.AddValue("SymbolDimensions", m_symbolDimensions);
            info.AddValue("SymbolLineColor", m_symbolLineColor);
            info.AddValue("SymbolFillColor", m_symbolFillColor);
            info.AddValue("SymbolAsHatchure", m_symbolAsHatchure);
            info.AddValue("ImageAsHatchure", m_imageAsHatchure);
            info.AddValue("UserTextureRotation", m_userTextureRotation);
            info.AddValue("UserSymbolRotation", m_userSymbolRotation);
            info.AddValue("SymbolLineWidth", m_symbolLineWidth);
            info.AddValue("CustomSymbolLineWidth", m_customSymbolLineWidth);
            info.AddValue("CustomSymbolLineColor", m_customSymbolLineColor);
            info.AddValue("autoScaleWidth", m_autoScaleWidth);
            info.AddValue("showSymbolInSectionView", m_showSymbolInSectionView);
        } // GetObjectData

        /// <summary>
        /// Add own <see cref="CyDialogPage"/>s to the page collection using delegate 'AddPageDelegate'.
        /// </summary>
        /// <param name="args">The <see cref="CyAddPageArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        /// <remarks>Each added property page gets a reference to this data if does not have done it itself.</remarks>
        public override bool AddDialogPages(CyDialogPageArgs args)
        {
            if (args == null)
                return false;
            CyUserDialogPage page = null;
            page = new HatchFillPropertiesPage();
            page.SetDataReference(this);
            if (customText != null && customText.Length > 0)
                page.Text = customText;
            if (customListImage != null)
                page.ListImage = customListImage;
            else
                page.ListImage = CyGUI.ResourceHelper.LoadBitmap("imgFillPropertiesPage32");
            if (customTreeImage != null)
                page.TreeImage = customTreeImage;
            else
                page.TreeImage = CyGUI.ResourceHelper.LoadBitmap("imgFillPropertiesPage16");
            args.AddDialogPage(page);
            return true;
        } // AddDialogPages

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            return new HatchFillProperties(this);
        } // Clone

        /// <summary>
        /// Called after the binary deserialization of the object has been completed.
        /// </summary>
        /// <param name="sender">The object that initiated the callback. The functionality for this parameter is not currently implemented.</param>
        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
        }

        #endregion
    } // class HatchFillProperties
} // Brivelin.CyCore.Hatchures
