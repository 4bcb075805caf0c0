/*
 * Interactive CAD tool that turns points picked in a 2D view into measure (dimension) objects and
 * inserts them into the document. TransferPoint handles each picked point according to
 * MeasureType: a reference pair plus a placement click (Single, MultiAuto), a collinear chain of
 * points (MultiNPoints, CumulativeNPoints), or a drop point for a height label (Height1, Height2).
 * The cumulative types first show a preview built by createMeasureTmp and push a line constraint
 * onto ToolConstraintStack; one more click then picks the height mark before createMeasure inserts
 * the final object under an undo entry. Finish and OnKeyDown move the N-point types through two
 * stages using mLineMoving. removeCurrentlyMeasureTmp drops the preview and its constraint, and it
 * runs before each new preview and on deactivation.
 */
namespace Cad.CyCore.Measurement
{
	using System;
	using Cad.CyUtil;
	using Cad.CyGUI.Drawing;
	using Cad.CyMath;
	using Cad.CyMath.Geo3D;
	using Cad.CyMath.Collections;
	using Cad.CyCore.V2D;
	using Cad.CyCore.Cursors;
	using Cad.CyCore.Tools;
	using Cad.CyCore.Collections;
	using Cad.CyCore.UndoRedo;
	using Cad.CyCore.Resources;
	using Cad.MiveTro.Measurement;

	public class MeasureTool: ToolNPoints
	{
		/// <summary>
		/// Stage counter for the N-point branches. CumulativeNPoints sets it to mNSteps once the
		/// preview is shown, so the next click picks the height mark; it returns to 0 after each
		/// measure.
		/// </summary>
		int mSteps=0;
		/// <summary>
		/// Set in the constructor: 1 for Single and 2 for every other type.
		/// </summary>
		readonly int mNSteps=1;
		/// <summary>
		/// First point of the N-point chain. Before the measure is built, all collected points are
		/// shifted so that the first one lands here; the public setter can move it.
		/// </summary>
		Vector3		mP1;
		Vector3		mP2;
		MeasureType mType;
		/// <summary>
		/// Collinear points collected by the N-point types. Element 0 also marks where the
		/// dimension line lies, which createMeasure and createMeasureTmp use for offset and side.
		/// The other types never fill it, so they get an offset of 0 and left false.
		/// </summary>
		readonly Vector3List mMeasurePoints;
		/// <summary>
		/// Unit 2D direction from the first to the second collected point, set when the second
		/// point is accepted.
		/// </summary>
		Vector2 mDirection;
		readonly MeasureProperties mMeasurePropertiesTmp;
		/// <summary>
		/// False while points are being collected. It becomes true after the first Done or Finish,
		/// and then the next click or Done places the line.
		/// </summary>
		bool mLineMoving=false;
		/// <summary>
		/// Preview object inserted straight into the view manager rather than the document; it is
		/// removed again by removeCurrentlyMeasureTmp.
		/// </summary>
		BMeasure	mMeasureTmp;
		ToolConstraintLine mConstraintLine;
		/// <summary>
		/// Endpoints of the preview's measure lines, translated to the preview position and stored
		/// without duplicates; the height-mark search runs over this list.
		/// </summary>
		Vector3List mMeasurePoints3D;
		/// <summary>
		/// Height mark chosen from mMeasurePoints3D and its index; they are null and -1 when none
		/// has been picked.
		/// </summary>
		Vector3 mHeightMark=null;		
		int mHeightMarkIndex=-1;
		/// <summary>
		/// View map that the first click of every measure is bound to in OnMouseDown.
		/// </summary>
		readonly IViewMap mView;

        public MeasureTool(Document doc, BFoil foil, string undoText, Cad.CyCore.Cursors.Cursor cursor, int nPoints, MeasureType measureType, ViewMap2D realStartViewMap = null) :
			base(doc, foil, undoText, cursor, Tool.ExclusiveMode.Exclusive, nPoints)
		{
            // An explicitly given view replaces the base class's start view, so later conversions
            // use it.
            if (realStartViewMap != null)
            {
                startViewMap = realStartViewMap;
            }

            mView = realStartViewMap;
            // Without an explicit view, the view active at construction is used for every measure
            // this tool makes.
            mView = mView != null ? mView : Application.ActiveViewMap;

            restrictToWorkingPlane = false;

			// Stored properties for this measure type are used when they exist; otherwise fresh
			// defaults are made for the type.
			mMeasurePropertiesTmp = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), (int)measureType);
			if (mMeasurePropertiesTmp == null)
			{
				mMeasurePropertiesTmp = new MeasureProperties(measureType);
			}
			// Text defaults registered for the measure's text type are read and copied into the
			// measure's own text properties, so labels start with the configured style.
			BasePropertiesCollList lBaseProperties = Application.BaseProps.FindBasePropertiesList(typeof(BMeasureText), (int)mMeasurePropertiesTmp.MeasureTextType);
			if (lBaseProperties!=null && lBaseProperties.Count>0)
			{
				Cad.CyCore.Text.TextProperties lTextProperties = lBaseProperties.GetTypedObject(typeof(Cad.CyCore.Text.TextProperties)) as Cad.CyCore.Text.TextProperties;
				if (lTextProperties!=null)
				{
					lTextProperties.ReadDefaults(new Cad.CyGUI.Base.CyDialogDefaultsEventArgs((CyGUI.Base.CyDialogData)mMeasurePropertiesTmp.TextProps, false));
					mMeasurePropertiesTmp.TextProps.CopyValuesFrom((CyGUI.Base.CyDialogData)lTextProperties);
				}
			}
			mSteps = 0;
			mNSteps = 1;
			mType = measureType;
			if (mType!=MeasureType.Single)
			{
				mNSteps=2;
			}
			// Only the N-point types end their point list with Enter, which reaches OnKeyDown as a
			// Done result from the base handler.
			if (mType==MeasureType.MultiNPoints || mType==MeasureType.CumulativeNPoints)
			{
				flags |= Tool.ToolFlags.DoneByEnter;
			}
			mMeasurePoints = new Vector3List();
			CreateCursor();
			Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint1");
			// Makes sure measure objects and their texts are shown in the active view, so newly
			// inserted measures are visible.
			Tool.EnsureVisibiliy(Application.ActiveView, typeof(BMeasure));
			Tool.EnsureVisibiliy(Application.ActiveView, typeof(BMeasureText));
		}

		/// <summary>
		/// Returns a new list each time, holding the single working properties object that the tool
		/// also uses when it builds measures.
		/// </summary>
		public override BasePropertiesCollList Properties
		{
			get
			{
				return new BasePropertiesCollList()
				{
					mMeasurePropertiesTmp
				};
			}
		}

		/// <summary>
		/// Drops any preview and its line constraint before the base deactivation, so neither
		/// outlives the tool.
		/// </summary>
		public override void OnDeactivate(Tool.Result result)
		{
			removeCurrentlyMeasureTmp();
			base.OnDeactivate(result);
		}

		/// <summary>
		/// For the N-point types, the first non-aborted Finish only switches to the line-placing
		/// stage and returns GoOn; the second returns Done.
		/// </summary>
		public override Tool.Result Finish(bool aborted)
		{
			if (aborted)
			{
				return Tool.Result.Abort;
			}
			if (mType==MeasureType.MultiNPoints || mType==MeasureType.CumulativeNPoints)
			{
				if (!mLineMoving)
				{
					mLineMoving = true;
					return Result.GoOn;
				}
			}
			return Tool.Result.Done;
		}

		/// <summary>
		/// The base call records the point first. This override then reads Points and Count,
		/// updates the prompt, and decides when a measure is complete; it returns GoOn whenever
		/// more input is expected.
		/// </summary>
		protected override Tool.Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);
			// Only 2D views are handled; in any other view the point stays recorded and nothing
			// else happens.
			ViewMap2D lViewMap = currentViewMap as ViewMap2D;
			if (lViewMap==null)
			{
				return Result.GoOn;
			}

			if (Count == 1)
			{
				if (mType == MeasureType.Height1 || mType == MeasureType.Height2)
				{
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint3");
				}
				else if (mType == MeasureType.MultiNPoints || mType == MeasureType.CumulativeNPoints)
				{
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoints");
				}
				else
				{
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint2");
				}
			}
			else if (Count == 2)
			{
				if (mType == MeasureType.MultiAuto || mType == MeasureType.CumulativeAuto)
				{
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint3");
				}
			}
			else if (Count == 3)
			{
				if (mType == MeasureType.MultiAuto || mType == MeasureType.CumulativeAuto)
				{
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint4");
				}
			}

			switch (mType)
			{
				case MeasureType.Single:
				case MeasureType.MultiAuto:
					{
						// escape refence line .. and accept single measure position
						if (Count == 2 && Points[0].NearEqual(Points[1]))
						{
							Points.RemoveAt(1);
							Count--;
							return Result.GoOn;
						}

						// Third click: the text angle follows the reference direction in view
						// coordinates, then the measure is built and the points reset for the next
						// measure.
						if (Count == 3)
						{
							Vector2 p1 = lViewMap.WCtoViewManC(Points[0]);
							Vector2 dir = lViewMap.WCtoViewManC(Points[1]).SubtractNormalized(p1);
							mMeasurePropertiesTmp.TextProps.Angle = dir.Angle;
							createMeasure();
							Points.Clear();
							Count = 0;
						}
					}
					break;
				case MeasureType.CumulativeAuto:
					{
						if (Count == 2 && Points[0].NearEqual(Points[1]))
						{
							Points.RemoveAt(1);
							Count--;
							return Result.GoOn;
						}
						// Third click shows the preview and pushes the guide-line constraint; the
						// fourth click picks the height mark.
						if (Count == 3)
						{
							createMeasureTmp();
							Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint4");
						}
						else if (Count == 4)
						{
							// The preview is removed before the search, which also pops its
							// constraint.
							removeCurrentlyMeasureTmp();
							int index = 0;
							double distanceSq = double.MaxValue;
							int nearestIndex = -1;
							// Moves preview-frame points back to the picked points' frame.
							// mMeasurePoints is empty for this type, so the fallback makes trans
							// zero.
							Vector3 trans = Points[0] - (mMeasurePoints.Count > 0 ? mMeasurePoints[0] : Points[0]);
							mHeightMarkIndex = -1;
							mHeightMark = null;
							// Takes a point comparing equal to the current point if there is one,
							// otherwise the closest one. For example, with points at distances 4
							// and 1, index 1 is chosen.
							foreach (Vector3 p in mMeasurePoints3D)
							{
								if (p == CurrentPoint)
								{
									mHeightMark = p.Translated(trans);
									mHeightMarkIndex = index;
									break;
								}
								else
								{
									double dist = CurrentPoint.GetDistanceTo(p);
									if (dist < distanceSq)
									{
										distanceSq = dist;
										nearestIndex = index;
									}
								}
								index++;
							}
							if (mHeightMark == null && nearestIndex >= 0)
							{
								mHeightMark = mMeasurePoints3D[nearestIndex].Translated(trans);
								mHeightMarkIndex = nearestIndex;
							}
							Vector2 p1 = lViewMap.WCtoViewManC(Points[0]);
							Vector2 dir = lViewMap.WCtoViewManC(Points[1]).SubtractNormalized(p1);
							mMeasurePropertiesTmp.TextProps.Angle = dir.Angle;
							createMeasure();
							Points.Clear();
							Count = 0;
						}
					}
					break;
				case MeasureType.MultiNPoints:
					{
						// in the last step...
						if (mSteps == (mNSteps - 1) || mLineMoving)
						{
							// The text angle runs from the first to the last collected point, in
							// view coordinates.
							Vector2 p1 = lViewMap.WCtoViewManC(mMeasurePoints[0]);
							Vector2 dir = lViewMap.WCtoViewManC(mMeasurePoints[mMeasurePoints.Count - 1]).SubtractNormalized(p1);
							mMeasurePropertiesTmp.TextProps.Angle = dir.Angle;

							if (!mLineMoving)
							{
								// Points get the unshifted chain, and mMeasurePoints is moved by
								// the mP1 offset. For example, a first point (0,0) with mP1 (0,5)
								// shifts every point by (0,5). Only x and y take part in the
								// shift.
								Points.Clear();
								for (int i = 0; i < mMeasurePoints.Count; i++)
								{
									Points.Add(mMeasurePoints[i]);
								}
								Vector2 shiftDirection = new Vector2(mP1).SubtractNormalized(new Vector2(mMeasurePoints[0]));
								double distC = mP1.GetDistanceTo(mMeasurePoints[0]);
								for (int i = 0; i < mMeasurePoints.Count; i++)
								{
									Vector2 shiftedPoint = new Vector2(mMeasurePoints[i]).AddedToPoint(distC, shiftDirection);
									mMeasurePoints[i] = new Vector3(shiftedPoint);
								}
							}
							else
							{
								// In the line-placing stage, the click that placed the line is not
								// a measured point, so it is dropped.
								Points.RemoveAt(Points.Count - 1);
							}
							// Removes any line constraint this tool still has on the stack, so later
							// clicks are no longer held to the guide line.
							removeCurrentlyMeasureTmp();
							createMeasure();
							Points.Clear();
							mMeasurePoints.Clear();
							mSteps = 0;
							Count = 0;
							mLineMoving = false;
						}
						else
						{
							// is help line moving.. while current measure only has one line..
							if (mMeasurePoints.Count >= 2)
							{
								// Later clicks are projected onto the line through the first two
								// points, so the chain stays collinear.
								Vector3 p=new Line3(mMeasurePoints[0], mMeasurePoints[1]).Project(currentPoint);
								// A projection that lands on the last point is not added; the
								// click is withdrawn.
								if (mMeasurePoints[mMeasurePoints.Count-1].NearEqual(p))
								{
									// accept help line...
									Points.RemoveAt(mMeasurePoints.Count);
									Count--;
									return Tool.Result.GoOn;
								}
								// The last point must lie between the first point and the new
								// projection, so each point lies farther from the first point than
								// the one before it; other clicks are withdrawn.
								if (!(new Line3(mMeasurePoints[0], p).OnLineSegment(mMeasurePoints[mMeasurePoints.Count - 1])))
								{
									// escape help line position.. when clicking over first point
									Points.RemoveAt(mMeasurePoints.Count);
									Count--;
									return Result.GoOn;
								}
								Points[mMeasurePoints.Count]=p;
								mMeasurePoints.Add(p);
							}
							// The checks run from the largest count down, so a point added in one
							// branch cannot also pass a later check during the same click.
							if (mMeasurePoints.Count==1)
							{
								// escape help line position.. when clicking over first point
								if (mMeasurePoints[0].NearEqual(currentPoint))
								{
									Points.RemoveAt(mMeasurePoints.Count);
									Count--;
									return Result.GoOn;
								}
								Points[mMeasurePoints.Count]=currentPoint;
								mMeasurePoints.Add(currentPoint);
								// Both points are reduced to x and y before the direction is
								// taken.
								mDirection = new Vector2(mMeasurePoints[1]).SubtractNormalized(new Vector2(mMeasurePoints[0]));

							}
							if (mMeasurePoints.Count==0)
							{
								Points[mMeasurePoints.Count]=currentPoint;
								mMeasurePoints.Add(currentPoint);
								mP1=currentPoint;
							}
							// Count is reset to 1 after each accepted point; mMeasurePoints, not
							// Count, tracks how many points were collected.
							Count = 1;
						}
					}
					break;
				case MeasureType.CumulativeNPoints:
					{
						// in the last step...
						if (mSteps == (mNSteps - 1) || mLineMoving)
						{
							// Same closing step as MultiNPoints, except a preview is shown and the
							// height-mark click is still awaited.
							Vector2 p1 = lViewMap.WCtoViewManC(mMeasurePoints[0]);
							Vector2 dir = lViewMap.WCtoViewManC(mMeasurePoints[mMeasurePoints.Count - 1]).SubtractNormalized(p1);
							mMeasurePropertiesTmp.TextProps.Angle = dir.Angle;

							if (!mLineMoving)
							{
								Points.Clear();
								for (int i = 0; i < mMeasurePoints.Count; i++)
								{
									Points.Add(mMeasurePoints[i]);
								}
								Vector2 shiftDirection = new Vector2(mP1).SubtractNormalized(new Vector2(mMeasurePoints[0]));
								double distC = mP1.GetDistanceTo(mMeasurePoints[0]);
								for (int i = 0; i < mMeasurePoints.Count; i++)
								{
									Vector2 shiftedPoint = new Vector2(mMeasurePoints[i]).AddedToPoint(distC, shiftDirection);
									mMeasurePoints[i] = new Vector3(shiftedPoint);
								}
							}
							else
							{
								Points.RemoveAt(Points.Count - 1);
							}
							createMeasureTmp();
							Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint4");
							// mSteps equal to mNSteps sends the next click to the height-mark
							// branch.
							mSteps = mNSteps;
							mLineMoving = false;
						}
						// is height of cumultative measure set..
						else if (mSteps == mNSteps)
						{
							// The height-mark click is removed from Points so that only the
							// measured chain reaches createMeasure.
							Points.RemoveAt(Points.Count - 1);

							removeCurrentlyMeasureTmp();
							int index = 0;
							double distanceSq = double.MaxValue;
							int nearestIndex = -1;
							// trans reverses the shift applied in createMeasureTmp, moving the
							// chosen preview point back to the measured chain.
							Vector3 trans = Points[0] -mMeasurePoints[0] ;
							mHeightMarkIndex = -1;
							mHeightMark = null;
							foreach (Vector3 p in mMeasurePoints3D)
							{
								if (p == CurrentPoint)
								{
									mHeightMark = p.Translated(trans);
									mHeightMarkIndex = index;
									break;
								}
								else
								{
									double dist = CurrentPoint.GetDistanceTo(p);
									if (dist < distanceSq)
									{
										distanceSq = dist;
										nearestIndex = index;
									}
								}
								index++;
							}
							if (mHeightMark == null && nearestIndex >= 0)
							{
								mHeightMark = mMeasurePoints3D[nearestIndex].Translated(trans);
								mHeightMarkIndex = nearestIndex;
							}

							createMeasure();
							Points.Clear();
							mMeasurePoints.Clear();
							mSteps = 0;
							Count = 0;
							mLineMoving = false;
						}
						else
						{
							// is help line moving.. while current measure only has one line..
							if (mMeasurePoints.Count >= 2)
							{
								Vector3 p=new Line3(mMeasurePoints[0], mMeasurePoints[1]).Project(currentPoint);
								if (mMeasurePoints[mMeasurePoints.Count-1].NearEqual(p))
								{
									// accept help line...
									Points.RemoveAt(mMeasurePoints.Count);
									Count--;
									return Tool.Result.GoOn;
								}
								if (!(new Line3(mMeasurePoints[0], p).OnLineSegment(mMeasurePoints[mMeasurePoints.Count -1])))
								{
									// escape help line position.. when clicking over first point
									Points.RemoveAt(mMeasurePoints.Count);
									Count--;
									return Result.GoOn;
								}
								Points[mMeasurePoints.Count]=p;
								mMeasurePoints.Add(p);
							}
							if (mMeasurePoints.Count==1)
							{
								// escape help line position.. when clicking over first point
								if (mMeasurePoints[0].NearEqual(currentPoint))
								{
									Points.RemoveAt(mMeasurePoints.Count);
									return Result.GoOn;
								}
								Points[mMeasurePoints.Count]=currentPoint;
								mMeasurePoints.Add(currentPoint);
								mDirection = new Vector2(mMeasurePoints[1]).SubtractNormalized(new Vector2(mMeasurePoints[0]));
							}
							if (mMeasurePoints.Count==0)
							{
								Points[mMeasurePoints.Count]=currentPoint;
								mMeasurePoints.Add(currentPoint);
								mP1=currentPoint;
							}
							Count = 1;
						}
					}
					break;
				case MeasureType.Height1:
				case MeasureType.Height2:
					{
						// Height labels need a 2D view manager; the outcome depends on its kind. A
						// top view takes one click, and a section view takes two points plus a
						// click that chooses the direction.
						ViewMan2D lViewManTmp = lViewMap.ViewMan as ViewMan2D;
						if (lViewManTmp==null)
						{
							return Tool.Result.GoOn;
						}
						// In a top view, the single click gives the drop point, whose level is
						// read from the foil in CreateDropMarker.
						if ((lViewManTmp is ViewManTopView) && Count==1)
						{
							CreateDropMarker(false);
							Points.Clear();
							Count=0;
						}
						if ((lViewManTmp is ViewManSection) && Count>=2)
						{
							Vector2 p1 = lViewMap.WCtoViewManC(Points[0]);
							Vector2 p2 = lViewMap.WCtoViewManC(Points[1]);
							Vector2 p3 = lViewMap.WCtoViewManC(point);
							// The label points down when the third click falls below the first
							// point while the first two points run left to right, or above it
							// while they run right to left. For example, p1 (0,0), p2 (10,0) and
							// p3 (5,-3) give up = false.
							bool up = true;
							if (p2.x > p1.x && p3.y < p1.y)
							{
								up = false;
							}
							if (p1.x > p2.x && p3.y > p1.y)
							{
								up = false;
							}

							CreateDropMarker(up);
							Points.Clear();
							Count=0;
						}
					}
					break;
			}
			return Tool.Result.GoOn;
		}

		/// <summary>
		/// Prompt for the next click, chosen by Count and type; it mirrors the prompts set in
		/// TransferPoint.
		/// </summary>
		public override void SetStatusbarText()
		{
			if (Count==0)
			{
				Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint1");
			}
			else if (Count==1)
			{
				if (mType == MeasureType.Height1 || mType == MeasureType.Height2)
				{
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint3");
				}
				else if (mType == MeasureType.MultiNPoints || mType == MeasureType.CumulativeNPoints)
				{
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoints");
				}
				else
				{
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint2");
				}

			}
			else if (Count==2)
			{
				if (mType == MeasureType.MultiNPoints || mType == MeasureType.CumulativeNPoints)
				{
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoints");
				}
				else
				{
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint3");
				}
			}
			else if (Count == 3)
			{
				if (mType == MeasureType.MultiAuto || mType == MeasureType.CumulativeAuto)
				{
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint4");
				}
			}
		}

		public override Tool.Result OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e, IViewMapGeo viewMap)
		{
			// The base handler runs first; for Single its result is returned unchanged.
			Tool.Result lBase=base.OnKeyDown(sender, e, viewMap);
			if (mType == MeasureType.Single)
			{
				return lBase;
			}
			if (mType==MeasureType.MultiNPoints || mType==MeasureType.CumulativeNPoints)
			{
				// The first Done switches to the line-placing stage. The second Done builds the
				// measure from the collected chain, taking the text angle from the start view, or
				// from raw x and y when that view is not 2D.
				if (lBase==Tool.Result.Done)
				{
					if (!mLineMoving)
					{
						mLineMoving=true;
						return Tool.Result.GoOn;
					}
					else
					{
						mLineMoving=false;
						ViewMap2D lViewMap = startViewMap as ViewMap2D;
						Vector2 p1 = lViewMap != null ? lViewMap.WCtoViewManC(mMeasurePoints[0]) : new Vector2(mMeasurePoints[0]);
						Vector2 p2 = lViewMap != null ? lViewMap.WCtoViewManC(mMeasurePoints[mMeasurePoints.Count - 1]) : new Vector2(mMeasurePoints[mMeasurePoints.Count - 1]);
						Vector2 dir = p2.SubtractNormalized( p1);
						mMeasurePropertiesTmp.TextProps.Angle = dir.Angle;
						createMeasure();
						Points.Clear();
						mMeasurePoints.Clear();
						mSteps = 0;
						Count = 0;
						return Tool.Result.GoOn;
					}
				}
			}
			if (e.KeyCode==System.Windows.Forms.Keys.Escape)
			{
				// Cumulative types may still show a preview, which Escape removes together with
				// its constraint.
				if (mType==MeasureType.CumulativeAuto || mType==MeasureType.CumulativeNPoints)
				{
					removeCurrentlyMeasureTmp();
				}
				// With more than one collected point, Escape discards the measure in progress;
				// otherwise it ends the tool.
				if (mMeasurePoints.Count>1)
				{
					// ESC was pressed during measurement.. abort ...
					Points.Clear();
					mMeasurePoints.Clear();
					mSteps = 0;
					Count = 0;
					return Tool.Result.Abort;
				}
				else
				{
					// else(normal)... measure done..
					return Result.Done;
				}
			}
			return lBase;
		}

		public override Tool.Result OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap)
		{
			// The first click of each measure is bound to mView, so all of that measure's points
			// are converted in the same view.
			if (Count==0)
			{
				startViewMap = mView;
				return base.OnMouseDown(sender, e, startViewMap as IViewMapGeo);
			}
			return base.OnMouseDown(sender, e, viewMap);
		}

		/// <summary>
		/// Public accessors expose the tool's working state; CreateCursor hands this tool to the
		/// cursor it creates.
		/// </summary>
		public Vector3 P1
		{
			get
			{
				return mP1;
			}
			set
			{
				mP1 = value;
			}
		}

		public Vector3 P2
		{
			get
			{
				return mP2;
			}
			set
			{
				mP2 = value;
			}
		}

		public MeasureType Type
		{
			get
			{
				return mType;
			}
			set
			{
				mType = value;
			}
		}

		public Vector3List MeasurePoints
		{
			get
			{
				return mMeasurePoints;
			}
		}

		public Vector2 Direction
		{
			get
			{
				return mDirection;
			}
		}

		public MeasureProperties Props
		{
			get
			{
				return mMeasurePropertiesTmp;
			}
		}

		public int NSteps
		{
			get
			{
				return mNSteps;
			}
		}

		public int Steps
		{
			get
			{
				return mSteps;
			}
		}

		public bool LineMoving
		{
			get
			{
				return mLineMoving;
			}
		}

		
		
		public virtual void CreateCursor()
		{
			cursor = new CursorMeasure(this);
		}

		

		/// <summary>
		/// Builds and inserts the final measure for every type except the two height types, which
		/// CreateDropMarker handles. It needs a 2D start view with a view manager and does nothing
		/// otherwise.
		/// </summary>
		private void createMeasure()
		{
			UpdateAllViews(ViewUpdateReason.ClearCursor);
			ViewMap2D lViewMap = startViewMap as ViewMap2D;
			if (lViewMap==null || lViewMap.ViewMan == null)
			{
				return;
			}
			bool viewSpecific = lViewMap.ViewMan.PrefersViewSpecific;
			SetStatusbarText();
			if (mType != MeasureType.Height1 && mType != MeasureType.Height2)
			{
				double dist = 0.0;
				bool left = false;
				// The offset is the view-coordinate distance from the first picked point to
				// mMeasurePoints[0]; left tells on which side of the Points[0]→Points[1] line that
				// point lies.
				if (mMeasurePoints.Count > 0)
				{
					Vector2 p1Wc = lViewMap.WCtoViewManC(mMeasurePoints[0]);
					Vector2 p1 = lViewMap.WCtoViewManC(Points[0]);
					Vector2 p2 = lViewMap.WCtoViewManC(Points[1]);
					left= p1Wc.OnLeftSide(p1, p2);
					dist = p1Wc.GetDistanceTo(p1);
				}
				BMeasure lMeasure;
				// Construction and insertion share one undo entry; the catch closes it after
				// logging so that no entry stays open.
				document.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);
				try
				{
					if (mType == MeasureType.MultiNPoints)
					{
						lMeasure = new BMeasure(document, startViewMap.View, viewSpecific,
							Points,
							dist, left,
							mType, mMeasurePropertiesTmp);
					}
					else if (mType == MeasureType.CumulativeNPoints)
					{
						// Cumulative measures need cumulative properties; if the working
						// properties are of another kind, a default set for the type is used
						// instead.
						MeasureCumulativeProperties lMeasureProperties = mMeasurePropertiesTmp as MeasureCumulativeProperties;
						if (lMeasureProperties == null)
						{
							lMeasureProperties = new MeasureCumulativeProperties(MeasureType.CumulativeNPoints);
						}
						lMeasure = new BMeasureCumulative(document, startViewMap.View, viewSpecific,
							Points,
							dist, left, lMeasureProperties, mHeightMark);
					}
					else if (mType == MeasureType.CumulativeAuto)
					{
						MeasureCumulativeProperties lMeasureProperties = mMeasurePropertiesTmp as MeasureCumulativeProperties;
						if (lMeasureProperties == null)
						{
							lMeasureProperties = new MeasureCumulativeProperties(MeasureType.CumulativeAuto);
						}
						lMeasure = new BMeasureCumulative(document, startViewMap.View, viewSpecific,
							Points[0], Points[1],
							dist, left, lMeasureProperties, mHeightMark);

					}
					else
					{
						lMeasure = new BMeasure(document, startViewMap.View, viewSpecific,
							Points[0], Points[1], 
							dist, left,
							mType, mMeasurePropertiesTmp);
					}
				}
				catch (Exception e)
				{
					Logging.Log(this, e);
					document.DocUndoManager.CloseEntry();
					return;
				}
				// View-specific measures go only into the start view; the others go into the
				// tool's foil.
				if (lMeasure.IsViewSpecific)
				{
					document.InsertExclusively(lMeasure, startViewMap, Document.UndoMode.CreateItem);
				}
				else
				{
					document.Insert(lMeasure, foil, Document.UndoMode.CreateItem);
				}
				document.DocUndoManager.CloseEntry();
			}
		}

		/// <summary>
		/// Inserts a height label for Height1 and Height2 with zero offset; up is passed in the
		/// side argument.
		/// </summary>
		private void CreateDropMarker(bool up)
		{
			UpdateAllViews(ViewUpdateReason.ClearCursor);
			ViewMap2D lViewMap = startViewMap as ViewMap2D;
			bool isViewManSection= lViewMap!=null && lViewMap.ViewMan is ViewManSection;
			SetStatusbarText();
			// A top-view click gives one point, so it is doubled to supply the pair the
			// constructor takes.
			if (Points.Count==1)
			{
				Points.Add(Points[0]);
			}
			mMeasurePropertiesTmp.TextProps.TextData.HAlign = HAlignment.Right;
			mMeasurePropertiesTmp.TextProps.TextData.VAlign = VAlignment.Top;

			// In a top view, Height1 reads the foil's drop level at the point and Height2 the
			// working plane height; in a section view both use the first point's z.
			double height = !isViewManSection ? foil.GetDropLevel(Points[1].x, Points[1].y) : Points[0].z;
			if (mType == MeasureType.Height2)
			{
				height = !isViewManSection ? foil.WorkingPlane.PlanePoint.z : Points[0].z;
			}

			mMeasurePropertiesTmp.TextProps.Text = mMeasurePropertiesTmp.GetFormatedText(height, -1);
			BMeasure lMeasure = new BMeasure(document, startViewMap.View, isViewManSection,
				Points[0], Points[1], 
				0.0, up, mType, mMeasurePropertiesTmp);
			if (lMeasure.IsViewSpecific)
			{
				// This insert takes undoText itself, since no undo entry is opened here.
				document.InsertExclusively(lMeasure, startViewMap, undoText);
			}
			else
			{
				document.Insert(lMeasure, foil, undoText);
			}
		}


		/// <summary>
		/// Shows a view-specific preview of the measure offset to mMeasurePoints[0] and pushes a
		/// line constraint along it. It also collects the preview's endpoints in mMeasurePoints3D
		/// and draws red guide marks there for picking the height mark.
		/// </summary>
		private void createMeasureTmp()
		{
			UpdateAllViews(ViewUpdateReason.ClearCursor);
			if (mMeasureTmp!=null)
			{
				removeCurrentlyMeasureTmp();
				mMeasureTmp=null;
			}
			ViewMap2D lViewMap = startViewMap as ViewMap2D;
			if (lViewMap==null)
			{
				return;
			}
			ViewMan2D lViewMan = lViewMap.ViewMan2D;
			if (lViewMan == null)
			{
				return;
			}
			ViewManSection lViewManSection = lViewMan as ViewManSection;

			double dist = 0.0;
			bool left = false;
			if (mMeasurePoints.Count > 0)
			{
				dist = mMeasurePoints[0].GetDistanceTo(Points[0]);
				Vector2 p1Wc = lViewMap.WCtoViewManC(mMeasurePoints[0]);
				Vector2 p1 = lViewMap.WCtoViewManC(Points[0]);
				Vector2 p2 = lViewMap.WCtoViewManC(Points[1]);				
				left=p1Wc.OnLeftSide(p1, p2);
			}

			// CumulativeAuto spans Points[0] to Points[1]; the N-point types span the whole chain.
			int max = mType==MeasureType.CumulativeAuto ? 1 : Points.Count-1;

			// trans moves the picked points to the dimension line position; with no collected
			// points it is zero.
			Vector3 trans = (mMeasurePoints.Count > 0 ? mMeasurePoints[0] : Points[0]) - Points[0];
			Vector3 p1T = new Vector3(Points[0]);
			Vector3 p2T = new Vector3(Points[max]);
			p1T.Translate(trans);
			p2T.Translate(trans);
			// The constraint is pushed before the preview is built; removeCurrentlyMeasureTmp pops
			// it again.
			mConstraintLine = new ToolConstraintLine(new Line3(p1T, p2T ), false);
			ToolConstraintStack.Push(mConstraintLine);

			try
			{
				if (mType == MeasureType.MultiNPoints || mType == MeasureType.CumulativeNPoints)
				{
					mMeasureTmp = new BMeasure(document, startViewMap.View, true,
						Points,
						dist, left, mType, mMeasurePropertiesTmp);
				}
				else
				{
					mMeasureTmp = new BMeasure(document, startViewMap.View, true,
						Points[0], Points[1],
						dist, left, mType,
						mMeasurePropertiesTmp);
				}
				mMeasureTmp.objectFoil = lViewMap.ActiveFoil;
			}
			catch (Exception e)
			{
				Logging.Log(this, e);
				mMeasureTmp=null;
				return;
			}
			// The view manager is disabled while segments are added, and the finally block enables
			// it again even if an insert throws.
			lViewMan.Disable(true);
			try
			{
				// Guide segments are snapable, which lets the height-mark click land on them.
				V2DObjectBehaviorFlags flags = V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable;
				if (lViewManSection!=null)
				{
					lViewManSection.InsertLineSegmentNoClip(mMeasureTmp, p1T, p2T , LineProperties.Default, flags);
				}
				else
				{
					lViewMan.InsertLineSegment(mMeasureTmp, p1T, p2T , LineProperties.Default, flags);
				}
				MeasureLineList lines = mMeasureTmp.Lines;
				Vector3 dir = p2T - p1T;
				dir.Normalize();
				LineProperties guideLineProps = new LineProperties(LineProperties.Default);
				guideLineProps.LineColor = System.Drawing.Color.Red;
				mMeasurePoints3D = new Vector3List();
				foreach (BMeasureLine line in lines)
				{
					if (line != null)
					{
						Vector3 p1Tmp = line.P1.Translated(trans);
						Vector3 p2Tmp = line.P2.Translated(trans);
						addToMeasurePoints3D(p1Tmp);
						addToMeasurePoints3D(p2Tmp);
						if (p1Tmp!=null)
						{
							// Each endpoint gets a mark of GuideLength centred on it and
							// perpendicular to the dimension line.
							Line3 l1 = createGuideLine(lViewMan, p1Tmp, dir, mMeasureTmp.Props.GuideLength);
							if (lViewManSection != null)
							{
								lViewManSection.InsertLineSegmentNoClip(mMeasureTmp, l1.p1, l1.p2, guideLineProps, flags);
							}
							else
							{
								lViewMan.InsertLineSegment(mMeasureTmp, l1.p1, l1.p2, guideLineProps, flags);
							}
						}
						if (p2Tmp!=null)
						{
							Line3 l1 = createGuideLine(lViewMan, p2Tmp, dir, mMeasureTmp.Props.GuideLength);
							if (lViewManSection != null)
							{
								lViewManSection.InsertLineSegmentNoClip(mMeasureTmp, l1.p1, l1.p2, guideLineProps, flags);
							}
							else
							{
								lViewMan.InsertLineSegment(mMeasureTmp, l1.p1, l1.p2, guideLineProps, flags);
							}
						}
					}
				}
			}
			finally
			{
				lViewMan.Enable(true);
			}
		}


		/// <summary>
		/// Returns without change unless the start view is a 2D view with a view manager. The
		/// constraint is popped only while it is on top, so a constraint pushed later by other code
		/// stays in place.
		/// </summary>
		private void removeCurrentlyMeasureTmp()
		{
			ViewMap2D lViewMap = startViewMap as ViewMap2D;
			if (lViewMap == null)
			{
				return;
			}
			ViewMan2D lViewMan = lViewMap.ViewMan2D;
			if (lViewMan==null)
			{
				return;
			}
			if (mMeasureTmp!=null)
			{
				lViewMan.RemoveBaseObject(mMeasureTmp, false);
				mMeasureTmp = null;
			}
			if (mConstraintLine!=null && mConstraintLine==ToolConstraintStack.Peek())
			{
				ToolConstraintStack.Pop()	;
				mConstraintLine = null;
			}
		}

		/// <summary>
		/// Ignores null points and does nothing until createMeasureTmp has created the list; points
		/// comparing equal to a stored one are skipped.
		/// </summary>
		private void addToMeasurePoints3D(Vector3 p)
		{
			if (p==null)
			{
				return;
			}
			if (mMeasurePoints3D==null)
			{
				return;
			}
			bool add=true;
			foreach (Vector3 p2 in mMeasurePoints3D)
			{
				if (p==p2)
				{
					add=false;
					break;
				}
			}
			if (add)
			{
				mMeasurePoints3D.Add(p);
			}
		}

		/// <summary>
		/// Works in view coordinates: the direction is converted and normalized, and both ends lie
		/// l/2 from the centre on opposite perpendiculars. For example, a centre at (10,0),
		/// direction (1,0) and l = 4 give ends at (10,2) and (10,-2), which are then converted back
		/// to world coordinates.
		/// </summary>
		private static Line3 createGuideLine(ViewMan2D lViewMan, Vector3 point, Vector3 dir, double l)
		{
			Vector2 center = new Vector2(lViewMan.WCtoViewManC(point));
			Vector2 d2 = new Vector2(lViewMan.WCtoViewManC( dir));
			d2.Normalize();
			Vector3 l1 = lViewMan.ViewManCtoWC(center.AddedToPoint(l / 2.0, d2.PerpendicularedRight()));
			Vector3 l2 = lViewMan.ViewManCtoWC(center.AddedToPoint(l / 2.0, d2.Perpendiculared()));
			return new Line3(l1, l2);
		}
	}
	// Cad.CyCore.Measurement.MeasureTool

}
// Cad.CyCore.Measurement
