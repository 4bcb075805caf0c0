/*
 * Previews a rotation while a rotate tool is active. The 2D path collects outline lines for the
 * selected objects once: box edges for constructional elements, or polygon edges in a 2D view. It
 * then rotates them about the tool's start point by the current angle and XOR-draws them, plus a
 * crosshair, radius arms and an arc. The 3D path builds a group node of cloned or cursoring scene
 * nodes once, then turns it from the last drawn rotation to the new one. Both paths flip the angle
 * for top and plan start views, so their previews agree.
 */
using System;
using System.Drawing;

using Brivelin.CyGUI.Interface;

using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;

using Brivelin.CyVisu;
using Brivelin.CyVisu.Public;

using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Tools;


namespace Brivelin.CyCore.Cursors
{
    public class CursorRotate : CursorBaseObject
    {
        #region Attributes

        /**
         * rotation point of the last Draw3D call
         */
        readonly Vector3 visuDrawingAngle = new Vector3(0, 0, 0);

        /*
         * angle of last Draw3d call
         */
        double visuAngle = 0;

        #endregion Attributes

        public CursorRotate(Tool tool, BaseObject baseObject, Vector3 refPoint) : base(tool, baseObject, refPoint)
        {
        }

        public CursorRotate(Tool tool, BaseObjectCollList baseObjects, Vector3 refPoint) : base(tool, baseObjects, refPoint)
        {
        }

        /// <summary>
        /// Nothing is drawn unless the tool is a ToolRotate with a start point. The outline is
        /// cached in Lines3D and re-transformed from its unrotated coordinates on every call.
        /// </summary>
        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            using (GdiXorDrawing gxd = new GdiXorDrawing(graphics, lineWidth, lineColor))
            {
                Point p2d = viewMap.WCtoDC(point);

                ToolRotate rot = tool as ToolRotate;
                if (rot != null)
                {
                    if (rot.StartPoint == null)
                    {
                        return;
                    }

                    Vector3 rotPoint = rot.StartPoint.Clone() as Vector3;

                    double angle = rot.CalculateAngle(point);
                    // Top and plan views get the opposite sign here, exactly as in Draw3D, so 2D
                    // and 3D previews turn the same way.
                    if ((rot.StartViewMap.ViewMan is ViewManTopView) || (rot.StartViewMap.ViewMan is ViewManPlan))
                    {
                        angle = -angle;
                    }

                    Matrix4 mat = new Matrix4();
                    mat.InitAxisRotated(rot.Axis, angle);

                    // Translating by the inverted start point before the axis rotation, and back
                    // by the start point after it, makes the rotation pivot on the start point
                    // rather than the world origin.
                    mat.PreTranslate(rotPoint.Inverted());
                    mat.PostTranslate(rotPoint);

                    LinePixList lines;

                    // replace the reference lines;
                    if (Lines3D.Count == 0)
                    {
                        // Runs only while the cache is empty, so the outline is gathered on the
                        // first drawn frame and reused afterwards. Objects that are neither
                        // constructional elements nor drawn in a ViewMap2D add nothing.
                        foreach (IBaseObject baseObject in baseObjects)
                        {
                            BaseObject bo = (BaseObject)baseObject;
                            if (bo is BConstructionalElement)
                            {
                                ISceneNode localVisuObject = (bo as BConstructionalElement).GetVisualizationObject();
                                if (localVisuObject != null)
                                {
                                    // draw a bbox
                                    IBounds bounds = localVisuObject.WorldBounds;
                                    Vector3 bmin = bounds.BoxMin;
                                    Vector3 bmax = bounds.BoxMax;

                                    // Twelve box edges: four at bmin.z, four at bmax.z, then four
                                    // verticals joining the corner pairs.
                                    Lines3D.Add(new Line3(bmin.x, bmin.y, bmin.z, bmax.x, bmin.y, bmin.z));
                                    Lines3D.Add(new Line3(bmax.x, bmin.y, bmin.z, bmax.x, bmax.y, bmin.z));
                                    Lines3D.Add(new Line3(bmax.x, bmax.y, bmin.z, bmin.x, bmax.y, bmin.z));
                                    Lines3D.Add(new Line3(bmin.x, bmax.y, bmin.z, bmin.x, bmin.y, bmin.z));

                                    Lines3D.Add(new Line3(bmin.x, bmin.y, bmax.z, bmax.x, bmin.y, bmax.z));
                                    Lines3D.Add(new Line3(bmax.x, bmin.y, bmax.z, bmax.x, bmax.y, bmax.z));
                                    Lines3D.Add(new Line3(bmax.x, bmax.y, bmax.z, bmin.x, bmax.y, bmax.z));
                                    Lines3D.Add(new Line3(bmin.x, bmax.y, bmax.z, bmin.x, bmin.y, bmax.z));

                                    Lines3D.Add(new Line3(bmin.x, bmin.y, bmax.z, bmin.x, bmin.y, bmin.z));
                                    Lines3D.Add(new Line3(bmax.x, bmax.y, bmax.z, bmax.x, bmax.y, bmin.z));
                                    Lines3D.Add(new Line3(bmax.x, bmin.y, bmax.z, bmax.x, bmin.y, bmin.z));
                                    Lines3D.Add(new Line3(bmin.x, bmax.y, bmax.z, bmin.x, bmax.y, bmin.z));
                                }
                            } // if( bo is BConstructionalElement )
                            else
                            {
                                // 2D

                                if (viewMap is ViewMap2D)
                                {
                                    Poly2 poly2 = bo.GetPoly2D(viewMap.ViewMan as ViewMan2D);
                                    if (poly2 != null)
                                    {
                                        for (int index = 0; index < poly2.PointCount; index++)
                                        {
                                            // Wrapping to 0 closes the outline: with 4 points the
                                            // edges are 0-1, 1-2, 2-3 and 3-0.
                                            int nextIndex = index + 1;
                                            if (nextIndex >= poly2.PointCount)
                                            {
                                                nextIndex = 0;
                                            }
                                            Vector3 wp1 = (viewMap as ViewMap2D).ViewManCtoWC(poly2.Points[index]);
                                            Vector3 wp2 = (viewMap as ViewMap2D).ViewManCtoWC(poly2.Points[nextIndex]);
                                            Lines3D.Add(new Line3(wp1.x, wp1.y, wp1.z, wp2.x, wp2.y, wp2.z));
                                        }
                                    }
                                }

                            } // if( bo is BConstructionalElement )

                        } // while enum...

                    } // if( Lines3D.Count == 0 )

                    lines = new LinePixList();

                    // now just transform the line  by the new angle

                    foreach (Line3 objLine in Lines3D)
                    {
                        Vector3 tp1 = objLine.p1.Transformed(mat);
                        Vector3 tp2 = objLine.p2.Transformed(mat);

                        Point pix1 = viewMap.WCtoDC(tp1);
                        Point pix2 = viewMap.WCtoDC(tp2);

                        LinePix localLine = new LinePix(pix1.X, pix1.Y, pix2.X, pix2.Y);

                        // Duplicates in pixel space are skipped because XOR drawing the same line
                        // twice would erase it. The linear search makes this quadratic in the
                        // number of lines.
                        bool found = false;
                        foreach (LinePix line in lines)
                        {
                            found = line.Equals(localLine);
                            if (found)
                            {
                                break;
                            }
                        }
                        if (!found)
                        {
                            lines.Add(localLine);
                        }
                    }

                    foreach (LinePix line in lines)
                    {
                        gxd.DrawLine(line.p1, line.p2);
                    }

                    // The crosshair, radius arms and arc are only drawn in the view where the
                    // rotation started; other views show just the rotated outline.
                    if (rot.StartViewMap != viewMap)
                    {
                        return;
                    }

                    Point p1 = new Point(p2d.X, p2d.Y - 10);
                    Point p2 = new Point(p2d.X, p2d.Y + 10);
                    gxd.DrawLine(p1, p2);

                    p1.X = p2d.X - 10;
                    p1.Y = p2d.Y;
                    p2.X = p2d.X + 10;
                    p2.Y = p2d.Y;
                    gxd.DrawLine(p1, p2);

                    // and the referece point for rotation
                    Point rp = viewMap.WCtoDC(rotPoint);
                    gxd.DrawLine(rp, p2d);

                    // The start arm gets the same length as the cursor's distance from the pivot.
                    // For example, radius 5 along a BaseAxis of (1,0,0) from the origin ends at
                    // (5,0,0).
                    double radius = rotPoint.GetDistanceTo(point);

                    Point pStart = viewMap.WCtoDC(rotPoint + rot.BaseAxis * radius);
                    gxd.DrawLine(pStart, rp);

                    // The arc needs view-manager coordinates, so it is drawn only in 2D view maps.
                    ViewMap2D vm = viewMap as ViewMap2D;
                    if (vm == null)
                    {
                        return;
                    }

                    // The arc's circle uses three quarters of the arm length so it sits inside
                    // both arms. Its corner points bound the arc passed to DrawArc.
                    Circle2 c2 = new Circle2(vm.WCtoViewManC(rotPoint), radius * 0.75);
                    Vector2 c1, c2v;
                    c2.GetCorners(out c1, out c2v);
                    Point pp1 = vm.ViewManCtoDC(c1);
                    Point pp2 = vm.ViewManCtoDC(c2v);

                    gxd.DrawArc(pp1, pp2, pStart, p2d);
                }
            }
        }

        /// <summary>
        /// Builds the 3D preview node once, then each call replaces the previous rotation with the
        /// current one instead of stacking them.
        /// </summary>
        public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            if (visuObject == null)
            {
                // get objects for drawing 3D

                ViewMan3D vm3 = viewMap.ViewMan as ViewMan3D;
                if (vm3 == null)
                {
                    return;
                }

                IGroupNode localVisuob = SceneManager.CreateGroupNode();

                foreach (IBaseObject baseObject in baseObjects)
                {
                    BaseObject bo = (BaseObject)baseObject;

                    // A cursoring object from the view manager is preferred. Otherwise the
                    // element's own visualization is cloned, so rotating the preview leaves the
                    // real scene node untouched.
                    ISceneNode @do = vm3.GetCursoringObject(bo);
                    if (@do != null)
                    {
                        localVisuob.AddChild(@do);
                        continue;
                    }

                    BConstructionalElement srv = bo as BConstructionalElement;
                    if (srv == null)
                    {
                        continue;
                    }

                    ISceneNode visuOb = srv.GetVisualizationObject();
                    if (visuOb == null)
                    {
                        continue;
                    }

                    @do = (ISceneNode)visuOb.Clone();
                    localVisuob.AddChild(@do);
                }

                // With no children, visuObject stays null and the build is retried on the next
                // call.
                if (localVisuob.ChildCount > 0)
                {
                    visuObject = localVisuob;
                }
            }

            if (visuObject == null)
            {
                return;
            }

            ViewMap3D viewMap3D = (viewMap as ViewMap3D);
            if (viewMap3D != null)
            {
                ToolRotate rot = tool as ToolRotate;
                if (rot == null)
                {
                    return;
                }

                if (rot.StartPoint == null)
                {
                    return;
                }

                Vector3 rotPoint = rot.StartPoint.Clone() as Vector3;

                double angle = rot.CalculateAngle(point);
                if ((rot.StartViewMap.ViewMan is ViewManTopView) || (rot.StartViewMap.ViewMan is ViewManPlan))
                {
                    angle = -angle;
                }

                // The first call undoes a zero rotation about the origin, which changes nothing.
                // After that, a preview last drawn at 30° is turned back by -30° about the old
                // pivot and then by the new angle, for example 45°. This relies on rot.Axis
                // matching the previous call.
                visuObject.TransformControl.Rotate(visuDrawingAngle, rot.Axis, -visuAngle);
                visuObject.TransformControl.Rotate(rotPoint, rot.Axis, angle);

                viewMap3D.AddVisuObject(visuObject);

                // Remembered so the next call can undo exactly this rotation.
                visuAngle = angle;
                visuDrawingAngle.CopyValuesFrom(rotPoint);
            }
        }
    } // public class CursorRotate : CursorBaseObject
} // namespace Cursors
