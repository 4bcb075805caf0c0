/*
 * Resizes one reshapeable object, a Poly3 or a Rect3, from lengths typed into the numeric editors
 * of its CursorReshapeNumeric cursor. The edge to work on comes through EdgeLine, EdgeIndex and
 * SelectedPoints, and ResizePosition decides which end stays fixed or whether both ends move. A
 * click runs TransferPoint, which builds the new geometry, reshapes the object in the document and
 * refreshes the editors. Zooming and releasing an arrow key refresh the editors from the current
 * geometry.
 */
using Brivelin.CyCore.Cursors;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo3D;
using System.Drawing;
using System.Windows.Forms;

namespace Brivelin.CyCore.Tools
{
    public class ToolReshapeObjectNumeric : Tool
    {
        /// <summary>
        /// The object being resized; Reshapeable casts it to IReshapeable on every access.
        /// </summary>
        private readonly BaseObject reshapeObject;

        private Line3 edgeLine;

        private int edgeIndex = -1;

        internal int EdgeIndex
        {
            get
            {
                return edgeIndex;
            }
            set
            {
                edgeIndex = value;
            }
        }

        internal Line3 EdgeLine
        {
            get
            {
                return edgeLine;
            }
            set
            {
                edgeLine = value;
            }
        }

        internal IReshapeable Reshapeable => (IReshapeable)reshapeObject;

        internal int[] SelectedPoints
        {
            get;
            set;
        }

        internal int ResizePosition
        {
            get;
            set;
        }

        public ToolReshapeObjectNumeric(Document doc, BFoil foil, string undoText, Brivelin.CyCore.Cursors.Cursor cursor, Tool.ExclusiveMode exclusiveMode, BaseObject reshapeObj) : base(doc, foil, undoText, cursor, exclusiveMode)
        {
            reshapeObject = reshapeObj;
            this.cursor = new CursorReshapeNumeric(this, Application.Settings.Selection.SelectionRadius * 3);
            base.flags = (Tool.ToolFlags)((int)base.flags + 4);
            // Two indices into the Poly3 points, marking the ends of the edge whose length is
            // edited.
            SelectedPoints = new int[2];
        }

        public override Result Finish(bool aborted)
        {
            // The stack is popped with Exit before the base finish runs, whether or not the tool
            // was aborted.
            base.document.ToolStack.Pop(Result.Exit);
            return base.Finish(aborted);
        }

        public override Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            if (e.Button == MouseButtons.Right)
            {
                return base.OnMouseDown(sender, e, viewMap);
            }
            // Any button other than the right one is converted from device to world coordinates
            // and applied; the result of TransferPoint is ignored and GoOn is returned.
            TransferPoint(viewMap.DCtoWC(new Point(e.X, e.Y)));
            return Result.GoOn;
        }

        public override Result OnMouseWheel(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            if (e.Delta > 0)
            {
                viewMap.ZoomIn();
            }
            else
            {
                viewMap.ZoomOut();
            }
            ((CursorReshapeNumeric)Cursor).UpdateEditors(Reshapeable.GeometricData, isMirrored: false);
            return Result.GoOn;
        }

        protected override Result TransferPoint(Vector3 point)
        {
            // Clicks change nothing until an edge has been set.
            if (EdgeLine == null)
            {
                return Result.GoOn;
            }
            CursorReshapeNumeric reshapeCursor = (CursorReshapeNumeric)Cursor;
            BaseObjectEventDataReshaped eventData = null;
            // The object is removed from the view manager before reshaping and put back afterwards
            // only if the document still finds it by GUID.
            Document.ViewManRemove(reshapeObject, updateView: true);
            IGeo3D iGeo3D = null;
            if (Reshapeable.GeometricData is Poly3)
            {
                Poly3 poly = new Poly3((Poly3)Reshapeable.GeometricData);
                Line3 line = new Line3(poly[SelectedPoints[0]], poly.Points[SelectedPoints[1]]);
                // num is the value of the editor at the first selected point's index minus the
                // current edge length. ResizePosition 1 puts all of it into Extend's first
                // argument, -1 puts it into the second, and 0 splits it. Example: a 10-long edge
                // edited to 14 gives num 4, so Extend(4,0), Extend(0,4) or Extend(2,2).
                double num = reshapeCursor.Editors[SelectedPoints[0]].Value - line.Length;
                line.Extend((ResizePosition == 1) ? num : ((ResizePosition == 0) ? (num / 2.0) : 0.0), (ResizePosition == -1) ? num : ((ResizePosition == 0) ? (num / 2.0) : 0.0));
                poly.Points[SelectedPoints[0]].CopyValuesFrom(line.p1);
                poly.Points[SelectedPoints[1]].CopyValuesFrom(line.p2);
                eventData = new BaseObjectEventDataReshaped(Reshapeable.GeometricData, poly);
                edgeLine = line;
                iGeo3D = poly;
            }
            else if (Reshapeable.GeometricData is Rect3)
            {
                Rect3 rect = (Rect3)Reshapeable.GeometricData;
                // The width change is tested first; the height editor is used only when the width
                // change is within 1E-05 of zero.
                double num2 = reshapeCursor.Editors[1].Value - rect.Width;
                Vector3 p;
                if (Util.Abs(num2) > 1E-05)
                {
                    Line3 line2 = new Line3(rect.leftBottom, rect.RightBottom);
                    // For ResizePosition 1 the new left-bottom corner is the collinear point at
                    // -num2 along the edge; for 0 it is at half of that; for other values the
                    // corner stays. Example: width 20 edited to 26 gives num2 6, so ResizePosition
                    // 0 asks for the collinear point at -3.
                    if (ResizePosition == 1)
                    {
                        p = line2.CreateCollinearPoint((0.0 - num2));
                    }
                    else if (ResizePosition == 0)
                    {
                        p = line2.CreateCollinearPoint((0.0 - num2) * 0.5);
                    }
                    else
                    {
                        p = line2.p1;
                    }
                }
                else
                {
                    num2 = reshapeCursor.Editors[0].Value - rect.Height;
                    Line3 line3 = new Line3(rect.leftBottom, rect.leftTop);
                    if (ResizePosition == 1)
                    {
                        p = line3.CreateCollinearPoint((0.0 - num2));
                    }
                    else if (ResizePosition == 0)
                    {
                        p = line3.CreateCollinearPoint((0.0 - num2) * 0.5);
                    }
                    else
                    {
                        p = line3.p1;
                    }
                }
                // The new rectangle is anchored at p, with width from editor 1 and height from
                // editor 0.
                Rect3 rect2;
                if (currentViewMap.ViewMan is ViewManSection)
                {
                    rect2 = new Rect3(p, reshapeCursor.Editors[1].Value, reshapeCursor.Editors[0].Value);
                }
                else
                {
                    rect2 = new Rect3(p, reshapeCursor.Editors[1].Value, reshapeCursor.Editors[0].Value);
                }
                eventData = new BaseObjectEventDataReshaped(Reshapeable.GeometricData, rect2);
                // EdgeIndex 0 follows the left edge of the new rectangle; any other value follows
                // its bottom edge.
                edgeLine = ((EdgeIndex == 0) ? new Line3(rect2.leftBottom, rect2.leftTop) : new Line3(rect2.leftBottom, rect2.RightBottom));
                iGeo3D = rect2;
            }
            document.ReshapeObject(reshapeObject, eventData, updateView: true);
            if (Document.FindBaseObjectByGuid(reshapeObject.ObjectGuid) != null)
            {
                Document.ViewManInsert(reshapeObject, updateView: true);
            }
            // The editors are rebuilt from the new geometry, and focus goes back to the active
            // view.
            reshapeCursor.UpdateEditors(iGeo3D, isMirrored: true);
            Application.ActiveViewMap.UpdateView(ViewUpdateReason.RedrawAllObjects);
            Application.ActiveViewMap.ViewForm.Focus();
            return base.TransferPoint(point);
        }

        public override Result OnKeyUp(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            // Key values 37 to 40 are the Windows Forms arrow keys.
            if (e.KeyValue > 36 && e.KeyValue < 41)
            {
                IReshapeable reshapeable = (IReshapeable)reshapeObject;
                ((CursorReshapeNumeric)Cursor).UpdateEditors(reshapeable.GeometricData, isMirrored: false);
            }
            return base.OnKeyUp(sender, e, viewMap);
        }

        public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            // Escape ends the tool with Done; other keys return GoOn without reaching the base
            // handler.
            if (e.KeyCode == Keys.Escape)
            {
                return Result.Done;
            }
            return Result.GoOn;
        }

        /// <summary>
        /// Overrides the base with an empty body, so no cursor clearing happens here.
        /// </summary>
        public override void ClearCursor(Graphics graphics, IViewMapGeo viewMap)
        {
        }
    }
}
