using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyGUI.Layout.IG;
using Brivelin.CyGUI.Dialogs;
using Brivelin.CyUtil;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.Document;
using Brivelin.CyCore.Tools;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.UndoRedo;
using Brivelin.CyCore.Instruments;
using Brivelin.CyCore.V2D;

namespace Brivelin.CyCore.Measurement
{
	/// <summary>
	///   Tool for inserting measure-objects (dimensions, angles, heights, ...)
	/// </summary>
	public class MeasureTool : ToolNPoints
	{
		// fields

		private int steps;
		private readonly int nSteps;
		private Vector3 firstPoint;
		private Vector3 points2;
		private MeasureType mt;
		private readonly Vector3List measurePoints;
		private Vector2 measureDir;
		private readonly MeasureProperties mp;
		private bool lineMoving;
		private BMeasure mymeasure;
		private ToolConstraintLine lineSupport;
		private Vector3List measureFeedbackPoints;
		private Vector3 textPosition;
		private int textPositionIndex = -1;

		// constructor

		public MeasureTool(Document doc, BFoil foil, string undoText, CyCore.Cursors.Cursor cursor, int nPoints, MeasureType measureType)
			: base(doc, foil, undoText, cursor, Tool.ExclusiveMode.Exclusive, nPoints)
		{
			restrictToWorkingPlane = false;

			// get current props
			this.mp = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), (int)measureType);
			// If no stored properties exist for this measure type yet, new ones are created and
			// used only by this tool.
			if (this.mp == null)
			{   // props not created yet, create them on demand
				this.mp = new MeasureProperties(measureType);
			}

      // check for propsType

      CyCore.Collections.BasePropertiesCollList bpl = Application.BaseProps.FindBasePropertiesList(typeof(BMeasureText), mp.MeasureTextType);
			if (bpl != null && bpl.Count > 0)
			{
				CyCore.Text.TextProperties tp = bpl.GetTypedObject(typeof(CyCore.Text.TextProperties)) as CyCore.Text.TextProperties;
				if (tp != null)
				{
					// The text properties are loaded with their dialog defaults and copied into
					// the measure properties, so new labels start from them.
					tp.ReadDefaults(new Brivelin.CyGUI.Base.CyDialogDefaultsEventArgs(tp, false));
					mp.TextProps.CopyValuesFrom(tp);
				}
			}

			// adjust number of steps by measuretype

			steps = 0;
			nSteps = 1;
			mt = measureType;
			// Single finishes in one step and every other type needs two. For the N-point types,
			// double click and Enter may also finish the tool.
			if (mt != MeasureType.Single) nSteps = 2;
			if (mt == MeasureType.MultiNPoints || mt == MeasureType.CumulativeNPoints)
			{   // double click (for multi) is now a valid event for finishing the tool
				flags |= ToolFlags.DoneByEnter;
			}

			measurePoints = new Vector3List();

			CreateCursor();
			Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint1");

			// make visible if switched off

			Tool.EnsureVisibiliy(Application.ActiveView, typeof(BMeasure));
			Tool.EnsureVisibiliy(Application.ActiveView, typeof(BMeasureText));
		}
    
		// properties (for outer logic)

		public override CyCore.Collections.BasePropertiesCollList Properties
		{   // override, because we have our internal measureProperties
			get 
			{
				return new CyCore.Collections.BasePropertiesCollList()
				{
					mp
				};
			}
		}

		public override void OnDeactivate(Tool.Result result)
		{
			RemoveFeedback();
			base.OnDeactivate (result);
		}

		// finish Tool: we override to handle multi-lined Tool
		public override Tool.Result Finish(bool aborted)
		{
			if (aborted) return Tool.Result.Abort;

			if (mt == MeasureType.MultiNPoints || mt == MeasureType.CumulativeNPoints)
			{   // first double click finishes current multi line, second double click finishes whole tool
				if (!lineMoving)
				{   // we first have to process to current line !!!
					// The first double click or Enter only sets lineMoving and returns GoOn, so
					// the next TransferPoint still processes the current line. Only a second
					// finish returns Done.
					lineMoving = true;
					return Tool.Result.GoOn;
				}
			}
			return Tool.Result.Done;
		}

		protected override Tool.Result TransferPoint(Vector3 point)
		{
			base.TransferPoint (point);

			// Measuring works only in 2D views. Clicks in other views are accepted but ignored.
			ViewMap2D viewMap2D = this.currentViewMap as ViewMap2D;
			if (viewMap2D == null)
			{
				return Tool.Result.GoOn;
			}

			if (Count == 1)
			{   // some special status-hints for user
				if (mt == MeasureType.Height1 || mt == MeasureType.Height2)
				{   // line is fixed horizontal or vertical
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint3");
				}
				else if (mt == MeasureType.MultiNPoints || mt == MeasureType.CumulativeNPoints)
				{   // MultiNPoints only takes two points per section
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoints");
				}
				else
				{   // to start a line
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint2");
				}
			}
			else if (Count == 2)
			{	// to define the angle the measurement has
				if (mt == MeasureType.MultiAuto || mt == MeasureType.CumulativeAuto)
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint3");
			}
			else if (Count == 3)
			{   // to move the textposition
				if (mt == MeasureType.MultiAuto || mt == MeasureType.CumulativeAuto)
					Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint4");
			}
    
			switch (mt)
			{
				case MeasureType.Single:
				case MeasureType.MultiAuto:
				{
					// A second click on the first point would give a zero-length measure, so it is
					// discarded and the tool waits for another point.
					if (Count == 2 && Points[0].NearEqual(Points[1]))
					{   // don`t set the same point twice
						Points.RemoveAt(1);
						Count--;
						return Tool.Result.GoOn;
					}
					if (Count == 3)
					{   // second click: angle and textposition are defined now !
						// The text angle is computed in view coordinates, so it follows the line
						// as it is displayed and not its world orientation.
						Vector2 pv1M = viewMap2D.WCtoViewManC(Points[0]);
						Vector2 dirV = viewMap2D.WCtoViewManC(Points[1]).SubtractNormalized(pv1M);
						mp.TextProps.Angle = dirV.Angle;

						InsertMeasurement();
						Points.Clear ();
						Count = 0;
					}
					break;
				}

				case MeasureType.CumulativeAuto:
				{
					if (Count == 2 && Points[0].NearEqual(Points[1]))
					{   // don`t set the same point twice
						Points.RemoveAt(1);
						Count--;
						return Tool.Result.GoOn;
					}

					if (Count == 3)
					{
						FeedbackCumulative();
						Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint4");
					}
					else if (Count == 4)
					{	// second click: angle and textposition are defined now !

						// remove feedback
						RemoveFeedback();

						//
						// we try to find the textposition in all textpositions (without z-component, only assoc with x/y like points[0])
						// later the points will be reordered, so the textposition is restricted to their order (i think we have to do it this way)
						// we don´t rearrange the list here, we do it in insert - and recreate this list when we insert obj
						//

						int i = 0;
						double distanceMax = double.MaxValue;
						int idMin = -1;

						// This offset maps feedback points, which are drawn at the measurePoints
						// base, onto the clicked Points base.
						Vector3 _delta = measurePoints.Count > 0 ? Points[0] - measurePoints[0] : Points[0] - Points[0];

						this.textPositionIndex = -1;
						this.textPosition = null;

						// An exact hit on a feedback point is used directly. Otherwise the nearest
						// one is recorded. The index is kept because the points are reordered when
						// the object is built.
						foreach (Vector3 _p in measureFeedbackPoints)
						{
							if (_p == this.CurrentPoint)
							{   // recreate textposition later, index
								this.textPosition = _p.Translated(_delta);
								textPositionIndex = i;
								break;
							}

							double _d = this.CurrentPoint.GetDistanceTo(_p);
							if (_d < distanceMax)
							{
								distanceMax = _d;
								idMin = i;
							}
							i++;
						}

						if (this.textPosition == (Vector3)null && idMin >= 0)
						{   // just use the nearest one
							this.textPosition = measureFeedbackPoints[idMin].Translated(_delta);
							this.textPositionIndex = idMin;
						}

						Vector2 pv1C = viewMap2D.WCtoViewManC(Points[0]);
						Vector2 dirVC = viewMap2D.WCtoViewManC(Points[1]).SubtractNormalized(pv1C);

						mp.TextProps.Angle = dirVC.Angle;

						InsertMeasurement();
						Points.Clear();
						Count = 0;
					}
					break;
				}

        case MeasureType.MultiNPoints:
				{   
					// This branch runs when steps equals nSteps - 1 or when lineMoving was set by
					// Finish or by Enter. It closes the current multi line, and measurePoints must
					// then hold at least one point.
					if (steps == this.nSteps - 1 || lineMoving)
					{   // last step
						Vector2 pv1C = viewMap2D.WCtoViewManC(measurePoints[0]);
						Vector2 dirV = (viewMap2D.WCtoViewManC(measurePoints[measurePoints.Count - 1])).SubtractNormalized(pv1C);
						mp.TextProps.Angle = dirV.Angle;

						if (!lineMoving)
						{   // last double click must insertd in last line, so move to GetFirstPoint()

							Points.Clear();
							for (int i = 0; i < measurePoints.Count; i++) Points.Add(measurePoints[i]);

							// apply delta to all mypoints
							Vector2 direction = new Vector2(firstPoint).SubtractNormalized(new Vector2(measurePoints[0]));
							// This shifts every collected point by the offset from
							// measurePoints[0] to firstPoint. For example, if firstPoint is (0,0)
							// and measurePoints[0] is (3,4), then direction is (-0.6,-0.8) and
							// distance is 5. Each point moves by (-3,-4), so the first one lands
							// on firstPoint. Points are rebuilt from 2D vectors.
							double distance = firstPoint.GetDistanceTo(measurePoints[0]);
							for (int i = 0; i < measurePoints.Count; i++)
							{
								Vector2 p = new Vector2(measurePoints[i]);
								p = p.AddedToPoint(distance, direction);
								measurePoints[i] = new Vector3(p);
							}
						}
						else
						{   // last doubleclick, remove it before we insert !!!
            
							Points.RemoveAt(Points.Count - 1);
						}
            
						// This removes any supporting line constraint before the object is inserted.
						RemoveFeedback();		// remove supporting line, if any
						InsertMeasurement();						// insert and send to multiline

						// clean up
						Points.Clear();
						measurePoints.Clear();
						steps = 0;
						Count = 0;
						lineMoving = false;
					}
					else
					{   // step 1..n
						// Each further click is projected onto the line through the first two
						// points, so all points stay collinear. A click equal to the last point,
						// or one that would put the last point outside the segment from the first
						// point, is dropped again by removing its slot at index
						// measurePoints.Count.
						if (measurePoints.Count >= 2)
						{   // on the fly refinement for more than one line, spin last one
							Line3 curLine = new Line3(measurePoints[0], measurePoints[1]);
							Vector3 prjMouse = curLine.Project(this.currentPoint);

							if (measurePoints[measurePoints.Count - 1].NearEqual(prjMouse))
							{ // point2 has to be != then point1
								Points.RemoveAt(measurePoints.Count);
								Count--;
								return Tool.Result.GoOn;
							}
							if (!(new Line3(measurePoints[0], prjMouse)).OnLineSegment(measurePoints[measurePoints.Count - 1]))
							{   // new line may not reverse
								Points.RemoveAt(measurePoints.Count);
								Count--;
								return Tool.Result.GoOn;
							}

							// This replaces the raw click in Points with its projection, so Points
							// and measurePoints hold the same positions.
							Points[measurePoints.Count] = prjMouse;
							measurePoints.Add(prjMouse);
						}
						if (measurePoints.Count == 1)
						{   // first refinement, set point where mouse points to and add a second one
							if (measurePoints[0].NearEqual(currentPoint))
							{
								Points.RemoveAt(measurePoints.Count);
								Count--;
								return Tool.Result.GoOn;
							}
							Points[measurePoints.Count] = currentPoint;
							measurePoints.Add(currentPoint);

							// set direction from this 2 base points  
							this.measureDir = (new Vector2(measurePoints[1])).SubtractNormalized(new Vector2(measurePoints[0]));
						}

						if (measurePoints.Count==0)
						{   // add first
							Points[measurePoints.Count] = currentPoint;
							measurePoints.Add(currentPoint);
							firstPoint = currentPoint;
						}

						// Count is held at 1 so the base tool never reaches its point limit while
						// the line is being refined.
						Count = 1;
					}
					break;
				}

				case MeasureType.CumulativeNPoints:
				{   // like MultiNPoints, but with an offset for every step-line depending on the length of the previous line

					if (steps == this.nSteps - 1 || lineMoving)
					{   // last clieck, defining text-position, so list is ok

						// get direction vector
						Vector2 pv1C = viewMap2D.WCtoViewManC(measurePoints[0]);
						Vector2 dirV = (viewMap2D.WCtoViewManC(measurePoints[measurePoints.Count - 1])).SubtractNormalized(pv1C);
            
						mp.TextProps.Angle = dirV.Angle;

						if (!lineMoving)
						{   // last double click must insertd in last line, so move to GetFirstPoint()

							Points.Clear();
							for (int i = 0; i < measurePoints.Count; i++) Points.Add(measurePoints[i]);

							// apply delta to all mypoints
							Vector2 direction = new Vector2(firstPoint).SubtractNormalized(new Vector2(measurePoints[0]));
							double distance = firstPoint.GetDistanceTo(measurePoints[0]);
							for (int i = 0; i < measurePoints.Count; i++)
							{
								Vector2 p = new Vector2(measurePoints[i]);
								p = p.AddedToPoint(distance, direction);
								measurePoints[i] = new Vector3(p);
							}
						}
						else
						{   // last doubleclick, remove it before we insert !!!
							Points.RemoveAt(Points.Count - 1);
						}

						// get textposition
						FeedbackCumulative();
						Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint4");
						// Setting steps to nSteps sends the next click into the text-position
						// branch below.
						steps = this.nSteps;      // force to next step
						lineMoving = false;
					}
					else if (steps == this.nSteps)
					{   // after last click, try to find "nearest" textposition out of textpoints
						// The click that only picks the text position is not a measure point, so
						// it is removed before insertion.
						Points.RemoveAt(Points.Count-1);
						RemoveFeedback();
          
						//
						// now the points are reordered, so we lost indizes of points, but have to know out of this list which was our
						// orignal point, so we can calc the delta we applied to all points ... and apply it to our textstartposition, so we get
						// a textstartposition "nearest" our last click !!!!
						//

						int i = 0;
						// Despite its name, this holds the smallest distance found so far.
						double distanceMax = double.MaxValue;
						int idMin = -1;

            // Points and measurePoints differ by the shift applied above. The same offset moves
            // the chosen feedback point back onto the inserted object.
            Vector3 _delta = Points[0] - measurePoints[0];

						this.textPositionIndex = -1;
						this.textPosition = null;

						// An exact match wins at once. Otherwise the nearest feedback point is
						// taken. If the feedback list is empty, idMin stays -1 and textPosition
						// stays null.
						foreach (Vector3 _p in measureFeedbackPoints)
						{
							if (_p == this.CurrentPoint)
							{   // reorder now, later recreate with delta ...
								this.textPosition = _p.Translated(_delta);
								this.textPositionIndex = i;
								break;
							}

							double _d = this.CurrentPoint.GetDistanceTo(_p);
							if (_d < distanceMax)
							{
								distanceMax = _d;
								idMin = i;
							}
							i++;
						}

						if (this.textPosition == (Vector3)null && idMin >= 0)
						{   // just use the nearest one
							this.textPosition = measureFeedbackPoints[idMin].Translated(_delta);
							this.textPositionIndex = idMin;
						}
            
						InsertMeasurement();

						// clean up
						Points.Clear();
						measurePoints.Clear();
						steps = 0;
						Count = 0;
						lineMoving = false;
					}
					else
					{   // step 1..n
						if (measurePoints.Count >= 2)
						{   // on the fly refinement for more than one line, spin last one
							Line3 curLine = new Line3(measurePoints[0], measurePoints[1]);
							Vector3 prjMouse = curLine.Project(this.currentPoint);

							if (measurePoints[measurePoints.Count - 1].NearEqual(prjMouse))
							{ // point2 has to be != then point1
								Points.RemoveAt(measurePoints.Count);
								Count--;
								return Tool.Result.GoOn;
							}
							if (!(new Line3(measurePoints[0], prjMouse)).OnLineSegment(measurePoints[measurePoints.Count - 1]))
							{   // new line may not reverse
								Points.RemoveAt(measurePoints.Count);
								Count--;
								return Tool.Result.GoOn;
							}

							Points[measurePoints.Count] = prjMouse;
							measurePoints.Add(prjMouse);
						}

						if (measurePoints.Count == 1)
						{   // first refinement, set point where mouse points to and add a second one
							if (measurePoints[0].NearEqual(currentPoint))
							{
								Points.RemoveAt(measurePoints.Count);
								return Tool.Result.GoOn;
							}
							Points[measurePoints.Count] = currentPoint;
							measurePoints.Add(currentPoint);

							// set direction from this 2 base points  
							this.measureDir = (new Vector2(measurePoints[1])).SubtractNormalized(new Vector2(measurePoints[0]));
						}

						if (measurePoints.Count==0)
						{   // add first
							Points[measurePoints.Count] = currentPoint;
							measurePoints.Add(currentPoint);
							firstPoint = currentPoint;
						}

						Count = 1;
					}

					break;
				}

        case MeasureType.Height1:
        case MeasureType.Height2:
        {
					ViewMan2D viewMan = viewMap2D.ViewMan as ViewMan2D;
					if (viewMan == null)
					{
						return Tool.Result.GoOn;
					}

					// In top view the level comes from the foil, so one point is enough.
					if (viewMan is ViewManTopView && Count == 1)
					{   // one click on top-view is enough
						InsertMeasurement(false);
						Points.Clear();
						Count = 0;
					}
					if (viewMan is ViewManSection && Count >= 2)
					{   // two points: suggested and set by click: maybe we have to change hor/vert line
						Vector2 pv = viewMap2D.WCtoViewManC(Points[0]);
						Vector2 pv2 = viewMap2D.WCtoViewManC(Points[1]);
						Vector2 pvM = viewMap2D.WCtoViewManC(point);

						bool horLine = true;
						// The line becomes vertical when the mouse lies below the first point
						// while the second point is to its right, or above it while the second
						// point is to its left. In all other cases it stays horizontal.
						if (pv2.x > pv.x && pvM.y < pv.y) horLine = false;
						if (pv.x > pv2.x && pvM.y > pv.y) horLine = false;

						InsertMeasurement(horLine);		// mind horLine !!!
						Points.Clear();
						Count = 0;
					}
					break;
				}
			}

			return Tool.Result.GoOn;
		}

		public override void SetStatusbarText()
		{
      if (Count == 0)
      {
        Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint1");
        return;
      }
      if (Count == 1)
      {
        if (mt == MeasureType.Height1 || mt == MeasureType.Height2)
        {   // line is fixed horizontal or vertical
          Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint3");
          return;
        }
        if (mt == MeasureType.MultiNPoints || mt == MeasureType.CumulativeNPoints)
        {   // MultiNPoints only takes two points per section
          Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoints");
          return;
        }

        Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint2");
        return;
      }
      if (Count == 2)
      {
        if (mt == MeasureType.MultiNPoints || mt == MeasureType.CumulativeNPoints)
        {   // MultiNPoints only takes two points per section
          Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoints");
          return;
        }

        Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint3");
        return;
      }
      if (Count == 3)
      {
        if (mt == MeasureType.MultiAuto || mt == MeasureType.CumulativeAuto)
          Application.StatusbarText = ResourceHelper.GetString("strMeasurementPoint4");
      }
    }

		public override Tool.Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
		{
			// for special measure types, we track KeyDown: we stop the line process
			Tool.Result result = base.OnKeyDown (sender, e, viewMap);
			// Single measures need no special key handling beyond the base behaviour.
			if (this.mt == MeasureType.Single) return result;

			if (mt == MeasureType.MultiNPoints || mt == MeasureType.CumulativeNPoints)
			{   // we are in multline for multi, so we need special handles
				if (result == Tool.Result.Done)
				{   // Enter was pressed
					// Enter behaves like a double click. The first press only marks the line as
					// finished, and the second press inserts it.
					if (!lineMoving)
					{   // we first have to process last in-line-segment, so we fake a double-click
						lineMoving = true;
						return Tool.Result.GoOn;
					}
					else
					{
						lineMoving = false;

						// setup textposition
						ViewMap2D vm2dKey = this.startViewMap as ViewMap2D;
						Vector2 pv1C = vm2dKey != null ? vm2dKey.WCtoViewManC(measurePoints[0]) : new Vector2(measurePoints[0]);
						Vector2 pv2C = vm2dKey != null ? vm2dKey.WCtoViewManC(measurePoints[measurePoints.Count - 1]) : new Vector2(measurePoints[measurePoints.Count - 1]);
						Vector2 dirV = pv2C.SubtractNormalized(pv1C);
						mp.TextProps.Angle = dirV.Angle;

						// insert
						InsertMeasurement();

						// cleanup
						Points.Clear();
						measurePoints.Clear();
						steps = 0;
						Count = 0;
						return Tool.Result.GoOn;
					}
				}
			}

			if (e.KeyCode == Keys.Escape) 
			{
				if (mt == MeasureType.CumulativeAuto || mt == MeasureType.CumulativeNPoints)
          RemoveFeedback();

				// With at most one point collected, Escape ends the whole tool. Otherwise it only
				// discards the current line, returns Abort and the tool keeps running.
				if (measurePoints.Count <= 1)
				{   //  one line = one point
					return Tool.Result.Done;
				}

				Points.Clear (); 
				measurePoints.Clear();
				steps = 0;
				Count = 0;
				return Tool.Result.Abort;
			}
			return result;
		}

		public override Tool.Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			if (this.Count == 0)
			{
				// The view map of the first click is stored, and every later insert and all
				// feedback use this view, whichever view later clicks come from.
				this.startViewMap = Application.ActiveViewMap;
				return base.OnMouseDown(sender, e, this.startViewMap as IViewMapGeo);
			}
			else
			{
				return base.OnMouseDown(sender, e, viewMap);
			}
		}

		// public access to some useful protected members

		public Vector3 P1
		{
			get { return firstPoint; }
			set { firstPoint = value; }
		}

		public Vector3 P2
		{
			get { return points2; }
			set { points2 = value; }
		}

		public MeasureType Type
		{
			get { return mt; }
			set { mt = value; }
		}

		// public properties

		public Vector3List MeasurePoints
		{
			get { return measurePoints; }
		}

		public Vector2 Direction
		{
			get { return measureDir; }
		}

		public MeasureProperties Props
		{
			get { return mp; }
		}

		public int NSteps
		{
			get { return this.nSteps; }
		}

		public int Steps
		{
			get { return this.steps; }
		}

		public bool LineMoving
		{
			get { return this.lineMoving; }
		}

		/// <summary>
    ///   creates a special snapping cursor for bauplan tool
    /// </summary>
    public virtual void CreateCursor()
    {
      cursor = new CursorMeasure(this);
    }

    // utilities

		private void InsertMeasurement()
		{   // simple line
			UpdateAllViews(ViewUpdateReason.ClearCursor);
			ViewMap2D vm2d = startViewMap as ViewMap2D;
			// This returns before any undo entry is opened, so nothing needs to be closed.
			if (vm2d == null || vm2d.ViewMan == null) return;

			bool viewSpecific = vm2d.ViewMan.PrefersViewSpecific;

			SetStatusbarText();
			// Heights have their own overload. Here only the status text is refreshed.
			if (mt == MeasureType.Height1 || mt == MeasureType.Height2) return;

			// determine orientation
			double maxDist = 0;
			bool left = false;
			if (measurePoints.Count > 0)
			{
				Vector2 pvFirst = vm2d.WCtoViewManC(measurePoints[0]);
				Vector2 pv1C = vm2d.WCtoViewManC(Points[0]);
				Vector2 pv2C = vm2d.WCtoViewManC(Points[1]);
				// The side of the first point relative to the current line picks the side on which
				// the measure is drawn. maxDist is its offset from Points[0].
				left = pvFirst.OnLeftSide(pv1C, pv2C);
				maxDist = pvFirst.GetDistanceTo(pv1C);
			}

			// Every path after this point must close the entry. The catch block closes it even
			// when construction fails, and nothing is inserted in that case.
			document.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, this.undoText);

			BMeasure obj;
			try
			{
				if (mt == MeasureType.MultiNPoints)
				{
					obj = new BMeasure(this.document, this.startViewMap.View, viewSpecific, this.Points, maxDist, left, this.mt, this.mp);
				}
				else if (mt == MeasureType.CumulativeNPoints)
				{
					MeasureCumulativeProperties pcumul = this.mp as MeasureCumulativeProperties;
					// If the stored properties are not cumulative ones, fresh defaults for this
					// type are used instead.
					if (pcumul == null) pcumul = new MeasureCumulativeProperties(MeasureType.CumulativeNPoints);

					obj = new BMeasureCumulative(document, this.startViewMap.View, viewSpecific, this.Points, maxDist, left, pcumul, this.textPosition);
				}
				else if (mt == MeasureType.CumulativeAuto)
				{
					MeasureCumulativeProperties pcumul = this.mp as MeasureCumulativeProperties;
					if (pcumul == null) pcumul = new MeasureCumulativeProperties(MeasureType.CumulativeAuto);

					obj = new BMeasureCumulative(document, this.startViewMap.View, viewSpecific, this.Points[0], this.Points[1], maxDist, left, pcumul, this.textPosition);
				}
				else
				{
          obj = new BMeasure(this.document, this.startViewMap.View, viewSpecific, this.Points[0], this.Points[1], maxDist, left, this.mt, this.mp);
        }
			}
			catch (Exception ex)
			{
				Logging.Log(this, ex);
				document.DocUndoManager.CloseEntry();
				return;
			}

			if (obj.IsViewSpecific)
			{
				document.InsertExclusively(obj, startViewMap, UndoMode.CreateItem);
			}
			else
			{
        document.Insert(obj, foil, UndoMode.CreateItem);
			}

			document.DocUndoManager.CloseEntry();
		}

		private void InsertMeasurement(bool horLine)
		{   // height: vertical / horizontal
			UpdateAllViews(ViewUpdateReason.ClearCursor);
			ViewMap2D vm2d = startViewMap as ViewMap2D;
			bool sectionView = vm2d != null ? vm2d.ViewMan is ViewManSection : false;

			SetStatusbarText();
			if (Points.Count == 1)
			{   // add second point to list =: horizontal
				// A single top-view click is duplicated, giving a zero-length line from that
				// point.
				Points.Add(Points[0]);
			}

			// set fixed alignment
			mp.TextProps.TextData.HAlign = HAlignment.right;
			mp.TextProps.TextData.VAlign = VAlignment.top;
      // set text equal to fe.-height
			double height = sectionView ?
        Points[0].z : foil.GetDropLevel(Points[1].x, Points[1].y);
			if (mt == MeasureType.Height2)
			{
        height = sectionView ? Points[0].z : foil.WorkingPlane.PlanePoint.z;
			}
      mp.TextProps.Text = mp.GetFormatedText(height, -1);

			// The object is view-specific only when placed in a section view.
			BMeasure obj = new BMeasure(document, startViewMap.View, sectionView, Points[0], Points[1], 0, horLine, this.mt, this.mp);

			if (obj.IsViewSpecific)
			{
				document.InsertExclusively(obj, startViewMap, undoText);
			}
			else
			{
        document.Insert(obj, foil, undoText);
      }
		}

		// do some feedback on current lines to mark them as active

		private void FeedbackCumulative()
		{   // for MeasureCumulative with more than one line

			// cleanup old feedback
			UpdateAllViews(ViewUpdateReason.ClearCursor);
			if (mymeasure != null)
			{
				RemoveFeedback();
				mymeasure = null;
			}

			// some obtain handles on viewMap
			ViewMap2D vm2d = startViewMap as ViewMap2D;
			if (vm2d == null) return;
			ViewMan2D viewMan = vm2d.ViewMan2D;
			if (viewMan == null)
			{
				return;
			}
			ViewManSection vs = viewMan as ViewManSection;

			// This is the distance from the first collected point to the current first point. It
			// is used as the offset of the preview.
			double maxDist = 0;     // distance first measure to x-all
			bool left = false;
			if (measurePoints.Count > 0)
			{
				maxDist = (measurePoints[0]).GetDistanceTo(Points[0]);
				Vector2 pvFirst = vm2d.WCtoViewManC(measurePoints[0]);
				Vector2 pv1 = vm2d.WCtoViewManC(Points[0]);
				Vector2 pv2 = vm2d.WCtoViewManC(Points[1]);
				left = pvFirst.OnLeftSide(pv1, pv2);
			}

			// calc move delta to current base point
			// we don´t know what point is currently moved... so lets take the last one
			int pointPickID = (mt == MeasureType.CumulativeAuto) ? 1 : Points.Count - 1; // we just look at point2
			// This delta moves the preview from the current click base back onto the first
			// collected point.
			Vector3 delta = measurePoints.Count > 0 ? measurePoints[0] - Points[0] : Points[0] - Points[0];
			Vector3 p1CurrentBase = new Vector3(Points[0]);
			Vector3 p2CurrentBase = new Vector3(Points[pointPickID]);
			p1CurrentBase.Translate(delta);
			p2CurrentBase.Translate(delta);

			// insert a supporting line
			lineSupport = new ToolConstraintLine(new Line3(p1CurrentBase, p2CurrentBase), false);
			// The pushed line constrains further input to the preview line. RemoveFeedback pops it
			// again only while it is still on top.
			ToolConstraintStack.Push(lineSupport);

			try
			{
				if (mt == MeasureType.MultiNPoints || mt == MeasureType.CumulativeNPoints)
				{
					// Previews are always built view-specific and are never inserted into the
					// document.
					mymeasure = new BMeasure(this.document, this.startViewMap.View, true, this.Points, maxDist, left, this.mt, this.mp);
				}
				else
				{
					mymeasure = new BMeasure(this.document, this.startViewMap.View, true, this.Points[0], this.Points[1], maxDist, left, this.mt, this.mp);
				}
				// The preview is assigned to the active foil of the start view.
				mymeasure.objectFoil = vm2d.ActiveFoil;
			}
			catch (Exception ex)
			{
				Logging.Log(this, ex);
				mymeasure = null;
				return;
			}

			//
			// create colored guide lines, but don´t inser in document to visualize current choice
			// the guidelines are not clipped by sectionPlane and represent the current line(s) which are allready set ...
			//

			viewMan.Disable (true);	// prevent further eventHandling into viewMap eventhandling chain ...
			try
			{
				V2DObjectBehaviorFlags flags = V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable;
				if (vs != null)
				{
					vs.InsertLineSegmentNoClip(mymeasure, p1CurrentBase, p2CurrentBase, LineProperties.Default, flags);
				}
				else
				{
					viewMan.InsertLineSegment(mymeasure, p1CurrentBase, p2CurrentBase, LineProperties.Default, flags);
				}

				MeasureLineList lineList = mymeasure.Lines;
				Vector3 dirLines = p2CurrentBase - p1CurrentBase;
				dirLines.Normalize ();

				LineProperties lp = new LineProperties(LineProperties.Default);
				lp.LineColor = System.Drawing.Color.Red;

				measureFeedbackPoints = new Vector3List ();

				// Each endpoint of every line is collected once into measureFeedbackPoints. These
				// become the candidate text positions.
				foreach (BMeasureLine l in lineList)
				{
					if (l != null)
					{
						Vector3 p1 = l.P1.Translated(delta);
						Vector3 p2 = l.P2.Translated(delta);
						ApplydLineFeedback(p1);
						ApplydLineFeedback(p2);

						if (p1 != (Vector3)null)
						{
							Line3 l1 = GetGuideLine(viewMan, p1, dirLines,mymeasure.Props.GuideLength);
							if (vs != null)
							{
								vs.InsertLineSegmentNoClip(mymeasure, l1.p1, l1.p2, lp, flags);
							}
							else
							{
								viewMan.InsertLineSegment(mymeasure, l1.p1, l1.p2, lp, flags);
							}
						}
						if (p2 != (Vector3)null)
						{
							Line3 l2 = GetGuideLine(viewMan, p2, dirLines, mymeasure.Props.GuideLength);
							if (vs != null)
							{
								vs.InsertLineSegmentNoClip(mymeasure, l2.p1, l2.p2, lp, flags);
							}
							else
							{
								viewMan.InsertLineSegment(mymeasure, l2.p1, l2.p2, lp, flags);
							}
						}
					}
				}
			}
			finally
			{
				viewMan.Enable (true);
			}
		}

		private void RemoveFeedback()
		{   // cleanup all related to FeedbackCumulative
			ViewMap2D vm2d = startViewMap as ViewMap2D;
			if (vm2d == null) return;
			ViewMan2D viewMan = vm2d.ViewMan2D;
			if (viewMan == null)
			{
				return;
			}

			// kill feedback for MeasureCumulative
			if (mymeasure != null)
			{
				viewMan.RemoveBaseObject (mymeasure, false);
				mymeasure = null;
			}

			// kill supporting line (for pos. stetting for cumulative)
			if (this.lineSupport != null && (object)this.lineSupport == (object)ToolConstraintStack.Peek())
			{
				ToolConstraintStack.Pop();
				lineSupport = null;
			}
		}

		private void ApplydLineFeedback(Vector3 p)
		{   // ApplydLineFeedback uniquely, if we got p != (Vector3)null some iterations before
			// Null endpoints and duplicates, compared with ==, are skipped, so shared endpoints of
			// adjacent lines appear only once.
			if (p == (Vector3)null)
			{   // no entry
				return;
			}
			if (measureFeedbackPoints == null)
			{
				return;
			}
			bool add = true;
			foreach (Vector3 p1 in measureFeedbackPoints)
			{
				if (p == p1)
				{   // iterated multiple times
					add = false;
					break;
				}
			}
			if (add) measureFeedbackPoints.Add(p);
		}

		/// <summary>
		/// The caller must pass a non-null viewMan and a non-null pos.
		/// </summary>
		private static Line3 GetGuideLine(ViewMan2D viewMan, Vector3 pos, Vector3 dirLines, double guideLen)
		{   // viewMan!=null, pos != (Vector3)null

			Vector2 point = new Vector2(viewMan.WCtoViewManC(pos));
			Vector2 direction = new Vector2(viewMan.WCtoViewManC(dirLines));
			direction.Normalize();

			//
			// orientation is same as measureline here, so guidelines are perpendicular
			//
			Vector3 p1 = viewMan.ViewManCtoWC(point.AddedToPoint(guideLen / 2.0, direction.PerpendicularedRight()));
			Vector3 p2 = viewMan.ViewManCtoWC(point.AddedToPoint(guideLen / 2.0, direction.Perpendiculared()));
			return new Line3(p1, p2);
		}
	}
}
