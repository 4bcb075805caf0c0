/*
 * Lets the user pick a plane and returns it as the tool's resulting object, with the plane's Tag
 * set to the current point projected onto it. In a 3D view the plane comes from the first snap
 * entry that carries a snap plane; with the horizontal-only option, a plane whose normal is not
 * near +Z is refused. In 2D views, UpdateSnapInfo does the finding instead: it takes the highest
 * constructional element under the cursor, casts a vertical ray into it and builds the plane from
 * the hit triangle. TransferPoint then returns the plane stored in chosenPlane, which both methods
 * share and which persists between clicks.
 */
using System.Windows.Forms;

using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyCore.Resources;

using Cad.CyMath;

using Cad.CyUtil;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// Tool ToolChoosePlane.
    /// </summary>
    public class ToolChoosePlane3D : ToolOnePoint
    {
        /// <summary>
        /// When true, only planes whose normal is near +Z are returned; others leave the tool
        /// waiting for another click.
        /// </summary>
        private readonly bool onlyHorizontalPlanes;

        /// <summary>
        /// Shared state: written by UpdateSnapInfo in 2D views and by TransferPoint in 3D views,
        /// and read back by TransferPoint on later clicks.
        /// </summary>
        private Plane chosenPlane;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolChoosePlane3D"/> class.
        /// </summary>
        /// <param name="doc">Document to work with. </param>
        /// <param name="foil">Current construction level. </param>
        /// <param name="undoText">Undo text. </param>
        /// <param name="onlyHorizontalPlanes">True to accept horizontal planes only. </param>
        public ToolChoosePlane3D(Document doc, BFoil foil, string undoText, bool onlyHorizontalPlanes)
            : base(doc, foil, undoText, null, ExclusiveMode.Nestable)
        {
            this.onlyHorizontalPlanes = onlyHorizontalPlanes;
            // Clears the base class's working-plane restriction flag for this tool.
            restrictToWorkingPlane = false;
            chosenPlane = null;
            cursor = new CursorChoosePlane(this);
        }

        /// <summary>
        /// Set tool specific text in status bar.
        /// </summary>
        public override void SetStatusbarText()
        {
            Application.StatusbarText = ResourceHelper.GetString("strStatusToolChoosePlane");
        }

        /// <summary>
        /// TransferPoint
        /// </summary>
        /// <param name="point">Point.</param>
        /// <returns>Tool.Result.</returns>
        protected override Result TransferPoint(Vector3 point)
        {
            // The base result is ignored; this method works out the result itself.
            base.TransferPoint(point);

            if (CurrentViewMap is ViewMap3D)
            {
                SnapInfo info = SnapInfo;
                if (info != null && info.Count > 0)
                {
                    // Only the first entry with a snap plane is used. If it is refused as not
                    // horizontal, later entries are not tried, and the refused plane stays in
                    // chosenPlane.
                    for (int index = 0; index < info.Count; index += 1)
                    {
                        if (info[index].SnapPlane != null)
                        {
                            chosenPlane = new Plane(info[index].SnapPlane);
                            if (onlyHorizontalPlanes && !chosenPlane.Normal.NearEqual(Vector3.unitZ))
                            {
                                return Result.GoOn;
                            }

                            // The Tag holds the picked location on the plane, the current point
                            // projected onto it.
                            chosenPlane.Tag = chosenPlane.Project(currentPoint);
                            ResultingObject = chosenPlane;
                            return Result.Object;
                        }
                    }
                }

                return Result.GoOn;
            }

            // In the 2D top view with horizontal-only set, only a horizontal plane already found
            // by UpdateSnapInfo is accepted; there is no fallback to the view plane.
            if (CurrentViewMap is ViewMap2D viewMap && viewMap.ViewMan is ViewManTopView)
            {
                if (onlyHorizontalPlanes)
                {
                    if (chosenPlane != null && chosenPlane.Normal.NearEqual(Vector3.unitZ))
                    {
                        ResultingObject = chosenPlane;
                        return Result.Object;
                    }

                    return Result.GoOn;
                }
            }

            // Any other 2D view keeps a plane found earlier and otherwise falls back to the view's
            // own plane, so this branch always ends the pick.
            if (CurrentViewMap is ViewMap2D viewMap2D)
            {
                if (chosenPlane == null)
                {
                    chosenPlane = new Plane(viewMap2D.ViewMan2D.ViewPlane);
                    chosenPlane.Tag = chosenPlane.Project(currentPoint);
                }

                ResultingObject = chosenPlane;
                return Result.Object;
            }

            {
                chosenPlane = new Plane(((ViewMap2D)CurrentViewMap).ViewMan2D.ViewPlane);
                chosenPlane.Tag = chosenPlane.Project(currentPoint);
                ResultingObject = chosenPlane;
                return Result.Object;
            }
        }

        /// <summary>
        /// Gets the chosen plane.
        /// </summary>
        public Plane ChosenPlane
        {
            get { return chosenPlane; }
        }

        /// <summary>
        /// Replaces snap detection in 2D views with a hit test on the construction element
        /// geometry; 3D views keep the base behaviour.
        /// </summary>
        protected override void UpdateSnapInfo()
        {
            CyVisu.SceneNode extExcludeNode = null;
            if (CurrentViewMap is ViewMap3D)
            {
                base.UpdateSnapInfo();
            }
            else
            {
                ObjectDetectionArgs args = new ObjectDetectionArgs();
                if(CurrentViewMap is ViewMap2D viewMap)
                {
                    BaseObjectCollList list = viewMap.ViewMan2D.ObjectsUnderCursor(viewMap, currentPoint, args);
                    if (list != null)
                    {
                        // Drops everything that is not a BConstructionalElement; the i-- after
                        // Remove keeps the next item from being skipped when the list shifts down.
                        for (int i = 0; i < list.Count; i += 1)
                        {
                            if (!(list[i] is BConstructionalElement))
                            {
                                list.Remove(list[i--]);
                                continue;
                            }
                        }
                    }

                    if (list?.Count > 0)
                    {
                        // currentPoint.z is read after each top-intersection call, so the element
                        // giving the highest z becomes the node the ray is tested against, and
                        // that z is kept in currentPoint.
                        double max = double.MinValue;
                        for(int i = 0; i < list.Count; i += 1)
                        {
                            BConstructionalElement cyElem = (BConstructionalElement)list[i];
                            ViewMap3D.GetTopInterSectionPoint(currentPoint, null, null, null, cyElem.GetVisualizationObject() as CyVisu.SceneNode);
                            if (max < currentPoint.z)
                            {
                                max = currentPoint.z;
                                extExcludeNode = (CyVisu.SceneNode)cyElem.GetVisualizationObject();
                            }
                        }

                        currentPoint.z = max;
                        // A vertical ray at the cursor's x and y from z 1000 down to -1000,
                        // extended by 110 at both ends, so it crosses the chosen node from above.
                        CyMath.Geo3D.Line3 ray = new CyMath.Geo3D.Line3();
                        ray.p1.x = currentPoint.x;
                        ray.p1.y = currentPoint.y;
                        ray.p1.z = 1000.0;

                        ray.p2.x = currentPoint.x;
                        ray.p2.y = currentPoint.y;
                        ray.p2.z = -1000.0;
                        ray.Extend(110, 110);

                        Vector3 hitNormal = new Vector3();
                        Vector2 texVec = new Vector2();
                        CyVisu.Public.ISceneNode hitObj = null;
                        int hitFace;
                        // A miss leaves chosenPlane as it was.
                        extExcludeNode.GetRayIntersection(new Ray(ray), ref hitObj, currentPoint, hitNormal, texVec, out hitFace);
                        if (hitObj == null)
                        {
                            return;
                        }

                        int v1 = 0;
                        int v2 = 0;
                        int v3 = 0;
                        Vector3 p0 = new Vector3();
                        Vector3 p1 = new Vector3();
                        Vector3 p2 = new Vector3();
                        // The hit face's three vertex indices are looked up and the vertices moved
                        // into world space, so the plane lies where the face is drawn rather than
                        // in the node's local frame.
                        hitObj.DisplayList.GetFace(hitFace, ref v1, ref v2, ref v3);
                        hitObj.DisplayList.GetVertex(v1, p0);
                        hitObj.DisplayList.GetVertex(v2, p1);
                        hitObj.DisplayList.GetVertex(v3, p2);
                        p0.Transform(hitObj.WorldTransform.Matrix);
                        p1.Transform(hitObj.WorldTransform.Matrix);
                        p2.Transform(hitObj.WorldTransform.Matrix);
                        chosenPlane = new Plane(p0, p1, p2);
                        chosenPlane.Tag = chosenPlane.Project(currentPoint);
                    }
                }
            }
        }

        /// <summary>
        /// Only defers to the base update.
        /// </summary>
        protected override void UpdateCurrentFields(IViewMapGeo newViewMap, int newMousePosX, int newMousePosY)
        {
            base.UpdateCurrentFields(newViewMap, newMousePosX, newMousePosY);
        }
    }
}
