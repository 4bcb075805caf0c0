using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Drawing;
using Cad.CyUtil;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyMath.HiddenLine;
using Cad.CyVisu.Public;
using Cad.CyCore.Graphics2D;
using Cad.MiveTro.Graphics2D;

namespace Cad.CyCore.V2D {
	/// <summary>
	/// Implements a 2D mesh object (general graphic)
	/// </summary>
    [Serializable]
	public class V2DMeshObject : V2DObject {
		//
		// Nested types
		//

        internal struct ViewLine {
            /// <summary>
            /// One undirected mesh edge, identified by its two vertex indices. Used as a hashtable
            /// key when collecting silhouette edges.
            /// </summary>
            public int v1;
            public int v2;

            /// <summary>
            /// XOR is symmetric, so (a,b) and (b,a) hash alike, as Equals requires. For example 3^5
            /// and 5^3 are both 6.
            /// </summary>
            public override int GetHashCode() {
                return v1 ^ v2;
            }

            public override bool Equals(Object obj) {
                if(obj == null || this.GetType() != obj.GetType())
                    return false;

                ViewLine p = (ViewLine) obj;
                // Equality ignores direction. An edge shared by two faces is seen once as (a,b)
                // and once as (b,a), and both must match.
                return ((v1 == p.v1) && (v2 == p.v2)) || ((v1 == p.v2) && (v2 == p.v1));
            }
        }
		//
        // Public constants
        //

        /// <summary>
        /// Max number of lines to be processed (and shown) for a mesh object
        /// </summary>
        public const int MaxMeshLinesPermit = 50;

		//
		// Protected members
		//
		/// <summary>
		/// The mesh lines
		/// </summary>
		protected Line2List meshLines;
		/// <summary>
		/// The mesh bounding box
		/// </summary>
		protected V2DBoundingBox boundingBox;
		/// <summary>
		/// The mesh lines properties
		/// </summary>
		protected LineProperties lineProperties;
        /// <summary>
        /// Expert method for drawing (removing) hidden lines
        /// </summary>
        private readonly bool usePolygonOffset = true;

		//
		// Public constructors
		//
		/// <summary>
		/// Creates a new mesh 2d object with the letzt thrze paramwtre specfing how the results shall be ceeated
		/// </summary>
		/// <param name="meshObject">A mesh as scene node in <see cref="ISceneNode" /> form</param>
		/// <param name="meshPosition">The position of the mesh object as 3D vector</param>
		/// <param name="viewTrans">The view transformation to be applied (4x4 matrix). The view itself is looked from z direction to & org. This matrix pre-mults the objects view matrix</param>
        /// <param name="behaviorFlags">Flags used for object behavior handling</param>
        /// <param name="lineProperties">Describes the line properties</param> 
        /// <param name="reprFlags">Describes how the representation shall be made.</param>
        public V2DMeshObject(ISceneNode meshObject, Vector3 meshPosition, Matrix4 viewTrans, LineProperties lineProperties, 
            V2DObjectBehaviorFlags behaviorFlags, ViewMan2D.Representation2D reprFlags) 
            : base(behaviorFlags)
        {
            // The mesh, position and view matrix are required. Line properties may be null and
            // fall back to defaults.
            if (meshObject == null)
                throw new BaseArgumentNullException("meshObject");
            if (meshPosition == null)
                throw new BaseArgumentNullException("meshPosition");
            if (viewTrans == null)
                throw new BaseArgumentNullException("viewTrans");

            meshLines = new Line2List();
            boundingBox = new V2DBoundingBox();
            this.lineProperties = lineProperties ?? new LineProperties();

            //Polygon offset flag:
            usePolygonOffset = (ViewMan2D.Representation2D.MeshObjectsContour == 
                (reprFlags & ViewMan2D.Representation2D.MeshObjectsContour));

            //Representation?
            if (ViewMan2D.Representation2D.MeshObjectsExact == 
                (reprFlags & ViewMan2D.Representation2D.MeshObjectsExact)) {
                // Accurate mode runs the hidden-line processor over every front-facing triangle.
                // Otherwise only boundary edges of front faces are kept.
                CreateViewLinesExact(meshObject, meshPosition, viewTrans);
            } else {
                
                CreateViewLines(meshObject, meshPosition, viewTrans);
            }

            // Neither path produced a line, for example when everything was back-facing,
            // degenerate, or the processor failed and logged. Outline the projected world bounds
            // instead.
            if(meshLines.Count == 0) { //Fallback - try another approach
                // The world transform is saved and then reset, so the bounds below are measured in
                // the mesh's own frame. It is restored further down.
                Transform3D savedTransform = (Transform3D)meshObject.WorldTransform.Clone();
                meshObject.TransformControl.Reset();  meshObject.InvalidateBounds(true);   meshObject.InvalidateTransform(true); 

                boundingBox = new V2DBoundingBox();
                IBounds bounds = meshObject.WorldBounds;
                // With empty bounds there is nothing to outline, so construction fails rather than
                // producing an object with no lines.
                if (bounds.Empty) { //mesh object maybe not visible!
                    meshObject.TransformControl.SetTransform(savedTransform); //restore mesh object
                    throw new BaseInvalidOperationException("meshObject has empty bounding box");
                }

                Vector3 min = bounds.BoxMin, max = bounds.BoxMax;
                // After projection only x and y are used. The box becomes the rectangle
                // (min.x,min.y)-(max.x,max.y) in view space.
                min.Transform(viewTrans);  max.Transform(viewTrans);

                Vector2 edgeStart = new Vector2(), edgeEnd = new Vector2();
                edgeStart.x = min.x; edgeStart.y = min.y; edgeEnd.x = max.x; edgeEnd.y = min.y;
                // Each of the four rectangle edges is added only if its ends differ. A flat box,
                // such as one whose view-space width is 0, would otherwise give zero-length lines.
                if(!Vector2.NearEqual(edgeStart, edgeEnd))
                    meshLines.Add(new Line2(min.x, min.y, max.x, min.y));
                edgeStart.x = max.x; edgeStart.y = min.y; edgeEnd.x = max.x; edgeEnd.y = max.y;
                if(!Vector2.NearEqual(edgeStart, edgeEnd))
                    meshLines.Add(new Line2(max.x, min.y, max.x, max.y));
                edgeStart.x = max.x; edgeStart.y = max.y; edgeEnd.x = min.x; edgeEnd.y = max.y;
                if(!Vector2.NearEqual(edgeStart, edgeEnd))
                    meshLines.Add(new Line2(max.x, max.y, min.x, max.y));
                edgeStart.x = min.x; edgeStart.y = max.y; edgeEnd.x = min.x; edgeEnd.y = min.y;
                if(!Vector2.NearEqual(edgeStart, edgeEnd))
                    meshLines.Add(new Line2(min.x, max.y, min.x, min.y));

                meshLines.RemoveDuplicates();
                // A rectangle collapsed to a line leaves the same segment twice, in opposite
                // directions. RemoveDuplicates may not treat reversed segments as equal, so the
                // reversed copy is dropped here.
                if(meshLines.Count == 2) { //Could also contain just one line only, since the depth may be 0
                    Line2 l1 = meshLines[0], l2 = meshLines[1];
                    if(Vector2.NearEqual(l1.p1, l2.p2) && Vector2.NearEqual(l1.p2, l2.p1))
                        meshLines.Remove(l2);
                }

                // The saved transform must be restored before returning, or the scene node stays
                // reset.
                meshObject.TransformControl.SetTransform(savedTransform); //restore mesh object

                // The outline was built without the node's world transform, so the saved matrix is
                // applied to the 2D lines afterwards. The bounding box is then taken from the
                // transformed lines.
                meshLines.Transform(savedTransform.Matrix);  //Transform all lines
                foreach(Line2 l in meshLines) {
                    boundingBox.Add(l.p1);  boundingBox.Add(l.p2);
                }
            }
        }

		/// <summary>
		/// Creates a new mesh 2d object with the priority option as well
		/// </summary>
		/// <param name="meshObject">A mesh as scene node in <see cref="ISceneNode" /> form</param>
		/// <param name="meshPosition">The position of the mesh object as 3D vector</param>
		/// <param name="viewTrans">The view transformation to be applied (4x4 matrix). The view itself is looked from z direction to & org. This matrix pre-mults the objects view matrix</param>
        /// <param name="behaviorFlags">Flags used for object behavior handling</param>
        /// <param name="lineProperties">Describes the line properties</param> 
        /// <param name="reprFlags">Describes how the representation shall be made.</param>
        /// <param name="priority">Describes the view objects drawing priority.</param>
		public V2DMeshObject(ISceneNode meshObject, Vector3 meshPosition, 
			Matrix4 viewTrans, LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags, 
            ViewMan2D.Representation2D reprFlags, int priority) 
			: this (meshObject, meshPosition, viewTrans, lineProperties, behaviorFlags, reprFlags) {
			// Set after the chained constructor, so it overrides whatever the base constructor
			// set.
			drawingPriority = priority;
		}
		
		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="source">source object</param>
		public V2DMeshObject(V2DMeshObject source) : base(source) {
			// The lines are deep copied and the box is copied, but the line properties are shared
			// with the source. Changing them on one object affects the clone.
			meshLines = source.meshLines.Copy();
			boundingBox = new V2DBoundingBox(source.boundingBox);
			lineProperties = source.lineProperties;
		}

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object containing the information required to serialize the <see cref="Vector3"/>.</param>
        /// <param name="context">A <see cref="StreamingContext"/> structure containing the source and destination of the serialized stream associated with the <see cref="Vector3"/>.</param>
        protected V2DMeshObject(SerializationInfo info, StreamingContext context) : base(info, context) {
            // These keys must match those written in GetObjectData.
            meshLines = (Line2List)info.GetValue("MeshLines", typeof(Line2List));
            boundingBox = (V2DBoundingBox)info.GetValue("BoundingBox", typeof(V2DBoundingBox));
            lineProperties = (LineProperties)info.GetValue("LineProperties", typeof(LineProperties));
        }


        //
        // Public overrides
        //

        /// <summary>
        /// Clips object geometry to a specified range of coordinates
        /// </summary>
        /// <param name="minVal">The minimum x, y values.</param>
        /// <param name="maxVal">The maximum x, y values.</param>
        public override void ClipBounds(double minVal, double maxVal) {
            // The points are clamped in place. The cached bounding box and drawing rect are not
            // recomputed here.
            foreach (Line2 l in meshLines) {
                l.p1.Clamp(minVal, maxVal);
                l.p2.Clamp(minVal, maxVal);
            }
        }
		
		/// <summary>
		/// Gets the bounding box for the object
		/// </summary>
		/// <param name="viewMan">View manager instance (may be null!)</param>
		/// <param name="viewMap">Current view map instance (may be null!)</param>
		/// <returns>View  bounding box as <see cref="V2DBoundingBox" /> instance</returns>
		public override V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap) {
			// This returns the stored instance, not a copy, so callers can change the object's
			// box.
			return boundingBox;
		}

		/// <summary>
		/// Gets the rectangle of the view object in client pixels
		/// </summary>
		/// <param name="viewMan">View manager (maybe <c>null</c>!)</param>
		/// <param name="viewMap">The view map to draw</param>
		/// <returns>A rectangle defining the upper extend of the current view object</returns>
		public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap) {
			if(lastDrawingRect == null) {
				// The cache holds the same instance as boundingBox, so Inflate also grows the
				// stored bounding box. The inflation is applied only once, while the cache is
				// empty.
				lastDrawingRect = GetBoundingBox(viewMan, viewMap);
                // The line width is divided by 1000 to turn it into view units. A width of 500
                // adds 0.5 on every side.
                lastDrawingRect.Inflate(lineProperties.Width / 1000.0);
			}
			return lastDrawingRect;
		}
		
		/// <summary>
		/// Gets the lines/lineset of this object or null if the object is not visible etc pp
		/// </summary>
		/// <returns>A reference to the lines list or null</returns>
		public override Line2List GetLines() {
			// A copy is returned so callers cannot change the stored lines. Hidden objects return
			// null unless they are drawn only when selected.
			if (Visible || DrawSelectedOnly)
				return meshLines.Copy();
			return null;
		}
		
		/// <summary>
		/// Creates a cad object from this instance
		/// </summary>
		/// <param name="viewMan2D">The view manager 2d instance.</param>
		/// <returns>A new cad base object instance (must be deleted from heap by caller!)</returns>
		public override BaseObject CreateBaseObject(ViewMan2D viewMan2D) {
            // Each view line is mapped back to world coordinates through the view manager, which
            // needs a document.
            if (viewMan2D == null)
                throw new BaseArgumentNullException("viewMan2D");
		    if(viewMan2D.ViewManDoc == null)
                throw new BaseNullReferenceException("viewMan2D.ViewManDoc");

            Line2DProperties cadLineProps = new Line2DProperties(typeof(BaseMultiLines), 0, lineProperties);
            Line3List lines = new Line3List();
            foreach (Line2 l in meshLines) {
                lines.Add(viewMan2D.ViewManCtoWC(l));
            }
            return new BaseMultiLines(viewMan2D.ViewManDoc, true, lines, cadLineProps, false);
		}

        /// <summary>
        /// Draws the lines using the supplied pen.
        /// </summary>
        /// <param name="viewMap">The view map instance</param>
        /// <param name="g">The graphics instance.</param>
        /// <param name="p">The pen instance.</param>
        private void Draw(ViewMap2D viewMap, Graphics g, Pen p) {
            foreach (Line2 l in meshLines) {
                System.Drawing.Point p1 = viewMap.ViewManCtoDC(l.p1);
                System.Drawing.Point p2 = viewMap.ViewManCtoDC(l.p2);
                g.DrawLine(p, p1, p2);
            }
        }

		/// <summary>
		/// Draws the view object
		/// </summary>
		/// <param name="viewMap">The view map to draw</param>
		/// <param name="graphics">A <see cref="Graphics" /> instance</param>
		/// <param name="drawingFlags">Flags for object drawing</param>
		public override void Draw(ViewMap2D viewMap, Graphics graphics, V2DObjectDrawingFlags drawingFlags) {
            if (!Visible)
                return;
            // An object drawn only when selected is still drawn here if it is also highlight-only
            // and its owner is highlighted.
            if(DrawSelectedOnly && !(DrawHighlightedOnly && owner != null && owner.IsHighlighted))
				return;
            if (DrawHighlightedOnly && owner != null && !owner.IsHighlighted)
				return;

            //Mesh lines color
            Color lineColor = lineProperties.LineColor;
            // The highlight colour replaces the line colour. Pale is applied afterwards, so a
            // highlighted and pale object gets a pale highlight colour.
            if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Highlighted))
                lineColor = DrawUtil.HighlightColor;
            if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Pale))
                lineColor = DrawUtil.PaleColorFrom(lineColor);

            //Draw mesh outline
            using(Pen p = new Pen(lineColor, 0)) {
                Draw(viewMap, graphics, p);
            }
		}

        /// <summary>
        /// Draws this view object as if selected
        /// </summary>
        /// <param name="viewMap">The view map to draw</param>
        /// <param name="graphics">A <see cref="Graphics" /> instance</param>
        public override void DrawSelected(ViewMap2D viewMap, Graphics graphics) {
			// The selection colour is used unless the object is marked always-normal. This pen
			// ignores the highlight and pale flags.
			if(Visible || DrawSelectedOnly) {
				if (!DrawAlwaysNormal) {
					using (Pen p = new Pen(Application.Settings.Selection.SelectionColor, 0)) {
                        Draw(viewMap, graphics, p);
					}
				} else {
					using (Pen p = new Pen(lineProperties.LineColor, 0)) { 
                        Draw(viewMap, graphics, p);
					}
				}
			}
		}

        /// <summary>Searches for a point to snap (endpoints etc)</summary>
        /// <param name="viewMap">The view map</param>
        /// <param name="point">Input point</param>
        /// <param name="snapPoint">Resulting point</param>
        /// <param name="distance">Max distance to search for a line</param>
        /// <returns>true if there is an object in range</returns>
        public override bool SnapToPoint(ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance) {
            // This returns the nearest line endpoint within the given distance. When distances
            // tie, the first one found wins.
            bool found = false;
            double minDist = 0.0;
            Vector2 snapptFound = null;

            foreach (Line2 line in meshLines) {
                Vector2 s = line.p1;
                double dist = point.GetDistanceTo(s);
                if (distance >= dist) {
                    if (!found) {
                        minDist = dist;
                        // This keeps a reference to the stored point. Only its values are copied
                        // out below.
                        snapptFound = s;
                        found = true;
                    } else {
                        if (dist < minDist) {
                            minDist = dist;
                            snapptFound = s;
                        }
                    }
                }

                s = line.p2;
                dist = point.GetDistanceTo(s);
                if (distance >= dist) {
                    if (!found) {
                        minDist = dist;
                        snapptFound = s;
                        found = true;
                    } else {
                        if (dist < minDist) {
                            minDist = dist;
                            snapptFound = s;
                        }
                    }
                }
            }

            if (found) {
                //copy result and leave
                if (snapPoint != null)
                    snapPoint.CopyValuesFrom(snapptFound);
                return true;
            }
            return false;
        }

        /// <summary>Searches for a point to snap (on a line)</summary>
        /// <param name="viewMap">The view map</param>
        /// <param name="point">Input point</param>
        /// <param name="snapLine">Resulting line</param>
        /// <param name="snapPoint">Resulting point</param>
        /// <param name="distance">Max distance to search for a line</param>
        /// <returns>true if there is an object in range</returns>
        public override bool SnapToLine(ViewMap2D viewMap,
                                        Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance) {
            // This returns the nearest foot of the perpendicular that falls inside a segment.
            // Points past a segment's ends never snap to that segment.
            bool found = false;
            double minDist = 0.0;
            Vector2 snapptFound = null;
            Line2 lineFound = null;

            foreach (Line2 line in meshLines) {
                // A zero-length segment has no direction, so its perpendicular point would be
                // undefined.
                if (!line.p1.NearEqual(line.p2)) { //Take over only lines
                    Vector2 s = line.PerpendicularPoint(point);
                    if (line.OnLineSegment(s)) {
                        double dist = point.GetDistanceTo(s);
                        if (distance >= dist) {
                            if (!found) {
                                minDist = dist;
                                snapptFound = s;
                                lineFound = line;
                                found = true;
                            } else {
                                if (minDist > dist) {
                                    minDist = dist;
                                    snapptFound = s;
                                    lineFound = line;
                                }
                            }
                        }
                    }
                }
            }

            if (found) {
                //copy result and leave
                if (snapPoint != null) snapPoint.CopyValuesFrom(snapptFound);
                // lineFound is never null when found is true, because both are set together.
                if (snapLine != null) lineFound.CopyValuesTo(snapLine);
                return true;
            }
            return false;
        }

        /// <summary>Selects an object by a single mouse button click</summary>
        /// <param name="viewMap">The view map</param>
        /// <param name="point">A point</param>
        /// <param name="distance">Max distance for select</param>
        /// <returns>True if an object can be selected by this point</returns>
        public override bool SelectByPoint(ViewMap2D viewMap, Vector2 point ,ref double distance) {
            // The distance passed in is the search radius. On success it is replaced by the actual
            // distance to the nearest line, so the caller can compare this object with others.
            Line2 lineFound = new Line2();
            Vector2 snapPoint = new Vector2();
            double d = distance;
            
            if (SnapToLine(viewMap, point, lineFound, snapPoint, d)) {
                //found a line
                distance = point.GetDistanceTo(snapPoint);
                return true;
            }
            return false;
        }

        /// <summary>Selects an object by a rubber band mode</summary>
        /// <param name="viewMap">The view map</param>
        /// <param name="rect">A bounding rectangle</param>
        /// <param name="distance">Max distance for select</param>
        /// <returns>True if an object can be selected by this rectangle</returns>
        public override bool SelectByRect(ViewMap2D viewMap, BBox2 rect, ref double distance) {
            // Rectangle selection never selects this object.
            return false;
        }


        /// <summary>
        /// Clone this object
        /// </summary>
        /// <returns>A copy of this object instance</returns>
        public override object Clone() {
            return new V2DMeshObject(this);
        }

        /// <summary>
        /// Transforms (moves, rotates) this object using a transformation matrix
        /// </summary>
        /// <param name="matrix">The transform matrix to be applied.</param>
        public override void Transform(Matrix4 matrix) {
            // The box is rebuilt from the transformed lines and the drawing rect cache is cleared,
            // so the next GetDrawingRect starts again from the new box.
            meshLines.Transform(matrix); //Transform all lines
            boundingBox = new V2DBoundingBox(meshLines.GetBBox());
            lastDrawingRect = null;
        }

		//
		// Public overrides
		//

        /// <summary>
        /// Populates the <see cref="SerializationInfo" /> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext" />) for this serialization.</param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)] 
        public override void GetObjectData( SerializationInfo info, StreamingContext context ) {
            base.GetObjectData(info, context);
            info.AddValue("MeshLines", meshLines);
            info.AddValue("BoundingBox", boundingBox);
            info.AddValue("LineProperties", lineProperties);
        }

		//
		// Public properties
		//

        /// <summary>
        /// Specifies the 2D view object drawing properties
        /// </summary>
        public override LineProperties LineProps {
            get { return lineProperties; }
            set { lineProperties = value; }
        }

		/// <summary>
		/// Gets the mesh lines
		/// </summary>
		public Line2List MeshLines {
			get { return meshLines; }
		}


        /// <summary>
        /// Creates the view lines for drawing the mesh object
        /// </summary>
        /// <param name="meshObject">Mesh object (3D model)</param>
        /// <param name="meshPosition">Position to be used (3D model)</param>
        /// <param name="viewTrans">View transform matrix (perspetive stuff)</param>
        private void CreateViewLines(ISceneNode meshObject, Vector3 meshPosition, Matrix4 viewTrans) {
            if (meshObject == null || meshPosition == null || viewTrans == null)
                return;
            
            // A node without a display list adds no lines itself, but its children are still
            // processed.
            IDisplayList dl = meshObject.DisplayList;
            if (dl != null) {
                //Get transformation matrix
                Matrix4 wt = meshObject.WorldTransform.Matrix * viewTrans;

                //Precondition: we have 2 things in hash: if we receive a new key add it, otherwise dismiss
                Hashtable lines = new Hashtable();

                //Process all faces
                int[] vertices = new int[3];
                Vector3 p1 = new Vector3(), p2 = new Vector3(), p3 = new Vector3();
                for(int j = 0; j < dl.FaceCount; j++) {
                    //Get triangle vertices
                    dl.GetFace(j, ref vertices[0], ref vertices[1], ref vertices[2]);
                    // Faces with a negative vertex index are skipped.
                    if(vertices[0] < 0 || vertices[1] < 0 || vertices[2] < 0)
                        continue;
                    //Get polygon vertices
                    dl.GetVertex(vertices[0], p1);
                    dl.GetVertex(vertices[1], p2);
                    dl.GetVertex(vertices[2], p3);

                    //Transform & project polygon
                    p1.Transform(wt);   p2.Transform(wt);   p3.Transform(wt);

                    //Skip back facing polys
                    if(new Triangle3(p1, p2, p3).Normal.z <= 0)
                        continue;

                    //Add lines to list
                    for(int i = 0; i < 3; i++) {
                        // The three edges are (0,1), (1,2) and (2,0).
                        ViewLine l; l.v1 = vertices[i]; l.v2 = vertices[(i + 1) % 3];
                        // An edge seen an even number of times cancels out, and one seen an odd
                        // number of times stays. Edges shared by two front faces vanish, leaving
                        // the outline and edges next to back faces. Edges are matched by vertex
                        // index, so split vertices at the same position do not match.
                        if(lines.Contains(l)) {
                            lines.Remove(l); //Found this line a second time, that makes it boundary edge
                        } else {
                            lines.Add( l, l );
                        }
                    }
                }

                foreach(DictionaryEntry de in lines) {
                    ViewLine l = (ViewLine)de.Value;
                    // The stored edge holds only indices, so its vertices are fetched and
                    // transformed again.
                    dl.GetVertex(l.v1, p1); dl.GetVertex(l.v2, p2);
                    p1.Transform(wt);  p2.Transform(wt);
                    double dx = p2.x - p1.x, dy = p2.y - p1.y;
                    // Edges shorter than 1e-5 in projected x and y (squared length at most 1e-10)
                    // are dropped. This includes edges that point straight at the viewer.
                    if (dx * dx + dy * dy > 0.0000000001) {
                        boundingBox.Add(p1.x, p1.y); boundingBox.Add(p2.x, p2.y);
                        meshLines.Add(new Line2(p1.x, p1.y, p2.x, p2.y));
                    }
                }
            }
            // Each child is processed with its own world transform. Its lines go into the same
            // list and box.
            for(int i = 0; i < meshObject.ChildCount; i++) {
                CreateViewLines(meshObject.GetChild(i), meshPosition, viewTrans);
            }
        }

        /// <summary>
        /// Creates the more accurate view lines for drawing the mesh object
        /// </summary>
        /// <param name="meshObject">Mesh object (3D model)</param>
        /// <param name="viewTrans">View transform matrix (perspetive stuff)</param>
        /// <param name="processor">Hidden line processor</param>
        private void CreateViewLines(ISceneNode meshObject, Matrix4 viewTrans, HiddenLineProcessor processor) {
            if (meshObject == null || viewTrans == null)
                return;

            IDisplayList dl = meshObject.DisplayList;
            if (dl != null) {
                //Get transformation matrix
                Matrix4 wt = meshObject.WorldTransform.Matrix * viewTrans;
                // With an identity view the z values are negated before the facing test and the
                // hidden-line processor, which reverses the depth direction and the sign of the
                // triangle normals.
                bool identityTransform = viewTrans.Equals(Matrix4.identityMatrix);

                //Process all faces
                int[] vertices = new int[3];
                Vector3 p1 = new Vector3(), p2 = new Vector3(), p3 = new Vector3();                
                Triangle3List triangles = new Triangle3List(); //list to hold triangles

                for (int j = 0; j < dl.FaceCount; j++) {
                    //Get triangle vertices
                    dl.GetFace(j, ref vertices[0], ref vertices[1], ref vertices[2]);
                    if (vertices[0] < 0 || vertices[1] < 0 || vertices[2] < 0)
                        continue;
                    //Get polygon vertices
                    dl.GetVertex(vertices[0], p1);
                    dl.GetVertex(vertices[1], p2);
                    dl.GetVertex(vertices[2], p3);

                    //Transform & project polygon
                    p1.Transform(wt); p2.Transform(wt); p3.Transform(wt);

                    if (identityTransform) {
                        //Inverse z-offsets
                        p1.z = -p1.z; p2.z = -p2.z; p3.z = -p3.z;
                    }

                    //Skip back facing polys
                    Triangle3 t = new Triangle3(p1, p2, p3); if (t.Normal.z <= 0) continue;
                    triangles.Add(t);
                }

                //Find neighbours
                if (usePolygonOffset) {
                    // When the neighbour search is skipped, the triangle flags read below are
                    // whatever they were before. This controls which edges the processor treats as
                    // outer sides.
                    TriangleNeighbours.FindNeighbours(triangles);
                }

                foreach (Triangle3 t in triangles) {
                    // An edge with a neighbour flag set is passed as not sideable. Edges between
                    // adjacent triangles then do not become visible lines.
                    bool sideableN1 = !TriangleNeighbours.TriangleGetFlag(t, 0);
                    bool sideableN2 = !TriangleNeighbours.TriangleGetFlag(t, 1);
                    bool sideableN3 = !TriangleNeighbours.TriangleGetFlag(t, 2);
                    processor.AddTriangle(t.p1, t.p2, t.p3, sideableN1, sideableN2, sideableN3, false, null);
                }
            }

            for (int i = 0; i < meshObject.ChildCount; i++) {
                CreateViewLines(meshObject.GetChild(i), viewTrans, processor);
            }
        }

        /// <summary>
        /// Creates the more accurate view lines for drawing the mesh object
        /// </summary>
        /// <param name="meshObject">Mesh object (3D model)</param>
        /// <param name="meshPosition">Position to be used (3D model)</param>
        /// <param name="viewTrans">View transform matrix (perspetive stuff)</param>
        private void CreateViewLinesExact(ISceneNode meshObject, Vector3 meshPosition, Matrix4 viewTrans) {
            if (meshObject == null || meshPosition == null || viewTrans == null)
                return;
            // Any failure from the processor is logged and swallowed. The lines found so far may
            // stay partial, and an empty result leads to the bounding-box fallback.
            try {
                //Create a processor for hidden line removal:
                //Initially the measurement is 1m wheres 1m is represented by 1 (one)
                HiddenLineProcessor processor = new HiddenLineProcessor(eUnitOfMeasurement.InMetres);

                //Create triangles & beef them up
                CreateViewLines(meshObject, viewTrans, processor);

                //Try to find something - we are only interested in polylines
                var lines = processor.Compute();
                foreach (Poly2 line in lines) {
                    // Each polyline with n points becomes n-1 separate segments between
                    // consecutive points. A single-point polyline gives nothing.
                    for (int j = 1; j < line.Points.Count; j++) {
                        int i = j - 1;
                        Vector2 p1 = new Vector2(line.Points[i].x, line.Points[i].y);
                        Vector2 p2 = line.Points[j];
                        boundingBox.Add(p1.x, p1.y);
                        boundingBox.Add(p2.x, p2.y);
                        meshLines.Add(new Line2(p1, p2));
                    }
                }
            }
            catch (Exception err) {
                Logging.Log(this, "CreateViewLinesExact", err, LoggingType.Error);
            }
        }
	}
}
