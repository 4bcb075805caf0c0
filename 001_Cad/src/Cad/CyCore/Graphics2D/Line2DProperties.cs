using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.V2D;
using Cad.CyCore.Collections;
using Cad.CyCore.Settings;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Errors;
using Cad.CyUtil.IO;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics2D
{
    /// <summary>
    /// <para>Implements a class container with properties for managing instances of
    /// <see cref="Cad.CyCore.Graphics2D.Line2D"/>.</para>
    /// </summary>
    [Serializable]
    [ClassVersion(Line2DProperties.SerializeVersion)]
    public class Line2DProperties: BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider, IAutoAssignable
    {
        /// <summary>
        /// This must match the ClassVersion attribute. The deserialization constructor compares
        /// DataVersion against 9 to 12 to decide which keys exist.
        /// </summary>
        private const int SerializeVersion = 13;

        /// <summary>
        /// This field is readonly, so copies go through LineProperties.CopyValuesTo and never
        /// replace the instance.
        /// </summary>
        private readonly LineProperties props;
        private double m_Length = 0;
        private bool disposed = false;
        private float lastPenWidth = 0.0f;
        private V2DObjectList m_Symbol = null;
        private string m_SymbolPath = null;
        private Vector2 m_SymbolDimensions = new Vector2(1, 1);
        private Vector2 m_SymbolOrigDimensions = new Vector2(1, 1);
        /// <summary>
        /// This is reused between draws. BuildLineFromSymbol clears and refills its points each
        /// call, and it is not serialized.
        /// </summary>
        private Poly2 drawnSymbolPoly = null;
        private LineArrowType m_ArrowType = LineArrowType.None;
        private double m_ArrowHeight = 0.1;
        private double m_ArrowWidth = 0.1;
        private bool m_ClosedArrow = false;
        private Cad.CyCore.Hatchures.HatchFillProperties m_ArrowFillProps = new Cad.CyCore.Hatchures.HatchFillProperties();
        private bool m_ArrowAtAllLines = false;

        /// <summary>
        /// <para>Constructor.</para>
        /// </summary>
        /// <param name="baseObjectType">Type of the Line2D that the properties
        /// should handle.</param>
        /// <param name="subType">An integer that gives the subtype of the
        /// Line2D. This is necessary since there exist several classes derived from 
        /// Line2D that use a single properties container. Clients can 
        /// define subtypes on their own in classes derived
        /// from Line2DProperties.</param>
        public Line2DProperties(Type baseObjectType, int subType)
            : base(baseObjectType, subType)
        {
            // The chained constructor depends on props being set here before it copies the
            // defaults into it.
            props = new LineProperties();
        }

        /// <summary>
        /// <para>Constructor.</para>
        /// </summary>
        /// <param name="baseObjectType">Class of the Line2D that the properties
        /// should handle.</param>
        /// <param name="subType">An integer that gives the subtype of the
        /// Line2D. This is necessary since there exist several classes derived from 
        /// Line2D that use a single properties container. Clients can 
        /// define subtypes on their own in classes derived
        /// from Line2DProperties.</param>
        /// <param name="defaultLineProps">Some lineproperties that are taken
        /// as default settings.</param>
        public Line2DProperties(Type baseObjectType, int subType, LineProperties defaultLineProps)
            : this(baseObjectType, subType)
        {
            if (props != null && defaultLineProps != null)
            {
                props.CopyValuesFrom(defaultLineProps);
            }
        }

        /// <summary>
        /// <para>Copy constructor.</para>
        /// </summary>
        /// <param name="source">Object that should be copied.</param>
        public Line2DProperties(Line2DProperties source)
            : base(source)
        {
            if (source == null)
            {
                throw new BaseArgumentNullException("source", "Trying to initialize a 'Line2DProperties' object using a null reference.");
            }
            props = new LineProperties();
            // props must exist before this call, because the copy writes into dest.LineProps
            // rather than replacing it.
            source.CopyValuesTo_Line2DProperties(this);
        }

        /// <summary>
        /// <para>Deserialization constructor.</para>
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that
        /// holds the serialization data.</param>
        /// <param name="context">The destination context for the deserialization.</param>
        protected Line2DProperties(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Any failure while reading is swallowed. Fields read before the failure keep their
            // new values and the rest keep their defaults, so a damaged stream still gives a
            // usable object.
            try
            {
                this.props = (LineProperties)info.GetValue("LineProps",
                    typeof(LineProperties));

                // Each block reads only the keys that its data version writes. Older files keep
                // the field defaults, for example a 1 x 1 symbol size and no arrow.
                if (DataVersion > 9)
                {
                    this.m_SymbolDimensions = info.GetValue("SymbolDimensions",
                        typeof(Vector2)) as Vector2;
                    this.m_SymbolPath = (string)info.GetValue("SymbolPath",
                        typeof(string));
                    this.m_Symbol = (V2DObjectList)info.GetValue("Symbol", typeof(V2DObjectList));
                }

                if (DataVersion > 10)
                {
                    this.m_SymbolOrigDimensions = info.GetValue("SymbolOrigDimensions",
                        typeof(Vector2)) as Vector2;
                }

                if (DataVersion > 11)
                {
                    this.m_ArrowType = (LineArrowType)info.GetInt32("arrowType");
                    // Data version 12 stored the half width under "arrowHeight" and the height
                    // under "arrowWidth", so the width is doubled here. For example, a stored 0.05
                    // gives a width of 0.1.
                    this.m_ArrowWidth = info.GetDouble("arrowHeight") * 2.0;
                    this.m_ArrowHeight = info.GetDouble("arrowWidth");
                    this.m_ClosedArrow = info.GetBoolean("closedArrow");
                    this.m_ArrowFillProps = info.GetValue("arrowFillProps",
                        typeof(Cad.CyCore.Hatchures.HatchFillProperties)) as
                        Cad.CyCore.Hatchures.HatchFillProperties;
                    this.m_ArrowAtAllLines = info.GetBoolean("arrowAtAllLines");
                }

                // From data version 13 on, both arrow values are stored under their own names and
                // replace what the version 12 branch read.
                if (DataVersion > 12)
                {
                    this.m_ArrowWidth = info.GetDouble("arrowWidth");
                    this.m_ArrowHeight = info.GetDouble("arrowHeight");
                }
            }
            catch { }
        }

        /// <summary>
        /// <para>Copys the values of this object to another object.</para>
        /// </summary>
        /// <param name="destination">The object to which this object
        /// should be copied.</param>
        public override void CopyValuesTo(CyDialogData destination)
        {
            if (null == destination)
            {
                throw new BaseArgumentNullException("destination");
            }

            // Copying into itself is a no-op. Without this check the nested CopyValuesFrom calls
            // would read and write the same objects.
            if (destination == this)
            {
                return;
            }

            Line2DProperties dest = destination as Line2DProperties;
            if (null == dest)
            {
                throw new BaseArgumentException("Parameter 'destination' is not of type 'Line2DProperties'.");
            }

            // The symbol list is deep-copied. The size vectors and arrow fill are copied into the
            // destination's own instances, so the two objects share no mutable state.
            CopyValuesTo_Line2DProperties(dest);
        }

        /// <summary>
        /// <para>Copys the values of this object to another object.</para>
        /// </summary>
        /// <param name="dest">Destination object.</param>
        private void CopyValuesTo_Line2DProperties(Line2DProperties dest)
        {
            // Copy the (LineProperties) object (props is readonly!!).
            this.props.CopyValuesTo(dest.LineProps);
            // Copy length.
            dest.m_Length = this.m_Length;
            // Copy symbol.
            dest.m_Symbol = m_Symbol != null ? new V2DObjectList(m_Symbol) : null;
            // The raw, possibly relative, path is copied, not the resolved one returned by
            // SymbolPath.
            dest.m_SymbolPath = m_SymbolPath;
            // Current symbol dimensions.
            dest.m_SymbolDimensions.CopyValuesFrom(m_SymbolDimensions);
            // Origin symbol dimensions.
            dest.m_SymbolOrigDimensions.CopyValuesFrom(m_SymbolOrigDimensions);
            // Arrows...
            dest.m_ArrowType = this.m_ArrowType;
            dest.m_ArrowHeight = this.m_ArrowHeight;
            dest.m_ArrowWidth = this.m_ArrowWidth;
            dest.m_ClosedArrow = this.m_ClosedArrow;
            dest.m_ArrowFillProps.CopyValuesFrom(this.m_ArrowFillProps);
            // Arrow settings for Track...
            dest.m_ArrowAtAllLines = this.m_ArrowAtAllLines;
        }

        /// <summary>
        /// <para>Adds the dialog pages to the given <see cref="CyDialogPageArgs"/>.</para>
        /// </summary>
        /// <param name="args">Contains all necessary information for creating the page dialog.</param>
        /// <returns>Returns <b>true</b> if all necessary dialog pages have been added to
        /// the dialog; <b>false</b> otherwise.</returns>
        public bool AddDialogPages(CyDialogPageArgs args)
        {
            AddDialogPagesEventArgs addPagesEvt = new AddDialogPagesEventArgs(args);   
            FireAddingDialogPages(addPagesEvt);

            FireAddedDialogPages(addPagesEvt);

            return true;
        }
      
        /// <summary>
        /// <para>Reads the configuration defaults from the <see cref="CyConfigCategory"/>
        /// contained in the <see cref="CyDialogDefaultsEventArgs"/>.</para>
        /// </summary>
        /// <param name="eventArgs">Contains the category from which
        /// to read the defaults.</param>
        /// <returns>Returns <b>true</b> if the settings could be read;
        /// <b>false</b> otherwise.</returns>
        public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory cfg = eventArgs.ConfigCategory;
            if (null == cfg)
            {
                return false;
            }

            this.props.ReadDefaults(eventArgs);

            // Unlike the arrow keys, a missing key resets the symbol size to 1 x 1 instead of
            // keeping the current value.
            m_SymbolDimensions = cfg.GetValue("SymbolDimensions", new Cad.CyMath.Vector2(1.0, 1.0));

            #region Arrow-Defaults
            m_ArrowType = cfg.GetValue("arrowType", m_ArrowType);
            // A missing arrowHeight key always falls back to 0.1, not to the current height.
            m_ArrowHeight = cfg.GetValue("arrowHeight", 0.1);
            m_ArrowWidth = cfg.GetValue("arrowWidth", m_ArrowWidth);
            m_ClosedArrow = cfg.GetValue("closedArrow", m_ClosedArrow);
            m_ArrowFillProps.ReadDefaults(eventArgs);
            m_ArrowAtAllLines = cfg.GetValue("arrowAtAllLines", m_ArrowAtAllLines);
            #endregion

            return true;
        }

        /// <summary>
        /// <para>Writes the desired configuration defaults to the
        /// <see cref="CyConfigCategory"/> contained in the <see cref="CyDialogDefaultsEventArgs"/>.</para>
        /// </summary>
        /// <param name="eventArgs">Contains the category to which the defaults
        /// should be written.</param>
        /// <returns>Returns <b>true</b> if the settings could be written;
        /// <b>false</b> otherwise.</returns>
        public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory cfg = eventArgs.ConfigCategory;
            if (null == cfg)
            {
                return false;
            }

            cfg.SetValue("SymbolDimensions", m_SymbolDimensions);

            #region Arrow-Defaults
            cfg.SetValue("arrowType", m_ArrowType);
            cfg.SetValue("arrowHeight", m_ArrowHeight);
            cfg.SetValue("arrowWidth", m_ArrowWidth);
            cfg.SetValue("closedArrow", m_ClosedArrow);
            cfg.SetValue("arrowAtAllLines", m_ArrowAtAllLines);
            m_ArrowFillProps.WriteDefaults(eventArgs);
            #endregion

            // The return value comes only from the LineProperties write. The values set above are
            // stored even when this returns false.
            return this.props.WriteDefaults(eventArgs);
        }

        /// <summary>
        /// <para>Clones this <see cref="Line2DProperties"/> instance.</para>
        /// </summary>
        /// <returns>Returns a copy of this <see cref="Line2DProperties"/>.</returns>
        public override object Clone()
        {
            return new Line2DProperties(this);
        }

        /// <summary>
        /// <para>Deallocates memory in managed and unmanaged ressources.</para>
        /// </summary>
        /// <param name="disposing"><b>true</b> if the object should free the memory
        /// of all contained objects implementing the <see cref="IDisposable"/>
        /// interface.</param>
        /// <remarks>
        /// <para>This method typically is called by the <see cref="Dispose()"/> method
        /// and in the finalizer.</para>
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!this.disposed)
                {
                    if (disposing)
                    {
                        if (this.props != null)
                        {
                            this.props.Dispose();
                        }
                    }

                    // Time to say 'Bye, bye! Have a nice day...'
                    disposed = true;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// <para>Populates a <see cref="SerializationInfo"/> with the data needed to
        /// serialize the target object.</para>
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to be populated with data.</param>
        /// <param name="context">The destination context of the serialization.</param>
        /// <exception cref="BaseArgumentNullException">The <b>info</b> parameter is a null reference.</exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Files are always written at the newest version with every key, so a round trip
            // yields the DataVersion > 12 branch on reading.
            this.DataVersion = SerializeVersion;
            base.GetObjectData(info, context);

            info.AddValue("LineProps", this.props);

            info.AddValue("Symbol", m_Symbol);
            info.AddValue("SymbolPath", m_SymbolPath);
            info.AddValue("SymbolDimensions", m_SymbolDimensions);
            info.AddValue("SymbolOrigDimensions", m_SymbolOrigDimensions);

            info.AddValue("arrowHeight", m_ArrowHeight);
            info.AddValue("arrowWidth", m_ArrowWidth);
            info.AddValue("arrowType", m_ArrowType);
            info.AddValue("closedArrow", m_ClosedArrow);
            info.AddValue("arrowFillProps", m_ArrowFillProps);
            info.AddValue("arrowAtAllLines", m_ArrowAtAllLines);
        }

        /// <summary>
        /// <para>Gets the style to use when constructing the line.</para>
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strLineProperties",
             AssignablePropertyType.Visible)]
        public LineProperties LineProps
        {
            get
            {
                return this.props;
            }
        }

        /// <summary>
        /// Gets or sets the line length.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strLength",
             AssignablePropertyType.ReadOnly)]
        public double Length
        {
            get
            {
                return m_Length;
            }
            set
            {
                m_Length = value;
            }
        }

        /// <summary>
        /// Gets or sets the path of the symbol file to draw.
        /// </summary>
        public string SymbolPath
        {
            get
            {
                // Relative paths are resolved against the symbol file type's default paths on each
                // read. The stored value stays relative.
                if (PathListItem.IsRelativePath(this.m_SymbolPath))
                {
                    return IOManager.IORegistry[CyFileType.GerberSymFile].
                        DefaultPaths.GetAbsolutePath(this.m_SymbolPath);
                }
                else
                {
                    return this.m_SymbolPath;
                }
            }
            set
            {
                m_SymbolPath = value;
                IORegister ioReg = IOManager.IORegistry[CyFileType.GerberSymFile];
                // Without a registered symbol file type, only the path is stored. The symbol and
                // its dimensions keep their old values.
                if (ioReg == null)
                {
                    return;
                }

                string fileName;
                if (PathListItem.IsRelativePath(value))
                {
                    fileName = ioReg.DefaultPaths.GetAbsolutePath(this.m_SymbolPath);
                }
                else
                {
                    fileName = value;
                }

                m_SymbolPath = value;
                IGraphics2DLoader loader = ioReg.FindLoaderByExtension(fileName) as IGraphics2DLoader;
                // If no 2D loader matches the extension, the old symbol is left in place even
                // though the path changed.
                if (loader != null)
                {
                    m_Symbol = loader.Load(fileName);
                    if (m_Symbol != null)
                    {
                        BBox2 symBBox = m_Symbol.GetBoundingBox();
                        m_SymbolDimensions.x = symBBox.Width;
                        m_SymbolDimensions.y = symBBox.Height;
                        // Current and original dimensions become equal after a load.
                        // BuildLineFromSymbol rescales only when they differ.
                        m_SymbolOrigDimensions.CopyValuesFrom(m_SymbolDimensions);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the dimensions of the symbol to draw.
        /// </summary>
        public Vector2 SymbolDimensions
        {
            get
            {
                return m_SymbolDimensions;
            }
            set
            {
                m_SymbolDimensions = value;
            }
        }

        /// <summary>
        /// Gets or sets the symbol file to draw.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strSymbolFileDescription",
             AssignablePropertyType.ReadOnly)]
        public V2DObjectList Symbol
        {
            get
            {
                return m_Symbol;
            }
            set
            {
                m_Symbol = value;
            }
        }

        /// <summary>
        /// Gets or sets the last used pen width.
        /// </summary>
        public float LastPenWidth
        {
            get
            {
                return lastPenWidth;
            }
            set
            {
                lastPenWidth = value;
            }
        }

        /// <summary>
        /// Gets the polygon enclosing the most recently drawn symbol line.
        /// </summary>
        internal Poly2 DrawnSymbolPolygon
        {
            get
            {
                return this.drawnSymbolPoly;
            }
        }

        /// <summary>
        /// Gets or sets the type of the line arrow.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strArrowType",
             AssignablePropertyType.ReadOnly)]
        public LineArrowType ArrowType
        {
            get
            {
                return this.m_ArrowType;
            }
            set
            {
                this.m_ArrowType = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the arrow in document coordinates.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strArrowHeight",
             AssignablePropertyType.ReadOnly)]
        public double ArrowHeight
        {
            get
            {
                return this.m_ArrowHeight;
            }
            set
            {
                this.m_ArrowHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the arrow in document coordinates.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strArrowWidth",
             AssignablePropertyType.ReadOnly)]
        public double ArrowWidth
        {
            get
            {
                return this.m_ArrowWidth;
            }
            set
            {
                this.m_ArrowWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the arrow is closed.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strClosedArrow",
             AssignablePropertyType.ReadOnly)]
        public bool ClosedArrow
        {
            get
            {
                return this.m_ClosedArrow;
            }
            set
            {
                this.m_ClosedArrow = value;
            }
        }
                
        /// <summary>
        /// Gets or sets the fill properties of the arrow style.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strArrowFillProps",
             AssignablePropertyType.ReadOnly)]
        public Cad.CyCore.Hatchures.HatchFillProperties ArrowFillProps
        {
            get
            {
                return this.m_ArrowFillProps;
            }
            set
            {
                this.m_ArrowFillProps = value;
            }
        }

        /// <summary>
        /// Gets or sets whether arrows are drawn at every Track line.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strArrowAtAlLines",
             AssignablePropertyType.ReadOnly)]
        public bool ArrowAtAllLines
        {
            get
            {
                return this.m_ArrowAtAllLines;
            }
            set
            {
                this.m_ArrowAtAllLines = value;
            }
        }

        /// <summary>
        /// <para>Calculates the aspect ratio for the given symbol.</para>
        /// <para>If no symbol is currently set, the ratio is equal to 1.0.</para>
        /// </summary>
        /// <returns>Returns the aspect ratio, which is: Width / Height</returns>
        public double GetSymbolAspectRatio()
        {
            double aspectRatio = 1.0;
            if (m_Symbol != null)
            {
                V2DBoundingBox bbox = m_Symbol.GetBoundingBox();
                // A symbol with zero height gives infinity or NaN here, because no guard is
                // applied.
                aspectRatio = bbox.Width / bbox.Height;
            }
            return aspectRatio;
        }
        
        /// <summary>
        /// <para>Builds the pen to draw with according to <b>this</b>
        /// <see cref="Line2DProperties"/> object.</para>
        /// </summary>
        /// <param name="viewMap">Used to calculate device - world coordinates.</param>
        /// <param name="graphics">The graphics object the coordinates are transformed
        /// from and to.</param>
        /// <param name="line2">The 2D-line to construct from.</param>
        /// <returns>Returns null, if no usable line symbol and width could be created, otherwise
        /// returns a valid <see cref="System.Drawing.Pen"/> object which has to be managed by the
        /// caller.</returns>
        public System.Drawing.Pen BuildLineFromSymbol(ViewMap2D viewMap, Graphics graphics, Line2 line2)
        {
            if (viewMap == null)
            {
                // If no view map is given, the active view map is used. If neither exists, no pen
                // is built.
                viewMap = Application.ActiveViewMap as ViewMap2D;
            }
            if (viewMap == null)
            {
                return null;
            }

            Color bkClr = Color.White;
            System.Drawing.Pen scaledPen;
            // With line widths hidden, the pen is a hairline whatever the width in props.
            if (false == Application.Settings.Common.ShowLineWidth)
            {
                scaledPen = props.CreateHairlinePen(props.LineColor);
            }
            else
            {
                scaledPen = viewMap.CreateScaledPen(props, graphics, props.LineColor);
            }

            Vector3 originWC = new Vector3(viewMap.DCtoWC(new Point(0, 0)));

            Vector3 pWC1 = viewMap.ViewMan2D.ViewManCtoWC(new Vector3(line2.p1));
            Vector3 pWC2 = viewMap.ViewMan2D.ViewManCtoWC(new Vector3(line2.p2));

            Line3 line3 = new Line3(pWC1, pWC2);

            // Update input 2D-line.
            line2.p1 = viewMap.WCtoViewManC(pWC1);
            line2.p2 = viewMap.WCtoViewManC(pWC2);

            // A fixed-length user pen style without a symbol is turned into a generated symbol,
            // one dash segment per pattern entry. This replaces any loaded symbol.
            if (props.UserPenstyle != null &&
                props.UserPenstyle.FixedLength &&
                false == props.UseSymbol)
            {
                // Here we have to build the symbol for hairlinewidth.
                m_Symbol = new V2DObjectList();
                double currLen = 0;
                bool doAdd = false;
                double addY1 = 0;
                double addY2 = 0;

                // make corrections of the pen width for zero-length polygon:
                if (scaledPen.Width > 1.0f)
                {
                    int rem;
                    System.Math.DivRem((int)scaledPen.Width, 2, out rem);
                    double addMove = scaledPen.Width + 1.0f - rem;
                    Vector3 yTrans = new Vector3(viewMap.DCtoWC(new Point(0, (int)addMove)));
                    addY1 = yTrans.y - originWC.y;
                    float origWidth = props.Width;
                    // The width is changed for a moment to get a hairline pen from the same
                    // properties, then restored below.
                    props.Width = 0.01f;
                    System.Drawing.Pen hairLinePen = viewMap.CreateScaledPen(props, graphics, props.LineColor);
                    System.Math.DivRem((int)scaledPen.Width, 2, out rem);
                    addMove = hairLinePen.Width + 1.0f - rem;
                    addY2 = -addY1;
                    props.Width = origWidth;
                    bkClr = Color.Transparent;
                }

                for (int i = 0; i < props.UserPenstyle.UserFixedLinePattern.Length; i++)
                {
                    double segmentLength = props.UserPenstyle.UserFixedLinePattern[i];

                    // we also account the end caps.

                    Vector2 p1 = new Vector2(((i == 0) ? currLen : currLen + (addY2 / 2.0)), 0);
                    Vector2 p2 = new Vector2(currLen + segmentLength - (addY2 / 2.0), 0);
                    currLen += segmentLength;

                    // Entries at even indices are drawn and entries at odd indices are gaps. The
                    // last entry is always added, with an empty color, so the tile spans the whole
                    // pattern length.
                    if (false == doAdd || i == props.UserPenstyle.UserFixedLinePattern.Length - 1)
                    {
                        LineProperties lineProps = new LineProperties(props);
                        if (i == props.UserPenstyle.UserFixedLinePattern.Length - 1)
                        {
                            //null-color for Area....
                            lineProps.LineColor = Color.Empty;
                            p2.x += addY2 / 2.0;
                        }
                        V2DLine newPolyLine = new V2DLine(
                            new Line2(p1, p2),
                            lineProps,
                            V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
                        m_Symbol.Add(newPolyLine);
                    }
                    doAdd = !doAdd;
                }
                // We have to reposition the symbol.
                m_Symbol.Translate(-m_Symbol.GetBoundingBox().Width / 2.0, 0);
                BBox2 lastBBox = m_Symbol.GetBoundingBox();
                Rect2 bgRect = new Rect2(lastBBox.min, lastBBox.Width, System.Math.Abs(addY1));
                bgRect.Translate(0, -bgRect.Height / 2.0);
                V2DPolygon bgPoly = new V2DPolygon(
                    bgRect.CreatePolygon(),
                    Hatchures.HatchFillProperties.Empty,
                    new LineProperties(props),
                    V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
                m_Symbol.Add(bgPoly);

                lastBBox = m_Symbol.GetBoundingBox();
                m_Symbol.Translate(0, -lastBBox.Height / 2.0);

                m_SymbolDimensions.x = m_Symbol.GetBoundingBox().Width;
                m_SymbolDimensions.y = m_Symbol.GetBoundingBox().Height;
            }
            else
            {
                if (m_Symbol == null || string.IsNullOrEmpty(SymbolPath))
                {
                    return scaledPen;
                }
                // The symbol is rescaled only when its dimensions were edited away from the loaded
                // size and symbols are in use.
                if (!m_SymbolOrigDimensions.NearEqual(m_SymbolDimensions) && props.UseSymbol)
                {
                    CreateScaledSymbolFor(viewMap.ViewMan2D);
                }
            }

            // Without a symbol, a non-fixed-length user style yields no pen at all.
            if (m_Symbol == null && props.UserPenstyle != null && false == props.UserPenstyle.FixedLength)
            {
                return null;
            }

            BBox2 bbox = m_Symbol.GetBoundingBox();
            bbox.Translate(new Vector2(viewMap.WCtoViewManC(originWC)));

            Point minDC = viewMap.ViewManCtoDC(bbox.min);
            Point maxDC = viewMap.ViewManCtoDC(bbox.max);

            int tileWidth = System.Math.Abs(maxDC.X - minDC.X); // in Pixeln
            int tileHeight = System.Math.Abs(maxDC.Y - minDC.Y); // in Pixeln

            #region Ermittlung der Zeilen im WMF / BMP
            if (props.UserPenstyle == null || false == props.UserPenstyle.FixedLength)
            {
                //Determine number of tracks
                tileWidth = (tileHeight > 0) ? Cad.CyMath.Util.RoundToInt((double)tileWidth / (double)tileHeight) : 0;
            }

            LineProperties editedSymbolLP = new LineProperties();
            editedSymbolLP.EndCap = props.EndCap;
            editedSymbolLP.LineColor = props.LineColor;
            editedSymbolLP.Width = props.Width;

            BaseObject parentObject = Parent as BaseObject;
            // Symbol parts get the line color, or the selection color while the parent is
            // selected. Parts with an empty color keep it, which preserves the transparent closing
            // segment of generated patterns.
            for (int i = 0; i < m_Symbol.Count; i++)
            {
                V2DObject v2d = m_Symbol[i];
                if (v2d.FillProps != null)
                {
                    v2d.FillProps.BackColor = Color.Transparent;
                }
                if (v2d.LineProps == null)
                {
                    v2d.LineProps = editedSymbolLP;
                }
                else if (v2d.LineProps.LineColor != Color.Empty)
                {
                    // parentObject is used without a null check, so this needs Parent to be a
                    // BaseObject whenever a part has a non-empty color.
                    v2d.LineProps.LineColor = parentObject.IsSelected ? Application.Settings.Selection.SelectionColor
                        : editedSymbolLP.LineColor;
                    v2d.LineProps.EndCap = LineCap.Square;
                    v2d.LineProps.Width = props.Width;
                }
            }
            if ((tileWidth == 0 && scaledPen.Width < 1.0f) ||
                (false == props.UseSymbol &&
                (props.UserPenstyle == null)))
            {
                return scaledPen;
            }

            #endregion Ermittlung der Zeilen im WMF / BMP
            // The returned image is used as a tile. With no tiles, a blank 16 x 16 bitmap stands
            // in so the brush can still be created.
            Bitmap hatchBmp = (tileWidth > 0) ? (Bitmap)(object)viewMap.ViewMan2D.DrawObjectsToHatchStyle(m_Symbol,
                tileWidth, (int)scaledPen.Width, bkClr, props.Width, graphics.DpiX, graphics.DpiY) :
                new Bitmap(16, 16);

            TextureBrush brush = new TextureBrush(hatchBmp);
            brush.WrapMode = WrapMode.Tile;

            // The fillbrush must be inverted in y-direction because the device y-coordinate
            // system is inverted too.

            Vector2 faktorTranslation = new Vector2(viewMap.DCtoViewManC(new Point(0, 0)));
            faktorTranslation.y -= bbox.Height;
            Point transDC = viewMap.ViewManCtoDC(faktorTranslation);

            // Set width to image height to create a rectangle around the symbol
            scaledPen.Width = (float)hatchBmp.Height;
            Matrix mat = new Matrix();
            Point startDC = viewMap.WCtoDC(line3.p1);

            Line2 polyLinLeft = line2.CreateParallel(bbox.Height / 2.0);
            Line2 polyLinRight = line2.CreateParallel(-bbox.Height / 2.0);

            // The polygon spans the line offset by half the symbol height on each side, and its
            // points are ordered around the outline.
            if (null == this.drawnSymbolPoly)
            {
                this.drawnSymbolPoly = new Cad.CyMath.Geo2D.Poly2();
            }
            else
            {
                this.drawnSymbolPoly.Points.Clear();
            }
            this.drawnSymbolPoly.Points.Add(polyLinLeft.p1);
            this.drawnSymbolPoly.Points.Add(polyLinLeft.p2);
            this.drawnSymbolPoly.Points.Add(polyLinRight.p2);
            this.drawnSymbolPoly.Points.Add(polyLinRight.p1);
            this.drawnSymbolPoly.Closed = true;

            // The texture is rotated about the line start to follow its direction. The angle is
            // negated because device y points down.
            mat.RotateAt((float)Cad.CyMath.Util.RadiansToDegrees(-line2.Angle), new Point(startDC.X, startDC.Y), MatrixOrder.Prepend);
            mat.Translate(startDC.X, startDC.Y - transDC.Y / 2);

            brush.Transform = mat;
            // The bitmap is disposed once the brush has been built from it.
            hatchBmp.Dispose();

            //Adapt scaledPen
            scaledPen.EndCap = LineCap.Flat;
            scaledPen.StartCap = LineCap.Flat;
            scaledPen.Brush = brush;

            // The width is recorded only for textured pens. Early returns leave the previous
            // value.
            lastPenWidth = scaledPen.Width;

            return scaledPen;
        }

        /// <summary>
        /// <para>Creates a scaled symbol for the specified <see cref="ViewMan2D"/>.</para>
        /// </summary>
        /// <param name="viewMan">The view manager whose coordinates the symbol is scaled to.</param>
        private void CreateScaledSymbolFor(ViewMan2D viewMan)
        {
            // Translate to World seeing origin as lower left corner
            // as our ViewManC.
            BBox2 bbox = this.m_Symbol.GetBoundingBox();
            // The symbol is centered on the origin before scaling, so the size change works around
            // its center.
            this.m_Symbol.Translate(-bbox.GetCenter());

            BSymbol symFile = new BSymbol(null, this.m_Symbol, this.m_SymbolPath, null);
            symFile.Props.Width = m_SymbolDimensions.x;
            symFile.Props.Height = m_SymbolDimensions.y;

            symFile.ApplyDataToObject(symFile.Props, null);
            m_Symbol = symFile.V2DObjects;

            Vector3 scaleFactors, rotationFactor, shearingFactor, translateFactor;
            // Only the scale and translation parts of the symbol transform are used. Rotation and
            // shear are dropped.
            symFile.Transformation.Matrix.Decompose(out scaleFactors, out translateFactor, out rotationFactor, out shearingFactor);
            symFile.Dispose();

            Vector3 translation = new Vector3();
            translation.Translate(translateFactor);

            Vector3 translationCoords = viewMan.WCtoViewManC(translation);

            Matrix4 matScale = Matrix4.Scaling(scaleFactors.x, scaleFactors.y, scaleFactors.z);
            matScale.PostTranslate(translationCoords);

            m_Symbol.Transform(matScale);
        }

        /// <summary>
        /// <para>Transfers a property from the specified source object to this object.</para>
        /// </summary>
        /// <param name="propertyName">Name of the property to transfer.</param>
        /// <param name="sourceDataObject">The source object from which to transfer.</param>
        public void TransferProperty(string propertyName, object sourceDataObject)
        {
            if (propertyName == "LineStyle")
            {
                Line2DProperties sourcePropContainer = sourceDataObject as Line2DProperties;
                if (sourcePropContainer != null)
                {
                    // A null source style clears this style. A non-null source style is copied
                    // into a new or existing instance, so the two never share one.
                    if (sourcePropContainer.props.UserPenstyle == null)
                    {
                        this.props.UserPenstyle = null;
                        return;
                    }
                    if (this.props.UserPenstyle == null)
                    {
                        this.props.UserPenstyle = new UserPenStyle(sourcePropContainer.props.UserPenstyle);
                        return;
                    }

                    this.props.UserPenstyle.CopyValuesFrom(sourcePropContainer.props.UserPenstyle);
                }
            }
            else if (propertyName == "Symbol")
            {
                Line2DProperties sourcePropContainer = sourceDataObject as Line2DProperties;
                if (sourcePropContainer != null)
                {
                    if (!sourcePropContainer.props.UseSymbol)
                    {
                        this.m_Symbol = null;
                        this.m_SymbolPath = String.Empty;
                        this.props.UseSymbol = false;
                        return;
                    }
                    // The symbol, its path and its dimensions are all taken from the source.
                    this.m_Symbol = sourcePropContainer.m_Symbol != null ? new V2DObjectList(sourcePropContainer.m_Symbol) : null;
                    this.m_SymbolPath = sourcePropContainer.m_SymbolPath;
                    this.props.UseSymbol = true;
                    this.m_SymbolDimensions.CopyValuesFrom(sourcePropContainer.m_SymbolDimensions);
                    this.m_SymbolOrigDimensions.CopyValuesFrom(sourcePropContainer.m_SymbolOrigDimensions);
                }
            }            
        }

        /// <summary>
        /// <para>Callback method that is called when the deserialization has been finished.</para>
        /// </summary>
        public override void OnDeserializationFinished()
        {
            base.OnDeserializationFinished();

            // Calculat the length.
            BaseLinePath blPath = Parent as BaseLinePath;
            // The length is recomputed only for BaseLinePath parents, as the sum of the polygon
            // edge lengths. Other parents keep the stored value.
            if (blPath != null)
            {
                Line3List edgeLines = blPath.Polygon.GetEdges();
                m_Length = 0.0;
                foreach (Line3 line in edgeLines)
                {
                    m_Length += line.Length;
                }
            }
        }
    }
}
