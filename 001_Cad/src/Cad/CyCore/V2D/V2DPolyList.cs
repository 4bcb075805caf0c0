using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Hatchures;
using Cad.CyUtil;

namespace Cad.CyCore.V2D
{
	/// <summary>
	/// A list of filled, outlined polygons drawn in a 2D view; each polygon's first contour is
	/// treated as its outer boundary for the bounding box.
	/// </summary>
	[Serializable()]
	public class V2DPolyList : V2DObject
	{
		protected CyMath.Collections.Poly2ExList polyList;
		protected HatchFillProperties fillProperties;
		protected LineProperties lineProperties;
		protected V2DBoundingBox boundingBox = new V2DBoundingBox();


		#region Constructors
		public V2DPolyList(CyMath.Collections.Poly2ExList polyList, HatchFillProperties fillProperties,
		                   LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags)
			: base(behaviorFlags)
		{
			this.polyList = polyList;
			this.fillProperties = fillProperties ?? HatchFillProperties.Empty;
			this.lineProperties = lineProperties ?? LineProperties.Default;
			// Only Contours[0] of each polygon feeds the bounding box, so every polygon needs at
			// least one contour; an empty polygon list leaves the box empty.
			foreach (CyMath.Geo2D.Poly2Ex poly in polyList)
			{
				foreach (CyMath.Vector2 v in poly.Contours[0].Points)
					this.boundingBox.Add(v);
			}
		}


		public V2DPolyList(CyMath.Collections.Poly2ExList polyList, HatchFillProperties fillProperties,
		                   LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags, int priority)
			: base(behaviorFlags, priority)
		{
			this.polyList = polyList;
			this.fillProperties = fillProperties ?? HatchFillProperties.Empty;
			this.lineProperties = lineProperties ?? LineProperties.Default;
			foreach (CyMath.Geo2D.Poly2Ex poly in polyList)
			{
				foreach (CyMath.Vector2 v in poly.Contours[0].Points)
					this.boundingBox.Add(v);
			}
		}


		public V2DPolyList(V2DPolyList source)
			: base(source)
		{
			// The polygons are copied, but fill and line properties are shared by reference with
			// the source.
			this.polyList = source.polyList.Copy();
			this.fillProperties = source.fillProperties;
			this.lineProperties = source.lineProperties;
			this.boundingBox = new V2DBoundingBox(source.boundingBox);
		}


		protected V2DPolyList(System.Runtime.Serialization.SerializationInfo info,
		                      System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			this.polyList = (CyMath.Collections.Poly2ExList)info.GetValue("PolyList", typeof(CyMath.Collections.Poly2ExList));
			// Read with "as", so a stored value that is not a HatchFillProperties becomes null
			// here instead of throwing; unlike the constructors, no default is substituted.
			this.fillProperties = info.GetValue("FillProperties", typeof(FillProperties)) as HatchFillProperties;
			this.lineProperties = (LineProperties)info.GetValue("LineProperties", typeof(LineProperties));
			this.boundingBox = (V2DBoundingBox)info.GetValue("BoundingBox", typeof(V2DBoundingBox));
		}
		#endregion


		#region Public methods
		public override void ClipBounds(double minVal, double maxVal)
		{
			// clip all vertices
			foreach (CyMath.Geo2D.Poly2Ex poly in this.polyList)
			{
				// Clamping edits vertices in place but leaves the bounding box and cached drawing
				// rect as they were; call UpdateBoundingBox afterwards if extents matter.
				foreach (CyMath.Geo2D.Poly2 poly2 in poly.Contours)
				{
					foreach (CyMath.Vector2 v in poly2.Points)
						v.Clamp(minVal, maxVal);
				}
			}
		}


		public override V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap)
		{
			// Returns the stored instance, not a copy, so callers that change it change this
			// object's extents.
			return this.boundingBox;
		}


		public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap)
		{
			// The drawing rect is computed once and cached until Transform clears it.
			if (this.lastDrawingRect == null)
			{
				// This is a copy of the bounding box, so the zeroing and inflating below leave
				// boundingBox itself alone.
				this.lastDrawingRect = new V2DBoundingBox(this.GetBoundingBox(viewMan, viewMap));
				if (this.lastDrawingRect.IsEmpty)
				{
					this.lastDrawingRect.min.CopyValuesFrom(CyMath.Vector2.zeroVector);
					this.lastDrawingRect.max.CopyValuesFrom(CyMath.Vector2.zeroVector);
				}
				else
				{
					// Without a view manager, 50 stands in for the scale; e.g. scale 50 with line
					// width 2 inflates by 50 * 2 / 1000 = 0.1.
					double scale = (viewMan == null) ? 50 : viewMan.Scale;
					this.lastDrawingRect.Inflate(scale * this.lineProperties.Width / 1000);
				}
			}
			return this.lastDrawingRect;
		}


		public override CyMath.Collections.Line2List GetLines()
		{
			// Returns null rather than an empty list when the object is hidden and not drawn
			// selected-only.
			if (this.Visible || this.DrawSelectedOnly)
			{
				CyMath.Collections.Line2List lines = new CyMath.Collections.Line2List();
				foreach (CyMath.Geo2D.Poly2Ex poly in polyList)
				{
					foreach (CyMath.Geo2D.Poly2 contour in poly.Contours)
						lines.AddRange(contour.GetEdges());
				}
				return lines;
			}
			return null;
		}


		public override BaseObject CreateBaseObject(ViewMan2D viewMan2D)
		{
			if (viewMan2D == null)
				throw new BaseArgumentNullException("viewMan2D");
			if (viewMan2D.ViewManDoc == null)
				throw new BaseNullReferenceException("viewMan2D.ViewManDoc");
			// An empty object produces no document object instead of throwing.
			if (this.polyList == null || this.polyList.Count == 0)
				return null;

			BaseObject obj;
			try
			{
				Filled2DProperties filledProps = new Filled2DProperties(typeof(BasePolyExList),
				                                                        0, Filled2DType.Poly,
				                                                        this.lineProperties,
				                                                        this.fillProperties);
				CyMath.Collections.Poly3ExList polyList = new CyMath.Collections.Poly3ExList(this.polyList.Count);
				foreach (CyMath.Geo2D.Poly2Ex poly in this.polyList)
				{
					CyMath.Geo3D.Poly3Ex poly3 = new CyMath.Geo3D.Poly3Ex(poly.ContourCount);
					foreach (CyMath.Geo2D.Poly2 poly2 in poly.Contours)
						poly3.Contours.Add(viewMan2D.ViewManCtoWC(poly2));
					polyList.Add(poly3);
				}
				obj = new BasePolyExList(viewMan2D.ViewManDoc, true, polyList, filledProps, false);
			}
			catch (Exception ex)
			{
				// A failure while building the document object is logged and yields null, the same
				// as an empty list.
				Logging.Log(this, ex);
				obj = null;
			}
			return obj;
		}


		public override void Draw(ViewMap2D viewMap, Graphics graphics, V2DObjectDrawingFlags drawingFlags)
		{
			if (this.Visible)
			{
				// With DrawSelectedOnly set, a normal draw happens only when the object is
				// highlight-only and its owner is highlighted.
				if (!this.DrawSelectedOnly || (this.DrawHighlightedOnly && this.owner != null && this.owner.IsHighlighted))
				{
					// make sure it is highlighted if it should
					if (this.DrawHighlightedOnly && this.owner != null && !this.owner.IsHighlighted)
						return;

					try
					{
						Color fillColor = this.fillProperties.FillColor;
						Color lineColor = this.lineProperties.LineColor;

						if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Highlighted))
						{
							fillColor = CyGUI.Drawing.DrawUtil.HighlightColor;
							lineColor = CyGUI.Drawing.DrawUtil.HighlightColor;
						}

						// Pale is tested after Highlighted, so when both flags are set, the pale
						// colours win.
						if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Pale))
						{
							fillColor = CyGUI.Drawing.DrawUtil.PaleColorFrom(this.fillProperties.FillColor);
							lineColor = CyGUI.Drawing.DrawUtil.PaleColorFrom(this.lineProperties.LineColor);
						}

						// NOTE: V2DLine doesn't take the ViewMap into account when drawing...
						// ...not sure why not, but doing it like this makes the linetype pattern
						// appear the same whether zoomed in or out
						this.Draw(viewMap, graphics, fillColor, lineColor);
					}
					catch (Exception ex)
					{
						// Drawing errors are swallowed and logged only at debug level, so a
						// failing draw leaves the view incomplete without an error.
						if (GlobalConfig.LoggingLevel == LoggingLevelType.Debug)
							Logging.Log(this, ex);
					}
				}
			}
		}


		public override void DrawSelected(ViewMap2D viewMap, Graphics graphics)
		{
			if (this.Visible || this.DrawSelectedOnly)
			{
				try
				{
					// The flag stays set only for this one draw; the finally block resets it even
					// when drawing throws.
					this.drawSelected = true;
					Color fillColor = this.fillProperties.FillColor;
					Color lineColor = this.lineProperties.LineColor;
					if (!this.DrawAlwaysNormal)
					{
						fillColor = Application.Settings.Selection.DrawSelectionColor;
						lineColor = Application.Settings.Selection.SelectionColor;
					}
					// NOTE: V2DLine doesn't take the ViewMap into account when drawing...
					// ...not sure why not, but doing it like this makes the linetype pattern
					// appear the same whether zoomed in or out
					this.Draw(viewMap, graphics, fillColor, lineColor);
				}
				catch (Exception ex)
				{
					if (GlobalConfig.LoggingLevel == LoggingLevelType.Debug)
						Logging.Log(this, ex);
				}
				finally
				{
					this.drawSelected = false;
				}
			}
		}


		/// <summary>
		/// Only vertices are candidates, and a vertex at exactly the snap distance still counts;
		/// snapPoint is filled only on success.
		/// </summary>
		public override bool SnapToPoint(ViewMap2D viewMap, CyMath.Vector2 point, CyMath.Vector2 snapPoint, double distance)
		{
			// from all poly contours, find closest vertex withing snapping distance
			bool found = false;
			double closest = 0;
			CyMath.Vector2 snapPt = null;

			foreach (CyMath.Geo2D.Poly2Ex poly in this.polyList)
			{
				foreach (CyMath.Geo2D.Poly2 contour in poly.Contours)
				{
					foreach (var pt in contour.Points)
					{
						double d = point.GetDistanceTo(pt);
						// The first vertex in range starts the search, so among vertices with
						// equal distance the first one met wins.
						if (distance >= d)
						{
							if (!found)
							{
								closest = d;
								snapPt = pt;
								found = true;
							}
							else
							{
								if (d < closest)
								{
									closest = d;
									snapPt = pt;
								}
							}
						}
					}
				}
			}

			if (found)
			{
				// found snap point - return this in the specified variable
				if (snapPoint != null) snapPoint.CopyValuesFrom(snapPt);
				return true;
			}
			else
				return false;
		}


		public override bool SnapToLine(ViewMap2D viewMap, CyMath.Vector2 point,
		                                CyMath.Geo2D.Line2 snapLine, CyMath.Vector2 snapPoint, double distance)
		{
			bool found = false;
			double closest = 0;
			CyMath.Geo2D.Line2 lineFound = null;
			CyMath.Vector2 ptFound = null;

			// from all segments in all contours of all polys,
			// find perpendicular point
			foreach (CyMath.Geo2D.Poly2Ex poly in this.polyList)
			{
				foreach (CyMath.Geo2D.Poly2 contour in poly.Contours)
				{
					int i;
					// The loop starts at 1 so each segment joins a point to the one before it.
					for (i = 1; i < contour.PointCount; i++)
					{
						// compute line
						CyMath.Geo2D.Line2 line = new CyMath.Geo2D.Line2(contour.Points[i - 1], contour.Points[i]);
						// Segments shorter than 1e-5 are skipped, because their perpendicular foot
						// is not well defined.
						if (line.Length >= 0.00001)
						{
							// compute perpendicular point
							CyMath.Vector2 perpPt = line.PerpendicularPoint(point);

							// is it on line segment?
							if (line.OnLineSegment(perpPt))
							{
								// is it close enough?
								double d = point.GetDistanceTo(perpPt);
								if (distance >= d)
								{
									if (!found)
									{
										closest = d;
										ptFound = perpPt;
										lineFound = line;
										found = true;
									}
									else
									{
										if (closest > d)
										{
											closest = d;
											ptFound = perpPt;
											lineFound = line;
										}
									}
								}
							}
						}
					}
					// if closed, compute last line
					if (contour.Closed && !CyMath.Vector2.NearEqual(contour.Points[contour.PointCount - 1], contour.Points[0]))
					{
						// compute line
						CyMath.Geo2D.Line2 line = new CyMath.Geo2D.Line2(contour.Points[contour.PointCount - 1], contour.Points[0]);
						// compute perpendicular point
						CyMath.Vector2 perpPt = line.PerpendicularPoint(point);

						// is it on line segment?
						if (line.OnLineSegment(perpPt))
						{
							// is it close enough?
							double d = point.GetDistanceTo(perpPt);
							if (distance >= d)
							{
								if (!found)
								{
									closest = d;
									ptFound = perpPt;
									lineFound = line;
									found = true;
								}
								else
								{
									if (closest > d)
									{
										closest = d;
										ptFound = perpPt;
										lineFound = line;
									}
								}
							}
						}
					}
				}
			}

			// if line and point found, update input parameters
			if (found)
			{
				if (snapPoint != null) snapPoint.CopyValuesFrom(ptFound);
				// Here lineFound is copied into snapLine, which is the opposite direction from how
				// snapPoint is filled.
				if (snapLine != null) lineFound.CopyValuesTo(snapLine);
				return true;
			}
			else
				return false;
		}


		public override bool SelectByPoint(ViewMap2D viewMap, CyMath.Vector2 point, ref double distance)
		{
			CyMath.Geo2D.Line2 line = new CyMath.Geo2D.Line2();
			CyMath.Vector2 pt = new CyMath.Vector2();
			double dist = distance;

			// Selection uses edge snapping only, so a click inside a fill with no edge in range
			// misses the object.
			if (this.SnapToLine(viewMap, point, line, pt, dist))
			{
				distance = point.GetDistanceTo(pt);
				return true;
			}
			else
				return false;
		}


		public override bool SelectByRect(ViewMap2D viewMap, CyMath.Geo2D.BBox2 rect, ref double distance)
		{
			return false;
		}


		public override object Clone()
		{
			return new V2DPolyList(this);
		}


		public override void Transform(CyMath.Matrix4 matrix)
		{
			foreach (CyMath.Geo2D.Poly2Ex poly in this.polyList)
				poly.Transform(matrix);
			// The bounding box is rebuilt here, so GetBoundingBox reports the moved extents.
			this.UpdateBoundingBox();
			this.lastDrawingRect = null;
		}


		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
		                                   System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("PolyList", this.polyList);
			info.AddValue("FillProperties", this.fillProperties);
			info.AddValue("LineProperties", this.lineProperties);
			info.AddValue("BoundingBox", this.boundingBox);
		}
		#endregion

		#region Public properties
		public override CyGUI.Drawing.LineProperties LineProps
		{
			get { return this.lineProperties; }
			set { this.lineProperties = value; }
		}


		public override CyCore.Hatchures.HatchFillProperties FillProps
		{
			get { return this.fillProperties; }
			set { this.fillProperties = value; }
		}
		#endregion

		#region Public pseudo-properties
		public CyMath.Collections.Poly2ExList PolyList
		{
			get { return this.polyList; }
		}
		#endregion


		#region Helper methods
		protected virtual void Draw(ViewMap2D viewMap, Graphics graphics, Color fillColor, Color lineColor)
		{
			// A null brush means no fill, but contour lines are still drawn.
			var fillBrush = this.fillProperties.CreateBrush(Rectangle.Empty, fillColor, viewMap, this.lineProperties.Width, graphics.DpiX, graphics.DpiY);
			if (fillBrush != null)
			{
				try
				{
					foreach (CyMath.Geo2D.Poly2Ex poly in this.polyList)
					{
						GraphicsPath gPath = new GraphicsPath();
						List<Point> pointsList = new List<Point>();
						foreach (CyMath.Geo2D.Poly2 contour in poly.Contours)
						{
							// Only closed contours with at least three points add to the fill
							// path; open ones are outlined only.
							if (contour.Closed && contour.PointCount > 2)
							{
								// set up point buffer
								Point[] ptBuf = new Point[contour.PointCount];
								for (int i = 0; i < contour.PointCount; i++)
									ptBuf[i] = viewMap.ViewManCtoDC(contour.Points[i]);
								gPath.AddPolygon(ptBuf);
								pointsList.AddRange(ptBuf);
							}
						}
						// draw fill
						Rectangle rect = DrawUtil.ComputeBounds(pointsList.ToArray());
						// if the brush is a transformable brush we need to transform the brush so that it is properly hatching the polygon
						if(this.fillProperties.IsTransformableBrush(fillBrush) && pointsList.Count > 0)
						{

							// This is the leftmost vertex; when X values tie, the first one in the
							// list is kept, whatever its Y.
							Point topLeftPoint = new Point();
							topLeftPoint.X = pointsList[0].X;
							topLeftPoint.Y = pointsList[0].Y;
							//Compute the rectangle from the points list
							rect = DrawUtil.ComputeBounds(pointsList.ToArray());
							//If there are no valid points do nothing
							if(rect.Height == 0 || rect.Width == 0)
							{
								// A zero-area polygon skips only its own fill.
								continue;
							}
							//Otherwise we want to find the top left-most point in the polygon which represents where the hatch pattern
							// should start
							foreach (Point p in pointsList)
							{
								if(topLeftPoint.X > p.X)
								{
									topLeftPoint.X = p.X;
									topLeftPoint.Y = p.Y;
								}
							}
							//Transform our user selected brush
							this.fillProperties.TransformBrush(fillBrush, rect, viewMap, topLeftPoint);
						}
						//Get our transformable brush as a texture brush - this will result in property being null if the 
						// user selected a non-hatch brush type, Point/Vertical direction fill type or a gradient
						TextureBrush brush = fillBrush as TextureBrush;
						//Determine if the brush is an actual hatch brush or another type of brush (a gradient)
						// if it is a brush use it's uniform FillPath otherwise use our texture version created above
						if (brush != null)
						{
							// Both branches fill with the same brush object; the cast only changes
							// the static type.
							graphics.FillPath(brush, gPath);
						}
						else
						{
							graphics.FillPath(fillBrush, gPath);
						}
					}
				}
				finally
				{
					fillBrush.Dispose();
				}
			}

			// draw contour lines
			var linePen = viewMap.CreateScaledPen(this.lineProperties, graphics, lineColor);
			if (linePen != null)
			{
				try
				{
					foreach (CyMath.Geo2D.Poly2Ex poly in this.polyList)
					{
						foreach (CyMath.Geo2D.Poly2 contour in poly.Contours)
						{
							// set up point buffer
							Point[] ptBuf = new Point[contour.PointCount];
							for (int i = 0; i < contour.PointCount; i++)
								ptBuf[i] = viewMap.ViewManCtoDC(contour.Points[i]);

							if (contour.Closed)
								graphics.DrawPolygon(linePen, ptBuf);
							else
								graphics.DrawLines(linePen, ptBuf);
						}
					}
				}
				finally
				{
					linePen.Dispose();
				}
			}
		}


		/// <summary>
		/// Rebuilds the box from the current outer contours; needed after ClipBounds. Transform calls it.
		/// </summary>
		public void UpdateBoundingBox()
		{
			this.boundingBox = new V2DBoundingBox();
			foreach (CyMath.Geo2D.Poly2Ex poly in this.polyList)
			{
				foreach (CyMath.Vector2 v in poly.Contours[0].Points)
					boundingBox.Add(v);
			}
		}
		#endregion
	}
}
