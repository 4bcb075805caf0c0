/*
 * Runs an interactive 3D view of a document. It owns a scene graph, a renderer created under the
 * name RendererGL, a camera and five internal lights, and it turns window events into camera
 * motion, snapping, picking, selection and reshape tools. Mouse and key input goes first to the
 * top tool on the ToolStack, unless that tool processes no mouse events or Alt is held. Otherwise
 * a left drag rotates or pans, a right drag zooms or pans, and a click selects an object or starts
 * a reshape tool on a hook box. Hook boxes are recorded in hookInfoList, and the raytracing and
 * walkthrough flags make painting and most input handlers return early. InitViewMap must run
 * before visibility changes attach or detach the renderer, and OnClosed disposes the renderer and
 * the scene graph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using Brivelin.CyCore;
using Brivelin.CyCore.Display;
using Brivelin.CyCore.Graphics2D;
using Brivelin.CyCore.Graphics3D;
using Brivelin.CyCore.Resources;
using Brivelin.CyCore.Settings;
using Brivelin.CyGUI;
using Brivelin.CyGUI.ControlValues;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Conversion;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.HiddenLine;
using Brivelin.CyUtil;
using Brivelin.CyUtil.IO;
using Brivelin.CyUtil.Reflection;
using Brivelin.CyUtil.STL;
using Brivelin.CyUtil.Win32;
using Brivelin.CyVisu;
using Brivelin.CyVisu.Collections;
using Brivelin.CyVisu.Public;

namespace Brivelin.CyCore
{
    /// <summary>
    /// Summary description for ViewMap3D.
    /// </summary>
    public class ViewMap3D : ViewMapGeo
    {
        #region [fields]

        // generell
        protected string backpicURL = string.Empty;
        /// <summary>
        /// Keys held during a walkthrough. OnKeyDown adds each key only once, OnKeyUp removes it,
        /// and the walkthrough loop reads the list every frame to build its movement vector.
        /// Walkthrough clears it on start.
        /// </summary>
        private readonly List<Keys> downKeys = new List<Keys>();
        /// <summary>
        /// Last mouse position seen in walkthrough mode. int.MaxValue means no position has been
        /// recorded yet, so the first move after start only seeds these values and produces zero
        /// motion.
        /// </summary>
        private int lastPosX = int.MaxValue, lastPosY = int.MaxValue;

        // common settings
        protected ISceneGraph world;
        /// <summary>
        /// Draws world through camera, and also does coordinate conversion, picking, snapping,
        /// panning and zooming for this view. It is null after OnClosed.
        /// </summary>
        protected IRenderer worldView;
        /// <summary>
        /// One ambient light and four directional lights, all added to the world in the
        /// constructor. ResetLights gives them their default values, and InternalLightsOn switches
        /// all five together.
        /// </summary>
        protected ILightNode lightA, light0, light1, light2, light3;
        protected ICameraNode camera;

        /// <summary>
        /// Set by InitViewMap. Until it is set, OnVisibleChanged neither attaches nor detaches the
        /// renderer.
        /// </summary>
        private bool init = false;
        /// <summary>
        /// True while Raytrace or SavePicture is rendering. Paint, mouse and key handlers return
        /// early while it is set. Once it is cleared, for example by Escape in OnKeyUp,
        /// R_ProgressAbort aborts the running render.
        /// </summary>
        protected bool raytracing = false;
        /// <summary>
        /// Record which mouse button started a navigation drag. mouseBothTrack is set when the
        /// second button is pressed during a drag, and it switches both kinds of drag to panning.
        /// </summary>
        protected bool mouseRightTrack = false;
        protected bool mouseLeftTrack = false;
        protected bool mouseBothTrack = false;
        /// <summary>
        /// Node last hit by SnapCursor, or null. OnMouseUp uses it to choose between starting a
        /// reshape tool, selecting an object or clearing the selection, and OnMouseMove takes its
        /// root as the object to drag.
        /// </summary>
        protected ISceneNode lastPickedObject = null;
        protected Vector3 lastPickedPosition = null;
        /// <summary>
        /// Root node of the object being dragged with the left button. It is cleared on left mouse
        /// up, and also when no selected object can be moved.
        /// </summary>
        protected ISceneNode draggedObject = null;

        /// <summary>
        /// True while the Walkthrough loop runs. Clearing it (Escape in OnKeyUp, closing or hiding
        /// the form) ends the loop on its next frame.
        /// </summary>
        protected bool walkthrough = false;
        /// <summary>
        /// Mouse motion collected by OnMouseMove and OnMouseWheel during a walkthrough. Each frame
        /// of the loop uses these values and then resets them to zero.
        /// </summary>
        private int recentHorzMotion = 0, recentVertMotion = 0, recentZoomMotion = 0;

        /// <summary>
        /// Template box node held in a static field, so it is shared across instances.
        /// CreateBoxedPointAt creates it on first use and clones it for every hook.
        /// </summary>
        private static ISceneNode sphereNode = null;
        private const int hookRadius = 100;
        /// <summary>
        /// Hooks currently shown, each with its point index, hook node GUID and owning object.
        /// ShowHooks appends entries; HideHooks removes the nodes and clears the list.
        /// </summary>
        private List<HookInformation> hookInfoList = new List<HookInformation>();

        #endregion

        #region [construction/destruction]
        /// <summary>
        /// Constructs a 3d-view.
        /// </summary>
        /// <param name="view">the parent view</param>
        /// <param name="viewMan">the view manager</param>
        public ViewMap3D(IView view, ViewManGeo viewMan)
            : base(view, viewMan)
        {
            // Each view gets its own scene graph and renderer. The renderer is not bound to a
            // window until AttachWorldViewToWindow runs.
            world = SceneManager.CreateSceneGraph();
            worldView = SceneManager.CreateRenderer("RendererGL");

            // create camera node
            camera = SceneManager.CreateCameraNode();
            // The camera and the lights keep IsInternal set while the view exists. OnClosed clears
            // this flag on each of them before the scene graph that holds them is disposed.
            camera.IsInternal = true;
            world.AddObject(camera);

            // set intensity for internal lighting to zero
            lightA = SceneManager.CreateAmbientLight();
            world.AddObject(lightA);

            light0 = SceneManager.CreateDirectionalLight();
            world.AddObject(light0);

            light1 = SceneManager.CreateDirectionalLight();
            world.AddObject(light1);

            light2 = SceneManager.CreateDirectionalLight();
            world.AddObject(light2);

            light3 = SceneManager.CreateDirectionalLight();
            world.AddObject(light3);

            // ResetLights dereferences all five lights, so it must come after they are created. It
            // runs before the application settings are applied to this view.
            this.ResetLights();

            // Application view, snap and sun-and-moon settings are applied once the scene, camera
            // and lights exist.
            Application.VisuSettings.View.ApplyToViewMap(this);
            Application.VisuSettings.Snap3d.ApplyToViewMap(this);
            Application.VisuSettings.SunAndMoon.ApplyToViewMap(this);

            // If the document has a north arrow, NorthArrow_Added is subscribed to it. OnClosed
            // unsubscribes the same handler from the arrow found at that time.
            BNorthArrow northArrow = BNorthArrow.FindNorthArrow(view.Document);
            if (northArrow != null)
                northArrow.DelegateAddToEvent(NorthArrow_Added);
        }
        #endregion

        #region [others]

        /// <summary>
        /// Initialises the view map.
        /// </summary>
        /// <param name="wcMin">the minimum world coordinate</param>
        /// <param name="wcMax">the maximum world coordinate</param>
        public override void InitViewMap(Vector3 wcMin, Vector3 wcMax)
        {
            // The world bounds are not used here. Binding the renderer to the window also fits the
            // scene and resets the camera, and setting init lets OnVisibleChanged attach and
            // detach from then on.
            AttachWorldViewToWindow();
            init = true;
        }

        /// <summary>
        /// Transforms device coordinates into world coordinates.
        /// </summary>
        /// <param name="pixPoint">the x/y-coordinates of the device coordinate</param>
        /// <returns>the calculated world coordinate</returns>
        public override Vector3 DCtoWC(Point pixPoint)
        {
            // Casts the view ray through the pixel and intersects it with the working plane; the
            // line passes through the ray origin and a point one direction length away. If there
            // is no intersection, the result is a new Vector3, not null.
            Ray ray = GetViewRay(pixPoint);
            Line3 line = new Line3(ray.origin, ray.origin + ray.direction);
            Vector3 p;
            if (WorkingPlane.Intersect(line, out p))
                return p;
            return new Vector3();
        }

        /// <summary>
        /// Transforms world coordinates into device coordinates.
        /// </summary>
        /// <param name="worldPoint">the x/y/z-coordinates of the world coordinate</param>
        /// <returns>the calculated device coordinate</returns>
        public override Point WCtoDC(Vector3 worldPoint)
        {
            Vector2 devPoint = worldView.WCtoDC(worldPoint);

            // Adding 0.5 before truncating rounds positive coordinates to the nearest pixel: 12.6
            // gives 13 and 12.4 gives 12. The result is clamped to minDC..maxDC, so points far
            // outside the view still give a bounded Point.
            Point result = new Point(Util.Clamp((int)(devPoint.x + 0.5), minDC, maxDC), Util.Clamp((int)(devPoint.y + 0.5), minDC, maxDC));

            return result;
        }

        /// <summary>
        /// Updates the 3d-view.
        /// </summary>
        /// <param name="reason">the reason for updating the view</param>
        /// <param name="viewMap">the 3d-view</param>
        public override void UpdateView(ViewUpdateReason reason, IViewMap viewMap)
        {
            // Nothing happens unless the view is a visible Form. InvalidateView forces a
            // synchronous repaint with Invalidate plus Update, so OnPaint renders at once. Every
            // other reason goes to the overload below with a temporary Graphics, which is disposed
            // afterwards.
            Form viewForm = View as Form;
            if ((viewForm == null) || (!viewForm.Visible)) return;

            if (reason == ViewUpdateReason.InvalidateView)
            {
                viewForm.Invalidate();
                viewForm.Update();
                return;
            }

            using (Graphics graphics = viewForm.CreateGraphics())
            {
                UpdateView(reason, viewMap, graphics);
            }
        }
        /// <summary>
        /// Cursor reasons are passed to the ToolStack with the given Graphics. RedrawAllObjects
        /// reinserts every object into the view manager and then repaints through the invalidate
        /// path. InvalidateView does nothing here because drawing happens in OnPaint.
        /// </summary>
        public override void UpdateView(ViewUpdateReason reason, IViewMap viewMap, Graphics graphics)
        {
            switch (reason)
            {
                case ViewUpdateReason.ClearCursor:
                    if (!IsCursorCleared)
                    {
                        ToolStack.ClearCursor(graphics, this);
                        // Remembers that the cursor is cleared, so a second ClearCursor does not
                        // draw again.
                        cursorCleared = true;
                    }
                    break;

                case ViewUpdateReason.ReplaceCursor:
                    ToolStack.ReplaceCursor(graphics, this);
                    break;

                case ViewUpdateReason.DrawCursor:
                    ToolStack.DrawCursor(graphics, this);
                    break;

                case ViewUpdateReason.DrawOldCursor:
                    ToolStack.DrawOldCursor(graphics, this);
                    break;

                case ViewUpdateReason.RedrawAllObjects:
                    viewMan.ReInsertAllObjects();
                    UpdateView(ViewUpdateReason.InvalidateView, viewMap);
                    break;

                case ViewUpdateReason.InvalidateView:
                    // do nothing. This means: Use paint-routine.
                    break;
            }
        }

        /// <summary>
        /// Prints the 3d-view.
        /// </summary>
        public override void Print()
        {
            // Returns without printing when there is no print document or when the page setup
            // dialog is cancelled.
            Printing.PrintDocument document = Application.PrintDocument;
            if (document == null) return;

            if (!document.ShowPageSetup(false)) return;

            document.PrintView(this);
        }
        #endregion

        #region [overrides]
        /// <summary> <see cref="Brivelin.CyGUI.Base.CyForm.OnPaint"/>.</summary>
        public override void OnPaint(object sender, PaintEventArgs e)
        {
            // While raytracing or a walkthrough is in progress, the normal render is skipped so it
            // does not draw over the output of those modes.
            if (raytracing || walkthrough) return;
            worldView.Render(world, camera);

            if (sender is Form) (sender as Form).Validate();
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.OnSizeChanged"/>.</summary>
        public override void OnSizeChanged(object sender, EventArgs e)
        {
            // A zero width or height, as when the form is minimized, is ignored, so the renderer
            // is never resized to an empty area. AttachWorldViewToWindow also calls this with null
            // arguments.
            if ((viewForm.ClientSize.Width == 0) || (viewForm.ClientSize.Height == 0)) return;

            if (worldView != null)
            {
                worldView.Resize(viewForm.ClientSize.Width, viewForm.ClientSize.Height);
            }
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.OnClosed"/>.</summary>
        public override void OnClosed(object sender, EventArgs e)
        {
            // The order matters. The renderer releases the window before it is disposed, and the
            // camera and lights lose their internal flag before the scene graph containing them is
            // disposed. Afterwards these fields are null, so methods that use them must not be
            // called.
            base.OnClosed(sender, e);
            DetachWorldViewFromHandle();

            lightA.IsInternal = false;
            light0.IsInternal = false;
            light1.IsInternal = false;
            light2.IsInternal = false;
            light3.IsInternal = false;
            lightA = null;
            light0 = null;
            light1 = null;
            light2 = null;
            light3 = null;

            camera.IsInternal = false;
            camera = null;

            SceneManager.DisposeRenderer(worldView);
            worldView = null;

            SceneManager.DisposeSceneGraph(world);
            world = null;

            BNorthArrow northArrow = BNorthArrow.FindNorthArrow(view.Document);
            if (northArrow != null)
                northArrow.DelegateRemoveFromEvent(NorthArrow_Added);

            // Clearing both flags ends a running walkthrough loop and makes R_ProgressAbort abort
            // a running raytrace.
            walkthrough = false;
            raytracing = false;
        }

        /// <summary> <see cref="Brivelin.CyGUI.Base.CyForm.OnVisibleChanged"/>.</summary>
        public override void OnVisibleChanged(object sender, EventArgs e)
        {
            // Before InitViewMap nothing is attached. Becoming visible reattaches the renderer,
            // which also fits the scene and resets the camera; becoming hidden releases the
            // window. Either change cancels walkthrough and raytracing.
            if (init)
            {
                Form viewForm = sender as Form;
                if ((viewForm != null) && (viewForm.Visible))
                {
                    AttachWorldViewToWindow();
                }
                else
                {
                    DetachWorldViewFromHandle();
                }
                walkthrough = false;
                raytracing = false;
            }
            base.OnVisibleChanged(sender, e);
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.OnMouseMove"/>.</summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            // In walkthrough mode a move only records motion for the loop. Moves shorter than 3
            // pixels are dropped: dx=2, dy=2 gives 2.83 and is ignored, while dx=3, dy=0 passes.
            // lastPos is not updated for a dropped move, so small moves add up until they pass the
            // threshold.
            if (walkthrough)
            {
                if (lastPosX == int.MaxValue || lastPosY == int.MaxValue)
                {
                    lastPosX = e.X;
                    lastPosY = e.Y;
                }
                int diffX = e.X - lastPosX, diffY = e.Y - lastPosY;
                // prevent jittering
                if (Math.Sqrt(diffX * diffX + diffY * diffY) < 3)
                    return;
                // The new motion replaces any value the loop has not yet used; it is not added to
                // it.
                recentHorzMotion = e.X - lastPosX;
                recentVertMotion = e.Y - lastPosY;
                lastPosX = e.X;
                lastPosY = e.Y;
                return;
            }

            if (raytracing) return;

            ToolStack toolStack = ToolStack;
            // An active tool receives the move unless it ignores mouse events or Alt is held, so
            // holding Alt lets the user navigate while a tool is running.
            if (!toolStack.IsEmpty && !toolStack.Peek().IsProcessingNoMouseEvents && ((Control.ModifierKeys & Keys.Alt) == 0))
            {
                base.OnMouseMove(sender, e);
            }
            else
            {
                // dragStarting is set on mouse down and stays true until the pointer is 3 pixels
                // from the press point. While it is true no rotation or pan happens, and on mouse
                // up it marks the gesture as a click.
                if (dragStarting)
                {
                    int diffX = e.X - mousePos.X, diffY = e.Y - mousePos.Y;
                    // prevent jittering
                    if (Math.Sqrt(diffX * diffX + diffY * diffY) < 3) return;

                    dragStarting = false;
                }

                if (worldView == null) return;

                if (mouseLeftTrack)
                {
                    // On the first real move of a left drag that began on a picked node, the
                    // node's root becomes the dragged object. If that object is selected and at
                    // least one selected object can move in X, Y or Z, a move tool is pushed and
                    // takes over the drag.
                    if ((lastPickedObject != null) || (draggedObject != null))
                    {
                        if (draggedObject == null && lastPickedObject != null)
                        {
                            draggedObject = lastPickedObject.Root;
                            BaseObject dragged = view.Document.FindBaseObjectByGuid(draggedObject.GUID) as BaseObject;
                            if ((dragged != null) && (view.Document.SelectedObjects.Contains(dragged)))
                            {
                                int count = 0;
                                BaseObject baseObj = null;
                                foreach (IBaseObject obj in view.Document.SelectedObjects)
                                {
                                    if (obj.IsMutableBy(Modifications.MoveX)
                                        || obj.IsMutableBy(Modifications.MoveY)
                                        || obj.IsMutableBy(Modifications.MoveZ))
                                    {
                                        count++;
                                        if (baseObj == null) baseObj = obj as BaseObject;
                                    }
                                }
                                if (count > 0)
                                {
                                    Tools.Tool mover = null;
                                    // count is the number of movable selected objects, and baseObj
                                    // is the first of them. With exactly one, that object's own
                                    // mutation tool is preferred. Otherwise, or if it offers none,
                                    // a generic ToolMove that finishes on mouse up is used.
                                    if (count == 1 && baseObj != null)
                                        mover = baseObj.GetMutationTool(Modifications.MoveX | Modifications.MoveY |
                                                                       Modifications.MoveZ);
                                    if (mover == null)
                                        mover = new Tools.ToolMove(toolStack.Document, activeFoil,
                                                                    Tools.ToolMove.ToolMoveFlags.
                                                                        FinishOnMouseUp);

                                    toolStack.Push(mover, true);
                                    return;
                                }
                                else
                                {
                                    // Nothing can be moved, so the drag falls through to
                                    // navigation below. lastPickedObject is still set, so the next
                                    // move tries again.
                                    draggedObject = null;
                                }
                            }
                            else
                            {
                                draggedObject = null;
                            }
                        }
                    }

                    // Shift or both buttons pan. The deltas are previous position minus current
                    // position, so dragging right gives a negative diffX.
                    if (((Control.ModifierKeys & Keys.Shift) == Keys.Shift) || mouseBothTrack)
                    {
                        // pan
                        int diffX = (mousePos.X - e.X);
                        int diffY = mousePos.Y - e.Y;
                        worldView.PanBy(diffX, diffY, world, camera);
                    }
                    else
                    {
                        // rotate
                        double phi = camera.Phi;
                        // Rotation uses 0.75 per pixel: a 40 pixel drag to the right adds 30 to
                        // Phi. Psi changes only when no view adjustment is active. During a Top or
                        // Side adjustment vertical drags are ignored, and the status bar shows the
                        // adjustment hint if it is empty.
                        double psi = camera.Psi;

                        phi += (e.X - mousePos.X) * 0.75;
                        if (CurrentViewAdjustment == ViewAdjustment.None) psi -= (e.Y - mousePos.Y) * 0.75;
                        else if (Application.StatusbarText == string.Empty)
                        {
                            if (CurrentViewAdjustment == ViewAdjustment.Top)
                                Application.StatusbarText = Strings.srtViewAdjustmentTop + " - " + Strings.strCancelWithEscape;
                            else
                                Application.StatusbarText = Strings.strViewAdjustmentSide + " - " + Strings.strCancelWithEscape;
                        }

                        camera.SetPhiPsi(phi, psi);
                    }

                    // mousePos follows the pointer, so each event applies only the change since
                    // the previous event.
                    mousePos.X = e.X;
                    mousePos.Y = e.Y;
                    viewForm.Invalidate();
                }
                else if (mouseRightTrack && ((mousePos.Y - e.Y) != 0) && (!world.WorldBounds.Empty))
                {
                    // A right drag acts only on vertical motion and only when the world has
                    // bounds. With both buttons held it pans instead of zooming.
                    if (mouseBothTrack)
                    {
                        // pan
                        int diffX = (mousePos.X - e.X);
                        int diffY = mousePos.Y - e.Y;
                        worldView.PanBy(diffX, diffY, world, camera);
                    }
                    else
                    {
                        // zoom
                        double factor = mousePos.Y - e.Y;
                        // The zoom factor changes by 0.5 percent per pixel: 20 pixels up gives 1 +
                        // 0.005*20 = 1.1, and 20 pixels down gives 0.9.
                        factor = 1 + (0.005 * factor);
                        worldView.ZoomFactor(factor, world, camera);

                        // After zooming, hooks of selected reshapeable objects shown in this world
                        // are rebuilt, so the box size again matches the configured hook pixel
                        // size. HideHooks runs only before the first ShowHooks, because it removes
                        // all hooks at once.
                        bool hooksHidden = false;
                        foreach (IBaseObject obj in viewMan.ViewManDoc.SelectedObjects)
                        {
                            IReshapeable reshapeObj = (BaseObject)obj as IReshapeable;
                            if (reshapeObj != null && ((reshapeObj.AllowedViews)&AllowedReshapeViews.View3D) == AllowedReshapeViews.View3D)
                            {
                                BConstructionalElement bConstruct = reshapeObj as BConstructionalElement;
                                if (bConstruct != null && world.Objects.Contains(bConstruct.GetVisualizationObject()))
                                {
                                    if (!hooksHidden)
                                    {
                                        HideHooks(reshapeObj);
                                        hooksHidden = true;
                                    }
                                    ShowHooks(reshapeObj);
                                }
                            }

                        }

                    }

                    mousePos.X = e.X;
                    mousePos.Y = e.Y;
                    viewForm.Invalidate();
                }
                else if (!world.Empty)
                {
                    // No button is tracking and the world has content, so the cursor is snapped.
                    // This updates lastPickedObject for the next click.
                    SnapCursor(e.X, e.Y);
                }
                else
                {
                    // The world is empty, so the base class handles the move.
                    base.OnMouseMove(sender, e);
                }
            }
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.OnMouseDown"/>.</summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Presses are ignored during raytracing and walkthrough.
            if (raytracing || walkthrough) return;

            ToolStack toolStack = ToolStack;
            // Same routing rule as OnMouseMove: the active tool gets the press unless it ignores
            // mouse events or Alt is held.
            if (!toolStack.IsEmpty && !toolStack.Peek().IsProcessingNoMouseEvents && ((Control.ModifierKeys&Keys.Alt)==0))
            {
                toolStack.OnMouseDown(sender, e, this);
            }
            else
            {
                // Pressing the second button during a drag turns on combined panning but does not
                // start a new drag.
                if (mouseLeftTrack && (e.Button == MouseButtons.Right))
                {
                    mouseBothTrack = true;
                }

                if (mouseRightTrack && (e.Button == MouseButtons.Left))
                {
                    mouseBothTrack = true;
                }

                if (mouseLeftTrack || mouseRightTrack) return;

                // A left or right press starts tracking and stores the press point. It captures
                // the mouse so moves outside the window still arrive, marks the gesture as a
                // possible click, and focuses the view so the key handlers receive input.
                if (e.Button == MouseButtons.Left)
                {
                    mouseLeftTrack = true;
                    mousePos.X = e.X;
                    mousePos.Y = e.Y;
                    viewForm.Capture = true;
                    dragStarting = true;
                    viewForm.Focus();
                }
                else if (e.Button == MouseButtons.Right)
                {
                    mouseRightTrack = true;
                    mousePos.X = e.X;
                    mousePos.Y = e.Y;
                    viewForm.Capture = true;
                    dragStarting = true;
                    viewForm.Focus();
                }
            }
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.OnMouseUp"/>.</summary>
        public override void OnMouseUp(object sender, MouseEventArgs e, ContextMenu contextMenu)
        {
            if (raytracing || walkthrough) return;

            ToolStack toolStack = ToolStack;
            // Releases are ignored during raytracing and walkthrough. The tool and the base class
            // see the release first, but unlike the other handlers processing continues, so a
            // navigation drag still ends.
            if (!toolStack.IsEmpty && !toolStack.Peek().IsProcessingNoMouseEvents && ((Control.ModifierKeys & Keys.Alt) == 0))
            {
                base.OnMouseUp(sender, e, contextMenu);
                toolStack.OnMouseUp(sender, e, this, contextMenu);
            }

            if (!mouseLeftTrack && !mouseRightTrack) return;

            // Releasing only the second button ends combined panning and keeps the first drag
            // running.
            if (mouseLeftTrack && mouseBothTrack && (e.Button == MouseButtons.Right))
            {
                mouseBothTrack = false;
            }
            else if (mouseRightTrack && mouseBothTrack && (e.Button == MouseButtons.Left))
            {
                mouseBothTrack = false;
            }
            else if (mouseLeftTrack && (e.Button == MouseButtons.Left))
            {
                mouseLeftTrack = false;
                mouseBothTrack = false;
                viewForm.Capture = false;
                // The left button came up before the pointer moved 3 pixels, so the gesture is
                // treated as a click.
                if (dragStarting)
                {
                    dragStarting = false;
                    if (lastPickedObject != null)
                    {
                        // test if this object is already highlighted
                        HookInformation hookInfo = FindHookInfoByGuid(lastPickedObject.GUID);
                        // A click on a hook box starts a ToolReshapeObject for that hook's point
                        // on the document of the owning object.
                        if (hookInfo != null)
                        {
                            BaseObject baseObject = hookInfo.BaseObject;
                            Tools.Tool pointManip = new Tools.ToolReshapeObject(baseObject.Document, baseObject.Foil, hookInfo, hookInfo.PointIndex, ResourceHelper.GetString("strUndoPointManipulation"));
                            (baseObject.Document).ToolStack.Push(pointManip,true);
                            return;
                        }
                        else
                        {
                            // Without Shift the click replaces the selection; with Shift it adds
                            // to it.
                            bool reset = (Control.ModifierKeys & Keys.Shift) != Keys.Shift;

                            // Starting at the root of the picked node, parent nodes are walked
                            // upward until one's GUID maps to a document object.
                            ISceneNode snapTest = lastPickedObject.Root;
                            if ((snapTest != null) && ((snapTest is IGroupNode) || (snapTest is IGeometryNode)))
                            {
                                Document doc = View.Document;
                                BaseObject bObj = doc.FindBaseObjectByGuid(snapTest.GUID) as BaseObject;
                                while ((bObj == null) && (snapTest.Parent != null))
                                {
                                    snapTest = snapTest.Parent;
                                    bObj = doc.FindBaseObjectByGuid(snapTest.GUID) as BaseObject;
                                }
                                if (bObj != null)
                                {
                                    ObjectDetectionArgs args = new ObjectDetectionArgs(Application.Settings.Selection.SelectableObjectsList);
                                    args.ActiveFoil = ActiveFoil;
                                    // With Ctrl held, an object that fails the selection filter
                                    // makes its foil active. The filter is then given the new
                                    // active foil before the object is tested again.
                                    if ((Control.ModifierKeys & Keys.Control) != 0)
                                    {
                                        if (!args.Matches(bObj)) bObj.Foil.SetActive();
                                        args.ActiveFoil = ActiveFoil;
                                    }
                                    if (args.Matches(bObj))
                                    {
                                        // The selection list is anchored at the working-plane
                                        // point under the press position.
                                        SelectionList selList = new SelectionList(DCtoWC(mousePos), this);
                                        selList.Add(new Selection(bObj, 0));
                                        doc.SelectObjects(selList, reset);
                                    }
                                    else
                                    {
                                        // An object that fails the filter clears the selection.
                                        doc.SelectObjects(null, true);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A click on empty space clears the selection.
                        View.Document.SelectObjects(null, true);
                    }
                }

                // Ends the object drag started in OnMouseMove.
                if (draggedObject != null)
                {
                    draggedObject = null;
                }
            }
            else if (mouseRightTrack && (e.Button == MouseButtons.Right))
            {
                mouseRightTrack = false;
                mouseBothTrack = false;
                viewForm.Capture = false;
                // A right click without a drag opens the context menu. The base class fills it,
                // then a separator and the show-all item are inserted at the top of the first
                // submenu if it has items, otherwise at the top of the menu itself.
                if (dragStarting)
                {
                    if (contextMenu != null)
                    {
                        base.OnMouseUp(sender, e, contextMenu);

                        Menu.MenuItemCollection items = contextMenu.MenuItems;
                        if((items.Count > 0) && (items[0].MenuItems.Count > 0))
                            items = contextMenu.MenuItems[0].MenuItems;

                        ((IList)items).Insert(0, new MenuItem("-"));
                        MenuItem menuItem;

                        menuItem = new MenuItem(ResourceHelper.GetString("mnuShowAll"),
                                                new EventHandler(OnCmdShowAll), Shortcut.None);
                        // Show all is disabled when the world is empty.
                        menuItem.Enabled = !world.Empty;
                        ((IList)items).Insert(0, menuItem);

                        // Reshape commands are offered only for the first selected object, and
                        // only if it allows reshaping in the 3D view. They are appended to the
                        // top-level menu, not to the submenu used above.
                        if (view.Document.SelectedObjects.Count > 0)
                        {
                            IReshapeable reshapeObj3D = view.Document.SelectedObjects[0] as IReshapeable;

                            if (reshapeObj3D != null)
                            {
                                if (reshapeObj3D.IsModifiableBy(ReshapeModifications.PointDeletion) &&       ((reshapeObj3D.AllowedViews)&AllowedReshapeViews.View3D)==AllowedReshapeViews.View3D)
                                {
                                    menuItem = new MenuItem(ResourceHelper.GetString("mnuReshapePointDeletion"),
                                                            new EventHandler(OnCmdReshapePointDeletion),
                                                            Shortcut.None);
                                    contextMenu.MenuItems.Add(menuItem);
                                }

                                if (reshapeObj3D.IsModifiableBy(ReshapeModifications.PointInsertion) &&
                                    ((reshapeObj3D.AllowedViews)&AllowedReshapeViews.View3D)==AllowedReshapeViews.View3D)
                                {

                                    menuItem = new MenuItem(ResourceHelper.GetString("mnuReshapePointInsertion"), new EventHandler(OnCmdReshapePointInsertion), Shortcut.None);
                                    contextMenu.MenuItems.Add(menuItem);
                                }

                                if (reshapeObj3D.IsModifiableBy(ReshapeModifications.EdgeTranslation) &&
                                    ((reshapeObj3D.AllowedViews) & AllowedReshapeViews.View3D)==AllowedReshapeViews.View3D)
                                {

                                    menuItem =
                                        new MenuItem(ResourceHelper.GetString("mnuReshapeEdgeTranslation"),
                                                     new EventHandler(OnCmdReshapeEdgeTranslation), Shortcut.None);
                                    contextMenu.MenuItems.Add(menuItem);


                                }

                                if (reshapeObj3D.IsModifiableBy(ReshapeModifications.EdgesTranslation)  &&
                                    ((reshapeObj3D.AllowedViews) & AllowedReshapeViews.View3D)==AllowedReshapeViews.View3D)
                                {
                                    menuItem = new MenuItem(ResourceHelper.GetString("mnuReshapeEdgesTranslation"), new EventHandler(OnCmdReshapeEdgesTranslation), Shortcut.None);
                                    contextMenu.MenuItems.Add(menuItem);
                                }
                            }
                        }

                        CompleteContextMenu(contextMenu);
                    }
                }
                // Reset for both click and drag so the next right press starts fresh.
                dragStarting = false;
            }
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.OnMouseWheel"/>.</summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // In a walkthrough the wheel delta is stored, and the loop turns it into an eye height
            // change.
            if (walkthrough)
            {
                recentZoomMotion = e.Delta;
                return;
            }
            base.OnMouseWheel(sender, e);

            // After the base class handles the wheel, the hooks of selected reshapeable objects
            // are rebuilt so their size fits the new scale.
            foreach (IBaseObject obj in viewMan.ViewManDoc.SelectedObjects)
            {
                IReshapeable reshapeObj = (BaseObject)obj as IReshapeable;
                if (reshapeObj != null && ((reshapeObj.AllowedViews) & AllowedReshapeViews.View3D) == AllowedReshapeViews.View3D)
                {
                    HideHooks(reshapeObj);
                    ShowHooks(reshapeObj);
                }

            }
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.OnDoubleClick"/>.</summary>
        public override void OnDoubleClick(object sender, EventArgs e)
        {
            // Resets all drag tracking before the base handling, so a double click does not leave
            // a navigation drag active.
            mouseLeftTrack = false;
            mouseRightTrack = false;
            mouseBothTrack = false;

            base.OnDoubleClick(sender, e);
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.OnPrintPage"/>.</summary>
        public override void OnPrintPage(object sender, PrintPageEventArgs e)
        {
            if ((e == null) || (e.Graphics == null)) return;
            // Any page request that comes with graphics is cancelled here.
            e.Cancel = true;
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.OnKeyDown"/>.</summary>
        public override void OnKeyDown(object sender, KeyEventArgs e)
        {
            // In normal mode F2 starts the walkthrough, which does not return until it ends, and
            // other keys go to the base class. During a walkthrough each held key is recorded once
            // for the movement loop. During raytracing key downs are ignored.
            if (!raytracing && !walkthrough)
            {
                if (e.KeyCode == Keys.F2)
                {
                    Walkthrough();
                }
                else
                {
                    base.OnKeyDown(sender, e);
                }
            }
            else if (walkthrough)
            {
                if (!downKeys.Contains(e.KeyCode))
                    downKeys.Add(e.KeyCode);
            }
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.OnKeyUp"/>.</summary>
        public override void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (!raytracing && !walkthrough)
            {
                base.OnKeyUp(sender, e);
            }

            // Escape is handled in every mode. It ends raytracing and walkthrough, and it cancels
            // a top or side view adjustment and clears its status text.
            if (e.KeyCode == Keys.Escape)
            {
                raytracing = false;
                walkthrough = false;
                if (CurrentViewAdjustment != ViewAdjustment.None)
                {
                    CurrentViewAdjustment = ViewAdjustment.None;
                    Application.StatusbarText = string.Empty;
                }
            }
            else if (walkthrough)
            {
                // Releasing a key stops the movement it caused in the walkthrough loop.
                if (downKeys.Contains(e.KeyCode))
                    downKeys.Remove(e.KeyCode);
            }
        }

        /// <summary> <see cref="Control.ProcessDialogKey"/>.</summary>
        public override bool ProcessDialogKey(Keys keyData)
        {
            // Arrow keys rotate the camera by 3.75 per press and return true, so the form does not
            // use them for focus navigation. A Top adjustment blocks up and down, and a Side
            // adjustment blocks left and right, but the key is still reported as handled. Other
            // keys, and all keys during a walkthrough, return false.
            if (walkthrough) return false;
            double phi, psi;
            switch (keyData)
            {
                case Keys.Left:
                    if (CurrentViewAdjustment == ViewAdjustment.Side) return true;
                    phi = camera.Phi - 3.75;
                    psi = camera.Psi;
                    camera.SetPhiPsi(phi, psi);
                    viewForm.Invalidate();
                    return true;

                case Keys.Right:
                    if (CurrentViewAdjustment == ViewAdjustment.Side) return true;
                    phi = camera.Phi + 3.75;
                    psi = camera.Psi;
                    camera.SetPhiPsi(phi, psi);
                    viewForm.Invalidate();
                    return true;

                case Keys.Up:
                    if (CurrentViewAdjustment == ViewAdjustment.Top) return true;
                    phi = camera.Phi;
                    psi = camera.Psi - 3.75;
                    camera.SetPhiPsi(phi, psi);
                    viewForm.Invalidate();
                    return true;

                case Keys.Down:
                    if (CurrentViewAdjustment == ViewAdjustment.Top) return true;
                    phi = camera.Phi;
                    psi = camera.Psi + 3.75;
                    camera.SetPhiPsi(phi, psi);
                    viewForm.Invalidate();
                    return true;
                default: break;
            }

            return false;
        }

        /// <summary>
        /// Context menu handler that starts an edges translation on the first selected object,
        /// using the hooks currently shown for it. Nothing happens if none of its hooks is found or
        /// its geometry is not a Poly3. Exceptions are logged and not rethrown.
        /// </summary>
        protected virtual void OnCmdReshapeEdgesTranslation(object sender, System.EventArgs e)
        {
            try
            {
                Document document = view.Document;
                BaseObject baseObject = document.SelectedObjects[0] as BaseObject;
                IReshapeable reshapeable = baseObject as IReshapeable;
                if (baseObject != null && reshapeable != null)
                {
                    HookInformation hookInfo = FindHookInfoByBaseObject(baseObject);
                    if (hookInfo != null && hookInfo.Geometry is Poly3)
                    {
                        Tools.Tool reshapeEdgeTranslation = new Tools.ToolReshapeEdgeTranslation(document,
                                                                                                 baseObject.Foil, true,
                                                                                                 hookInfo,
                                                                                                 ResourceHelper.GetString
                                                                                                     (
                                                                                                         "strUndoEdgesTranslation"),
                                                                                                 -1);
                        baseObject.Document.ToolStack.Push(reshapeEdgeTranslation,true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }
        /// <summary>
        /// Starts a single-edge translation on the first selected object. Unlike the edges variant,
        /// it does not check the hook or its geometry before creating the tool.
        /// </summary>
        protected virtual void OnCmdReshapeEdgeTranslation(object sender, System.EventArgs e)
        {
            try
            {
                Document document = view.Document;
                BaseObject baseObject = document.SelectedObjects[0] as BaseObject; 
                IReshapeable reshapeable = baseObject as IReshapeable;
                if (baseObject != null && reshapeable != null)
                {
                    HookInformation hookInfo = FindHookInfoByBaseObject(baseObject);
                    Tools.Tool reshapeEdgeTranslation = new Tools.ToolReshapeEdgeTranslation(document, baseObject.Foil, false, hookInfo, ResourceHelper.GetString("strUndoEdgeTranslation"), -1);
                    baseObject.Document.ToolStack.Push(reshapeEdgeTranslation,true);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }

        /// <summary>
        /// Starts point insertion with the hooks of the first selected object; the hook geometry
        /// must be a Poly3. Exceptions are logged at trace level.
        /// </summary>
        protected virtual void OnCmdReshapePointInsertion(object sender, EventArgs e)
        {
            try
            {
                Document document = view.Document;
                BaseObject baseObject = document.SelectedObjects[0] as BaseObject;
                IReshapeable reshapeable = baseObject as IReshapeable;
                if (baseObject != null && reshapeable != null)
                {
                    HookInformation hookInfo = FindHookInfoByBaseObject(baseObject);
                    if (hookInfo != null && hookInfo.Geometry is Poly3)
                    {
                        Tools.Tool reshapePointInsertion = new Tools.ToolReshapePointInsertion(document, baseObject.Foil, hookInfo, ResourceHelper.GetString("strUndoPointInsertion"));

                        baseObject.Document.ToolStack.Push(reshapePointInsertion,true);
                    }
                } 
            
            }
            catch (Exception ex)
            {
                Logging.Log(this, "OnCmdReshapePointInsertion3D", ex, LoggingType.Trace);
            }
           
        }

        /// <summary>
        /// Starts point deletion on the first selected object. This tool receives no hook
        /// information.
        /// </summary>
        protected virtual void OnCmdReshapePointDeletion(object sender, System.EventArgs e)
        {
            try
            {
                Document document = view.Document;
                BaseObject baseObject = document.SelectedObjects[0] as BaseObject;
                IReshapeable reshapeable = baseObject as IReshapeable;
                if (baseObject != null && reshapeable != null)
                {
                    Tools.Tool reshapePointDeletion = new Tools.ToolReshapePointDeletion(document, baseObject.Foil, ResourceHelper.GetString("strUndoPointDeletion"));

                    baseObject.Document.ToolStack.Push(reshapePointDeletion,true);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }
        /// <summary>
        /// Turns the view direction around the camera up vector while keeping the position. The
        /// angle is elapsed seconds times RotationSpeed, tripled with Shift: 200 ms at speed 30
        /// gives 6, or 18 with Shift. Nothing happens for non-positive time or without a BView3D
        /// foil.
        /// </summary>
        public override void RotateViewLeft(object sender, int elapsedTime)
        {
            if (elapsedTime <= 0) return;

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return;

            WalkthroughSettings props = view3d.WalkthroughProps;

            double turnSpeed = (elapsedTime / 1000d) * props.RotationSpeed;

            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                turnSpeed *= 3;
            }

            Matrix4 mat = new Matrix4();
            // The negative angle turns one way; RotateViewRight uses the positive angle.
            mat.InitAxisRotated(camera.Up, -turnSpeed);
            Vector3 dir = camera.Target - camera.Position;
            dir.Transform(mat);

            camera.Target = camera.Position + dir;
            // Renders directly instead of waiting for a paint message.
            worldView.Render(world, camera);
        }

        public override void RotateViewRight(object sender, int elapsedTime)
        {
            if (elapsedTime <= 0) return;

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return;

            WalkthroughSettings props = view3d.WalkthroughProps;

            double turnSpeed = (elapsedTime / 1000d) * props.RotationSpeed;

            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                turnSpeed *= 3;
            }

            Matrix4 mat = new Matrix4();
            mat.InitAxisRotated(camera.Up, turnSpeed);
            Vector3 dir = camera.Target - camera.Position;
            dir.Transform(mat);

            camera.Target = camera.Position + dir;
            worldView.Render(world, camera);
        }

        /// <summary>
        /// Tilts the view around a side axis, the cross product of direction and up. Its z is
        /// zeroed before normalizing, so the axis stays horizontal even when the camera looks up or
        /// down.
        /// </summary>
        public override void RotateViewUp(object sender, int elapsedTime)
        {
            if (elapsedTime <= 0) return;

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return;

            WalkthroughSettings props = view3d.WalkthroughProps;

            double turnSpeed = (elapsedTime / 1000d) * props.RotationSpeed;

            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                turnSpeed *= 3;
            }

            // turning axis
            Vector3 turnAxis = camera.Direction.CrossProduct(camera.Up);
            turnAxis.z = 0;
            turnAxis.Normalize();

            // matrix around turning axis
            Matrix4 mat = new Matrix4();
            mat.InitAxisRotated(turnAxis, turnSpeed);

            // get target direction after transformation
            Vector3 dir = camera.Target - camera.Position;
            // The turn is dropped when the rotated direction crossed with up points against the
            // turn axis, which happens once the direction passes over the up axis.
            dir.Transform(mat);

            // if target is to close to walker up axis (to flip), just break turn
            if (dir.Normalized().CrossProduct(camera.Up).DotProduct(turnAxis) < 0) return;

            camera.Target = camera.Position + dir;
            worldView.Render(world, camera);
        }

        /// <summary>
        /// Mirror of RotateViewUp with the negative angle; the same check stops the tilt at the up
        /// axis.
        /// </summary>
        public override void RotateViewDown(object sender, int elapsedTime)
        {
            if (elapsedTime <= 0) return;

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return;

            WalkthroughSettings props = view3d.WalkthroughProps;

            double turnSpeed = (elapsedTime / 1000d) * props.RotationSpeed;

            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                turnSpeed *= 3;
            }

            // turning axis
            Vector3 turnAxis = camera.Direction.CrossProduct(camera.Up);
            turnAxis.z = 0;
            turnAxis.Normalize();

            // matrix around turning axis
            Matrix4 mat = new Matrix4();
            mat.InitAxisRotated(turnAxis, -turnSpeed);

            // get target direction after transformation
            Vector3 dir = camera.Target - camera.Position;
            dir.Transform(mat);

            // if target is to close to walker up axis (to flip), just break turn
            if (dir.Normalized().CrossProduct(camera.Up).DotProduct(turnAxis) < 0) return;

            camera.Target = camera.Position + dir;
            worldView.Render(world, camera);
        }

        /// <summary>
        /// Moves position and target together, so the view direction is kept. The side vector is
        /// direction × up flattened to z=0 and normalized, then scaled by elapsed seconds times
        /// MovementSpeed (times ShiftSpeedupFactor with Shift): 500 ms at speed 4 moves 2 units.
        /// This method subtracts the vector.
        /// </summary>
        public override void MoveViewLeft(object sender, int elapsedTime)
        {
            if (elapsedTime <= 0) return;

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return;
            WalkthroughSettings props = view3d.WalkthroughProps;

            Vector3 left = camera.Direction.CrossProduct(camera.Up);
            left.z = 0;
            left.Normalize();

            double flySpeed = (elapsedTime / 1000d) * props.MovementSpeed;
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                flySpeed *= props.ShiftSpeedupFactor;
            }

            left.Scale(flySpeed, flySpeed, flySpeed);

            camera.Position = camera.Position - left;
            camera.Target = camera.Target - left;
            worldView.Render(world, camera);
        }

        /// <summary>
        /// Same as MoveViewLeft, but the side vector is added.
        /// </summary>
        public override void MoveViewRight(object sender, int elapsedTime)
        {
            if (elapsedTime <= 0) return;

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return;
            WalkthroughSettings props = view3d.WalkthroughProps;

            Vector3 left = camera.Direction.CrossProduct(camera.Up);
            left.z = 0;
            left.Normalize();

            double flySpeed = (elapsedTime / 1000d) * props.MovementSpeed;
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                flySpeed *= props.ShiftSpeedupFactor;
            }

            left.Scale(flySpeed, flySpeed, flySpeed);

            camera.Position = camera.Position + left;
            camera.Target = camera.Target + left;
            worldView.Render(world, camera);
        }

        /// <summary>
        /// Moves only along z: the x and y of the up vector are zeroed before normalizing, and the
        /// step size follows the same time and speed rule as the side moves.
        /// </summary>
        public override void MoveViewUp(object sender, int elapsedTime)
        {
            if (elapsedTime <= 0) return;

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return;
            WalkthroughSettings props = view3d.WalkthroughProps;

            Vector3 up = new Vector3(camera.Up);
            up.x = up.y = 0;
            up.Normalize();

            double flySpeed = (elapsedTime / 1000d) * props.MovementSpeed;
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                flySpeed *= props.ShiftSpeedupFactor;
            }
            up.Scale(flySpeed, flySpeed, flySpeed);

            camera.Position = camera.Position + up;
            camera.Target = camera.Target + up;
            worldView.Render(world, camera);
        }

        /// <summary>
        /// Same as MoveViewUp, but the vertical step is subtracted.
        /// </summary>
        public override void MoveViewDown(object sender, int elapsedTime)
        {
            if (elapsedTime <= 0) return;

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return;
            WalkthroughSettings props = view3d.WalkthroughProps;

            Vector3 up = new Vector3(camera.Up);
            up.x = up.y = 0;
            up.Normalize();

            double flySpeed = (elapsedTime / 1000d) * props.MovementSpeed;
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                flySpeed *= props.ShiftSpeedupFactor;
            }
            up.Scale(flySpeed, flySpeed, flySpeed);

            camera.Position = camera.Position - up;
            camera.Target = camera.Target - up;
            worldView.Render(world, camera);
        }

        /// <summary>
        /// Moves along the view direction flattened to the horizontal plane, so looking down does
        /// not move the camera toward the ground.
        /// </summary>
        public override void MoveViewForward(object sender, int elapsedTime)
        {
            if (elapsedTime <= 0) return;

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return;
            WalkthroughSettings props = view3d.WalkthroughProps;

            Vector3 front = new Vector3(camera.Direction);
            front.z = 0;
            front.Normalize();

            double flySpeed = (elapsedTime / 1000d) * props.MovementSpeed;
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                flySpeed *= props.ShiftSpeedupFactor;
            }
            front.Scale(flySpeed, flySpeed, flySpeed);

            camera.Position = camera.Position + front;
            camera.Target = camera.Target + front;
            worldView.Render(world, camera);
        }

        /// <summary>
        /// Same as MoveViewForward, but the flattened step is subtracted.
        /// </summary>
        public override void MoveViewBack(object sender, int elapsedTime)
        {
            if (elapsedTime <= 0) return;

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return;
            WalkthroughSettings props = view3d.WalkthroughProps;

            Vector3 front = new Vector3(camera.Direction);
            front.z = 0;
            front.Normalize();

            double flySpeed = (elapsedTime / 1000d) * props.MovementSpeed;
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                flySpeed *= props.ShiftSpeedupFactor;
            }
            front.Scale(flySpeed, flySpeed, flySpeed);

            camera.Position = camera.Position - front;
            camera.Target = camera.Target - front;
            worldView.Render(world, camera);
        }
        
        /// <summary>
        /// Subtracts the two deltas from position and target separately, so unequal deltas also
        /// change the view direction. A null argument makes it do nothing.
        /// </summary>
        public void MoveViewByVectors(Vector3 deltaPosition, Vector3 deltaTarget)
        {
            if (deltaPosition == null || deltaTarget == null) return;

            camera.Position = camera.Position - deltaPosition;
            camera.Target = camera.Target - deltaTarget;
            worldView.Render(world, camera);
        }

        /// <summary>
        /// Snaps to a snap point.
        /// </summary>
        /// <param name="point">point to snap</param>
        /// <param name="snapInfo">the structure for storing snap-operation infos</param>
        /// <returns>true if snapping was successful and false if no snapping occured</returns>
        public override bool Snap(Vector3 point, SnapInfo snapInfo)
        {
            // Projects the point to the device and asks the renderer to snap within the configured
            // pixel radius, ignoring snapInfo.IgnoreObjects. A hit adds one SnapData with the
            // distance from the input point to the hit. Line endpoint and intersection hits also
            // carry the line in world and device coordinates, with type Line.
            if (point == null) throw new BaseException("Parameter 'point' is null!");
            if (snapInfo == null) throw new BaseException("Parameter 'snapInfo' is null!");

            snapInfo.ViewMap = this;
            Vector2 devPoint = worldView.WCtoDC(point);
            SnapResult snapRes = new SnapResult();
            if (worldView.SnapCursor(devPoint.x, devPoint.y, world, camera, snapInfo.IgnoreObjects, SnapFlags.SnapAll, Application.Settings.Snap.SnapRadius, ref snapRes))
            {
                SnapData sinfo = new SnapData(snapRes.PointHit.GetDistanceTo(point), devPoint, SnapData.SnapType.Point);
                sinfo.SnapPointWC = snapRes.PointHit;
                sinfo.SnapPoint = worldView.WCtoDC(snapRes.PointHit);
                if (snapRes.SnappedOn == SnapFlags.LineEndpoints ||
                    snapRes.SnappedOn == SnapFlags.LineIntersections)
                {
                    sinfo.SnapLineWC = snapRes.LineHit;
                    sinfo.SnapLine = new Line2(worldView.WCtoDC(snapRes.LineHit.p1),
                                                worldView.WCtoDC(snapRes.LineHit.p2));
                    sinfo.Type = SnapData.SnapType.Line;
                }
                sinfo.SnapPlane = snapRes.PlaneHit;
                sinfo.SnapObject3D = snapRes.NodeHit;
                sinfo.SnapObject3DTriangleID = snapRes.FaceHit;

                snapInfo.Add(sinfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects objects with the bounding box touched by a point.
        /// </summary>
        /// <param name="point">the picking point</param>
        /// <param name="selectedObjects">the selected objects</param>
        /// <returns>true if at least one object was found</returns>
        public override bool SelectByPoint(Vector3 point, SelectionList selectedObjects)
        {
            // After checking its arguments it returns false and adds nothing to selectedObjects.
            if (point == null) throw new BaseException("Parameter 'point' is null!");
            if (selectedObjects == null) throw new BaseException("Parameter 'selectedObjects' is null!");

            return false;
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMap.ObjectsUnderCursor(Point,ObjectDetectionArgs)"/>.</summary>
        public override Collections.BaseObjectCollList ObjectsUnderCursor(Point point, ObjectDetectionArgs args)
        {
            // Collects every matching object along the ray, not just the first.
            return ObjectUnderCursor(point, args, false);
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMap.ObjectUnderCursor(Point,ObjectDetectionArgs)"/>.</summary>
        public override IBaseObject ObjectUnderCursor(Point point, ObjectDetectionArgs args)
        {
            // Stops at the first matching object and returns it, or null when nothing matches.
            Collections.BaseObjectCollList objects = ObjectUnderCursor(point, args, true);
            if (objects.Count > 0)
                return objects[0];

            return null;
        }
        public override IBaseObject ObjectUnderCursor(Vector3 point, ObjectDetectionArgs args)
        {
            // Goes through WCtoDC, so the point is rounded and clamped to the device range before
            // picking.
            Point devPoint = WCtoDC(point);

            return ObjectUnderCursor(devPoint, args);
        }

        /// <summary>
        /// Selects the material under the cursor.
        /// </summary>
        /// <param name="point">the point on the view</param>
        /// <param name="texTrans">the transform of the found texture</param>
        /// <returns>the found material, otherwise <code>null</code></returns>
        public override IMaterial MaterialUnderCursor(Point point, ref Transform3D texTrans)
        {
            // texTrans is reset first, so callers get null on a miss. A hit picked with tolerance
            // 10 returns that node's material and texture transform.
            texTrans = null;
            if (!world.Empty)
            {
                ISceneNode node = null;
                Vector3 hitPoint = new Vector3();
                if (worldView.PickObject(point.X + 0.5, point.Y + 0.5, world, camera, ref node, hitPoint, SnapFlags.SnapAll, 10))
                {
                    if (node != null)
                    {
                        texTrans = node.TextureTransform;
                        return node.Material;
                    }
                }
            }
            return null;
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.GetViewRay(Point)"/>.</summary>
        public override Ray GetViewRay(Point pixPoint)
        {
            // The 0.5 offset aims the ray through the pixel centre rather than its corner.
            return worldView.GetRay(pixPoint.X + 0.5, pixPoint.Y + 0.5, camera);
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.GetViewRay(Vector3)"/>.</summary>
        public override Ray GetViewRay(Vector3 worldPoint)
        {
            // Because of the rounding in WCtoDC, the ray passes through the centre of the pixel
            // nearest the point.
            Point devPoint = WCtoDC(worldPoint);
            return GetViewRay(devPoint);
        }

        /// <summary>
        /// Zooms the 3d-view in towards the specified point.
        /// </summary>
        /// <param name="p">the point to zoom at</param>
        public override void ZoomInAtCursorPos(Vector3 p)
        {
            // Moves position and target together along the ray through the point by ray.direction
            // times 1/1.4. The step does not depend on the distance to the point.
            Point devPoint = WCtoDC(p);

            Ray ray = worldView.GetRay(devPoint.X + 0.5, devPoint.Y + 0.5, camera);
            camera.Position = camera.Position + ray.direction * (1 / 1.4);
            camera.Target = camera.Target + ray.direction * (1 / 1.4);
            viewForm.Invalidate();
        }

        /// <summary>
        /// Zooms the 3d-view out away from the specified point.
        /// </summary>
        /// <param name="p">the point to zoom at</param>
        public override void ZoomOutAtCursorPos(Vector3 p)
        {
            // Same as ZoomInAtCursorPos, but moving backward along the ray.
            Point devPoint = WCtoDC(p);

            Ray ray = worldView.GetRay(devPoint.X + 0.5, devPoint.Y + 0.5, camera);
            camera.Position = camera.Position - ray.direction * (1 / 1.4);
            camera.Target = camera.Target - ray.direction * (1 / 1.4);
            viewForm.Invalidate();
        }

        /// <summary>
        /// Zooms the 3d-view by a factor additional.
        /// </summary>
        /// <param name="factor">the zoom factor</param>
        /// <param name="immediateUpdate">flag if view is updated immediatly</param>
        public override void ZoomFactor(double factor, bool immediateUpdate)
        {
            // The renderer receives the reciprocal: factor 2 is passed as 0.5.
            worldView.ZoomFactor(1.0/factor, world, camera);
            viewForm.Invalidate();
        }

        /// <summary>
        /// Zooms the 3d-view to the specified rectangle.
        /// </summary>
        /// <param name="zoomBox">the rectangle to zoom to</param>
        public override void ZoomRect(BBox2 zoomBox)
        {
            // Does nothing until both the view and its form exist.
            if ((view == null) || (viewForm == null)) return;

            worldView.ZoomRect(zoomBox, world, camera);

            viewForm.Invalidate();
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.ShowAll()"/>.</summary>
        public override void ShowAll()
        {
            // Shares the menu command, so a top or side adjustment also resets the camera angles.
            OnCmdShowAll(null, null);
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.PanStepX(int,bool)"/>.</summary>
        public override void PanStepX(int panStepX, bool immediateUpdate)
        {
            // Pans horizontally by the given pixel step and repaints.
            worldView.PanBy(panStepX, 0, world, camera);
            viewForm.Invalidate();
        }

        /// <summary>
        /// Current top or side view adjustment, stored on the ViewMan3D rather than in this view.
        /// With any other view manager it reads None and writes are dropped.
        /// </summary>
        ViewAdjustment CurrentViewAdjustment
        {
            get
            {
                ViewMan3D vm3d = ViewMan as ViewMan3D;
                if (vm3d != null)
                    return vm3d.epc;

                return ViewAdjustment.None;
            }
            set
            {
                ViewMan3D vm3d = ViewMan as ViewMan3D;
                if (vm3d != null)
                    vm3d.epc = value;
            }
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMapGeo.PanStepY(int,bool)"/>.</summary>
        public override void PanStepY(int panStepY, bool immediateUpdate)
        {
            // Vertical panning is blocked during a side adjustment.
            if (CurrentViewAdjustment == ViewAdjustment.Side) return;

            worldView.PanBy(0, panStepY, world, camera);
            viewForm.Invalidate();            
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMap.GetImage(int,int)"/>.</summary>
        public override Image GetImage(int width, int height)
        {
            // Returns null during raytracing or a walkthrough, or after close. Otherwise it
            // renders the current camera view into an image of the requested size.
            if ((raytracing) || (walkthrough) || (worldView == null)) return null;
            return worldView.RenderToImage(world, camera, width, height);
        }

        /// <summary>
        /// Set the standard light settings.
        /// </summary>
        public virtual void ResetLights()
        {
            // Restores the default lights: ambient at 0.15 and four directional lights at
            // intensities 1.0, 0.5, 0.3 and 0.1. Only light0 casts shadows, and none of them
            // smooth shadows.
            lightA.Enabled = true;
            lightA.LightColor = new Color4(1, 1, 1, 0);
            lightA.Intensity = 0.15;
            lightA.IsInternal = true;

            light0.Enabled = true;
            light0.Direction = new Vector3(0.7714483, 0.5744828, -0.2735632);
            light0.LightColor = new Color4(1, 1, 0.9, 0);
            light0.IsInternal = true;
            light0.CastsShadows = true;
            light0.Radius = 0;
            light0.CastsSmoothShadows = false;

            light1.Enabled = true;
            light1.Direction = new Vector3(0, -0.7249994, -0.6887494);
            light1.LightColor = new Color4(0.8, 0.8, 1.0, 0);
            light1.IsInternal = true;
            light1.CastsShadows = false;
            light1.Radius = 0;
            light1.CastsSmoothShadows = false;

            light2.Enabled = true;
            light2.Direction = new Vector3(-0.836125, 0.434785, -0.33445);
            light2.LightColor = new Color4(1, 1, 1, 0);
            light2.IsInternal = true;
            light2.CastsShadows = false;
            light2.Radius = 0;
            light2.CastsSmoothShadows = false;

            light3.Enabled = true;
            light3.Direction = new Vector3(0.0, 0.0, 1);
            light3.LightColor = new Color4(1, 1, 1, 0);
            light3.IsInternal = true;
            light3.CastsShadows = false;
            light3.Radius = 0;
            light3.CastsSmoothShadows = false;

            // Intensities are set last. lightA also gets AmbientIntensity in addition to the
            // Intensity set above.
            lightA.AmbientIntensity = 0.15;
            light0.Intensity = 1.0;
            light1.Intensity = 0.5;
            light2.Intensity = 0.3;
            light3.Intensity = 0.1;
        }

        /// <summary> <see cref="Brivelin.CyCore.ViewMap.IsDropableFile"/>.</summary>
        public override bool IsDropableFile(string fileName)
        {
            // A file the base class accepts is still refused when the SimObject loader supports
            // its type.
            bool ret = base.IsDropableFile(fileName);

            if (ret && IOManager.IORegistry[CyFileType.SimObject].IsSupportedFileType(fileName))
                return false;

            return ret;
        }

        /// <summary>
        /// The background mode.
        /// </summary>
        public virtual BackgroundMode BackgroundMode
        {
            get
            {
                return worldView.BackgroundMode;
            }
            set
            {
                // Each background setter in this group updates the renderer, copies the value into
                // the BView3D foil's visualisation properties when that foil exists, and repaints.
                worldView.BackgroundMode = value;
                BView3D view3d = viewFoil as BView3D;
                if (view3d != null)
                {
                    view3d.VisuProps.BackgroundMode = value;
                }
                viewForm.Invalidate();
            }
        }

        /// <summary>
        /// The display mode.
        /// </summary>
        public virtual DisplayMode DisplayMode
        {
            get
            {
                return worldView.DisplayMode;
            }
            set
            {
                // Only a real change updates the renderer and the foil and repaints.
                if (worldView.DisplayMode != value)
            {
                worldView.DisplayMode = value;
                    BView3D view3d = viewFoil as BView3D;
                    if (view3d != null)
                    {
                        view3d.VisuProps.DisplayMode = value;
                    }
                    viewForm.Invalidate();
                }
            }
        }

        /// <summary>
        /// The background color.
        /// </summary>
        public virtual Color4 BackgroundColor
        {
            get
            {
                return worldView.BackgroundColor;
            }
            set
            {
                // Colors within the 0.00390625 tolerance count as equal, so tiny changes cause no
                // update. The Color4 values are copied into a System.Drawing.Color before they are
                // stored on the foil.
                if (worldView.BackgroundColor.CompareTo(value, 0.00390625) != 0)
                {
                    worldView.BackgroundColor = value;
                    BView3D view3d = viewFoil as BView3D;
                    if (view3d != null)
                    {
                        Color backgroundColor = Color.Yellow;
                        value.CopyValuesTo(ref backgroundColor);
                        view3d.VisuProps.BackgroundColor = backgroundColor;
                    }
                    viewForm.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the background image file name.
        /// </summary>
        public virtual string BackgroundImageFileName
        {
            get { return backpicURL; }
            set
            {
                // Null or empty clears the image and returns before the foil is touched or the
                // view repaints. A name equal to the current one, ignoring case, does nothing.
                // Otherwise the name is stored, and the renderer image changes only if loading
                // returns a texture.
                if ((value == null) || (value == string.Empty))
                {
                    backpicURL = "";
                    worldView.BackgroundImage = null;
                    return;
                }
                else if ((backpicURL != null) && (string.Compare(backpicURL, value, true) == 0))
                {
                    return;
                }
                else
                {
                    backpicURL = value;
                    ITexture bitmap = SceneManager.LoadTexture(backpicURL, FileTypeCategoryType.Image);
                    if (bitmap != null)
                    {
                        worldView.BackgroundImage = bitmap;
                    }
                }
                BView3D view3d = viewFoil as BView3D;
                if (view3d != null)
                {
                    view3d.VisuProps.BackgroundImage = value;
                }
                viewForm.Invalidate();
            }
        }

        /// <summary>
        /// The background top color.
        /// </summary>
        public virtual Color4 BackgroundTopColor
        {
            get
            {
                return worldView.TopColor;
            }
            set
            {
                // Same tolerance rule and foil copy as BackgroundColor.
                if (worldView.TopColor.CompareTo(value, 0.00390625) != 0)
                {
                    worldView.TopColor = value;
                    BView3D view3d = viewFoil as BView3D;
                    if (view3d != null)
                    {
                        Color topColor = Color.Yellow;
                        value.CopyValuesTo(ref topColor);
                        view3d.VisuProps.TopColor = topColor;
                    }
                    viewForm.Invalidate();
                }
            }
        }

        /// <summary>
        /// The background high color.
        /// </summary>
        public virtual Color4 BackgroundHighColor
        {
            get
            {
                return worldView.HighColor;
            }
            set
            {
                if (worldView.HighColor.CompareTo(value, 0.00390625) != 0)
                {
                    worldView.HighColor = value;
                    BView3D view3d = viewFoil as BView3D;
                    if (view3d != null)
                    {
                        Color highColor = Color.Red;
                        value.CopyValuesTo(ref highColor);
                        view3d.VisuProps.HighColor = highColor;
                    }
                    viewForm.Invalidate();
                }
            }
        }

        /// <summary>
        /// The background low color.
        /// </summary>
        public virtual Color4 BackgroundLowColor
        {
            get
            {
                return worldView.LowColor;
            }
            set
            {
                if (worldView.LowColor.CompareTo(value, 0.00390625) != 0)
                {
                    // Same tolerance rule and foil copy as BackgroundColor; here the repaint is
                    // requested before the foil is updated.
                    worldView.LowColor = value;
                    viewForm.Invalidate();
                    BView3D view3d = viewFoil as BView3D;
                    if (view3d != null)
                    {
                        Color lowColor = Color.Blue;
                        value.CopyValuesTo(ref lowColor);
                        view3d.VisuProps.LowColor = lowColor;
                    }
                }
            }
        }

        /// <summary>
        /// The background bottom color.
        /// </summary>
        public virtual Color4 BackgroundBottomColor
        {
            get
            {
                return worldView.BottomColor;
            }
            set
            {
                if (worldView.BottomColor.CompareTo(value, 0.00390625) != 0)
                {
                    worldView.BottomColor = value;
                    viewForm.Invalidate();
                    BView3D view3d = viewFoil as BView3D;
                    if (view3d != null)
                    {
                        Color bottomColor = Color.Green;
                        value.CopyValuesTo(ref bottomColor);
                        view3d.VisuProps.BottomColor = bottomColor;
                    }
                }
            }
        }

        /// <summary>
        /// Snap points visibility.
        /// </summary>
        public virtual bool SnapPointsVisible
        {
            get
            {
                return worldView.SnapPointsVisible;
            }
            set 
            {
                if (worldView.SnapPointsVisible != value)
                {
                    worldView.SnapPointsVisible = value;
                    viewForm.Invalidate();
                }
            }
        }

        /// <summary>
        /// Snap point drawing radius.
        /// </summary>
        public virtual int SnapPointDrawingRadius
        {
            get
            {
                return worldView.SnapPointRadius;
            }
            set
            {
                if (worldView.SnapPointRadius != value)
                {
                    worldView.SnapPointRadius = value;
                    viewForm.Invalidate();
                }
            }
        }

        /// <summary>
        /// Snap point color.
        /// </summary>
        public virtual Color4 SnapPointColor
        {
            get
            {
                return worldView.SnapPointColor;
            }
            set
            {
                if (worldView.SnapPointColor.CompareTo(value, 0.00390625) != 0)
                {
                    worldView.SnapPointColor = value;
                    viewForm.Invalidate();
                }
            }
        }

        /// <summary>
        /// Snap point highlight color.
        /// </summary>
        public virtual Color4 SnapPointHighlightColor
        {
            get
            {
                return worldView.SnapPointHiliteColor;
            }
            set
            {
                if (worldView.SnapPointHiliteColor.CompareTo(value, 0.00390625) != 0)
                {
                    worldView.SnapPointHiliteColor = value;
                    viewForm.Invalidate();
                }
            }
        }

        /// <summary>
        /// Snap point transparency.
        /// </summary>
        public virtual double SnapPointTransparency
        {
            get
            {
                return worldView.SnapPointTransparency;
            }
            set
            {
                // Any difference larger than double.Epsilon counts as a change.
                if (Math.Abs(worldView.SnapPointTransparency - value) > double.Epsilon)
                {
                    worldView.SnapPointTransparency = value;
                    viewForm.Invalidate();
                }
            }
        }

        /// <summary>
        /// The measurement visibility.
        /// </summary>
        public virtual bool MeasurementsVisible
        {
            get
            {
                return worldView.ShowMeasurements;
            }
            set
            {
                if (worldView.ShowMeasurements != value)
                {
                    worldView.ShowMeasurements = value;
                    viewForm.Invalidate();
                }
            }
        }

        /// <summary>
        /// The ortho mode.
        /// </summary>
        public virtual bool IsOrtho
        {
            get
            {
                return camera.Ortho;
            }
            set
            {
                // Switching the projection refits the whole scene with ShowAll.
                if (camera.Ortho != value)
                {
                    camera.Ortho = value;
                    worldView.ShowAll(world, camera);
                    viewForm.Invalidate();
                }
            }
        }

        /// <summary>
        /// Raytracing mode.
        /// </summary>
        public virtual bool IsRaytracing
        {
            get
            {
                return raytracing;
            }
        }

        /// <summary>
        /// 3d-scene graph.
        /// </summary>
        public virtual ISceneGraph SceneGraph
        {
            get
            {
                return world;
            }
        }

        /// <summary>
        /// 3d-renderer.
        /// </summary>
        public virtual IRenderer Renderer
        {
            get
            {
                return worldView;
            }
        }

        /// <summary>
        /// 3d-camera.
        /// </summary>
        public virtual ICameraNode Camera
        {
            get
            {
                return camera;
            }
        }

        /// <summary>
        /// The internal lights state.
        /// </summary>
        public virtual bool InternalLightsOn
        {
            // The getter reads light0 only. The setter switches all five internal lights together.
            get
            {
                return light0.Enabled;
            }
            set
            {
                light0.Enabled = value;
                light1.Enabled = value;
                light2.Enabled = value;
                light3.Enabled = value;
                lightA.Enabled = value;
                viewForm.Invalidate();
            }
        }

        /// <summary>
        /// The ambient light source.
        /// </summary>
        public virtual ILightNode AmbientLightSource
        {
            get
            {
                return lightA;
            }
        }

        /// <summary>
        /// The internal light source 0.
        /// </summary>
        public virtual ILightNode LightSource0
        {
            get
            {
                return light0;
            }
        }

        /// <summary>
        /// The internal light source 1.
        /// </summary>
        public virtual ILightNode LightSource1
        {
            get
            {
                return light1;
            }
        }

        /// <summary>
        /// The internal light source 2.
        /// </summary>
        public virtual ILightNode LightSource2
        {
            get
            {
                return light2;
            }
        }

        /// <summary>
        /// The internal light source 3.
        /// </summary>
        public virtual ILightNode LightSource3
        {
            get
            {
                return light3;
            }
        }

        /// <summary>
        /// The node SnapCursor last hit. Setting it changes what the next click selects or
        /// reshapes.
        /// </summary>
        public ISceneNode LastPickedObject
        {
            get
            {
                return lastPickedObject;
            }

            set
            {
                lastPickedObject = value;
            }
        }

        /// <summary>
        /// Attaches the OpenGL view to the view window.
        /// </summary>
        public virtual void AttachWorldViewToWindow()
        {
            // Binds the renderer to the form handle, sizes it to the client area and fits the
            // scene. It then sets a fixed camera position and target, so every attach starts from
            // the same camera.
            worldView.GotWindow(viewForm.Handle);
            OnSizeChanged(null, null);
            worldView.ShowAll(world, camera);

            camera.Position = new Vector3(3.5, -7, 6);
            camera.Target = new Vector3(3, 3.5, 1);
        }

        /// <summary>
        /// Detaches the OpenGL view from the view window.
        /// </summary>
        public virtual void DetachWorldViewFromHandle()
        {
            // Only releases the window; the renderer itself lives on until OnClosed.
            worldView.LostWindow();
        }

        /// <summary>
        /// Searches for a snap point in a 3d-view.
        /// </summary>
        /// <param name="sourceNode">the node the search should ignore</param>
        /// <param name="ignoreNodes">the geometry nodes to ignore</param>
        /// <param name="snapRadius">radius in screen pixels</param>
        /// <param name="snapDir">the snapping direction. To disable snapping on a specific axes, this should be NULL (snapping to every direction)</param>
        /// <returns>a point to snap to or null if no snapping is performed</returns>
        public virtual bool SnapToSnapPoints(ISceneNode sourceNode, ISceneNodeList ignoreNodes, int snapRadius, Vector3 snapDir)
        {
            return worldView.SnapToSnapPoints(sourceNode, ignoreNodes, snapRadius, snapDir, world, camera);
        }

        /// <summary>
        /// Searches for objects at a specified point.
        /// </summary>
        /// <param name="devPoint">the device point</param>
        private Collections.BaseObjectCollList ObjectUnderCursor(Point devPoint, ObjectDetectionArgs detectionArgs, bool breakAfterFirstObject)
        {
            // Walks along the view ray collecting objects. After each hit the ray restarts 0.001
            // beyond the hit point, so nodes behind it come next. Each hit maps to a document
            // object through its root group's GUID; duplicates and objects failing detectionArgs
            // are skipped, and the first accepted hit position goes into
            // detectionArgs.HitPosition.
            Collections.BaseObjectCollList hitObjects = new Collections.BaseObjectCollList();

            if (world.Empty) return hitObjects;

            bool first = true;

            ISceneNode hitNode = null;
            Vector3 hitPos = new Vector3();

            Vector2 mpos = new Vector2(devPoint.X + 0.5, devPoint.Y + 0.5);

            Ray ray = worldView.GetRay(mpos.x, mpos.y, camera);

            const int depth = 100;
            int i = 0;

            ISceneNode ignoreLabel = null;
            if (detectionArgs != null) ignoreLabel = detectionArgs.IgnoreNode;

            while (worldView.PickObject(mpos, ray, ignoreLabel, world, camera, ref hitNode, hitPos, SnapFlags.SnapAll, 5))
            {
                i++;
                // At most 100 hits are processed, which bounds the walk through stacked geometry.
                if (i > depth) break;

                // The origin moves past the hit so the same surface is not picked again.
                ray.origin = hitPos + ray.direction * 0.001;
                if (hitNode != null)
                {
                    IGroupNode group = hitNode.Root as IGroupNode;
                    if (group != null)
                    {
                        BaseObject baseObj = View.Document.FindBaseObjectByGuid(group.GUID) as BaseObject;
                        if ((baseObj != null) && (!hitObjects.Contains(baseObj)))
                        {
                            if ((detectionArgs == null) || (detectionArgs.Matches(baseObj)))
                            {
                                hitObjects.Add(baseObj);
                                if (first)
                                {
                                    if (detectionArgs != null)
                                    {
                                        detectionArgs.HitPosition.CopyValuesFrom(hitPos);
                                    }
                                    if (breakAfterFirstObject) break;
                                    first = false;
                                }
                            }
                        }
                    }
                }
            }

            return hitObjects;
        }
        #region [event handlers]

        #region [menu files]
        /// <summary>
        /// Fits the whole scene. In a top adjustment it then sets Psi 270 and Phi 0, and in a side
        /// adjustment it sets both to 0.
        /// </summary>
        protected virtual void OnCmdShowAll(object sender, EventArgs e)
        {
            if (worldView == null) return;
            
            worldView.ShowAll(world, camera);

            if (CurrentViewAdjustment == ViewAdjustment.Top)
            {
                camera.Psi = 270.0;
                camera.Phi = 0.0;
            }
            else if (CurrentViewAdjustment == ViewAdjustment.Side)
            {
                camera.Psi = 0.0;
                camera.Phi = 0.0;
            }

            viewForm.Invalidate();
        }

        /// <summary>
        /// Lets the user pick a 3D object file, creates a mesh object from it and inserts it into
        /// the active foil with undo. Errors are logged, and a message box appears if no mesh was
        /// created. The view is then fitted and the cursor restored.
        /// </summary>
        protected virtual void OnCmdLoadObject(object sender, EventArgs e)
        {
            if (worldView == null) return;

            CyOpenFileDialog dlg = new CyOpenFileDialog(CyFileType.Objects3D);

            if (dlg.ShowDialog() != DialogResult.OK) return;

            string path = dlg.ChosenFile;

            Cursor oldCursor = viewForm.Cursor;
            viewForm.Cursor = Cursors.WaitCursor;

            Graphics3D.BMeshObject mesh = null;

            try
            {
                mesh = new Graphics3D.BMeshObject(View.Document, path);
                View.Document.Insert(mesh, View.ActiveFoil, Document.UndoMode.CreateItem);
            }

            catch (Exception ex)
            {
                Logging.Log(this, "OnCmdLoadObject", ex.Message, LoggingType.Trace);
            }

            if (mesh == null)
                MessageBox.Show("Beim Laden des Objektes ist ein Fehler aufgetreten.", "Preview");

            OnCmdShowAll(null, null);

            viewForm.Invalidate();
            viewForm.Cursor = oldCursor;
        }
        #endregion

        #region [menu view]
        /// <summary>
        /// The menu item index chooses the mode: 0 world view, 1 wireframe, 2 flat, 3 Gouraud, 4
        /// Phong. Index 6 toggles orthographic projection without changing the mode, and any other
        /// index keeps the current mode.
        /// </summary>
        protected virtual void OnCmdDisplayMode(object sender, EventArgs e)
        {
            DisplayMode mode = worldView.DisplayMode;

            switch (((MenuItem)sender).Index)
            {
                case 0:
                    mode = DisplayMode.WorldView; 
                    break;
                case 1:
                    mode = DisplayMode.Wireframe;
                    break;
                case 2:
                    mode = DisplayMode.SurfaceFlat;
                    break;
                case 3:
                    mode = DisplayMode.SurfaceGouraud;
                    break;
                case 4:
                    mode = DisplayMode.SurfacePhong;
                    break;
                case 6:
                    camera.Ortho = !camera.Ortho;
                    viewForm.Invalidate();
                    return;
            }

            worldView.DisplayMode = mode;
            viewForm.Invalidate();
        }
        #endregion

        #region [menu background mode]
        /// <summary>
        /// Index 0 edits the renderer's background color with a color dialog. Indexes 1 to 4 browse
        /// for an image and use it with the Replace, Horizontal, Vertical or Min_Min background
        /// mode. A cancelled dialog, or any other index, only repaints.
        /// </summary>
        protected virtual void OnCmdBackMode(object sender, EventArgs e)
        {
            if (((MenuItem)sender).Index == 0)
            {
                // color dialog
                ColorDialog colorDlg = new ColorDialog();
                // set color
                Color initColor = Color.Black;
                worldView.BackgroundColor.CopyValuesTo(ref initColor);
                colorDlg.Color = initColor;
                // show color dialaog
                if (colorDlg.ShowDialog() == DialogResult.OK)
                {
                    worldView.BackgroundColor.CopyValuesFrom(colorDlg.Color);
                    viewForm.Invalidate();
                    return;
                }
            }
            else if (((MenuItem)sender).Index == 1)
            {
                string str = "";
                if (BrowseForTexture(ref str))
                {
                    Cursor oldCursor = viewForm.Cursor;
                    viewForm.Cursor = Cursors.WaitCursor;
                    backpicURL = str;
                    ITexture bitmap = SceneManager.LoadTexture(backpicURL, FileTypeCategoryType.Image);
                    if (bitmap != null)
                    {
                        worldView.BackgroundImage = bitmap;
                    }
                    worldView.BackgroundMode = BackgroundMode.Replace;
                    viewForm.Cursor = oldCursor;
                    viewForm.Invalidate();
                    return;
                }
            }
            else if (((MenuItem)sender).Index == 2)
            {
                string str = "";
                if (BrowseForTexture(ref str))
                {
                    Cursor oldCursor = viewForm.Cursor;
                    viewForm.Cursor = Cursors.WaitCursor;
                    backpicURL = str;
                    ITexture bitmap = SceneManager.LoadTexture(backpicURL, FileTypeCategoryType.Image);
                    if (bitmap != null)
                    {
                        worldView.BackgroundImage = bitmap;
                    }
                    worldView.BackgroundMode = BackgroundMode.Horizontal;
                    viewForm.Cursor = oldCursor;
                    viewForm.Invalidate();
                    return;
                }
            }
            else if (((MenuItem)sender).Index == 3)
            {
                string str = "";
                if (BrowseForTexture(ref str))
                {
                    Cursor oldCursor = viewForm.Cursor;
                    viewForm.Cursor = Cursors.WaitCursor;
                    backpicURL = str;
                    ITexture bitmap = SceneManager.LoadTexture(backpicURL, FileTypeCategoryType.Image);
                    if (bitmap != null)
                    {
                        worldView.BackgroundImage = bitmap;
                    }
                    worldView.BackgroundMode = BackgroundMode.Vertical;
                    viewForm.Cursor = oldCursor;
                    viewForm.Invalidate();
                    return;
                }
            }
            else if (((MenuItem)sender).Index == 4)
            {
                string str = "";
                if (BrowseForTexture(ref str))
                {
                    Cursor oldCursor = viewForm.Cursor;
                    viewForm.Cursor = Cursors.WaitCursor;
                    backpicURL = str;
                    ITexture bitmap = SceneManager.LoadTexture(backpicURL, FileTypeCategoryType.Image);
                    if (bitmap != null)
                    {
                        worldView.BackgroundImage = bitmap;
                    }
                    worldView.BackgroundMode = BackgroundMode.Min_Min;
                    viewForm.Cursor = oldCursor;
                    viewForm.Invalidate();
                    return;
                }
            }
            viewForm.Invalidate();
        }
        #endregion

        #region [menu front view]
        protected virtual void OnCmdOpenFrontView(object sender, EventArgs e)
        {
            OpenFrontView();
        }
        #endregion

        /// <summary>
        /// Opens a file dialog limited to material loaders. On OK it returns the chosen path and
        /// already writes it to the foil as the background image, before the caller loads the
        /// texture.
        /// </summary>
        protected bool BrowseForTexture(ref string fileName)
        {
            CyOpenFileDialog dlg = new CyOpenFileDialog(CyFileType.Materials, IOManager.IORegistry[CyFileType.Materials].Loaders);

            if (dlg.ShowDialog() != DialogResult.OK) return false;

            fileName = dlg.ChosenFile;
            
            BView3D view3d = viewFoil as BView3D;
            if (view3d != null)
            {
                view3d.VisuProps.BackgroundImage = fileName;
            }
            return true;
        }

        /// <summary> <see cref="RenderProgressEventArgs"/>.</summary>
        private void R_ProgressAbort(object sender, RenderProgressEventArgs e)
        {
            // Progress callback of Raytrace. Once raytracing is cleared (Escape) it aborts;
            // otherwise the status bar shows the percentage, or the done text at 100 or more.
            // DoEvents keeps key handling alive during the render, which is how Escape reaches
            // OnKeyUp.
            e.Abort = !raytracing;
            if (e.Abort)
            {
                Application.StatusbarText = ResourceHelper.GetString("strRayCanceled");
            }
            else
            {
                int progress = (int)e.Progress;
                if(progress >= 100)
                    Application.StatusbarText = ResourceHelper.GetString("strRayDone");
                else
                    Application.StatusbarText = string.Format(ResourceHelper.GetString("strRayProgress"), progress);
            }
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Renders the camera passed in, not the view's own, with a temporary image renderer at
        /// width x height and returns a copy of its target bitmap. The raytracing flag blocks
        /// reentry while rendering. Without a BView3D foil it cleans up and returns null. Unlike
        /// Raytrace, no progress handler is attached.
        /// </summary>
        public virtual Bitmap SavePicture(ICameraNode camera, int width, int height)
        {
            if (raytracing) return null;
            raytracing = true;
            Cursor oldCursor = viewForm.Cursor;
            viewForm.Cursor = Cursors.WaitCursor;
            IRendererImage renderImage = (IRendererImage)SceneManager.CreateRenderer("RendererImage");

            renderImage.GotWindow(viewForm.Handle);
            renderImage.Resize(width, height);
            renderImage.CopyBackgroundSettingsFrom(worldView);

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null)
            {
                renderImage.LostWindow();
                SceneManager.DisposeRenderer(renderImage);
                raytracing = false;
                viewForm.Cursor = oldCursor;
                return null;
            }

            view3d.RaytraceProps.ApplyToRenderer(renderImage);

            raytracing = true;
            renderImage.Render(world, camera);
            raytracing = false;

            // The bitmap is copied before the renderer that owns the target is disposed.
            Bitmap image = new Bitmap(renderImage.Target);

            renderImage.LostWindow();
            SceneManager.DisposeRenderer(renderImage);

            viewForm.Cursor = oldCursor;
            return image;
        }

        /// <summary>
        /// Raytraced Bild anzeigen.
        /// </summary>
        public virtual void Raytrace()
        {
            // Raytraces the whole client area without copying the background.
            Raytrace(0, 0, viewForm.ClientSize.Width, viewForm.ClientSize.Height, false);
        }

        /// <summary>
        /// Render raytraced image on window.
        /// </summary>
        /// <param name="x1">first x coordinate.</param>
        /// <param name="y1">first y coordinate.</param>
        /// <param name="x2">second x coordinate.</param>
        /// <param name="y2">second y coordinate.</param>
        /// <param name="copyBackground">copy 3d-background?</param>
        public virtual void Raytrace(int x1, int y1, int x2, int y2, bool copyBackground)
        {
            // Creates a temporary image renderer on the form, copies the live renderer's
            // background settings, applies the foil's raytrace properties and renders the
            // rectangle x1,y1 to x2,y2. raytracing stays true throughout, so paint and input
            // handlers stay idle. With copyBackground the current view is first rendered to a
            // bitmap and passed to the render.
            if (raytracing) return;
            raytracing = true;
            Cursor oldCursor = viewForm.Cursor;
            viewForm.Cursor = Cursors.WaitCursor;
            IRendererImage renderImage = (IRendererImage)SceneManager.CreateRenderer("RendererImage");

            renderImage.GotWindow(viewForm.Handle);
            renderImage.Resize(viewForm.ClientSize.Width, viewForm.ClientSize.Height);
            renderImage.CopyBackgroundSettingsFrom(worldView);

            BView3D view3d = viewFoil as BView3D;
            if (view3d == null)
            {
                renderImage.LostWindow();
                SceneManager.DisposeRenderer(renderImage);
                raytracing = false;
                viewForm.Cursor = oldCursor;
                return;
            }

            view3d.RaytraceProps.ApplyToRenderer(renderImage);
            renderImage.ProgressAbort += R_ProgressAbort;
            raytracing = true;

            Bitmap backgroundImage = null;
            if (copyBackground)
            {
                backgroundImage = Renderer.RenderToImage(world, camera, viewForm.ClientSize.Width, viewForm.ClientSize.Height);
            }
            renderImage.Render(world, camera, x1, y1, x2, y2, backgroundImage);

            raytracing = false;
            renderImage.LostWindow();
            SceneManager.DisposeRenderer(renderImage);
            viewForm.Cursor = oldCursor;
        }

        /// <summary>
        /// Runs a blocking loop until walkthrough is cleared. Each frame sets the eye height,
        /// applies mouse turns and wheel changes, moves by held keys and renders. DoEvents lets
        /// mouse and key events update the shared motion fields and downKeys between frames.
        /// </summary>
        public virtual void Walkthrough()
        {
            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return;
            WalkthroughSettings props = view3d.WalkthroughProps;

            if ((props == null) || (walkthrough)) return;

            downKeys.Clear();

            lastPosX = int.MaxValue;
            lastPosY = int.MaxValue;

            recentHorzMotion = 0;
            recentVertMotion = 0;
            recentZoomMotion = 0;

            walkthrough = true;
            Application.StatusbarText = ResourceHelper.GetString("strWalkthrough");
            ViewForm.Focus();

            double eyeHeight = props.InitialEyeHeight;

            // Unsigned subtraction of timeGetTime values stays correct across the 32-bit wrap of
            // the millisecond counter.
            uint oldTime = WinMMAPI.timeGetTime();

            // Turn per pixel of mouse motion: π/1000 times RotationSensitivity. At sensitivity 1,
            // a 10 pixel move gives about 0.0314.
            double horzSensitivity = (Math.PI / 1000) * props.RotationSensitivity;

            while (walkthrough)
            {
                uint newTime = WinMMAPI.timeGetTime();
                uint elapsedTime = newTime - oldTime;
                oldTime = newTime;

                bool shift = false;

                Vector3 posDelta = new Vector3(camera.Position);
                // Recomputed every frame from the active foil's drop level at the camera's x,y
                // plus eyeHeight, so the eye follows the ground.
                posDelta.z = activeFoil.GetDropLevel(posDelta.x, posDelta.y) + eyeHeight;

                Vector3 eyeUp = new Vector3(camera.Up);

                try
                {
                    if (recentHorzMotion != 0)
                    {
                        Matrix4 rotationMat = new Matrix4();
                        rotationMat.InitAxisRotated(eyeUp, horzSensitivity * recentHorzMotion);

                        camera.Direction = camera.Direction.Transformed(rotationMat);
                    }
                    // Vertical motion tilts around the level side axis. The tilt is applied only
                    // while the turned direction stays on the same side of the up axis.
                    if (recentVertMotion != 0)
                    {
                        // turning axis
                        Vector3 turnAxis = camera.Direction.CrossProduct(eyeUp);
                        turnAxis.z = 0;
                        turnAxis.Normalize();

                        // matrix around turning axis
                        Matrix4 rotationMat = new Matrix4();
                        rotationMat.InitAxisRotated(turnAxis, horzSensitivity * -recentVertMotion);

                        // get target direction after transformation
                        Vector3 targetDir = camera.Direction.Transformed(rotationMat);

                        // if target is to close to walker up axis (to flip), just break turn
                        if (targetDir.CrossProduct(eyeUp).DotProduct(turnAxis) > 0)
                        {
                            camera.Direction = targetDir;
                        }
                    }

                    if (recentZoomMotion != 0)
                    {
                        // A wheel delta of 120 changes eye height by one ElevationPerPixel; a
                        // delta of -240 lowers it by two.
                        double change = ((double)recentZoomMotion / 120d) * props.ElevationPerPixel;
                        eyeHeight += change;
                        posDelta.z += change;
                    }
                    // Motion is consumed, so each mouse event acts only once.
                    recentHorzMotion = 0;
                    recentVertMotion = 0;
                    recentZoomMotion = 0;
                }
                catch (Exception ex1)
                {
                    Logging.Log(this, ex1);
                }

                // Movement is planar: the view direction is flattened and normalized, and up × dir
                // gives the side vector.
                Vector3 dir = new Vector3(camera.Direction.x, camera.Direction.y, 0.0);
                dir.Normalize();

                Vector3 movement = Vector3.CrossProduct(eyeUp, dir);

                Vector3 delta = new Vector3();

                try
                {
                    // Opposite keys cancel out: holding forward and back adds dir and then its
                    // inverse.
                    foreach (Keys curMove in downKeys)
                    {
                        // Escape still in the key list also ends the loop.
                        if (curMove == Keys.Escape)
                        {
                            walkthrough = false;
                            break;
                        }

                        // Key settings are stored as int and compared with the numeric Keys value.
                        if ((int)curMove == props.MoveLeftKey)
                        {
                            delta.Translate(movement);
                        }
                        if ((int)curMove == props.MoveRightKey)
                        {
                            delta.Translate(movement.Inverted());
                        }
                        if ((int)curMove == props.MoveForwardKey)
                        {
                            delta.Translate(dir);
                        }
                        if ((int)curMove == props.MoveBackKey)
                        {
                            delta.Translate(dir.Inverted());
                        }

                        if (curMove == Keys.Shift || curMove == Keys.ShiftKey)
                        {
                            shift = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Log(this, ex);
                }

                double flySpeed = (elapsedTime / 1000d) * props.MovementSpeed;
                if (shift)
                {
                    flySpeed *= props.ShiftSpeedupFactor;
                }

                // A z scale of 0 keeps movement horizontal, so height comes only from drop level
                // and eyeHeight. Example: 50 ms at MovementSpeed 4 gives 0.2 units per frame for a
                // single key.
                delta.Scale(flySpeed, flySpeed, 0);
                posDelta.Translate(delta);

                // The target is placed one direction length ahead of the new position, which keeps
                // the view direction.
                camera.Target = posDelta + camera.Direction;
                camera.Position = posDelta;

                worldView.Render(world, camera);
                System.Windows.Forms.Application.DoEvents();
            }

            // Clears the walkthrough text once the loop has ended.
            Application.StatusbarText = "";
        }
        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Adds a 3d visualisation object to the scenegraph.
        /// </summary>
        /// <param name="visuObject">The 3d visualisation object</param>
        public void AddVisuObject(ISceneNode visuObject)
        {
            // Null throws. A node already in the world is ignored, and the view repaints only
            // while the view manager is enabled.
            if (visuObject == null) throw new BaseArgumentNullException("visuObject", "can't add to 3D-world");
            if (!world.Objects.Contains(visuObject))
            {
                world.AddObject(visuObject);
                if (viewMan.ViewManagerEnabled)
                    viewForm.Invalidate();
            }
        }

        /// <summary>
        /// Removes a 3d visualisation object from the scenegraph.
        /// </summary>
        /// <param name="visuObject">The 3d visualisation object</param>
        /// <param name="updateView">flag if the view has to be updated</param>
        public void RemoveVisuObject(ISceneNode visuObject, bool updateView)
        {
            // Removing a node that is not in the world does nothing; the view repaints only when
            // updateView is true.
            if (visuObject == null) throw new BaseArgumentNullException("visuObject", "can't add to 3D-world");
            if (world.Objects.Contains(visuObject))
            {
                world.RemoveObject(visuObject);
                if (updateView)
                    viewForm.Invalidate();
            }
        }

        /// <summary>
        /// Sets up the camera to correspond to a special saved viewpoint.
        /// </summary>
        /// <param name="viewPoint">The predefined viewpoint</param>
        public void SetViewpoint(BViewPoint viewPoint)
        {
            // Null throws; otherwise every camera parameter is copied from the viewpoint and the
            // view repaints.
            if (viewPoint == null)
                throw new BaseArgumentNullException("viewPoint");

            camera.FieldOfView = viewPoint.FieldOfView;
            camera.Ortho = viewPoint.Ortho;
            camera.Position = viewPoint.Position;
            camera.Target = viewPoint.Target;
            camera.Up = viewPoint.Up;
            viewForm.Invalidate();
        }

        /// <summary>
        /// Extracts the visual content of the 3D-scene to a 2D-list of 2d polygons.
        /// </summary>
        /// <param name="removeHiddenLines"><see langword="true"/> iff hidden lines should be removed</param>
        /// <returns>The graphic contents</returns>
        public Poly2List GetContentAsGraphics2D(bool removeHiddenLines)
        {
            //  calculate view direction

            Size clientSize = ViewForm.ClientSize;
            // The view direction comes from the ray through the client centre. phi is taken from
            // its x and y parts and psi from z against the horizontal length. When the horizontal
            // length is under 1e-5, phi is 0.
            Point middlePoint = new Point(clientSize.Width / 2, clientSize.Height / 2);

            Ray middleRay = GetViewRay(middlePoint);
            Vector2 xyDirection = new Vector2(middleRay.direction.x, middleRay.direction.y);

            double phi, psi;
            if (xyDirection.Length < 1.0e-5)
            {
                phi = 0.0;
                psi = Util.Atan2(middleRay.direction.z, 0.0);
            }
            else
            {
                phi = Util.Atan2(middleRay.direction.x, middleRay.direction.y);
                psi = Util.Atan2(middleRay.direction.z, xyDirection.Length);
            }

            // Composed from a coordinate system with negated z, two X rotations and a Z rotation
            // by phi, then inverted. Every mesh below is projected with it.
            Matrix4 trafo = new Matrix4();
            trafo.SetCoordinateSystem(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, -1));
            trafo *= Matrix4.RotationX(0, -1);
            trafo *= Matrix4.RotationX(-psi);
            trafo *= Matrix4.RotationZ(phi);
            trafo = trafo.Inverse();

            Poly2List resultList = new Poly2List();

            // fill 3D-Objects
            ViewManSection.TriangledObjectList contours = new ViewManSection.TriangledObjectList();

            // Each drawable scene node is turned into contour triangles using that transform;
            // entries with no scene node are skipped.
            foreach (IDisplayList displayObject in world.DrawableObjects)
            {
                if (displayObject == null) continue;

                ISceneNode node = displayObject.SceneNode;
                if (node == null) continue;

                contours.Add(new ViewManSection.MeshInfo(node, trafo, ViewMan2D.Representation2D.MeshObjectsContour));
            }

            // With hidden-line removal, all triangles go into one HiddenLine solver, and an edge
            // is visible when its triangle flag is not set. Without it, each triangle becomes a 2D
            // polygon as it is.
            if (removeHiddenLines)
            {
                Brivelin.CyMath.HiddenLine.HiddenLine hiddenLines = new Brivelin.CyMath.HiddenLine.HiddenLine(eUnitOfMeasurement.STL);

                foreach (ViewManSection.TriangledObject tObj in contours)
                {
                    if (tObj.faceTris == null) continue;

                    foreach (Triangle3 curTri in tObj.faceTris)
                    {
                        bool vis1, vis2, vis3;
                        vis1 = !TriangleNeighbours.TriangleGetFlag(curTri, 0);
                        vis2 = !TriangleNeighbours.TriangleGetFlag(curTri, 1);
                        vis3 = !TriangleNeighbours.TriangleGetFlag(curTri, 2);
                        hiddenLines.AddTriangle(curTri.p1, curTri.p2, curTri.p3, vis1, vis2, vis3, false, null);
                    }
                }

                Poly2List hiddenLinesResult = hiddenLines.Compute();
                if (hiddenLinesResult != null)
                    resultList.AddRange(hiddenLinesResult);
            }
            else
            {
                foreach (ViewManSection.TriangledObject tObj in contours)
                {
                    if (tObj.faceTris == null) continue;

                    foreach (Triangle3 curTri in tObj.faceTris)
                    {
                        if (curTri != null)
                            resultList.Add(new Poly2(curTri));
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// Extracts the camera and rendering informations from the 3d view.
        /// </summary>
        /// <returns>the view point</returns>
        public BViewPoint ExtractViewPoint()
        {
            // Returns null without a BView3D foil. Otherwise it fills a new viewpoint of the
            // active foil's document with the camera, the renderer's background colors and mode,
            // and the foil's raytrace properties.
            BView3D view3d = viewFoil as BView3D;
            if (view3d == null) return null;

            BViewPoint viewPoint = new BViewPoint(activeFoil.Document);
            viewPoint.Position = camera.Position;
            viewPoint.Target = camera.Target;
            viewPoint.Up = camera.Up;
            viewPoint.Ortho = camera.Ortho;
            viewPoint.FieldOfView = camera.FieldOfView;

            viewPoint.RenderProps.BackColor = worldView.BackgroundColor;
            viewPoint.RenderProps.HighColor = worldView.HighColor;
            viewPoint.RenderProps.LowColor = worldView.LowColor;
            viewPoint.RenderProps.TopColor = worldView.TopColor;
            viewPoint.RenderProps.BottomColor = worldView.BottomColor;
            viewPoint.RenderProps.BackMode = worldView.BackgroundMode;
            viewPoint.RaytraceProps.CopyValuesFrom(view3d.RaytraceProps);

            return viewPoint;
        }
        /// <summary>
        /// Creates one box hook per point of the object's polygon: the first contour of a Poly3Ex,
        /// or a plain Poly3. Nothing is created unless at least one point projects into the form.
        /// Each hook is added to the world and to hookInfoList with its point index.
        /// </summary>
        public virtual void ShowHooks(IReshapeable reshapeObj)
        {
            if (((reshapeObj.AllowedViews)
                & AllowedReshapeViews.View3D)
                != AllowedReshapeViews.View3D)
            {
                return;
            }

            if (reshapeObj.GeometricData == null) return;

            Poly3 geometryClone = null;
            Poly3 geometry = null;
            Poly3Ex geometryEx = reshapeObj.GeometricData as Poly3Ex;
            if (geometryEx != null && geometryEx.Contours.Count > 0)
            {
                geometry = geometryEx[0];
                geometryClone = new Poly3(geometryEx[0]);
            }
            else
            {
                geometry = reshapeObj.GeometricData as Poly3;
                if (geometry != null)
                {
                    geometryClone = new Poly3(geometry);
                }
            }

            if (geometryClone == null) return;

            bool cloneModified = false;
            // A two-point line gets an extra point: the line is shortened by half its length, and
            // its new p1 is inserted as point 1 and written back into the object's geometry. This
            // inserted point gets no hook.
            if (geometryClone.Points.Count == 2)
            {
                Line3 extendLine = new Line3(geometryClone.Points[0], geometryClone.Points[1]);
                extendLine.Extend(-extendLine.Length / 2,0);
                geometryClone.Points.Insert(1, extendLine.p1);
                geometry.CopyValuesFrom(geometryClone);
                cloneModified = true;
            }

            // The clone is moved into the local system of its polygon plane; the inverse of this
            // matrix later orients each hook box with the polygon.
            Matrix4 trafo = geometryClone.GetPolygonPlane().CreateInverseMatrix();

            geometryClone.Transform(trafo);

            // m starts as the working-plane point under the form centre and is replaced by the
            // first polygon point whose device position lies inside the form. If the last point is
            // reached without a match, ShowHooks returns.
            Point middlePoint = new Point(ViewForm.Size.Width / 2, ViewForm.Size.Height / 2);
            Vector3 m = DCtoWC(middlePoint);

            for (int i = 0; i < geometryClone.Points.Count; i++)
            {
                if (i == 1 && cloneModified)
                    continue;

                Vector3 p = geometry.Points[i];
                Point p2d = WCtoDC(p);
                if ((p2d.X <= ViewForm.Size.Width && p2d.Y <= ViewForm.Size.Height) && (p2d.X > -1 && p2d.Y > -1))
                {
                    m = p;
                    break;
                }

                if (i == geometryClone.Points.Count - 1)
                    return;
            }
            for (int i = 0; i < geometryClone.Points.Count; i++)
            {
                if (i == 1 && cloneModified)
                    continue;

                // Every box is sized at m, so all hooks share one world size; each is then moved
                // to its own point.
                ISceneNode hook = CreateBoxedPointAt(trafo.Inverse(), m);

                // A bool tag on a point sets the visibility of that point's hook.
                if (geometryClone.Points[i].Tag is bool)
                {
                    hook.Visible = (bool)geometryClone.Points[i].Tag;
                }

                hook.TransformControl.MoveTo(geometry.Points[i]);

                AddVisuObject(hook);

                hookInfoList.Add(new HookInformation(i, hook.GUID, (BaseObject)reshapeObj));
            }
        }

        /// <summary>
        /// Builds one hook box. It clones the shared template, scales it to the world size of
        /// HookSize*2 pixels at p, adds twelve cube edges as colored lines, applies the scale to
        /// the geometry and then sets transMatrix.
        /// </summary>
        private ISceneNode CreateBoxedPointAt(Matrix4 transMatrix, Vector3 p)
        {
            System.Drawing.Color col = System.Drawing.Color.Blue;
            Color4 col4 = ConvCoColor.ToCo4(col);
            col4 = ConvCoColor.ToCo4(Application.Settings.Selection.HookColor);


            double scale = 1;
            if (sphereNode == null)
            {
                /*
                          * This chunk of code creates the initial node
                          */

                sphereNode = SceneManager.CreateSceneNode("BoxNode");

                sphereNode.Material = SceneManager.CreateBaseMaterial();
                sphereNode.Material.Transparency = 0.55;
                sphereNode.Material.BaseColor = new Color4(col4);
            }

            Point p1 = WCtoDC(p);
            // p2 lies HookSize*2 pixels right of p's projection. The box size is the distance from
            // the foot of p on the first ray to that foot's foot on the second ray, at least
            // 0.0005. With HookSize 5 the box spans about 10 pixels at p.
            Point p2 = new Point((p1.X + (Application.Settings.Selection.HookSize * 2)), p1.Y);


            Ray ray = GetViewRay(p1);
            Ray ray2 = GetViewRay(p2);
            double bullshit = 0;
            Vector3 plumb = null;

            Vector3 c1, c2;

            plumb = Vector3.PlumbPoint(p, ray.origin, ray.origin + ray.direction, ref bullshit);
            c1 = plumb;
            c2 = Vector3.PlumbPoint(c1, ray2.origin, ray2.origin + ray2.direction, ref bullshit);

            if (c2 != null)
            {
                double size = c1.GetDistanceTo(c2);
                scale = Math.Max(0.0005, size);
            }

            ISceneNode ret = sphereNode.Clone(false, false);

            // Makes sure the template itself is not in the world; only clones are shown.
            RemoveVisuObject(sphereNode, true);

            foreach (ColoredLine3 line in sphereNode.Lines3D)
                line.ParentNode = sphereNode;

            ret.TransformControl.ScaleBy(scale, scale, scale);

            // The edges lie on a cube of side scale centred at the origin. One segment is
            // translated around the cube in three groups of four, giving twelve lines.
            Rect3 rect = new Rect3(new Vector3(-scale / 2, -scale / 2, -scale / 2), scale, scale);
            Line3 l = new Line3(rect.leftBottom, rect.RightBottom);

            Color4 linecol = col4;
            ColoredLine3 cl = new ColoredLine3(l, false, linecol,
                ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor), false, null, false);
            ret.Lines3D.Add(cl);

            l.Translate(0, 0, scale);
            cl = new ColoredLine3(l, false, linecol, ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor),
                false, null, false);
            ret.Lines3D.Add(cl);

            l.Translate(0, scale, 0);
            cl = new ColoredLine3(l, false, linecol, ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor),
                false, null, false);
            ret.Lines3D.Add(cl);

            l.Translate(0, 0, -scale);
            cl = new ColoredLine3(l, false, linecol, ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor),
                false, null, false);
            ret.Lines3D.Add(cl);

            l.p1 = new Vector3(-scale / 2, -scale / 2, -scale / 2);
            l.p2 = new Vector3(-scale / 2, scale / 2, -scale / 2);

            cl = new ColoredLine3(l, false, linecol, ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor),
                false, null, false);
            ret.Lines3D.Add(cl);

            l.Translate(0, 0, scale);
            cl = new ColoredLine3(l, false, linecol, ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor),
                false, null, false);
            ret.Lines3D.Add(cl);

            l.Translate(scale, 0, 0);
            cl = new ColoredLine3(l, false, linecol, ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor),
                false, null, false);
            ret.Lines3D.Add(cl);

            l.Translate(0, 0, -scale);
            cl = new ColoredLine3(l, false, linecol, ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor),
                false, null, false);
            ret.Lines3D.Add(cl);

            l.p1 = new Vector3(-scale / 2, -scale / 2, -scale / 2);
            l.p2 = new Vector3(-scale / 2, -scale / 2, scale / 2);

            cl = new ColoredLine3(l, false, linecol, ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor),
                false, null, false);
            ret.Lines3D.Add(cl);

            l.Translate(scale, 0, 0);
            cl = new ColoredLine3(l, false, linecol, ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor),
                false, null, false);
            ret.Lines3D.Add(cl);

            l.Translate(0, scale, 0);
            cl = new ColoredLine3(l, false, linecol, ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor),
                false, null, false);
            ret.Lines3D.Add(cl);

            l.Translate(-scale, 0, 0);
            cl = new ColoredLine3(l, false, linecol, ConvCoColor.ToCo4(Application.Settings.Selection.SelectionColor),
                false, null, false);
            ret.Lines3D.Add(cl);

            // The scale is applied to the geometry first, then the node's transform is set to
            // transMatrix.
            ret.ApplyTransformToGeometry();
            ret.TransformControl.SetTransform(transMatrix);

            return ret;
        }

        /// <summary>
        /// Removes every hook node still found by GUID and clears the list, whatever object is
        /// passed. Only the last removal repaints: with 5 hooks only i = 4 passes i &gt; 3.
        /// </summary>
        public virtual void HideHooks(IReshapeable reshapeable3D)
        {
            for (int i = 0; i < hookInfoList.Count; i++)
            {
                ISceneNode visNode = SceneManager.FindSceneNode(hookInfoList[i].Hook3DGuid);
                if (visNode != null)
                {
                    RemoveVisuObject(visNode, (i > hookInfoList.Count - 2));
                }
            }
            hookInfoList.Clear();
        }


        /// <summary>
        /// Returns the hook whose node GUID matches, or null.
        /// </summary>
        public HookInformation FindHookInfoByGuid(Guid guid)
        {
            return hookInfoList.Find(delegate(HookInformation hookInfo) { return hookInfo.Hook3DGuid == guid; });
        }
        #endregion

        /// <summary>
        /// A top adjustment only sets the mode and the status text. A side adjustment also pushes
        /// an exclusive ToolViewAdjustment built with center and cameraPosition. Both cases then
        /// redraw all objects.
        /// </summary>
        public void AdjustView(bool showTopView, Vector3 center, Vector3 cameraPosition)
        {

            if (showTopView)
            {
                CurrentViewAdjustment = ViewAdjustment.Top;
                Application.StatusbarText = Brivelin.CyCore.Resources.Strings.srtViewAdjustmentTop + " - " +
                                            Brivelin.CyCore.Resources.Strings.strCancelWithEscape;

            }
            else
            {
                CurrentViewAdjustment = ViewAdjustment.Side;
                
                Tools.ToolViewAdjustment t =new Tools.ToolViewAdjustment(viewMan.ViewManDoc,ActiveFoil,"",null,Tools.Tool.ExclusiveMode.Exclusive,this,center,cameraPosition);
                viewMan.ViewManDoc.ToolStack.Push(t,true);
                

                Application.StatusbarText = Brivelin.CyCore.Resources.Strings.strViewAdjustmentSide;
                

            }
            UpdateView(ViewUpdateReason.RedrawAllObjects, this);
        }

        /// <summary>
        /// When a north arrow is added, the sun and moon settings are reapplied from the foil when
        /// it has them, otherwise from the application settings, and the view repaints.
        /// </summary>
        private void NorthArrow_Added(BaseObjectEventArgs eventArgs)
        {
            if (eventArgs.Sender is BNorthArrow)
            {
                BView3D view3d = viewFoil as BView3D;
                Graphics3D.SunAndMoonData sunMoonData = null;
                if (view3d != null)
                {
                    sunMoonData = view3d.SunAndMoonProps;
                }
                if (sunMoonData != null)
                {
                    sunMoonData.ApplyToViewMap(this);
                }
                else
                {
                    Application.VisuSettings.SunAndMoon.ApplyToViewMap(this);

                }
                viewForm.Invalidate();
            }
        }
       
        /// <summary>
        /// Returns the first hook whose owner has the same ObjectGuid, or null.
        /// </summary>
        protected HookInformation FindHookInfoByBaseObject(BaseObject baseObject)
        {
            return hookInfoList.Find(delegate(HookInformation hookInfo) { return hookInfo.BaseObject.ObjectGuid == baseObject.ObjectGuid; });
        }

        /// <summary>
        /// Snaps at the pixel centre within SnapRadius. A line-intersection hit on a hook box snaps
        /// again with that box ignored, using only line, endpoint and point-plane snapping. A final
        /// hit sets lastPickedObject and lastPickedPosition; a miss clears only lastPickedObject.
        /// </summary>
        protected SnapResult SnapCursor(int X, int Y)
        {
            bool hit = false;
            SnapResult snapResult = new SnapResult();
            SceneNodeList hays = null;
            hit = worldView.SnapCursor(X + 0.5, Y + 0.5, world, camera, (ISceneNode)null, SnapFlags.SnapAll, Application.Settings.Snap.SnapRadius, ref snapResult);

            if (hit && snapResult.SnappedOn == SnapFlags.LineIntersections)
            {
                if (hookInfoList.Find(delegate(HookInformation hookInfo) { return hookInfo.Hook3DGuid == snapResult.NodeHit.GUID; })!=null)
                {
                    hays = new SceneNodeList();

                    hays.Add(snapResult.NodeHit);
                    hit = worldView.SnapCursor(X + 0.5, Y + 0.5, world, camera, hays, SnapFlags.SnapOnLines | SnapFlags.LineEndpoints | SnapFlags.SnapOnPointPlane, Application.Settings.Snap.SnapRadius, ref snapResult);

                }


            }
            if (hit)
            {
                lastPickedObject = snapResult.NodeHit;
                lastPickedPosition = snapResult.PointHit;
            }
            else
            {
                lastPickedObject = null;
            }
            return snapResult;

        }
		#endregion
    }
}
