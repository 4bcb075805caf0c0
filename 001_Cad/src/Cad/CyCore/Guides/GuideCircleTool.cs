/*
 * Collects points for a circle guide; once the tool's point count is reached, it turns them into a
 * center and radius and builds a BGuide of type Circle. The guide goes either into the start view
 * map or into the tool's foil. OnMouseDown fixes the start view map at the first point, and
 * SaveGuideToDocument reads its 2D view manager for the view-specific choice and the circle
 * normal. TransferPoint resets Count and Points afterwards so the next circle can start.
 */
using System;
using System.Windows.Forms;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyMath;

namespace Cad.CyCore.Guides
{
	public class GuideCircleTool : ToolCircle
	{
		/// <summary>
		/// Style handed to every created guide, or defaults when no guide properties are
		/// registered.
		/// </summary>
		private readonly GuideProperties guideProperties;

		public GuideCircleTool (Document doc, BFoil foil, string undoText, 
			int nPoints, CircleType circleType, bool bDiameter) : 
			base (doc, foil, undoText, null,
			Tool.ExclusiveMode.Exclusive, nPoints, circleType, bDiameter)
		{
			restrictToWorkingPlane = false;

			guideProperties = (GuideProperties)Application.BaseProps.FindBaseProperties (typeof (BGuide), 0);

			if (guideProperties == null)
				guideProperties = new GuideProperties ();

			Tool.EnsureVisibiliy (Application.ActiveView, typeof (BGuide));

			CreateDefaultCursor ();
		}

		private void SaveGuideToDocument ()
		{
			UpdateAllViews (ViewUpdateReason.ClearCursor);
			
			// A view manager that isn't 2D produces no guide.
			ViewMan2D viewMan2d = startViewMap.ViewMan as ViewMan2D;

			if (viewMan2d == null)
				return;

			bool isViewSpecific = viewMan2d.PrefersViewSpecific;
			Matrix4 transform = viewMan2d.Transform;

			switch (Type)
			{
				case CircleType.TwoPointsRadius:
					// Center is Points[0] and the radius is the distance to Points[1]; a near-zero
					// radius inserts nothing, as in every case below.
					double distance = Points[0].GetDistanceTo (Points[1]);
					if (Util.NearZero (distance))
						return;
					BGuide boTwoPointsRadius = new BGuide (document, isViewSpecific, GuideType.Circle, guideProperties, 
						Points[0], distance, transform.ZAxis);
					if (boTwoPointsRadius.IsViewSpecific)
					{
						document.InsertExclusively (boTwoPointsRadius, startViewMap, undoText);
					}
					else
					{
						document.Insert (boTwoPointsRadius, foil, undoText);
					}
					break;

				case CircleType.TwoPointsDiameter:
					// Center at the midpoint, with half the span as the value: (0,0,0) and (4,0,0)
					// give (2,0,0) and 2.
					Vector3 pointCenter = Points[0].MidPoint (Points[1]);
					double diameter = pointCenter.GetDistanceTo (Points[1]);

					if (Util.NearZero (diameter))
						return;

					BGuide boTwoPointsDiameter = new BGuide (document, isViewSpecific, GuideType.Circle, guideProperties, 
						pointCenter, diameter, transform.ZAxis);
					if (boTwoPointsDiameter.IsViewSpecific)
					{
						document.InsertExclusively (boTwoPointsDiameter, startViewMap, undoText);
					}
					else
					{
						document.Insert (boTwoPointsDiameter, foil, undoText);
					}
					break;

				case CircleType.ThreePoints:
					// The points are used by their x and y as given. GetCornersFromThreePoints
					// fills pointMin and pointMax, and the circle is centered between them with
					// half their x extent as radius.
					Vector2 pointViewMan2 = new Vector2 (Points[2]);

					Vector2 pointMin = new Vector2 ();
					Vector2 pointMax = new Vector2 ();

					// When GetCornersFromThreePoints returns false, no guide is inserted.
					if (GetCornersFromThreePoints (pointViewMan2, new Vector2 (Points[0]), new Vector2 (Points[1]), 
						pointMin, pointMax))
					{
						Vector3 pcWC = new Vector3 (Vector2.MidPoint (pointMin, pointMax));
						double radius = 0.5 * Util.Abs (pointMax.x - pointMin.x);

						if (Util.NearZero (radius))
							return;

						BGuide boThreePoints = new BGuide (document, isViewSpecific, GuideType.Circle, guideProperties, 
							pcWC, radius, transform.ZAxis);
						if (boThreePoints.IsViewSpecific)
						{
							document.InsertExclusively (boThreePoints, startViewMap, undoText);
						}
						else
						{
							document.Insert (boThreePoints, foil, undoText);
						}
					}

					break;

				case CircleType.TwoPointsRectangle:
					// Largest circle that fits the box spanned by the two points: (0,0) and (6,4)
					// give center (3,2), r0 = 2, r1 = 3, so the radius is 2.
					Vector3 pc = Points[0].MidPoint (Points[1]);
					double r0 = 0.5 * Util.Abs(Points[1].y - Points[0].y);
					double r1 = 0.5 * Util.Abs (Points[1].x - Points[0].x);

					double r = r0;

					if (r1 < r0)
					{
						r = r1;
					}

					if (Util.NearZero (r))
						return;

					BGuide bo = new BGuide (document, isViewSpecific, GuideType.Circle, guideProperties, pc,r,
						transform.ZAxis);
					if (bo.IsViewSpecific)
					{
						document.InsertExclusively (bo, startViewMap, undoText);
					}
					else
					{
						document.Insert (bo, foil, undoText);
					}
					break;
			}
		}

		#region Override Members

		public override Tool.Result OnMouseDown (Object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			if (Count == 0)
			{
				startViewMap = Application.ActiveViewMap;
				return base.OnMouseDown (sender, e, startViewMap as IViewMapGeo);
			}
			else
				return base.OnMouseDown (sender, e, viewMap);
		}

		protected override Tool.Result TransferPoint (Vector3 point)
		{
			// Here startViewMap is set only in OnMouseDown, never in TransferPoint.
			base.TransferPoint (point);

			// After the last point the guide is saved and the point list is reset; returning GoOn
			// keeps the tool active.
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
