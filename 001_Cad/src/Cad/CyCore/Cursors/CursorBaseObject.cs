/*
 * Provides the cursor preview for placing or moving one or more base objects, in both 3D and 2D
 * views. The constructors store the objects, with mesh objects cloned and turned by the place
 * tool's angle, and a reference point. Draw3D builds one scene group of cursor nodes the first
 * time and reuses it. On each call it moves the group to point − referencePoint + ToggleOffset and
 * snaps it, passing the snap offset to the tool. DrawLines2D builds one line list per 2D view
 * manager, caches it, then draws it at the same offset. OnAngleChanged turns the 3D node, the mesh
 * objects and the cached lines, and drops section-view entries so they are rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyGUI.Drawing;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyCore;
using Cad.CyCore.Tools;
using Cad.CyCore.V2D;
using Cad.CyCore.Collections;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Groups;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
	public class CursorBaseObject : CursorStandard, ISnapableCursor 
	{		
		/// <summary>
		/// Cursor nodes that carry snap points, passed to SnapToSnapPoints. It stays null when no
		/// node has any, which skips snapping entirely.
		/// </summary>
		protected SceneNodeList snapIgnores;
		protected BaseObjectCollList baseObjects = new BaseObjectCollList();
		/// <summary>
		/// Maps each 2D view manager to its cursor lines in view-manager coordinates. A null value
		/// is stored when nothing was produced, so that view is not retried.
		/// </summary>
		protected Hashtable viewManLineMap = new Hashtable();
		/// <summary>
		/// Subtracted from the cursor point to give the drawing offset; left at its default when
		/// the constructor gets a null refPoint.
		/// </summary>
		protected Vector3 referencePoint = new Vector3();
		/// <summary>
		/// Filled by SnapToSnapPoints; the same instance becomes the ghost offset, and its negation
		/// becomes the tool's ExternalOffset.
		/// </summary>
		protected Vector3 snapDir = new Vector3();
		/// <summary>
		/// Two levels: view-manager GUID string → dictionary of mesh filename → V2DMeshObject.
		/// Entries are rotated for top views and removed for section views when the angle changes.
		/// </summary>
		protected StringObjectDictionary meshObjectCache = new StringObjectDictionary();


		/// <summary>
		/// A null object throws. A mesh object under a ToolPlaceObject is replaced by its Clone,
		/// and that clone is rotated about its own origin around Z by the tool's angle, skipped
		/// when the angle is near zero. Other objects are stored as passed.
		/// </summary>
		public CursorBaseObject(Tool tool, BaseObject baseObject, Vector3 refPoint) 
			: base(tool, CursorType.None)
		{
			if (baseObject == null)
			{
				throw new BaseArgumentNullException("baseObject");
			}
			BaseObject o = baseObject;
			BMeshObject m =o as BMeshObject;
			if (m != null)
			{
				ToolPlaceObject placeTool = tool as ToolPlaceObject;
				if (placeTool != null)
				{
					double angle = placeTool.Angle;
					o = (BaseObject)baseObject.Clone();
					if (!Util.NearZero(angle))
					{
						o.Rotate(o.Transformation.Matrix.Origin, Vector3.unitZ, angle, false);
					}
				}
			}
			baseObjects.Add(o);
			if (refPoint != null)
			{
				this.referencePoint.CopyValuesFrom(refPoint);
			}
		}

		/// <summary>
		/// Same rules as the single-object constructor, applied to each element. The angle is read
		/// once, and every element must be a BaseObject, otherwise the cast throws.
		/// </summary>
		public CursorBaseObject(Tool tool, BaseObjectCollList baseObjects, Vector3 refPoint) 
			: base(tool, CursorType.None)
		{
			if (baseObjects == null)
			{
				throw new BaseArgumentNullException("baseObjects");

			}
			ToolPlaceObject placeTool = tool as ToolPlaceObject;
			double angle = 0;
			if (placeTool != null)
			{
				angle = placeTool.Angle;
			}
			foreach(IBaseObject ibaseObject in baseObjects)
			{
				BaseObject o = (BaseObject)ibaseObject;
				BaseObject bo = o;
				BMeshObject m =o as BMeshObject;
				if (placeTool != null && m != null)
				{
					bo = (BaseObject)o.Clone();
					if (!Util.NearZero(angle))
					{
						bo.Rotate(bo.Transformation.Matrix.Origin, Vector3.unitZ, angle, false);
					}
				}
				this.baseObjects.Add(bo);
			}
			if (refPoint != null)
			{
				this.referencePoint.CopyValuesFrom(refPoint);
			}
		}


		/// <summary>
		/// The group is built lazily and kept once it has children; if no node is found, building
		/// is retried on the next call.
		/// </summary>
		public override void Draw3D(IViewMapGeo viewMap, Vector3 point) 
		{						
			if (this.visuObject == null)
			{
				IGroupNode groupNode = SceneManager.CreateGroupNode();
				ViewMan3D view3D = viewMap.ViewMan as ViewMan3D;
				foreach (IBaseObject ibaseObject in baseObjects)
				{
					BaseObject baseObject = (BaseObject)ibaseObject;
					ISceneNode node = null;
					if (view3D != null)
					{
						node = (ISceneNode)view3D.GetCursoringObject(baseObject);
					}
					if (node != null)
					{

						groupNode.AddChild(node);
						if (HasSnapPoints(node))
						{
							if (this.snapIgnores == null)
							{
								this.snapIgnores = new SceneNodeList();
							}
							this.snapIgnores.Add(node);
						}
					}
					else
					{				
						// Fallback for constructional elements: the group gets a clone of the
						// visualization node, while the node itself, not the clone, is recorded in
						// snapIgnores.
						BConstructionalElement bCon = baseObject as BConstructionalElement;
						if (bCon != null)
						{
							ISceneNode n = bCon.GetVisualizationObject();
							if (n != null)
							{
								if (HasSnapPoints(n))
								{
									if (this.snapIgnores == null)
									{
										this.snapIgnores = new SceneNodeList();
									}
									this.snapIgnores.Add(n);
								}
								node = (ISceneNode)n.Clone();
								groupNode.AddChild(node);
							}
						}
					}
				}
				if (groupNode.ChildCount > 0)
				{
					this.visuObject = groupNode;
				}
			}
			if (this.visuObject != null)
			{
				ViewMap3D viewMap3D = viewMap as ViewMap3D;
				if (viewMap3D != null)
				{
					// The group is moved before it is added. For example, reference (1,0,0), point
					// (5,2,0) and a zero ToggleOffset place it at (4,2,0).
					this.visuObject.TransformControl.MoveTo( point - this.referencePoint + tool.ToggleOffset);
					viewMap3D.AddVisuObject(this.visuObject);
					if (this.snapIgnores != null)
					{
						// On a snap, the ghost is shown at snapDir and the tool is offset by
						// −snapDir. Otherwise both are zeroed, so an earlier snap does not
						// persist.
						if (viewMap3D.SnapToSnapPoints( this.visuObject, this.snapIgnores, Application.Settings.Snap.SnapRadius , snapDir))
						{
							this.visuObject.HasGhost = true;
							this.visuObject.GhostOffset = this.snapDir;
							this.tool.ExternalOffset = -this.snapDir;
						}
						else 
						{
							this.visuObject.HasGhost = false;
							this.visuObject.GhostOffset.SetValues(0,0,0);
							this.tool.ExternalOffset.SetValues(0,0,0);
						}
					}
				}
			}
		}
								
		/// <summary>
		/// Lines are drawn before the base cursor.
		/// </summary>
		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point) 
		{	
            DrawLines2D(graphics, viewMap, point);
			base.Draw(graphics, viewMap, point);
		}

		/// <summary>
		/// Only 2D view managers are handled. Lines are built once per view manager, and later
		/// calls reuse the cached list with the new offset.
		/// </summary>
		public virtual void DrawLines2D(Graphics graphics, IViewMapGeo viewMap, Vector3 point) 
		{	
			
			ViewMan2D viewMan = viewMap.ViewMan as ViewMan2D;
			if (viewMan == null) return;
						

			Line2List viewManLines = null;
			ToolPlaceObject placeTool = Tool as ToolPlaceObject;
			double angle = 0;
			if (placeTool != null)
			{
				angle = placeTool.Angle;
			}

			if (!this.viewManLineMap.ContainsKey(viewMan))
			{
				string strViewManGuid = viewMan.ViewManGuid.ToString();
				Line2List allLines = new Line2List();
				{
					foreach (IBaseObject ibaseObject in baseObjects)
					{
						BaseObject baseObject = (BaseObject)ibaseObject;
						// Fallback order when the view manager returns no lines: mesh objects,
						// then symbols, then polygon objects, then groups.
						Line2List lines2D = viewMan.GetCursorLines(baseObject);
						if (lines2D == null || lines2D.Count == 0)							
						{
							//mesh objects
							BMeshObject mesh = baseObject as BMeshObject;
							if (mesh != null)
							{
								// A mesh uses its existing 2D representation when it has one.
								// Otherwise it is projected from its visualization through the
								// inverse view transform, and any exception leaves it with no
								// lines.
								V2DMeshObject meshV2D = null;
								V2DObjectList vObjs = mesh.Get2DRep(viewMan);
								if (vObjs != null && vObjs.Count > 0)
								{
									lines2D = vObjs.GetLines();
									if (vObjs.Count == 1 && vObjs[0] is V2DMeshObject)
									{
										meshV2D = vObjs[0] as V2DMeshObject;
									}
								}
								else
								{
									try
									{
										Matrix4 invMatrix = viewMan.Transform.Inverse();
										meshV2D = new V2DMeshObject(
											mesh.GetVisualizationObject(),
											this.tool.CurrentPoint,
											invMatrix,
											LineProperties.Default,
											V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable,
											viewMan.RepresentationFlags);
										lines2D = meshV2D.GetLines();
									}
									catch
									{
										lines2D = null;
									}
								}
								// The mesh's 2D object is cached under the view GUID and its
								// filename. A repeated filename replaces the earlier value.
								if (this.meshObjectCache != null && meshV2D != null)
								{
									StringObjectPair pair;
									if (!this.meshObjectCache.ContainsKey(strViewManGuid))
									{
										pair = new StringObjectPair(viewMan.ViewManGuid.ToString(), new StringObjectDictionary());
										this.meshObjectCache.Add(pair);
									}
									else
									{
										int index = this.meshObjectCache.IndexOfKey(strViewManGuid);
										pair = this.meshObjectCache[index] as StringObjectPair;
									}
									StringObjectDictionary fileMeshes = pair.Value as StringObjectDictionary;
									if (fileMeshes != null)
									{
										if (!fileMeshes.ContainsKey(mesh.Filename))
										{
											StringObjectPair meshPair = new StringObjectPair(mesh.Filename, meshV2D);
											fileMeshes.Add(meshPair);
										}
										else
										{
											int index = fileMeshes.IndexOfKey(mesh.Filename);
											if (index >= 0)
											{
												StringObjectPair meshPair = fileMeshes[index];
												meshPair.Value = meshV2D;
											}
										}
									}
								}
							}
							else
							{
								BSymbol bSymbol = baseObject as BSymbol;
								if (bSymbol != null)
								{
									// Symbol geometry is cloned before being rotated by the tool
									// angle, then shifted by where the world origin falls in
									// view-manager coordinates.
									V2DObjectList cloneV2D = bSymbol.V2DObjects.Clone() as V2DObjectList;
									if (cloneV2D != null)
									{
										if (!Util.NearZero(angle))
										{
											Matrix4 matrix = new Matrix4();
											matrix.InitAxisRotated(new Vector3(0,0,1),angle);
											cloneV2D.Transform(matrix);
										}
										lines2D = cloneV2D.GetLines();
										Vector2 refPoint = new Vector2(viewMan.WCtoViewManC(Vector3.zeroVector));
										if (!refPoint.NearEqual(Vector2.zeroVector))
										{
											Matrix4 translMatrix = Matrix4.Translation(refPoint.x, refPoint.y, 0);
											lines2D.Transform(translMatrix);
										}
									}
								}
								else
								{
									BasePoly bPoly = baseObject as BasePoly;
									if (bPoly != null)
									{
										lines2D = viewMan.WCtoViewManC(bPoly.Polygon).GetEdges2();
										Vector2 refPoint = new Vector2(viewMan.WCtoViewManC(Vector3.zeroVector));
										if (!refPoint.NearEqual(Vector2.zeroVector))
										{
											Matrix4 translMatrix = Matrix4.Translation(refPoint.x, refPoint.y, 0);
											lines2D.Transform(translMatrix);
										}
									}
									else
									{
										BBaseObjectGroup group = baseObject as BBaseObjectGroup;
										if (group != null)
										{
											V2DObjectList v2Ds = null;
											// Section views always project the group's
											// visualization. Other views use the display polygons,
											// or the 2D replacement when there are none.
											if (viewMan is ViewManSection)
											{
												V2DMeshObject meshV2D = new V2DMeshObject(
													group.GetVisualizationObject(),
													group.GetVisualizationObject().GetWorldPosition(),
													viewMan.Transform.Inverse(),
													LineProperties.Default,
													V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable,
													viewMan.RepresentationFlags);
												v2Ds = new V2DObjectList();
												v2Ds.Add(meshV2D);
												lines2D = v2Ds.GetLines();
											}
											else
											{
												if (lines2D == null)
												{
													lines2D = new Line2List();
												}
												if (group.DisplayPolys == null || group.DisplayPolys.Count == 0)
												{
													v2Ds = group.Replacement2D;
													if (v2Ds != null)
													{
														lines2D = v2Ds.GetLines();
													}
													Vector2 refPoint = new Vector2(viewMan.WCtoViewManC(Vector3.zeroVector));
													if (!refPoint.NearEqual(Vector2.zeroVector))
													{
														Matrix4 translMatrix = Matrix4.Translation(refPoint.x, refPoint.y, 0);
														lines2D.Transform(translMatrix);
													}
												}
												else
												{
													foreach (Poly2 poly in group.DisplayPolys)
													{
														lines2D.AddRange(poly.GetEdges());
													}
												}
												// Applied here only when display polygons exist,
												// because the replacement branch has already
												// translated its lines; this keeps the shift from
												// being applied twice.
												Vector2 refPoint2 = new Vector2(viewMan.WCtoViewManC(Vector3.zeroVector));
												if (!refPoint2.NearEqual(Vector2.zeroVector))
												{
													Matrix4 translMatrix = Matrix4.Translation(refPoint2.x, refPoint2.y, 0);
													if (!(viewMan is ViewManSection) && group.DisplayPolys != null && group.DisplayPolys.Count > 0)
													{
														lines2D.Transform(translMatrix);
													}
												}
											}
										}
									}
								}
							}
						}
						if (lines2D != null && lines2D.Count > 0)
						{
							// Above the configured limit, the lines become the convex hull of all
							// their endpoints. For example, 500 lines give 1000 endpoints, and a
							// hull of k points yields k−1 edges plus a closing edge when it is
							// closed.
							if (lines2D.Count > Application.Settings.Common.MaxCursorLineCount)
							{
								Vector2List convexPoints = new Vector2List();
								foreach (Line2 line in lines2D)
								{
									convexPoints.Add(line.p1);
									convexPoints.Add(line.p2);
								}
								Poly2 convexHullPoly = Poly2.ConvexHull(convexPoints);
								lines2D.Clear();
								for (int i=1; i< convexHullPoly.PointCount; i++)
								{
									lines2D.Add(new Line2(convexHullPoly.Points[i-1], convexHullPoly.Points[i]));
								}
								if (convexHullPoly.Closed)
								{
									lines2D.Add(new Line2(convexHullPoly.Points[convexHullPoly.PointCount-1], convexHullPoly.Points[0]));
								}
								allLines.AddRange(lines2D);
							}
							else
							{
								allLines.AddRange(lines2D);
							}
						}
					}
					if (allLines.Count > 0)
					{
						viewManLines = allLines;
					}
				}				
				// Stored even when null, so a view with nothing to show is not rebuilt on every
				// move.
				this.viewManLineMap.Add( viewMan, viewManLines );
			}

            Vector3 cursorOffset = point - referencePoint + tool.ToggleOffset;
			viewManLines = (Line2List)this.viewManLineMap[ viewMan ];
			if (viewManLines != null)
			{
				DrawViewManLines2D(graphics, viewMap, cursorOffset, viewManLines);

				// Measure lines are drawn only for the move tool, and only from the first object
				// when it provides them.
				if (baseObjects.Count > 0 &&
					this.baseObjects[0] is IShowMeasureLinesProvider &&
					this.tool is ToolMove)
				{
					BaseObject baseObject = baseObjects[0] as BaseObject;
					IShowMeasureLinesProvider distObject = (IShowMeasureLinesProvider)baseObjects[0];
					Vector3 wPos = baseObject.Transformation.ExtractTranslate();
					wPos.Translate(wPos - point);
					
					Poly2 objectHull = distObject.Hull as Poly2;
					if (objectHull != null)
					{
						objectHull.Transform(baseObject.Transformation.Matrix);
						objectHull.Translate(new Vector2(cursorOffset));
						Line2List measureLines = distObject.GetMeasuring(viewMap.ViewMan as ViewMan2D, new Poly3(objectHull), true);
						if (measureLines != null)
						{
							foreach (Line2 line in measureLines)
							{
								int distance =  1;
								if (line.Tag is int)
								{
									distance += (int) line.Tag + 1;
								}
								double oneMm = ((ViewMap2D)viewMap.ViewMan.ViewMap).GetDistancePerPixel();
								if ( !Double.IsNaN(oneMm) )
								{
									Line2 offsetLine = new Line2(line.CreateParallel(oneMm * 15 * distance));
									graphics.DrawLine(Pens.Red, viewMap.ViewMan.ViewMap.WCtoDC(new Vector3(offsetLine.p1)), viewMap.ViewMan.ViewMap.WCtoDC(new Vector3(offsetLine.p2)));
									this.DrawArrows2D((ViewMap2D)viewMap, graphics, new Cad.CyMath.Geo3D.Line3(offsetLine), Brushes.Red,15, true, true);
									DrawMeasureText((ViewMap2D)viewMap, graphics, new Cad.CyMath.Geo3D.Line3(offsetLine), null, Brushes.Red, false, true);
								}
							}
						}
					}
				}
			}

		}

		/// <summary>
		/// Ignored when the change is near zero. The cursor is cleared first and redrawn at the
		/// end, and any exception is logged as a message box.
		/// </summary>
		public void OnAngleChanged(double angle, double deltaAngle) 
		{
			if (Util.NearZero(deltaAngle)) return;
			try
			{
				Tool.Document.UpdateAllViews( ViewUpdateReason.ClearCursor, null );
				
				if (this.visuObject != null)
				{
					this.visuObject.TransformControl.RotateZ(deltaAngle);
				}
				bool rotateMesh = false;
				foreach (IBaseObject ibaseObject in baseObjects)
				{
					BaseObject baseObject = (BaseObject)ibaseObject;
					if (baseObject is BMeshObject)
					{
						// Mesh objects are rotated in place about their own origin, so a later
						// rebuild of their lines starts from the new angle.
						baseObject.Rotate(baseObject.Transformation.Matrix.Origin, Vector3.unitZ, deltaAngle,false);
						rotateMesh = true;
					}
				}

				List<ViewMan> removeKeysList = new List<ViewMan>();

				foreach (object key in this.viewManLineMap.Keys)
				{
					ViewMan viewMan = key as ViewMan;
					if (viewMan != null)
					{
						// Section-view entries with rotated meshes are dropped from the line map
						// and the mesh cache, so DrawLines2D rebuilds them on the next draw.
						if (rotateMesh && viewMan is ViewManSection)
						{
							removeKeysList.Add(viewMan);
							if (this.meshObjectCache != null)
							{
								if (this.meshObjectCache.ContainsKey(viewMan.ViewManGuid.ToString()))
								{
									int index = this.meshObjectCache.IndexOfKey(viewMan.ViewManGuid.ToString());
									if (index >= 0)
									{
										StringObjectPair pair = this.meshObjectCache[index];
										this.meshObjectCache.Remove(pair);
									}
								}
							}
							continue;
						}
						else if (rotateMesh && viewMan is ViewManTopView )
						{
							if (this.meshObjectCache != null)
							{
								if (this.meshObjectCache.ContainsKey(viewMan.ViewManGuid.ToString()))
								{
									StringObjectDictionary fileMeshes = this.meshObjectCache.GetByKey(viewMan.ViewManGuid.ToString()) as StringObjectDictionary;
									if (fileMeshes != null)
									{
										foreach(object value in fileMeshes.Values)
										{
											V2DMeshObject v2dMesh = value as V2DMeshObject;
											if (v2dMesh != null)
											{
												Matrix4 matrix = new Matrix4();
												matrix.InitAxisRotated(new Vector3(0,0,1),deltaAngle);
												v2dMesh.Transform(matrix);
											}
										}
									}
								}
							}

						}
						Line2List lines2D = this.viewManLineMap[ viewMan ] as Line2List;
						if (lines2D != null)
						{
							ViewMan2D viewMan2D = viewMan as ViewMan2D;
							if (viewMan2D != null)
							{
								Matrix4 matrix;
								// Top views rotate about the view-manager origin. Other views
								// rotate about the view position of the world origin: translate by
								// −ref, rotate, then translate back.
								if (viewMan is ViewManTopView)
								{
									matrix = new Matrix4();
									matrix.InitAxisRotated(new Vector3(0,0,1), deltaAngle);
								}
								else
								{
									Matrix4 matrix1 = new Matrix4();
									matrix1.InitAxisRotated(new Vector3(0,0,1), deltaAngle);
									Vector3 refPoint = viewMan2D.WCtoViewManC(Vector3.zeroVector);
									matrix = new Matrix4();
									matrix.PostTranslate(refPoint.Inverted());
									matrix.PostConcat(matrix1);
									matrix.PostTranslate(refPoint);
								}
								lines2D.Transform(matrix);
							}
						}
					}
				}
				// Keys are removed only after enumeration, because removing from a Hashtable while
				// enumerating its keys throws.
				if (removeKeysList.Count > 0)
				{
					for (int ii = removeKeysList.Count - 1; ii >= 0; ii--)
					{
						this.viewManLineMap.Remove(removeKeysList[ii]);						
					}
				}
				removeKeysList.Clear();
				Tool.Document.UpdateAllViews( ViewUpdateReason.DrawCursor, null );
			}
			catch (Exception e)
			{
				Logging.Log(this, "OnAngleChanged", e, LoggingType.MessageBox );
			}
		}		

		public Vector3 ReferencePoint
		{
			get
			{
				return referencePoint;
			}
		}

		public StringObjectDictionary MeshObjectCache 
		{
			get 
			{
				return meshObjectCache;
			}
		}

		/// <summary>
		/// Depth-first check of the node and all its descendants; a null node counts as having
		/// none.
		/// </summary>
		private static bool HasSnapPoints(ISceneNode node)
		{
			if (node == null)
			{
				return false;
			}
			if (node.HasSnapPoints)
			{
				return true;
			}
			for (int i=0; i<node.ChildCount; i++)
			{
				if (HasSnapPoints(node.GetChild(i)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Uses only lines already cached by DrawLines2D and returns null for a view not yet drawn
		/// or with no lines. The hull is translated by point itself, without subtracting
		/// referencePoint or adding ToggleOffset.
		/// </summary>
		public IGeo3D GetCursorHull( Vector3 point, ViewMapGeo viewMap )
		{
			ViewMan2D viewMan = viewMap.ViewMan as ViewMan2D;
			if (viewMan == null) return null;
			Line2List viewManLines = this.viewManLineMap[ viewMan ] as Line2List;
			if (viewManLines != null)
			{
				Poly3 convexPoly = new Poly3(Poly2.ConvexHull(viewManLines));
				convexPoly.Translate(point);
				return convexPoly;
			}
			return null;
		}
	}	
}
