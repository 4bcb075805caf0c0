/*
 * Lets the user edit one object's geometry by typed values in the editors of a
 * NumericReshapeToolCursor, either one segment length of a Poly3 or the width or height of a
 * Rect3. Each left click takes the object out of the view managers, builds new geometry from the
 * editor values and reshapes the object through the document. It then reinserts the object if it
 * is still present and pushes the new geometry back to the cursor. Before a click does anything,
 * ReshapeLine, SelectedPoints, SegmentIndex and ResizePosition must be set through their internal
 * properties. ResizePosition picks the end that moves: 1 the start, -1 the end, 0 both by half.
 */
using System;
using System.Windows.Forms;

using Cad.CyCore.Cursors;

using Cad.CyMath;
using Cad.CyMath.Geo3D;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// A tool base class for reshaping objects using the SnapWindow.
    /// </summary>
    public class ToolReshapeObjectNumeric : Tool
    {
        /// <summary>
        /// Set once; Reshapeable casts it to IReshapeable on each read.
        /// </summary>
        private readonly BaseObject reshapeObj;
        /// <summary>
        /// Selects which rectangle edge becomes the next reference line: 0 the left edge, anything
        /// else the bottom edge.
        /// </summary>
        private int editIndex = -1;
        /// <summary>
        /// The segment being edited; while it is null, clicks are ignored. It is replaced after
        /// each edit so later edits start from the new segment.
        /// </summary>
        private Line3 oldLine;

        /// <summary>
        /// Constructor to initialize the object.
        /// </summary>
        /// <param name="doc">Document to create the object in.</param>
        /// <param name="foil">Current foil.</param>
        /// <param name="undoText">Text shown in undo menu.</param>
        /// <param name="cursor">Cursor to show while Tool runs.</param>
        /// <param name="exclusiveMode">Mode specifying, how the tool interacts with other tools running.</param>
        /// <param name="reshapeObj">Object to reshape.</param>
        public ToolReshapeObjectNumeric(Document doc, BFoil foil, string undoText, Cursors.Cursor cursor, ExclusiveMode exclusiveMode, BaseObject reshapeObj)
            : base(doc, foil, undoText, cursor, exclusiveMode)
        {
            this.reshapeObj = reshapeObj;
            // The cursor is given three times the selection radius.
            this.cursor = new NumericReshapeToolCursor(this, Application.Settings.Selection.SelectionRadius * 3);
            flags |= ToolFlags.HasOptionsControl;
            // Indices of the two polygon points that bound the edited segment.
            SelectedPoints = new int[2];
        }

        internal int SegmentIndex
        {
            get { return editIndex; }
            set { editIndex = value; }
        }

        internal Line3 ReshapeLine
        {
            get { return oldLine; }
            set { oldLine = value; }
        }

        /// <summary>
        /// Throws InvalidCastException if the object does not implement IReshapeable.
        /// </summary>
        internal IReshapeable Reshapeable
        {
            get
            {
                return (IReshapeable)reshapeObj;
            }
        }

        internal int[] SelectedPoints { get; set; }

        internal int ResizePosition { get; set; }

        /// <summary>
        /// Method called when removed from document.ToolStack.
        /// </summary>
        /// <param name="aborted">True if tool finished normally or false if aborted.</param>
        /// <returns>Tool.Result.</returns>
        public override Result Finish(bool aborted)
        {
            // Pops the tool stack with Exit before the base finish runs.
            document.ToolStack.Pop(Result.Exit);
            return base.Finish(aborted);
        }

        /// <summary>
        /// This method is called due to Message WM_LBUTTONDOWN and handles this message.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        /// <param name="viewMap">Event is sent by this ViewMap.</param>
        /// <returns>0 - if event is consumed and done.<br></br>
        /// 1 - if no action.<br></br>
        /// -1 to abort current tool and remove it from tool stack.</returns>
        public override Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            // Right clicks get the base handling; any other button applies the editor values.
            if (e.Button == MouseButtons.Right)
                return base.OnMouseDown(sender, e, viewMap);

            TransferPoint(viewMap.DCtoWC(new System.Drawing.Point(e.X, e.Y)));
            return Result.GoOn;
        }

        public override Result OnMouseWheel(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            if (e.Delta > 0)
                viewMap.ZoomIn(); 
            else
                viewMap.ZoomOut();

            NumericReshapeToolCursor numericCursor = (NumericReshapeToolCursor)Cursor;
            // After zooming, the cursor is reloaded from the object's current geometry.
            numericCursor.SetGeoData(Reshapeable.GeometricData, false);

            return Result.GoOn;
        }

        /// <summary>
        /// Transfer WC-Vektor.
        /// </summary>
        /// <param name="point">WC-Vector: point.</param>
        /// <returns>Tool.Result.</returns>
        protected override Result TransferPoint(Vector3 point)
        {
            if (oldLine == null)
                return Result.GoOn;

            NumericReshapeToolCursor numericCursor = (NumericReshapeToolCursor)Cursor;
            BaseObjectEventDataReshaped reshapeData = null;
            // Removed from the view managers before reshaping and reinserted afterwards, only if
            // the document still holds the object.
            Document.ViewManRemove(reshapeObj, true);
            Cad.CyMath.IGeo3D newGeometry = null;

            if (Reshapeable.GeometricData is Poly3 poly)
            {
                Poly3 newPoly = new Poly3(Reshapeable.GeometricData as Poly3);
                Line3 newLine = new Line3(newPoly[SelectedPoints[0]], newPoly.Points[SelectedPoints[1]]);
                // The editor at the first selected point's index holds the wanted length. Example:
                // length 4, editor 5 gives diff 1; ResizePosition 0 passes 0.5 as both Extend
                // arguments, 1 passes 1 and 0, and -1 passes 0 and 1.
                double diff = numericCursor.Editors[SelectedPoints[0]].Value - newLine.Length;
                newLine.Extend(ResizePosition == 1 ? diff : ResizePosition == 0 ? diff / 2.0 : 0.0, ResizePosition == -1 ? diff : ResizePosition == 0 ? diff / 2.0 : 0.0);
                newPoly.Points[SelectedPoints[0]].CopyValuesFrom(newLine.p1);
                newPoly.Points[SelectedPoints[1]].CopyValuesFrom(newLine.p2);
                reshapeData = new BaseObjectEventDataReshaped(Reshapeable.GeometricData, newPoly);
                // The new segment becomes the reference line for the next edit.
                oldLine = newLine;
                newGeometry = newPoly;
            }
            else if (Reshapeable.GeometricData is Rect3 rect)
            {
                Vector3 p1;
                // Editor 1 holds the width and editor 0 the height. A width change larger than
                // 1E-05 takes priority; otherwise the height is compared.
                double diff = numericCursor.Editors[1].Value - rect.Width;

                Rect3 newRect;
                if (Util.Abs(diff) > 1E-05)
                {
                    Line3 line = new Line3(rect.leftBottom, rect.RightBottom);
                    // The anchor moves along the bottom edge by -diff for 1, -diff/2 for 0, and
                    // stays at leftBottom otherwise.
                    if (ResizePosition == 1)
                        p1 = line.CreateCollinearPoint(-diff);
                    else if (ResizePosition == 0)
                        p1 = line.CreateCollinearPoint(-0.5 * diff);
                    else
                        p1 = line.p1;
                }
                else
                {
                    diff = numericCursor.Editors[0].Value - rect.Height;
                    Line3 line = new Line3(rect.leftBottom, rect.leftTop);
                    if (ResizePosition == 1)
                        p1 = line.CreateCollinearPoint(-diff);
                    else if (ResizePosition == 0)
                        p1 = line.CreateCollinearPoint(-0.5 * diff);
                    else
                        p1 = line.p1;
                }

                if (currentViewMap.ViewMan is ViewManSection)
                {
                    // In both view types the new rectangle starts at the anchor, with both editor
                    // values as width and height.
                    newRect = new Rect3(p1, numericCursor.Editors[1].Value, numericCursor.Editors[0].Value);
                }
                else
                {
                    newRect = new Rect3(p1, numericCursor.Editors[1].Value, numericCursor.Editors[0].Value);
                }

                reshapeData = new BaseObjectEventDataReshaped(Reshapeable.GeometricData, newRect);
                // SegmentIndex 0 keeps the left edge as the next reference line; any other value
                // keeps the bottom edge.
                oldLine = SegmentIndex == 0 ? new Line3(newRect.leftBottom, newRect.leftTop) : new Line3(newRect.leftBottom, newRect.RightBottom);
                newGeometry = newRect;
            }

            document.ReshapeObject(reshapeObj, reshapeData, true);
            if(Document.FindBaseObjectByGuid(reshapeObj.ObjectGuid) != null)
                Document.ViewManInsert(reshapeObj, true);

            numericCursor.SetGeoData(newGeometry, true);
            Application.ActiveViewMap.UpdateView(ViewUpdateReason.RedrawAllObjects, null);
            // Focus goes back to the active view after the redraw.
            Application.ActiveViewMap.ViewForm.Focus();
            return base.TransferPoint(point);
        }

        public override Result OnKeyUp(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            // Key values 37 to 40 are the Left, Up, Right and Down arrow keys in Windows Forms; on
            // release the cursor is reloaded from the object's geometry.
            if (e.KeyValue > 36 && e.KeyValue < 41)
            {
                IReshapeable reshape = (IReshapeable)reshapeObj;
                ((NumericReshapeToolCursor)Cursor).SetGeoData(reshape.GeometricData, false);
            }

            return base.OnKeyUp(sender, e, viewMap);
        }

        public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            // Escape ends the tool. Every other key is swallowed without base handling.
            if (e.KeyCode == Keys.Escape)
                return Result.Done;

            return Result.GoOn;
        }

        /// <summary>
        /// Left empty so nothing is erased.
        /// </summary>
        public override void ClearCursor(System.Drawing.Graphics graphics, IViewMapGeo viewMap)
        {
        }
    }
}
