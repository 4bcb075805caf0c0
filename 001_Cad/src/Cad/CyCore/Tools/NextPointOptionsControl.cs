using System;
using System.ComponentModel;
using System.Windows.Forms;

using Cad.CyGUI.Controls;

using Cad.CyMath;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
	/// <summary>
	/// Options panel for the next-point tools. It places the next point at a typed distance and
	/// angle from the tool's previous point and previews it on the cursor.
	/// </summary>
	public class NextPointOptionsControl : ToolOptionsControl
	{
		private System.Windows.Forms.Label lblAngle;
		private System.Windows.Forms.Label lblDistance;
		private Cad.CyGUI.Controls.NumericEditor numDistance;
		private Cad.CyGUI.Controls.NumericEditor numAngle;
		private System.Windows.Forms.Button btnFinish;
		private System.Windows.Forms.CheckBox chkHoldDistance;
		private System.Windows.Forms.CheckBox chkHoldAngle;
		private System.Windows.Forms.Button btnEnter;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the NextPointOptionsControl class.
		/// </summary>
		public NextPointOptionsControl() : this(null) { }

		/// <summary>
		/// Initializes a new instance of the NextPointOptionsControl class.
		/// </summary>
		public NextPointOptionsControl(INextPointTool parentTool)
			: base(parentTool as Tool, true)
		{
			this.InitializeComponent();

			// Showinit values
			if (thisNextPointTool != null)
			{
				this.numDistance.Value = thisNextPointTool.CurrentDistance;
				// Reads from the parent tool through ParentTool, so a parent that is not an
				// INextPointTool gives no start values.
				this.numAngle.Value = thisNextPointTool.CurrentAngle;
			}
			Tool tool = parentTool as Tool;
			if (tool != null)
			{
				// Finish is shown only for tools that complete on Enter. If the parent is not a
				// Tool, the visibility from the resources stays.
				this.btnFinish.Visible = tool.IsDoneByEnter;
			}
		}

		#endregion

		#region Properties

		public double CurrentDistance
		{
			get	{ return numDistance.Value; }
			set { numDistance.Value = value; }
		}

		public double CurrentAngle
		{
			get	{ return numAngle.Value; }
			set { numAngle.Value = value; }
		}

		/// <summary>
		/// Only exposed here; the owning tool decides what holding a value means.
		/// </summary>
		public bool HoldDistance
		{
			get { return chkHoldDistance.Checked; }
		}

		public bool HoldAngle
		{
			get { return chkHoldAngle.Checked; }
		}

		#endregion

		#region private Properties

		/// <summary>
		/// Get the NextPointTool, thisNextPointTool
		/// </summary>
		private INextPointTool thisNextPointTool
		{
			get
			{
				return ParentTool as INextPointTool;
			}
		}

		#endregion

		#region Eventhandling

		/// <summary>
		/// Modifications with userinput on numDistance, 
		/// while "Value" is currently changing.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">A <see cref="System.EventArgs"/>that contains the event data.</param>
		private void numDistance_ValueChanging(object sender, System.EventArgs e)
		{
			// Changing and Changed both move the cursor, so the preview follows while typing and
			// again once the value is committed.
			this.ModifyCursor(numDistance.Value, numAngle.Value);
		}

		/// <summary>
		/// Modifications with userinput on numDistance, 
		/// if the "Value" has been changed.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">A <see cref="System.EventArgs"/>that contains the event data.</param>
		private void numDistance_ValueChanged(object sender, System.EventArgs e)
		{
			this.ModifyCursor(numDistance.Value, numAngle.Value);
		}

		/// <summary>
		/// Modifications with userinput on numAngle, 
		/// while "Value" is currently changing.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">A <see cref="System.EventArgs"/>that contains the event data.</param>
		private void numAngle_ValueChanging(object sender, System.EventArgs e)
		{
			this.ModifyCursor(numDistance.Value, numAngle.Value);
		}

		/// <summary>
		/// Modifications with userinput on numAngle, 
		/// if the "Value" has been changed.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">A <see cref="System.EventArgs"/>that contains the event data.</param>
		private void numAngle_ValueChanged(object sender, System.EventArgs e)
		{
			this.ModifyCursor(numDistance.Value, numAngle.Value);
		}

		/// <summary>
		/// Transfers new point.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">A <see cref="System.EventArgs"/>that contains the event data.</param>
		private void btnEnter_Click(object sender, System.EventArgs e)
		{
			double dist = numDistance.Value;
			double angle = numAngle.Value;

			// Null when there is no previous point or the view map is neither 2D nor 3D. In that
			// case nothing is transferred, but focus still returns to the distance field.
			Vector3 nextPoint = CalcPointFromDistanceAndAngle(dist, angle);
			if (nextPoint != null)
			{
				// Order matters: the point is set and transferred before the cursor is re-placed
				// from the new state and views are redrawn.
				this.ParentTool.CurrentTransferPoint = nextPoint;
				this.ParentTool.TransferPoint();
				if (this.ParentTool.CurrentViewMap is IViewMapGeo viewMap)
					this.ParentTool.ModifyCursorOnReplace(viewMap);
				this.ParentTool.UpdateAllViews(ViewUpdateReason.DrawCursor);
			}
			// Focus goes back to distance so the next segment can be typed at once.
			numDistance.Focus();
		}

		/// <summary>
		/// Finishes the tool.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">A <see cref="System.EventArgs"/>that contains the event data.</param>
		private void btnFinish_Click(object sender, EventArgs e)
		{
			Tool.Result result = this.ParentTool.Finish(false);
			// The tool is popped only when Finish does not abort; on Abort it stays on the stack.
			if (result != Tool.Result.Abort)
			{
				this.ParentTool.Document.ToolStack.Pop(result);
			}
		}
		#endregion

		#region Movement Methods

		/// <summary>
		/// Offsets the previous point in the plane of the current view. Example with angle 0:
		/// previous (1,2) and distance 5 give (6,2). Returns null without a previous point or
		/// outside 2D and 3D view maps.
		/// </summary>
		private Vector3 CalcPointFromDistanceAndAngle(double distance, double angle)
		{
			INextPointTool nextPointTool = this.ParentTool as INextPointTool;
			if (nextPointTool != null)
			{
				Vector3 prevPoint = nextPointTool.PreviousPoint;
				// Nothing defined for movement
				if (prevPoint == null) 
				{
					return null;
				}

				Vector2 prev2 = null;
				ViewMap2D vm2 = this.ParentTool.CurrentViewMap as ViewMap2D;
				if (vm2 != null)
				{
					// Transform world into current 2D screen coordinates
					prev2 = new Vector2( vm2.ViewMan2D.WCtoViewManC(prevPoint) );
				}

				// In a 3D view the world x and y are used directly, with no view transform.
				ViewMap3D vm3 = this.ParentTool.CurrentViewMap as ViewMap3D;
				if (vm3 != null)
				{
					// Just position on workplane and never apply scale (Don't need to as I assume nothing deserves so much attention...)
					prev2 = new Vector2(prevPoint);
				}

				if (prev2 != null)
				{
					Vector2 pt2 = new Vector2(
						prev2.x + Util.Cos(angle) * distance,
						prev2.y + Util.Sin(angle) * distance );

					Vector3 pt = null;
					if (vm2 != null)
					{
						// Transform 2d position to world position
						pt = vm2.ViewMan2D.ViewManCtoWC(pt2);
					}
					// The result takes its height from the working plane's PlanePoint.z, not from
					// the previous point, whatever the plane's tilt.
					if (vm3 != null)
					{
						// We assume, haahaa, that the position in our 3d space should be projected to the current working plane
						pt = new Vector3(pt2.x, pt2.y, vm3.WorkingPlane.PlanePoint.z);
					}
					return pt;
				}
			}
			return null;
		}

		/// <summary>
		/// Use transfer point for distance and angle movement
		/// To modify the cursor position acording to the given values
		/// </summary>
		/// <param name="distance">Veränderung der Distanz</param>
		/// <param name="angle">rotation (always in WC)</param>
		private void ModifyCursor(double distance, double angle)
		{
			Vector3 pt = CalcPointFromDistanceAndAngle(distance, angle);
			if (pt != null)
			{
				// Values are copied into the existing CurrentPoint instance instead of replacing
				// it.
				this.ParentTool.CurrentPoint.CopyValuesFrom(pt);
				this.ParentTool.UpdateAllViews(ViewUpdateReason.ReplaceCursor);
			}
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Initialisiert die UserControl-Klasse erneut
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NextPointOptionsControl));
			this.numDistance = new Cad.CyGUI.Controls.NumericEditor();
			this.btnEnter = new System.Windows.Forms.Button();
			this.numAngle = new Cad.CyGUI.Controls.NumericEditor();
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
			this.numDistance.MinValue = -10000D;
			this.numDistance.MaxValue = 10000D;
			this.numDistance.Name = "numDistance";
			this.numDistance.ValueType = Cad.CyGUI.Controls.NumericValueType.Distance;
			this.numDistance.ValueChanging += numDistance_ValueChanging;
			this.numDistance.ValueChanged += numDistance_ValueChanged;
			// 
			// btnEnter
			// 
			resources.ApplyResources(this.btnEnter, "btnEnter");
			this.btnEnter.Name = "btnEnter";
			this.btnEnter.Click += btnEnter_Click;
			// 
			// numAngle
			// 
			this.numAngle.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numAngle, "numAngle");
			this.numAngle.MinValue = -2 * Math.PI;
			this.numAngle.MaxValue = 2 * Math.PI;
			this.numAngle.Name = "numAngle";
			this.numAngle.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
			this.numAngle.ValueChanging += numAngle_ValueChanging;
			this.numAngle.ValueChanged += numAngle_ValueChanged;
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
			this.btnFinish.Click += btnFinish_Click;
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

		#endregion
	}
}
