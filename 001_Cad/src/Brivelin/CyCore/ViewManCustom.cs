/*
 * Provides a standalone 2D view manager that can be narrowed to one referenced object and filled
 * with copies of what another 2D view draws. Assigning ReferencedObject turns on base-object mode
 * and resets the view visibilities. While that mode is on and an object is set, IsObjectVisible
 * and GetSelectableFoils admit only that object's foil and runtime type. Serialization stores the
 * flags and the referenced object's Guid, and OnDeserializationFinished turns that Guid back into
 * an object through the document. InitializeFromView passes a 2D source view to FillFromViewMan2D,
 * which turns each visible drawn primitive into a new document object inserted without undo.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using Brivelin.CyUtil;
using Brivelin.CyGUI;
using Brivelin.CyGUI.Base;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyMath.Collections;
using Brivelin.CyCore.Graphics2D;
using Brivelin.CyCore.Text;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.V2D;


namespace Brivelin.CyCore
{
	/// <summary>
	/// View manager for a simple 2d window without a document dependency
	/// </summary>
	[Serializable]
	public class ViewManCustom : ViewMan2D
	{
        #region Members

        /// <summary>
        /// Bit flags; only the BaseObjectView bit is read or written here, through
        /// IsBaseObjectView.
        /// </summary>
        private CustomViewManFlags m_ViewManFlags;

        /// <summary>
        /// Live reference used for visibility and foil selection; after deserialization it is
        /// resolved from m_ReferencedObjectGuid.
        /// </summary>
        private BaseObject m_ReferencedObject;
        /// <summary>
        /// Set only by the deserialization constructor and read in OnDeserializationFinished; the
        /// other constructors leave it at its default.
        /// </summary>
        private readonly Guid m_ReferencedObjectGuid;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewManCustom"/> class.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="viewTrans"></param>
        public ViewManCustom(Document doc, Matrix4 viewTrans)
            : base(doc, viewTrans)
        {
        }

        /// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="source"></param>
        public ViewManCustom(ViewManCustom source)
            : base(source)
		{
			// The copy shares the same referenced object instance rather than a copy of it.
			m_ViewManFlags = source.m_ViewManFlags;
            m_ReferencedObject = source.m_ReferencedObject;
		}


		/// <summary>
		/// This constructor supports the <see cref="ISerializable"/> interface and is called upon deserialization.
		/// </summary>
		/// <param name="info">Contains the serialized data</param>
		/// <param name="context">Contains source and destination of the serialized stream</param>
		protected ViewManCustom(
			SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Read as an Int32 under the same key GetObjectData writes, then cast back to the
			// flags enum.
			m_ViewManFlags = (CustomViewManFlags)info.GetInt32("ViewManFlags");
            // Only the Guid is available at this point; the object itself is looked up once the
            // whole document has been deserialized.
            m_ReferencedObjectGuid = (Guid)info.GetValue("ReferencedObject", typeof(Guid));
		}
		#endregion

		#region Methods IView

        /// <summary>
        /// Gets value that indicates if this <see cref="ViewMan2D"/> prefers view-specific object insertion and property settings.
        /// </summary>
        public override bool PrefersViewSpecific
        {
            // Always true, whatever the flags or referenced object.
            get { return true; }
        }

        /// <summary>
        /// Returns true if the base object should be visualized.
        /// This function is overwritten so that always the foil of <see cref="ReferencedObject"/> is visible.
        /// </summary>
        /// <param name="baseObject"></param>
        /// <returns></returns>
        public override bool IsObjectVisible(BaseObject baseObject)
        {
            // Outside base-object mode, or without a referenced object, the base visibility check
            // applies.
            if (this.IsBaseObjectView && m_ReferencedObject != null)
            {
                // The referenced object's own foil passes on to the base check even when its type
                // differs from the referenced object's type.
                if (baseObject is BFoil && baseObject == m_ReferencedObject.Foil)
                {
                    return base.IsObjectVisible(baseObject);
                }
                else if (baseObject.GetType().Equals(m_ReferencedObject.GetType()))
                {
                    // GetType().Equals needs the exact runtime type, so derived or base types of
                    // the referenced object are hidden; baseObject must be non-null here, since
                    // GetType is called on it.
                    return base.IsObjectVisible(baseObject);
                }
                // Anything else is hidden while the view is restricted to the referenced object.
                return false;
            }
            return base.IsObjectVisible(baseObject);
        }

        /// <summary>
        /// Gets a collection of all selectable foils
        /// </summary>
        /// <returns>The collection of foils as a BaseObjectCollList</returns>
        public override BaseObjectCollList GetSelectableFoils()
        {
            // If the referenced foil is not selectable, the base list is returned instead of an
            // empty one.
            if (this.IsBaseObjectView && m_ReferencedObject != null && m_ReferencedObject.Foil.IsSelectable)
            {
                // A one-element list so that only the referenced object's foil can be picked.
                return new BaseObjectCollList(1) { m_ReferencedObject.Foil };
            }
            return base.GetSelectableFoils();
        }

	    #endregion IView Members

        #region Methods ISerializable, IDeserializationCallback, ICloneable

        /// <summary>
        /// Called when the object is serialized.
        /// </summary>
        /// <param name="info"><see cref="SerializationInfo"/> object.</param>
        /// <param name="context"><see cref="StreamingContext"/> object.</param>
        public override void GetObjectData(
            SerializationInfo info, StreamingContext context)
        {
            // The base data is written first; the two keys below must match those read in the
            // deserialization constructor.
            base.GetObjectData(info, context);
            info.AddValue("ViewManFlags", (int)m_ViewManFlags);
            // Guid.Empty is written when no object is referenced, and OnDeserializationFinished
            // reads it as null.
            info.AddValue("ReferencedObject", m_ReferencedObject != null ? m_ReferencedObject.ObjectGuid : Guid.Empty);
        }

        /// <summary>
        /// Called when the object is deserialized.
        /// </summary>
        public override void OnDeserializationFinished()
        {
            base.OnDeserializationFinished();
            // The base class finishes first so the document can be searched before the lookup
            // below.
            if (m_ReferencedObjectGuid == Guid.Empty)
	        {
                m_ReferencedObject = null;
	        }
            else
            {
                // If no object with this Guid exists, or it is not a BaseObject, the as cast
                // leaves the reference null.
                m_ReferencedObject = document.FindBaseObjectByGuid(m_ReferencedObjectGuid) as BaseObject;
            }
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // A clone gets a fresh viewManGuid, while a CloneUndo-style copy through the copy
            // constructor keeps the original identity.
            return new ViewManCustom(this) 
			{ 
				viewManGuid = Guid.NewGuid() 
			};
        }
        #endregion ICloneable Members

        #region Properties

        /// <summary>
        /// Gets or sets a value that indicates whether the <see cref="ReferencedObject"/> is visualized in this <see cref="ViewManCustom"/>.
        /// </summary>
        public virtual bool IsBaseObjectView
        {
            get
            {
                // Only the lowest bit of the flags survives the modulo, and the result is true
                // only when that bit equals the numeric value of BaseObjectView.
                return (int)m_ViewManFlags % 2 == (int)CustomViewManFlags.BaseObjectView;
            }
            set
            {
                if (value)
                {
                    // A bitwise OR sets the flag and leaves any other flags untouched.
                    m_ViewManFlags |= CustomViewManFlags.BaseObjectView;
                }
                else
                {
                    // AND with the complement clears just this flag.
                    m_ViewManFlags &= ~CustomViewManFlags.BaseObjectView;
                }
            }
        }

        /// <summary>
        /// Gets or sets the referenced object.
        /// </summary>
        public BaseObject ReferencedObject
        {
            get
            {
                return m_ReferencedObject;
            }
            set
            {
                // The field is assigned before the checks so the getter and IsObjectVisible see
                // the new object at once.
                m_ReferencedObject = value;
                if (m_ReferencedObject != null)
                {
                    // Turning the mode on here means the restriction in IsObjectVisible applies as
                    // soon as an object is assigned.
                    this.IsBaseObjectView = true;
                    ViewVisibilities.SetFoilVisible(m_ReferencedObject.Foil);
                    // All types are hidden first and then the referenced type is shown; doing it
                    // the other way round would hide the referenced type again.
                    ViewVisibilities.SetNoTypesVisible();
                    ViewVisibilities.SetBaseObjectTypeVisible(m_ReferencedObject.GetType());
                }
                else
                {
                    // A null value only clears the mode; the visibilities set by an earlier
                    // assignment stay as they were.
                    this.IsBaseObjectView = false;
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Initiates this <see cref="ViewManCustom"/> from an original view (2D front view, 2D top view, 2D side view or 3D view)
        /// </summary>
        /// <param name="originView">The original view</param>
        public virtual void InitializeFromView(IView originView)
        {
            // A null view or a view without a ViewMap throws, while a view whose manager is not 2D
            // is left alone without error.
            if (originView == null)
            {
                throw new BaseArgumentNullException("originView");
            }
            if (originView.ViewMap == null)
            {
                throw new BaseNullReferenceException("originView.ViewMap is null");
            }
            // Only 2D view managers are copied; for any other manager the as cast yields null and
            // nothing happens.
            ViewMan2D viewMan2D = originView.ViewMap.ViewMan as ViewMan2D;
            if (viewMan2D != null)
            {
                FillFromViewMan2D(viewMan2D);
                return;
            }
        }

        /// <summary>
        /// Initiates this <see cref="ViewManCustom"/> from a <see cref="ViewMan2D"/> object
        /// </summary>
        /// <param name="viewManOrigin">The <see cref="ViewMan2D"/>, the foils have to be copied from</param>
        private void FillFromViewMan2D(ViewMan2D viewManOrigin)
        {
            if (viewManOrigin == null)
            {
                return;
            }
            // The source scale is taken over before any objects are created from its drawing.
            this.scale = viewManOrigin.Scale;
            foreach (BaseObjectV2DObjectListPair kvp in viewManOrigin.ObjectV2DDictionary)
            {
                BaseObject baseObj = kvp.Key;
                // Null keys and objects on BFoilInternal or BFoilShell foils are not copied.
                if (baseObj == null || baseObj.Foil is BFoilInternal || baseObj.Foil is BFoilShell) continue;

                // Symbols are duplicated as whole objects instead of being rebuilt from their
                // drawn primitives.
                if (baseObj is BSymbol)
                {
                    BSymbol newSymbol = new BSymbol(baseObj as BSymbol);
                    newSymbol.IsViewSpecific = true;
                    // New objects go after the first entry of this view manager, or after null
                    // when it is empty, and no undo step is recorded.
                    document.InsertExclusively(newSymbol, this.Count > 0 ? this[0] : null, Document.UndoMode.None);
                }
                else
                {
                    V2DObjectList v2DObjects = kvp.Value;
                    BaseObjectCollList baseObjectList = new BaseObjectCollList();

                    foreach (V2DObject v2dObject in v2DObjects)
                    {
                        // Hidden primitives are not copied.
                        if (!v2dObject.Visible)
                        {
                            continue;
                        }
                        // Primitives drawn only for selected owners are copied only if their owner
                        // is selected right now.
                        if (v2dObject.DrawSelectedOnly && !v2dObject.Owner.IsSelected)
                        {
                            continue;
                        }
                        BaseObject newBaseObject = null;
                        if (v2dObject is V2DPoint)
                        {
                            V2DPoint v2dPoint = v2dObject as V2DPoint;
                            Point2DProperties tmpProps = new Point2DProperties(typeof(BasePoint), 0, v2dPoint.MarkerProps);
                            newBaseObject = new BasePoint(document, true, new Vector3(v2dPoint.Point), tmpProps, false);
                        }
                        if (v2dObject is V2DLine)
                        {
                            V2DLine v2dLine = v2dObject as V2DLine;
                            Line2DProperties tmpProps = new Line2DProperties(typeof(BaseLine), 0, v2dLine.LineProps);
                            newBaseObject = new BaseLine(document, true, new Vector3(v2dLine.Line.p1), new Vector3(v2dLine.Line.p2), tmpProps, false);
                        }
                        else if (v2dObject is V2DPolygon)
                        {
                            try
                            {
                                V2DPolygon v2dPolygon = v2dObject as V2DPolygon;
                                Filled2DProperties tmpFilledProps = new Filled2DProperties(typeof(BasePoly), 0, Filled2DType.Poly, v2dPolygon.LineProps, v2dPolygon.FillProps);
                                // A polygon without a shape or contour list produces no object;
                                // the continue moves on to the next primitive.
                                if (v2dPolygon.Poly == null || v2dPolygon.Poly.Contours == null) continue;
                                // A single contour with 2 points becomes a BaseLine and one with
                                // more than 2 becomes a BasePoly; a contour with 0 or 1 point
                                // produces nothing.
                                if (v2dPolygon.Poly.Contours.Count == 1)
                                {
                                    Poly2 tmpPoly = v2dPolygon.Poly.Contours[0];
                                    if (tmpPoly.Points.Count == 2)
                                    {
                                        Line2DProperties tmpLineProps = new Line2DProperties(typeof(BaseLine), 0, tmpFilledProps.LineProps);
                                        newBaseObject = new BaseLine(document, true, new Vector3(tmpPoly.Points[0]), new Vector3(tmpPoly.Points[1]), tmpLineProps, false);
                                    }
                                    else if (tmpPoly.Points.Count > 2)
                                    {
                                        Poly3 tmpPoly3 = new Poly3(tmpPoly);
                                        newBaseObject = new BasePoly(document, true, tmpPoly3, tmpFilledProps, false, false);
                                    }
                                }
                                else if (v2dPolygon.Poly.Contours.Count > 1)
                                {
                                    // With several contours, every contour of more than 2 points
                                    // is collected into one multi-contour polygon, while 2-point
                                    // contours become separate lines.
                                    Poly3Ex tmpPoly3Ex = new Poly3Ex();
                                    foreach (Poly2 poly in v2dPolygon.Poly.Contours)
                                    {
                                        if (poly == null || poly.Points == null) continue;
                                        if (poly.Points.Count == 2)
                                        {
                                            Line2DProperties tmpLineProps = new Line2DProperties(typeof(BaseLine), 0, tmpFilledProps.LineProps);
                                            BaseLine lineObj = new BaseLine(document, true, new Vector3(poly.Points[0]), new Vector3(poly.Points[1]), tmpLineProps, false);
                                            lineObj.DrawingPriority = v2dObject.DrawingPriority;
                                            // These lines are inserted at once, before the objects
                                            // collected in baseObjectList are inserted.
                                            document.InsertExclusively(lineObj, this.Count > 0 ? this[0] : null, Document.UndoMode.None);
                                        }
                                        else if (poly.Points.Count > 2)
                                        {
                                            Poly3 tmpPoly3 = new Poly3(poly);
                                            tmpPoly3Ex.Contours.Add(tmpPoly3);
                                        }
                                    }
                                    // If no contour has more than 2 points, only the separate
                                    // lines remain and no BasePolyEx is created.
                                    if (tmpPoly3Ex.Contours.Count > 0)
                                    {
                                        newBaseObject = new BasePolyEx(document, true, tmpPoly3Ex, tmpFilledProps, false, false);
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // A failure while converting one polygon is logged and that
                                // polygon is skipped; the loop goes on with the next primitive.
                                Logging.Log(this, "FillFromViewMan2D", exc, LoggingType.Fatal);
                            }
                        }
                        else if (v2dObject is V2DMeshObject)
                        {
                            V2DMeshObject v2dMeshObj = v2dObject as V2DMeshObject;
                            Line2List meshLines = v2dMeshObj.MeshLines;
                            // Example: a mesh of 30 lines becomes 30 separate BaseLine objects
                            // inserted right away, and newBaseObject stays null; a mesh of 120
                            // lines becomes one BaseMultiLines holding all 120.
                            if (meshLines.Count <= 50)
                            {
                                Line2DProperties tmpLineProps = new Line2DProperties(typeof(BaseLine), 0, v2dMeshObj.LineProps);
                                foreach (Line2 line in meshLines)
                                {
                                    BaseLine baseLine = new BaseLine(document, true, new Vector3(line.p1), new Vector3(line.p2), tmpLineProps, false);
                                    baseLine.DrawingPriority = v2dObject.DrawingPriority;
                                    document.InsertExclusively(baseLine, this.Count > 0 ? this[0] : null, Document.UndoMode.None);
                                }
                            }
                            else
                            {
                                Line2DProperties tmpLineProps = new Line2DProperties(typeof(BaseMultiLines), 0, v2dMeshObj.LineProps);
                                {
                                    Line3List lines = new Line3List();
                                    foreach (Line2 line in meshLines)
                                    {
                                        Line3 line3 = new Line3(line);
                                        lines.Add(line3);
                                    }
                                    newBaseObject = new BaseMultiLines(document, true, lines, tmpLineProps, false);
                                }
                            }
                        }
                        else if (v2dObject is V2DMultiLines)
                        {
                            // Multi-lines always become a single BaseMultiLines object, whatever
                            // their line count.
                            V2DMultiLines v2dMultiLines = v2dObject as V2DMultiLines;
                            Line2List meshLines = v2dMultiLines.Lines;
                            Line2DProperties tmpLineProps = new Line2DProperties(typeof(BaseMultiLines), 0, v2dMultiLines.LineProps);
                            Line3List lines = new Line3List();
                            foreach (Line2 line in meshLines)
                            {
                                Line3 line3 = new Line3(line);
                                lines.Add(line3);
                            }
                            newBaseObject = new BaseMultiLines(document, true, lines, tmpLineProps, false);
                        }
                        else if (v2dObject is V2DImage)
                        {
                            V2DImage v2dImage2d = v2dObject as V2DImage;
                            Poly2Ex v2dPoly = v2dImage2d.Poly;
                            // Only the first contour of the image outline is used.
                            if (v2dPoly == null || v2dPoly.Contours == null || v2dPoly.Contours[0] == null) continue;
                            Vector2List tmpPointList = v2dPoly.Contours[0].Points;
                            // At least four points are needed because the first four are taken as
                            // the image corners, in list order.
                            if (tmpPointList == null || tmpPointList.Count < 4) continue;
                            Image2DProperties tmpImageProps = new Image2DProperties(typeof(BaseImage), 0, Filled2DType.Poly);
                            // Fill and line settings are copied into the new properties object
                            // instead of being shared with the drawn image.
                            tmpImageProps.FillProps.CopyValuesFrom(v2dImage2d.FillProps);
                            tmpImageProps.LineProps.CopyValuesFrom(v2dImage2d.LineProps);
                            newBaseObject = new BaseImage(document, true,
                                new Vector3(tmpPointList[0]), new Vector3(tmpPointList[1]),
                                new Vector3(tmpPointList[2]), new Vector3(tmpPointList[3]), tmpImageProps, false);

                        }
                        else if (v2dObject is V2DText)
                        {
                            V2DText v2dText = v2dObject as V2DText;
                            BText origTextElement = v2dText.Owner as BText;
                            // Text is copied only when its owner is a BText, because the new text
                            // takes over the original's text properties.
                            if (origTextElement == null) continue;
                            Vector3 tmpPosition = new Vector3(v2dText.Position);
                            // The view passed to BText comes from the first entry of this view
                            // manager, or null when it is empty.
                            newBaseObject = new BText(document, this.Count > 0 ? this[0].View : null, true, tmpPosition, origTextElement.TextProps, false);
                        }

                        if (newBaseObject != null)
                        {
                            // Drawing order is kept by copying the source primitive's priority
                            // onto the new object.
                            newBaseObject.DrawingPriority = v2dObject.DrawingPriority;
                            baseObjectList.Add(newBaseObject);
                        }
                    }
                    // The insertion target is read once per source object, after any symbols,
                    // lines or mesh lines above have already been inserted.
                    BaseObject afterObj = this.Count > 0 ? this[0] : null;

                    foreach (BaseObject bo in baseObjectList)
                    {
                        // Each object is inserted without undo, in the order its primitive
                        // appeared in the source list.
                        document.InsertExclusively(bo, afterObj, Document.UndoMode.None);
                    }
                }
            }
        }  
    }
}
