/*
 * Tool that lets the user pick a polygon with a click. On transfer, unless it is limited to 2D, it
 * first searches the snap information for a snapped 3D triangle and builds a polygon from those
 * triangles in the snap plane. Failing that, in a 2D view it lifts the current object's 2D outline
 * to a Poly3 tagged with the view plane. Either success ends with Result.Object and makes the
 * polygon both ResultingObject and ChosenPoly. A per-view-map cache of preview polygons is filled
 * lazily when the cursor is replaced and cleared whenever CurrentObject changes.
 */
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using static Brivelin.CyMath.Util;
using Brivelin.CyUtil;
using System;
using System.Collections.Generic;
using Infragistics.Win;
using System.Windows.Forms;
using System.Text;

namespace Brivelin.CyCore.Tools
{
    public class ToolChoosePoly : ToolOnePoint, IChooseObjectTool
    {
        private readonly bool only2d;
        /// <summary>
        /// Cache keyed by view map. A null value means the view map was examined and gives no
        /// preview polygon; entries stay until CurrentObject changes.
        /// </summary>
        private readonly IDictionary<IViewMapGeo, Poly3> _viewMapPolys = new Dictionary<IViewMapGeo, Poly3>();
        private Poly3 polyResult;
        protected BaseObject currentObject;
        /// <summary>
        /// Detection settings that ignore the cursor's own 3D node and use the tool's foil as the
        /// active foil.
        /// </summary>
        protected ObjectDetectionArgs detectionArgs;

        public ToolChoosePoly(Document doc, BFoil foil, bool only2D, string undoText) :
                base(doc, foil, undoText, null, ExclusiveMode.Nestable)
        {
            // The ChooseObject constraint pushed at the end of this constructor is the only
            // constraint on this tool's stack here.
            this.restrictToWorkingPlane = false;
            this.only2d = only2D;
            this.polyResult = null;
            this.currentObject = null;
            this.cursor = new Brivelin.CyCore.Cursors.CursorChoosePoly(this);
            this.detectionArgs = new ObjectDetectionArgs();
            // The cursor must be created before this line, because its Cursor3D is the node that
            // detection ignores.
            this.detectionArgs.IgnoreNode = this.cursor.Cursor3D;
            this.detectionArgs.ActiveFoil = foil;
            this.ToolConstraintStack.Push(new ToolConstraintChooseObject());
        }

        public ObjectDetectionArgs DetectionArgs
        {
            get { return this.detectionArgs; }
        }

        public BaseObject CurrentObject
        {
            get { return this.currentObject; }
            set 
            {
                // Compares references; assigning the same object again keeps the cached previews.
                if (this.currentObject != value)
                {
                    this.currentObject = value;
                    _viewMapPolys.Clear();
                }
            }
        }
        /// <summary>
        /// Builds only the missing entries, so each view map is computed once per current object.
        /// </summary>
        public override void ModifyCursorOnReplace(IViewMapGeo viewMap)
        {
            if (!_viewMapPolys.ContainsKey(viewMap))
            {
                this.PrepareViewMapPoly(viewMap);
            }
        }

        public override void SetStatusbarText()
        {
            if (this.only2d)
            {
                Application.StatusbarText = ResourceHelper.GetString("strStatusToolChoosePoly2D");
            }
            else
            {
                Application.StatusbarText = ResourceHelper.GetString("strStatusToolChoosePoly");
            }
        }

        /// <summary>
        /// The base transfer runs first. Snaps are scanned in order, and the first one with a
        /// triangle that yields a polygon wins; its Tag is set to the snap plane.
        /// </summary>
        protected override Result TransferPoint(Brivelin.CyMath.Vector3 point)
        {
            base.TransferPoint(point);

            if (!only2d)
            {
                var snapInfo = this.SnapInfo;

                if (snapInfo != null && snapInfo.Count > 0)
                {
                    for (int index = 0; index < snapInfo.Count; index++)
                    {
                        var snap = snapInfo[index];
                        // A negative triangle ID means the snap did not hit a triangle of the 3D
                        // object.
                        if (snap.SnapObject3D != null && snap.SnapObject3DTriangleID >= 0)
                        {
                            var snapTriangles = snap.GetSnapTriangles3D();
                            if (snapTriangles != null)
                            {
                                polyResult = snapTriangles.CreatePolygon(snap.SnapPlane);
                                if (polyResult != null)
                                {
                                    polyResult.Tag = snap.SnapPlane;
                                    this.ResultingObject = this.polyResult;
                                    return Result.Object;
                                }
                            }
                        }
                    }
                }
            }

            // Fallback, and the only path when only2d is set. It needs a 2D view and a current
            // object; a 3D view with no triangle hit returns GoOn.
            var viewMap2d = this.CurrentViewMap as ViewMap2D;
            if (viewMap2d != null && this.currentObject != null)
            {
                var poly2D = this.currentObject.GetPoly2D(viewMap2d.ViewMan2D);
                // GetPoly2D returning null keeps the tool waiting for another pick.
                if (poly2D == null)
                {
                    return Result.GoOn;
                }
                this.polyResult = viewMap2d.CreatePoly3(poly2D);
                this.polyResult.Tag = viewMap2d.ViewMan2D.ViewPlane;
                this.ResultingObject = this.polyResult;

                return Result.Object;
            }

            return Result.GoOn;
        }

        public System.Collections.Generic.IDictionary<IViewMapGeo, Poly3> ViewMapPolys
        {
            get { return this._viewMapPolys; }
        }

        public bool Only2D
        {
            get { return only2d; }
        }

        public Poly3 ChosenPoly
        {
            get { return this.polyResult; }
        }

        #region Helper functions
        /// <summary>
        /// Adds an entry only when it can decide. A 2D view whose object gives no outline adds
        /// nothing, so the next cursor replacement tries again. A missing object or a non-2D view
        /// stores null.
        /// </summary>
        private void PrepareViewMapPoly(IViewMapGeo viewMap)
        {
            var viewMap2d = viewMap as ViewMap2D;
            var viewMan2d = viewMap.ViewMan as ViewMan2D;
            // This local is true only when the view map is a ViewMap2D and its ViewMan is a
            // ViewMan2D; it is unrelated to the only2d field.
            bool only2D = viewMap2d != null && viewMan2d != null;

            if (this.currentObject != null && only2D)
            {
                var poly2D = this.currentObject.GetPoly2D(viewMan2d);
                if (poly2D != null)
                {
                    this._viewMapPolys.Add(viewMap, viewMap2d.CreatePoly3(poly2D));
                }
            }
            else
            {
                this._viewMapPolys.Add(viewMap, null);
            }
        }
        #endregion


    }
}
