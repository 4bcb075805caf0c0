/*
 * Shows one or more base objects as a movable placement cursor in 2D and 3D views. The
 * constructors collect the objects, cloning mesh objects and pre-rotating them by the tool's angle
 * when the tool is a ToolPlaceObject, and store the reference point kept under the cursor. Draw3D
 * builds a scene group once, moves it on every call and snaps it to nearby snap points.
 * DrawLines2D builds a 2D line list once per view manager and keeps it in viewManLineMap, with
 * generated mesh representations kept in meshObjectCache. OnAngleChanged rotates these caches in
 * place or drops them so they are rebuilt, and GetCursorHull reads the cached lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Graphics2D;
using Brivelin.CyCore.Graphics3D;
using Brivelin.CyCore.Tools;
using Brivelin.CyCore.V2D;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Brivelin.CyVisu.Collections;
using Brivelin.CyVisu.Public;
using Brivelin.CyVisu.Visuals;

namespace Brivelin.CyCore.Cursors
{ 
    public class CursorBaseObject : CursorStandard, ISnapableCursor
    {
        /// <summary>
        /// Objects shown by the cursor; mesh objects are clones when the tool is a ToolPlaceObject,
        /// and OnAngleChanged rotates the mesh objects in this list in place.
        /// </summary>
        protected BaseObjectCollList baseObjects = new BaseObjectCollList();

        /// <summary>
        /// Scene nodes that carry snap points somewhere in their tree. The list is created on first
        /// need, and while it stays null Draw3D skips snapping.
        /// </summary>
        protected SceneNodeList snapIgnores;

        /// <summary>
        /// Maps each ViewMan2D to its cursor Line2List in view-manager coordinates, or to null when
        /// the objects gave no lines. A view manager is therefore processed only once, until
        /// OnAngleChanged removes it.
        /// </summary>
        protected Hashtable viewManLineMap = new Hashtable();

        /// <summary>
        /// Point of the objects that is kept under the cursor; it is subtracted from the cursor
        /// point when drawing and keeps its initial value when null is passed to a constructor.
        /// </summary>
        protected Vector3 referencePoint = new Vector3();

        /// <summary>
        /// Receives the snap offset from SnapToSnapPoints; it is reused as the ghost offset and,
        /// negated, as the tool's external offset.
        /// </summary>
        protected Vector3 snapDir = new Vector3();

        /// <summary>
        /// Two-level cache: the key is a view manager's GUID string, and the value is a
        /// StringObjectDictionary mapping a mesh file name to its V2DMeshObject. Meshes with the
        /// same file name share one entry, and the latest one replaces the earlier.
        /// </summary>
        protected StringObjectDictionary meshObjectCache = new StringObjectDictionary();

        /// <summary>
        /// A null object throws. A mesh object is cloned only for a ToolPlaceObject, and the clone
        /// is rotated about its own origin around Z by the tool's angle unless that angle is near
        /// zero. Any other object is added as given.
        /// </summary>
        public CursorBaseObject(Tool tool, BaseObject baseObject, Vector3 refPoint) : base(tool, CursorType.None)
        {
            if (baseObject == null)
            {
                throw new BaseArgumentNullException("baseObject");
            }

            BaseObject baseObject2 = baseObject;
            if (baseObject2 is BMeshObject)
            {
                ToolPlaceObject toolPlaceObject = tool as ToolPlaceObject;
                if (toolPlaceObject != null)
                {
                    double angle = toolPlaceObject.Angle;
                    baseObject2 = (BaseObject)baseObject.Clone();
                    if (!Util.NearZero(angle))
                    {
                        baseObject2.Rotate(baseObject2.Transformation.Matrix.Origin, Vector3.unitZ, angle, false);
                    }
                }
            }

            baseObjects.Add(baseObject2);
            if (refPoint != (Vector3)null)
            {
                referencePoint.CopyValuesFrom(refPoint);
            }
        }

        /// <summary>
        /// Same rules as the single-object constructor, applied to each item. The angle is read
        /// once and is 0 when the tool is not a ToolPlaceObject, and an empty list gives a cursor
        /// with no objects.
        /// </summary>
        public CursorBaseObject(Tool tool, BaseObjectCollList baseObjects, Vector3 refPoint) : base(tool, CursorType.None)
        {
            if (baseObjects == null)
            {
                throw new BaseArgumentNullException("baseObjects");
            }

            ToolPlaceObject toolPlaceObject = tool as ToolPlaceObject;
            double angle = 0.0;
            if (toolPlaceObject != null)
            {
                angle = toolPlaceObject.Angle;
            }

            foreach (IBaseObject item in baseObjects)
            {
                var baseObject = (BaseObject)item;
                BaseObject baseObject2 = baseObject;
                if (toolPlaceObject != null && baseObject2 is BMeshObject)
                {
                    baseObject2 = (BaseObject)baseObject.Clone();
                    if (!Util.NearZero(angle))
                    {
                        baseObject2.Rotate(baseObject2.Transformation.Matrix.Origin, Vector3.unitZ, angle, false);
                    }
                }

                this.baseObjects.Add(baseObject2);
            }

            if (refPoint != (Vector3)null)
            {
                referencePoint.CopyValuesFrom(refPoint);
            }
        }

        /// <summary>
        /// The group node is built only while visuObject is null. If no object gives a node,
        /// visuObject stays null and building is tried again on the next call.
        /// </summary>
        public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            if (visuObject == null)
            {
                IGroupNode groupNode = SceneManager.CreateGroupNode();
                var viewMan3D = viewMap.ViewMan as ViewMan3D;
                foreach (IBaseObject item in baseObjects)
                {
                    var baseObject = (BaseObject)item;
                    ISceneNode sceneNode = null;
                    if (viewMan3D != null)
                    {
                        // A cursoring node supplied by the 3D view manager is used as is. Only
                        // when none exists is a BConstructionalElement's visualization node
                        // cloned, and other object kinds add nothing.
                        sceneNode = viewMan3D.GetCursoringObject(baseObject);
                    }

                    if (sceneNode != null)
                    {
                        groupNode.AddChild(sceneNode);
                        if (SnapPointFinder(sceneNode))
                        {
                            if (snapIgnores == null)
                            {
                                snapIgnores = new SceneNodeList();
                            }

                            snapIgnores.Add(sceneNode);
                        }

                        continue;
                    }

                    if (baseObject is BConstructionalElement)
                    {
                        var baseConstructionalElement = (BConstructionalElement)baseObject;
                        ISceneNode visualizationObject = baseConstructionalElement.GetVisualizationObject();
                        if (visualizationObject == null)
                        {
                            continue;
                        }

                        // Snap points are searched on the element's own node before it is cloned,
                        // and that node, not the clone, goes into snapIgnores.
                        if (SnapPointFinder(visualizationObject))
                        {
                            if (snapIgnores == null)
                            {
                                snapIgnores = new SceneNodeList();
                            }

                            snapIgnores.Add(visualizationObject);
                        }

                        sceneNode = (ISceneNode)visualizationObject.Clone();
                        groupNode.AddChild(sceneNode);
                    }
                }

                if (groupNode.ChildCount > 0)
                {
                    visuObject = groupNode;
                }
            }

            if (visuObject != null)
            {
                var viewMap3D = viewMap as ViewMap3D;
                if (viewMap3D != null)
                {
                    // Moving to point - referencePoint + ToggleOffset puts the reference point
                    // under the cursor. For example, reference (1,1,0), cursor (5,5,0) and a zero
                    // toggle offset give (4,4,0).
                    visuObject.TransformControl.MoveTo(point - referencePoint + tool.ToggleOffset);
                    viewMap3D.AddVisuObject(visuObject);
                    // Snapping runs only when some node has snap points. On a snap the ghost is
                    // shifted by snapDir and the tool gets -snapDir; otherwise both offsets are
                    // reset to zero so an earlier snap does not linger.
                    if (snapIgnores != null)
                    {
                        if (viewMap3D.SnapToSnapPoints(visuObject, snapIgnores, Application.Settings.Snap.SnapRadius, snapDir))
                        {
                            visuObject.HasGhost = true;
                            visuObject.GhostOffset = snapDir;
                            tool.ExternalOffset = -snapDir;
                        }
                        else
                        {
                            visuObject.HasGhost = false;
                            visuObject.GhostOffset.SetValues(0.0, 0.0, 0.0);
                            tool.ExternalOffset.SetValues(0.0, 0.0, 0.0);
                        }
                    }
                }
            }
        }

        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            // The object lines are drawn before the standard cursor.
            DrawLines2D(graphics, viewMap, point);
            base.Draw(graphics, viewMap, point);
        }

        /// <summary>
        /// Draw the cursor lines to the screen
        /// </summary>
        public virtual void DrawLines2D(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            // Only 2D view managers are handled; other views draw no object lines.
            ViewMan2D viewMan2D = viewMap.ViewMan as ViewMan2D;
            if (viewMan2D == null)
            {
                return;
            }

            Line2List line2List = null;
            ToolPlaceObject toolPlaceObject = Tool as ToolPlaceObject;
            double radians = 0.0;
            if (toolPlaceObject != null)
            {
                radians = toolPlaceObject.Angle;
            }

            // The line list for a view manager is built only on the first call and read from
            // viewManLineMap afterwards, so later calls just draw it at the new position.
            if (!viewManLineMap.ContainsKey(viewMan2D))
            {
                string key = viewMan2D.ViewManGuid.ToString();
                var line2List2 = new Line2List();
                foreach (IBaseObject item in baseObjects)
                {
                    var baseObject = (BaseObject)item;
                    // Lines come first from the view manager; only when it gives none are they
                    // derived from the object type below.
                    Line2List line2List3 = viewMan2D.GetCursorLines(baseObject);
                    if (line2List3 == null || line2List3.Count == 0)
                    {
                        if (baseObject is BMeshObject)
                        {
                            var bMeshObject = baseObject as BMeshObject;
                            V2DMeshObject v2DMeshObject = null;
                            // A mesh uses its stored 2D representation if present. Otherwise a
                            // V2DMeshObject is built from its visualization node with the inverse
                            // view transform, and an exception there leaves the mesh without lines
                            // instead of failing the draw.
                            V2DObjectList v2DObjectList = bMeshObject.Get2DRep(viewMan2D);
                            if (v2DObjectList != null && v2DObjectList.Count > 0)
                            {
                                line2List3 = v2DObjectList.GetLines();
                                // Only a stored representation made of exactly one V2DMeshObject
                                // is cached.
                                if (v2DObjectList.Count == 1 && v2DObjectList[0] is V2DMeshObject)
                                {
                                    v2DMeshObject = v2DObjectList[0] as V2DMeshObject;
                                }
                            }
                            else
                            {
                                try
                                {
                                    Matrix4 toWC = viewMan2D.Transform.Inverse();
                                    v2DMeshObject = new V2DMeshObject(bMeshObject.GetVisualizationObject(), tool.CurrentPoint, toWC, LineProperties.Default, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable, viewMan2D.RepresentationFlags);
                                    line2List3 = v2DMeshObject.GetLines();
                                }
                                catch
                                {
                                    line2List3 = null;
                                }
                            }

                            // The mesh representation is stored under this view manager's GUID and
                            // the mesh's file name so OnAngleChanged can rotate it later.
                            if (meshObjectCache != null && v2DMeshObject != null)
                            {
                                StringObjectPair stringObjectPair;
                                if (!meshObjectCache.ContainsKey(key))
                                {
                                    stringObjectPair = new StringObjectPair(viewMan2D.ViewManGuid.ToString(), new StringObjectDictionary());
                                    meshObjectCache.Add(stringObjectPair);
                                }
                                else
                                {
                                    int index = meshObjectCache.IndexOfKey(key);
                                    stringObjectPair = meshObjectCache[index];
                                }

                                if (stringObjectPair.Value is StringObjectDictionary stringObjectDictionary)
                                {
                                    if (!stringObjectDictionary.ContainsKey(bMeshObject.Filename))
                                    {
                                        var item2 = new StringObjectPair(bMeshObject.Filename, v2DMeshObject);
                                        stringObjectDictionary.Add(item2);
                                    }
                                    else
                                    {
                                        int index = stringObjectDictionary.IndexOfKey(bMeshObject.Filename);
                                        if (index >= 0)
                                        {
                                            var stringObjectPair2 = (StringObjectPair)stringObjectDictionary[index];
                                            stringObjectPair2.Value = v2DMeshObject;
                                        }
                                    }
                                }
                            }
                        }
                        else if (baseObject is BSymbol)
                        {
                            // A symbol's 2D objects are cloned so that the rotation by the tool
                            // angle leaves the symbol itself unchanged.
                            var v2DObjectList2 = ((BSymbol)item).V2DObjects.Clone() as V2DObjectList;
                            if (v2DObjectList2 != null)
                            {
                                if (!Util.NearZero(radians))
                                {
                                    var m = new Matrix4();
                                    m.InitAxisRotated(new Vector3(0.0, 0.0, 1.0), radians);
                                    v2DObjectList2.Transform(m);
                                }

                                line2List3 = v2DObjectList2.GetLines();
                                // Lines are shifted by the view-manager position of the world
                                // origin: if the origin maps to (10,-3), every line moves by
                                // (10,-3). No shift is applied when it maps to zero.
                                var vector = new Vector2(viewMan2D.WCtoViewManC(Vector3.zeroVector));
                                if (!vector.NearEqual(Vector2.zeroVector))
                                {
                                    Matrix4 m2 = Matrix4.Translation(vector.x, vector.y, 0.0);
                                    line2List3.Transform(m2);
                                }
                            }
                        }
                        else if (baseObject is BasePoly)
                        {
                            var basePoly = (BasePoly)item;
                            // A polygon is mapped to view-manager coordinates, split into edges,
                            // and given the same origin shift as symbols.
                            line2List3 = viewMan2D.WCtoViewManC(basePoly.Polygon).GetEdges2();
                            var vector2 = new Vector2(viewMan2D.WCtoViewManC(Vector3.zeroVector));
                            if (!vector2.NearEqual(Vector2.zeroVector))
                            {
                                Matrix4 m3 = Matrix4.Translation(vector2.x, vector2.y, 0.0);
                                line2List3.Transform(m3);
                            }
                        }
                    }

                    if (line2List3 == null || line2List3.Count <= 0)
                    {
                        continue;
                    }

                    // Above MaxCursorLineCount, the object's lines are replaced by the convex hull
                    // outline of all their end points. A hull of n points gives n-1 edges, plus a
                    // closing edge when the hull is closed.
                    if (line2List3.Count > Application.Settings.Common.MaxCursorLineCount)
                    {
                        var vlist = new Vector2List();
                        foreach (Line2 item3 in line2List3)
                        {
                            vlist.Add(item3.p1);
                            vlist.Add(item3.p2);
                        }

                        Poly2 hull = Poly2.ConvexHull(vlist);
                        line2List3.Clear();
                        for (int i = 1; i < hull.PointCount; i++)
                        {
                            line2List3.Add(new Line2(hull.Points[i - 1], hull.Points[i]));
                        }

                        if (hull.Closed)
                        {
                            line2List3.Add(new Line2(hull.Points[hull.PointCount - 1], hull.Points[0]));
                        }

                        line2List2.AddRange(line2List3);
                    }
                    else
                    {
                        line2List2.AddRange(line2List3);
                    }
                }

                if (line2List2.Count > 0)
                {
                    line2List = line2List2;
                }

                // Null is stored when no object produced lines, so the lookup below finds null and
                // nothing is drawn.
                viewManLineMap.Add(viewMan2D, line2List);
            }

            // The same offset as in Draw3D keeps the 2D lines aligned with the 3D cursor.
            var point2 = point - referencePoint + tool.ToggleOffset;
            line2List = viewManLineMap[viewMan2D] as Line2List;
            if (line2List != null)
            {
                DrawViewManLines2D(graphics, viewMap, point2, line2List);
            }
        }

        /// <summary>
        /// Applies a rotation change of deltaAngle to every cache; a near-zero delta does nothing.
        /// The cursor is cleared before and drawn again after. An exception is logged rather than
        /// thrown, in which case the final redraw call is skipped.
        /// </summary>
        public void OnAngleChanged(double angle, double deltaAngle)
        {
            if (Util.NearZero(deltaAngle))
            {
                return;
            }

            try
            {
                tool.Document.UpdateAllViews(ViewUpdateReason.ClearCursor, null);
                if (visuObject != null)
                {
                    visuObject.TransformControl.RotateZ(deltaAngle);
                }

                var meshRotated = false;
                foreach (IBaseObject item in baseObjects)
                {
                    var baseObject = (BaseObject)item;
                    if (baseObject is BMeshObject)
                    {
                        // Mesh objects are rotated around Z about their own origin, matching the
                        // rotation applied in the constructors.
                        baseObject.Rotate(baseObject.Transformation.Matrix.Origin, Vector3.unitZ, deltaAngle, false);
                        meshRotated = true;
                    }
                }

                var list = new List<ViewMan>();
                foreach (object key in viewManLineMap.Keys)
                {
                    if (!(key is ViewMan viewMan))
                    {
                        continue;
                    }

                    // For section views, once a mesh turned, the line list is queued for removal
                    // and the mesh cache dropped. DrawLines2D then rebuilds both on the next draw
                    // instead of rotating them.
                    if (meshRotated && viewMan is ViewManSection)
                    {
                        list.Add(viewMan);
                        if (meshObjectCache != null && meshObjectCache.ContainsKey(viewMan.ViewManGuid.ToString()))
                        {
                            int index = meshObjectCache.IndexOfKey(viewMan.ViewManGuid.ToString());
                            if (index >= 0)
                            {
                                StringObjectPair value = meshObjectCache[index];
                                meshObjectCache.Remove(value);
                            }
                        }

                        continue;
                    }

                    // In top views the cached mesh representations are rotated in place by the
                    // same delta.
                    if (meshRotated && viewMan is ViewManTopView && meshObjectCache != null && meshObjectCache.ContainsKey(viewMan.ViewManGuid.ToString()))
                    {
                        if (meshObjectCache.GetByKey(viewMan.ViewManGuid.ToString()) is StringObjectDictionary stringObjectDictionary)
                        {
                            foreach (object value2 in stringObjectDictionary.Values)
                            {
                                if (value2 is V2DMeshObject v2DMeshObject)
                                {
                                    var m = new Matrix4();
                                    m.InitAxisRotated(new Vector3(0.0, 0.0, 1.0), deltaAngle);
                                    v2DMeshObject.Transform(m);
                                }
                            }
                        }
                    }

                    if (!(viewManLineMap[viewMan] is Line2List line2List))
                    {
                        continue;
                    }

                    if (viewMan is ViewMan2D viewMan2D)
                    {
                        Matrix4 m2;
                        // Top-view lines are rotated about the coordinate origin. In other 2D
                        // views they are rotated about the view-manager position of the world
                        // origin, by translating it to zero, rotating and translating back, which
                        // matches the origin shift applied when the lines were built.
                        if (viewMan is ViewManTopView)
                        {
                            m2 = new Matrix4();
                            m2.InitAxisRotated(new Vector3(0.0, 0.0, 1.0), deltaAngle);
                        }
                        else
                        {
                            var m3 = new Matrix4();
                            m3.InitAxisRotated(new Vector3(0.0, 0.0, 1.0), deltaAngle);
                            Vector3 vector = viewMan2D.WCtoViewManC(Vector3.zeroVector);
                            m2 = new Matrix4();
                            m2.PostTranslate(vector.Inverted());
                            m2.PostConcat(m3);
                            m2.PostTranslate(vector);
                        }

                        line2List.Transform(m2);
                    }
                }

                // Keys are removed after the loop because a Hashtable cannot be changed while its
                // keys are being enumerated.
                if (list.Count > 0)
                {
                    for (int i = list.Count - 1; i >= 0; i--)
                    {
                        viewManLineMap.Remove(list[i]);
                    }
                }

                list.Clear();
                tool.Document.UpdateAllViews(ViewUpdateReason.DrawCursor, null);
            }
            catch (Exception ex)
            {
                Logging.Log(this, "OnAngleChanged", ex, LoggingType.Exception);
            }
        }

        /// <summary> Reference point of the base object </summary>
        public Vector3 ReferencePoint
        {
            get
            {
                return referencePoint;
            }
        }

        /// <summary> Cache for cursoring representation of mesh objects </summary> 
        public StringObjectDictionary MeshObjectCache
        {
            get
            {
                return meshObjectCache;
            }
        }

        /// <summary>
        /// Depth-first search that returns true as soon as the node or any descendant reports snap
        /// points; null gives false.
        /// </summary>
        private static bool SnapPointFinder(ISceneNode node)
        {
            if (node == null)
            {
                return false;
            }

            if (node.HasSnapPoints)
            {
                return true;
            }

            for (int i = 0; i < node.ChildCount; i++)
            {
                if (SnapPointFinder(node.GetChild(i)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses only the line list already cached for this 2D view manager, so it returns null
        /// until DrawLines2D has run for it, or when that list is null. The convex hull of the
        /// lines is then moved by point.
        /// </summary>
        public IGeo3D GetCursorHull(Vector3 point, ViewMapGeo viewMap)
        {
            ViewMan2D viewMan2D = viewMap.ViewMan as ViewMan2D;
            if (viewMan2D == null)
            {
                return null;
            }

            if (viewManLineMap[viewMan2D] is Line2List line2List)
            {
                var poly = Poly2.ConvexHull(line2List);
                var poly2 = new Poly3(poly);
                poly2.Translate(point);
                return poly2;
            }

            return null;
        }
    }
}
