/*
 * Scales a 2D graphic by a reference length. The user picks two points, the tool measures their
 * distance, and a dialog asks what length that span should become. The object's size is then
 * multiplied by new/old while its aspect ratio is kept. Images, symbols and polygons each have
 * their own branch, wrapped in InitializeUpdate/FinalizeUpdate and ending with FireAppliedData.
 */
using System;
using System.Text;
using Brivelin.CyMath;
using Brivelin.CyCore.Cursors;
using Brivelin.CyGUI;
using Brivelin.CyUtil;
using static Brivelin.CyMath.Util;
using Brivelin.CyCore.Graphics2D;

namespace Brivelin.CyCore.Tools
{
    public class ToolScaleGraphics2D : ToolTwoPoints
    {
        private readonly BaseObject iObjectToScale;
        /// <summary>
        /// The document and foil come from objectToScale, so it must not be null.
        /// </summary>
        public ToolScaleGraphics2D(BaseObject objectToScale, string undoText)
            : base(objectToScale.Document, objectToScale.Foil, undoText, null, ExclusiveMode.Exclusive)
        {
            restrictToWorkingPlane = false;
            this.iObjectToScale = objectToScale;
            cursor = new CursorStandard(this, CursorStandard.CursorType.RubberLine);
        }

        protected override Result TransferPoint(Vector3 point)
        {
            // Acts only when the base reports Done, meaning both points are set.
            Result result = base.TransferPoint(point);
            if (result == Result.Done)
            {
                // The full vector length between the picks, z included.
                double dist = (this.CurrentPoint - this.StartPoint).Length;

                EditValueDialog dlg = new EditValueDialog(dist);
                string distString = dist.ToString();
                // Formats with the unit at index 1 when there is one, and falls back to plain
                // ToString otherwise.
                Unit distUnit = Application.Settings.Unit.Units[1];
                if (distUnit != null)
                {
                    distString = distUnit.FormatValue(dist, true);
                }
                dlg.Text = String.Format("{0} {1}", ResourceHelper.GetString("strScaleTitle"), distString);
                dlg.Description = ResourceHelper.GetString("strScaleDescription");
                // A zero-length pick gives no factor, so the dialog is not shown.
                var dialResult = Util.NearZero(dist) ? System.Windows.Forms.DialogResult.Cancel : dlg.ShowDialog(Application.MDIWindow);

                // Any result other than OK leaves the object untouched; the base result is still
                // returned.
                if (dialResult == System.Windows.Forms.DialogResult.OK)
                {
                    if (this.iObjectToScale is BaseImage)
                    {
                        var bimage = this.iObjectToScale as BaseImage;
                        var wasModified = this.iObjectToScale.InitializeUpdate();
                        double diffX = CurrentPoint.x - StartPoint.x;
                        double diffY = CurrentPoint.y - StartPoint.y;
                        Image2DProperties prop = bimage.ImageProps;

                        if (prop != null)
                        {
                            // Example: a pick of 2 with an entered 5 gives a factor of 2.5, so a
                            // width of 40 becomes 100.
                            var factor = dlg.CurrentValue / dist;
                            prop.KeepAspectRatio = true;                            
                            // The pick direction chooses the scaled side. For example, a
                            // difference of (4,1) is mostly horizontal, so KeepWidth is true and
                            // width is scaled.
                            prop.KeepWidth = Util.Abs(diffY) < Util.Abs(diffX);
                            // An image whose stored size is zero starts from its intrinsic size;
                            // otherwise zero times the factor would stay zero.
                            if (Util.NearZero(prop.Height) && Util.NearZero(prop.Width))
                            {
                                prop.Width = bimage.Width;
                                prop.Height = bimage.Height;
                            }                            
                            if (prop.KeepWidth)
                            {
                                prop.Width = prop.Width * factor;
                                // The other side follows from the fill's image aspect ratio, used
                                // as width divided by height.
                                prop.Height = prop.Width / prop.FillProps.GetImageAspectRatio();
                            }
                            else
                            {
                                prop.Height = prop.Height * factor;
                                prop.Width = prop.Height * prop.FillProps.GetImageAspectRatio();
                            }
                            bimage.FireAppliedData(null);
                        }
                        this.iObjectToScale.FinalizeUpdate(wasModified);
                    }
                    if (this.iObjectToScale is BSymbol)
                    {
                        var bsym = this.iObjectToScale as BSymbol;
                        var wasModified = this.iObjectToScale.InitializeUpdate();
                        SymbolProperties prop = bsym.Props;
                        if (prop != null)
                        {
                            var factor = dlg.CurrentValue / dist;
                            prop.KeepAspectRatio = true;
                            // Symbols keep their existing KeepWidth setting instead of following
                            // the pick direction.
                            if (prop.KeepWidth)
                            {
                                prop.Width = prop.Width * factor;
                                prop.Height = prop.Width / prop.GetSymbolAspectRatio();
                            }
                            else
                            {
                                prop.Height = prop.Height * factor;
                                prop.Width = prop.Height * prop.GetSymbolAspectRatio();
                            }
                            bsym.FireAppliedData(null);                            
                        }                     
                        this.iObjectToScale.FinalizeUpdate(wasModified);
                    }
                    if (this.iObjectToScale is BasePoly)
                    {
                        var bpoly = this.iObjectToScale as BasePoly;
                        var wasModified = this.iObjectToScale.InitializeUpdate();
                        double diffX = CurrentPoint.x - StartPoint.x;
                        double diffY = CurrentPoint.y - StartPoint.y;
                        Filled2DProperties prop = bpoly.Props2D;
                        if (prop != null)
                        {
                            // The ratio comes from the polygon's current width and height, and
                            // scaling starts from bpoly rather than from the stored properties.
                            double ratio = bpoly.Width/bpoly.Height;
                            var factor = dlg.CurrentValue / dist;

                            // Uses the same direction rule as images, but sets no KeepWidth flag.
                            if (Util.Abs(diffY) < Util.Abs(diffX))
                            {
                                prop.Width = bpoly.Width * factor;
                                prop.Height = prop.Width / ratio;
                            }
                            else
                            {
                                prop.Height = bpoly.Height * factor;
                                prop.Width = prop.Height * ratio;
                            }
                            bpoly.FireAppliedData(null);
                        }
                        this.iObjectToScale.FinalizeUpdate(wasModified);
                    }
                    
                }

            }

            // The base result is returned unchanged, whatever the dialog outcome.
            return result;
        }

    }

}
