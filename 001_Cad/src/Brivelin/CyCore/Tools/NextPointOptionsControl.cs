/*
 * Options panel for a point-by-point tool that lets the user type a distance and an angle measured
 * from the tool's previous point. Any change in either numeric editor recomputes the candidate
 * point through GetEnteredPoint and moves the tool's cursor onto it. The Enter button commits the
 * same point through the tool's transfer sequence. Finish asks the tool to end and, unless it
 * answers GoOn, pops it from the document's tool stack. 2D views compute the offset in
 * view-manager coordinates, while 3D views use the previous point's x/y and the working plane's
 * height.
 */
using System;
using System.Windows.Forms;
using Brivelin.CyUtil;
using Brivelin.CyMath;
using System.Drawing;
using Infragistics.Win.UltraWinToolbars;

using static Brivelin.CyMath.Util;
using System.ComponentModel;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Brivelin.CyGUI.Controls;

namespace Brivelin.CyCore.Tools
{
    public class NextPointOptionsControl : ToolOptionsControl
    {
        /// <summary>
        /// With a null tool, NextPointTool is null, so the editors keep their designer defaults and
        /// the Finish button's visibility is left as the resources set it.
        /// </summary>
        public NextPointOptionsControl()
            : this(null)
        {

        }
        public NextPointOptionsControl(INextPointTool parentTool)
            : base(parentTool as Tool, true)
        {
            // InitializeComponent creates the editors and buttons, so it must run before any of
            // them is touched below.
            this.InitializeComponent();

            // Seeds both editors from the tool's current distance and angle, but only when the
            // parent implements INextPointTool.
            if (this.NextPointTool != null)
            {
                this.numDistance.Value = this.NextPointTool.CurrentDistance;
                this.numAngle.Value = this.NextPointTool.CurrentAngle;
            }

            var realTool = parentTool as Tool;
            if (realTool != null)
            {
                // The Finish button is shown only when the parent is a Tool that reports
                // supportsFinishButton.
                this.btnFinish.Visible = realTool.supportsFinishButton;
            }
            
        }

        #region Public properties

        /// <summary>
        /// Passes straight through to the distance editor, so the tool and the panel share one
        /// value.
        /// </summary>
        public double CurrentDistance
        {
            get { return this.numDistance.Value; }
            set { this.numDistance.Value = value; }
        }

        public double CurrentAngle
        {
            get { return this.numAngle.Value; }
            set { this.numAngle.Value = value; }
        }

        /// <summary>
        /// Read-only; nothing in this control reads the hold check boxes, so callers query them
        /// through these properties.
        /// </summary>
        public bool HoldDistance 
        {
            get { return this.chkHoldDistance.Checked; }
        }

        public bool HoldAngle
        {
            get { return this.chkHoldAngle.Checked; }
        }
        #endregion

        #region Helper Properties
        /// <summary>
        /// Null when the parent tool does not implement INextPointTool; in that case
        /// GetEnteredPoint yields null and both cursor updates and Enter do nothing.
        /// </summary>
        private INextPointTool NextPointTool
        {
            get { return this.ParentTool as INextPointTool; }
        }

        #endregion

        #region Event handling
        /// <summary>
        /// The changing and changed events of both editors recompute the cursor, so the preview
        /// follows the value while it is edited and again once it is committed.
        /// </summary>
        private void numDistance_ValueChanging(object sender, EventArgs e)
        {            
            this.RecalculateCursor(this.numDistance.Value, this.numAngle.Value);
        }
        private void numDistance_ValueChanged(object sender, EventArgs e)
        {
            this.RecalculateCursor(this.numDistance.Value, this.numAngle.Value);
        }

        private void numAngle_ValueChanging(object sender, EventArgs e)
        {
            this.RecalculateCursor(this.numDistance.Value, this.numAngle.Value);
        }

        private void numAngle_ValueChanged(object sender, EventArgs e)
        {
            this.RecalculateCursor(this.numDistance.Value, this.numAngle.Value);
        }

        /// <summary>
        /// The point is transferred in a fixed order: set CurrentTransferPoint, call TransferPoint,
        /// run HandlePostToolTransfer, then redraw the cursor. A null point skips all four steps,
        /// but focus still returns to the distance editor for the next entry.
        /// </summary>
        private void btnEnter_Click(object sender, EventArgs e)
        {

            var distance = this.numDistance.Value;
            var angle = this.numAngle.Value;
            var point = this.GetEnteredPoint(distance, angle);
            if (point != null)
            {
                this.ParentTool.CurrentTransferPoint = point;
                this.ParentTool.TransferPoint();
                this.ParentTool.HandlePostToolTransfer();
                this.ParentTool.UpdateAllViews(ViewUpdateReason.DrawCursor);
            }

            this.numDistance.Focus();

        }
        /// <summary>
        /// Finish(false) is asked for a result; GoOn keeps the tool running, and any other result
        /// is handed to the tool stack's Pop.
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            var result = this.ParentTool.Finish(false);
            if (result != Tool.Result.GoOn)
            {
                this.ParentTool.Document.ToolStack.Pop(result);
            }
        }
        #endregion

        #region Helper functions

        /// <summary>
        /// Offsets the previous point by distance along the angle. For example, previous
        /// coordinates (10, 5) with angle 0 and distance 3 give (13, 5). Returns null when the tool
        /// has no previous point, is not an INextPointTool, or the view is neither 2D nor 3D.
        /// </summary>
        private Vector3 GetEnteredPoint(double distance, double angle)
        {
            var tool = this.ParentTool as INextPointTool;
            if (tool != null)
            {
                var previousPoint = tool.PreviousPoint;
                if (previousPoint == null)
                {
                    return null;
                }
                Vector2 previousDeviceCoordinates = null;
                // In a 2D view the previous point is mapped into view-manager coordinates, offset
                // there, and mapped back to world coordinates at the end.
                var vm2d = this.ParentTool.CurrentViewMap as ViewMap2D;
                if (vm2d != null)
                {
                    previousDeviceCoordinates = new Vector2(vm2d.ViewMan2D.WCtoViewManC(previousPoint));
                }
                // In a 3D view the previous point's x/y are used directly, and the new point takes
                // its z from the working plane's PlanePoint.
                var vm3d = this.ParentTool.CurrentViewMap as ViewMap3D;
                if (vm3d != null)
                {
                    previousDeviceCoordinates = new Vector2(previousPoint);
                }
                if (previousDeviceCoordinates != null)
                {
                    Vector2 direction = new Vector2(previousDeviceCoordinates.x + Util.Cos(angle) * distance, previousDeviceCoordinates.y + Util.Sin(angle) * distance);
                    Vector3 newPoint3d = null;
                    if (vm2d != null)
                    {
                        newPoint3d = vm2d.ViewMan2D.ViewManCtoWC(direction);
                    }
                    if (vm3d != null)
                    {
                        newPoint3d = new Vector3(direction.x, direction.y, vm3d.WorkingPlane.PlanePoint.z);
                        
                    }
                    return newPoint3d;

                }
            }
            return null;
        }

        /// <summary>
        /// Copies the new point into the existing CurrentPoint object instead of replacing the
        /// reference, then redraws the cursor with ReplaceCursor.
        /// </summary>
        private void RecalculateCursor(double distance, double angle)
        {
            var newPoint = GetEnteredPoint(distance, angle);
            if (newPoint != null)
            {
                this.ParentTool.CurrentPoint.CopyValuesFrom(newPoint);
                this.ParentTool.UpdateAllViews(ViewUpdateReason.ReplaceCursor);
            }

        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer setup: the distance editor is limited to ±10000 and the angle editor to
        /// ±6.2831853071795862, and all four value event handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NextPointOptionsControl));
            this.numDistance = new Brivelin.CyGUI.Controls.NumericEditor();
            this.btnEnter = new System.Windows.Forms.Button();
            this.numAngle = new Brivelin.CyGUI.Controls.NumericEditor();
            this.lblDistance = new System.Windows.Forms.Label();
            this.lblAngle = new System.Windows.Forms.Label();
            this.btnFinish = new System.Windows.Forms.Button();
            this.chkHoldDistance = new System.Windows.Forms.CheckBox();
            this.chkHoldAngle = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAngle)).BeginInit();
            this.SuspendLayout();
            // 
            // numDistance
            // 
            this.numDistance.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numDistance, "numDistance");
            this.numDistance.MaxValue = 10000D;
            this.numDistance.MinValue = -10000D;
            this.numDistance.Name = "numDistance";
            this.numDistance.ValueType = Brivelin.CyGUI.Controls.NumericValueType.Distance;
            this.numDistance.ValueChanging += new System.EventHandler(this.numDistance_ValueChanging);
            this.numDistance.ValueChanged += new System.EventHandler(this.numDistance_ValueChanged);
            // 
            // btnEnter
            // 
            resources.ApplyResources(this.btnEnter, "btnEnter");
            this.btnEnter.Name = "btnEnter";
            this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);
            // 
            // numAngle
            // 
            this.numAngle.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numAngle, "numAngle");
            this.numAngle.MaxValue = 6.2831853071795862D;
            this.numAngle.MinValue = -6.2831853071795862D;
            this.numAngle.Name = "numAngle";
            this.numAngle.ValueType = Brivelin.CyGUI.Controls.NumericValueType.Angle;
            this.numAngle.ValueChanging += new System.EventHandler(this.numAngle_ValueChanging);
            this.numAngle.ValueChanged += new System.EventHandler(this.numAngle_ValueChanged);
            // 
            // lblDistance
            // 
            resources.ApplyResources(this.lblDistance, "lblDistance");
            this.lblDistance.Name = "lblDistance";
            // 
            // lblAngle
            // 
            resources.ApplyResources(this.lblAngle, "lblAngle");
            this.lblAngle.Name = "lblAngle";
            // 
            // btnFinish
            // 
            resources.ApplyResources(this.btnFinish, "btnFinish");
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // chkHoldDistance
            // 
            resources.ApplyResources(this.chkHoldDistance, "chkHoldDistance");
            this.chkHoldDistance.Name = "chkHoldDistance";
            this.chkHoldDistance.UseVisualStyleBackColor = true;
            // 
            // chkHoldAngle
            // 
            resources.ApplyResources(this.chkHoldAngle, "chkHoldAngle");
            this.chkHoldAngle.Name = "chkHoldAngle";
            this.chkHoldAngle.UseVisualStyleBackColor = true;
            // 
            // NextPointOptionsControl
            // 
            this.Controls.Add(this.chkHoldAngle);
            this.Controls.Add(this.chkHoldDistance);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.lblAngle);
            this.Controls.Add(this.lblDistance);
            this.Controls.Add(this.numAngle);
            this.Controls.Add(this.btnEnter);
            this.Controls.Add(this.numDistance);
            this.Name = "NextPointOptionsControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.numDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAngle)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private NumericEditor numDistance;
        private NumericEditor numAngle;
        private Label lblDistance;
        private Label lblAngle;
        private Button btnEnter;
        private Button btnFinish;
        private CheckBox chkHoldDistance;
        private CheckBox chkHoldAngle;

        #endregion

    }
}
