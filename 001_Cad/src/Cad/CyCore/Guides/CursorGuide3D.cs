/*
 * Draws the live cursor preview for the 3D guide tool. Each Draw3D call clears a reused group
 * node, lets the tool's current EnterMode pick one preview routine, and then hands the node to the
 * 3D view map. Every routine first draws a crosswire at the cursor. The point-pair modes add a
 * rubber line from the tool's first point once one is placed. The plane-based modes need the
 * tool's reference plane, map the cursor onto it through MapToPlane, and draw a short line whose
 * direction comes from an edge or from the plane normal, while the points array carries a
 * highlighted edge from one call to the next.
 */
namespace Cad.CyCore.Guides {
    using System;
    using Cad.CyCore.Cursors;
    using Cad.CyCore.Tools;
    using Cad.CyMath;
    using Cad.CyMath.Geo3D;
    using Cad.CyUtil;
    using Cad.CyVisu;
    using Cad.CyVisu.Public;
    using Cad.MiveTro.Guides;
    using Cad.MiveTro;

    public class CursorGuide3D : Cursor {
        /// <summary>
        /// Endpoints of the edge last highlighted by FindEdgeHighlight; they are kept between
        /// calls, so once the tool has a reference line the last found edge stays drawn.
        /// </summary>
        private readonly Vector3[] points;

        public CursorGuide3D(Tool tool) : base(tool) {
            // One node serves for the cursor's whole life and is locked against disposal like the
            // guide's own node, while its lines are cleared and refilled on each draw.
            this.visuObject = SceneManager.CreateGroupNode();
            this.visuObject.LockDispose = true;
            this.points = new Vector3[2];
        }

        #region GL Drawing
        public override void Draw3D(IViewMapGeo viewMap, Vector3 point) {
            // nur in ViewMap3Ds zeichnen
            ViewMap3D vmap3d = viewMap as ViewMap3D;
            if (vmap3d == null) {
                return;
            }

            GuideTool3D tool = this.Tool as GuideTool3D;
            if (tool == null) {
                return;
            }

            if (viewMap.ViewMan != tool.StartViewMan) {
                return; // nur im selben viewMap zeichnen wie viewMan validiert wird
            }

            if (this.visuObject == null) {
                return;
            }
            // Cleared first so each call shows only the preview for the current cursor position.
            this.visuObject.Lines3D.Clear();

            switch (tool.EnterMode) {
                case BGuide3D.EnterMode.AxisX:
                    this.PreviewAxisX(point);
                    break;
                case BGuide3D.EnterMode.AxisY:
                    this.PreviewAxisY(point);
                    break;
                case BGuide3D.EnterMode.AxisZ:
                    this.PreviewAxisZ(point);
                    break;
                case BGuide3D.EnterMode.TwoPoints:
                    this.PreviewTwoPoints(point, tool);
                    break;
                case BGuide3D.EnterMode.TwoPointsEndless:
                    this.PreviewTwoPointsEndless(point, tool);
                    break;
                case BGuide3D.EnterMode.AutoEdge:
                    this.PreviewAutoEdge(point, tool);
                    break;
                case BGuide3D.EnterMode.ParallelEdgePlane:
                case BGuide3D.EnterMode.ParallelEdgePlaneDistance:
                    this.PreviewParallelEdgePlane(viewMap, point, tool);
                    break;
                case BGuide3D.EnterMode.TwoPointsEndlessPlane:
                    this.PreviewTwoPointsEndlessPlane(viewMap, point, tool);
                    break;
                case BGuide3D.EnterMode.OrthogonalPlane:
                    this.PreviewOrthogonalPlane(viewMap, point, tool);
                    break;
                case BGuide3D.EnterMode.VerticalPlane:
                    this.PreviewVerticalPlane(viewMap, point, tool);
                    break;
                case BGuide3D.EnterMode.HorizontalPlane:
                    this.PreviewHorizontalPlane(viewMap, point, tool);
                    break;
                default:
                    break;
            }

            // akkumulierte Zeichenelemente sodann zeichnen
            vmap3d.AddVisuObject(this.visuObject);
        }

        /// <summary>
        /// Callers check ReferencePlane for null first, because the distance test below uses it
        /// directly. While no reference line is chosen, the cached edge is reset and refilled only
        /// when the cursor lies on the plane within 1E-08 and the last snap includes a line; the
        /// first such line wins.
        /// </summary>
        private void FindEdgeHighlight(Vector3 snapPt, GuideTool3D tool) {
            if (tool.ReferenceLine == null) {
                this.points[0] = null;
                this.points[1] = null;
                double dist = tool.ReferencePlane.GetDistance(snapPt);
                if (dist > -1E-08 && dist < 1E-08) {
                    SnapInfo snapInfo = tool.LastSnapInfo;
                    if (snapInfo != null && snapInfo.Count > 0) {
                        for (int i = 0; i < snapInfo.Count; i++) {
                            if (snapInfo[i].Type == SnapData.SnapType.Line && snapInfo[i].SnapLineWC != null) {
                                this.points[0] = snapInfo[i].SnapLineWC.p1;
                                this.points[1] = snapInfo[i].SnapLineWC.p2;
                                break;
                            }
                        }
                    }
                }
            }

            if (this.points[0] != null && this.points[1] != null) {
                this.DrawLine3D(this.points[0], this.points[1], null, true, true, true, 1);
            }
        }

        /// <summary>
        /// Returns the cursor point on the reference plane, or null when the view ray misses it. A
        /// snapped point is moved straight along the normal: for a plane z = 0 with normal (0,0,1),
        /// a point (2,3,5) at distance 5 becomes (2,3,0). Without a snap, the point is turned back
        /// into a screen position, and a view ray through that position is cut with the plane.
        /// </summary>
        private Vector3 MapToPlane(IViewMapGeo viewMap, Vector3 worldPt, GuideTool3D tool) {
            Vector3 result = null;
            SnapInfo snapInfo = tool.LastSnapInfo;
            if (snapInfo != null && snapInfo.Count > 0) {
                // snapped? keine Einschränkung
                result = new Vector3(worldPt);
                double distance = tool.ReferencePlane.GetDistance(result);
                result -= tool.ReferencePlane.Normal * distance;
            }
            if (result == null) {
                // nicht Snapped?
                System.Drawing.Point pt = viewMap.WCtoDC(worldPt);
                Ray ray = ((ViewMapGeo)viewMap).GetViewRay(pt);
                IntersectResult ir = ray.IntersectsPlane(tool.ReferencePlane);
                if (ir.Hit) {
                    // Stops 0.01 short of the hit along the ray, so the point lies just off the
                    // plane on the side of the ray's origin.
                    result = ray.origin + (ray.direction * (ir.Distance - 0.01));
                }
            }
            return result;
        }

        /// <summary>
        /// Only the direction of the drawn segment matters, since the endpoints differ only in x: a
        /// cursor at (5,2,3) gives (0,2,3) to (1,2,3), a line through the cursor parallel to the X
        /// axis.
        /// </summary>
        private void PreviewAxisX(Vector3 pt) {
            this.DrawCrosswire3D(pt, null);

            Vector3 vec1 = new Vector3(pt);
            Vector3 vec2 = new Vector3(pt);

            vec1.x = 0;
            vec2.x = 1;

            this.DrawLine3D(vec1, vec2, null, true, false, false, 1);
        }

        /// <summary>
        /// Same as PreviewAxisX, with y set to 0 and 1.
        /// </summary>
        private void PreviewAxisY(Vector3 pt) {
            this.DrawCrosswire3D(pt, null);

            Vector3 vec1 = new Vector3(pt);
            Vector3 vec2 = new Vector3(pt);

            vec1.y = 0;
            vec2.y = 1;

            this.DrawLine3D(vec1, vec2, null, true, false, false, 1);
        }

        /// <summary>
        /// Same as PreviewAxisX, with z set to 0 and 1.
        /// </summary>
        private void PreviewAxisZ(Vector3 pt) {
            this.DrawCrosswire3D(pt, null);

            Vector3 vec1 = new Vector3(pt);
            Vector3 vec2 = new Vector3(pt);

            vec1.z = 0;
            vec2.z = 1;

            this.DrawLine3D(vec1, vec2, null, true, false, false, 1);
        }

        /// <summary>
        /// A Count above zero means the tool already holds its first point, so a line from it to
        /// the cursor is shown; before that, only the crosswire is drawn.
        /// </summary>
        private void PreviewTwoPoints(Vector3 pt, GuideTool3D tool) {
            this.DrawCrosswire3D(pt, null);

            if (tool.Count > 0) {
                this.DrawLine3D(tool.P1, pt, null, false, false, false, 1);
            }
        }

        private void PreviewTwoPointsEndless(Vector3 pt, GuideTool3D tool) {
            this.DrawCrosswire3D(pt, null);

            if (tool.Count > 0) {
                this.DrawLine3D(tool.P1, pt, null, true, false, false, 1); // Enden "true" übergeben, nicht nur einen Pfeil zum Mauszeiger
            }
        }

        /// <summary>
        /// Shows the first line-type entry of the last snap result, if any; no plane or reference
        /// line is needed here.
        /// </summary>
        private void PreviewAutoEdge(Vector3 pt, GuideTool3D tool) {
            this.DrawCrosswire3D(pt, null);

            SnapInfo snapInfo = tool.LastSnapInfo;
            if (snapInfo != null && snapInfo.Count > 0) {
                for (int i = 0; i < snapInfo.Count; i++) {
                    if (snapInfo[i].Type == SnapData.SnapType.Line && snapInfo[i].SnapLineWC != null) {
                        this.DrawLine3D(snapInfo[i].SnapLineWC.p1, snapInfo[i].SnapLineWC.p2, null, true, false, false, 1);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Used for both parallel-edge modes. Returns after the crosswire if there is no reference
        /// plane, and after the edge highlight if no reference line has been chosen yet.
        /// </summary>
        private void PreviewParallelEdgePlane(IViewMapGeo viewMap, Vector3 pt, GuideTool3D tool) {
            this.DrawCrosswire3D(pt, null);

            if (tool.ReferencePlane == null) {
                return;
            }

            this.FindEdgeHighlight(pt, tool);

            if (tool.ReferenceLine == null) {
                return;
            }

            Vector3 mapPt = new Vector3(pt);

            // when parallel edge by distance mode active then actual reference line must be retrieved (parallel shifted)
            if (tool.EnterMode == BGuide3D.EnterMode.ParallelEdgePlaneDistance && tool.ToolData.RememberDistance) {
                Line3 refLiPar = tool.ReferenceLine.CreateParallelEx(tool.ToolData.ParallelDistance, tool.ReferencePlane);
                double distancePar = refLiPar.GetDistanceTo(pt);
                // For a line of constant z, the distance is replaced by the signed height
                // difference to the cursor, and the comparison below uses its absolute value.
                if (refLiPar.p1.z - refLiPar.p2.z == 0) {
                    // if refLi is horizontal
                    distancePar = refLiPar.p1.z - pt.z;
                }

                Line3 refLiParNeg = tool.ReferenceLine.CreateParallelEx(-tool.ToolData.ParallelDistance, tool.ReferencePlane);
                double distanceNeg = refLiParNeg.GetDistanceTo(pt);
                if (refLiPar.p1.z - refLiPar.p2.z == 0) {
                    // if refLi is horizontal
                    distanceNeg = refLiParNeg.p2.z - pt.z;
                }

                if (Util.Abs(distancePar) > Util.Abs(distanceNeg)) {
                    mapPt = new Vector3(refLiParNeg.p1.MidPoint(refLiParNeg.p2));
                } else {
                    mapPt = new Vector3(refLiPar.p1.MidPoint(refLiPar.p2));
                }
            }

            Vector3 cursorPt = this.MapToPlane(viewMap, mapPt, tool);
            if (cursorPt == null) {
                return;
            }

            // project onto edge orientation
            Vector3 dir = tool.ReferenceLine.p2 - tool.ReferenceLine.p1;
            dir.Normalize();
            Vector3 ext1 = cursorPt + dir;
            Vector3 ext2 = cursorPt - dir;

            this.DrawLine3D(ext1, ext2, null, true, false, true, 1);
        }

        private void PreviewTwoPointsEndlessPlane(IViewMapGeo viewMap, Vector3 pt, GuideTool3D tool) {
            this.DrawCrosswire3D(pt, null);

            if (tool.ReferencePlane == null) {
                return;
            }

            if (tool.Count > 0) {
                Vector3 cursorPt = this.MapToPlane(viewMap, pt, tool);
                if (cursorPt == null) {
                    return;
                }

                this.DrawLine3D(tool.P1, cursorPt, null, true, false, false, 1);
            }
        }

        /// <summary>
        /// Like the parallel mode, it needs the plane and a chosen reference line before drawing
        /// more than the crosswire and the edge highlight.
        /// </summary>
        private void PreviewOrthogonalPlane(IViewMapGeo viewMap, Vector3 pt, GuideTool3D tool) {
            this.DrawCrosswire3D(pt, null);

            if (tool.ReferencePlane == null) {
                return;
            }

            FindEdgeHighlight(pt, tool);

            if (tool.ReferenceLine == null) {
                return;
            }

            Vector3 cursorPt = this.MapToPlane(viewMap, pt, tool);
            if (cursorPt == null) {
                return;
            }

            // ortho to reference line
            Vector3 dir = tool.ReferenceLine.Project(cursorPt);

            this.DrawLine3D(cursorPt, dir, null, true, false, true, 1);
        }

        /// <summary>
        /// Needs the reference plane; the line runs from the mapped point one unit along a
        /// direction in the plane.
        /// </summary>
        private void PreviewVerticalPlane(IViewMapGeo viewMap, Vector3 pt, GuideTool3D tool) {
            this.DrawCrosswire3D(pt, null);

            if (tool.ReferencePlane == null) {
                return;
            }

            Vector3 cursorPt = this.MapToPlane(viewMap, pt, tool);
            if (cursorPt == null) {
                return;
            }

            // The normal crossed with the X axis lies in the plane and is perpendicular to X; for
            // example, normal (0,0,1) gives (0,1,0). If the normal is parallel to X, the product
            // vanishes and the length returned by Normalize falls below Double.Epsilon, so the Y
            // axis is tried instead; if that also fails, nothing beyond the crosswire is drawn.
            Vector3 dir = Vector3.CrossProduct(tool.ReferencePlane.Normal, Vector3.unitX);
            if (dir.Normalize() < Double.Epsilon) {
                dir = Vector3.CrossProduct(tool.ReferencePlane.Normal, Vector3.unitY);
                if (dir.Normalize() < Double.Epsilon) {
                    return;
                }
            }
            Vector3 ext = cursorPt + dir;

            this.DrawLine3D(cursorPt, ext, null, true, false, true, 1);
        }

        private void PreviewHorizontalPlane(IViewMapGeo viewMap, Vector3 pt, GuideTool3D tool) {
            this.DrawCrosswire3D(pt, null);

            if (tool.ReferencePlane == null) {
                return;
            }

            Vector3 cursorPt = this.MapToPlane(viewMap, pt, tool);
            if (cursorPt == null) {
                return;
            }

            // Same scheme with the Z axis first: normal (1,0,0) gives (0,-1,0), a direction in the
            // plane with no z part. A plane whose normal lies along Z falls back to the X axis.
            Vector3 dir = Vector3.CrossProduct(tool.ReferencePlane.Normal, Vector3.unitZ);
            if (dir.Normalize() < Double.Epsilon) {
                dir = Vector3.CrossProduct(tool.ReferencePlane.Normal, Vector3.unitX);
                if (dir.Normalize() < Double.Epsilon) {
                    return;
                }
            }
            Vector3 ext = cursorPt + dir;

            this.DrawLine3D(cursorPt, ext, null, true, false, true, 1);
        }
        #endregion
    }
}
