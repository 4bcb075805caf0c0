/*
 * Turns a scene node into a 2D rectangle in the view manager's coordinates. The node's world
 * bounding box is expanded to its eight corners, and each corner is mapped into view coordinates.
 * The rectangle is the bounding box of the mapped corners, widened when it is flat in one
 * direction.
 */
using System.Drawing;

using Cad.CyVisu.Public;

using CwObject = Cad.CyMath;
using CwVec3List = Cad.CyMath.Collections.Vector3List;
using CwBBox3 = Cad.CyMath.Geo3D.BBox3;
using CwUtil = Cad.CyMath.Util;
using CwPoly2 = Cad.CyMath.Geo2D.Poly2;


namespace Cad.CyCore.Graphics3D
{
    public static class MeshObjectHelper
    {
        #region Macht aus einem Visu-Objekt ein Poly2-Objekt
        public static Cad.CyMath.Geo2D.Poly2 GetPoly2DFromVisuObject(ViewMan2D viewMan, ISceneNode visualizationObject)
        {
            // A null node yields null.
            if (visualizationObject != null)
            {
                // WorldBox des VisuObjektes
                CwObject.Vector3 minBbox = visualizationObject.WorldBounds.BoxMin;
                CwObject.Vector3 maxBbox = visualizationObject.WorldBounds.BoxMax;

                // Transformation der BBox in die Views
                CwVec3List bboxPoints = new CwVec3List(8);
                // All eight corners are needed because, after mapping, any of them can become an
                // extreme in the view, not just min and max.
                bboxPoints.Add(new CwObject.Vector3(minBbox.x, minBbox.y, minBbox.z));
                bboxPoints.Add(new CwObject.Vector3(maxBbox.x, minBbox.y, minBbox.z));
                bboxPoints.Add(new CwObject.Vector3(maxBbox.x, maxBbox.y, minBbox.z));
                bboxPoints.Add(new CwObject.Vector3(minBbox.x, maxBbox.y, minBbox.z));
                bboxPoints.Add(new CwObject.Vector3(minBbox.x, minBbox.y, maxBbox.z));
                bboxPoints.Add(new CwObject.Vector3(maxBbox.x, minBbox.y, maxBbox.z));
                bboxPoints.Add(new CwObject.Vector3(maxBbox.x, maxBbox.y, maxBbox.z));
                bboxPoints.Add(new CwObject.Vector3(minBbox.x, maxBbox.y, maxBbox.z));
                for (int i = 0; i < bboxPoints.Count; ++i)
                {
                    // Each corner is overwritten in place with its view coordinate.
                    bboxPoints[i].CopyValuesFrom(viewMan.WCtoViewManC(bboxPoints[i]));
                }
                // bekomme dazu die bbox 
                CwBBox3 bBox3D = bboxPoints.GetBBox();
                // A near-zero width or depth would otherwise give a rectangle of almost no area.
                if ((CwUtil.NearZero(bBox3D.Depth)) || (CwUtil.NearZero(bBox3D.Width)))
                {
                    // Fallback widening in view units, used when the first view is not a
                    // ViewMap2D.
                    double delta = 0.1;
                    // Neue Vergrößerung der BBox um den wert der selectionRadius in Millimeter umgerechnet
                    ViewMap2D vm2D = viewMan[0] as ViewMap2D;
                    if (vm2D != null)
                    {
                        // Converts the selection radius from device pixels to view units by
                        // mapping two device points that far apart along X. For example, a radius
                        // of 5 pixels at 0.2 units per pixel gives delta 1.0.
                        CwObject.Vector2 p0 = vm2D.DCtoViewManC(new Point(0, 0));
                        CwObject.Vector2 p1 = vm2D.DCtoViewManC(new Point(Application.Settings.Selection.SelectionRadius, 0));
                        delta = p0.GetDistanceTo(p1);
                    }
                    // Zero width widens the x range by delta on both sides; otherwise depth is the
                    // flat one and the y range is widened. When both are near zero, only x is
                    // widened.
                    if (CwUtil.NearZero(bBox3D.Width))
                    {
                        return CwPoly2.CreateShapeRectangular(bBox3D.min.x - delta, bBox3D.min.y,
                            bBox3D.max.x + delta, bBox3D.max.y);
                    }
                    else
                    {
                        return CwPoly2.CreateShapeRectangular(bBox3D.min.x, bBox3D.min.y - delta,
                            bBox3D.max.x, bBox3D.max.y + delta);
                    }
                }
                else
                {
                    return CwPoly2.CreateShapeRectangular(bBox3D.min.x, bBox3D.min.y,
                        bBox3D.max.x, bBox3D.max.y);
                }
            }
            return null;
        }
        #endregion
    }
}
