/*
 * Option panel for the 3D view rotation tool. Preset or typed angles turn the camera position
 * about a fixed center around the Z axis, and two sliders zoom and slide the camera sideways. A
 * distance editor moves the camera relative to a chosen plane through ToolRotateView. A radio pair
 * switches between rotating and picking a plane, pushing or popping a ToolChoosePlane on the
 * document's tool stack. The owning tool feeds distances back through SetDistance and re-enables
 * controls through SetGroupEnabled; isTextChanging keeps those programmatic updates from moving
 * the camera again.
 */
namespace Cad.CyCore.Graphics3D
{
	using System;
	using System.Windows.Forms;

	using Cad.CyGUI;
	using Cad.CyGUI.Controls;
	using Cad.CyMath;
	using Cad.CyCore.Tools;
	using Cad.CyCore.Resources;
	using Cad.MiveTro;

	/// <summary>
	/// Summary description for ToolRotate3DViewOptionControl.
	/// </summary>
	public class ToolRotate3DViewOptionControl : ToolOptionsControl
	{
		#region Private Members
		private ViewMap3D viewMap;
		/// <summary>
		/// Zoom factor currently applied to the view, kept so that OnZoomChange can undo it before
		/// applying the next one.
		/// </summary>
		private double scale;
		private Vector3 center;

		/// <summary>
		/// Slider position at the previous move, so that each scroll shifts the camera only by the
		/// change since then.
		/// </summary>
		private int lastMoveValue;
		private bool isTextChanging;

		private System.ComponentModel.IContainer components;
		private GroupBox grpSelectAngle;
		private Button btnRotRight45;
		private Button btnRotRight30;
		private Button btnRotLeft45;
		private Button btnRotRight90;
		private Button btnRotLeft30;
		private Button btnRotLeft90;
		private Button btnOk;
		private NumericEditor numAngle;
		private TrackBar trackZoom;
		private GroupBox grpAdjustView;
		private Label label1;
		private Label lblMoveView;
		private RadioButton optSelectPlane;
		private RadioButton optRotateView;
		private TrackBar trackMove;
		private Panel panel1;
		private Label lblDistance;
		private NumericEditor numDistance;
		#endregion Private Members

		/// <summary>
		/// Initializes a new instance of the ToolRotate3DViewOptionControl class.
		/// </summary>
		public ToolRotate3DViewOptionControl()
			: this(null, null, new Vector3())
		{
		}

		/// <summary>
		/// Initializes a new instance of the ToolRotate3DViewOptionControl class.
		/// </summary>
		/// <param name="tool">the parameter tool.</param>
		/// <param name="viewMap3D">the parameter viewMap3D.</param>
		/// <param name="center">the parameter center.</param>
		internal ToolRotate3DViewOptionControl(ToolRotateView tool, ViewMap3D viewMap3D, Vector3 center)
			: base(tool)
		{
			InitializeComponent();

			this.viewMap = viewMap3D;
			// This overrides the designer maximum of 100. At 200 the formula in OnZoomChange would
			// give a factor of 2, but scale starts at 1 and no zoom is applied until the slider is
			// scrolled.
			trackZoom.Maximum = 400;
			trackZoom.Value = 200;

			trackMove.Maximum = 300;
			trackMove.Value = 150;
			this.lastMoveValue = trackMove.Value;

			scale = 1.0;
			this.center = center;
		}

		/// <summary>
		/// the method OnAngleButtonClick.
		/// </summary>
		/// <param name="sender">the parameter sender.</param>
		/// <param name="e">the parameter e.</param>
		private void OnAngleButtonClick(object sender, EventArgs e)
		{
			// numAngle holds radians, so its value is turned into degrees to match the preset
			// cases and converted back for Rotate; the left buttons give positive angles.
			double angle;
			if (sender == btnRotLeft30)
				angle = 30;
			else if (sender == btnRotLeft45)
				angle = 45;
			else if (sender == btnRotLeft90)
				angle = 90;
			else if (sender == btnRotRight30)
				angle = -30;
			else if (sender == btnRotRight45)
				angle = -45;
			else if (sender == btnRotRight90)
				angle = -90;
			else
				angle = Util.RadiansToDegrees(this.numAngle.Value);

			this.viewMap.Camera.Position.Rotate(this.center, Vector3.unitZ, Util.DegreesToRadians(angle));

			this.viewMap.UpdateView(ViewUpdateReason.RedrawAllObjects, this.viewMap);
		}

		/// <summary>
		/// the method OnRadioOption.
		/// </summary>
		/// <param name="sender">the parameter sender.</param>
		/// <param name="e">the parameter e.</param>
		private void OnRadioOption(object sender, EventArgs e)
		{
			// Only the button that became checked handles the change.
			if (!((RadioButton)sender).Checked)
				return;

			if (sender == optSelectPlane && optSelectPlane.Checked)
			{
				numDistance.Enabled = false;
			}

			panel1.Enabled = optRotateView.Checked;
			// Choosing a plane runs ToolChoosePlane on top of this tool. Leaving that mode pops it
			// with Abort, but only if it is still the top tool.
			if (optSelectPlane.Checked)
			{
				Tool choosePlaneTool = new ToolChoosePlane(viewMap.ViewMan.ViewManDoc, viewMap.ActiveFoil, "");

				viewMap.ViewMan.ViewManDoc.ToolStack.Push(choosePlaneTool, true);
			}
			else if (viewMap.ViewMan.ViewManDoc.ToolStack.Peek() is ToolChoosePlane)
				viewMap.ViewMan.ViewManDoc.ToolStack.Pop(Tool.Result.Abort);
		}

		/// <summary>
		/// the method OnZoomChange.
		/// </summary>
		/// <param name="sender">the parameter sender.</param>
		/// <param name="e">the parameter e.</param>
		private void OnZoomChange(object sender, EventArgs e)
		{
			// A value of 0 would give a scale of 0 and then a division by zero on the next change,
			// so it is skipped.
			if (trackZoom.Value == 0)
				return;

			// The old factor is undone first, so the zoom stays absolute. Moving from 200 (scale
			// 2) to 300 zooms by 1/2, then by 3.
			viewMap.ZoomFactor(1 / scale, false);
			scale = 1 + (trackZoom.Value - 100) / 100.0;
			viewMap.ZoomFactor(scale, true);

			(ParentTool as ToolRotateView)?.SetDistance(viewMap, false);
		}

		/// <summary>
		/// the method OnMoveHorizontalChange.
		/// </summary>
		/// <param name="sender">the parameter sender.</param>
		/// <param name="e">the parameter e.</param>
		private void OnMoveHorizontalChange(object sender, EventArgs e)
		{
			int dif = trackMove.Value - this.lastMoveValue;
			this.lastMoveValue = trackMove.Value;

			// The sideways vector Direction × Up is scaled by half the slider change, so a scroll
			// from 150 to 154 scales it by 2. Both position and target move by it, so the view
			// direction is kept.
			double distance = dif * 0.5;
			Vector3 normal = this.viewMap.Camera.Direction.CrossProduct(this.viewMap.Camera.Up);
			normal.Scale(distance, distance, distance);

			this.viewMap.Camera.Position = this.viewMap.Camera.Position - normal;
			this.viewMap.Camera.Target = this.viewMap.Camera.Target - normal;

			this.viewMap.Renderer.Render(this.viewMap.SceneGraph, this.viewMap.Camera);
		}

		/// <summary>
		/// the method pickFile_BrowseClick.
		/// </summary>
		/// <param name="sender">the parameter sender.</param>
		/// <param name="e">the parameter e.</param>
		private void pickFile_BrowseClick(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// the method OnDistanceChanged.
		/// </summary>
		/// <param name="sender">the parameter sender.</param>
		/// <param name="e">the parameter e.</param>
		private void OnDistanceChanged(object sender, EventArgs e)
		{
			// Skips changes made by SetDistance, which would otherwise move the camera again to
			// the distance the tool just measured.
			if (this.isTextChanging)
				return;

			ToolRotateView tool = this.ParentTool as ToolRotateView;
			if (tool != null)
			{
				tool.MoveCamToStandardPos(this.numDistance.Value);
				this.viewMap.ViewForm.Invalidate();
			}
		}
		#region Internal
		/// <summary>
		/// the method SetGroupEnabled.
		/// </summary>
		internal void SetGroupEnabled()
		{
			// Called by ToolRotateView once a plane has been received. It re-enables the angle
			// group and the distance editor that plane selection disabled.
			grpSelectAngle.Enabled = true;
			this.numDistance.Enabled = true;
		}

		/// <summary>
		/// the method SetDistance.
		/// </summary>
		/// <param name="distance">the parameter distance.</param>
		/// <param name="InitOptionsControl">the parameter InitOptionsControl.</param>
		internal void SetDistance(double distance, bool InitOptionsControl)
		{
			// Guards OnDistanceChanged, which numDistance's ValueChanged event calls while the
			// value is set below.
			this.isTextChanging = true;
			this.numDistance.Value = distance;

			if (InitOptionsControl)
			{
				// Puts both sliders back to 150, without changing scale.
				trackZoom.Value = 150;
				trackMove.Value = 150;
				this.lastMoveValue = trackMove.Value;
			}
			this.isTextChanging = false;
		}
		#endregion Internal

		#region Protected
		/// <summary>
		/// the method Dispose.
		/// </summary>
		/// <param name="disposing">the parameter disposing.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion Protected

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolRotate3DViewOptionControl));
			this.grpAdjustView = new GroupBox();
			this.trackMove = new TrackBar();
			this.label1 = new Label();
			this.lblMoveView = new Label();
			this.trackZoom = new TrackBar();
			this.grpSelectAngle = new GroupBox();
			this.lblDistance = new Label();
			this.numDistance = new NumericEditor();
			this.panel1 = new Panel();
			this.numAngle = new NumericEditor();
			this.btnOk = new Button();
			this.btnRotRight45 = new Button();
			this.btnRotLeft90 = new Button();
			this.btnRotRight30 = new Button();
			this.btnRotLeft30 = new Button();
			this.btnRotLeft45 = new Button();
			this.btnRotRight90 = new Button();
			this.optSelectPlane = new RadioButton();
			this.optRotateView = new RadioButton();
			this.grpAdjustView.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackMove)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackZoom)).BeginInit();
			this.grpSelectAngle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numDistance)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numAngle)).BeginInit();
			this.SuspendLayout();
			// 
			// grpAdjustView
			// 
			this.grpAdjustView.Controls.Add(this.trackMove);
			this.grpAdjustView.Controls.Add(this.label1);
			this.grpAdjustView.Controls.Add(this.lblMoveView);
			this.grpAdjustView.Controls.Add(this.trackZoom);
			resources.ApplyResources(this.grpAdjustView, "grpAdjustView");
			this.grpAdjustView.Name = "grpAdjustView";
			this.grpAdjustView.TabStop = false;
			// 
			// trackMove
			// 
			this.trackMove.AccessibleRole = AccessibleRole.MenuBar;
			resources.ApplyResources(this.trackMove, "trackMove");
			this.trackMove.Maximum = 100;
			this.trackMove.Name = "trackMove";
			this.trackMove.TickStyle = TickStyle.None;
			this.trackMove.Scroll += new EventHandler(this.OnMoveHorizontalChange);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// lblMoveView
			// 
			resources.ApplyResources(this.lblMoveView, "lblMoveView");
			this.lblMoveView.Name = "lblMoveView";
			// 
			// trackZoom
			// 
			this.trackZoom.AccessibleRole = AccessibleRole.MenuBar;
			resources.ApplyResources(this.trackZoom, "trackZoom");
			this.trackZoom.Maximum = 100;
			this.trackZoom.Name = "trackZoom";
			this.trackZoom.TickStyle = TickStyle.None;
			this.trackZoom.Scroll += new EventHandler(this.OnZoomChange);
			// 
			// grpSelectAngle
			// 
			this.grpSelectAngle.Controls.Add(this.lblDistance);
			this.grpSelectAngle.Controls.Add(this.numDistance);
			this.grpSelectAngle.Controls.Add(this.panel1);
			this.grpSelectAngle.Controls.Add(this.optSelectPlane);
			this.grpSelectAngle.Controls.Add(this.optRotateView);
			resources.ApplyResources(this.grpSelectAngle, "grpSelectAngle");
			this.grpSelectAngle.Name = "grpSelectAngle";
			this.grpSelectAngle.TabStop = false;
			// 
			// lblDistance
			// 
			resources.ApplyResources(this.lblDistance, "lblDistance");
			this.lblDistance.Name = "lblDistance";
			// 
			// numDistance
			// 
			this.numDistance.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numDistance, "numDistance");
			this.numDistance.MaxValue = 10000000;
			this.numDistance.Name = "numDistance";
			this.numDistance.RoundValue = false;
			this.numDistance.Value = 0;
			this.numDistance.ValueType = NumericValueType.Length;
			this.numDistance.ValueChanged += new EventHandler(this.OnDistanceChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.numAngle);
			this.panel1.Controls.Add(this.btnOk);
			this.panel1.Controls.Add(this.btnRotRight45);
			this.panel1.Controls.Add(this.btnRotLeft90);
			this.panel1.Controls.Add(this.btnRotRight30);
			this.panel1.Controls.Add(this.btnRotLeft30);
			this.panel1.Controls.Add(this.btnRotLeft45);
			this.panel1.Controls.Add(this.btnRotRight90);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// numAngle
			// 
			this.numAngle.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numAngle, "numAngle");
			this.numAngle.MaxValue = 6.283185307179586;
			this.numAngle.MinValue = -6.283185307179586;
			this.numAngle.Name = "numAngle";
			this.numAngle.RoundValue = false;
			this.numAngle.Value = 1.5707963267949;
			this.numAngle.ValueType = NumericValueType.Angle;
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.Click += new EventHandler(this.OnAngleButtonClick);
			// 
			// btnRotRight45
			// 
			resources.ApplyResources(this.btnRotRight45, "btnRotRight45");
			this.btnRotRight45.Name = "btnRotRight45";
			this.btnRotRight45.UseVisualStyleBackColor = true;
			this.btnRotRight45.Click += new EventHandler(this.OnAngleButtonClick);
			// 
			// btnRotLeft90
			// 
			resources.ApplyResources(this.btnRotLeft90, "btnRotLeft90");
			this.btnRotLeft90.Name = "btnRotLeft90";
			this.btnRotLeft90.UseVisualStyleBackColor = true;
			this.btnRotLeft90.Click += new EventHandler(this.OnAngleButtonClick);
			// 
			// btnRotRight30
			// 
			resources.ApplyResources(this.btnRotRight30, "btnRotRight30");
			this.btnRotRight30.Name = "btnRotRight30";
			this.btnRotRight30.UseVisualStyleBackColor = true;
			this.btnRotRight30.Click += new EventHandler(this.OnAngleButtonClick);
			// 
			// btnRotLeft30
			// 
			resources.ApplyResources(this.btnRotLeft30, "btnRotLeft30");
			this.btnRotLeft30.Name = "btnRotLeft30";
			this.btnRotLeft30.UseVisualStyleBackColor = true;
			this.btnRotLeft30.Click += new EventHandler(this.OnAngleButtonClick);
			// 
			// btnRotLeft45
			// 
			resources.ApplyResources(this.btnRotLeft45, "btnRotLeft45");
			this.btnRotLeft45.Name = "btnRotLeft45";
			this.btnRotLeft45.UseVisualStyleBackColor = true;
			this.btnRotLeft45.Click += new EventHandler(this.OnAngleButtonClick);
			// 
			// btnRotRight90
			// 
			resources.ApplyResources(this.btnRotRight90, "btnRotRight90");
			this.btnRotRight90.Name = "btnRotRight90";
			this.btnRotRight90.UseVisualStyleBackColor = true;
			this.btnRotRight90.Click += new EventHandler(this.OnAngleButtonClick);
			// 
			// optSelectPlane
			// 
			resources.ApplyResources(this.optSelectPlane, "optSelectPlane");
			this.optSelectPlane.Name = "optSelectPlane";
			this.optSelectPlane.UseVisualStyleBackColor = true;
			this.optSelectPlane.CheckedChanged += new EventHandler(this.OnRadioOption);
			this.optSelectPlane.ClientSizeChanged += new EventHandler(this.pickFile_BrowseClick);
			// 
			// optRotateView
			// 
			resources.ApplyResources(this.optRotateView, "optRotateView");
			this.optRotateView.Checked = true;
			this.optRotateView.Name = "optRotateView";
			this.optRotateView.TabStop = true;
			this.optRotateView.UseVisualStyleBackColor = true;
			this.optRotateView.CheckedChanged += new EventHandler(this.OnRadioOption);
			// 
			// ToolRotate3DViewOptionControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.grpAdjustView);
			this.Controls.Add(this.grpSelectAngle);
			this.Name = "ToolRotate3DViewOptionControl";
			this.grpAdjustView.ResumeLayout(false);
			this.grpAdjustView.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackMove)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackZoom)).EndInit();
			this.grpSelectAngle.ResumeLayout(false);
			this.grpSelectAngle.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numDistance)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numAngle)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code
	}
}
