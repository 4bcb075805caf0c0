using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Collections;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Collections;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Tools;
using Cad.CyCore.V2D;
using Cad.CyCore.Resources;


namespace Cad.CyCore.Graphics2D
{
	/// <summary>
	/// Represents an ellipse in a 2D View.
	/// </summary>
    [Serializable]
    [ClassVersionAttribute(1)]
	public class BaseEllipse : BaseObject, ICustomTaskProvider, IGrapics2DElement, IToggleOffsetProvider,
		IReshapeable, ISnapable, ICustom2DRepProvider
	{
		#region fields
		/// <summary>
		/// The ellipse.
		/// </summary>
		private readonly Ellipse3 ellipseGeo;
		#endregion fields


		#region construction
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseEllipse"/> class.
		/// </summary>
		public BaseEllipse(Document doc, bool viewSpecific, Ellipse3 ellipse, Filled2DProperties properties, bool cloneProps)
			: base(doc)
		{
			// Sets the version this object is saved with; it matches the class version attribute
			// above.
			this.ObjectVersion = 1;
			ellipseGeo = ellipse;
			// The transformation origin starts at the ellipse center, so later moves and reshapes
			// stay in step with the geometry.
			transformation.Move(ellipse.Center);
			Filled2DProperties newProperties = cloneProps ? (Filled2DProperties)properties.Clone() : properties;
			// Width and height in the properties are stored as the full diameters, twice the
			// radii, so the property grid shows the real size.
			newProperties.Width = Width;
			newProperties.Height = Height;
			this.objectProps.Add(newProperties);
			objectViewSpecific = viewSpecific;
		}

		/// <summary>
		/// Constructor used for copy constructor.
		/// </summary>
		public BaseEllipse(BaseEllipse source)
			: base(source)
		{
			// The geometry is cloned so that the copy and the source can be moved or reshaped
			// without affecting each other.
			this.ellipseGeo = (Ellipse3)source.Ellipse.Clone();
		}

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
        protected BaseEllipse(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The key "Ellipse3" has to match the one written in GetObjectData, or older files
			// will no longer load.
			this.ellipseGeo = (Ellipse3)info.GetValue("Ellipse3", typeof(Ellipse3));
		}
		#endregion construction


		#region overrides
		public override bool IsMutableBy(Modifications modification)
		{
			// Rotation about the X, Y or Z axis is refused; every other modification is allowed.
			if (FlagSet.AnyFlagsSet(modification, Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ))
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
		}

		public override void Move(Vector3 translation, bool createUndoEntry)
		{
			// The base class moves the transformation and records the undo entry; the geometry is
			// then moved by the same vector.
			base.Move(translation, createUndoEntry);
			ellipseGeo.Translate(translation);
		}

		public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
		{
			base.Rotate(center, axis, angle, createUndoEntry);
			ellipseGeo.Rotate(center, axis, angle);
			// The ellipse's own angle is changed by the negative of the rotation. For example,
			// rotating by 0.3 takes an angle of 0 to -0.3.
			ellipseGeo.Angle += -1 * angle;
		}

		public override void Transform(Matrix4 matrix, bool createUndoEntry)
		{
			base.Transform(matrix, createUndoEntry);
			ellipseGeo.Transform(matrix);
		}

		public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
		{
			base.Reshape(reshapeData, createUndoEntry);
			if (reshapeData != null && reshapeData.newGeo != null)
			{
				Rect3 newRect = reshapeData.newGeo as Rect3;
				if (newRect != null)
				{
					// Reshape is given a bounding rectangle. The radii are updated only when its
					// size really changes, so a move with the same size keeps the angle and
					// transformation as they are.
					double dw = newRect.Width - this.Width;
					double dh = newRect.Height - this.Height;
					if (!(Util.NearZero(dw) && Util.NearZero(dh)))
					{
						// The radii are half the new rectangle's sides. A 10 x 4 rectangle gives
						// radii of 5 and 2.
						this.ellipseGeo.RadiusX = 0.5 * newRect.Width;
						this.ellipseGeo.RadiusY = 0.5 * newRect.Height;
						this.ellipseGeo.Center.CopyValuesFrom(newRect.GetCenter());
						// The transformation is rebuilt from the new center, so it stays tied to
						// the geometry rather than piling up offsets.
						this.transformation.Reset();
						this.transformation.Move(ellipseGeo.Center);
					}
				}
			}
		}

		public override void Insert2DRep(ViewMan2D viewMan)
		{
            // An object that is not view specific is drawn only in the top view.
            if (!this.IsViewSpecific && !(viewMan is ViewManTopView))
			{
				return;
			}

			Filled2DProperties props = this.Props2D;
			if (props == null)
			{
				return;
			}

			Poly3 poly;
			if (viewMan is ViewManSection)
			{
				// In section views the angle is inverted only while the polygon is built and is
				// then restored, so the stored geometry stays unchanged.
				double angle = this.ellipseGeo.Angle;
				this.ellipseGeo.Angle = -1 * angle;
				poly = this.ellipseGeo.Discretize(props.NumSegments, true);
				this.ellipseGeo.Angle = angle;
			}
			else
			{
				poly = this.ellipseGeo.Discretize(props.NumSegments, true);
			}

			// prepare draw properties
			LineProperties lineProps = props.LineProps;
			HatchFillProperties fillProps = props.FillProps;
			this.CreateCustomDrawProps(ref lineProps, ref fillProps);
			Poly3Ex poly3Ex = new Poly3Ex(poly);
			const V2DObjectBehaviorFlags behavior = V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable;
			if (viewMan is ViewManSection viewManSection)
			{
				// Using the insert poly with the no clip version as the clipping of custom graphics
				// is done from the beginning to the end vector. But the beginning of the polygon (poly) won't
				// be reached again by the end of the polygon. Therefore no clipping on the end vector may applyed. 
				viewManSection.InsertPoly3ExNoClip(this, poly3Ex, lineProps, fillProps, behavior);
			}
			else
			{
				viewMan.InsertPoly3Ex(this, poly3Ex, lineProps, fillProps, behavior);
			}
		}

		public override void Insert3DRep(ViewMan3D viewMan)
		{
			//Only a 2D representation
		}

		public override Poly2 GetPoly2D(ViewMan2D viewMan)
		{
			// A null view manager is handled the same way as the top view: the ellipse is built
			// directly from its center, radii and angle.
			if (viewMan == null || viewMan is ViewManTopView)
			{
				return new Ellipse2(new Vector2(Center), RadiusX, RadiusY, Angle).Discretize();
			}
			return base.GetPoly2D(viewMan);
		}

		public override object Clone()
		{
			BaseEllipse newObject = new BaseEllipse(this);
			// A normal clone gets a new identity, while CloneUndo below keeps the guid so the undo
			// system can match the object again.
			newObject.objectGuid = Guid.NewGuid();
			return newObject;
		}

		public override object CloneUndo()
		{
			return new BaseEllipse(this);
		}

		public override string GetTypeName(TypeNameCase nameCase)
		{
			switch (nameCase)
			{
				case TypeNameCase.Singular:
					return ResourceHelper.GetString("strEllipseSingular");
				case TypeNameCase.Plural:
					return ResourceHelper.GetString("strEllipsePlural");
				case TypeNameCase.Genitive:
					return ResourceHelper.GetString("strEllipseGenitive");
				default:
					return base.GetTypeName(nameCase);
			}
		}

		public override System.Collections.IList GetDataFromObject(bool deepCopyDataObjects)
		{
			System.Collections.IList dataObjects = base.GetDataFromObject(deepCopyDataObjects);
			if (dataObjects is BasePropertiesCollList collList)
			{
				if (collList.GetTypedObject(typeof(Filled2DProperties)) is Filled2DProperties props2D)
				{
					props2D.Width = Width;
					props2D.Height = Height;
				}
			}
			return dataObjects;
		}

		protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
		{
			base.OnAppliedData(eventArgs);

			Filled2DProperties props = this.Props2D;
			if (props != null)
			{
				double oldWidth = this.Width;
				double oldHeight = this.Height;
				// A zero width or height in the properties counts as "not set" and is ignored.
				// Only a real change in either one resizes the ellipse.
				if ((!Util.NearZero(props.Width) && !Util.NearEqual(oldWidth, props.Width)) ||
					(!Util.NearZero(props.Height) && !Util.NearEqual(oldHeight, props.Height)))
				{
					// Each diameter from the properties becomes a radius. A width of 8 gives a
					// RadiusX of 4.
					this.ellipseGeo.RadiusX = Util.NearZero(props.Width) ? this.ellipseGeo.RadiusX : 0.5 * props.Width;
					this.ellipseGeo.RadiusY = Util.NearZero(props.Height) ? this.ellipseGeo.RadiusY : 0.5 * props.Height;
					Rect3 newRect = this.ellipseGeo.GetBoundingRect();
					this.ellipseGeo.Center.CopyValuesFrom(newRect.GetCenter());
					this.transformation.Reset();
					this.transformation.Move(ellipseGeo.Center);
				}
			}
		}
		#endregion overrides


		#region IToggleOffsetProvider Members
		public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
		{
			// Offsets point from the four corners and four edge midpoints of the bounding box to
			// the center, in the order left-top, left, left-bottom, bottom, right-bottom, right,
			// right-top, top.
			Rect3 bbox = ellipseGeo.GetBoundingRect();
			Vector3 mpLeft = bbox.leftTop.MidPoint(bbox.leftBottom);
			Vector3 mpBottom = bbox.leftBottom.MidPoint(bbox.RightBottom);
			Vector3 mpRight = bbox.RightBottom.MidPoint(bbox.rightTop);
			Vector3 mpTop = bbox.rightTop.MidPoint(bbox.leftTop);

			toggleOffsets.Add(this.ellipseGeo.Center - bbox.leftTop);
			toggleOffsets.Add(this.ellipseGeo.Center - mpLeft);
			toggleOffsets.Add(this.ellipseGeo.Center - bbox.leftBottom);
			toggleOffsets.Add(this.ellipseGeo.Center - mpBottom);
			toggleOffsets.Add(this.ellipseGeo.Center - bbox.RightBottom);
			toggleOffsets.Add(this.ellipseGeo.Center - mpRight);
			toggleOffsets.Add(this.ellipseGeo.Center - bbox.rightTop);
			toggleOffsets.Add(this.ellipseGeo.Center - mpTop);
			return true;
		}
	
		public void TransformToggleOffset(Vector3 toggleOffset)
		{
		}

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The key must match the one read in the deserialization constructor.
			info.AddValue("Ellipse3", ellipseGeo);
		}
		#endregion IToggleOffsetProvider Members

		#region IGrapics2DElement Members
		public void RotateInViewPlane(Vector3 center, double angle)
		{
		}
		#endregion IGrapics2DElement Members


		#region IReshapeable Members
		public bool IsModifiableBy(ReshapeModifications modification)
		{
			// Only point translation is accepted as a reshape.
			if ((modification & ReshapeModifications.PointTranslation) == ReshapeModifications.PointTranslation)
			{
				return true;
			}
			return false;
		}
		#endregion Reshapeable Members

		#region IGrapics2DElement Members
		public bool AlwaysReshape3D
		{
			get { return false; }
		}
		public bool AllowsNumericModifications
		{
			get { return false; }
		}
		#endregion IGrapics2DElement Members

		#region IReshapeable Members
		public IGeo3D GeometricData
		{
			// Reshape works on the bounding rectangle rather than the curve itself, which matches
			// the Rect3 expected in Reshape.
			get { return ellipseGeo.GetBoundingRect(); }
		}
		public Plane ReshapePlane
		{
			get
			{
				return null;
			}
		}
		public bool IsReshapeableNumeric
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Returns the possible reshape views for this object, defined with numeric values. Only used if
		/// we reached the ToolReshapeObject, which is the case if we have a subclassed BaseObject type 
		/// or a partly mutable BaseObject (e.g. a Text, which can only be inverted, but not reshaped in one view).
		/// In all other cases we can't come to this method.
		/// </summary>
		public AllowedReshapeViews AllowedViews
		{
			get
			{
				return AllowedReshapeViews.View2D;
			}
			set { }
		}
		/// <summary>
		/// If the first point already reports to this object while specifying ReshapePoints, set this
		/// parameter to true, otherwise false. If false, the reshape call of this object will be delayed
		/// until the object is either confirmed by NOT ResizeAtOnce or by clicking 'ok' in the reshape tool's edit views.
		/// When ResizeAtOnce is false and another pointer is applied, the reshaping ends and the tool sap is abondened without
		/// the previous reshape call to this object. So in this mode, the BeginReshape method is never called.
		/// </summary>
		public bool ResizeAtOnce
		{
			get { return true; }
		}
		#endregion IReshapeable Members

		#region ICustomTaskProvider Members
		public virtual bool AddCustomTasks(CustomTaskList customTasks)
		{
			if (customTasks == null)
			{
				throw new BaseArgumentNullException("customTasks");
			}

			ViewMan viewMan = Application.ActiveViewMan;
			// The "save as profile" task is offered only while a 2D view is active.
			if (viewMan != null && viewMan is ViewMan2D)
			{
				customTasks.Add(new CustomTask(ResourceHelper.GetString("mnuSaveSelectionAsProfile"), 
					OnSavePolyProfile, Shortcut.None));
				return true;
			}
			return false;
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets the 2D filled properties with hatchure style.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strProps2D", AssignablePropertyType.HierarchyBrowsableExpanded)]
		public Filled2DProperties Props2D
		{
			get { return this.objectProps.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties; }
		}

		/// <summary>
		/// Gets the <see cref="Ellipse3"/>  of this object.
		/// </summary>
		public Ellipse3 Ellipse
		{
			get { return this.ellipseGeo; }
		}

		public Vector3 Center
		{
			get { return this.ellipseGeo.Center; }
		}
		public double RadiusX
		{
			get { return this.ellipseGeo.RadiusX; }
		}
		public double RadiusY
		{
			get { return this.ellipseGeo.RadiusY; }
		}
		public double Angle
		{
			get { return this.ellipseGeo.Angle; }
		}
		public double Width
		{
			get { return 2 * this.ellipseGeo.RadiusX; }
		}
		public double Height
		{
			get { return 2 * this.ellipseGeo.RadiusY; }
		}
		#endregion properties

		#region event handling
		private void OnSavePolyProfile(object sender, EventArgs e)
		{
			if (Application.ActiveViewMan is ViewMan2D viewMan2D)
			{
                Filled2DProperties props = this.Props2D;
				// Props2D is dereferenced without a check here, so this task expects
				// Filled2DProperties to be present.
				viewMan2D.SavePolygonAsProfile(this, ellipseGeo.Discretize(props.NumSegments, true));
			}
		}
		#endregion event handling

        #region ISnabableBounding Members
        public IGeo3D GetSnapGeo(ViewMan viewMan = null)
        {
            // Snapping is offered only in 2D views; in any other view null is returned.
            if (!(viewMan is ViewMan2D))
            {
                return null;
            }
            Poly2 poly = new Poly2(this.GetPoly2D((ViewMan2D)viewMan));
            // The snap geometry is the bounding box of the 2D outline, not the curve itself.
            return new Poly3(poly.GetBBox().CreatePolygon());
        }

        public bool CheckValid(ISnapable otherSnabObject)
        {
            return true;
        }

        public List<Type> IncludeSnapTypes
        {
            get { return null; }
        }

        public SnapOptions SnapOptions
        {
            get { return global::SnapOptions.Snapable; }
        }

        public Vector3List RestrictedDirs
        {
            get { return null; }
        }
        #endregion ISnabableBounding Members

        #region ICustom2DRepProvider Members
        public override List<HatchFillProperties> OrigFillProps
        {
            // Props2D is dereferenced without a null check here as well.
            get { return new List<HatchFillProperties> { Props2D.FillProps }; }
        }
        public override LineProperties OrigLineProps
        {
            get { return Props2D.LineProps; }
        }
        public override bool AllowDrawCustom
        {
            get { return true; }
        }
        #endregion
    }
}
