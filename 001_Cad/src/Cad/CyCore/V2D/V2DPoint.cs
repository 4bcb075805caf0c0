/*
 * Implements a point marker as a V2DObject. The point is drawn as a small diagonal cross, in
 * pixels on screen and in world units when exported as lines. Its color comes from the marker
 * properties or from the highlight, pale or selection color. It snaps and selects only by distance
 * to the point, while line snapping and rectangle selection always fail; Transform moves the point
 * and clears the cached drawing rectangle.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

using Cad.CyGUI.Drawing;
using Cad.CyCore.Graphics2D;

using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Collections;

namespace Cad.CyCore.V2D {
    // **************************************************
    // V2DPoint
    [Serializable]
    public class V2DPoint : V2DObject {
        protected Vector2 point;
        protected MarkerProperties markerProperties;

        public V2DPoint(Vector2 point, MarkerProperties markerProperties,
						V2DObjectBehaviorFlags behaviorFlags): base(behaviorFlags) {
			// Copies the vector so later changes to the caller's instance do not move this point;
			// markerProperties is kept by reference.
			this.point = new Vector2(point);
			this.markerProperties = markerProperties;
		}
		public V2DPoint(Vector2 point, MarkerProperties markerProperties,
						V2DObjectBehaviorFlags behaviorFlags,
						int priority): base(behaviorFlags, priority) {
			this.point = new Vector2(point);
			this.markerProperties = markerProperties;
		}
        public V2DPoint(V2DPoint source) : base(source) {
			point = new Vector2(source.point);
			markerProperties = source.markerProperties;
		}
		[SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
		protected V2DPoint(SerializationInfo info,
                            StreamingContext context) : base(info, context) {
			point = (Vector2)info.GetValue("Point", typeof(Vector2));
			markerProperties = (MarkerProperties)info.GetValue("MarkerProperties", typeof(MarkerProperties));
		}
		
		// delegates to ITransformable
		public override void ClipBounds(double minVal, double maxVal) {
			point.Clamp(minVal, maxVal);
		}

		// default drawing properties
		public override V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap) {
			V2DBoundingBox v = new V2DBoundingBox();
			// A degenerate box with min and max both equal to the point; the view arguments are
			// ignored.
			v.min.CopyValuesFrom(point);
			v.max.CopyValuesFrom(point);
			return v;
		}
		public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap) {
			// Computed on the first call and reused until Transform clears it.
			if (lastDrawingRect == null) {
				lastDrawingRect = GetBoundingBox(viewMan, viewMap);
			}
			return lastDrawingRect;
		}

		public override Line2List GetLines() {
			if (Visible || DrawSelectedOnly) {
				Line2List li = new Line2List();
				// Two diagonals of a 0.04 by 0.04 square: for a point at (1, 1) they run from
				// (0.98, 0.98) to (1.02, 1.02) and from (0.98, 1.02) to (1.02, 0.98). Otherwise
				// null is returned, which V2DObjectList.GetLines skips.
				li.Add(new Line2(point.x - 0.02, point.y - 0.02, point.x + 0.02, point.y + 0.02));
				li.Add(new Line2(point.x - 0.02, point.y + 0.02, point.x + 0.02, point.y - 0.02));
                return li;
			}
			return null;
		}

		public override BaseObject CreateBaseObject(ViewMan2D viewMan2D) {
            if (viewMan2D == null) {
                throw new BaseArgumentNullException("viewMan2D");
            }
			if (viewMan2D.ViewManDoc == null) {
                throw new BaseNullReferenceException("viewMan2D.ViewManDoc");
			}
            Point2DProperties props
                = new Point2DProperties(typeof(BasePoint), 0, markerProperties);
            // The stored point is converted with ViewManCtoWC before it is passed to the new
            // BasePoint.
            return new BasePoint(viewMan2D.ViewManDoc, true,
                                 viewMan2D.ViewManCtoWC(point), props, false);
		}

		void DrawCross(ViewMap2D viewMap, Graphics graphics, Color color) {
			// The cross spans 2 pixels on each side of the mapped point in device space, so its
			// size does not change with zoom; the pen is disposed after both strokes.
			Point pDc = viewMap.ViewManCtoDC(this.point);
			using (Pen p = new Pen(color, 1.0F)) {
				Point p1 = new Point(pDc.X - 2, pDc.Y - 2);
				Point p2 = new Point(pDc.X + 2, pDc.Y + 2);
				graphics.DrawLine(p, p1, p2);

				p1 = new Point(pDc.X - 2, pDc.Y + 2);
				p2 = new Point(pDc.X + 2, pDc.Y - 2);
				graphics.DrawLine(p, p1, p2);
			}
		}
		public override void Draw(ViewMap2D viewMap, Graphics graphics,
                                  V2DObjectDrawingFlags drawingFlags) {
			if (Visible) {
				// normal drawing routine
				if (DrawSelectedOnly && !(DrawHighlightedOnly && owner != null && owner.IsHighlighted)) {
					// skip the following routine
				} else {
					// Reached only when DrawSelectedOnly is clear, or when the owner is
					// highlighted under DrawHighlightedOnly. With DrawHighlightedOnly set, an
					// owner that is not highlighted suppresses drawing, while a null owner still
					// draws.
					if (DrawHighlightedOnly && owner != null && !owner.IsHighlighted) {
						return;
					}
					Color c = markerProperties.MarkerColor;
					// Highlight replaces the marker color first and Pale is applied afterwards, so
					// setting both flags gives a pale highlight color.
					if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Highlighted)) {
						c = DrawUtil.HighlightColor;
					}
                    if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Pale)) {
						c = DrawUtil.PaleColorFrom(c);
					}
					DrawCross(viewMap, graphics, c);
				}
			}
		}

		public override void DrawSelected(ViewMap2D viewMap, Graphics graphics) {
			if (Visible || DrawSelectedOnly) {
				// normal drawing routine
				if (!DrawAlwaysNormal) {
					// Uses the selection color unless DrawAlwaysNormal keeps the marker color; the
					// highlight and pale drawing flags play no part here.
					DrawCross(viewMap, graphics, Application.Settings.Selection.SelectionColor);
				} else {
					Color c = markerProperties.MarkerColor;
					DrawCross(viewMap, graphics, c);
				}
			}
		}
		
		// snapping
		public override bool SnapToPoint(ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance) {
			// The test is inclusive: with distance 0.5, a point exactly 0.5 away still snaps.
			// snapPoint may be null when only the result of the test is wanted.
			if (distance >= point.GetDistanceTo(this.point)) {
				if (snapPoint != null) {
					snapPoint.CopyValuesFrom(this.point);
				}
                return true;
			}
			return false;
		}
		public override bool SnapToLine(ViewMap2D viewMap, Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance) {
			return false;
		}

		// selecting
		public override bool SelectByPoint(ViewMap2D viewMap, Vector2 point, ref double distance) {
			Vector2 v = new Vector2();
			double d = distance;
			// The caller's distance is the search radius, and on a hit it is narrowed to the real
			// distance. For example, 1.0 becomes 0.4 for a point 0.4 away, so passing it on lets
			// only closer candidates match.
			if (SnapToPoint(viewMap, point, v, d)) {
   				distance = point.GetDistanceTo(v);
				return true;
			}
			return false;
		}
		public override bool SelectByRect(ViewMap2D viewMap, BBox2 rect, ref double distance) {
			return false;
		}
		
		// from ICloneable
		public override Object Clone() {
			return new V2DPoint(this);
		}

		// from ITransformable
		public override void Transform(Matrix4 matrix) {
			point.Transform(matrix);
			// Clears the cache so the next GetDrawingRect rebuilds it from the moved point.
			lastDrawingRect = null;
		}

		// from ISerializable
		public override void GetObjectData(SerializationInfo info,
		                                     StreamingContext context) {
			base.GetObjectData(info, context);
			// Keys match those read by the serialization constructor.
			info.AddValue("Point", point);
			info.AddValue("MarkerProperties", markerProperties);
		}

        // properties
        public Vector2 Point { get { return point; } }

        public MarkerProperties MarkerProps { get { return markerProperties; } }
    }
}
