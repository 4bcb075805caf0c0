/*
 * Owner-drawn list box for IReplaceableItem entries: missing items are drawn in red and present
 * ones in green. Clicking an item starts its replacement and redraws the list on success, and a
 * tooltip shows the text of the item under the cursor.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

namespace Cad.CyCore.Serialization
{
    public class ReplaceableItemsListBox : ListBox
    {
        public ReplaceableItemsListBox() :
            base()
        {
            this.InitializeListBox();
        }

        #region Overrides
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            IReplaceableItem replaceableItem = this.SelectedItem as IReplaceableItem;
            if (replaceableItem != null) {
                // The list is redrawn only when the replacement succeeded, so the item's new
                // colour and text appear.
                if (replaceableItem.ReplaceItem(this, this.SelectedIndex) == true) {
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// An out-of-range index or an entry that is not an IReplaceableItem draws only the
        /// background and the focus rectangle.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if ((e.Index >= 0) && (e.Index < Items.Count)) {
                IReplaceableItem item = Items[e.Index] as IReplaceableItem;
                if (item != null) {
                    Brush brush = item.IsMissing ? Brushes.Red : Brushes.Green;
                    e.Graphics.DrawString(item.Text, e.Font,
                                          brush, e.Bounds, ReplaceableItemsListBox.stringFormat);
                }
            }
            e.DrawFocusRectangle();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Uses the current cursor position rather than the event location. The tooltip changes
            // only when the index under the cursor changes, and it is cleared when the cursor is
            // over no item.
            Point p = this.PointToClient(Cursor.Position);
            int newHotIndex = this.IndexFromPoint(p);
            if (newHotIndex == hotIndex)
                return;
            hotIndex = newHotIndex;
            if ((newHotIndex >= 0) && (newHotIndex < Items.Count)) {
                IReplaceableItem item = Items[newHotIndex] as IReplaceableItem;
                if (item != null)
                    toolTip.SetToolTip(this, item.Text);
            }
            else {
                toolTip.SetToolTip(this, null);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            toolTip.SetToolTip(this, null);
        }
        #endregion

        #region Private Methods
        private static StringFormat CreateStringFormat()
        {
            // No wrapping, path-style ellipsis that trims the middle of long paths, and vertical
            // centering within the item bounds.
            return new StringFormat
                {
                    FormatFlags = StringFormatFlags.NoWrap,
                    Trimming = StringTrimming.EllipsisPath,
                    Alignment = StringAlignment.Near,
                    LineAlignment = StringAlignment.Center
                };
        }

        private void InitializeListBox()
        {
            this.SuspendLayout();
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            // Owner drawing is needed for OnDrawItem to be called.
            DrawMode = DrawMode.OwnerDrawFixed;
            this.ResumeLayout(false);
        }
        #endregion

        #region Members
        /// <summary>
        /// Index of item beneath mouse cursor.
        /// </summary>
        private int hotIndex = -1;
        private readonly ToolTip toolTip = new ToolTip();

        // Shared to avoid creating a string format for every drawn item.
        private static readonly StringFormat stringFormat = ReplaceableItemsListBox.CreateStringFormat();
        #endregion
    }
}
