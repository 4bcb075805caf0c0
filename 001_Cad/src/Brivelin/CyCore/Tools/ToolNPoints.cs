/*
 * Collects a fixed number of points, one per TransferPoint call, and reports Done once that many
 * have been stored. Each point is a copy of currentPoint. The first point also records startPoint
 * and may create a NextPointOptionsControl. While the mouse moves, that control can hold a
 * distance, which places currentPoint on a circle around the last point, and the control is then
 * given the live distance and angle. An abort, from Finish or from a key, clears any collected
 * points and returns GoOn so picking starts over. With nothing collected, the abort returns Exit.
 */
using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.Graphics3D;
using Brivelin.CyGUI.Controls.EditGrid;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Tools
{
	/// <summary>
	/// Tool to create n de CGeo Punkte
	/// </summary>
    public class ToolNPoints : Tool, INextPointTool
	{
        /// <summary>
        /// Target number of points; TransferPoint returns Done as soon as count reaches or passes
        /// it.
        /// </summary>
        private readonly int numberOfPoints;
        /// <summary>
        /// Raised by one per stored point and reset to 0 on abort, alongside points. The Count
        /// setter changes it without touching points, so the two can then differ.
        /// </summary>
        private int count;
        private readonly Vector3List points;

        /// <summary>
        /// First point of the tool
        /// </summary>  
        private Vector3 startPoint;
		#region Konstructor, Destruktor 
		public ToolNPoints(Document doc, BFoil foil, string undoText, Cursor cursor, Tool.ExclusiveMode exclusiveMode, int numberOfPoints)
            : base(doc, foil, undoText, cursor, exclusiveMode)
		{
            // Points the cursor back at this tool. The points list is presized to numberOfPoints.
            this.cursor.Tool = this;
            this.numberOfPoints = numberOfPoints;
            this.count = 0;
            this.points = new Vector3List(numberOfPoints);
		}
		#endregion Konstructor

		#region ITool Members

        /// <doc />
        public double CurrentDistance
        {
            get
            {
                // Distance from the last collected point to the live cursor point; 0 before any
                // point exists.
                if (this.points.Count > 0)
                    return this.currentPoint.GetDistanceTo(this.points[this.points.Count - 1]);

                return 0.0;
            }
        }

        /// <doc />
        public double CurrentAngle
        {
            get
            {
                if (this.points.Count > 0)
                {
                    // When the options control holds an angle, the typed angle wins over the one
                    // computed from positions.
                    NextPointOptionsControl optionsControl = this.optionsControl as NextPointOptionsControl;
                    // The options control may be absent when the panel is disabled in settings.
                    if (optionsControl != null && optionsControl.HoldAngle)
                        return optionsControl.CurrentAngle;

                    Vector2 v1 = null;
                    Vector2 v2 = null;
                    // In a 2D view both points are projected into view coordinates first. In a 3D
                    // view the world x and y are used and z is dropped. In any other view v1 stays
                    // null and the result is 0.
                    ViewMap2D viewMap2D = this.currentViewMap as ViewMap2D;
                    if (viewMap2D != null)
                    {
                        v1 = new Vector2(viewMap2D.ViewMan2D.WCtoViewManC(this.points[this.points.Count - 1]));
                        v2 = new Vector2(viewMap2D.ViewMan2D.WCtoViewManC(this.currentPoint));
                    }
                    if (this.currentViewMap is ViewMap3D)
                    {
                        v1 = new Vector2(this.points[this.points.Count - 1]);
                        v2 = new Vector2(this.currentPoint);
                    }
                    if (v1 != null)
                        return (v2 - v1).Angle;
                }
                return 0.0;
            }
        }

        /// <doc />
        public bool HoldAngle
        {
            get
            {
                // The tool itself never holds angle or distance; those states live only in
                // NextPointOptionsControl.
                return false;
            }
        }

        /// <doc />
        public bool HoldDistance
        {
            get
            {
                return false;
            }
        }

        /// <doc />
        public Vector3 PreviousPoint
        {
            get
            {
                // Returns the stored vector itself, so changes made to it alter the collected
                // point.
                if (this.points.Count > 0)
                    return this.points[this.points.Count - 1];

                return null;
            }
        }

        /// <doc />
	    public override Result Finish(bool aborted)
		{
			Result result = base.Finish(aborted);
			// An aborted finish with points collected becomes a restart. For example, with three
			// points wanted and two picked, Escape clears both, sets count to 0 and returns GoOn;
			// a second abort then returns Exit.
			if(aborted)
            {
                if (this.count > 0)
                {
                    this.points.Clear();
                    this.count = 0;
                    result = Result.GoOn;
                }
                else
                    result = Result.Exit;
            }
            return result;
		}
        /// <summary>
        /// Callback Method called, when ToolMan.TransferPoint gets a point
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        protected override Result TransferPoint(Vector3 point)
        {
            base.TransferPoint(point);
            // Only the first point sets startPoint and creates the options control.
            if (this.count == 0)
            {
                // startPoint is a copy of currentPoint, so later changes to currentPoint do not
                // move it.
                this.startPoint = new Vector3(this.currentPoint);
                this.CreateOptionsControl();
            }
            // Stores currentPoint as base.TransferPoint left it, not the point argument, and
            // stores a copy so later cursor movement does not change it.
            this.points.Add(new Vector3(this.currentPoint));
            this.count++;

            // Uses >= so that a tool asking for one point, or for zero points, is Done on its
            // first point.
            if (this.count >= this.numberOfPoints)
                return Result.Done;

            return Result.GoOn;
        }

        /// <summary>
        /// Gibt den aktuellen Status an die StatusBar weiter
        /// </summary>
        public override void SetStatusbarText()
        {
            // A one-point tool always shows the plain hint. Otherwise the text adds the last
            // point's coordinates and the distance to the cursor once a point exists.
            if (this.numberOfPoints == 1)
                Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolOnePoint"),  
                    ResourceHelper.GetString("strStatusHintPoint"));
            else
            if (this.points.Count == 0)
                Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolNPoints"),  
                    ResourceHelper.GetString("strStatusHintPoint"));
            else
            {
                double distance = this.points[this.points.Count - 1].GetDistanceTo(this.CurrentPoint);
                Unit lengthUnit = Application.DefaultLengthUnit;
                Application.StatusbarText = string.Format("{0}: {1}. ({2}  x: {3}, y: {4}, z: {5};  {6}: {7})",
                    ResourceHelper.GetString("strStatusToolNPoints"),  
                    ResourceHelper.GetString("strStatusHintPoint"),  
                    ResourceHelper.GetString("strStatusToolLastPoint"),  
                    lengthUnit.FormatValue(this.points[this.points.Count - 1].x, false),
                    lengthUnit.FormatValue(this.points[this.points.Count - 1].y, false),
                    lengthUnit.FormatValue(this.points[this.points.Count - 1].z, false),
                    ResourceHelper.GetString("strStatusToolDistance"),
                    lengthUnit.FormatValue(distance, false)) +
                    (this.epu ? "; " + ResourceHelper.GetString("strStatusToolDoneByEnter") : string.Empty);
            }
        }

        /// <doc />
        protected override void CreateOptionsControl()
        {
            // The control is only created when the settings enable it for this tool type;
            // otherwise optionsControl is left as it was.
            if (Application.Settings.Tool.ShowOptionsControl(this.GetType()))
                this.optionsControl = new NextPointOptionsControl(this);
        }

        /// <doc />
        public override Tool.Result OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e, IViewMapGeo viewMap)
        {
            Tool.Result result = base.OnKeyDown(sender, e, viewMap);

            if (result == Result.Abort)
            {
                // Unlike Finish, this reset also needs more than one wanted point, so a one-point
                // tool always exits on an abort key.
                if (this.count > 0 && this.numberOfPoints > 1)
                {
                    this.points.Clear();
                    this.count = 0;
                    result = Result.GoOn;
                }
                else
                    result = Result.Exit;
            }
            return result;
        }

        /// <doc />
        public override Tool.Result OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap)
        {
            Tool.Result result = base.OnMouseMove(sender, e, viewMap);

            NextPointOptionsControl nextPointOptionsControl = this.optionsControl as NextPointOptionsControl;
            if (nextPointOptionsControl != null)
            {
                // A held distance builds a segment of that length from the last point along +X and
                // rotates it about the last point around Z by CurrentAngle. For example, distance
                // 5 and angle 0 put currentPoint at the last point plus (5, 0, 0).
                if (nextPointOptionsControl.HoldDistance && this.Points.Count > 0)
                {
                    Line3 line3 = new Line3(this.Points[this.Points.Count - 1], Vector3.unitX, nextPointOptionsControl.CurrentDistance);
                    line3.Rotate(line3.p1, Vector3.unitZ, this.CurrentAngle);
                    this.currentPoint.CopyValuesFrom(line3.p2);
                }
                // Written after the possible adjustment above, so the control shows the values of
                // the point actually used.
                nextPointOptionsControl.CurrentDistance = this.CurrentDistance;
                nextPointOptionsControl.CurrentAngle = this.CurrentAngle;
            }

            return result;
        }
        #endregion

        #region INextPointTool Members
        /// <summary>
        /// Get the number of points, the CNextPointTool will collect
        /// </summary>
        public virtual int NumberOfPoints
        {
            get
            {
                return this.numberOfPoints;
            }
        }

        /// <summary>
        /// Get/set the number of picked points. After inserting the n'th point count is n+1
        /// </summary>
        public virtual int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        /// <summary>
        /// Get Points, an array like collection with all points inserted
        /// </summary>
        public virtual Vector3List Points
	    {
		    get
		    {
			    return this.points;
		    }
	    }

        /// <summary>
        /// Startpoint of the tools move relocation process, not by default used by the CNextPointTool, but by constraints for True MousePosition calculation
        /// </summary>
        public virtual Vector3 StartPoint
        {
            get
            {
                return this.startPoint;
            }
            set
            {
                this.startPoint = value;
            }
        }

        #endregion
    }
}
