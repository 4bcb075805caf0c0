using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;
using Brivelin.CyUtil;
using Brivelin.CyGUI;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyCore;
using Brivelin.CyCore.Text;
using Brivelin.CyCore.Measurement;

using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Drawing;

namespace Brivelin.CyCore.V2D {
    [Serializable]
    public class V2DText : V2DObject, IDeserializationCallback {
        #region constants
        /// <summary>
        /// Umrechnungsfaktor für die Textmaße
        /// </summary>
        private const float TextUnitFactor = 25.41045f;
        #endregion
        #region protected member
        protected Vector2 position;
        /// <summary>
        /// Textbox in 2D world coordinates
        /// </summary>
        protected Poly2 rect;
        /// <summary>
        /// Text String
        /// </summary>
        protected string text;
        /// <summary>
        /// Font of text
        /// </summary>
        protected Font theFont;
        /// <summary>
        /// Farbe des Textes im ViewMap.Draw
        /// </summary>
        protected Color fontColor;
        /// <summary>
        /// Angle of text in Radiant
        /// </summary>
        protected double angle;
        /// <summary>
        /// Is the Text scaled with the dim line
        /// </summary>
        protected bool scaled; // hope not needed 
        /// <summary>
        /// Height of the Font in Pixel
        /// </summary>
        protected float fontHeightPx;
        // for textData // to keep for compatibility
        /// <summary>
        /// Heigth of the textbox in WorldCoordinates
        /// </summary>
        protected double rectHeightWC;
        /// <summary>
        /// Width of the textbox in WorldCoordinates
        /// </summary>
        protected double rectWidthWC;
        /// <summary>
        /// Number of a Line in a Row
        /// </summary>
        protected int lineCount;
        protected int objectVersion;
        protected HAlignment hAlign;
        protected VAlignment vAlign;
        protected V2DTextModifier textModifier; // added for lm_edit
        #endregion

        #region private members
        bool old;
        private const int CurrentObjectVersion = 4;
        #endregion



        #region factory functionality
        private static float GetLineSpacingFontSize(Font font) {
            float height = font.GetHeight();
            int lineSpacing = font.FontFamily.GetLineSpacing(font.Style);
            int ascent = font.FontFamily.GetCellAscent(font.Style);
            int descent = font.FontFamily.GetCellDescent(font.Style);
            float tmpf = height * ascent / lineSpacing;
            tmpf = height * descent / lineSpacing;
            // The result is the font size multiplied by line spacing over ascent. For size 10,
            // spacing 2355 and ascent 1854 this gives about 12.7.
            return font.Size * lineSpacing / ascent;
        }
        private static float GetLineSpacingRatio(Font font) {
            float height = font.GetHeight();
            int lineSpacing = font.FontFamily.GetLineSpacing(font.Style);
            int ascent = font.FontFamily.GetCellAscent(font.Style);
            float tmpf = height * ascent / lineSpacing;
            // The ratio is unitless and depends only on the font family and style, not on the
            // size, so a font can be resized without recomputing it.
            return (float) lineSpacing / (float) ascent;
        }
        /// <summary>
        /// get the height and width of a text in cm
        /// </summary>
        /// <param name="g">used graphic context</param>
        /// <param name="font">font used for the text</param>
        /// <param name="text">text</param>
        /// <param name="height">height, output</param>
        /// <param name="width">width, output</param>
        /// <returns></returns>
        public static bool GetTextBoxDIN(Graphics g, Font font, string text, ref double height, ref double width, bool oldTextMeasure) {
            double tmpD = 1.0;
            return GetTextBoxDIN(g, font, text, ref height, ref width, ref tmpD, oldTextMeasure);
        }

        /// <summary>
        /// Returns false and leaves height, width and fontFactorDIN unchanged when the text is null
        /// or empty, so callers keep their previous values in that case.
        /// </summary>
        public static bool GetTextBoxDIN(Graphics g, Font font, string text, ref double height, ref double width, ref double fontFactorDIN, bool oldTextMeasure = false) {
            if (string.IsNullOrEmpty(text)) {
                // Text ist leer
                return false;
            }
            // Höhe und Breite für den Text bestimmen
            SizeF textSize = g.MeasureString(text, font);
            // Height is measured before the trailing-newline adjustment; with oldTextMeasure set,
            // this value is kept, so a text ending in "\n" gets its height from the unpadded
            // string while its width comes from the padded one.
            height = textSize.Height / g.DpiY * TextUnitFactor;
            if (text.EndsWith("\n")) {
                // letzter Text ist ein Zeilenvorschub, der Text soll aber mit Leerzeichne abgeschlossen sein
                // daher soll auch ein weiteres Leerzeichen hinten angehängt werden
                string tmpS = text + " ";
                // MeasureString ignores a trailing newline, so a space is appended to make the
                // empty last line count. For "A\n" the measured box covers two lines instead of
                // one.
                textSize = g.MeasureString(tmpS, font);
            }
            // Only the new measurement takes the height of the padded string; the old measurement
            // keeps the first height so that stored drawings keep their box size.
            if (!oldTextMeasure) {
                height = textSize.Height / g.DpiY * TextUnitFactor;
            }
            width = textSize.Width / g.DpiX * TextUnitFactor;
            // factor to correct DIN, depending on scale factor
            fontFactorDIN = GetLineSpacingRatio(font);
            width = width * fontFactorDIN;   // mit Umrechnungsfaktor korrigieren für DIN 1:1
            height = height * fontFactorDIN;  // mit Umrechnungsfaktor korrigieren für DIN 1:1
            // in unsere Zeichnungseinheiten umrechnen
            height = height * 0.001;
            width = width * 0.001;
            return true;
        }

        public static string GetOutputText(string text, Document document, IView view) {
            // This method throws on null text. Text without the "[$" marker is returned unchanged,
            // without building variable arguments for each global variable.
            if (text.IndexOf("[$") < 0) {
                // no text variable used
                return text;
            }

            // check if text contains text variable
            String tmpString = text;
            foreach (TextVariable textVariable in DrawUtil.GlobalTextVariables) {
                if (tmpString.Contains(textVariable.Key)) {
                    // Each variable is replaced in the result of the previous replacement, so a
                    // value that itself contains another variable key is expanded again by a later
                    // entry in the list.
                    tmpString = tmpString.Replace(textVariable.Key, textVariable.GetValue(new CoreTextVariableArgs(document, view)));
                }
            }

            return tmpString;
        }

        public static int GetLineCount(string text) {
            // The text is split only on Environment.NewLine. Text separated by a bare "\n" counts
            // as one line here, while Scale counts it with "\n". An empty string gives 1.
            return text.Split((new string[] {Environment.NewLine}), StringSplitOptions.None).Length;
        }
        #endregion
        #region constructors

        public V2DText(Vector2 pos, string text, Font font, double worldHeight, double worldWidth,
            double angle, Color color, int lineCount,
            V2DObjectBehaviorFlags behaviorFlags)
            : this(pos, text, font, worldHeight, worldWidth, false, angle, color, lineCount, HAlignment.Left,
                    VAlignment.Top, behaviorFlags, 10) {
        }

        public V2DText(Vector2 pos, string text, Font font, double worldHeight, double worldWidth,
            double angle, Color color, int lineCount,
            V2DObjectBehaviorFlags behaviorFlags, int priority)
            : this(pos, text, font, worldHeight, worldWidth, false, angle, color, lineCount, HAlignment.Left,
                    VAlignment.Top, behaviorFlags, priority) {
        }
        #pragma warning disable 414
        private double currentScaleFactor = 1; // fuer Skalierung, ein neu erzeugtes V2DText hat Skalierung 1
        #pragma warning restore 414
        /// <summary>
        /// lineCount values of zero or less are stored as 1, because Draw and GetTransformedRect
        /// divide the box height by it.
        /// </summary>
        public V2DText(Vector2 pos, string text, Font font, double worldHeight, double worldWidth, bool scaled,
            double angle, Color color, int lineCount, HAlignment hAlign, VAlignment vAlign,
            V2DObjectBehaviorFlags behaviorFlags, int priority)
            : base(behaviorFlags, priority) {

            objectVersion = CurrentObjectVersion; // Version seit 12.09.2013
            position = new Vector2(pos);
            this.text = text;
            theFont = font;
            this.angle = angle;
            this.scaled = scaled;
            // fontHeightPx must match the current font. Draw divides by it to fit the glyphs into
            // the on-screen box, so it is refreshed wherever the font changes.
            this.fontHeightPx = font.GetHeight();
            this.rectHeightWC = worldHeight;
            this.rectWidthWC = worldWidth;
            this.fontColor = color;
            this.lineCount = lineCount;
            if (this.lineCount <= 0)
                this.lineCount = 1;

            this.hAlign = hAlign;
            this.vAlign = vAlign;
            // The box must be built after rectHeightWC and rectWidthWC are set, because UpdateRect
            // reads them.
            this.UpdateRect();
            this.textModifier = null;
        }

        /// <summary>
        /// Erzeugt ein Objekt, das eine Kopie des übergebenen Vekorobjekts ist.
        /// </summary>
        /// <param name="source"></param>
        public V2DText(V2DText source)
            : base(source) {

            this.objectVersion      = source.objectVersion;
            this.old                = source.old;
            this.position           = new Vector2(source.position);
            // This copy throws when the source text or font is null. The font is cloned so that
            // Scale, which disposes theFont, cannot dispose a font shared with the source.
            this.text               = (string)source.text.Clone();              
            this.theFont            = (Font)source.theFont.Clone();
            this.angle              = source.angle;
            this.scaled             = source.scaled;
            this.fontHeightPx       = source.fontHeightPx;
            this.rectHeightWC       = source.rectHeightWC;
            this.rectWidthWC        = source.rectWidthWC;
            this.fontColor          = source.fontColor;
            this.lineCount          = source.lineCount;
            this.hAlign             = source.hAlign;
            this.vAlign             = source.vAlign;
            this.rect               = new Poly2(source.rect);
            if (source.TextModifier != null) {
                this.textModifier   = new V2DTextModifier(source.TextModifier);
            }
            // The scale factor is copied so that the next Scale call on the copy computes its
            // relative factor from the same base as the source.
            currentScaleFactor      = source.currentScaleFactor;
        }
        #endregion
        protected V2DText(SerializationInfo info, StreamingContext context)
            : base(info, context) {

            this.position           = (Vector2) info.GetValue("Position", typeof (Vector2));
            this.rect               = (Poly2) info.GetValue("Rect", typeof (Poly2));
            this.text               = (string) info.GetValue("Text", typeof (string));
            this.theFont            = (Font) info.GetValue("Font", typeof (Font));
            this.fontColor          = (Color) info.GetValue("FontColor", typeof (Color));
            this.angle              = (double) info.GetValue("Angle", typeof (double));
            this.lineCount          = (int) info.GetValue("LineCount", typeof (int));
            int rectHeightPx        = (int) info.GetValue("RectHeightPx", typeof (int));
            rectHeightWC            = (double) info.GetValue("RectHeightWC", typeof (double));
            rectWidthWC             = (double) info.GetValue("RectWidthWC", typeof (double));

            // GetObjectData always writes RectHeightPx as 0. A nonzero value therefore marks data
            // without Version, HAlign or VAlign; in that case objectVersion stays 0 and the
            // optional fields after it are not read.
            if (rectHeightPx == 0) {
                // seit 16.09.2014: keine Pixel mehr, also Objekt wiederbeleben
                this.objectVersion  = (int) info.GetValue("Version", typeof (int));
                this.hAlign         = (HAlignment) info.GetValue("HAlign", typeof (HAlignment));
                this.vAlign         = (VAlignment) info.GetValue("VAlign", typeof (VAlignment));
                // hope not needed
                this.scaled         = (bool)info.GetValue("Scaled", typeof(bool));
            } else {
                // ohne Validerungsversion deserialisierte Bemaßungen
                try {
                    // Seit Lineal 6: scaled einfach verwenden und initialisieren
                    bool existScaled    = false;
                    // The entries are scanned first because GetValue throws when a name is
                    // missing. The catch below also falls back to unscaled when reading fails.
                    foreach (SerializationEntry entry in info) {
                        if (string.Compare(entry.Name, "Scaled") == 0) {
                            existScaled = true;
                            break;
                        }
                    }
                    if (existScaled) {
                        this.scaled     = (bool) info.GetValue("Scaled", typeof (bool));
                    }  else {
                       this.scaled      = false;
                    }
                }
                catch {
                    this.scaled         = false;
                }
            }

            if (objectVersion >= 2) {
                this.textModifier       = (V2DTextModifier) info.GetValue("TextModifier", typeof (V2DTextModifier));
            }
            // Data older than version 3 keeps the field initializer value 1, so the first Scale
            // call treats the old text as unscaled.
            if (objectVersion >= 3) {
                // currentScaleFactor ist in Version 3
                currentScaleFactor      = info.GetDouble("currentScaleFactor");
            }
            if (objectVersion < 4) {
                // bis Lineal 7.14.02
                old = true;
            } else {
                // Version-4 data may still lack this entry; a missing entry counts as old
                // measurement, the same as older versions.
                try {
                    old = info.GetBoolean("oldTextMeasure");
                } catch {
                    old = true;
                }
            }

        }
         
        #region menber functions
        public override void ClipBounds(double minVal, double maxVal) {
            position.Clamp(minVal, maxVal);
            foreach (Vector2 v2 in rect.Points)
                v2.Clamp(minVal, maxVal);
        }
        
        // V2DObject version
        public override V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap) {
            // No box means nothing to select or draw, and GetDrawingRect then caches null.
            if (rect == null) return null;
            Poly2 transformedRect = GetTransformedRect(viewMan);
            if (transformedRect != null) {
                return new V2DBoundingBox(transformedRect.GetBBox());
            } else {
                return null;
            }
        }

        // V2DObject version
        public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap) {
            // The cached rectangle is reset only in Transform. After Scale or an alignment change
            // it can still hold the earlier box until Transform runs again.
            if (lastDrawingRect == null) {
                lastDrawingRect = GetBoundingBox(viewMan, viewMap);
            }
            return lastDrawingRect;
        }
        
        public override Line2List GetLines() {
            if (Visible || DrawSelectedOnly) {
                Line2List lines = new Line2List();
                // This uses the active view map rather than a passed-in one, so the outline
                // follows the scale of the active view.
                Poly2 r = GetTransformedRect(Application.ActiveViewMap.ViewMan as ViewMan2D);
                for (int n = 1; n < r.PointCount; n++) {   
                    lines.Add(new Line2(r.Points[n - 1], r.Points[n]));
                }
                // UpdateRect always marks the box as closed, so the closing edge is added and four
                // points give four lines.
                if (r.Closed) { 
                    lines.Add(new Line2(r.Points[r.PointCount - 1], r.Points[0]));
                }
                return lines;
            } else {
                return null;
            }
        }

        public override BaseObject CreateBaseObject(ViewMan2D viewMan2D) {
            if (viewMan2D == null) {
                throw new BaseArgumentNullException("viewMan2D");
            }
            if (viewMan2D.ViewManDoc == null) {
                throw new BaseNullReferenceException("viewMan2D.ViewManDoc");
            }
            // Without a view on the first view entry, no document text is created and the caller
            // gets null.
            if (viewMan2D[0].View == null) {
                return null;
            } 
            TextProperties textProperties;
            BText bText = Owner as BText;
            if (bText != null) {
                // A text that already belongs to a BText copies its properties. A new one builds
                // them from this object, so font, alignment and size carry over.
                textProperties = new TextProperties(bText.TextProps); // existing text, copy
            } else {
                textProperties = new TextProperties(typeof(BText), 0, this); // new text, create from this
            }
            Vector3 position = viewMan2D.ViewManCtoWC(this.position);
            BText text = new BText(viewMan2D.ViewManDoc, viewMan2D[0].View, true, position, textProperties, old);
            // The properties are disposed right after construction, so BText must have taken its
            // own copy of them by then.
            textProperties.Dispose();   
            if (old) {
                text.OldTextMeasure=old; // bad; because done twice in BText constructor
            }
            return text;
        }



        public override void Draw(ViewMap2D viewMap, Graphics graphics, V2DObjectDrawingFlags drawingFlags) {
            if (viewMap.rd) {
                return;
            }  
            if (Visible && (!DrawSelectedOnly
                            || (DrawHighlightedOnly && owner != null && this.owner.IsHighlighted))) {


                if (DrawHighlightedOnly && owner != null && !this.owner.IsHighlighted) {
                    return;
                }
                // 50 is the fallback drawing scale when the view manager is not 2D.
                // GetTransformedRect uses the same value, so the drawn text and the hit box stay
                // the same size.
                double scale = 50;
                ViewMan2D viewMan2D = viewMap.ViewMan as ViewMan2D;
                if (viewMan2D != null) {
                    scale = viewMan2D.Scale;
                }
                double height = rectHeightWC;
                double width = rectWidthWC;
                // Scaled text already has its box in drawing units; unscaled text is multiplied by
                // the view scale. A 0.005 high box at scale 50 becomes 0.25.
                if (scaled) {
                    // DIM
                    width = rectWidthWC;
                } else {
                    // BText
                    height = rectHeightWC * scale;
                    width = rectWidthWC * scale;
                }
    
 
                Point p1 = viewMap.ViewManCtoDC(position);
                Point p2 = viewMap.ViewManCtoDC(new Vector2(0, 0));
                // The device height of the box comes from mapping (0,0) and (0,-height) and taking
                // the difference of the two results, so it holds only the scale of the mapping and
                // not the position.
                Point p3 = viewMap.ViewManCtoDC(new Vector2(0, -height));
                if (lineCount <= 0)
                    lineCount = 1;
                // This is the pixel height of one line. Below 1 pixel the text is skipped, which
                // also avoids a zero scale transform.
                int rectHeight = (p3.Y - p2.Y) / lineCount;
                if (rectHeight < 1)
                    return;
                StringFormat stringFormat = new StringFormat();
               
                stringFormat.Alignment = StringAlignment.Near;
                if (hAlign == HAlignment.Center) {
                    stringFormat.Alignment = StringAlignment.Center;
                } else if (hAlign == HAlignment.Right) {
                    stringFormat.Alignment = StringAlignment.Far;
                }
                stringFormat.LineAlignment = StringAlignment.Near;
                if (vAlign == VAlignment.Center) {
                    stringFormat.LineAlignment = StringAlignment.Center;
                } else if (vAlign == VAlignment.Bottom) {
                    stringFormat.LineAlignment = StringAlignment.Far;
                }

                Color usedFontColor = fontColor;
                
                if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Highlighted)) {
                    usedFontColor = DrawUtil.HighlightColor;
                }
                if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Pale)) {
                    usedFontColor = DrawUtil.PaleColorFrom(usedFontColor);
                }
                #pragma warning disable 219
                using (SolidBrush theBrush = new SolidBrush(usedFontColor)) {
#pragma warning restore 219

                    // The state is saved before the transform is replaced and restored in finally,
                    // so a throw while drawing cannot leave the rotated transform on the shared
                    // Graphics.
                    System.Drawing.Drawing2D.GraphicsState oldState = graphics.Save();
                    Matrix tmpParentTransform = graphics.Transform;
                    int offsetOfParentX, offsetOfParentY;
                    offsetOfParentX = 0;
                    offsetOfParentY = 0;
                    if (tmpParentTransform != null) {
                        // current transform has been set from the parent View Graphics
                        offsetOfParentX = (int) graphics.Transform.OffsetX;
                        offsetOfParentY = (int) graphics.Transform.OffsetY;
                    }

                    try {
                        graphics.MeasureString(text, theFont);
                         
                        Matrix matrix = new Matrix();

                        // For printing, the on-screen pixel ratio does not apply. Unscaled text
                        // uses the line-spacing ratio, and scaled text uses 1.1 times 50 over the
                        // drawing scale. At 1:100 that is 0.55.
                        if (Application.IsPrinting) {
                            // feste Ausgaberatio: unskaliert nach Zeilenabstand, skaliert 1.1 bezogen auf Maßstab 1:50
                            float printScale = 1.0f;
                            if (!scaled) {
                                printScale = (float)(GetLineSpacingRatio(theFont));
                            } else {
                                printScale = GetLineSpacingRatio(theFont) * (float)(50.0 / scale);
                                printScale = 1.1f * (float)(50.0 / scale); // 1cm scaliert muss 50cm im Papier sein
                            }
                            matrix.Scale(printScale, printScale, MatrixOrder.Prepend);
                        } else {
                            // The font is drawn at its own pixel height and then scaled so that
                            // one line fills rectHeight. A 20 px line with a 16 px font gives
                            // 1.25.
                            float ratio = rectHeight / fontHeightPx;
                            matrix.Scale(ratio, ratio, MatrixOrder.Prepend);
                        }
                       // Scaling is prepended and rotation and translation are appended, so glyphs
                       // are scaled first, then rotated about the text origin, then moved to the
                       // screen point. The angle is negated because screen Y points down.
                       matrix.Rotate((float)Util.RadiansToDegrees(Util.TwoPI - angle), MatrixOrder.Append);
                        matrix.Translate(p1.X + offsetOfParentX, p1.Y + offsetOfParentY, MatrixOrder.Append);

                        graphics.Transform = matrix;
                        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                        graphics.MeasureString(text, theFont);

                        // A view set in tag takes priority over the drawing view when text
                        // variables are resolved.
                        IView viewForTextVariable = tag as IView;
                        if (viewForTextVariable == null) {
                            viewForTextVariable = viewMap.View;
                        }

                        if (TextModifier == null) {

                            graphics.DrawString(GetOutputText(text, viewMap.View.Document, viewForTextVariable), theFont, theBrush, 0, 0, stringFormat);
                        }
                        else {
                            // only one modification necessary. gets one or none modifications.
                            V2DTextModificationList modifications = TextModifier.Modifications;
                            // Only the first modification is drawn. Text is split into the part
                            // before StartIndex, one modified character, and the rest.
                            if (modifications != null && modifications.Count > 0 && modifications[0] != null) {
                                int start = modifications[0].StartIndex;
                                
                                V2DTextModificationType type = modifications[0].ModificationType;
                                double scaleTM = modifications[0].Scale;

                                // Min keeps Substring in range when StartIndex lies past the end;
                                // in that case the whole text is normal and the modified and rest
                                // parts are null.
                                string normalText = text.Substring(0, Util.Min(start, text.Length));
                                string modifiedText = null; // nur erzeugen wenn es auch einen modified-Character gibt
                                if (text.Length > start)
                                    modifiedText = text.Substring(start, 1);
                                string restText = null; // nur erzeugen wenn es auch einen rest-Character gibt
                                if (text.Length > start + 1)
                                    restText = text.Substring(start + 1, text.Length - (start + 1));

                                PointF zeichnungsPunkt = new PointF(0, 0);
                                float verticalModText = 0; // hoch-/tiefstellung
                                float verticalNormalText = 0; // Ersatz für LineAlignment = Baseline
                                // Es wird die Standardschrift-Groesse verwendet. Vielleicht ist aber die modifizierte
                                // Schriftart groesser! Setze deshalb die "Hoehe" explizit.
                                Font modFont = null;
                                SizeF normalTextSize = graphics.MeasureString(normalText, theFont, zeichnungsPunkt, stringFormat);
                                // modFont wird mit theFont initialisiert und die groesse auf das verbundene Objekt
                           
                                float tmp = theFont.Size;
                                tmp = (float) (tmp * scaleTM);
                                GraphicsUnit unit = theFont.Unit;
                                // The modified font keeps the family, style and unit of the text
                                // font, and only its size is multiplied by the modification scale.
                                // A 10 pt font with scale 0.6 gives 6 pt.
                                modFont = new Font(theFont.Name, tmp, theFont.Style, unit, 0);                                
                                float modFontHeight = modFont.GetHeight();
                                
                                // wenn normaleSchrift geandert wird: DM TX_MODIFICATION_RESCALE, 
                                // muss die Normal Schrift mit den alten skaliert erzeugt werden, sonst aendert sich ihre hoehe
                                BMeasureText mtext = Owner as BMeasureText;
                                if (mtext != null) {
                                    // For the second child text of a measure text with a raised
                                    // character, the normal text moves down by a quarter of the
                                    // modified font height. A 14 px modified height at 96 dpi
                                    // gives 96*14/4/72, about 4.7.
                                    if (mtext.ChildTextIndex == 1 && type == V2DTextModificationType.RaisedScript ) {
                                        // Move 1/4 Great Primer down.  GP = 14dx6/2403 in globale Koordinaten
                                        verticalNormalText = graphics.DpiY * (modFontHeight * 1 / 4 / 72);
                                    }
                                }

                                graphics.DrawString(normalText, theFont, theBrush, 0, verticalNormalText, stringFormat);


                                // normalText + 1 Zeichen ausgeben. PointF muss erst nach vorne verschoben werden, dafür wird die Breite des Strings benötigt.
                                // Ausgabe des modifizierten Zeichens
                                if (modifiedText != null) {
                                    // The modified character starts after the measured width of
                                    // the normal text, in the same unscaled font units as the
                                    // transform.
                                    zeichnungsPunkt.X += normalTextSize.Width;

                                    // bei zentrierter text ausrichtung ist die ausgaberechnung nicht richtig und muss um 1 px nach rechts verschoben werden
                                    if (stringFormat.Alignment == StringAlignment.Center) {
                                        // With centered alignment each part is centered on its own
                                        // x value, so the offset is halved to keep the character
                                        // next to the normal text.
                                        zeichnungsPunkt.X = zeichnungsPunkt.X / 2 + 1;
                                    }

                                    if (type == V2DTextModificationType.Subscript) { // Tiefstellung?

                                        // Move 1/4 Great Primer down.  GP = 14dx6/2403 in globale Koordinaten
                                        verticalModText = graphics.DpiY * (modFontHeight / 72); // normal ist font heigh mal scale faktor = modFontHeight
                                    } else if (type == V2DTextModificationType.RaisedScript) { // Hochstellung
                                        // Move Great Primer up.  GP = 14dx6/2403 in globale Koordinaten. 
                                        // Mit https://de.wikipedia.org/wiki/Inch#Druckerwesen ergibt sich 1 inch/72. 
                                        // modFontHeight ist das GP = 14dx6/72 = ds*7/36
                                        if (vAlign == VAlignment.Bottom) {
                                            // bei unterer Ausrichtung wird der hohe Teil des Buchstabens um 1/2 Great Primer nach oben gesetzt
                                            verticalModText += -(graphics.DpiY * (modFontHeight * 1 / 2 / 72));
                                        } else {
                                            // Move 1/4 Great Primer up.  GP = 14dx6/2403 in globale Koordinaten
                                            verticalModText += -(graphics.DpiY * (modFontHeight * 1 / 4 / 72));
                                        }

                                    } else if (type == V2DTextModificationType.ReScale) {
                                        // für normale Ausgabe wird der Text nicht verschoben
                                        verticalModText = 0;
                                    }
                                }
                                
                                if (modifiedText != null) {
                                    // The normal-text shift is added so that a raised character
                                    // stays level with the normal text moved down above.
                                    graphics.DrawString(modifiedText, modFont, theBrush, zeichnungsPunkt.X, verticalModText + verticalNormalText, stringFormat);
                                }

                               
                                if (restText != null) {
                                    // Position von modifiedText auf den Startwert setzen, dafür wird die breite der Zeichnung benötigt
                                    PointF pt = new PointF(zeichnungsPunkt.X, verticalModText);

                                    // The rest starts after the modified character, but its width
                                    // is measured with the normal font and not modFont. A rescaled
                                    // character can therefore overlap or leave a gap before the
                                    // rest.
                                    zeichnungsPunkt.X += graphics.MeasureString(modifiedText, theFont, pt, stringFormat).Width;
                                   
                                    // The rest is drawn at y 0, so it does not follow the downward
                                    // shift of the normal text.
                                    graphics.DrawString(restText, theFont, theBrush, zeichnungsPunkt.X, 0, stringFormat);
                                }
                            }
                            else {
                                // Text variables are resolved only when there is no usable
                                // modification. The split path draws the raw text.
                                graphics.DrawString(GetOutputText(text, viewMap.View.Document, viewForTextVariable), theFont, theBrush, 0, 0, stringFormat);
                            }
                        }
                    } finally {
                        graphics.Restore(oldState);
                    }
                }
            }                  
        }

        public override void DrawSelected(ViewMap2D viewMap, Graphics graphics) {
            if (Visible || DrawSelectedOnly) {
                Color color = DrawAlwaysNormal ? fontColor : Application.Settings.Selection.SelectionColor;
                Poly2 transformedRect = GetTransformedRect(viewMap.ViewMan as ViewMan2D);
                using (Pen pen = new Pen(color)) {
                    // The loop reads exactly four corners, matching the box from UpdateRect or
                    // GetTransformedRect. A poly with fewer points would throw here.
                    for (int n = 0; n < 4; n++) {
                        int m = n + 1;
                        if (m > 3) {
                            m = 0;
                        }
                        Point p1 = viewMap.ViewManCtoDC(transformedRect.Points[n]);
                        Point p2 = viewMap.ViewManCtoDC(transformedRect.Points[m]);
                        graphics.DrawLine(pen, p1, p2);
                    }
                }
                // Draw reads only fontColor, so it is swapped for the selection color and then
                // restored. A throw inside Draw would leave the selection color in place.
                Color save = fontColor;
                fontColor = color;
                Draw(viewMap, graphics, V2DObjectDrawingFlags.None);
                fontColor = save;
            }
        }

        public override bool SnapToPoint(ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance) {
            bool ret = false;
            double minDist = 0;
            Vector2 p = null;            
            // Snapping uses the owner's polygon, not this text box, and throws when Owner is null.
            // The nearest corner within the distance wins; on a tie the first one found wins.
            foreach (Vector2 v2 in Owner.GetPoly2D(viewMap.ViewMan2D).Points) {
                // Echter Abstand Punkt - Punkt
                double d = point.GetDistanceTo(v2);
                if (distance >= d) {
                    if (!ret) {
                        minDist = d;
                        p = v2;
                        ret = true;
                    } else {
                        if (d < minDist) {
                            minDist = d;
                            p = v2;
                        }
                    }
                }
            }
            if (ret) {
                if (snapPoint != null) {
                    snapPoint.CopyValuesFrom(p);
                }
                return true;
            } else {
                return false;
            }
        }

        public override bool SnapToLine(ViewMap2D viewMap, Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance) {
            bool ret = false;
            double minDist = 0;
            Vector2 p = null;
            Line2 l = null;
            Poly2 poly = Owner.GetPoly2D(viewMap.ViewMan2D);
            // alle Strecken innerhalb des Polynoms testen
            for (int n = 1; n < poly.PointCount; n++) {
                Line2 line = new Line2(poly.Points[n - 1], poly.Points[n]);
                // Segments shorter than 1e-5 are skipped, because a perpendicular foot on a
                // near-zero line is not defined.
                if (line.Length >= 0.00001) {
                    // Echter Abstand Punkt - Linie
                    Vector2 pp = line.PerpendicularPoint(point);
                    if (line.OnLineSegment(pp)) {
                        double d = point.GetDistanceTo(pp);
                        if (distance >= d) {
                            if (!ret) {
                                minDist = d;
                                p = pp;
                                l = line;
                                ret = true;
                            } else {
                                if (minDist > d) {
                                    minDist = d;
                                    p = pp;
                                    l = line;
                                }
                            }
                        }
                    }
                }
            }
            if (poly.Closed) { // erstes und letzter punkt: abschluß des polynoms?
                // The closing edge is tested only when the last point differs from the first, so a
                // closed polygon that repeats its start point gets no zero-length edge.
                if (!Vector2.NearEqual(poly.Points[poly.PointCount - 1], poly.Points[0])) {
                    Line2 line = new Line2(poly.Points[poly.PointCount - 1], poly.Points[0]);
                    Vector2 pp = line.PerpendicularPoint(point);
                    if (line.OnLineSegment(pp)) {
                        double d = point.GetDistanceTo(pp);
                        if (distance >= d) {
                            if (!ret) {
                                minDist = d;
                                p = pp;
                                l = line;
                                ret = true;
                            } else {
                                if (minDist > d) {
                                    minDist = d;
                                    p = pp;
                                    l = line;
                                }
                            }
                        }
                    }
                }
            }
            if (ret) {
                if (snapPoint != null) {
                    snapPoint.CopyValuesFrom(p);
                }
                if (snapLine != null) {
                    // l is set whenever ret is true, so copying the snapped line is safe here.
                    l.CopyValuesTo(snapLine);
                }
                return true;
            } else {
                return false;
            }           
        }

        public override bool SelectByPoint(ViewMap2D viewMap, Vector2 point, ref double distance) {
            Poly2 tRect = GetTransformedRect(viewMap.ViewMan as ViewMan2D);
            // Only hits inside the rotated box select the text; distance is never changed.
            return tRect !=null && tRect.IsPointInside(point);
        }

        /// <summary>
        /// Select by rect (ValuesArray) not implemented yet.
        /// </summary>
        /// <param name="viewMap"></param>
        /// <param name="rect"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public override bool SelectByRect(ViewMap2D viewMap, BBox2 rect, ref double distance) {
            return false;
        }



        public override object Clone() {
            return new V2DText(this);
        }

        public override void Transform(Matrix4 matrix) {
            position.Transform(matrix);
            // Drehung um z-Achse
            Vector3 v1 = new Vector3();
            Vector3 v2 = new Vector3();
            Vector3 v3 = new Vector3();;
            Vector3 v4 = new Vector3();;
            Matrix4.Decompose(matrix, v1, v2, v3, v4);
            // Only the z rotation of the matrix is added to the angle; scaling and shear parts are
            // ignored. The rotation component is negative, so subtracting it from 2π turns it into
            // a positive angle.
            if (!Util.NearZero(v3.z)) {
                // z-Drehung matrix ist negativ (=math-positiv)
                angle += Util.TwoPI - v3.z;
            }
            // Position and angle changed, so the cached drawing rectangle is dropped; the next
            // GetDrawingRect recomputes it.
            lastDrawingRect = null;
        }



        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            // The version is raised on save, so a loaded old object is written back in the current
            // layout.
            objectVersion = CurrentObjectVersion; // seit 12.09.2013
            base.GetObjectData(info, context);
            info.AddValue("Position", position);
            info.AddValue("Rect", rect);
            info.AddValue("Text", text);
            info.AddValue("Font", theFont);
            info.AddValue("FontColor", fontColor);
            info.AddValue("Angle", angle);
            info.AddValue("LineCount", lineCount);
            // RectHeightPx is always written as 0, which the loader reads as the marker for
            // current-layout data.
            info.AddValue("RectHeightPx", 0);
            info.AddValue("RectHeightWC", rectHeightWC);
            info.AddValue("RectWidthWC", rectWidthWC);
            info.AddValue("Scaled", this.scaled);
            info.AddValue("Version", objectVersion);
            info.AddValue("HAlign", hAlign);
            info.AddValue("VAlign", vAlign);
            info.AddValue("TextModifier", textModifier);
            info.AddValue("currentScaleFactor", currentScaleFactor);
            info.AddValue("oldTextMeasure", old);      
        }

        public void OnDeserialization(object sender) {
            if (theFont != null) {
                // Font is serialized but the pixel height is not, so it is recomputed once the
                // font has been restored.
                fontHeightPx = theFont.GetHeight();
            }
        }



        /// <summary>
        /// Wrapper/Get Properties
        /// </summary>
        public Vector2 Position {
            get { return position; }
        }
        /// <summary>
        /// Wrapper/Get Properties: Text String
        /// </summary>
        public string Text {
            get { return text; }
        }
        /// <summary>
        /// Wrapper/Get Properties: Font
        /// </summary>
        public Font TheFont {
            get { return theFont; }
        }
        /// <summary>
        /// Wrapper/Get Properties: Farbe des Textes im ViewMap.Draw
        /// </summary>
        public Color FontColor {
            get { return fontColor; }
        }
        /// <summary>
        /// Wrapper/Get Properties: Winkel des Textes im Bogenmaß
        /// </summary>
        public double Angle {
            get { return angle; }
        }
        /// <summary>
        /// Wrapper/Get Properties: Skalieren des Textes mit der Zeichnung einkalkulieren
        /// </summary>
        public bool Scaled {
            get { return scaled; }
        }
        /// <summary>
        /// Wrapper/Get Properties: Höhe des Textblocks in WorldCoordinaten
        /// </summary>
        public double WorldHeight {
            get { return rectHeightWC; }
        }
        /// <summary>
        /// Wrapper/Get Properties: Breite des Textblocks in WorldCoordinaten
        /// </summary>
        public double WorldWidth {
            get { return rectWidthWC; }
        }
        /// <summary>
        /// Wrapper/Get Properties: Anzahl der Textzeilen
        /// </summary>
        public int LineCount {
            get { return lineCount; }
        }

        public HAlignment HAlign {
            get { return hAlign; }
            set { hAlign = value; }
        }

        public VAlignment VAlign {
            get { return vAlign; }
            set { vAlign = value; }
        }

        public V2DTextModifier TextModifier {
            get { return textModifier; }
            set { textModifier = value; }
        }
       
        /// <summary>
        /// gibt oder setzt die Art der Textmessung
        /// </summary>
        public bool OldTextMeasure {
            get { return old; }
            set { old = value; } // only works before BText is created and added to Document
        }
        #endregion



        /// <summary>
        /// Diese Methode soll die skalierung auf den V2DText anwenden.
        /// Das hat für diesen Text nichts zu bedeuten, daher soll nur der Fonted des Textes neu eingestellt werden
        /// Es können natürlich auch die Parameter rectHeightWC, rectWidthWC neu gesetzt werden als Kompromiss.
        /// </summary>
        /// <param name="scaleFactor">skalierungsfaktor</param>
        public virtual void Scale(double scaleFactor) {
            if (theFont == null) return;
            // The factor is relative to the last applied scale. Going from 2 to 3 multiplies by
            // 1.5, so repeated calls do not compound. A scaleFactor of 0 makes the next call
            // divide by zero.
            double tmpScaleFactor = scaleFactor / currentScaleFactor;
            currentScaleFactor = scaleFactor; // aktuelle Skalierung speichern
            IView iView = Application.ActiveView;
            TextData data = new TextData(theFont, fontColor, scaled, rectHeightWC, hAlign, vAlign); 
            // default Werte falls oben was verändert werden soll
            data.Height = data.Height * (float)tmpScaleFactor;
            if (Scaled) { // Measurement Text
                // Default-Werte falls oben was verändert werden soll, noch mal metrische Größe (vsl. nach Read berechnen)
                data.WorldHeight = Util.Round((this.TheFont.Size) * 0.05f); 
            }
            // this is application scaling - not viewmap because viewMap can be showen in different sicles!
            data.WorldHeight *= tmpScaleFactor; // aktuell unterschiedlich für DIM und BText Bemaßungstext. DIM rechnet hier mit Font.Size * 0.05. Sollen beide dasselbe rechnen, dann DM_SCALE löschen
            // The old font is disposed before it is replaced; this font must not be shared with
            // other objects, as the copy constructor clones it.
            theFont.Dispose();

            theFont = data.CreateFont();
            // die Schrift ist aktualisiert, nur leider noch nicht die anderen Variablen
            fontHeightPx = theFont.GetHeight();
            System.Windows.Forms.ContainerControl ownerControl = null;
            if (iView != null) {
                ownerControl = iView.ViewMap.ViewForm as System.Windows.Forms.ContainerControl;
            } else {
                ownerControl = Application.MDIForm as System.Windows.Forms.ContainerControl;
            }
            if (ownerControl != null) {
                // tmpD receives the line-spacing ratio from the measurement and is used again for
                // the scaled height below.
                double tmpD = 1.0;
                using (Graphics graphics = ownerControl.CreateGraphics()) {
                    // neue Abmessung berechnen
                    V2DText.GetTextBoxDIN(graphics, theFont, text, ref rectHeightWC, ref rectWidthWC, ref tmpD, old);
                } 
                if (scaled) {
                    // Nachkommastelle der Skalierung schneiden und in Public mit abfragbar machen
                    int lc = text.Split(new string[] { "\n" }, StringSplitOptions.None).Length;
                    lineCount = lc;
                    // The measured width-to-height ratio is kept while the height is replaced by
                    // ratio times world height times line count. Zero width makes this ratio
                    // infinite.
                    double ratio = rectHeightWC / rectWidthWC;
                    rectHeightWC = tmpD * data.WorldHeight * lineCount;
                    rectWidthWC = rectHeightWC / ratio;
                }
            } else {
                // Without a control to measure with, only the width is scaled. The height stays as
                // it was, apart from the scaled case above.
                rectWidthWC = rectWidthWC * tmpScaleFactor;
            }
            // Abmessung neu anpassen
            UpdateRect();
        }

        #region private functions
        /// <summary>
        /// Setzt die Maße des Text-Rect entsprechend dem aktuellen Modell
        /// </summary>
        private void UpdateRect() {
            // Four existing points are reused in place, and any other count is rebuilt, so
            // references to the points stay valid across updates.
            if (rect == null) {
                rect = new Poly2();
            } else if (rect.Points.Count != 4) {
                rect.Points.Clear();
            }
            if (rect.Points.Count == 4) {
                // The box hangs down from the anchor at (0,0), with height on -Y and width on +X
                // in unrotated local coordinates.
                rect.Points[0].SetValues(0, 0);
                rect.Points[1].SetValues(0, -rectHeightWC);
                rect.Points[2].SetValues(rectWidthWC, -rectHeightWC);
                rect.Points[3].SetValues(rectWidthWC, 0);
            } else {
                rect.Points.Add(new Vector2(0, 0));
                rect.Points.Add(new Vector2(0, -rectHeightWC));
                rect.Points.Add(new Vector2(rectWidthWC, -rectHeightWC));
                rect.Points.Add(new Vector2(rectWidthWC, 0));
            }
            rect.Closed = true;
        }

        /// <summary>
        /// Returns the transformed rect for textdata with angle and position
        /// </summary>
        /// <param name="viewMan">The ViewMan2D containing the scale.</param>
        /// <returns>A poly2 representing the final text position.</returns>
        private Poly2 GetTransformedRect(ViewMan2D viewMan) {
            double scale = 50;
            if (viewMan != null) {
                scale = viewMan.Scale;
            }
            // Give alle more space for non scaled text if modifiers exists
            Poly2 poly = null;
            // With modifiers, the box grows by the largest modified height once per direction
            // used. A rescale above 1 grows both ways by half, so raised and lowered characters
            // stay inside the hit box.
            if (TextModifier != null) {
                bool upperScript = false;
                bool lowerScript = false;
                double maxScale = 0;
                // The added height is relative to one line. Two lines of 0.01 with a raised scale
                // of 0.6 add 0.003.
                double weightedHeight = rectHeightWC / lineCount;
                foreach(V2DTextModification tm in TextModifier.Modifications) {
                    if (tm != null) {
                        if (tm.ModificationType == V2DTextModificationType.Subscript) {
                            lowerScript = true;
                            maxScale = Util.Max(maxScale, weightedHeight* tm.Scale);
                        } else if (tm.ModificationType == V2DTextModificationType.RaisedScript) {
                            upperScript = true;
                            maxScale = Util.Max(maxScale, weightedHeight* tm.Scale);
                        } else if (tm.ModificationType == V2DTextModificationType.ReScale && tm.Scale > 1) {
                            upperScript = true;
                            lowerScript = true;
                            maxScale = Util.Max(maxScale, weightedHeight* tm.Scale / 2);
                        }
                    }
                }
                double heightNotScaled = rectHeightWC;
                double widthNotScaled = rectWidthWC;
                if (upperScript) {
                    heightNotScaled += maxScale;
                }
                if (lowerScript) {
                    heightNotScaled += maxScale;
                }
                // blow the rect up to dim for alignment
                poly = new Poly2();
                poly.Points.Add(new Vector2(0, 0));
                poly.Points.Add(new Vector2(0, -heightNotScaled));
                poly.Points.Add(new Vector2(widthNotScaled, -heightNotScaled));
                poly.Points.Add(new Vector2(widthNotScaled, 0));
                poly.Closed = true;
            }
            if (poly == null) {
                poly = new Poly2(rect);
            }
            // Unscaled text is stored at 1:1 and enlarged by the view scale, matching how Draw
            // sizes it.
            if (!scaled) {
                poly.Scale(scale, scale);
            }

            BBox2 bbox = poly.GetBBox(); // bbox of poly represents the dims of the text
            // Alignment shifts by the box's own size before rotation, so the anchor stays the
            // aligned point of the box after rotating.
            if (hAlign == HAlignment.Center) {
                poly.Translate(-0.5 * bbox.Width, 0);
            } else if (hAlign == HAlignment.Right) {
                poly.Translate(-bbox.Width, 0);
            }
            if (vAlign == VAlignment.Center) {
                poly.Translate(0, 0.5 * bbox.Height);
            } else if (vAlign == VAlignment.Bottom) {
                poly.Translate(0, bbox.Height);
            }
            // Rotation is about the local origin before the move to position, in the same order as
            // the draw matrix.
            poly.Rotate(angle);
            poly.Translate(position.x, position.y);
            return poly;
        }
        #endregion private functions
    }
}
