/*
 * Collects points for an arc guide; once the tool's point count is reached, it builds a BGuide of
 * type Arc from them and inserts it into the document. OnMouseDown and TransferPoint capture the
 * start view map at the first point. SaveGuideToDocument reads that view map's 2D view manager for
 * the view transform, the view-specific preference and the arc normal, which is the transform's Z
 * axis. TransferPoint then resets Count and Points, so the tool stays active and starts the next
 * guide.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;

namespace Cad.CyCore.Guides
{
	/// <summary>
	/// 1.Point: Arc mid, 2.Point: From, 3.Point: To
	/// </summary>
	public class GuideArcTool : ToolArc
	{
		/// <summary>
		/// Style handed to every created guide. It is taken from the application's registered guide
		/// properties, or defaults when none are registered.
		/// </summary>
		private readonly GuideProperties guideProperties;

		public GuideArcTool(Document doc, BFoil foil, string undoText, 
			int nPoints, ArcType arcType, bool ac) :
			base (doc, foil, undoText, null,
			Tool.ExclusiveMode.Exclusive, nPoints, arcType, ac)
		{
			restrictToWorkingPlane = false;

			guideProperties = (GuideProperties)Application.BaseProps.FindBaseProperties (typeof (BGuide), 0);

			if (guideProperties == null)
				guideProperties = new GuideProperties ();

			Tool.EnsureVisibiliy (Application.ActiveView, typeof (BGuide));

			CreateDefaultCursor ();
		}

		private void SaveGuideToDocument()
		{
			// The cursor preview is cleared before the guide is inserted.
			UpdateAllViews (ViewUpdateReason.ClearCursor);
			
			ViewMan2D viewMan2d = startViewMap.ViewMan as ViewMan2D;

			// A view manager that isn't 2D produces no guide, but TransferPoint still clears the
			// collected points afterwards.
			if (viewMan2d == null)
				return;

			// A view-specific guide is inserted exclusively into the start view map; any other
			// guide goes into the tool's foil.
			bool isViewSpecific = viewMan2d.PrefersViewSpecific;
			Matrix4 transform = viewMan2d.Transform;

			switch (Type)
			{
				case ArcType.ThreePointsDiameter:
					// Points[0] and Points[1] span the diameter, its mid is the center

					// Calculate the diameter (mid -> from/to)
					Vector3 diameterMid = Points[0].MidPoint(Points[1]);
					// The value passed is the distance from the midpoint to Points[1], i.e. half
					// the span. Points (0,0,0) and (6,0,0) give center (3,0,0) and 3.
					double diameter = diameterMid.GetDistanceTo(Points[1]);

					BGuide boDiameter = new BGuide(document, isViewSpecific, GuideType.Arc, guideProperties, diameterMid, diameter, transform.ZAxis);
					if (boDiameter.IsViewSpecific)
					{
						document.InsertExclusively(boDiameter, startViewMap, undoText);
					}
					else
					{
						document.Insert(boDiameter, foil, undoText);
					}
					break;

				case ArcType.ThreePointsRadius:
					if (ArcCircle)
					{
						// Points[0] Mid, Points[1] From, Points[2] To

						// Calculate the radius (mid -> from/to)
						double radius = Points[0].GetDistanceTo(Points[1]);

						// Center is Points[0], and both size values are the distance from it to
						// Points[1]. The arc runs from Points[1] to Points[2].
						BGuide boThreePointsRadius = new BGuide(document, isViewSpecific, GuideType.Arc, guideProperties, Points[0], radius, radius,
						Points[1], Points[2], transform.ZAxis);
						if (boThreePointsRadius.IsViewSpecific)
						{
							document.InsertExclusively(boThreePointsRadius, startViewMap, undoText);
						}
						else
						{
							document.Insert(boThreePointsRadius, foil, undoText);
						}
					}
					else
					{
						// Points[0] Mid, Points[1] Height, Point[2] Width

						Vector2 pointHeightViewMan = new Vector2 (Points[0].Transformed (transform));
						Vector2 pointWidthViewMan = new Vector2 (Points[1].Transformed (transform));

						// Calcualte the width and height (mid -> width/height)
						double width = Util.Abs(pointWidthViewMan.x - pointHeightViewMan.x);
						double height = Util.Abs(pointWidthViewMan.y - pointHeightViewMan.y);

						BGuide bo = new BGuide(document, isViewSpecific, GuideType.Arc, guideProperties, Points[0], width, height,
							Points[2], Points[1], transform.ZAxis);
						if (bo.IsViewSpecific)
						{
							document.InsertExclusively(bo, startViewMap, undoText);
						}
						else
						{
							document.Insert(bo, foil, undoText);
						}
					}
					break;

				case ArcType.ThreePoints:
					// The center is where the perpendicular bisectors of P0-P1 and P1-P2 meet,
					// worked out in view-manager coordinates. The 5.0 step only gives each
					// bisector a second point.
					Vector2 pointViewManC0 = new Vector2(Points[0].Transformed(transform));
					Vector2 pointViewManC1 = new Vector2(Points[1].Transformed(transform));
					Vector2 pointViewManC2 = new Vector2(Points[2].Transformed(transform));

					Vector2 pMid1 = Vector2.MidPoint(pointViewManC0, pointViewManC1);
					Vector2 dir1 = pointViewManC1.SubtractNormalized(pointViewManC0).Perpendiculared();
					Vector2 pMidPerp1 = pMid1.AddedToPoint(5.0, dir1);

					Vector2 pMid2 = Vector2.MidPoint(pointViewManC1, pointViewManC2);
					Vector2 dir2 = pointViewManC2.SubtractNormalized(pointViewManC1).Perpendiculared();
					Vector2 pMidPerp2 = pMid2.AddedToPoint(5.0, dir2);

					Intersection2.LineIntersectionResult result =
					Intersection2.IntersectionTwoLines(pMid1, pMidPerp1, pMid2, pMidPerp2);

					// If the bisectors don't intersect, no guide is inserted.
					if (result.Hit == true)
					{
						// The center is mapped back to world coordinates with the inverse view
						// transform, and the radius is measured to Points[2].
						Vector3 viewIntersectionPoint = new Vector3(result.IntersectionPoint).Transformed(transform.Inverse());
						double radius = viewIntersectionPoint.GetDistanceTo(Points[2]);

						// When Points[2] lies left of P0→P1, the end points are passed as
						// Points[1], Points[0]; otherwise as Points[0], Points[1].
						if (pointViewManC2.OnLeftSide(pointViewManC0, pointViewManC1))
						{
							BGuide guideArc = new BGuide(document, isViewSpecific, GuideType.Arc, guideProperties,
								viewIntersectionPoint, radius, radius, Points[1], Points[0], transform.ZAxis);

							if (guideArc.IsViewSpecific)
							{
								document.InsertExclusively(guideArc, startViewMap, undoText);
							}
							else
							{
								document.Insert(guideArc, foil, undoText);
							}
						}
						else
						{
							BGuide guideArc = new BGuide(document, isViewSpecific, GuideType.Arc, guideProperties, 
								viewIntersectionPoint, radius, radius, Points[0], Points[1], transform.ZAxis);

							if (guideArc.IsViewSpecific)
							{
								document.InsertExclusively(guideArc, startViewMap, undoText);
							}
							else
							{
								document.Insert(guideArc, foil, undoText);
							}
						}
					}
					break;
			}
		}

		#region Override Methods
		public override Tool.Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			// The first point fixes the start view map to the active view map and forwards that
			// view map to the base class in place of the one given.
			if (Count == 0)
			{
				startViewMap = Application.ActiveViewMap;
				return base.OnMouseDown(sender, e, startViewMap as IViewMapGeo);
			}
			else
				return base.OnMouseDown(sender, e, viewMap);
		}

		protected override Tool.Result TransferPoint(Vector3 point)
		{
			if (Count == 0)
			{
				// Set again here at Count 0, so startViewMap is the active view map before the
				// first point is stored.
				startViewMap = Application.ActiveViewMap;
			}

			base.TransferPoint(point);

			// After the last point the guide is saved and Count and Points are reset. Returning
			// GoOn keeps the tool running for the next guide.
			if (Count >= NumberOfPoints)
			{
				SaveGuideToDocument ();
				Count = 0;
				Points.Clear ();
			}

			return Result.GoOn;
		}
		#endregion
	}
}
