/*
 * Maps a 2D view manager's coordinates onto a Windows Forms control and handles painting,
 * printing, zooming, panning, snapping, hook handles and mouse interaction for that view. The
 * nested CoordTrans struct holds the scale and offset between view manager coordinates and pixels;
 * world coordinates pass through the view manager first and then through CoordTrans. Painting
 * renders into a back buffer bitmap on a worker thread, which is stopped before any code resizes,
 * pans or disposes that buffer. Mouse events run a small state machine: a plain left click is held
 * back by the form timer until the double-click time passes, and a drag of at least 3 pixels
 * starts a move or selection tool. Printing, image export and preview swap in a temporary
 * CoordTrans and always restore the screen one afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Resources;
using System.Threading;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyMath.Geo4D;
using Brivelin.CyUtil;
using Brivelin.CyUtil.IO;
using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Commands;
using Brivelin.CyCore.Serialization;
using Brivelin.CyCore.Settings;
using Brivelin.CyCore.V2D;
using Brivelin.CyCore.V2D.View2DControl;
using Brivelin.CyCore.Printing;
using Brivelin.CyCore.Current;

using Brivelin.CyCore.Graphics2D;
using Brivelin.CyCore.Graphics3D;
using Brivelin.CyCore.Tools;
using Brivelin.CyVisu;
using Brivelin.CyVisu.Public;
namespace Brivelin.CyCore {
    /// <summary>
    /// Summary description for ViewMap2D.
    /// </summary>
    public class ViewMap2D : ViewMapGeo {
        /// <summary>
        /// Scale and offset between view manager coordinates and pixels. Because CoordTrans is a
        /// struct, assigning it elsewhere copies it, and methods such as ZoomFactor and PanStepX
        /// change this field in place.
        /// </summary>
        protected ViewMap2D.CoordTrans coordTrans;
        /// <summary>
        /// Off-screen bitmap the size of the client area, or null while that area has zero width or
        /// height. backGraphics draws into it, and the two are created, disposed and set to null
        /// together.
        /// </summary>
        protected internal Bitmap backBuffer;
        protected internal System.Drawing.Graphics backGraphics;
        /// <summary>
        /// Sender and arguments of a deferred left mouse-down, kept so OnFormTimer or OnMouseMove
        /// can replay the click later through OnViewClick.
        /// </summary>
        protected object mouseDownSender;
        protected MouseEventArgs mouseDownEventArgs;
        /// <summary>
        /// Sender and arguments of a mouse-up that happened while the click timer was still
        /// running; OnFormTimer replays them, and they are cleared when no timer is pending.
        /// </summary>
        protected object mouseUpSender;
        protected MouseEventArgs mouseUpEventArgs;
        /// <summary>
        /// True only while OnPrintPage shows its preview dialog; it makes any nested OnPrintPage
        /// call draw with the box and offset already computed instead of computing them again.
        /// </summary>
        private bool previewRun;
        /// <summary>
        /// View manager rectangle of the area being drawn, set by DrawAll for the length of one
        /// draw and null at all other times.
        /// </summary>
        private BBox2 clipBox;
        /// <summary>
        /// Printable page area in printer pixels, with its origin at (0,0); the page margins are
        /// applied by the offset matrices instead.
        /// </summary>
        private Rectangle Printing_BBox;
        /// <summary>
        /// Worker object whose Render method repaints the back buffer on eventRenderThread;
        /// RenderStop asks it to stop before the thread is joined or aborted.
        /// </summary>
        private readonly ViewMap2DRenderer eventRenderStop;
        private Thread eventRenderThread;
        /// <summary>
        /// Selects the shorter RenderDrawFastTimeOut instead of RenderDrawTimeOut as the wait for
        /// the render thread in OnPaint.
        /// </summary>
        internal bool fastRendering;
        /// <summary>
        /// Hook handles currently shown, one entry per reshapeable object; the reshape commands and
        /// HookHitTest only work on objects found here.
        /// </summary>
        protected Dictionary<BaseObject, HookInformation> objHookInfos = new Dictionary<BaseObject, HookInformation>();
        /// <summary>
        /// Translations by the page margins in printer pixels; destinationOffset is reused by the
        /// preview branch of OnPrintPage.
        /// </summary>
        private Matrix sourceOffset = new Matrix();
        private Matrix destinationOffset = new Matrix();
        /// <summary>
        /// Point passed to the previous SnapOnObjects call; comparing it with the new point gives
        /// the drag direction, and the first call compares against the zero vector.
        /// </summary>
        private readonly Vector3 helpMove = new Vector3();

        /// <summary>
        /// Timeouts read once from GlobalConfig when the type is initialized; they bound the render
        /// wait in OnPaint and the stop wait in RenderStop.
        /// </summary>
        private static readonly int RenderDrawTimeOut = GlobalConfig.RenderDrawTimeOut;
        private static readonly int RenderDrawFastTimeOut = GlobalConfig.RenderDrawFastTimeOut;
        private static readonly int RenderAbortTimeOut = GlobalConfig.RenderAbortTimeOut;

        /// <summary>
        /// Returns a copy of the struct, so changes made to the result do not reach this view map.
        /// </summary>
        internal ViewMap2D.CoordTrans CurrentCoordTrans {
            get {
                return coordTrans;
            }
        }

        /// <summary>
        /// Creates a 2D view map.
        /// </summary>
        /// <param name="view">The associated view</param>
        /// <param name="viewMan">The associated view manager</param>
        public ViewMap2D(IView view, ViewMan2D viewMan) : base(view, viewMan) {
            coordTrans = new ViewMap2D.CoordTrans();

            // Check whether control is invalid
            if (viewForm == null || viewForm.ClientRectangle.Width == 0 || viewForm.ClientRectangle.Height == 0) {
                backBuffer = null;
                backGraphics = null;
            } else {
                backBuffer = new Bitmap(viewForm.ClientRectangle.Width, viewForm.ClientRectangle.Height);
                backGraphics = System.Drawing.Graphics.FromImage(backBuffer);
            }

            // Created once and reused for every render thread that OnPaint starts.
            eventRenderStop = new ViewMap2DRenderer(this);
        }

        /// <summary>
        /// Fits the world box wcMin..wcMax into the client rectangle by converting both corners to
        /// view manager coordinates and letting CoordTrans.Construct choose a uniform scale and
        /// center.
        /// </summary>
        public override void InitViewMap(Vector3 wcMin, Vector3 wcMax) {
            Rectangle clientRect = viewForm.ClientRectangle;

            Vector3 ocMin = ViewMan2D.WCtoViewManC(wcMin);
            Vector3 ocMax = ViewMan2D.WCtoViewManC(wcMax);
            // A section view whose box has almost no height would give a zero height to Construct,
            // so the box is made square starting at the working plane's z. For example, x from 0
            // to 40 with plane z 3 gives y from 3 to 43.
            if(viewMan is ViewManSection && Util.Abs(ocMax.y - ocMin.y) < 0.00001) {
                double x = Util.Abs(ocMax.x - ocMin.x);
                double y = this.WorkingPlane.PlanePoint.z;
                ocMin.y = y;
                ocMax.y = y + x;
            }

            coordTrans.Construct (clientRect, ocMin, ocMax );
        }

        /// <summary>
        /// Converts device coordinates to world coordinates.
        /// </summary>
        public override Vector3 DCtoWC(Point pixPoint) {
            // Pixel to view manager coordinates through coordTrans, then to world coordinates
            // through the view manager.
            Vector3 viewManC = new Vector3(coordTrans.DCtoViewManC(pixPoint));

            // check if ViewMap2D is still valid ('viewMan' may already be unregistered)
            ViewMan2D viewMan2D = ViewMan2D;
            if (viewMan2D != null) {
                return viewMan2D.ViewManCtoWC(viewManC);
            }

            // Once the view manager is gone the result is the zero vector instead of an exception.
            return new Vector3();
        }

        /// <summary>
        /// Converts world coordinates to device coordinates.
        /// </summary>
        public override Point WCtoDC(Vector3 worldPoint) {
            // Without a view manager the view manager origin is mapped, so the result is the pixel
            // position of (0,0).
            Vector3 viewManC = Vector3.zeroVector;

            // check if ViewMap2D is still valid ('viewMan' may already be unregistered)
            ViewMan2D viewMan2D = ViewMan2D;
            if (viewMan2D != null) {
                viewManC = viewMan2D.WCtoViewManC(worldPoint);
            }

            return coordTrans.ViewManCtoDC (new Vector2(viewManC.x, viewManC.y) );
        }

        /// <summary>
        /// Does nothing for a missing or hidden control. InvalidateView is handled here by
        /// invalidating and updating at once, so the paint runs synchronously; other reasons get a
        /// temporary Graphics on the control.
        /// </summary>
        public override void UpdateView(ViewUpdateReason reason, IViewMap viewMap) {
            Control control = ViewControl;
            if (control == null || !control.Visible) {
                return;
            }

            if (reason == ViewUpdateReason.InvalidateView) {
                control.Invalidate();
                control.Update();
                return;
            }

            using (System.Drawing.Graphics graphics = control.CreateGraphics()) {
                UpdateView(reason, viewMap, graphics);
            }
        }

        /// <summary>
        /// Dispatches cursor drawing to the tool stack, or rebuilds the view manager's objects and
        /// then repaints through the other overload.
        /// </summary>
        public override void UpdateView(ViewUpdateReason reason, IViewMap viewMap, System.Drawing.Graphics graphics) {
            switch (reason) {

                    // Clear cursor primitives from display using clear color
                case ViewUpdateReason.ClearCursor:
                    // ClearCursor erases only once; cursorCleared stays set until the cursor is
                    // drawn again, so a second clear does not erase twice.
                    if (!IsCursorCleared) {
                        this.ToolStack.ClearCursor(graphics, this);
                        cursorCleared = true;
                    }
                    break;

                    // Replace cursor primitives in current state
                case ViewUpdateReason.ReplaceCursor:
                    this.ToolStack.ReplaceCursor(graphics, this);
                    break;

                    // Draw cursor primitives in current state
                case ViewUpdateReason.DrawCursor:
                    this.ToolStack.DrawCursor(graphics, this);
                    break;

                    // Draw old cursor primitives
                case ViewUpdateReason.DrawOldCursor:
                    this.ToolStack.DrawOldCursor(graphics, this);
                    break;

                    // Redraw all objects in view
                case ViewUpdateReason.RedrawAllObjects:
                    // The view manager rebuilds its 2D objects first, then the whole control is
                    // invalidated so the paint shows the rebuilt objects.
                    viewMan.ReInsertAllObjects();
                    UpdateView(ViewUpdateReason.InvalidateView, viewMap);
                    break;

                    // Redraw infinite objects in view
                case ViewUpdateReason.RedrawInfiniteObjects:
                    viewMan.ReInsertInfiniteObjects();
                    UpdateView(ViewUpdateReason.InvalidateView, viewMap);
                    break;

                    // Invalidate nothing, just start WM_PAINT
                case ViewUpdateReason.InvalidateView:

                    break;
            }
        }

        /// <summary>
        /// Prints the view directly when the drawing fits on the page, otherwise starts a tool to
        /// pick the print area. The user can cancel in page setup, which ends the command.
        /// </summary>
        public override void Print() {
            Printing.PrintDocument doc = Application.PrintDocument;
            if (doc == null) {
                return;
            }

            if (!doc.ShowPageSetup(true)) {
                return;
            }

            PageSettings pageSettings = doc.DefaultPageSettings;
            if (pageSettings == null) {
                // we should never get here!
                return;
            }

            // PrintableArea is measured in hundredths of an inch. A landscape page whose area
            // still has portrait shape gets width and height swapped.
            RectangleF printableArea = pageSettings.PrintableArea;
            if ((pageSettings.Landscape == true) && (printableArea.Width < printableArea.Height)) {
                // Hardcode for Laserprinter!!!
                // Drucker aendert Landscape im DefaultPageSettings - Objekt nicht
                float dummy = printableArea.Width;
                printableArea.Width = printableArea.Height;
                printableArea.Height = dummy;
            }
            // The area is moved by the left and top margins and shrunk by both margins in each
            // direction.
            printableArea.Offset(pageSettings.Margins.Left, pageSettings.Margins.Top);
            printableArea.Width -= pageSettings.Margins.Left + pageSettings.Margins.Right;
            printableArea.Height -= pageSettings.Margins.Top + pageSettings.Margins.Bottom;

            double overallHeight_mm = 0.0;
            double overallWidth_mm = 0.0;
            // The overall drawing extent in view manager units is divided by the view manager's
            // Scale and multiplied by 1000, so it can be compared in the same millimetre terms as
            // the page.
            BBox2 overallRect = GetOverallRect();
            if (!overallRect.IsEmpty) {
                overallHeight_mm = (overallRect.Height / ((ViewMan2D)viewMan).Scale) * 1000;
                overallWidth_mm = (overallRect.Width / ((ViewMan2D)viewMan).Scale) * 1000;
            }
            // Hundredths of an inch to millimetres: a width of 800 gives 800 / 100 * 2.54 * 10 =
            // 203.2.
            double printVolumeHeight_mm = printableArea.Height / 100 * 2.54 * 10;
            double printVolumeWidth_mm = printableArea.Width / 100 * 2.54 * 10;
            // A drawing that exceeds the page by more than 0.5 in either direction cannot be
            // printed at scale, so the user chooses the part to print.
            if ((overallHeight_mm - printVolumeHeight_mm) > 0.5 || (overallWidth_mm - printVolumeWidth_mm) > 0.5) {
                double printArea_X = (printVolumeWidth_mm / 1000.0) * ((ViewMan2D)viewMan).Scale;
                double printArea_Y = (printVolumeHeight_mm / 1000.0) * ((ViewMan2D)viewMan).Scale;
                Vector2 corner_Zweig1 = new Vector2();
                Vector2 corner_Zweig2 = new Vector2();
                // The print area rectangle has the page size converted back to view manager units
                // and is centered on the origin before being moved.
                corner_Zweig1.x = (-printArea_X / 2.0);
                corner_Zweig1.y = (-printArea_Y / 2.0);
                corner_Zweig2.x = (printArea_X / 2.0);
                corner_Zweig2.y = (printArea_Y / 2.0);

                // Moves the rectangle to where the world origin lies in view manager coordinates;
                // OnPrintPage undoes this same shift when it reads the chosen area back.
                Vector2 transVect = Pnt3_to_Pnt2(new Vector3(0.0, 0.0, 0.0));
                corner_Zweig1.Translate(transVect);
                corner_Zweig2.Translate(transVect);
                ToolPrintArea PrintAreaTool = new ToolPrintArea(view.Document, activeFoil, corner_Zweig1, corner_Zweig2);
                // The print area tool takes over; printing then runs later, and OnPrintPage uses
                // the area it stores in the print document.
                this.ToolStack.Push(PrintAreaTool, true);
            }
            else { 
                // The whole drawing fits, so the print document prints this view.
                doc.PrintView(this);
            }
        }

        /// <summary>
        /// Called by PaintEventHandler to paint inside view's client window.
        /// </summary>
        public override void OnPaint(object sender, PaintEventArgs e) {
            // While printing, the existing back buffer is copied as it is and no render thread is
            // started.
            if (Application.IsPrinting) {
                Repaint(e.Graphics);
            }
            else {
                // Stop rendering thread.
                RenderStop();

                // Any earlier render thread is stopped first so that only one worker draws into
                // the back buffer. Without buffers there is nothing to copy to the screen.
                if (backGraphics == null || backBuffer == null) {
                    return;
                }

                // The current clip of the back buffer is saved so the finally block can restore it
                // after the worker has used the paint rectangle as its clip.
                Region clip = backGraphics.Clip;

                // Lock until render is finished.
                lock (backGraphics) {
                    // Each paint starts a new thread on the shared renderer and waits at most the
                    // configured timeout. A thread still running after that wait is aborted, so
                    // the screen shows whatever was rendered so far.
                    try {

                        // The worker only needs to repaint the invalidated rectangle. The clip
                        // of the back buffer is put back in the finally block.
                        backGraphics.Clip = new Region(e.ClipRectangle);
                        // The worker is given the back buffer Graphics and the invalidated
                        // rectangle before its thread starts.
                        eventRenderStop.Initialize(backGraphics, e.ClipRectangle);
                        eventRenderThread = new Thread(new ThreadStart(eventRenderStop.Render));
                        eventRenderThread.Start();

                        // Join returns when the thread ends or the timeout passes, whichever comes
                        // first.
                        if (fastRendering) {
                            eventRenderThread.Join(RenderDrawFastTimeOut);
                        }
                        else {
                            eventRenderThread.Join(RenderDrawTimeOut);
                        }

                        // Abort thread if render incomplete
                        if (eventRenderThread.IsAlive) {
                            // Thread.Abort is called here while the lock on backGraphics is still
                            // held.
                            eventRenderThread.Abort();
                        }
                    }
                    finally {
                        // The clip is restored and the back buffer is copied even when rendering
                        // failed, so the control always gets its last buffer contents.
                        backGraphics.Clip = clip;
                        e.Graphics.DrawImageUnscaled(backBuffer, 0, 0);
                    }
                }

                // Draw user graphics for current state
                if (!this.IsCursorCleared) {
                    // Cursor graphics are drawn over the fresh copy because the copy has covered
                    // them.
                    UpdateView(ViewUpdateReason.DrawOldCursor, null, e.Graphics);
                }
            }
        }

        /// <summary>
        /// Keeps the buffers when the client size is unchanged. Otherwise the old buffers are
        /// disposed and new ones are made at the new size, or set to null for a zero size.
        /// </summary>
        public override void OnSizeChanged(object sender, EventArgs e) {
            if (viewForm == null) {
                return;
            }

            // The render thread has to stop before the buffers it draws into are disposed.
            RenderStop();

            if (backBuffer != null) {
                // An equal size means the existing buffer is still correct, so no redraw is
                // needed.
                if (backBuffer.Width == viewForm.ClientRectangle.Width &&
                    backBuffer.Height == viewForm.ClientRectangle.Height) {
                    // The backBuffer doesn't have to be scaled.
                    return;
                }

                // Old buffers have to be deleted.
                if (backGraphics != null) {
                    backGraphics.Dispose();
                }
                backBuffer.Dispose();

            }

            // Check whether control is invalid.
            if (viewForm.ClientRectangle.Width == 0 || viewForm.ClientRectangle.Height == 0) {
                // A zero-sized area leaves no buffers; the next non-zero size creates them.
                backBuffer = null;
                backGraphics = null;

                return;
            }

            // Create and initialize backGraphics and backBuffer.
            backBuffer = new Bitmap(viewForm.ClientRectangle.Width, viewForm.ClientRectangle.Height);
            // After new buffers exist, infinite objects are reinserted and the control is
            // invalidated and updated, so the new buffer is filled right away.
            backGraphics = System.Drawing.Graphics.FromImage(backBuffer);

            // Redraw all infinite objects in the foil.
            UpdateView(ViewUpdateReason.RedrawInfiniteObjects, this, null);

            // Update the control to update the visual appearence.
            viewForm.Invalidate();
            // Update forces the pending paint to run now instead of waiting for the message loop.
            viewForm.Update();
        }

        /// <summary>
        /// Called if the owning view is closed.
        /// </summary>
        public override void OnClosed(object sender, EventArgs e) {
            // The render thread is stopped before the base class closes the view and before the
            // buffers are disposed.
            RenderStop();

            base.OnClosed(sender, e);

            // Destroy back buffer and its graphics device.
            if (backBuffer != null)
                backBuffer.Dispose();

            if (backGraphics != null)
                backGraphics.Dispose();

            backBuffer = null;
            backGraphics = null;
        }

        public override void OnActivated(object sender, EventArgs e) {
            base.OnActivated(sender, e);
        }

        public override void OnDeactivated(object sender, EventArgs e) {
            base.OnDeactivated(sender, e);
        }

        /// <summary>
        /// Handles a single click. When no tool is running, a left click on a hook handle of an
        /// object whose points can be moved starts a point reshape; other clicks go on to
        /// base.OnMouseDown.
        /// </summary>
        public virtual void OnViewClick(object sender, MouseEventArgs e) {
            ToolStack ts = ToolStack;
            if (ts != null && ts.IsEmpty == true) {
                // If there are no selected objects currently, check for all hook objects
                Vector2 oc = DCtoViewManC(new Point(e.X, e.Y));
                HookInformation hookInfo;
                int index;

                // The hook hit test works in view manager coordinates, so the pixel position is
                // converted first.
                if (HookHitTest(oc, out hookInfo, out index) == true && hookInfo != null) {
                    BaseObject baseObject = hookInfo.BaseObject;

                    IReshapeable reshapeable = baseObject as IReshapeable;
                    // A hook hit on a point-movable object consumes the click for any button, but
                    // only the left button starts a tool.
                    if (reshapeable != null && reshapeable.IsModifiableBy(ReshapeModifications.PointTranslation)) {
                        if (e.Button == MouseButtons.Left) {
                            // The hook information and the index of the hit point tell the reshape
                            // tool which point to move.
                            Tool toolReshapeObject = new ToolReshapeObject(baseObject.Document, baseObject.Foil, hookInfo, index, ResourceHelper.GetString("strUndoPointManipulation"));
                            baseObject.Document.ToolStack.Push(toolReshapeObject, true);
                        }

                        // we found a hook object that can and will be reshaped so we leave!
                        return;
                    }
                }
            }

            // Clicks that were not taken by a hook are handled as a normal mouse-down by the base
            // class.
            base.OnMouseDown(sender, e);
        }

        /// <summary>
        /// Called by MouseEventHandler when mouse is moved.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e) {
            /* When clicking into a selected object, the move tool is started
             * once the mouse (left button down) has been moved at least
             * 3 pixels away from the click position. */
            ToolStack ts = ToolStack;

            // Tool is running, do we have to send this event to some overlying tool
            if (ts.IsEmpty == false) {
                // A running tool receives all moves, so the drag logic below only runs with an
                // empty tool stack.
                base.OnMouseMove(sender, e);
                return;
            }

            // Moves closer than 3 pixels to the mouse-down position are ignored. For example,
            // (2,2) is 2.83 pixels away and is dropped, while (3,0) is exactly 3 pixels and ends
            // the drag-start phase.
            if (dragStarting) {
                int xDiff = e.X - mousePos.X;
                int yDiff = e.Y - mousePos.Y;
                if (Math.Sqrt(xDiff * xDiff + yDiff * yDiff) < 3) {
                    return;
                }
                dragStarting = false; // distance bigger as 3 pixels
            }

            // left mouse button pressed
            if (e.Button == MouseButtons.Left && view.FormTimer != null) {
                // Stop form timer
                view.FormTimer.Stop();

                // Dragging with the left button cancels any pending single click held by the form
                // timer.
                bool hit = false;
                // Hit-Test for selected objects
                if (ts.Document.SelectedObjects.Count > 0) {
                    // The hit counts only if one of the selected objects is among the objects
                    // under the cursor.
                    BaseObjectCollList list = ObjectsUnderCursor(new Point(e.X, e.Y), new ObjectDetectionArgs());

                    if (list != null) {
                        foreach (IBaseObject item in ts.Document.SelectedObjects) {
                            if (list.Contains(item) == true) {
                                hit = true;
                                break;
                            }
                        }
                    }

                }

                // Dragging a selected object starts a move. A single movable object may supply its
                // own move tool; several objects, or an object that supplies none, get a ToolMove
                // that finishes on mouse-up.
                if (ts.IsEmpty == true && ts.Document != null && hit) {
                    // start move tool
                    int numModifiable = 0;
                    BaseObject modifiableBaseObject = null;
                    // An object counts as movable if it allows any of MoveX, MoveY or MoveZ, and
                    // the first such object is kept as the candidate for its own tool.
                    foreach (IBaseObject iBaseObject in ts.Document.SelectedObjects) {
                        if (iBaseObject.IsMutableBy(Modifications.MoveX)
                            || iBaseObject.IsMutableBy(Modifications.MoveY)
                            || iBaseObject.IsMutableBy(Modifications.MoveZ)) {
                            numModifiable++;

                            if (modifiableBaseObject == null) {
                                modifiableBaseObject = iBaseObject as BaseObject;
                            }
                        }
                    }

                    if (numModifiable > 0) {
                        Tool move = null;

                        // create convenient tool
                        if (numModifiable == 1 && modifiableBaseObject != null) {
                            // All three move flags are requested together, so the object can
                            // return one tool for any movement.
                            move = modifiableBaseObject.GetMutationTool(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
                        }
                        if (move == null) {
                            move = new ToolMove(ts.Document, activeFoil, ToolMove.ToolMoveFlags.FinishOnMouseUp);
                        }
                        ts.Push(move, true);
                        return;
                    }
                }
				// No hit above objects...
				// Begin simple object selection actions
                else if (hit == false) {
                    // A drag that starts on empty space turns into a selection tool, chosen by the
                    // button held at mouse-down rather than the current button.
                    if (ts.IsEmpty == true && mouseDownSender != null && mouseDownEventArgs != null) {
                        if (mouseDownEventArgs.Button == MouseButtons.Left) {
                            // The left button gives rubber-band selection that can add to the
                            // selection.
                            Brivelin.CyCore.Tools.ToolSelect.BehaviourFlags flags = Brivelin.CyCore.Tools.ToolSelect.BehaviourFlags.MultiSelect | Brivelin.CyCore.Tools.ToolSelect.BehaviourFlags.RectSelect;
                            ToolSelect selectTool = new ToolSelect(view.Document, flags);

                            // Select new objects
                            ts.Push(selectTool, true);
                        }
                        else if (mouseDownEventArgs.Button == MouseButtons.Middle) {
                            // The middle button gives a rectangle selection in pan mode.
                            ToolSelect selectTool = new ToolSelect(view.Document, Tools.ToolSelect.BehaviourFlags.RectSelect | Tools.ToolSelect.BehaviourFlags.PanMode);
                            ts.Push(selectTool, true);
                        }

                        // The stored mouse-down is replayed. With the select tool now pushed,
                        // OnViewClick finds the stack not empty and hands it to base.OnMouseDown,
                        // so the new tool gets the starting point.
                        OnViewClick(mouseDownSender, mouseDownEventArgs);
                    }
                    base.OnMouseMove(sender, e);
                    return;
                }
            }
            else {
                base.OnMouseMove(sender, e);
            }
        }

        public override void OnMouseDown(object sender, MouseEventArgs e) {
            // First left click without Shift starts the timer that distinguishes
            // a single click from a double click
            if (this.ToolStack.IsEmpty && e.Button == MouseButtons.Left && ((Control.ModifierKeys & Keys.Shift) != Keys.Shift)) {
                // A plain left click with no tool running is deferred: the form timer runs for the
                // system double-click time, and OnFormTimer replays the click only if no double
                // click stops the timer first. Shift clicks, other buttons and clicks during a
                // tool run at once.
                if (view.FormTimer != null) {
                    // keep sender and args of the mouse down for the timer
                    this.mouseDownSender = sender;
                    // The timer handler has no event arguments of its own, so the mouse-down is
                    // kept for replay.
                    this.mouseDownEventArgs = e;
                    view.FormTimer.Interval = SystemInformation.DoubleClickTime;
                    view.FormTimer.Start();
                }
            }
            else {
                // Clicks that are not deferred are handled at once.
                OnViewClick(sender, e);
            }
            mousePos.X = e.X;
            mousePos.Y = e.Y;
            // Recorded for every button, so OnMouseMove can measure the 3-pixel threshold from
            // this point.
            dragStarting = true; // distance of a mouse move less than 3 pixels 
        }

        /// <summary>
        /// Lets the base class react first, then adds selection-dependent entries to a right-click
        /// context menu, passes the release to the tool stack, and keeps the release for replay
        /// while a click is pending.
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e, ContextMenu contextMenu) {
            base.OnMouseUp(sender, e, contextMenu);

            // Add menu items for right mouse-click
            if (e.Button == MouseButtons.Right && contextMenu != null) {

                // Entries depend on the selection: exactly one mesh with one symbol in either
                // order can be saved as a replacement, any selection can be saved as a symbol, and
                // a single reshapeable object gets one entry for each reshape mode it allows.
                if (view.Document.SelectedObjects.Count > 0) {
                    contextMenu.MenuItems.Add("-");

                    MenuItem menuItem = null;

                    bool isReplacementPair = false;
                    // The pair test accepts BMeshObject plus BSymbol in either order;
                    // OnCmdAddReplacement2D sorts out which is which again.
                    if (view.Document.SelectedObjects.Count == 2) {
                        // "mnuAddReplacement2D" only for exactly two selected objects
                        IBaseObject item1 = view.Document.SelectedObjects[0];
                        IBaseObject item2 = view.Document.SelectedObjects[1];
                        if (item1 is BMeshObject && item2 is BSymbol ||
                            item2 is BMeshObject && item1 is BSymbol) {
                            isReplacementPair = true;
                        }
                    }
                    if (isReplacementPair == true) {
                        menuItem = new MenuItem(ResourceHelper.GetString("mnuAddReplacement2D"), new EventHandler(OnCmdAddReplacement2D), Shortcut.None);
                        contextMenu.MenuItems.Add(menuItem);
                    }

                    // Offered for any non-empty selection.
                    menuItem = new MenuItem(ResourceHelper.GetString("mnuSaveSelectionAsSymbol"), new EventHandler(OnCmdSaveSelectionAsSymbol), Shortcut.None);
                    contextMenu.MenuItems.Add(menuItem);

                    // Reshape entries are offered only when exactly one object is selected, since
                    // their handlers read only the first selected object.
                    if (view.Document.SelectedObjects.Count == 1) {
                        IReshapeable reshapeable = view.Document.SelectedObjects[0] as IReshapeable;
                        if (reshapeable != null) {
                            if (reshapeable.IsModifiableBy(ReshapeModifications.PointDeletion)) {
                                menuItem = new MenuItem(ResourceHelper.GetString("mnuReshapePointDeletion"), new EventHandler(OnCmdReshapePointDeletion2D), Shortcut.None);
                                contextMenu.MenuItems.Add(menuItem);
                            }
                            if (reshapeable.IsModifiableBy(ReshapeModifications.PointInsertion)) {
                                menuItem = new MenuItem(ResourceHelper.GetString("mnuReshapePointInsertion"), new EventHandler(OnCmdReshapePointInsertion2D), Shortcut.None);
                                contextMenu.MenuItems.Add(menuItem);
                            }
                            if (reshapeable.IsModifiableBy(ReshapeModifications.EdgeTranslation)) {
                                menuItem = new MenuItem(ResourceHelper.GetString("mnuReshapeEdgeTranslation"), new EventHandler(OnCmdReshapeEdgeTranslation2D), Shortcut.None);
                                contextMenu.MenuItems.Add(menuItem);
                            }
                            if (reshapeable.IsModifiableBy(ReshapeModifications.EdgesTranslation)) {
                                menuItem = new MenuItem(ResourceHelper.GetString("mnuReshapeEdgesTranslation"), new EventHandler(OnCmdReshapeEdgesTranslation2D), Shortcut.None);
                                contextMenu.MenuItems.Add(menuItem);
                            }
                        }
                    }
                }

                // CompleteContextMenu runs for every right click with a menu, even with nothing
                // selected.
                CompleteContextMenu(contextMenu);
            }
            // The tool stack always gets the mouse-up, whatever the button or menu.
            this.ToolStack.OnMouseUp(sender, e, this, contextMenu);
            // A running timer means the mouse-down has not been replayed yet, so the release is
            // kept and OnFormTimer replays it after the click.
            if ((this.view.FormTimer != null) && (this.view.FormTimer.Enabled == true)) {
                //... wait for mouse double click to cancel the firing timer
                this.mouseUpSender = sender;
                this.mouseUpEventArgs = e;
            }
            else {
                //... there is no forms timer or the timer already has gone
                this.mouseUpSender = null;
                this.mouseUpEventArgs = null;
            }
        }

        /// <summary>
        /// A double click stops the timer, so the deferred single click and release are not
        /// replayed and only the base double-click handling runs.
        /// </summary>
        public override void OnDoubleClick(object sender, EventArgs e) {
            // stop the timer that distinguishes single and double clicks
            if (this.view.FormTimer != null) {
                this.view.FormTimer.Stop();
            }
            base.OnDoubleClick(sender, e);
        }

        /// <summary>
        /// Runs when the double-click time has passed without a double click: it stops the timer,
        /// then replays the deferred click and after it any deferred release.
        /// </summary>
        public override void OnFormTimer(object sender, EventArgs e) {
            if (view.FormTimer != null) {
                this.view.FormTimer.Stop();
                ToolStack ts = this.ToolStack;
                // The click is replayed before the release, the same order as the real events.
                if (this.mouseDownSender != null && this.mouseDownEventArgs != null) {
                    // only if left mouse button has been released & timer out
                    OnViewClick(this.mouseDownSender, this.mouseDownEventArgs);
                }
                // The release is replayed with a null context menu, so no menu entries are built
                // for it.
                if (this.mouseUpSender != null && this.mouseUpEventArgs != null) {
                    // only if mouse up previously
                    OnMouseUp(this.mouseUpSender, this.mouseUpEventArgs, null);
                }
            }
        }

        /// <summary>
        /// Prints one page. It computes the page area in printer pixels, picks the view manager
        /// region to print, swaps in a CoordTrans for that region, shows a preview and draws unless
        /// the preview is cancelled. The screen CoordTrans and the Graphics state are restored in
        /// every case.
        /// </summary>
        public override void OnPrintPage(object sender, PrintPageEventArgs e) {
            if (e == null || e.Graphics == null) {
                return;
            }

            // The preview branch draws with the Printing_BBox and destinationOffset that the outer
            // call computed before opening the dialog.
            if (this.previewRun == true) {
                GraphicsState origState = e.Graphics.Save();
                try {
                    // we are in the print preview... 
                    e.Graphics.Transform = this.destinationOffset;
                    // High quality pixel offset and smoothing, with pixels as the page unit, match
                    // the settings used for the real print below.
                    e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                    e.Graphics.PageUnit = GraphicsUnit.Pixel;
                    e.Graphics.SetClip(this.Printing_BBox);
                    DrawAll(e.Graphics, this.Printing_BBox);
                    e.Graphics.Flush(FlushIntention.Flush);
                }
                catch (Exception ex) {
                    // Drawing errors in the preview are logged and the preview page is left as far
                    // as it got.
                    Logging.Log(this, ex.Message + ex.StackTrace);
                }
                finally {
                    e.Graphics.Restore(origState);
                }
                return;
            }

            // The Graphics state and the screen CoordTrans are saved so the finally block can
            // restore both; coordTrans is a struct, so this is a full copy.
            GraphicsState state = e.Graphics.Save();
            CoordTrans previousCoordTrans = this.coordTrans;

            // Reset first so a failure before the box is set leaves an empty box rather than one
            // from an earlier page.
            this.Printing_BBox = new System.Drawing.Rectangle(0, 0, 0, 0);

            try {
                // every calculation is done in pixels of the printer device context
                int DPI_X = (int)e.Graphics.DpiX;
                // DpiX and DpiY give printer pixels per inch, used to turn hundredths of an inch
                // into pixels.
                int DPI_Y = (int)e.Graphics.DpiY;
                // printable area of the output
                RectangleF margPageBounds = e.PageSettings.PrintableArea;
                // make sure a landscape page also gets a landscape printable area
                if ((e.PageSettings.Landscape == true) && (margPageBounds.Width < margPageBounds.Height)) {
                    // Hardcode for Laserprinter!!!
                    // Drucker aendert Landscape im DefaultPageSettings - Objekt nicht
                    float dummy = margPageBounds.Width;
                    margPageBounds.Width = margPageBounds.Height;
                    margPageBounds.Height = dummy;

                }

                // reduce the printing area by the margins
                margPageBounds.Offset(e.PageSettings.Margins.Left, e.PageSettings.Margins.Top);
                // The area is shifted by the margins and shrunk by them in each direction, the
                // same way Print does it.
                margPageBounds.Width -= e.PageSettings.Margins.Left + e.PageSettings.Margins.Right;
                margPageBounds.Height -= e.PageSettings.Margins.Top + e.PageSettings.Margins.Bottom;

                double overallHeight_mm = 0.0;
                double overallWidth_mm = 0.0;
                BBox2 overallRect = GetOverallRect();
                if (!overallRect.IsEmpty) {
                    overallHeight_mm = (overallRect.Height / ((ViewMan2D)viewMan).Scale) * 1000;
                    overallWidth_mm = (overallRect.Width / ((ViewMan2D)viewMan).Scale) * 1000;
                }
                // Hundredths of an inch to millimetres, the same conversion Print uses, so both
                // compare the drawing with the page in the same way.
                double printVolumeHeight_mm = margPageBounds.Height / 100.0 * 25.4;
                double printVolumeWidth_mm = margPageBounds.Width / 100.0 * 25.4;
                // Millimetres back to printer pixels: at 600 DPI a width of 203.2 mm gives 203.2 /
                // 25.4 * 600 = 4800 pixels.
                int newPrintableArea_Hi_MaxPixels = (int)((printVolumeHeight_mm / 25.4) * DPI_Y);
                int newPrintableArea_Wi_MaxPixels = (int)((printVolumeWidth_mm / 25.4) * DPI_X);
                // The left and top offsets in pixels come straight from hundredths of an inch: 50
                // at 600 DPI gives 300 pixels.
                int margPageBounds_Left_Pixels = (int)(margPageBounds.Left / 100.0 * DPI_X);
                int margPageBounds_Top_Pixels = (int)(margPageBounds.Top / 100.0 * DPI_Y);

                // now we have to create the 'printing bounding box'
                this.Printing_BBox = new System.Drawing.Rectangle(0, 0, newPrintableArea_Wi_MaxPixels, newPrintableArea_Hi_MaxPixels);

                // the printing area in view manager coordinates
                double printArea_X = (printVolumeWidth_mm / 1000.0) * ((ViewMan2D)viewMan).Scale;
                // The page size in view manager units at the view manager's Scale; the chosen box
                // has this size whenever the drawing fits, so the print comes out at scale.
                double printArea_Y = (printVolumeHeight_mm / 1000.0) * ((ViewMan2D)viewMan).Scale;

                Vector3 ocMin = new Vector3();
                Vector3 ocMax = new Vector3();
                // A drawing larger than the page uses the area stored by the print area tool if
                // its size matches this page within 0.00001, and otherwise the whole drawing,
                // which Construct then shrinks to fit.
                if ((overallHeight_mm - printVolumeHeight_mm) > 0.5 || (overallWidth_mm - printVolumeWidth_mm) > 0.5) {
                    // the drawing doesn't fit on the page: use the chosen print area if it matches the page
                    BBox2 printArea = Application.PrintDocument.PrintArea;
                    // A missing area or one sized for another page falls back to the whole
                    // drawing.
                    if (printArea == null
                        || Util.Abs(printArea.Height - printArea_Y) > 0.00001
                        || Util.Abs(printArea.Width - printArea_X) > 0.00001) {
                        // else we take the whole foil into the calculation
                        ocMin.x = overallRect.min.x;
                        ocMin.y = overallRect.min.y;
                        ocMax.x = overallRect.max.x;
                        ocMax.y = overallRect.max.y;
                    }
                    else {
                        // Undoes the shift by the world origin that Print applied when it created
                        // the print area tool.
                        Vector2 transVect = Pnt3_to_Pnt2(new Vector3(0.0, 0.0, 0.0));
                        printArea.Translate(-transVect);
                        ocMin.x = printArea.min.x;
                        ocMin.y = printArea.min.y;
                        ocMax.x = printArea.max.x;
                        ocMax.y = printArea.max.y;
                    }
                }
                else if (overallRect.IsEmpty) {
                    // --> if empty, virtual overall rect have to be created
                    ocMin.x = -printArea_X / 2;
                    // With nothing to print, a page-sized box centered on the view manager origin
                    // is used, so the transformation stays well defined.
                    ocMin.y = -printArea_Y / 2;
                    ocMax.x = printArea_X / 2;
                    ocMax.y = printArea_Y / 2;
                }
                else {
                    // A drawing that fits is centered on the page in a page-sized box, keeping the
                    // print at scale.
                    Vector2 overall_rect_center = overallRect.GetCenter();
                    ocMin.x = overall_rect_center.x - printArea_X / 2;
                    ocMin.y = overall_rect_center.y - printArea_Y / 2;
                    ocMax.x = overall_rect_center.x + printArea_X / 2;
                    ocMax.y = overall_rect_center.y + printArea_Y / 2;
                }

                // create the coordinate transformation for printing
                this.coordTrans = new ViewMap2D.CoordTrans(this.Printing_BBox, ocMin, ocMax);

                // GDI+ matrices to move the result by the margins
                this.sourceOffset = new Matrix();
                // The box has its origin at (0,0), so the margins are applied through the Graphics
                // transform; both matrices hold the same translation.
                this.sourceOffset.Translate(margPageBounds_Left_Pixels, margPageBounds_Top_Pixels, MatrixOrder.Append);
                this.destinationOffset = new Matrix();
                this.destinationOffset.Translate(margPageBounds_Left_Pixels, margPageBounds_Top_Pixels, MatrixOrder.Append);

                // prepare the settings of the graphics device context
                e.Graphics.Transform = this.sourceOffset;
                // The transform, quality settings, pixel units and clip to the page box apply to
                // everything DrawAll draws below.
                e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                e.Graphics.PageUnit = GraphicsUnit.Pixel;
                e.Graphics.SetClip(this.Printing_BBox);

                // show the preview first and draw everything from the model afterwards
                bool abortPressed = false;
                // The preview dialog is shown while previewRun is true, and the flag is cleared
                // even if the dialog throws. Any result other than OK cancels the print job for
                // this page.
                try {
                    CustomPrintPreviewDialog preview = new CustomPrintPreviewDialog();
                    preview.Document = Application.MDIParent.PrintDocument;
                    // Uses the application's main print document, so the preview pages come from
                    // the same print setup.
                    this.previewRun = true;
                    if (preview.ShowDialog() != DialogResult.OK) {
                        abortPressed = true;
                        e.Cancel = true;
                    }
                }
                finally {
                    this.previewRun = false;
                }
                // Only an accepted preview leads to drawing the model onto the printer Graphics.
                if (abortPressed == false) {
                    DrawAll(e.Graphics, this.Printing_BBox);
                    e.Graphics.Flush(FlushIntention.Flush);
                }

            }
            finally {
                // Restored even after an exception, so the screen view keeps its zoom and pan
                // after printing.
                this.coordTrans = previousCoordTrans;
                e.Graphics.Restore(state);
            }
        }

        /// <summary>
        /// Entry point for snapping a world point. Null arguments throw, and with both point
        /// snapping and object snapping disabled it returns false without touching snapInfo.
        /// </summary>
        public override bool Snap(Vector3 point, SnapInfo snapInfo) {
            if (point == null) {
                throw new BaseArgumentNullException("point");
            }

            if (snapInfo == null) {
                throw new BaseArgumentNullException("snapInfo");
            }

            SnapSettings snapSettings = Application.Settings.Snap;
            SnapOnObjectsSettings snapOnObjectsSettings = Application.Settings.SnapOnObjects;
            // Either setting being enabled is enough to continue; the called methods check the
            // settings again on their own.
            if (!snapSettings.Enabled
            && !snapOnObjectsSettings.Enabled) {
                return false;
            }

            snapInfo.ViewMap = this;
            snapInfo.Point2D = Pnt3_to_Pnt2(point);

            // On objects snapping first
            if (viewMan as ViewManSection == null) {
                // Object snapping is tried first and is skipped in section views; a success ends
                // the search before point snapping.
                if (SnapOnObjects(point, snapInfo)) {
                    return true;
                }
            }

            // On point snapping then
            ObjectDetectionArgs objectDetectionArgs = new ObjectDetectionArgs(snapSettings.SnapableObjects);
            // Point and line snapping only consider the object types listed as snapable in the
            // snap settings.
            return Snap(point, snapInfo, objectDetectionArgs);
        }

        /// <summary>
        /// Test if the point snaps on another on object.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="snapInfo"></param>
        /// <returns></returns>
        public bool SnapOnObjects(Vector3 point, SnapInfo snapInfo) {
            // Aligns the active tool's cursor outline with nearby axis-parallel edges of other
            // objects. It picks a primary direction from the drag, collects candidate objects,
            // finds the nearest fitting edges, draws them as help lines and adds a line snap when
            // the shift stays within the snap radius.
            SnapOnObjectsSettings snapOnObjectsSettings = Application.Settings.SnapOnObjects;
            Tool tool = ToolStack.Peek();
            tool.SnapHelpLines.Clear();

            snapInfo.SnappedOnObject = false;
            // No snapping on objects while the Control key is pressed
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control) {
                // The help lines are cleared before this check, so pressing Control also removes
                // the previous help lines.
                return false;
            }

            // The pixel radius is turned into view manager units by mapping two pixels that lie
            // that far apart; a snap radius of 10 pixels at scale 8 gives 1.25 units.
            Vector2 vOC = DCtoViewManC(new Point(0, 0));
            Vector2 oc = DCtoViewManC(new Point(snapOnObjectsSettings.SnapRadius, 0));
            double radius = oc.GetDistanceTo(vOC);

            ViewMan2D vm2D = ViewMan2D;

            ISnapableTool snapableTool = tool as ISnapableTool;

            // Copy of the point before any change; it is overwritten with the hull center when a
            // move tool has a polygon cursor.
            Vector3 orig = new Vector3(point);

            // Object snapping needs both the global setting and the tool's SnapOnObjects flag;
            // otherwise the method returns false at its end.
            if (snapOnObjectsSettings.Enabled
            && (tool.AdjustAtObjectFlags & Tool.SnapOnObjectFlags.SnapOnObjects) != 0) {
                // snap on different objects only when the tool
                // has the adjust at object flag enabled.
                // Return true if snapped on an object otherwise false

                Vector3 delta = helpMove - point;
                // The delta is the previous point minus the current one, and the current point is
                // stored for the next call.
                helpMove.CopyValuesFrom(point);

                // Preset to "outside"
                SnapDirection directionX = SnapDirection.Left;
                // The names hold primary and secondary directions: directionX can become Top or
                // Bottom and directionY can become Left or Right.
                SnapDirection directionY = SnapDirection.Top;

                // The snap source is the object the tool works on. For a move tool it is the
                // selected object, and it is dropped unless it has non-empty type filters and the
                // IgnoreRaduis option.
                ISnapable source = null;
                ToolMove toolMove = tool as ToolMove;
                if (toolMove != null) {
                    // The move tool's selected entry gives the object being transformed.
                    source = toolMove.MultiSelection[toolMove.SelectedIndex].TransformableObject as ISnapable;
                    if (source != null
                    && ((source.IncludeSnapTypes != null && source.IncludeSnapTypes.Count == 0)
                    || (source.SnapOptions & SnapOptions.IgnoreRaduis) == 0)) {
                        source = null;
                    }
                }
                else {
                    source = snapableTool != null ? snapableTool.SnapSource : null;
                }

                // A source with restricted directions decides the primary direction itself: an
                // X-axis direction makes it vertical, any other makes it horizontal. Only the last
                // direction in the list is kept.
                if (source != null
                && source.RestrictedDirs != null
                && source.RestrictedDirs.Count > 0) {
                    source.GetSnapGeo(viewMan);

                    // GetSnapGeo is called before the directions are read; its return value is not
                    // used here.
                    foreach (Vector3 v in source.RestrictedDirs) {
                        if (v.NearEqual(Vector3.negativeUnitX) || v.NearEqual(Vector3.unitX)) {
                            directionX = delta.y < 0 ? SnapDirection.Bottom : SnapDirection.Top;
                        }
                        else {
                            directionX = delta.x > 0 ? SnapDirection.Right : SnapDirection.Left;
                        }
                    }
                }
                else if (Util.Abs(delta.x) < Util.Abs(delta.y)) {
                    // Mostly vertical movement, where |dx| < |dy|, makes the vertical direction
                    // primary; otherwise the horizontal direction is primary. For example, a delta
                    // of (1, -5) gives Bottom as primary and Right as secondary.
                    directionX = delta.y < 0 ? SnapDirection.Bottom : SnapDirection.Top;
                    directionY = delta.x > 0 ? SnapDirection.Right : SnapDirection.Left;
                }
                else {
                    directionX = delta.x > 0 ? SnapDirection.Right : SnapDirection.Left;
                    directionY = delta.y < 0 ? SnapDirection.Bottom : SnapDirection.Top;
                }

                V2DObjectCollList detectedObjects = null;

                // A source that lists types and ignores the radius takes every matching object of
                // the active foil, whatever its distance; otherwise only objects near the point
                // are searched.
                if (source != null
                && source.IncludeSnapTypes != null
                && source.IncludeSnapTypes.Count > 0
                && (source.SnapOptions & SnapOptions.IgnoreRaduis) != 0) {
                    detectedObjects = new V2DObjectCollList();
                    // A type matches when it equals the object's type or either one derives from
                    // the other. The 2D objects are found by scanning all lists of the view
                    // manager for ones whose owner is that object.
                    foreach (Type t in source.IncludeSnapTypes) {
                        foreach (IBaseObject bo in this.activeFoil.BaseObjectList) {
                            Type otype = bo.GetType();
                            if (t.IsSubclassOf(otype) || otype.IsSubclassOf(t) || t == otype) {
                                ISnapable s = bo as ISnapable;
                                foreach (V2DObjectList objV2DList in vm2D.ObjectV2DDictionary.Values) {
                                    foreach (V2DObject obj in objV2DList) {
                                        if (obj.Owner == s) {
                                            detectedObjects.Add(obj);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else {
                    // The search box is SearchRadius pixels in each direction around the point,
                    // converted to view manager units like the snap radius.
                    double dSearchRadius = DCtoViewManC(new Point(snapOnObjectsSettings.SearchRadius, 0)).GetDistanceTo(vOC);
                    BBox2 bBoxArea = new BBox2(snapInfo.Point2D.x - dSearchRadius, snapInfo.Point2D.y - dSearchRadius,
                        snapInfo.Point2D.x + dSearchRadius, snapInfo.Point2D.y + dSearchRadius);
                    detectedObjects = vm2D.V2DObjectsIntersecting(this, bBoxArea, false);
                    if (detectedObjects == null) {
                        return false;
                    }
                }

                int boundIndexX = -1;
                int boundIndexY = -1;
                Line3List cl = null;

                // Candidates are filtered and kept once per owning object; the parallel BaseObject
                // list exists only for the duplicate check.
                V2DObjectCollList snapables = new V2DObjectCollList();
                BaseObjectCollList snapableBos = new BaseObjectCollList();
                // The tool's own snap source, non-snapable owners, unlisted types, hidden objects
                // and objects of other foils are dropped; the SnapAllways option lets an object
                // past the type and foil checks.
                foreach (V2DObject v2dObj in detectedObjects) {
                    ISnapable s = v2dObj.Owner as ISnapable;
                    if (snapableTool != null && snapableTool.SnapSource == s) {
                        continue;
                    }

                    if (s == null) {
                        continue;
                    }

                    if (!snapOnObjectsSettings.SnapableObjects.Contains(v2dObj.Owner.GetType())
                    && (s.SnapOptions & SnapOptions.SnapAllways) == 0
                    ) {
                        continue;
                    }

                    // No object snapping for non visible objects
                    if (!v2dObj.Visible) {
                        continue;
                    }

                    // only objects of the active foil unless they always snap
                    if ((s.SnapOptions & SnapOptions.SnapAllways) == 0 && v2dObj.Owner.Foil != this.activeFoil) {
                        // Objects on other foils snap only when they set SnapAllways.
                        continue;
                    }

                    // An owner that has several 2D objects is kept only with its first one.
                    if (s != null && !snapableBos.Contains (v2dObj.Owner)) {
                        snapableBos.Add(v2dObj.Owner);
                        snapables.Add(v2dObj);
                    }
                }

                bool snapableCursorLines = false;
                bool followMouse = false;

                // Builds the cursor outline cl in view manager coordinates. A snapable cursor
                // supplies a hull, which can be a polygon, a polygon with contours, or one line.
                ISnapableCursor snapableCursor = tool.Cursor as ISnapableCursor;
                if (snapableCursor != null) {

                    // The hull is computed for the current point, so it already sits at the cursor
                    // position.
                    IGeo3D geo3D = snapableCursor.GetCursorHull(point, this);

                    Poly3 poly3 = geo3D as Poly3;
                    if (poly3 != null) {
                        cl = poly3.GetEdges();
                        if (toolMove != null) {
                            orig.CopyValuesFrom(poly3.GetCenter());
                        }
                    }
                    else if (geo3D is Poly3Ex) {
                        Poly3Ex poly3Ex = geo3D as Poly3Ex;
                        if (poly3Ex != null) {
                            cl = new Line3List();
                            foreach (Poly3 p3 in poly3Ex.Contours) {
                                // Contours with an area of about zero (|area| <= 1e-5) do not add
                                // edges.
                                if (Util.Abs(p3.Area) > 1e-5) {
                                    cl.AddRange(p3.GetEdges());
                                }
                            }
                        }
                    }
                    else if (geo3D is Line3) {
                        Line3List lineList = new Line3List();
                        lineList.Add((Line3)geo3D);
                        cl = lineList;
                    }
                }
                else {
                    // Without cursor lines, a move tool builds the outline from the moved object's
                    // cursor lines, shifted by how far the object has moved plus how far the
                    // pointer moved since tool.ept.
                    if (tool.Cursor.Lines3D.Count == 0) {
                        if (toolMove != null) {
                            cl = new Line3List(vm2D.GetCursorLines(toolMove.MultiSelection[toolMove.SelectedIndex].TransformableObject));
                            // CurrentPoint minus MutationOrigin is the shift so far; adding point
                            // minus ept brings the outline up to the current pointer.
                            Vector3 temp = toolMove.MultiSelection[toolMove.SelectedIndex].CurrentPoint - toolMove.MultiSelection[toolMove.SelectedIndex].MutationOrigin;
                            Vector3 deltaMove = point - tool.ept;
                            temp += deltaMove;
                            foreach (Line3 l in cl) {
                                l.Translate(temp);
                            }
                        }
                    }
                    else {
                        // Cursor lines are relative to the cursor, so copies are moved to the
                        // point; the cursor's own lines stay unchanged.
                        cl = new Line3List();

                        foreach (Line3 l in tool.Cursor.Lines3D) {
                            Line3 newLine = new Line3(l);
                            newLine.Translate(point);
                            cl.Add(newLine);
                        }
                    }

                    if (cl != null) {
                        // reduce memory usage -> ConvexHull
                        Poly2 convexHull = Poly2.ConvexHull(new Line2List(cl));
                        cl.Clear();
                        cl.AddRange(new Line3List(convexHull.GetEdges()));
                    }
                }

                if (cl == null) {
                    if (!followMouse) {
                        return false;
                    }
                }

                // The outline's bounding box gives the near and far sides used in the overlap
                // tests below.
                BBox3 bb = cl.GetBBox();

                // Separate nearest distances are kept for the two primary axes, with nl holding
                // the best edge crossing the outline and sl the best edge lying along it.
                double minDistanceX = double.MaxValue;
                double minDistanceY = double.MaxValue;
                Line3 nl = new Line3();
                Line3 sl = new Line3();

                // The primary axis is Y for a vertical direction (Top or Bottom) and X for a
                // horizontal one.
                Util.AxisType xAxis;
                switch ((directionX == SnapDirection.Bottom || directionX == SnapDirection.Top)
                        ? SnapDirection.Top : SnapDirection.Left) {
                    case SnapDirection.Top:
                        xAxis = Util.AxisType.Y;
                        break;
                    default:
                        xAxis = Util.AxisType.X;
                        break;
                }

                // Reshape tools skip the overlap tests, so any edge of the right orientation can
                // be chosen.
                bool isReshapeTool = snapableTool != null && (snapableTool.SnapSnapOptions & ToolSnapOptions.IsReshapeTool) != 0;

                // Tests every edge of every candidate against every outline edge with the same
                // normal axis and keeps the nearest one in each role.
                for (int i = 0; i < snapables.Count; i++) {
                    ISnapable s = (ISnapable)snapables[i].Owner;
                    // An object moved on its own is not snapped to itself.
                    if (toolMove != null && toolMove.MultiSelection.Count == 1 && toolMove.MultiSelection[toolMove.SelectedIndex].TransformableObject == s) {
                        continue;
                    }

                    if (cl.Count == 0 && toolMove == null) {
                        continue;
                    }

                    // Candidates the source rejects are removed, and the index is stepped back so
                    // the next element is not skipped.
                    if (source != null
                    && !source.CheckValid(s)) {
                        snapables.Remove(snapables[i--]);
                        continue;
                    }

                    // Snap geometry is either a polygon, whose edges are used, or a single line.
                    IGeo3D geom = s.GetSnapGeo(viewMan);

                    Line3List lines;
                    if (!(geom is Poly3)) {
                        lines = new Line3List();
                        lines.Add(geom as Line3);
                    }
                    else {
                        lines = ((Poly3)geom).GetEdges();
                    }
                    // Edges shorter than 1e-5 and edges that are not parallel to the X or Y axis
                    // are not used.
                    for (int k = 0; k < lines.Count; k++) {
                        Line3 sourceLine = lines[k];

                        if (sourceLine.Length < 1e-5) {
                            continue;
                        }

                        Util.AxisType normalAxis = sourceLine.GetDirection().GetNormalAxis();
                        if (normalAxis != Util.AxisType.Y
                        && normalAxis != Util.AxisType.X) {
                            continue;
                        }

                        // The edge's extent along its own direction is widened by half the snap
                        // radius at both ends, so an outline slightly past an edge end can still
                        // snap.
                        double radiusManualDistance = radius / 2.0;

                        // For an edge with normal axis Y the extent is measured in x, otherwise in
                        // y.
                        double lineMin = normalAxis == Util.AxisType.Y
                            ? sourceLine.p1.x < sourceLine.p2.x ? sourceLine.p1.x : sourceLine.p2.x
                            : sourceLine.p1.y < sourceLine.p2.y ? sourceLine.p1.y : sourceLine.p2.y;
                        double lineMax = normalAxis == Util.AxisType.Y
                            ? sourceLine.p1.x > sourceLine.p2.x ? sourceLine.p1.x : sourceLine.p2.x
                            : sourceLine.p1.y > sourceLine.p2.y ? sourceLine.p1.y : sourceLine.p2.y;

                        lineMin = lineMin - radiusManualDistance;
                        lineMax = lineMax + radiusManualDistance;

                        // Outline edges with the same normal axis as the candidate edge are
                        // parallel to it; whether that axis is the primary axis decides between
                        // the two roles.
                        for (int m = 0; m < cl.Count; m++) {
                            Line3 mySelLine = cl[m];

                            if (snapableCursorLines) {
                                mySelLine.Translate(point);
                            }

                            Util.AxisType xAxisC = mySelLine.GetDirection().GetNormalAxis();

                            // Restrict means the pair is parallel but not along the primary axis,
                            // which gives the nl candidates; relaxed means it is along the primary
                            // axis, which gives the sl candidates.
                            bool xAxisRestrict = xAxisC == normalAxis && xAxis != xAxisC;
                            bool xAxisRelaxed = xAxisC == normalAxis && xAxis == xAxisC;
                            // Reshapeable tools measure from the pointer itself instead of the
                            // outline's bounding box.
                            double nearest = ((tool.AdjustAtObjectFlags & Tool.SnapOnObjectFlags.IsReshapeable) != 0
                                ? point.x : bb.min.x);
                            double farthest = ((tool.AdjustAtObjectFlags & Tool.SnapOnObjectFlags.IsReshapeable) != 0
                                ? point.x : bb.max.x);

                            double nearestY = ((tool.AdjustAtObjectFlags & Tool.SnapOnObjectFlags.IsReshapeable) != 0
                                ? point.y : bb.min.y);
                            double farthestY = ((tool.AdjustAtObjectFlags & Tool.SnapOnObjectFlags.IsReshapeable) != 0
                                ? point.y : bb.max.y);

                            if (xAxisRestrict) {
                                if (xAxis == Util.AxisType.X && xAxisC == Util.AxisType.Y) {
                                    // The candidate edge has to lie on the side the pointer is
                                    // heading towards. For Left that is x smaller than the outline
                                    // edge, for Right x larger.
                                    if ((directionX == SnapDirection.Left && sourceLine.p1.x < mySelLine.p1.x)
                                    || (directionX == SnapDirection.Right && sourceLine.p1.x > mySelLine.p1.x)) {
                                        // Left requires the widened edge to start at or before the
                                        // outline's near side; Right requires the outline's far
                                        // side not to pass the widened edge's end.
                                        bool snap = directionX == SnapDirection.Left
                                            ? !(lineMin > nearest) || isReshapeTool
                                            : !(farthest > lineMax) || isReshapeTool;
                                        if (snap) {
                                            double distance = Util.Abs(mySelLine.GetDistanceTo(sourceLine.p1));

                                            if (distance < minDistanceX) {
                                                minDistanceX = Util.Abs(distance);
                                                boundIndexX = i;
                                                nl.CopyValuesFrom(sourceLine);
                                            }
                                        }
                                    }
                                }
                                else if (xAxis == Util.AxisType.Y && xAxisC == Util.AxisType.X
                                && (directionX == SnapDirection.Bottom || directionX == SnapDirection.Top)) {
                                    // The same overlap test along y is used for a vertical primary
                                    // direction.
                                    bool snap = directionX == SnapDirection.Bottom
                                        ? !(nearestY < lineMin) || isReshapeTool
                                        : !(farthestY > lineMax) || isReshapeTool;
                                    if (snap) {
                                        double distance = Util.Abs(mySelLine.GetDistanceTo(sourceLine.p1));

                                        if (distance < minDistanceY) {
                                            minDistanceY = Util.Abs(distance);
                                            boundIndexY = i;
                                            nl.CopyValuesFrom(sourceLine);
                                        }
                                    }
                                }
                            }
                            else if (xAxisRelaxed) {
                                // Relaxed pairs are kept only when the secondary direction runs
                                // across them, and they update the distance of the other axis.
                                if (xAxis == Util.AxisType.X && xAxisC == Util.AxisType.X) {
                                    if (directionY == SnapDirection.Top || directionY == SnapDirection.Bottom) {
                                        double distance = Util.Abs(mySelLine.GetDistanceTo(sourceLine.p1));

                                        if (distance < minDistanceY) {
                                            minDistanceY = Util.Abs(distance);
                                            boundIndexY = i;
                                            sl.CopyValuesFrom(sourceLine);
                                        }
                                    }
                                }
                                else if (xAxis == Util.AxisType.Y && xAxisC == Util.AxisType.Y) {
                                    if (directionY == SnapDirection.Left || directionY == SnapDirection.Right) {
                                        double distance = Util.Abs(mySelLine.GetDistanceTo(sourceLine.p1));

                                        if (distance < minDistanceX) {
                                            minDistanceX = Util.Abs(distance);
                                            boundIndexX = i;
                                            sl.CopyValuesFrom(sourceLine);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Without an edge in either role there is nothing to snap to.
                if (nl.Length < 1e-5
                && sl.Length < 1e-5) {
                    return false;
                }

                // The help line is flattened to z = 0 and stretched to reach the outline's minimum
                // corner before it is shown.
                if (nl.Length > 1e-5) {
                    nl.Translate(0.0, 0.0, -nl.p1.z);
                    Vector3 bboxMin = cl.GetBBox().min;
                    AdjustHelpLine(bboxMin, nl);
                    tool.SnapHelpLines.Add(new Line3(nl));
                }
                if (sl.Length > 1e-5) {
                    sl.Translate(0.0, 0.0, -nl.p1.z);
                    AdjustHelpLine(cl.GetBBox().min, sl);
                    tool.SnapHelpLines.Add(new Line3(sl));
                }

                // Starts at the full radius; IntersectLines lowers it to the shift distance when
                // an outline edge lines up.
                double currentDistance = radius;

                Vector3 resultPoint = null;
                // nl is applied first, and sl is then applied to the point that nl produced, so
                // both alignments can combine.
                if (nl.Length > 1e-5) {
                    resultPoint = IntersectLines(snapableTool, point, nl, radius, cl, ref currentDistance);
                }
                if (sl.Length > 1e-5) {
                    resultPoint = IntersectLines(snapableTool, 
                        resultPoint == null ? point : resultPoint, sl, radius, cl, ref currentDistance);
                }

                Vector2 result = new Vector2(resultPoint);
                // The snap is accepted only if the shift is no larger than the snap radius.
                if (result != null
                && currentDistance <= radius) {
                    // The tool's toggle offset is added to the snapped point before it is stored.
                    result.Translate(new Vector2(tool.ToggleOffset));
                    SnapData data = new SnapData(currentDistance, result, SnapData.SnapType.Line);
                    // The snap object comes from the X axis match if there is one, otherwise from
                    // the Y axis match.
                    V2DObject obj = snapables[boundIndexX > -1 ? boundIndexX : boundIndexY];
                    data.SnapPointWC = Pnt2_to_Pnt3(result);
                    data.SnapObject = obj;
                    snapInfo.Add(data);
                    snapInfo.SnappedOnObject = true;
                    // When several objects are moved, the outline moved by the snap shift is also
                    // shown as help lines.
                    if (toolMove != null && toolMove.MultiSelection.Count > 1) {
                        cl.Translate(resultPoint - point);
                        tool.SnapHelpLines.AddRange(cl);
                    }

                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns the point moved so that the first outline edge lying parallel to nl and within
        /// the radius of it lands on nl. currentDistance is set to the gap that was closed, and the
        /// point comes back unchanged if no edge qualifies.
        /// </summary>
        private Vector3 IntersectLines(ISnapableTool snapableTool, Vector3 point, Line3 nl, double radius, Line3List cl, ref double currentDistance, bool checkActive = false) {
            for (int i = 0; i < cl.Count; i++) {
                Line3 source = cl[i];
                if (source.Length < 1e-5) {
                    continue;
                }

                bool reversedDirection = false;
                // Antiparallel edges are accepted and later flipped; other edges must share nl's
                // normal axis.
                if (source.GetDirection().Normalized().NearEqual(nl.GetDirection().Normalized() * -1)) {
                    reversedDirection = true;
                } else if (source.GetDirection().GetNormalAxis() != nl.GetDirection().GetNormalAxis()) {
                    continue;
                }

                // The gap is measured between a foot point on nl and its foot point on the outline
                // edge, so it is the distance between the two parallel lines.
                Vector3 perpendicularPointFromNl = nl.PerpendicularPoint(source.p1);
                if (Util.Abs(source.PerpendicularPoint(perpendicularPointFromNl).GetDistanceTo(perpendicularPointFromNl)) < radius) {
                    Line2 tmpsl = new Line2(source);
                    if (reversedDirection) {
                        tmpsl.SwapPoints();
                    }

                    // A search line through the point in the edge's perpendicular direction
                    // crosses both nl and the edge; the difference between the two crossings is
                    // the shift that moves the edge onto nl.
                    Line2 searchLine = new Line2(new Line3(point, new Vector3(tmpsl.PerpendicularDirection()), 20));
                    Vector2 tmpt = new Vector2(point);

                    Line2 sourceLine = new Line2(nl);

                    IntersectionResult posResult = searchLine.Intersection(sourceLine);
                    IntersectionResult negResult = searchLine.Intersection(tmpsl);

                    // Positive delta is the crossing on nl minus the crossing on the outline edge;
                    // for an edge at x = 3 and nl at x = 5 it is (2, 0).
                    Vector2 delta = posResult.Intersection2 - negResult.Intersection2;
                    Line2 negSearchLine = new Line2(new Line3(point, new Vector3(-tmpsl.PerpendicularDirection()), 20));
                    tmpt = new Vector2(point);
                    sourceLine = new Line2(nl);

                    posResult = negSearchLine.Intersection(sourceLine);
                    negResult = negSearchLine.Intersection(tmpsl);

                    // The point is moved by that shift.
                    tmpt.Translate(delta);

                    // The distance is taken between the crossings of the opposite search line,
                    // which for parallel lines equals the gap being closed.
                    currentDistance = Util.Abs(posResult.Intersection2.GetDistanceTo(negResult.Intersection2));

                    if (checkActive) {
                        Tool activeTool = snapableTool as Tool;
                        if (activeTool != null) {
                            activeTool.SnapHelpLines.Add(new Line3(nl));
                        }
                    }

                    // Only the first qualifying outline edge is used.
                    return new Vector3(tmpt);
                }
            }

            return point;
        }

        /// <summary>
        /// Snaps to points, lines, their intersections and the radial grid. Candidates near the
        /// point are collected into lists, each list is sorted by distance, and the winners are
        /// added to snapInfo. A null detection filter is replaced by the snapable object types from
        /// the settings.
        /// </summary>
        protected virtual bool Snap(Vector3 point, SnapInfo snapInfo, ObjectDetectionArgs objectDetectionArgs) {
            if (point == null) {
                throw new BaseArgumentNullException("point");
            }

            if (snapInfo == null) {
                throw new BaseArgumentNullException("snapInfo");
            }

            GridSettings gridSettings = Application.Settings.Grid;
            SnapSettings snapSettings = Application.Settings.Snap;
            SnapOnObjectsSettings snapOnObjectsSettings = Application.Settings.SnapOnObjects;
            if (!snapSettings.Enabled && !snapOnObjectsSettings.Enabled) {
                return false;
            }
            if (objectDetectionArgs == null) {
                objectDetectionArgs = new ObjectDetectionArgs(snapSettings.SnapableObjects);
            }

            // snapping is performed on objects of all foils
            objectDetectionArgs.ActiveFoil = null;

            snapInfo.ViewMap = this;
            snapInfo.Point2D = Pnt3_to_Pnt2(point);

            // vOC first serves as the pixel origin for the radius conversion and is then reused as
            // the output point of SnapToPoint and SnapToLine.
            Vector2 vOC = DCtoViewManC(new Point(0, 0));
            Vector2 oc = DCtoViewManC(new Point(snapSettings.SnapRadius, 0));
            double radius = oc.GetDistanceTo(vOC);

            // The search box is one snap radius in each direction around the point.
            BBox2 bBoxArea = new BBox2(snapInfo.Point2D.x - radius, snapInfo.Point2D.y - radius,
                snapInfo.Point2D.x + radius, snapInfo.Point2D.y + radius);
            bool snapped = false;

            ViewMan2D vm2D = ViewMan2D;
            V2DObjectCollList detected2DObjects = null;
            if (vm2D != null) {
                // The last argument differs from the call in SnapOnObjects, which passes false.
                detected2DObjects = vm2D.V2DObjectsIntersecting(this, bBoxArea, true);
            }

            Tool tool = ToolStack.Peek();
            if (detected2DObjects != null) {

                // Fill the snap data collected by each object that is near the point
                bool haveSnaps = false;
                Line2 myLine = new Line2();
                SnapDataList removedSnaps = new SnapDataList();
                SnapDataList modifiedSnaps = new SnapDataList();
                SnapDataList restrictedSnaps = new SnapDataList();
                foreach (V2DObject itemObj in detected2DObjects) {
                    // Rectangular grids always take part; other objects must match the detection
                    // filter.
                    if (!(itemObj.Owner is BGridRectangular || objectDetectionArgs.Matches(itemObj.Owner))) {
                        continue;
                    }

                    // Point snaps are kept for V2DPoint objects, and for other objects only when
                    // line endpoint snapping is enabled.
                    if (itemObj.SnapToPoint(this, snapInfo.Point2D, vOC, radius)) {
                        if (!(itemObj is V2DPoint) && !snapSettings.SnapLineEndpoints) {
                            // snap on line endpoints has to be disabled
                        }
                        else {
                            haveSnaps = true;
                            SnapData item = new SnapData(snapInfo.Point2D.GetDistanceTo(vOC), vOC, SnapData.SnapType.Point);
                            item.SnapPointWC = Pnt2_to_Pnt3(vOC);
                            item.SnapObject = itemObj;
                            removedSnaps.Add(item);
                        }
                    }
                    // Then do the usual snapping (if enabled)
                    if (snapSettings.Enabled && snapSettings.SnapLines
                    && itemObj.SnapToLine(this, snapInfo.Point2D, myLine, vOC, radius)) {
                        // Line snaps keep a copy of the line that was hit, which the intersection
                        // search needs.
                        haveSnaps = true;
                        SnapData item = new SnapData(snapInfo.Point2D.GetDistanceTo(vOC), vOC, SnapData.SnapType.Line);
                        item.SnapLine = new Line2(myLine);
                        item.SnapPointWC = Pnt2_to_Pnt3(vOC);
                        item.SnapObject = itemObj;
                        modifiedSnaps.Add(item);
                    }
                }

                if (haveSnaps) {
                    // Look for line intersections
                    if (modifiedSnaps.Count > 1 && snapSettings.SnapLineEndpoints) {
                        // With at least two line snaps and endpoint snapping enabled, all pairs of
                        // lines are intersected and the nearest crossing within the radius becomes
                        // an intersection snap.
                        bool foundIntersection = false;
                        Vector2 intersectionPoint = new Vector2();
                        Vector2 framingIntersectionPoint = new Vector2();
                        double minimalDistance = 1.0e+99;
                        foreach (SnapData itemA in modifiedSnaps) {
                            Line2 lineA = itemA.SnapLine;
                            if (lineA == null) {
                                continue;
                            }

                            foreach (SnapData itemB in modifiedSnaps) {
                                Line2 lineB = itemB.SnapLine;

                                // Comparing references skips pairing a line with itself.
                                if (lineB == null || lineB == lineA) {
                                    continue;
                                }

                                // Crossing lines always count. The other results count only when
                                // the infinite-line conditions in each case hold; all other
                                // results are skipped.
                                Line2.IntersectLineResult intersectionResult = lineA.IntersectLine(lineB, intersectionPoint);

                                switch (intersectionResult) {
                                    case Line2.IntersectLineResult.LinesNotParallel:
                                        break;

                                    case Line2.IntersectLineResult.FirstLineInside:
                                        if (!(itemA.SnapObject is V2DLine && itemA.SnapObject.Infinite
                                        && itemB.SnapObject is V2DLine && itemB.SnapObject.Infinite)) {
                                            continue;
                                        }
                                        break;

                                    case Line2.IntersectLineResult.SecondLineInside:
                                        if (!(itemB.SnapObject is V2DLine && itemB.SnapObject.Infinite)) {
                                            continue;
                                        }
                                        break;

                                    case Line2.IntersectLineResult.FirstLineStarTo3rLine:
                                        if (!(itemA.SnapObject is V2DLine && itemA.SnapObject.Infinite)) {
                                            continue;
                                        }
                                        break;

                                    default:
                                        continue;
                                }

                                // skip intersections at the endpoints of finite lines
                                if (itemA.SnapObject is V2DLine && !itemA.SnapObject.Infinite
                                    && (intersectionPoint.NearEqual(itemA.SnapLine.p1) || intersectionPoint.NearEqual(itemA.SnapLine.p2))) {
                                    continue;
                                }
                                if (itemB.SnapObject is V2DLine && !itemB.SnapObject.Infinite
                                    && (intersectionPoint.NearEqual(itemB.SnapLine.p1) || intersectionPoint.NearEqual(itemB.SnapLine.p2))) {
                                    continue;
                                }

                                // Crossings farther than the snap radius from the point are
                                // ignored; among the rest the closest is kept.
                                double currentDistance = snapInfo.Point2D.GetDistanceTo(intersectionPoint);
                                if (currentDistance <= radius) {
                                    foundIntersection = true;
                                    if (currentDistance < minimalDistance) {
                                        minimalDistance = currentDistance;
                                        framingIntersectionPoint.CopyValuesFrom(intersectionPoint);
                                    }
                                }
                            }
                        }

                        if (foundIntersection) {
                            SnapData item = new SnapData(minimalDistance, framingIntersectionPoint, SnapData.SnapType.Intersection);
                            item.SnapPointWC = Pnt2_to_Pnt3(framingIntersectionPoint);
                            restrictedSnaps.Add(item);
                        }
                    }
                    // Pick the first found snap

                    modifiedSnaps.Sort();
                    // Sorting puts the nearest candidate of each list first, and only that first
                    // entry of each list is added below.
                    removedSnaps.Sort();
                    restrictedSnaps.Sort();
                    if (removedSnaps.Count > 0 && restrictedSnaps.Count > 0) {
                        if (removedSnaps[0].Distance <= restrictedSnaps[0].Distance) {
                            snapInfo.Add(removedSnaps[0]);
                            snapped = true;
                        }
                        else {
                            snapInfo.Add(restrictedSnaps[0]);
                            snapped = true;
                        }
                    }

                    if (removedSnaps.Count > 0) {
                        snapInfo.Add(removedSnaps[0]);
                        snapped = true;
                    }
                    if (restrictedSnaps.Count > 0) {
                        snapInfo.Add(restrictedSnaps[0]);
                        snapped = true;
                    }

                    if (modifiedSnaps.Count > 0) {
                        snapInfo.Add(modifiedSnaps[0]);
                        snapped = true;
                    }
                }
            }

            // Control toggles the radial grid: enabled without Control, or disabled with Control,
            // turns it on for this snap.
            if (gridSettings.RadialGridEnabled
                && (Control.ModifierKeys & Keys.Control) != Keys.Control
                || !gridSettings.RadialGridEnabled
                && (Control.ModifierKeys & Keys.Control) == Keys.Control
                ) {
                if (tool != null && tool.LastTransferPoint != null) {
                    Vector3 rootPoint = null;
                    // If it's a reference point tool
                    IRefPointTool refTool = tool as IRefPointTool;
                    // The grid is centered on the tool's reference point if it has one, otherwise
                    // on the last transferred point, in view manager coordinates.
                    if (refTool != null) {
                        rootPoint = refTool.RefPoint;
                    }
                    // If there is no reference point, use last transfer point
                    if (rootPoint == null) {
                        rootPoint = ViewMan2D.WCtoViewManC(tool.LastTransferPoint);
                    }
                    else {
                        rootPoint = ViewMan2D.WCtoViewManC(rootPoint);
                    }
                    // A copy of the application's radial grid is moved to the root point, so the
                    // shared grid is not changed.
                    Matrix4 mat = new Matrix4();
                    mat.InitTranslated(rootPoint.x, rootPoint.y, rootPoint.z);
                    V2DGridRadial radialGrid = new V2DGridRadial(Application.RadialGrid);
                    radialGrid.Transform(mat);
                    Vector2 sourcePoint = Pnt3_to_Pnt2(point);
                    // With RadialProjectPoint, the first snap found above is projected onto the
                    // grid instead of the raw pointer.
                    if (gridSettings.RadialProjectPoint && snapInfo.Count > 0) {
                        sourcePoint = snapInfo[0].SnapPoint;
                    }

                    Vector2 resultPt;
                    Line2 sl;
                    double distance;
                    // Returns the closest grid line, the point on it and its distance from the
                    // source point.
                    radialGrid.SnapToClosestLine(this, sourcePoint, out resultPt, out sl, out distance);

                    if (resultPt != null && sl != null) {
                        snapped = true;
                        if (snapInfo.Count > 0) {
                            // Without projection, an earlier snap that is closer than the grid
                            // line wins, and snapInfo is left unchanged.
                            if (!gridSettings.RadialProjectPoint && snapInfo[0].Distance < distance) {
                                return snapped;
                            }

                            SnapData di = new SnapData(distance, resultPt, SnapData.SnapType.Line);
                            di.SnapLine = sl;
                            di.SnapObject = radialGrid;
                            di.SnapPointWC = Pnt2_to_Pnt3(resultPt);
                            // Otherwise the grid snap is put in front of the existing snaps.
                            snapInfo.Insert(0, di);
                            return snapped;
                        }

                        // With no earlier snaps, the grid snap is the only entry.
                        SnapData di2 = new SnapData(distance, resultPt, SnapData.SnapType.Line);
                        di2.SnapLine = sl;
                        di2.SnapObject = radialGrid;
                        di2.SnapPointWC = Pnt2_to_Pnt3(resultPt);
                        snapInfo.Add(di2);
                    }
                }
            }

            return snapped;
        }

        /// <summary>
        /// Selects objects by a given point.
        /// </summary>
        /// <param name="point">The point to select.</param>
        /// <param name="selectedObjects">Resulting collection of selected objects.</param>
        /// <returns><code>true</code> if at least one object found, otherwise <code>false</code>.</returns>
        public override bool SelectByPoint(Vector3 point, SelectionList selectedObjects) {
            // Null arguments throw. Selection uses the snap radius in pixels as its tolerance,
            // converted to view manager units, and the view manager does the hit test.
            if (point == null) {
                throw new BaseArgumentNullException("point");
            }

            if (selectedObjects == null) {
                throw new BaseArgumentNullException("selectedObjects");
            }

            // Let us calculate the select circle:
            Vector2 vOC = DCtoViewManC(new Point(0, 0));
            // Two pixels SnapRadius apart give the radius in view manager units.
            Vector2 oc = DCtoViewManC(new Point(Application.Settings.Snap.SnapRadius, 0));
            double radius = oc.GetDistanceTo(vOC);

            // Create point for 2-D search:
            vOC = Pnt3_to_Pnt2(point);

            // vOC now holds the point in view manager coordinates, not the pixel origin.
            ViewMan2D vm2D = ViewMan2D;
            if (vm2D != null && vm2D.SelectByPoint(this, vOC, selectedObjects, radius)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Selects objects by a given rectangle.
        /// </summary>
        /// <param name="selectionRect">The rectangle to select.</param>
        /// <param name="selectedObjects">Resulting collection of selected objects.</param>
        /// <returns><code>true</code> if at least one object found, otherwise <code>false</code>.</returns>
        public override bool SelectByRect(BBox2 selectionRect, SelectionList selectedObjects) {
            // Null arguments throw; the rectangle is in view manager coordinates and the view
            // manager fills selectedObjects.
            if (selectionRect == null) {
                throw new BaseArgumentNullException("selectionRect");
            }

            if (selectedObjects == null) {
                throw new BaseArgumentNullException("selectedObjects");
            }

            ViewMan2D vm2D = ViewMan2D;
            if (vm2D != null && vm2D.SelectByRect(this, selectionRect, selectedObjects)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Both overloads pass to the view manager and return null when it is gone.
        /// </summary>
        public override BaseObjectCollList ObjectsUnderCursor(Point point, ObjectDetectionArgs args) {
            ViewMan2D vm2D = ViewMan2D;
            if (vm2D != null) {
                return vm2D.ObjectsUnderCursor(this, point, args);
            }

            return null;
        }

        public override BaseObjectCollList ObjectsUnderCursor(Vector3 point, ObjectDetectionArgs args) {
            ViewMan2D vm2D = ViewMan2D;
            if (vm2D != null) {
                return vm2D.ObjectsUnderCursor(this, point, args);
            }

            return null;
        }

        /// <summary>
        /// On a hit with arguments given, the world position of the pixel is written into
        /// args.HitPosition.
        /// </summary>
        public override IBaseObject ObjectUnderCursor(Point point, ObjectDetectionArgs args) {
            ViewMan2D vm2D = viewMan as ViewMan2D;
            if (vm2D != null) {
                IBaseObject baseObject = vm2D.ObjectUnderCursor(this, point, args);
                if (baseObject != null && args != null) {
                    // The hit position is the pixel converted to world coordinates, not a point on
                    // the object.
                    args.HitPosition.CopyValuesFrom(DCtoWC(point));
                }

                return baseObject;
            }

            return null;
        }

        /// <summary>
        /// Here the given world point itself becomes the hit position.
        /// </summary>
        public override IBaseObject ObjectUnderCursor(Vector3 point, ObjectDetectionArgs args) {
            ViewMan2D vm2D = viewMan as ViewMan2D;
            if (vm2D != null) {
                IBaseObject baseObject = vm2D.ObjectUnderCursor(this, point, args);
                if (baseObject != null && args != null) {
                    args.HitPosition.CopyValuesFrom(point);
                }

                return baseObject;
            }

            return null;
        }

        /// <summary>
        /// A 2D view has no materials to pick, so this returns null.
        /// </summary>
        public override IMaterial MaterialUnderCursor(Point point, ref Transform3D texTrans) {
            return null;
        }

        /// <summary>
        /// Hit-Test a line with objects in this viewmap.
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public override BaseObjectCollList ObjectsIntersectedByLine(Line3 line, Type filterType) {
            // A null line throws; without a 2D view manager the result is null.
            if (line == null) {
                throw new BaseArgumentNullException("line");
            }

	        ViewMan2D vm2D = viewMan as ViewMan2D;
            if(vm2D != null) {
                return vm2D.ObjectsIntersectedByLine(this, line, filterType);
            }

	        return null;
        }

        public override Ray GetViewRay(Point pixPoint) {
            return GetViewRay(DCtoWC(pixPoint));
        }

        /// <summary>
        /// Top views cast along the negative view normal from a point 1000 units back; other view
        /// managers cast along the normal from the point itself. For example, (5,5,0) with normal
        /// (0,0,1) gives origin (5,5,1000) and direction (0,0,-1).
        /// </summary>
        public override Ray GetViewRay(Vector3 worldPoint) {
            Vector3 rayPoint, rayDirection;

            ViewMan2D vm2D = viewMan as ViewMan2D;
            if (vm2D != null) {
                if (vm2D is ViewManTopView) {
                    rayDirection = -vm2D.ViewPlane.Normal;
                    rayPoint = worldPoint - (rayDirection * 1000);
                }
                else {
                    rayDirection = vm2D.ViewPlane.Normal;
                    rayPoint = worldPoint;
                }
            }
            else {
                // Without a 2D view manager the ray points straight down -Z from 1000 units above
                // the point.
                rayDirection = new Vector3(0, 0, -1);
                rayPoint = worldPoint - (rayDirection * 1000);
            }

            return new Ray(rayPoint, rayDirection);
        }

        /// <summary>
        /// Null arguments throw; -1 means no anchor point, and is also returned without a 2D view
        /// manager.
        /// </summary>
        public override int GetAnchorPointIndex(BaseObject baseObject, Vector3 point) {
            if (baseObject == null) {
                throw new BaseArgumentNullException("baseObject");
            }

            if (point == null) {
                throw new BaseArgumentNullException("point");
            }

	        ViewMan2D vm2D = viewMan as ViewMan2D;
            if(vm2D != null) {
                return vm2D.GetAnchorPointIndex(this, baseObject, point);
            }

			return -1;
        }

        /// <summary>
        /// Null arguments throw; false is returned without a 2D view manager.
        /// </summary>
        public override bool GetMeasureIntersectionPoints(BaseObject baseObject,
															Line3 ml,
															Vector3List iPoints) {
            if (baseObject == null) {
                throw new BaseArgumentNullException("baseObject");
            }

            if (ml == null) {
                throw new BaseArgumentNullException("ml");
            }

            if (iPoints == null) {
                throw new BaseArgumentNullException("iPoints");
            }

	        ViewMan2D vm2D = viewMan as ViewMan2D;
            return vm2D != null && vm2D.GetMeasureIntersectionPoints(baseObject, ml, iPoints);
        }

        /// <summary>
        /// Infinite objects are reinserted and the cursor is erased before the transformation
        /// changes, so both are redrawn for the new scale.
        /// </summary>
        public override void ZoomFactor(double factor, bool immediateUpdate) {
            UpdateView(ViewUpdateReason.RedrawInfiniteObjects, this, null);
            UpdateView(ViewUpdateReason.ClearCursor, this);

            // Zooms about the center of the client area; CoordTrans leaves the scale unchanged and
            // beeps if the result would leave the allowed range.
            coordTrans.ZoomFactor(factor, viewForm.ClientRectangle);
            viewForm.Invalidate(true);
            if (immediateUpdate) {
                viewForm.Update();
            }

            // The cursor is drawn again at the new scale.
            UpdateView(ViewUpdateReason.ReplaceCursor, this);
        }

        /// <summary>
        /// Zooms so that the box fills the view along its limiting side, then pans so the box
        /// center sits at the center of the client area.
        /// </summary>
        public override void ZoomRect(BBox2 zoomBox) {
            if (view == null || viewForm == null) {
                return;
            }

            // calculate point upper left and lower right of current viewspace in view metric
            Point pDC1 = new Point(viewForm.ClientRectangle.Left, viewForm.ClientRectangle.Top);
            Point pDC2 = new Point(viewForm.ClientRectangle.Right, viewForm.ClientRectangle.Bottom);

            Vector2 oc1 = coordTrans.DCtoViewManC(pDC1);
            Vector2 oc2 = coordTrans.DCtoViewManC(pDC2);

            // The height is top minus bottom because view manager y grows upward while pixel y
            // grows downward.
            double currentViewHeight = oc1.y - oc2.y;
            double currentViewWidth = oc2.x - oc1.x;
            double zoomFactor = 1;

            double currentViewRatio = currentViewHeight / currentViewWidth;
            double zoomBoxRatio = zoomBox.Height / zoomBox.Width;

            // The side that is relatively larger decides. A view 100 x 50 (ratio 0.5) with a box
            // 20 x 20 (ratio 1) takes 50 / 20 = 2.5, so the box height fills the view.
            if (currentViewRatio < zoomBoxRatio) {
                zoomFactor = currentViewHeight / zoomBox.Height;
            }
            else {
                zoomFactor = currentViewWidth / zoomBox.Width;
            }

            // The repaint is deferred and done once by the Update at the end.
            ZoomFactor(zoomFactor, false);

            // center the zoomBox in current view

            // calculates the point to center in device coordinates
            Point pCenterZoomBox = coordTrans.ViewManCtoDC(zoomBox.GetCenter());
            // Half the client size in pixels is the target position for the box center.
            int deltaX = viewForm.ClientRectangle.Right - viewForm.ClientRectangle.Left;
            deltaX = deltaX / 2;
            int deltaY = viewForm.ClientRectangle.Bottom - viewForm.ClientRectangle.Top;
            deltaY = deltaY / 2;
            Point center = new Point(deltaX, deltaY);

            // Panning by the pixel difference moves the box center to the middle of the view.
            PanStepX(pCenterZoomBox.X - center.X, false);
            PanStepY(pCenterZoomBox.Y - center.Y, false);
            viewForm.Update();
        }

        /// <summary>
        /// Zooms about the view center and then pans so that world point p is back under the
        /// current mouse position, which makes the zoom appear to be about the cursor.
        /// </summary>
        public override void ZoomFactorAtCursorPos(Vector3 p, double factor) {

            UpdateView(ViewUpdateReason.ClearCursor, this);
            coordTrans.ZoomFactor(factor, viewForm.ClientRectangle);
            Point curMouse = this.WCtoDC(p);
            // The difference between where p is drawn now and the mouse position is the pan needed
            // in both directions.
            PanStepXY(curMouse.X - currentMousePos.X, curMouse.Y - currentMousePos.Y);
            viewForm.Invalidate(true);
            viewForm.Update();
            UpdateView(ViewUpdateReason.ReplaceCursor, this);
        }

        /// <summary>
        /// An empty drawing leaves the view as it is.
        /// </summary>
        public override void ShowAll() {
            BBox2 overallRect = GetOverallRect();
            if (overallRect.IsEmpty) {
                return;
            }

            // Add a border of 1/200 and ZoomBox to ViewMap2D.
            double boundX = overallRect.Width / 200;
            double boundY = overallRect.Height / 200;

            // A 1/200 margin on each side keeps edge objects off the border: a width of 400 adds 2
            // units left and right.
            overallRect.min.x -= boundX;
            overallRect.min.y -= boundY;
            overallRect.max.x += boundX;
            overallRect.max.y += boundY;

            ZoomRect(overallRect);
        }

        /// <summary>
        /// Grows a box over the drawing rectangles of all finite, non-support 2D objects in view
        /// manager coordinates. Without a 2D view manager, or without such objects, the untouched
        /// new box is returned.
        /// </summary>
        public virtual BBox2 GetOverallRect() {
            BBox2 overallRect = new BBox2();
            ViewMan2D vm2D = viewMan as ViewMan2D;
            if (vm2D == null) {
                return overallRect;
            }

            foreach (BaseObjectV2DObjectListPair pair in vm2D.ObjectV2DDictionary) {
                foreach (V2DObject obj in pair.Value) {
                    // Infinite objects have no finite extent and support objects are left out of
                    // the overall size.
                    if (obj.Infinite || obj.SupportObject) {
                        continue;
                    }

                    BBox2 dRect = obj.GetDrawingRect(vm2D, this);

                    // Each side is widened only when an object reaches past it.
                    if (dRect.min.x < overallRect.min.x) {
                        overallRect.min.x = dRect.min.x;
                    }

                    if (dRect.min.y < overallRect.min.y) {
                        overallRect.min.y = dRect.min.y;
                    }

                    if (dRect.max.x > overallRect.max.x) {
                        overallRect.max.x = dRect.max.x;
                    }

                    if (dRect.max.y > overallRect.max.y) {
                        overallRect.max.y = dRect.max.y;
                    }
                }
            }

            return overallRect;
        }

        /// <summary>
        /// Pans horizontally by the given number of pixels.
        /// </summary>
        /// <param name="panStep">Panning step in pixels.</param>
        /// <param name="immediateUpdate">Immediate repainting.</param>
        public override void PanStepX(int panStep, bool immediateUpdate) {
            // Shifts the view by panStep pixels, reuses the pixels still visible from the back
            // buffer, and invalidates only the newly uncovered strip.
            RenderStop();
            coordTrans.PanStepX(panStep);

            if (backBuffer != null) {
                // The buffer is copied first because it is drawn onto itself; the rectangle
                // selects the part of the copy that remains visible.
                using (Bitmap clone = new Bitmap(backBuffer)) {
                    // A positive step takes pixels from panStep onward and draws them at x = 0.
                    // With a width of 800 and a step of 20, pixels 20..799 move to 0..779.
                    if (panStep > 0) {
                        Rectangle destRect = new Rectangle(panStep, 0, clone.Width - panStep, clone.Height);
                        backGraphics.DrawImage(clone, 0, 0, destRect, GraphicsUnit.Pixel);
                    }
                    else {
                        Rectangle destRect = new Rectangle(0, 0, clone.Width + panStep, clone.Height);
                        backGraphics.DrawImage(clone, -panStep, 0, destRect, GraphicsUnit.Pixel);
                    }
                }
            }

            Repaint(null);

            if (backGraphics != null) {
                // The rendering origin moves with the pixels, so hatch and dither patterns drawn
                // later line up with the shifted content.
                backGraphics.RenderingOrigin = new Point(backGraphics.RenderingOrigin.X - panStep, backGraphics.RenderingOrigin.Y);
                Rectangle invalidateRect;
                // The uncovered strip is on the left for a negative step and on the right for a
                // positive one; in the example above it is x 780..799.
                if (panStep < 0) {
                    invalidateRect = new Rectangle(0, 0, Math.Abs(panStep), viewForm.ClientRectangle.Height);
                }
                else {
                    invalidateRect = new Rectangle(viewForm.ClientRectangle.Width - panStep, 0, panStep, viewForm.ClientRectangle.Height);
                }

                viewForm.Invalidate(invalidateRect);
            }

            if (immediateUpdate) {
                viewForm.Update();
            }

            // Display cursor at destination position
            IsCursorCleared = true;
            // The cursor is marked as cleared because the pixel copy already removed it, so
            // ReplaceCursor only draws it.
            UpdateView(ViewUpdateReason.ReplaceCursor, this);
        }

        /// <summary>
        /// The vertical counterpart of PanStepX: the offset, the copied pixels, the rendering
        /// origin and the invalidated strip all change in y.
        /// </summary>
        public override void PanStepY(int panStep, bool immediateUpdate) {
            RenderStop();
            coordTrans.PanStepY(panStep);
            if (backBuffer != null) {
                using (Bitmap clone = new Bitmap(backBuffer)) {
                    if (panStep > 0) {
                        Rectangle destRect = new Rectangle(0, panStep, clone.Width, clone.Height - panStep);
                        backGraphics.DrawImage(clone, 0, 0, destRect, GraphicsUnit.Pixel);
                    }
                    else {
                        Rectangle destRect = new Rectangle(0, 0, clone.Width, clone.Height + panStep);
                        backGraphics.DrawImage(clone, 0, -panStep, destRect, GraphicsUnit.Pixel);
                    }
                }
            }

            Repaint(null);

            if (backGraphics != null) {
                // The rendering origin moves by the step so later patterns stay aligned with the
                // shifted pixels.
                Point origin = backGraphics.RenderingOrigin;
                origin.Y -= panStep;
                backGraphics.RenderingOrigin = origin;
                Rectangle invalidateRect;
                if (panStep < 0) {
                    invalidateRect = new Rectangle(0, 0, viewForm.ClientRectangle.Width, Math.Abs(panStep));
                }
                else {
                    invalidateRect = new Rectangle(0, viewForm.ClientRectangle.Height - panStep, viewForm.ClientRectangle.Width, panStep);
                }

                viewForm.Invalidate(invalidateRect);
            }

            if (immediateUpdate) {
                viewForm.Update();
            }

            // Display cursor at destination position
            IsCursorCleared = true;
            UpdateView(ViewUpdateReason.ReplaceCursor, this);
        }

        /// <summary>
        /// Pans in x and then in y, shifting the back buffer once for each axis. It invalidates
        /// nothing itself; its caller ZoomFactorAtCursorPos invalidates the whole view.
        /// </summary>
        public override void PanStepXY(int panStepX, int panStepY) {
            RenderStop();
            coordTrans.PanStepX(panStepX);

            using (Bitmap clone = new Bitmap(backBuffer)) {
                if (panStepX > 0) {

                    Rectangle destRect = new Rectangle(panStepX, 0, clone.Width - panStepX, clone.Height);
                    backGraphics.DrawImage(clone, 0, 0, destRect, GraphicsUnit.Pixel);
                }
                else {
                    Rectangle destRect = new Rectangle(0, 0, clone.Width + panStepX, clone.Height);
                    backGraphics.DrawImage(clone, -panStepX, 0, destRect, GraphicsUnit.Pixel);
                }
            }

            // The origin is updated between the two shifts, matching the separate x and y steps.
            Point origin = backGraphics.RenderingOrigin;
            origin.X -= panStepX;
            backGraphics.RenderingOrigin = origin;

            coordTrans.PanStepY(panStepY);

            using (Bitmap clone = new Bitmap(backBuffer)) {
                if (panStepY > 0) {
                    Rectangle destRect = new Rectangle(0, panStepY, clone.Width, clone.Height - panStepY);
                    backGraphics.DrawImage(clone, 0, 0, destRect, GraphicsUnit.Pixel);
                }
                else {
                    Rectangle destRect = new Rectangle(0, 0, clone.Width, clone.Height + panStepY);
                    backGraphics.DrawImage(clone, 0, -panStepY, destRect, GraphicsUnit.Pixel);
                }
            }

            origin = backGraphics.RenderingOrigin;
            origin.Y -= panStepY;
            backGraphics.RenderingOrigin = origin;

            IsCursorCleared = true;
        }

        /// <summary>
        /// Gets an image of this 2D view.
        /// </summary>
        /// <param name="width">The image width.</param>
        /// <param name="height">The image height.</param>
        /// <returns>The current view as image.</returns>
        public override Image GetImage(int width, int height) {
            // Renders the visible view into an image of the given size. The control area is first
            // trimmed to the image's aspect ratio around its center.
            Rectangle controlSize = new Rectangle(viewForm.ClientRectangle.Location, viewForm.ClientRectangle.Size);
            double ratio = controlSize.Width / (double)controlSize.Height;
            double imageRatio = width / (double)height;
            // A control 800 x 600 (ratio 1.33) and an image 200 x 200 (ratio 1) give a 600-wide
            // area moved right by 100.
            if (!Util.NearEqual(ratio, imageRatio)) {
                // consider different ratio of control and image
                if (ratio > imageRatio) {
                    int oldWidth = controlSize.Width;
                    controlSize.Width = (int)(controlSize.Width * imageRatio / ratio);
                    controlSize.X += (int)(0.5 * (oldWidth - controlSize.Width));
                }
                else {
                    int oldHeight = controlSize.Height;
                    controlSize.Height = (int)(controlSize.Height * ratio / imageRatio);
                    controlSize.Y += (int)(0.5 * (oldHeight - controlSize.Height));
                }
            }

            // The view is painted through OnPaint into a white bitmap, which is then scaled to the
            // requested size.
            using (Image doubleImage = new Bitmap(controlSize.Width, controlSize.Height)) {
                using (System.Drawing.Graphics doubleImageGraphics = System.Drawing.Graphics.FromImage(doubleImage)) {
                    doubleImageGraphics.Clear(Color.White);
                    OnPaint(this, new PaintEventArgs(doubleImageGraphics, controlSize));
                    // The paint arguments use the trimmed area as the clip rectangle.
                    doubleImageGraphics.Flush();
                }
                // The thumbnail is a new image, so it stays valid after the temporary bitmap is
                // disposed; GetImageAbort never asks to abort.
                return doubleImage.GetThumbnailImage(width, height, GetImageAbort, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 2D graphics files are loaded into a symbol and placed with a place-symbol tool; other
        /// file types go to the base class.
        /// </summary>
        public override void StartInsertionTool(string fileName, CyFileType fileType, int keyState) {
            if (fileType == CyFileType.Graphics2D) {
                BSymbol symbol = null;
                try {
                    V2DObjectList symbolObjects = null;
                    // The loader is chosen by the file extension from the 2D graphics registry; an
                    // unknown extension leaves the symbol unset.
                    IGraphics2DLoader loader = IOManager.IORegistry[CyFileType.Graphics2D].FindLoaderByExtension(fileName) as IGraphics2DLoader;
                    if (loader != null) {
                        symbolObjects = loader.Load(fileName);
                    }

                    if (symbolObjects != null) {
                        // The loaded objects become a symbol that keeps the file name.
                        symbol = new BSymbol(this.ViewMan.ViewManDoc, (V2DObjectCollList)symbolObjects, fileName);
                        Tool placeTool = new ToolPlaceSymbol(symbol, view.Document, view.ActiveFoil, ResourceHelper.GetString("strSymbolSingular"), Tool.ExclusiveMode.Exclusive);
                        this.ToolStack.Push(placeTool, true);
                    }
                }
                catch (SystemException ex) {
                    // A SystemException while loading is logged and leaves the symbol null, so the
                    // method returns below.
                    Logging.Log(this, "StartInsertionTool", ex.Message, LoggingType.Error);
                }

                // Without a symbol the views are not refreshed and the base class is not called.
                if (symbol == null) {
                    return;
                }

                viewMan.UpdateAllViews(ViewUpdateReason.InvalidateView, this);
                viewForm.Focus();
                return;
            }

            base.StartInsertionTool(fileName, fileType, keyState);
        }

        /// <summary>
        /// Callback for GetThumbnailImage; returning false lets the thumbnail finish.
        /// </summary>
        private static bool GetImageAbort() {
            return false;
        }

        /// <summary>
        /// Saves the current selection as a symbol through the view manager; without a 2D view
        /// manager nothing happens.
        /// </summary>
        private void OnCmdSaveSelectionAsSymbol(object sender, EventArgs e) {
            ViewMan2D vm2D = viewMan as ViewMan2D;
            if (vm2D == null) {
                return;
            }
            vm2D.SaveSelectedObjectsAsSymbol();
        }

        /// <summary>
        /// Stores the selected symbol, positioned relative to the selected mesh, as a symbol chunk
        /// inside the mesh's scene file. Existing symbol chunks are replaced only after the user
        /// agrees, and any exception is logged.
        /// </summary>
        private void OnCmdAddReplacement2D(object sender, EventArgs e) {
            if (view.Document.SelectedObjects.Count != 2) {
                return;
            }

            try {
                BSymbol sym;
                BMeshObject mesh;

                IBaseObject item1 = view.Document.SelectedObjects[0];
                IBaseObject item2 = view.Document.SelectedObjects[1];
                // The menu only offers this for one symbol and one mesh, so whichever is not the
                // symbol is taken as the mesh.
                if (item1 is BSymbol) {
                    sym = item1 as BSymbol;
                    mesh = item2 as BMeshObject;
                }
                else {
                    mesh = item1 as BMeshObject;
                    sym = item2 as BSymbol;
                }

                if (sym == null || mesh == null) {
                    return;
                }

                // A mesh whose visualization has no non-visual chunk collection cannot store a
                // symbol chunk.
                ISceneNode meshSceneNode = mesh.GetVisualizationObject();
                if (meshSceneNode == null || meshSceneNode.NonVisualChunks == null) {
                    // no non visual chunks found!
                    return;
                }

                string fileName = mesh.Filename;
                string filePath;
                // Relative mesh paths are resolved against the default scene paths; the file must
                // exist on disk.
                if (PathListItem.IsRelativePath(fileName)) {
                    DefaultPathManager defaultPathMan = IOManager.IORegistry[CyFileType.Scene].DefaultPaths;
                    filePath = defaultPathMan.GetAbsolutePath(fileName);
                }
                else {
                    filePath = fileName;
                }

                if (String.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath)) {
                    return;
                }

                // open mesh scene node
                meshSceneNode = SceneManager.LoadSceneNode(filePath) as ISceneNode;
                // The scene node is read again from the file, so the chunk is added to the file's
                // contents and written back to the same path.
                if (meshSceneNode == null) {
                    return;
                }

                V2DObjectList symbolV2DObjects = new V2DObjectList();
                symbolV2DObjects.AddRange(sym.V2DObjects.Copy());
                Transform3D meshTransformation = new Transform3D(mesh.Transformation);
                Transform3D symbolTransformation = new Transform3D(sym.Transformation);

                // Transforming the zero vector by each matrix gives the translation part; their
                // difference in x and y is the symbol's offset from the mesh, and z is dropped.
                Vector3 m1 = new Vector3();
                Vector3 m2 = new Vector3();
                m1.Transform(meshTransformation.Matrix);
                m2.Transform(symbolTransformation.Matrix);
                Vector3 trans = m2 - m1;
                trans.z = 0.0;

                Vector3 v1 = new Vector3();
                Vector3 v2 = new Vector3();
                Vector3 v3 = new Vector3();
                Vector3 v4 = new Vector3();
                // The first output of Decompose is used as scale factors and the z of the third as
                // a rotation about Z; the stored matrix is that scale, then the rotation, then the
                // offset.
                Matrix4.Decompose(symbolTransformation.Matrix, v1, v2, v3, v4);
                Matrix4 scale = Matrix4.Scaling(v1.x, v1.y, v1.z);
                Matrix4 rot = new Matrix4();
                rot.InitZRotated(v3.z);
                scale.PostConcat(rot);
                scale.PostTranslate(trans);

                // The copied V2D objects and the matrix form the symbol stored in the scene.
                PersistentSymbol ps = new PersistentSymbol(symbolV2DObjects, scale, false);

                // Only the chunk ID is checked to see whether a symbol is already stored.
                bool chunkAlreadyExists = false;
                foreach (FileChunk chunk in (IFileChunkCollection)meshSceneNode.NonVisualChunks) {
                    if (chunk != null && chunk.ChunkID == BrivelinChunkIDs.CYG_CHUNK_ID_SYMBOL) {
                        chunkAlreadyExists = true;
                        break;
                    }
                }

                // Answering No keeps the file as it is; Yes removes every symbol chunk before the
                // new one is added.
                if (chunkAlreadyExists == true) {
                    if (MessageBox.Show(ResourceHelper.GetString("msgSymbolChunkAlreadyExists"),
                    ResourceHelper.GetString("strReplaceSymbolChunk"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.No) {
                        return;
                    }

                    // remove chunks
                    for (int i = ((IFileChunkCollection)meshSceneNode.NonVisualChunks).Count - 1; i >= 0; --i) {
                        FileChunk fileChunk = meshSceneNode.NonVisualChunks[i];
                        if (fileChunk != null && fileChunk.ChunkID == BrivelinChunkIDs.CYG_CHUNK_ID_SYMBOL) {
                            meshSceneNode.NonVisualChunks.RemoveAt(i);
                        }
                    }
                }

                // Nothing is written if no chunk could be built.
                FileChunk chunkData = Brivelin.CyCore.Serialization.SymbolWriter.CreateSymbolChunk(ps);
                if (chunkData == null) {
                    return;
                }

                // add chunks
                meshSceneNode.NonVisualChunks.Add(chunkData);

                // The scene file is overwritten in place.
                SceneManager.WriteSceneNode(meshSceneNode, filePath);
            }
            catch (Exception ex) {
                // Any failure is logged and leaves the file as the last write left it.
                Logging.Log(this, "OnCmdAddReplacement2D", ex, LoggingType.Error);
            }
        }

        /// <summary>
        /// Starts point deletion on the first selected object if it is reshapeable; errors are
        /// logged.
        /// </summary>
        private void OnCmdReshapePointDeletion2D(object sender, EventArgs e) {
            try {
                Document doc = view.Document;
                BaseObject baseObject = doc.SelectedObjects[0] as BaseObject;
                IReshapeable reshapable = baseObject as IReshapeable;
                if (baseObject != null && reshapable != null) {
                    Tool reshapeTool = new ToolReshapePointDeletion(doc, baseObject.Foil, ResourceHelper.GetString("strUndoPointDeletion"));
                    baseObject.Document.ToolStack.Push(reshapeTool, true);
                }
            }
            catch (Exception ex) {
                Logging.Log(this, ex);
            }
        }

        /// <summary>
        /// Point insertion needs the object's hook information from ShowHooks, and its geometry
        /// must be a polygon.
        /// </summary>
        private void OnCmdReshapePointInsertion2D(object sender, EventArgs e) {
            try {
                Document doc = view.Document;
                BaseObject baseObject = doc.SelectedObjects[0] as BaseObject;
                IReshapeable reshapable = baseObject as IReshapeable;

                // Objects without shown hooks are skipped, so the command does nothing until
                // ShowHooks has added the object.
                if (baseObject != null && reshapable != null && objHookInfos.ContainsKey(baseObject)) {
                    HookInformation hookInformation = objHookInfos[baseObject];
                    if (hookInformation != null && hookInformation.Geometry is Poly3) {
                        Tool reshapeTool = new ToolReshapePointInsertion(doc, baseObject.Foil, hookInformation, ResourceHelper.GetString("strUndoPointInsertion"));
                        baseObject.Document.ToolStack.Push(reshapeTool, true);
                    }
                }
            }
            catch (Exception ex) {
                Logging.Log(this, "OnCmdReshapePointInsertion2D", ex, LoggingType.Error);
            }
        }

        /// <summary>
        /// Translates a single edge; the false argument is the only difference from
        /// OnCmdReshapeEdgesTranslation2D.
        /// </summary>
        private void OnCmdReshapeEdgeTranslation2D(object sender, EventArgs e) {
            try {
                Document doc = view.Document;
                BaseObject baseObject = doc.SelectedObjects[0] as BaseObject;
                IReshapeable reshapable = baseObject as IReshapeable;
                if (baseObject != null && reshapable != null && objHookInfos.ContainsKey(baseObject)) {
                    HookInformation hookInformation = objHookInfos[baseObject];
                    if (hookInformation != null && hookInformation.Geometry is Poly3) {
                        // The last argument passes -1 as the edge index to the tool.
                        Tool reshapeTool = new ToolReshapeEdgeTranslation(doc, baseObject.Foil, false, hookInformation, ResourceHelper.GetString("strUndoEdgeTranslation"), -1);
                        baseObject.Document.ToolStack.Push(reshapeTool, true);
                    }
                }
            }
            catch (Exception ex) {
                Logging.Log(this, ex);
            }
        }

        /// <summary>
        /// Translates edges with the flag set to true; the other checks match the single-edge
        /// command.
        /// </summary>
        private void OnCmdReshapeEdgesTranslation2D(object sender, EventArgs e) {
            try {
                Document doc = view.Document;
                BaseObject baseObject = doc.SelectedObjects[0] as BaseObject;
                IReshapeable reshapable = baseObject as IReshapeable;
                if (baseObject != null && reshapable != null && objHookInfos.ContainsKey(baseObject)) {
                    HookInformation hookInformation = objHookInfos[baseObject];
                    if (hookInformation != null && hookInformation.Geometry is Poly3) {
                        Tool reshapeTool = new ToolReshapeEdgeTranslation(doc, baseObject.Foil, true, hookInformation, ResourceHelper.GetString("strUndoEdgesTranslation"), -1);
                        baseObject.Document.ToolStack.Push(reshapeTool, true);
                    }
                }
            }
            catch (Exception ex) {
                Logging.Log(this, ex);
            }
        }

        private void OnCmdReshapeObjectNumeric2D(object sender, System.EventArgs e) {

            Document doc = view.Document;
            BaseObject baseObject = doc.SelectedObjects[0] as BaseObject;
            IReshapeable reshapable = baseObject as IReshapeable;

            if (reshapable != null && reshapable.IsReshapeableNumeric) {
                ToolReshapeObjectNumeric reshapeTool = new ToolReshapeObjectNumeric(doc, baseObject.Foil, "", null, Tool.ExclusiveMode.Exclusive, baseObject);
                baseObject.Document.ToolStack.Push(reshapeTool, true);
            }
        }

        private void OnCmdOpenFrontView(object sender, EventArgs e) {
            OpenFrontView();
        }

        /// <summary>
        /// A GDI+ matrix equal to the current view transformation without the rounding and clamping
        /// of ViewManCtoDC. Matrix.Scale prepends by default, so a point p becomes p * scale +
        /// offset.
        /// </summary>
        public virtual Matrix GDIPlusMatrix {
            get {
                // The offset goes in first and the scale is prepended, which applies the scale
                // before the offset.
                Matrix matrix = new Matrix(1, 0, 0, 1, (float)(coordTrans.OffsetX), (float)(coordTrans.OffsetY));
                matrix.Scale((float)(coordTrans.ScaleX), (float)(coordTrans.ScaleY));

                return matrix;
            }
        }

        /// <summary>
        /// Valid only during DrawAll, which sets it to the area being drawn and clears it
        /// afterwards.
        /// </summary>
        public virtual BBox2 ClipBox {
            get { return clipBox; }
            internal set { clipBox = value; }
        }

        /// <summary>
        /// Null when the view manager is not a 2D one or is gone, which the methods above check
        /// before use.
        /// </summary>
        public ViewMan2D ViewMan2D {
            get {
                return viewMan as ViewMan2D;
            }
        }

        /// <summary>
        /// Passes through to coordTrans; the setting changes the zoom limits shared by all
        /// CoordTrans values.
        /// </summary>
        public bool ZoomThresholdPermissive {
            get {
                return coordTrans.ZoomThresholdPermissive;
            }
            set {
                coordTrans.ZoomThresholdPermissive = value;
            }
        }

        /// <summary>
        /// The control that hosts the drawing: the hosting control of a ClosableForm2D, otherwise
        /// the view itself if it is a control.
        /// </summary>
        public virtual Control ViewControl {
            get {
                ClosableForm2D form2D = view as ClosableForm2D;
                if (form2D != null) {
                    return form2D.HostingControl;
                }

                // use the original function to access the view form
                return view as Control;
            }
        }

        /// <summary>
        /// Replaces the whole transformation with a copy of the given value.
        /// </summary>
        public void InitViewMap(CoordTrans coordTrans) {
            this.coordTrans = coordTrans;
        }

        /// <summary>
        /// Pixel y grows downward, so the bottom-left pixel gives the minimum and the top-right
        /// pixel the maximum in view manager coordinates.
        /// </summary>
        public virtual void ViewPortViewManC(out Vector2 min, out Vector2 max) {
            Rectangle clientRect = viewForm.ClientRectangle;
            min = DCtoViewManC(new Point(clientRect.Left, clientRect.Bottom));
            max = DCtoViewManC(new Point(clientRect.Right, clientRect.Top));
        }

        /// <summary>
        /// Copies the back buffer to the screen. Without a Graphics, one is created on the form and
        /// disposed again here.
        /// </summary>
        public virtual void Repaint(System.Drawing.Graphics graphics) {
            if (backBuffer == null) {
                return;
            }

            bool createdGraphics = false;
            if (graphics == null) {
                graphics = viewForm.CreateGraphics();
                createdGraphics = true;
            }

            // draw backBuffer
            graphics.DrawImageUnscaled(backBuffer, 0, 0);

            // destroy graphics if created inside function
            if (createdGraphics) {
                graphics.Dispose();
            }
        }

        /// <summary>
        /// Turns a view manager rectangle into pixels and invalidates it together with child
        /// controls.
        /// </summary>
        public virtual void InvalidateRect(BBox2 invalidationRect, bool invalidateChildren, bool immediateUpdate) {
            Control control = ViewControl;
            if (control != null) {
                Point min = ViewManCtoDC(invalidationRect.min);
                Point max = ViewManCtoDC(invalidationRect.max);

                Point topLeft = new Point(Math.Min(min.X, max.X), Math.Min(min.Y, max.Y));
                Size size = new Size(Math.Abs(min.X - max.X), Math.Abs(min.Y - max.Y));

                // The rectangle grows by one pixel on each side so rounded edges are still
                // repainted: 10..20 becomes 9..22.
                topLeft.X -= 1;
                topLeft.Y -= 1;
                size.Width += 2;
                size.Height += 2;

                Rectangle rectInvalidate = new Rectangle(topLeft, size);
                control.Invalidate(rectInvalidate, true);
                if (immediateUpdate) {
                    control.Update();
                }
            }
        }

        /// <summary>
        /// Nothing is drawn pale while printing.
        /// </summary>
        public bool IsPale(BaseObject baseObject) {
            if (Application.IsPrinting) {
                return false;
            }

            return baseObject.IsPale(this);
        }

        /// <summary>
        /// Creates a scaled pen from given line properties using the current foil scale.
        /// </summary>
        /// <param name="lineProps">Line properties.</param>
        /// <param name="graphics">The graphics device.</param>
        public Pen CreateScaledPen(LineProperties lineProps, System.Drawing.Graphics graphics) {
            // A null line property throws; otherwise its own color is used.
            if (lineProps == null) {
                throw new BaseArgumentNullException("lineProps");
            }

            return CreateScaledPen(lineProps, graphics, lineProps.LineColor);
        }

        /// <summary>
        /// Builds the pen for a line. Printing uses the property's own pen; with line widths hidden
        /// a hairline pen is used; otherwise the width is scaled by the zoom and the view manager's
        /// Scale.
        /// </summary>
        public Pen CreateScaledPen(LineProperties lineProps, System.Drawing.Graphics graphics, Color lineColor, ViewMap2D viewMap = null) {
            if (lineProps == null) {
                throw new BaseArgumentNullException("lineProps");
            }

            // Printer pens come from the line properties directly, without screen scaling.
            if (Application.IsPrinting) {
                return lineProps.CreatePen(graphics);
            }

            Pen pen;
            // The hairline pen is returned at once unless the user pen style has a fixed length.
            if (!Application.Settings.Common.ShowLineWidth) {
                // Use hairline pens without scaling
                pen = lineProps.CreateHairlinePen(lineColor);
                if (lineProps.UserPenstyle == null || !lineProps.UserPenstyle.FixedLength) {
                    return pen;
                }
            }

            float width = 0;

            // Calculate width from foil scale factor
            double scale = ((ViewMan2D)viewMan).Scale;

            // The larger absolute pixel scale is used, since scaleY is negative.
            double pixScale = Util.Max(Util.Abs(coordTrans.ScaleX), Util.Abs(coordTrans.ScaleY));
            float lineWidth = lineProps.Width;

            // Widths up to 0.01 are passed on unscaled.
            if (lineWidth <= 0.01) {
                pen = lineProps.GetPen(graphics, lineWidth, lineColor);
            }
            else {
                // The width is lineWidth times the pixel scale, divided by 3937.0078740157483,
                // times the view manager Scale.
                width = (float)(lineWidth * pixScale / 3937.0078740157483 * scale);
                pen = lineProps.GetPen(graphics, width, lineColor);
            }

            // A user pattern whose length is not fixed replaces the pen's dash pattern.
            if (lineProps.UserPenstyle != null
                 && !lineProps.UserPenstyle.FixedLength && lineProps.UserPenstyle.UserLinePattern != null)
            // only user line patterns have to be scaled
            {
                pen.DashPattern = lineProps.UserPenstyle.UserLinePattern;
            }

            return pen;
        }

        /// <summary>
        /// Draws with the clip rectangle test enabled.
        /// </summary>
        public virtual void DrawAll(System.Drawing.Graphics graphics, Rectangle clipRect) {
            DrawAll(graphics, clipRect, true);
        }

        /// <summary>
        /// Draws all 2D objects whose drawings reach the pixel rectangle. Each object list goes
        /// into one group by state, checked in the order selected, pale, highlighted, normal; the
        /// groups are then drawn pale, normal, highlighted, selected, so selected objects end up on
        /// top.
        /// </summary>
        public virtual void DrawAll(System.Drawing.Graphics graphics, Rectangle clipRect, bool intersectionTest) {
            try {
                if (graphics == null) {
                    return;
                }

                if (clipRect.IsEmpty) {
                    return; // no need to redraw!
                }

                if (view == null || view.Document == null || view.Document.IsDisposed) {
                    return; // no need to redraw closing document!
                }

                // The clip rectangle in view manager coordinates is available through ClipBox
                // while the objects draw.
                this.clipBox = new BBox2 (DCtoViewManC (new Point (clipRect.Left, clipRect.Top)), 
                    DCtoViewManC (new Point (clipRect.Right, clipRect.Bottom)));

                V2DObjectListCollList paleList = new V2DObjectListCollList();
                V2DObjectListCollList normalList = new V2DObjectListCollList();
                V2DObjectListCollList loadedList = new V2DObjectListCollList();
                V2DObjectListCollList highlightedList = new V2DObjectListCollList();

                // Each base object's 2D object list is sorted as a unit, so all its parts share
                // one group.
                foreach (BaseObjectV2DObjectListPair pair in ViewMan2D.ObjectV2DDictionary) {
                    BaseObject baseObject = pair.Key;
                    V2DObjectList objectList = pair.Value;
                    // Infinite lists skip the clip test because they have no finite bounds.
                    if (objectList.IsInfinite) {
                        if (baseObject.IsSelected && !Application.IsPrinting) {
                            loadedList.Add(objectList);
                        }
                        else if (IsPale(baseObject)) {
                            paleList.Add(objectList);
                        }
                        else if (baseObject.IsHighlighted && !Application.IsPrinting) {
                            highlightedList.Add(objectList);
                        }
                        else {
                            normalList.Add(objectList);
                        }
                    }
                    else {
                        bool doDraw = true;
                        // Finite lists are culled against the clip rectangle except when printing
                        // or when the test is turned off.
                        if (!Application.IsPrinting && intersectionTest) {
                            V2DBoundingBox drawingRect = objectList.GetDrawingRect(ViewMan2D, this);
                            doDraw = IsInClipRect(clipRect, drawingRect);
                        }
                        if (doDraw) {
                            if (baseObject.IsSelected && !Application.IsPrinting) {
                                loadedList.Add(objectList);
                            }
                            else if (IsPale(baseObject)) {
                                paleList.Add(objectList);
                            }
                            else if (baseObject.IsHighlighted && !Application.IsPrinting) {
                                highlightedList.Add(objectList);
                            }
                            else {
                                normalList.Add(objectList);
                            }
                        }
                    }
                }

				// Pale objects are drawn first so everything else covers them.
				if(paleList.Count > 0) {
					foreach(V2DObjectList collItem in paleList) {
						foreach(V2DObject itemob in collItem) {
							try {
								// Each object's drawing errors are swallowed so one bad object
								// does not stop the rest.
								itemob.Draw(this, graphics, V2DObjectDrawingFlags.Pale);
							}
							catch(Exception) {
							}
						}
					}
				}
				if(normalList.Count > 0) {
					foreach(V2DObjectList collItem in normalList) {
						foreach(V2DObject itemob in collItem) {
							try {
								itemob.Draw(this, graphics, V2DObjectDrawingFlags.None);
							}
							catch(Exception) {
							}
						}
					}
				}

				if(highlightedList.Count > 0) {
					foreach(V2DObjectList collItem in highlightedList) {
						foreach(V2DObject itemob in collItem) {
							try {
								itemob.Draw(this, graphics, V2DObjectDrawingFlags.Highlighted);
							}
							catch(Exception) {
							}
						}
					}
				}

				// Selected objects are drawn with their selection look and the hook handles
				// follow; hooks are drawn only when something selected was drawn.
				if(loadedList.Count > 0) {
					foreach(V2DObjectList collItem in loadedList) {
						foreach(V2DObject itemob in collItem) {
							try {
								itemob.DrawSelected(this, graphics);
							}
							catch(Exception) {
							}
						}
					}
					DrawHooks(graphics);
				}

				paleList.Clear();
				normalList.Clear();
				highlightedList.Clear();
				loadedList.Clear();
			}
			finally {
				// Cleared in every case, so ClipBox is null outside a draw.
				clipBox = null;
			}
		}

        /// <summary>
        /// Both conversions use the current coordTrans, which printing and image export swap
        /// temporarily.
        /// </summary>
        public virtual Vector2 DCtoViewManC(Point pixPoint) {
            return coordTrans.DCtoViewManC(pixPoint);
        }

        public virtual Point ViewManCtoDC(Vector2 viewManCPoint) {
            return coordTrans.ViewManCtoDC(viewManCPoint);
        }

        /// <summary>
        /// Draws the current viewport into the image on a white background. A null image or a
        /// zero-sized image throws; any failure during drawing returns false.
        /// </summary>
        public virtual bool DrawAllToImage(Image image) {
            if (image == null) {
                throw new BaseArgumentNullException("image");
            }

            if (image.Width == 0 || image.Height == 0) {
                throw new BaseInvalidOperationException("invalid image size");
            }

            bool result = true;
            // The screen transformation is kept and restored in finally, whatever happens while
            // drawing.
            CoordTrans oldCoordTrans = coordTrans;
            try {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image)) {
                    graphics.PageUnit = GraphicsUnit.Pixel;

                    Rectangle displayRect = new Rectangle(0, 0, image.Width, image.Height);

                    Vector2 min, max;
                    // The viewport is read while coordTrans is still the screen one.
                    ViewPortViewManC(out min, out max);

                    // Construct fits the viewport into the image with one scale, so an image with
                    // a different aspect ratio gets the viewport centered.
                    CoordTrans newVm = new CoordTrans(
                        displayRect,
                        new Vector3(min),
                        new Vector3(max));

                    coordTrans = newVm; // temporarily use the image transformation

                    graphics.FillRectangle(Brushes.White, displayRect);
                    DrawAll(graphics, displayRect);
                }
            }
            catch {
                // Any exception while drawing leaves result false.
                result = false;
            }
            finally {
                coordTrans = oldCoordTrans; // restore the view transformation
            }
            return result;
        }

        /// <summary>
        /// Registers hook handles for an object whose points can be moved, inserted or deleted, if
        /// its reshape plane fits the view. An existing entry for the object is kept.
        /// </summary>
        public virtual void ShowHooks(BaseObject hookObject) {
            IReshapeable reshapeable = hookObject as IReshapeable;
            if (reshapeable == null) {
                return;
            }

            // Objects that allow none of the three point modifications get no hooks.
            if (!reshapeable.IsModifiableBy(ReshapeModifications.PointTranslation)
            && !reshapeable.IsModifiableBy(ReshapeModifications.PointInsertion)
            && !reshapeable.IsModifiableBy(ReshapeModifications.PointDeletion)) {
                return;
            }

            IGeo3D geometry = reshapeable.GeometricData;
            if (geometry == null) {
                return;
            }

            // Without a reshape plane the plane check is skipped.
            Plane reshapePlane = reshapeable.ReshapePlane;
            if (reshapePlane != null) {
                Plane workingPlane = ViewMan2D.ViewPlane;
                bool countPlaneIsEqual = workingPlane.Normal.NearEqual(reshapePlane.Normal)
                    || workingPlane.Normal.NearEqual(reshapePlane.Normal.Inverted());
                // In a view looking along Z, objects with CompatiblePlane are rejected only when
                // their plane is nearly perpendicular to the view. Elsewhere the planes must be
                // parallel, in either orientation.
                if (reshapeable.IsModifiableBy(ReshapeModifications.CompatiblePlane)
                && workingPlane.Normal.NearEqual(Vector3.unitZ)) {
                    if (!countPlaneIsEqual) {
                        double vP = workingPlane.Normal.DotProduct(reshapePlane.Normal);
                        // A dot product between -0.15 and 0.15 means nearly perpendicular; 0.1,
                        // for example, rejects the object.
                        bool itlPlane = vP > -0.15 && vP < 0.15;
                        if (itlPlane) {
                            return;
                        }

                    }
                }
                else {
                    if (!countPlaneIsEqual) {
                        return;
                    }
                }
            }

            // The hook information is built before the check, and only the first entry for an
            // object is stored.
            HookInformation hookInformation = new HookInformation(this, hookObject, geometry);
            if (!objHookInfos.ContainsKey(hookObject)) {
                objHookInfos.Add(hookObject, hookInformation);
            }
        }

        /// <summary>
        /// Removes an object's hooks; non-reshapeable objects and an empty table are ignored.
        /// </summary>
        public virtual void HideHooks(BaseObject hookObject) {
            if (hookObject == null || !(hookObject is IReshapeable)) {
                return;
            }

            if (objHookInfos == null || objHookInfos.Count < 1) {
                return;
            }

            objHookInfos.Remove(hookObject);
        }

        /// <summary>
        /// Removes all hooks and lets the view manager update each affected object. The view
        /// manager is disabled meanwhile, and re-enabled afterwards only if this call disabled it.
        /// </summary>
        public virtual void ClearAllHooks() {
            if (objHookInfos != null && objHookInfos.Count > 0) {
                bool disabled = false;
                try {
                    // Disable returns whether it changed the state, so a manager that was already
                    // disabled stays disabled.
                    disabled = ViewMan2D.Disable(true);
                    // The collection is modified in the loop, so iterate over a copy
                    List<BaseObject> h = new List<BaseObject>();
                    // The keys are copied because the loop below removes entries from the
                    // dictionary.
                    foreach (BaseObject bo in objHookInfos.Keys) {
                        h.Add(bo);
                    }
                    foreach (BaseObject bo in h) {
                        if (bo != null) {
                            objHookInfos.Remove(bo);
                            // Removed before the update, so the object is updated without its
                            // hooks.
                            ViewMan2D.UpdateObjectState(bo);
                        }
                    }

                    objHookInfos.Clear();
                    h.Clear();
                }
                finally {
                    if (disabled) {
                        ViewMan2D.Enable(true);
                    }
                }
            }
        }

        /// <summary>
        /// Fills a square of HookSize pixels around each hook point in the hook color.
        /// </summary>
        public virtual void DrawHooks(System.Drawing.Graphics graphics) {
            int hookSize = Application.Settings.Selection.HookSize;
            if (graphics == null) {
                return;
            }

            if (objHookInfos == null || objHookInfos.Count < 1) {
                return;
            }

            using (SolidBrush brush = new SolidBrush(Application.Settings.Selection.HookColor)) {
                foreach (HookInformation hookInfo in objHookInfos.Values) {
                    if (hookInfo != null && hookInfo.HookPoints2D != null) {
                        foreach (Vector2 point2D in hookInfo.HookPoints2D) {
                            Point point = ViewManCtoDC(point2D);

                            // The square starts half its size before the point; with HookSize 7
                            // the integer half is 3 and the square covers x - 3 to x + 3.
                            graphics.FillRectangle(brush, point.X - hookSize / 2, point.Y - hookSize / 2, hookSize, hookSize);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Widens an object's drawing bounds so repaints also cover its hook squares; objects
        /// without hooks are left unchanged.
        /// </summary>
        public virtual void AdjustToHooks(BaseObject baseObject, V2DBoundingBox drawingBounds) {
            if (baseObject == null || !objHookInfos.ContainsKey(baseObject)) {
                return;
            }

            HookInformation hookInfo = objHookInfos[baseObject];
            if (Equals(hookInfo, null)) {
                return;
            }

            // The bounds first take in all hook points.
            drawingBounds.AddBounds(hookInfo.HookPoints2D.GetBBox());

            // Half the hook size in pixels, converted to view manager units, is added on each
            // side, which covers half a square around points on the border.
            Vector2 vOC = DCtoViewManC(new Point(0, 0));
            Vector2 oc = DCtoViewManC(new Point(Application.Settings.Selection.HookSize, 0));
            double radius = 0.5 * vOC.GetDistanceTo(oc);
            Vector2 radiusVect = new Vector2(radius, radius);

            drawingBounds.min.x -= radiusVect.x;
            drawingBounds.min.y -= radiusVect.y;
            drawingBounds.max.x += radiusVect.x;
            drawingBounds.max.y += radiusVect.y;
        }

        /// <summary>
        /// Returns the first hook point within half the hook size of the view manager point, with
        /// its hook information and index. Points are checked in dictionary order; a null point or
        /// an empty table gives false with index -1.
        /// </summary>
        public virtual bool HookHitTest(Vector2 point, out HookInformation hookInformation, out int index) {
            hookInformation = null;
            index = -1;

            if (point == null) {
                return false;
            }

            if (objHookInfos == null || objHookInfos.Count < 1) {
                return false;
            }

            Vector2 vOC = DCtoViewManC(new Point(0, 0));
            Vector2 oc = DCtoViewManC(new Point(Application.Settings.Selection.HookSize, 0));
            double radius = 0.5 * vOC.GetDistanceTo(oc);

            // The first point within the radius wins, even if another hook is closer.
            foreach (HookInformation tmp in objHookInfos.Values) {
                if (tmp.HookPoints2D != null) {
                    for (int i = 0; i < tmp.HookPoints2D.Count; ++i) {
                        double dist = tmp.HookPoints2D[i].GetDistanceTo(point);
                        if (dist <= radius) {
                            hookInformation = tmp;
                            index = i;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #region > IGroundViewMap2D

        /// <summary>
        /// Converts a world point to a 2D view manager point.
        /// </summary>
        internal virtual Vector2 Pnt3_to_Pnt2(Vector3 point) {
            // World to view manager coordinates; z is dropped.
            Vector3 wvm = ViewMan2D.WCtoViewManC(point);
            return new Vector2(wvm.x, wvm.y);
        }

        /// <summary>
        /// Converts a 2D view manager point to a world point.
        /// </summary>
        internal virtual Vector3 Pnt2_to_Pnt3(Vector2 point) {
            // The 2D point gets z = 0 before it is converted to world coordinates.
            Vector3 vvm = new Vector3(point.x, point.y, 0);
            return ViewMan2D.ViewManCtoWC(vvm);
        }

        /// <summary>
        /// Converts a 2D view manager polygon to a world polygon.
        /// </summary>
        internal virtual Poly3 Poly2_to_Poly3(Poly2 point) {
            // Each point is converted on its own; the point count and the closed flag are taken
            // from the source.
            Poly3 poly = new Poly3(point.PointCount, point.Closed);
            foreach (Vector2 vector in point.Points) {
                poly.Points.Add(Pnt2_to_Pnt3(vector));
            }
            return poly;
        }
        #endregion < IGroundViewMap2D

        /// <summary>
        /// Tests whether an object's drawing bounds, in pixels and widened by one pixel, overlap
        /// the clip rectangle. An empty clip or null bounds give false.
        /// </summary>
        internal bool IsInClipRect(Rectangle clipRect, V2DBoundingBox drawingBounds) {
            if (clipRect.IsEmpty) {
                return false;
            }

            if (drawingBounds == null) {
                return false;
            }

            Point min = ViewManCtoDC(drawingBounds.min);
            Point max = ViewManCtoDC(drawingBounds.max);

            Point topLeft = new Point(Math.Min(min.X, max.X), Math.Min(min.Y, max.Y));
            Point bottomRight = new Point(Math.Max(min.X, max.X), Math.Max(min.Y, max.Y));

            // The corners are widened by one pixel but clamped to the form, so they stay between 0
            // and the form width and height.
            if (topLeft.X > 0) {
                topLeft.X -= 1;
            }
            else {
                topLeft.X = 0;
            }

            if (topLeft.Y > 0) {
                topLeft.Y -= 1;
            }
            else {
                topLeft.Y = 0;
            }

            // The form's outer Width and Height are used as the upper limits.
            if (bottomRight.X < viewForm.Width) {
                bottomRight.X += 1;
            }
            else {
                bottomRight.X = viewForm.Width;
            }

            if (bottomRight.Y < viewForm.Height) {
                bottomRight.Y += 1;
            }
            else {
                bottomRight.Y = viewForm.Height;
            }

            // Any overlap of the widened box with the clip rectangle counts as visible.
            if (clipRect.IntersectsWith(new Rectangle(topLeft, new Size(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y)))) {
                return true;
            }

            return false;
        }

        private Line3List GetSnapableLinesFromSnapGeo(IGeo3D item, SnapDirection directionX, Vector3 point) {
            Poly3 poly = item as Poly3;
            Line3 l = item as Line3;
            if (poly == null && l == null) {
                return null;
            }

            Vector3 maxX = poly != null 
                ? poly.GetPointMax(Util.AxisType.X) 
                : l.p1.x > l.p2.x ? l.p1 : l.p2;
            Vector3 maxY = poly != null 
                ? poly.GetPointMax(Util.AxisType.Y) 
                : l.p1.y > l.p2.y ? l.p1 : l.p2;

            Line3List sp0;
            if (poly == null) {
                sp0 = new Line3List();
                sp0.Add(l);
            }
            else {
                sp0 = poly.GetEdges();
            }

            Vector3 hv = null;
            switch (directionX) {
                case SnapDirection.Top:
                case SnapDirection.Bottom:
                    hv = new Vector3(Vector3.unitX);
                    break;
                default:
                    hv = new Vector3(Vector2.unitY);
                    break;
            }

            double minLength = double.MaxValue;
            int breakIndex = -1;
            Vector3 candidateHint;
            Line3 nl;
            for (int j = 0; j < sp0.Count; ++j) {
                Line3 auxLine = sp0[j];
                Vector3 myAuxLineDirection = auxLine.GetDirection(true);

                if (auxLine.Length < 1e-5) {
                    continue;
                }

                if (!myAuxLineDirection.NearEqual(hv) && !myAuxLineDirection.NearEqual(-hv)) {
                    continue;
                }

                double tmp = auxLine.PerpendicularPoint(point).GetDistanceTo(point);
                if (minLength <= tmp) {
                    continue;
                }

                breakIndex = j;
                minLength = tmp;
            }

            if (breakIndex < 0) {
                return null;
            }

            if (point.GetDistanceTo(sp0[breakIndex].p1) > point.GetDistanceTo(sp0[breakIndex].p2)) {
                candidateHint = sp0[breakIndex].p2;
            }
            else {
                candidateHint = sp0[breakIndex].p1;
            }

            l = null; // reuse l for the adjacent edge
            for (int j = 0; j < sp0.Count; ++j) {
                if (j == breakIndex) {
                    continue;
                }

                if (candidateHint.NearEqual(sp0[j].p1) || candidateHint.NearEqual(sp0[j].p2)) {
                    l = sp0[j];
                    break;
                }
            }

            switch (directionX) {
                case SnapDirection.Left:
                case SnapDirection.Right:
                    nl = new Line3(new Vector3(sp0[breakIndex].p1.x, maxY.y, 0.0), new Vector3(sp0[breakIndex].p1.x, point.y, 0.0));
                    if (nl.Length < 1e-5) {
                        return null;
                    }

                    nl.Extend(0, sp0.GetBBox().Width);
                    break;
                default:
                    nl = new Line3(new Vector3(maxX.x, sp0[breakIndex].p1.y, 0.0), new Vector3(point.x, sp0[breakIndex].p1.y, 0.0));
                    if (nl.Length < 1e-5) {
                        return null;
                    }

                    nl.Extend(0.0, sp0.GetBBox().Depth);
                    break;
            }
            
            Line3List restricted = new Line3List();
            restricted.Add(nl);
            restricted.Add(l);

            return restricted;
        }

        /// <summary>
        /// Orders the help line's endpoints along the axis given by its normal axis and stretches
        /// the line so the outline's minimum on that axis lies within it.
        /// </summary>
        private void AdjustHelpLine(Vector3 bboxMin, Line3 helpLine) {
            if (helpLine.Length > 1e-5) {
                // For X the endpoints are sorted by x and stretched to bboxMin.x; a line from x 10
                // to 4 becomes 4 to 10, and with bboxMin.x 12 it ends at 12.
                if (helpLine.GetDirection().GetNormalAxis() == Util.AxisType.X) {
                    if (helpLine.p1.x > helpLine.p2.x) {
                        helpLine.SwapPoints();
                    }
                    if (bboxMin.x > helpLine.p2.x) {
                        helpLine.p2.x = bboxMin.x;
                    }
                    if (bboxMin.x < helpLine.p1.x) {
                        helpLine.p1.x = bboxMin.x;
                    }
                }
                else {
                    if (helpLine.p1.y > helpLine.p2.y) {
                        helpLine.SwapPoints();
                    }
                    if (bboxMin.y > helpLine.p2.y) {
                        helpLine.p2.y = bboxMin.y;
                    }
                    if (bboxMin.y < helpLine.p1.y) {
                        helpLine.p1.y = bboxMin.y;
                    }
                }
            }
        }

        /// <summary>
        /// Stops a running render thread: the worker is asked to stop, then waited for up to
        /// RenderAbortTimeOut, then aborted if still running. The reference is cleared so the next
        /// call does nothing.
        /// </summary>
        private void RenderStop() {
            if (eventRenderThread != null && eventRenderThread.IsAlive) {
                eventRenderStop.RequestStop();
                eventRenderThread.Join(RenderAbortTimeOut);
                if (eventRenderThread.IsAlive) {
                    eventRenderThread.Abort();
                }
                eventRenderThread = null;
            }
        }

        /// <summary>
        /// Serializable scale and offset between view manager coordinates and pixels: pixel x = x *
        /// scaleX + offsetX and pixel y = y * scaleY + offsetY. scaleY is the negative of scaleX
        /// after Construct, so view manager y grows upward on screen.
        /// </summary>
        [Serializable]
        public struct CoordTrans : ISerializable {
            private double scaleX;
            private double scaleY;
            private double offsetX;
            private double offsetY;
            private bool zoomThresholdPermissive;

            /// <summary>
            /// The default value, with every field zero.
            /// </summary>
            public static readonly ViewMap2D.CoordTrans Empty;

            /// <summary>
            /// Zoom limits on the absolute scale. The permissive pair lowers only the minimum; the
            /// maximum is the same in both pairs.
            /// </summary>
            private const double zoomThresholdMinNormal = 0.1;
            private const double zoomThresholdMaxNormal = 100000.0;
            private const double zoomThresholdMinPermissive = 1e-06;
            private const double zoomThresholdMaxPermissive = 100000.0;

            /// <summary>
            /// The active limits are static, so they are shared by every CoordTrans and change
            /// whenever ZoomThresholdPermissive is set on any of them.
            /// </summary>
            private static double zoomThresholdMin = 0.1;
            private static double zoomThresholdMax = 100000.0;

            /// <summary>
            /// Starts from the identity with y flipped and then fits the box into the rectangle.
            /// </summary>
            public CoordTrans(Rectangle viewRect, Vector3 ocMin, Vector3 ocMax) {
                scaleX = 1.0;
                scaleY = -1.0;
                offsetX = 0.0;
                offsetY = 0.0;
                zoomThresholdPermissive = false;
                Construct(viewRect, ocMin, ocMax);
            }

            /// <summary>
            /// Restores only the scales and offsets; the permissive flag is not serialized and
            /// starts as false.
            /// </summary>
            public CoordTrans(SerializationInfo info, StreamingContext context) {
                offsetX = (double)info.GetValue("OffsetX", typeof(double));
                offsetY = (double)info.GetValue("OffsetY", typeof(double));
                scaleX = (double)info.GetValue("ScaleX", typeof(double));
                scaleY = (double)info.GetValue("ScaleY", typeof(double));
                zoomThresholdPermissive = false;

                // reset invalid values
                if (double.IsNaN(offsetX) || double.IsNaN(offsetY) || double.IsNaN(scaleX) || double.IsNaN(scaleY)) {
                    // Any NaN value resets all four to the identity with y flipped.
                    offsetX = 0.0;
                    offsetY = 0.0;
                    scaleX = 1.0;
                    scaleY = -1.0;
                }
            }

            /// <summary>
            /// Picks one scale that fits the whole box into the rectangle and centers it. For 800 x
            /// 600 pixels and a box from (0,0) to (100,50), the scale is 8, offsetX is 0 and
            /// offsetY is 500, so (0,0) maps to (0,500) and (100,50) to (800,100).
            /// </summary>
            public void Construct(Rectangle viewRect, Vector3 ocMin, Vector3 ocMax) {
                double viewWidth = viewRect.Width;
                double viewHeight = viewRect.Height;
                double ocWidth = Util.Abs(ocMax.x - ocMin.x);
                double ocHeight = Util.Abs(ocMax.y - ocMin.y);

                // The width scale is used unless the box would then be too tall, in which case the
                // height decides.
                double scale = viewWidth / ocWidth;
                if (scale * ocHeight > viewHeight) {
                    scale = viewHeight / ocHeight;
                }

                double ocCenterX = ocMin.x + 0.5 * (ocMax.x - ocMin.x);
                double ocCenterY = ocMin.y + 0.5 * (ocMax.y - ocMin.y);
                double viewCenterX = viewRect.Width / 2.0;
                double viewCenterY = viewRect.Height / 2.0;

                scaleX = scale;
                scaleY = -scale;
                // The offsets put the box center on the rectangle center: x uses -center * scale
                // and y uses +center * scale because of the flipped axis.
                offsetX = -ocCenterX * scale + viewCenterX;
                offsetY = ocCenterY * scale + viewCenterY;
            }

            /// <summary>
            /// Scales by zoomFactor around the view manager point at the rectangle center. Returns
            /// false with no change, after a beep, when either absolute scale would leave the
            /// active limits.
            /// </summary>
            public bool ZoomFactor(double zoomFactor, Rectangle viewRect) {
                // The center is taken before scaling so it can stay at the center afterwards.
                Vector2 center = DCtoViewManC(new Vector2(viewRect.Width / 2.0, viewRect.Height / 2.0));

                if (double.IsNaN(scaleX)) {
                    scaleX = 1.0;
                }
                if (double.IsNaN(scaleY)) {
                    scaleY = 1.0;
                }

                // With the normal limits, scale 0.15 and factor 0.5 give 0.075, which is below 0.1
                // and refused.
                if (Util.Abs(scaleX * zoomFactor) < zoomThresholdMin
                    || Util.Abs(scaleY * zoomFactor) < zoomThresholdMin
                    || Util.Abs(scaleX * zoomFactor) > zoomThresholdMax
                    || Util.Abs(scaleY * zoomFactor) > zoomThresholdMax) {
                    CyUtil.Win32.User32Api.MessageBeep(48); // exclamation sound
                    return false;
                }

                scaleX *= zoomFactor;
                scaleY *= zoomFactor;
                // The offsets are recomputed so the old center maps to the middle again: x *
                // scaleX + offsetX = width / 2, and likewise for y with the negative scale.
                offsetX = -center.x * scaleX + viewRect.Width / 2.0;
                offsetY = center.y * -scaleY + viewRect.Height / 2.0;
                return true;
            }

            /// <summary>
            /// A positive step lowers the offset, so the content moves left or up by that many
            /// pixels.
            /// </summary>
            public void PanStepX(int panStep) {
                offsetX -= panStep;
            }

            public void PanStepY(int panStep) {
                offsetY -= panStep;
            }

            /// <summary>
            /// The inverse of ViewManCtoDC, x = (pixel - offset) / scale. With scale 8 and offsets
            /// (0, 500), pixel (400, 300) gives (50, 25).
            /// </summary>
            public Vector2 DCtoViewManC(Point pixPoint) {
                double invScaleX = 1.0 / scaleX;
                double invScaleY = 1.0 / scaleY;
                double x = pixPoint.X * invScaleX + -invScaleX * offsetX;
                double y = pixPoint.Y * invScaleY + -invScaleY * offsetY;
                return new Vector2(x, y);
            }

            public Vector2 DCtoViewManC(Vector2 pixPoint) {
                double invScaleX = 1.0 / scaleX;
                double invScaleY = 1.0 / scaleY;
                return new Vector2(pixPoint.x * invScaleX + -invScaleX * offsetX, pixPoint.y * invScaleY + -invScaleY * offsetY);
            }

            /// <summary>
            /// Maps a view manager point to a rounded pixel.
            /// </summary>
            public Point ViewManCtoDC(Vector2 ocPoint) {
                double x = ocPoint.x * scaleX + offsetX;
                double y = ocPoint.y * scaleY + offsetY;
                // Both coordinates are clamped to the range -16384 to 16384.
                return new Point(Util.Clamp(Util.RoundToInt(x), -16384, 16384), Util.Clamp(Util.RoundToInt(y), -16384, 16384));
            }

            /// <summary>
            /// Stores the same four values the serialization constructor reads back.
            /// </summary>
            public void GetObjectData(SerializationInfo info, StreamingContext context) {
                info.AddValue("OffsetX", offsetX);
                info.AddValue("OffsetY", offsetY);
                info.AddValue("ScaleX", scaleX);
                info.AddValue("ScaleY", scaleY);
            }

            public double ScaleX {
                get { return scaleX; }
            }

            public double ScaleY {
                get { return scaleY; }
            }

            public double OffsetX {
                get { return offsetX; }
            }

            public double OffsetY {
                get { return offsetY; }
            }

            /// <summary>
            /// Setting the flag also switches the static limits used by every CoordTrans.
            /// </summary>
            public bool ZoomThresholdPermissive {
                get {
                    return zoomThresholdPermissive;
                }
                set {
                    zoomThresholdPermissive = value;
                    if (zoomThresholdPermissive) {
                        zoomThresholdMin = zoomThresholdMinPermissive;
                        zoomThresholdMax = zoomThresholdMaxPermissive;
                        return;
                    }
                    zoomThresholdMin = zoomThresholdMinNormal;
                    zoomThresholdMax = zoomThresholdMaxNormal;
                }
            }
        }
    }
}
