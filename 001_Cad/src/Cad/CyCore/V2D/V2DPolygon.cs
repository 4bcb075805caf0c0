using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Collections;
using Cad.CyGUI.Drawing;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Hatchures; 
using Cad.CyCore.Graphics2D;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.MiveTro.Graphics2D;

namespace Cad.CyCore.V2D
{
	/// <summary>
	/// V2DPolygon
	/// </summary>
	[Serializable]
	[ClassVersionAttribute(12)]
	public class V2DPolygon : V2DObject
	{
		//
		// Members

		// Object geometry
		protected Poly2Ex poly;			// Polygon

		// Polygon
		protected HatchFillProperties fillProperties;
		protected LineProperties	lineProperties;

		// Check
		private const int avo = 12;
	
		// ++++++ Constructors and destructor ++++++

		/// <summary>
		/// V2DPolygon constructor
		/// </summary>
		public V2DPolygon(Poly2 poly, HatchFillProperties fillProperties,
				LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags)
				: base(behaviorFlags)
		{
			// Create poly
			this.poly = new Poly2Ex(poly);

			// Properties
			this.fillProperties	= fillProperties;
			this.lineProperties	= lineProperties;
		}

		public V2DPolygon(Poly2Ex poly, HatchFillProperties fillProperties,
				LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags)
				: base(behaviorFlags)
		{
			// Create poly
			this.poly = poly;

			// Properties
			this.fillProperties	= fillProperties;
			this.lineProperties	= lineProperties;
		}

		public V2DPolygon(Poly2Ex poly, HatchFillProperties fillProperties,
				LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags, int priority)
				: base(behaviorFlags, priority)
		{
			// Create poly
			this.poly = poly;

			// Properties
			this.fillProperties	= fillProperties;
			this.lineProperties	= lineProperties;
		}

		/// <summary>
		/// V2DPolygon copy constructor
		/// </summary>
		public V2DPolygon(V2DPolygon source) : base(source)
		{
			// Copy members
			poly = new Poly2Ex(source.poly);
			this.fillProperties	= source.fillProperties;
			this.lineProperties	= source.lineProperties;
		}
	
		/// <summary>
		/// V2DPolygon deserialization constructor
		/// </summary>
		protected V2DPolygon(SerializationInfo info, StreamingContext context)
				: base(info, context)
		{
			// Deserialize
			this.poly = (Poly2Ex) info.GetValue("Poly", typeof(Poly2Ex));

			// Fill properties issue
			try
			{
				// Enumerate all the entries
				foreach (SerializationEntry se in info)
				{
					// Is this the right entry?
					if (se.Name == "FillProperties")
					{
						// Which class variant?
						if (se.ObjectType == typeof(FillProperties))
						{
							// Deserialize and convert
							FillProperties fp = info.GetValue("FillProperties", typeof(FillProperties)) as FillProperties;
							fillProperties = new HatchFillProperties(fp);
						}
						else
						{
							// Deserialize
							fillProperties = info.GetValue("FillProperties", typeof(HatchFillProperties)) as HatchFillProperties;
						}
	
						// Done!
						break;	
					}
				}
			}
			catch(Exception)
			{
				// Any failure while reading the fill entry falls back to default fill properties,
				// so a damaged or unexpected fill value does not stop loading the shape. If the
				// entry is absent, fillProperties stays null.
				fillProperties = new HatchFillProperties();
			}
			
			// Continue
			this.lineProperties	= (LineProperties) info.GetValue("LineProperties", typeof(LineProperties));
		}

		// ++++++ V2DPolygon implementation ++++++

		// IV2DObject

        /// <summary>
        /// Clip bounds
        /// </summary>
        public override void ClipBounds(double minVal, double maxVal)
        {
            // Enumerate polygons
            foreach (Poly2 p in poly.Contours)
            {
                // Clip point coordinates
                foreach (Vector2 v in p.Points)
                    v.Clamp(minVal, maxVal);
            }
        }

		/// <summary>
		/// Get bounding box
		/// </summary>
		public override V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap)
		{
			// Bounding box is rectangle including polygon
			return new V2DBoundingBox(poly.GetBBox());
		}

		/// <summary>
		/// Get drawing rect
		/// </summary>
		public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap)
		{
			// Not already computed?
			if (lastDrawingRect == null)
			{
				// Get last known bbox
				lastDrawingRect	= GetBoundingBox(viewMan, viewMap);
						
				// Inflate bbox according to the size and the line width
				try
				{
					// Without a view manager, a scale of 50 is used so the rectangle can still be
					// computed.
					double	scale	= (viewMan == null ? 50d : viewMan.Scale);		// Default scale
					// The inflation grows with the view scale and the line width, so a thick
					// outline is not clipped at the box edge. For example, a scale of 50 and a
					// width of 2 inflate the box by 50 * 2 / 1000 = 0.1.
					lastDrawingRect.Inflate(scale * lineProperties.Width / 1000d);	// Inflate due to line width
				}
				catch
				{
					// On failure the cached rect collapses to a zero-size box at the origin rather
					// than leaving a half-inflated value. It stays cached until Transform clears
					// it.
					lastDrawingRect.min.CopyValuesFrom(Vector2.zeroVector);
					lastDrawingRect.max.CopyValuesFrom(Vector2.zeroVector);
				}
			}
		
			// Return last computed rect
			return lastDrawingRect;
		}

		/// <summary>
		/// Get the segments from this object list
		/// </summary>
		public override Line2List GetLines()
		{
            // Valid checks
            if (Visible || DrawSelectedOnly)
            {
                // All the lines
                Line2List lines = new Line2List();

                // Enumerate all the loops
                foreach (Poly2 p in poly.Contours)
                {
                    // Enumerate all point pairs
                    for (int i = 1; i < p.PointCount; i++)
                        lines.Add(new Line2(p.Points[i - 1], p.Points[i]));

                    // Last segment that is closing the loop
                    if (p.Closed)
                        lines.Add(new Line2(p.Points[p.PointCount - 1], p.Points[0]));
                }

                // Return lines
                return lines;
            }

			// Nothing
			return null;
		}

		/// <summary>
		/// Create base object from this object
		/// </summary>
		public override BaseObject CreateBaseObject(ViewMan2D viewMan2D)
		{
			// Exceptions
			if (viewMan2D == null)
				throw new BaseArgumentNullException("viewMan2D");

			// Valid objects?
			if (viewMan2D.ViewManDoc == null)
				throw new BaseNullReferenceException("viewMan2D.ViewManDoc");

			// Result to return
			BaseObject result = null;
		
			// Computation issue
			try
			{
				// Create properties for objects to insert
				Filled2DProperties props = new Filled2DProperties(typeof(BasePoly), 0,
									Filled2DType.Poly, lineProperties, fillProperties);
						
				// Valid polygon?
				if (poly == null || poly.Contours == null)
					return null;
					
				// Single contour polygon
				if (poly.Contours.Count == 1)
				{
					// Check points
					Poly2	contour	= poly.Contours[0];
					
					// Remove colinear and duplicate points
					contour.Points.RemoveDuplicates();
					// This cleans the stored contour in place, so turning the shape into a drawing
					// object also changes this polygon's own points.
					contour.Points.RemoveColinearPoints(contour.Closed);
					
					// Valid points?
					if (contour.Points.Count == 2)
					{
						// Create line poly?
						Line2DProperties lprops = new Line2DProperties(typeof(BaseLine), 0, props.LineProps);
						// Points are converted from view coordinates to world coordinates before
						// the drawing object is built.
						result = new BaseLine(viewMan2D.ViewManDoc, true,
							viewMan2D.ViewManCtoWC(contour.Points[0]), viewMan2D.ViewManCtoWC(contour.Points[1]),
							lprops, false);
					}
					else if (contour.Points.Count > 2)
					{
						// Create poly object
						Poly3 p = new Poly3(contour);
						p.RemoveDuplicates();
						result = new BasePoly(viewMan2D.ViewManDoc, true,
							viewMan2D.ViewManCtoWC(p), props, false, false);
					}
				}
				// Multiple contour polygons
				else if (poly.Contours.Count > 1)
				{
					// Create polygon data
					Poly3Ex pp = new Poly3Ex();
					
					// Enumerate contours
					foreach (Poly2 p in poly.Contours)
					{
						// Valid contour?
						if (p != null && p.Points != null)
						{
							// Create contour in WC
							Poly3 temp = new Poly3(p);
							// Duplicates are removed only on the copy; unlike the single-contour
							// case, the stored contours are left untouched.
							temp.RemoveDuplicates();
							pp.Contours.Add(viewMan2D.ViewManCtoWC(temp));
						}
					}
					
					// Any valid contour?
					if (pp.Contours.Count > 0)
					{
						// Create polygon object
						result = new BasePolyEx(viewMan2D.ViewManDoc, true,
							pp, props, false, false);
					}
				}
			}
			catch (Exception e)
			{
				// Log it!
				Logging.Log(this, "CreateBaseObject", e, Cad.CyUtil.LoggingType.Warning);
				// Any failure while building the object is logged and gives null, never a partly
				// built object.
				result = null;
			}
			
			// Return result
			return result;
		}

		/// <summary>
		/// Draw default object
		/// </summary>
		public override void Draw(ViewMap2D viewMap, Graphics graphics,
					V2DObjectDrawingFlags drawingFlags)
		{
			// Valid object?
			if (Visible)
			{
				// No drawing or draw if highlight?
				if (!DrawSelectedOnly || (DrawHighlightedOnly && owner != null && owner.IsHighlighted))
				{
					// If we must draw if highlighted, and this isn't, bail!
					if (DrawHighlightedOnly && owner != null && !owner.IsHighlighted)
						return;
					
					// Drawing issue
					try
					{
						// Draw colors
						Color fillColor = fillProperties.DrawFillColor;
						Color lineColor = lineProperties.LineColor;

						// Highlight it or pale colors?
						if (Cad.CyUtil.FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Highlighted))
						{
							fillColor = DrawUtil.HighlightColor;
							lineColor = DrawUtil.HighlightColor;
						}
						// Pale is checked after highlight, so when both flags are set the pale
						// colors win.
						if (Cad.CyUtil.FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Pale))
						{
							// Pale colors come from the base fill color, not DrawFillColor.
							fillColor = DrawUtil.PaleColorFrom(fillProperties.FillColor);
							lineColor = DrawUtil.PaleColorFrom(lineProperties.LineColor);
						}

						// Draw object
						Draw(viewMap, graphics, fillColor, lineColor);
					}
					catch(Exception e)
					{
						// Drawing errors are swallowed so one bad shape does not stop the rest of
						// the view from painting; they are logged only at the most verbose logging
						// level.
						if (GlobalConfig.LoggingLevel == LoggingLevelType.Evil)
							Logging.Log(this, e);
					}
				}
			}
		}

		/// <summary>
		/// Draw selected object
		/// </summary>
		public override void DrawSelected(ViewMap2D viewMap, Graphics graphics)
		{
			// Check drawing flags
			if (Visible || DrawSelectedOnly)
			{
				// Drawing issue
				try
				{
					// Draw colors
					Color fillColor = fillProperties.FillColor;
					Color lineColor = lineProperties.LineColor;
				
					// Selected drawing
					if (!DrawAlwaysNormal)
					{
						// A solid fill takes the plain selection color; other fill styles use the
						// separate drawing selection color so the pattern stays visible.
						fillColor = (fillProperties.FillStyle == FillStyle.Solid ?
							Application.Settings.Selection.SelectionColor : Application.Settings.Selection.DrawSelectionColor);	
						lineColor = Application.Settings.Selection.SelectionColor;
					}

					// Draw object
					drawSelected = true;
					Draw(viewMap, graphics, fillColor, lineColor);
				}
				catch(Exception e)
				{
					if (GlobalConfig.LoggingLevel == LoggingLevelType.Evil)
						Logging.Log(this, e);
				}
				finally
				{
					// Set flags back
					drawSelected = false;
				}
			}
		}

        /// <summary>
        /// Snap to view map point, optionally with snap point
        /// </summary>
        /// <param name="viewMap">view map</param>
        /// <param name="point">point</param>
        /// <param name="snapPoint">snap point</param>
        /// <param name="distance">distance</param>
        /// <returns>returns true if snapping succeeded</returns>
		public override bool SnapToPoint(ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance)
        {
            // Flag
            bool result = false;

            // Values
            double dst = 0d;
            Vector2 pp = null;

            // Enumerate points
            foreach (Poly2 p in poly.Contours)
            {
                // Enumerate points
                foreach (Vector2 v in p.Points)
                {
                    // Compute distance
                    double d1 = point.GetDistanceTo(v);

                    // Within range?
                    if (distance < d1) continue;

                    // First point?
                    if (!result)
                    {
                        // Remember and found
                        dst = d1;
                        // pp refers to the contour's own vertex, so the caller only gets a copy of
                        // its values, never the vertex itself.
                        pp = v;
                        result = true;
                    }
                    else if (d1 < dst)
                    {
                        // Closer
                        dst = d1;
                        pp = v;
                    }
                }
            }

            // Found?
            if (result)
            {
                // Copy point?
                if (snapPoint != null) snapPoint.CopyValuesFrom(pp);

                // Return snapped
                return true;
            }

            // Return result
            return false;
        }

		/// <summary>
		/// Snap to view map point, optionally with snap point and optional line segment
		/// </summary>
		/// <param name="viewMap">view map</param>
		/// <param name="point">point</param>
		/// <param name="snapLine">snap line segment</param>
		/// <param name="snapPoint">snap point</param>
		/// <param name="distance">distance</param>
		/// <returns>returns true if snapping succeeded</returns>
		public override bool SnapToLine(ViewMap2D viewMap,
			Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance)
		{
			// For finding closest point and distance
			bool		found				= false;
			double		closestDistance		= 0;
            Vector2		closestPoint		= null;
			Line2		closestSegment		= null;

			////////////////////////////////
			// For point on lines
			// Enumerate polygons
			foreach (Poly2 poly in poly.Contours)
			{
				// Enumerate all lines
				for (int i = 1; i < poly.PointCount; i++)
				{
					// Make line
					Line2	line	= new Line2(poly.Points[i-1], poly.Points[i]);
						
					// Valid line?
					if (line.Length < 1e-05)
						continue;
				
					// Compute nearest point
                    Vector2 np = line.PerpendicularPoint(point);

					// Point on line and then it gets closer
					if (line.OnLineSegment(np))
					{
						double d = point.GetDistanceTo(np);
						if (distance >= d)
						{
							// Find closest with highlight priority
							if (!found)
							{
								closestDistance = d;
								closestPoint = np;
								closestSegment = line;
								found = true;
							}
							else if (closestDistance > d)
							{
								closestDistance = d;
								closestPoint = np;
								closestSegment = line;
							}
						}
					}
				}
			
				// Last line from last point to first (closed line?)
				if (poly.Closed && !Vector2.NearEqual(poly.Points[poly.PointCount-1], poly.Points[0]))
				{
					// Create line
					Line2	line	= new Line2(poly.Points[poly.PointCount-1], poly.Points[0]);
					
					// Compute nearest point
					Vector2 np = line.PerpendicularPoint(point);
					
					// Point on line and then it gets closer
					if (line.OnLineSegment(np))
					{
						double d = point.GetDistanceTo(np);
						if (distance >= d)
						{
							// Find closest with highlight priority
							if (!found)
							{
								closestDistance = d;
								closestPoint = np;
								closestSegment = line;
								found = true;
							}
							else if (closestDistance > d)
							{
								closestDistance = d;
								closestPoint = np;
								closestSegment = line;
							}
						}
					}
				}
			}
			
			// Done
			if (found)
			{
				// Copypoints?
				if (snapPoint != null)
					snapPoint.CopyValuesFrom(closestPoint);
				if (snapLine != null)
					closestSegment.CopyValuesTo(snapLine);		
				return true;
			}

			// Return result
			return false;
		}
		
		/// <summary>
		/// Select by point
		/// </summary>
		public override bool SelectByPoint(ViewMap2D viewMap, Vector2 point, ref double distance)
		{
			// Some vars
			Line2 sl = new Line2();
			Vector2 sp = new Vector2();
			double r = distance;
			
			// Snap point
			if (SnapToLine(viewMap, point, sl, sp, r))
			{
				// The distance is narrowed to the actual hit distance, so when the caller passes
				// it on to other objects only closer ones can win.
				distance = point.GetDistanceTo(sp);
				return true;
			}
			
			// Return not found
			return false;
		}

		/// <summary>
		/// Select by rectangle
		/// </summary>
		public override bool SelectByRect(ViewMap2D viewMap, BBox2 rect, ref double distance)
		{
			// Return not found
			return false;
		}

		/// <summary>
		/// Clone object, always implemented by derived classes
		/// </summary>
		public override object Clone()
		{
			return new V2DPolygon(this);
		}

		/// <summary>
		/// Transforms this object
		/// </summary>
		public override void Transform(Matrix4 matrix)
		{
			// Transform geometry
			poly.Transform(matrix);
			
			// Drawing rect not valid
			lastDrawingRect = null;
		}

		// ISerializable

		/// <summary>
		/// Private serialization handling
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Serialize base class
			base.GetObjectData(info, context);
			
			// Serialize info
			info.AddValue("Poly", poly);
			// These keys must match the names read in the deserialization constructor.
			info.AddValue("FillProperties", fillProperties);
			info.AddValue("LineProperties", lineProperties);
		}

		/// <summary>
		/// The line properties
		/// </summary>
		public override LineProperties LineProps
		{
			get { return lineProperties; }
			set { lineProperties = value; }
		}
		
		/// <summary>
		/// The fill properties
		/// </summary>
		public override HatchFillProperties FillProps
		{
			get { return fillProperties; }
			set { fillProperties = value; }
		}

		// Drawing implementation

		/// <summary>
		/// Draw object
		/// </summary>
		protected virtual void Draw(ViewMap2D viewMap, Graphics graphics,
						Color fillColor, Color lineColor)
		{
			// Fill brushes?
			Brush brush = fillProperties.CreateBrush(Rectangle.Empty, fillColor, viewMap,
					lineProperties.Width, graphics.DpiX, graphics.DpiY, IsSelected);
			TextureBrush tbrush = null;
			
			// Valid brush?
			if (brush != null)
			{
				// Fill with cleaning
				using (brush)
				using (GraphicsPath path = new GraphicsPath())
				{
					// Create paths
					List<Point> allPoints = new List<Point>();
	
					// Enumerate poly
					foreach (Poly2 p in poly.Contours)
					{
						// Only closed polys are drawn
						if (p.Closed && p.PointCount > 2)
						{
							// Create points
							Point[] points = new Point[p.PointCount];
							for (int i = 0; i < p.PointCount; i++) points[i] = viewMap.ViewManCtoDC(p.Points[i]);

							// Enumerate points
							path.AddPolygon(points);
							// All device points are gathered so the brush can be fitted to the
							// combined bounds of every filled contour.
							allPoints.AddRange(points);
						}
					}
		
					// Transformable brush type?
					if (fillProperties.IsTransformableBrush(brush))
					{
						// Check for rotation
						if (fillProperties.UserSymbolRotation != 0)
						{
							// Set better graphics mode for transformable brushes
							graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
							graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
							graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
							graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
						}
						
						// Compute bounds of poly, rotate brush and scale accordingly
						Rectangle brushRgn = DrawUtil.ComputeBounds(allPoints.ToArray());
						// A zero-width or zero-height area has nothing to fill, so the fill is
						// skipped; the outline is still drawn.
						if (brushRgn.Height == 0 || brushRgn.Width == 0) path.Reset();	// Check
						
						// Compute offset
						Point pt = new Point();
						pt.X = int.MaxValue;
						// The brush origin is the leftmost device point; on a tie the first one
						// found is kept.
						foreach(Point p in allPoints)
							if (pt.X > p.X) { pt.X = p.X; pt.Y = p.Y; }
						
						// Do it
						if (allPoints.Count > 0 && brushRgn.Height != 0 && brushRgn.Width != 0)
							fillProperties.TransformBrush(brush, brushRgn, viewMap, pt);
					}
					
					// Texture brush?
                    tbrush = brush as TextureBrush;
					if (tbrush != null)
					{
						// Fill with transformed brush
						graphics.FillPath(tbrush, path);
						// The texture brush is the same object as brush, so it is disposed again
						// when the using block ends.
						tbrush.Dispose();
					}
					else
                    {
                        // Fill poly
						graphics.FillPath(brush, path);
                    }
				}
			}

			// Create line pen?
			Pen pen = viewMap.CreateScaledPen(lineProperties, graphics, lineColor);

			// Valid pen?
			if (pen != null)
			{
				// Fill with cleaning
				using (pen)
				{
					// Enumerate poly
					foreach (Poly2 p in poly.Contours)
					{
						// Create points
						Point[] points = new Point[p.PointCount];
						// Outlines are drawn for every contour, including open ones and ones too
						// small to fill.
						for (int i = 0; i < p.PointCount; i++) points[i] = viewMap.ViewManCtoDC(p.Points[i]);
				
						// Draw line
						if (p.Closed) graphics.DrawPolygon(pen, points);
						else graphics.DrawLines(pen, points);
					}
				}
			}
		}

		// Geometry

		/// <summary>
		/// The polygon geometry
		/// </summary>
		public Poly2Ex	Poly
		{
			get { return poly; }
		}
	}
}
