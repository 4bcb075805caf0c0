/*
 * Provides the options panel of a place tool and forwards its edits to the bound ToolPlaceObject:
 * rotation angle and angle step, drop mode and floor height. The constructor loads the tool's
 * current values into the controls. The editor events then write each change back to the tool. The
 * _fromCode flag is raised whenever code, not the user, sets the drop-mode or floor-height
 * controls, so their handlers skip the write-back. btnDefault stores the current angle and angle
 * step in the tool's configuration category and persists them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cad.CyCore.Tools;

using Cad.CyGUI.Controls;
using Cad.CyVisu.Public;


namespace Cad.CyCore.Tools
{
	/// <summary>
	/// User control for settings of the place tool.
	/// Use this class in your derived tool options control to get all features
	/// of ordinary place options.
	/// </summary>
	public class ToolPlaceOptionsControl : ToolOptionsControl
	{
		#region Fields (13)

		private NumericEditor numAngle;
		private NumericEditor numAngleStep;
		private Label lblAngle;
		private Label lblAngleStep;
		private Button btnDefault;
		private ToolTip ToolTips;
		private IContainer components;
		private Label lblHintText;
		private GroupBox grpPosition;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optObjectLocation;
		private NumericEditor numHeightFloor;
		private Label lblHint;
		/// <summary>
		/// True while code sets control values; the drop-mode and floor-height handlers return
		/// early while it is set.
		/// </summary>
		private bool _fromCode;

		#endregion Fields

		#region Constructors (1)

		/// <summary>
		/// Initializes a new instance of the <i>ToolPlaceOptionsControl</i> class.
		/// </summary>
		public ToolPlaceOptionsControl()
			: this(null)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <i>ToolPlaceOptionsControl</i> class, 
		/// bound to a tool.
		/// </summary>
		/// <param name="parentTool">The tool this control is bound to.</param>
		public ToolPlaceOptionsControl(ToolPlaceObject parentTool)
			: base(parentTool, true)
		{
			InitializeComponent();

			// Raised before loading the tool's values, so the drop-mode and floor-height handlers
			// do not echo them back to the tool.
			_fromCode = true;
			if (this.parentPlaceTool != null)
			{
				this.numAngle.Value = this.parentPlaceTool.Angle;
				this.numAngleStep.Value = this.parentPlaceTool.AngleStep;
				// The drop mode is shown as an option index, so the order of the option items must
				// match the DropMode values.
				this.optObjectLocation.CheckedIndex = (int)this.parentPlaceTool.CurrentDropMode;
				this.numHeightFloor.Value = this.parentPlaceTool.CurrentHeightFloor;
			}
			_fromCode = false;
		}

		#endregion Constructors

		#region Properties (4)

		/// <summary>
		/// Gets or sets the current tool angle which can be set by the user.
		/// </summary>
		public double CurrentAngle
		{
			// Unlike CurrentHeightFloor, this is not guarded by _fromCode; any change event
			// numAngle raises reaches the angle handlers, which write the value back to the tool.
			set
			{
				numAngle.Value = value;
			}
		}
		/// <summary>
		/// Gets or sets the current tool angle step which can be set by the user.
		/// </summary>
		public double CurrentAngleStep
		{
			set
			{
				numAngleStep.Value = value;
			}
		}
		/// <summary>
		/// Sets the current floor plane height.
		/// </summary>
		public double CurrentHeightFloor
		{
			set
			{
				// Guarded so that the floor-height handlers do not write the same value straight
				// back to the tool.
				_fromCode = true;
				this.numHeightFloor.Value = value;
				_fromCode = false;
			}
		}

		private ToolPlaceObject parentPlaceTool
		{
			get
			{
				// Null when the control has no parent tool or the tool is not a ToolPlaceObject.
				return this.ParentTool as ToolPlaceObject;
			}
		}

		#endregion Properties

		#region Methods (10)

		// Private Methods (10) 

		private void numAngle_ValueChanging(object sender, EventArgs e)
		{
			// Both the changing and the changed events forward to the tool, so it follows the
			// value during editing and after it is committed.
			PlaceObject_AngleValueChangingHandler(true, numAngle.Value);
		}

		private void numAngle_ValueChanged(object sender, EventArgs e)
		{
			PlaceObject_AngleValueChangingHandler(true, numAngle.Value);
		}

		private void numAngleStep_ValueChanging(object sender, EventArgs e)
		{
			PlaceObject_AngleValueChangingHandler(false, numAngleStep.Value);
		}

		private void numAngleStep_ValueChanged(object sender, EventArgs e)
		{
			PlaceObject_AngleValueChangingHandler(false, numAngleStep.Value);
		}

		private void btnDefault_Click(object sender, EventArgs e)
		{
			// Saves the current angle and angle step as configuration values for this tool's
			// category, then persists them; options the category does not return are skipped.
			ToolPlaceObject placeTool = this.parentPlaceTool;
			if (placeTool != null)
			{
				string categoryName = Cad.CyUtil.GlobalConfig.GetCategoryName(Cad.CyUtil.Configuration.CyConfigCategoryType.Tool, placeTool);
				Cad.CyUtil.Configuration.CyConfigCategory cat = Cad.CyUtil.GlobalConfig.Categories[categoryName, true];
				if (cat != null)
				{
					Cad.CyUtil.Configuration.CyConfigOption opt = cat.Options["Angle", true];
					if (opt != null)
					{
						opt.Value = numAngle.Value;
					}
					opt = cat.Options["AngleStep", true];
					if (opt != null)
					{
						opt.Value = numAngleStep.Value;
					}
					cat.Configuration.PersistChanges();
				}
			}
		}

		/// <summary>
		/// Handles changing of location settings.
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void optObjectLocation_ValueChanged(object sender, EventArgs e)
		{
			if (this._fromCode)
				return;
			// The checked index is cast back to DropMode, the inverse of the constructor's
			// mapping.
			this.parentPlaceTool.CurrentDropMode = 
				(DropMode)this.optObjectLocation.CheckedIndex;
			// Reads the floor height back from the tool after the mode change; CurrentHeightFloor
			// sets _fromCode, so this does not loop.
			this.CurrentHeightFloor = this.parentPlaceTool.CurrentHeightFloor;
			// The floor height can only be edited when option index 1 is selected.
			this.numHeightFloor.Enabled = this.optObjectLocation.CheckedIndex == 1;
		}
		/// <summary>
		/// Handles changing of tool floor height while the user is editing the value.
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void numHeightFloor_ValueChanging(object sender, EventArgs e)
		{
			if (this._fromCode)
				return;
			// Updates the tool on every intermediate value while the user is still editing.
			this.parentPlaceTool.CurrentHeightFloor = this.numHeightFloor.Value;
		}
		/// <summary>
		/// Handles changing of tool floor height after the user finished editing the value.
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void numHeightFloor_ValueChanged(object sender, EventArgs e)
		{
			if (this._fromCode)
				return;
			this.parentPlaceTool.CurrentHeightFloor = this.numHeightFloor.Value;
		}

		/// <summary>
		/// Handles changing of angle and angle step setting.
		/// </summary>
		/// <param name="angleChanged">
		/// Indicates which of the settings was changed (angle = true, angle step = false).
		/// </param>
		/// <param name="value">The new value of the changed property.</param>
		private void PlaceObject_AngleValueChangingHandler(
			bool angleChanged, double value)
		{
			ToolPlaceObject placeTool = this.parentPlaceTool;

			// Without a bound place tool, angle edits only change the control.
			if (placeTool != null)
			{
				// For example, angleChanged true with value 0.5 sets placeTool.Angle to 0.5; false
				// sets AngleStep instead.
				if (angleChanged)
				{
					placeTool.Angle = value;
				}
				else
				{
					placeTool.AngleStep = value;
				}
			}
		}

		/// <summary>
		/// Initializes the visual components.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolPlaceOptionsControl));
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
			this.numAngle = new Cad.CyGUI.Controls.NumericEditor();
			this.numAngleStep = new Cad.CyGUI.Controls.NumericEditor();
			this.lblAngle = new System.Windows.Forms.Label();
			this.lblAngleStep = new System.Windows.Forms.Label();
			this.btnDefault = new System.Windows.Forms.Button();
			this.lblHintText = new System.Windows.Forms.Label();
			this.ToolTips = new System.Windows.Forms.ToolTip(this.components);
			this.lblHint = new System.Windows.Forms.Label();
			this.grpPosition = new System.Windows.Forms.GroupBox();
			this.optObjectLocation = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.numHeightFloor = new Cad.CyGUI.Controls.NumericEditor();
			((System.ComponentModel.ISupportInitialize)(this.numAngle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numAngleStep)).BeginInit();
			this.grpPosition.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.optObjectLocation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numHeightFloor)).BeginInit();
			this.SuspendLayout();
			// 
			// numAngle
			// 
			this.numAngle.BackColor = System.Drawing.Color.Transparent;
			this.numAngle.LabelWidth = 24;
			resources.ApplyResources(this.numAngle, "numAngle");
			this.numAngle.MaxValue = 6.2831853071795862;
			this.numAngle.MinValue = -6.2831853071795862;
			this.numAngle.Name = "numAngle";
			this.numAngle.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
			this.numAngle.ValueChanging += new System.EventHandler(this.numAngle_ValueChanging);
			this.numAngle.ValueChanged += new System.EventHandler(this.numAngle_ValueChanged);
			// 
			// numAngleStep
			// 
			this.numAngleStep.BackColor = System.Drawing.Color.Transparent;
			this.numAngleStep.LabelWidth = 24;
			resources.ApplyResources(this.numAngleStep, "numAngleStep");
			this.numAngleStep.MaxValue = 6.2831853071795862;
			this.numAngleStep.MinValue = -6.2831853071795862;
			this.numAngleStep.Name = "numAngleStep";
			this.numAngleStep.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
			this.numAngleStep.ValueChanging += new System.EventHandler(this.numAngleStep_ValueChanging);
			this.numAngleStep.ValueChanged += new System.EventHandler(this.numAngleStep_ValueChanged);
			// 
			// lblAngle
			// 
			resources.ApplyResources(this.lblAngle, "lblAngle");
			this.lblAngle.Name = "lblAngle";
			// 
			// lblAngleStep
			// 
			resources.ApplyResources(this.lblAngleStep, "lblAngleStep");
			this.lblAngleStep.Name = "lblAngleStep";
			// 
			// btnDefault
			// 
			resources.ApplyResources(this.btnDefault, "btnDefault");
			this.btnDefault.Name = "btnDefault";
			this.ToolTips.SetToolTip(this.btnDefault, resources.GetString("btnDefault.ToolTip"));
			this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
			// 
			// lblHintText
			// 
			resources.ApplyResources(this.lblHintText, "lblHintText");
			this.lblHintText.Name = "lblHintText";
			// 
			// lblHint
			// 
			resources.ApplyResources(this.lblHint, "lblHint");
			this.lblHint.Name = "lblHint";
			// 
			// grpPosition
			// 
			this.grpPosition.Controls.Add(this.optObjectLocation);
			this.grpPosition.Controls.Add(this.numHeightFloor);
			resources.ApplyResources(this.grpPosition, "grpPosition");
			this.grpPosition.Name = "grpPosition";
			this.grpPosition.TabStop = false;
			// 
			// optObjectLocation
			// 
			this.optObjectLocation.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			valueListItem1.DataValue = "ValueListItem2";
			resources.ApplyResources(valueListItem1, "valueListItem1");
			valueListItem2.DataValue = "ValueListItem3";
			resources.ApplyResources(valueListItem2, "valueListItem2");
			valueListItem3.DataValue = "Default Item";
			resources.ApplyResources(valueListItem3, "valueListItem3");
			valueListItem4.DataValue = "ValueListItem1";
			resources.ApplyResources(valueListItem4, "valueListItem4");
			this.optObjectLocation.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4});
			this.optObjectLocation.ItemSpacingVertical = 4;
			resources.ApplyResources(this.optObjectLocation, "optObjectLocation");
			this.optObjectLocation.Name = "optObjectLocation";
			this.optObjectLocation.ValueChanged += new System.EventHandler(this.optObjectLocation_ValueChanged);
			// 
			// numHeightFloor
			// 
			this.numHeightFloor.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numHeightFloor, "numHeightFloor");
			this.numHeightFloor.MaxValue = 10000D;
			this.numHeightFloor.MinValue = -10000D;
			this.numHeightFloor.Name = "numHeightFloor";
			this.numHeightFloor.ValueType = Cad.CyGUI.Controls.NumericValueType.Distance;
			this.numHeightFloor.ValueChanging += new System.EventHandler(this.numHeightFloor_ValueChanging);
			this.numHeightFloor.ValueChanged += new System.EventHandler(this.numHeightFloor_ValueChanged);
			// 
			// ToolPlaceOptionsControl
			// 
			this.Controls.Add(this.grpPosition);
			this.Controls.Add(this.lblHint);
			this.Controls.Add(this.lblHintText);
			this.Controls.Add(this.btnDefault);
			this.Controls.Add(this.lblAngleStep);
			this.Controls.Add(this.lblAngle);
			this.Controls.Add(this.numAngleStep);
			this.Controls.Add(this.numAngle);
			this.Name = "ToolPlaceOptionsControl";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.numAngle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numAngleStep)).EndInit();
			this.grpPosition.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.optObjectLocation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numHeightFloor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Methods
	}
}
