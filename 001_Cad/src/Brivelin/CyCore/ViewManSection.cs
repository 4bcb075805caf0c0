/*
 * Turns document geometry into a 2D section view by clipping it against the section data's planes.
 * Point, segment, infinite-line and rectangle inserts are clipped here, InsertSolid splits solids
 * at each plane, and InsertMeshObject drops meshes whose bounds lie wholly outside one plane. With
 * hidden-line removal on, solids and meshes are kept as triangle sets per base object in
 * m_triObjs, recalcToDo is set, and RecalculateContent rebuilds their 2D polygons from one
 * HiddenLine computation. Mesh inserts made while the view is frozen or disabled are queued, and
 * Enable replays them before recalculating.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Brivelin.CyUtil;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Pool;
using Brivelin.CySolid;
using Brivelin.CyVisu;
using Brivelin.CyVisu.Public;
using Brivelin.CyCore.V2D;
using Brivelin.CyCore.Hatchures;
using Brivelin.CyCore.Sections;

using Brivelin.CyMath.HiddenLine;
using PlaneSide = Brivelin.CyMath.Util.PlaneSide;


namespace Brivelin.CyCore
{
	/// <summary>
	/// Serialized through GetObjectData and the protected SerializationInfo constructor; the
	/// triangle sets and the queued inserts are not written and start empty after loading.
	/// </summary>
	[Serializable]
	public class ViewManSection : ViewMan2D
	{
		/// <summary>
		/// Tag attached to every triangle handed to HiddenLine and to every 2D polygon
		/// RecalculateContent builds from the result; it links an output polyline back to its base
		/// object, its triangle set and, for solids, the face polygon the triangle came from.
		/// </summary>
		public class TriangleInfo
		{
			public BaseObject baseObject;
			public TriangledObject triangledObject;
			public Poly3Ex poly;
			/// <summary>
			/// True when the triangle came from a cut face in clippedFaceTris; RecalculateContent
			/// also sets it later for objects that show fill props in section views, so their faces
			/// get filled in its second pass.
			/// </summary>
			public bool clipped;
		}

		/// <summary>
		/// Holds the view-space triangles of one inserted solid or mesh plus the styles
		/// RecalculateContent uses to turn them into 2D polygons. faceTris carry uncut faces and
		/// clippedFaceTris the faces on a section cut; MeshInfo fills only faceTris.
		/// </summary>
		public abstract class TriangledObject
		{
			public Triangle3List faceTris;
			public Triangle3List clippedFaceTris;

			/// <summary>
			/// lineProps and fillProps style polygons built from faceTris, the clipped pair styles
			/// those from clippedFaceTris; callers assign all four after construction.
			/// </summary>
			public LineProperties lineProps;
			public HatchFillProperties fillProps;
			public LineProperties clippedLineProps;
			public HatchFillProperties clippedFillProps;
			public V2DObjectBehaviorFlags objectBehaviorFlags;

			public TriangledObject()
			{
				this.faceTris		= new Triangle3List();
				this.clippedFaceTris	= new Triangle3List();
			}
		}

		/// <summary>
		/// Triangle set of a solid that InsertSolid has already split at the clipping planes.
		/// </summary>
		public class SolidInfo : TriangledObject
		{
			public Solid solid;

			public Poly3ExList facePolys;
			public Poly3ExList clippedFacePolys;

			/// <summary>
			/// Calls Transform on the passed solid itself with viewTrans before reading its faces,
			/// so face polygons and triangles are all in view-manager coordinates.
			/// </summary>
			public SolidInfo(Solid solid, Matrix4 viewTrans)
			{
				this.solid = solid;
				this.solid.Transform(viewTrans);

				this.facePolys				= new Poly3ExList();
				this.clippedFacePolys		= new Poly3ExList();

				// The boolean picks which faces come back: false for uncut faces, true for faces
				// on the cut; both calls pass the same material argument as the splits in
				// InsertSolid.
				this.facePolys.AddRange(this.solid.GetFacesPolysMaterialSpecific(-4711,false));
				this.clippedFacePolys.AddRange(this.solid.GetFacesPolysMaterialSpecific(-4711,true));

				// The face polygons are kept as fields because each triangle's Tag points back to
				// its polygon, which RecalculateContent later uses to fill cut faces with their
				// full contours.
				_addToTriangles(this.facePolys,this.faceTris);
				_addToTriangles(this.clippedFacePolys,this.clippedFaceTris);

				this.faceTris.TrimToSize();
				this.clippedFaceTris.TrimToSize();
			}



			/// <summary>
			/// Triangulates each face polygon that passes the orientation test and appends its
			/// non-degenerate triangles to tris; faces without a computable plane are skipped.
			/// </summary>
			private void _addToTriangles(Poly3ExList poly3s,Triangle3List tris)
			{
				foreach (Poly3Ex poly in poly3s) 
				{
					Plane plane = poly.GetPolygonPlane();
					if (plane == null)
						continue;

					// Only Planes with a positive/negative z-component should get triangulated
					if ((poly.ContourCount == 1 && plane.Normal.z <= 0.0) ||
						(poly.ContourCount != 1 && plane.Normal.z >= 0.0))
						continue;

					// Only single-contour faces with normal z > 0 and multi-contour faces with
					// normal z < 0 reach this line; e.g. a single-contour face seen edge-on, z =
					// 0, yields no triangles. RecalculateContent repeats the same test on the
					// parent polygon.
					Triangle3List pTris = Tesselator.Tesselate(poly);
					if (pTris != null && pTris.Count > 0)
					{
						// Neighbours are found over the whole face triangulation, before near-zero
						// triangles are dropped; RecalculateContent reads the resulting per-edge
						// flags to decide which edges are outline edges.
						TriangleNeighbours.FindNeighbours(pTris);
						foreach (Triangle3 pTri in pTris) 
						{
							pTri.Tag = poly; // Need reference to poly2s contours

							if (!Util.NearZero(pTri.Area))
								tris.Add(pTri);
						}
					}
				}
			}
		}

		/// <summary>
		/// Triangle set of a scene node tree, collected recursively; clippedFaceTris stays empty,
		/// so meshes never yield cut-face polygons through this list.
		/// </summary>
		public class MeshInfo : TriangledObject
		{
			private ISceneNode meshObject;
			public MeshInfo(ISceneNode meshObject,Matrix4 viewTrans,ViewMan2D.Representation2D reprFlags)
			{
				this.meshObject		= meshObject;
				_addToTriangles(meshObject,viewTrans,reprFlags);

				this.faceTris.TrimToSize();
				this.clippedFaceTris.TrimToSize();
			}

			/// <summary>
			/// Walks the node and its descendants depth-first. A node with a display list adds its
			/// faces, transformed by its world matrix combined with viewTrans; a null node or null
			/// transform ends the walk at that point.
			/// </summary>
			private void _addToTriangles(ISceneNode node,Matrix4 viewTrans,ViewMan2D.Representation2D reprFlags)
			{
				if (node == null || viewTrans == null)
					return;

				IDisplayList sceneNodeDisplayList = node.DisplayList;
				if (sceneNodeDisplayList != null) 
				{
					Matrix4 meshTransform = node.WorldTransform.Matrix * viewTrans;
					int[] faceIndices = new int[3];
					Vector3 vec1 = new Vector3();
					Vector3 vec2 = new Vector3();
					Vector3 vec3 = new Vector3();
					Triangle3List meshObjectTris = new Triangle3List();

					for (int j=0; j<sceneNodeDisplayList.FaceCount; j++) 
					{
						sceneNodeDisplayList.GetFace(j,ref faceIndices[0],ref faceIndices[1],ref faceIndices[2]);

						// Faces with any negative vertex index are skipped.
						if (faceIndices[0]>=0 && faceIndices[1]>=0 && faceIndices[2]>=0)
						{
							sceneNodeDisplayList.GetVertex(faceIndices[0],vec1);
							sceneNodeDisplayList.GetVertex(faceIndices[1],vec2);
							sceneNodeDisplayList.GetVertex(faceIndices[2],vec3);

							vec1.Transform(meshTransform);
							vec2.Transform(meshTransform);
							vec3.Transform(meshTransform);

							Triangle3 tri = new Triangle3(vec1,vec2,vec3);
							// Only triangles whose view-space normal has positive z are kept for
							// hidden-line processing.
							if (tri.Normal.z > 0.0)
								meshObjectTris.Add(tri);
						}
					}

					// Neighbour flags are computed only when the representation asks for mesh
					// contours, and per node, so edges shared between triangles of different nodes
					// are not matched.
					if ((reprFlags & ViewMan2D.Representation2D.MeshObjectsContour) == ViewMan2D.Representation2D.MeshObjectsContour)
						TriangleNeighbours.FindNeighbours(meshObjectTris);

					this.faceTris.AddRange(meshObjectTris);
				}

				// Children are visited whether or not this node had a display list.
				for (int childIndex = 0;childIndex < node.ChildCount;childIndex++)
					this._addToTriangles(node.GetChild(childIndex),viewTrans,reprFlags);
			}
		}

		public class TriangledObjectList : System.Collections.Generic.List<TriangledObject>
		{
		}
		
		/// <summary>
		/// Maps each base object to the triangle sets stored for it while hidden-line removal is
		/// on.
		/// </summary>
		private class _triObjMmap : System.Collections.Generic.Dictionary<BaseObject,ViewManSection.TriangledObjectList>
		{
		}

		
		/// <summary>
		/// Queue of deferred inserts with at most one entry per base object, replayed by
		/// InsertAllEntries against the owning view manager.
		/// </summary>
		private class _insertActionList : System.Collections.Generic.List<_insertAction>
		{
			private ViewMan viewMan;
			/// <summary>
			/// True only while InsertAllEntries runs; InsertMeshObject reads it through Inserting
			/// to execute the call instead of queueing it again.
			/// </summary>
			private bool inserting;
			public _insertActionList(ViewMan viewMan)
			{
				this.viewMan = viewMan;
				this.inserting = false;
			}

			public bool Inserting
			{
				get
				{
					return this.inserting;
				}
			}

			/// <summary>
			/// Entries without a base object are ignored. A second entry for the same base object
			/// replaces the first in place and keeps its position; e.g. queueing A, B, then A again
			/// leaves [A', B].
			/// </summary>
			public void AddEntry(_insertAction entry)
			{
				if (entry.BaseObject == null)
					return;

				int i;
				bool bFound = false;
				for (i=0;i<this.Count;i++)
				{
					if (entry.BaseObject == this[i].BaseObject)
					{
						bFound = true;
						break;
					}
				}

				if (bFound)
				{
					this[i] = entry;
					return;
				}

				this.Add(entry);
			}
			/// <summary>
			/// Iterates backwards so RemoveAt does not shift entries still to be checked.
			/// </summary>
			public void RemoveEntry(BaseObject baseObject)
			{
				for (int i=this.Count-1;i >= 0 ;i--)
				{
					if (baseObject == this[i].BaseObject)
						this.RemoveAt(i);
				}
			}

			/// <summary>
			/// Runs every queued action, then empties the list. If an action throws, the list is
			/// not cleared, but the finally block still resets the inserting flag.
			/// </summary>
			public void InsertAllEntries()
			{
				this.inserting = true;
				try 
				{
					foreach (_insertAction entry in this) 
						entry.Insert(this.viewMan);
					this.Clear();
				}
				finally 
				{
					this.inserting = false;
				}
			}
		}

		/// <summary>
		/// One deferred insert call, holding the arguments it will be replayed with.
		/// </summary>
		abstract class _insertAction
		{
			private BaseObject baseObject;
			private LineProperties lineProps;
			private HatchFillProperties fillProps;
			private V2DObjectBehaviorFlags behaviorFlags;
			private int priority;

			protected _insertAction(BaseObject baseObject,LineProperties lineProps,HatchFillProperties fillProps,
				V2DObjectBehaviorFlags behaviorFlags,int priority)
			{
				this.baseObject = baseObject;
				this.lineProps = lineProps;
				this.fillProps = fillProps;
				this.behaviorFlags = behaviorFlags;
				this.priority = priority;
			}

			public BaseObject BaseObject
			{
				get 
				{
					return this.baseObject;
				}
			}
			public LineProperties LineProps
			{
				get 
				{
					return this.lineProps;
				}
			}
			public HatchFillProperties FillProps
			{
				get 
				{
					return this.fillProps;
				}
			}
			public V2DObjectBehaviorFlags BehaviorFlags
			{
				get 
				{
					return this.behaviorFlags;
				}
			}
			public int Priority
			{
				get 
				{
					return this.priority;
				}
			}

			public abstract void Insert(ViewMan viewMan);
		}

		/// <summary>
		/// Replays a queued InsertMeshObject; on a view manager that is not a ViewManSection the
		/// replay does nothing.
		/// </summary>
		class _insertMeshObject : _insertAction 
		{
			private ISceneNode meshObject;
			public _insertMeshObject(BaseObject baseObject,ISceneNode meshObject,
				LineProperties lineProps,HatchFillProperties fillProps,
				V2DObjectBehaviorFlags behaviorFlags,int priority)
				:base(baseObject,lineProps,fillProps,behaviorFlags,priority)
			{
				this.meshObject = meshObject;
			}

			public override void Insert(ViewMan viewMan)
			{
				ViewManSection viewManSection = viewMan as ViewManSection;
				if (viewManSection != null)
					viewManSection.InsertMeshObject(this.BaseObject,
													this.meshObject,
													this.LineProps,
													this.FillProps,
													this.BehaviorFlags,
													this.Priority);
			}
		}



		/// <summary>
		/// Source of the clipping planes for every clip test; the main constructor rejects null.
		/// </summary>
		protected SectionData sectionData;
		
		/// <summary>
		/// Triangle sets per base object, filled only in hidden-line mode and read by
		/// RecalculateContent. RemoveBaseObject drops an object's entry, and the copy constructor
		/// starts with an empty map.
		/// </summary>
		_triObjMmap m_triObjs = new _triObjMmap();
		/// <summary>
		/// Mesh inserts waiting while the view is frozen or disabled; every constructor creates it
		/// empty.
		/// </summary>
		private _insertActionList m_insertActionList;
		
		// hidden line removal
		private bool recalcToDo = false; // HLR: flag to recalculate the lines

		/// <summary>
		/// Line style for faces on the section cut.
		/// </summary>
		private LineProperties m_clipLineProps;
		/// <summary>
		/// Default hatch for cut faces; InsertSolid uses it for every cut face when
		/// applyClippingFill is true, otherwise only when the caller passes no fill.
		/// </summary>
		private HatchFillProperties m_clipDefaultFillProps;

		/// <summary>
		/// Styles for uncut faces; the line style is also the fallback when InsertSolid gets no
		/// line props.
		/// </summary>
		private LineProperties m_noClipLineProps;
		private HatchFillProperties m_noClipFillProps;

		/// <summary>
		/// When true, InsertSolid ignores the caller's clipped fill and uses
		/// m_clipDefaultFillProps.
		/// </summary>
		private bool applyClippingFill;

		/// <summary>
		/// Requires section data. Every application-wide invisible type except the one whose name
		/// equals the string literal is added to the exclusion list, skipping types already listed,
		/// before the default styles are set.
		/// </summary>
		public ViewManSection( Document doc, Matrix4 viewTrans, SectionData sectionData ) : base( doc, viewTrans )
		{
			if ( sectionData == null )
			{
				throw new BaseArgumentNullException("sectionData");
			}
			
			this.sectionData = sectionData;

			// we don't want to display some elements in section views
			foreach ( Type invisibleType in Application.InvisibleTypes )
			{
				if ( invisibleType.ToString() != "Brivelin.CyAEC.Elements.BaseCeiling" )
				{
					if ( !ViewVisibilities.ExcludedBaseObjectTypes.Contains( invisibleType ) )
					{
						ViewVisibilities.ExcludedBaseObjectTypes.Add( invisibleType );
					}
				}
			}
			this.m_insertActionList = new _insertActionList(this);
			this._setupDefaultLineProps();
		}
		
		/// <summary>
		/// Copies the section data and all four styles as new instances; the triangle map and the
		/// queue start empty and recalcToDo is false, so no hidden-line triangles are carried over.
		/// </summary>
		public ViewManSection( ViewManSection source ) : base( source )
		{
			this.sectionData = (SectionData)source.sectionData.Clone(); // clipping plane
			this.m_clipDefaultFillProps = new HatchFillProperties(source.m_clipDefaultFillProps); // hatch
			this.m_clipLineProps = new LineProperties(source.m_clipLineProps); // clip-linePro
			this.m_noClipFillProps = new HatchFillProperties(source.m_noClipFillProps); // hatch
			this.m_noClipLineProps = new LineProperties(source.m_noClipLineProps); // clip-linePro
			this.m_insertActionList = new _insertActionList(this);
			this.applyClippingFill = source.applyClippingFill;
		}
		
		/// <summary>
		/// Reads fields according to ViewManVersion; later steps can override earlier ones, e.g.
		/// for version 0 the fill defaults set by _setupDefaultLineProps are replaced again by the
		/// fill-property block below.
		/// </summary>
		protected ViewManSection( SerializationInfo info, StreamingContext context ) : base( info, context )
		{
			this.sectionData = (SectionData)info.GetValue( "SectionData", typeof(SectionData) );

			if ( ViewManVersion >= 3 ) // "ApplyClipFill" has been added in version 3
			{
				try 
				{
					// A missing entry is logged and applyClippingFill keeps its default of false.
					this.applyClippingFill = (bool)info.GetValue( "ApplyClipFill", typeof(bool) );
				}
				catch (SerializationException e) 
				{
					Logging.Log(this, "Deserialization constructor", e.Message, LoggingType.Error );
				}
			}

			if (ViewManVersion >= 1) // Hidden Line removal
			{
				this.m_clipLineProps		= (LineProperties)info.GetValue( "ClipLineProps", typeof (LineProperties));
				this.m_noClipLineProps		= (LineProperties)info.GetValue( "NoClipLineProps", typeof (LineProperties));
			}
			// Version 0 stored no line props, so defaults are used.
			if (ViewManVersion == 0)
			{
				this._setupDefaultLineProps();
			}

			try 
			{
				// Versions below 4 stored plain FillProperties, which are wrapped into hatch
				// properties; from version 4 on hatch properties are read directly, matching what
				// GetObjectData writes.
				if (ViewManVersion < 4) 
				{
					this.m_clipDefaultFillProps = new HatchFillProperties( (FillProperties)info.GetValue( "ClipDefaultFillProps", typeof (FillProperties) ) ); // hatch
					this.m_noClipFillProps = new HatchFillProperties( (FillProperties)info.GetValue( "NoClipFillProps", typeof (FillProperties) ) ); // hatch
				}
				else
				{
					this.m_clipDefaultFillProps	= (HatchFillProperties)info.GetValue( "ClipDefaultFillProps", typeof (HatchFillProperties) ); // hatch
					this.m_noClipFillProps		= (HatchFillProperties)info.GetValue( "NoClipFillProps", typeof (HatchFillProperties) ); // hatch
				}
			}
			catch (System.Exception exc)
			{
				// Any failure resets both fill styles to new default hatch properties instead of
				// aborting deserialization.
				Logging.Log(this,exc);
				this.m_clipDefaultFillProps = new HatchFillProperties();
				this.m_noClipFillProps = new HatchFillProperties();
			}

			// The queue is not serialized and starts empty.
			this.m_insertActionList = new _insertActionList(this);
		}

		public override bool PrefersViewSpecific
		{
			get
			{
				return true;
			}
		}

		public SectionData SectionData
		{
			get
			{
				return this.sectionData;
			}
			set
			{
				this.sectionData = value;
			}
		}

		/// <summary>
		/// Backed by the HiddenLineSection bit of RepresentationFlags; InsertSolid and
		/// InsertMeshObject choose between direct 2D output and triangle collection by this flag.
		/// </summary>
		public bool HiddenLineRemoval
		{
			get
			{
				return (this.RepresentationFlags & ViewMan2D.Representation2D.HiddenLineSection) == ViewMan2D.Representation2D.HiddenLineSection;
			}
			set
			{
				if (value)
					this.RepresentationFlags |= ViewMan2D.Representation2D.HiddenLineSection;
				else
					this.RepresentationFlags &= ~ViewMan2D.Representation2D.HiddenLineSection;
			}
		}

		// Line props visile side
		public LineProperties ClipLineProps 
		{
			get 
			{ 
				return m_clipLineProps; 
			} 
			set
			{ 
				m_clipLineProps = value; 
			}
		}

		// FillProps props visible side
		public HatchFillProperties ClipDefaultFillProps 
		{
			get 
			{ 
				return m_clipDefaultFillProps; 
			} 
			set
			{ 
				m_clipDefaultFillProps = value; 
			}
		}

		/// <summary>
		/// In InsertSolid, decides whether the global clip fill overrides the fill passed in.
		/// </summary>
		public bool ApplyClipFillPropsGenerally 
		{
			get 
			{ 
				return applyClippingFill; 
			} 
			set
			{ 
				applyClippingFill = value; 
			}
		}



		/// <summary>
		/// Returns null when no section data is set; InsideClipPlanes and the clip helpers throw on
		/// a null array.
		/// </summary>
		public Plane[] GetClippingPlanes()
		{
			Plane[] planes = null;
			if (this.sectionData != null)
				planes = this.sectionData.GetClippingPlanes();

			return planes;
		}

		/// <summary>
		/// Conservative box test: returns false only if, for one single plane, all eight corners
		/// report a side other than NONE or ON_PLANE. A box whose corners lie outside different
		/// planes still passes; e.g. four corners outside plane A and the other four outside plane
		/// B give true.
		/// </summary>
		public bool InsideClippingPlanes(BBox3 bBox)
		{
			if (bBox == null)
				throw new BaseArgumentNullException("bBox");

			Plane[] planes = null;
			if (this.sectionData != null)
				planes = this.sectionData.GetClippingPlanes();

			if (planes == null)
				throw new BaseNullReferenceException("ViewManSection: Clipping-Planes unexpectedly null");

			// The eight corners of the axis-aligned box, four at min.z and then four at max.z.
			Vector3 min = bBox.min;
			Vector3 max = bBox.max;
			Vector3 p1 = new Vector3(min.x,min.y,min.z);
			Vector3 p2 = new Vector3(min.x,max.y,min.z);
			Vector3 p3 = new Vector3(max.x,max.y,min.z);
			Vector3 p4 = new Vector3(max.x,min.y,min.z);
			Vector3 p5 = new Vector3(min.x,min.y,max.z);
			Vector3 p6 = new Vector3(min.x,max.y,max.z);
			Vector3 p7 = new Vector3(max.x,max.y,max.z);
			Vector3 p8 = new Vector3(max.x,min.y,max.z);

			foreach (Plane plane in planes) 
			{
				if (plane == null)
					continue;

				// The nested tests stop at the first corner that is NONE or ON_PLANE, which keeps
				// the box for this plane.
				PlaneSide side = plane.GetPlaneSide(p1);
				if (!(side == PlaneSide.NONE || side == PlaneSide.ON_PLANE))
				{
					side = plane.GetPlaneSide(p2);
					if (!(side == PlaneSide.NONE || side == PlaneSide.ON_PLANE))
					{
						side = plane.GetPlaneSide(p3);
						if (!(side == PlaneSide.NONE || side == PlaneSide.ON_PLANE))
						{
							side = plane.GetPlaneSide(p4);
							if (!(side == PlaneSide.NONE || side == PlaneSide.ON_PLANE))
							{
								side = plane.GetPlaneSide(p5);
								if (!(side == PlaneSide.NONE || side == PlaneSide.ON_PLANE))
								{
									side = plane.GetPlaneSide(p6);
									if (!(side == PlaneSide.NONE || side == PlaneSide.ON_PLANE))
									{
										side = plane.GetPlaneSide(p7);
										if (!(side == PlaneSide.NONE || side == PlaneSide.ON_PLANE))
										{
											side = plane.GetPlaneSide(p8);
											if (!(side == PlaneSide.NONE || side == PlaneSide.ON_PLANE))
												return false;
										}
									}
								}
							}
						}
					}
				}
			}

			// No plane had all corners outside, or every plane was null.
			return true;
		}
		/// <summary>
		/// Only when not frozen: replays queued mesh inserts, then rebuilds hidden lines if that
		/// mode is on, all before the base class is enabled. RecalculateContent still returns early
		/// unless recalcToDo was set.
		/// </summary>
		public override void Enable(bool immediateUpdate)
		{
			// Ich komme aus dem Freeze-Modus
			if (!this.IsFrozen) 
			{
				
				// The replay runs before base.Enable, so the queue's Inserting flag is what makes
				// InsertMeshObject execute instead of queueing again.
				this.m_insertActionList.InsertAllEntries();
				if (this.HiddenLineRemoval)
					this.RecalculateContent();
			}

			base.Enable(immediateUpdate);
		}

		/// <summary>
		/// Defaults: cut-face lines are the default line with width 0.5, uncut lines the default
		/// line, cut faces the default hatch and uncut faces an empty fill.
		/// </summary>
		private void _setupDefaultLineProps()
		{
			this.m_clipLineProps = new LineProperties(LineProperties.Default);
			this.m_clipLineProps.Width = 0.5f;
			this.m_noClipLineProps = new LineProperties(LineProperties.Default);

			this.m_clipDefaultFillProps = new HatchFillProperties(HatchFillProperties.DefaultHatch);
			this.m_noClipFillProps = new HatchFillProperties(HatchFillProperties.Empty);
		}

		/// <summary>
		/// Drops the object's triangle sets and marks hidden lines for recalculation, and removes
		/// any queued insert so a later Enable does not add the object again.
		/// </summary>
		public override void RemoveBaseObject( BaseObject baseObject, bool updateOnly )
		{
			if (this.m_triObjs.ContainsKey(baseObject))
			{
				this.m_triObjs.Remove(baseObject);
				this.recalcToDo = true;
			}

			// Referenz-Element wird wieder entfernt, bevor wir es hinzufügen
			this.m_insertActionList.RemoveEntry(baseObject);
			base.RemoveBaseObject(baseObject,updateOnly);
		}
		/// <summary>
		/// Disables around the bulk insert so meshes are queued and hidden-line recalculation
		/// waits; re-enabling replays the queue and recalculates once. If the view was disabled on
		/// entry it stays disabled.
		/// </summary>
		public override void InsertAllObjects()
		{
			bool bWasEnabled = false;
			if (this.viewManagerEnabled)
			{
				this.Disable(false);
				bWasEnabled = true;
			}

			foreach (BaseObject baseObject in this.document.DocumentGroup.BaseObjectList)
				this.InsertRepresentation(baseObject);

			if (bWasEnabled)
				this.Enable(true);
		}

		/// <summary>
		/// Same disable and re-enable bracket as InsertAllObjects; each document object is asked to
		/// remove its representation from this view.
		/// </summary>
		public override void RemoveAllObjects(bool updateOnly)
		{
			bool bWasEnabled = false;
			if (this.viewManagerEnabled)
			{
				this.Disable(false);
				bWasEnabled = true;
			}

			foreach (BaseObject baseObject in this.document.DocumentGroup.BaseObjectList)
				baseObject.RemoveRepresentation(this,updateOnly);

			if (bWasEnabled)
				this.Enable(true);
		}

		/// <summary>
		/// Leaving the frozen state while enabled runs a Disable and Enable cycle, so Enable
		/// replays the queue and recomputes hidden lines.
		/// </summary>
		protected override void FrozenStateChanged(bool toFrozen)
		{
			if (!toFrozen && this.ViewManagerEnabled)
			{
				this.Disable(true);
				this.Enable(true);
			}
			base.FrozenStateChanged(toFrozen);
		}


		/// <summary>
		/// Any change of the representation flags, the hidden-line bit included, re-inserts all
		/// objects so each takes the matching path.
		/// </summary>
		protected override void AdjustToRepresentationFlags()
		{
			this.ReInsertAllObjects();
		}

		/// <summary>
		/// FRONT of any plane wins at once; otherwise ON_PLANE if the point lies on at least one
		/// plane, else NONE. E.g. two planes giving ON_PLANE and NONE yield ON_PLANE. Null planes
		/// are ignored.
		/// </summary>
		protected virtual PlaneSide GetClipPlanesSide(Vector3 point,Plane[] clippingPlanes)
		{
			if (point == null)
				throw new BaseArgumentNullException("point");
			if (clippingPlanes == null)
				throw new BaseArgumentNullException("clippingPlanes");

			bool onOnePlane = false;
			foreach (Plane plane in clippingPlanes) 
			{
				if (plane == null)
					continue;

				PlaneSide side = plane.GetPlaneSide(point);
				if (side == PlaneSide.FRONT)
					return PlaneSide.FRONT;
				else if (side == PlaneSide.ON_PLANE)
					onOnePlane = true;

			}

			if (onOnePlane)
				return PlaneSide.ON_PLANE;

			return PlaneSide.NONE;

		}

		/// <summary>
		/// A point counts as inside unless it lies in front of some plane, so points on a plane are
		/// kept.
		/// </summary>
		protected virtual bool InsideClipPlanes(Vector3 point,Plane[] clippingPlanes)
		{
			return (PlaneSide.FRONT != this.GetClipPlanesSide(point,clippingPlanes));
		}
		
		/// <summary>
		/// Returns the part of the segment not in front of any plane, or null when nothing remains.
		/// </summary>
		protected virtual Line3 GetClippedLineSegment(Vector3 point1,Vector3 point2,Plane[] clippingPlanes)
		{
			bool p1InsideClipPlanes = InsideClipPlanes(point1,clippingPlanes);
			bool p2InsideClipPlanes = InsideClipPlanes(point2,clippingPlanes);
			
			if (p1InsideClipPlanes & p2InsideClipPlanes)
				return new Line3(point1,point2); // Linie ist über die ganze Länge sichtbar
			
			Vector3 clippedPt1 = new Vector3(point1);
			Vector3 clippedPt2 = new Vector3(point2);
			Vector3List clippedPts = new Vector3List();
			foreach (Plane plane in clippingPlanes) 
			{
				if (plane == null)
					continue;

				// The plane point is the normal scaled by D from the origin; with the normal it
				// defines the plane for the intersection.
				Vector3 normal = new Vector3(plane.Normal);
				Vector3 planePt = new Vector3() + normal * plane.D;
				Vector3 cutPt = Vector3.IntersectionLinePlane(clippedPt1,clippedPt2,planePt,normal);
				// Cuts are tested against the current, possibly shortened segment, so each plane
				// can only shorten it further.
				if (cutPt != null && Vector3.OnLineSegment(cutPt,clippedPt1,clippedPt2)) 
				{
					// With one end inside, the outside end moves to the cut; e.g. p1 inside and a
					// cut at the middle of the segment give p1 to the middle point.
					if (p1InsideClipPlanes || p2InsideClipPlanes) 
					{
						if (p1InsideClipPlanes)
							clippedPt2 = cutPt;
						else
							clippedPt1 = cutPt;
					}
					else
						// Die Linie liegt zum Teil auf bzw. außerhalb der Plane.
						clippedPts.Add(cutPt);
				}
			}
			
			// With both ends outside, only cut points lying inside every plane count, and exactly
			// two are needed to form the visible piece; with one or three the segment is dropped.
			if (p1InsideClipPlanes || p2InsideClipPlanes) 
				return new Line3(clippedPt1,clippedPt2);
			else 
			{
				Vector3List insidePts = new Vector3List();
				foreach (Vector3 clippedPt in clippedPts) 
				{
					if (this.InsideClipPlanes(clippedPt,clippingPlanes))
						insidePts.Add(clippedPt);
				}
				
				if (insidePts.Count == 2)
					return new Line3(insidePts[0],insidePts[1]);
			}
			
			// Die Linie liegt vollständig außerhalb
			return null;
		}
		/// <summary>
		/// Intersects the infinite line through both points with every plane and keeps the cut
		/// points inside all planes. Only exactly two give a segment; e.g. a single plane gives at
		/// most one cut, so null comes back and InsertInfiniteLine decides from the two points
		/// instead.
		/// </summary>
		protected virtual Line3 ClipInfiniteLine(Vector3 point1,Vector3 point2,Plane[] clippingPlanes)
		{
			Vector3List planeSplitPts = new Vector3List();
			foreach (Plane plane in clippingPlanes) 
			{
				if (plane == null)
					continue;

				Vector3 normal = new Vector3(plane.Normal);
				Vector3 planePt = new Vector3() + normal * plane.D;
				Vector3 cutPt = Vector3.IntersectionLinePlane(point1,point2,planePt,normal);
				if (cutPt != null)
					planeSplitPts.Add(cutPt);
			}
			Vector3List insidePts = new Vector3List();
			foreach (Vector3 clippedPt in planeSplitPts) 
			{
				if (this.InsideClipPlanes(clippedPt,clippingPlanes))
					insidePts.Add(clippedPt);
			}

			if (insidePts.Count == 2)
				return new Line3(insidePts[0],insidePts[1]);

			return null;
		}
		
		/// <summary>
		/// Returns the rectangle in view-manager 2D coordinates, clipped when any corner lies in
		/// front of a plane, or null when nothing remains.
		/// </summary>
		protected virtual Poly2Ex GetClippedRect(Vector3 point1,Vector3 point2,Vector3 point3,Vector3 point4,Plane[] clippingPlanes)
		{
			bool p1InsideClipPlanes = InsideClipPlanes(point1,clippingPlanes);
			bool p2InsideClipPlanes = InsideClipPlanes(point2,clippingPlanes);
			bool p3InsideClipPlanes = InsideClipPlanes(point3,clippingPlanes);
			bool p4InsideClipPlanes = InsideClipPlanes(point4,clippingPlanes);
			if (p1InsideClipPlanes && p2InsideClipPlanes && p3InsideClipPlanes && p4InsideClipPlanes) 
			{
				// Rechteck ist über die ganze Länge sichtbar
				Vector2List pts = new Vector2List();
				// WCtoViewManC converts each corner before it is reduced to 2D.
				pts.Add(new Vector2(this.WCtoViewManC(point1)));
				pts.Add(new Vector2(this.WCtoViewManC(point2)));
				pts.Add(new Vector2(this.WCtoViewManC(point3)));
				pts.Add(new Vector2(this.WCtoViewManC(point4)));
				return new Poly2Ex(new Poly2(pts,true));
			}

			// Partly hidden rectangles go through ClipPoly3 as a closed 3D polygon.
			Vector3List planePts = new Vector3List();
			planePts.Add(point1);
			planePts.Add(point2);
			planePts.Add(point3);
			planePts.Add(point4);
			Poly3 poly = new Poly3(planePts,true);
			// ClipPoly3 returns null when the rectangle lies wholly on the discarded side of a plane.
			Poly3 clippedPoly = this.ClipPoly3(poly, clippingPlanes);
			if (clippedPoly == null)
				return null;

			Vector2List insidePts = new Vector2List();
			foreach (Vector3 pt in clippedPoly.Points) 
			{
				if (pt == null)
					continue;

				insidePts.Add(new Vector2(this.WCtoViewManC(pt)));
			}

			return new Poly2Ex(new Poly2(insidePts,true));
		}
		
		/// <summary>
		/// Clips the polyline against the section planes and reconstructs it with the new 
		/// points.
		/// </summary>
		/// <param name="poly">contains the 3D polyline in viewmanager-coordinates.</param>
		/// <returns>contains the 3D polyline in viewmanager-coordinates which was clipped against the section planes.</returns>
		protected virtual Poly3 ClipPoly3(Poly3 poly,Plane[] clippingPlanes)
		{
			// Only closed polygons are clipped; null input, an open polygon or a null plane array
			// give null, which GetClippedRect treats as fully hidden.
			if (poly == null || !poly.Closed || clippingPlanes == null)
				return null;

			// The polygon and its reversed copy form a flat solid with two opposite faces, so the
			// shape can be cut with Solid.Split.
			Solid rectSolid = new Solid();
			Vector3List points = poly.Points.Copy();
			points.Reverse();
			Poly3 reversedPoly = new Poly3(points, true);
			Poly3List rectPolys = new Poly3List();
			rectPolys.Add(poly);
			rectPolys.Add(reversedPoly);
			rectSolid.Construct(rectPolys);
			
			bool wasClippedSuccessfully = false;
			Solid clippedRect = new Solid(rectSolid);
			foreach (Plane plane in clippingPlanes) 
			{
				if (plane == null)
					continue;

				// Each split works on a copy. The kept piece replaces the current solid only if it
				// is not empty. If only the discarded piece remains, nothing is visible.
				Solid currentRect = new Solid(clippedRect);
				Solid discardedRect = new Solid();
				Solid aRect = new Solid();
				// The third argument receives the kept piece and the second the discarded one, as
				// the branches below use them.
				currentRect.Split(plane,discardedRect,aRect,-4711);
			
				// When both pieces are empty neither branch runs and the current solid is kept for
				// the next plane.
				if (!aRect.IsEmpty) 
				{
					clippedRect.Dispose();
					discardedRect.Dispose();
					clippedRect = aRect;
					wasClippedSuccessfully = true;
				}
				else if (!discardedRect.IsEmpty)
				{
					clippedRect.Dispose();
					discardedRect.Dispose();
					return null;
				}
			}

			// The first contour of the first face polygon is the result; with no successful split,
			// or if the solid has no faces, the input polygon is returned unchanged.
			if (wasClippedSuccessfully) 
			{
				Poly3ExList clippedPolys = clippedRect.FacesPolys();
				if (clippedPolys != null && clippedPolys.Count > 0)
					return clippedPolys[0].Contours[0];
				else
					return poly;
			}
			else
				return poly;
		}

		protected void RecalculateContent()
		{
			if (this.IsFrozen || !this.HiddenLineRemoval || !this.recalcToDo)
				return;

			this.recalcToDo = false;
			
			HiddenLine hLine = new HiddenLine( eUnitOfMeasurement.METER_3 );

			foreach (BaseObject baseObj in m_triObjs.Keys)
			{
				if (baseObj == null)
					continue;

				// Earlier hidden-line output of this object is recognised by its TriangleInfo tag;
				// its other 2D objects stay. Iterating backwards keeps RemoveAt from skipping
				// entries.
				V2DObjectList v2objs = this.baseObjV2dObjListDict[baseObj];
				if (v2objs != null)
				{
					for (int i=v2objs.Count - 1;i >= 0;i--)
					{
						V2DObject specV2dObj = v2objs[i];
						if (specV2dObj == null)
							continue;

						if (!(specV2dObj.Tag is TriangleInfo))
							continue;

						v2objs.RemoveAt(i); 
	
						// When updates are accumulated, the removed object's drawing area is
						// recorded for redraw.
						if (this.accumulateUpdates)
						{
							V2DBoundingBox v2dRect = specV2dObj.GetDrawingRect(this,null);
							this.invalidationRects.Add( v2dRect );
						}
					}
				}

				// Erzeuge neue Hidden Lines
				TriangledObjectList triangledObjs = this.m_triObjs[baseObj];
				// Every stored triangle gets its own TriangleInfo, passed to AddTriangle as its
				// tag.
				if (triangledObjs != null) {
				
					foreach (TriangledObject uniTriObj in triangledObjs)
					{
						if (uniTriObj.faceTris != null)
						{
							foreach (Triangle3 tri in uniTriObj.faceTris)
							{
								TriangleInfo triInfo = new TriangleInfo();
								triInfo.baseObject = baseObj;
								triInfo.triangledObject = uniTriObj;
								triInfo.clipped = false;
								triInfo.poly = tri.Tag as Poly3Ex;
								// An edge whose neighbour flag is not set is passed as an outline
								// edge; edges that FindNeighbours flagged are passed as inner
								// edges.
								bool isEdgeLine1 = !TriangleNeighbours.TriangleGetFlag(tri,0);
								bool isEdgeLine2 = !TriangleNeighbours.TriangleGetFlag(tri,1);
								bool isEdgeLine3 = !TriangleNeighbours.TriangleGetFlag(tri,2);
								hLine.AddTriangle(tri.p1,tri.p2,tri.p3,isEdgeLine1,isEdgeLine2,isEdgeLine3,false,triInfo);
							}
						}
						if (uniTriObj.clippedFaceTris != null)
						{
							// Cut-face triangles are added the same way but tagged as clipped.
							foreach (Triangle3 tri in uniTriObj.clippedFaceTris)
							{
								TriangleInfo triInfo = new TriangleInfo();
								triInfo.baseObject = baseObj;
								triInfo.triangledObject = uniTriObj;
								triInfo.clipped = true;
								triInfo.poly = tri.Tag as Poly3Ex;
								bool isEdgeLine1 = !TriangleNeighbours.TriangleGetFlag(tri,0);
								bool isEdgeLine2 = !TriangleNeighbours.TriangleGetFlag(tri,1);
								bool isEdgeLine3 = !TriangleNeighbours.TriangleGetFlag(tri,2);
								hLine.AddTriangle(tri.p1,tri.p2,tri.p3,isEdgeLine1,isEdgeLine2,isEdgeLine3,false,triInfo);
							}
						}
					}
				}
			}
			
			// One computation covers the triangles of all stored objects.
			Poly2List hLineResults = hLine.Compute();
			if (hLineResults != null) 
			{

				// Sammle pro Objekt die HLR-Information, die es betreffen.
				Dictionary<BaseObject,List<KeyValuePair<hPolyLine,TriangleInfo>>> baseObjectHLines 
					= new Dictionary<BaseObject,System.Collections.Generic.List<KeyValuePair<hPolyLine,TriangleInfo>>>();
				foreach (Poly2 hLineResult in hLineResults) 
				{
					// Each result is cast to hPolyLine and its HiddenTag read as TriangleInfo;
					// results without one are skipped.
					hPolyLine hPolyLine = (hPolyLine)hLineResult;
					if (hPolyLine == null)
						continue;

					TriangleInfo triInfo = hPolyLine.HiddenTag as TriangleInfo;
					if (triInfo == null)
						continue;

					List<KeyValuePair<hPolyLine,TriangleInfo>> hPolyLineList;
					// Results are grouped per base object so each object's polygons are built
					// together.
					if (baseObjectHLines.ContainsKey(triInfo.baseObject)) 
						hPolyLineList = baseObjectHLines[triInfo.baseObject];
					else 
					{
						hPolyLineList = new List<KeyValuePair<hPolyLine,TriangleInfo>>();
						baseObjectHLines.Add(triInfo.baseObject,hPolyLineList);
					}

					hPolyLineList.Add(new KeyValuePair<hPolyLine,TriangleInfo>(hPolyLine,triInfo));
				}

				// Jetzt je Objekt die V2DPolygone und V2DPolyline erzeugen.
				foreach (BaseObject baseObject in baseObjectHLines.Keys) 
				{
					List<KeyValuePair<hPolyLine,TriangleInfo>> objHLineList = baseObjectHLines[baseObject];
					if (objHLineList == null)
						continue;

					// Zunächst die ungeclippten Polygone und Polylinien, die KEINE Hidden-Lines repräsentieren,
					// also Kanten des Objektes, die möglicherweise unterschiedliche Dicken/Farbe haben.
					foreach (KeyValuePair<hPolyLine,TriangleInfo> hLineInfo in objHLineList) 
					{
						// First pass: uncut results become polygons with the set's unclipped
						// styles.
						hPolyLine hLine_ = hLineInfo.Key;
						TriangleInfo triInfo = hLineInfo.Value;
						if (hLine_ == null || triInfo == null || triInfo.clipped)
							continue;

						if (hLine_.Points == null || hLine_.Points.Count == 0)
							continue;
						
						Poly2Ex poly2 = new Poly2Ex();
						poly2.Contours.Add(hLine_);

						V2DPolygon v2DPolygon = new V2DPolygon(poly2, 
															   triInfo.triangledObject.fillProps,
															   triInfo.triangledObject.lineProps,
															   triInfo.triangledObject.objectBehaviorFlags,
															   triInfo.baseObject.DrawingPriority);
						// Setting clipped on this TriangleInfo also affects the second pass, which
						// reads the same objects from objHLineList, so the triangle's parent face
						// is then filled with the cut styles as well.
						if (baseObject.ShowFillPropsInSectionView)
							triInfo.clipped = true;

						v2DPolygon.Tag = triInfo;
						this.InsertV2DObject(triInfo.baseObject,v2DPolygon);
					}

					// Jetzt die geclippten Polylinien/Polygone, welche die Schnittflächen am Clipping-Plane darstellen.
					Dictionary<Poly3Ex,TriangleInfo> clippedObjPoly3Dict = new Dictionary<Poly3Ex,TriangleInfo>();
					foreach (KeyValuePair<hPolyLine,TriangleInfo> hLineInfo in objHLineList) 
					{
						TriangleInfo triInfo = hLineInfo.Value;
						if (triInfo == null || !triInfo.clipped)
							continue;
					
						Poly3Ex objPoly = triInfo.poly; // Parent-Polygon von dem wir unsere hPolyLine bekommen haben.
						if (objPoly == null) 
						{
							// Ohne Parent-Polygon wird die hPolyLine direkt als geclipptes V2DPolygon eingefügt.
							if (hLineInfo.Key != null && hLineInfo.Key.Points != null && hLineInfo.Key.Points.Count > 0) 
							{
								Poly2Ex poly2 = new Poly2Ex();
								poly2.Contours.Add(hLineInfo.Key);


								V2DPolygon clippedV2dPolygon = new V2DPolygon(poly2, 
										   triInfo.triangledObject.clippedFillProps,
										   triInfo.triangledObject.clippedLineProps,
										   triInfo.triangledObject.objectBehaviorFlags,
										   triInfo.baseObject.DrawingPriority);
								clippedV2dPolygon.Tag = triInfo;
								this.InsertV2DObject(triInfo.baseObject,clippedV2dPolygon);
							}
							continue;
						}

						// Each parent face is drawn once however many of its triangles produced
						// results, using the styles of the first TriangleInfo seen; faces failing
						// the orientation test used for triangulation are skipped.
						if (!clippedObjPoly3Dict.ContainsKey(objPoly)) 
						{
							Plane clippedPoly3Plane = objPoly.GetPolygonPlane();
							if (clippedPoly3Plane != null) 
							{
								if (!((objPoly.ContourCount == 1 && clippedPoly3Plane.Normal.z > 0.0) ||
									(objPoly.ContourCount != 1 && clippedPoly3Plane.Normal.z < 0.0))) 
									continue;
									
								clippedObjPoly3Dict.Add(objPoly,triInfo);
							}

						}
						
					}
					
					// Parent faces are drawn as whole polygons from their contours, not from the
					// hidden-line pieces.
					foreach (KeyValuePair<Poly3Ex,TriangleInfo> pair in clippedObjPoly3Dict) 
					{
						Poly3Ex clippedPoly3 = pair.Key;
						TriangleInfo triInfo = pair.Value;

						// Die Kontur des geclippten Polygons wird in 2D neu zusammengesetzt: 
						// bei mehreren Konturen ist die letzte die Außenkontur, die übrigen sind Löcher.
						Poly2Ex poly2 = new Poly2Ex();
						// Points were taken after SolidInfo transformed the solid with the view
						// matrix; each becomes a 2D vector. E.g. a face with three contours gets
						// contour 2 as outline and contours 0 and 1 as holes.
						if (clippedPoly3.ContourCount == 1)
						{
							Poly2 clippedPoly2JustShown = new Poly2();
							
							foreach (Vector3 p3Pt in clippedPoly3.Contours[0].Points) 
								clippedPoly2JustShown.Points.Add(new Vector2(p3Pt));

							poly2.AddContour(clippedPoly2JustShown);
						}
						else 
						{
							Poly2 poly2Contour = new Poly2();
							foreach (Vector3 p3Pt in clippedPoly3.Contours[clippedPoly3.ContourCount - 1].Points) 
								poly2Contour.Points.Add(new Vector2(p3Pt));
					
							poly2.AddContour(poly2Contour);
							
							for (int i = 0;i < clippedPoly3.ContourCount - 1;i++) 
							{
								poly2Contour = new Poly2();
								foreach (Vector3 p3Pt in clippedPoly3.Contours[i].Points) 
									poly2Contour.Points.Add(new Vector2(p3Pt));
									
								poly2.AddHole(poly2Contour);
							}
						}
						
						// Nothing is inserted when the first contour has no point list.
						if (poly2.Contours != null && poly2.Contours.Count > 0 && poly2.Contours[0].Points != null) 
						{
							V2DPolygon clippedV2dPolygon = new V2DPolygon(poly2, 
																		  triInfo.triangledObject.clippedFillProps,
																		  triInfo.triangledObject.clippedLineProps,
																		  triInfo.triangledObject.objectBehaviorFlags,
																		  triInfo.baseObject.DrawingPriority);
							clippedV2dPolygon.Tag=triInfo;
							this.InsertV2DObject(triInfo.baseObject,clippedV2dPolygon);
						}
					}
				}
			}
		}
		
		
		
		/// <summary>
		/// Writes the section data, the four styles and the clip-fill switch; the triangle map and
		/// the queue are not stored.
		/// </summary>
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );

			info.AddValue("SectionData", this.sectionData );
			info.AddValue( "ClipLineProps", this.m_clipLineProps );
			info.AddValue( "ClipDefaultFillProps", this.m_clipDefaultFillProps );
			info.AddValue( "NoClipLineProps", this.m_noClipLineProps );
			info.AddValue( "NoClipFillProps", this.m_noClipFillProps );
			info.AddValue( "ApplyClipFill", this.applyClippingFill );

		}
		
		/// <summary>
		/// This method is used to create a copy of the current object instance and it assigns a new GUID to it. Different to the copy constructor this method will also allow a overridden by  any subclass. 
		/// </summary>
		public override object Clone()
		{
			// The copy gets a new GUID; the copy constructor decides what else is copied.
			ViewManSection viewMan = new ViewManSection( this );
			viewMan.viewManGuid = Guid.NewGuid();
			return viewMan;
		}

		/// <summary>
		/// Points in front of any plane are dropped.
		/// </summary>
		public override void InsertPoint(BaseObject baseObject, Vector3 point,MarkerProperties markerProps,V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			Plane[] clippingPlanes = this.GetClippingPlanes();
			if (this.InsideClipPlanes(point,clippingPlanes))
				base.InsertPoint(baseObject,point,markerProps,objectBehaviorFlags,priority);
		}

		/// <summary>
		/// Overloads without a priority forward with baseObject.DrawingPriority, so baseObject must
		/// not be null.
		/// </summary>
		public override void InsertPoint(BaseObject baseObject, Vector3 point,MarkerProperties markerProps,V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertPoint(baseObject,point,markerProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}

		/// <summary>
		/// Inserts only the clipped part of the segment; a fully hidden segment adds nothing.
		/// </summary>
		public override void InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2, 
											   LineProperties lineProps,V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			Plane[] clippingPlanes = this.GetClippingPlanes();
			Line3 clipLine = this.GetClippedLineSegment(point1,point2,clippingPlanes);
			if (clipLine != null)
				base.InsertLineSegment(baseObject,clipLine.p1,clipLine.p2,lineProps,objectBehaviorFlags,priority);
		}
		public override void InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2, 
											   LineProperties lineProps,V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertLineSegment(baseObject,point1,point2,lineProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}

		/// <summary>
		/// NoClip variants go to the base class directly without any plane test; InsertSolid uses
		/// them for polygons it has already split.
		/// </summary>
		public void InsertLineSegmentNoClip(BaseObject baseObject, Vector3 point1, Vector3 point2, 
											LineProperties lineProps,V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			base.InsertLineSegment(baseObject,point1,point2,lineProps,objectBehaviorFlags,priority);
		}
		public void InsertLineSegmentNoClip(BaseObject baseObject, Vector3 point1, Vector3 point2, 
											LineProperties lineProps,V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			base.InsertLineSegment(baseObject,point1,point2,lineProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}
		public void InsertLineSegmentNoClip(BaseObject baseObject, Vector2 point1, Vector2 point2, 
											LineProperties lineProps,V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			base.InsertLineSegment(baseObject,point1,point2,lineProps,objectBehaviorFlags,priority);
		}
		public void InsertLineSegmentNoClip(BaseObject baseObject, Vector2 point1, Vector2 point2, 
											LineProperties lineProps,V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			base.InsertLineSegment(baseObject,point1,point2,lineProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}
		/// <summary>
		/// A clipped infinite line becomes a finite segment. When ClipInfiniteLine yields nothing,
		/// the unbounded line is kept only if both defining points are inside.
		/// </summary>
		public override void InsertInfiniteLine(BaseObject baseObject, Vector3 point1, 
												Vector3 point2, LineProperties lineProps,V2DObjectBehaviorFlags objectBehaviorFlags,
												int priority)
		{
			Plane[] clippingPlanes = this.GetClippingPlanes();
			Line3 clipLine = this.ClipInfiniteLine(point1,point2,clippingPlanes);
			if (clipLine != null)
				base.InsertLineSegment(baseObject,clipLine.p1,clipLine.p2,lineProps,objectBehaviorFlags,priority);
			else if (this.InsideClipPlanes(point1,clippingPlanes) && this.InsideClipPlanes(point2,clippingPlanes))
				base.InsertInfiniteLine(baseObject,point1,point2,lineProps,objectBehaviorFlags,priority);
		}
		public override void InsertInfiniteLine(BaseObject baseObject, Vector3 point1, 
												Vector3 point2, LineProperties lineProps,V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertInfiniteLine(baseObject,point1,point2,lineProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}

		public void InsertInfiniteLineNoClip(BaseObject baseObject, Vector3 point1, 
											 Vector3 point2, LineProperties lineProps,V2DObjectBehaviorFlags objectBehaviorFlags,
											 int priority)
		{
			base.InsertInfiniteLine(baseObject,point1,point2,lineProps,objectBehaviorFlags,priority);
		}
		public void InsertInfiniteLineNoClip(BaseObject baseObject, Vector3 point1, 
											 Vector3 point2, LineProperties lineProps,V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			base.InsertInfiniteLine(baseObject,point1,point2,lineProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}

		/// <summary>
		/// Clipped rectangles are already in view-manager 2D coordinates and are inserted as a 2D
		/// polygon directly.
		/// </summary>
		public override void InsertRect(BaseObject baseObject, Vector3 pt1,Vector3 pt2,Vector3 pt3,Vector3 pt4,
										LineProperties lineProps,HatchFillProperties fillProps,
										V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			Plane[] clippingPlanes = this.GetClippingPlanes();
			Poly2Ex poly = this.GetClippedRect(pt1,pt2,pt3,pt4,clippingPlanes);
			if (poly != null) 
			{
				V2DPolygon v2dPolygon = new V2DPolygon(poly,fillProps,lineProps,objectBehaviorFlags,priority);
				this.InsertV2DObject(baseObject,v2dPolygon);
			}
		}
		public override void InsertRect(BaseObject baseObject, Vector3 pt1,Vector3 pt2,Vector3 pt3,Vector3 pt4,
										LineProperties lineProps,HatchFillProperties fillProps,
										V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertRect(baseObject,pt1,pt2,pt3,pt4,lineProps,fillProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}

		public void InsertRectNoClip(BaseObject baseObject, Vector3 pt1,Vector3 pt2,Vector3 pt3,Vector3 pt4,
									 LineProperties lineProps,HatchFillProperties fillProps,
									 V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			base.InsertRect(baseObject,pt1,pt2,pt3,pt4,lineProps,fillProps,objectBehaviorFlags,priority);
		}
		public void InsertRectNoClip(BaseObject baseObject, Vector3 pt1,Vector3 pt2,Vector3 pt3,Vector3 pt4,
									 LineProperties lineProps,HatchFillProperties fillProps,
									 V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			base.InsertRect(baseObject,pt1,pt2,pt3,pt4,lineProps,fillProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}
		/// <summary>
		/// Polygon inserts are not clipped here; this override and the NoClip variant both reach
		/// the base class unchanged.
		/// </summary>
		public override void InsertPoly3Ex(BaseObject baseObject,Poly3Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
										  V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			base.InsertPoly3Ex(baseObject,poly, lineProps, fillProps, objectBehaviorFlags, priority);
		}
		public override void InsertPoly3Ex(BaseObject baseObject,Poly3Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
										  V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertPoly3Ex(baseObject,poly,lineProps,fillProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}

		public void InsertPoly3ExNoClip(BaseObject baseObject,Poly3Ex poly,LineProperties lineProps,HatchFillProperties fillProps,
									    V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			base.InsertPoly3Ex(baseObject,poly, lineProps, fillProps, objectBehaviorFlags, priority);
		}
		
		public void InsertPoly3ExNoClip(BaseObject baseObject,Poly3Ex poly,LineProperties lineProps,HatchFillProperties fillProps,
									    V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			base.InsertPoly3Ex(baseObject,poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
		}

		/// <summary>
		/// As with Poly3Ex, 3D polygons pass to the base class without clipping.
		/// </summary>
		public override void InsertPoly3(BaseObject baseObject,Poly3 poly,LineProperties lineProps,HatchFillProperties fillProps,
									    V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			base.InsertPoly3(baseObject,poly, lineProps, fillProps, objectBehaviorFlags, priority);
		}
		public override void InsertPoly3(BaseObject baseObject,Poly3 poly,LineProperties lineProps,HatchFillProperties fillProps,
									    V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertPoly3(baseObject,poly,lineProps,fillProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}

		public void InsertPoly3NoClip(BaseObject baseObject,Poly3 poly,LineProperties lineProps,HatchFillProperties fillProps,
									  V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			base.InsertPoly3(baseObject,poly, lineProps, fillProps, objectBehaviorFlags, priority);
		}
		public void InsertPoly3NoClip(BaseObject baseObject,Poly3 poly,LineProperties lineProps,HatchFillProperties fillProps,
									  V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			base.InsertPoly3(baseObject,poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
		}

		/// <summary>
		/// 2D polygons pass to the base class without clipping.
		/// </summary>
		public override void InsertPoly2Ex(BaseObject baseObject,Poly2Ex poly,LineProperties lineProps,HatchFillProperties fillProps,
										  V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			base.InsertPoly2Ex(baseObject,poly, lineProps, fillProps, objectBehaviorFlags, priority);
		}
		public override void InsertPoly2Ex(BaseObject baseObject,Poly2Ex poly,LineProperties lineProps,HatchFillProperties fillProps,
										  V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertPoly2Ex(baseObject,poly,lineProps,fillProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}

		public void InsertPoly2ExNoClip(BaseObject baseObject,Poly2Ex poly,LineProperties lineProps,HatchFillProperties fillProps,
									   V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			base.InsertPoly2Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
		}
		public void InsertPoly2ExNoClip(BaseObject baseObject,Poly2Ex poly,LineProperties lineProps,HatchFillProperties fillProps,
									    V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			base.InsertPoly2Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
		}

		/// <summary>
		/// Wraps the single polygon and uses the object's drawing priority.
		/// </summary>
		public void InsertPoly2NoClip(BaseObject baseObject,Poly2 poly,LineProperties lineProps,HatchFillProperties fillProps,
									  V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			Poly2Ex poly2ex = new Poly2Ex(poly);
			this.InsertPoly2ExNoClip(baseObject,poly2ex,lineProps,fillProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}

		public virtual void InsertSolid(BaseObject baseObject,Solid solid,LineProperties unClippedLineProps,HatchFillProperties clippedFillProps,
										V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertSolid(baseObject,solid,unClippedLineProps,clippedFillProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}
		/// <summary>
		/// Draws a solid cut at the section planes: either directly as 2D polygons or, in
		/// hidden-line mode, as a triangle set for RecalculateContent.
		/// </summary>
		public virtual void InsertSolid(BaseObject baseObject,Solid solid,LineProperties unClippedLineProps,HatchFillProperties clippedFillProps,
										V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{

			bool insidePolys = false; // currently inside the transparent solid
			// Wirf Schnitt-Berechnung raus, wenn das Solid von den Planes nicht berührt wird.
			Plane[] clippingPlanes = this.GetClippingPlanes();
			// Early exit: for each plane, if no point of any face contour is NONE or ON_PLANE,
			// nothing is inserted. The check restarts per plane, so the solid must touch the kept
			// side of every plane.
			Poly3ExList solidPolys = new Poly3ExList();
			solidPolys.AddRange(solid.FacesPolys());
			foreach (Plane plane in clippingPlanes) 
			{
				insidePolys = false;
				if (plane == null)
					continue;

				foreach (Poly3Ex polyEx in solidPolys) 
				{
					if (polyEx == null)
						continue;

					foreach (Poly3 poly in polyEx.Contours) 
					{
						if (poly == null)
							continue;

						foreach (Vector3 pt in poly.Points) 
						{
							if (pt == null)
								continue;

							PlaneSide side = plane.GetPlaneSide(pt);
							if (side == PlaneSide.NONE || side == PlaneSide.ON_PLANE) 
							{
								insidePolys = true;
								break;
							}
						}

						if (insidePolys)
							break;
					}

					if (insidePolys)
						break;
				}

				if (!insidePolys)
					return;
			}
		
			// Split das Transparant-Solid an den Clipping-Planes.
			bool wasClipped = false;
			// Splitting works on a copy; for each plane the kept piece replaces it, and a plane
			// that leaves no kept piece is ignored.
			Solid splittedSolid = new Solid(solid);
			
			// Hatch-FillProps for not explicitly in options set (global seting).
			HatchFillProperties eektHatchFillProps = this.m_clipDefaultFillProps;
			// Cut-face fill: a new copy of the caller's fill when one is given and
			// applyClippingFill is false, otherwise the global default; e.g. with
			// applyClippingFill true a caller's hatch is ignored.
			if (!this.applyClippingFill && clippedFillProps != null)
				eektHatchFillProps = new HatchFillProperties(clippedFillProps);

			foreach (Plane plane in clippingPlanes) 
			{
				if (plane == null)
					continue;

				Solid currentSol = new Solid(splittedSolid);
				Solid rest = new Solid();
				Solid eckt = new Solid();
				// As in ClipPoly3, the third argument receives the kept piece.
				currentSol.Split(plane,rest,eckt,-4711);
				currentSol.Dispose();
			
				if (!eckt.IsEmpty) 
				{
					splittedSolid.Dispose();
					rest.Dispose();
					splittedSolid = eckt;
					wasClipped = true;
				}
				else
				{
					rest.Dispose();
					eckt.Dispose();
				}
			}

			// Without hidden-line removal the faces are drawn at once with NoClip inserts, since
			// the solid is already split.
			if (!this.HiddenLineRemoval) 
			{
				Poly3ExList unClippedPolys = new Poly3ExList();
				Poly3ExList clippedPolys = new Poly3ExList();
				// Only a split solid has cut faces to separate; an untouched solid puts all its
				// faces in the uncut list.
				if (wasClipped) 
				{
					unClippedPolys.AddRange(splittedSolid.GetFacesPolysMaterialSpecific(-4711,false));
					clippedPolys.AddRange(splittedSolid.GetFacesPolysMaterialSpecific(-4711,true));
				}
				else 
				{
					// Ohne Clipping da: zeigt auch unten liegende Objekte
					unClippedPolys.AddRange(splittedSolid.FacesPolys());
				}

				// Objects that show fill in section views also fill their uncut faces with the cut
				// fill.
				HatchFillProperties unClippedFillProps = baseObject.ShowFillPropsInSectionView ? eektHatchFillProps : this.m_noClipFillProps;
				foreach (Poly3Ex polyEx  in unClippedPolys) 
				{
					this.InsertPoly3ExNoClip(baseObject,polyEx,(unClippedLineProps != null) ? unClippedLineProps : this.m_noClipLineProps,
					unClippedFillProps,
					objectBehaviorFlags,
					priority);
				}
				foreach (Poly3Ex polyEx in clippedPolys) 
				{
					this.InsertPoly3ExNoClip(baseObject,polyEx,this.m_clipLineProps,eektHatchFillProps,
					objectBehaviorFlags,priority);
				}
	
			}
			else 
			{
				// Triangles für die HLR sammeln
				TriangledObjectList triangledObjList;
				// Several solids for the same base object add to one list.
				if (!this.m_triObjs.ContainsKey(baseObject)) 
				{
					triangledObjList = new TriangledObjectList();
					this.m_triObjs.Add(baseObject,triangledObjList);
				}
				else 
					triangledObjList = this.m_triObjs[baseObject];
					
				// SolidInfo transforms splittedSolid into view-manager coordinates before
				// triangulating it.
				SolidInfo solInfo = new SolidInfo(splittedSolid,this.matrixWC_ViewManC);
				solInfo.lineProps = (unClippedLineProps != null) ? unClippedLineProps : this.m_noClipLineProps;
				solInfo.fillProps = this.m_noClipFillProps;
				solInfo.clippedLineProps = this.m_clipLineProps;
				solInfo.clippedFillProps = eektHatchFillProps;
				solInfo.objectBehaviorFlags = objectBehaviorFlags;

				triangledObjList.Add(solInfo);
				
				// Recomputes at once only when enabled; otherwise the flag leaves the work to
				// Enable.
				this.recalcToDo = true;
				if (this.viewManagerEnabled)
					this.RecalculateContent();
			}
		}
		
		public virtual void InsertMeshObject(BaseObject baseObject,ISceneNode meshObject,
											 LineProperties lineProps,HatchFillProperties fillProps,
											 V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertMeshObject(baseObject,meshObject,lineProps,fillProps,objectBehaviorFlags,baseObject.DrawingPriority);
		}
		/// <summary>
		/// Queues the call while frozen or disabled unless the queue is being replayed; a later
		/// call for the same object replaces the queued one.
		/// </summary>
		public virtual void InsertMeshObject(BaseObject baseObject,ISceneNode meshObject,
											 LineProperties lineProps,HatchFillProperties fillProps,
											 V2DObjectBehaviorFlags objectBehaviorFlags,int priority)
		{
			if (baseObject == null || meshObject == null)
				return;

			if (!this.m_insertActionList.Inserting)
			{
				if (this.IsFrozen || !this.ViewManagerEnabled)
				{
					this.m_insertActionList.AddEntry(new _insertMeshObject(baseObject,meshObject,lineProps,fillProps,objectBehaviorFlags,priority));
					return;
				}
			}

			IBounds bounds = meshObject.WorldBounds;
			// Empty bounds and boxes wholly outside one plane are skipped; meshes are not split at
			// the planes.
			if (bounds.Empty)
				return;

			BBox3 meshBounds = new BBox3(bounds.BoxMin,bounds.BoxMax);
			if (!this.InsideClippingPlanes(meshBounds))
				return;

			// Null line props become a new default instance.
			if (lineProps == null)
				lineProps = new LineProperties();

			if (!this.HiddenLineRemoval) 
			{
				// Erzeuge Meshes
				V2DMeshObject v2dMeshObject = new V2DMeshObject(meshObject,meshObject.GetWorldPosition(),this.matrixWC_ViewManC,lineProps,objectBehaviorFlags,this.RepresentationFlags);
				// Direct mode inserts one mesh object drawn with the world-to-view matrix and the
				// current representation flags.
				this.InsertV2DObject(baseObject,v2dMeshObject);
			}
			else
			{
				// Triangles für die HLR sammeln
				TriangledObjectList triangledObjList;
				if (!this.m_triObjs.ContainsKey(baseObject)) 
				{
					triangledObjList = new TriangledObjectList();
					this.m_triObjs.Add(baseObject,triangledObjList);
				}
				else
					triangledObjList = this.m_triObjs[baseObject];
				
				// Unlike solids, meshes use the caller's styles for both the cut and the uncut
				// pair.
				MeshInfo meshInfo = new MeshInfo(meshObject,this.matrixWC_ViewManC,this.RepresentationFlags);
				meshInfo.lineProps = lineProps;
				meshInfo.fillProps = fillProps;
				meshInfo.clippedLineProps = lineProps;
				meshInfo.clippedFillProps = fillProps;
				meshInfo.objectBehaviorFlags = objectBehaviorFlags;
				triangledObjList.Add(meshInfo);
				
				this.recalcToDo = true;
				if (this.viewManagerEnabled)
					this.RecalculateContent();

			}
		}
	}
}
