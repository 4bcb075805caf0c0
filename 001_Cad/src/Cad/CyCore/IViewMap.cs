using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Cad.CyUtil;
using System.Drawing.Printing;
using Cad.CyGUI.Base;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyCore.Collections;
using Cad.CyUtil.IO;

namespace Cad.CyCore
{

    /// <summary>
    /// A window showing a document; the view map handles its events.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// Stays the same for the view's lifetime and is used to restore it.
        /// </summary>
        Guid ViewGuid { get; }

        /// <summary>
        /// False for custom views that are not graphic views.
        /// </summary>
        bool IsGraphicView { get; }

        /// <summary>
        /// The document shown by this view.
        /// </summary>
        Document Document { get; }

        /// <summary>
        /// The foil being edited in this view.
        /// </summary>
        BFoil ActiveFoil { get; }

        /// <summary>
        /// Handles this view's events.
        /// </summary>
        IViewMap ViewMap { get; }

        /// <summary>
        /// The title shown for this view.
        /// </summary>
        string ViewName { get; set; }

        /// <summary>
        /// Saved form properties used when the view is recreated.
        /// </summary>
        ICyPersistFormProps FormProps { get; }

        /// <summary>
        /// Gets the view form's timer.
        /// </summary>
        Timer FormTimer { get; }

        /// <summary>
        /// Write-only; lets another view map be supplied as the target of this view.
        /// </summary>
        ViewMapHookDelegate ViewMapHook { set; }

    }


    /// <summary>
    /// Returns the view map that should handle events.
    /// </summary>
    public delegate IViewMap ViewMapHookDelegate();

    /// <summary>
    /// 2D or 3D view map interface.
    /// </summary>
    public interface IViewMap
    {

        /// <summary>
        /// Sets the initial world coordinate range shown; wcMin and wcMax are its corners.
        /// </summary>
        void InitViewMap(Vector3 wcMin, Vector3 wcMax);

        /// <summary>
        /// Converts a display coordinate into a real coordinate.
        /// </summary>
        /// <param name="pixPoint">Device coordinate point</param>
        /// <returns>Real world coordinate point</returns>
        Vector3 DCtoWC(Point pixPoint);

        /// <summary>
        /// Converts a real coordinate into a display coordinate.
        /// </summary>
        /// <param name="worldPoint">Real world coordinate point</param>
        /// <returns>Device coordinate point</returns>
        Point WCtoDC(Vector3 worldPoint);

        /// <summary>
        /// Updates the display content
        /// </summary>
        /// <param name="reason">reason for redrawing.</param>
        void UpdateView(ViewUpdateReason reason, IViewMap viewMap);

        /// <summary>
        /// Updates the display by using an external graphics device. 
        /// Useful for drawing operations outside of the On Paint method.
        /// </summary>
        /// <param name="graphics">Graphics device</param>
        void UpdateView(ViewUpdateReason reason, IViewMap viewMap, Graphics graphics);

        /// <summary>
        /// Gets an image of the view map with the specified width and height.
        /// </summary>
        /// <param name="width">Width of the image.</param>
        /// <param name="height">Height of the image.</param>
        Image GetImage(int width, int height);

        /// <summary>
        /// Prints the document
        /// </summary>
        void Print();

        /// <summary>
        /// Called when the view gets repainted.
        /// </summary>
        void OnPaint(object sender, PaintEventArgs e);

        /// <summary>
        /// Called when the view changed its size.
        /// </summary>
        void OnSizeChanged(object sender, EventArgs e);

        /// <summary>
        /// Called when view is going to be closed.
        /// </summary>
        void OnClosing(object sender, CancelEventArgs e);

        /// <summary>
        /// Called when view is was closed.
        /// </summary>
        void OnClosed(object sender, EventArgs e);

        /// <summary>
        /// Called when view becomes visible or deactivated.
        /// </summary>
        void OnVisibleChanged(object sender, EventArgs e);

        /// <summary>
        /// Called when view becomes activated.
        /// </summary>
        void OnActivated(object sender, EventArgs e);

        /// <summary>
        /// Called when the view loses activation.
        /// </summary>
        void OnDeactivated(object sender, EventArgs e);

        /// <summary>
        /// Mouse enter and leave let the view map show and clear its cursor.
        /// </summary>
        void OnMouseEnter(object sender, EventArgs e);

        /// <summary>
        /// Called when the mouse cursor leaves the view.
        /// </summary>
        void OnMouseLeave(object sender, EventArgs e);

        /// <summary>
        /// Called when mouse cursor is moving over a view.
        /// </summary>
        void OnMouseMove(object sender, MouseEventArgs e);

        /// <summary>
        /// Called when a mouse button was pressed.
        /// </summary>
        void OnMouseDown(object sender, MouseEventArgs e);

        /// <summary>
        /// Context menu shown on right mouse release.
        /// </summary>
        void OnMouseUp(object sender, MouseEventArgs e,
                      ContextMenuStrip contextMenu);

        /// <summary>
        /// Called when a mouse wheels moved.
        /// </summary>
        void OnMouseWheel(object sender, MouseEventArgs e);

        /// <summary>
        /// Called when mouse was double clicked.
        /// </summary>
        void OnDoubleClick(object sender, EventArgs e);

        /// <summary>
        /// Called when a key was pressed.
        /// </summary>
        void OnKeyDown(object sender, KeyEventArgs e);

        /// <summary>
        /// Called when a key was released.
        /// </summary>
        void OnKeyUp(object sender, KeyEventArgs e);

        /// <summary>
        /// Returns true when the key was handled, stopping further handling.
        /// </summary>
        bool ProcessDialogKey(Keys keyData);

        /// <summary>
        /// Drag and drop handlers forwarded from the form.
        /// </summary>
        void OnDragDrop(object sender, DragEventArgs e);

        /// <summary>
        /// Called when a drag enters the view.
        /// </summary>
        void OnDragEnter(object sender, DragEventArgs e);

        /// <summary>
        /// Called when a drag leaves the view.
        /// </summary>
        void OnDragLeave(object sender, EventArgs e);

        /// <summary>
        /// Called while a drag moves over the view.
        /// </summary>
        void OnDragOver(object sender, DragEventArgs e);

        /// <summary>
        /// Called so the drag source can give feedback.
        /// </summary>
        void OnDragGiveFeedback(object sender, GiveFeedbackEventArgs e);

        /// <summary>
        /// Called to decide whether a drag continues.
        /// </summary>
        void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e);

        /// <summary>
        /// Called when the form timer execute the OnFormTimer event handler.
        /// </summary>
        void OnFormTimer(object sender, EventArgs e);

        /// <summary>
        /// Called when the print document sends the OnPrintPage event handler.
        /// </summary>
        void OnPrintPage(object sender, PrintPageEventArgs e);

        /// <summary>
        /// elapsedTime scales how far the view moves, so movement speed does not depend on how
        /// often this is called.
        /// </summary>
        void RotateViewLeft(object sender, int elapsedTime);

        /// <summary>
        /// Rotates the view to the right.
        /// </summary>
        void RotateViewRight(object sender, int elapsedTime);

        /// <summary>
        /// Rotates the view upward.
        /// </summary>
        void RotateViewUp(object sender, int elapsedTime);

        /// <summary>
        /// Rotates the view downward.
        /// </summary>
        void RotateViewDown(object sender, int elapsedTime);

        /// <summary>
        /// Moves the view to the left.
        /// </summary>
        void MoveViewLeft(object sender, int elapsedTime);

        /// <summary>
        /// Moves the view to the right.
        /// </summary>
        void MoveViewRight(object sender, int elapsedTime);

        /// <summary>
        /// Moves the view up.
        /// </summary>
        void MoveViewUp(object sender, int elapsedTime);

        /// <summary>
        /// Moves the view down.
        /// </summary>
        void MoveViewDown(object sender, int elapsedTime);

        /// <summary>
        /// Moves the view forward.
        /// </summary>
        void MoveViewForward(object sender, int elapsedTime);

        /// <summary>
        /// Moves the view back.
        /// </summary>
        void MoveViewBack(object sender, int elapsedTime);

        /// <summary>
        /// The stack of active tools for this view.
        /// </summary>
        ToolStack ToolStack { get; }

        /// <summary>
        /// The view this map belongs to.
        /// </summary>
        IView View { get; }

        /// <summary>
        /// The form the view map draws into.
        /// </summary>
        ContainerControl ViewForm { get; }

        /// <summary>
        /// The view manager of this view.
        /// </summary>
        ViewMan ViewMan { get; }

        /// <summary>
        /// The view foil shown in this view.
        /// </summary>
        BView ViewFoil { get; set; }

        /// <summary>
        /// The foil being edited in this view.
        /// </summary>
        BFoil ActiveFoil { get; set; }

    }

    /// <summary>
    /// Supplies extra buttons for the view map.
    /// </summary>
    public interface IViewMapButtonProvider
    {
        /// <summary>
        /// Buttons this provider adds.
        /// </summary>
        System.Collections.Generic.List<ViewMapButton> ChangeButtons { get; }

        /// <summary>
        /// A provider is active if he wants to oerwrite every other ButtonProvider behavior
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// The view map button was pressed. Use state to get the button pressed.
        /// </summary>
        void ViewMapButtonPressed(ViewMapButton data);

    }

    /// <summary>
    /// 2D or 3D view map interface.
    /// </summary>
    public interface IViewMapGeo : IViewMap
    {
        /// <summary>
        /// Returns a ray that points to the scene based on a specified screen point.
        /// </summary>
        /// <param name="pixPoint">Screen point to return the viewpoint with</param>
        /// <returns>Ray</returns>
        Ray GetViewRay(Point pixPoint);

        /// <summary>
        /// Returns a ray that points to the scene based on a specified world point.
        /// </summary>
        /// <param name="worldPoint">Screen point to return the viewpoint with</param>
        /// <returns>Ray</returns>
        Ray GetViewRay(Vector3 worldPoint);

        /// <summary>
        /// Backdoor for the anchor point utility function
        /// </summary>
        /// <param name="baseObject">The base object to test with</param>
        /// <param name="point">the anchor point</param>
        /// <returns>Point index if found or -1 otherwise</returns>
        int GetAnchorPointIndex(BaseObject baseObject, Vector3 point);

        /// <summary>
        /// Backdoor for the anchor point utility function
        /// </summary>
        /// <param name="baseObject">The base object to test with</param>
        /// <param name="ml">The line to test with</param>
        /// <param name="iPoints">The intersection points resulting 
        /// from the anchor point function</param>
        /// <returns>True if successful, false otherwise</returns>
        bool GetMeasureIntersectionPoints(BaseObject baseObject,
            Cad.CyMath.Geo3D.Line3 ml,
            Cad.CyMath.Collections.Vector3List iPoints);

        /// <summary>
        /// Is the viewport within its own boundaries?
        /// </summary>
        bool IsValid(IViewMapGeo startViewMap, Tool tool);

        /// <summary>
        /// ZoomIn with the key pressed.
        /// </summary>
        void ZoomIn();

        /// <summary>
        /// Zoom out with the key pressed.
        /// </summary>
        void ZoomOut();

        /// <summary>
        /// Zooms so every object fits.
        /// </summary>
        void ZoomAll();

        /// <summary>
        /// Snaps the specified point.
        /// </summary>
        /// <param name="point">The physical point.</param>
        /// <param name="snapInfo">Information how to interpret snapping.</param>
        /// <returns><c>true</c> if snaping occured, <c>false</c> otherwise</returns>
        bool Snap(Vector3 point, SnapInfo snapInfo);

        /// <summary>
        /// Perform a selection by point.
        /// </summary>
        /// <param name="point">The physical location.</param>
        /// <param name="selectedObjects">The objects selected.</param>
        bool SelectByPoint(Vector3 point,
              SelectionList selectedObjects);

        /// <summary>
        /// Performs a selection by rectangle.
        /// </summary>
        /// <param name="selectionRect">The selection rectangle.</param>
        /// <param name="selectedObjects">The objects selected.</param>
        bool SelectByRect(Cad.CyMath.Geo2D.BBox2 selectionRect,
              SelectionList selectedObjects);

        /// <summary>
        /// Returns the BaseObjects located at the given physical point.
        /// </summary>
        /// <param name="point">The physical point.</param>
        /// <param name="args">The detection args.</param>
        BaseObjectCollList ObjectsUnderCursor(System.Drawing.Point point,
                                            ObjectDetectionArgs args);

        /// <summary>
        /// Overload taking a world point instead of a screen point.
        /// </summary>
        BaseObjectCollList ObjectsUnderCursor(Vector3 point,
                                              ObjectDetectionArgs args);

        /// <summary>
        /// Returns the BaseObject located at the given physical point.
        /// </summary>
        /// <param name="point">The physical point.</param>
        /// <param name="args">The detection args.</param>
        IBaseObject ObjectUnderCursor(System.Drawing.Point point,
                                      ObjectDetectionArgs args);

        /// <summary>
        /// Returns the BaseObject located at the given physical point.
        /// </summary>
        /// <param name="point">The physical point.</param>
        /// <param name="args">The detection args.</param>
        IBaseObject ObjectUnderCursor(Vector3 point,
                                      ObjectDetectionArgs args);


        /// <summary>
        /// texTrans receives the texture transformation of the material found.
        /// </summary>
        Cad.CyVisu.Public.IMaterial MaterialUnderCursor(
                        System.Drawing.Point point,
                        ref Transform3D texTrans);

        /// <summary>
        /// Gets the list of objects that are intersected by a given line.
        /// </summary>
        BaseObjectCollList ObjectsIntersectedByLine(Cad.CyMath.Geo3D.Line3 line,
            Type filterType);

        /// <summary>
        /// Checks wheter or not a drag and drop file can be handled.
        /// </summary>
        /// <returns> true if the dropped file can be handled, false otherwise </returns>
        bool IsDropableFile(string fileName);

        /// <summary>
        /// Starts the insertion tool for the dropped file
        /// </summary>
        void StartInsertionTool(string fileName, CyFileType fileType, int keyState);

        /// <summary>
        /// True when the cursor has been removed from the view.
        /// </summary>
        bool IsCursorCleared { get; set; }

        /// <summary>
        /// The last point drawn, in world coordinates.
        /// </summary>
        Vector3 LastPointDrawn { get; set; }

        /// <summary>
        /// The snap state for the current cursor position.
        /// </summary>
        SnapInfo CursorSnapInfo { get; set; }

        /// <summary>
        /// The provider needs to be set for every mouse movement!
        /// </summary>
        WorkingPlane WorkingPlane { get; set; }
    }

    /// <summary>
    /// The reason for the ViewMan's update.
    /// </summary>
    public enum ViewUpdateReason
    {
        /// <summary>
        /// Clear the cursor in the view.
        /// </summary>
        ClearCursor = 0,

        /// <summary>
        /// Draw the cursor in the view.
        /// </summary>
        DrawCursor,

        /// <summary>
        /// Clear and redraw the cursor i.e. recalculate screen coords.
        /// </summary>
        ReplaceCursor,

        /// <summary>
        /// Redraws the old one by using the old screencoords.
        /// </summary>
        DrawOldCursor,

        /// <summary>
        /// Just invalidate the view.
        /// </summary>
        InvalidateView,

        /// <summary>
        /// Regenerates the graphics buffer and refresh the view.
        /// </summary>
        RedrawAllObjects,

        //<summary>
        //Regenerates the Graphic Buffer but do not refresh the view
        //</summary>
        RedrawInfiniteObjects
    }

    /// <summary>
    /// Flags: both values can be combined.
    /// </summary>
    [Flags()]
    public enum ViewManEnableToggleFlags : ushort
    {
        /// <summary>
        /// Shows a wait cursor during updates.
        /// </summary>
        WaitCursor = 0x1,
        /// <summary>
        /// Collects several updates and applies them together.
        /// </summary>
        AccumulateUpdates = 0x2,
    }
}
