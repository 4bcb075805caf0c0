using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Cad.CyCore;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CySolid;
using Cad.CyUtil;
using Cad.CyVisu;
using Cad.CyVisu.Public;
using NineRays.Obfuscator;
using Win32 = Cad.CyUtil.Win32;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
    /// <summary>
    /// The Cursor will be created by a <see cref="Tool"/> while a user is using this <see cref="Tool"/>.
    /// </summary>
    public abstract class Cursor : IDisposable
    {
        #region GdiXor class

        /// <summary>
        /// Used to draw blitted xor lines on the screen
        /// </summary>
        [NotObfuscate]
        protected sealed class GdiXorDrawing : IDisposable
        {
            #region dll imports

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern int SelectClipRgn(System.IntPtr hdc, System.IntPtr hrgn);
            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern System.IntPtr CreateRectRgn(int x1, int y1, int x2, int y2);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern bool SetViewportOrgEx(System.IntPtr hdc, int X, int Y, System.IntPtr lpPoint);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern bool SetWindowOrgEx(System.IntPtr hdc, int X, int Y, System.IntPtr lpPoint);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern int SetROP2(System.IntPtr hdc, int iDrawMode);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern System.IntPtr CreatePen(PenStyles fnPenStyle, int nWidth, int bColor);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern System.IntPtr CreateSolidBrush(int crColor);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern bool DeleteObject(System.IntPtr hObject);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern System.IntPtr SelectObject(System.IntPtr hdc, System.IntPtr hgdiobj);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern void Rectangle(System.IntPtr hdc, int nLeftRect, int nTopRect, int
            nRightRect, int nBottomRect);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern void Ellipse(System.IntPtr hdc, int nLeftRect, int nTopRect, int
            nRightRect, int nBottomRect);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern void Arc(System.IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect,
            int nXStartArc, int nYStartArc, int nXEndArc, int nYEndArc);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern System.IntPtr GetStockObject(int fnObject);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern bool MoveToEx(System.IntPtr hdc, int X, int Y, System.IntPtr lpPoint);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern bool LineTo(System.IntPtr hdc, int nXEnd, int nYEnd);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern bool BeginPath(System.IntPtr hdc);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern bool EndPath(System.IntPtr hdc);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern bool AbortPath(System.IntPtr hdc);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern bool FillPath(System.IntPtr hdc);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern int SaveDC(System.IntPtr hdc);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern bool RestoreDC(System.IntPtr hdc, int nSavedDC);

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            static extern int SetBkMode(System.IntPtr hdc, int iBkMode);

            #endregion dll imports

            #region fields
            private const int NULL_BRUSH = 5;
            private const int R2_NOTXORPEN = 10;
            private const int PS_SOLID = 0;
            private const int PS_DASH = 1;
            private const int PS_DOT = 2;

            /// <summary>
            /// Enumerates the pen styles type
            /// </summary>
            private enum PenStyles
            {
                /// <summary>
                /// Continuus pen line
                /// </summary>
                PS_SOLID = 0,
                /// <summary>
                /// - - - - - - - 
                /// </summary>
                PS_DASH = 1,
                /// <summary>
                /// . . . . . . .
                /// </summary>
                PS_DOT = 2,
                /// <summary>
                /// _ . _ . _ . _ .
                /// </summary>
                PS_DASHDOT = 3,
                /// <summary>
                /// _ . . _ . . _ 
                /// </summary>
                PS_DASHDOTDOT = 4
            }
            private bool bDisposed;
            /// <summary>
            /// This graphic object together with the <see cref="GdiXorDrawing"/> instance will be used to draw xor graphics.
            /// </summary>
            private readonly System.Drawing.Graphics graphics;
            private IntPtr hDC = System.IntPtr.Zero;
            private IntPtr hPen = System.IntPtr.Zero;
            private IntPtr hOldPen = System.IntPtr.Zero;
            private IntPtr hFont = System.IntPtr.Zero;
            private IntPtr hOldFont = System.IntPtr.Zero;
            private IntPtr hOldBrush = System.IntPtr.Zero;
            private IntPtr hBrush = System.IntPtr.Zero;
            private readonly IntPtr hRgn = System.IntPtr.Zero;
            private const int R2_XORPEN = 7;
            /// <summary>
            /// gdi32 is there only on Windows; elsewhere (Mono on Linux) the same shapes are drawn
            /// with GDI+ on the Graphics, in copy mode as the gdi32 pen draws, with this pen and font.
            /// </summary>
            private static readonly bool NoGdi = Environment.OSVersion.Platform != PlatformID.Win32NT;
            private readonly Pen pen;
            private readonly Font font;
            private int textAlign;
            #endregion

            #region construction
            /// <summary>
            /// Creates an instance of <see cref="GdiXorDrawing"/> with standard values.
            /// </summary>
            /// <param name="graphics">The <see cref="Graphics"/> object to draw on</param>
            [NotObfuscate]
            public GdiXorDrawing(System.Drawing.Graphics graphics)
                : this(graphics, 1, 0)
            {
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="graphics"><see cref="Graphics"/> object to draw on</param>
            /// <param name="penWidth">Width of the pen</param>
            /// <param name="penColor">Color of the pen</param>
            [NotObfuscate]
            public GdiXorDrawing(System.Drawing.Graphics graphics, int penWidth, System.Drawing.Color penColor)
                : this(graphics, penWidth, GdiXorDrawing.RGB(penColor.R, penColor.G, penColor.B))
            {

            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="graphics"><see cref="Graphics"/> object to draw on</param>
            /// <param name="penWidth">Width of the pen</param>
            /// <param name="penColorRGB">Colorcode (RGB-Format)</param>
            [NotObfuscate]
            public GdiXorDrawing(System.Drawing.Graphics graphics, int penWidth, int penColorRGB)
            {
                if (graphics == null)
                {
                    throw new BaseArgumentNullException("graphics");
                }

                this.graphics = graphics;
                if (NoGdi)
                {
                    pen = new Pen(ColorTranslator.FromWin32(penColorRGB), penWidth);
                    font = SystemFonts.DefaultFont;
                    return;
                }
                // The clip region and the transform offset are read before GetHdc because the
                // Graphics object may not be used while its HDC is held. They are then reapplied
                // to the raw HDC, which does not inherit them.
                System.Drawing.Region clipRegion = graphics.Clip;
                if (clipRegion != null)
                {
                    hRgn = clipRegion.GetHrgn(graphics);
                }
                // Only the translation part of the Graphics transform is carried over to the HDC.
                // Rotation and scale are not applied to GDI output.
                int orgX = (int)graphics.Transform.OffsetX;
                int orgY = (int)graphics.Transform.OffsetY;

                hDC = graphics.GetHdc();
                GdiXorDrawing.SetROP2(hDC, R2_NOTXORPEN);
                if (hRgn != System.IntPtr.Zero)
                {
                    SelectClipRgn(hDC, hRgn);
                }
                // The viewport origin is left unchanged when the offset is zero, so GDI output
                // lines up with GDI+ output on the same Graphics.
                if (orgX != 0 || orgY != 0)
                {
                    SetViewportOrgEx(hDC, orgX, orgY, System.IntPtr.Zero);
                }

                hPen = GdiXorDrawing.CreatePen(GdiXorDrawing.PenStyles.PS_SOLID, penWidth, penColorRGB);
                hOldPen = GdiXorDrawing.SelectObject(hDC, hPen);

                // The stock null brush makes Rectangle and Ellipse draw outlines only. It is a
                // stock object and is never created here.
                hBrush = GdiXorDrawing.GetStockObject(NULL_BRUSH);
                hOldBrush = GdiXorDrawing.SelectObject(hDC, hBrush);

                Win32.Gdi32Api.LOGFONT lf = new Win32.Gdi32Api.LOGFONT();
                hFont = Win32.Gdi32Api.CreateFontIndirect(ref lf);
                hOldFont = GdiXorDrawing.SelectObject(hDC, hFont);
            }

            /// <summary>
            /// Constructor with a logical font specification
            /// </summary>
            /// <param name="graphics"><see cref="Graphics"/> object to draw on</param>
            /// <param name="logFont">Specifies the logical font attributes, see <see cref="Win32.Gdi32Api.LOGFONT"/></param>
            [NotObfuscate]
            public GdiXorDrawing(System.Drawing.Graphics graphics, Win32.Gdi32Api.LOGFONT logFont)
            {
                if (graphics == null)
                {
                    throw new BaseArgumentNullException("graphics");
                }

                this.graphics = graphics;
                if (NoGdi)
                {
                    pen = new Pen(Color.Black);
                    FontStyle style = (logFont.lfWeight >= 700 ? FontStyle.Bold : 0) | (logFont.lfItalic != 0 ? FontStyle.Italic : 0) | (logFont.lfUnderline != 0 ? FontStyle.Underline : 0);
                    font = logFont.lfHeight == 0 ? new Font(SystemFonts.DefaultFont, style) : new Font(logFont.lfFaceName ?? "", Math.Abs(logFont.lfHeight), style, GraphicsUnit.Pixel);
                    return;
                }
                hDC = graphics.GetHdc();

                hPen = GdiXorDrawing.CreatePen(GdiXorDrawing.PenStyles.PS_SOLID, 1, 0);
                hOldPen = GdiXorDrawing.SelectObject(hDC, hPen);

                hBrush = GdiXorDrawing.GetStockObject(NULL_BRUSH);
                hOldBrush = GdiXorDrawing.SelectObject(hDC, hBrush);

                hFont = Win32.Gdi32Api.CreateFontIndirect(ref logFont);
                hOldFont = GdiXorDrawing.SelectObject(hDC, hFont);
            }

            ~GdiXorDrawing()
            {
                Dispose(false);
            }

            /// <summary>
            /// Each original object is selected back into the DC before its own handle is deleted.
            /// A GDI object that is still selected into a DC cannot be deleted. ReleaseHdc comes
            /// last, after the DC has its original objects again.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (pen != null)
                {
                    if (disposing)
                    {
                        pen.Dispose();
                        font.Dispose();
                    }
                }
                else if (!bDisposed)
                {
                    GdiXorDrawing.SelectObject(hDC, hOldPen);
                    GdiXorDrawing.DeleteObject(hPen);

                    GdiXorDrawing.SelectObject(hDC, hOldFont);
                    GdiXorDrawing.DeleteObject(hFont);

                    GdiXorDrawing.SelectObject(hDC, hOldBrush);
                    GdiXorDrawing.DeleteObject(hBrush);

                    GdiXorDrawing.DeleteObject(hRgn);
                    graphics.ReleaseHdc(hDC);

                    // Handles are zeroed so a later call on this instance never works on released
                    // GDI objects.
                    hDC = System.IntPtr.Zero;
                    hPen = System.IntPtr.Zero;
                    hOldPen = System.IntPtr.Zero;
                    hFont = System.IntPtr.Zero;
                    hOldFont = System.IntPtr.Zero;
                    hBrush = System.IntPtr.Zero;
                    hOldBrush = System.IntPtr.Zero;
                }

                // The flag is set outside the check, so a second Dispose, whether explicit or from
                // the finalizer, does nothing.
                bDisposed = true;
            }
            #endregion construction

            #region IDisposable
            /// <summary>
            /// Releases all unmanaged resources of this <see cref="GdiXorDrawing"/> object.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion IDisposable

            #region methods
            /// <summary>
            /// Converts red, green and blue values to an integer value which is needed by the <i>Gdi32</i> library
            /// </summary>
            /// <param name="R">Red value.</param>
            /// <param name="G">Green value.</param>
            /// <param name="B">Blue value.</param>
            /// <returns>An integer value representing the RGB color.</returns>
            [NotObfuscate]
            public static int RGB(int R, int G, int B)
            {
                // Packs the channels in GDI COLORREF order, red in the low byte: RGB(255, 0, 0)
                // gives 0x0000FF and RGB(0, 0, 255) gives 0xFF0000. Values above 255 bleed into
                // the next channel, so callers must keep each channel within 0..255.
                return R | (G << 8) | (B << 16);
            }

            /// <summary>
            /// Draws a line with the given points
            /// </summary>
            /// <param name="startPoint">Start <see cref="Point"/> of the line</param>
            /// <param name="endPoint">End <see cref="Point"/> of the line</param>
            [NotObfuscate]
            public void DrawLine(System.Drawing.Point startPoint, System.Drawing.Point endPoint)
            {
                if (pen != null)
                {
                    graphics.DrawLine(pen, startPoint, endPoint);
                    return;
                }
                MoveToEx(hDC, startPoint.X, startPoint.Y, System.IntPtr.Zero);
                LineTo(hDC, endPoint.X, endPoint.Y);
            }

            /// <summary>
            /// Draws a rectangle with the given points
            /// </summary>
            /// <param name="topLeft">Left upper point of the rectangle</param>
            /// <param name="bottomRight">Right lower point of the rectangle</param>
            [NotObfuscate]
            public void DrawRectangle(System.Drawing.Point topLeft, System.Drawing.Point bottomRight)
            {
                if (pen != null)
                {
                    graphics.DrawRectangle(pen, Bounds(topLeft, bottomRight));
                    return;
                }
                Rectangle(hDC, topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
            }

            /// <summary>
            /// Draws an arc with the given points
            /// </summary>
            /// <param name="topLeft">Left upper point of the arcs surrounding rectangle</param>
            /// <param name="bottomRight">Right lower point of the arcs surrounding rectangle</param>
            /// <param name="startPoint">Start point of the arc</param>
            /// <param name="endPoint">End point of the arc</param>
            [NotObfuscate]
            public void DrawArc(System.Drawing.Point topLeft, System.Drawing.Point bottomRight, System.Drawing.Point startPoint, System.Drawing.Point endPoint)
            {
                if (pen != null)
                {
                    // gdi32 draws counterclockwise from the start radial to the end radial (the
                    // same one: a full ellipse); GDI+ angles run clockwise.
                    System.Drawing.Rectangle r = Bounds(topLeft, bottomRight);
                    float a0 = Angle(r, startPoint), sweep = (a0 - Angle(r, endPoint) + 360) % 360;
                    if (r.Width > 0 && r.Height > 0)
                    {
                        graphics.DrawArc(pen, r, a0, sweep == 0 ? -360 : -sweep);
                    }
                    return;
                }
                Arc(hDC, topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y, startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
            }

            /// <summary>
            /// Draws an ellipse with the given points
            /// </summary>
            /// <param name="topLeft">Left upper point of the ellipses surrounding rectangle</param>
            /// <param name="bottomRight">Right lower point of the ellipses surrounding rectangle</param>
            [NotObfuscate]
            public void DrawEllipse(System.Drawing.Point topLeft, System.Drawing.Point bottomRight)
            {
                if (pen != null)
                {
                    graphics.DrawEllipse(pen, Bounds(topLeft, bottomRight));
                    return;
                }
                Ellipse(hDC, topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
            }

            /// <summary>
            /// Outputs text to the current device context
            /// </summary>
            /// <param name="pos">The reference point that is used to align the text</param>
            /// <param name="text">String containing the text to be drawn.</param>
            [NotObfuscate]
            public void DrawText(System.Drawing.Point pos, string text)
            {
                if (pen != null)
                {
                    // TA_RIGHT 2, TA_CENTER 6, TA_BOTTOM 8 (TA_BASELINE 24 is taken as bottom).
                    SizeF size = graphics.MeasureString(text, font);
                    float x = (textAlign & 6) == 6 ? size.Width / 2 : (textAlign & 2) != 0 ? size.Width : 0;
                    graphics.DrawString(text, font, Brushes.Black, pos.X - x, pos.Y - ((textAlign & 8) != 0 ? size.Height : 0));
                    return;
                }
                // Text is drawn as a path and then filled, rather than being output directly.
                // SetBkMode 1 is TRANSPARENT, so no background box is painted behind the glyphs.
                int iSavedDC = SaveDC(hDC);
                int iSaveBkMode = GdiXorDrawing.SetBkMode(hDC, 1);
                BeginPath(hDC);
                Win32.Gdi32Api.TextOut(hDC, pos.X, pos.Y, text, text.Length);
                EndPath(hDC);
                IntPtr hMergeBrush = GdiXorDrawing.CreateSolidBrush(GdiXorDrawing.RGB(0, 0, 0));
                IntPtr hOldDrawBrush = GdiXorDrawing.SelectObject(hDC, hMergeBrush);
                GdiXorDrawing.FillPath(hDC);
                GdiXorDrawing.SetBkMode(hDC, iSaveBkMode);

                // The temporary brush is swapped out before it is deleted, so the DC never holds a
                // deleted brush. RestoreDC then returns the state saved before the text was drawn.
                DeleteObject(GdiXorDrawing.SelectObject(hDC, hOldDrawBrush));
                GdiXorDrawing.RestoreDC(hDC, iSavedDC);
            }

            /// <summary>
            /// Sets the text-alignment for the <see cref="GdiXorDrawing.DrawText(System.Drawing.Point,System.String)"/> function.
            /// </summary>
            /// <param name="wFlags">Lower 4 bits: control horizontal alignment. Upper 4 bits: control vertical alignment.</param>
            /// <remarks>
            /// <br>Allowed bit-flags for horizontal alignment:</br>TA_LEFT\nTA_RIGHT\nTA_CENTER.
            /// <br>Allowed bit-flags for vertical alignment:</br>TA_TOP\nTA_BOTTOM\nTA_BASELINE.
            /// <br>Alignment flags should be combined by using the bitwise OR operator (C++: |)</br>
            /// </remarks>
            [NotObfuscate]
            public void TextAlign(int wFlags)
            {
                // Alignment stays in effect for every later DrawText call on this instance until
                // it is changed again.
                if (pen != null)
                {
                    textAlign = wFlags;
                    return;
                }
                Win32.Gdi32Api.SetTextAlign(hDC, wFlags);
            }

            /// <summary>
            /// The rectangle of two corners in any order.
            /// </summary>
            private static System.Drawing.Rectangle Bounds(System.Drawing.Point a, System.Drawing.Point b)
            {
                return System.Drawing.Rectangle.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
            }

            /// <summary>
            /// The GDI+ angle (degrees, clockwise) of a point seen from the centre of a rectangle.
            /// </summary>
            private static float Angle(System.Drawing.Rectangle r, System.Drawing.Point p)
            {
                return (float)(Math.Atan2(p.Y - (r.Top + r.Height / 2.0), p.X - (r.Left + r.Width / 2.0)) * 180 / Math.PI);
            }
            #endregion methods
        }
        #endregion

        #region static fields
        private static readonly Color4 colorCursor = new Color4(0, 1, 0);
        private static readonly Image imgNotAllowedCursor = ResourceHelper.LoadBitmap("imgNotAllowedCursor");
        #endregion

        #region fields
        private bool bDisposed = false;
        /// <summary>
        /// This is <b>true</b> if the cursor should make a 1:1 copy of the cursor, e.g. when a view is replaced as described in <see cref="ITool.ModifyCursorOnReplace"/>.
        /// </summary>
        protected bool drawOldCursor = false;
        /// <summary>
        /// If there is a width defined for the <see cref="TMF.Tools.BaseTool.DefaultPenColor"/> of this <see cref="Tool"/> this value is used else a default value of 1 will be assigned.
        /// </summary>
        protected int lineWidth = 1;
        /// <summary>
        /// If there is a width defined for the <see cref="TMF.Tools.BaseTool.DefaultPenColor"/> of this <see cref="Tool"/> this value is used else Color.Black will be assigned.
        /// </summary>
        protected System.Drawing.Color lineColor = System.Drawing.Color.Black;
        /// <summary>
        /// The <see cref="Tool"/> that created this <see cref="Cursor"/>.
        /// </summary>
        protected Tool tool;
        /// <summary>
        /// A list of <see cref="Line3"/> making up the Cursor.
        /// </summary>
        protected Line3List lines3D;
        /// <summary>
        /// A list of <see cref="LinePix"/> that are drawn into the view.<br>
        /// This list is updated before each drawing.</br>
        /// </summary>
        protected LinePixList pixelLines;
        /// <summary>
        /// A list of <see cref="LinePix"/> that are drawn into the view.
        /// </summary>
        protected LinePixList pixelSnapHelpLines;
        /// <summary>
        /// The node in the scene graph that represents the cursor.
        /// </summary>
        protected ISceneNode visuObject;
        /// <summary>
        /// Here all vertices of the cursor are saved.
        /// </summary>
        protected IGeometryNode visuFaces;
        /// <summary>
        /// With this member you can specify drawing characters of the cursor, e.g. draw the cursor in dependence from a grid.
        /// </summary>
        protected CursorDrawingFlags drawFlags =
            CursorDrawingFlags.DrawCursor3D |
            CursorDrawingFlags.DrawCrosswire3D |
            CursorDrawingFlags.FillFaces3D;
        /// <summary>
        /// The angle the crosswire should be rotated around its axis.
        /// </summary>
        protected double crosswire3DRotation = 0;
        /// <summary>
        /// Half the length of each crosswire arm in world units, measured from the cursor point.
        /// </summary>
        double crosswire3DSize = 0.1;
        /// <summary>
        /// Offset used to lift a polygon above its plane in <see cref="DrawPoly3D"/>.
        /// </summary>
        private const double
            Double_tolerance = 0.001;
        protected const CursorDrawingFlags drawingFlagsAll =
            CursorDrawingFlags.DrawCursor3D |
            CursorDrawingFlags.DrawCrosswire3D |
            CursorDrawingFlags.FillFaces3D;
        #endregion

        #region construction
        protected Cursor(Tool tool)
        {
            this.tool = tool;
            lines3D = new Line3List();
            pixelLines = new LinePixList();
            pixelSnapHelpLines = new LinePixList();
            visuObject = null;
            visuFaces = null;
        }

        /// <summary>
        /// Inherit from <see cref="IDisposable"/>
        /// </summary>
        /// <param name="bDisposing"></param>
        protected virtual void Dispose(bool bDisposing)
        {
            if (!bDisposed)
            {
                if (bDisposing && visuObject is not null)
                {
                    visuObject.LockDispose = false;
                    SceneManager.DisposeSceneNode(visuObject);
                    visuObject = null;
                }
            }

            bDisposed = true;
        }

        /// <summary>
        /// Singal that this object is not needed anymore
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion construction

        #region methods
        /// <summary>
        /// Gets the list of <see cref="Line3"/> making up the cursor.
        /// </summary>
        protected internal Line3List Lines3D
        {
            get { return lines3D; }
        }

        /// <summary>
        /// Gets a <see cref="LinePixList"/> of all the <see cref="lines3D"/> in pixelcoords.
        /// </summary>
        protected LinePixList PixelLines
        {
            get { return pixelLines; }
        }

        /// <summary>
        /// Creates an arrow in 3D for the <see cref="TMF.Tools.BaseTool"/>s.
        /// </summary>
        /// <param name="line">The <see cref="Line3"/> that specifies the arrows length and direction.</param>
        /// <param name="normal">The normal of the plane the arrow lies in. If <b>null</b> it is set to <see cref="Vector3.unitZ"/>.</param>
        /// <returns>A <see cref="Line3List"/> containing the lines that make up the arrow.</returns>
        protected Line3List CreateArrowLines(Line3 line, Vector3 normal)
        {
            return CreateArrowLines(line, normal, false);
        }

        /// <summary>
        /// Creates an arrow in 3D for the <see cref="TMF.Tools.BaseTool"/>s.
        /// </summary>
        /// <param name="line">The <see cref="Line3"/> that specifies the arrows length and direction.</param>
        /// <param name="normal">The normal of the plane the arrow lies in. If <b>null</b> it is set to <see cref="Vector3.unitZ"/>.</param>
        /// <param name="cloneLine">True if the given line should be cloned and not assigned as is.</param>
        /// <returns>A <see cref="Line3List"/> containing the lines that make up the arrow.</returns>
        protected Line3List CreateArrowLines(Line3 line, Vector3 normal, bool cloneLine)
        {
            // Compute the arrow-length and arrow-width (relative of the crosswire) 
            double dLength = line.Length;
            // arrow for 3D
            double rLength = 0.25 * dLength;
            // Head size scales with the line. For a line of length 10 the head is 2.5 long and 1.8
            // wide, so each barb ends 0.9 to the side of the axis.
            double rWidth = 0.18 * dLength;

            Line3List lineArrow = new Line3List(3);
            // add the base line
            lineArrow.Add(cloneLine ? new Line3(line) : line);

            // Compute the direction and normal
            Vector3 v1 = line.GetDirection(true);
            // The line must not be parallel to the normal, or the cross product is zero and no
            // side direction exists for the barbs.
            Vector3 v2 = normal ?? Vector3.unitZ;

            // If the normal is unit-z the right direction for the arrow will be around -unit-x.
            Vector3 direction = v1.CrossProduct(v2);
            direction.Normalize();
            Vector3 invDirection = direction.Inverted();

            // Compute the crosswire-base of the arrow
            Vector3 p1 = line.p2 - v1 * rLength + direction * (0.5 * rWidth);

            // Create the first crosswire, line 2
            lineArrow.Add(new Line3(line.p2, p1));

            // 2nd crosswire, line 3
            Vector3 p2 = p1 + invDirection * rWidth;
            // p2 mirrors p1 across the shaft: p1 lies +rWidth/2 to the side and p2 lies −rWidth/2,
            // both rLength back from the tip.
            lineArrow.Add(new Line3(line.p2, p2));

            return lineArrow;
        }

        /// <summary>
        /// Only acts for tools that are both IRestrictedAreaTool and ToolNPoints or ToolPolygon;
        /// for anything else the poly is left untouched. The edge that is moved is chosen from
        /// where the current point lies relative to the first point, so the rectangle shrinks
        /// toward its start corner. The resulting poly is written to RestrictedPoly for later use
        /// by DrawRectangle3D.
        /// </summary>
        protected virtual void RestrictPoly(Poly3 poly, Tool theTool)
        {
            if (theTool != null)
            {
                if (theTool is IRestrictedAreaTool restricted)
                {
                    if (theTool is ToolNPoints || theTool is ToolPolygon)
                    {
                        // Needs at least one point in the tool, since index 0 is read.
                        Vector3 start = theTool is ToolNPoints ? (theTool as ToolNPoints).Points[0] : (theTool as ToolPolygon).Poly.Points[0];

                        // Flat-Height is HD, Flat-Width is VD
                        if (!restricted.AllowSwap && (poly.FlatHeight > restricted.MaxHeight || poly.FlatWidth > restricted.MaxWidth)
                            || poly.FlatHeight > restricted.MaxHeight || poly.FlatWidth > restricted.MaxWidth && poly.FlatHeight > restricted.MaxWidth)
                        {
                            int direction = 2;
                            if (theTool.CurrentPoint.y < start.y)
                            {
                                direction = 0;
                            }
                            double diff;
                            if (!restricted.AllowSwap)
                            {
                                diff = restricted.MaxHeight;
                            }
                            else
                            {
                                diff = poly.FlatWidth > restricted.MaxWidth ? restricted.MaxWidth : restricted.MaxHeight;
                            }
                            poly.MoveEdgeParallel(direction, diff - poly.FlatHeight);
                            poly.Extend(diff - poly.FlatHeight, direction);
                        }
                        if (poly.FlatWidth > restricted.MaxWidth)
                        {
                            int direction = 1;
                            if (theTool.CurrentPoint.x < start.x)
                            {
                                direction = 3;
                            }
                            double diff;
                            if (!restricted.AllowSwap)
                            {
                                diff = restricted.MaxWidth;
                            }
                            else
                            {
                                diff = poly.FlatHeight > restricted.MaxWidth ? restricted.MaxWidth : restricted.MaxHeight;
                            }
                            poly.MoveEdgeParallel(direction, diff - poly.FlatWidth);
                        }
                        restricted.RestrictedPoly = poly;
                    }
                }
            }
        }

        protected void DrawLineLength(ViewMap2D viewMap, Graphics graphics, Line3 line)
        {
            Point start;
            // Near-zero lines have no usable midpoint, so the label is anchored at p1 instead.
            if (line.Length > 0.00001)
            {
                Vector3 middle = line.CreateCollinearPoint(line.Length / 2);
                start = viewMap.WCtoDC(middle);
            }
            else
            {
                start = viewMap.WCtoDC(line.p1);
            }
            // Draw the Length
            Unit unitLength = Application.Settings.Unit.Units[1];
            if (unitLength != null)
            {
                string measure = unitLength.FormatValue(line.Length, false) + " " + unitLength.PresentationDescription.Symbol;

                Font fontRuler = new Font("Arial", 10.0f);
                SizeF sizeString = graphics.MeasureString(measure, fontRuler);
                // Moves the text up and left by its own size, so it ends at the anchor point
                // rather than covering it.
                start.Offset((int)-sizeString.Width, -(int)sizeString.Height);
                graphics.DrawString(measure, fontRuler, Brushes.Black, start.X, start.Y);
            }
        }

        protected virtual void DrawViewManLines2D(Graphics graphics, IViewMapGeo viewMap, Vector3 point, Line2List viewManLines)
        {
            // viewMap2D is needed while viewManLines are based in 2D
            ViewMap2D viewMap2D = viewMap as ViewMap2D;
            // viewManLines are in ViewMan coordinates, which only ViewMap2D can map to pixels. An
            // empty list returns before any HDC is taken.
            if (viewMap2D == null || viewManLines.Count == 0)
            {
                return;
            }

            LinePixList lines2D = new LinePixList();
            foreach (Line2 viewManLine in viewManLines)
            {
                Point dcP1 = viewMap2D.ViewManCtoDC(viewManLine.p1);
                Point dcP2 = viewMap2D.ViewManCtoDC(viewManLine.p2);
                // Lines that collapse to a single pixel are skipped.
                if (dcP1 == dcP2)
                {
                    continue;
                }
                LinePix linePix = new LinePix(dcP1, dcP2);
                // A new segment that lies on an already collected pixel line is merged into that
                // line instead of being added. This keeps overlapping collinear pieces from being
                // drawn twice. The continue statements move on to the next collected line when the
                // new segment lies outside it beyond the 0.00001 tolerance.
                foreach (LinePix linePixTmp in lines2D)
                {
                    if (linePixTmp.Contains(dcP1) && linePixTmp.Contains(dcP2))
                    {
                        double isect1 = linePixTmp.SectionIndicator(dcP1);
                        double isect2 = linePixTmp.SectionIndicator(dcP2);

                        if (isect1 < isect2)
                        {
                            if (isect2 < -0.00001)
                            {
                                continue;
                            }
                            if (1.00001 < isect1)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (isect1 < -0.00001)
                            {
                                continue;
                            }
                            if (1.00001 < isect2)
                            {
                                continue;
                            }
                        }

                        if (isect1 < 0.0)
                        {
                            linePixTmp.p2 = dcP1;
                        }
                        else if (isect1 > 1.0)
                        {
                            linePixTmp.p1 = dcP1;
                        }
                        if (isect2 < 0.0)
                        {
                            linePixTmp.p2 = dcP2;
                        }
                        else if (isect2 > 1.0)
                        {
                            linePixTmp.p1 = dcP2;
                        }
                        linePix = null;
                        break;
                    }
                }
                if (linePix != null)
                {
                    lines2D.Add(linePix);
                }
            }

            using (GdiXorDrawing gdiLine = new GdiXorDrawing(graphics, lineWidth, lineColor))
            {
                // The pixel offset of the cursor point from the world origin. For example, if the
                // point maps to (120, 80) and the origin to (100, 100), every line is shifted by
                // (20, −20).
                Point origin = viewMap.WCtoDC(point) -
                            new System.Drawing.Size(viewMap.WCtoDC(new Vector3(0, 0, 0)));
                Size offset = new Size(origin);

                foreach (LinePix linePix in lines2D)
                {
                    Point p1 = linePix.p1 + offset;
                    Point p2 = linePix.p2 + offset;

                    gdiLine.DrawLine(p1, p2);
                }
            }
        }

        /// <summary>
        /// Draws an arrow with the current <see cref="TMF.Tools.BaseTool.DefaultPenColor"/> and the <see cref="TMF.Tools.BaseTool.DefaultBrushColor"/>
        /// </summary>
        /// <param name="viewMap2D">The active <see cref="TMF.ViewMap2D"/>.</param>
        /// <param name="graphics">The <see cref="System.Drawing.Graphics"/> used for the painting.</param>
        /// <param name="line">The line to draw in <see cref="BaseTool.TMFView2D"/> coords.</param>
        /// <param name="color">The brush color to draw with.</param>
        /// <param name="pixelSize">The size for the arrow in pixel.</param>
        /// <param name="drawMeasure">True if the <paramref name="line"/> lenght should be drawn, else false.</param>
        /// <param name="below">If <b>true</b> than the measure is drawn below else it is drawn above.</param>
        protected void DrawArrows2D(ViewMap2D viewMap2D, Graphics graphics, Line3 line, Brush color, int pixelSize, bool drawMeasure, bool below)
        {
            // Line reached from the tool is ALWAYS in WC, this means that the input-points are for sure in WC.
            Vector3 start = line.p1;
            Vector3 end = line.p2;

            // Compute the arrow-length and arrow-width (relative of the crosswire) 
            double arrowLength = viewMap2D.GetDistancePerPixel() * pixelSize;
            double arrowWidth = 0.4 * arrowLength;

            // The points must be transformed to ViewManC for further processing.
            Vector2 p1 = viewMap2D.WCtoViewManC(start);
            Vector2 p2 = viewMap2D.WCtoViewManC(end);

            // Compute the direction and normal of the xy-plane.
            Vector2 direction = p2.SubtractNormalized(p1);

            Vector2 arrow1 = p2.AddedToPoint(arrowLength, direction.Inverted());
            Vector2 arrow2 = arrow1.AddedToPoint(arrowWidth, direction.Perpendiculared());
            Vector2 arrow3 = arrow1.AddedToPoint(arrowWidth, direction.PerpendicularedRight());

            Point dcP2 = viewMap2D.ViewManCtoDC(p2);
            Point dcP1 = viewMap2D.ViewManCtoDC(arrow2);
            Point dcP3 = viewMap2D.ViewManCtoDC(arrow3);
            Point[] arrow = new Point[3];
            arrow[0] = dcP2;
            arrow[1] = dcP1;
            arrow[2] = dcP3;
            graphics.FillPolygon(color, arrow);

            // The second head sits at p1 and points the other way. For that reason its barb sides
            // are swapped relative to the first head.
            Vector2 base1 = p1.AddedToPoint(arrowLength, direction);
            arrow2 = base1.AddedToPoint(arrowWidth, direction.PerpendicularedRight());
            arrow3 = base1.AddedToPoint(arrowWidth, direction.Perpendiculared());
            arrow[0] = viewMap2D.ViewManCtoDC(p1);
            arrow[1] = viewMap2D.ViewManCtoDC(arrow2);
            arrow[2] = viewMap2D.ViewManCtoDC(arrow3);

            graphics.FillPolygon(color, arrow);

            // Extension lines cross both ends of the line. The below flag moves their longer part
            // to the side of the line on which the measure is drawn.
            if (drawMeasure)
                if (line.Length > 0.00001)
                {
                    Line3 upper = line.CreateParallel(below ? (-arrowLength / 2) : (-arrowLength));
                    Line3 lower = line.CreateParallel(below ? (arrowLength) : (arrowLength / 2));
                    dcP2 = viewMap2D.ViewManCtoDC(viewMap2D.WCtoViewManC(upper.p1));
                    dcP1 = viewMap2D.ViewManCtoDC(viewMap2D.WCtoViewManC(lower.p1));
                    Pen dashedPen = new Pen(color);
                    graphics.DrawLine(dashedPen, dcP2, dcP1);
                    dcP2 = viewMap2D.ViewManCtoDC(viewMap2D.WCtoViewManC(upper.p2));
                    dcP1 = viewMap2D.ViewManCtoDC(viewMap2D.WCtoViewManC(lower.p2));
                    graphics.DrawLine(dashedPen, dcP2, dcP1);
                }
        }

        /// <summary>
        /// Draw the <see cref="line"/> length in <see cref="BaseTool.DefaultPenColor"/>.<br>
        /// If a <see cref="Unit"/> for length is set the length is formatted by that unit.</br>
        /// </summary>
        /// <param name="viewMap2D">The <see cref="ViewMap2D"/> to use for intern coordinate-conversions.</param>
        /// <param name="graphics">The <see cref="Graphics"/> to use for text-drawing.</param>
        /// <param name="line">The <see cref="Line3"/> to measure.</param>
        /// <param name="font">The font to use for text drawing.</param>
        /// <param name="textColor">The color used to fill the text.</param>
        /// <param name="showAngle">True if the angle should be drawn.</param>
        /// <param name="below">If <b>true</b> than the measure is drawn below else it is drawn above.</param>
        public static void DrawMeasureText(ViewMap2D viewMap2D, Graphics graphics, Line3 line, Font font, Brush textColor, bool showAngle, bool below)
        {
            if (font == null)
            {
                font = new Font("Arial", 9);
            }
            // The transform is replaced further down, so the state is saved here and restored at
            // the end for the caller.
            GraphicsState originalState = graphics.Save();

            Vector3 p1 = line.p1;
            Vector3 p2 = line.p2;
            Vector3 origin = viewMap2D.ViewMan2D.WCtoViewManC(p1);
            Vector3 delta = viewMap2D.ViewMan2D.WCtoViewManC(p2) - origin;
            Vector2 p1ViewMan = viewMap2D.WCtoViewManC(p1);
            Vector2 lineDirection = viewMap2D.WCtoViewManC(p2).SubtractNormalized(p1ViewMan);

            Vector2 svp1 = viewMap2D.WCtoViewManC(p1);
            Vector2 svp2 = viewMap2D.WCtoViewManC(p2);
            Vector2 dMiddle = svp1.MidPoint(svp2);

            StringFormat centerStringFormat = new StringFormat(StringFormat.GenericTypographic);
            centerStringFormat.Alignment = StringAlignment.Center;
            double dResult = svp1.GetDistanceTo(svp2);
            string sResult = string.Format("{0:F3} {1}", dResult, "m");

            Unit unitLength = Application.Settings.Unit.Units[1];
            if (unitLength != null)
            {
                sResult = unitLength.FormatValue(dResult, true, unitLength.DefaultDescription.Decimals);
            }


            Point dcMiddle = viewMap2D.ViewManCtoDC(dMiddle);

            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();

            int iOffsetX = (int)graphics.Transform.OffsetX;
            int iOffsetY = (int)graphics.Transform.OffsetY;

            PointF ptf = new PointF(dcMiddle.X, dcMiddle.Y);
            // Text is rotated to follow the line. Using π − angle when the line points left
            // instead of 2π − angle keeps the text from appearing upside down.
            if (lineDirection.x < 0)
            {
                matrix.RotateAt((float)Util.RadiansToDegrees(Math.PI - delta.Angle), ptf);
            }
            else
            {
                matrix.RotateAt((float)Util.RadiansToDegrees((2 * Math.PI) - delta.Angle), ptf);
            }
            centerStringFormat.LineAlignment = below ? StringAlignment.Near : StringAlignment.Far;


            // Setting Transform replaces the offset the Graphics already had, so that offset is
            // appended again after the rotation.
            matrix.Translate(iOffsetX, iOffsetY, MatrixOrder.Append);
            graphics.Transform = matrix;

            graphics.DrawString(sResult, font, textColor, dcMiddle.X, dcMiddle.Y, centerStringFormat);

            if (showAngle)
            {
                Vector2 sdp1 = viewMap2D.WCtoViewManC(p1);
                Vector2 sdp2 = viewMap2D.WCtoViewManC(p2);
                dMiddle = sdp1.MidPoint(sdp2);

                // Without a length unit the angle stays in radians but is still labelled with a
                // degree sign.
                dResult = unitLength != null ? Util.RadiansToDegrees(delta.Angle) : delta.Angle;
                sResult = string.Format("{0:F1} {1}", dResult, "°");

                dcMiddle = viewMap2D.ViewManCtoDC(dMiddle);
                centerStringFormat.LineAlignment = below ? StringAlignment.Far : StringAlignment.Near;
                graphics.DrawString(sResult, font, textColor, dcMiddle.X, dcMiddle.Y, centerStringFormat);
            }
            graphics.Restore(originalState);
        }

        protected void CreateDefaultCursor3D()
        {
            visuObject = SceneManager.CreateGroupNode();
            // The node is locked so that scene code does not dispose it. Dispose and the Cursor3D
            // setter unlock or replace it.
            visuObject.LockDispose = true;
            visuFaces = SceneManager.CreateGeometryNode();
            visuFaces.Parent = visuObject;
            visuFaces.Material = SceneManager.CreateBaseMaterial();
            visuFaces.Material.BaseColor.Set(1, 0, 0);
            // Faces are half transparent and two-sided, so they remain visible from behind and do
            // not hide the model.
            visuFaces.Material.Transparency = 0.5;
            visuFaces.Material.TwoSided = true;
        }

        protected void DrawLine3D(Vector3 p1, Vector3 p2, Color4 color = null)
        {
            DrawLine3D(p1, p2, color, false, false, false);
        }
        /// <summary>
        /// Draws a line with the given start and endpoints in the given <see cref="Color"/>.<br>
        /// The drawing is only done if <see cref="drawFlags"/> contains the flag <see cref="CursorDrawingFlags.DrawCursor3D"/>.</br>
        /// </summary>
        /// <param name="p1">Start point of the line to be drawn.</param>
        /// <param name="p2">End point of the line to be drawn.</param>
        /// <param name="color">Color the line should be drawn in or <b>null</b> for the default <see cref="Cursor.colorCursor"/>.</param>
        /// <param name="endless">Set to true means endless lines over the whole visible scene will be drawn.</param>
        /// <param name="stayOnTop">Set to true means the lines will stay on the same place.</param>
        /// <param name="selected">Set to true means the dimensions of the line to be drawn are added up with one.</param>
        protected void DrawLine3D(Vector3 p1, Vector3 p2, Color4 color, bool endless, bool stayOnTop, bool selected, int lineThickness = 1)
        {
            // This is a silent no-op before CreateDefaultCursor3D or after Dispose.
            if (visuObject is null || p1 == null || p2 == null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            ColoredLine3 line = new ColoredLine3();
            // A null color falls back to the green cursor color.
            line.Color = color ?? colorCursor;
            line.Line.p1.CopyValuesFrom(p1);
            line.Line.p2.CopyValuesFrom(p2);
            line.Endless = endless;
            line.ParentNode = visuObject;
            line.StayOnTop = stayOnTop;
            line.Selected = selected;
            line.Width = lineThickness;

            visuObject.Lines3D.Add(line);
        }

        /// <summary>
        /// Draws a crosswire in the given color on the cursors location.<br>
        /// The crosswire always lies in the x-y-plane.</br>
        /// </summary>
        /// <param name="point">Position of the crosswire.</param>
        /// <param name="color">Color the crosswire should be drawn in or <b>null</b> for the default <see cref="Cursor.colorCursor"/>.</param>
        protected virtual void DrawCrosswire3D(Vector3 point, Color4 color = null)
        {
            if (visuObject is null || point is null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCrosswire3D))
            {
                return;
            }

            // create a line visu-object
            ColoredLine3 line = new ColoredLine3();
            line.Color = color ?? colorCursor;

            // set size of crosswire
            line.Line.p1.CopyValuesFrom(point);
            line.Line.p1.x -= crosswire3DSize;
            line.Line.p2.CopyValuesFrom(point);
            line.Line.p2.x += crosswire3DSize;

            line.Endless = false;

            // Rotate it about z-axis (it is planar to the working plane) 
            line.Line.Rotate(line.Line.CreateCollinearPoint(line.Line.Length / 2), Vector3.unitZ, crosswire3DRotation);
            line.ParentNode = visuObject;
            visuObject.Lines3D.Add(line);

            // create a line visu-object
            line = new ColoredLine3();
            line.Color = color ?? colorCursor;

            // set size of crosswire
            line.Line.p1.CopyValuesFrom(point);
            line.Line.p1.y -= crosswire3DSize;
            line.Line.p2.CopyValuesFrom(point);
            line.Line.p2.y += crosswire3DSize;

            line.Endless = false;

            // Rotate it about z-axis (it is planar to the working plane) 
            line.Line.Rotate(line.Line.CreateCollinearPoint(line.Line.Length / 2), Vector3.unitZ, crosswire3DRotation);
            line.ParentNode = visuObject;
            visuObject.Lines3D.Add(line);

            // create a line visu-object
            line = new ColoredLine3();
            line.Color = color ?? colorCursor;

            // set size of crosswire
            line.Line.p1.CopyValuesFrom(point);
            line.Line.p1.z -= crosswire3DSize;
            line.Line.p2.CopyValuesFrom(point);
            line.Line.p2.z += crosswire3DSize;

            // the 3rd line is not planar to the working plane
            line.Endless = false;

            line.ParentNode = visuObject;
            visuObject.Lines3D.Add(line);
        }

        /// <summary>
        /// Draws a polygon in the given color.<br>
        /// Use it in cases planar face is whished.</br>
        /// </summary>
        /// <param name="poly">The polygon to be drawn.</param>
        /// <param name="color">Color the polygon should be drawn in or <b>null</b> for the default <see cref="Cursor.colorCursor"/>.</param>
        /// <remarks>
        /// Visibile lines will not be changed any more.
        /// </remarks>
        protected void DrawPolygon3D(Poly3 poly, Color4 color)
        {
            if (visuObject is null || poly is null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            DrawPoly3D(poly, Vector3.unitZ, color);
        }

        /// <summary>
        /// Draws a polygon in the given color without changing each visible line.<br>
        /// Use it in cases planar shapes are not whished.</br>
        /// </summary>
        /// <param name="poly">The polygon to be drawn.</param>
        /// <param name="color">Color the polygon should be drawn in or <b>null</b> for the default <see cref="Cursor.colorCursor"/>.</param>
        /// <param name="planeNormal">Normal of the plane the poly lies in.</param>
        /// <remarks>
        /// Visibile lines will not be changed any more.
        /// </remarks>
        protected void DrawPolygon3D(Poly3 poly, Vector3 planeNormal, Color4 color = null)
        {
            if (visuObject is null || poly is null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            // Restricts the polygon to a definite area.
            RestrictPoly(poly, tool);

            // If the drawn poly is an instance of ToolPolygon use the ReferencePlane
            ToolPolygon polyTool = tool as ToolPolygon;
            Plane plane = null;
            if (polyTool != null)
            {
                plane = polyTool.ReferencePlane;
            }

            // Holding Ctrl snaps the last edge to multiples of the grid's radial division,
            // measured from the previous edge. The poly needs at least two points here, since
            // Count − 2 is indexed.
            if (System.Windows.Forms.Control.ModifierKeys == Keys.Control)
            {
                Line3 lastEdge = poly.Points.Count > 2 ? new Line3(poly.Points[poly.Points.Count - 3], poly.Points[poly.Points.Count - 2]) : poly.Points.Count > 1 ? new Line3(poly.Points[poly.Points.Count - 2], poly.Points[poly.Points.Count - 1]) : null;
                if (poly.Points.Count > 1)
                {
                    Line3 currentEdge;
                    if (poly.Points.Count == 2)
                    {
                        currentEdge = lastEdge;
                    }
                    else
                    {
                        currentEdge = new Line3(poly.Points[poly.PointCount - 2], poly.Points[poly.PointCount - 1]);
                        // With three or more points the poly's own plane replaces the tool's
                        // reference plane.
                        plane = poly.GetPolygonPlane();
                    }
                    if (plane != null)
                    {
                        // Both edges are brought into plane coordinates, so their angles and the
                        // rotation about Z are measured within the polygon's plane. The edge is
                        // mapped back afterwards.
                        Matrix4 inverseMatrix = plane.CreateInverseMatrix();
                        currentEdge.Transform(inverseMatrix);
                        double dAlpha;
                        if (!ReferenceEquals(currentEdge, lastEdge))
                        {
                            lastEdge.Transform(inverseMatrix);
                            dAlpha = currentEdge.Angle - lastEdge.Angle;
                        }
                        else
                        {
                            dAlpha = lastEdge.Angle;
                        }
                        float angleStepSize = (float)Application.Settings.Grid.RadialDivision;
                        // Rounding to 8 places before Floor keeps an exact multiple, such as
                        // 45/15, from dropping to 2.999… and snapping one step too low. For
                        // example, with step 15 and dAlpha 37: diffCorrection 30, diffCorrection2
                        // 45, diff1 7, diff2 8, so diff = −7 and the result snaps to 30.
                        double diffCorrection = (int)Math.Floor(Util.Round((Util.Abs(dAlpha) / angleStepSize), 8)) * angleStepSize;
                        double diffCorrection2 = diffCorrection + angleStepSize;
                        double diff1 = Util.Abs(dAlpha) - diffCorrection;
                        double diff2 = diffCorrection2 - Util.Abs(dAlpha);
                        double diff;
                        if (diff2 < diff1)
                        {
                            diff = diff2;
                        }
                        else
                        {
                            diff = -diff1;
                        }
                        double alpha;
                        double correction;
                        if (lastEdge.Angle < currentEdge.Angle || Math.Abs(lastEdge.Angle - currentEdge.Angle) < 0.00001 && dAlpha > 0)
                        {
                            alpha = currentEdge.Angle + diff;
                            correction = diff;
                            currentEdge.Rotate(currentEdge.p1, Vector3.unitZ, diff);
                        }
                        else
                        {
                            alpha = currentEdge.Angle - diff;
                            correction = -diff;
                            currentEdge.Rotate(currentEdge.p1, Vector3.unitZ, -diff);
                        }
                        // If the rotation moved the edge away from the target angle, it is turned
                        // back by twice the correction, which snaps to the same step on the other
                        // side.
                        if (Math.Abs(alpha - currentEdge.Angle) > 0.00001)
                        {
                            currentEdge.Rotate(currentEdge.p1, Vector3.unitZ, -2 * correction);
                        }
                        currentEdge.Transform(inverseMatrix.Inverse());
                        // The snapped end point is written both to the tool and to the poly's last
                        // point, so later steps use the corrected position.
                        tool.CurrentPoint.CopyValuesFrom(currentEdge.p2);
                        poly.Points[poly.Points.Count - 1].CopyValuesFrom(tool.CurrentPoint);
                    }
                }
            }

            // A reference plane, if found, overrides the planeNormal argument for the lift of the
            // outline.
            DrawPoly3D(poly, plane != null ? plane.Normal : planeNormal, color);
        }

        /// <summary>
        /// Draws a rectangle for the <see cref="ToolBaseArea"/> with the two given points in the given <see cref="Color"/>.
        /// </summary>
        /// <param name="point"><see cref="Vector3"/> for the current point of the <see cref="ToolBaseArea"/>.</param>
        protected void DrawRectangle3D(Vector3 point)
        {
            // Needs at least one picked point, which is the first corner.
            if (!(tool is ToolNPoints toolTmp) || toolTmp.Count < 1)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            Poly3 polyRectangle = Poly3.CreateShapeRectangular(toolTmp.Points[0], point);

            // Restricts the polygon to a definite area.
            RestrictPoly(polyRectangle, toolTmp);
            DrawPoly3D(polyRectangle, Vector3.unitZ, null);
        }

        /// <summary>
        /// Draws a rectangle for the <see cref="ToolRectanglearea"/> with the two given points in the given <see cref="Color"/>.
        /// </summary>
        /// <param name="point"><see cref="Vector3"/> for the current point of the <see cref="ToolBaseArea"/>.</param>
        /// <param name="planeNormal">Normal of the plane the poly lies in.</param>
        protected Poly3 DrawRectangle3D(Vector3 point, Vector3 planeNormal)
        {
            if (tool is not ToolNPoints tool1 || tool1.Count < 1)
            {
                return null;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return null;
            }
            IRestrictedAreaTool restrictedTool = tool1 as IRestrictedAreaTool;

            // Create a non-restricted poly
            Poly3 polyRectangle = restrictedTool != null ? restrictedTool.RestrictedPoly : Poly3.CreateShapeRectangular(new Vector3(tool1.Points[0]), new Vector3(point), planeNormal);

            // draw it
            DrawPoly3D(polyRectangle, planeNormal, null);

            // and return it
            return polyRectangle;
        }

        /// <summary>
        /// Draws a bounding-box given in the <see cref="BBox3"/> in given <see cref="Color"/>
        /// </summary>
        /// <param name="bounds"><see cref="BBox3"/> to draw.</param>
        /// <param name="color">Color the bounds should be drawn in or <b>null</b> for the default <see cref="Cursor.colorCursor"/>.</param>
        protected void DrawBounds3D(Cad.CyVisu.Public.IBounds bounds, Color4 color)
        {
            DrawBounds3D(bounds, color, false, false, false);
        }

        /// <summary>
        /// Draws a bounding-box given in the <see cref="BBox3"/> in given <see cref="Color"/>
        /// </summary>
        /// <param name="bounds"><see cref="BBox3"/> to draw.</param>
        /// <param name="color">Color the bounds should be drawn in or <b>null</b> for the default <see cref="Cursor.colorCursor"/>.</param>
        /// <param name="endless">Set to true means endless lines over the whole visible scene will be drawn.</param>
        /// <param name="stayOnTop">Set to true means the lines will stay on the same place.</param>
        /// <param name="selected">Set to true means the dimensions of the line to be drawn are added up with one.</param>
        protected void DrawBounds3D(Cad.CyVisu.Public.IBounds bounds, Color4 color, Boolean endless, Boolean stayOnTop, Boolean selected)
        {
            if (visuObject is null || bounds is null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            // counter-clockwise since THEN the front faces the user

            Vector3 top1 = new Vector3(bounds.BoxMin.x, bounds.BoxMin.y, bounds.BoxMax.z);
            Vector3 top2 = new Vector3(bounds.BoxMin.x, bounds.BoxMax.y, bounds.BoxMax.z);
            Vector3 top3 = new Vector3(bounds.BoxMax.x, bounds.BoxMax.y, bounds.BoxMax.z);
            Vector3 top4 = new Vector3(bounds.BoxMax.x, bounds.BoxMin.y, bounds.BoxMax.z);

            Vector3 bottom1 = new Vector3(bounds.BoxMin.x, bounds.BoxMin.y, bounds.BoxMin.z);
            Vector3 bottom2 = new Vector3(bounds.BoxMin.x, bounds.BoxMax.y, bounds.BoxMin.z);
            Vector3 bottom3 = new Vector3(bounds.BoxMax.x, bounds.BoxMax.y, bounds.BoxMin.z);
            Vector3 bottom4 = new Vector3(bounds.BoxMax.x, bounds.BoxMin.y, bounds.BoxMin.z);

            // The 12 box edges: four on top, four on the bottom and four verticals.
            DrawLine3D(top1, top2, color, endless, stayOnTop, selected, 1);
            DrawLine3D(top2, top3, color, endless, stayOnTop, selected, 1);
            DrawLine3D(top3, top4, color, endless, stayOnTop, selected, 1);
            DrawLine3D(top4, top1, color, endless, stayOnTop, selected, 1);


            DrawLine3D(bottom1, bottom2, color, endless, stayOnTop, selected, 1);
            DrawLine3D(bottom2, bottom3, color, endless, stayOnTop, selected, 1);
            DrawLine3D(bottom3, bottom4, color, endless, stayOnTop, selected, 1);
            DrawLine3D(bottom4, bottom1, color, endless, stayOnTop, selected, 1);

            DrawLine3D(bottom1, top1, color, endless, stayOnTop, selected, 1);
            DrawLine3D(bottom2, top2, color, endless, stayOnTop, selected, 1);
            DrawLine3D(bottom3, top3, color, endless, stayOnTop, selected, 1);
            DrawLine3D(bottom4, top4, color, endless, stayOnTop, selected, 1);

        }

        /// <summary>
        /// Draw the bounding box of the passed <see cref="IBounds"/>-reference.<br>
        /// </summary>
        /// <param name="bounds"><see cref="IBounds"/>-reference of the bounding-box.</param>
        /// <param name="color">Color the bounds should be drawn in or <b>null</b> for the default <see cref="Cursor.colorCursor"/>.</param>
        protected void DrawBoundingBox3D(Cad.CyVisu.Public.IBounds bounds, Color4 color)
        {
            if (visuObject is null || bounds is null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            Vector3 top1 = new Vector3(bounds.BoxMin.x, bounds.BoxMin.y, bounds.BoxMax.z);
            Vector3 top2 = new Vector3(bounds.BoxMin.x, bounds.BoxMax.y, bounds.BoxMax.z);
            Vector3 top3 = new Vector3(bounds.BoxMax.x, bounds.BoxMax.y, bounds.BoxMax.z);
            Vector3 top4 = new Vector3(bounds.BoxMax.x, bounds.BoxMin.y, bounds.BoxMax.z);

            Vector3 bottom1 = new Vector3(bounds.BoxMin.x, bounds.BoxMin.y, bounds.BoxMin.z);
            Vector3 bottom2 = new Vector3(bounds.BoxMin.x, bounds.BoxMax.y, bounds.BoxMin.z);
            Vector3 bottom3 = new Vector3(bounds.BoxMax.x, bounds.BoxMax.y, bounds.BoxMin.z);
            Vector3 bottom4 = new Vector3(bounds.BoxMax.x, bounds.BoxMin.y, bounds.BoxMin.z);

            // One Poly3 is reused for all six faces. This works because DrawPoly3D copies a poly
            // whenever a normal is given, and every call here passes one.
            Poly3 poly = new Poly3(4, true);
            poly.Points.Add(top1);
            poly.Points.Add(top2);
            poly.Points.Add(top3);
            poly.Points.Add(top4);
            DrawPolygon3D(poly, Vector3.unitZ, null);
            poly.Points.Clear();
            poly.Points.Add(bottom1);
            poly.Points.Add(top1);
            poly.Points.Add(top4);
            poly.Points.Add(bottom4);
            DrawPolygon3D(poly, Vector3.negativeUnitY, null);
            poly.Points.Clear();
            poly.Points.Add(bottom4);
            poly.Points.Add(top4);
            poly.Points.Add(top3);
            poly.Points.Add(bottom3);
            DrawPolygon3D(poly, Vector3.negativeUnitY, null);
            poly.Points.Clear();
            poly.Points.Add(bottom3);
            poly.Points.Add(top3);
            poly.Points.Add(top2);
            poly.Points.Add(bottom2);
            DrawPolygon3D(poly, Vector3.negativeUnitY, null);
            poly.Points.Clear();
            poly.Points.Add(bottom2);
            poly.Points.Add(top2);
            poly.Points.Add(top1);
            poly.Points.Add(bottom1);
            DrawPolygon3D(poly, Vector3.negativeUnitY, null);
            poly.Points.Clear();
            poly.Points.Add(bottom1);
            poly.Points.Add(bottom4);
            poly.Points.Add(bottom3);
            poly.Points.Add(bottom2);
            DrawPolygon3D(poly, Vector3.unitZ, null);

        }

        /// <summary>
        /// Draws a <see cref="Solid"/> primitive centered on the solid and in given <see cref="Color"/>
        /// </summary>
        /// <param name="solid"><see cref="Solid"/> to draw.</param>
        /// <param name="color">Color the solid should be drawn in or <b>null</b> for the default <see cref="Cursor.colorCursor"/>.</param>
        protected void DrawSolid3D(Solid solid, Color4 color)
        {
            if (visuObject is null || solid is null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            Poly3ExList polys = solid.FacesPolys();
            BBox3 bounds = polys.GetBBox();
            // The faces are centred on the origin so that Draw3D can move the whole cursor onto
            // the point. Only the outer contour of each face is drawn.
            polys.Translate(-bounds.GetCenter());

            foreach (Poly3Ex poly in polys)
            {
                DrawPolygon3D(poly.Contours[0], null);
            }
        }

        /// <summary>
        /// Draws a <see cref="Poly3"/> in the given color without changing each visible line.<br>
        /// </summary>
        /// <param name="poly">The poly to be drawn.</param>
        /// <param name="color">Color the poly should be drawn in or <b>null</b> for the default <see cref="Cursor.colorCursor"/>.</param>
        /// <param name="planeNormal">Normal of the plane the poly lies in.</param>
        /// <remarks>
        /// Visibile lines will not be changed any more.
        /// </remarks>
        protected void DrawPoly3D(Poly3 poly, Vector3 planeNormal, Color4 color)
        {
            if (visuObject is null || poly is null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            // The caller's poly is drawn directly only when no normal is given. Otherwise a copy
            // is shifted, and the caller's points stay unchanged.
            Poly3 polyOffset = poly;

            // Just let the poly lie above the plane (otherwise, lines are not visible anymore)
            if (planeNormal is not null)
            {
                polyOffset = new Poly3(poly);
                // Lifting by 0.001 along the normal keeps the outline from lying in the same plane
                // as the faces, where the lines would no longer be visible.
                polyOffset.Translate(Double_tolerance * planeNormal);
            }

            foreach (Line3 line in polyOffset.GetEdges())
            {
                DrawLine3D(line.p1, line.p2, color);
            }

            // Draw the planar faces
            if (poly.Closed && polyOffset.Points.Count > 2 && visuFaces is not null && FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.FillFaces3D))
            {
                visuFaces.AddPolygon(polyOffset);
            }
        }

        public virtual Tool Tool
        {
            get { return tool; }
            set { tool = value; }
        }

        public virtual ISceneNode Cursor3D
        {
            get { return visuObject; }
            set
            {
                // The previous node is disposed when it is replaced, so the cursor owns exactly
                // one scene node.
                if ((visuObject != null) && (visuObject != value))
                {
                    SceneManager.DisposeSceneNode(visuObject);
                }
                visuObject = value;
            }
        }

        public virtual bool DrawOldCursor
        {
            get { return drawOldCursor; }
            set { drawOldCursor = value; }
        }

        public virtual System.Drawing.Color LineColor
        {
            get { return lineColor; }
            set { lineColor = value; }
        }

        public double SizeCrosswire3D
        {
            get { return crosswire3DSize; }
            set { crosswire3DSize = value; }
        }

        /// <summary>
        /// Method to draw the cursor.<br>
        /// See also <see cref="DrawSnap"/>.</br>
        /// </summary>
        /// <param name="graphics">The graphics object to draw on.</param>
        /// <param name="viewMap">The <see cref="IViewMapGeo"/> to draw the cursor.</param>
        /// <param name="point">WC coords of the current cursor used to specify the <see cref="LinePix"/>s.</param>
        public virtual void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            if (lines3D.Count > 0)
            {
                // lines3D are relative to the world origin and are drawn shifted to the point,
                // including the tool's toggle offset.
                DrawLines3D(graphics, viewMap, point + tool.ToggleOffset);
            }
        }

        /// <summary>
        /// This method draws the result of the <see cref="SnapHelper"/> in the <see cref="MViewMap2D"/>.<br>
        /// See also <see cref="Draw"/>.</br>
        /// </summary>
        /// <param name="graphics">Graphics object to paint snap non-vector-related stuff.</param>
        /// <param name="viewMap">The view to be drawn in.</param>
        /// <param name="point">Point of cursor. In the most cases can be taken from the tool itself.</param>
        public virtual void DrawSnap(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            if (tool.SnapInfo == null)
            {
                return;
            }

            Point dcPoint = viewMap.WCtoDC(point);
            // Current snap info is drawn only for the view it was computed in. It is then
            // published as the view's CursorSnapInfo.
            if (!drawOldCursor)
                if (tool.SnapInfo != null)
                    if (ReferenceEquals(tool.SnapInfo.ViewMap, viewMap))
                    {
                        SnapInfo snapInfo = tool.SnapInfo;
                        if (snapInfo != null && snapInfo.Count > 0)
                        {
                            if (snapInfo[0].Type == SnapData.SnapType.Intersection)
                            {
                                DrawSnapIntersection(graphics, dcPoint);
                            }
                            else if (snapInfo[0].Type == SnapData.SnapType.Line)
                            {
                                DrawSnapLine(graphics, dcPoint);
                            }
                            else if (snapInfo[0].Type == SnapData.SnapType.Point)
                            {
                                DrawSnapPoint(graphics, dcPoint);
                            }
                        }
                        viewMap.CursorSnapInfo = snapInfo;
                        return;
                    }

            // When an old cursor is being redrawn, the last snap info is used, and the view's
            // CursorSnapInfo is cleared.
            if (drawOldCursor)
                if (tool.LastSnapInfo != null)
                    if (ReferenceEquals(tool.LastSnapInfo.ViewMap, viewMap))
                    {
                        SnapInfo lastSnapInfo = tool.LastSnapInfo;
                        if (lastSnapInfo != null && lastSnapInfo.Count > 0)
                        {
                            if (lastSnapInfo[0].Type == SnapData.SnapType.Intersection)
                            {
                                DrawSnapIntersection(graphics, dcPoint);
                            }
                            else if (lastSnapInfo[0].Type == SnapData.SnapType.Line)
                            {
                                DrawSnapLine(graphics, dcPoint);
                            }
                            else if (lastSnapInfo[0].Type == SnapData.SnapType.Point)
                            {
                                DrawSnapPoint(graphics, dcPoint);
                            }
                        }
                        viewMap.CursorSnapInfo = null;
                    }
        }

        /// <summary>
        /// Draws the cursor in 3D.
        /// </summary>
        /// <param name="viewMap">The <see cref="IViewMapGeo"/> to draw the cursor.</param>
        /// <param name="point">Position of the cursor in WC.</param>
        public virtual void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            if (visuObject is null)
            {
                return;
            }
            ViewMap3D viewMap3D = viewMap as ViewMap3D;

            if (viewMap3D != null)
            {
                IBounds bounds = visuObject.WorldBounds;
                Vector3 position = new Vector3(point);
                // only move the cursor to it's final location if it is not empty
                if (!bounds.Empty)
                {
                    // Lifts the cursor by half its box height, so that a centred cursor rests on
                    // the point instead of being cut by it.
                    position.z += bounds.BoxHeight * 0.5;
                }

                // Check for a toggle (ToolPolygon etc.)
                position += tool.ToggleOffset;

                // Move the cursor to it's location
                visuObject.TransformControl.MoveBy(position - visuObject.GetWorldPosition());

                // Add the cursor to the scene (repainting is done by the scene itself)
                viewMap3D.AddVisuObject(visuObject);
            }
        }

        /// <summary>
        /// Clears the cursor in 3D.
        /// </summary>
        /// <param name="viewMap">The <see cref="IViewMapGeo"/> to clear the cursor in.</param>
        public virtual void Clear3D(IViewMapGeo viewMap)
        {
            if (visuObject is null)
            {
                return;
            }

            ViewMap3D viewMap3D = viewMap as ViewMap3D;

            // Remove the cursor from the scene (repainting is done by the scene itself)
            if (viewMap3D != null)
            {
                viewMap3D.RemoveVisuObject(visuObject, true);
            }
        }

        /// <summary>
        /// Draws a circle for snapping to a line at the given location.
        /// </summary>
        /// <param name="graphics">Graphics-object to draw with.</param>
        /// <param name="dcPoint">The dc-Coords to draw at.</param>
        public virtual void DrawSnapLine(Graphics graphics, Point dcPoint)
        {
            using (GdiXorDrawing gdi = new GdiXorDrawing(graphics, 1, 0xFF0000))
            {
                // This is a 10-pixel circle around the point. 0xFF0000 is read as COLORREF, which
                // sets the blue byte.
                gdi.DrawEllipse(new Point(dcPoint.X - 5, dcPoint.Y - 5), new Point(dcPoint.X + 5, dcPoint.Y + 5));
            }
        }

        /// <summary>
        /// Draws a crosswire only in red color for snapping to an intersection at the given location
        /// <br>Override to use orher style :)</br>
        /// </summary>
        /// <param name="graphics">Graphics-object to draw with.</param>
        /// <param name="dcPoint">The dc-coords to draw at.</param>
        public virtual void DrawSnapIntersection(Graphics graphics, Point dcPoint)
        {
            using (GdiXorDrawing gdi = new GdiXorDrawing(graphics, 1, GdiXorDrawing.RGB(255, 0, 0)))
            {
                // GDI LineTo does not paint the end pixel, so +5 ends at +4 and the cross is
                // symmetric about the point.
                gdi.DrawLine(new Point(dcPoint.X - 4, dcPoint.Y - 4), new Point(dcPoint.X + 5, dcPoint.Y + 5));
                gdi.DrawLine(new Point(dcPoint.X - 4, dcPoint.Y + 4), new Point(dcPoint.X + 5, dcPoint.Y - 5));
            }
        }

        /// <summary>
        /// Draws a crosswire only for snapping to a point.
        /// </summary>
        /// <param name="graphics">Graphics-object to draw with.</param>
        /// <param name="dcPoint">The dc-coords to draw at.</param>
        public virtual void DrawSnapPoint(Graphics graphics, Point dcPoint)
        {
            using (GdiXorDrawing gdi = new GdiXorDrawing(graphics, 1, GdiXorDrawing.RGB(0, 0, 255)))
            {
                gdi.DrawLine(new Point(dcPoint.X - 4, dcPoint.Y - 4), new Point(dcPoint.X + 5, dcPoint.Y + 5));
                gdi.DrawLine(new Point(dcPoint.X - 4, dcPoint.Y + 4), new Point(dcPoint.X + 5, dcPoint.Y - 5));
            }
            // After the drawing has done, call Flush to force the output to the Graphics-object.
            graphics.Flush();
        }

        public virtual void Replace(Graphics graphics, IViewMapGeo viewMap)
        {
            ViewMap3D viewMap3D = viewMap as ViewMap3D;
            if (viewMap3D != null)
            {
                // drawOldCursor is true only during the clear, then reset before the cursor is
                // drawn again at the tool's point.
                drawOldCursor = true;
                Clear3D(viewMap);
                drawOldCursor = false;
                if (tool != null)
                {
                    tool.ModifyCursorOnReplace(viewMap);
                    Draw3D(viewMap, tool.CurrentPoint);
                }
            }
            else
            {
                ViewMap2D viewMap2D = viewMap as ViewMap2D;
                if (viewMap2D != null)
                {
                    // The 2D view is repainted first, so the cursor, snap markers and help lines
                    // are drawn over a fresh image.
                    viewMap2D.Repaint(graphics);
                }
                drawOldCursor = false;
                if (tool != null)
                {
                    tool.ModifyCursorOnReplace(viewMap);
                    Draw(graphics, viewMap, tool.CurrentPoint);
                    DrawSnap(graphics, viewMap, tool.CurrentPoint);
                    DrawSnapHelpLine(graphics, viewMap, tool.CurrentPoint);
                }
            }
        }

        /// <summary>
        /// Clears the lines and faces of this <see cref="Cursor"/> in the 3D-scene.
        /// </summary>
        public virtual void ClearCursor3D()
        {
            if (visuObject is not null)
            {
                visuObject.Lines3D.Clear();
            }
            if (visuFaces is not null)
            {
                visuFaces.ClearGeometry();
            }
        }

        /// <summary>
        /// Clears the <see cref="Line3List"/>.
        /// </summary>
        public virtual void Lines3DClear()
        {
            lines3D.Clear();
        }

        /// <summary>
        /// Adds a single <see cref="Line3"/> the <see cref="Line3List"/>.
        /// </summary>
        public virtual void Lines3DAddLine(Line3 line)
        {
            lines3D.Add(line);
        }

        /// <summary>
        /// Adds a <see cref="Line3List"/> to the given one.
        /// </summary>
        public virtual void Lines3DAddLines(Line3List lines)
        {
            lines3D.AddRange(lines);
        }

        /// <summary>
        /// Adds all lines of a <see cref="Poly3"/> to the <see cref="Line3List"/>.
        /// </summary>
        public virtual void Lines3DAddPoly(Poly3 poly)
        {
            for (int i = 0; i < poly.EdgeCount; i++)
            {
                lines3D.Add(poly.GetEdge(i));
            }
        }

        /// <summary>
        /// Adds all lines of a <see cref="Poly3Ex"/> to the <see cref="Line3List"/>.
        /// </summary>
        public virtual void Lines3DAddPoly(Poly3Ex poly)
        {
            foreach (Poly3 contour in poly.Contours)
            {
                Lines3DAddPoly(contour);
            }
        }

        /// <summary>
        /// Adds all lines of all <see cref="Poly3"/>s to the <see cref="Line3List"/>.
        /// </summary>
        public virtual void Lines3DAddPolys(Poly3List polyList)
        {
            foreach (Poly3 poly in polyList)
            {
                Lines3DAddPoly(poly);
            }
        }

        /// <summary>
        /// Adds all lines of all <see cref="Poly3Ex"/>s to the <see cref="Line3List"/>.
        /// </summary>
        public virtual void Lines3DAddPolys(Poly3ExList polyList)
        {
            foreach (Poly3Ex poly in polyList)
            {
                Lines3DAddPoly(poly);
            }
        }

        /// <summary>
        /// Method to actually draw the cursor at <paramref name="point"/>. 
        /// </summary>
        /// <param name="graphics">The graphics object to draw on.</param>
        /// <param name="viewMap">The <see cref="IViewMapGeo"/> to draw the cursor.</param>
        /// <param name="point">WC coords used to specify the <see cref="LinePix"/>s .</param>
        public virtual void DrawLines3D(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            // pixelLines is rebuilt on every draw from the current view mapping. Lines that
            // collapse to a single pixel are dropped, and collinear overlaps are merged as in
            // DrawViewManLines2D.
            pixelLines.Clear();
            foreach (Line3 s in lines3D)
            {
                Point dcP1 = viewMap.WCtoDC(s.p1);
                Point dcP2 = viewMap.WCtoDC(s.p2);
                if (dcP1 == dcP2)
                {
                    continue;
                }
                LinePix linePix = new LinePix(dcP1, dcP2);
                foreach (LinePix linePixTmp in pixelLines)
                {
                    if (linePixTmp.Contains(dcP1) && linePixTmp.Contains(dcP2))
                    {
                        double isect1 = linePixTmp.SectionIndicator(dcP1);
                        double isect2 = linePixTmp.SectionIndicator(dcP2);

                        if (isect1 < isect2)
                        {
                            if (isect2 < -0.00001)
                            {
                                continue;
                            }
                            if (1.00001 < isect1)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (isect1 < -0.00001)
                            {
                                continue;
                            }
                            if (1.00001 < isect2)
                            {
                                continue;
                            }
                        }

                        if (isect1 < 0.0)
                        {
                            linePixTmp.p2 = dcP1;
                        }
                        else if (isect1 > 1.0)
                        {
                            linePixTmp.p1 = dcP1;
                        }

                        if (isect2 < 0.0)
                        {
                            linePixTmp.p2 = dcP2;
                        }
                        else if (isect2 > 1.0)
                        {
                            linePixTmp.p1 = dcP2;
                        }
                        linePix = null;
                        break;
                    }
                }
                if (linePix != null)
                {
                    pixelLines.Add(linePix);
                }
            }

            using (GdiXorDrawing gdiLine = new GdiXorDrawing(graphics, lineWidth, lineColor))
            {
                Vector3 vector31 = new Vector3(0, 0, 0);
                Point origin = viewMap.WCtoDC(point) - new System.Drawing.Size(viewMap.WCtoDC(vector31));
                foreach (LinePix linePix in pixelLines)
                {
                    Point p1 = linePix.p1 + new System.Drawing.Size(origin);
                    Point p2 = linePix.p2 + new System.Drawing.Size(origin);
                    gdiLine.DrawLine(p1, p2);
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="InfoStatusbar"/>.
        /// </summary>
        public virtual void ClearStatusbarText()
        {
            Application.StatusbarText = "";
        }

        public static void DrawNotAllowedCursor(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            if (graphics == null || viewMap == null || point == null || imgNotAllowedCursor == null)
            {
                return;
            }

            Point dcPoint = viewMap.WCtoDC(point);
            // Offsets by half the image size, so the image is centred on the point.
            dcPoint.X -= imgNotAllowedCursor.Width / 2;
            dcPoint.Y -= imgNotAllowedCursor.Height / 2;
            graphics.DrawImageUnscaled(imgNotAllowedCursor, dcPoint);
        }

        public void DrawSnapHelpLine(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            pixelSnapHelpLines.Clear();
            foreach (Line3 s in tool.SnapHelpLines)
            {
                Point dcP1 = viewMap.WCtoDC(s.p1);
                Point dcP2 = viewMap.WCtoDC(s.p2);
                if (dcP1 == dcP2)
                {
                    continue;
                }
                LinePix linePix = new LinePix(dcP1, dcP2);
                pixelSnapHelpLines.Add(linePix);
            }
            // Snap help lines are in absolute world coordinates, so unlike DrawLines3D no origin
            // offset is added.
            using (GdiXorDrawing gdiLine = new GdiXorDrawing(graphics, lineWidth, Color.Violet))
            {

                foreach (LinePix linePix in pixelSnapHelpLines)
                {
                    Point p1 = linePix.p1;
                    Point p2 = linePix.p2;
                    gdiLine.DrawLine(p1, p2);
                }
            }
        }
        #endregion methods
    }
}
