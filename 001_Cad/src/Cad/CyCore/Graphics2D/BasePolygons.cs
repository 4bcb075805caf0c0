/*
 * Two serializable 2D drawing objects built on BaseObject: BasePoly holds one Poly3 and BasePolyEx
 * holds a Poly3Ex whose first contour supplies the centre, size and angle. Move, Rotate, Transform
 * and Reshape run the base implementation first and then apply the same change to the stored
 * geometry, so the transformation and the points change together. A Filled2DProperties entry in
 * objectProps carries line and hatch styling plus the current width and height. GetDataFromObject
 * refreshes that size before editing, and OnAppliedData rescales the geometry when the edited size
 * differs. BasePoly also supplies context tasks, reshape rules, snapping and splitting into line
 * segments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Xml.Serialization;

using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyGUI.Drawing;
using Cad.CyGUI.Base;
using Cad.CyCore.V2D;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Hatchures;
using Cad.CyCore.UndoRedo;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyCore.Collections;
using Cad.CyCore.Resources;
using Cad.MiveTro.Graphics2D;

namespace Cad.CyCore.Graphics2D
{
    #region BasePoly

    #region Class BasePoly

    /// <summary>
    /// Polygon drawing object for 2D views: geometry lives in poly, and styling and the editable
    /// size live in the Filled2DProperties entry returned by Props2D.
    /// </summary>
    [Serializable(),ClassVersionAttribute(1)]
	public class BasePoly : BaseObject, ICustomTaskProvider, IGrapics2DElement, IToggleOffsetProvider,
                            IReshapeable, ISnapable, ICustom2DRepProvider
    {
        /// <summary>
        /// Geometry in world coordinates. Width, Height, Angle, Polygon, drawing, snapping and
        /// serialization all read this field, and Reshape writes into it rather than replacing it.
        /// </summary>
        protected Poly3 poly;

        #region Constructor, Clone

        /// <summary>
        /// cloneGeo and cloneProps choose between storing copies and storing the caller's own
        /// instances; without cloning, later edits through this object also change the caller's
        /// Poly3 or properties.
        /// </summary>
        public BasePoly(Document doc, bool viewSpecific, Poly3 poly, Filled2DProperties properties, bool cloneGeo, bool cloneProps)
			: base(doc)
		{
			ObjectVersion   = 1;
            // poly must be assigned before the property setup below, because Width and Height read
            // poly.FlatWidth and poly.FlatHeight.
            this.poly       = cloneGeo ? (Poly3)poly.Clone() : poly;
            // Set transformation's origin to the polygon's center.
            transformation.Move(poly.GetCenter());

			Filled2DProperties fillProp = cloneProps ? (Filled2DProperties)properties.Clone() : properties;
			// Seeding the properties with the current size makes them match the geometry, so
			// OnAppliedData finds no difference until Width or Height is edited.
			fillProp.Width  = this.Width;
			fillProp.Height = this.Height;
			// Set properties.
			objectProps.Add(fillProp);

			// A view-specific polygon is drawn in any 2D view; otherwise Insert2DRep draws it only
			// in the top view.
			this.objectViewSpecific	= viewSpecific;
		}

		/// <summary>
		/// The copy gets its own Poly3 from Clone instead of sharing the source's instance, so
		/// changing one object's points leaves the other unchanged.
		/// </summary>
		public BasePoly(BasePoly source)
			: base(source)
		{
            this.poly = (Poly3)source.poly.Clone();
		}

		#region Serialization

		/// <summary>
		/// Reads the geometry under the key "Poly", which must match the key written in
		/// GetObjectData.
		/// </summary>
		protected BasePoly(SerializationInfo info, StreamingContext context)
			: base(info, context) 
		{
            poly = (Poly3)info.GetValue("Poly", typeof(Poly3));
        }

        #endregion

        #endregion

        #region Geometry manipulation

        /// <summary>
        /// Left empty: a modification notice causes no recalculation here.
        /// </summary>
        public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
		}

        // Move. 
        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            // The base call runs first and the points are shifted by the same vector, keeping the
            // transformation origin and the geometry in step.
            base.Move(translation, createUndoEntry);
            poly.Translate(translation);
        }

        // Rotate
        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
            base.Rotate(center, axis, angle, createUndoEntry);

            // Example: with a fill rotation of 0, rotating the element by 0.5 rad leaves the fill
            // rotation at -0.5 rad.
            poly.Rotate(center, axis, angle);

            // The hatch rotation is turned against the element's rotation.
            // Uses absolute rotation angle (does not like a rotated coordinate system).
            Props2D.FillProps.Rotation -= angle;
        }

        // Transform.
        // Applies a transformation matrix to the entity.
        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
            // The same matrix goes to the base object and to the points; no fill property is
            // adjusted here, unlike in Rotate.
            base.Transform(matrix, createUndoEntry);

            poly.Transform(matrix);
        }

        #region Reshape

        // Reshapes the object by the modified geometry.
        public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
        {
            // Only new geometry that is a Poly3 is taken over; a null reshapeData, a null newGeo
            // or another geometry type changes nothing beyond the base call.
            base.Reshape(reshapeData, createUndoEntry);

            if (reshapeData!=null && reshapeData.newGeo!=null)
            {
                Poly3 pNew = reshapeData.newGeo as Poly3;
                if (pNew!=null)
                {
                    // Values are copied into the existing Poly3, so any reference obtained earlier
                    // through Polygon sees the new shape.
                    this.poly.CopyValuesFrom(pNew);
                }
            }
        }

        #endregion
        
        #endregion

        #region Modifications

        /// <summary>
        /// Any rotation flag (X, Y or Z) rules the modification out, even when it is combined with
        /// other flags; every other modification is accepted.
        /// </summary>
        public override bool IsMutableBy(Modifications modification)
		{
			if (modification.AnyFlagsSet(Modifications.RotateX|Modifications.RotateY|Modifications.RotateZ)) 
            { 
                return false; 
            }

			return true;
		}

        #endregion

		#region Representation

		/// <summary>
		/// A non-view-specific polygon is drawn only in a top view; a view-specific one is drawn in
		/// whatever 2D view manager asks.
		/// </summary>
		public override void Insert2DRep(ViewMan2D viewMan)
		{
			if (this.IsViewSpecific == false &&
				(viewMan is ViewManTopView) == false)
            { 
                return; 
            }

            Filled2DProperties properties = Props2D ?? null;
            if (properties==null) { return; }

            LineProperties   lineDrawProps  = properties.LineProps;
            HatchFillProperties  fillDrawProps  = properties.FillProps;
            // The line and fill property references are passed by ref, so CreateCustomDrawProps
            // can swap in other draw properties before insertion without changing the stored
            // Props2D.
            CreateCustomDrawProps(ref lineDrawProps, ref fillDrawProps);

            ViewManSection vmSec = viewMan as ViewManSection;
            // Section views take the NoClip insertion call; all other 2D view managers use
            // InsertPoly3. Both get the same Visible, Selectable and Snapable flags.
            if (vmSec != null)
                vmSec.InsertPoly3NoClip(this, poly, lineDrawProps, fillDrawProps, 
                    (V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable));
            else
                viewMan.InsertPoly3(this, poly, lineDrawProps, fillDrawProps, 
                    (V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable));
        }

        public override void Insert3DRep(ViewMan3D viewMan)
		{
		}

        #endregion

        #region Geometry info

        // Returns the 2D polygons that defines the object (flat).
        // This may be a very helpfull information if distances from or to the object has to be calculated.
        public override Poly2 GetPoly2D(ViewMan2D viewMan)
		{
			// A null view manager counts as the top view: the world-coordinate points are
			// flattened along Z.
			if (viewMan == null || (viewMan is ViewManTopView))
			{
                return new Poly2(poly, Util.AxisType.Z);
			}
            else if (viewMan is ViewManSection)
            {
                // In a section view the points are first converted into the view manager's
                // coordinates and then flattened along Z.
                return new Poly2(viewMan.WCtoViewManC(poly), Util.AxisType.Z);
            }

            // Any other view manager falls back to the base implementation.
            return base.GetPoly2D(viewMan);
        }

        public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
        {
            base.Mirror(center, axis, createUndoEntry);

            Matrix4 mirrMatrix = new Matrix4();
            mirrMatrix.InitMirrored(center, axis);

            // Besides the base call, only a hatch image changes here: it is flipped horizontally
            // when one is present.
            if (Props2D != null && Props2D.FillProps.Image != null)
            {
                Props2D.FillProps.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
        }

		#endregion

        #region Clone

        public override object Clone()
		{
            // Clone gives the copy a fresh Guid, whereas CloneUndo below keeps whatever Guid the
            // copy constructor leaves from the source.
            BasePoly obj = new BasePoly(this);
            // Has to be set independently. Otherwise Refenced clones won't work.
            obj.objectGuid = Guid.NewGuid();
			return obj;
		}

        public override object CloneUndo()
		{
            return new BasePoly(this);
		}

		#endregion

		#region AccessTo

        /// <summary>
        /// Singular, plural and genitive names come from resource strings; any other case is
        /// answered by the base class.
        /// </summary>
        public override string GetTypeName(TypeNameCase nameCase)
        {
            switch (nameCase)
            {
                default:
                    return base.GetTypeName(nameCase);

                case TypeNameCase.Singular:
                    return ResourceHelper.GetString("strPolySingular");

                case TypeNameCase.Plural:
                    return ResourceHelper.GetString("strPolyPlural");

                case TypeNameCase.Genitive:
                    return ResourceHelper.GetString("strPolyGenitive");
            }
        }

        /// <summary>
        /// The Filled2DProperties in the returned list has its Width and Height set from the
        /// geometry, so an editor starts from the real size that OnAppliedData later compares
        /// against.
        /// </summary>
        public override System.Collections.IList GetDataFromObject(bool deepCopyDataObjects)
        {
            System.Collections.IList dataList = base.GetDataFromObject(deepCopyDataObjects);

            BasePropertiesCollList basePropList = dataList as BasePropertiesCollList;
            if (basePropList != null)
            {
                Filled2DProperties propFilled2D = basePropList.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties;
                if (propFilled2D != null)
                {
                    propFilled2D.Width = this.Width;
                    propFilled2D.Height = this.Height;
                }
            }

            return dataList;
        }

        /// <summary>
        /// Rescales the geometry after edited data has been applied when the requested width or
        /// height differs from the current one.
        /// </summary>
        protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
        {
            base.OnAppliedData(eventArgs);

            Filled2DProperties fillProp = Props2D;

            if (fillProp != null)
            {
                double width  = this.Width;
                double height = this.Height;
                // A width or height that is near zero means "keep this axis", so only non-zero
                // values that differ from the geometry trigger scaling.
                if ((Util.NearZero(fillProp.Width) == false && Util.NearEqual(width, fillProp.Width) == false) ||
                    (Util.NearZero(fillProp.Height) == false && Util.NearEqual(height, fillProp.Height) == false))
                {
                    Vector3 center = poly.GetCenter();

                    // Example: current size 2 x 1 with edited Width 4 and Height 0 gives scaleX =
                    // 4/2 = 2 and scaleY = 1, so only X is stretched.
                    double scaleX = Util.NearZero(fillProp.Width) ? 1.0 : fillProp.Width/width;
                    double scaleY = Util.NearZero(fillProp.Height) ? 1.0 : fillProp.Height/height;

                    BView2D b2d = objectFoil as BView2D;
                    if (b2d != null)
                    {
                        // On a section-view foil the X and Y factors come from the edited Width
                        // weighted by the view-plane normal's y and x components, divided by the
                        // bounding box width and depth, and scaleY is applied to Z.
                        if (b2d.IsSectionView)
                        {
                            ViewMan2D vmSec = b2d.View.ViewMap.ViewMan as ViewMan2D;
                            if (vmSec != null)
                            {
                                BBox3 bbox = this.poly.GetBBox();
                                double scaleSecX = (fillProp.Width * Util.Abs(vmSec.ViewPlane.Normal.y)) / bbox.Width;
                                double scaleSecY = (fillProp.Width * Util.Abs(vmSec.ViewPlane.Normal.x)) / bbox.Depth;

                                poly.Scale(scaleSecX, scaleSecY, scaleY);
                            }
                        }
                        else
                            poly.Scale(scaleX, scaleY, 1.0);
                    }
                    else
                        poly.Scale(scaleX, scaleY, 1.0);

                    // Translating by the difference returns the centre to where it was before
                    // scaling, so the shape grows or shrinks around that centre whatever origin
                    // Scale uses.
                    Vector3 newCenter = poly.GetCenter();
                    poly.Translate(center-newCenter);
                    // The transformation origin follows the polygon centre, the same convention
                    // the constructor sets up.
                    transformation.MoveTo(poly.GetCenter());
                }
            }
        }

        #endregion

        #region Tasks

        /// <summary>
        /// Offers the context menu tasks. A null list throws; tasks are added only when the active
        /// view manager is 2D, and the return value tells whether any were added.
        /// </summary>
        public virtual bool AddCustomTasks(CustomTaskList customTasks)
        {
            if (customTasks == null) { throw new BaseArgumentNullException("customTasks"); }

			ViewMan viewMan = Application.ActiveViewMan;
			if (viewMan!=null && viewMan is ViewMan2D)
			{
				customTasks.Add(new CustomTask(ResourceHelper.GetString("mnuAdjustScaling"),
                    new EventHandler(OnToolAdjustScaling), Shortcut.None));

                string txt = string.Format("{0} {1}...", GetTypeName(TypeNameCase.Singular), ResourceHelper.GetString("strSeparateToLineSegments"));
                customTasks.Add(new CustomTask(txt, new EventHandler(OnSeparateIntoLineSegments), Shortcut.None));

                // Saving as a profile is offered only for closed polygons.
                if (poly.Closed)
                    customTasks.Add(new CustomTask(ResourceHelper.GetString("mnuSaveSelectionAsProfile"),
                        new EventHandler(OnToolSaveAsProfile), Shortcut.None));

				return true;
			}

			return false;
        }

        private void OnToolAdjustScaling(object sender, EventArgs e)
		{
			// Scaling is handed to an interactive tool pushed onto the document's tool stack; this
			// object does no scaling here.
			ToolScaleGraphics2D tool = new ToolScaleGraphics2D(this, ResourceHelper.GetString("mnuAdjustScaling"));
			objectDocument.ToolStack.Push(tool, true);
		}

        /// <summary>
        /// Replaces the polygon with one BaseLine per edge, using the same line properties and
        /// view-specific flag.
        /// </summary>
        private void OnSeparateIntoLineSegments(object sender, EventArgs e)
        {
            ViewMan2D viewMan = Application.ActiveViewMan as ViewMan2D;
            IViewMap viewMap = Application.ActiveViewMap;
            if (viewMan == null || viewMap == null) { return; }

            Document doc = objectDocument;
            if (doc == null) { return; }

            string typeName = String.Format("{0} {1}",
                    this.GetTypeName(TypeNameCase.Singular), ResourceHelper.GetString("strSeparateToLineSegments"));

            // The undo entry stays open while the lines are inserted, so the insertion is recorded
            // as one step named after the task.
            doc.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, typeName);

            bool isSectionView = viewMan is ViewManSection;
            Line3List lines = this.poly.GetEdges();
            BaseObjectCollList newObjects = new BaseObjectCollList(lines.Count);
            foreach (Line3 l in lines)
            {
                try
                {
                    // Edges whose endpoints nearly coincide are skipped, so zero-length lines are
                    // never created.
                    if (l.p1.NearEqual(l.p2))
                        continue;

                    // Each line is created in the active view manager's document and is marked as
                    // a section object when the active view is a section view.
                    BaseLine newLine = new BaseLine(viewMan.ViewManDoc, isSectionView, l.p1, l.p2, new Line2DProperties(typeof(BaseLine), 0, Props2D.LineProps), false);
                    // The line's transformation origin goes to the edge midpoint, matching the
                    // centre-origin convention of the polygon.
                    newLine.Transformation.MoveTo(l.p1.MidPoint(l.p2));
                    newLine.IsViewSpecific = this.IsViewSpecific;

                    newObjects.Add(newLine);
                }
                catch (Exception ex)
                {
                    // A failing edge is logged and skipped, so the remaining edges are still
                    // converted.
                    Logging.Log(this, ex);
                }
            }

            if (newObjects.Count > 0)
            {
                try
                {
                    // A view-specific polygon's lines go only into the active view map; otherwise
                    // they are inserted into the polygon's own foil.
                    if (this.IsViewSpecific)
                    { doc.InsertExclusively(newObjects, viewMap, Document.UndoMode.CreateItem, true); }
                    else
                    { doc.Insert(newObjects, objectFoil, Document.UndoMode.CreateItem, true); }
                }
                catch (Exception ex)
                {
                    // If insertion fails, the entry is closed and the method returns early, so the
                    // polygon stays in the document.
                    Logging.Log(this, ex);
                    doc.DocUndoManager.CloseEntry();
                    return;
                }
            }

            // The polygon is removed after the undo entry is closed, also when no segment was
            // created.
            doc.DocUndoManager.CloseEntry();

            // Remove this object (polygon).
            doc.Remove(this);
        }

        private void OnToolSaveAsProfile(object sender, EventArgs e)
        {
            ViewMan2D viewMan = Application.ActiveViewMan as ViewMan2D;
            if (viewMan == null) { return; }

            // Saving needs an active 2D view manager; without one nothing happens.
            viewMan.SavePolygonAsProfile(this, poly);
        }

        #endregion

        #region IReshapable

        /// <summary>
        /// Resize is always refused. For an open polygon, a modification exactly equal to
        /// EdgeTranslation is refused as well; combinations of flags pass that second check.
        /// </summary>
        public virtual bool IsModifiableBy(ReshapeModifications modification)
        {
            if (modification.AnyFlagsSet(ReshapeModifications.Resize))
            { return false; }
            // Can only move node if polygon is open.
            if (poly.Closed == false && modification == ReshapeModifications.EdgeTranslation)
            { return false; }

            return true;
        }

        #endregion

        #region IProviders implementation

        public bool AlwaysReshape3D
        {
            get { return false; }
        }

        public virtual bool AllowsNumericModifications
        {
            get { return true; }
        }

        /// <summary>
        /// Returns a new Poly3 instance built from Polygon rather than the stored field itself.
        /// </summary>
        public virtual IGeo3D GeometricData
        {
            get { return new Poly3(Polygon); }
        }

        public virtual Plane ReshapePlane
        {
            get
            {
                // Fewer than three points cannot define a plane, so null is returned.
                if (poly.PointCount < 3) 
                {
                    return null; 
                }
                return poly.GetPolygonPlane();
            }
        }

        public virtual bool IsReshapeableNumeric
        {
            get { return true; }
        }

        public virtual AllowedReshapeViews AllowedViews
        {
            get { return AllowedReshapeViews.View2D; }
            // The setter ignores its value; reshaping stays limited to 2D views.
            set { }
        }

        #endregion

        #region IResize

        /// <summary>
        /// Always true for this type.
        /// </summary>
        public bool ResizeAtOnce
        {
            get { return true; }
        }

        #endregion

        #region IToggleOffsetProvider

        // Called prior to toggling a transformation between bottom left point and center.
        public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
        {
            // Adds one offset per point, in point order, each pointing from the point to the
            // centre; the result is always true.
            Vector3 center = poly.GetCenter();

            foreach (Vector3 point in poly.Points)
            {
                toggleOffsets.Add((center-point));
            }

            return true;
        }

        public void TransformToggleOffset(Vector3 toggleOffset)
        { }

        #endregion

        #region ISerializable Members

		/// <summary>
		/// Writes the geometry under the key "Poly" after the base data, matching the serialization
		/// constructor.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			info.AddValue("Poly", poly);
        }
        #endregion

        #region View plane rotation

        /// <summary>
        /// Left empty: rotation within the view plane has no effect on this object.
        /// </summary>
        public void RotateInViewPlane(Vector3 center, double angle)
        { }

        #endregion

        #region AssignableProperties

        /// <summary>
        /// Finds the Filled2DProperties entry among the object properties; the result is null when
        /// there is no entry of that type.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strProps2D")]
        public Filled2DProperties Props2D
        {
            get { return objectProps.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties; }
        }

        #endregion

        #region Public state

        public Poly3 Polygon
        {
            get { return poly; }
        }

        /// <summary>
        /// Width, Height and Angle are read from the Poly3's flat measures on every call and are
        /// never cached.
        /// </summary>
        public double Width
        {
            get { return poly.FlatWidth; }
        }

        public double Height
        {
            get { return poly.FlatHeight; }
        }

        public double Angle
        {
            get { return poly.FlatAngle; }
        }

        #endregion

        #region ISnapable Members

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

        /// <summary>
        /// Snapping uses the axis-aligned bounding rectangle of the 2D outline, not its vertices. A
        /// null or non-2D view manager yields null.
        /// </summary>
        public IGeo3D GetSnapGeo(ViewMan viewMan = null)
        {
            if (!(viewMan is ViewMan2D))
                return null;

            return new Poly3(new Poly2(this.GetPoly2D((ViewMan2D)viewMan)).GetBBox().CreatePolygon());
        }

        public List<System.Type> IncludeSnapTypes
        {
            get { return null; }
        }

        #endregion

        /// <summary>
        /// A new one-element list holding the current fill properties; Props2D has to be present
        /// here.
        /// </summary>
        public override List<HatchFillProperties> OrigFillProps
        {
            get
            {
                List<HatchFillProperties> list = new List<HatchFillProperties>();
                list.Add(this.Props2D.FillProps);
                return list;
            }
        }

        /// <summary>
        /// Like OrigFillProps, this reads Props2D directly and needs it to be present.
        /// </summary>
        public override LineProperties OrigLineProps
        {
            get { return this.Props2D.LineProps; }
        }

        public override bool AllowDrawCustom
        {
            get { return true; }
        }
    }

    #endregion

    #endregion BasePoly

    #region BasePolyEx

    #region Class BasePolyEx

    /// <summary>
    /// Multi-contour polygon object for 2D views. Centre, width, height, angle and toggle offsets
    /// all come from Contours[0], so the geometry must have at least one contour.
    /// </summary>
    [Serializable(), ClassVersionAttribute(1)]
    public class BasePolyEx : BaseObject, IGrapics2DElement, IToggleOffsetProvider
    {
        /// <summary>
        /// Geometry in world coordinates. Transformations act on the whole Poly3Ex, while scaling
        /// in OnAppliedData goes through each contour.
        /// </summary>
        protected Poly3Ex poly;

        #region Constructor, Clone

        /// <summary>
        /// As in BasePoly, cloneGeo and cloneProps decide whether copies or the caller's instances
        /// are kept, and poly must be set before Width and Height are read.
        /// </summary>
        public BasePolyEx(Document doc, bool viewSpecific, Poly3Ex poly, Filled2DProperties properties, bool cloneGeo, bool cloneProps)
            : base(doc)
        {
            this.ObjectVersion = 1;
            this.poly = cloneGeo ? (Poly3Ex)poly.Clone() : poly;
            // Set transformation's origin to the polygon's center.
            transformation.Move(poly.Contours[0].GetCenter());

            Filled2DProperties fillProp = cloneProps ? (Filled2DProperties)properties.Clone() : properties;
            // The stored size is that of the first contour only.
            fillProp.Width = this.Width;
            fillProp.Height = this.Height;
            // Set properties.
            objectProps.Add(fillProp);

            this.objectViewSpecific = viewSpecific;
        }

        public BasePolyEx(BasePolyEx source)
            : base(source)
        {
            this.poly = (Poly3Ex)source.poly.Clone();
        }

        #region Serialization

        protected BasePolyEx(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            poly = (Poly3Ex)info.GetValue("Poly", typeof(Poly3Ex));
        }

        #endregion

        #endregion

        #region Geometry manipulation

        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
        }

        // Move. 
        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            base.Move(translation, createUndoEntry);
            poly.Translate(translation);
        }

        // Rotate
        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
            // The fill rotation is turned against the element's rotation, as in BasePoly.
            base.Rotate(center, axis, angle, createUndoEntry);

            poly.Rotate(center, axis, angle);

            Filled2DProperties filledProp = this.Props2D;
            filledProp.FillProps.Rotation -= angle;
            // When angle is beyond a full turn in either direction, the fill rotation gets another
            // full-turn correction; angles within one turn only subtract angle.
            if (angle > Util.TWO_PI)
                filledProp.FillProps.Rotation -= Util.TWO_PI;
            if (angle < 0.0 && angle < -Util.TWO_PI)
                filledProp.FillProps.Rotation += Util.TWO_PI;
        }

        // Transform.
        // Applies a transformation matrix to the entity.
        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
            base.Transform(matrix, createUndoEntry);

            poly.Transform(matrix);
        }

        #endregion

        #region Modifications

        public override bool IsMutableBy(Modifications modification)
        {
            if (modification.AnyFlagsSet(Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Representation

        /// <summary>
        /// Same visibility rule as BasePoly, but the stored line and fill properties are passed
        /// straight to the view manager with no CreateCustomDrawProps step.
        /// </summary>
        public override void Insert2DRep(ViewMan2D viewMan)
        {
            if (this.IsViewSpecific == false &&
                (viewMan is ViewManTopView) == false)
            {
                return;
            }

            Filled2DProperties properties = Props2D ?? null;
            if (properties == null) { return; }

            // Section views use the NoClip Poly3Ex insertion call; other 2D views use
            // InsertPoly3Ex with the same flags.
            ViewManSection vmSec = viewMan as ViewManSection;
            if (vmSec != null)
                vmSec.InsertPoly3ExNoClip(this, poly, properties.LineProps, properties.FillProps,
                    (V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable));
            else
                viewMan.InsertPoly3Ex(this, poly, properties.LineProps, properties.FillProps,
                    (V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable));
        }

        public override void Insert3DRep(ViewMan3D viewMan)
        {
        }

        #endregion

        #region Clone

        /// <summary>
        /// Clone gives the copy a fresh Guid; CloneUndo keeps what the copy constructor leaves.
        /// </summary>
        public override object Clone()
        {
            BasePolyEx obj = new BasePolyEx(this);
            // Has to be set independently. Otherwise Refenced clones won't work.
            obj.objectGuid = Guid.NewGuid();
            return obj;
        }

        public override object CloneUndo()
        {
            return new BasePolyEx(this);
        }

        #endregion

        #region AccessTo

        /// <summary>
        /// Resource names for the three cases; other cases go to the base class.
        /// </summary>
        public override string GetTypeName(TypeNameCase nameCase)
        {
            switch (nameCase)
            {
                default:
                    return base.GetTypeName(nameCase);

                case TypeNameCase.Singular:
                    return ResourceHelper.GetString("strPolyExSingular");

                case TypeNameCase.Plural:
                    return ResourceHelper.GetString("strPolyExPlural");

                case TypeNameCase.Genitive:
                    return ResourceHelper.GetString("strPolyExGenitive");
            }
        }

        /// <summary>
        /// Reports the first contour's width and height in the properties so the editor starts from
        /// the current size.
        /// </summary>
        public override System.Collections.IList GetDataFromObject(bool deepCopyDataObjects)
        {
            System.Collections.IList dataList = base.GetDataFromObject(deepCopyDataObjects);

            BasePropertiesCollList basePropList = dataList as BasePropertiesCollList;
            if (basePropList != null)
            {
                Filled2DProperties propFilled2D = basePropList.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties;
                if (propFilled2D != null)
                {
                    propFilled2D.Width = this.Width;
                    propFilled2D.Height = this.Height;
                }
            }

            return dataList;
        }

        /// <summary>
        /// Same size check and factor rules as in BasePoly: a near-zero edited value leaves that
        /// axis at factor 1.
        /// </summary>
        protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
        {
            base.OnAppliedData(eventArgs);

            Filled2DProperties fillProp = Props2D;
            if (fillProp != null)
            {
                double width = Width;
                double height = Height;
                if ((Util.NearZero(fillProp.Width) == false && Util.NearEqual(width, fillProp.Width) == false) ||
                    (Util.NearZero(fillProp.Height) == false && Util.NearEqual(height, fillProp.Height) == false))
                {
                    // Example: first contour 3 wide with edited Width 6 gives scaleX = 2, which is
                    // applied to every contour, holes included.
                    double scaleX = Util.NearZero(fillProp.Width) ? 1.0 : fillProp.Width / width;
                    double scaleY = Util.NearZero(fillProp.Height) ? 1.0 : fillProp.Height / height;
                    BView2D b2d = objectFoil as BView2D;
                    if (b2d != null)
                    {
                        // The section-view factors are computed from the bounding box of the whole
                        // Poly3Ex and then applied to each contour.
                        if (b2d.IsSectionView)
                        {
                            ViewMan2D vmSec = b2d.View.ViewMap.ViewMan as ViewMan2D;
                            if (vmSec != null)
                            {
                                BBox3 bbox = this.poly.GetBBox();
                                double scaleSecX = (fillProp.Width * Util.Abs(vmSec.ViewPlane.Normal.y)) / bbox.Width;
                                double scaleSecY = (fillProp.Width * Util.Abs(vmSec.ViewPlane.Normal.x)) / bbox.Depth;
                                foreach (Poly3 polySc in poly.Contours)
                                {
                                    polySc.Scale(scaleSecX, scaleSecY, scaleY);
                                }
                            }
                        }
                        else
                        {
                            foreach (Poly3 polySc in poly.Contours)
                            {
                                polySc.Scale(scaleX, scaleY, 1.0);
                            }
                        }
                    }
                    else
                    {
                        foreach (Poly3 polySc in poly.Contours)
                        {
                            polySc.Scale(scaleX, scaleY, 1.0);
                        }
                    }
                    // No translation back to the old centre is done here; only the transformation
                    // origin moves to the first contour's new centre.
                    transformation.MoveTo(this.poly.Contours[0].GetCenter());

                }
            }
        }

        #endregion

        #region IToggleOffsetProvider

        // Called prior to toggling a transformation between bottom left point and center.
        public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
        {
            // The centre comes from the first contour only, the same one that defines the object's
            // size.
            Vector3 center = poly.Contours[0].GetCenter();

            //Brauche nur die Punkte des äußeren Konturrings:
            foreach (Vector3 point in poly.Contours[0].Points)
            {
                toggleOffsets.Add((center - point));
            }

            return true;
        }

        public void TransformToggleOffset(Vector3 toggleOffset)
        { }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Writes the geometry under the key "Poly", the key the serialization constructor reads.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Poly", poly);
        }
        #endregion

        #region View plane rotation

        /// <summary>
        /// Left empty: rotation within the view plane has no effect on this object.
        /// </summary>
        public void RotateInViewPlane(Vector3 center, double angle)
        { }

        #endregion

        #region AssignableProperties

        [AssignableProperty(typeof(ResourceHelper), "strProps2D")]
        public Filled2DProperties Props2D
        {
            // Null when no Filled2DProperties entry exists; Rotate and Insert2DRep depend on it.
            get { return objectProps.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties; }
        }

        #endregion

        #region Public state

        public Poly3Ex Polygon
        {
            get { return this.poly; }
        }

        /// <summary>
        /// Width, Height and Angle describe Contours[0] alone and ignore any other contours.
        /// </summary>
        public double Width
        {
            get { return this.poly.Contours[0].FlatWidth; }
        }

        public double Height
        {
            get { return this.poly.Contours[0].FlatHeight; }
        }

        public double Angle
        {
            get { return this.poly.Contours[0].FlatAngle; }
        }

        #endregion
    }

    #endregion

    #endregion
}
