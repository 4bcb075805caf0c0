using System;
using System.Drawing;
using System.Runtime.Serialization;
using Cad.CyUtil;
using Cad.CyGUI;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyMath.HiddenLine;
using Cad.CyCore.Graphics2D;
using Cad.CyVisu.Public;
using Cad.MiveTro.Graphics2D;

namespace Cad.CyCore.V2D {
    /// <summary>
    /// Implements a simple view object holding at least 2 nodes
    /// </summary>
    [Serializable]
    public class V2DMultiLines : V2DObject {
        //
        // Protected members
        //
        /// <summary>
        /// The line data
        /// </summary>
        protected Line2List lines;
        /// <summary>
        /// The geometry bounding box
        /// </summary>
        protected V2DBoundingBox boundingBox;
        /// <summary>
        /// The lines properties
        /// </summary>
        protected LineProperties lineProperties;


        //
        // Public constructors
        //
        /// <summary>
        /// Creates a new polyline with 2 regions (all aready set)
        /// </summary>
        /// <param name="lines">The list of line segments used to build the polyline object.</param>
        /// <param name="lineProperties">The lines properties for highlighted visible and normal visible state.</param>
        /// <param name="behaviorFlags">Flags used for object behavior handling</param>
        public V2DMultiLines(Line2List lines, 
            LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags) : base(behaviorFlags) {
            // At least one line is required. An empty list would leave the bounding box empty.
            if (lines == null)
                throw new BaseArgumentNullException("lines");
            if (lines.Count <= 0)
                throw new BaseInvalidOperationException("The list of lines is empty!");
            // The list passed in is kept by reference, not copied. Later changes by the caller
            // change this object and go out of step with the box.
            this.lines = lines; boundingBox = new V2DBoundingBox();
            
            this.lineProperties = lineProperties ?? new LineProperties();
            // The box is built once from all endpoints. Only Transform rebuilds it.
            foreach(Line2 l in this.lines) {boundingBox.Add(l.p1); boundingBox.Add(l.p2);}
        }

        /// <summary>
        /// Creates a new polyline with 2 regions (all aready set) with 
        /// the priority option as well
        /// </summary>
        /// <param name="lines">The list of line segments used to build the polyline object.</param>
        /// <param name="lineProperties">The lines properties for highlighted visible and normal visible state.</param>
        /// <param name="behaviorFlags">Flags used for object behavior handling</param>
        /// <param name="priority">The view object drawing priority (0-9)</param>
        public V2DMultiLines(Line2List lines, 
            LineProperties lineProperties,V2DObjectBehaviorFlags behaviorFlags, 
            int priority) : this(lines, lineProperties, behaviorFlags) {
            // Set after the chained constructor, so it overrides the base default.
            drawingPriority = priority;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="source">source object</param>
        public V2DMultiLines(V2DMultiLines source) : base(source) {
            // The lines are deep copied and the box is copied, but the line properties are shared
            // with the source.
            lines = source.lines.Copy();
            boundingBox = new V2DBoundingBox(source.boundingBox);
            lineProperties = source.lineProperties;
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object containing the information required to serialize the <see cref="Vector3"/>.</param>
        /// <param name="context">A <see cref="StreamingContext"/> structure containing the source and destination of the serialized stream associated with the <see cref="Vector3"/>.</param>
        protected V2DMultiLines(SerializationInfo info, StreamingContext context) : base(info, context) {
            // These keys must match those written in GetObjectData.
            lines = (Line2List)info.GetValue("Lines", typeof(Line2List));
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
            // The points are clamped in place. The stored bounding box and the cached drawing rect
            // keep their old extents.
            foreach (Line2 l in lines) {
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
            // This returns the stored instance, not a copy.
            return boundingBox;
        }

        /// <summary>
        /// Gets the rectangle of the view object in client pixels
        /// </summary>
        /// <param name="viewMan">View manager (maybe <c>null</c>!)</param>
        /// <param name="viewMap">The view map to draw</param>
        /// <returns>A rectangle defining the upper extend of the current view object</returns>
        public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap) {
            if (lastDrawingRect == null) {
                // The cache is the same instance as boundingBox, so Inflate grows the stored box
                // too. It happens once, while the cache is empty.
                lastDrawingRect = GetBoundingBox(viewMan, viewMap);
                // The width is divided by 1000. A width of 250 adds 0.25 on every side.
                lastDrawingRect.Inflate(lineProperties.Width / 1000.0);
            }
            return lastDrawingRect;
        }
		
        /// <summary>
        /// Gets the lines/lineset of this object or null if the object is not visible etc pp
        /// </summary>
        /// <returns>A reference to the lines list or null</returns>
        public override Line2List GetLines() {
            // A copy is returned so callers cannot change the stored lines.
            if (Visible || DrawSelectedOnly)
                return lines.Copy();
            return null;
        }
		
		/// <summary>
        /// Creates a cad object from this instance
		/// </summary>
		/// <param name="viewMan2D">The view manager 2d instance.</param>
		/// <returns>A new cad base object instance (must be deleted from heap by caller!)</returns>
		public override BaseObject CreateBaseObject(ViewMan2D viewMan2D) {
            if (viewMan2D == null)
                throw new BaseArgumentNullException("viewMan2D");
		    if(viewMan2D.ViewManDoc == null)
                throw new BaseNullReferenceException("viewMan2D.ViewManDoc");

            Line2DProperties cadLineProps = new Line2DProperties(typeof(BaseMultiLines), 0, lineProperties);
            Line3List cadLines = new Line3List();
            foreach (Line2 l in lines) {
                cadLines.Add(viewMan2D.ViewManCtoWC(l));
            }
            return new BaseMultiLines(viewMan2D.ViewManDoc, true, cadLines, cadLineProps, false);
		}
		
        /// <summary>
        /// Draws the lines using the supplied pen.
        /// </summary>
        /// <param name="viewMap">The view map instance</param>
        /// <param name="g">The graphics instance.</param>
        /// <param name="p">The pen instance.</param>
        private void Draw(ViewMap2D viewMap, Graphics g, Pen p) {
            foreach (Line2 l in lines) {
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
            // An object drawn only when selected is skipped in normal drawing unless it is also
            // highlight-only and its owner is highlighted.
            if (DrawSelectedOnly && !(DrawHighlightedOnly && owner != null && owner.IsHighlighted))
				return;
            if (DrawHighlightedOnly && owner != null && !owner.IsHighlighted)
				return;

            //Color of multiple lines
			Color lineColor = lineProperties.LineColor;
            // Pale is applied after highlight, so both flags give a pale highlight colour.
            if(FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Highlighted)) 
                lineColor = DrawUtil.HighlightColor;
            if(FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Pale)) 
                lineColor = DrawUtil.PaleColorFrom(lineColor);

            try {
                // Unlike the mesh object, this uses the line properties' pen, so styled lines such
                // as dashes show here. Any drawing error is swallowed and is logged only at debug
                // logging level.
                using (Pen p = lineProperties.GetPen(graphics, 0, lineColor)) {
                    Draw(viewMap, graphics, p);
                }
            }
            catch (Exception err) {
                if (GlobalConfig.LoggingLevel == LoggingLevelType.Debug) {
                    Logging.Log(this, err);
                }
            }
		}
		
        /// <summary>
        /// Draws this view object as if selected
        /// </summary>
        /// <param name="viewMap">The view map to draw</param>
        /// <param name="graphics">A <see cref="Graphics" /> instance</param>
		public override void DrawSelected(ViewMap2D viewMap, Graphics graphics) {
			if(Visible || DrawSelectedOnly) {
				if (!DrawAlwaysNormal) {
					// The selection pen is always one pixel wide and solid, whatever the line
					// style.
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
            // This returns the nearest endpoint within the distance. When distances tie, the first
            // one found wins.
            bool found = false;
            double minDist = 0.0;
            Vector2 snapptFound = null;

            foreach (Line2 line in lines) {
                Vector2 s = line.p1;
                double dist = point.GetDistanceTo(s);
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
            bool found = false;
            double minDist = 0.0;
            Vector2 snapptFound = null;
            Line2 lineFound = null;

            foreach (Line2 line in lines) {
                // Zero-length segments are skipped because they have no direction to project onto.
                if(!line.p1.NearEqual(line.p2)) { //Take over only lines
                    Vector2 s = line.PerpendicularPoint(point);
                    // Only perpendicular feet that fall inside the segment count. Points beyond a
                    // segment's ends are missed for that segment.
                    if (line.OnLineSegment(s)) {
                        double dist = point.GetDistanceTo(s);
                        if (distance >= dist) {
                            if(!found) {
                                minDist = dist;
                                snapptFound = s;
                                lineFound = line;
                                found = true;
                            } else {
                                if(minDist > dist) {
                                    minDist = dist;
                                    snapptFound = s;
                                    lineFound = line;
                                }
                            }
                        }
                    }
                }
            }

            if(found) {
				//copy result and leave
				if (snapPoint != null) snapPoint.CopyValuesFrom(snapptFound);
				// lineFound is set whenever found is true.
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
            Line2 lineFound = new Line2();
            Vector2 snapPoint = new Vector2();
            // The distance passed in is the search radius. On success it is replaced by the actual
            // distance.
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
            return new V2DMultiLines(this);
        }

        /// <summary>
        /// Transforms (moves, rotates) this object using a transformation matrix
        /// </summary>
        /// <param name="matrix">The transform matrix to be applied.</param>
        public override void Transform(Matrix4 matrix) {
            // The lines are transformed in place, the box is rebuilt, and the drawing rect cache
            // is cleared.
            lines.Transform(matrix);  //Transform all lines
            boundingBox = new V2DBoundingBox(lines.GetBBox());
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
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)] 
        public override void GetObjectData( SerializationInfo info, StreamingContext context ) {
            base.GetObjectData (info, context);
            info.AddValue("Lines", lines);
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
        /// Gets the lines
        /// </summary>
        public Line2List Lines {
            get { return lines; }
        }
    }

}
