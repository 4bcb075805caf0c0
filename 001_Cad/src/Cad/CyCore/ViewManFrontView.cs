namespace Cad.CyCore
{
    using System;
    using Cad.CyGUI.Drawing;
    using Cad.CyMath;
    using Cad.CyMath.Collections;
    using Cad.CyMath.Geo2D;
    using Cad.CyMath.Geo3D;
    using Cad.CyUtil;
    using Cad.MiveTro;

    //****************************************************************
    /// <summary>
    ///   Spezielle ViewMan-Klasse für den 2D-Baustein Ansichtswand.</summary>
    //****************************************************************
    [Serializable]
    public class ViewManFrontView : ViewMan2D
    {
        /// <summary>
        /// Builds the view manager from a view transformation and the owning document; the base
        /// constructor takes them in the reverse order.
        /// </summary>
        public ViewManFrontView(Matrix4 viewTrans, Document doc) : base(doc, viewTrans) 
        { 
        }

        //****************************************************************
        /// <summary>
        ///   Konstruktor zum Duplizieren.</summary>
        //****************************************************************
        public ViewManFrontView(ViewManFrontView source) : base(source)
        {
        }

        //****************************************************************
        /// <summary>
        ///   Deserialisierung durch: Konstruktor.</summary>
        //****************************************************************
        protected ViewManFrontView(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        #region ---------- Clone ----------

        //============================================================
        /// <summary>
        ///   Erzeugt ein Duplikat vom ViewMan. Der ViewMan wird tief-kopiert (Deep Copy).</summary>
        //============================================================
        public override object Clone()
        {
            // The copy gets a fresh viewManGuid, so a clone is never taken for the view manager it
            // was copied from.
            return new ViewManFrontView(this) { viewManGuid = Guid.NewGuid() };
        }
        #endregion ---------- Clone ----------

        // METHODS
        //================================================
        // GetAnchorPointIndex (public)
        //================================================
        public override int GetAnchorPointIndex(ViewMap2D viewMap, BaseObject baseObject, Vector3 point)
        {
            // All three arguments are required; a null argument throws instead of returning -1.
            if (viewMap == null)
            {
                throw new Cad.CyUtil.BaseArgumentNullException("viewMap");
            }
            if (baseObject == null)
            {
                throw new Cad.CyUtil.BaseArgumentNullException("baseObject");
            }
            if (point == null)
            {
                throw new Cad.CyUtil.BaseArgumentNullException("point");
            }

            // Wenn das Objekt nicht von IAnchorPointsProvider abgeleitet ist,
            // brauchen wir nicht suchen.
            if (!(baseObject is IAnchorPointsProvider))
            {
                // Objects without anchor points can never match, so -1 means "no anchor point
                // found".
                return -1;
            }

            // Umwandlung
            IAnchorPointsProvider provider = baseObject as IAnchorPointsProvider;
            if (provider.AnchorPoints == null)
            {
                // A provider without an anchor point list is treated like an object without anchor
                // points.
                return -1;
            }

            // Diese Methoden ist speziell für DefaultFrontViewObject. Die AnchorPoints sind im Weltkoordinatensystem angegeben.
            // Also müssen sie vorher ins lokale Koordinatensystem transformiert werden.
            DefaultFrontViewObject frontViewObject = provider as DefaultFrontViewObject;
            BConstructionalElement bConstructionalElement = null;
            // Only a DefaultFrontViewObject whose ParentObject is a BConstructionalElement has a
            // transformation to work with; every other provider returns -1.
            if (frontViewObject != null)
            {
                bConstructionalElement = frontViewObject.ParentObject as BConstructionalElement;
            }
            if (frontViewObject == null || bConstructionalElement == null)
            {
                return -1;
            }

            // zu lokaler Transformation
            Matrix4 m = bConstructionalElement.Transformation.Matrix;
            // The anchor point list is transformed in place, not copied, so it must be transformed
            // back with m before returning. Every path after this line reaches the restore, but an
            // exception in between would leave the points in local coordinates.
            provider.AnchorPoints.Transform(m.Inverse());

            // und suchen
            Vector2 pt2d = new Vector2(WCtoViewManC(point));

            // -1 stays the result when no anchor point lands near the given point in view
            // coordinates.
            int index = -1;
            for (int i = 0; i < provider.AnchorPoints.Count; i++)
            {
                // The comparison uses only the 2D view coordinates, so points that differ only in
                // depth count as equal; the first match wins.
                if ((new Vector2(WCtoViewManC(provider.AnchorPoints[i]))).NearEqual(pt2d))
                {
                    index = i;
                    break;
                }
            }

            // Wiederherstellung
            provider.AnchorPoints.Transform(m);

            // The index refers to the order of provider.AnchorPoints, which the restore above
            // keeps unchanged.
            return index;
        }

        //================================================
        // GetMeasureIntersectionPoints
        //================================================
        protected override Vector3List GetMeasureIntersectionPoints(BaseObject baseObject, Line3 ml)
        {
            // The measuring line is projected into view coordinates once and reused for every
            // crossing test.
            Line2 measureLine2D;

            // schauen wegen Schnitt mit IMeasureIntersectionLinesProvider
            IMeasureIntersectionLinesProvider provider = baseObject as IMeasureIntersectionLinesProvider;
            if (provider == null)
            {
                // Null, not an empty list, means "no crossings"; callers must check for null.
                return null;
            }

            DefaultFrontViewObject frontViewObject = provider as DefaultFrontViewObject;
            BConstructionalElement element = null;
            if (frontViewObject != null)
            {
                element = frontViewObject.ParentObject as BConstructionalElement;
            }
            // Like GetAnchorPointIndex, crossings are only searched for a DefaultFrontViewObject
            // whose parent is a BConstructionalElement.
            if (frontViewObject == null || element == null)
            {
                return null;
            }

            // zu lokaler Transformation
            Matrix4 m = element.Transformation.Matrix;
            // MeasureIntersectionLines is changed in place here and set back with m before the
            // method returns, so the object's own lines are not left transformed.
            provider.MeasureIntersectionLines.Transform(m.Inverse());

            // The list is created only on the first real crossing, so the method also returns null
            // when no line crosses.
            Vector3List vList = null;
            measureLine2D = new Line2(WCtoViewManC(ml));

            foreach (Line3 line in provider.MeasureIntersectionLines)
            {
                Line2 l2d = new Line2(this.WCtoViewManC(line));
                Intersection2.LineIntersectionResult result = Intersection2.IntersectionTwoLines(measureLine2D, l2d);
                // Only true crossings count; touching or overlapping lines and missing lines are
                // ignored.
                if (result.Hit && result.Type == Intersection2.LineIntersectionType.LineCrossing)
                {
                    // The crossing point is found in 2D and then mapped back to world coordinates
                    // for the caller.
                    Vector3 pt = this.ViewManCtoWC(result.IntersectionPoint);
                    if (vList == null)
                    {
                        vList = new Vector3List();
                    }
                    // Crossings that are nearly equal are stored once. For example, two edges
                    // meeting at a corner that the measuring line passes through give one point,
                    // not two.
                    bool newPt = true;

                    // jetzt prüfen, ob der Punkt schon mal enthalten ist.
                    // denn dann wird er nicht dazu gehängt
                    foreach (Vector3 pt1 in vList)
                    {
                        if (pt1.NearEqual(pt))
                        {
                            newPt = false;
                            break;
                        }
                    }
                    if (newPt)
                    {
                        vList.Add(pt);
                    }
                }
            }

            // den Rest wieder ins lokale Koordinatensystem
            provider.MeasureIntersectionLines.Transform(m);
            // The points are in world coordinates, in the order the provider's lines were visited.
            return vList;
        }


        /************************************************/
        /**************** ViewMap erzeugen  *************/
        /************************************************/

        public override IViewMap CreateViewMap(IView view)
        {
            if (view == null)
            {
                throw new Cad.CyUtil.BaseArgumentNullException("view");
            }

            // Each call creates a new FrontViewMap2D bound to this view manager.
            return new Cad.CyCore.V2D.FrontViewMap2D(view, this);
        }

        public override void RemoveAllObjects(bool updateOnly)
        {
            // Every object of the document group is told to drop its representation in this view,
            // not only objects on the view's layer.
            foreach (IBaseObject baseObject in document.DocumentGroup.BaseObjectList)
            {
                ((BaseObject)baseObject).RemoveRepresentation(this, updateOnly);
            }
        }

        /// <summary>
        /// Only the first DefaultFrontViewObject in the dictionary is tested, and it is the only
        /// object that can be returned; filterType is not used.
        /// </summary>
        protected override Cad.CyCore.Collections.BaseObjectCollList FindBaseObjectsIntersectedByLine(Line2 line2D, Type filterType)
        {
            // Null means "nothing hit"; an empty view has nothing to hit.
            if (ObjectV2DDictionary.Count == 0)
            {
                return null;
            }

            // Suchen über die DefaultFrontViewObjects
            DefaultFrontViewObject frontViewObject = null;
            foreach (Cad.MiveTro.Collections.BaseObjectV2DObjectListPair pair in ObjectV2DDictionary)
            {
                frontViewObject = pair.Key as DefaultFrontViewObject;
                if (frontViewObject != null)
                {
                    // The search stops at the first DefaultFrontViewObject; any later ones are
                    // never tested.
                    break;
                }
            }

            // hier einzelnen Objekte werden nur fallweise vom DefaultFrontViewObject gefunden, deshalb
            // abfangen falls es nix ist und nichts zurückgeben
            if (frontViewObject == null)
            {
                // Views without a DefaultFrontViewObject never report hits, even if other objects
                // lie on the line.
                return null;
            }

            Cad.CyCore.Collections.BaseObjectCollList result = null;
            Line3List measureLines = new Line3List();
            foreach (Line3 line3 in frontViewObject.MeasureIntersectionLines)
            {
                // Transformieren in Weltkoordinaten
                Line3 l3 = new Line3(line3);
                // Copies of the lines are transformed with the inverse matrix, so the object's own
                // measuring lines stay untouched.
                l3.Transform(frontViewObject.Transformation.InverseMatrix);
                measureLines.Add(l3);
            }

            foreach (Line3 l3 in measureLines)
            {
                // The z part of each line is dropped, so the test runs on the projection of the
                // lines.
                Intersection2.LineIntersectionResult intersection = Intersection2.IntersectionTwoLines(line2D, new Line2(l3));
                if (intersection.Hit && intersection.Type == Intersection2.LineIntersectionType.LineCrossing)
                {
                    if (result == null)
                    {
                        result = new Cad.CyCore.Collections.BaseObjectCollList();
                    }
                    // The object is added once at most, because the loop stops at its first
                    // crossing.
                    result.Add(frontViewObject);
                    break;
                }
            }

            // Null when no measuring line crosses the given line.
            return result;
        }
        /// <summary>
        /// Always true for this view type.
        /// </summary>
        public override bool PrefersViewSpecific
        {
            get { return true; }
        }

        //============================================================
        /// <summary>
        ///     Fügt einen Punkt Marker in das 2d Repräsentations Objekt ein, wenn
        ///     es in das Grundrissfoil gehört. Das Priority des Markers entspricht
        ///     der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Punkt Marker
        ///     eingefügt werden soll</param>
        /// <param name="point">
        ///     zeigt auf den einzufügenden Punkt</param>
        /// <param name="markerProps">
        ///     ist ein Objekt, das die Darstellung des Markers beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //============================================================
        public override void InsertPoint(BaseObject baseObject, Vector3 point, Cad.CyCore.V2D.MarkerProperties markerProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // The layer test guards every insert in this class: only objects whose Foil has the
            // same Name as the view's foil are drawn. Objects without a foil or on another foil
            // are skipped without any notice. The layers are compared by name, not by reference.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoint(baseObject, point, markerProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt einen Punkt Marker in das 2d Repräsentations Objekt ein, wenn
        ///     es in das Grundrissfoil gehört. Das Priority des Markers entspricht
        ///     der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Punkt Marker
        ///     eingefügt werden soll</param>
        /// <param name="point">
        ///     zeigt auf den einzufügenden Punkt</param>
        /// <param name="markerProps">
        ///     ist ein Objekt, das die Darstellung des Markers beschreibt</param>
        //============================================================
        public override void InsertPoint(BaseObject baseObject, Vector3 point, Cad.CyCore.V2D.MarkerProperties markerProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // Without a priority argument, the object's DrawingPriority is used; the other
            // priority-free overloads below do the same.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoint(baseObject, point, markerProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt eine Gerade in das 2D Repräsentations Objekt ein, wenn es in das
        ///     Grundrissfoil gehört. Das Priority der Kante entspricht
        ///     der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das die Gerade eingefügt werden soll</param>
        /// <param name="point1">
        ///     zeigt auf einen Endpunkt der Geraden</param>
        /// <param name="point2">
        ///     zeigt auf den anderen Endpunkt der Geraden</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Gerade beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //============================================================
        public override void InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Same layer filter as for points, so line segments of other layers never reach the
            // base view.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt eine Gerade in das 2D Repräsentations Objekt ein, wenn
        ///     es in das Grundrissfoil gehört. Das Priority der Gerade entspricht
        ///     der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das die Gerade eingefügt werden soll</param>
        /// <param name="point1">
        ///     zeigt auf einen Endpunkt der Geraden</param>
        /// <param name="point2">
        ///     zeigt auf den anderen Endpunkt der Geraden</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Gerade beschreibt</param>
        //============================================================
        public override void InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The priority comes from the object, as in the other overloads without a priority
            // argument.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt eine Gerade in das 2D Repräsentations Objekt ein, wenn es in das
        ///     Grundrissfoil gehört. Das Priority der Kante entspricht
        ///     der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das die Gerade eingefügt werden soll</param>
        /// <param name="point1">
        ///     zeigt auf einen Endpunkt der Geraden</param>
        /// <param name="point2">
        ///     zeigt auf den anderen Endpunkt der Geraden</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Gerade beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //============================================================
        public override void InsertLineSegment(BaseObject baseObject, Vector2 point1, Vector2 point2, LineProperties lineProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // The 2D variant applies the same layer test as the 3D one.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt eine Gerade in das 2D Repräsentations Objekt ein, wenn
        ///     es in das Grundrissfoil gehört. Das Priority der Gerade entspricht
        ///     der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das die Gerade eingefügt werden soll</param>
        /// <param name="point1">
        ///     zeigt auf einen Endpunkt der Geraden</param>
        /// <param name="point2">
        ///     zeigt auf den anderen Endpunkt der Geraden</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Gerade beschreibt</param>
        //============================================================
        public override void InsertLineSegment(BaseObject baseObject, Vector2 point1, Vector2 point2, LineProperties lineProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The 2D overload without a priority uses DrawingPriority, like the 3D one.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt eine unendliche Gerade in das 2D Repräsentations Objekt ein, wenn
        ///     es in das Grundrissfoil gehört. Das Priority der Kante entspricht
        ///     der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das die Gerade eingefügt werden soll</param>
        /// <param name="point1">
        ///     zeigt auf einen Endpunkt der Geraden</param>
        /// <param name="point2">
        ///     zeigt auf den anderen Endpunkt der Geraden</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Gerade beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //============================================================
        public override void InsertInfiniteLine(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Infinite lines follow the same layer rule as segments.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertInfiniteLine(baseObject, point1, point2, lineProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt eine unendliche Gerade in das 2D Repräsentations Objekt ein, wenn
        ///     es in das Grundrissfoil gehört. Das Priority der Gerade entspricht
        ///     der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das die Gerade eingefügt werden soll</param>
        /// <param name="point1">
        ///     zeigt auf einen Endpunkt der Geraden</param>
        /// <param name="point2">
        ///     zeigt auf den anderen Endpunkt der Geraden</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Gerade beschreibt</param>
        //============================================================
        public override void InsertInfiniteLine(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The priority comes from baseObject.DrawingPriority.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertInfiniteLine(baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt einen <see cref="Arc3"/> in das 2D Repräsentations Objekt ein, wenn es in das
        ///     Grundrissfoil gehört. Das Priority des Bogens entspricht
        ///     der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="arc">
        ///     ist ein <see cref="Arc3"/>, der eingefügt werden soll</param>
        /// <param name="numSegments">
        ///     ist ein integer, der bestimmt aus wieviel Segmenten der Bogen 
        ///     eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Linien des Bogens beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Hilfsstruktur Schraffur des Bogens beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //============================================================
        public override void InsertArc3(BaseObject baseObject, Arc3 arc, int numSegments, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Arcs on other layers are dropped before numSegments or the fill are looked at.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertArc3(baseObject, arc, numSegments, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt einen <see cref="Arc3"/> in das 2D Repräsentations Objekt ein, wenn es in das
        ///     Grundrissfoil gehört. Das Priority des Bogens entspricht
        ///     der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="arc">
        ///     ist ein <see cref="Arc3"/>, der eingefügt werden soll</param>
        /// <param name="numSegments">
        ///     ist ein integer, der bestimmt aus wieviel Segmenten der Bogen 
        ///     eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Linien des Bogens beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Hilfsstruktur Schraffur des Bogens beschreibt</param>
        //============================================================
        public override void InsertArc3(BaseObject baseObject, Arc3 arc, int numSegments, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The priority comes from baseObject.DrawingPriority.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertArc3(baseObject, arc, numSegments, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein Viereck in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört. Das Priority des Vierecks entspricht der in dem 
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das das Viereck eingefügt werden soll</param>
        /// <param name="pt1">
        ///     zeigt auf den ersten Eckpunkt des Vierecks</param>
        /// <param name="pt2">
        ///     zeigt auf den zweiten Eckpunkt des Vierecks</param>
        /// <param name="pt3">
        ///     zeigt auf den dritten Eckpunkt des Vierecks</param>
        /// <param name="pt4">
        ///     zeigt auf den vierten Eckpunkt des Vierecks</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Vierecks beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Vierecks beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //====================================================================
        public override void InsertRect(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Rectangles are only forwarded when the object's foil name matches the view's foil.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertRect(baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein Viereck in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört. Das Priority des Vierecks entspricht der in dem
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das das Viereck eingefügt werden soll</param>
        /// <param name="pt1">
        ///     zeigt auf den ersten Eckpunkt des Vierecks</param>
        /// <param name="pt2">
        ///     zeigt auf den zweiten Eckpunkt des Vierecks</param>
        /// <param name="pt3">
        ///     zeigt auf den dritten Eckpunkt des Vierecks</param>
        /// <param name="pt4">
        ///     zeigt auf den vierten Eckpunkt des Vierecks</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Vierecks beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Vierecks beschreibt</param>
        //====================================================================
        public override void InsertRect(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The priority comes from baseObject.DrawingPriority.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertRect(baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /////----------------------------------------Image---------------------------------------------------------//
        //============================================================
        /// <summary>
        ///     Fügt ein Bild in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört. Das Priority des Image entspricht der in dem 
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Image eingefügt werden soll</param>
        /// <param name="pt1">
        ///     zeigt auf den ersten Eckpunkt des Image</param>
        /// <param name="pt2">
        ///     zeigt auf den zweiten Eckpunkt des Image</param>
        /// <param name="pt3">
        ///     zeigt auf den dritten Eckpunkt des Image</param>
        /// <param name="pt4">
        ///     zeigt auf den vierten Eckpunkt des Image</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Image beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Image beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //====================================================================
        public override void InsertImage(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Images follow the same layer rule as rectangles.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertImage(baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein Bild in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört. Das Priority des Image entspricht der in dem
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Image eingefügt werden soll</param>
        /// <param name="pt1">
        ///     zeigt auf den ersten Eckpunkt des Image</param>
        /// <param name="pt2">
        ///     zeigt auf den zweiten Eckpunkt des Image</param>
        /// <param name="pt3">
        ///     zeigt auf den dritten Eckpunkt des Image</param>
        /// <param name="pt4">
        ///     zeigt auf den vierten Eckpunkt des Image</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Image beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Image beschreibt</param>
        //====================================================================
        public override void InsertImage(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The priority comes from baseObject.DrawingPriority.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertImage(baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein beliebiges Polygon <see cref="Poly3Ex"/> in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört. Das Priority des Polygons entspricht der in dem 
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="poly">
        ///     zeigt auf ein <see cref="Poly3Ex"/>-Objekt, das eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Polygons beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Polygons beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //====================================================================
        public override void InsertPoly3Ex(BaseObject baseObject, Poly3Ex poly, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Poly3Ex with an explicit priority is filtered by layer.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein beliebiges Polygon <see cref="Poly3Ex"/> in das 2D Repräsentations Objekt ein.
        ///     Das Priority des Polygons entspricht der in dem
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="poly">
        ///     zeigt auf ein <see cref="Poly3Ex"/>-Objekt, das eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Polygons beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Polygons beschreibt</param>
        //====================================================================
        public override void InsertPoly3Ex(BaseObject baseObject, Poly3Ex poly, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein beliebiges Polygon <see cref="Poly3"/> in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört. Das Priority des Polygons entspricht der in dem
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="poly">
        ///     zeigt auf ein <see cref="Poly3"/>-Objekt, das eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Polygons beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Polygons beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //====================================================================
        public override void InsertPoly3(BaseObject baseObject, Poly3 poly, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Poly3 is filtered by layer like the other shapes.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein beliebiges Polygon <see cref="Poly3"/> in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört. Das Priority des Polygons entspricht der in dem 
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="poly">
        ///     zeigt auf ein <see cref="Poly3"/>-Objekt, das eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Polygons beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Polygons beschreibt</param>
        //====================================================================
        public override void InsertPoly3(BaseObject baseObject, Poly3 poly, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The priority comes from baseObject.DrawingPriority.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein beliebiges Polygon <see cref="Poly2Ex"/> in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört. Das Priority des Polygons entspricht der in dem 
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="poly">
        ///     zeigt auf ein <see cref="Poly2Ex"/>-Objekt, das eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Polygons beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Polygons beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //====================================================================
        public override void InsertPoly2Ex(BaseObject baseObject, Poly2Ex poly, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Poly2Ex is filtered by layer like the other shapes.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly2Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein beliebiges Polygon <see cref="Poly2Ex"/> in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört. Das Priority des Polygons entspricht der in dem 
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="poly">
        ///     zeigt auf ein <see cref="Poly2Ex"/>-Objekt, das eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Polygons beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Polygons beschreibt</param>
        //====================================================================
        public override void InsertPoly2Ex(BaseObject baseObject, Poly2Ex poly, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The priority comes from baseObject.DrawingPriority.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly2Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein beliebiges Polygon <see cref="Poly2"/> in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört. Das Priority des Polygons entspricht der in dem 
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="poly">
        ///     zeigt auf ein <see cref="Poly2"/>-Objekt, das eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Polygons beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Polygons beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //====================================================================
        public override void InsertPoly2(BaseObject baseObject, Poly2 poly, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Poly2 is filtered by layer like the other shapes.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly2(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein beliebiges Polygon <see cref="Poly2"/> in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört. Das Priority des Polygons entspricht der in dem 
        ///     <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="poly">
        ///     zeigt auf ein <see cref="Poly2"/>-Objekt, das eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien des Polygons beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung des Polygons beschreibt</param>
        //====================================================================
        public override void InsertPoly2(BaseObject baseObject, Poly2 poly, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The priority comes from baseObject.DrawingPriority.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly2(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt einer Collection von <see cref="Poly3Ex"/>'s Liste in das 2D Repräsentations Objekt ein, wenn das 
        ///     Element in dem Grundrissfoil gehört. Das Priority des Polygons
        ///     entspricht der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das die Polygone eingefügt werden soll</param>
        /// <param name="polyList">
        ///     zeigt auf eine <see cref="Poly3ExList"/>-Liste, die eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien der Polygone beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung der Polygone beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B.
        ///     schnelles erstellen</param>
        //====================================================================
        public override void InsertPoly3ExList(BaseObject baseObject, Poly3ExList polyList, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // The layer test is made once for the whole list, not per polygon.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3ExList(baseObject, polyList, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt einer Collection von <see cref="Poly3Ex"/>'s Liste in das 2D Repräsentations Objekt ein, wenn das
        ///     Element in dem Grundrissfoil gehört. Das Priority des Polygons
        ///     entspricht der in dem <see cref="BaseObject"/> angegebenen Reihenfolge.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das die Polygone eingefügt werden soll</param>
        /// <param name="polyList">
        ///     zeigt auf eine <see cref="Poly3ExList"/>-Liste, die eingefügt werden soll</param>
        /// <param name="lineProps">
        ///     ist ein Objekt, das die Darstellung der Linien der Polygone beschreibt</param>
        /// <param name="fillProps">
        ///     ist ein Objekt, das die Darstellung der Flächenfüllung der Polygone beschreibt</param>
        //====================================================================
        public override void InsertPoly3ExList(BaseObject baseObject, Poly3ExList polyList, LineProperties lineProps, Cad.CyCore.Hatchures.HatchFillProperties fillProps, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The priority comes from baseObject.DrawingPriority.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3ExList(baseObject, polyList, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt einen Text in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Text eingefügt werden soll</param>
        /// <param name="position">
        ///     Die dreidimensionale Position in der Welt des Textes</param>
        /// <param name="text">
        ///     Der Text der eingefügt werden soll</param>
        /// <param name="font">
        ///     zeigt auf ein <see cref="System.Drawing.Font"/>-Objekt, 
        ///     das den Typ des einzufügenden Textes beschreibt. Achtung: Die Einheiten 
        ///     sind Logische Einheiten [LU]</param>
        /// <param name="worldHeight">
        ///     shows the worldwidth of the text in mm</param>
        /// <param name="worldWidth">
        ///     shows the worldwidth of the text in mm. Ignored as it gets recalculated using
        ///     the mapMode</param>
        /// <param name="color">
        ///     zeigt auf ein <see cref="System.Drawing.Color"/>-Objekt, das die Farbe des 
        ///     zu benutzenden Stifts(Pen) beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B. schnelles erstellen</param>
        //====================================================================
        public override void InsertText(BaseObject baseObject, Vector3 position, string text, System.Drawing.Font font, double worldHeight, double worldWidth, double angle, System.Drawing.Color color, int lineCount, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority, bool hideSelectionRectangle = false)
        {
            // hideSelectionRectangle is passed through unchanged; only the layer test is added.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertText(baseObject, position, text, font, worldHeight, worldWidth, angle, color, lineCount, objectBehaviorFlags, priority, hideSelectionRectangle);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt einen Text in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Text eingefügt werden soll</param>
        /// <param name="position">
        ///     Die dreidimensionale Position in der Welt des Textes</param>
        /// <param name="text">
        ///     Der Text der eingefügt werden soll</param>
        /// <param name="font">
        ///     zeigt auf ein <see cref="System.Drawing.Font"/>-Objekt, 
        ///     das den Typ des einzufügenden Textes beschreibt. Achtung: Die Einheiten 
        ///     sind Logische Einheiten [LU]</param>
        /// <param name="worldHeight">
        ///     shows the worldwidth of the text in mm</param>
        /// <param name="worldWidth">
        ///     shows the worldwidth of the text in mm. Ignored as it gets recalculated using
        ///     the mapMode</param>
        /// <param name="color">
        ///     zeigt auf ein <see cref="System.Drawing.Color"/>-Objekt, das die Farbe des 
        ///     zu benutzenden Stifts(Pen) beschreibt</param>
        //====================================================================
        public override void InsertText(BaseObject baseObject, Vector3 position, string text, System.Drawing.Font font, double worldHeight, double worldWidth, double angle, System.Drawing.Color color, int lineCount, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The base call here leaves out hideSelectionRectangle, so the base default applies.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertText(baseObject, position, text, font, worldHeight, worldWidth, angle, color, lineCount, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }
        /// <summary>
        /// Text given as TextData is filtered by layer and forwarded with the given priority.
        /// </summary>
        public override void InsertText(BaseObject baseObject, Vector3 position, string text, System.Drawing.Font font, double worldHeight, double worldWidth, TextData textData, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertText(baseObject, position, text, font, worldHeight, worldWidth, textData, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein <see cref="Cad.CyCore.Text.TextProperties"/> in das 2D Repräsentations Objekt ein, wenn 
        ///     es in das Grundrissfoil gehört.
        /// </summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Text eingefügt werden soll</param>
        /// <param name="position">
        ///     Die dreidimensionale Position in der Welt des Textes</param>
        /// <param name="textProps">
        ///     Ist ein <see cref="Cad.CyCore.Text.TextProperties"/>, der den einzufügenden Text beschreibt</param>
        //====================================================================
        public override void InsertText(BaseObject baseObject, Vector3 position, Cad.CyCore.Text.TextProperties textProps, double worldHeight, double worldWidth, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The priority comes from baseObject.DrawingPriority.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertText(baseObject, position, textProps, worldHeight, worldWidth, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein <see cref="Cad.CyCore.Text.TextProperties"/> in das 2D Repräsentations Objekt ein, wenn es in das Grundrissfoil
        ///     gehört.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Text eingefügt werden soll</param>
        /// <param name="position">
        ///     Die dreidimensionale Position des einzufügenden Textes</param>
        /// <param name="textProps">
        ///     Ist ein <see cref="Cad.CyCore.Text.TextProperties"/>, der den einzufügenden Text beschreibt</param>
        /// <param name="priority">
        ///     enthält zusätzliche Definitionen für das Erstellungsverhalten, wie z.B. schnelles erstellen</param>
        //====================================================================
        public override void InsertText(BaseObject baseObject, Vector3 position, Cad.CyCore.Text.TextProperties textProps, double worldHeight, double worldWidth, Cad.CyCore.V2D.V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // TextProperties text with an explicit priority follows the same layer rule.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertText(baseObject, position, textProps, worldHeight, worldWidth, objectBehaviorFlags, priority);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt ein <see cref="Cad.CyCore.V2D.V2DObject"/> in das 2D Repräsentations-Obejkt ein,
        ///     wenn es in das Grundrissfoil gehört.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="v2dObject">
        ///     ist ein <see cref="Cad.CyCore.V2D.V2DObject"/>, der eingefügt werden soll</param>
        //====================================================================
        public override void InsertV2DObject(BaseObject baseObject, Cad.CyCore.V2D.V2DObject v2dObject)
        {
            // Ready-made V2D objects are also dropped when the object is on another layer.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertV2DObject(baseObject, v2dObject);
            }
        }

        //============================================================
        /// <summary>
        ///     Fügt eine Collection von <see cref="Cad.CyCore.V2D.V2DObject"/> in das 2D Repräsentations
        ///     Objekt ein, wenn es in das Grundrissfoil gehört.</summary>
        /// <param name="baseObject">
        ///     Das 2D Repräsentations-Objekt in das der Bogen eingefügt werden soll</param>
        /// <param name="v2dObjectList">
        ///     ist ein <see cref="Cad.CyCore.V2D.V2DObjectList"/>, das eingefügt werden soll</param>
        //====================================================================
        public override void InsertV2DObjectList(BaseObject baseObject, Cad.CyCore.V2D.V2DObjectList v2dObjectList)
        {
            // The layer test is made once for the whole list.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertV2DObjectList(baseObject, v2dObjectList);
            }
        }
    }
}
