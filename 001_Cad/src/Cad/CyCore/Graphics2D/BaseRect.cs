using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cad.CyCore.Collections;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Collections;
using Cad.CyUtil.Attributes;
using Cad.CyMath.Geo3D;
using Cad.CyCore.V2D;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Cad.CyCore.Hatchures;
using Cad.CyGUI.Base;
using Cad.CyCore.Resources;


namespace Cad.CyCore.Graphics2D
{
    /// <summary>
    /// Basisklasse für alle Rechtecke
    /// </summary>
    [Serializable]
    [ClassVersion(1)]
    public class BaseRect : BaseObject, IGrapics2DElement, IToggleOffsetProvider, IReshapeable, ISnapable,
                                ICustom2DRepProvider
    {
        #region CTors and Dtor

        /// <summary>
        /// Standard-Konstruktor
        /// </summary>
        /// <param name="doc">Das Dokument, in dem sich dieses Objekt befindet</param>
        /// <param name="viewSpecific"> boolean, das angibt, ob der Raum viewspezifisch ist. Weitere Infos s. <see cref="BaseObject.IsViewSpecific"/> </param>
        /// <param name="pt1">Linker unterer Punkt des Rechtecks</param>
        /// <param name="pt2">Linker oberer Punkt des Rechtecks</param>
        /// <param name="pt3">Rechter oberer Punkt des Rechtecks</param>
        /// <param name="pt4">Rechter unterer Punkt des Rechtecks</param>
        /// <param name="props">Liste von Eigenschaften des Raums</param>
        /// <param name="cloneProps">Wenn diese Option auf true gestellt wird, werden die Eigenschaften geklont, wenn sie in der Liste der Eigenschaften übernommenn werden.
        /// Bei false wird die übergebene Eigenschaft direkt übernommen, was in vielen Fällen gefährlich sein kann, da so ggf. die2 Instanzen derselben Eigenschaft
        /// verwendet werden.</param>
        public BaseRect(Document doc, bool viewSpecific, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, BasePropertiesCollList props, bool cloneProps)
            : base(doc)
        {
            // The transformation is reset and moved to the center of the new corners so the
            // object's reference point sits at the rectangle's center.
            ObjectVersion = 1;
            this.p1 = pt1;
            this.p2 = pt2;
            this.p3 = pt3;
            this.p4 = pt4;
            this.transformation.Reset();
            this.transformation.Move(GetCenterOfGravity());

            // A null props list leaves objectProps unchanged from the base constructor; nothing
            // here adds a Filled2DProperties, so Props2D may stay null.
            if (props != null)
            {
                for (int i = 0; i < props.Count; i++)
                {
                    // The clone (or the original) is written back into the caller's list, so with
                    // cloneProps the caller's list ends up holding the new instances.
                    props[i] = cloneProps ? props[i].Clone() as BaseProperties : props[i];

                    Filled2DProperties fillProps = props[i] as Filled2DProperties;
                    // Width and Height are read from the corners already assigned above, so the
                    // corners must be set before this loop runs.
                    if (fillProps != null)
                    {
                        fillProps.Width = this.Width;
                        fillProps.Height = this.Height;
                    }

                    this.objectProps.Add(props[i]);
                }
            }
            this.objectViewSpecific = viewSpecific;
        }

        /// <summary>
        /// Copy-Konstruktor
        /// </summary>
        /// <param name="source">Die zu Grunde liegenden Daten</param>
        public BaseRect(BaseRect source)
            : base((BaseObject)source)
        {
            // The corners are cloned so that moving the copy cannot shift the source's corners
            // through shared Vector3 instances.
            this.p1 = (Vector3)source.p1.Clone();
            this.p2 = (Vector3)source.p2.Clone();
            this.p3 = (Vector3)source.p3.Clone();
            this.p4 = (Vector3)source.p4.Clone();
        }

        /// <summary>
        /// Deserialisierungskonstruktor
        /// </summary>
        protected BaseRect(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys "P1".."P4" must match those written in GetObjectData, or saved files cannot
            // be restored.
            this.p1 = (Vector3)info.GetValue("P1", typeof(Vector3));
            this.p2 = (Vector3)info.GetValue("P2", typeof(Vector3));
            this.p3 = (Vector3)info.GetValue("P3", typeof(Vector3));
            this.p4 = (Vector3)info.GetValue("P4", typeof(Vector3));
        }

        #endregion

        #region Members

        protected Vector3 p1;
        protected Vector3 p2;
        protected Vector3 p3;
        protected Vector3 p4;

        #endregion

        #region IMutable Members

        public override bool IsMutableBy(Modifications modification)
        {
            // Rotation about a single X, Y or Z axis is refused, while other modifications are
            // allowed.
            if (FlagSet.AnyFlagsSet(modification, Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Methode, die aufgerufen wird, wenn sich das äußere Program / die GUI geändert hat. Dabei können bestimmte Änderungen in den
        /// Daten des Objekts übernommen oder zurückgewiesen werden.
        /// </summary>
        /// <param name="eventArgs">Event-Daten </param>
        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
        }

        #endregion

        #region IMoveable Members

        /// <summary>
        /// Translatiert das Objekt
        /// </summary>
        /// <param name="translation">Die Translation.</param>
        /// <param name="createUndoEntry">Ein Boolean, das angibt, ob ein neues Undo-Objekt erzeugt werden soll</param>
        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            base.Move(translation, createUndoEntry);

            // Corners are translated in place after the base call; together these keep the corners
            // in step with the base transformation.
            this.p1.Translate(translation);
            this.p2.Translate(translation);
            this.p3.Translate(translation);
            this.p4.Translate(translation);
        }

        #endregion

        #region IRotateable Members

        /// <summary>
        /// Rotiert das Objekt.
        /// </summary>
        /// <param name="center">Der Roationsmittelpunkt.</param>
        /// <param name="axis">Die Achse, gegen die das Objekt gedreht werden soll.</param>
        /// <param name="angle">Der Winkel, um den das Objekt gedreht werden soll.</param>
        /// <param name="createUndoEntry">Ein Booelan, das angibt, ob ein neues UndoObjekt erzeugt werden soll</param>
        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
            base.Rotate(center, axis, angle, createUndoEntry);

            this.p1.Rotate(center, axis, angle);
            this.p2.Rotate(center, axis, angle);
            this.p3.Rotate(center, axis, angle);
            this.p4.Rotate(center, axis, angle);

            // If no Filled2DProperties is present, Props2D is null and this line throws.
            Filled2DProperties fill = Props2D;
            // The fill rotation is turned against the geometric angle so that the hatch keeps its
            // position relative to the rectangle.
            fill.FillProps.Rotation -= angle;
            // Only the incoming angle is tested, not the accumulated rotation. An angle of 7 rad
            // subtracts 7 and then a further 2π.
            if (angle > Math.PI * 2.0)
            {
                fill.FillProps.Rotation -= Math.PI * 2.0;
            }
            // The condition angle < 0.0 is already implied by angle < -2π, so only angles below
            // -2π take this branch.
            if (angle < 0.0 && angle < -Math.PI * 2.0)
            {
                fill.FillProps.Rotation += Math.PI * 2.0;
            }
        }

        #endregion

        #region ITransformable Members

        /// <summary>
        /// Transformiert das Objekt mit der gegebenen 4x4-Matrix.
        /// </summary>
        /// <param name="matrix">Die 4x4-Matrix, um die das Objekt transformiert wird</param>
        /// <param name="createUndoEntry">Ein Boolean, dass angibt, ob ein neues Undo-Objekt erzeugt werden soll</param>
        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
            base.Transform(matrix, createUndoEntry);

            this.p1.Transform(matrix);
            this.p2.Transform(matrix);
            this.p3.Transform(matrix);
            this.p4.Transform(matrix);
        }

        #endregion

        #region IReshapeable Members

        /// <summary>
        /// Verformt das Objekt anhand der neuen Geometrie.
        /// </summary>
        /// <param name="reshapeData">Die Daten der Verformung</param>
        /// <param name="createUndoEntry">Ein Boolean, das angibt, ob ein neues Undo-Objekt erzeugt werden soll</param>
        public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
        {
            base.Reshape(reshapeData, createUndoEntry);

            if (reshapeData != null && reshapeData.newGeo != null)
            {
                // Any geometry other than a Rect3 is ignored, and the corners stay where they are.
                Rect3 newRect = reshapeData.newGeo as Rect3;
                if (newRect != null)
                {
                    // The corners are mapped crosswise: p1 takes leftTop and p2 takes leftBottom.
                    // This order must stay consistent with GeometricData, which builds its Rect3
                    // from p2, p1, p4.
                    this.p1.CopyValuesFrom(newRect.leftTop);
                    this.p2.CopyValuesFrom(newRect.leftBottom);
                    this.p3.CopyValuesFrom(newRect.RightBottom);
                    this.p4.CopyValuesFrom(newRect.rightTop);
                    // The transformation origin is re-centred on the reshaped corners, as in the
                    // constructor.
                    this.transformation.Reset();
                    this.transformation.Move(GetCenterOfGravity());
                }
            }
        }

        /// <summary>
        /// Eine von <see cref="ReshapeModifications"/> abgeleitete Enumeration, die angibt, ob das Objekt, welches dieses Interface implementiert mit der aktuellen
        /// <see cref="IVectorReshapeStrategy"/> verformt werden kann.
        /// </summary>
        /// <param name="modification"></param>
        /// <returns></returns>
        public bool IsModifiableBy(ReshapeModifications modification)
        {
            // True only when the PointTranslation bit is set; other bits present alongside it do
            // not matter.
            if ((modification & ReshapeModifications.PointTranslation) == ReshapeModifications.PointTranslation)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Boolean, das angibt, ob das Objekt nach der Verformung neu berechnet werden soll, auch wenn es sich um ein 3D-Objekt handelt. Dies ist u.a.
        /// notwendig, wenn das Objekt Normaleninformationen besitzt, die bei einer Verformung ebenfalls aktualisiert werden sollen. Wenn dieser Parameter false ist
        /// wird das Objekt in der Verformung translatiert.
        /// </summary>
        /// <remarks>Bei 2D-Objekten ist dieser Parameter stets false</remarks>
        public bool AlwaysReshape3D
        {
            get { return false; }
        }

        /// <summary>
        /// Boolean, das angibt, ob es möglich ist das Objekt mit Hilfe einer numerischen Eingabe zu verformen.
        /// </summary>
        public bool AllowsNumericModifications
        {
            get { return true; }
        }

        /// <summary>
        /// Liefert die geometrischen Daten des Vektorobjekts.
        /// </summary>
        public IGeo3D GeometricData
        {
            // The Rect3 is built from three corners only, so p3 is assumed to complete a
            // parallelogram.
            get { return new Rect3(this.p2, this.p1, this.p4); }
        }

        /// <summary>
        /// Liefert die Ebene, auf der das Reshape stattfindet oder null, wenn das Vektorobjekt in 3D verformt wird.
        /// </summary>
        public Plane ReshapePlane
        {
            get { return null; }
        }

        /// <summary>
        /// Liefert zurück, ob dieses IReshapeable Interface numerische Eingaben unterstützt. Wenn dieses Interface die Simultaneous-Verformung unterstützt [siehe
        /// IReshapeable::AllowsNumericModifications], dann sollte diese Eigenschaft auf true gestellt werden.
        /// </summary>
        public bool IsReshapeableNumeric
        {
            get { return true; }
        }

        /// <summary>
        /// Bietet die Möglichkeit, die erlaubten Reshape-Views eines Objekts einzustellen. Dies ist in vielen Fällen nur als Lese-Eigenschaft sinnvoll. Bei z.B. einem Parameterveränderbaren
        /// Rechteck macht es Sinn wenn ein Rechteck in der Brandschutzverformung die Verformung über einen parametrischen Properties-Dialog erledigt.
        /// </summary>
        public AllowedReshapeViews AllowedViews
        {
            get { return AllowedReshapeViews.View2D; }
            // The setter has no effect; the allowed views are always View2D only.
            set { }
        }

        /// <summary>
        /// Boolean, das angibt, ob eine Verformung durch das Reshapeable Interface in einem Schritt ausgeführt wird, oder ob es mehrschrittig verläuft. Für den unmittelbaren
        /// Verformungsschritt wird dann das Interface IMutable verwendet.
        /// </summary>
        public bool ResizeAtOnce
        {
            get { return true; }
        }

        #endregion

        #region IToggleProvider Members

        /// <summary>
        /// Adds eight offsets from the center of gravity, covering each corner and each edge
        /// midpoint in the order p1, mid12, p2, mid23, p3, mid34, p4, mid41. Always returns true.
        /// </summary>
        public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
        {
            // Empfindliche Stellen Liften 
            Vector3 cg = GetCenterOfGravity();
            // Midpoints are computed on the current corners; the caller's list is appended to and
            // never cleared.
            Vector3 mid12 = this.p1.MidPoint(this.p2);
            Vector3 mid23 = this.p2.MidPoint(this.p3);
            Vector3 mid34 = this.p3.MidPoint(this.p4);
            Vector3 mid41 = this.p4.MidPoint(this.p1);

            toggleOffsets.Add(cg - this.p1);
            toggleOffsets.Add(cg - mid12);
            toggleOffsets.Add(cg - this.p2);

            toggleOffsets.Add(cg - mid23);
            toggleOffsets.Add(cg - this.p3);

            toggleOffsets.Add(cg - mid34);
            toggleOffsets.Add(cg - this.p4);

            toggleOffsets.Add(cg - mid41);


            return true;
        }

        public void TransformToggleOffset(Vector3 toggleOffset)
        {
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Serialisierungsmethode
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("P1", this.p1);
            info.AddValue("P2", this.p2);
            info.AddValue("P3", this.p3);
            info.AddValue("P4", this.p4);
        }

        #endregion

        #region IRotateTwoD Members

        /// <summary>
        /// Methode, die angibt, dass es sich um eine Rotation in die aktuell aktive View-Ebene handelt. Dies wird verwendet, wenn ggf. eine
        /// Winkelinformation irgendwo abgelegt ist, die ansonsten ohne Information der gegenwärtgen Rotationsebene einfach um dn Winkel verdreht wird, was zu falschen
        /// Ergebnissen führt. Durch diese Methode läßt sich auch eine Rotation um das Center of Gravity einfach mittels des Matrices-Objekts repräsentieren, was sonst
        /// (bei der Verwendung der anderen Rotationsmethode) nicht möglich wäre, da wir hier keine geeignet Ebene zur Verfügung hätten.
        /// </summary>
        /// <param name="center">Das Rotationszentrum</param>
        /// <param name="angle">Der Winkel um den rotiert wird</param>
        public void RotateInViewPlane(Vector3 center, double angle)
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Die 2D-Eigenschaften des Rechtecks
        /// </summary>
        [AssignablePropertyAttribute(typeof(ResourceHelper), "strProps2D", AssignablePropertyType.Main)]
        public virtual Filled2DProperties Props2D
        {
            // Looks the entry up by type. It returns null if none is present, and many callers
            // here dereference the result without a check.
            get { return this.objectProps.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties; }
        }

        [AssignablePropertyAttribute(typeof(ResourceHelper), "strRoundedProps", AssignablePropertyType.Main)]
        public BaseRectRoundedProperties RoundedProps
        {
            // Uses Properties, not objectProps, unlike Props2D.
            get { return this.Properties.GetTypedObject(typeof(BaseRectRoundedProperties)) as BaseRectRoundedProperties; }
        }

        /// <summary>
        /// Liefert den Winkel, den die Seite 1-2 in der Ebene des Rechtecks mit der positiven y-Achse bildet.
        /// </summary>
        public double Angle
        {
            // Angle der Seite 1-2, aber ersetze die Z-Koordinate dabei durch die Y-Koordinate. Damit bleiben wir in der
            // x-y-Ebene

            get
            {
                Vector3 dirVec12 = this.p2 - this.p1;
                // The plane normal picks the axis to drop, so the 3D edge p1→p2 is projected into
                // 2D. This needs p1, p2 and p3 to be non-collinear.
                Util.AxisType normalAxis = (new Plane(this.p1, this.p2, this.p3)).Normal.GetNormalAxis();
                // The quarter turn measures the angle from the y-axis instead of the x-axis. An
                // edge p1→p2 pointing along +y would give a 2D angle of π/2, and then π.
                return new Vector2(dirVec12, normalAxis).Angle + Math.PI / 2.0;
            }
        }

        public double Width
        {
            // Width is the length of edge p1-p4 and Height the length of edge p1-p2. OnAppliedData
            // relies on this same pairing.
            get { return this.p1.GetDistanceTo(this.p4); }
        }

        public double Height
        {
            get { return this.p1.GetDistanceTo(this.p2); }
        }

        #endregion

        #region private methods

        private Vector3 GetCenterOfGravity()
        {
            // The diagonals p1-p3 and p2-p4 cross at the center of a parallelogram. If they do not
            // intersect, as when the rectangle has collapsed, the midpoint of p1-p3 is used
            // instead.
            Line3 diagonal13 = new Line3(this.p1, this.p3);
            Line3 diagonal24 = new Line3(this.p2, this.p4);

            var intersect = diagonal13.Intersection(diagonal24);

            if (intersect.IsIntersecting)
            {
                return intersect.Intersection3;
            }

            return diagonal13.CreateCollinearPointEx(0.5);
        }


        #endregion

        #region static methods

        /// <summary>
        /// Erzeugt ein abgerundetes Rechteck auf Basis von Polyline3-Objekten
        /// </summary>
        /// <param name="roundProps">Die Eigenschaften, die die Abrundung definieren</param>
        /// <param name="points">Die Punkte die das Rechteck beschreibt. Vektorielle Darstellung: p2) linker obere Punkt ... p3) rechter unterer Punkt</param>
        /// <param name="createPolyIfNoRounding">Wenn kein Abrundungswert gegeben ist, der größer ist, als 0 kann true angegeben werden, so dass ein normales Rechteck (keine abgerundete Ecke) erzeugt wird</param>
        public static Poly3 CreateRoundedRect(Vector3 normal, BaseRectRoundedProperties props, Vector3List points, bool createPolyIfNoRounding = false)
        {
            // Returns null when rounding is off unless a plain polygon is explicitly requested.
            // The normal parameter is not used; the plane comes from the polygon itself.
            if (!props.RoundEdges && !createPolyIfNoRounding)
            {
                return null;
            }

            Vector3 p1 = points[0];
            Vector3 p2 = points[1];
            Vector3 p3 = points[2];
            Vector3 p4 = points[3];

            Poly3 result = new Poly3();
            result.Points.Add(p1);
            result.Points.Add(p2);
            result.Points.Add(p3);
            result.Points.Add(p4);
            result.Closed = true;

            // Zero radii on all corners are handled the same way as rounding being switched off.
            if (props.ArcSize.Sum() == 0.0 || !props.RoundEdges)
            {
                if (createPolyIfNoRounding)
                {
                    return result;
                }
                return null;
            }

            Line3 line12 = new Line3(p1, p2);
            Line3 line23 = new Line3(p2, p3);
            Line3 line34 = new Line3(p3, p4);
            Line3 line41 = new Line3(p4, p1);

            // Each corner radius is capped just below half of the shorter of its two adjacent
            // edges, so opposite arcs never overlap. For a 4×2 rectangle, every radius is limited
            // to about 1 − 1e-5. This writes the clamped value back into the caller's props.
            CheckMaximalValues(0, line12.Length > line41.Length ? line41.Length / 2.0 : line12.Length / 2.0, props);
            CheckMaximalValues(1, line23.Length > line12.Length ? line12.Length / 2.0 : line23.Length / 2.0, props);
            CheckMaximalValues(2, line34.Length > line23.Length ? line23.Length / 2.0 : line34.Length / 2.0, props);
            CheckMaximalValues(3, line41.Length > line34.Length ? line34.Length / 2.0 : line41.Length / 2.0, props);

            // Every edge is trimmed by the radii at both of its ends. The endpoints that remain
            // are the tangent points of the arcs.
            line12.Extend(-props.ArcSize[0], -props.ArcSize[1]);
            line23.Extend(-props.ArcSize[1], -props.ArcSize[2]);
            line34.Extend(-props.ArcSize[2], -props.ArcSize[3]);
            line41.Extend(-props.ArcSize[3], -props.ArcSize[0]);

            // The plane normal is taken before the points are cleared, because the plane comes
            // from the corner points.
            Vector3 planeNormal = result.GetPolygonPlane().Normal;
            result.Points.Clear();
            double rad = props.ArcSize[0];
            // Radii of 1e-5 or less draw a sharp corner. The clamp guarantees this for any edge
            // shorter than about 2e-5.
            if (rad > 0.00001)
            {
                // Projecting the next edge's start point onto a line through the previous edge's
                // end gives the arc center for this corner.
                Arc3 a12 = new Arc3(new Line3(line41.p2, line12.GetDirection().Normalized(), 2.0).PerpendicularPoint(line12.p1), rad, rad, line41.p2, line12.p1, planeNormal);
                Poly3 cornerPoly = a12.Discretize(false, props.SegmentsCount, true);
                result.Points.AddRange(cornerPoly.Points);
            }
            else
            {
                result.Points.Add(p1);
            }
            rad = props.ArcSize[1];
            if (rad > 0.00001)
            {
                Arc3 a23 = new Arc3(new Line3(line12.p2, line23.GetDirection().Normalized(), 2.0).PerpendicularPoint(line23.p1), rad, rad, line12.p2, line23.p1, planeNormal);
                Poly3 cornerPoly = a23.Discretize(false, props.SegmentsCount, true);
                result.Points.AddRange(cornerPoly.Points);
            }
            else
            {
                result.Points.Add(p2);
            }
            rad = props.ArcSize[2];
            if (rad > 0.00001)
            {
                Arc3 a34 = new Arc3(new Line3(line23.p2, line34.GetDirection().Normalized(), 2.0).PerpendicularPoint(line34.p1), rad, rad, line23.p2, line34.p1, planeNormal);
                Poly3 cornerPoly = a34.Discretize(false, props.SegmentsCount, true);
                result.Points.AddRange(cornerPoly.Points);
            }
            else
            {
                result.Points.Add(p3);
            }
            rad = props.ArcSize[3];
            if (rad > 0.00001)
            {
                Arc3 a41 = new Arc3(new Line3(line34.p2, line41.GetDirection().Normalized(), 2.0).PerpendicularPoint(line41.p1), rad, rad, line34.p2, line41.p1, planeNormal);
                Poly3 cornerPoly = a41.Discretize(false, props.SegmentsCount, true);
                result.Points.AddRange(cornerPoly.Points);
            }
            else
            {
                result.Points.Add(p4);
            }

            // Adjacent arcs can share their tangent points, and collinear points add nothing, so
            // both are removed.
            result.RemoveDuplicates();
            result.RemoveUnnecessaryPoints();
            return result;
        }

        private static void CheckMaximalValues(int index, double max, BaseRectRoundedProperties props)
        {
            // The 1e-5 margin keeps a radius strictly under the limit, leaving a trimmed edge with
            // a length just above zero.
            if (props.ArcSize[index] > max - 0.00001)
            {
                props.ArcSize[index] = max - 0.00001;
            }
        }

        public Poly3 CreateRoundedRect()
        {
            if (this.RoundedProps == null)
            {
                return null;
            }

            // Always uses +Z, unlike Insert2DRep, which passes the view axis. The normal is
            // ignored either way.
            Vector3 normal = Vector3.unitZ;
            BaseRectRoundedProperties props = this.RoundedProps;
            Vector3List points = new Vector3List();
            points.Add(this.p1);
            points.Add(this.p2);
            points.Add(this.p3);
            points.Add(this.p4);
            return BaseRect.CreateRoundedRect(normal, props, points);
        }

        #endregion

        #region IGrapics2DElement Members

        public override void Insert2DRep(ViewMan2D viewMan)
        {
            // Objects that are not view-specific are drawn only in the top view.
            if (this.IsViewSpecific == false && !(viewMan is ViewManTopView))
            {
                return;
            }

            ViewManSection vs = viewMan as ViewManSection;
            Filled2DProperties fillProps = this.Props2D;
            if (fillProps == null)
            {
                return;
            }

            Cad.CyGUI.Drawing.LineProperties lineProp = fillProps.LineProps;
            HatchFillProperties hatchProps = fillProps.FillProps;
            // CreateCustomDrawProps may replace the line and hatch properties through ref; the
            // originals stay in Props2D.
            CreateCustomDrawProps(ref lineProp, ref hatchProps);

            // Testen, ob abgerundete Ecken gezeichnet werden sollen.
            Poly3 spRect = null;

            BaseRectRoundedProperties arcProps = this.Properties.GetTypedObject(typeof(BaseRectRoundedProperties)) as BaseRectRoundedProperties;
            if (arcProps != null)
            {
                Vector3 norm = viewMan.Transform.ZAxis;
                // Passing false means spRect is null when rounding is disabled or all radii are
                // zero. In that case the plain rectangle path is drawn.
                spRect = CreateRoundedRect(norm, arcProps, new Vector3List(this.p1, this.p2, this.p3, this.p4), false);
            }
            // Section views use the no-clip insert variants; all other views use the regular ones.
            if (vs != null)
            {
                if (spRect != null)
                {
                    vs.InsertPoly3NoClip(this, spRect, lineProp, hatchProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
                }
                else
                {
                    vs.InsertRectNoClip(this, this.p1, this.p2, this.p3, this.p4, lineProp, hatchProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
                }
            }
            else
            {
                if (spRect != null)
                {
                    viewMan.InsertPoly3(this, spRect, lineProp, hatchProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
                }
                else
                {
                    viewMan.InsertRect(this, this.p1, this.p2, this.p3, this.p4, lineProp, hatchProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
                }
            }
        }

        #endregion

        #region IGraphics3DElement Members

        public override void Insert3DRep(ViewMan3D viewMan)
        {
        }

        #endregion

        #region IAggregatable Members

        public override Poly2 GetPoly2D(ViewMan2D viewMan)
        {
            // A null viewMan is treated as the top view. In that case the outline is the four
            // corners with Z dropped.
            if (viewMan == null || viewMan is ViewManTopView)
            {
                var rect = new Poly2();
                rect.Points.Add(new Vector2(this.p1));
                rect.Points.Add(new Vector2(this.p2));
                rect.Points.Add(new Vector2(this.p3));
                rect.Points.Add(new Vector2(this.p4));
                rect.Closed = true;
                return rect;
            }

            return base.GetPoly2D(viewMan);
        }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            // A new Guid is assigned so that the copy is a distinct document object. CloneUndo
            // keeps the Guid so an undo can restore the same identity.
            return new BaseRect(this) { objectGuid = Guid.NewGuid() };
        }

        public override object CloneUndo()
        {
            return new BaseRect(this);
        }
        #endregion

        #region Property Information

        public override string GetTypeName(TypeNameCase nameCase)
        {
            switch (nameCase)
            {
                case TypeNameCase.Singular:
                    return ResourceHelper.GetString("strRectSingular");
                case TypeNameCase.Plural:
                    return ResourceHelper.GetString("strRectPlural");
                case TypeNameCase.Genetive:
                    return ResourceHelper.GetString("strRectGenitive");
            }
            return base.GetTypeName(nameCase);
        }

        #endregion

        #region Data Editing

        public override System.Collections.IList GetDataFromObject(bool deepCopyDataObjects)
        {
            var datalist = base.GetDataFromObject(deepCopyDataObjects);
            var proplist = datalist as BasePropertiesCollList;

            // Width and Height are refreshed into the edit data before it is shown, so a dialog
            // displays the current size.
            if (proplist != null)
            {
                var fillProps = proplist.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties;
                if (fillProps != null)
                {
                    fillProps.Width = this.Width;
                    fillProps.Height = this.Height;
                }
            }

            return datalist;
        }

        protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
        {
            base.OnAppliedData(eventArgs);

            Filled2DProperties fp = this.Props2D;
            if (fp != null)
            {
                double curWidth = this.Width;
                double curHeight = this.Height;

                // A width at or near zero is ignored instead of collapsing the rectangle. Half the
                // change is applied to each side about the center: from 4 to 6, p3 and p4 move +1
                // along p1→p4, and p1 and p2 move −1.
                if (!Util.NearZero(fp.Width) && !Util.NearEqual(curWidth, fp.Width))
                {
                    double toStretch = fp.Width - curWidth;

                    Vector3 normWidth = this.p4 - this.p1;
                    normWidth.Normalize();

                    this.p4.Translate(normWidth * 0.5 * toStretch);
                    this.p3.Translate(normWidth * 0.5 * toStretch);

                    normWidth.Invert();

                    this.p2.Translate(normWidth * 0.5 * toStretch);
                    this.p1.Translate(normWidth * 0.5 * toStretch);
                }

                // The height step runs after the width step, so curHeight must still be valid;
                // moving along p1→p4 does not change the p1-p2 length. From 2 to 3, p2 and p3
                // shift +0.5 and p1 and p4 shift −0.5.
                if (!Util.NearZero(fp.Height) && !Util.NearEqual(curHeight, fp.Height))
                {
                    double toStretch = fp.Height - curHeight;

                    Vector3 normHeight = this.p2 - this.p1;
                    normHeight.Normalize();

                    this.p2.Translate(normHeight * 0.5 * toStretch);
                    this.p3.Translate(normHeight * 0.5 * toStretch);

                    normHeight.Invert();

                    this.p4.Translate(normHeight * 0.5 * toStretch);
                    this.p1.Translate(normHeight * 0.5 * toStretch);
                }
            }
        }

        #endregion

        public bool ShowNumericModifierControl
        {
            get;
            set;
        }

        public List<System.Windows.Forms.Control> NumericControls
        {
            get { return null; }
        }

        public void OnSizeChanged(object sender, EventArgs args)
        {
        }

        #region ISnapable

        public bool CheckValid(ISnapable otherSnabObject)
        {
            return true;
        }

        public SnapOptions SnapOptions
        {
            get { return SnapOptions.Snapable; }
        }

        public Vector3List RestrictedDirs
        {
            get { return null; }
        }

        public IGeo3D GetSnapGeo(ViewMan viewMan = null)
        {
            if (!(viewMan is ViewMan2D))
            {
                return null;
            }
            return new Poly3(this.GetPoly2D((ViewMan2D)viewMan));
        }
        public List<Type> IncludeSnapTypes
        {
            get { return null; }
        }

        #endregion

        #region Custom 2D-Drawing

        public override List<HatchFillProperties> OrigFillProps
        {
            get
            {
                return new List<HatchFillProperties> { this.Props2D.FillProps };
            }
        }

        public override Cad.CyGUI.Drawing.LineProperties OrigLineProps
        {
            get
            {
                return this.Props2D.LineProps;
            }
        }

        public override bool AllowDrawCustom
        {
            get { return true; }
        }

        #endregion

        public override void OnDeserializationFinished()
        {
            base.OnDeserializationFinished();

            // The exact type name is checked so that derived types do not receive rounded
            // properties. Older saved rectangles without them get a copy of the application
            // default, or a fresh set when no default exists.
            if (this.RoundedProps == null && this.GetType().Name.Equals("BaseRect", StringComparison.Ordinal))
            {
                BaseRectRoundedProperties found = Application.BaseProps.FindBasePropertiesList(typeof(BaseRect), 0).GetTypedObject(typeof(BaseRectRoundedProperties)) as BaseRectRoundedProperties;
                if (found != null)
                {
                    this.objectProps.Add(new BaseRectRoundedProperties(found));
                }
                else
                {
                    this.objectProps.Add(new BaseRectRoundedProperties(typeof(BaseRect), 0));
                }
            }
        }
    }
}
