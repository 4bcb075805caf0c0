/*
 * Declares the map behind a view. Its handlers carry the standard WinForms signatures for paint,
 * resize, close, visibility, activation, mouse, keyboard, drag and drop, timer ticks and print
 * pages. It also converts between device pixels and world coordinates, redraws for a
 * ViewUpdateReason, and renders to an image or the printer. Its camera steps move or rotate the
 * view by an elapsed time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using Brivelin.CyMath;
using Brivelin.CyVisu.Public;

namespace Brivelin.CyCore
{
    /// <summary>
    /// Reasons passed to UpdateView, covering cursor clearing and drawing as well as full or
    /// partial redraws.
    /// </summary>
    public enum ViewUpdateReason
    {
        ClearCursor, DrawCursor, ReplaceCursor, DrawOldCursor, InvalidateView, RedrawAllObjects, RedrawInfiniteObjects
    }

    public interface IViewMap
    {
        /// <summary>
        /// Sets up the map from world-space minimum and maximum vectors.
        /// </summary>
        void InitViewMap(Vector3 wcMin, Vector3 wcMax);
        /// <summary>
        /// WCtoDC returns an integer Point, so any sub-pixel position is dropped on the way to
        /// device coordinates.
        /// </summary>
        Vector3 DCtoWC(Point pixPoint);
        Point WCtoDC(Vector3 worldPoint);
        void UpdateView(ViewUpdateReason reason, IViewMap viewMap);
        /// <summary>
        /// This overload additionally takes a Graphics for drawing.
        /// </summary>
        void UpdateView(ViewUpdateReason reason, IViewMap viewMap, Graphics graphics);
        /// <summary>
        /// Renders to an Image of the given pixel width and height.
        /// </summary>
        Image GetImage(int width, int height);
        void Print();

        void OnPaint(object sender, PaintEventArgs e);
        void OnSizeChanged(object sender, EventArgs e);
        void OnClosing(object sender, CancelEventArgs e);
        void OnClosed(object sender, EventArgs e);
        void OnVisibleChanged(object sender, EventArgs e);
        void OnActivated(object sender, EventArgs e);
        void OnDeactivated(object sender, EventArgs e);

        void OnMouseEnter(object sender, EventArgs e);
        void OnMouseLeave(object sender, EventArgs e);
        void OnMouseMove(object sender, MouseEventArgs e);
        void OnMouseDown(object sender, MouseEventArgs e);
        /// <summary>
        /// Unlike the other mouse handlers, OnMouseUp also takes a WinForms ContextMenu.
        /// </summary>
        void OnMouseUp(object sender, MouseEventArgs e, ContextMenu contextMenu);
        void OnMouseWheel(object sender, MouseEventArgs e);
        void OnDoubleClick(object sender, EventArgs e);

        void OnKeyDown(object sender, KeyEventArgs e);
        void OnKeyUp(object sender, KeyEventArgs e);
        /// <summary>
        /// Returns a bool in the manner of Control.ProcessDialogKey, where true means the key was
        /// handled.
        /// </summary>
        bool ProcessDialogKey(Keys keyData);

        void OnDragDrop(object sender, DragEventArgs e);
        void OnDragEnter(object sender, DragEventArgs e);
        void OnDragLeave(object sender, EventArgs e);
        void OnDragOver(object sender, DragEventArgs e);
        void OnDragGiveFeedback(object sender, GiveFeedbackEventArgs e);
        void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e);
        void OnFormTimer(object sender, EventArgs e);
        void OnPrintPage(object sender, PrintPageEventArgs e);

        /// <summary>
        /// Each rotate and move step takes the sender and an int elapsed time rather than event
        /// args.
        /// </summary>
        void RotateViewLeft(object sender, int elapsedTime);
        void RotateViewRight(object sender, int elapsedTime);
        void RotateViewUp(object sender, int elapsedTime);
        void RotateViewDown(object sender, int elapsedTime);
        void MoveViewLeft(object sender, int elapsedTime);
        void MoveViewRight(object sender, int elapsedTime);
        void MoveViewUp(object sender, int elapsedTime);
        void MoveViewDown(object sender, int elapsedTime);
        void MoveViewForward(object sender, int elapsedTime);
        void MoveViewBack(object sender, int elapsedTime);

        /// <summary>
        /// Links back to the ToolStack, the owning IView, its form and the ViewMan; ViewFoil and
        /// ActiveFoil can also be set.
        /// </summary>
        ToolStack ToolStack { get; }
        IView View { get; }

        ContainerControl ViewForm { get; }
        ViewMan ViewMan { get; }

        BView ViewFoil { get; set; }
        BFoil ActiveFoil { get; set; }
    }
}
