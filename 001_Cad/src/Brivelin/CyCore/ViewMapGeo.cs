using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil.IO;
using Brivelin.CyGUI;
using Brivelin.CyCore.Views;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Enums;
using Brivelin.CyCore.SplineEditor;
using Brivelin.CyCore.V2D;
using Brivelin.CyVisu.Public;
using Brivelin.CyCore.Tools.MultiCopy;
using Brivelin.CyUtil;

namespace Brivelin.CyCore
{
    /// <summary>
    /// Base class for all view maps (2D, 3D, ...)
    /// </summary>
    public abstract class ViewMapGeo : IViewMapGeo
    {
        /// <summary>
        /// The factor of 1.4 is applied per zoom step and its reciprocal zooms out, so one step in
        /// followed by one step out restores the scale (1.4 × 1/1.4 = 1).
        /// </summary>
        protected const double zoomFactor = 1.4;

        /// <summary>
        /// Handlers receive the single selected object together with the menu being built, and may
        /// append items to it.
        /// </summary>
        public delegate void AddingCustomTasksEventHandler(BaseObject baseObject, ContextMenu contextMenu);

        /// <summary>
        /// View map for which the active id of the context menu of registered edit tools is specific id.
        /// </summary>
        public static Guid EditToolContextMenuID = new Guid("{5FEDAEB9-CEF7-4cd7-8BD9-E938489B5696}");
        /// <summary>
        /// View map for which the active id of the menu where registered shortcut will invoke the specific id.
        /// </summary>
        public static Guid RegisteredShortcutMenuID = new Guid("{5FEDAEB9-CEF7-4cd7-8BD9-E938489B5696}");
        /// <summary>
        /// Dictionary with all registered shortcuts.
        /// </summary>
        public readonly static CyUtil.Collections.BaseDictionary<Keys, PlugIn.ToolsData> RegisteredShortcuts = new CyUtil.Collections.BaseDictionary<Keys, PlugIn.ToolsData>();

        /// <summary>
        /// Each pan step moves the view by 20 pixels; left and up pass -20, right and down pass
        /// +20.
        /// </summary>
        protected internal const int panStep = 20;
        protected Point currentMousePos;
        protected IView view;
        protected ViewManGeo viewMan;
        protected Vector3 lastPointDrawn;
        protected BFoil activeFoil;
        protected bool cursorCleared;
        protected SnapInfo cursorSnapInfo;
        protected ContainerControl viewForm;
        protected BView viewFoil;
        protected bool dragStarting;
        protected Point mousePos;
        protected string lastDragFileName;
        protected CyFileType lastDragFileType;
        protected const double dragThreshold = 3.0;
        protected const int minDC = -16384;
        protected const int maxDC = 16384;

        /// <summary>
        /// Fired when a context menu on this view map wants to be filled with additional custom tasks.
        /// </summary>
        public event AddingCustomTasksEventHandler AddingAdditionalTasks;

        #region Abstract methods =================================================================

        /// <summary>
        /// This method will be called first after the view map has
        /// been created. It can be overriden to apply a mapping
        /// for the world coordinate frame to a pixel coordinate frame.
        /// </summary>
        public abstract void InitViewMap(Vector3 wcMin, Vector3 wcMax);

        /// <summary>
        /// Convert device coordinates into world coordinates.
        /// Z will be zero in 2D mode.
        /// </summary>
        public abstract Vector3 DCtoWC(Point pixPoint);

        /// <summary>
        /// Convert world coordinates into device coordinates.
        /// </summary>
        public abstract Point WCtoDC(Vector3 worldPoint);

        /// <summary>
        /// This method will be called after the model has changed 
        /// in a way that the views must be notified of
        /// </summary>
        public abstract void UpdateView(ViewUpdateReason reason, IViewMap viewMap);

        /// <summary>
        /// This method will be called to draw the current selection to a specific
        /// graphics object, e.g. that of the MDI parent window.
        /// </summary>
        /// <remarks>in 2D views a rotation is already applied, if needed</remarks>
        public abstract void UpdateView(ViewUpdateReason reason, IViewMap viewMap, Graphics graphics);

        /// <summary>
        /// This method will be called by the view form to re-draw the
        /// the client view
        /// </summary>
        public abstract void OnPaint(object sender, PaintEventArgs e);

        /// <summary>
        /// This method will be called by the view form when the user resizes
        /// the view window.
        /// </summary>
        public abstract void OnSizeChanged(object sender, EventArgs e);

        /// <summary>
        /// Snap to grid, points of geometries, gizmos, etc.
        /// </summary>
        public abstract bool Snap(Vector3 point, SnapInfo snapInfo);

        /// <summary>
        /// Selects all objects located at the given point.
        /// </summary>
        public abstract bool SelectByPoint(Vector3 point, SelectionList selectedObjects);

        /// <summary>
        /// The specified texture is resolved from the texture under the cursor position.  Use
        /// this if you want to replace the texture image or need to test whether there is
        /// any texturemap under the cursor.
        /// </summary>
        public abstract IMaterial MaterialUnderCursor(Point point, ref Transform3D texTrans);

        /// <summary>
        /// Retrieve the view ray along the given pixel point.  If the pixel
        /// point is not inside the view port, null will be returned.
        /// </summary>
        public abstract Ray GetViewRay(Point pixPoint);

        /// <summary>
        /// Retrieve the view ray starting at the given world point.
        /// </summary>
        public abstract Ray GetViewRay(Vector3 worldPoint);

        /// <summary>
        /// This routine does the work of a Zoom
        /// </summary>
        public abstract void ZoomFactor(double factor, bool immediateUpdate);

        /// <summary>
        /// This routine will zoom out so that all geometries will
        /// be visible. Plus some space all around is added.
        /// </summary>
        public abstract void ShowAll();

        /// <summary>
        /// Move view by panStep pixels in positive x direction.
        /// </summary>
        public abstract void PanStepX(int panStep, bool immediateUpdate);

        /// <summary>
        /// Move view by panStep pixels in positive y direction.
        /// </summary>
        public abstract void PanStepY(int panStep, bool immediateUpdate);

        /// <summary>
        /// Retrieve an image of the current device given a specified device-size.
        /// The given width and height values will be the size of the retrieved images.
        /// </summary>
        public abstract Image GetImage(int width, int height);
        #endregion

        #region Construction + Destruction ========================================================
        /// <summary>
        /// Constructor.  Caller must call InitViewMap afterwards.
        /// </summary>
        public ViewMapGeo(IView view, ViewManGeo viewMan)
        {
            // viewForm is null when the view is not a ContainerControl; drag-drop insertion and
            // focus handling rely on it being set.
            this.view = view;
            this.viewForm = this.view as ContainerControl;
            this.viewMan = viewMan;

            // add new object to the current collection
            this.viewMan.Add(this);

            // set various members
            this.cursorCleared = true;

            // initalize view members
            this.currentMousePos = new Point(0, 0);
            this.lastPointDrawn = new Vector3(0, 0, 0);
        }
        #endregion

        /// <summary>
        /// This routine will print the action of the current ViewMap.  
        /// It will show the print dialog, and does the actual printing.
        /// 
        /// </summary>
        public virtual void Print()
        {
        }

        #region Events ===========================================================================
        /// <summary>
        /// This method will be called by the view form when the 
        /// view has changed to the foreground
        /// </summary>
        public virtual void OnActivated(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This method will be called by the view form
        /// when the view has changed to the backgound
        /// </summary>
        public virtual void OnDeactivated(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This method will be called by the view form
        /// when it is going to close.
        /// Set e.Cancel to true to prevent the closing.
        /// </summary> 
        public virtual void OnClosing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// This method will be called after the view has closed
        /// </summary> 
        public virtual void OnClosed(Object sender, EventArgs e)
        {
            // The tool stack is told first, while the view manager still holds this map and its
            // objects, so running tools can detach from this view before it is disabled.
            this.ToolStack.NotifyViewClosed(this);

            // The manager is disabled before its objects are removed so that no mouse or key
            // handler acts on a half-emptied manager; every input handler returns early while
            // ViewManagerEnabled is false.
            this.viewMan.Disable(true);
            this.viewMan.RemoveAllObjects(false);

            // Disposal is optional: only subclasses that implement IDisposable release resources
            // here.
            IDisposable disposableMap = this as IDisposable;
            if (disposableMap != null)
            {
                disposableMap.Dispose();
            }

            // Removal from the manager comes last, undoing the Add made in the constructor, so the
            // map stays registered until its own clean-up has finished.
            this.viewMan.Remove(this);
        }

        /// <summary>
        /// This method handles the visibility changed event of the underlying view window.
        /// If the view gets invisible, the corresponding view map will be frozen. This
        /// minimizes the calculation amount for the document performing; this is especially
        /// useful if you have several windows opened.
        /// </summary>
        public virtual void OnVisibleChanged(Object sender, EventArgs e)
        {
            Form form = sender as Form;
            if (form == null)
            {
                return;
            }

            // A hidden form freezes the manager to save work in background windows, and becoming
            // visible again unfreezes it.
            if (viewMan != null)
            {
                if (form.Visible)
                {
                    viewMan.UnFreeze();
                }
                else
                {
                    viewMan.Freeze();
                }
            }


            if (view != null)
            {
                // The visibility is mirrored into the view's form properties.
                view.FormProps.FormProps.Visible = form.Visible;
            }
        }

        /// <summary>
        /// This method will be called by the view form when the user
        /// enters the region occupied by the view.
        /// </summary>
        public virtual void OnMouseEnter(Object sender, EventArgs e)
        {
            this.ToolStack.OnMouseEnter(sender, e, this);
        }

        /// <summary>
        /// This method will be called by the view form when the user
        /// leaves the region occupied by the view.
        /// </summary>
        public virtual void OnMouseLeave(Object sender, EventArgs e)
        {
            this.ToolStack.OnMouseLeave(sender, e, this);
        }

        /// <summary>
        /// This method will be called by tghe view form when the user
        /// moves the mouse while the view has input focus.
        /// </summary>
        public virtual void OnMouseMove(Object sender, MouseEventArgs e)
        {
            // The tool stack is fetched before the enabled check; the getter can return null after
            // showing a message if the document is not reachable.
            ToolStack toolStack = this.ToolStack;

            if (this.viewMan != null)
            {
                if (!this.viewMan.ViewManagerEnabled)
                {
                    return;
                }
            }

            toolStack.OnMouseMove(sender, e, this);

            // The last mouse position is stored only while the manager is enabled; the Multiply
            // and Divide keys zoom about this point.
            this.currentMousePos.X = e.X;
            this.currentMousePos.Y = e.Y;
        }

        /// <summary>
        /// This method will be called by the view form when the user
        /// presses a mouse button while the view has input focus.
        /// </summary>
        public virtual void OnMouseDown(Object sender, MouseEventArgs e)
        {
            ToolStack toolStack = this.ToolStack;

            if (this.viewMan != null)
            {
                if (!this.viewMan.ViewManagerEnabled)
                {
                    return;
                }
            }

            // With no tool active, a left or middle press first pushes a selection tool, so that
            // the same press is then delivered to it: left starts multi-selection, middle starts
            // rectangle selection with panning.
            if (toolStack.IsEmpty)
            {
                if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Middle))
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        toolStack.Push(new Tools.ToolSelect(this.view.Document, Tools.ToolSelect.BehaviourFlags.MultiSelect), true);
                    }
                    else if (e.Button == MouseButtons.Middle)
                    {
                        toolStack.Push(new Tools.ToolSelect(this.view.Document, Tools.ToolSelect.BehaviourFlags.RectSelect | Tools.ToolSelect.BehaviourFlags.PanMode), true);
                    }
                }
            }

            toolStack.OnMouseDown(sender, e, this);
        }

        public virtual void OnMouseUp(Object sender, MouseEventArgs e, ContextMenu contextMenu)
        {
            if (this.viewMan != null)
            {
                if (!this.viewMan.ViewManagerEnabled)
                {
                    return;
                }
            }
            if (e.Button == MouseButtons.Right)
            {
                if (contextMenu != null)
                {
                    // Check if a customized custom tasks will be added to the context menu first.
                    ICustomTaskProvider taskProvider = this.ViewFoil as ICustomTaskProvider;
                    if (taskProvider != null)
                    {
                        CustomTaskList tasks = new CustomTaskList();
                        if (taskProvider.AddCustomTasks(tasks))
                        {
                            foreach (CustomTask item in tasks)
                            {
                                contextMenu.MenuItems.Add(new MenuItem(item.Text, item.OnClick, item.Shortcut));
                            }
                            contextMenu.MenuItems.Add("-");
                        }
                    }

                    MenuItem.MenuItemCollection menuItems = contextMenu.MenuItems;

                    // When objects are selected, the view commands are moved into a "view tools"
                    // submenu so that the top level stays free for object commands.
                    if (this.view.Document.SelectedObjects.Count > 0)
                    {
                        MenuItem itemViewTools = new MenuItem(ResourceHelper.GetString("mnuToolView"));
                        contextMenu.MenuItems.Add(itemViewTools);
                        menuItems = itemViewTools.MenuItems;
                    }

                    MenuItem item1 = new MenuItem(ResourceHelper.GetString("mnuVisibilities"), new EventHandler(OnCmdViewVisibilities), Shortcut.None);
                    menuItems.Add(item1);

                    MenuItem itemProperties = new MenuItem(ResourceHelper.GetString("mnuProperties"), new EventHandler(OnCmdViewProperties), Shortcut.None);
                    menuItems.Add(itemProperties);
                }
            }

        }

        public virtual void OnMouseWheel(Object sender, MouseEventArgs e)
        {
            ToolStack toolStack = this.ToolStack;
            // Holding Alt always bypasses the active tool, so the wheel navigates the view even
            // while a tool that consumes the wheel is running.
            if (!toolStack.IsEmpty && toolStack.Peek().IsProcessingMouseWheel && ((Control.ModifierKeys & Keys.Alt) == 0))
            {
                toolStack.OnMouseWheel(sender, e, this);
            }
            else
            {
                // The cursor position is converted to world coordinates once, before any branch,
                // so zooming at the cursor keeps that world point fixed.
                Point p = new Point(e.X, e.Y);
                Vector3 pCursor = this.DCtoWC(p);
                if ((Control.ModifierKeys & Keys.Control) != 0)
                {
                    if ((Control.ModifierKeys & Keys.Shift) != 0)
                    {
                        // With OldZoom set, the roles of Ctrl+Shift+wheel and plain wheel are
                        // swapped: Ctrl+Shift zooms at the cursor and the plain wheel pans
                        // vertically.
                        if (Application.Settings.Input.OldZoom)
                        {
                            if (e.Delta > 0)
                            {
                                this.ZoomInAtCursorPos(pCursor);
                            }
                            else
                            {
                                this.ZoomOutAtCursorPos(pCursor);
                            }
                        }
                        else
                        {
                            if (e.Delta > 0)
                            {
                                this.PanUp();
                            }
                            else
                            {
                                this.PanDown();
                            }
                        }
                    }
                    else
                    {
                        // Ctrl+wheel zooms about the view rather than the cursor; a positive Delta
                        // (wheel forward) zooms in.
                        if (e.Delta > 0)
                        {
                            this.ZoomIn();
                        }
                        else
                        {
                            this.ZoomOut();
                        }
                    }
                }
                else
                {
                    // Shift+wheel pans horizontally; wheel forward pans left by panStep pixels.
                    if ((Control.ModifierKeys & Keys.Shift) != 0)
                    {
                        if (e.Delta > 0)
                        {
                            this.PanLeft();
                        }
                        else
                        {
                            this.PanRight();
                        }
                    }
                    else
                    {
                        if (Application.Settings.Input.OldZoom)
                        {
                            if (e.Delta > 0)
                            {
                                this.PanUp();
                            }
                            else
                            {
                                this.PanDown();
                            }
                        }
                        else
                        {
                            if (e.Delta > 0)
                            {
                                this.ZoomInAtCursorPos(pCursor);
                            }
                            else
                            {
                                this.ZoomOutAtCursorPos(pCursor);
                            }
                        }
                    }
                }
            }
        }

        public virtual void OnDoubleClick(Object sender, EventArgs e)
        {
            this.ToolStack.OnDoubleClick(sender, e, this);
        }

        /// <summary>
        /// This method will be called when the user presses a key
        /// while the view has input focus.
        /// </summary>
        public virtual void OnKeyDown(Object sender, KeyEventArgs e)
        {
            ToolStack toolStack = this.ToolStack;

            PlugIn.ToolsData toolConfig;
            // A registered shortcut takes precedence over every built-in key below, including
            // Escape and the pan keys.
            if (RegisteredShortcuts.Count > 0 && RegisteredShortcuts.ContainsKey(e.KeyCode))
            {
                toolConfig = RegisteredShortcuts[e.KeyCode];
                if (toolConfig != null && toolConfig.ToolClickHandler != null)
                {
                    // A 2D-only shortcut pressed in a non-2D view is swallowed: it neither runs
                    // nor reaches the built-in keys.
                    if (toolConfig.SupportView2DOnly && (this is ViewMap2D) == false)
                        return;

                    toolConfig.ToolClickHandler(this.View, RegisteredShortcutMenuID);
                    return;
                }
            }

            switch (e.KeyCode)
            {
                case Keys.Home:
                    this.ZoomAll();
                    break;

                case Keys.Add:
                case Keys.Oemplus:
                    this.ZoomIn();
                    break;

                case Keys.Subtract:
                case Keys.OemMinus:
                    this.ZoomOut();
                    break;

                case Keys.Multiply:
                    Vector3 pMul = this.DCtoWC(this.currentMousePos);
                    this.ZoomInAtCursorPos(pMul);
                    break;

                case Keys.Divide:
                    Vector3 pDiv = this.DCtoWC(this.currentMousePos);
                    this.ZoomOutAtCursorPos(pDiv);
                    break;
                // NumPad0 is an alternative to Home for ZoomAll.
                case Keys.NumPad0:
                    this.ZoomAll();
                    break;

                case Keys.Left:
                case Keys.NumPad4:
                    this.PanLeft();
                    break;

                case Keys.Right:
                case Keys.NumPad6:
                    this.PanRight();
                    break;

                case Keys.Up:
                case Keys.NumPad8:
                    this.PanUp();
                    break;

                case Keys.Down:
                case Keys.NumPad2:
                    this.PanDown();
                    break;

                // With no tool running, Escape clears the selection; otherwise the running tool
                // gets the key, usually to cancel itself.
                case Keys.Escape:
                    if (toolStack.IsEmpty)
                    {
                        this.view.Document.SelectObjects(null, true);
                    }
                    else
                    {
                        toolStack.OnKeyDown(sender, e, this);
                    }
                    break;

                case Keys.D:
                    Measuring.Measuring.OnMeasuringHow1Click(this.View);
                    break;

                case Keys.H:
                    Guides.Guides.OnGuideHow2Click(this.view, "GuideLine");
                    break;

                case Keys.G:
                    Guides.Guides.OnGuideHow1Click(this.view, "GuideLine");
                    break;

                case Keys.P:
                    Guides.Guides.OnGuideHow8Click(this.view, "GuideLine");
                    break;

                // C duplicates the selection through the clipboard and starts pasting at once;
                // nothing happens with an empty selection.
                case Keys.C:
                    if (this.View.Document.SelectedObjects.Count > 0)
                    {
                        this.View.Document.CopySelection();
                        this.View.Document.Paste(this.view, true);
                    }
                    break;
                case Keys.R:
                    if (this.View.Document.SelectedObjects.Count > 0)
                        this.View.Document.MoveSelection(this.view, true);
                    break;

                // Only keys not handled above reach the active tool.
                default:
                    toolStack.OnKeyDown(sender, e, this);
                    break;
            }
        }

        /// <summary>
        /// This method will be called when the user releases a key
        /// while the view has input focus.
        /// </summary>
        public virtual void OnKeyUp(Object sender, KeyEventArgs e)
        {
            ToolStack toolStack = this.ToolStack;
            toolStack.OnKeyUp(sender, e, this);
        }

        /// <summary>
        /// This method will be called to process a command key
        /// while the view has input focus.
        /// </summary>
        public virtual bool ProcessDialogKey(Keys keyData)
        {
            // Arrow keys are consumed here as dialog keys so that Windows Forms does not use them
            // for focus navigation; returning true marks them handled.
            switch (keyData)
            {
                case Keys.Left:
                    this.PanLeft();
                    return true;

                case Keys.Right:
                    this.PanRight();
                    return true;

                case Keys.Up:
                    this.PanUp();
                    return true;

                case Keys.Down:
                    this.PanDown();
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// This method will be called when a dropped object is released 
        /// over the view.
        /// </summary>
        public virtual void OnDragDrop(Object sender, DragEventArgs e)
        {
            ToolStack toolStack = this.ToolStack;

            // A drop only acts on the file recorded by OnDragEnter; a drag that entered with an
            // unknown file type does nothing.
            if (string.IsNullOrEmpty(this.lastDragFileName) || this.lastDragFileType == CyFileType.None)
            {
                return;
            }

            this.StartInsertionTool(this.lastDragFileName, this.lastDragFileType, (int)e.KeyState);
        }

        /// <summary>
        /// This method will be called when a dragged object enters the
        /// bounds of the view while dragging.
        /// </summary>
        public virtual void OnDragEnter(Object sender, DragEventArgs e)
        {
            string fileName = CyUtil.Windows.Forms.Util.GetDragDropFileName(e.Data);

            if (this.IsDropableFile(fileName))
            {
                // Only files that exist and are accepted by one of the registered IO plug-ins or
                // categories give a Copy effect.
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                ToolStack toolStack = this.ToolStack;
                if (!toolStack.IsEmpty)
                {
                    // abort a running placement tool if another file is dragged
                    Type hType = toolStack.Peek().GetType();
                    // The comparison ignores case, so dragging the same file again with a
                    // different casing keeps the current placement tool.
                    if (Tools.ToolPlaceObject.SpecializedToolTypes.ContainsValue(hType) && string.Compare(fileName, this.lastDragFileName, true) != 0)
                    {
                        toolStack.Pop(Tools.Tool.Result.Abort);
                    }
                }

                this.lastDragFileName = fileName;
                this.lastDragFileType = IOManager.GetTypeOfFile(fileName);
            }
            else
            {
                this.lastDragFileName = null;
                this.lastDragFileType = CyFileType.None;
            }
        }

        /// <summary>
        /// This method will be called when a dragged object leaves the
        /// bounds of the view while dragging.
        /// </summary>
        public virtual void OnDragLeave(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This method will be called when a dragged object is hovering
        /// in the bounds of the view while dragging.
        /// </summary>
        public virtual void OnDragOver(Object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// This method will be called while dragging
        /// </summary>
        public virtual void OnDragGiveFeedback(Object sender, GiveFeedbackEventArgs e)
        {
        }

        /// <summary>
        /// This method will be called while dragging
        /// </summary>
        public virtual void OnQueryContinueDrag(Object sender, QueryContinueDragEventArgs e)
        {
        }

        /// <summary>
        /// Do clean-up here because the form is going to close.
        /// </summary>
        public virtual void OnFormTimer(Object sender, EventArgs e)
        {
        }
        #endregion

        #region Print event delegates ===========================================
        /// <summary>
        /// PrinterSettingsDialog OnPreviewPage event handler.  Will be called
        /// for each page that will be printed.
        /// </summary>
        public virtual void OnPrintPage(Object sender, PrintPageEventArgs e)
        {
            // The base implementation cancels printing; subclasses that support printing override
            // this.
            e.Cancel = true;
        }
        #endregion

        #region 3D viewing commands ==============================================================

        public virtual void RotateViewLeft(Object sender, int elapsedTime)
        {
        }

        public virtual void RotateViewRight(Object sender, int elapsedTime)
        {
        }

        public virtual void RotateViewUp(Object sender, int elapsedTime)
        {
        }

        public virtual void RotateViewDown(Object sender, int elapsedTime)
        {
        }

        public virtual void MoveViewLeft(Object sender, int elapsedTime)
        {
        }

        public virtual void MoveViewRight(Object sender, int elapsedTime)
        {
        }

        public virtual void MoveViewUp(Object sender, int elapsedTime)
        {
        }

        public virtual void MoveViewDown(Object sender, int elapsedTime)
        {
        }

        public virtual void MoveViewForward(Object sender, int elapsedTime)
        {
        }

        public virtual void MoveViewBack(Object sender, int elapsedTime)
        {
        }
        #endregion

        #region IViewMap implementation
        /// <summary>
        /// Retrieve the associated toolstack as references.
        /// </summary>
        public virtual ToolStack ToolStack
        {
            get
            {
                // Any failure reaching the document's tool stack is shown to the user and yields
                // null; callers dereference the result without a check.
                try
                {
                    return this.View.Document.ToolStack;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Retrieve the associated view as references.
        /// </summary>
        public virtual IView View
        {
            get
            {
                return this.view;
            }
        }

        /// <summary>
        /// Retrieve the associated view form as references.
        /// </summary>
        public virtual System.Windows.Forms.ContainerControl ViewForm
        {
            get
            {
                return this.viewForm;
            }
        }

        /// <summary>
        /// Retrieve the associated view manager as references.
        /// </summary>
        public virtual ViewMan ViewMan
        {
            get
            {
                return this.viewMan;
            }
        }

        /// <summary>
        /// Get or sets the view representation's rule object.
        /// </summary>
        public BView ViewFoil
        {
            get
            {
                return this.viewFoil;
            }
            set
            {
                // Assigning the same instance again is a no-op.
                if (!ReferenceEquals(value, this.viewFoil))
                {
                    this.viewFoil = value;
                }
            }
        }

        /// <summary>
        /// The active foil of the underlying document
        /// </summary>
        public virtual BFoil ActiveFoil
        {
            get
            {
                return this.activeFoil;
            }
            set
            {
                this.activeFoil = value;
            }
        }

        /// <summary>
        /// Whether this view map allows only active objects.
        /// </summary>
        /// <remarks>
        /// Setting is only valid if this map is static, e.g. a preview.
        /// </remarks>
        public virtual bool AllowsOnlyActiveFoilObjects
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Checks if a tool may jump into another view. Tool is
        /// valid if foil matching of both view maps are equal or
        /// view map is static.
        /// </summary>
        public virtual bool IsValid(IViewMapGeo startViewMap, Tools.Tool tool)
        {
            return true;
        }

        /// <summary>
        /// This method will apply the zoom factor to the view map.
        /// </summary>
        public virtual void ZoomIn()
        {
            this.ZoomFactor(zoomFactor, true);
        }

        /// <summary>
        /// This method will apply the negative zoom factor to the view map.
        /// </summary>
        public virtual void ZoomOut()
        {
            this.ZoomFactor(1.0 / zoomFactor, true);
        }

        /// <summary>
        /// This routine will zoom out so that all geometries will
        /// be visible. Plus some space all around is added.
        /// </summary>
        public virtual void ZoomAll()
        {
            this.ShowAll();
        }

        /// <summary>
        /// This method will try to select all objects located inside the
        /// given bounding box. If at least one point of the object or half
        /// of the bounding box is located inside the given test rectangle,
        /// the object know to be selected.
        /// </summary>
        public virtual bool SelectByRect(BBox2 selectionRect, SelectionList selectedObjects)
        {
            return false;
        }

        /// <summary>
        /// Retrieves all objects under the given mouse position. Examines all
        /// geometrical boundaries that allows selection and returns them in a list.
        /// The 2D point will be converted to a 3D vector in world coordinates
        /// that is located as far as possible to the viewer (screen).
        /// </summary>
        /// <remarks>Do not delete the returned collection.</remarks>
        public virtual BaseObjectCollList ObjectsUnderCursor(Point point, ObjectDetectionArgs args)
        {
            return null;
        }

        /// <summary>
        /// Retrieves all objects under the given mouse position. Examines all
        /// geometrical boundaries that allows selection and returns them in a list.
        /// </summary>
        public virtual BaseObjectCollList ObjectsUnderCursor(Vector3 point, ObjectDetectionArgs args)
        {
            return null;
        }

        /// <summary>
        /// Retrieves the object under the given mouse position. Examines all
        /// geometrical boundaries that allows selection and returns the nearest
        /// to the camera.
        /// The 2D point will be converted to a 3D vector in world coordinates
        /// that is located as far as possible to the viewer (screen).
        /// </summary>
        public virtual IBaseObject ObjectUnderCursor(Point point, ObjectDetectionArgs args)
        {
            return null;
        }

        /// <summary>
        /// Retrieves the object under the given world point. Examines all
        /// geometrical boundaries that allows selection and returns the nearest
        /// to the camera.
        /// </summary>
        public virtual IBaseObject ObjectUnderCursor(Vector3 point, ObjectDetectionArgs args)
        {
            return null;
        }

        /// <summary>
        /// Examines all objects and returns the object which intersects the given line.
        /// If multiple objects with different views intersect the given vector, then
        /// only the nearest to the line start point is returned. 
        /// </summary>
        public virtual BaseObjectCollList ObjectsIntersectedByLine(Line3 line, Type filterType)
        {
            return null;
        }

        /// <summary>
        /// Checks whether the given path references a file that could
        /// be dropped onto the viewmap.
        /// </summary>
        public virtual bool IsDropableFile(string fileName)
        {
            // Files that do not exist are rejected before any plug-in is asked, so dropped folders
            // and stale paths never show a Copy effect.
            if (string.IsNullOrEmpty(fileName) || !System.IO.File.Exists(fileName))
            {
                return false;
            }

            if (IOManager.IORegistry[CyFileType.ObjectFilePlugIn].IsSupportedFileType(fileName))
            {
                return true;
            }

            if (IOManager.IORegistry[CyFileType.TextureFilePlugIn].IsSupportedFileType(fileName))
            {
                return true;
            }

            if (IOManager.IORegistry[CyFileType.MaterialFilePlugIn].IsSupportedFileType(fileName))
            {
                return true;
            }

            if (IOManager.IORegistry[CyFileType.PositionFilePlugIn].IsSupportedFileType(fileName))
            {
                return true;
            }

            // Also check registered categories...
            foreach (IFileTypeCategory category in IOManager.IOCategories)
            {
                if (category.IORegister.IsSupportedFileType(fileName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Starts the tool that handles dropped file objects. Any further
        /// dropable file types must be implemented here.
        /// </summary>
        public virtual void StartInsertionTool(string fileName, CyFileType fileType, int keyState)
        {
            ToolStack toolStack = this.ToolStack;
            if (fileType == CyFileType.MaterialFilePlugIn || fileType == CyFileType.TextureFilePlugIn)
            {
                // The drop point is taken from the current cursor position in client coordinates,
                // not from the drag event arguments.
                Point p = viewForm.PointToClient(Cursor.Position);

                ObjectDetectionArgs args = new ObjectDetectionArgs();
                args.IncludeTypes.Add(typeof(BConstructionalElement));

                BaseObject baseObject = this.ObjectUnderCursor(p, args) as BaseObject;
                if (baseObject != null)
                {
                    Transform3D texTrans = null;
                    IMaterial oldMaterial = this.MaterialUnderCursor(p, ref texTrans);
                    // No change is made when there is no material under the cursor, even if an
                    // object was hit.
                    if (oldMaterial == null)
                    {
                        return;
                    }

                    if (fileType == CyFileType.MaterialFilePlugIn)
                    {
                        IMaterial newMaterial = SceneManager.LoadMaterial(fileName);
                        if (newMaterial != null)
                        {
                            baseObject.Document.ReplaceMaterialOnBaseObject(baseObject, oldMaterial, newMaterial, args.HitPosition, null, null, true, true);
                            // The loaded material is disposed right after the replacement, so the
                            // document must keep its own copy rather than this instance.
                            SceneManager.DisposeMaterial(newMaterial);
                        }
                    }
                    else if (fileType == CyFileType.TextureFilePlugIn)
                    {
                        ITexture texture = SceneManager.LoadTexture(fileName);
                        if (texture != null)
                        {
                            // Key-state bit 0x8 is the Control key during drag and drop, so
                            // Control being held passes false for this flag.
                            baseObject.Document.ReplaceTextureOnBaseObject(baseObject, oldMaterial, texture, args.HitPosition, !((keyState & 0x8) == 8), null, null, true, true);
                        }
                    }
                }
            }
            else
            {
                bool errorOccurred = false;
                try
                {
                    Type customTool = typeof(Tools.ToolPlaceObject);
                    ISceneNode node = null;
                    
                    if (fileType == CyFileType.ObjectFilePlugIn)
                    {
                        node = SceneManager.LoadSceneNode(fileName);
                        if (node == null)
                        {
                            throw new BaseInvalidOperationException(string.Format("Failed to load {0}!", fileName));
                        }

                        // check for special chunks to determine the right tool to use
                        foreach (FileChunk chunk in node.NonVisualChunks)
                        {
                            if (chunk.ChunkID == BrivelinChunkIDs.CYG_CHUNK_ID_INFO)
                            {
                                CyVisu.Files.CygFileInfo info = CyVisu.Files.CygFile.DecodeInfoChunk(chunk);
                                if (info != null)
                                {
                                    IFileTypeCategory category = FileTypeCategory.Unspecified;
                                    switch (info.ObjectType)
                                    {
                                        case CyVisu.Files.CygObjectType.Foil: category = IOManager.IOCategories[KnowFileTypeCategoryIDs.Mac_Foil]; break;
                                        case CyVisu.Files.CygObjectType.NC_Machine: category = IOManager.IOCategories[KnowFileTypeCategoryIDs.Mac_NcMachine]; break;
                                        case CyVisu.Files.CygObjectType.Platform: category = IOManager.IOCategories[KnowFileTypeCategoryIDs.Mac_Platform]; break;
                                        case CyVisu.Files.CygObjectType.Robot: category = IOManager.IOCategories[KnowFileTypeCategoryIDs.Mac_Robot]; break;
                                    }

                                    // This indexer lookup assumes a specialized tool is registered
                                    // for the mapped category, including
                                    // FileTypeCategory.Unspecified when the object type is none of
                                    // the four listed.
                                    customTool = Tools.ToolPlaceObject.SpecializedToolTypes[category];
                                }
                            }
                        }
                    }
                    else if (fileType == CyFileType.NoSupportFilePlugIn)
                    {
                        // load file fails; search for a category with this file type
                        foreach (IFileTypeCategory category in IOManager.IOCategories)
                        {
                            // Only categories that have no built-in loader, have a registered
                            // specialized tool, and accept this file name are considered; the
                            // first match wins.
                            if ((category.FileType == CyFileType.NoSupportFilePlugIn) && (Tools.ToolPlaceObject.SpecializedToolTypes.ContainsKey(category))
                                && (category.IORegister.IsSupportedFileType(fileName)))
                            {
                                customTool = Tools.ToolPlaceObject.SpecializedToolTypes[category];
                                break;
                            }
                        }
                    }

                    if (!toolStack.IsEmpty)
                    {
                        // check current tool
                        Type hType = toolStack.Peek().GetType();
                        if (Tools.ToolPlaceObject.SpecializedToolTypes.ContainsValue(hType))
                        {
                            // A running placement tool is aborted before the new one is pushed, so
                            // only one placement is active at a time.
                            toolStack.Pop(Tools.Tool.Result.Abort);
                        }
                    }

                    // The generic placement tool is used when no specialized tool was found, or
                    // whenever Control is held, which forces a plain mesh object even for a
                    // specialized file.
                    if (customTool == typeof(Tools.ToolPlaceObject) || (Control.ModifierKeys & Keys.Control) != 0)
                    {
                        Graphics3D.BMeshObject meshObject = new Graphics3D.BMeshObject(this.View.Document, node, fileName);
                        errorOccurred = meshObject == null;

                        Tools.Tool tool = new Tools.ToolPlaceObject(meshObject, this.view.Document, this.view.ActiveFoil, ResourceHelper.GetString("strMeshObjectSingular"), Tools.Tool.ExclusiveMode.Exclusive);
                        this.ToolStack.Push(tool, true);
                    }
                    else
                    {
                        // A specialized placement tool must expose a public constructor taking
                        // (Document, BFoil); otherwise Activator throws and the catch below logs
                        // the error.
                        Tools.Tool newTool = Activator.CreateInstance(customTool, new object[] { this.view.Document, this.view.ActiveFoil }) as Tools.Tool;
                        Tools.IFileBasedTool fileBased = newTool as Tools.IFileBasedTool;
                        // This is true only when the created object is not a Tool at all, because
                        // any Tool that implements IFileBasedTool also makes fileBased non-null.
                        errorOccurred = (newTool == null) && (fileBased == null);

                        if (fileBased != null)
                        {
                            fileBased.Initialize(fileName);
                        }

                        if (newTool != null)
                        {
                            this.ToolStack.Push(newTool, true);
                        }
                    }

                    // The loaded scene node is disposed once the tool has been created; the tool
                    // is expected to hold whatever it needs from it.
                    if (node != null)
                    {
                        SceneManager.DisposeSceneNode(node);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Log(this, "OnDragDrop", ex.Message, LoggingType.Error);
                }

                // On error the method returns before the view refresh and focus change at the end.
                if (errorOccurred)
                {
                    // no specializing available - abort
                    return;
                }
            }

            // All views are invalidated and focus returns to the view so that the new tool
            // receives keyboard input at once.
            this.viewMan.UpdateAllViews(ViewUpdateReason.InvalidateView, this);
            this.viewForm.Focus();

        }
        #endregion

        #region Helper methods ===================================================================
        public virtual bool IsCursorCleared
        {
            get
            {
                return this.cursorCleared;
            }
            set
            {
                this.cursorCleared = value;
            }
        }

        public virtual Vector3 LastPointDrawn
        {
            get
            {
                return this.lastPointDrawn;
            }
            set
            {
                this.lastPointDrawn = value;
            }
        }

        public virtual SnapInfo CursorSnapInfo
        {
            get
            {
                return this.cursorSnapInfo;
            }
            set
            {
                this.cursorSnapInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the working plane for view map's foil.
        /// </summary>
        public virtual WorkingPlane WorkingPlane
        {
            get
            {
                // activeFoil must be set before this property is used; it is not initialised in
                // this class.
                return this.activeFoil.WorkingPlane;
            }
            set
            {
                // A null working plane is ignored, so the foil always keeps a plane once one has
                // been set.
                if (value != null)
                {
                    this.activeFoil.WorkingPlane = value;
                }
            }
        }

        /// <summary>
        /// Determines whether the foil is static (not selectable).
        /// </summary>
        public bool StaticFoil { get { return this.staticFoil; } }
        protected bool staticFoil;

        /// <summary>
        /// Checks whether the given point is inside of the given base object.
        /// </summary>
        public virtual int GetAnchorPointIndex(BaseObject baseObject, Vector3 point)
        {
            return -1;
        }

        /// <summary>
        /// Checks for the point that shows where line will cut an baseObject surface.
        /// </summary>
        public virtual bool GetMeasureIntersectionPoints(BaseObject baseObject, Line3 ml, CyMath.Collections.Vector3List iPoints)
        {
            return false;
        }

        public virtual void ZoomInAtCursorPos(Vector3 p)
        {
            this.ZoomFactorAtCursorPos(p, zoomFactor);
        }

        public virtual void ZoomOutAtCursorPos(Vector3 p)
        {
            this.ZoomFactorAtCursorPos(p, 1.0 / zoomFactor);
        }

        public virtual void ZoomRect(BBox2 zoomBox)
        {
        }

        #region factor methods =========================================
        /// <summary>
        /// This routine does the work of a Zoom at position.
        /// </summary>
        public virtual void ZoomFactorAtCursorPos(Vector3 p, double factor)
        {
        }
        #endregion
        #endregion

        #region Pan methods =======================================
        /// <summary>
        /// Move view by panStep pixels in negative x direction
        /// </summary>
        public virtual void PanLeft()
        {
            this.PanStepX(-panStep, true);
        }

        /// <summary>
        /// Move view by panStep pixels in positive x direction.
        /// </summary>
        public virtual void PanRight()
        {
            this.PanStepX(panStep, true);
        }

        /// <summary>
        /// Move view by panStep pixels in positive y direction.
        /// </summary>
        public virtual void PanDown()
        {
            this.PanStepY(panStep, true);
        }

        /// <summary>
        /// Move view by panStep pixels in negative y direction
        /// </summary>
        public virtual void PanUp()
        {
            this.PanStepY(-panStep, true);
        }

        /// <summary>
        /// Move view by panStep pixels in positive x and y direction
        /// </summary>
        public virtual void PanStepXY(int panStepX, int panStepY)
        {
        }
        #endregion

        /// <summary>
        /// Retrieves the informations to show a tooltip.
        /// </summary>
        public virtual ObjectToolTipInfo GetToolTipInfoAtPoint(Point point)
        {
            // No tooltip is shown while any tool is active, so tooltips do not interfere with
            // running tools.
            if (!this.ToolStack.IsEmpty)
                return null;

            BaseObject obj = this.ObjectUnderCursor(point, null) as BaseObject;
            if (obj == null)
            {
                return null;
            }

            ObjectToolTipInfo info = obj.GetToolTipInfo();
            if (info != null)
            {
                info.Tag = obj;
            }

            return info;
        }

        #region Context menu ============================================================
        /// <summary>
        /// Fill the local MenuItems and also the 'originalViewMap'-MenuItems.
        /// </summary>
        protected void CompleteContextMenu(ContextMenu contextMenu)
        {
            if (this.view.Document.SelectedObjects.Count > 0)
            {
                // The separator is added only when there is a selection; with nothing selected the
                // menu is left unchanged.
                contextMenu.MenuItems.Add("-");

                if (this.view.Document.SelectedObjects.Count == 1)
                {
                    BaseObject object1 = this.view.Document.SelectedObjects[0] as BaseObject;

                    // A single selection that is not a BaseObject ends the method after the
                    // separator, with no object commands added.
                    if (object1 == null)
                    {
                        return;
                    }

                    contextMenu.MenuItems.Add(ResourceHelper.GetString("mnuToolAssignProperties"), new EventHandler(OnCmdAssignProperties));

                    if (object1.IsMutableBy(Modifications.Copy))
                    {
                        contextMenu.MenuItems.Add(ResourceHelper.GetString("mnuToolMultiCopy"), new EventHandler(OnCmdMultiCopy));
                    }

                    if (object1 is Text.IItemTextProvider)
                    {
                        contextMenu.MenuItems.Add(ResourceHelper.GetString("mnuToolEditItemText"), new EventHandler(OnCmdEditItemText));
                    }

                    contextMenu.MenuItems.Add("-");

                    // registered edit tools
                    bool add = false;
                    // Each matching edit tool carries its data in Tag, which OnRegisteredEditTool
                    // reads back when the item is clicked.
                    foreach (PlugIn.EditToolsData data in Application.RegisteredEditTools)
                    {
                        if (data.TypeFilter.Matches(object1))
                        {
                            MenuItem item = new MenuItem(data.ToolName, new EventHandler(OnRegisteredEditTool));
                            item.Tag = data;
                            contextMenu.MenuItems.Add(item);
                            add = true;
                        }
                    }

                    if (add)
                    {
                        contextMenu.MenuItems.Add("-");
                    }

                    // Subscribers may add items after the edit tools and before the object's own
                    // custom tasks.
                    if (this.AddingAdditionalTasks != null)
                    {
                        this.AddingAdditionalTasks(object1, contextMenu);
                    }

                    //Check if a customized custom tasks will be added to the context menu first.
                    ICustomTaskProvider taskProvider = object1 as ICustomTaskProvider;
                    if (taskProvider != null)
                    {
                        CustomTaskList tasks = new CustomTaskList();
                        if (taskProvider.AddCustomTasks(tasks))
                        {
                            foreach (CustomTask item in tasks)
                            {
                                contextMenu.MenuItems.Add(new MenuItem(item.Text, item.OnClick, item.Shortcut));
                            }
                        }
                    }

                    this.CompleteContextMenu_AddItemChangeFoil(contextMenu);

                    //Add default task
                    IDefaultTaskCustomizer defaultTask = object1 as IDefaultTaskCustomizer;
                    MenuItem itemDefaultTask;
                    if (defaultTask != null)
                        itemDefaultTask = new MenuItem(defaultTask.DefaultTaskMenuEntryText, new EventHandler(defaultTask.OnDefaultTask));
                    else
                        itemDefaultTask = new MenuItem(ResourceHelper.GetString("mnuDefaultTaskText"), new EventHandler(OnCmdDefaultTask));

                    contextMenu.MenuItems.Add(itemDefaultTask);
                }
                else
                {
                    CompleteContextMenu_AddItemChangeFoil(contextMenu);

                    MenuItem itemDefaultTask = new MenuItem(ResourceHelper.GetString("mnuDefaultTaskText"), new EventHandler(this.OnCmdDefaultTask));
                    contextMenu.MenuItems.Add(itemDefaultTask);
                }
            }
        }

        /// <summary>
        /// Opens a front view of the first selected object.
        /// </summary>
        protected void OpenFrontView()
        {
            // The first selected object is cast to IFrontViewRepresentable without a check and is
            // then deselected before the view opens.
            if (this.ViewMan.ViewManDoc.SelectedObjects.Count == 0)
            {
                return;
            }

            ViewManFrontView frontViewMan = new ViewManFrontView(Matrix4.identityMatrix, this.ViewMan.ViewManDoc);
            View2DProperties frontViewProperties = new View2DProperties(false);
            IFrontViewRepresentable representable = (IFrontViewRepresentable)this.ViewMan.ViewManDoc.SelectedObjects[0];
            this.ViewMan.ViewManDoc.SelectedObjects[0].IsSelected = false;
            frontViewProperties.ObjectName = ResourceHelper.GetString("strFrontView");

            BViewFront2D frontView = new BViewFront2D(null, this.ViewMan.ViewManDoc, "FrontViewForm", new WorkingPlane(representable.PlaneName));
            // The front view opens at a fixed scale of 50.
            frontViewProperties.Scale = 50.0;
            frontView.DisplayObjectsList.Add(representable);
            frontView.Properties.Add(frontViewProperties);

            Application.DocManager.NewCustomView(this.ViewMan.ViewManDoc, frontViewMan, frontView, null, null);
            // The display list is inserted after the view has been registered with the document
            // manager.
            frontView.InsertDisplayList();
        }

        private void CompleteContextMenu_AddItemChangeFoil(ContextMenu contextMenu)
        {
            Document document = this.view.Document;
            if (document == null)
            {
                return;
            }

            if (document.SelectedObjects.Count == 0)
            {
                return;
            }

            SelectableItemList selectableFoils = document.GetSelectableFoils();

            // Despite its name, this flag becomes true as soon as one selected object is not
            // view-specific, and only then is the item added.
            bool allSelectionsAreViewSpecific = false;
            foreach (IBaseObject obj in document.SelectedObjects)
            {
                if (!obj.IsViewSpecific)
                {
                    allSelectionsAreViewSpecific = true;
                    break;
                }
            }

            // The item is offered only when all selected objects belong to exactly one foil.
            BaseObjectCollList foils = document.SelectedObjects.GetObjectFoils();
            if (!allSelectionsAreViewSpecific) return;
            if (foils == null) return;
            if (foils.Count != 1) return;

            MenuItem item;

            item = new MenuItem(Resources.Strings.mnuChangeObjectFoilDialog, new EventHandler(OnCmdChangeFoilClick));
            contextMenu.MenuItems.Add(item);
        }

        /// <summary>
        /// Displays the visibilities dialog. Additional 2D view maps will add
        /// a new page to access 2D dependent visibility settings.
        /// </summary>
        protected virtual void OnCmdViewVisibilities(object sender, EventArgs e)
        {
            Settings.ViewVisibilitySettings settingsDlg = new Settings.ViewVisibilitySettings(this.ViewMan);
            settingsDlg.ShowDialog(Application.MDIWindow);
        }

        /// <summary>
        /// Displays the view properties dialog. Additional 2D view maps will add
        /// a new page to access 2D dependent visibility settings.
        /// </summary>
        protected virtual void OnCmdViewProperties(object sender, EventArgs e)
        {
            Settings.ViewVisibilitySettings settingsDlg = new Settings.ViewVisibilitySettings(this.ViewMan);

            if (this.viewFoil != null)
            {
                try
                {
                    // The visibility pages are added to the view foil's dialog only while it is
                    // shown; the finally block removes them again, so the foil's property list is
                    // restored even if the dialog throws.
                    this.viewFoil.Properties.Add(settingsDlg.VisibleCategories);
                    this.viewFoil.Properties.Add(settingsDlg.VisibleFoils);

                    if (this.viewFoil.ShowDialog(Application.MDIWindow) == DialogResult.OK)
                    {
                        // The settings are applied only when the dialog is confirmed with OK.
                        bool doUpdate = settingsDlg.InitializeUpdate();
                        settingsDlg.FinalizeUpdate(doUpdate);
                    }
                }
                finally
                {
                    this.viewFoil.Properties.Remove(settingsDlg.VisibleCategories);
                    this.viewFoil.Properties.Remove(settingsDlg.VisibleFoils);
                }
            }
            else
            {
                settingsDlg.ShowDialog(Application.MDIWindow);
            }
        }

        private void OnCmdAssignProperties(object sender, EventArgs e)
        {
            // Context menu commands act on the document of the active foil, which must be set.
            Document document = this.activeFoil.Document;
            if (document == null)
            {
                return;
            }

            if (document.SelectedObjects.Count < 1)
            {
                return;
            }

            IBaseObject obj = document.SelectedObjects[0];
            if (obj == null)
            {
                return;
            }

            Editing.AssignProperties.AssignProperties.AssignObjectProperties(obj);
        }

        private void OnCmdMultiCopy(object sender, EventArgs e)
        {
            Document document = this.activeFoil.Document;
            if (document == null)
            {
                return;
            }

            if (document.SelectedObjects.Count < 1)
            {
                return;
            }

            if (document.SelectedObjects[0] == null)
            {
                return;
            }

            // MultiCopy copies the current selection; the check above only ensures that the
            // selection holds an object.
            document.ToolStack.Push(new ToolMultiCopy(document, this.activeFoil), false);
        }

        private void OnCmdEditItemText(object sender, EventArgs e)
        {
            Document document = this.activeFoil.Document;
            if (document == null)
            {
                return;
            }

            if (document.SelectedObjects.Count < 1)
            {
                return;
            }

            Text.IItemTextProvider provider = document.SelectedObjects[0] as Text.IItemTextProvider;
            if (provider == null)
            {
                return;
            }

            EditTextDialog dialog = new EditTextDialog(provider.ItemText);
            dialog.Title = ResourceHelper.GetString("strEditItemTextTitle");

            if (dialog.ShowDialog(Application.MDIWindow) == DialogResult.OK)
            {
                provider.ItemText = dialog.CurrentValue;

                BaseObject object1 = provider as BaseObject;
                if (object1 != null)
                {
                    // A change event is raised so that views and dependents pick up the new item
                    // text.
                    object1.FireObjectChangedEvent(new BaseObjectEventArgs(object1, BaseObjectEventDescription.ObjectChanged, null));
                }
            }
        }

        private void OnCmdDefaultTask(object sender, EventArgs e)
        {
            this.activeFoil.Document.PropertiesDialog(this);
        }

        /// <summary>
        /// Called when a registered edit tool is activated in the document's context menu.
        /// </summary>
        private void OnRegisteredEditTool(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
            {
                return;
            }

            // The edit tool data comes from the Tag set in CompleteContextMenu.
            PlugIn.EditToolsData data = item.Tag as PlugIn.EditToolsData;
            if (data == null)
            {
                return;
            }

            data.ToolClickHandler(this.view, EditToolContextMenuID);
        }

        private void OnCmdChangeFoil(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
            {
                return;
            }

            BFoil destFoil = item.Tag as BFoil;
            if (destFoil == null)
            {
                return;
            }

            Document document = this.activeFoil.Document;
            if (document == null)
            {
                return;
            }

            if (document.SelectedObjects.Count < 1)
            {
                return;
            }

            // The whole selection is moved to the foil stored in the clicked item's Tag.
            document.ChangeObjectFoil(document.SelectedObjects, destFoil, true);
        }

        private void OnCmdChangeFoilClick(object sender, EventArgs e)
        {
            // The change-foil dialog is opened by invoking a tool registered on the MDI parent
            // under this identifier.
            Application.MDIParent.InvokeToolClickEvent(new Guid("{10B2936B-B8B9-45B0-B339-241F221F117F}").ToString());
        }
        #endregion
    }
}
