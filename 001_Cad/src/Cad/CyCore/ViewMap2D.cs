/*
 * Presents a document in a 2D view and handles its input. It converts between device pixels,
 * view-manager coordinates and world coordinates. It paints the view manager's 2D objects into an
 * off-screen bitmap that a background render thread fills, then copies that bitmap to the screen.
 * Mouse input becomes tools pushed onto the tool stack: a plain left press with no active tool is
 * held back for one double-click interval by the form timer, so a following move can turn it into
 * a move, rubber-band or pan tool, or the timer replays it as a click. Snapping first tries to
 * align the moving geometry with nearby object edges, then falls back to point, line, intersection
 * and radial grid snaps. Printing and image export swap the coordinate translation for one fitted
 * to the target and restore it afterwards; hook handles and view map buttons are kept per selected
 * object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;
using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyCore.Cursors;
using Cad.CyCore.Groups;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Printing;
using Cad.CyCore.Collections;
using Cad.CyCore.Serialization;
using Cad.CyCore.Tools;
using Cad.CyUtil.IO;
using Cad.CyCore.V2D;
using Cad.CyVisu.Public;
using Cad.CyCore.Settings;
using Cad.CyCore.Serialization.CyGCommands;
using Cad.CyUtil.Win32;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Graphics3D;
using AxisType = Cad.CyMath.Util.AxisType;
using Cad.CyCore.BaseObjects;
using Cad.CyCore.Resources;
using Cad.MiveTro.Collections;
using Cad.MiveTro.Settings;
using Cad.MiveTro.V2D;

namespace Cad.CyCore
{
  #region class ViewMap2D
  /// <summary>
  /// Business layer implementation of a 2D view map.
  /// </summary>
  public class ViewMap2D : ViewMapGeo
  {
    #region Properties
    /// <summary>True iff hooks are disabled.</summary>
    public bool DisableHooks { get; set; }

    /// <summary>Current coordinate translation.</summary>
    internal CoordTrans CurrentCoordTrans
    {
      // CoordTrans is a struct, so this getter hands out a copy: changing the copy does not move
      // the view, while calls made on the coordTrans field itself (zoom, pan) change this view
      // map's translation in place.
      get { return this.coordTrans; }
    }
    #endregion

    #region Fields
    /// <summary>
    /// Length, area and size tolerance in view-manager or world units; degenerate edges, zero-area
    /// contours and near-equal print area sizes are decided against it.
    /// </summary>
    private const double tolerance = 1e-05;

    //coordinate translation
    /// <summary>
    /// Translation between view manager coordinates and device context points and vice versa.
    /// </summary>
    protected CoordTrans coordTrans;
    /// <summary>
    /// Off-screen bitmap the size of the client area; OnPaint, Repaint and the pan methods all copy
    /// from it. It is null while the client area has zero width or height, and every user checks
    /// for that first.
    /// </summary>
    protected internal System.Drawing.Bitmap backBuffer;
    /// <summary>
    /// Graphics that draws into backBuffer; it is created and disposed together with the bitmap,
    /// and OnPaint locks on it while the render thread draws and the clip is swapped.
    /// </summary>
    protected internal System.Drawing.Graphics backGraphics;
    /// <summary>Last mouse message activity; sender.</summary>
    protected object mouseDownSender;
    /// <summary>Last mouse message activity; EventArgs.</summary>
    protected MouseEventArgs mouseDownEventArgs;
    /// <summary>Last mouse message activity; sender.</summary>
    protected object mouseUpSender;
    /// <summary>Last mouse message activity; EventArgs.</summary>
    protected MouseEventArgs mouseUpEventArgs;

    /// <summary>Raised when an insertion tool has been started.</summary>
    public EventHandler InsertionToolStarted;

    /// <summary>Additional class attributes. Key is <b>BaseObject</b>. Value is <b>hook information</b> for the <b>BaseObject</b>.</summary>
    protected Dictionary<BaseObject, HookInformation> objHookInfos = new Dictionary<BaseObject, HookInformation>();

    /// <summary>List of buttons to show up in the viewmap.</summary>
    protected List<ViewMapButton> viewMapButtons = new List<ViewMapButton>();
    /// <summary>
    /// True only while the print preview dialog opened from OnPrintPage is showing; the preview's
    /// own page callbacks then reuse the layout computed by the outer call instead of laying out
    /// the page again.
    /// </summary>
    bool printMode;
    /// <summary>
    /// View-manager rectangle of the area being drawn; DrawAll sets it at its start and resets it
    /// to null in its finally block, and ClipBox exposes it to drawing code in between.
    /// </summary>
    BBox2 clipBox;
    /// <summary>
    /// Printed page area in printer pixels with its origin at (0,0); the outer OnPrintPage call
    /// computes it and the preview pass clips to it again.
    /// </summary>
    Rectangle clipRectangle;
    /// <summary>
    /// Transform that shifts drawing to the printable area's top-left corner on the printer page,
    /// in printer pixels.
    /// </summary>
    Matrix gdiPlusMatrix = new Matrix();
    /// <summary>
    /// Copy of the same page offset kept for the preview pass, which applies it and then scales by
    /// the preview's DPI relative to printDpi.
    /// </summary>
    Matrix gdiPlusPrintMatrix = new Matrix();
    /// <summary>
    /// Horizontal DPI of the printer graphics seen by the outer OnPrintPage call; the preview pass
    /// divides its own DPI by this value.
    /// </summary>
    float printDpi;
    /// <summary>
    /// Set when a mouse press starts a rotate or reshape tool right away; it keeps OnFormTimer from
    /// replaying that press as a click, and a mouse move without the left button clears it.
    /// </summary>
    bool blockDoubleClickInteraction;
    #region DrawAll Render
    /// <summary>
    /// Longest wait, in milliseconds, that OnPaint gives the render thread before aborting it and
    /// showing the back buffer as far as it got.
    /// </summary>
    static readonly int renderDrawTimeOut = GlobalConfig.RenderDrawTimeOut;
    /// <summary>
    /// Shorter wait used by OnPaint instead of renderDrawTimeOut when renderCursorCleared is set.
    /// </summary>
    static readonly int renderDrawFastTimeOut = GlobalConfig.RenderDrawFastTimeOut;
    /// <summary>
    /// Time a running render thread gets after RequestStop before StopRenderThread aborts it.
    /// </summary>
    static readonly int renderAbortTimeOut = GlobalConfig.RenderAbortTimeOut;
    /// <summary>
    /// Background thread filling backBuffer for the current paint; OnPaint replaces it on each
    /// paint, and panning, resizing and closing stop it before they touch the buffer.
    /// </summary>
    Thread renderThread;
    /// <summary>
    /// One renderer bound to this view map for its lifetime; OnPaint reinitializes it with the back
    /// graphics and the clip rectangle before every thread start.
    /// </summary>
    readonly RenderObject drawAllRenderer;
    /// <summary>
    /// Chooses the render wait in OnPaint: when set, only renderDrawFastTimeOut is waited instead
    /// of renderDrawTimeOut.
    /// </summary>
    internal bool renderCursorCleared;

    /// <summary>Gets or sets whether the user is panning the view.</summary>
    public bool IsPanning { get; set; }

    /// <summary>Gets whether the view is redrawn for a pan in progress; texts are left out then.</summary>
    public bool IsRecalculation => IsPanning;
    #endregion DrawAll Render
    #endregion Fields

    #region Constructor
    /// <summary>
    /// Constructs a new <see cref="ViewMap2D"/> instance for the specified view.
    /// </summary>
    /// <param name="view">Abstract view implementation (e.g. form) that handles the UI interaction.</param>
    /// <param name="viewMan">Manager instance.</param>
    public ViewMap2D(IView view, ViewMan2D viewMan)
      : base(view, viewMan)
    {
      // new CoordTrans() on this struct leaves every scale and offset at zero; InitViewMap has to
      // fit it to a region before pixel conversions give usable values.
      this.coordTrans = new CoordTrans();
      // A bitmap of zero width or height can't be created, so without a form or with an empty
      // client area the buffer stays null until OnSizeChanged sees a real size.
      if (this.viewForm == null || this.viewForm.ClientRectangle.Width == 0 || this.viewForm.ClientRectangle.Height == 0)
      {
        this.backBuffer = null;
        this.backGraphics = null;
      }
      else
      {
        this.backBuffer = new Bitmap(this.viewForm.ClientRectangle.Width, this.viewForm.ClientRectangle.Height);
        this.backGraphics = Graphics.FromImage(this.backBuffer);
      }
      // The renderer keeps a reference to this view map; the target graphics and rectangle are
      // supplied per paint.
      this.drawAllRenderer = new RenderObject(this);
    }
    #endregion

    #region IViewMap Application
    public override void InitViewMap(Vector3 wcMin, Vector3 wcMax)
    {
      Rectangle rect = this.viewForm.ClientRectangle;
      // Both corners are first brought into view-manager coordinates, because the translation maps
      // view-manager coordinates, not world coordinates, to pixels.
      Vector3 min = ((ViewMan2D)this.ViewMan).WCtoViewManC(wcMin);
      Vector3 max = ((ViewMan2D)this.ViewMan).WCtoViewManC(wcMax);

      // A section view can yield a region with no height. The bottom is then put at the working
      // plane's z and the height made equal to the width, e.g. min (0,5) and max (40,5) with plane
      // z 3 become y 3 to 43, so the fitted region has an extent in y.
      if (this.viewMan is ViewManSection && Util.Abs(max.y - min.y) < tolerance)
      {
        double deltaX = Util.Abs(max.x - min.x);
        double currentZ = WorkingPlane.PlanePoint.z;
        min.y = currentZ;
        max.y = currentZ + deltaX;
      }

      // Fits the region centred into the client rectangle with the same scale on both axes.
      this.coordTrans.Construct(rect, min, max);
    }

    public override Vector3 DCtoWC(Point pixPoint)
    {
      // Pixels go through the translation to view-manager coordinates, then the 2D view manager
      // lifts them to world coordinates.
      Vector3 vc = new Vector3(this.coordTrans.DCtoViewManC(pixPoint));

      ViewMan2D viewMan2D = this.ViewMan2D;
      if (viewMan2D != null)
        return viewMan2D.ViewManCtoWC(vc);

      // Without a 2D view manager there is no way to world coordinates, and the origin is
      // returned.
      return new Vector3(); // (0, 0, 0)
    }

    public override Point WCtoDC(Vector3 worldPoint)
    {
      // Without a 2D view manager the world point is treated as the view-manager origin.
      Vector3 vc = Vector3.zeroVector;

      ViewMan2D viewMan2D = this.ViewMan2D;
      if (viewMan2D != null)
        vc = viewMan2D.WCtoViewManC(worldPoint);

      // Only x and y of the view-manager point matter; the pixel result is clamped to the
      // minDC..maxDC range on both axes.
      return this.coordTrans.ViewManCtoDC(new Vector2(vc.x, vc.y), this.minDC, this.maxDC);
    }

    //IViewMap::UpdateView
    public override void UpdateView(ViewUpdateReason reason, IViewMap viewMap)
    {
      Control control = this.ViewControl;
      // A missing or hidden control gets no update, except a control named "Dummy", which is
      // processed even while hidden.
      if (control == null || (!control.Visible && control.Name != "Dummy"))
        return;

      // Invalidate followed by Update repaints synchronously through OnPaint instead of waiting
      // for the message loop.
      if (reason == ViewUpdateReason.InvalidateView)
      {
        control.Invalidate();
        control.Update();
      }
      else
      {
        // Cursor reasons draw straight onto the control, so a short-lived Graphics is created for
        // the dispatch and disposed right after it.
        using (Graphics g = control.CreateGraphics())
        {
          this.UpdateView(reason, viewMap, g);
        }

        // Outside section views, when exactly one object is selected and it is an active view map
        // button provider, its representation is rebuilt and its buttons are added to the view map
        // after each non-invalidate update.
        if (!(this.ViewMan2D is ViewManSection))
        {
          if (this.ViewMan2D.ViewManDoc.SelectedObjects.Count == 1)
          {
            BaseObject bo = this.ViewMan2D.ViewManDoc.SelectedObjects[0] as BaseObject;
            if (bo != null)
            {
              IViewMapButtonProvider ibp = this.ViewMan2D.ViewManDoc.SelectedObjects[0] as IViewMapButtonProvider;
              if (ibp != null && ibp.IsActive)
              {
                bo.RemoveRepresentation(this.ViewMan, true);
                this.ViewMan2D.InsertRepresentation(bo);
                this.ShowViewMapButtons(this.ViewMan2D.ViewManDoc.SelectedObjects[0] as BaseObject);
              }
            }
          }
        }
      }
    }

    //IViewMap::UpdateView(reason, viewMap, Graphics)
    public override void UpdateView(ViewUpdateReason reason, IViewMap viewMap, Graphics graphics)
    {
      #region switch
      // Cursor reasons are delegated to the tool stack; the two redraw reasons rebuild
      // representations and then recurse with InvalidateView, which repaints through OnPaint. Any
      // other reason does nothing here.
      switch (reason)
      {
        case ViewUpdateReason.ClearCursor:
          // A cleared cursor is not cleared twice; cursorCleared records the state that OnPaint
          // checks before drawing the old cursor.
          if (this.IsCursorCleared) break;
          this.ToolStack.ClearCursor(graphics, this);
          this.cursorCleared = true;
          break;
        case ViewUpdateReason.ReplaceCursor:
          this.ToolStack.ReplaceCursor(graphics, this);
          break;
        case ViewUpdateReason.DrawCursor:
          this.ToolStack.DrawCursor(graphics, this);
          break;
        case ViewUpdateReason.DrawOldCursor:
          this.ToolStack.DrawOldCursor(graphics, this);
          break;
        case ViewUpdateReason.RedrawAllObjects:
          // Every object's representation is recreated before the repaint.
          this.viewMan.ReInsertAllObjects();
          this.UpdateView(ViewUpdateReason.InvalidateView, viewMap);
          break;
        case ViewUpdateReason.RedrawInfiniteObjects:
          // Only the guides are reinserted, the smaller rebuild used before zooming and after
          // resizing.
          viewMan.ReInsertGuides();
          this.UpdateView(ViewUpdateReason.InvalidateView, viewMap);
          break;
        default:
          break;
      }
      #endregion switch
    }//UpdateView

    public override void Print()
    {
      // Printing goes through the application-wide print document; without one, or when the page
      // setup dialog is cancelled, nothing is printed.
      Cad.CyCore.Printing.PrintDocument printDocument = Application.PrintDocument;

      if (printDocument == null)
        return;

      if (!printDocument.ShowPageSetup(true))
        return;

      //set print area size to min of overallrect and visible output area
      System.Drawing.Printing.PageSettings pageSettings = printDocument.DefaultPageSettings;
      if (pageSettings == null)
        return;

      // PrintableArea, PaperSize and Margins are in hundredths of an inch.
      RectangleF pra = pageSettings.PrintableArea;
      if (pra.IsEmpty) // mono gives no printable area: the paper's
        pra = new RectangleF(0, 0, pageSettings.PaperSize.Width, pageSettings.PaperSize.Height);

      // In landscape the printable area can still come back in portrait shape, so width and height
      // are swapped to make the width the longer side.
      if (pageSettings.Landscape && pra.Width < pra.Height)
      {
        float tmp = pra.Width;
        pra.Width = pra.Height;
        pra.Height = tmp;
      }
      // The margins are cut off: the area moves right and down by the left and top margins and
      // shrinks by the sum of each margin pair.
      pra.Offset(pageSettings.Margins.Left, pageSettings.Margins.Top);
      pra.Width -= pageSettings.Margins.Left + pageSettings.Margins.Right;
      pra.Height -= pageSettings.Margins.Top + pageSettings.Margins.Bottom;

      //calculate whether overallrect exceeds pra
      double oRectHeight = 0.0,
        oRectWidth = 0.0;
      // The drawing's extent in view-manager units divided by the view manager's Scale and
      // multiplied by 1000 is compared against the page in millimetres, e.g. a height of 20 at
      // Scale 50 gives 400; an empty drawing counts as 0 by 0.
      BBox2 oRect = GetOverallRect();
      if (!oRect.IsEmpty)
      {
        oRectHeight = oRect.Height / ((ViewMan2D)this.ViewMan).Scale * 1000.0;
        oRectWidth = oRect.Width / ((ViewMan2D)this.ViewMan).Scale * 1000.0;
      }

      // Hundredths of an inch to millimetres: e.g. a height of 1000 gives 1000 / 100 * 2.54 * 10 =
      // 254 mm. The 0.5 mm tolerance below keeps a drawing that fits almost exactly from
      // triggering the print area tool.
      double printAreaHeightMm = pra.Height / 100.0 * 2.54 * 10.0;
      double printAreaWidthMm = pra.Width / 100.0 * 2.54 * 10.0;

      //if overallrect exceeds pra : enable query for whether to zoom to a printarea
      if (oRectHeight - printAreaHeightMm > 0.5 /* 0.5 mm tolerance*/ || oRectWidth - printAreaWidthMm > 0.5 /* 0.5 mm tolerance*/)
      {
        //calculate pra on canvas
        double realWorldPraWidth = (printAreaWidthMm) / 1000.0 * ((ViewMan2D)this.ViewMan).Scale,
          realWorldPraHeight = (printAreaHeightMm) / 1000.0 * ((ViewMan2D)this.ViewMan).Scale;

        // The drawing doesn't fit, so a page-sized area is converted back to drawing units and
        // centred on the view-manager position of the world origin, e.g. 254 mm at Scale 50 gives
        // 12.7 units, so y runs from -6.35 to 6.35 before the shift.
        Vector2 min = new Vector2(), max = new Vector2();
        min.x = -(realWorldPraWidth / 2.0);
        min.y = -(realWorldPraHeight / 2.0);
        max.x = realWorldPraWidth / 2.0;
        max.y = realWorldPraHeight / 2.0;

        Vector2 wcCenter = WCtoViewManC(new Vector3(0.0, 0.0, 0.0));
        min.Translate(wcCenter);
        max.Translate(wcCenter);

        //create printarea
        ToolPrintArea pta = new ToolPrintArea(this.view.Document, this.activeFoil, min, max);
        // The print area tool lets the user place that area before printing; a drawing that fits
        // is printed directly.
        this.ToolStack.Push(pta, true);
      }
      else
        printDocument.PrintView(this);
    }


    public override void OnPaint(object sender, PaintEventArgs e)
    {
      // While printing runs, the back buffer is copied as it stands and no render thread is
      // started.
      if (Application.IsPrinting)
      {
        Repaint(e.Graphics);
      }
      else
      {
        // A render thread left from an earlier paint is stopped before the buffer is drawn into
        // again.
        this.StopRenderThread();

        if (this.backGraphics == null || this.backBuffer == null)
          return;

        // The current clip is saved so it can be put back after this paint narrows it to the
        // invalid rectangle.
        Region clipRegion = this.backGraphics.Clip;

        // The lock covers the render thread's work on the back graphics and the clip swap.
        lock (this.backGraphics)
        {
          try
          {
            // Only the invalidated rectangle is redrawn; the rest of the back buffer keeps its
            // earlier content.
            this.backGraphics.Clip = new Region(e.ClipRectangle);
            this.drawAllRenderer.Initialize(this.backGraphics, e.ClipRectangle);
            this.renderThread = new Thread(this.drawAllRenderer.Render);
            this.renderThread.Start();

            // We wait for at most renderDrawTimeOut milliseconds. 
            // If the thread does not respond until then, 
            // we rerender when the user stopped zooming or panning. 
            // If it does respond we show it immediately.
            if (this.renderCursorCleared)
              this.renderThread.Join(renderDrawFastTimeOut);
            else
              this.renderThread.Join(renderDrawTimeOut);
            // A thread still running after the wait is aborted, and the buffer is shown as far as
            // it was drawn.
            if (this.renderThread.IsAlive)
              this.renderThread.Abort();
          }
          finally
          {
            // If the saved clip can't be restored, the view is invalidated again so a later paint
            // starts from a consistent state.
            try
            {
              this.backGraphics.Clip = clipRegion;
            }
            catch
            {
              this.UpdateView(ViewUpdateReason.InvalidateView, this);
            }
            // The buffer is copied unscaled at the origin, which works because OnSizeChanged keeps
            // it the size of the client area.
            e.Graphics.DrawImageUnscaled(this.backBuffer, 0, 0);
          }
        }

        // The copy covers the cursor, so unless the cursor is cleared it is drawn again on top.
        if (!this.IsCursorCleared)
          this.UpdateView(ViewUpdateReason.DrawOldCursor, null, e.Graphics);
      }
    }//OnPaint

    public override void OnSizeChanged(object sender, EventArgs e)
    {
      if (this.viewForm == null)
        return;

      // stop a potentially running render task
      this.StopRenderThread();

      // An unchanged size keeps the buffer and its content, and no redraw is triggered.
      if (this.backBuffer != null)
      {
        // nothing to do if the size did not change
        if (this.backBuffer.Width == this.viewForm.ClientRectangle.Width
          && this.backBuffer.Height == this.viewForm.ClientRectangle.Height)
        {
          return;
        }
        // The graphics is disposed before the bitmap it draws into.
        if (this.backGraphics != null)
          this.backGraphics.Dispose();
        this.backBuffer.Dispose();
      }
      // A zero-size client area leaves the buffer null; OnPaint and Repaint then draw nothing
      // until the next real size.
      if (this.viewForm.ClientRectangle.Width == 0 || this.viewForm.ClientRectangle.Height == 0)
      {
        this.backBuffer = null;
        this.backGraphics = null;
        return;
      }
      // The new buffer starts blank, so guides are reinserted and the whole form is repainted
      // synchronously.
      this.backBuffer = new Bitmap(this.viewForm.ClientRectangle.Width, this.viewForm.ClientRectangle.Height);
      this.backGraphics = Graphics.FromImage(this.backBuffer);

      //refresh screen (absolutely necessary for the first call of OnSizeChanged)
      this.UpdateView(ViewUpdateReason.RedrawInfiniteObjects, this, null);
      this.viewForm.Invalidate();
      this.viewForm.Update();
    }//OnSizeChanged

    public override void OnClosed(object sender, EventArgs e)
    {
      //ensure that no render thread is active any more
      this.StopRenderThread();

      // The base close runs before the buffer is freed; both references are nulled so later paints
      // and pans skip them.
      base.OnClosed(sender, e);
      if (this.backBuffer != null)
        this.backBuffer.Dispose();
      if (this.backGraphics != null)
        this.backGraphics.Dispose();
      this.backBuffer = null;
      this.backGraphics = null;
    }

    /// <summary>
    /// Both activation handlers pass straight to the base class.
    /// </summary>
    public override void OnActivated(object sender, EventArgs e)
    {
      base.OnActivated(sender, e);
    }
    public override void OnDeactivated(object sender, EventArgs e)
    {
      base.OnDeactivated(sender, e);
    }

    public virtual void OnViewClick(object sender, MouseEventArgs e)
    {
      // Handles a click once it is known not to be a double click, either directly from
      // OnMouseDown or replayed by OnFormTimer. With no tool active, a press on a hook point of an
      // object allowing point translation starts a point reshape for the left button and ends here
      // for any button; every other case goes to the base mouse-down handling.
      ToolStack ts = this.ToolStack;
      if (ts != null && ts.IsEmpty)
      {
        Vector2 pointWC = DCtoViewManC(new Point(e.X, e.Y));

        HookInformation hookInformation;
        int hookPointIndex;
        // HookHitTest also switches the form cursor to the one for the hit handle.
        if (HookHitTest(pointWC, out hookInformation, out hookPointIndex))
        {
          if (hookInformation != null)
          {
            BaseObject bo = hookInformation.BaseObject;

            if (bo is IReshapeable r && r.IsModifiableBy(ReshapeModifications.PointTranslation))
            {
              if (e.Button == MouseButtons.Left)
              {
                Tool toolReshape = new ToolReshapeObject(bo.Document, bo.Foil, hookInformation, hookPointIndex, ResourceHelper.GetString("strUndoPointManipulation"));
                bo.Document.ToolStack.Push(toolReshape, true);
              }
              // Presses of other buttons on such a hook are consumed and don't reach the base
              // handler.
              return;
            }
          }
        }
      }

      // Reached when a tool is active, no hook was hit, or the hooked object can't translate
      // points.
      base.OnMouseDown(sender, e);
    }

    #region OnMouseMove
    public override void OnMouseMove(object sender, MouseEventArgs e)
    {
      // With a tool active, every move goes to the base, which passes it on to the tool.
      ToolStack ts = this.ToolStack;
      if (!ts.IsEmpty)                          // call base if a tool is on the stack
      {
        base.OnMouseMove(sender, e);
        return;
      }

      if (e.Button != MouseButtons.Left)      // end double click management, if mouse-button relased
        this.blockDoubleClickInteraction = false;

      // Pointer position in view-manager coordinates, used for the button and hook hit tests
      // below.
      Vector2 pointWC = DCtoViewManC(new Point(e.X, e.Y));

      if (this.dragStarting)                  // on drag start: tolerate a few pixel
      {
        // A move under 3 pixels from the press point is ignored, e.g. (2,2) is about 2.83 pixels
        // and starts no drag; the first larger move clears dragStarting until the next press.
        int deltaX = e.X - this.mousePos.X;
        int deltaY = e.Y - this.mousePos.Y;
        if (Math.Sqrt(deltaX * deltaX + deltaY * deltaY) < 3)
          return;

        this.dragStarting = false;
      }

      // Buttons are checked in list order: those before the one under the pointer are drawn
      // deselected, the first one under it is drawn selected and the move ends there, and later
      // buttons are left as they were.
      foreach (ViewMapButton vmb in this.viewMapButtons)
      {
        if (vmb.Rect.IsPointInside(pointWC))
        {
          using (Graphics g = this.ViewControl.CreateGraphics())
            vmb.DrawSelected(g);
          return;
        }
        else
        {
          using (Graphics g = this.ViewControl.CreateGraphics())
            vmb.DeSelect(g);
        }
      }

      //proceed with OnMouseMove while waiting for timer event
      if (e.Button == MouseButtons.Left && this.view.FormTimer != null)
      {
        //stop the timer
        this.view.FormTimer.Stop();

        //check whether a MouseMove-Left-Click above an object that is already selected
        bool selSuccession = false;
        // A left drag with a click timer present: stopping the timer cancels any pending click
        // replay. The drag then counts as starting on the selection when any selected object is
        // among the objects under the pointer.
        if (ts.Document.SelectedObjects.Count > 0)
        {
          // Default detection arguments; a null result, which comes without a 2D view manager,
          // leaves selSuccession false.
          BaseObjectCollList objsUnderCursor = this.ObjectsUnderCursor(new Point(e.X, e.Y), new ObjectDetectionArgs());
          if (objsUnderCursor != null)
          {
            foreach (IBaseObject bo in ts.Document.SelectedObjects)
            {
              if (objsUnderCursor.Contains(bo))
              {
                selSuccession = true;
                break;
              }
            }
          }
        }

        //if so, create move tool and return
        if (ts.IsEmpty && ts.Document != null && selSuccession && this.View.ActiveFoil.Name != "View2DControl" && this.ViewForm.Visible)
        {
          // Counts selected objects that can move along any axis and remembers the first. A single
          // such object may supply its own move tool; otherwise, or if it supplies none, a generic
          // move tool that finishes on mouse up is used. An active foil named "View2DControl" or a
          // hidden form skips this branch.
          int countMutable = 0;
          BaseObject firstMutable = null;
          foreach (IBaseObject curBo in ts.Document.SelectedObjects)
          {
            if (curBo.IsMutableBy(Modifications.MoveX) || curBo.IsMutableBy(Modifications.MoveY) || curBo.IsMutableBy(Modifications.MoveZ))
            {
              ++countMutable;
              if (firstMutable == null)
                firstMutable = curBo as BaseObject;
            }
          }
          if (countMutable > 0)
          {
            Tool toolMove = null;
            if (countMutable == 1 && firstMutable != null)
            {
              // The object is asked first for a tool without move flags, then with its default
              // flags.
              toolMove = firstMutable.GetMutationTool(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ, ToolMove.ToolMoveFlags.None);
              if (toolMove == null)
                toolMove = firstMutable.GetMutationTool(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
            }
            if (toolMove == null)
              toolMove = new ToolMove(ts.Document, this.activeFoil, ToolMove.ToolMoveFlags.FinishOnMouseUp);

            ts.Push(toolMove, true);
            return;
          }
        }// IsMutableBy(Modifications.MoveX)...
        else if (!selSuccession)
        {//drag (rect selection mode) or classical areaZoom possible
          // A drag that didn't start on the selection, with a press remembered: the left button
          // starts a rectangle multi-selection, the middle button a rectangle selection in pan
          // mode. The remembered press is then replayed, which reaches the new tool through the
          // base mouse-down handling, and the move itself also goes to the base.
          if (ts.IsEmpty && this.mouseDownSender != null && this.mouseDownEventArgs != null)
          {
            if (this.mouseDownEventArgs.Button == MouseButtons.Left)
            {
              ts.Push(new ToolSelect(this.view.Document, ToolSelect.BehaviourFlags.RectSelect | ToolSelect.BehaviourFlags.MultiSelect), true);
            }
            else if (this.mouseDownEventArgs.Button == MouseButtons.Middle)
            {
              ts.Push(new ToolSelect(this.view.Document, ToolSelect.BehaviourFlags.RectSelect | ToolSelect.BehaviourFlags.PanMode), true);
            }

            //trigger OnViewClick
            this.OnViewClick(this.mouseDownSender, this.mouseDownEventArgs);
          }
          base.OnMouseMove(sender, e);
        }
      }//if this.view.FormTimer != null
      else
      {
        //test if hook hit
        Form form = this.View as Form;
        // Without a left drag and timer, the cursor previews what a press would do: over a hook
        // point HookHitTest has already set it; otherwise the first hook information with a
        // reshape marker near the pointer supplies the cursor, and with no such marker the default
        // arrow is restored.
        if (form != null)
        {
          HookInformation hitHookInformation;
          int hitPointIndex;
          if (this.DisableHooks || !HookHitTest(pointWC, out hitHookInformation, out hitPointIndex) || hitHookInformation == null)
          {
            bool restoreCursor = true;
            foreach (HookInformation hookInformation in this.objHookInfos.Values)
            {
              double l = 0.25; // half side length of rhombic marker, 0.25 means 50% of the length of the handle
              // The marker test runs in world coordinates, so the pointer is converted with
              // DCtoWC.
              Vector3 vCursor = this.DCtoWC(new Point(e.X, e.Y));
              ReshapeIndex index = hookInformation.IsCursorNearReshapeMarker(l, vCursor);
              if (index != ReshapeIndex.None)
              {
                form.Cursor = hookInformation.GetCursor(index, false);
                restoreCursor = false;
                break;
              }
            }
            if (restoreCursor)
              form.Cursor = System.Windows.Forms.Cursors.Default;
          }
        }

        // The base sees the move after the cursor handling, in both outcomes.
        base.OnMouseMove(sender, e);
      }
    }
    #endregion OnMouseMove

    public override void OnMouseDown(object sender, MouseEventArgs e)
    {
      #region left button
      // Only a plain left press with no tool active is handled here; Shift, other buttons or an
      // active tool go straight to OnViewClick without the click delay.
      if (this.ToolStack.IsEmpty && e.Button == MouseButtons.Left && (Control.ModifierKeys & Keys.Shift) != Keys.Shift)
      {
        Vector2 pointWC = DCtoViewManC(new Point(e.X, e.Y));

        HookInformation hookInformation;
        var nearest = ReshapeIndex.None;
        int hookPointIndex;

        #region button actions
        // A press on a view map button triggers it and ends the press: no timer, no remembered
        // press and no drag start.
        foreach (ViewMapButton vmc in this.viewMapButtons)
        {
          if (vmc.Rect.IsPointInside(pointWC))
          {
            vmc.ButtonClicked();
            return;
          }
        }
        #endregion

        // A hook hit only records the handle here; its reshape tool starts when the delayed click
        // reaches OnViewClick. Without a hook hit, objects allowing edge translation are searched
        // for a reshape marker near the pointer, with a half side of 0.25 of the handle length as
        // in OnMouseMove.
        bool hookHit = false;
        if (this.HookHitTest(pointWC, out hookInformation, out hookPointIndex) && hookInformation != null)
        {
          hookHit = true;
          nearest = (ReshapeIndex)hookPointIndex;
        }
        else
        {
          foreach (HookInformation hiActual in this.objHookInfos.Values)
          {
            //check whether internal edge translation should start
            IReshapeable ibo = hiActual.BaseObject as IReshapeable;
            if (ibo != null && ibo.IsModifiableBy(ReshapeModifications.EdgeTranslation))
            {
              nearest = hiActual.IsCursorNearReshapeMarker(0.25, DCtoWC(new Point(e.X, e.Y)));
              if (nearest != ReshapeIndex.None)
              {
                hookPointIndex = (int)nearest;
                hookInformation = hiActual;
                break;
              }
            }
          }//foreach
        }
        if (!hookHit)
        {
          // A marker found this way starts its tool at once: rotation for the rotate marker, edge
          // translation for the polyline marker, point reshape for any other marker except Inside.
          // Each sets the block flag so OnFormTimer won't replay this press as a click.
          if (nearest == ReshapeIndex.Rotate)
          {
            ToolRotateInViewPlane toolRotateInViewPlane = new ToolRotateInViewPlane(this.viewMan.ViewManDoc, this.ActiveFoil, this.View, false);
            // The rotation tool's last transfer point starts at its own 2D start point.
            toolRotateInViewPlane.LastTransferPoint = new Vector3(toolRotateInViewPlane.StartPoint2D);
            this.viewMan.ViewManDoc.ToolStack.Push(toolRotateInViewPlane, true);

            //while moving rotationtool  --> forbidden
            this.blockDoubleClickInteraction = true;
          }
          else if (nearest == ReshapeIndex.PolyLine)
          {
            if ((hookInformation.BaseObject as IReshapeable).IsModifiableBy(ReshapeModifications.EdgeTranslation))
            {
              Tool tool = new ToolReshapeEdgeTranslation(hookInformation.BaseObject.Document, hookInformation.BaseObject.Foil, false, hookInformation, ResourceHelper.GetString("strUndoEdgeTranslation"), -1, DCtoWC(new Point(e.X, e.Y)));
              hookInformation.BaseObject.Document.ToolStack.Push(tool, true);

              //while moving rotationtool  --> forbidden
              this.blockDoubleClickInteraction = true;
            }
          }
          else if (nearest != ReshapeIndex.Inside && nearest != ReshapeIndex.None)
          {
            Tool tool = new ToolReshapeObject(hookInformation.BaseObject.Document, hookInformation.BaseObject.Foil, hookInformation, hookPointIndex, ResourceHelper.GetString("strUndoPointManipulation"));
            hookInformation.BaseObject.Document.ToolStack.Push(tool, true);
            //while moving reshapetools  --> forbidden
            this.blockDoubleClickInteraction = true;
          }
        }

        // Remembers the press and starts the timer with the system double-click time; a double
        // click, a drag in OnMouseMove or the timer firing then decides what the press becomes.
        if (this.view.FormTimer != null)
        {
          // start the delay timer
          this.mouseDownSender = sender;
          this.mouseDownEventArgs = e;
          this.view.FormTimer.Interval = SystemInformation.DoubleClickTime;
          this.view.FormTimer.Start();
        }
      }
      else
      {
        OnViewClick(sender, e);
      }
      #endregion left button

      // Stored for the drag threshold in OnMouseMove; every press except one on a view map button
      // gets here.
      this.mousePos.X = e.X;
      this.mousePos.Y = e.Y;
      this.dragStarting = true;
    }//OnMouseDown

    public override void OnMouseUp(object sender, MouseEventArgs e, ContextMenuStrip contextMenu)
    {
      // The base handles the release first; for the right button the context menu is then extended
      // before the tool stack sees it.
      base.OnMouseUp(sender, e, contextMenu);
      if (e.Button == MouseButtons.Right)
      {
        if (contextMenu != null)
        {
          // Selection entries follow a separator and are only added while something is selected.
          if (this.view.Document.SelectedObjects.Count > 0)
          {
            contextMenu.Items.Add(new ToolStripSeparator());

            // With exactly two objects: a mesh and a symbol in either order give the replacement
            // entry; otherwise, when exactly one of the two provides custom tasks, its tasks are
            // listed with their shortcuts. Two providers add nothing here.
            if (this.view.Document.SelectedObjects.Count == 2)
              if (this.view.Document.SelectedObjects[0] is BMeshObject && this.view.Document.SelectedObjects[1] is BSymbol
                || this.view.Document.SelectedObjects[1] is BMeshObject && this.view.Document.SelectedObjects[0] is BSymbol)
              {
                ViewMapGeo.ContextMenuAddItem(contextMenu, Resources.Strings.mnuAddReplacement2D, new EventHandler(this.OnCmdAddReplacement2D));
              }
              else if (this.view.Document.SelectedObjects[0] is ICustomTaskProvider || this.view.Document.SelectedObjects[1] is ICustomTaskProvider)
              {
                ICustomTaskProvider ctp0 = this.view.Document.SelectedObjects[0] as ICustomTaskProvider;
                ICustomTaskProvider ctp1 = this.view.Document.SelectedObjects[1] as ICustomTaskProvider;

                if (ctp0 == null || ctp1 == null)
                {
                  CustomTaskList ctl = new CustomTaskList();

                  if (ctp0 != null)
                    ctp0.AddCustomTasks(ctl);
                  if (ctp1 != null)
                    ctp1.AddCustomTasks(ctl);

                  foreach (CustomTask ct in ctl)
                    ViewMapGeo.ContextMenuAddItem(contextMenu, ct.Text, ct.OnClick, null, null, (Enum)(Keys)ct.Shortcut);
                }
              }

            ViewMapGeo.ContextMenuAddItem(contextMenu, Resources.Strings.mnuSaveSelectionAsSymbol, new EventHandler(this.OnCmdSaveSelectionAsSymbol));

            // The group entry appears as soon as one selected object is groupable.
            bool allGroup = false;
            foreach (IBaseObject bo in this.view.Document.SelectedObjects)
              if (bo is IGroupableBaseObject)
              {
                allGroup = true;
                break;
              }
            if (allGroup)
              ViewMapGeo.ContextMenuAddItem(contextMenu, Resources.Strings.mnuAddBaseObjectgroup, new EventHandler(this.OnCmdSaveSelectionAsObjectGroup));

            // One reshape entry per modification the single selected object allows; the command
            // handlers below rely on this and read SelectedObjects[0].
            if (this.view.Document.SelectedObjects.Count == 1)
            {
              IReshapeable r= this.view.Document.SelectedObjects[0] as IReshapeable;
              if (r != null)
              {
                if (r.IsModifiableBy(ReshapeModifications.PointDeletion))
                  ViewMapGeo.ContextMenuAddItem(contextMenu, Resources.Strings.mnuReshapePointDeletion, new EventHandler(this.OnCmdReshapePointDeletion2D));
                if (r.IsModifiableBy(ReshapeModifications.PointInsertion))
                  ViewMapGeo.ContextMenuAddItem(contextMenu, Resources.Strings.mnuReshapePointInsertion, new EventHandler(this.OnCmdReshapePointInsertion2D));
                if (r.IsModifiableBy(ReshapeModifications.EdgeTranslation))
                  ViewMapGeo.ContextMenuAddItem(contextMenu, Resources.Strings.mnuReshapeEdgeTranslation, new EventHandler(this.OnCmdReshapeEdgeTranslation2D));
                if (r.IsModifiableBy(ReshapeModifications.EdgesTranslation))
                  ViewMapGeo.ContextMenuAddItem(contextMenu, Resources.Strings.mnuReshapeEdgesTranslation, new EventHandler(this.OnCmdReshapeEdgesTranslation2D));
                if (r.IsReshapeableNumeric)
                  ViewMapGeo.ContextMenuAddItem(contextMenu, Resources.Strings.mnuReshapeNumeric, new EventHandler(this.OnCmdReshapeNumeric2D));
              }
            }
            // The front view entry depends on the first selected object only.
            if (this.view.Document.SelectedObjects[0] is IFrontViewRepresentable)
              ViewMapGeo.ContextMenuAddItem(contextMenu, Resources.Strings.mnuOpenFrontView, new EventHandler(this.OnCmdOpenFrontView));

          }
          // The printing sequence entry is offered in top views only.
          if (this.viewMan is ViewManTopView)
          {
            ViewMapGeo.ContextMenuAddItem(contextMenu, Resources.Strings.strPrintSequence, new EventHandler(this.OnCmdStartPrintingSequence), ResourceHelper.LoadBitmap("imgPrinterSequence16"));
          }
          this.CompleteContextMenu(contextMenu);
        }
      }

      // The tool stack gets every release, with or without a context menu.
      this.ToolStack.OnMouseUp(sender, e, this, contextMenu);

      // While the click timer still runs, the release is stored so OnFormTimer can replay it after
      // the delayed press; otherwise any stored release is dropped.
      if (this.view.FormTimer != null && this.view.FormTimer.Enabled)
      {
        this.mouseUpSender = sender;
        this.mouseUpEventArgs = e;
      }
      else
      {
        this.mouseUpSender = null;
        this.mouseUpEventArgs = null;
      }
    }// OnMouseUp

    //IView::OnDoubleClick
    public override void OnDoubleClick(object sender, EventArgs e)
    {
      // A double click stops the timer, so the pending single click is never replayed.
      if (this.view.FormTimer != null)
        this.view.FormTimer.Stop();

      base.OnDoubleClick(sender, e);
    }

    //IView::OnFormTimer
    public override void OnFormTimer(object sender, EventArgs e)
    {
      if (this.view.FormTimer != null)
      {
        // The timer acts once per press: it is stopped on every tick.
        this.view.FormTimer.Stop();
        var ttt = this.ToolStack;

        if (this.blockDoubleClickInteraction) // stop when left mouse button is down
          return;

        //pass command if mousedowntoolstack is (still) empty
        if (this.mouseDownSender != null && this.mouseDownEventArgs != null)
        {
          // The held press is replayed first and then the stored release, keeping their order; the
          // replayed release is handled with no context menu.
          this.OnViewClick(this.mouseDownSender, this.mouseDownEventArgs);
        }

        if (this.mouseUpSender != null && this.mouseUpEventArgs != null)
          this.OnMouseUp(this.mouseUpSender, this.mouseUpEventArgs, null);
      }
    }

    public override void OnPrintPage(object sender, PrintPageEventArgs e)
    {
      if (e == null || e.Graphics == null)
        return;

      // Second pass, run from inside the preview dialog opened below: the page layout from the
      // outer pass is reused, and the drawing is scaled by the preview's DPI over the printer's,
      // e.g. 96 / 600 = 0.16.
      if (this.printMode)
      {
        GraphicsState savedGraphicsState = e.Graphics.Save();
        try
        {
          e.Graphics.Transform = this.gdiPlusPrintMatrix;
          // A preview page of other pixels than the printer's (mono's bitmap) gets the page scaled.
          e.Graphics.ScaleTransform(e.Graphics.DpiX / this.printDpi, e.Graphics.DpiX / this.printDpi, MatrixOrder.Append);
          e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
          e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
          e.Graphics.PageUnit = GraphicsUnit.Pixel;
          e.Graphics.SetClip(this.clipRectangle);

          DrawAll(e.Graphics, this.clipRectangle);

          e.Graphics.Flush(FlushIntention.Flush);
        }
        catch (Exception exception)
        {
          // Drawing errors are logged, and the graphics state is restored in both outcomes.
          Logging.Log(this, exception.Message + exception.StackTrace);
        }
        finally
        {
          e.Graphics.Restore(savedGraphicsState);
        }
      }
      else
      {
        // Outer pass: lays out the page, shows the preview, then draws to the printer. The view's
        // translation is saved here and restored in finally, because it is replaced by one fitted
        // to the page.
        GraphicsState savedGraphicsState = e.Graphics.Save();
        CoordTrans savedCoordTrans = this.coordTrans;
        // Cleared so a failure before layout leaves no page rectangle from an earlier print.
        this.clipRectangle = new Rectangle(0, 0, 0, 0);

        try
        {
          // initialization

          int graphicDpiX = (int)e.Graphics.DpiX;
          // Kept for the preview pass's DPI ratio.
          this.printDpi = e.Graphics.DpiX;
          int graphicDpiY = (int)e.Graphics.DpiY;

          // draw

          RectangleF printableArea = e.PageSettings.PrintableArea;
          if (printableArea.IsEmpty) // mono gives no printable area: the paper's
            printableArea = new RectangleF(0, 0, e.PageSettings.PaperSize.Width, e.PageSettings.PaperSize.Height);

          if (e.PageSettings.Landscape && printableArea.Width < printableArea.Height)
          {
            float tmp = printableArea.Width;
            printableArea.Width = printableArea.Height;
            printableArea.Height = tmp;
          }

          printableArea.Offset(e.PageSettings.Margins.Left, e.PageSettings.Margins.Top);
          printableArea.Width -= e.PageSettings.Margins.Left + e.PageSettings.Margins.Right;
          printableArea.Height -= e.PageSettings.Margins.Top + e.PageSettings.Margins.Bottom;

          //calculate whether overallrect exceeds pra
          double oRectHeight = 0.0,
            oRectWidth = 0.0;
          BBox2 oRect = GetOverallRect();
          if (!oRect.IsEmpty)
          {
            oRectHeight = oRect.Height / ((ViewMan2D)this.ViewMan).Scale * 1000.0;
            oRectWidth = oRect.Width / ((ViewMan2D)this.ViewMan).Scale * 1000.0;
          }

          // Printable size in millimetres from hundredths of an inch, e.g. a width of 800 gives
          // 203.2 mm.
          double graphicHeight = printableArea.Height / 100.0 * 25.4;
          double graphicWidth = printableArea.Width / 100.0 * 25.4;

          // Millimetres to printer pixels, e.g. 203.2 mm at 600 DPI gives 4800 pixels; the area's
          // top-left offset converts from hundredths of an inch, e.g. 25 at 600 DPI gives 150
          // pixels.
          int clipHeight = (int)(graphicHeight / 25.4 * graphicDpiY);
          int clipWidth = (int)(graphicWidth / 25.4 * graphicDpiX);
          int graphicOffsetLeft = (int)(printableArea.Left / 100.0 * graphicDpiX);
          int graphicOffsetTop = (int)(printableArea.Top / 100.0 * graphicDpiY);

          // The clip starts at (0,0); the page offset is applied by the transform instead.
          this.clipRectangle = new Rectangle(0, 0, clipWidth, clipHeight);

          //calculate pra on canvas
          double realWorldPraWidth = graphicWidth / 1000.0 * ((ViewMan2D)this.ViewMan).Scale,
            realWorldPraHeight = graphicHeight / 1000.0 * ((ViewMan2D)this.ViewMan).Scale;

          // The drawing window is chosen three ways: a drawing larger than the page by over 0.5 mm
          // uses the stored print area if its size matches the page, else the whole drawing
          // extent; an empty drawing centres the page on (0,0); any other drawing is centred in a
          // page-sized window.
          Vector3 wcMin = new Vector3(), wcMax = new Vector3();

          //if overallrect exceeds pra : enable query for whether to zoom to a printarea
          if (oRectHeight - graphicHeight > 0.5 /* 0.5 mm tolerance*/ || oRectWidth - graphicWidth > 0.5 /* 0.5 mm tolerance*/)
          {
            // A stored print area of another size than the page is ignored, and the drawing extent
            // is fitted to the page instead.
            BBox2 printArea = Application.PrintDocument.PrintArea;
            if (printArea == null || Util.Abs(printArea.Height - realWorldPraHeight) > tolerance || Util.Abs(printArea.Width - realWorldPraWidth) > tolerance)
            {
              wcMin.x = oRect.min.x;
              wcMin.y = oRect.min.y;
              wcMax.x = oRect.max.x;
              wcMax.y = oRect.max.y;
            }
            else
            {
              Vector2 wcCenter = WCtoViewManC(new Vector3(0.0, 0.0, 0.0));
              // The stored area is shifted by the negated view-manager position of the world
              // origin.
              printArea.Translate(-wcCenter);

              wcMin.x = printArea.min.x;
              wcMin.y = printArea.min.y;
              wcMax.x = printArea.max.x;
              wcMax.y = printArea.max.y;
            }
          }//oRect overgrows PrintableArea
          else if (oRect.IsEmpty) // (0, 0) as center
          {
            wcMin.x = -realWorldPraWidth / 2.0;
            wcMin.y = -realWorldPraHeight / 2.0;
            wcMax.x = realWorldPraWidth / 2.0;
            wcMax.y = realWorldPraHeight / 2.0;
          }
          else // center of oRect as center
          {
            Vector2 center = oRect.GetCenter();
            wcMin.x = center.x - realWorldPraWidth / 2.0;
            wcMin.y = center.y - realWorldPraHeight / 2.0;
            wcMax.x = center.x + realWorldPraWidth / 2.0;
            wcMax.y = center.y + realWorldPraHeight / 2.0;
          }

          // Construct fits the window centred into the page rectangle with equal scale, so a
          // window of another aspect ratio is shrunk to fit.
          this.coordTrans = new CoordTrans(this.clipRectangle, wcMin, wcMax);

          this.gdiPlusMatrix = new Matrix();
          // Both matrices get the same page offset; the second one is what the preview pass
          // reapplies.
          this.gdiPlusMatrix.Translate(graphicOffsetLeft, graphicOffsetTop, MatrixOrder.Append);

          this.gdiPlusPrintMatrix = new Matrix();
          this.gdiPlusPrintMatrix.Translate(graphicOffsetLeft, graphicOffsetTop, MatrixOrder.Append);
          e.Graphics.Transform = this.gdiPlusMatrix;

          e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
          e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
          e.Graphics.PageUnit = GraphicsUnit.Pixel;
          e.Graphics.SetClip(this.clipRectangle);

          bool cancelPrinting = false;
          // The preview gets the document without the printer's controller (mono's would preview
          // through one that shows a status dialog) and leaves its own on it: the printer's is put back.
          PrintController printController = Application.MDIParent.PrintDocument.PrintController;
          try
          {
            // printMode makes the preview's own page callbacks take the second-pass branch. The
            // printer's controller is taken off for the preview and put back in finally, together
            // with resetting printMode, even if the dialog throws.
            CustomPrintPreviewDialog ppdlg = new CustomPrintPreviewDialog();
            ppdlg.Document = Application.MDIParent.PrintDocument;
            ppdlg.Document.PrintController = null;
            this.printMode = true;

            // Anything but OK cancels the print job; OK draws the page to the printer graphics
            // with the same layout.
            if (ppdlg.ShowDialog() != DialogResult.OK)
            {
              cancelPrinting = true;
              e.Cancel = true;
            }
          }
          finally
          {
            this.printMode = false;
            Application.MDIParent.PrintDocument.PrintController = printController;
          }

          if (!cancelPrinting)
          {
            DrawAll(e.Graphics, this.clipRectangle);

            e.Graphics.Flush(FlushIntention.Flush);
          }
        }
        finally
        {
          // Restores the view's own translation so the screen isn't affected by the page layout.
          this.coordTrans = savedCoordTrans;
          e.Graphics.Restore(savedGraphicsState);
        }
      }
    }//OnPrintPage
    #endregion

    #region snapping
    //IViewMap::Snap()
    public override bool Snap(Vector3 point, SnapInfo snapInfo)
    {
      if (point == null)
        throw new BaseArgumentNullException("point");
      if (snapInfo == null)
        throw new BaseArgumentNullException("snapInfo");

      SnapSettings snapSettings = Application.Settings.Snap;
      SnapOnObjectsSettings snapOnObjectsSettings = Application.Settings.SnapOnObjects;

      // With both snap kinds disabled nothing is snapped and snapInfo is left untouched.
      if (!snapSettings.Enabled && !snapOnObjectsSettings.Enabled)
        return false;

      // snapInfo receives the view map and the point in view-manager coordinates before either
      // snap stage runs.
      snapInfo.ViewMap = this;
      snapInfo.Point2D = this.WCtoViewManC(point);

      // Aligning onto object edges is tried first, except in section views; only when it fails do
      // the point, line, intersection and grid snaps run, limited to the configured snappable
      // object types.
      if (!(this.viewMan is ViewManSection) && SnapOnObjects(point, snapInfo))
        return true;

      ObjectDetectionArgs objectDetectionArgs = new ObjectDetectionArgs(snapSettings.SnapableObjects);
      return this.Snap(point, snapInfo, objectDetectionArgs);
    }

    /// <summary>
    /// Snaps if there is an object of specified types under cursor. Returns <see langword="true"/>
    /// if successfully snapped otherwise <see langword="false"/>.
    /// </summary>
    /// <param name="point">3D-point to snap.</param>
    /// <param name="snapInfo">Snapinfo object that contains infos about snap target.</param>
    public bool SnapOnObjects(Vector3 point, SnapInfo snapInfo)
    {
      SnapOnObjectsSettings snapOnObjectsSettings = Application.Settings.SnapOnObjects;
      // The active tool drives this stage: its help lines are rebuilt here, its flags enable the
      // stage and its cursor supplies the moving geometry.
      Tool tool = this.ToolStack.Peek();

      if (tool.SnapHelpLines != null)
        tool.SnapHelpLines.Clear();

      snapInfo.SnappedOnObject = false;

      // Holding Control switches edge snapping off for this move.
      if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
        return false;

      // Pixel radii become view-manager distances by measuring from pixel (0,0) to (radius,0),
      // e.g. 10 pixels at 20 pixels per unit give 0.5.
      Vector2 snapCenterWC = DCtoViewManC(new Point(0, 0));
      double snapRadiusWC = DCtoViewManC(new Point(snapOnObjectsSettings.SnapRadius, 0)).GetDistanceTo(snapCenterWC);

      ViewMan2D viewMan2D = ViewMan2D;
      ISnapableTool iSnapableTool = tool as ISnapableTool;
      Vector3 p = new Vector3(point);

      if (snapOnObjectsSettings.Enabled && tool.AdjustAtObjectFlags.HasFlag(Tool.SnapOnObjectFlags.SnapOnObjects))
      {
        // diff is the previous point minus the new one; vSnapOnObjects keeps the previous point
        // between calls, so the direction of movement decides which sides snap.
        var diff = vSnapOnObjects - point;
        vSnapOnObjects.CopyValuesFrom(point);

        SnapDirection dirPrim = SnapDirection.Left;
        SnapDirection dirSec = SnapDirection.Top;

        ISnapable snapable = null;
        // For a move tool the dragged object is the snap source only if it has IgnoreRaduis set
        // and its include list isn't an empty one; other tools give their own source, if any.
        var toolMove = tool as ToolMove;
        if (toolMove != null)
        {
          snapable = toolMove.MultiSelection[toolMove.SelectedIndex].TransformableObject as ISnapable;
          if (snapable != null && (snapable.IncludeSnapTypes != null && snapable.IncludeSnapTypes.Count == 0 || !snapable.SnapOptions.HasFlag(SnapOptions.IgnoreRaduis)))
            snapable = null;
        }
        else
          snapable = iSnapableTool != null ? iSnapableTool.SnapSource : null;

        // A source with restricted directions fixes only the primary direction, from the movement
        // across them; the last entry in the list decides. Otherwise the larger movement component
        // gives the primary and the other the secondary direction, e.g. diff (-2,-1): x dominates,
        // primary Right, secondary Top.
        if (snapable != null && snapable.RestrictedDirs != null && snapable.RestrictedDirs.Count > 0)
        {
          snapable.GetSnapGeo(this.viewMan);

          foreach (Vector3 restrictedDir in snapable.RestrictedDirs)
          {
            if (restrictedDir.NearEqual(Vector3.negativeUnitX) || restrictedDir.NearEqual(Vector3.unitX))
              dirPrim = diff.y < 0 ? SnapDirection.Top : SnapDirection.Bottom;
            else
              dirPrim = diff.x > 0 ? SnapDirection.Left : SnapDirection.Right;
          }
        }
        else
        {
          if (Util.Abs(diff.x) < Util.Abs(diff.y))
          {
            dirPrim = diff.y < 0 ? SnapDirection.Top : SnapDirection.Bottom;
            dirSec = diff.x > 0 ? SnapDirection.Left : SnapDirection.Right;
          }
          else
          {
            dirPrim = diff.x > 0 ? SnapDirection.Left : SnapDirection.Right;
            dirSec = diff.y < 0 ? SnapDirection.Top : SnapDirection.Bottom;
          }
        }

        V2DObjectCollList objsSnapOnObjs = null;

        // A source with include types and IgnoreRaduis snaps against every 2D object whose owner
        // on the active foil has a related type, regardless of distance; otherwise only objects in
        // a square of the search radius around the point count, and none found ends the stage.
        if (snapable != null && snapable.IncludeSnapTypes != null && snapable.IncludeSnapTypes.Count > 0 && snapable.SnapOptions.HasFlag(SnapOptions.IgnoreRaduis))
        {
          objsSnapOnObjs = new V2DObjectCollList();

          //generate list of 2DObject that go into the list of object to snap on
          foreach (Type type in snapable.IncludeSnapTypes)
          {
            foreach (IBaseObject bo in this.ActiveFoil.BaseObjectList)
            {
              Type type2 = bo.GetType();
              // Types match when equal or when either derives from the other.
              if (type.IsSubclassOf(type2) || type2.IsSubclassOf(type) || type == type2)
              {
                ISnapable iSnap = bo as ISnapable;
                foreach (V2DObjectList objs in ((ViewMan2D)this.viewMan).ObjectV2DDictionary.Values)
                  foreach (V2DObject v2DObj in objs)
                  {
                    if (v2DObj.Owner == iSnap)
                      objsSnapOnObjs.Add(v2DObj);
                  }
              }
            }
          }
        }
        else
        {
          double searchRadiusWC = DCtoViewManC(new Point(snapOnObjectsSettings.SearchRadius, 0)).GetDistanceTo(snapCenterWC);
          BBox2 bbox = new BBox2(snapInfo.Point2D.x - searchRadiusWC, snapInfo.Point2D.y - searchRadiusWC, snapInfo.Point2D.x + searchRadiusWC, snapInfo.Point2D.y + searchRadiusWC);
          objsSnapOnObjs = viewMan2D.V2DObjectsIntersecting(this, bbox, false);

          if (objsSnapOnObjs == null)
            return false;
        }

        int dirPrimIndex = -1, dirSecIndex = -1;
        Line3List l3lSnapableGeometry = null;

        V2DObjectCollList vObjsAll = new V2DObjectCollList();
        BaseObjectCollList objsAll = new BaseObjectCollList();
        // Candidates must not be the tool's own source, must be snappable, of a configured type or
        // marked SnapAllways, visible, and on the active foil unless SnapAllways. Each owner is
        // taken once, with its first 2D object.
        foreach (var v2 in objsSnapOnObjs)
        {
          ISnapable snap = v2.Owner as ISnapable;
          if (iSnapableTool != null && iSnapableTool.SnapSource == snap)
            continue;
          if (snap == null)
            continue;
          if (!snapOnObjectsSettings.SnapableObjects.Contains(v2.Owner.GetType()) && !snap.SnapOptions.HasFlag(SnapOptions.SnapAllways))
            continue;
          if (!v2.Visible)
            continue;
          if (!snap.SnapOptions.HasFlag(SnapOptions.SnapAllways) && v2.Owner.Foil != this.activeFoil)
            continue;
          //bring geometry into snaplist
          if (snap != null && !objsAll.Contains(v2.Owner))
          {
            objsAll.Add(v2.Owner);
            vObjsAll.Add(v2);
          }
        }

        bool max = false;

        //if dragging rect
        if (tool.Cursor is ISnapableCursor)
        {
          // A cursor with a hull aligns by the hull's edges, and for a move tool the point becomes
          // the hull's centre. A polygon with holes contributes the edges of contours with
          // non-negligible area, a single line contributes itself.
          IGeo3D cursorHull = ((ISnapableCursor)tool.Cursor).GetCursorHull(point, this);

          var poly = cursorHull as Poly3;
          if (poly != null)
          {
            l3lSnapableGeometry = poly.GetEdges();
            if (toolMove != null)
              p.CopyValuesFrom(poly.GetCenter());
          }
          else if (cursorHull is Poly3Ex)
          {
            Poly3Ex polyEx = cursorHull as Poly3Ex;
            if (polyEx != null)
            {
              l3lSnapableGeometry = new Line3List();
              foreach (var po in polyEx.Contours)
              {
                if (Math.Abs(po.Area) > tolerance)
                  l3lSnapableGeometry.AddRange(po.GetEdges());
              }
            }
          }
          else if (cursorHull is Line3)
          {
            Line3List lines = new Line3List();
            lines.Add((Line3)cursorHull);
            l3lSnapableGeometry = lines;
          }
        }
        else //draw cursor snap
        {
          // Otherwise the cursor lines moved to the point are used; a move tool without cursor
          // lines uses the dragged object's lines shifted by its translation so far plus this
          // step.
          if (tool.Cursor.Lines3D.Count == 0)
          {
            if (toolMove != null)
            {
              l3lSnapableGeometry = new Line3List(viewMan2D.GetCursorLines(toolMove.MultiSelection[toolMove.SelectedIndex].TransformableObject));
              var translation = toolMove.MultiSelection[toolMove.SelectedIndex].CurrentPoint - toolMove.MultiSelection[toolMove.SelectedIndex].MutationOrigin;
              var currOffset = point - tool.LastTransferPoint;
              translation = translation + currOffset;
              foreach (Line3 line in l3lSnapableGeometry)
              {
                line.Translate(translation);
              }
            }
          }
          else
          {
            l3lSnapableGeometry = new Line3List();
            foreach (Line3 line in tool.Cursor.Lines3D)
            {
              Line3 temp = new Line3(line);
              temp.Translate(point);
              l3lSnapableGeometry.Add(temp);
            }
          }

          // In this branch the moving lines are replaced by the edges of their convex hull.
          if (l3lSnapableGeometry != null)
          {
            Poly2 poly2 = Poly2.ConvexHull(new Line2List(l3lSnapableGeometry));
            l3lSnapableGeometry.Clear();
            l3lSnapableGeometry.AddRange(new Line3List(poly2.GetEdges()));
          }
        }

        // Without moving geometry there is nothing to align.
        if (l3lSnapableGeometry == null && !max)
          return false;

        // Bounds of the moving geometry; unless the tool is a reshape tool, their sides decide
        // whether a candidate lies ahead in the movement direction.
        BBox3 bounds = l3lSnapableGeometry.GetBBox();
        double diffSnapPrim = double.MaxValue;
        double diffSnapSec = double.MaxValue;
        Line3 snapPrim = new Line3();
        Line3 snapSec = new Line3();
        // Axis of the primary direction: Y for Top or Bottom, X for Left or Right.
        AxisType primAxis = dirPrim == SnapDirection.Bottom || dirPrim == SnapDirection.Top ? AxisType.Y : AxisType.X;
        // for every snapable object
        for (int pos = 0; pos < vObjsAll.Count; pos++)
        {
          ISnapable snapo = (ISnapable)vObjsAll[pos].Owner;
          // A single dragged object never aligns with itself; candidates the source rejects are
          // removed from vObjsAll, and the index steps back so the next entry isn't skipped.
          if (toolMove != null && toolMove.MultiSelection.Count == 1 && toolMove.MultiSelection[toolMove.SelectedIndex].TransformableObject == snapo)
            continue;

          if (l3lSnapableGeometry.Count == 0 && toolMove == null)
            continue;

          if (snapable != null && !snapable.CheckValid(snapo))
          {
            vObjsAll.Remove(vObjsAll[pos--]);
            continue;
          }

          //get geo
          var geos = snapo.GetSnapGeo(viewMan);
          // Candidate geometry is either a polygon's edges or a single line.
          Line3List snapableLines = geos is Poly3 ? ((Poly3)geos).GetEdges() : new Line3List() { geos as Line3 };

          //foreach line of snapableobject
          for (int pos2 = 0; pos2 < snapableLines.Count; pos2++)
          {
            Line3 line2 = snapableLines[pos2];

            if (line2.Length < tolerance)
              continue;
            double lineWidth;
            var axType = line2.GetDirection().GetNormalAxis();

            // Only candidate edges for which GetNormalAxis reports X or Y take part; their extent
            // along the other coordinate is widened by half the snap radius at both ends, e.g. 2
            // to 6 with radius 0.4 becomes 1.8 to 6.2.
            if (axType == AxisType.Y || axType == AxisType.X)//compare which axis to compare
            {
              double sB = snapRadiusWC / 2;
              //compare directions
              double ptMin = axType == AxisType.Y ? (line2.p1.x < line2.p2.x ? line2.p1.x : line2.p2.x) : (line2.p1.y < line2.p2.y ? line2.p1.y : line2.p2.y);
              double ptMax = axType == AxisType.Y ? (line2.p1.x > line2.p2.x ? line2.p1.x : line2.p2.x) : (line2.p1.y > line2.p2.y ? line2.p1.y : line2.p2.y);
              ptMin -= sB;
              ptMax += sB;

              for (int pos3 = 0; pos3 < l3lSnapableGeometry.Count; pos3++)
              {
                Line3 bBoxSide = l3lSnapableGeometry[pos3];

                var axBox = bBoxSide.GetDirection().GetNormalAxis();

                // Moving edges with the same axis as the candidate are split by the primary axis:
                // those on another axis give primary snaps, those on it give secondary snaps.
                var orthBoxSelf = axBox == axType && primAxis != axBox;
                var orthBox = axBox == axType && primAxis == axBox;

                // Reshape-flagged tools compare against the point itself instead of the geometry's
                // bounds.
                bool isReshapeable = tool.AdjustAtObjectFlags.HasFlag(Tool.SnapOnObjectFlags.IsReshapeable);
                double moveX = isReshapeable ? point.x : bounds.min.x;
                double moveXX = isReshapeable ? point.x : bounds.max.x;
                double moveY = isReshapeable ? point.y : bounds.min.y;
                double moveYY = isReshapeable ? point.y : bounds.max.y;
                bool noReshapeTool = iSnapableTool == null || !iSnapableTool.SnapSnapOptions.HasFlag(ToolSnapOptions.IsReshapeTool);

                if (orthBoxSelf)//dirMode (RectSelect from left to right)
                {
                  //snap primary
                  if (primAxis == AxisType.X && axBox == AxisType.Y)
                  {
                    //line is left or right (snap) to dragged the object (min)
                    if (dirPrim == SnapDirection.Left && line2.p1.x < bBoxSide.p1.x || dirPrim == SnapDirection.Right && line2.p1.x > bBoxSide.p1.x)
                    {
                      // A candidate already passed in the movement direction is skipped, unless
                      // the tool is a reshape tool.
                      if (dirPrim == SnapDirection.Left && ptMin > moveX && noReshapeTool || dirPrim == SnapDirection.Right && moveXX > ptMax && noReshapeTool)
                        continue;

                      // The nearest candidate wins, measured from the moving edge to the
                      // candidate's first point.
                      lineWidth = Math.Abs(bBoxSide.GetDistanceTo(line2.p1));
                      if (lineWidth < diffSnapPrim)
                      {
                        diffSnapPrim = Math.Abs(lineWidth);
                        dirPrimIndex = pos;
                        snapPrim.CopyValuesFrom(line2);
                      }
                    }
                  }
                  else if (primAxis == AxisType.Y && axBox == AxisType.X && (dirPrim == SnapDirection.Bottom || dirPrim == SnapDirection.Top))
                  {
                    if (dirPrim == SnapDirection.Bottom && moveY < ptMin && noReshapeTool || dirPrim == SnapDirection.Top && moveYY > ptMax && noReshapeTool)
                      continue;

                    lineWidth = Math.Abs(bBoxSide.GetDistanceTo(line2.p1));
                    if (lineWidth < diffSnapSec)
                    {
                      diffSnapSec = Math.Abs(lineWidth);
                      dirSecIndex = pos;
                      snapPrim.CopyValuesFrom(line2);
                    }
                  }
                }
                else if (orthBox)//dirMode ortho (2nd snap)
                {
                  // Secondary candidates are kept by the same nearest-distance rule.
                  if (primAxis == AxisType.X && axBox == AxisType.X)
                  {
                    if (dirSec == SnapDirection.Top || dirSec == SnapDirection.Bottom)
                    {
                      lineWidth = Math.Abs(bBoxSide.GetDistanceTo(line2.p1));
                      if (lineWidth < diffSnapSec)
                      {
                        diffSnapSec = Math.Abs(lineWidth);
                        dirSecIndex = pos;
                        snapSec.CopyValuesFrom(line2);
                      }
                    }
                  }
                  else if (primAxis == AxisType.Y && axBox == AxisType.Y)
                  {
                    if (dirSec == SnapDirection.Left || dirSec == SnapDirection.Right)
                    {
                      lineWidth = Math.Abs(bBoxSide.GetDistanceTo(line2.p1));
                      if (lineWidth < diffSnapPrim)
                      {
                        diffSnapPrim = Math.Abs(lineWidth);
                        dirPrimIndex = pos;
                        snapSec.CopyValuesFrom(line2);
                      }
                    }
                  }
                }
              }
            }
          }
        }
        //check if at least one snap is valid
        if (snapPrim.Length < tolerance && snapSec.Length < tolerance)
          return false;

        // Help lines are flattened to z 0 and stretched to reach the moving geometry's minimum
        // corner before the tool shows them.
        if (snapPrim.Length > tolerance)
        {
          snapPrim.Translate(0, 0, -snapPrim.p1.z);
          var pt11 = l3lSnapableGeometry.GetBBox().min;
          this.CropToBoundingBox(pt11, snapPrim);
          tool.SnapHelpLines.Add(new Line3(snapPrim));
        }

        if (snapSec.Length > tolerance)
        {
          snapSec.Translate(0, 0, -snapPrim.p1.z);
          this.CropToBoundingBox(l3lSnapableGeometry.GetBBox().min, snapSec);
          tool.SnapHelpLines.Add(new Line3(snapSec));
        }
        // toleranceLength starts at the snap radius; AdjustForHelpLine replaces it with the
        // remaining gap when it aligns an edge.
        double toleranceLength = snapRadiusWC;
        Vector3 newPt = null;
        if (snapPrim.Length > tolerance)
        {
          // The point is aligned to the primary help line first, and that result to the secondary
          // one.
          newPt = this.AdjustForHelpLine(iSnapableTool, point, snapPrim, snapRadiusWC, l3lSnapableGeometry, ref toleranceLength);
        }

        if (snapSec.Length > tolerance)
        {
          newPt = this.AdjustForHelpLine(iSnapableTool, newPt == null ? point : newPt, snapSec, snapRadiusWC, l3lSnapableGeometry, ref toleranceLength);
        }
        var ptWC = new Vector2(newPt);

        // The snap is accepted when the last gap is within the snap radius. The tool's toggle
        // offset is added, and the snap target is the candidate behind the primary snap, else the
        // secondary one.
        if (ptWC != null && toleranceLength <= snapRadiusWC)
        {
          ptWC.Translate(new Vector2(tool.ToggleOffset));
          SnapData sD = new SnapData(toleranceLength, ptWC, SnapData.SnapType.Line);
          V2DObject obj2d = vObjsAll[dirPrimIndex > -1 ? dirPrimIndex : dirSecIndex];
          sD.SnapPointWC = ViewManCtoWC(ptWC);
          sD.SnapObject = obj2d;
          snapInfo.Add(sD);
          snapInfo.SnappedOnObject = true;
          // Moving several objects shows the moving outline at its snapped place as extra help
          // lines.
          if (toolMove != null && toolMove.MultiSelection.Count > 1)
          {
            l3lSnapableGeometry.Translate(newPt - point);
            tool.SnapHelpLines.AddRange(l3lSnapableGeometry);
          }
          return true;
        }
        else
          return false;
      }
      else
        return false;
    }

    protected virtual bool Snap(Vector3 point, SnapInfo snapInfo, ObjectDetectionArgs objectDetectionArgs)
    {
      if (point == null)
        throw new BaseArgumentNullException("point");
      if (snapInfo == null)
        throw new BaseArgumentNullException("snapInfo");

      GridSettings gridSettings = Application.Settings.Grid;
      SnapSettings snapSettings = Application.Settings.Snap;
      SnapOnObjectsSettings snapOnObjectSettings = Application.Settings.SnapOnObjects;

      if (!snapSettings.Enabled && !snapOnObjectSettings.Enabled)
        return false;

      // A null filter falls back to the configured snappable object types.
      if (objectDetectionArgs == null)
        objectDetectionArgs = new ObjectDetectionArgs(snapSettings.SnapableObjects);

      objectDetectionArgs.ActiveFoil = null;
      snapInfo.ViewMap = this;
      snapInfo.Point2D = this.WCtoViewManC(point);

      // minDC2D first holds the view position of pixel (0,0) for the radius conversion; after each
      // snap call below it is read as the snapped position.
      Vector2 minDC2D = DCtoViewManC(new Point(0, 0));
      double snapRadiusOnCoordPlane = DCtoViewManC(new Point(snapSettings.SnapRadius, 0)).GetDistanceTo(minDC2D);

      // Search square of the snap radius around the point.
      BBox2 bbox = new BBox2(
        snapInfo.Point2D.x - snapRadiusOnCoordPlane, snapInfo.Point2D.y - snapRadiusOnCoordPlane,
        snapInfo.Point2D.x + snapRadiusOnCoordPlane, snapInfo.Point2D.y + snapRadiusOnCoordPlane);

      bool ok = false;
      V2DObjectCollList objsUnderCursor = null;
      ViewMan2D viewMan2D = this.ViewMan2D;
      if (viewMan2D != null)
        objsUnderCursor = viewMan2D.V2DObjectsIntersecting(this, bbox, true); // only checked ones

      Tool currentTool = this.ToolStack.Peek();

      if (objsUnderCursor != null)
      {
        bool somethingInTheBag = false;
        Line2 snappedLine = new Line2();
        SnapDataList lsiSPs = new SnapDataList();
        SnapDataList lsiSLs = new SnapDataList(); //line snaps
        SnapDataList lsiSIs = new SnapDataList(); //intersect snaps

        foreach (V2DObject vob in objsUnderCursor)
        {
          // Grid objects bypass the detection filter.
          if (!(vob.Owner is BGridRectangular) && !objectDetectionArgs.Matches(vob.Owner))
            continue;

          if (vob.SnapToPoint(this, snapInfo.Point2D, minDC2D, snapRadiusOnCoordPlane))
          {
            // A point snap counts for point objects always, for other objects only while line
            // endpoint snapping is on.
            if (vob is V2DPoint || snapSettings.SnapLineEndpoints)
            {
              somethingInTheBag = true;
              //create snapinfo
              SnapData snap = new SnapData(snapInfo.Point2D.GetDistanceTo(minDC2D), minDC2D, SnapData.SnapType.Point);
              snap.SnapPointWC = ViewManCtoWC(minDC2D);
              snap.SnapObject = vob;
              lsiSPs.Add(snap);
            }
          }

          // Line snaps also keep the snapped line for the intersection pass.
          if (snapSettings.Enabled && snapSettings.SnapLines && vob.SnapToLine(this, snapInfo.Point2D, snappedLine, minDC2D, snapRadiusOnCoordPlane))
          {
            somethingInTheBag = true;
            //create snapinfo:
            SnapData snap = new SnapData(snapInfo.Point2D.GetDistanceTo(minDC2D), minDC2D, SnapData.SnapType.Line);
            snap.SnapLine = new Line2(snappedLine);
            snap.SnapPointWC = ViewManCtoWC(minDC2D);
            snap.SnapObject = vob;
            lsiSLs.Add(snap);
          }
        }// foreach obj under cursor

        if (somethingInTheBag)
        {
          //intersections of every combination of two snapped lines, keep the nearest one
          if (lsiSLs.Count > 1 && snapSettings.SnapLineEndpoints)
          {
            // Each ordered pair of different lines is tested; overlapping, collinear and parallel
            // results only count for infinite lines as checked below, and intersections at a
            // finite line's ends are skipped. The nearest intersection within the radius is kept,
            // e.g. radius 0.5 with candidates at 0.3 and 0.2 keeps 0.2.
            bool good = false;
            Vector2 nearestIntersection = new Vector2();
            Vector2 lineInter = new Vector2();
            double nearestDistance = 1e99;
            foreach (SnapData s in lsiSLs)
            {
              Line2 firstLine = s.SnapLine;
              if (firstLine == null)
                continue;
              foreach (SnapData s2 in lsiSLs)
              {
                Line2 secondLine = s2.SnapLine;
                if (secondLine == null)
                  continue;
                if (secondLine == firstLine)
                  continue;
                Line2.IntersectLineResult irl = firstLine.IntersectLine(secondLine, lineInter);

                if (irl == Line2.IntersectLineResult.NoIntersection)
                  continue;

                if (irl == Line2.IntersectLineResult.Overlapping && !(s.SnapObject is V2DLine && s.SnapObject.Infinite && s2.SnapObject is V2DLine && s2.SnapObject.Infinite))
                  continue;

                if (irl == Line2.IntersectLineResult.Collinear && !(s2.SnapObject is V2DLine && s2.SnapObject.Infinite))
                  continue;

                if (irl == Line2.IntersectLineResult.Parallel && !(s.SnapObject is V2DLine && s.SnapObject.Infinite))
                  continue;

                //continue with snap if the intersection point is not on the end- or startingpoint of a finite line
                if ((!(s.SnapObject is V2DLine) || s.SnapObject.Infinite || (!lineInter.NearEqual(s.SnapLine.p1) && !lineInter.NearEqual(s.SnapLine.p2))) &&
                  (!(s2.SnapObject is V2DLine) || s2.SnapObject.Infinite || (!lineInter.NearEqual(s2.SnapLine.p1) && !lineInter.NearEqual(s2.SnapLine.p2))))
                {
                  //calculate distance to the point under cursor
                  double distance = snapInfo.Point2D.GetDistanceTo(lineInter);
                  if (distance <= snapRadiusOnCoordPlane)
                  {
                    good = true;
                    if (distance < nearestDistance)
                    {
                      nearestDistance = distance;
                      nearestIntersection.CopyValuesFrom(lineInter);
                    }
                  }
                }
              }
            }


            if (good)
            {
              SnapData snap = new SnapData(nearestDistance, nearestIntersection, SnapData.SnapType.Intersection);
              snap.SnapPointWC = this.ViewManCtoWC(nearestIntersection);
              lsiSIs.Add(snap);
            }
          }
          // Each list is sorted so its first entry is its best, by the ordering SnapData defines.
          lsiSLs.Sort();
          lsiSPs.Sort();
          lsiSIs.Sort();

          // When points and intersections both exist, the nearer goes in first; then the best
          // point, intersection and line are appended in that order, so snapInfo[0] holds the
          // preferred candidate.
          if (lsiSPs.Count > 0 && lsiSIs.Count > 0)   //points and intersections
          {
            if (lsiSPs[0].Distance <= lsiSIs[0].Distance)
            {
              snapInfo.Add(lsiSPs[0]);
              ok = true;
            }
            else
            {
              snapInfo.Add(lsiSIs[0]);
              ok = true;
            }
          }

          if (lsiSPs.Count > 0)
          {
            snapInfo.Add(lsiSPs[0]);
            ok = true;
          }

          if (lsiSIs.Count > 0)
          {
            snapInfo.Add(lsiSIs[0]);
            ok = true;
          }
          if (lsiSLs.Count > 0)
          {
            snapInfo.Add(lsiSLs[0]);
            ok = true;
          }
        }// if somethingInTheBag
      }//if objsUnderCursor != null

      // Radial grid snapping runs when the radial grid is on and Control isn't held, or when it is
      // off and Control is held, so Control inverts the setting.
      bool snapOnCenterGrid =
        ((gridSettings.RadialGridEnabled) && ((Control.ModifierKeys & Keys.Control) != Keys.Control)) ||
        (!(gridSettings.RadialGridEnabled) && ((Control.ModifierKeys & Keys.Control) == Keys.Control));

      if (snapOnCenterGrid)
      {
        // The grid is centred on the tool's reference point if it has one, else on its last
        // transfer point, in view-manager coordinates.
        if (currentTool != null && currentTool.LastTransferPoint != null)
        {
          Vector3 relPt = null;
          IRefPointTool refPTool = currentTool as IRefPointTool;
          if (refPTool != null)
            relPt = refPTool.RefPoint;

          if (relPt == null)
            relPt = this.ViewMan2D.WCtoViewManC(currentTool.LastTransferPoint);
          else
            relPt = this.ViewMan2D.WCtoViewManC(relPt);

          Matrix4 objTransformation = new Matrix4();
          objTransformation.InitTranslated(relPt.x, relPt.y, relPt.z);

          V2DGridRadial radialGrid = new V2DGridRadial(Application.RadialGrid);
          radialGrid.Transform(objTransformation);

          Vector2 ptWC = this.WCtoViewManC(point);

          // With RadialProjectPoint the best snap found above is projected onto the grid instead
          // of the raw point.
          if (gridSettings.RadialProjectPoint && snapInfo.Count > 0)
            ptWC = snapInfo[0].SnapPoint;

          Vector2 centPoint;
          Line2 l2;

          radialGrid.SnapToClosestLine(this, ptWC, out centPoint, out l2, out double gridDistance);

          if (centPoint != null && l2 != null)
          {
            ok = true;

            if (snapInfo.Count > 0)
            {
              // Without projection an object snap nearer than the grid line keeps first place;
              // otherwise the grid snap is put first so it becomes the result.
              if (!gridSettings.RadialProjectPoint && snapInfo[0].Distance < gridDistance)
                return ok;
              SnapData sd = new SnapData(gridDistance, centPoint, SnapData.SnapType.Line);
              sd.SnapLine = l2;
              sd.SnapObject = radialGrid;
              sd.SnapPointWC = ViewManCtoWC(centPoint);
              snapInfo.Insert(0, sd);
              return ok;
            }
            else
            {
              SnapData sd = new SnapData(gridDistance, centPoint, SnapData.SnapType.Line);
              sd.SnapLine = l2;
              sd.SnapObject = radialGrid;
              sd.SnapPointWC = ViewManCtoWC(centPoint);
              snapInfo.Add(sd);
            }
          }
        }
      }

      return ok;
    }//snap

    /// <summary>Moves <paramref name="point"/> so that an edge of <paramref name="geometry"/> that lies close to <paramref name="helpLine"/> is aligned with it.</summary>
    private Vector3 AdjustForHelpLine(ISnapableTool snapableTool, Vector3 point, Line3 helpLine, double maxDistance, Line3List geometry, ref double distance, bool addHelpLine = false)
    {
      // Takes the first usable edge: not degenerate, running opposite to the help line or on the
      // same axis by GetNormalAxis, and closer to the help line than maxDistance, measured from
      // the help line's foot of edge.p1 back to the edge.
      for (int i = 0; i < geometry.Count; i++)
      {
        Line3 edge = geometry[i];
        if (edge.Length < tolerance)
          continue;

        bool opposite = false;
        if (edge.GetDirection().Normalized().NearEqual(helpLine.GetDirection().Normalized() * -1.0))
          opposite = true;
        else if (edge.GetDirection().GetNormalAxis() != helpLine.GetDirection().GetNormalAxis())
          continue;

        Vector3 perpendicular = helpLine.PerpendicularPoint(edge.p1);
        if (Util.Abs(edge.PerpendicularPoint(perpendicular).GetDistanceTo(perpendicular)) < maxDistance)
        {
          Line2 edge2D = new Line2(edge);
          // An opposite edge is turned around so both lines run the same way.
          if (opposite)
            edge2D.SwapPoints();

          Line2 helpLine2D = new Line2(helpLine);

          // A probe of length 20 from the point, perpendicular to the edge, meets both lines; the
          // difference of the two hits is how far the point moves, e.g. an edge at y 4.8 and a
          // help line at y 5 shift the point by 0.2 in y.
          Line2 probe = new Line2(new Line3(point, new Vector3(edge2D.PerpendicularDirection()), 20.0));
          IntersectionResult onHelpLine = probe.Intersection(helpLine2D);
          IntersectionResult onEdge = probe.Intersection(edge2D);
          Vector2 offset = onHelpLine.Intersection2 - onEdge.Intersection2;

          // The reverse probe measures the gap passed back through distance.
          Line2 reverseProbe = new Line2(new Line3(point, new Vector3(-edge2D.PerpendicularDirection()), 20.0));
          onHelpLine = reverseProbe.Intersection(helpLine2D);
          onEdge = reverseProbe.Intersection(edge2D);

          Vector2 adjusted = new Vector2(point);
          adjusted.Translate(offset);
          distance = Util.Abs(onHelpLine.Intersection2.GetDistanceTo(onEdge.Intersection2));

          // addHelpLine is off by default; when set, the help line is also shown by the tool.
          if (addHelpLine)
          {
            Tool tool = snapableTool as Tool;
            if (tool != null)
              tool.SnapHelpLines.Add(new Line3(helpLine));
          }
          return new Vector3(adjusted);
        }
      }
      // No edge qualifies: the point comes back unchanged and distance keeps its value.
      return point;
    }
    #endregion snapping

    #region IViewMap Picking Service
    //IViewMap::SelectByPoint
    public override bool SelectByPoint(Vector3 point, SelectionList selectedObjects)
    {
      if (point == null)
        throw new BaseArgumentNullException("point");
      if (selectedObjects == null)
        throw new BaseArgumentNullException("selectedObjects");

      // Picking tolerance is the snap radius in pixels converted to view-manager units; minDC2D is
      // then reused for the picked point.
      Vector2 minDC2D = DCtoViewManC(new Point(0, 0));
      double pickingTol = DCtoViewManC(new Point(Application.Settings.Snap.SnapRadius, 0)).GetDistanceTo(minDC2D);

      minDC2D = WCtoViewManC(point);
      ViewMan2D viewMan2D = this.ViewMan2D;
      if (viewMan2D != null)
      {
        if (viewMan2D.SelectByPoint(this, minDC2D, selectedObjects, pickingTol))
          return true;
      }

      return false;
    }

    public override bool SelectByRect(BBox2 selectionRect, SelectionList selectedObjects)
    {
      if (selectionRect == null)
        throw new BaseArgumentNullException("selectionRect");
      if (selectedObjects == null)
        throw new BaseArgumentNullException("selectedObjects");

      ViewMan2D viewMan2D = this.ViewMan2D;
      return viewMan2D != null && viewMan2D.SelectByRect(this, selectionRect, selectedObjects);
    }

    public override BaseObjectCollList ObjectsUnderCursor(Point point, ObjectDetectionArgs args)
    {
      ViewMan2D viewMan2D = this.ViewMan2D;

      if (viewMan2D != null)
        return viewMan2D.ObjectsUnderCursor(this, point, args);

      return null;
    }

    public override BaseObjectCollList ObjectsUnderCursor(Vector3 point, ObjectDetectionArgs args)
    {
      ViewMan2D viewMan2D = this.ViewMan2D;

      if (viewMan2D != null)
        return viewMan2D.ObjectsUnderCursor(this, point, args);

      return null;
    }

    public override IBaseObject ObjectUnderCursor(Point point, ObjectDetectionArgs args)
    {
      ViewMan2D viewMan2D = this.viewMan as ViewMan2D;
      if (viewMan2D != null)
      {
        IBaseObject hitObj = viewMan2D.ObjectUnderCursor(this, point, args);
        // HitPosition is set to the pick's world position only when something was hit and args
        // were given.
        if (hitObj != null && args != null)
          args.HitPosition.CopyValuesFrom(this.DCtoWC(point));
        return hitObj;
      }
      return null;
    }

    public override IBaseObject ObjectUnderCursor(Vector3 point, ObjectDetectionArgs args)
    {
      ViewMan2D viewMan2D = this.viewMan as ViewMan2D;
      if (viewMan2D != null)
      {
        IBaseObject hitObj = viewMan2D.ObjectUnderCursor(this, point, args);
        if (hitObj != null && args != null)
          args.HitPosition.CopyValuesFrom(point);
        return hitObj;
      }
      return null;
    }

    //IViewMap::MaterialUnderCursor
    public override IMaterial MaterialUnderCursor(Point point, ref Transform3D texTrans)
    {
      // The 2D view has no materials to pick, so this always returns null.
      return null;
    }

    public override BaseObjectCollList ObjectsIntersectedByLine(Line3 line, Type filterType)
    {
      if (line == null)
        throw new BaseArgumentNullException("line");

      ViewMan2D viewMan2D = this.viewMan as ViewMan2D;
      if (viewMan2D != null)
        return viewMan2D.ObjectsIntersectedByLine(this, line, filterType);

      return null;
    }

    /// <summary>Returns the <b>ViewRay</b> starting at the eye and going through the given  device context point.</summary>
    /// <param name="pixPoint">Device context point.</param>
    /// <returns>Returns the <b>ViewRay</b> starting at the eye and going through the given  device context point.</returns>
    public override Ray GetViewRay(Point pixPoint)
    {
      return GetViewRay(DCtoWC(pixPoint));
    }

    public override Ray GetViewRay(Vector3 worldPoint)
    {
      Vector3 source, dir;

      ViewMan2D viewMan2D = this.viewMan as ViewMan2D;
      if (viewMan2D != null)
      {
        // Top views start the ray 1000 units along the view-plane normal from the point and cast
        // it against the normal; other views start at the point and cast along the normal. Without
        // a 2D view manager the ray starts 1000 units above and looks down -Z.
        if (viewMan2D is ViewManTopView)
        {
          dir = -viewMan2D.ViewPlane.Normal;
          source = worldPoint - dir * 1000.0;
        }
        else
        {
          dir = viewMan2D.ViewPlane.Normal;
          source = worldPoint; // origin of ray in Frontview
        }
      }
      else
      {
        dir = new Vector3(0.0, 0.0, -1.0);
        source = worldPoint - dir * 1000.0;
      }

      return new Ray(source, dir);
    }


    public override int GetAnchorPointIndex(BaseObject baseObject, Vector3 point)
    {
      if (baseObject == null)
        throw new BaseArgumentNullException("baseObject");

      if (point == null)
        throw new BaseArgumentNullException("point");

      ViewMan2D viewMan2D = this.viewMan as ViewMan2D;
      if (viewMan2D != null)
        return viewMan2D.GetAnchorPointIndex(this, baseObject, point);

      return -1; //failed
    }

    public override bool GetMeasureIntersectionPoints(BaseObject baseObject, Line3 ml, Vector3List iPoints)
    {
      if (baseObject == null)
        throw new BaseArgumentNullException("baseObject");

      if (ml == null)
        throw new BaseArgumentNullException("ml");

      if (iPoints == null)
        throw new BaseArgumentNullException("iPoints");

      ViewMan2D viewMan2D = this.viewMan as ViewMan2D;
      return viewMan2D != null && viewMan2D.GetMeasureIntersectionPoints(baseObject, ml, iPoints);
    }
    #endregion

    #region Zooming
    /// <summary>Zooms with the specified factor.</summary>
    /// <param name="factor">Zoom factor. E.g. <c>0.5</c> for zooming out.</param>
    public override void ZoomFactor(double factor, bool immediateUpdate)
    {
      // Guides are reinserted and the cursor cleared before the scale changes, and the cursor is
      // put back after the repaint.
      this.UpdateView(ViewUpdateReason.RedrawInfiniteObjects, this, null);
      this.UpdateView(ViewUpdateReason.ClearCursor, this);

      // Zooms around the client centre; the translation beeps and keeps its scale when the limits
      // would be exceeded.
      this.coordTrans.ZoomFactor(factor, this.viewForm.ClientRectangle);

      this.viewForm.Invalidate(true);
      if (immediateUpdate)
        this.viewForm.Update();

      this.UpdateView(ViewUpdateReason.ReplaceCursor, this);
    }

    /// <summary>Zooms to the specified rectangle.</summary>
    /// <param name="zoomBox">The viewing rectangle in viewing coordinates.</param>
    public override void ZoomRect(BBox2 zoomBox)
    {
      if (this.view == null || this.viewForm == null)
        return;

      // calculate zoomfactor
      Point p1 = new Point(this.viewForm.ClientRectangle.Left, this.viewForm.ClientRectangle.Top);
      Point p2 = new Point(this.viewForm.ClientRectangle.Right, this.viewForm.ClientRectangle.Bottom);
      // The client corners give the visible height and width in view-manager units; y flips, so
      // height is top minus bottom.
      Vector2 upperLeft = this.coordTrans.DCtoViewManC(p1);
      Vector2 lowerRight = this.coordTrans.DCtoViewManC(p2);

      double myH = (upperLeft.y - lowerRight.y);
      double myW = (lowerRight.x - upperLeft.x);
      double zoomFactor = 1.0;
      double myR = myH / myW;
      double zoomR = zoomBox.Height / zoomBox.Width;


      // The tighter dimension decides: e.g. visible 80 by 60 (ratio 0.75) and a box 40 by 10
      // (ratio 0.25) give 80 / 40 = 2, so the box's width fills the view.
      if (myR < zoomR)
      {
        zoomFactor = myH / zoomBox.Height;
      }
      else
      {
        zoomFactor = myW / zoomBox.Width;
      }

      this.ZoomFactor(zoomFactor, false);

      // After zooming, the box centre in pixels is panned to the window centre, e.g. a centre at
      // (500,300) in an 800 by 600 window pans by (100,0).
      Point point = this.coordTrans.ViewManCtoDC(zoomBox.GetCenter(), this.minDC, this.maxDC);
      int halfWindowWidth, halfWindowHeight;
      halfWindowWidth = (this.viewForm.ClientRectangle.Right - this.viewForm.ClientRectangle.Left) / 2;
      halfWindowHeight = (this.viewForm.ClientRectangle.Bottom - this.viewForm.ClientRectangle.Top) / 2;

      Point halfWindowPoint = new Point(halfWindowWidth, halfWindowHeight);

      this.PanStepX(point.X - halfWindowPoint.X, false);
      this.PanStepY(point.Y - halfWindowPoint.Y, false);

      this.viewForm.Update();
    }

    /// <summary>Zoomes in/out at a certain 3d-point.</summary>
    /// <param name="p">Cursor position.</param>
    /// <param name="factor">Zoom factor.</param>
    public override void ZoomFactorAtCursorPos(Vector3 p, double factor)
    {
      this.UpdateView(ViewUpdateReason.ClearCursor, this);

      this.coordTrans.ZoomFactor(factor, this.viewForm.ClientRectangle);

      // calculate new mouse position
      Point wcInWC = this.WCtoDC(p);
      // The zoom kept the client centre fixed and moved p; panning by its new pixel position minus
      // the mouse position puts it back under the cursor.
      this.PanStepXY(wcInWC.X - this.currentMousePos.X, wcInWC.Y - this.currentMousePos.Y);

      this.viewForm.Invalidate(true);
      this.viewForm.Update();

      this.UpdateView(ViewUpdateReason.ReplaceCursor, this);
    }

    /// <summary>Shows all objects of the drawing.</summary>
    public override void ShowAll()
    {
      BBox2 overallRect = this.GetOverallRect();
      if (overallRect.IsEmpty)
        return;

      // Adds 0.5% of the size on each side, e.g. a width of 400 gets 2 units more per side.
      double WCThresholdX = overallRect.Width / 200.0;
      double WCThresholdY = overallRect.Height / 200.0;
      overallRect.min.x -= WCThresholdX;
      overallRect.min.y -= WCThresholdY;
      overallRect.max.x += WCThresholdX;
      overallRect.max.y += WCThresholdY;

      this.ZoomRect(overallRect);
    }

    public virtual BBox2 GetOverallRect()
    {
      BBox2 overall = new BBox2();
      ViewMan2D viewMan2D = this.viewMan as ViewMan2D;
      if (viewMan2D == null)
        return overall;


      // Only finite, non-support representations extend the box.
      foreach (BaseObjectV2DObjectListPair list in viewMan2D.ObjectV2DDictionary)
      {
        foreach (V2DObject v2DObject in list.Value)
        {
          if (!v2DObject.Infinite && !v2DObject.SupportObject)
          {
            BBox2 drawingRect = v2DObject.GetDrawingRect(viewMan2D, this);
            if (drawingRect.min.x < overall.min.x)
              overall.min.x = drawingRect.min.x;
            if (drawingRect.min.y < overall.min.y)
              overall.min.y = drawingRect.min.y;
            if (drawingRect.max.x > overall.max.x)
              overall.max.x = drawingRect.max.x;
            if (drawingRect.max.y > overall.max.y)
              overall.max.y = drawingRect.max.y;
          }
        }
      }

      return overall;
    }
    #endregion zooming

    #region Panning
    public override void PanStepX(int panStep, bool immediateUpdate)
    {
      // The render thread is stopped first because the back buffer is about to be scrolled.
      this.StopRenderThread();
      // A positive step moves the content left by that many pixels.
      this.coordTrans.PanStepX(panStep);

      if (this.backBuffer != null)
      {
        // The buffer is copied so the shifted draw reads the old pixels while overwriting them;
        // e.g. panStep 10 on an 800-wide buffer copies columns 10 to 799 to column 0.
        using (Bitmap source = new Bitmap(this.backBuffer))
        {
          if (panStep > 0)
          {
            Rectangle sourceRect = new Rectangle(panStep, 0, source.Width - panStep, source.Height);
            this.backGraphics.DrawImage(source, 0, 0, sourceRect, GraphicsUnit.Pixel);
          }//left arrow
          else // right arrow
          {
            Rectangle sourceRect = new Rectangle(0, 0, source.Width + panStep, source.Height);
            this.backGraphics.DrawImage(source, -panStep, 0, sourceRect, GraphicsUnit.Pixel);
          }
        }
      }

      // The scrolled buffer is shown at once, before the uncovered strip is redrawn.
      this.Repaint(null);

      if (this.backGraphics != null)
      {
        // Shifting the rendering origin with the content keeps hatch and dither patterns aligned
        // with it.
        Point newOrigin = this.backGraphics.RenderingOrigin;
        newOrigin.X -= panStep;
        this.backGraphics.RenderingOrigin = newOrigin;

        // E.g. panStep 10 on an 800-wide client invalidates the strip at x 790 to 799, panStep -10
        // the strip at x 0 to 9.
        Rectangle updateArea;
        if (panStep < 0)            // backBuffer scrolled right => new area is left
        {
          updateArea = new Rectangle(0, 0, Math.Abs(panStep), this.viewForm.ClientRectangle.Height);
        }
        else                        // backBuffer scrolled left => new area is right
        {
          updateArea = new Rectangle(this.viewForm.ClientRectangle.Width - panStep, 0, panStep, this.viewForm.ClientRectangle.Height);
        }

        this.viewForm.Invalidate(updateArea);
      }

      if (immediateUpdate)
        this.viewForm.Update();

      // The cursor is marked cleared, since the scroll moved its pixels with the content, and then
      // drawn again.
      this.IsCursorCleared = true;
      this.UpdateView(ViewUpdateReason.ReplaceCursor, this);
    }

    /// <summary>
    /// Same as PanStepX along y: a positive step moves content up and exposes a strip at the
    /// bottom, e.g. panStep 10 in a 600-high client invalidates y 590 to 599.
    /// </summary>
    public override void PanStepY(int panStep, bool immediateUpdate)
    {
      this.StopRenderThread();
      this.coordTrans.PanStepY(panStep);

      if (this.backBuffer != null)
      {
        using (Bitmap source = new Bitmap(this.backBuffer))
        {
          if (panStep > 0)
          {
            Rectangle sourceRect = new Rectangle(0, panStep, source.Width, source.Height - panStep);
            this.backGraphics.DrawImage(source, 0, 0, sourceRect, GraphicsUnit.Pixel);
          }//up arrow
          else // down arrow
          {
            Rectangle sourceRect = new Rectangle(0, 0, source.Width, source.Height + panStep);
            this.backGraphics.DrawImage(source, 0, -panStep, sourceRect, GraphicsUnit.Pixel);
          }
        }
      }

      this.Repaint(null);

      if (this.backGraphics != null)
      {
        Point newOrigin = this.backGraphics.RenderingOrigin;
        newOrigin.Y -= panStep;
        this.backGraphics.RenderingOrigin = newOrigin;

        Rectangle updateArea;
        if (panStep < 0)          // backBuffer scrolled down => new area is top
        {
          updateArea = new Rectangle(0, 0, this.viewForm.ClientRectangle.Width, Math.Abs(panStep));
        }
        else                      // backBuffer scrolled up => new area is bottom
        {
          updateArea = new Rectangle(0, this.viewForm.ClientRectangle.Height - panStep, this.viewForm.ClientRectangle.Width, panStep);
        }

        this.viewForm.Invalidate(updateArea);
      }
      if (immediateUpdate)
        this.viewForm.Update();

      this.IsCursorCleared = true;
      this.UpdateView(ViewUpdateReason.ReplaceCursor, this);
    }

    public override void PanStepXY(int panStepX, int panStepY)
    {
      // Scrolls along both axes without showing the buffer or invalidating anything, so the caller
      // must invalidate, as ZoomFactorAtCursorPos does.
      this.StopRenderThread();
      this.coordTrans.PanStepX(panStepX);

      if (this.backBuffer != null)
      {
        using (Bitmap source = new Bitmap(this.backBuffer))
        {
          if (panStepX > 0)
          {
            Rectangle sourceRect = new Rectangle(panStepX, 0, source.Width - panStepX, source.Height);
            this.backGraphics.DrawImage(source, 0, 0, sourceRect, GraphicsUnit.Pixel);
          }
          else
          {
            Rectangle sourceRect = new Rectangle(0, 0, source.Width + panStepX, source.Height);
            this.backGraphics.DrawImage(source, -panStepX, 0, sourceRect, GraphicsUnit.Pixel);
          }
        }
      }

      Point newOrigin;
      if (this.backGraphics != null)
      {
        newOrigin = this.backGraphics.RenderingOrigin;
        newOrigin.X -= panStepX;
        this.backGraphics.RenderingOrigin = newOrigin;
      }

      this.coordTrans.PanStepY(panStepY);

      if (this.backBuffer != null)
      {
        using (Bitmap source = new Bitmap(this.backBuffer))
        {
          if (panStepY > 0)
          {
            Rectangle sourceRect = new Rectangle(0, panStepY, source.Width, source.Height - panStepY);
            this.backGraphics.DrawImage(source, 0, 0, sourceRect, GraphicsUnit.Pixel);
          }
          else
          {
            Rectangle sourceRect = new Rectangle(0, 0, source.Width, source.Height + panStepY);
            this.backGraphics.DrawImage(source, 0, -panStepY, sourceRect, GraphicsUnit.Pixel);
          }
        }
      }

      if (this.backGraphics != null)
      {
        newOrigin = this.backGraphics.RenderingOrigin;
        newOrigin.Y -= panStepY;
        this.backGraphics.RenderingOrigin = newOrigin;
      }

      this.IsCursorCleared = true;
    }

    #endregion panning

    /// <summary>Gets a thumbnail image of the view with the aspect ratio of the view itself.</summary>
    public override Image GetImage(int width, int height)
    {
      // The bounds are cut to the thumbnail's aspect and centred, e.g. an 800 by 400 view and a
      // 100 by 100 thumbnail: the view is wider, so the width becomes 400 and X moves by 200.
      Rectangle bounds = new Rectangle(this.viewForm.ClientRectangle.Location, this.viewForm.ClientRectangle.Size);

      // view does not have the aspect ratio of width : height, so extend bounds in one dimension
      double aspectWin = (double)bounds.Width / (double)bounds.Height;
      double aspect = (double)width / (double)height;
      if (!Util.NearEqual(aspectWin, aspect))
      {
        if (aspectWin > aspect)       // viewAspect is wider => shrink window width 
        {
          int tmp = bounds.Width;
          bounds.Width = (int)(bounds.Width * aspect / aspectWin);
          bounds.X += (int)(0.5 * (tmp - bounds.Width));
        }
        else                        // viewAspect is narrower => shrink window height
        {
          int tmp = bounds.Height;
          bounds.Height = (int)(bounds.Height * aspectWin / aspect);
          bounds.Y += (int)(0.5 * (tmp - bounds.Height));
        }
      }

      // The view is painted through OnPaint into a white bitmap of the cut size and then reduced
      // by GetThumbnailImage.
      using (Image largeImage = new Bitmap(bounds.Width, bounds.Height))
      {
        using (Graphics g = Graphics.FromImage(largeImage))
        {
          g.Clear(Color.White);

          this.OnPaint(this, new PaintEventArgs(g, bounds));
          g.Flush();
        }

        // The thumbnail is a separate image, so it can be returned after the large image is
        // disposed.
        return largeImage.GetThumbnailImage(width, height, new Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);
      }
    }

    #region Insertion
    public override void StartInsertionTool(string fileName, CyFileType fileType, int keyState)
    {
      // Symbols whose folder equals one of the specialized symbol default paths, ignoring case,
      // get the registered specialized placement tool type.
      if (fileType == CyFileType.Symbol)
      {
        Type specializedToolType = null;
        foreach (Cad.CyUtil.IO.PathListItem pli in Cad.CyUtil.IO.IOManager.IORegistry[Cad.CyUtil.IO.CyFileType.SpecializedSymbol].DefaultPaths)
        {
          if (pli.Path.Equals(System.IO.Path.GetDirectoryName(fileName), StringComparison.OrdinalIgnoreCase))
          {
            Cad.CyUtil.IO.IFileTypeCategory ifileTypeCategory = Cad.CyUtil.IO.IOManager.IOCategories[CyGCommandID.BSymbol];
            specializedToolType = ToolPlaceObject.SpecializedToolTypes[ifileTypeCategory];
            break;
          }
        }

        BSymbol bSymbol = null;
        try
        {
          V2DObjectList v2DObjects = null;

          // The loader is chosen by file extension; no loader or no loaded objects means no symbol
          // and no tool.
          SymbolLoader loader = Cad.CyUtil.IO.IOManager.IORegistry[Cad.CyUtil.IO.CyFileType.Symbol].FindLoaderByExtension(fileName) as SymbolLoader;
          if (loader != null)
            v2DObjects = loader.Load(fileName);

          if (v2DObjects != null)
          {
            bSymbol = new BSymbol(this.ViewMan.ViewManDoc, v2DObjects, fileName, null);
            bSymbol.Props.ObjectName = loader.LogicalName;

            if (specializedToolType != null)
            {
              // The specialized type is created by reflection and must have a constructor taking
              // symbol, document, foil, name and exclusive mode; file-based tools are also
              // initialized with the file name.
              Tool toolPlaceSymbol = Activator.CreateInstance(
                specializedToolType,
                bSymbol, view.Document, view.ActiveFoil, "", Tool.ExclusiveMode.Exclusive) as Tool;
              
              IFileBasedTool iFileBasedTool = toolPlaceSymbol as IFileBasedTool;
              if (iFileBasedTool != null)
                iFileBasedTool.Initialize(fileName);

              if (toolPlaceSymbol != null)
                this.ToolStack.Push(toolPlaceSymbol, true);
            }
            else
            {
              Tool placeTool = new ToolPlaceSymbol(bSymbol, view.Document, view.ActiveFoil, Resources.Strings.strSymbolSingular, Tool.ExclusiveMode.Exclusive);
              this.ToolStack.Push(placeTool,true);
            }
          }
        }
        catch (SystemException e)
        {
          // Load errors are logged, and without a symbol the method returns before updating any
          // view.
          Logging.Log(this, "StartInsertionTool", e.Message, LoggingType.Error);
        }

        if (bSymbol == null)
          return;

        this.viewMan.UpdateAllViews(ViewUpdateReason.InvalidateView, this);
        this.viewForm.Focus();
        return;
      }
      else if (fileType == CyFileType.ObjectGroup)
      {
        BBaseObjectGroup bObjectGroup = null;
        try
        {
          PersistentObjectGroup persistableObjectGroup = null;
          ObjectGroupLoader loader = Cad.CyUtil.IO.IOManager.IORegistry[Cad.CyUtil.IO.CyFileType.ObjectGroup].FindLoaderByExtension(fileName) as ObjectGroupLoader;
          if (loader != null)
            persistableObjectGroup = loader.Load(fileName, true);

          if (persistableObjectGroup != null)
          {
            // Object groups need at least one base properties entry, so a default one is added
            // when none exists.
            BasePropertiesCollList list = Application.BaseProps.FindBasePropertiesList(typeof(BBaseObjectGroup), 0);
            if (list.Count == 0)
              list.Add(new BaseObjectGroupProperties());

            bObjectGroup = new BBaseObjectGroup(this.ViewMan.ViewManDoc, persistableObjectGroup, fileName, list);

            Tool placeTool = new ToolPlaceObjectGroup(bObjectGroup, view.Document, view.ActiveFoil, Resources.Strings.strObjectGroupSingular, Tool.ExclusiveMode.Exclusive);
            this.ToolStack.Push(placeTool, true);
          }
        }
        catch (SystemException e)
        {
          Logging.Log(this, "StartInsertionTool", e.Message, LoggingType.Error);
        }

        if (bObjectGroup == null)
          return;

        this.viewMan.UpdateAllViews(ViewUpdateReason.InvalidateView, this);
        this.viewForm.Focus();
        return;
      }

      // Other file types go to the base implementation.
      base.StartInsertionTool(fileName, fileType, keyState);
    }

    public virtual Matrix GDIPlusMatrix
    {
      get
      {
        // Matches the mapping of ViewManCtoDC without rounding or clamping: GDI+ Matrix.Scale
        // prepends by default, so a point is scaled first and then offset.
        Matrix gdiPlusMatrix = new Matrix(1.0F, 0.0F, 0.0F, 1.0F, (float)coordTrans.OffsetX, (float)coordTrans.OffsetY);
        gdiPlusMatrix.Scale((float)coordTrans.ScaleX, (float)coordTrans.ScaleY);
        return gdiPlusMatrix;
      }
    }

    public virtual BBox2 ClipBox
    {
      get { return this.clipBox; }
      internal set { this.clipBox = value; }
    }



    /// <summary>Returns respective ViewMan2D.</summary>
    public ViewMan2D ViewMan2D { get { return this.viewMan as ViewMan2D; } }
    #endregion Insertion

    public bool ZoomThresholdPermissive 
    { 
      // Works on the field, so this view's translation changes; the limits it switches are static
      // and apply to every CoordTrans.
      get { return this.coordTrans.ZoomThresholdPermissive; }
      set { this.coordTrans.ZoomThresholdPermissive = value; } 
    }

    /// <summary>Returns suitable control of view.</summary>
    public virtual Control ViewControl
    {
      get
      {
        // A host form yields the control it hosts; otherwise the view itself is used as the
        // control, or null.
        View2DControl.ViewHostForm paneView = this.view as View2DControl.ViewHostForm;
        if (paneView != null)
        {
          return paneView.HostingControl;
        }
        return this.view as System.Windows.Forms.Control;
      }
    }


    #region Drawing
    public void InitViewMap(CoordTrans coordTrans)
    {
      // The struct is copied in, so later changes to the caller's value don't affect this view
      // map.
      this.coordTrans = coordTrans;
    }

    /// <summary>Safes the bounds of the visible area (<b>device context</b>).</summary>
    /// <param name="min">Upper left corner.</param>
    /// <param name="max">Lower right corner.</param>
    public virtual void ViewPortViewManC(out Vector2 min, out Vector2 max)
    {
      Rectangle r = this.viewForm.ClientRectangle;
      // y flips, so the bottom-left pixel gives the minimum and the top-right pixel the maximum.
      min = DCtoViewManC(new Point(r.Left, r.Bottom));
      max = DCtoViewManC(new Point(r.Right, r.Top));
    }

    public virtual void Repaint(Graphics graphics)
    {
      // Same visibility rule as UpdateView: hidden forms draw nothing unless named "Dummy".
      if (!this.viewForm.Visible && this.viewForm.Name != "Dummy")
        return;

      if (this.backBuffer == null)
        return;

      // A graphics created here is disposed here; one passed in stays the caller's.
      bool selfCreatedGraphics = false;
      if (graphics == null)
      {
        graphics = this.viewForm.CreateGraphics();
        selfCreatedGraphics = true;
      }

      graphics.DrawImageUnscaled(this.backBuffer, 0, 0);
      if (selfCreatedGraphics)
        graphics.Dispose();
    }

    public virtual void InvalidateRect(BBox2 invalidationRect, bool invalidateChildren, bool immediateUpdate)
    {
      Control control = this.ViewControl;
      if (control != null)
      {
        // Corners are reordered since y flips, then the rectangle grows one pixel on every side,
        // e.g. corners (10,20) and (30,5) give x 9, y 4, width 22, height 17.
        Point upperLeft = this.ViewManCtoDC(invalidationRect.min);
        Point lowerRight = this.ViewManCtoDC(invalidationRect.max);
        Point dcRectMin = new Point(
          Math.Min(upperLeft.X, lowerRight.X),
          Math.Min(upperLeft.Y, lowerRight.Y));
        Size dcSizeMin = new Size(
          Math.Abs(upperLeft.X - lowerRight.X),
          Math.Abs(upperLeft.Y - lowerRight.Y));
        // enlarge rectangle by some pixel to avoid erase effects
        dcRectMin.X -= 1;
        dcRectMin.Y -= 1;
        dcSizeMin.Width += 2;
        dcSizeMin.Height += 2;

        Rectangle dcRect = new Rectangle(dcRectMin, dcSizeMin);
        control.Invalidate(dcRect, true);

        if (immediateUpdate)
          control.Update();
      }
    }

    public bool IsPale(BaseObject baseObject)
    {
      // Printed output never draws objects pale.
      if (Application.IsPrinting)
        return false;

      return baseObject.IsPale(this);
    }

    /// <summary>
    /// Creates scaled Pen based on the device-independent values in <paramref name="lineProps"/>.
    /// </summary>
    /// <param name="lineProps">LineProperties used to create suitable pen.</param>
    /// <param name="graphics">Graphics object to calculate the DPI of the current device.</param>
    /// <returns>A scaled Pen.</returns>
    /// <exception cref="Cad.CyUtil.BaseArgumentNullException"><paramref name="lineProps"/> is <b>null</b>.</exception>
    public Pen CreateScaledPen(LineProperties lineProps, Graphics graphics)
    {
      if (lineProps == null)
        throw new BaseArgumentNullException("lineProps");

      return CreateScaledPen(lineProps, graphics, lineProps.LineColor);
    }

    /// <summary>
    /// Creates scaled Pen based on the device-independent values in <paramref name="lineProps"/>.
    /// </summary>
    /// <param name="lineProps">LineProperties used to create suitable pen.</param>
    /// <param name="graphics">Graphics object to calculate the DPI of the current device.</param>
    /// <param name="lineColor">Color of pen.</param>
    /// <returns>A scaled Pen.</returns>
    /// <exception cref="Cad.CyUtil.BaseArgumentNullException"><paramref name="lineProps"/> is <b>null</b>.</exception>
    public Pen CreateScaledPen(LineProperties lineProps, Graphics graphics, Color lineColor,ViewMap2D viewMap = null)
    {
      if (lineProps == null)
        throw new BaseArgumentNullException("lineProps");

      // Printing uses the line properties' own pen without view scaling.
      if (Application.IsPrinting)
        return lineProps.CreatePen(graphics);

      // Screen lines are hairlines unless line widths are shown and the hosting control doesn't
      // hide them.
      bool hairline = true;
      if (Application.Settings.Common.ShowLineWidth)
      {
        View2DControl.ViewHostForm hostForm = this.ViewForm as View2DControl.ViewHostForm;
        View2DControl hostingControl = hostForm != null ? hostForm.HostingControl as View2DControl : null;
        hairline = hostingControl != null && hostingControl.HideLineWidth;
      }

      // The hairline pen is returned unless the user pen style has a fixed length; such styles
      // continue to the scaled pen.
      if (hairline)
      {
        Pen penNoFL = lineProps.CreateHairlinePen(lineColor);
        if (lineProps.UserPenstyle == null || !lineProps.UserPenstyle.FixedLength)
          return penNoFL;
      }

      float scaledWidth = 0.0f;

      double scale = ((ViewMan2D)this.viewMan).Scale;
      
      // The larger absolute screen scale, in pixels per view-manager unit, drives the width.
      double frScaleX = Util.Max(Util.Abs(this.coordTrans.ScaleX), Util.Abs(this.coordTrans.ScaleY));

      Pen newPen;
      // Widths up to 0.01 are used unscaled; larger widths are multiplied by the screen scale and
      // the view manager's Scale and divided by a fixed constant.
      if (lineProps.Width <= 0.01)
      {
        newPen = lineProps.GetPen(graphics, lineProps.Width, lineColor);
      }
      else
      {
        scaledWidth = (float)(lineProps.Width * frScaleX / 3937.0078740157483 * scale);
        newPen = lineProps.GetPen(graphics, scaledWidth, lineColor);
      }

      // User dash patterns apply only to styles without fixed length.
      if (lineProps.UserPenstyle != null && !lineProps.UserPenstyle.FixedLength && lineProps.UserPenstyle.UserLinePattern != null)
      {
        newPen.DashPattern = lineProps.UserPenstyle.UserLinePattern;
      }
      return newPen;
    }

    public virtual void DrawAll(Graphics graphics, Rectangle clipRect)
    {
      // The visibility test against the clip rectangle is on by default.
      DrawAll(graphics, clipRect, true);
    }

    public virtual void DrawAll(Graphics graphics, Rectangle clipRect, bool intersectionTest)
    {
      try
      {
        if (graphics == null)
          return;
        if (clipRect.IsEmpty)
          return;
        if (this.view == null || this.view.Document == null || this.view.Document.IsDisposed)
          return;

        // clipBox holds the drawing area in view-manager coordinates during the draw, taken from
        // the rectangle's top-left and bottom-right pixels.
        this.clipBox = new BBox2(DCtoViewManC(clipRect.Location), DCtoViewManC(new Point(clipRect.X + clipRect.Width, clipRect.Y + clipRect.Height)));

        // Representations are sorted into four lists drawn in this order: pale, plain,
        // highlighted, then selected, so selected objects end up on top.
        V2DObjectListCollList normalList = new V2DObjectListCollList();
        V2DObjectListCollList palePointsList = new V2DObjectListCollList();
        V2DObjectListCollList selectedList = new V2DObjectListCollList();
        V2DObjectListCollList highlightedList = new V2DObjectListCollList();

        ViewMan2D viewMan2D = (ViewMan2D)this.viewMan;
        BaseObjectV2DObjectListDictionary localBaseObjectV2DObjectListDictionary = null;

        localBaseObjectV2DObjectListDictionary = viewMan2D.ObjectV2DDictionary;

        #region reorder for printing process
        BaseObjectV2DObjectListDictionary reorderedBaseObjectV2DObjectListDictionary = new BaseObjectV2DObjectListDictionary();

        // Outside section views with a printing sequence, objects are regrouped by foil: the last
        // foil in the sequence is added first, so it is drawn first and lies below the others;
        // objects on foils outside the sequence are not added.
        if (!(viewMan2D is ViewManSection))
        {
          if (viewMan2D.UsePrintingSequence)
          {
            if (viewMan2D.PrintFoilSequence != null)
            {
              List<BFoil> reorderedFoils = new List<BFoil>(viewMan2D.PrintFoilSequence);

              while (reorderedFoils.Count > 0)
              {
                BFoil foil = reorderedFoils[reorderedFoils.Count - 1];
                foreach (BaseObjectV2DObjectListPair kvp in localBaseObjectV2DObjectListDictionary)
                  if (kvp.Key.Foil == foil)
                    reorderedBaseObjectV2DObjectListDictionary.Insert(
                        reorderedBaseObjectV2DObjectListDictionary.Count == 0 ?
                        0 : reorderedBaseObjectV2DObjectListDictionary.Count,
                        kvp.Key, kvp.Value);
                reorderedFoils.RemoveAt(reorderedFoils.Count - 1);
              }
            }
          }
        }

        // With UsePrintingSequence set, only the regrouped dictionary is drawn.
        if (viewMan2D.UsePrintingSequence)
          localBaseObjectV2DObjectListDictionary = reorderedBaseObjectV2DObjectListDictionary;
        #endregion

        foreach (BaseObjectV2DObjectListPair kvp in localBaseObjectV2DObjectListDictionary)
        {
          BaseObject bo = kvp.Key;
          V2DObjectList vol = kvp.Value;
          // Infinite representations skip the visibility test; selection and highlight are ignored
          // while printing.
          if (vol.IsInfinite)
          {
            if (bo.IsSelected && !Application.IsPrinting)
              selectedList.Add(vol);
            else if (IsPale(bo))
              normalList.Add(vol);
            else if (bo.IsHighlighted && !Application.IsPrinting)
              highlightedList.Add(vol);
            else
              palePointsList.Add(vol);
          }
          else
          {
            bool ok = true;
            // The clip test runs only on screen with intersectionTest set, so printing draws every
            // finite object.
            if (!Application.IsPrinting & intersectionTest)
            {
              V2DBoundingBox drawingRect = vol.GetDrawingRect(this.viewMan as ViewMan2D, this);
              ok = IsVisible(clipRect, drawingRect);
            }
            if (ok)
            {
              if (bo.IsSelected && !Application.IsPrinting)
                selectedList.Add(vol);
              else if (IsPale(bo))
                normalList.Add(vol);
              else if (bo.IsHighlighted && !Application.IsPrinting)
                highlightedList.Add(vol);
              else
                palePointsList.Add(vol);
            }
          }
        }

        if (normalList.Count > 0)
        {
          foreach (V2DObjectList vol in normalList)
          {
            foreach (V2DObject v2DObj in vol)
            {
              // An error while drawing one object is swallowed so the rest still draw.
              try
              {
                v2DObj.Draw(this, graphics, V2DObjectDrawingFlags.Pale);
              }
              catch (Exception)
              {
              }
            }
          }
        }// if pale

        if (palePointsList.Count > 0)
        {
          foreach (V2DObjectList vol in palePointsList)
          {
            foreach (V2DObject v2DObj in vol)
            {
              try
              {
                v2DObj.Draw(this, graphics, V2DObjectDrawingFlags.None);
              }
              catch (Exception)
              {
              }
            }
          }
        }// if palepoints

        if (highlightedList.Count > 0)
        {
          foreach (V2DObjectList vol in highlightedList)
          {
            foreach (V2DObject v2DObj in vol)
            {
              try
              {
                v2DObj.Draw(this, graphics, V2DObjectDrawingFlags.Highlighted);
              }
              catch (Exception)
              {
              }
            }
          }
        }

        if (selectedList.Count > 0)
        {
          foreach (V2DObjectList vol in selectedList)
          {
            foreach (V2DObject v2DObj in vol)
            {
              try
              {
                v2DObj.DrawSelected(this, graphics);
              }
              catch (Exception)
              {
              }
            }
          }

          // Hooks are drawn only when something is selected, on top of the selection.
          DrawHooks(graphics);
        }// if selected

        normalList.Clear();
        palePointsList.Clear();
        highlightedList.Clear();
        selectedList.Clear();
      }
      finally
      {
        // clipBox is reset even when drawing throws.
        this.clipBox = null;
      }
    }

    /// <summary>Converts point in device context coordinate system to a point in model coordinate system.</summary>
    /// <param name="pixPoint">Point in device context.</param>
    /// <returns><see cref="Vector2"/> in model coordinates.</returns>
    public virtual Vector2 DCtoViewManC(Point pixPoint)
    {
      return coordTrans.DCtoViewManC(pixPoint);
    }

    /// <summary>Converts a point in model coordinate system to a point in device context coordinate system.</summary>
    /// <param name="viewManCPoint">Point in model coordinates.</param>
    /// <returns><see cref="Point"/> in device context coordinates.</returns>
    public virtual Point ViewManCtoDC(Vector2 viewManCPoint)
    {
      // The result is clamped to the minDC..maxDC range.
      return coordTrans.ViewManCtoDC(viewManCPoint, this.minDC, this.maxDC);
    }

    public virtual bool DrawAllToImage(Image image)
    {
      if (image == null)
        throw new BaseArgumentNullException("image");

      if (image.Width == 0 || image.Height == 0)
        throw new BaseInvalidOperationException("invalid image size");

      bool ok = true;
      // The translation is swapped for one fitting the visible area into the image and restored in
      // finally, even on failure.
      CoordTrans savedCoordTrans = this.coordTrans;
      try
      {
        using (Graphics g = Graphics.FromImage(image))
        {
          g.PageUnit = GraphicsUnit.Pixel;
          Rectangle viewPort = new Rectangle(0, 0, image.Width, image.Height);
          // recalculate coordinate translation for new image size
          Vector2 min, max;
          // The visible region is read with the old translation before the new one replaces it.
          this.ViewPortViewManC(out min, out max);
          CoordTrans trans = new CoordTrans(viewPort, new Vector3(min), new Vector3(max));
          this.coordTrans = trans;

          g.FillRectangle(Brushes.White, viewPort);
          DrawAll(g, viewPort);
        }
      }
      catch
      {
        // Any exception turns into a false result.
        ok = false;
      }
      finally
      {
        this.coordTrans = savedCoordTrans;
      }

      return ok;
    }


    public virtual void ShowHooks(BaseObject hookObject)
    {
      IReshapeable ri = hookObject as IReshapeable;

      if (ri == null || DisableHooks)
        return;

      // Objects allowing none of point translation, insertion, deletion or edge translation get no
      // hooks.
      if (!ri.IsModifiableBy(ReshapeModifications.PointTranslation) && !ri.IsModifiableBy(ReshapeModifications.PointInsertion) && !ri.IsModifiableBy(ReshapeModifications.PointDeletion) && !ri.IsModifiableBy(ReshapeModifications.EdgeTranslation))
        return;

      IGeo3D geo = ri.GeometricData;
      if (geo == null)
        return;

      // The reshape plane must equal or face the view plane, e.g. normals (0,0,1) and (0,0,-1).
      // With CompatiblePlane and a view normal of +Z, other planes pass unless nearly orthogonal:
      // (0,1,0) gives a dot product of 0 and is rejected, a 45° tilt gives about 0.71 and passes.
      Plane plane = ri.ReshapePlane;
      if (plane != null)
      {
        Plane viewPlane = this.ViewMan2D.ViewPlane;
        bool identicalPlane = (viewPlane.Normal.NearEqual(plane.Normal) || viewPlane.Normal.NearEqual(plane.Normal.Inverted()));
        if (ri.IsModifiableBy(ReshapeModifications.CompatiblePlane) && viewPlane.Normal.NearEqual(Vector3.unitZ))  //  only used in VPTopViews --> compatible planes
        {
          if (!identicalPlane)
          {
            //compare with tolerance
            double angle = viewPlane.Normal.DotProduct(plane.Normal);

            if (angle > -0.15 && angle < 0.15) //planes are nearly orthogonal, so don't insert reshapehook information in view
              return;
          }
        }
        else
        {
          if (!identicalPlane)
            return;
        }
      }
      else
      {
        // Without a reshape plane, hooks are not shown in section views.
        if (this.ViewMan2D is ViewManSection)
          return;
      }

      HookInformation hookInformation = new HookInformation(this, hookObject, geo);
      // An object already hooked keeps its first hook information.
      if (!this.objHookInfos.ContainsKey(hookObject))
        this.objHookInfos.Add(hookObject, hookInformation);
    }

    public virtual void ShowViewMapButtons(BaseObject buttonObject)
    {
      IViewMapButtonProvider ivmap = buttonObject as IViewMapButtonProvider;

      if (ivmap == null)
        return;

      // Section views get no buttons; otherwise the provider's buttons are appended.
      if (this.viewMan is ViewManSection)
        return;

      this.viewMapButtons.AddRange(ivmap.ChangeButtons);
    }

    public virtual void HideHooksAndViewButtons(BaseObject hookObject)
    {
      if (hookObject == null)
        return;

      //clear hooks
      if (hookObject is IReshapeable)
      {
        // Hooks are removed by object, buttons by matching their Guid to the object's ObjectGuid.
        if (this.objHookInfos != null && this.objHookInfos.Count > 0)
          this.objHookInfos.Remove(hookObject);
      }

      //clear buttons
      if (hookObject is IViewMapButtonProvider)
        this.viewMapButtons.RemoveAll(x => x.Guid == hookObject.ObjectGuid);
    }

    public virtual void ClearAllHooks()
    {
      if (this.objHookInfos != null && this.objHookInfos.Count > 0)
      {
        bool snapOnInvisibleWasEnabled = false;
        try
        {
          // Disable reports whether Enable is needed afterwards; the finally block calls it only
          // then.
          snapOnInvisibleWasEnabled = this.ViewMan2D.Disable(true);
          // The keys are copied first because removing from a Dictionary while enumerating it
          // throws; each removed object then gets its state updated in the view manager.
          List<BaseObject> bset = new List<BaseObject>();
          foreach (BaseObject bo in this.objHookInfos.Keys)
            bset.Add(bo);
          foreach (BaseObject foundObject in bset)
          {
            if (foundObject != null)
            {
              this.objHookInfos.Remove(foundObject);
              this.ViewMan2D.UpdateObjectState(foundObject);
            }
          }
          this.objHookInfos.Clear();
          bset.Clear();
        }
        finally
        {
          if (snapOnInvisibleWasEnabled)
            this.ViewMan2D.Enable(true);
        }
      }
    }

    public virtual void DrawHooks(Graphics graphics)
    {
      if (this.DisableHooks)
        return;

      // HookSize is in pixels, and hooks are drawn in device coordinates.
      int siz = Application.Settings.Selection.HookSize;

      if (graphics == null)
        return;

      if (this.objHookInfos == null || this.objHookInfos.Count < 1)
        return;

      using (SolidBrush hookHandleBrush = new SolidBrush(Application.Settings.Selection.HookColor))
      {
        foreach (HookInformation hi in this.objHookInfos.Values)
        {
          if (hi != null && hi.HookPoints2D != null)
          {
            foreach (Vector2 point in hi.HookPoints2D)
            {
              Point pt = this.ViewManCtoDC(point);
              // Each hook point becomes a filled square centred on it, e.g. size 8 reaches 4
              // pixels each way.
              graphics.FillRectangle(hookHandleBrush, pt.X - siz / 2, pt.Y - siz / 2, siz, siz);
            }

            if (hi.CenterPoint2D != null)
            {
              // A centre point draws a dot, a second dot 15 pixels to its right and a line joining
              // them.
              Point pt = this.ViewManCtoDC(hi.CenterPoint2D);
              graphics.FillEllipse(hookHandleBrush, pt.X - siz / 2, pt.Y - siz / 2, siz, siz);
              pt.X += 15;
              graphics.FillEllipse(hookHandleBrush, pt.X - siz / 2, pt.Y - siz / 2, siz, siz);
              graphics.DrawLine(new Pen(hookHandleBrush, 1.0f), pt.X - 15, pt.Y, pt.X, pt.Y);
            }
          }
        }// foreach
      }//using
    }


    public virtual void DrawButtons(Graphics graphics)
    {
      if (graphics == null)
        return;

      if (this.viewMapButtons == null || this.viewMapButtons.Count < 1)
        return;

      foreach (ViewMapButton vmb in this.viewMapButtons)
      {
        vmb.Draw(graphics);
      }
    }

    public virtual void AdjustToHooks(BaseObject baseObject, V2DBoundingBox drawingBounds)
    {
      if (baseObject == null || !objHookInfos.ContainsKey(baseObject))
        return;

      HookInformation hookInformation = objHookInfos[baseObject];

      if (hookInformation == null)
        return;

      // The bounds grow to the hook points and then by half a hook in view-manager units, e.g.
      // HookSize 8 at 10 pixels per unit adds 0.4 each way, matching the squares DrawHooks paints.
      drawingBounds.AddBounds(hookInformation.HookPoints2D.GetBBox());

      //calculate hook size
      Vector2 pt0 = DCtoViewManC(new Point(0, 0));
      Vector2 pt1 = DCtoViewManC(new Point(Application.Settings.Selection.HookSize, 0));

      double d = (pt0.GetDistanceTo(pt1)) / 2; //pixel
      Vector2 h = new Vector2(d, d);

      drawingBounds.min.x -= h.x;
      drawingBounds.min.y -= h.y;
      drawingBounds.max.x += h.x;
      drawingBounds.max.y += h.y;
    }


    public virtual bool HookHitTest(Vector2 point, out HookInformation hookInformation, out int index)
    {
      hookInformation = null;
      index = -1;

      if (point == null)
        return false;

      if (this.objHookInfos == null || this.objHookInfos.Count < 1)
        return false;

      // The hit radius is half the hook size in view-manager units; the first hook point in range
      // wins, its index is taken as a ReshapeIndex, and the form cursor is switched for that
      // handle.
      Vector2 originDC = DCtoViewManC(new Point(0, 0));
      Vector2 handleSizeDC = DCtoViewManC(new Point(Application.Settings.Selection.HookSize, 0));
      double hitRadius = originDC.GetDistanceTo(handleSizeDC) / 2;

      foreach (HookInformation hi in this.objHookInfos.Values)
      {
        if (hi.HookPoints2D == null)
          continue;

        for (int i = 0; i < hi.HookPoints2D.Count; i++)
        {
          if (hi.HookPoints2D[i].GetDistanceTo(point) <= hitRadius)
          {
            hookInformation = hi;
            index = i;
            (this.View as Form).Cursor = hi.GetCursor((ReshapeIndex)i, true);
            return true;
          }
        }
      }

      return false;
    }

    public virtual bool ButtonHitTest(Vector2 point, out HookInformation hookInformation, out int index)
    {
      hookInformation = null;
      index = -1;

      if (point == null)
        return false;

      // Returns false when no view map buttons exist; otherwise it runs the same search over hook
      // points as HookHitTest.
      if (this.viewMapButtons == null || this.viewMapButtons.Count < 1)
        return false;

      Vector2 originDC = DCtoViewManC(new Point(0, 0));
      Vector2 handleSizeDC = DCtoViewManC(new Point(Application.Settings.Selection.HookSize, 0));
      double hitRadius = originDC.GetDistanceTo(handleSizeDC) / 2;

      foreach (HookInformation hi in this.objHookInfos.Values)
      {
        if (hi.HookPoints2D == null)
          continue;

        for (int i = 0; i < hi.HookPoints2D.Count; i++)
        {
          if (hi.HookPoints2D[i].GetDistanceTo(point) <= hitRadius)
          {
            hookInformation = hi;
            index = i;
            (this.View as Form).Cursor = hi.GetCursor((ReshapeIndex)i, true);
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>Calculates pixel size by determining <b>WC</b> distance for 1 pixel.</summary>
    public double GetDistancePerPixel()
    {
      // World distance across one pixel in x, e.g. 0.05 at 20 pixels per unit.
      Vector2 v1 = new Vector2(DCtoWC(new Point(1, 1)));
      Vector2 v2 = new Vector2(DCtoWC(new Point(2, 1)));

      return v1.GetDistanceTo(v2);
    }

    /// <summary>Converts point in world coordinate system to a point in model coordinate system.</summary>
    /// <param name="wcPoint">Point in world coordinates.</param>
    /// <returns><see cref="Vector2"/> in model coordinates.</returns>
    public virtual Vector2 WCtoViewManC(Vector3 wcPoint)
    {
      // to coord-plane

      Vector3 p = ((ViewMan2D)this.viewMan).WCtoViewManC(wcPoint);
      // The view-manager z is dropped, keeping the in-plane coordinates.
      return new Vector2(p.x, p.y);
    }

    public virtual Vector3 ViewManCtoWC(Vector2 viewManCPoint)
    {
      // z 0 puts the point on the view manager's coordinate plane before it is lifted to world.
      Vector3 geo = new Vector3(viewManCPoint.x, viewManCPoint.y, 0.0);
      return ((ViewMan2D)this.viewMan).ViewManCtoWC(geo);
    }

    /// <summary>Creates single instance <see cref="Poly3"/> from specified <see cref="Poly2"/>.</summary>
    /// <param name="griddedBoundary2D">Polygon to be used for the creation of a <see cref="Poly3"/>.</param>
    internal virtual Poly3 Create3DPoly(Poly2 griddedBoundary2D)
    {
      // The point count and closedness are kept, and each point is lifted to world coordinates in
      // order.
      Poly3 copyPoly3 = new Poly3(griddedBoundary2D.PointCount, griddedBoundary2D.Closed);

      foreach (Vector2 point in griddedBoundary2D.Points)
        copyPoly3.Points.Add(ViewManCtoWC(point));

      return copyPoly3;
    }

    internal bool IsVisible(Rectangle screenRect, V2DBoundingBox bbox)
    {
      // An empty screen rectangle or a missing box counts as invisible.
      if (screenRect.IsEmpty)
        return false;
      if (bbox == null)
        return false;

      // Corners are converted and reordered since y flips; the box then grows one pixel per side,
      // clamped to 0 and to the form's width and height, before the intersection test.
      Point dcMin = ViewManCtoDC(bbox.min);
      Point dcMax = ViewManCtoDC(bbox.max);

      Point min2d = new Point(Math.Min(dcMin.X, dcMax.X), Math.Min(dcMin.Y, dcMax.Y));
      Point max2d = new Point(Math.Max(dcMin.X, dcMax.X), Math.Max(dcMin.Y, dcMax.Y));

      if (min2d.X > 0)
        min2d.X -= 1; //more liberal intersect test
      else
        min2d.X = 0;

      if (min2d.Y > 0)
        min2d.Y -= 1; //more liberal intersect test
      else
        min2d.Y = 0;

      if (max2d.X < this.viewForm.Width)
        max2d.X += 1; //more liberal intersect test
      else
        max2d.X = this.viewForm.Width;

      if (max2d.Y < this.viewForm.Height)
        max2d.Y += 1; //more liberal intersect test
      else
        max2d.Y = this.viewForm.Height;

      Rectangle r = new Rectangle(min2d, new Size(max2d.X - min2d.X, max2d.Y - min2d.Y));
      if (screenRect.IntersectsWith(r))
        return true;

      return false;
    }
    #endregion

    #region Snap with help lines
    private Line3List TransformToInfinity(IGeo3D geoSnap, SnapDirection dirPrim, Vector3 intPoint)
    {
      // Only polygons and single lines are handled; any other geometry gives null.
      Poly3 poly = geoSnap as Poly3;
      Line3 line = geoSnap as Line3;
      if (poly == null && line == null)
        return null;

      Vector3 wcMaxX = poly != null ? poly.GetPointMax(AxisType.X) : (line.p1.x > line.p2.x ? line.p1 : line.p2);
      Vector3 wcMaxY = poly != null ? poly.GetPointMax(AxisType.Y) : (line.p1.y > line.p2.y ? line.p1 : line.p2);

      Line3List lines = poly != null ? poly.GetEdges() : new Line3List { line };

      // Top and Bottom look for edges along X, Left and Right for edges along Y; of those, the
      // edge nearest to intPoint is used, and none found gives null.
      Vector3 dirP = dirPrim == SnapDirection.Top || dirPrim == SnapDirection.Bottom ?
        new Vector3(Vector3.unitX) : new Vector3(Vector2.unitY);

      double diff = double.MaxValue;
      int pos = -1;
      for (int i = 0; i < lines.Count; i++)
      {
        Line3 line3 = lines[i];
        Vector3 dir = line3.GetDirection(true);
        if (line3.Length < tolerance)
          continue;

        if (dir.NearEqual(dirP) || dir.NearEqual(-dirP))      //for X compare one direction, for Y the other
        {
          double distance = line3.PerpendicularPoint(intPoint).GetDistanceTo(intPoint);

          if (diff > distance)
          {
            pos = i;
            diff = distance;
          }
        }
      }

      if (pos < 0)
        return null;

      Vector3 relPoint;
      // relPoint is the end of the chosen edge nearer to intPoint; adjacentEdge is the first other edge
      // sharing that end and may stay null.
      if (intPoint.GetDistanceTo(lines[pos].p1) > intPoint.GetDistanceTo(lines[pos].p2))
        relPoint = lines[pos].p2;
      else
        relPoint = lines[pos].p1;

      Line3 adjacentEdge = null;
      for (int j = 0; j < lines.Count; j++)
        if (j != pos && (relPoint.NearEqual(lines[j].p1) || relPoint.NearEqual(lines[j].p2)))
        {
          adjacentEdge = lines[j];
          break;
        }

      Line3 helpLine;
      // The help line lies at the chosen edge's first point, running from the geometry's largest y
      // (Left, Right) or x (others) to intPoint, and is extended by the bounds' width or depth;
      // one shorter than tolerance gives null.
      switch (dirPrim)
      {
        case SnapDirection.Left:
          helpLine = new Line3(new Vector3(lines[pos].p1.x, wcMaxY.y, 0.0), new Vector3(lines[pos].p1.x, intPoint.y, 0.0));
          if (helpLine.Length < tolerance)
            return null;
          helpLine.Extend(0.0, lines.GetBBox().Width);
          break;

        case SnapDirection.Right:
          helpLine = new Line3(new Vector3(lines[pos].p1.x, wcMaxY.y, 0.0), new Vector3(lines[pos].p1.x, intPoint.y, 0.0));
          if (helpLine.Length < tolerance)
            return null;
          helpLine.Extend(0.0, lines.GetBBox().Width);
          break;

        case SnapDirection.Top:
          helpLine = new Line3(new Vector3(wcMaxX.x, lines[pos].p1.y, 0.0), new Vector3(intPoint.x, lines[pos].p1.y, 0.0));
          if (helpLine.Length < tolerance)
            return null;
          helpLine.Extend(0.0, lines.GetBBox().Depth);
          break;

        case SnapDirection.Bottom:
          helpLine = new Line3(new Vector3(wcMaxX.x, lines[pos].p1.y, 0.0), new Vector3(intPoint.x, lines[pos].p1.y, 0.0));
          if (helpLine.Length < tolerance)
            return null;
          helpLine.Extend(0.0, lines.GetBBox().Depth);
          break;

        default:
          helpLine = new Line3(new Vector3(wcMaxX.x, lines[pos].p1.y, 0.0), new Vector3(intPoint.x, lines[pos].p1.y, 0.0));
          if (helpLine.Length < tolerance)
            return null;
          helpLine.Extend(0.0, lines.GetBBox().Depth);
          break;
      }

      Line3List helpLines = new Line3List();
      helpLines.Add(helpLine);
      // The list holds the help line followed by the adjacent edge.
      helpLines.Add(adjacentEdge);

      return helpLines;
    }

    private void CropToBoundingBox(Vector3 bbMin, Line3 line)
    {
      if (line.Length <= tolerance)
        return;

      // Endpoints are ordered ascending in the coordinate being changed, then an end short of
      // bbMin is moved to it, e.g. x from 5 to 10 with bbMin.x 2 becomes 2 to 10, and with bbMin.x
      // 12 becomes 5 to 12.
      var axis = line.GetDirection().GetNormalAxis();

      var sign1 = line.p1.x > line.p2.x;
      var sign2 = line.p1.y > line.p2.y;

      if (axis == AxisType.X)
      {
        if (sign1)
          line.SwapPoints();

        if (bbMin.x > line.p2.x)
          line.p2.x = bbMin.x;

        if (bbMin.x < line.p1.x)
          line.p1.x = bbMin.x;
      }
      else
      {
        if (sign2)
          line.SwapPoints();

        if (bbMin.y > line.p2.y)
          line.p2.y = bbMin.y;

        if (bbMin.y < line.p1.y)
          line.p1.y = bbMin.y;
      }
    }

    #endregion Snap with help lines

    #region Rendering
    /// <summary>Stops a running render thread.</summary>
    private void StopRenderThread()
    {
      // Asks the renderer to stop, waits renderAbortTimeOut milliseconds, then aborts; the
      // reference is cleared so the next paint starts a new thread.
      if (this.renderThread != null && this.renderThread.IsAlive)
      {
        this.drawAllRenderer.RequestStop();
        this.renderThread.Join(renderAbortTimeOut);
        if (this.renderThread.IsAlive)
          this.renderThread.Abort();
        this.renderThread = null;
      }
    }
    #endregion Rendering

    #region Context menu commands
    private void OnCmdSaveSelectionAsSymbol(object sender, EventArgs e)
    {
      ViewMan2D viewMan2D = this.viewMan as ViewMan2D;
      if (viewMan2D != null)
        viewMan2D.SaveSelectedObjectsAsSymbol();
    }

    private void OnCmdSaveSelectionAsObjectGroup(object sender, EventArgs e)
    {
      ViewMan2D viewMan2D = this.viewMan as ViewMan2D;
      if (viewMan2D != null)
        viewMan2D.SaveSelectedObjectsAsObjectGroup();
    }

    private void OnCmdStartPrintingSequence(object sender, EventArgs e)
    {
      if (this.viewMan is ViewMan2D)
        this.ViewMan2D.ViewManDoc.OnStartPrintingSequence(this, e);
    }

    private void OnCmdAddReplacement2D(object sender, EventArgs e)
    {
      // Needs the same two objects for which the menu offered this entry, in either order.
      if (this.view.Document.SelectedObjects.Count != 2)
        return;

      try
      {
        IBaseObject first = this.view.Document.SelectedObjects[0];
        IBaseObject second = this.view.Document.SelectedObjects[1];

        BSymbol symbol;
        BMeshObject mesh;
        if (first is BSymbol)
        {
          symbol = first as BSymbol;
          mesh = second as BMeshObject;
        }
        else
        {
          mesh = first as BMeshObject;
          symbol = second as BSymbol;
        }

        if (symbol == null || mesh == null)
          return;

        // The mesh's visualization node only has to carry non-visual chunks; the chunk list is
        // then taken from the node loaded from the file.
        ISceneNode sceneNode = mesh.GetVisualizationObject();
        if (sceneNode == null || sceneNode.NonVisualChunks == null)
          return;

        string fileName = mesh.Filename;
        string absolutePath;
        // Relative mesh names resolve through the mesh default paths; a missing file ends the
        // command without a message.
        if (Cad.CyUtil.IO.PathListItem.IsRelativePath(fileName))
          absolutePath = Cad.CyUtil.IO.IOManager.IORegistry[Cad.CyUtil.IO.CyFileType.Mesh].DefaultPaths.GetAbsolutePath(fileName);
        else
          absolutePath = fileName;

        if (string.IsNullOrEmpty(absolutePath) || !System.IO.File.Exists(absolutePath))
          return;

        sceneNode = SceneManager.LoadSceneNode(absolutePath);
        if (sceneNode == null)
          return;

        V2DObjectList v2DObjects = new V2DObjectList();
        v2DObjects.AddRange(symbol.V2DObjects.Copy());

        // position of the symbol relative to the mesh in the view plane
        Transform3D meshTransformation = new Transform3D(mesh.Transformation);
        // Offset between the two origins in world coordinates with z dropped, e.g. symbol (5,7,1)
        // and mesh (2,3,0) give (3,4,0).
        Transform3D symbolTransformation = new Transform3D(symbol.Transformation);
        Vector3 meshOrigin = new Vector3();
        Vector3 symbolOrigin = new Vector3();
        meshOrigin.Transform(meshTransformation.Matrix);
        symbolOrigin.Transform(symbolTransformation.Matrix);
        Vector3 offset = symbolOrigin - meshOrigin;
        offset.z = 0.0;

        Vector3 scaling = new Vector3();
        Vector3 shear = new Vector3();
        Vector3 rotation = new Vector3();
        Vector3 translation = new Vector3();
        // The symbol's scaling and its rotation about Z are kept and the offset appended, giving a
        // placement relative to the mesh; shear and other rotations are left out.
        Matrix4.Decompose(symbolTransformation.Matrix, scaling, shear, rotation, translation);

        Matrix4 symbolMatrix = Matrix4.Scaling(scaling.x, scaling.y, scaling.z);
        Matrix4 rotationMatrix = new Matrix4();
        rotationMatrix.InitZRotated(rotation.z);
        symbolMatrix.PostConcat(rotationMatrix);
        symbolMatrix.PostTranslate(offset);

        PersistentSymbol persistentSymbol = new PersistentSymbol(v2DObjects, symbolMatrix, false);

        IFileChunkCollection chunks = sceneNode.NonVisualChunks;
        bool symbolChunkExists = false;
        foreach (FileChunk chunk in chunks)
        {
          if (chunk != null && chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_SYMBOL)
          {
            symbolChunkExists = true;
            break;
          }
        }

        // Existing symbol chunks are replaced only after the user agrees; they are removed from
        // the end backwards so indices stay valid.
        if (symbolChunkExists)
        {
          if (MessageBox.Show(ResourceHelper.GetString("msgSymbolChunkAlreadyExists"), ResourceHelper.GetString("strReplaceSymbolChunk"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            return;

          for (int index = chunks.Count - 1; index >= 0; index--)
          {
            FileChunk chunk = sceneNode.NonVisualChunks[index];
            if (chunk != null && chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_SYMBOL)
              sceneNode.NonVisualChunks.RemoveAt(index);
          }
        }

        FileChunk symbolChunk = SymbolWriter.CreateSymbolChunk(persistentSymbol);
        if (symbolChunk == null)
          return;

        sceneNode.NonVisualChunks.Add(symbolChunk);
        // The node, now with the new chunk, overwrites the mesh file.
        SceneManager.WriteSceneNode(sceneNode, absolutePath);
      }
      catch (Exception exception)
      {
        // Errors are logged, not shown to the user.
        Logging.Log(this, "OnCmdAddReplacement2D", exception, LoggingType.Error);
      }
    }

    private void OnCmdReshapePointDeletion2D(object sender, EventArgs e)
    {
      try
      {
        Document document = this.view.Document;
        // SelectedObjects[0] is the single selection for which the menu added this entry.
        BaseObject bo = document.SelectedObjects[0] as BaseObject;
        IReshapeable r = bo as IReshapeable;
        if (bo != null && r != null)
        {
          Tool tool = new ToolReshapePointDeletion(document, bo.Foil, ResourceHelper.GetString("strUndoPointDeletion"));
          bo.Document.ToolStack.Push(tool, true);
        }
      }
      catch (Exception exception)
      {
        Logging.Log(this, exception);
      }
    }

    private void OnCmdReshapePointInsertion2D(object sender, EventArgs e)
    {
      try
      {
        Document document = this.view.Document;
        BaseObject bo = document.SelectedObjects[0] as BaseObject;
        IReshapeable r = bo as IReshapeable;
        // Point insertion needs hook information whose geometry is a Poly3.
        if (bo != null && r != null && this.objHookInfos.ContainsKey(bo))
        {
          HookInformation hookInformation = this.objHookInfos[bo];
          if (hookInformation != null && hookInformation.Geometry is Poly3)
          {
            Tool tool = new ToolReshapePointInsertion(document, bo.Foil, hookInformation, ResourceHelper.GetString("strUndoPointInsertion"));
            bo.Document.ToolStack.Push(tool, true);
          }
        }
      }
      catch (Exception exception)
      {
        Logging.Log(this, "OnCmdReshapePointInsertion2D", exception, LoggingType.Error);
      }
    }

    private void OnCmdReshapeEdgeTranslation2D(object sender, EventArgs e)
    {
      try
      {
        Document document = this.view.Document;
        BaseObject bo = document.SelectedObjects[0] as BaseObject;
        IReshapeable r = bo as IReshapeable;
        if (bo != null && r != null && this.objHookInfos.ContainsKey(bo))
        {
          HookInformation hookInformation = this.objHookInfos[bo];
          if (hookInformation != null && hookInformation.Geometry is Poly3)
          {
            // The hit point is cleared and no pointer position is passed, unlike edge translation
            // started by pressing a marker.
            hookInformation.HitPoint = null;
            Tool tool = new ToolReshapeEdgeTranslation(document, bo.Foil, false, hookInformation, ResourceHelper.GetString("strUndoEdgeTranslation"), -1, null);
            bo.Document.ToolStack.Push(tool, true);
          }
        }
      }
      catch (Exception exception)
      {
        Logging.Log(this, exception);
      }
    }

    private void OnCmdReshapeEdgesTranslation2D(object sender, EventArgs e)
    {
      try
      {
        Document document = this.view.Document;
        BaseObject bo = document.SelectedObjects[0] as BaseObject;
        IReshapeable r = bo as IReshapeable;
        if (bo != null && r != null && this.objHookInfos.ContainsKey(bo))
        {
          HookInformation hookInformation = this.objHookInfos[bo];
          if (hookInformation != null && hookInformation.Geometry is Poly3)
          {
            // Differs from the single edge command only by the true flag and the undo text.
            Tool tool = new ToolReshapeEdgeTranslation(document, bo.Foil, true, hookInformation, ResourceHelper.GetString("strUndoEdgesTranslation"), -1, null);
            bo.Document.ToolStack.Push(tool, true);
          }
        }
      }
      catch (Exception exception)
      {
        Logging.Log(this, exception);
      }
    }

    private void OnCmdReshapeNumeric2D(object sender, EventArgs e)
    {
      Document document = this.view.Document;
      BaseObject bo = document.SelectedObjects[0] as BaseObject;
      IReshapeable r = bo as IReshapeable;
      // Numeric reshaping is checked again before the tool is pushed.
      if (r != null && r.IsReshapeableNumeric)
      {
        ToolReshapeObjectNumeric tool = new ToolReshapeObjectNumeric(document, bo.Foil, "", null, Tool.ExclusiveMode.Exclusive, bo);
        bo.Document.ToolStack.Push(tool, true);
      }
    }

    private void OnCmdOpenFrontView(object sender, EventArgs e)
    {
      OpenFrontView();
    }
    #endregion Context menu commands

    #region variables and properties
    /// <summary>
    /// Previous point seen by SnapOnObjects; the reference is readonly, but its values are
    /// overwritten on every call.
    /// </summary>
    readonly Vector3 vSnapOnObjects = new Vector3();
    #endregion variables and properties

    #region static
    /// <summary>
    /// Abort callback for GetThumbnailImage; returning false never aborts.
    /// </summary>
    static bool ThumbnailCallback() { return false; }
    #endregion

    #region struct CoordTrans
    /// <summary>Translation between view manager coordinates and device context coordinates.</summary>
    [Serializable]
    public struct CoordTrans : ISerializable
    {
      /// <summary>
      /// Per axis, pixel = coordinate * scale + offset; scaleY is negative after Construct so
      /// view-manager y grows upward while pixel y grows downward.
      /// </summary>
      private double scaleX;
      private double scaleY;
      private double offsetX;
      private double offsetY;
      private bool zoomThresholdPermissive;

      /// <summary>
      /// Default value of the struct, with every field zero.
      /// </summary>
      public static readonly CoordTrans Empty;

      private const double zoomThresholdMinNormal = 0.1;
      private const double zoomThresholdMaxNormal = 100000.0;
      private const double zoomThresholdMinPermissive = 1e-06;
      private const double zoomThresholdMaxPermissive = 100000.0;

      /// <summary>
      /// The limits are static, so setting ZoomThresholdPermissive on any instance changes them for
      /// all; the instance flag only reports the value last set on it.
      /// </summary>
      private static double zoomThresholdMin = zoomThresholdMinNormal;
      private static double zoomThresholdMax = zoomThresholdMaxNormal;

      public CoordTrans(Rectangle viewRect, Vector3 ocMin, Vector3 ocMax)
      {
        // A struct constructor must assign every field before calling a member, so defaults are
        // set first and Construct then overwrites scale and offsets.
        this.scaleX = 1.0;
        this.scaleY = -1.0;
        this.offsetX = 0.0;
        this.offsetY = 0.0;
        this.zoomThresholdPermissive = false;
        Construct(viewRect, ocMin, ocMax);
      }

      public CoordTrans(SerializationInfo info, StreamingContext context)
      {
        this.offsetX = (double)info.GetValue("OffsetX", typeof(double));
        this.offsetY = (double)info.GetValue("OffsetY", typeof(double));
        this.scaleX = (double)info.GetValue("ScaleX", typeof(double));
        this.scaleY = (double)info.GetValue("ScaleY", typeof(double));
        this.zoomThresholdPermissive = false;

        // NaN values read back reset the translation to unit scale, flipped y and no offset.
        if (double.IsNaN(this.offsetX) || double.IsNaN(this.offsetY) || double.IsNaN(this.scaleX) || double.IsNaN(this.scaleY))
        {
          this.offsetX = 0.0;
          this.offsetY = 0.0;
          this.scaleX = 1.0;
          this.scaleY = -1.0;
        }
      }

      /// <summary>Fits the rectangle given by <paramref name="ocMin"/> and <paramref name="ocMax"/> centered into <paramref name="viewRect"/>.</summary>
      public void Construct(Rectangle viewRect, Vector3 ocMin, Vector3 ocMax)
      {
        // E.g. a 200 by 100 view and region (0,0) to (10,10): scale 20 would make it 200 high, so
        // 10 is used; offsetX 50 and offsetY 100 put (0,0) at pixel (50,100), (10,10) at (150,0)
        // and the centre at (100,50).
        double viewWidth = viewRect.Width;
        double viewHeight = viewRect.Height;
        double width = Util.Abs(ocMax.x - ocMin.x);
        double height = Util.Abs(ocMax.y - ocMin.y);

        // The smaller fitting scale wins, so the whole region fits with equal scale on both axes.
        double scale = viewWidth / width;
        if (scale * height > viewHeight)
          scale = viewHeight / height;

        double centerX = ocMin.x + 0.5 * (ocMax.x - ocMin.x);
        double centerY = ocMin.y + 0.5 * (ocMax.y - ocMin.y);
        double halfViewWidth = viewRect.Width / 2.0;
        double halfViewHeight = viewRect.Height / 2.0;

        this.scaleX = scale;
        this.scaleY = -scale;
        this.offsetX = -centerX * scale + halfViewWidth;
        this.offsetY = centerY * scale + halfViewHeight;
      }

      /// <summary>Zooms around the center of <paramref name="viewRect"/>. Returns <see langword="false"/> if the zoom limits would be exceeded.</summary>
      public bool ZoomFactor(double zoomFactor, Rectangle viewRect)
      {
        // The view-manager point at the client centre is taken before scaling and put back at the
        // centre afterwards.
        Vector2 center = DCtoViewManC(new Vector2(viewRect.Width / 2.0, viewRect.Height / 2.0));

        if (double.IsNaN(this.scaleX))
          this.scaleX = 1.0;
        if (double.IsNaN(this.scaleY))
          this.scaleY = 1.0;

        // E.g. with the normal limits 0.1 to 100000, a scale of 10 zoomed by 0.005 becomes 0.05
        // and is refused; zoomed by 2 it becomes 20 and is accepted.
        if (Util.Abs(this.scaleX * zoomFactor) < zoomThresholdMin || Util.Abs(this.scaleY * zoomFactor) < zoomThresholdMin ||
          Util.Abs(this.scaleX * zoomFactor) > zoomThresholdMax || Util.Abs(this.scaleY * zoomFactor) > zoomThresholdMax)
        {
          User32Api.MessageBeep(48);
          return false;
        }

        this.scaleX *= zoomFactor;
        this.scaleY *= zoomFactor;
        // The new offsets map the saved centre to half the width and half the height.
        this.offsetX = -center.x * this.scaleX + viewRect.Width / 2.0;
        this.offsetY = center.y * -this.scaleY + viewRect.Height / 2.0;
        return true;
      }

      public void PanStepX(int panStep)
      {
        // A positive step moves the content left by that many pixels.
        this.offsetX -= panStep;
      }

      public void PanStepY(int panStep)
      {
        this.offsetY -= panStep;
      }

      public Vector2 DCtoViewManC(Point pixPoint)
      {
        // Inverse of ViewManCtoDC, (pixel - offset) / scale, e.g. pixel (50,100) in the Construct
        // example gives (0,0).
        double invScaleX = 1.0 / this.scaleX;
        double invScaleY = 1.0 / this.scaleY;
        double x = pixPoint.X * invScaleX + -invScaleX * this.offsetX;
        double y = pixPoint.Y * invScaleY + -invScaleY * this.offsetY;
        return new Vector2(x, y);
      }

      public Vector2 DCtoViewManC(Vector2 pixPoint)
      {
        double invScaleX = 1.0 / this.scaleX;
        double invScaleY = 1.0 / this.scaleY;
        return new Vector2(pixPoint.x * invScaleX + -invScaleX * this.offsetX, pixPoint.y * invScaleY + -invScaleY * this.offsetY);
      }

      public Point ViewManCtoDC(Vector2 ocPoint, int minDC, int maxDC)
      {
        double x = ocPoint.x * this.scaleX + this.offsetX;
        double y = ocPoint.y * this.scaleY + this.offsetY;
        // Rounded to whole pixels and clamped on both axes to the same minDC..maxDC range.
        return new Point(Util.Clamp(Util.RoundToInt(x), minDC, maxDC), Util.Clamp(Util.RoundToInt(y), minDC, maxDC));
      }

      public void GetObjectData(SerializationInfo info, StreamingContext context)
      {
        // Only scales and offsets are stored; the permissive flag reads back as false.
        info.AddValue("OffsetX", this.offsetX);
        info.AddValue("OffsetY", this.offsetY);
        info.AddValue("ScaleX", this.scaleX);
        info.AddValue("ScaleY", this.scaleY);
      }

      public double ScaleX
      {
        get { return this.scaleX; }
      }

      public double ScaleY
      {
        get { return this.scaleY; }
      }

      public double OffsetX
      {
        get { return this.offsetX; }
      }

      public double OffsetY
      {
        get { return this.offsetY; }
      }

      /// <summary>Allows a wider zoom range if set.</summary>
      public bool ZoomThresholdPermissive
      {
        get { return this.zoomThresholdPermissive; }
        set
        {
          // Switches the shared limits: permissive allows scales down to 1e-06, normal down to
          // 0.1, both up to 100000.
          this.zoomThresholdPermissive = value;
          if (this.zoomThresholdPermissive)
          {
            zoomThresholdMin = zoomThresholdMinPermissive;
            zoomThresholdMax = zoomThresholdMaxPermissive;
            return;
          }
          zoomThresholdMin = zoomThresholdMinNormal;
          zoomThresholdMax = zoomThresholdMaxNormal;
        }
      }
    }
    #endregion struct CoordTrans
  }
  #endregion
}
