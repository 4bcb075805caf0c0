/*
 * Lets the user enter an X/Y translation for a NestToolPointRelativeTo, sending each edit to the
 * tool through SetCurrentPoint and redrawing its cursor. InitDialog loads the tool's current
 * translation and derives a factor from the reference plane matrix. That factor links numY to
 * numYg, which shows Y as projected by the plane; an edit in either one updates the other.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyGUI.Controls;

namespace Cad.CyCore.Tools.Relative
{
	public class DlgTranslationsXY : CyDialog
	{
		protected NestToolPointRelativeTo theTool;
		bool addSizes = false;
		/// <summary>
		/// Scale from numY to numYg; it stays 1.0 until InitDialog sets it, and 0 turns off the
		/// conversion.
		/// </summary>
		double angleFactor = 1.0;
		protected Vector2 deltaSAV = new Vector2();
		System.ComponentModel.IContainer components = null;
		private Cad.CyGUI.Controls.NumericEditor numX;
		private Cad.CyGUI.Controls.NumericEditor numY;
		private System.Windows.Forms.Label lbX;
		private System.Windows.Forms.Label lbY;
		private System.Windows.Forms.Button btToggleRefPoint;
		private System.Windows.Forms.Label lbYg;
		private Cad.CyGUI.Controls.NumericEditor numYg;
		private System.Windows.Forms.Label label2;

		public DlgTranslationsXY()
		{

			InitializeComponent();
		}
		public DlgTranslationsXY(NestToolPointRelativeTo theTool, bool allowToggle = true)
		{

			InitializeComponent();
			btToggleRefPoint.Visible = allowToggle; // Can be set to false, if the owing tool does not require the 
													// possibility to toggle between different input modes
			this.theTool = theTool;
		}

		public double DeltaX
		{
			// A value within 0.0001 of the loaded one returns the loaded delta; for example,
			// loaded 5.00002 with the editor at 5.0 returns 5.00002.
			get { return (Math.Abs(numX.Value - deltaSAV.x) > 0.0001) ? numX.Value : deltaSAV.x; }
			set { numX.Value = value; }
		}
		public double DeltaY
		{
			get { return (Math.Abs(numY.Value - deltaSAV.y) > 0.0001) ? numY.Value : deltaSAV.y; }
			set { numY.Value = value; }
		}

		private void CyDialogTranslationsXY_InitDialog(object sender, CyInitDialogEventArgs e)
		{
			try
			{
				// This is the entry point of the dialog, where controls and variables, can be initialized
				Vector2 dt = theTool.GetRelativeTranslation(); // Can return null if no reference selected yet

				if (dt != null)
				{
					numX.Value = dt.x;
					numY.Value = dt.y;
					deltaSAV.CopyValuesFrom(dt);
					// Consider the rotation in the reference plane
					Vector3 v = new Vector3(dt.x, dt.y, 0);
					// Transform
					v = theTool.ReferencePlaneMatrix.MultNormalNotNormalize(v);
					// get this vector in reference plane y coordinates which are the result to multiply
					// with the angle factor
					Vector3 refVector = theTool.ReferencePlaneMatrix.MultNormalNotNormalize(
						new Vector3(0.0, 1.0, 0.0));
					// Length of the plane's Y axis projected onto XY; for example, (0, 0.5, 0.866)
					// gives 0.5, so Y = 10 shows as 5.
					double g = Math.Sqrt(refVector.x * refVector.x + refVector.y * refVector.y);
					if (g > 1e-05)
					{
						angleFactor = g;
						numYg.Value = dt.y * angleFactor;
					}
					else
					{
						// The projected axis is degenerate here, so a factor of 0 makes
						// numYg_ValueChanged skip and numY_ValueChanged set numYg to 0.
						numYg.Enabled = false;
						lbYg.Enabled = false;
						angleFactor = 0;
						numYg.Value = 0;
					}
				}
			} catch (Exception exception)
			{
				Debug.WriteLine(exception.StackTrace);
				return;
			}
		}
		/// <summary>
		/// Handles changes to both numX and numY.
		/// </summary>
		private void numY_ValueChanged(object sender, EventArgs e)
		{

			if (theTool != null) {
				// PointRelative only ever has one single refPointSel, which SetCurrentPoint will always reference
				if (theTool.SetCurrentPoint(numX.Value, numY.Value)) theTool.ShowCursorInAllViews ();
				this.numYg.Value = this.numY.Value * this.angleFactor;
			}
		}
		private void numYg_ValueChanged(object sender, EventArgs e) {
			if (Math.Abs(this.angleFactor) > 1e-05) {
				// Inverse of the scaling in numY_ValueChanged; with a factor of 0.5, typing 5 sets
				// numY to 10, and the 1e-05 check ends the round trip.
				double refY = numYg.Value / this.angleFactor;
				if (Math.Abs(refY - numY.Value) > 1e-05) {
					numY.Value = refY;
					if (theTool.SetCurrentPoint(numX.Value, numY.Value)) theTool.ShowCursorInAllViews ();
				}
			}
		}
		private void btToggleRefPoint_Click(object sender, EventArgs e) {
			try {
				if (theTool != null) {
					theTool.ToggleInputMode();
					theTool.ShowCursorInAllViews ();
				}
			} catch (Exception exc) {
				Debug.WriteLine (exc);
			}
		}

		private void DlgTranslationsXY_Enter(object sender, EventArgs e) {
			// This flag limits the cursor refresh to the first Enter.
			if (addSizes == false) {
				addSizes = true;
				theTool.ShowCursorInAllViews ();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgTranslationsXY));
			this.numX = new Cad.CyGUI.Controls.NumericEditor();
			this.lbX = new System.Windows.Forms.Label();
			this.lbY = new System.Windows.Forms.Label();
			this.numY = new Cad.CyGUI.Controls.NumericEditor();
			this.btToggleRefPoint = new System.Windows.Forms.Button();
			this.lbYg = new System.Windows.Forms.Label();
			this.numYg = new Cad.CyGUI.Controls.NumericEditor();
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numYg)).BeginInit();
			this.SuspendLayout();
			// 
			// numX
			// 
			this.numX.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numX, "numX");
			this.numX.MaxValue = 10000D;
			this.numX.MinValue = -10000D;
			this.numX.Name = "numX";
			this.numX.ValueType = Cad.CyGUI.Controls.NumericValueType.Double;
			this.numX.ValueChanged += new System.EventHandler(this.numY_ValueChanged);
			this.numX.Enter += new System.EventHandler(this.DlgTranslationsXY_Enter);
			// 
			// lbX
			// 
			resources.ApplyResources(this.lbX, "lbX");
			this.lbX.Name = "lbX";
			// 
			// lbY
			// 
			resources.ApplyResources(this.lbY, "lbY");
			this.lbY.Name = "lbY";
			// 
			// numY
			// 
			this.numY.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numY, "numY");
			this.numY.MaxValue = 10000D;
			this.numY.MinValue = -10000D;
			this.numY.Name = "numY";
			this.numY.ValueType = Cad.CyGUI.Controls.NumericValueType.Double;
			this.numY.ValueChanged += new System.EventHandler(this.numY_ValueChanged);
			this.numY.Enter += new System.EventHandler(this.DlgTranslationsXY_Enter);
			// 
			// btToggleRefPoint
			// 
			resources.ApplyResources(this.btToggleRefPoint, "btToggleRefPoint");
			this.btToggleRefPoint.Name = "btToggleRefPoint";
			this.btToggleRefPoint.UseVisualStyleBackColor = true;
			this.btToggleRefPoint.Click += new System.EventHandler(this.btToggleRefPoint_Click);
			// 
			// lbYg
			// 
			resources.ApplyResources(this.lbYg, "lbYg");
			this.lbYg.Name = "lbYg";
			// 
			// numYg
			// 
			this.numYg.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numYg, "numYg");
			this.numYg.MaxValue = 10000D;
			this.numYg.MinValue = -10000D;
			this.numYg.Name = "numYg";
			this.numYg.ValueType = Cad.CyGUI.Controls.NumericValueType.Double;
			this.numYg.ValueChanged += new System.EventHandler(this.numYg_ValueChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// DlgTranslationsXY
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lbYg);
			this.Controls.Add(this.numYg);
			this.Controls.Add(this.btToggleRefPoint);
			this.Controls.Add(this.lbY);
			this.Controls.Add(this.numY);
			this.Controls.Add(this.lbX);
			this.Controls.Add(this.numX);
			this.Name = "DlgTranslationsXY";
			this.InitDialog += new CyInitDialogEventHandler(this.CyDialogTranslationsXY_InitDialog);
			this.Enter += new System.EventHandler(this.DlgTranslationsXY_Enter);
			this.Controls.SetChildIndex(this.numX, 0);
			this.Controls.SetChildIndex(this.lbX, 0);
			this.Controls.SetChildIndex(this.numY, 0);
			this.Controls.SetChildIndex(this.lbY, 0);
			this.Controls.SetChildIndex(this.btToggleRefPoint, 0);
			this.Controls.SetChildIndex(this.numYg, 0);
			this.Controls.SetChildIndex(this.lbYg, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			((System.ComponentModel.ISupportInitialize)(this.numX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numYg)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
