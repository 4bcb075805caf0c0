/*
 * Holds the page setup for printing: paper size, orientation and four margins, with margins kept
 * in meters. The first constructor reads the printer's paper list and default page settings from a
 * PrintDocument, and the Margins property converts the values back to hundredths of an inch for
 * printing. The copy constructor, Clone and CopyValuesTo share CopyFieldsTo so that copies carry
 * the same index, orientation and margins. ReadDefaults and WriteDefaults load and save only the
 * margins through a configuration category, and AddDialogPages puts a settings page bound to this
 * instance into the dialog tree.
 */
namespace Cad.CyCore.Printing
{
    using Cad.CyGUI.Base;
    using Cad.CyMath;
    using Cad.CyUtil;
    using Cad.CyUtil.Configuration;
    using System;
    using System.Collections.Generic;
    using System.Drawing.Printing;
    using Cad.CyCore.Resources;

    public class PageSetupSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
    {
        private double marginLeft;
        private double marginRight;
        private double marginTop;
        private double marginBottom;
        /// <summary>
        /// The printer's paper sizes in the printer's own order; paperSizeIndex points into this
        /// list, and -1 means no entry was matched.
        /// </summary>
        private readonly List<System.Drawing.Printing.PaperSize> paperSizes;
        private bool landscape;
        private int paperSizeIndex;

        public PageSetupSettings(PrintDocument printDocument)
        {
            int count = printDocument.PrinterSettings.PaperSizes.Count;
            this.paperSizes = new List<System.Drawing.Printing.PaperSize>(count);
            this.paperSizeIndex = -1;
            for (int i = 0; i < count; i++)
            {
                PaperSize size = printDocument.PrinterSettings.PaperSizes[i];
                // Only the first matching entry is taken because the index must still be negative.
                // If nothing matches, the index stays -1 and PaperSize returns null.
                if ((this.paperSizeIndex < 0) && IsSamePaperSize(size, printDocument.DefaultPageSettings.PaperSize))
                {
                    this.paperSizeIndex = i;
                }
                this.paperSizes.Add(size);
            }
            this.landscape = printDocument.DefaultPageSettings.Landscape;
            // Margins arrive in hundredths of an inch and are stored in meters; for example, 100
            // becomes 1 inch and then 0.0254.
            this.marginLeft = FromHundredthsOfInch(printDocument.DefaultPageSettings.Margins.Left);
            this.marginRight = FromHundredthsOfInch(printDocument.DefaultPageSettings.Margins.Right);
            this.marginTop = FromHundredthsOfInch(printDocument.DefaultPageSettings.Margins.Top);
            this.marginBottom = FromHundredthsOfInch(printDocument.DefaultPageSettings.Margins.Bottom);
        }

        public PageSetupSettings(PageSetupSettings source)
            : base(source)
        {
            // The list is new, but it holds the same PaperSize objects as the source.
            this.paperSizes = new List<System.Drawing.Printing.PaperSize>(source.paperSizes.Count);
            foreach (PaperSize size in source.paperSizes)
            {
                this.paperSizes.Add(size);
            }
            // Runs after the list is filled, so the copied index points at the matching entry in
            // this instance's list.
            source.CopyFieldsTo(this);
        }

        public bool AddDialogPages(CyDialogPageArgs args)
        {
            if (args == null)
            {
                return false;
            }
            PageSetupSettingsPage node = new PageSetupSettingsPage();
            // The page edits this instance directly, so its changes show up here without a copy.
            node.SetDataReference(this);
            node.ListImage = ResourceHelper.LoadBitmap("imgPageSetup32");
            node.TreeImage = ResourceHelper.LoadBitmap("imgPageSetup16");
            // Adds the page under the given parent node if there is one, otherwise at the top
            // level of the container.
            if (args.ParentPageNode != null)
            {
                args.ParentPageNode.PageNodes.Add(node);
            }
            else
            {
                args.PageContainer.PageNodes.Add(node);
            }
            return true;
        }

        public override object Clone()
        {
            return new PageSetupSettings(this);
        }

        public override void CopyValuesTo(CyDialogData destination)
        {
            if (destination == null)
            {
                throw new BaseArgumentNullException("destination");
            }
            // Copying onto itself is skipped. A destination of another CyDialogData type is
            // silently left unchanged.
            if (destination != this)
            {
                if (destination is PageSetupSettings settings)
                {
                    // Only the index is copied, not the list, so the destination reads the index
                    // against its own paper list.
                    CopyFieldsTo(settings);
                }
            }
        }

        public static string GetFormattedPaperSizeName(PaperSize paperSize)
        {
            // Converts meters to centimeters; for example, a width of 850 hundredths gives 0.2159
            // m, shown as 21.6 cm.
            return string.Format("{0}   ({1:F1} cm x {2:F1} cm)", paperSize.PaperName, FromHundredthsOfInch(paperSize.Width) * 100.0, FromHundredthsOfInch(paperSize.Height) * 100.0);
        }

        public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory configCategory = eventArgs.ConfigCategory;
            if (configCategory == null)
            {
                return false;
            }
            // A key missing from the category gives 0.0 for that margin. Orientation and paper
            // size are not read here.
            marginLeft = configCategory.GetValue("MarginLeft", 0.0);
            marginRight = configCategory.GetValue("MarginRight", 0.0);
            marginTop = configCategory.GetValue("MarginTop", 0.0);
            marginBottom = configCategory.GetValue("MarginBottom", 0.0);
            return true;
        }

        public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory configCategory = eventArgs.ConfigCategory;
            if (configCategory == null)
            {
                return false;
            }
            configCategory.SetValue("MarginLeft", marginLeft);
            configCategory.SetValue("MarginRight", marginRight);
            configCategory.SetValue("MarginTop", marginTop);
            configCategory.SetValue("MarginBottom", marginBottom);
            // The result shows whether the configuration stored the changes, not just whether the
            // values were set.
            return configCategory.Configuration.PersistChanges();
        }

        public List<System.Drawing.Printing.PaperSize> PaperSizes
        {
            get
            {
                // Returns the live list, so changing it also changes what paperSizeIndex refers
                // to.
                return this.paperSizes;
            }
        }

        public bool Landscape
        {
            get
            {
                return landscape;
            }
            set
            {
                landscape = value;
            }
        }

        public Margins Margins
        {
            get
            {
                // Builds a new Margins on each call and rounds the meter values back to whole
                // hundredths of an inch, in the Margins constructor's left, right, top, bottom
                // order.
                return new Margins(ToHundredthsOfInch(marginLeft), ToHundredthsOfInch(marginRight), ToHundredthsOfInch(marginTop), ToHundredthsOfInch(marginBottom));
            }
        }

        public double MarginLeft
        {
            get
            {
                return marginLeft;
            }
            set
            {
                marginLeft = value;
            }
        }

        public double MarginRight
        {
            get
            {
                return marginRight;
            }
            set
            {
                marginRight = value;
            }
        }

        public double MarginTop
        {
            get
            {
                return marginTop;
            }
            set
            {
                marginTop = value;
            }
        }

        public double MarginBottom
        {
            get
            {
                return marginBottom;
            }
            set
            {
                marginBottom = value;
            }
        }

        public PaperSize PaperSize
        {
            get
            {
                // Returns null for -1, for any index the setter allowed out of range, and when
                // there is no list.
                if ((this.paperSizes == null) || (paperSizeIndex < 0) || (paperSizeIndex >= paperSizes.Count))
                {
                    return null;
                }
                return this.paperSizes[paperSizeIndex];
            }
        }

        public int PaperSizeIndex
        {
            get
            {
                return paperSizeIndex;
            }
            set
            {
                // The value is not checked; an out-of-range index only makes PaperSize return
                // null.
                paperSizeIndex = value;
            }
        }
        public override string DialogTitle
        {
            get
            {
                return ResourceHelper.GetString("strPageSetupTitle");
            }
        }

        private void CopyFieldsTo(PageSetupSettings target)
        {
            // Copies everything but the paper list, so the copy constructor and CopyValuesTo keep
            // the same field set in step.
            target.paperSizeIndex = paperSizeIndex;
            target.landscape = landscape;
            target.marginLeft = marginLeft;
            target.marginRight = marginRight;
            target.marginTop = marginTop;
            target.marginBottom = marginBottom;
        }
        private bool IsSamePaperSize(System.Drawing.Printing.PaperSize a, System.Drawing.Printing.PaperSize b)
        {
            // A match on Kind counts only when the kind is not Custom, so custom sizes fall
            // through to the name and dimension checks.
            if (((a.Kind != System.Drawing.Printing.PaperKind.Custom)) && a.Kind == b.Kind)
            {
                return true;
            }
            if (a.PaperName == b.PaperName)
            {
                return true;
            }
            // Width and height are compared in the same orientation, so a swapped width and height
            // does not match here.
            if (a.Height == b.Height && a.Width == b.Width)
            {
                return true;
            }
            return false;
        }
        private static double FromHundredthsOfInch(int value)
        {
            // Divides by 100 to get inches, then multiplies by 0.0254 to get meters.
            return Cad.CyMath.Util.Round((double)value) / 100.0 * 0.0254;
        }
        private static int ToHundredthsOfInch(double value)
        {
            // Reverses FromHundredthsOfInch and rounds to an int; for example, 0.0254 m becomes
            // 100.
            return Cad.CyMath.Util.RoundToInt(value / 0.0254 * 100.0);
        }

    }
}
