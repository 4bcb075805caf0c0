/*
 * Extends IViewMap with geometry: zoom, snapping, point and rectangle selection, hit tests for
 * objects and materials under the cursor, line intersection, view rays, anchor and measure points,
 * file drop handling and a working plane. Results come back either as return values or by filling
 * a list passed in, as with SelectionList and Vector3List.
 */
using System.Drawing;

using Brivelin.CyMath;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Collections;

using Brivelin.CyUtil.IO;
using Brivelin.CyVisu.Public;

using Brivelin.CyCore.Collections;

namespace Brivelin.CyCore
{
    /// <summary>
    /// Four event handler delegates in the usual sender-plus-args form.
    /// </summary>
    public delegate void InsertObjectsEventHandler(object sender,
        InsertObjectsEventArgs e);
    public delegate void RemoveObjectsEventHandler(object sender,
        RemoveObjectsEventArgs e);
    public delegate void ReroutePropertiesDialogEventHandler(object sender,
        ReroutePropertiesDialogEventArgs e);
    public delegate void SelectObjectEventHandler(object sender,
        SelectObjectEventArgs e);

    public interface IViewMapGeo : IViewMap
    {
        void ZoomIn();
        void ZoomOut();
        void ZoomAll();

        /// <summary>
        /// Fills the given SnapInfo and returns a bool.
        /// </summary>
        bool Snap(Vector3 point, SnapInfo snapInfo);
        bool SelectByPoint(Vector3 point, SelectionList selectedObjects);
        bool SelectByRect(BBox2 selectionRect, SelectionList selectedObjects);
        /// <summary>
        /// Hit tests come in pixel Point and world Vector3 overloads, each returning either all
        /// objects found or a single one.
        /// </summary>
        BaseObjectCollList ObjectsUnderCursor(Point point, ObjectDetectionArgs args);
        BaseObjectCollList ObjectsUnderCursor(Vector3 point, ObjectDetectionArgs args);
        IBaseObject ObjectUnderCursor(Point point, ObjectDetectionArgs args);
        IBaseObject ObjectUnderCursor(Vector3 point, ObjectDetectionArgs args);

        /// <summary>
        /// texTrans is passed by ref, so the call can write the caller's transform as well as
        /// return the material.
        /// </summary>
        IMaterial MaterialUnderCursor(Point point, ref CyMath.Transform3D texTrans);
        BaseObjectCollList ObjectsIntersectedByLine(Line3 line, System.Type filterType);
        Ray GetViewRay(Point pixPoint);
        Ray GetViewRay(Vector3 worldPoint);

        int GetAnchorPointIndex(BaseObject baseObject, Vector3 point);
        bool GetMeasureIntersectionPoints(BaseObject baseObject, Line3 ml, Vector3List iPoints);

        /// <summary>
        /// Checks validity against a starting map and a tool.
        /// </summary>
        bool IsValid(IViewMapGeo startViewMap, Tools.Tool tool);

        bool IsDropableFile(string fileName);
        void StartInsertionTool(string fileName, CyFileType fileType, int keyState);

        /// <summary>
        /// Cursor state is kept on the map as settable properties.
        /// </summary>
        bool IsCursorCleared { get; set; }
        Vector3 LastPointDrawn { get; set; }
        SnapInfo CursorSnapInfo { get; set; }

        WorkingPlane WorkingPlane { get; set; }
    }
}
