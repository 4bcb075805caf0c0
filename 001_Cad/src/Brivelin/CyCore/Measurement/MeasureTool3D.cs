/*
 * Implements an interactive 3D distance measuring tool. Points picked in one 3D view map arrive
 * through TransferPoint. For the second pick they are constrained to a horizontal or vertical
 * direction from the start point, and they are kept in mP1 and mP2 until MakeMeasure inserts a
 * BMeasure3D into the document. In edge mode a snapped line supplies both endpoints from a single
 * pick. Otherwise two picks form a measurement, and chain mode reuses the second point as the
 * first of the next one. OnMouseMove applies the same constraint to the tracked cursor point, and
 * in chain mode Escape returns Done.
 */
namespace Brivelin.CyCore.Measurement
{
    #region Using directives

    using System;
    using Brivelin.CyMath;
    using Brivelin.CyCore.Tools;

    #endregion

    public class MeasureTool3D : ToolNPoints
    {
        #region Fields

        /// <summary>
        /// When set, each completed measurement starts the next one from its end point instead of
        /// resetting the pick count.
        /// </summary>
        private bool chailnMode;
        /// <summary>
        /// When set, a pick that snapped to a line measures that line's endpoints instead of
        /// waiting for a second pick.
        /// </summary>
        private bool edgeMode;
        /// <summary>
        /// Endpoints of the measurement being built, filled with CopyValuesFrom and read by
        /// MakeMeasure.
        /// </summary>
        private Vector3 mP1 = new Vector3();
        private Vector3 mP2 = new Vector3();
        private readonly ViewMan3D startViewMan;
        private MeasureDirection measDir;

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Constructor
        /// </summary>
        public MeasureTool3D(
            Document doc,
            BFoil foil,
            string undoText,
            bool chainMode,
            bool edgeMode,
            MeasureDirection direction = MeasureDirection.All)
            : base(doc, foil, undoText, null, ExclusiveMode.Exclusive, 3)
        {
            // Picks are accepted without the working-plane restriction of the base tool.
            this.restrictToWorkingPlane = false;
            this.chailnMode = chainMode;
            this.edgeMode = edgeMode;
            this.startViewMan = StartViewMap.ViewMan as ViewMan3D;
            this.measDir = direction;
            this.cursor = new CursorMeasure3D(this);
            // Makes sure BMeasure3D objects are visible in the active view, so the measures this
            // tool inserts can be seen there.
            EnsureVisibiliy(Application.ActiveView, typeof(BMeasure3D));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Picks are only accepted from the 3D view map of the first pick, which is remembered on
        /// the first call; picks from any other map are ignored with GoOn.
        /// </summary>
        protected override Result TransferPoint(Vector3 point)
        {
            if (!(this.CurrentViewMap is ViewMap3D))
            {
                return Result.GoOn;
            }

            if (this.startViewMap == null)
            {
                this.startViewMap = this.CurrentViewMap as ViewMap3D;
            }

            if (this.startViewMap == null || this.startViewMap != this.CurrentViewMap)
            {
                return Result.GoOn;
            }

            // The second pick is constrained before it is stored. With start (0,0,5) and pick
            // (3,4,1), Horizontal yields (3,4,5) and Vertical yields (0,0,1).
            if (Count == 1)
            {
                if (this.measDir == MeasureDirection.Horizontal)
                {
                    point.z = this.StartPoint.z;
                }
                else if (this.measDir == MeasureDirection.Vertical)
                {
                    point.x = this.StartPoint.x;
                    point.y = this.StartPoint.y;
                }

                // A second pick within 0.001 of the first is dropped, so the user can pick again
                // instead of getting a zero-length measure.
                if (this.Points[0].NearEqual(point, 0.001))
                {
                    return Result.GoOn;
                }
            }

            // The base class stores the point; edge mode then reads the snap info left by this
            // pick.
            base.TransferPoint(point);

            if (this.edgeMode)
            {
                var lastSnapInfo = this.lastSnapInfo;
                if (lastSnapInfo != null && lastSnapInfo.Count > 0)
                {
                    // Every line snap in the list produces its own measure, and Count is reset to
                    // 0 after each so the next pick starts afresh.
                    for (int i = 0; i < lastSnapInfo.Count; i++)
                    {
                        if (lastSnapInfo[i].Type == SnapData.SnapType.Line)
                        {
                            this.mP1.CopyValuesFrom(lastSnapInfo[i].SnapLineWC.p1);
                            this.mP2.CopyValuesFrom(lastSnapInfo[i].SnapLineWC.p2);

                            this.MakeMeasure();

                            this.Count = 0;
                        }
                    }
                }


                return Result.GoOn;
            }

            // First two-point pick: both endpoints start at it, so both are defined before the
            // second pick arrives.
            if (Count == 1)
            {
                this.mP1.CopyValuesFrom(point);
                this.mP2.CopyValuesFrom(point);

                return Result.GoOn;
            }

            this.mP2.CopyValuesFrom(point);

            this.MakeMeasure();

            // Chain mode moves the second point into slot 0 and sets Count to 1, so the next pick
            // measures from here; otherwise all points are dropped and Count returns to 0.
            if (this.chailnMode)
            {
                this.Points[0] = this.Points[1];
                this.mP1.CopyValuesFrom(this.mP2);

                this.Count = 1;
            }
            else
            {
                this.Points.Clear();
                this.Count = 0;
            }

            return Result.GoOn;
        }

        /// <summary>
        /// In chain mode Escape ends the tool with Done whatever the base handler returned; outside
        /// chain mode the base result is passed on unchanged.
        /// </summary>
        public override Result OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e, IViewMapGeo viewMap)
        {
            var result = base.OnKeyDown(sender, e, viewMap);

            if (!this.chailnMode)
            {
                return result;
            }

            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                return Result.Done;
            }

            return result;
        }

        public override Result OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap)
        {
            var result = base.OnMouseMove(sender, e, viewMap);

            // Constrains the tracked cursor point the same way TransferPoint constrains the second
            // pick, so the displayed point matches what will be stored.
            if (Count == 1)
            {
                if (this.measDir == MeasureDirection.Horizontal)
                {
                    this.currentPoint.z = this.StartPoint.z;
                    return result;
                }
                else if (this.measDir == MeasureDirection.Vertical)
                {
                    this.currentPoint.x = StartPoint.x;
                    this.currentPoint.y = StartPoint.y;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Clears the cursor from all views before popping this tool off the document's tool stack
        /// with Abort.
        /// </summary>
        public override void Menu_CancelClick(object sender, EventArgs e)
        {
            this.UpdateAllViews(ViewUpdateReason.ClearCursor);
            this.document.ToolStack.Pop(Result.Abort);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The cursor is cleared in every case, but nothing is inserted when the endpoints lie
        /// within 0.001 of each other.
        /// </summary>
        private void MakeMeasure()
        {
            this.UpdateAllViews(ViewUpdateReason.ClearCursor);

            if (this.mP1.NearEqual(this.mP2, 0.001))
            {
                return;
            }

            // The measure is created for the view map of the first pick and inserted under the
            // tool's undo text.
            var measure3d = new BMeasure3D(this.document, this.startViewMap as ViewMap3D, this.mP1, this.mP2);

            this.document.InsertExclusively(measure3d, this.startViewMap, this.undoText);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets P1
        /// </summary>
        public Vector3 P1
        {
            get { return this.mP1; }
            set { this.mP1 = value; }
        }

        /// <summary>
        /// Gets or sets P2
        /// </summary> 
        public Vector3 P2
        {
            get { return this.mP2; }
            set { this.mP2 = value; }
        }

        /// <summary>
        /// Gets or sets ChainMode 
        /// </summary> 
        public bool ChainMode
        {
            get { return this.chailnMode; }
            set { this.chailnMode = value; }
        }

        /// <summary>
        /// Gets or sets EdgeMode 
        /// </summary>
        public bool EdgeMode
        {
            get { return this.edgeMode; }
            set { this.edgeMode = value; }
        }

        /// <summary>
        /// Gets StartViewMan 
        /// </summary>
        public ViewMan3D StartViewMan
        {
            get { return this.startViewMan; }
        }

        /// <summary>
        /// Gets or sets the measure direction
        /// </summary>
        public MeasureDirection MeasureDirection
        {
            get { return this.measDir; }
            set { this.measDir = value; }
        }

        #endregion
    }
}
