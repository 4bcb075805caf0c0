/*
 * Represents a text label in the 2D view layer: an anchor, a string, a font, a colour, an angle
 * and a box sized in world units, drawn through GDI+ and used for hit tests and snapping.
 * CreateRect builds the unrotated box. For bounds, edge lines, selection and the selection
 * outline, CreateTransformedRectangle copies that box, scales it by the view scale unless the text
 * is scaled, shifts it for alignment, rotates it and moves it to the anchor. Draw works out the
 * pixel line height from the world height, builds a scale, rotate and translate matrix, and draws
 * the string, splitting it around one modified character when a modifier is set. Scale recreates
 * the font and re-measures the box with GetTextBoxDIN, and serialization stores a version number
 * so older saved data still loads.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

using Cad.CyCore;
using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Collections;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Text;

namespace Cad.CyCore.V2D
{
	#region V2DText class
	/// <summary>
	/// summary
	/// </summary>
	[Serializable] public class V2DText : V2DObject, IDeserializationCallback
	{
		#region Protected Data
		/// <summary>
		/// Used by GetTextBoxDIN to turn measured inches (pixels divided by DPI) into millimetres,
		/// before the final step to metres.
		/// </summary>
		private const float mmPerInch = 25.41045f;
		/// <summary>
		/// Returns the font family's line spacing divided by its cell ascent, both in design units
		/// for the font's style; for example 2000/1600 gives 1.25. GetTextBoxDIN multiplies the
		/// measured box by it, and Draw uses it for the print scale.
		/// </summary>
		private static float GetFontFactor(Font font) 
		{
			int lineSpacing;
			int cellAscent;
			lineSpacing = font.FontFamily.GetLineSpacing(font.Style);
			cellAscent = font.FontFamily.GetCellAscent(font.Style);
			return (float)lineSpacing / (float)cellAscent;
		}
		/// <summary>
		/// summary
		/// </summary>
		protected Vector2										position;
		/// <summary>
		/// summary
		/// </summary>
		protected Poly2											rect;
		/// <summary>
		/// summary
		/// </summary>
		protected string													text;
		/// <summary>
		/// summary
		/// </summary>
		protected Font											theFont;
		/// <summary>
		/// summary
		/// </summary>
		protected Color											fontColor;
		/// <summary>
		/// summary
		/// </summary>
		protected double											angle;
		/// <summary>
		/// summary
		/// </summary>
		protected bool											scaled;
		/// <summary>
		/// summary
		/// </summary>
		protected float											fontHeightPx;
		/// <summary>
		/// summary
		/// </summary>
		protected double												rectHeightWC;
		/// <summary>
		/// summary
		/// </summary>
		protected double												rectWidthWC;
		/// <summary>
		/// summary
		/// </summary>
		protected int											lineCount;
		// legacy
		/// <summary>
		/// summary
		/// </summary>
		protected int											objectVersion;
		/// <summary>
		/// summary
		/// </summary>
		/// 
		/// <include file='CyCoreDoc.xml' path='CyCore/B2DText/HAlign/*'/>
		protected HAlignment									hAlign;
		/// <summary>
		/// summary
		/// </summary>
		/// 
		/// <include file='CyCoreDoc.xml' path='CyCore/B2DText/VAlign/*'/>
		protected VAlignment									vAlign;
		/// <summary>
		/// summary
		/// </summary>
		/// 
		/// <include file='CyCoreDoc.xml' path='CyCore/B2DText/HideSelectedRectangle/*'/>
		protected V2DTextModifier								textModifier;
		/// <summary>
		/// When true, GetTextBoxDIN keeps the height of the unpadded text even if the text ends in
		/// a newline. Deserialization sets it for data older than version 4 or data lacking the
		/// entry, and CreateBaseObject passes it on to BText.
		/// </summary>
		private bool											oldTextMeasure;
		#endregion

		#region Public Static Functions

		/// <summary>
		/// summary
		/// </summary>
		/// 
		/// <include file='CyCoreDoc.xml' path='CyCore/B2DText/GetTextBoxDIN/*'/>
        public static bool GetTextBoxDIN( System.Drawing.Graphics g,
										  System.Drawing.Font	 font,
										  string				 text,			
								    	  ref double				 height,
										  ref double				 width,
										  bool					 oldTextMeasure ) 
        {
			// Delegates to the full overload with a throwaway factor, so callers that do not need
			// the line-spacing ratio still get height and width in metres.
			double fontFactorDIN;
			fontFactorDIN = 1.0;
			return GetTextBoxDIN(g,font,text,ref height, ref width, ref fontFactorDIN, oldTextMeasure );
		}

		/// <summary>
		/// summary
		/// </summary>
		/// 
		/// <include file='CyCoreDoc.xml' path='CyCore/B2DText/GetTextBoxDIN1/*'/>
        public static bool GetTextBoxDIN( System.Drawing.Graphics g,
										  System.Drawing.Font	 font,
										  string				 text,			
								    	  ref double				 height,
										  ref double				 width,
										  ref double				 fontFactorDIN, bool  oldTextMeasure = false) 
        {
			
			// With no text or no Graphics it returns false and leaves height, width and the factor
			// untouched, so callers such as Scale keep their previous box.
			if (text == null || text == String.Empty || g == null)
				return false;
			SizeF size;
			try
			{
				// If measuring with the given font throws, a fresh Font built from it is measured
				// instead; a second failure propagates to the caller.
				size = g.MeasureString(text, font);
			}
			catch
			{
				font = new Font(font, font.Style);
				size = g.MeasureString(text, font);
			}
			// Pixels become inches through the vertical DPI and then millimetres; e.g. 48 px at 96
			// dpi is 0.5 in, about 12.7 mm.
			height = size.Height / g.DpiY * mmPerInch; 
			//issue in DrawString - final \n ignored
			if (text.EndsWith("\n"))
			{ 
				// A trailing newline is measured with a space appended, so the empty last line
				// counts in the height.
				string paddedText;
				paddedText = text + " ";
				size = g.MeasureString(paddedText, font);
			}
			// The old measure keeps the height from the unpadded string, while the width always
			// comes from the last measurement.
			if (!oldTextMeasure)
				height = size.Height / g.DpiY * mmPerInch; 

			width = size.Width / g.DpiX* mmPerInch; 
			//inch to mm

			fontFactorDIN = GetFontFactor(font);
			// Both sides are stretched by the line-spacing ratio; with 12.7 mm and a factor of
			// 1.25 the height becomes about 15.9 mm, and 0.0159 after the metre conversion.
			width *= fontFactorDIN;
			height *= fontFactorDIN;

			//from mm to m
			height *= 0.001;
			width *= 0.001;

			return true;
        }

		/// <summary>
		/// summary
		/// </summary>
		/// 
		/// <include file='CyCoreDoc.xml' path='CyCore/B2DText/GetOutputText/*'/>
		public static string GetOutputText(string text, Document document, IView view)
		{			
			// Text without the "[$" marker is returned as it is, skipping the variable lookup;
			// null text throws here.
			if (text.IndexOf("[$")<0)//-1
				return text;
			string result;
			result = text;
			// Each global text variable whose key occurs is replaced at every occurrence by its
			// value for this document and view. A value that contains another key can be replaced
			// again by a later variable in the list.
			foreach (TextVariable tVar in DrawUtil.GlobalTextVariables)
				if (result.Contains(tVar.Key))
					result = result.Replace(tVar.Key, tVar.GetValue(new CoreTextVariableArgs(document,view)));
			return result;
		}

		/// <summary>
		/// summary
		/// </summary>
		/// 
		/// <include file='CyCoreDoc.xml' path='CyCore/B2DText/GetLineCount/*'/>
		public static int GetLineCount(string text) 
		{
			// Counts the segments between Environment.NewLine sequences, so two lines joined by
			// one newline give 2 and an empty string gives 1; Scale counts lines by splitting on
			// "\n" instead.
			return text.Split(new string[] {Environment.NewLine}, StringSplitOptions.None).Length;
		}

		#endregion
		#region Public Constructors

		/// <summary>
		/// summary
		/// </summary>
		public V2DText(Vector2				pos, 
					   string				text, 
					   Font					font, 
					   double				worldHeight, 
					   double				worldWidth, 
					   double				angle, 
					   Color				color,
					   int					lineCount,
					   V2DObjectBehaviorFlags behaviorFlags) :
			this (			pos, 
							text, 
							font, 
							worldHeight, 
							worldWidth, 
							false, 
							angle, 
							color, 
							lineCount,
							HAlignment.Left,
							VAlignment.Bottom,
							behaviorFlags,
							10)
		{}
		/// <summary>
		/// summary
		/// </summary>
		public V2DText(Vector2				pos, 
					   string				text, 
					   Font					font, 
					   double				worldHeight, 
					   double				worldWidth, 
					   double				angle, 
					   Color				color,
					   int					lineCount,
					   V2DObjectBehaviorFlags behaviorFlags,
					   int					priority
					   ) :
			this (			pos, 
							text, 
							font, 
							worldHeight, 
							worldWidth, 
							false, 
							angle, 
							color, 
							lineCount,
							HAlignment.Left,
							VAlignment.Bottom,
							behaviorFlags,
							priority)
		{}

		/// <summary>
		/// summary
		/// </summary>
		public V2DText(Vector2				pos, 
					   string				text, 
					   Font					font, 
					   double				worldHeight, 
					   double				worldWidth, 
					   bool					scaled, 
					   double				angle, 
					   Color				color,
					   int					lineCount,				
					   HAlignment			hAlign,
					   VAlignment			vAlign,
					   V2DObjectBehaviorFlags behaviorFlags,
					   int					priority )
			: base(behaviorFlags, priority)
		{
			// New objects start at the current format version, which GetObjectData also writes.
			objectVersion = 4;
			position = new Vector2 (pos);
			this.text = text;
			theFont = font;
			this.angle = angle;
			this.scaled = scaled;
			// The font's pixel line height is cached as the reference that Draw divides the
			// on-screen line height by.
			fontHeightPx = font.GetHeight();
			rectHeightWC = worldHeight;
			rectWidthWC = worldWidth;
			fontColor = color;
			
			this.lineCount = lineCount;
			// A line count below 1 is raised to 1, because Draw and CreateTransformedRectangle
			// divide the box height by it.
			if (this.lineCount < 1)
				this.lineCount = 1;

			this.hAlign = hAlign;
			this.vAlign = vAlign;

			// The unrotated box is built from the world height and width before any modifier is
			// attached.
			CreateRect();
			textModifier = null;
		}

		/// <summary>
		/// summary
		/// </summary>
		public V2DText(V2DText source) : base(source)
		{
			// Position, rect, font and modifier get new instances, so in-place changes on the
			// copy, such as ClipBounds or Scale disposing the font, do not reach the source.
			objectVersion = source.objectVersion;

			oldTextMeasure = source.oldTextMeasure;
			position = new Vector2 (source.position);
			text = (string)source.text.Clone();
			theFont = (Font)source.theFont.Clone();
			angle = source.angle;
			scaled = source.scaled;
			fontHeightPx = source.fontHeightPx;
			rectHeightWC = source.rectHeightWC;
			rectWidthWC = source.rectWidthWC;
			fontColor = source.fontColor;
			lineCount = source.lineCount;
			hAlign = source.hAlign;
			vAlign = source.vAlign;
			rect = new Poly2(source.rect);
			if (source.TextModifier != null)
				textModifier = new V2DTextModifier(source.TextModifier);
			// The last scale is kept, so a later Scale call on the copy computes its ratio from
			// the same starting point.
			currentScaleFactor = source.currentScaleFactor;
        }

		/// <summary>
		/// summary
		/// </summary>
		protected V2DText(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			position = (Vector2)info.GetValue("Position", typeof(Vector2));
			rect = (Poly2)info.GetValue("Rect", typeof(Poly2));
			text = (string)info.GetValue("Text", typeof(string));
			theFont = (Font)info.GetValue("Font", typeof(Font));
			fontColor = (Color)info.GetValue("FontColor", typeof(Color));
			angle = (double)info.GetValue("Angle", typeof(double));	
			lineCount = (int)info.GetValue("LineCount", typeof(int));
			int RectHeight;
			// RectHeightPx acts as the format marker. GetObjectData always writes 0, so zero means
			// the newer layout with Version, alignments and Scaled present, and a non-zero value
			// means older data.
			RectHeight = (int)info.GetValue("RectHeightPx", typeof(int));
			rectHeightWC = (double)info.GetValue("RectHeightWC", typeof(double));
			rectWidthWC = (double)info.GetValue("RectWidthWC", typeof(double));
			if (RectHeight == 0) 
			{
				objectVersion = (int)info.GetValue("Version", typeof(int));
				hAlign = (HAlignment)info.GetValue("HAlign", typeof(HAlignment));
				vAlign = (VAlignment)info.GetValue("VAlign", typeof(VAlignment));
				scaled = (bool)info.GetValue("Scaled", typeof(bool));
			} 
			else 
			{
				try 
				{
					// Older data may lack Scaled, so the entries are searched by name instead of
					// letting GetValue throw, and an absent entry means unscaled. In this branch
					// objectVersion, hAlign and vAlign keep their default values, so the version
					// checks below treat the data as version 0.
					bool foundScaled = false;
					SerializationInfoEnumerator infoEnum = info.GetEnumerator();
					while (infoEnum.MoveNext())
						if (string.Compare(infoEnum.Name,"Scaled")==0)
						{
							foundScaled = true;
							break;
						}
					if (foundScaled)
					{
						scaled = (bool)info.GetValue("Scaled", typeof(bool));
					}
					else 
						scaled = false; //new for old text to mark new texts have a 12 point font
				} 
				catch 
				{
					// old Text info file does not have "Scaled" in it
					scaled = false; //new for old text to mark new texts have a 12 point font
				}
			}
			// Fields added over time are read only when the stored version includes them: the
			// modifier from version 2 and the scale factor from version 3. Otherwise
			// currentScaleFactor keeps its initial 1.0.
			if (objectVersion>=2) 
			{
				textModifier = (V2DTextModifier)info.GetValue("TextModifier", typeof(V2DTextModifier));
			}
			if (objectVersion>=3) 
			{
				currentScaleFactor = info.GetDouble("currentScaleFactor");
			}
			// Data before version 4 always uses the old measure, and version 4 data without the
			// entry falls back to it too.
			if (objectVersion<4) 
				oldTextMeasure = true;
			else 
			{
				//new value may be missing
				try 
				{
					oldTextMeasure = info.GetBoolean("oldTextMeasure");
				}
				catch 
				{
					oldTextMeasure = true;
				}
			}
        }
		#endregion

		#region Public Member Functions
		
		/// <summary>
		/// summary
		/// </summary>
		public override void ClipBounds(double minVal, double maxVal)
		{
			// Clamps the anchor and the four unrotated box corners in place. The world width and
			// height fields stay unchanged, so a later CreateRect rebuilds the box from them.
			position.Clamp(minVal, maxVal);
			foreach (Vector2 point in rect.Points)
				point.Clamp(minVal, maxVal);
		}
		/// <summary>
		/// summary
		/// </summary>
		public override V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap)
		{
			// Dialog "Options\View Settings" where draw text checkbox is deactivated
			if (rect == null)
				return null;

			// A null rect yields no box. Otherwise the result is the axis-aligned bounds of the
			// aligned, rotated and placed rectangle, in view-manager coordinates.
			Poly2 transformed;
			transformed =  CreateTransformedRectangle(viewMan);
			if (transformed != null)
				return new V2DBoundingBox(transformed.GetBBox());
			else
				return null;
		}

		/// <summary>
		/// summary
		/// </summary>
		public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap)
		{
			// The box is computed once and cached in lastDrawingRect; of the methods here, only
			// Transform clears that cache.
			if (lastDrawingRect == null)
				lastDrawingRect = GetBoundingBox(viewMan, viewMap);
			return lastDrawingRect;
		}

		/// <summary>
		/// summary
		/// </summary>
		public override Line2List GetLines()
		{
			// Edges are returned only for visible or selected-only objects, otherwise null. The
			// active view map's manager is used, and if it is not a ViewMan2D the default scale of
			// 50 applies.
			if ((Visible || DrawSelectedOnly))
			{
				Line2List lines = new Line2List ();
			
				Poly2 transformed;
				transformed = CreateTransformedRectangle(Application.ActiveViewMap.ViewMan as ViewMan2D);
				// Consecutive corners form edges, and a closed polygon adds the edge from the last
				// corner back to the first, so the four-corner box gives four lines.
				for (int i=1; i<transformed.PointCount; i++)
					lines.Add(new Line2(transformed.Points[i-1], transformed.Points[i]));

				if (transformed.Closed)
					lines.Add(new Line2(transformed.Points[transformed.PointCount-1], transformed.Points[0]));			

				return lines;
			}
			else
				return null;
		}

		/// <summary>
		/// summary
		/// </summary>
		public override BaseObject CreateBaseObject(ViewMan2D viewMan2D)
		{
            // Converts this view object back into a model BText. A null manager or document
            // throws, and a manager whose first view is missing gives null.
            if (viewMan2D == null)
                throw new BaseArgumentNullException("viewMan2D");
			if( viewMan2D.ViewManDoc == null )
                throw new BaseNullReferenceException("viewMan2D.ViewManDoc");
            if (viewMan2D[0].View == null)
				return null;
			TextProperties props;
			BText ownerText = owner as BText;
			// Text properties come from the owning BText when there is one, otherwise from
			// category 0 of the BText type.
			if (ownerText != null) 
			{
				props = new TextProperties(ownerText.TextProps);
			}
			else 
			{ // old format - we use Category 0:
				props = new TextProperties(typeof(BText), 0, this);
			}
			// The anchor is converted from view-manager coordinates to world coordinates for the
			// new BText.
			Vector3 pt = viewMan2D.ViewManCtoWC(position);
			BText text = new BText(viewMan2D.ViewManDoc, viewMan2D[0].View, true, pt, props, oldTextMeasure);
			// The temporary properties are disposed once BText has been built from them.
			props.Dispose();
			if (oldTextMeasure)
				text.OldTextMeasure = oldTextMeasure;
			return text;
		}

		/// <summary>
		/// summary
		/// </summary>
		public override void Draw(ViewMap2D viewMap, System.Drawing.Graphics graphics, V2DObjectDrawingFlags drawingFlags)
		{
			// Nothing is drawn during recalculation, while hidden, or when the selected-only and
			// highlighted-only flags filter this object out. A selected-only object is still drawn
			// if it is also highlighted-only and its owner is highlighted.
			if (viewMap.IsRecalculation) return;
			if (!Visible)
				return;
			if (DrawSelectedOnly && (!(DrawHighlightedOnly && Owner != null && Owner.IsHighlighted)))
				return;
			if ((DrawHighlightedOnly && Owner != null && !Owner.IsHighlighted))
				return;
			// The view scale defaults to 50 when the manager is not a ViewMan2D. Unscaled texts
			// store their box at scale 1, so the view scale enlarges it; scaled texts store it at
			// final size.
			double scaleFactor = 50;
			ViewMan2D vm2d = viewMap.ViewMan as ViewMan2D;
			if (vm2d != null)
				scaleFactor = vm2d.Scale;
			
			double oHeight = rectHeightWC, oWidth = rectWidthWC;
			if (!scaled) 
			{
				oHeight *= scaleFactor;
				oWidth *= scaleFactor;
			}
			// The anchor in device pixels, which becomes the translation of the drawing matrix.
			Point ul = viewMap.ViewManCtoDC(position);
			
			// Mapping device (0,0) to view coordinates and back, then a point oHeight below it,
			// turns the world height into a pixel distance that does not depend on the anchor.
			Vector2 origin = viewMap.DCtoViewManC(new Point(0,0)); // org in WC
			
			Point org = viewMap.ViewManCtoDC(origin); // org in DC
			Point org1 = viewMap.ViewManCtoDC(new Vector2(origin.x, origin.y-oHeight)); // org in DC
			
			if (lineCount < 1)
				lineCount = 1;
			// Each text line gets the pixel height divided by the line count; e.g. 40 px for 2
			// lines gives 20 px. Below 1 px the text is not drawn.
			int fontHeightDC = (org1.Y-org.Y) / lineCount;
			
			if (fontHeightDC < 1)
				return;

			// Horizontal alignment maps Left, Center and Right to Near, Center and Far.
			// Vertically, Middle maps to Center and Top to Far, and any other value stays Near.
			StringFormat stringFormat = new StringFormat ();
			stringFormat.Alignment = StringAlignment.Near;
			if (hAlign == HAlignment.Center)
				stringFormat.Alignment = StringAlignment.Center;
			else if (hAlign == HAlignment.Right)
				stringFormat.Alignment = StringAlignment.Far;
			stringFormat.LineAlignment = StringAlignment.Near;
			if (vAlign == VAlignment.Middle)
				stringFormat.LineAlignment = StringAlignment.Center;
			else if (vAlign == VAlignment.Top)
				stringFormat.LineAlignment = StringAlignment.Far;

			// Highlighting replaces the colour, and the pale flag then lightens whichever colour
			// was chosen.
			Color c = fontColor;
			if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Highlighted))
				c = DrawUtil.HighlightColor;
			if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Pale))
				c = DrawUtil.PaleColorFrom(c);

			using (SolidBrush textBrush = new SolidBrush (c))
			{
			System.Drawing.Drawing2D.GraphicsState gState;
			// The graphics state is saved here and restored in the finally block, so the matrix
			// and text hint set below do not leak into later drawing, even on the early return
			// after a plain draw.
			gState = graphics.Save();
			Matrix g = graphics.Transform;
			// I guess the real drawing transformation is already setup - here we have to add our special transformation onto it

			int originalX = 0;
			// The current transform's translation is kept and added to the anchor, since the new
			// matrix replaces the whole transform.
			int originalY = 0;
			if (g!=null) 
			{
				// store the old origin:
				originalX = (int)graphics.Transform.OffsetX;
				originalY = (int)graphics.Transform.OffsetY;
			}
			try 
			{
				g = new Matrix();
				// When printing, the scale comes from the font and the view scale instead of the
				// on-screen line height.
				if (Application.IsPrinting) 
				{ // skale is 50
					
					float k = 1.0f;
					if (!scaled) 
					{
						k = GetFontFactor(theFont);
					} 
					else 
					{
						k = GetFontFactor(theFont) * (float)(50.0/scaleFactor);
						k = (float)(1.1f*50.0/scaleFactor); // Adaption gets accumulated with each plot (or in other words: backward conversion is not correct)
					}
                    g.Scale(k, k, MatrixOrder.Prepend);
                    
				} 
				else 
				{
					// On screen the font is scaled so its cached pixel height matches the line
					// height; e.g. 20 px over 16 px gives 1.25.
					float factor = fontHeightDC/fontHeightPx;
                    g.Scale(factor, factor, MatrixOrder.Prepend);

				}

				// The matrix scales first, then rotates by 2π minus the angle converted to
				// degrees, with the angle negated because device y points down, and then moves to
				// the anchor. Drawing at (0,0) therefore lands on the anchor.
				g.Rotate((float)Util.RadiansToDegrees((2.0*Math.PI)-angle), MatrixOrder.Append);
				g.Translate(ul.X + originalX, ul.Y + originalY, MatrixOrder.Append);
				graphics.Transform = g;
				graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
				// Text variables are resolved for the view stored in tag when it is an IView,
				// otherwise for the map's view.
				IView view = tag as IView;
				if(view== null)view = viewMap.View;
				if (TextModifier==null) 
				{
					try 
					{
						// If drawing throws, the font is replaced by a fresh copy built from it
						// and drawing is retried; the replacement is kept for later calls.
						graphics.DrawString(GetOutputText(text,viewMap.View.Document, view), theFont, textBrush, 0.0f, 0.0f, stringFormat);
					}
					catch 
					{
						theFont = new Font(theFont,theFont.Style);
						graphics.DrawString(GetOutputText(text,viewMap.View.Document, view), theFont, textBrush, 0.0f, 0.0f, stringFormat);
					}
					return;
				}
				// do some transformations (eg subscript)
				V2DTextModificationList modifications = TextModifier.Modifications;
				if (modifications!=null && modifications.Count>0)
					if (modifications[0]!=null)
					{
						int pos =  modifications[0].StartIndex;
						V2DTextModificationType type = modifications[0].ModificationType;
						double scale = modifications[0].Scale;
						string string1, string2, string3;
						string1 = text.Substring(0,Util.Min(pos, text.Length));
						string2 = null;
						if (text.Length>pos)
							string2 = text.Substring(pos,1);
						string3 = null;
						if (text.Length>pos+1)
							string3 = text.Substring(pos+1, text.Length-(pos+1));
						PointF p1 = new PointF(0.0f, 0.0f);
						float heightOffset =  0.0f, heightB =  0.0f;
						Font scaledFont = null;
						// The width of the prefix decides where the modified character starts.
						SizeF s = graphics.MeasureString(string1, theFont, p1, stringFormat);
						float size = theFont.Size;
						size *= (float)scale;
					
						GraphicsUnit unit;
						unit = theFont.Unit;
                        // The modified character uses a copy of the font scaled by the
                        // modification's factor, in the same unit.
                        scaledFont = new Font(theFont.Name, size, theFont.Style, unit,  0);
						// Some old fonts miss to position the text the right way
						// We need a size independent indication, whether this is the case:
						// the proportion from font height to gdi+ FontHeight differs from correct valiues.
						float theFontHeight = scaledFont.GetHeight();
						Measurement.BMeasureText measureText = Owner as Measurement.BMeasureText;
						// For a measure text's second child with a superscript, the whole line
						// moves down by DpiY × height × 0.25 / 72; e.g. 96 dpi and height 12 give
						// 4 px.
						if (measureText != null && measureText.ChildTextIndex == 1 && type == V2DTextModificationType.Superscript)
							heightB = (graphics.DpiY*(theFontHeight*0.25f/72f));
						graphics.DrawString(string1, theFont, textBrush, 0.0f, heightB, stringFormat);
						if (string2!=null) 
						{
							p1.X += s.Width;
							// With centred alignment each string is centred on its own x, so the
							// prefix width is halved, plus one pixel.
							if (stringFormat.Alignment== StringAlignment.Center) 
								p1.X = p1.X/2+1;
							// A subscript drops the character by DpiY × height / 72 (96 dpi and
							// height 12 give 16 px). A superscript lifts it by a quarter of that,
							// or by half for top alignment, and a rescale leaves it on the line.
							if (type==V2DTextModificationType.Subscript) 
							{
								heightOffset = graphics.DpiY*(theFontHeight/72f);
							} 
							else if (type==V2DTextModificationType.Superscript) 
							{
								if (vAlign == VAlignment.Top)
									heightOffset += -(graphics.DpiY*(theFontHeight*0.5f/72f));
								else
									heightOffset += -(graphics.DpiY*(theFontHeight*0.25f/72f));
                            }
							else if (type==V2DTextModificationType.ReScale)
							{
								heightOffset = 0;
                            }
						}
						if (string2!=null)
							graphics.DrawString(string2, scaledFont, textBrush, p1.X, heightOffset+heightB, stringFormat);
						// The rest continues after the modified character, measured with the
						// unscaled font, and sits on the unshifted line.
						if (string3!=null) 
						{
							// realocate to the end of string2
							PointF p2 = new PointF(p1.X, heightOffset);
							p1.X += graphics.MeasureString(string2, theFont, p2, stringFormat).Width;
							graphics.DrawString(string3, theFont, textBrush, p1.X, 0.0f, stringFormat);
						}
					}
					else
						graphics.DrawString(GetOutputText(text,viewMap.View.Document, view), theFont, textBrush, 0.0f, 0.0f, stringFormat);
				else
					graphics.DrawString(GetOutputText(text,viewMap.View.Document, view), theFont, textBrush, 0.0f, 0.0f, stringFormat);

			}
			finally 
			{
                graphics.Restore(gState); // needed for the matrix
			}
			}
		}

		/// <summary>
		/// summary
		/// </summary>
		public override void DrawSelected(ViewMap2D viewMap, System.Drawing.Graphics graphics)
		{
			if (!Visible && !DrawSelectedOnly)
				return;

			// Unless DrawAlwaysNormal is set, the outline and the text use the selection colour.
			Color c = DrawAlwaysNormal ? fontColor : Application.Settings.Selection.SelectionColor;

			if(!HideSelectedRectangle)
			{
				Poly2 transformed = CreateTransformedRectangle(viewMap.ViewMan as ViewMan2D);
				using (Pen pen = new Pen (c, 1.0f))
				{
					// Draws the four edges of the placed box, wrapping from corner 3 back to
					// corner 0, so it expects the four-point rectangle.
					for (int i=0; i<4; i++)
					{
						int j=i+1;
						if (j > 3)
							j=0;
						Point ptA = viewMap.ViewManCtoDC(transformed.Points[i]);
						Point ptB = viewMap.ViewManCtoDC(transformed.Points[j]);
						graphics.DrawLine(pen, ptA, ptB);
					}
				}
			}

			// The text is drawn through Draw, with the colour swapped into fontColor for the call
			// and restored afterwards, and without highlight or pale flags.
			Color normalColor = fontColor;
			fontColor = c;
			Draw(viewMap, graphics, V2DObjectDrawingFlags.None);
			fontColor = normalColor;
		}

		/// <summary>
		/// summary
		/// </summary>
		public override bool SnapToPoint(ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance)
		{
			bool found = false;
			double snapDist = 0;
			Vector2 snapPnt = null;
			// The corners come from the owner's polygon, not from this object's box. The nearest
			// corner within distance wins, and on equal distances the first one found stays.
			foreach (Vector2 corner in Owner.GetPoly2D(viewMap.ViewMan2D).Points)
			{
				double dist = point.GetDistanceTo(corner);
				if (distance >= dist)
				{
					if (!found)
					{
						snapDist = dist;
						snapPnt = corner;
						found = true;
					}
					else if (dist < snapDist)
					{
						snapDist = dist;
						snapPnt = corner;
					}
				}			
			}
			if (found)
			{
				// The result is copied into snapPoint when one is given; the hit is still reported
				// as true if snapPoint is null.
				snapPoint?.CopyValuesFrom(snapPnt);
				return true;
			}
			return false;
		}
		/// <summary>
		/// summary
		/// </summary>
		public override bool SnapToLine(ViewMap2D viewMap, Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance)
		{
			bool found = false;
			double snapDist = 0;
			Vector2 snapPnt = null;
			Line2 snapLne = null;
			Poly2 trsfRect = Owner.GetPoly2D(viewMap.ViewMan2D);
			int count = trsfRect.PointCount;
			// For each edge, the foot of the perpendicular from point is tested. Only feet on the
			// segment and within distance count, and the nearest one wins.
			for (int i=1; i<count; i++)
			{
				Line2 edge = new Line2 (trsfRect.Points[i-1], trsfRect.Points[i]);
				// Edges shorter than 0.00001 are skipped, as they have no usable direction.
				if (edge.Length < 0.00001)
					continue;	
				Vector2 perpendicularPoint = edge.PerpendicularPoint(point);
				if (edge.OnLineSegment(perpendicularPoint))
				{
					double dist = point.GetDistanceTo(perpendicularPoint);

					if (distance >= dist)
					{
						if (!found)
						{
							snapDist = dist;
							snapPnt = perpendicularPoint;
							snapLne = edge;
							found = true;
						}
						else if (snapDist > dist)
						{
							snapDist = dist;
							snapPnt = perpendicularPoint;
							snapLne = edge;
						}
					}			
				}
			}
			// The closing edge is tested only for a closed polygon whose last point does not
			// already coincide with the first.
			if (trsfRect.Closed && !Vector2.NearEqual(trsfRect.Points[count-1],trsfRect.Points[0]))
			{
				Line2 edge = new Line2 (trsfRect.Points[count-1], trsfRect.Points[0]);
				Vector2 perpendicularPoint = edge.PerpendicularPoint(point);
				if (edge.OnLineSegment(perpendicularPoint))
				{
					double dist = point.GetDistanceTo(perpendicularPoint);

					if (distance >= dist)
					{
						if (!found)
						{
							snapDist = dist;
							snapPnt = perpendicularPoint;
							snapLne = edge;
							found = true;
						}
						else if (snapDist > dist)
						{
							snapDist = dist;
							snapPnt = perpendicularPoint;
							snapLne = edge;
						}
					}			
				}
			}
			if (found)
			{
				if (snapPoint!= null)
					snapPoint.CopyValuesFrom(snapPnt);
				// snapPoint and snapLine receive copies of the values, so the edge object made
				// here is not shared with the caller.
				if (snapLine!= null)
					snapLne.CopyValuesTo(snapLine);
				return true;
			}
			return false;
		}

		/// <summary>
		/// summary
		/// </summary>
		public override bool SelectByPoint(ViewMap2D viewMap, Vector2 point, ref double distance)
		{
			// A hit needs the point to lie inside the placed, rotated box; distance is not
			// updated.
			Poly2 obbRect = CreateTransformedRectangle(viewMap.ViewMan as ViewMan2D);
			if (obbRect == null)
				return false;

			return obbRect.IsPointInside(point);
		}

		/// <summary>
		/// summary
		/// </summary>
		public override bool SelectByRect(ViewMap2D viewMap, BBox2 rect, ref double distance)
		{
			// Rectangle selection never picks this object.
			return false;
		}

		/// <summary>
		/// summary
		/// </summary>
		public override object Clone()
		{
			return new V2DText (this);
		}

		/// <summary>
		/// summary
		/// </summary>
		public override void Transform(Matrix4 matrix)
		{
			// The anchor takes the full matrix, but of the decomposition only the z rotation
			// changes the text, so scale and shear leave the box size alone. The angle grows by 2π
			// minus that rotation without wrapping; e.g. π/2 adds 3π/2.
			position.Transform (matrix);
			Vector3 scale = new Vector3 ();
			Vector3 shear = new Vector3 ();
			Vector3 rotation = new Vector3 ();
			Vector3 translation = new Vector3 ();
			Matrix4.Decompose(matrix, scale, shear, rotation, translation);
			if (!Util.NearZero(rotation.z))
				angle += (2.0*Math.PI-rotation.z);
			// Clears the cached drawing rectangle, so GetDrawingRect recomputes it on its next
			// call.
			lastDrawingRect = null;
			return;
		}
		#region ISerializable Members
		/// <summary>
		/// summary
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Writing always stamps version 4 and RectHeightPx 0, and the deserializing
			// constructor uses these to pick the newest layout.
			objectVersion = 4;
			// never change the called order, otherwise old save files will not load ever again ...
			base.GetObjectData (info, context);
			info.AddValue("Position", position);
			info.AddValue("Rect", rect);
			info.AddValue("Text", text);
			info.AddValue("Font", theFont);
			info.AddValue("FontColor", fontColor);
			info.AddValue("Angle", angle);
			info.AddValue("LineCount", lineCount);
			info.AddValue("RectHeightPx", 0);
			info.AddValue("RectHeightWC", rectHeightWC);
			info.AddValue("RectWidthWC", rectWidthWC);
			info.AddValue("Scaled", scaled);
			info.AddValue("Version", objectVersion);
			info.AddValue("HAlign", hAlign);
			info.AddValue("VAlign", vAlign);
			info.AddValue("TextModifier", textModifier);
			info.AddValue("currentScaleFactor",currentScaleFactor);
			info.AddValue("oldTextMeasure", oldTextMeasure);
		}
		/// <summary>
		/// summary
		/// </summary>
		public void OnDeserialization(object sender)
		{
			// odd - put it here, because font has to be there
			if (theFont!=null)
				fontHeightPx = theFont.GetHeight();
		}
		#endregion 
		#endregion

		#region Public Properties
		/// <summary>
		/// summary
		/// </summary>
		public Vector2 Position 
		{ 
			get 
			{
				return position;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public string Text 
		{ 
			get 
			{
				return text;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public Font TheFont 
		{ 
			get 
			{
				return theFont;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public Color FontColor 
		{ 
			get 
			{
				return fontColor;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public double Angle 
		{ 
			get 
			{
				return angle;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public bool Scaled 
		{ 
			get 
			{
				return scaled;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public double WorldHeight
		{
			get
			{
				return rectHeightWC;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public double WorldWidth
		{
			get
			{
				return rectWidthWC;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public int LineCount
		{
			get
			{
				return lineCount;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public HAlignment  HAlign
		{
			get 
			{
				return hAlign;
			}
			set 
			{
				hAlign = value;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public VAlignment  VAlign
		{
			get 
			{
				return vAlign;
			}
			set 
			{
				vAlign = value;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public V2DTextModifier TextModifier
		{
			get 
			{
				return textModifier;
			}
			set 
			{
				textModifier = value;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public bool OldTextMeasure
		{
			get 
			{
				return oldTextMeasure;
			}
			set 
			{
				oldTextMeasure = value;
			}
		}
		/// <summary>
		/// summary
		/// </summary>
		public bool HideSelectedRectangle
		{
			// When true, DrawSelected skips the outline and only recolours the text.
			get;
			set;
		}
		/// <summary>
		/// The last factor passed to Scale. It starts at 1.0 so that Scale can apply only the
		/// change since the previous call, and it is serialized from version 3 on.
		/// </summary>
		private double currentScaleFactor = 1.0;
		#endregion
		#region Scale
		/// <summary>
		/// summary
		/// </summary>
		/// 
		/// <include file='CyCoreDoc.xml' path='CyCore/B2DText/Scale/*'/>
		public virtual void Scale (double scaleFactor) 
		{
			// old text have a font height of 12 point - which is kind of a standard font Size
			// so for 50 you get the original, smaller for less and bigger for larger scales
			if (theFont == null)
				return;

			// we need to know how much we need to change the properties as they already have changed.
			// Note: The scaleFactor can only differ due to changes in the hardware settings
			// print preview with the same printer, but an other paper size does not recalculate the distance to page border
			double scaleRatio;
			// E.g. going from 50 to 100 gives a ratio of 2, and a following call at 100 gives 1.
			scaleRatio = scaleFactor / currentScaleFactor;
			currentScaleFactor = scaleFactor;
			IView view;
			view = Application.ActiveView;
			TextData data;
			// The text data is built from the current font and box height, and its font height is
			// scaled by the ratio. For scaled texts the world height is first reset from the font
			// size times 0.05, and then scaled as well.
			data = new TextData(theFont, fontColor, scaled, rectHeightWC, hAlign, vAlign);


			// adapt
			data.Height *= (float)scaleRatio;
			if (Scaled)
				data.WorldHeight = Util.Round(TheFont.Size*0.05f);
			data.WorldHeight *= scaleRatio;
			// The old font is disposed and replaced, and the cached pixel height is refreshed for
			// Draw.
			theFont.Dispose();
			theFont = data.CreateFont();
			fontHeightPx = theFont.GetHeight();

			ContainerControl p;
			// Measuring needs a Graphics, taken from the active view's form or, failing that, the
			// main MDI form.
			if ((view != null))
				p = view.ViewMap.ViewForm;
			else
				p = Application.MDIForm as ContainerControl;
			if (p!=null)
			{
				Graphics g = p.CreateGraphics();
				
				double fontFactorDIN = 1.0;
				// Overwrites the box height and width with the measured size of the new font in
				// metres and returns the line-spacing ratio; with no text they stay as they were.
				GetTextBoxDIN (g, theFont, text, ref rectHeightWC, ref rectWidthWC, ref fontFactorDIN, oldTextMeasure);
				g.Dispose();
				// text.Height seems to be the size of a capital letter which is different from the whole space the text needs
				// in y-direction
				if (scaled) 
				{
					// Scaled texts then get height = ratio × world height × line count, keeping
					// the measured aspect. E.g. measured 0.01 by 0.04 (aspect 0.25), with ratio
					// 1.25, world height 0.005 and two lines, gives 0.0125 by 0.05.
					string[] texts;
                    texts = text.Split(new string[] { "\n" }, StringSplitOptions.None);
					lineCount = texts.Length;
					double aspectRatio;
					aspectRatio = rectHeightWC/rectWidthWC;
					rectHeightWC = fontFactorDIN*data.WorldHeight*lineCount;
					rectWidthWC = rectHeightWC/aspectRatio;
					// Note: the font has not the correct size - however the Textbox does have the correct
					//	proportion (boxwidth/boxheight) - if we now maintain this proportion, we shrink
					//	the text when we resize it so that it fits into the box

				}
			}
			else
				rectWidthWC *= scaleRatio;
			// Without a control, only the width follows the ratio. In both cases the unrotated box
			// is rebuilt from the new sizes.
			CreateRect();
		}
		#endregion

		private void CreateRect()
		{
			// Reuses the four existing corner objects when present, so references into rect stay
			// valid; any other count is cleared and refilled. The corners run from the anchor down
			// by the height, across by the width and back up, with y negative downward.
			if (rect == null)
				rect = new Poly2();
			else if (rect.Points.Count != 4)
				rect.Points.Clear();

			if (rect.Points.Count == 4)
			{
				rect.Points[0].SetValues(0.0, 0.0);
				rect.Points[1].SetValues(0.0, -rectHeightWC);
				rect.Points[2].SetValues(rectWidthWC, -rectHeightWC);
				rect.Points[3].SetValues(rectWidthWC, 0.0);
			}
			else
			{
				rect.Points.Add(new Vector2(0.0, 0.0));
				rect.Points.Add(new Vector2(0.0, -rectHeightWC));
				rect.Points.Add(new Vector2(rectWidthWC, -rectHeightWC));
				rect.Points.Add(new Vector2(rectWidthWC, 0.0));
			}
			rect.Closed = true;
		}

		private Poly2 CreateTransformedRectangle(ViewMan2D viewMan)
		{
			// Defaults to a scale of 50 when no 2D manager is given, matching Draw.
			double scaleFactor = 50;
			if (viewMan != null)
				scaleFactor = viewMan.Scale;

			Poly2 transformed = null;
			if (TextModifier!=null) 
			{
				// if we have a modifier, we have to makeRect longer in some cases
				bool up = false;
				bool down = false;
				double maxAdd = 0.0;
				// h is the height of one line. A subscript or superscript adds h times its scale
				// on its side, and a rescale above 1 adds half of that on both sides; the largest
				// addition is used.
				double h = rectHeightWC/lineCount;
				foreach (V2DTextModification modification in TextModifier.Modifications)
				{
					if (modification!=null) 
					{
						if (modification.ModificationType == V2DTextModificationType.Subscript) 
						{
							down = true;
							maxAdd = Math.Max(maxAdd,h*modification.Scale);
						} 
						else if (modification.ModificationType == V2DTextModificationType.Superscript) 
						{
							up = true;
							maxAdd = Math.Max(maxAdd,h*modification.Scale);
						}
						else if (modification.ModificationType == V2DTextModificationType.ReScale && modification.Scale>1) 
						{
							up = true;
							down = true;
							maxAdd = Math.Max(maxAdd,h*modification.Scale/2.0);
						}
					}
				}
				// Each direction adds maxAdd once; e.g. a height of 0.02 over 2 lines with a
				// superscript at 0.6 gives 0.006 and a box 0.026 high.
				double addY = rectHeightWC;
				double addX = rectWidthWC; // I have no idea how this can make sense, but it works - in AutoCAD, the width of the rectangle is wider
				if (up)
					addY += maxAdd;
				if (down)
					addY += maxAdd;
				transformed = new Poly2();
				transformed.Points.Add(new Vector2(0.0, 0.0));
				transformed.Points.Add(new Vector2(0.0, -addY));
				transformed.Points.Add(new Vector2(addX, -addY));
				transformed.Points.Add(new Vector2(addX, 0.0));
				transformed.Closed = true;
				
			}
			// Without a modifier the stored box is copied, so the shifts below leave rect
			// untouched.
			if (transformed==null)
				transformed = new Poly2 (rect);
			// Unscaled boxes are stored at scale 1 and grow with the view scale.
			if (!scaled)
				transformed.Scale(scaleFactor, scaleFactor);

			// align
			BBox2 bbox = transformed.GetBBox();
			
			// The box hangs right and down from the anchor, so centring moves it left by half its
			// width and right alignment by all of it. Middle and Top move it up by half or all of
			// its height.
			if (hAlign == HAlignment.Center)
				transformed.Translate(-0.5*bbox.Width,0);
			else if (hAlign == HAlignment.Right)
				transformed.Translate(-bbox.Width, 0);
			if (vAlign == VAlignment.Middle)
				transformed.Translate(0,0.5*bbox.Height);
			else if (vAlign == VAlignment.Top)
				transformed.Translate(0, bbox.Height);
			// Alignment is applied before rotating about the origin, so the shift follows the text
			// direction; the last step moves the box to the anchor.
			transformed.Rotate(angle);
			transformed.Translate(position.x, position.y);
			return transformed;
		}
	}
	#endregion
}
