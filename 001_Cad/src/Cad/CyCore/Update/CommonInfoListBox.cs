/*
 * Paints each CommonInfoListBoxItem in a fixed-height row: the item's image, its name in bold with
 * the version text beside it, and the description below. The right side of the row shows either a
 * check box or a coloured download percentage, depending on ShowCheckBoxes. A click on a row flips
 * that item's check state and repaints the list. The control creates its three fonts once and
 * releases them, along with every CommonInfoListBoxItem it still holds, in Dispose.
 */
namespace Cad.CyCore.Update
{
    /// <summary>
    /// A <see cref="System.Windows.Forms.ListBox"/> for <see cref="Cad.CyUtil.Update.ICommonInfo"/> items.
    /// </summary>
    public class CommonInfoListBox : System.Windows.Forms.ListBox
    {
        /// <summary>
        /// These fonts belong to this control and are set to null in Dispose, so nothing may draw
        /// after disposal.
        /// </summary>
        System.Drawing.Font titleFont;
        System.Drawing.Font versionFont;
        System.Drawing.Font progressFont;

        bool showCheckBoxes;
        bool disposed;

        /// <summary>
        /// The row height and the x position where all text starts; the image is drawn at x =
        /// padding (8), and the text at x = 48.
        /// </summary>
        const int imageHeight = 48;
        const int padding = 8;
        const int titleTop = 5;
        const int text2Top = 28;
        /// <summary>
        /// The check box's offset from the row's right edge and from its top edge.
        /// </summary>
        const int textFieldSpace = 20;

        public CommonInfoListBox()
        {
            // OwnerDrawFixed makes OnDrawItem paint every row, and all rows share the height
            // reported by ItemHeight.
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            titleFont = new System.Drawing.Font("Tahoma", 12.0f, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point);
            versionFont = new System.Drawing.Font("Tahoma", 8.0f, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point);
            progressFont = new System.Drawing.Font("Tahoma", 8.0f, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point);
        }

        /// <summary>
        /// The disposed flag stops a second call from disposing anything again. base.Dispose sits
        /// in finally so it still runs if disposing an item throws. Items are disposed but stay in
        /// Items.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        if (titleFont != null)
                        {
                            titleFont.Dispose();
                            titleFont = null;
                        }
                        if (versionFont != null)
                        {
                            versionFont.Dispose();
                            versionFont = null;
                        }
                        if (progressFont != null)
                        {
                            progressFont.Dispose();
                            progressFont = null;
                        }
                        // Entries that are not CommonInfoListBoxItem are skipped and are not
                        // disposed.
                        foreach (object item in Items)
                        {
                            CommonInfoListBoxItem commonInfoItem = item as CommonInfoListBoxItem;
                            if (commonInfoItem != null)
                            {
                                commonInfoItem.Dispose();
                            }
                        }
                    }

                    disposed = true;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Indicating whether to show checkboxes instead of licensing " +
            "information.")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ShowCheckBoxes
        {
            get { return showCheckBoxes; }
            set { showCheckBoxes = value; }
        }

        /// <summary>
        /// The getter always returns 48. A value passed to the setter goes to the base class, but
        /// reads through this property ignore it.
        /// </summary>
        public override int ItemHeight
        {
            get { return imageHeight; }
            set { base.ItemHeight = value; }
        }

        /// <summary>
        /// This toggles the selected item's check even when ShowCheckBoxes is false. Refresh
        /// repaints at once so the new state shows.
        /// </summary>
        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);

            CommonInfoListBoxItem selectedItem = SelectedItem as CommonInfoListBoxItem;
            if (selectedItem != null)
            {
                selectedItem.ItemChecked = !selectedItem.ItemChecked;
                Refresh();
            }
        }

        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            System.Drawing.Graphics gr = e.Graphics;
            // Index is -1 when there is nothing to draw, and the bounds check skips that case.
            if ((e.Index >= 0) && (e.Index < Items.Count))
            {
                CommonInfoListBoxItem item = Items[e.Index] as CommonInfoListBoxItem;
                if (item == null)
                {
                    return;
                }

                // Selection picks the gradient background and the "hot" variant of the check box.
                bool itemSelected = (e.State & System.Windows.Forms.DrawItemState.Selected) ==
                    System.Windows.Forms.DrawItemState.Selected;

                System.Drawing.Brush brush;
                if (itemSelected)
                {
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush(e.Bounds,
                        System.Drawing.Color.FromArgb(217, 226, 234), System.Drawing.Color.FromArgb(184, 200, 216),
                        System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                }
                else
                {
                    brush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
                }
                // The brush is created for each row and disposed at the end; the only early return
                // comes before it exists.
                gr.FillRectangle(brush, e.Bounds);

                gr.DrawImage(item.ItemImage, padding, e.Bounds.Top + padding);

                System.Drawing.SizeF titleSize = gr.MeasureString(item.ItemName, titleFont);
                System.Drawing.SizeF versionSize = gr.MeasureString(item.ItemVersion, versionFont);
                gr.DrawString(item.ItemName, titleFont, System.Drawing.Brushes.Black, imageHeight,
                    e.Bounds.Top + titleTop);
                // The version sits 5 px after the title, and its y is shifted so the bottoms of
                // both strings line up. For example, with a title 19 px high and version text 13
                // px high, the version's y is Top + 5 + 6.
                gr.DrawString(item.ItemVersion, versionFont, System.Drawing.Brushes.Black,
                    imageHeight + titleSize.Width + titleTop,
                    e.Bounds.Top + titleTop + (titleSize.Height - versionSize.Height));
                gr.DrawString(item.ItemDescription, versionFont, System.Drawing.Brushes.Black, imageHeight,
                    e.Bounds.Top + text2Top);

                // draw check box
                if (showCheckBoxes)
                {
                    // The check box is placed 20 px in from the right edge and 20 px below the top
                    // of the row.
                    System.Drawing.Point checkBoxLocation = new System.Drawing.Point(
                        e.Bounds.Right - textFieldSpace, e.Bounds.Top + textFieldSpace);

                    System.Windows.Forms.VisualStyles.CheckBoxState checkBoxState;
                    if (item.ItemChecked)
                    {
                        checkBoxState = itemSelected ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedHot :
                            System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal;
                    }
                    else
                    {
                        checkBoxState = itemSelected ? System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedHot :
                            System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
                    }
                    System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(gr, checkBoxLocation, checkBoxState);
                }

                // draw update progress information
                else
                {
                    // Only UpdateInfo items get a progress figure; for other types the right side
                    // of the row stays empty.
                    Cad.CyUtil.Update.UpdateInfo updateInfo = item.CommonInfo as Cad.CyUtil.Update.UpdateInfo;
                    if (updateInfo != null)
                    {
                        // DownloadProgress is a fraction, so 0.456 becomes "45.6 %".
                        string progressText = string.Format("{0:F1} %",
                            updateInfo.Status.DownloadProgress * 100.0);

                        System.Drawing.Brush progressBrush;
                        // A complete download shows green even if the item is also marked
                        // suspended, because that check comes first; a suspended download that is
                        // not complete shows red, and anything else shows orange.
                        if (Cad.CyMath.Util.NearEqual(updateInfo.Status.DownloadProgress, 1.0))
                        {
                            progressBrush = System.Drawing.Brushes.Green;
                        }
                        else if (item.SuspendedDownload)
                        {
                            progressBrush = System.Drawing.Brushes.Red;
                        }
                        else
                        {
                            progressBrush = System.Drawing.Brushes.Orange;
                        }

                        // Far alignment pushes the text against the row's right edge, and Near
                        // alignment puts it at the top of the bounds, which start titleTop below
                        // the row top.
                        System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
                        sf.Alignment = System.Drawing.StringAlignment.Far;
                        sf.LineAlignment = System.Drawing.StringAlignment.Near;

                        System.Drawing.Rectangle progressBounds = new System.Drawing.Rectangle(e.Bounds.Left,
                            e.Bounds.Top + titleTop, e.Bounds.Width, e.Bounds.Height - titleTop);
                        gr.DrawString(progressText, progressFont, progressBrush, progressBounds, sf);
                    }
                }

                brush.Dispose();
            }
        }
    }
}
