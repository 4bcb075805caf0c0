/*
 * Holds the line settings of a 2D line-like object: a LineProperties set, a length, and an
 * optional symbol (a V2DObjectList loaded from a file) with its requested and as-loaded
 * dimensions. Values move between instances through the copy constructor and CopyValuesTo (both
 * via CopyFieldsTo), through serialization keyed on DataVersion, through config defaults, and
 * through TransferProperty. BuildLineFromSymbol turns these settings into a GDI+ Pen. The result
 * is a plain or scaled pen, or, for a fixed-length user pen style or a symbol, a pen whose brush
 * is a tile bitmap rotated along the line. That build also rewrites m_Symbol, m_SymbolDimensions,
 * m_SymbolOutline and m_LastPenWidth, so those fields reflect the last build.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.Configuration;
using Brivelin.CyUtil.IO;

using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyCore.Gdi;

using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;

using Brivelin.CyCore.V2D;

namespace Brivelin.CyCore.Graphics2D
{
	/// <summary>
	/// Defines a generic set of line defining properties used by 2D line-like objects ('graphics').
	/// </summary>
	[Serializable]
	[ClassVersion(_classVersion)]
	public class Line2DProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider, IAutoAssignable
	{
		/// <summary>
		/// Written by GetObjectData; the deserializing constructor reads the symbol fields only
		/// when the stored DataVersion is above 9, and the original dimensions only when it is
		/// above 10.
		/// </summary>
		private const int _classVersion = 11;

		private readonly LineProperties m_LineProps;
		private double m_Length;
		private bool m_Disposed = false;
		private float m_LastPenWidth;
		/// <summary>
		/// Replaced by the SymbolPath setter, by the fixed-length branch of BuildLineFromSymbol,
		/// and by ScaleSymbol.
		/// </summary>
		private V2DObjectList m_Symbol;
		private string m_SymbolPath;
		/// <summary>
		/// Requested symbol size; when it differs from m_SymbolOrigDimensions, BuildLineFromSymbol
		/// rescales the symbol to it. Copies go through CopyValuesFrom, so each instance keeps its
		/// own Vector2 objects.
		/// </summary>
		private Vector2 m_SymbolDimensions = new Vector2(1, 1);
		/// <summary>
		/// Size the symbol had when loaded from its file.
		/// </summary>
		private Vector2 m_SymbolOrigDimensions = new Vector2(1, 1);
		/// <summary>
		/// Closed quadrilateral around the line at symbol height; created on the first tile build
		/// and refilled on each later one.
		/// </summary>
		private Poly2 m_SymbolOutline;

		#region Constructors

		/// <summary></summary>
		/// <param name="baseObjectType"></param>
		/// <param name="subType"></param>
		public Line2DProperties(Type baseObjectType, int subType)
			: base(baseObjectType, subType)
		{
			m_LineProps = new LineProperties();
		}

		/// <summary></summary>
		/// <param name="baseObjectType"></param>
		/// <param name="subType"></param>
		/// <param name="defaultLineProps"></param>
		public Line2DProperties(Type baseObjectType, int subType, LineProperties defaultLineProps)
			: this(baseObjectType, subType)
		{
			// m_LineProps is always created by the chained constructor, so only a null default
			// skips the copy.
			if (m_LineProps != null && defaultLineProps != null)
			{
				m_LineProps.CopyValuesFrom(defaultLineProps);
			}
		}

		/// <summary>
		/// Copy (Clone) Constructor
		/// </summary>
		/// <param name="source"></param>
		public Line2DProperties(Line2DProperties source) : base(source)
		{
			if (source == null)
			{
				throw new BaseArgumentNullException("source", "Trying to initialize a 'Line2DProperties' object using a null reference.");
			}
			m_LineProps = new LineProperties();
			// m_LineProps must exist before this call, because CopyFieldsTo copies into
			// destination.LineProps.
			source.CopyFieldsTo(this);
		}

		/// <summary></summary>
		protected Line2DProperties(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// If any read throws, the remaining fields keep their initial values (1x1 dimensions,
			// null symbol), and m_LineProps stays null if its own read fails.
			try
			{
				m_LineProps = (LineProperties)info.GetValue("LineProps", typeof(LineProperties));
				if (DataVersion > 9)
				{
					m_SymbolDimensions = info.GetValue("SymbolDimensions", typeof(Vector2)) as Vector2;
					m_SymbolPath = (string)info.GetValue("SymbolPath", typeof(string));
					m_Symbol = (V2DObjectList)info.GetValue("Symbol", typeof(V2DObjectList));
				}
				if (DataVersion > 10)
				{
					m_SymbolOrigDimensions = info.GetValue("SymbolOrigDimensions", typeof(Vector2)) as Vector2;
				}
			}
			catch { }
		}

		/// <summary>
		/// Copies all values from this object to another of the same type.
		/// </summary>
		/// <param name="destination">The object to which the values should be copied.</param>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
			{
				throw new BaseArgumentNullException("destination");
			}

			// Copying onto itself is a no-op.
			if (destination == this)
			{
				return;
			}

			Line2DProperties p = destination as Line2DProperties;

			if (p == null)
			{
				throw new BaseArgumentException("Parameter 'destination' is not of type 'Line2DProperties'.");
			}

			CopyFieldsTo(p);
		}

		/// <summary>
		/// Adds dialog pages for editing the object's properties.
		/// </summary>
		/// <param name="args">A <see cref="CyDialogPageArgs"/> containing data for this method. The dialog pages must be added to the <paramref name="args"/>.PageCollection property of this object.</param>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			AddDialogPagesEventArgs e = new AddDialogPagesEventArgs(args);

			// No pages are added here; handlers of these two events add them.
			FireAddingDialogPages(e);
			FireAddedDialogPages(e);
			return true;
		}

		/// <summary>
		/// Reads default values from a "*.cfg" file.
		/// </summary>
		/// <param name="eventArgs">DialogPageEventArgs containing a 'ConfigCategory' reference to the 'ConfigCategory' the method has to read defaults from.</param>
		/// <returns></returns>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory rootCat = eventArgs.ConfigCategory;

			if (rootCat == null)
			{
				return false;
			}

			// Line properties read their own defaults from the same event args; the symbol size
			// falls back to 1x1 when the category has no value.
			m_LineProps.ReadDefaults(eventArgs);
			m_SymbolDimensions = rootCat.GetValue("SymbolDimensions", new Vector2(1, 1));
			return true;
		}

		/// <summary>
		/// Writes default values to a "*.cfg" file.
		/// </summary>
		/// <param name="eventArgs">DialogPageEventArgs containing a 'ConfigCategory' reference to the 'ConfigCategory' the method has to write defaults to.</param> 
		/// <returns></returns>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory rootCat = eventArgs.ConfigCategory;

			if (rootCat == null)
			{
				return false;
			}

			rootCat.SetValue("SymbolDimensions", m_SymbolDimensions);
			// The result reflects only the line-properties write.
			return m_LineProps.WriteDefaults(eventArgs);
		}

		/// <summary></summary>
		public override object Clone()
		{
			return new Line2DProperties(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				// m_LineProps is disposed at most once and only when disposing; base.Dispose runs
				// every time through the finally block.
				if (!m_Disposed)
				{
					if (disposing)
					{
						if (m_LineProps != null)
						{
							m_LineProps.Dispose();
						}
					}
				}
				m_Disposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary></summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Set before the base call so the stream records version 11.
			DataVersion = _classVersion;
			base.GetObjectData(info, context);
			info.AddValue("LineProps", m_LineProps);
			info.AddValue("Symbol", m_Symbol);
			info.AddValue("SymbolPath", m_SymbolPath);
			info.AddValue("SymbolDimensions", m_SymbolDimensions);
			info.AddValue("SymbolOrigDimensions", m_SymbolOrigDimensions);
		}

		#endregion Constructors

		#region Properties

		/// <summary></summary>
		[AssignableProperty(typeof(ResourceHelper), "strLineProperties", AssignablePropertyType.Object)]
		public LineProperties LineProps
		{
			get { return m_LineProps; }
		}

		/// <summary></summary>
		[AssignableProperty(typeof(ResourceHelper), "strLength", AssignablePropertyType.Double)]
		public double Length
		{
			get { return m_Length; }
			set { m_Length = value; }
		}

		/// <summary></summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "path")]
		public string SymbolPath
		{
			get
			{
				// Relative paths resolve against the Graphics2D default paths; absolute paths are
				// returned as stored.
				if (PathListItem.IsRelativePath(m_SymbolPath))
				{
					return IOManager.IORegistry[CyFileType.Graphics2D].DefaultPaths.GetAbsolutePath(m_SymbolPath);
				}
				return m_SymbolPath;
			}
			set
			{
				// The raw value is stored, so a relative path stays relative; it is resolved only
				// for loading. Without a Graphics2D register, nothing is loaded and the symbol and
				// dimensions stay unchanged.
				m_SymbolPath = value;
				IORegister ioRegister = IOManager.IORegistry[CyFileType.Graphics2D];

				if (ioRegister == null)
				{
					return;
				}
				string absPath;
				if (PathListItem.IsRelativePath(value))
				{
					absPath = ioRegister.DefaultPaths.GetAbsolutePath(m_SymbolPath);
				}
				else
				{
					absPath = value;
				}

				m_SymbolPath = value;

				// The loader is chosen by file extension. If none is found, or it is not an
				// IGraphics2DLoader, the symbol and dimensions are left as they were.
				IGraphics2DLoader loader = ioRegister.FindLoaderByExtension(absPath) as IGraphics2DLoader;

				if (loader != null)
				{
					// A null result clears m_Symbol but leaves the dimensions unchanged. A
					// successful load sets both size vectors to the bounding box, so a fresh
					// symbol never triggers ScaleSymbol.
					m_Symbol = loader.Load(absPath);
					if (m_Symbol != null)
					{
						BBox2 box = m_Symbol.GetBoundingBox();
						m_SymbolDimensions.x = box.Width;
						m_SymbolDimensions.y = box.Height;
						m_SymbolOrigDimensions.CopyValuesFrom(m_SymbolDimensions);
					}
				}
			}
		}

		/// <summary></summary>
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

		/// <summary></summary>
		[AssignableProperty(typeof(ResourceHelper), "strSymbolFileDescription", AssignablePropertyType.Double)]
		public V2DObjectList Symbol
		{
			get { return m_Symbol; }
			set { m_Symbol = value; }
		}

		/// <summary></summary>
		public float LastPenWidth
		{
			get { return m_LastPenWidth; }
			set { m_LastPenWidth = value; }
		}

		internal Poly2 SymbolOutline
		{
			get { return m_SymbolOutline; }
		}

		#endregion Properties

		/// <summary></summary>
		private void CopyFieldsTo(Line2DProperties destination)
		{
			m_LineProps.CopyValuesTo(destination.LineProps);
			destination.m_Length = m_Length;
			// The destination gets a new V2DObjectList built from the source list instead of
			// sharing the list instance.
			destination.m_Symbol = m_Symbol != null ? new V2DObjectList(m_Symbol) : null;
			destination.m_SymbolPath = m_SymbolPath;
			destination.m_SymbolDimensions.CopyValuesFrom(m_SymbolDimensions);
			destination.m_SymbolOrigDimensions.CopyValuesFrom(m_SymbolOrigDimensions);
		}

		#region GetSymbolAspectRatio
		/// <summary></summary>
		public double GetSymbolAspectRatio()
		{
			// Returns 1.0 without a symbol; otherwise width over height, e.g. a 4 by 2 box gives
			// 2.0.
			double aspectRatio = 1.0;

			if (m_Symbol != null)
			{
				V2DBoundingBox box = m_Symbol.GetBoundingBox();
				aspectRatio = box.Width / box.Height;
			}
			return aspectRatio;
		}
		#endregion GetSymbolAspectRatio

		#region BuildSymbol

		// Build symbol/segment tile/pen
		/// <summary></summary>
		public Pen BuildLineFromSymbol(ViewMap2D viewMap, Graphics graphics, Line2 line2)
		{
			// A null viewMap falls back to the application's active 2D view map; with none
			// available, no pen is built.
			if (viewMap == null)
			{
				viewMap = Application.ActiveViewMap as ViewMap2D;
			}

			if (viewMap == null)
			{
				return null;
			}

			Color bkColor = Color.White;
			Pen seg;
			// A hairline pen is used when line widths are hidden; otherwise the pen is scaled to
			// the view.
			if (!Application.Settings.Common.ShowLineWidth)
			{
				seg = LineProps.CreateHairlinePen(LineProps.LineColor);
			}
			else
			{
				seg = viewMap.CreateScaledPen(LineProps, graphics, LineProps.LineColor, null);
			}

			// World position of device pixel (0,0); device distances are measured against it.
			Vector3 origin = new Vector3(viewMap.DCtoWC(Point.Empty));

			// The endpoints go to world coordinates and back; line3 keeps the world points for
			// dcStart, while line2 carries the view-manager points used for angle and outline.
			Vector3 startSymbol = viewMap.ViewMan2D.ViewManCtoWC(new Vector3(line2.p1));
			Vector3 endSymbol = viewMap.ViewMan2D.ViewManCtoWC(new Vector3(line2.p2));
			Line3 line3 = new Line3(startSymbol, endSymbol);
			line2.p1 = viewMap.WCtoViewManC(startSymbol);
			line2.p2 = viewMap.WCtoViewManC(endSymbol);

			// FixedLength !!!
			if ((LineProps.UserPenstyle != null) && LineProps.UserPenstyle.FixedLength && !LineProps.UseSymbol)
			{
				// The fixed-length style builds a fresh symbol from the dash pattern, discarding
				// any loaded symbol.
				m_Symbol = new V2DObjectList();

				double sectionPosAcc = 0.0;
				bool white = false;
				double maskHeight = 0.0;
				double maskWidth = 0.0;
				// For pens wider than 1 px, the mask height is the pen width in world units. E.g.
				// width 5 gives r=1, off=5+1-1=5 px, and width 4 gives r=0, off=5. Sections are
				// then inset by half that height, and the tile background becomes transparent.
				if (seg.Width > 1)
				{
					int r;
					int q = Math.DivRem((int)seg.Width, 2, out r);
					float off = seg.Width + 1 - r;
					maskHeight = new Vector3(viewMap.DCtoWC(new Point(0, (int)off))).y - origin.y;

					// LineProps.Width is changed temporarily to create penInner and restored
					// below.
					float wBefore = LineProps.Width;

					LineProps.Width = 0.01f;
					Pen penInner = viewMap.CreateScaledPen(LineProps, graphics, LineProps.LineColor, null);
					q = Math.DivRem((int)seg.Width, 2, out r);
					off = penInner.Width + 1 - r;
					maskWidth = -maskHeight;
					LineProps.Width = wBefore;
					bkColor = Color.Transparent;
				}

				// Entries alternate dash and gap, starting with a dash. Gaps are skipped, except
				// that the last entry is always emitted with an empty colour so the symbol spans
				// the whole pattern. E.g. [4,2,1,2] with no mask gives dashes 0-4 and 6-7 plus an
				// invisible 7-9.
				for (int i = 0; i < LineProps.UserPenstyle.UserFixedLinePattern.Length; i++)
				{
					double secLen = LineProps.UserPenstyle.UserFixedLinePattern[i];

					Vector2 sectionStart = new Vector2(i == 0 ? sectionPosAcc : sectionPosAcc + maskWidth / 2, 0);
					Vector2 sectionEnd = new Vector2(sectionPosAcc + secLen - maskWidth / 2, 0);

					sectionPosAcc += secLen;
					if (!white || i == LineProps.UserPenstyle.UserFixedLinePattern.Length - 1)
					{
						LineProperties tmpProps = new LineProperties(LineProps);

						if (i == LineProps.UserPenstyle.UserFixedLinePattern.Length - 1)
						{
							tmpProps.LineColor = Color.Empty;
							sectionEnd.x += maskWidth / 2;
						}

						V2DLine section = new V2DLine(new Line2(sectionStart, sectionEnd), tmpProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
						m_Symbol.Add(section);
					}

					white = !white;
				}

				// Centres the pattern horizontally on x = 0.
				m_Symbol.Translate(-m_Symbol.GetBoundingBox().Width / 2.0, 0.0);

				BBox2 symbolBBox = m_Symbol.GetBoundingBox();
				// The mask rectangle is as wide as the pattern and |maskHeight| tall, centred
				// vertically on y = 0 before being added as a polygon.
				Rect2 maskRect = new Rect2(symbolBBox.min, symbolBBox.Width, Util.Abs(maskHeight));
				maskRect.Translate(0, -maskRect.Height / 2);
				V2DPolygon mask = new V2DPolygon(maskRect.CreatePolygon(),
					Brivelin.CyCore.Hatchures.HatchFillProperties.Empty,
					new LineProperties(LineProps),
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);

				m_Symbol.Add(mask);
				symbolBBox = m_Symbol.GetBoundingBox();
				m_Symbol.Translate(0, -symbolBBox.Height / 2);

				m_SymbolDimensions.x = m_Symbol.GetBoundingBox().Width;
				m_SymbolDimensions.y = m_Symbol.GetBoundingBox().Height;
			}
			else
			{
				// With no symbol or no path, the plain pen is returned.
				if (m_Symbol == null || string.IsNullOrEmpty(SymbolPath))
				{
					return seg;
				}

				// Rescales only when the requested size differs from the loaded size and symbol
				// use is on.
				if (!m_SymbolOrigDimensions.NearEqual(m_SymbolDimensions) && LineProps.UseSymbol)
				{
					ScaleSymbol(viewMap.ViewMan2D);
				}
			}

			if (m_Symbol == null && LineProps.UserPenstyle != null && !LineProps.UserPenstyle.FixedLength)
			{
				return null;
			}

			// The box is shifted by the origin in view-manager coordinates, then converted to
			// device points to measure its pixel size.
			BBox2 symbolBox = m_Symbol.GetBoundingBox();
			symbolBox.Translate(new Vector2(viewMap.WCtoViewManC(origin)));

			Point dcMin = viewMap.ViewManCtoDC(symbolBox.min);
			Point dcMax = viewMap.ViewManCtoDC(symbolBox.max);

			int width = Util.Abs(dcMax.X - dcMin.X);
			int height = Util.Abs(dcMax.Y - dcMin.Y);

			// For non-fixed styles, width becomes the rounded pixel aspect ratio, e.g. 60 by 20 px
			// gives 3; zero height gives 0.
			if (LineProps.UserPenstyle == null || !LineProps.UserPenstyle.FixedLength)
			{
				width = height > 0 ? Util.RoundToInt((double)width / (double)height) : 0;
			}

			// Used for symbol parts that have no line properties of their own.
			LineProperties sectionProps = new LineProperties();
			sectionProps.EndCap = LineProps.EndCap;
			sectionProps.LineColor = LineProps.LineColor;
			sectionProps.Width = LineProps.Width;

			// Each part gets a transparent fill background. Parts with a non-empty colour take the
			// selection colour when the parent is selected, a square cap and the current width.
			// Empty-coloured parts, such as the trailing gap, stay invisible.
			BaseObject parentObject = Parent as BaseObject;
			for (int i = 0; i < m_Symbol.Count; ++i)
			{
				V2DObject s = m_Symbol[i];

				if (s.FillProps != null)
				{
					s.FillProps.BackColor = Color.Transparent;
				}

				if (s.LineProps == null)
				{
					s.LineProps = sectionProps;
				}
				else
				{
					if (s.LineProps.LineColor != Color.Empty)
					{
						s.LineProps.LineColor = parentObject.IsSelected ? Application.Settings.Selection.SelectionColor : sectionProps.LineColor;
						s.LineProps.EndCap = LineCap.Square;
						s.LineProps.Width = LineProps.Width;
					}
				}
			}

			// The plain pen is returned for a zero tile width with a sub-pixel pen, or when
			// neither a symbol nor a user pen style is set. The symbol parts have already been
			// restyled by then.
			if ((width == 0 && seg.Width < 1) || (!LineProps.UseSymbol && LineProps.UserPenstyle == null))
			{
				return seg;
			}
			else
			{
				// Width is in device coordinates
				// Height is in world coordinates
				Bitmap tile = width > 0 ? (Bitmap)viewMap.ViewMan2D.DrawObjectsToHatchStyle(m_Symbol, width, (int)seg.Width, bkColor, LineProps.Width, graphics.DpiX, graphics.DpiY) : new Bitmap(16, 16);
				TextureBrush texture = new TextureBrush(tile);
				texture.WrapMode = WrapMode.Tile;

				Vector2 minWC = new Vector2(viewMap.DCtoViewManC(Point.Empty));
				minWC.y -= symbolBox.Height;
				Point minDC = viewMap.ViewManCtoDC(minWC);

				// The pen becomes exactly one tile tall, so the texture band is one tile row.
				seg.Width = tile.Height;

				Matrix m = new Matrix();
				Point dcStart = viewMap.WCtoDC(line3.p1);

				// Parallels at plus and minus half the symbol height, taken as low p1, low p2, up
				// p2, up p1, form the closed outline.
				Line2 lowLine = line2.CreateParallel(symbolBox.Height / 2);
				Line2 upLine = line2.CreateParallel(-symbolBox.Height / 2);

				if (m_SymbolOutline == null)
				{
					m_SymbolOutline = new Poly2();
				}
				else
				{
					m_SymbolOutline.Points.Clear();
				}

				m_SymbolOutline.Points.Add(lowLine.p1);
				m_SymbolOutline.Points.Add(lowLine.p2);
				m_SymbolOutline.Points.Add(upLine.p2);
				m_SymbolOutline.Points.Add(upLine.p1);
				m_SymbolOutline.Closed = true;

				// The texture is rotated by the negative line angle about the line start in device
				// space, then moved to that start with a vertical offset of minDC.Y/2, so tiles
				// run along the line.
				m.RotateAt((float)Util.RadiansToDegrees(-line2.Angle), new PointF(dcStart.X, dcStart.Y), MatrixOrder.Prepend);
				m.Translate(dcStart.X, dcStart.Y - minDC.Y / 2);
				texture.Transform = m;
				tile.Dispose();

				// Flat caps keep the textured band from extending past the endpoints.
				seg.EndCap = LineCap.Flat;
				seg.StartCap = LineCap.Flat;
				seg.Brush = texture;

				m_LastPenWidth = seg.Width;

				return seg;
			}
		}

		/// <summary></summary>
		private void ScaleSymbol(ViewMan2D viewMan)
		{
			// The symbol is centred on the origin and wrapped in a BSymbol sized to the requested
			// dimensions. Its objects are taken over, and the scale and translation from its
			// transform are reapplied, with the translation converted to view-manager coordinates.
			// Rotation and shear are not used.
			BBox2 box = m_Symbol.GetBoundingBox();
			m_Symbol.Translate(-box.GetCenter());

			BSymbol bSym = new BSymbol(null, m_Symbol, m_SymbolPath);

			bSym.Props.Width = m_SymbolDimensions.x;
			bSym.Props.Height = m_SymbolDimensions.y;

			bSym.ApplyDataToObject(bSym.Props, null);
			m_Symbol = bSym.V2DObjects;

			Vector3 scale = new Vector3();
			Vector3 translation = new Vector3();
			Vector3 rotation = new Vector3();
			Vector3 shear = new Vector3();

			Matrix4.Decompose(bSym.Transformation.Matrix, scale, translation, rotation, shear);
			bSym.Dispose();

			Vector3 offset = new Vector3();
			offset.Translate(translation);
			Vector3 pos = viewMan.WCtoViewManC(offset);

			Matrix4 S = Matrix4.Scaling(scale.x, scale.y, scale.z);

			S.PostTranslate(pos);

			m_Symbol.Transform(S);
		}

		#endregion BuildSymbol

		#region ITransferPropertyHandler

		/// <summary></summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
		public void TransferProperty(string propertyName, object sourceDataObject)
		{
			// "LineStyle" copies the source's user pen style: a null source style clears ours, and
			// an existing one is updated in place. Unknown names and sources that are not
			// Line2DProperties are ignored.
			if (propertyName == "LineStyle")
			{
				Line2DProperties d = sourceDataObject as Line2DProperties;

				if (d != null)
				{
					if (d.m_LineProps.UserPenstyle == null)
					{
						this.m_LineProps.UserPenstyle = null;
					}
					else
					{
						if (this.m_LineProps.UserPenstyle == null)
						{
							this.m_LineProps.UserPenstyle = new LineData(d.m_LineProps.UserPenstyle);
						}
						else
						{
							this.m_LineProps.UserPenstyle.CopyValuesFrom(d.m_LineProps.UserPenstyle);
						}
					}
				}
			}
			else if (propertyName == "Symbol")
			{
				// Copies the source's symbol state. A source without symbol use clears the symbol
				// and path. Otherwise the path, flag and both sizes are copied, but an existing
				// own symbol list is kept.
				Line2DProperties d = sourceDataObject as Line2DProperties;

				if (d != null)
				{
					if (!d.LineProps.UseSymbol)
					{
						m_Symbol = null;
						m_SymbolPath = string.Empty;
						this.m_LineProps.UseSymbol = false;
					}
					else
					{
						if (m_Symbol == null)
						{
							m_Symbol = new V2DObjectList(d.m_Symbol);
						}
						m_SymbolPath = d.m_SymbolPath;
						this.m_LineProps.UseSymbol = true;
						this.m_SymbolDimensions.CopyValuesFrom(d.SymbolDimensions);
						this.m_SymbolOrigDimensions.CopyValuesFrom(d.m_SymbolOrigDimensions);
					}
				}
			}
		}

		#endregion ITransferPropertyHandler
	}
}
