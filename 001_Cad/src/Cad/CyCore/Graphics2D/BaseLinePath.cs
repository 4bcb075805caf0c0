/*
 * Represents a 2D polyline drawing object whose world geometry is kept in a Poly3 next to the base
 * object's transformation. Move, Rotate and Transform first call the base and then apply the same
 * change to the polygon, which keeps the two in step. Insert2DRep draws the edges into a top or
 * section view and then adds arrow heads through InsertArrow. Reshape and the constructor keep the
 * Length in the line properties equal to the summed edge lengths. Context-menu handlers scale the
 * path, split it into single BaseLine objects, or store a closed path as a profile.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Drawing.Drawing2D;
using Cad.CyUtil.Attributes;
using Cad.CyUtil;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.UndoRedo;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Tools;
using Cad.CyCore.V2D;
using Cad.CyCore.Hatchures;
using Cad.CyMath;
using static Cad.CyMath.Util;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.MiveTro.Graphics2D;

namespace Cad.CyCore.Graphics2D
{
	[Serializable()]
	[ClassVersion(1)]
	public class BaseLinePath : BaseObject, ICustomTaskProvider, IGrapics2DElement, IToggleOffsetProvider, IReshapeable, ISnapable, ICustom2DRepProvider
	{
		/// <summary>
		/// World-space points of the path. Every geometric override must change it together with
		/// the base transformation, and serialization stores it under the key "Poly".
		/// </summary>
		protected Poly3 poly;

		/// <summary>
		/// True when the first and last points nearly coincide after duplicate removal.
		/// </summary>
		bool stateDoesNotChange = false;
		
		#region Construtors / Cloning
		
		/// <summary>
		/// Constructs a new instance of the BaseLinePath class.
		/// </summary>
		/// <param name="doc">The document in which the object shall be contained.</param>
		/// <param name="viewSpecific">A bool value indicating if the object is view specific or not.</param>
		/// <param name="poly">The polygon that defines the xy-positions of the inserted polyline.</param>
		/// <param name="properties">The line display properties.</param>
		/// <param name="cloneGeo">A bool value indicating if the polygon will be cloned before the inserted polyline is constructed from the passed data or not.</param>
		/// <param name="cloneProps">A bool value indicating if the properties will be cloned before the inserted polyline is constructed from the passed data or not.</param>
		public BaseLinePath(Document doc, bool viewSpecific, Poly3 poly, Line2DProperties properties, bool cloneGeo, bool cloneProps) : base(doc)
		{
			ObjectVersion = 1;
			this.poly = (cloneGeo ? (Poly3)poly.Clone() : poly);
			// Duplicate points are removed before anything reads the points, so the closing check
			// and the centre use the cleaned list.
			this.poly.RemoveDuplicates();
			transformation.Move(poly.GetCenter());
			Line2DProperties lprops = cloneProps ? (Line2DProperties)properties.Clone() : properties;
            // Indexes the first and last point, so the polygon needs at least one point left after
            // duplicate removal.
            stateDoesNotChange = this.poly.Points[0].NearEqual(this.poly.Points[this.poly.PointCount - 1]);
			objectProps.Add(lprops);
			// The line properties' Length gets the sum of the edge lengths added to it. For edges
			// of 3 and 4 units, 7 is added.
			foreach (Line3 line in poly.GetEdges())
				lprops.Length += line.Length;
			objectViewSpecific = viewSpecific;
		}

		/// <summary>
		/// Constructs a new instance of the BaseLinePath class.
		/// </summary>
		/// <param name="source">The object from which the properties are to be copied.</param>
		public BaseLinePath(BaseLinePath source) : base(source)
		{
			// Only the polygon is deep-cloned here. Everything else comes from the base copy
			// constructor.
			this.poly = (Poly3)source.poly.Clone();
		}

		/// <summary>
		/// A protected constructor used in the deserialization context.
		/// </summary>
		/// <param name="info">The serialization info from which the path shall be constructed.</param>
		/// <param name="context">The streaming context.</param>
		protected BaseLinePath(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			// Reads the key written by GetObjectData. Both names must stay equal or
			// deserialization fails.
			poly = (Poly3)info.GetValue("Poly", typeof(Poly3));
		}
		#endregion

		#region Methods

		/// <summary>
		/// 新たにデータを構築しているときの更新方法
		/// </summary>
		/// <param name="eventArgs">イベント引数</param>
		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
		}

		public override void FinalizeUpdate(bool initializeResult)
		{
			base.FinalizeUpdate(initializeResult);
			// ReforceRedraw holds for symbols taller than 0.9, and it makes the whole active view
			// redraw instead of just this object.
			if (ReforceRedraw)
            {
				Application.ActiveView?.ViewMap?.UpdateView(ViewUpdateReason.RedrawAllObjects, null);
			}
		}

		/// <summary>
		/// Moves the object.
		/// </summary>
		/// <param name="translation">Translation vector</param>
		/// <param name="createUndoEntry">A bool value indicating whether an undo entry shall be created or not.</param>
		public override void Move(Vector3 translation, bool createUndoEntry)
		{
			base.Move (translation, createUndoEntry);
			poly.Translate(translation);
		}

		/// <summary>
		/// Rotates the object.
		/// </summary>
		/// <param name="center">Rotational center.</param>
		/// <param name="axis">Rotational axis.</param>
		/// <param name="angle">Rotational angle in degrees.</param>
		/// <param name="createUndoEntry">A bool value indicating whether an undo entry shall be created or not.</param>
		public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
		{
			base.Rotate (center, axis, angle, createUndoEntry);
			poly.Rotate(center, axis, angle);
		}

		/// <summary>
		/// Transforms the object.
		/// </summary>
		/// <param name="matrix">Transformation matrix.</param>
		/// <param name="createUndoEntry">A bool value indicating whether an undo entry shall be created or not.</param>
		public override void Transform(Matrix4 matrix, bool createUndoEntry)
		{
			base.Transform (matrix, createUndoEntry);
			poly.Transform(matrix);
		}

		/// <summary>
		/// Applies reshape operations on this object.
		/// </summary>
		/// <param name="reshapeData">reshape data</param>
		/// <remarks>Reshapeing is used for griping an object or for inteactive numeric object modifications.</remarks>
		public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
		{
			base.Reshape (reshapeData, createUndoEntry);
			if (reshapeData != null && reshapeData.newGeo != null)
			{
				Poly3 newpoly = reshapeData.newGeo as Poly3;
				if (newpoly != null)
				{
					// Values are copied into the existing polygon instead of replacing it, so
					// holders of the Polygon reference see the new shape.
					poly.CopyValuesFrom(newpoly);
				}
				Line2DProperties lp = LineProps;
				// Length is reset before it is summed again, so it matches the edges after
				// reshaping. This happens even when newGeo is not a Poly3.
				lp.Length = 0;
				foreach (Line3 line in poly.GetEdges())
					lp.Length += line.Length;
			}
		}

		/// <summary>
		/// Query wether the object is mutable by the modification or not.
		/// </summary>
		/// <param name="modification">Modification type.</param>
		public override bool IsMutableBy(Modifications modification)
		{
			// Any rotation about the X, Y or Z axis is refused. All other modifications are
			// allowed.
			if (modification.AnyFlagsSet(Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ))
				return false;
			else
				return true;
		}

		public override void Insert2DRep(ViewMan2D viewMan)
		{
			// Non-view-specific paths are drawn only in the top view. View-specific ones go into
			// any 2D view.
			if (!base.IsViewSpecific && !(viewMan is ViewManTopView))
				return;
			Line2DProperties lp = LineProps;
			if (lp == null)
				return;
			LineProperties lineProps = lp.LineProps;
			if (DrawCustom)
			{
				// For custom drawing, the colour is set on a new LineProperties built from the
				// stored ones, not on the stored ones.
				lineProps = new LineProperties(lp.LineProps);
				lineProps.LineColor = CustomDrawColor;
			}

            ViewManSection vms = viewMan as ViewManSection;
			Line2List lines = new Line2List(poly.GetEdges());
			if (vms != null)
			{
				// Section views get the whole polygon in one unclipped call. Other views get one
				// segment per edge.
				vms.InsertPoly3NoClip(this, poly, lineProps, HatchFillProperties.Empty, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			}
			else
			{
				foreach (Line2 l in lines)
				{
					viewMan.InsertLineSegment(this, l.p1, l.p2, lineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
				}
			}

			InsertArrow(viewMan, lineProps);
		}

		public override void Insert3DRep(ViewMan3D viewMan)
		{
		}

		public override Poly2 GetPoly2D(ViewMan2D viewMan)
		{
			// A null view or a top view uses the world XY coordinates directly. A section view
			// first converts the points into its own coordinates.
			if( viewMan == null || viewMan is ViewManTopView )
				return new Poly2(this.poly, AxisType.XY);
			else if( viewMan is ViewManSection )
				return new Poly2(viewMan.WCtoViewManC(this.poly), AxisType.XY);
			return base.GetPoly2D(viewMan);
		}

		public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
		{
			base.Mirror (center, axis, createUndoEntry);
			Matrix4 mirrorMatrix = new Matrix4();
			mirrorMatrix.InitMirrored(center, axis);
		}

		public override object Clone()
		{
			BaseLinePath clone = new BaseLinePath(this);
			// A clone gets a fresh guid so it is a separate object. CloneUndo keeps whatever guid
			// the copy constructor gives.
			clone.objectGuid = Guid.NewGuid();
			return clone;
		}

		public override object CloneUndo()
		{
			return new BaseLinePath(this);
		}

		public override string GetTypeName(TypeNameCase nameCase)
		{
			switch(nameCase)
			{
				case TypeNameCase.nominativeSingular:
					return ResourceHelper.GetString("strPolySingular");
				case TypeNameCase.nominativePlural:
					return ResourceHelper.GetString("strPolyPlural");
				case TypeNameCase.Genitive:
					return ResourceHelper.GetString("strPolyGenitive");
				default:
					return base.GetTypeName(nameCase);

			}
		}

		public override IList GetDataFromObject(bool deepCopyDataObjects)
		{
			IList provList = base.GetDataFromObject(deepCopyDataObjects);
			BasePropertiesCollList list = provList as BasePropertiesCollList;
			if (list != null)
			{
				// Fills Width and Height into the Filled2DProperties entry, if there is one, so
				// the data reflects the polygon's current flat extent.
				Filled2DProperties fprops = list.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties;
				if (fprops != null)
				{
					fprops.Width = Width;
					fprops.Height = Height;
				}
			}
			return provList;
		}

		/// <summary>
		/// Adds the custom tasks.
		/// </summary>
		/// <param name="customTasks">The list to which the tasks are added.</param>
		public virtual bool AddCustomTasks(CustomTaskList customTasks)
		{
			// Tasks are offered only when the active view is 2D, and the return value tells
			// whether any were added. Saving as a profile is offered only for a closed polygon.
			if (customTasks == null)
				throw new BaseArgumentNullException("customTasks");
			ViewMan viewMan = Application.ActiveViewMan;
			if (viewMan != null)
			{
				if (viewMan is ViewMan2D)
				{
					customTasks.Add(new CustomTask(ResourceHelper.GetString("mnuAdjustScaling"), new EventHandler(mnuAdjustScaling_Click), System.Windows.Forms.Shortcut.None));
					string text = string.Format("{0} {1}...", this.GetTypeName(TypeNameCase.nominativeSingular), ResourceHelper.GetString("strSeparateToLineSegments"));
					customTasks.Add(new CustomTask(text, new EventHandler(separateToLineSegments_Click), System.Windows.Forms.Shortcut.None));
					if (poly.Closed)
					{
						string bstr = ResourceHelper.GetString("mnuSaveSelectionAsProfile");
						customTasks.Add(new CustomTask(bstr, new EventHandler(saveAsProfile_Click), System.Windows.Forms.Shortcut.None));
					}				

					return true;
				}
			}
			return false;
		}

		public virtual bool IsModifiableBy(ReshapeModifications modification)
		{
			// Resize is refused. Every other reshape modification is allowed.
			if (modification.AnyFlagsSet(ReshapeModifications.Resize))
				return false;
			else
				return true;
		}

		public bool AlwaysReshape3D
		{
			get
			{
				return false;
			}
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
				// Returns a new Poly3 built from the polygon, not the field itself.
				return new Poly3(Polygon);
			}
		}

		public virtual Plane ReshapePlane
		{
			get
			{
				// A plane needs at least three points, so paths with fewer points return null.
				if (poly.PointCount < 3)
					return null;
				else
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
			set
			{}
		}

		public bool ResizeAtOnce
		{
			get
			{
				return false;
			}
		}
		public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
		{
			// Adds one offset per point, pointing from the point to the centre. With centre (1,1)
			// and point (3,1), the offset is (-2,0). It always returns true.
			Vector3 center = poly.GetCenter();
			foreach (Vector3 v in poly.Points)
			{
				toggleOffsets.Add(center-v);
			}

			return true;
		}
		public void TransformToggleOffset(Vector3 toggleOffset)
		{
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("Poly", poly);
		}

		public void RotateInViewPlane(Vector3 center, double angle)
		{
		}
    #endregion

    #region Properties

    [AssignableProperty(typeof(ResourceHelper), "strProps2D", AssignablePropertyType.IsStandard)]
		public Line2DProperties LineProps
		{
			get
			{
				// Looked up by type in objectProps. It returns null when no Line2DProperties entry
				// is there.
				return objectProps.GetTypedObject(typeof(Line2DProperties)) as Line2DProperties;
			}
		}

		public Cad.CyMath.Geo3D.Poly3 Polygon
		{
			get
			{
				return poly;
			}
		}

		public double Width
		{
			get
			{
				return poly.FlatWidth;
			}
		}

		public double Height
		{
			get
			{
				return poly.FlatHeight;
			}
		}

		public double Angle
		{
			get
			{
				return poly.FlatAngle;
			}
		}
		#endregion

		#region EventHandlers
		private void mnuAdjustScaling_Click(object sender, EventArgs e)
		{
			// Pushes a scaling tool onto the document tool stack, and that tool then works on this
			// path.
			ToolScaleGraphics2D tool = new ToolScaleGraphics2D(this, ResourceHelper.GetString("mnuAdjustScaling"));			
			objectDocument.ToolStack.Push(tool, true);			
		}
		private void separateToLineSegments_Click(object sender, EventArgs e)
		{
			ViewMan2D viewMan = Application.ActiveViewMan as ViewMan2D;
			IViewMap viewMap = Application.ActiveViewMap;
			if (viewMan == null || viewMap == null)
				return;
			Document doc = this.objectDocument;
			if (doc == null)
				return;
			string undoTitle = string.Format("{0} {1}", this.GetTypeName(TypeNameCase.nominativeSingular), ResourceHelper.GetString("strSeparateToLineSegments"));
			// Everything is grouped in one undo entry. The failure branch below closes it before
			// returning, so the entry never stays open.
			doc.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoTitle);
			bool isSection = (viewMan is ViewManSection);
			Line3List lines = poly.GetEdges();
			BaseObjectCollList newObjects = new BaseObjectCollList(lines.Count);
			foreach (Line3 l in lines)
			{
				try
				{
					// Zero-length edges are skipped, so a path with duplicate points yields no
					// degenerate lines.
					if (l.p1.NearEqual(l.p2))
						continue;
					BaseLine line = new BaseLine(viewMan.ViewManDoc, isSection, l.p1, l.p2, new Line2DProperties(typeof(BaseLine), 0, LineProps.LineProps), false);
					// Each new line is placed at the midpoint of its edge, and it inherits this
					// path's view-specific flag.
					line.Transformation.MoveTo(l.p1.MidPoint(l.p2));
					line.IsViewSpecific = IsViewSpecific;
					newObjects.Add(line);
				}
				catch (Exception exc)
				{
					// A failing edge is logged and skipped, so the other edges are still built.
					Logging.Log(this, exc);
				}
			}
			if (newObjects.Count > 0)
			{
				try
				{
					// View-specific lines go only into the active view map. Other lines go into
					// this path's foil.
					if (IsViewSpecific)
						doc.InsertExclusively(newObjects, viewMap, Document.UndoMode.CreateItem, true);
					else
						doc.Insert(newObjects, this.objectFoil, Document.UndoMode.CreateItem, true);
				}
				catch (Exception ex)
				{
					Logging.Log(this, ex);
					doc.DocUndoManager.CloseEntry();
					// If the insert fails, the method returns before the removal below, so the
					// path stays in the document.
					return;
				}
			}
			doc.DocUndoManager.CloseEntry();
			// The path is removed even when no line was built.
			doc.Remove(this);			
		}

		private void saveAsProfile_Click(object sender, EventArgs e)
		{
			ViewMan2D viewMan = Application.ActiveViewMan as ViewMan2D;
			if (viewMan == null)
				return;
			// Needs an active 2D view manager. Without one, nothing happens.
			viewMan.SavePolygonAsProfile(this, poly);
		}
		#endregion

		#region Interface ISnapable Implementierung
		public bool CheckValid(ISnapable otherSnabObject)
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

		public Cad.CyMath.Collections.Vector3List RestrictedDirs
		{
			get
			{
				return null;
			}
		}

		public CyMath.IGeo3D GetSnapGeo(ViewMan viewMan = null)
		{
			// Snap geometry exists only in 2D views. It is the view's 2D polygon turned back into
			// a Poly3.
			if (!(viewMan is ViewMan2D))
				return null;
			Poly2 geo = this.GetPoly2D((ViewMan2D) viewMan);
			return new Poly3(geo);
		}

		public System.Collections.Generic.List<Type> IncludeSnapTypes
		{
			get
			{
				return null;
			}
		}
		#endregion
		#region IGrapics2DElement

		public Poly2 DrawPoly
		{
			get
			{
				return LineProps.DrawnSymbolPolygon;
			}
		}

		public bool ReforceRedraw
		{
            get
            {
                // A redraw is forced only when a symbol is set and its y dimension is above 0.9.
                return (LineProps.Symbol != null && LineProps.SymbolDimensions.y > 0.9);
            }
		}

		public override LineProperties OrigLineProps
		{
			get
			{
				return LineProps.LineProps;
			}
		}
		
		public override bool AllowDrawCustom
		{
			get
			{
				return true;
			}
		}
		#endregion
		#region Helper
		private void InsertArrow(ViewMan2D viewMan, LineProperties lineProps)
		{			
			Line2DProperties lprops = LineProps;

			// no arrow at all
			if (lprops.ArrowType == 0)
				return;

			Line3List lines = poly.GetEdges();
			for (int i = 0; i < lines.Count; i++)
			{
				// Only the first and last edge are handled unless ArrowAtAllLines is set. With
				// three edges, i = 0 and i = 2 pass and i = 1 is skipped.
				if (lprops.ArrowAtAllLines || i <= 0 || i >= lines.Count - 1)
				{
                    ViewManSection section = viewMan as ViewManSection;
					if (section != null)
					{
						Line3 line = new Line3( lines[i] );
                        Vector3 line_p1 = new Vector3(line.p1);
                        Vector3 line_p2 = new Vector3(line.p2);
						// The end is extended by -ArrowWidth. The start is extended by ArrowWidth
						// only for an open arrow on the first edge, and otherwise by 0.
						line.Extend(lprops.ClosedArrow ? 0 : (i>0 ? 0 : lprops.ArrowWidth), -lprops.ArrowWidth);
						Line3 uLine = new Line3(line);
						// Copies of the edge are shifted up and down in z by ArrowHeight. The
						// arrow's outer points are the feet of perpendiculars from the edge start
						// onto these copies.
						uLine.p1.z += lprops.ArrowHeight;
						uLine.p2.z += lprops.ArrowHeight;
						Line3 lLine = new Line3(line);
						lLine.p1.z -= lprops.ArrowHeight;
						lLine.p2.z -= lprops.ArrowHeight;
						Vector3 p1 = null;
						Vector3 p2 = null;
						if (lprops.ArrowType == LineArrowType.AtStart || lprops.ArrowType==LineArrowType.Both)
						{
							if (lprops.ArrowAtAllLines || (i==0 && i < lines.Count-1))
							{
								p1 = lLine.PerpendicularPoint(line.p1);
								p2 = uLine.PerpendicularPoint(line.p1);
								// A null foot ends the whole method, so no arrows are drawn for
								// any later edge.
								if (p2 == null)
									return;
								Poly3 arrow = new Poly3();
								arrow.Points.Add(p1);
								// Closed arrows, and arrows on later edges, get a tip ArrowWidth
								// along the original edge. An open arrow on the first edge uses
								// the original start point as its tip.
								if (lprops.ClosedArrow || i>0)
								{
									Line3 lline = new Line3(line_p1, line_p2);
									arrow.Points.Add(lline.CreateCollinearPoint(lprops.ArrowWidth));
									arrow.Closed = lprops.ClosedArrow;
								}
								else
								{
									arrow.Points.Add(line_p1);
								}
								
								arrow.Points.Add(p2);
                                section.InsertPoly3NoClip(this, arrow, lineProps, HatchFillProperties.Empty, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
							}
						}
						// An end arrow is drawn on the last edge, or on every edge when AtEnd is
						// combined with ArrowAtAllLines. With Both, it is drawn on the last edge
						// only.
						if ((lprops.ArrowType == LineArrowType.AtEnd && (lprops.ArrowAtAllLines || i==lines.Count-1)) || (lprops.ArrowType==LineArrowType.Both && i==lines.Count-1))
						{
							p1 = lLine.PerpendicularPoint(line.p2);
							p2 = uLine.PerpendicularPoint(line.p2);
							Poly3 arrow = new Poly3();
							arrow.Points.Add(p1);
							arrow.Points.Add(line_p2);
							arrow.Points.Add(p2);
							arrow.Closed = lprops.ClosedArrow;
							section.InsertPoly3NoClip(this, arrow, lineProps,  HatchFillProperties.Empty, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
						}
					}
					else
					{

						Line3 line = lines[i];
						Vector2 p1 = new Vector2(line.p1);
						Vector2 p2 = new Vector2(line.p2);
						Line2 currLine = new Line2(p1, p2);
						// vec is the unit edge direction, and leftVec and rightVec are its two
						// perpendiculars. h1 and h2 lie ArrowHeight to either side of the tip, and
						// w2 lies ArrowWidth along the edge.
						Vector2 vec = p2.SubtractNormalized(p1);
						Vector2 leftVec = vec.Perpendiculared();
						Vector2 rightVec = vec.PerpendicularedRight();
						currLine.Extend(lprops.ClosedArrow ? 0 : (i>0 ? 0 : lprops.ArrowWidth), -lprops.ArrowWidth);

						// A start arrow is drawn on the first edge, or on every edge with
						// ArrowAtAllLines. It sits at the start point after the edge was extended.
						if ((lprops.ArrowType == LineArrowType.AtStart || lprops.ArrowType==LineArrowType.Both) && (lprops.ArrowAtAllLines || i == 0))
						{
							p1 = currLine.p1;
							Vector2 h1 = p1.AddedToPoint(lprops.ArrowHeight, rightVec);
							Vector2 w2 = p1.AddedToPoint(lprops.ArrowWidth, vec);
							Vector2 h2 = p1.AddedToPoint(lprops.ArrowHeight, leftVec);
							Poly2 arrow = new Poly2();
							arrow.Points.Add(h1);
							arrow.Points.Add(w2);
							arrow.Points.Add(h2);
							arrow.Closed = lprops.ClosedArrow;
							viewMan.InsertPoly2(this, arrow, lineProps, lprops.ArrowFillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
						}
						if (lprops.ArrowType == LineArrowType.AtEnd || lprops.ArrowType==LineArrowType.Both)
						{
							// In the top view an end arrow appears only on the last edge, even
							// when ArrowAtAllLines is set.
							if (i == lines.Count - 1)
							{
								p2 = currLine.p2;
								Vector2 h1 = p2.AddedToPoint(lprops.ArrowHeight, rightVec);
								Vector2 w2 = p2.AddedToPoint(lprops.ArrowWidth, vec);
								Vector2 h2 = p2.AddedToPoint(lprops.ArrowHeight, leftVec);
								Poly2 arrow = new Poly2();
								arrow.Points.Add(h1);
								arrow.Points.Add(w2);
								arrow.Points.Add(h2);
								arrow.Closed = lprops.ClosedArrow;
                                viewMan.InsertPoly2(this, arrow, lineProps, lprops.ArrowFillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
							}
						}
					}
				}
			}	
		}
		#endregion
	}
}
