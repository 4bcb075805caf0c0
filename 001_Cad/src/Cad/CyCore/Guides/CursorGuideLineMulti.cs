/*
 * Draws the preview of the multi-guide tool on top of the standard cross-wire cursor. Draw goes
 * further only for a GuideLineMultiTool in the view manager it started in, and DrawGuide narrows
 * this to that exact 2D view map shown in a Form. It reads the tool's stored guide lines, point
 * count and selected index. It previews either the first guide while its direction is being chosen
 * or a copy of the last guide moved onto the mouse. It records the preview angle in Angle, which
 * the tool reads while it has no guides yet.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;

namespace Cad.CyCore.Guides
{
    public  class CursorGuideLineMulti : CursorStandard
    {
        public CursorGuideLineMulti(Tool tool, CursorType cursorType)
            : base(tool, cursorType)
        {
            cursorCrossWireAlways = true;
        }

        internal double Angle { get; set; }

        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            base.Draw(graphics, viewMap, point);
            GuideLineMultiTool multiTool = Tool as GuideLineMultiTool; // der Vollständigkeit halber
            if (multiTool != null)
            {
                if (viewMap.ViewMan != multiTool.StartViewMap.ViewMan)
                {
                    return;
                }
                DrawGuide(graphics, viewMap, point, multiTool);
            }
        }

        #region drawings

        private void DrawGuide(Graphics graphics, IViewMapGeo viewMap, Vector3 point, GuideLineMultiTool multiTool)
        {
            // Other view maps of the same view manager get only the base cursor.
            if (viewMap != multiTool.StartViewMap)
                return;
            ViewMap2D vm2D = viewMap as ViewMap2D;

            if (vm2D == null)
                return;

            Form graphicsForm = viewMap.View as Form;

            if (graphicsForm != null)
            {
                Rectangle dcRect = graphicsForm.ClientRectangle;

                Vector3 p1 = vm2D.DCtoWC(new Point(dcRect.Left, dcRect.Top));
                Vector3 p2 = vm2D.DCtoWC(new Point(dcRect.Right, dcRect.Bottom));

                // The window diagonal in world units is long enough that extending each line end
                // by it carries the line past every edge of the visible area.
                double diag = p1.GetDistanceTo(p2); // geht das überhaupt? nehme ich einfach die diagonale
                #region cons line
                if (multiTool.XAxis)
                {
                    // The preview runs while only the start point exists, or while the selected
                    // guide is the last one.
                    if ((multiTool.Count > 0 && multiTool.GuideLines.Count == 0) ||
                        (multiTool.GuideLines.Count > 0 &&
                         multiTool.CurrentGuideIndex == multiTool.GuideLines.Count - 1))
                    {
                        // asked for the construction line
                        Vector2 p1View;
                        Vector2 p2View;
                        if (multiTool.GuideLines.Count == 0) // wenn die Konstruktionslinie noch nicht existiert, wir zweite Koordinate wird berechnet, um die Konstruktionslinie herauszufinden
                        {
                            // compute the other startpoint out of the direction to the mouse
                            // compute pair of points to define the line
                            Vector2 cl0 = vm2D.WCtoViewManC(multiTool.StartPoint);
                            Vector2 cl1 = vm2D.WCtoViewManC(point);

                            // The mouse point rotated 90 degrees about the start point: the
                            // start-to-mouse segment is the step direction, and the guide runs
                            // perpendicular to it, matching the first guide the tool creates on
                            // the second click.
                            Vector2 cl1Comp = new Vector2(cl1);

                            cl1Comp.Rotate(cl0, Math.PI/2.0);

                            // convert to device
                            Point dc0 = vm2D.WCtoDC(vm2D.ViewManCtoWC(cl0));
                            Point dc1 = vm2D.WCtoDC(vm2D.ViewManCtoWC(cl1));

                            // The start-to-mouse segment itself is drawn as a rubber band.
                            using (GdiXorDrawing xor = new GdiXorDrawing(graphics, lineWidth, multiTool.Data.LineProps.LineColor))
                            {
                                // as a line only
                                xor.DrawLine(dc0, dc1);
                            }
                            p1View = cl0;
                            p2View = cl1Comp;
                        }
                        else // wenn sie bereits existiert, wird die schon existierende gezeichnet
                        {
                            Line3 lineZero = multiTool.GuideLines[multiTool.GuideLines.Count - 1].Line;
                            // Vector from the mouse to its foot on the last guide; translating by
                            // its negation moves the copy so that it passes through the mouse.
                            Vector3 offsetToLine = lineZero.PerpendicularPoint(point) - point;
                            var transformedLineZero = new Line3(lineZero);
                            transformedLineZero.Translate(-offsetToLine);

                            p1View = vm2D.WCtoViewManC(transformedLineZero.p1);
                            p2View = vm2D.WCtoViewManC(transformedLineZero.p2);
                        }

                        // determine the direction of the line
                        Vector2 direction = p2View.SubtractNormalized(p1View);

                        // compute the begin and end point
                        Vector2 v0 = p1View.AddedToPoint(diag, direction.Inverted());
                        Vector2 v1 = p2View.AddedToPoint(diag, direction);

                        Point devP0 = vm2D.WCtoDC(vm2D.ViewManCtoWC(v0));
                        Point devP1 = vm2D.WCtoDC(vm2D.ViewManCtoWC(v1));
                        var l2 = new Line2(v0, v1);
                        // Angle of the extended preview line, which the tool reports while it has
                        // no stored guides.
                        Angle = l2.Angle;
                        using (GdiXorDrawing xor = new GdiXorDrawing(graphics, lineWidth, multiTool.Data.LineProps.LineColor))
                        {
                            // as a line only
                            xor.DrawLine(devP0, devP1);
                        }
                    }
                }
                #endregion
                // A count above 1 means the first guide exists, so every stored guide is drawn
                // extended across the window, the selected one in the selection colour.
                if (multiTool.Count > 1)
                {
                    for (int i = 0; i < multiTool.GuideLines.Count; i++)
                    {
                        GuideLineItem guide = multiTool.GuideLines[i];
                        Line3 l3 = guide.Line;
                        Vector2 p1View = vm2D.WCtoViewManC(l3.p1);
                        Vector2 p2View = vm2D.WCtoViewManC(l3.p2);

                        Vector2 direction = p2View.SubtractNormalized(p1View);

                        Vector2 v0 = p1View.AddedToPoint(diag, direction.Inverted());
                        Vector2 v1 = p2View.AddedToPoint(diag, direction);

                        Point devP0 = vm2D.WCtoDC(vm2D.ViewManCtoWC(v0));
                        Point devP1 = vm2D.WCtoDC(vm2D.ViewManCtoWC(v1));

                        using (GdiXorDrawing xor = new GdiXorDrawing(graphics, lineWidth, multiTool.CurrentGuideIndex == i ? Application.Settings.Selection.SelectionColor : multiTool.Data.LineProps.LineColor))
                        {
                            // as a line only
                            xor.DrawLine(devP0, devP1);
                        }
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Set false by the tool for one redraw in RedrawAllLines and true during mouse moves once
        /// guides exist.
        /// </summary>
        internal bool DrawGuideAtMouse { get; set; }
    }
}
