/*
 * Options panel for the rotation tools, holding a numeric angle editor limited to ±2π radians plus
 * an OK button and six preset buttons. Editor changes are pushed to the parent tool's CurrentAngle
 * when the parent implements IRotationTool, and the tools write back through CurrentAngle here. OK
 * and every preset call Finish(false) on the parent, so the tool applies its stored angle.
 */
using Cad.CyCore.Collections;
using Cad.CyGUI;
using Cad.CyGUI.Controls;
using Cad.CyMath;
using System;
using System.ComponentModel;

using System.Windows.Forms;


namespace Cad.CyCore.Tools
{
	public class ToolRotateOptionsControl : ToolOptionsControl
	{
		#region Windows Form Controls (8)

		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnRotLeft90;
		private System.Windows.Forms.Button btnRotLeft30;
		private System.Windows.Forms.Button btnRotRight90;
		private System.Windows.Forms.Button btnRotLeft45;
		private System.Windows.Forms.Button btnRotRight30;
		private System.Windows.Forms.Button btnRotRight45;
		private NumericEditor numAngle;

		#endregion Windows Form Controls

		#region Constructors (2)

		/// <summary>
		/// Creates the panel without a parent tool; every handler then does nothing.
		/// </summary>
		public ToolRotateOptionsControl()
			: this(null)
		{
		}

		public ToolRotateOptionsControl(Tool parentTool)
			: base(parentTool)
		{
			InitializeComponent();
		}
		#endregion Constructors

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(ToolRotateOptionsControl));
			numAngle = new CyGUI.Controls.NumericEditor();
			btnOk = new System.Windows.Forms.Button();
			btnRotLeft90 = new System.Windows.Forms.Button();
			btnRotLeft30 = new System.Windows.Forms.Button();
			btnRotRight90 = new System.Windows.Forms.Button();
			btnRotLeft45 = new System.Windows.Forms.Button();
			btnRotRight30 = new System.Windows.Forms.Button();
			btnRotRight45 = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(numAngle)).BeginInit();
			SuspendLayout();
			//
			// numAngle
			//
			numAngle.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(numAngle, "numAngle");
			numAngle.MaxValue = 6.283185307179586;
			numAngle.MinValue = -6.283185307179586;
			numAngle.Name = "numAngle";
			numAngle.RoundValue = false;
			numAngle.Value = 0d;
			numAngle.ValueType = CyGUI.Controls.NumericValueType.Angle;
			numAngle.ValueChanging += new System.EventHandler(numAngle_ValueChanging);
			numAngle.ValueChanged += new System.EventHandler(numAngle_ValueChanged);
			//
			// btnOk
			//
			resources.ApplyResources(btnOk, "btnOk");
			btnOk.Name = "btnOk";
			btnOk.Click += new EventHandler(btnOk_Click);
			//
			// btnRotLeft90
			//
			resources.ApplyResources(btnRotLeft90, "btnRotLeft90");
			btnRotLeft90.Name = "btnRotLeft90";
			btnRotLeft90.UseVisualStyleBackColor = true;
			btnRotLeft90.Click += new EventHandler(btnRotLeft90_Click);
            //
            // btnRotLeft30
            //
            resources.ApplyResources(btnRotLeft30, "btnRotLeft30");
			btnRotLeft30.Name = "btnRotLeft30";
			btnRotLeft30.UseVisualStyleBackColor = true;
			btnRotLeft30.Click += new EventHandler(btnRotLeft30_Click);
            //
            // btnRotRight90
            //
            resources.ApplyResources(btnRotRight90, "btnRotRight90");
			btnRotRight90.Name = "btnRotRight90";
			btnRotRight90.UseVisualStyleBackColor = true;
			btnRotRight90.Click += new EventHandler(btnRotRight90_Click);
            //
            // btnRotLeft45
            //
            resources.ApplyResources(btnRotLeft45, "btnRotLeft45");
			btnRotLeft45.Name = "btnRotLeft45";
			btnRotLeft45.UseVisualStyleBackColor = true;
			btnRotLeft45.Click += new EventHandler(btnRotLeft45_Click);
            //
            // btnRotRight30
            //
            resources.ApplyResources(btnRotRight30, "btnRotRight30");
			btnRotRight30.Name = "btnRotRight30";
			btnRotRight30.UseVisualStyleBackColor = true;
			btnRotRight30.Click += new EventHandler(btnRotRight30_Click);
            //
            // btnRotRight45
            //
            resources.ApplyResources(btnRotRight45, "btnRotRight45");
			btnRotRight45.Name = "btnRotRight45";
			btnRotRight45.UseVisualStyleBackColor = true;
			btnRotRight45.Click += new EventHandler(btnRotRight45_Click);
            //
            // ToolRotateOptionsControl
            //
            Controls.Add(btnRotRight45);
			Controls.Add(btnRotRight30);
			Controls.Add(btnRotLeft45);
			Controls.Add(btnRotRight90);
			Controls.Add(btnRotLeft30);
			Controls.Add(btnRotLeft90);
			Controls.Add(btnOk);
			Controls.Add(numAngle);
			Name = "ToolRotateOptionsControl";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(numAngle)).EndInit();
			ResumeLayout(false);
		}
		#endregion Windows Form Designer generated code
		#region Properties (1)

		/// <summary>
		/// The tools set this on mouse moves to mirror the live angle in the editor.
		/// </summary>
		public double CurrentAngle
		{
			set
			{
				numAngle.Value = value;
			}
		}

		#endregion Properties

		#region Methods (9)

		// Private Methods (9) 

		private IRotationTool ParentRotationTool
		{
			// Null when there is no parent or the parent is not an IRotationTool.
			get
			{
				return ParentTool as IRotationTool;
			}
		}

		/// <summary>
		/// Both editor events forward the editor's current value to the tool.
		/// </summary>
		private void numAngle_ValueChanging(object sender, EventArgs e)
		{
			if (ParentRotationTool != null)
				ParentRotationTool.CurrentAngle = numAngle.Value;
		}

		private void numAngle_ValueChanged(object sender, EventArgs e)
		{
			if (ParentRotationTool != null)
				ParentRotationTool.CurrentAngle = numAngle.Value;
		}

		/// <summary>
		/// Passing false means not aborted, so the tool applies its angle if its base Finish
		/// reports Done.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			if (ParentTool != null)
				ParentTool.Finish(false);
		}

		private void btnRotLeft90_Click(object sender, EventArgs e)
		{
			// Left is positive and right is negative, in radians; PIhalf / 3 is 30°.
			numAngle.Value = Util.PIhalf;
			// The value is forwarded explicitly before finishing so that Finish applies this
			// preset angle.
			numAngle_ValueChanged(this, EventArgs.Empty);
            //rotate drawing directly
            btnOk_Click(this, EventArgs.Empty);
        }

		private void btnRotLeft45_Click(object sender, EventArgs e)
		{
			numAngle.Value = (Util.PI / 4);
			numAngle_ValueChanged(this, EventArgs.Empty);
            //rotate drawing directly
            btnOk_Click(this, EventArgs.Empty);
        }

		private void btnRotLeft30_Click(object sender, EventArgs e)
		{
			numAngle.Value = Util.PIhalf / 3.0;
			numAngle_ValueChanged(this, EventArgs.Empty);
            //rotate drawing directly
            btnOk_Click(this, EventArgs.Empty);
        }

        private void btnRotRight30_Click(object sender, EventArgs e)
		{
			// −PIhalf / 3 is −π/6, about −0.5236 rad.
			numAngle.Value = -Util.PIhalf / 3.0;
			numAngle_ValueChanged(this, EventArgs.Empty);
            //rotate drawing directly
            btnOk_Click(this, EventArgs.Empty);
        }

		private void btnRotRight45_Click(object sender, EventArgs e)
		{
			numAngle.Value = -(Util.PI / 4);
			numAngle_ValueChanged(this, EventArgs.Empty);
            //rotate drawing directly
            btnOk_Click(this, EventArgs.Empty);
        }

		private void btnRotRight90_Click(object sender, EventArgs e)
		{
			numAngle.Value = -Util.PIhalf;
			numAngle_ValueChanged(this, EventArgs.Empty);
            //rotate drawing directly
            btnOk_Click(this, EventArgs.Empty);
        }
        #endregion Methods


    }
}
