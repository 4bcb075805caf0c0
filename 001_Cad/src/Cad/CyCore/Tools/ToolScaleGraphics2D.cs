/*
 * Scales a 2D image, symbol or polygon object by a reference length. The user picks two points and
 * enters the length that distance should have, and the ratio of entered to measured length resizes
 * the object. The dialog is shown only for a non-zero measured distance. Each supported object
 * kind is changed between InitializeUpdate and FinalizeUpdate and is then told its data was
 * applied. Images and polygons scale their width when the pick is more horizontal than vertical,
 * and their height otherwise; symbols follow their own KeepWidth setting.
 */
namespace Cad.CyCore.Tools
{
    using Cad.CyCore;
    using Cad.CyCore.Cursors;
    using Cad.CyCore.Graphics2D;
    using Cad.CyCore.Tools;
    using Cad.CyGUI;
    using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
    using Cad.CyMath;
    using Cad.CyUtil;
    using System.Windows.Forms;

    public class ToolScaleGraphics2D : ToolTwoPoints
    {
        /// <summary>
        /// The object's type decides which scaling branch runs; objects of other types are left
        /// unchanged.
        /// </summary>
        private readonly BaseObject objectToScale;

        public ToolScaleGraphics2D(BaseObject objectToScale, string undoText) : base(objectToScale.Document, objectToScale.Foil, undoText, null, Tool.ExclusiveMode.Exclusive, false)
        {
            this.restrictToWorkingPlane = false;
            this.objectToScale = objectToScale;
            this.cursor = new CursorStandard(this, CursorStandard.CursorType.RubberLine);
        }

        protected override Tool.Result TransferPoint(Vector3 point)
        {
            Tool.Result result = base.TransferPoint(point);
            // Nothing happens until the second point completes the base tool with Done.
            if (result == Tool.Result.Done)
            {
                double length = (this.CurrentPoint - this.StartPoint).Length;
                EditValueDialog dialog = new EditValueDialog(length);
                string str = length.ToString();
                // The title shows the measured length formatted with the unit at index 1 when that
                // entry is set, and as a plain number otherwise.
                Unit unit = Cad.CyCore.Application.Settings.Unit.Units[1];
                if (unit != null)
                {
                    str = unit.FormatValue(length, true);
                }
                dialog.Text = $"{ResourceHelper.GetString("strScaleTitle")} {str}";
                dialog.Description = ResourceHelper.GetString("strScaleDescription");
                // A near-zero pick distance skips the dialog, which also keeps the ratios below
                // from dividing by zero.
                if (!Cad.CyMath.Util.NearZero(length) && dialog.ShowDialog(Cad.CyCore.Application.MDIWindow) == DialogResult.OK)
                {
                    Cad.CyCore.Graphics2D.BaseImage baseObject = this.objectToScale as Cad.CyCore.Graphics2D.BaseImage;
                    if (baseObject != null)
                    {
                        bool state = this.objectToScale.InitializeUpdate();
                        double num2 = this.CurrentPoint.x - this.StartPoint.x;
                        double num3 = this.CurrentPoint.y - this.StartPoint.y;
                        Image2DProperties imageProps = baseObject.ImageProps;
                        if (imageProps != null)
                        {
                            // The scale factor is the entered length over the measured length. For
                            // example, a 40-unit pick with 100 entered gives 2.5.
                            double num4 = dialog.CurrentValue / length;
                            imageProps.KeepAspectRatio = true;
                            // Width drives the scaling when the pick is more horizontal; a pick 30
                            // across and 10 up keeps width.
                            imageProps.KeepWidth = Cad.CyMath.Util.Abs(num3) < Cad.CyMath.Util.Abs(num2);
                            // An image with no stored size starts from the object's own width and
                            // height.
                            if (Cad.CyMath.Util.NearZero(imageProps.Height) && Cad.CyMath.Util.NearZero(imageProps.Width))
                            {
                                imageProps.Width = baseObject.Width;
                                imageProps.Height = baseObject.Height;
                            }
                            if (imageProps.KeepWidth)
                            {
                                imageProps.Width *= num4;
                                // The other side is derived from the image's aspect ratio, used
                                // here as width over height.
                                imageProps.Height = imageProps.Width / imageProps.FillProps.GetImageAspectRatio();
                            }
                            else
                            {
                                imageProps.Height *= num4;
                                imageProps.Width = imageProps.Height * imageProps.FillProps.GetImageAspectRatio();
                            }
                            baseObject.FireAppliedData(null);
                        }
                        this.objectToScale.FinalizeUpdate(state);
                    }
                    Cad.CyCore.Graphics2D.BSymbol symbol = this.objectToScale as Cad.CyCore.Graphics2D.BSymbol;
                    if (symbol != null)
                    {
                        bool flag2 = this.objectToScale.InitializeUpdate();
                        SymbolProperties props = symbol.Props;
                        if (props != null)
                        {
                            double num5 = dialog.CurrentValue / length;
                            props.KeepAspectRatio = true;
                            // Symbols ignore the pick direction and scale whichever side their
                            // KeepWidth flag selects.
                            if (props.KeepWidth)
                            {
                                props.Width = props.Width * num5;
                                props.Height = props.Width / props.GetSymbolAspectRatio();
                            }
                            else
                            {
                                props.Height = props.Height * num5;
                                props.Width = props.Height * props.GetSymbolAspectRatio();
                            }
                            symbol.FireAppliedData(null);
                        }
                        this.objectToScale.FinalizeUpdate(flag2);
                    }
                    Cad.CyCore.Graphics2D.BasePoly poly = this.objectToScale as Cad.CyCore.Graphics2D.BasePoly;
                    if (poly != null)
                    {
                        bool flag3 = this.objectToScale.InitializeUpdate();
                        double num6 = this.CurrentPoint.x - this.StartPoint.x;
                        double num7 = this.CurrentPoint.y - this.StartPoint.y;
                        Filled2DProperties props2 = poly.Props2D;
                        if (props2 != null)
                        {
                            // The aspect ratio is taken from the polygon's size before scaling.
                            // For example, a 20 by 10 polygon scaled by 1.5 along its width
                            // becomes 30 by 15.
                            double num8 = poly.Width / poly.Height;
                            double num9 = dialog.CurrentValue / length;
                            if (Cad.CyMath.Util.Abs(num7) < Cad.CyMath.Util.Abs(num6))
                            {
                                props2.Width = poly.Width * num9;
                                props2.Height = props2.Width / num8;
                            }
                            else
                            {
                                props2.Height = poly.Height * num9;
                                props2.Width = props2.Height * num8;
                            }
                            poly.FireAppliedData(null);
                        }
                        this.objectToScale.FinalizeUpdate(flag3);
                    }
                }
            }
            return result;
        }
    }
}
