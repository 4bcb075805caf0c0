/*
 * Represents a 2D polyline drawing object that keeps its geometry in a Poly3 and its style in a
 * Line2DProperties entry of the object's property list. Move, Rotate, Transform and Reshape first
 * let the base class update the object's transformation and then apply the same change to the
 * stored poly, so both stay in step. Drawing goes through Insert2DRep, which splits the poly into
 * edges and hands each to the view manager, while GetPoly2D and GetSnapGeo give the outline used
 * for other 2D work. Context menu tasks added by AddCustomTasks lead to the event handlers that
 * scale the path, split it into single BaseLine objects or save a closed poly as a profile.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Brivelin.CyMath;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.UpdateUtils;
using Brivelin.CyCore.Collections;
using Brivelin.CyGUI.Base;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyMath.Util;
using Brivelin.CyGUI;
using Brivelin.CyCore.Tools;
using Brivelin.CyCore.DataEntry;
using Brivelin.CyCore.Interfaces;
using Brivelin.CyCore.TransformablePlane;
using Brivelin.CyCore.UndoRedo;
using Brivelin.CyCore.V2D;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Graphics2D
{

	[Serializable]
	[ClassVersion(1)]
    public class BaseLinePath : BaseObject, ICustomTaskProvider, IGrapics2DElement, IToggleOffsetProvider, IReshapeable, ISnapable
	{
        #region Private Members

        /// <summary>
        /// Geometry in world coordinates; serialized under the key "Poly" and deep-copied by the
        /// copy constructor.
        /// </summary>
        protected Poly3 poly;
        /// <summary>
        /// True when the first and last points of the poly nearly coincide, as worked out in the
        /// main constructor.
        /// </summary>
        private bool isClosed;

        #endregion Private Members
        #region Construction / Destruction
        /// <summary>
        /// Builds a path from a poly and line properties; cloneGeo and cloneProps choose whether
        /// the object gets its own copies or shares the passed instances with the caller.
        /// </summary>
        public BaseLinePath(Document doc, bool viewSpecific, Poly3 poly, Line2DProperties properties, bool cloneGeo, bool cloneProps)
       : base(doc)
{
            ObjectVersion = 1;

            this.poly = cloneGeo ? (Poly3)poly.Clone() : poly;
            // Duplicates are removed from the stored poly, which is a clone when cloneGeo is true.
            this.poly.RemoveDuplicates();
            // Shifts the object's transformation by the poly's center, so the object's reference
            // point follows the middle of the geometry.
            transformation.Move(this.poly.GetCenter());
            Line2DProperties lineProps = cloneProps ? (Line2DProperties)properties.Clone() : properties;
            // Reads the first and last point, so the poly is expected to hold at least one point
            // after duplicates are removed.
            isClosed = this.poly.Points[0].NearEqual(this.poly.Points[this.poly.PointCount - 1]);
            objectProps.Add(lineProps);

            // Edge lengths are added to the Length the properties already hold, so properties that
            // carry a length keep it as a base; for a closed 2 by 3 rectangle the sum added is
            // 2+3+2+3 = 10.
            foreach (Line3 edge in poly.GetEdges())
            {
                lineProps.Length += edge.Length;
            }

            objectViewSpecific = viewSpecific;
        }

        /// <summary>
        /// Copy constructor used by Clone and CloneUndo; the base copies the shared object state
        /// and the poly is cloned so the two objects never share geometry.
        /// </summary>
        public BaseLinePath(BaseLinePath source)
           : base(source)
        {
            poly = (Poly3)source.poly.Clone();
        }

        #endregion Construction / Destruction
        #region Serialization

        /// <summary>
        /// Restores the poly written by GetObjectData under the same key.
        /// </summary>
        protected BaseLinePath(SerializationInfo info, StreamingContext context)
           : base(info, context)
        {
            poly = (Poly3)info.GetValue("Poly", typeof(Poly3));
        }


        #endregion Serialization 

        #region Overrides of BaseObject

        /// <summary>
        /// Empty, so update notifications leave the path unchanged.
        /// </summary>
        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
        }

        public override void FinalizeUpdate(bool initializeResult)
        {
            base.FinalizeUpdate(initializeResult);
            // When the line carries a symbol that passes the ReforceRedraw test, the whole active
            // view is redrawn after the update; the null-conditional calls skip this when no view
            // or view map is open.
            if (ReforceRedraw)
            {
                Application.ActiveView?.ViewMap?.UpdateView(ViewUpdateReason.RedrawAllObjects);
            }
        }

        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            // The base updates the transformation; the poly holds world coordinates, so it has to
            // be moved by the same translation.
            base.Move(translation, createUndoEntry);
            poly.Translate(translation);
        }

        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
            base.Rotate(center, axis, angle, createUndoEntry);
            // Same pattern as Move: the stored points are rotated about the same center and axis
            // as the transformation.
            poly.Rotate(center, axis, angle);
        }

        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
            base.Transform(matrix, createUndoEntry);
            poly.Transform(matrix);
        }

        /// <summary>
        /// The new geometry's values are copied into the existing poly, so references to the stored
        /// Poly3 stay valid. Unlike the constructor, Length is reset to zero before the edges are
        /// summed, so it matches the current shape; this recount also runs when the new geometry is
        /// not a Poly3.
        /// </summary>
        public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
        {
            base.Reshape(reshapeData, createUndoEntry);

            if (reshapeData != null)
            {
                if (reshapeData.newGeo != null)
                {
                    Poly3 newPoly = reshapeData.newGeo as Poly3;

                    if (newPoly != null)
                    {
                        poly.CopyValuesFrom(newPoly);
                    }

                    Line2DProperties lineProps = LineProps;
                    lineProps.Length = 0;
                    foreach (Line3 edge in poly.GetEdges())
                    {
                        lineProps.Length += edge.Length;
                    }
                }
            }
        }

        /// <summary>
        /// Refuses any rotation about the X, Y or Z axis and accepts every other modification.
        /// </summary>
        public override bool IsMutableBy(Modifications modification)
        {
            if (FlagSet.AnyFlagsSet(
               modification,
               Modifications.RotateX |
               Modifications.RotateY |
               Modifications.RotateZ))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Paths that are not view-specific are drawn only in the top view, while view-specific
        /// ones are drawn in any 2D view that asks; nothing is drawn without line properties. Each
        /// edge becomes one visible, selectable and snapable segment, and section views insert it
        /// without clipping.
        /// </summary>
        public override void Insert2DRep(ViewMan2D viewMan)
        {
            if ((!IsViewSpecific)&& !(viewMan is ViewManTopView))
            {
                return;
            }

            if (LineProps == null)
            {
                return;
            }

            var sectionViewMan = viewMan as ViewManSection;
            foreach (Line2 edge in new Line2List(poly.GetEdges()))
            {
                if (sectionViewMan != null)
                {
                    sectionViewMan.InsertLineSegmentNoClip(this, edge.p1, edge.p2, LineProps.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
                }
                else
                {
                    viewMan.InsertLineSegment(this, edge.p1, edge.p2, LineProps.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
                }
            }
        }

		public override void Insert3DRep(ViewMan3D viewMan)
		{
		}

		public override Poly2 GetPoly2D(ViewMan2D viewMan)
		{
			// With no view manager or in the top view the poly is projected along Z; in a section
			// view it is first converted into the view manager's coordinates and then projected
			// the same way; other views fall back to the base class.
			if (viewMan==null || viewMan is ViewManTopView)
			{
				return new Poly2(poly, AxisType.Z);
			}
			if (viewMan is ViewManSection)
			{
				return new Poly2(viewMan.WCtoViewManC(poly), AxisType.Z);
			}
			return base.GetPoly2D(viewMan);
		}

		public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
		{
			base.Mirror(center, axis, createUndoEntry);
			Matrix4 mirrorTransform=new Matrix4();
			mirrorTransform.InitMirrored(center, axis);
		}

		/// <summary>
		/// Clone gives the copy a fresh GUID so it counts as a new object, while CloneUndo leaves
		/// the identity as the copy constructor sets it.
		/// </summary>
		public override object Clone()
		{
			return new BaseLinePath(this) { objectGuid = Guid.NewGuid() };
		}

        public override object CloneUndo()
		{
			return new BaseLinePath(this);
		}

		public override string GetTypeName (TypeNameCase nameCase)
		{
			switch (nameCase)
			{
				case TypeNameCase.Singular:
					return ResourceHelper.GetString("strPolySingular");
				case TypeNameCase.Plural:
					return ResourceHelper.GetString("strPolyPlural");
				case TypeNameCase.Genitive:
					return ResourceHelper.GetString("strPolyGenitive");
				default:
					return base.GetTypeName(nameCase);
			}
		}

		/// <summary>
		/// When the base returns a property collection holding Filled2DProperties, its Width and
		/// Height are set from the poly's flat extents before the list is handed out.
		/// </summary>
		public override IList GetDataFromObject(bool deepCopyDataObjects)
		{
			IList dataObjects= base.GetDataFromObject (deepCopyDataObjects);
			BasePropertiesCollList bpcl=dataObjects as BasePropertiesCollList;
			if (bpcl!=null)
			{
				Filled2DProperties fill2DProps=bpcl.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties;
				if (fill2DProps!=null)
				{
					fill2DProps.Width=Width;
					fill2DProps.Height=Height;
				}
			}
			return dataObjects;
		}

		#endregion Overrides of BaseObject

		#region ICustomTaskProvider Members

		/// <summary>
		/// Tasks are offered only when the active view manager is 2D, and the profile export only
		/// when the poly is closed; the return value tells whether any task was added. A null list
		/// throws.
		/// </summary>
		public virtual bool AddCustomTasks (CustomTaskList customTasks)
		{
			if (customTasks==null)
			{
				throw new BaseArgumentNullException("customTasks");
			}
			ViewMan viewMan=Application.ActiveViewMan;
			if (viewMan!=null && viewMan is ViewMan2D)
			{
				customTasks.Add(new CustomTask(ResourceHelper.GetString("mnuAdjustScaling"), new EventHandler(OnToolScaleGraphics2D), Shortcut.None));
				// The label joins the singular type name and the resource text, the same pair used
				// for the undo entry in OnSeparateLineSegments.
				string strConvertPoly=String.Format("{0} {1}...",GetTypeName(TypeNameCase.Singular),(ResourceHelper.GetString("strSeparateToLineSegments")));
				customTasks.Add(new CustomTask(strConvertPoly, new EventHandler(OnSeparateLineSegments), Shortcut.None));
				if (poly.Closed)
				{
					customTasks.Add(new CustomTask(ResourceHelper.GetString("mnuSaveSelectionAsProfile"), new EventHandler(OnExportPolyAsProfile), Shortcut.None));
				}
				return true;
			}
			return false;
		}

		#endregion ICustomTaskProvider Members

		#region IReshapeable Members

		/// <summary>
		/// Resizing is refused; every other reshape modification is allowed.
		/// </summary>
		public virtual bool IsModifiableBy(ReshapeModifications modification)
		{
			if (FlagSet.AnyFlagsSet(modification,ReshapeModifications.Resize))
			{
				return false;
			}
			return true;
		}

		public virtual bool AllowsNumericModifications
		{
			get
			{
				return true;
			}
		}

		public virtual IGeo3D GeometricData
		{
			get
			{
				// Hands out a new Poly3 built from the stored one, so callers editing the returned
				// geometry don't change the path before a reshape is applied.
				return new Poly3(Polygon as Poly3);
			}
		}

		public virtual Plane ReshapePlane
		{
			get
			{
				// A plane needs three points, so shorter polys report no reshape plane.
				if (poly.PointCount<3)
				{
					return null;
				}
				return poly.GetPolygonPlane();
			}
		}

		public virtual bool IsReshapeableNumeric
		{
			get
			{
				return true;
			}
		}

		public virtual AllowedReshapeViews AllowedViews
		{
			get
			{
				return AllowedReshapeViews.View2D;
			}
			// Assigned values are ignored; reshaping stays limited to 2D views.
			set
			{

			}
		}

		#endregion IReshapeable Members
		#region IToggleOffsetProvider Members

		/// <summary>
		/// Adds one offset per poly point, pointing from the point to the poly's center; for center
		/// (2,1,0) and point (0,0,0) the offset is (2,1,0). Returns true in every case.
		/// </summary>
		public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
		{
			Vector3 center=poly.GetCenter();
			foreach (Vector3 point in poly.Points)
			{
				toggleOffsets.Add(center-point);
			}
			return true;
		}

		public void TransformToggleOffset(Vector3 toggleOffset)
		{
		}

        #endregion IToggleOffsetProvider Members

        #region Overrides of ISerializable

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("Poly", poly);
        }

        #endregion Overrides of ISerializable

        public void RotateInViewPlane(Vector3 center, double angle)
        {
        }


        #region Public Properties
        /// <summary>
        /// Looked up by type in the object's property list on each access, so it is null if no
        /// Line2DProperties entry is present.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strProps2D", AssignablePropertyType.Tabbed)]
        public Line2DProperties LineProps => objectProps.GetTypedObject(typeof(Line2DProperties)) as Line2DProperties;

        public Poly3 Polygon => poly;

        /// <summary>
        /// Flat extents and angle come straight from the poly and also feed GetDataFromObject.
        /// </summary>
        public double Width => poly.FlatWidth;
        public double Height => poly.FlatHeight;
        public double Angle => poly.FlatAngle;
        #endregion Public Properties

        #region Event Handlers

        private void OnToolScaleGraphics2D(object sender, System.EventArgs e)
		{
			ToolScaleGraphics2D tool=new ToolScaleGraphics2D(this,ResourceHelper.GetString("mnuAdjustScaling"));
			objectDocument.ToolStack.Push(tool, true);
		}

		/// <summary>
		/// Replaces the path by one BaseLine per edge inside a single undo entry. Zero-length edges
		/// are skipped, and an edge that fails to convert is logged and left out. View-specific
		/// paths insert the lines into the active view map only, others into the path's own foil.
		/// If insertion throws, the entry is closed and the path is kept.
		/// </summary>
		private void OnSeparateLineSegments(object sender, System.EventArgs e)
		{
			ViewMan2D viewMan=Application.ActiveViewMan as ViewMan2D;
			IViewMap viewMap=Application.ActiveViewMap;
			if (viewMan==null || viewMap==null)
			{
				return;
			}
			Document doc=objectDocument;
			if (doc==null)
			{
				return;
			}
			string undoString=String.Format("{0} {1}", GetTypeName(TypeNameCase.Singular), ResourceHelper.GetString("strSeparateToLineSegments"));
			doc.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoString);
			bool isSectionViewMan=viewMan is ViewManSection;
			Line3List edges=poly.GetEdges();
			BaseObjectCollList toInsert=new BaseObjectCollList(edges.Count);
			foreach (Line3 edge in edges)
			{
				try
				{
					if (edge.p1.NearEqual(edge.p2))
					{
						continue;
					}
					// Each line gets its own Line2DProperties built from the path's line style and
					// its transformation moved to the edge's midpoint; its view-specific flag is
					// then copied from the path.
					BaseLine bln=new BaseLine(viewMan.ViewManDoc, isSectionViewMan, edge.p1, edge.p2, new Line2DProperties(typeof(BaseLine), 0, LineProps.LineProps), false);
					bln.Transformation.MoveTo(edge.p1.MidPoint(edge.p2));
					bln.IsViewSpecific = IsViewSpecific;
					toInsert.Add(bln);
				}
				catch (Exception bex)
				{
					Logging.Log(this, bex);
				}
			}
			if (toInsert.Count > 0)
			{
				try
				{
					if (IsViewSpecific)
						doc.InsertExclusively(toInsert, viewMap, Document.UndoMode.CreateItem, true);
					else
						doc.Insert(toInsert, objectFoil, Document.UndoMode.CreateItem, true);
				}
				catch (Exception ex)
				{
					Logging.Log(this, ex);
					doc.DocUndoManager.CloseEntry();
					return;
				}
			}
			// The entry is closed before the path is removed; the removal is its own undo step.
			doc.DocUndoManager.CloseEntry();
			
			doc.Remove(this);
		}

		private void OnExportPolyAsProfile(object sender, System.EventArgs e)
		{
			ViewMan2D viewMan=Application.ActiveViewMan as ViewMan2D;
			if (viewMan==null)
			{
				return;
			}
			viewMan.SavePolygonAsProfile(this, poly);
		}

		#endregion Event Handlers

		#region ISnapable-members

		/// <summary>
		/// Snapping accepts every other object and reports the path as snapable with no restricted
		/// directions or type filter.
		/// </summary>
		public bool CheckValid (ISnapable otherSnabObject)
		{
			return true;
		}

		public SnapOptions SnapOptions
		{
			get
			{
				return global::SnapOptions.Snapable;
			}
		}
		public Vector3List RestrictedDirs
		{
			get
			{
				return null;
			}
		}
		/// <summary>
		/// Snap geometry exists only for 2D view managers and is the GetPoly2D outline wrapped back
		/// into a Poly3; a null or non-2D view manager gets null.
		/// </summary>
		public IGeo3D GetSnapGeo(ViewMan viewMan = null)
		{
			if (!(viewMan is ViewMan2D))
			{
				return null;
			}
			return new Poly3(GetPoly2D(viewMan as ViewMan2D));
		}
		public System.Collections.Generic.List<Type> IncludeSnapTypes
		{
			get
			{
				return null;
			}
		}
		#endregion ISnapable-members

		/// <summary>
		/// Passes through the drawing outline held by the line properties.
		/// </summary>
		public Poly2 DrawPoly => LineProps.DrawPoly;

        /// <summary>
        /// True when the line style has a symbol whose dimension y exceeds 0.9; FinalizeUpdate then
        /// redraws the whole view.
        /// </summary>
        public bool ReforceRedraw => LineProps.Symbol!=null && LineProps.SymbolDimensions.y>0.9;
    }
}
