using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Brivelin.CyGUI.Controls;
using Brivelin.CyVisu.Public;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Brivelin.CyCore.Tools {
    using Brivelin.CyUtil;
    using Brivelin.CyUtil.Configuration;

    /// <summary>
    /// Description of ToolPlaceOptionsControl.
    /// </summary>
    public class ToolPlaceOptionsControl : ToolOptionsControl {
        /// <summary>
        /// Set while controls are filled from the tool, so the height and drop-mode handlers do not
        /// write those values back.
        /// </summary>
        private bool initializing;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ToolPlaceOptionsControl()
            : this(null) {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentTool"> parent tool </param>
        public ToolPlaceOptionsControl(ToolPlaceObject parentTool)
            : base(parentTool, true) {
            InitializeComponent();

            initializing = true;
            if (currentTool != null)
            {
                // The angle handlers do not check initializing, so these lines also pass the angle and
                // the step on to the tool.
                numAngle.Value = currentTool.Angle;
                numAngleStep.Value = currentTool.AngleStep;

                // The option index is cast directly to and from DropMode, so the order of the option
                // items must match the DropMode values.
                optObjectLocation.CheckedIndex = (int)currentTool.CurrentDropMode;
                numHeightFloor.Value = currentTool.CurrentHeightFloor;
            }

            initializing = false;
        }

        /// <summary>
        /// Angle
        /// </summary>
        public double CurrentAngle {
            // Unlike CurrentHeightFloor, this setter fires the angle handlers, which pass the
            // value on to the tool.
            set { numAngle.Value = value; }
        }

        /// <summary>
        /// Angle step
        /// </summary>
        public double CurrentAngleStep {
            set { numAngleStep.Value = value; }
        }

        /// <summary>
        /// Current height floor
        /// </summary>
        public double CurrentHeightFloor {
            set {
                // Guarded so a value coming from the tool is not echoed back to it.
                initializing = true;
                this.numHeightFloor.Value = value;
                initializing = false;
            }
        }

        /// <summary>
        /// Current tool.
        /// </summary>
        private ToolPlaceObject currentTool {
            // Null when the parent tool is missing or is of another type.
            get { return ParentTool as ToolPlaceObject; }
        }

        //
        // GUI Events
        //

        /// <summary>
        /// Starts the angle value modification.
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> arguments </param>
        private void NumAngleValueChanging(object sender, EventArgs e) {
            // Both ValueChanging and ValueChanged push the value, so the tool follows the editor
            // during editing, not only afterwards.
            SetAngleAndOrAngleStep(true, numAngle.Value);
        }

        /// <summary>
        /// Ends the angle value modification.
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> arguments </param>
        private void NumAngleValueChanged(object sender, EventArgs e) {
            SetAngleAndOrAngleStep(true, numAngle.Value);
        }

        /// <summary>
        /// Starts the favourite angle value modification.
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> arguments </param>
        private void NumAngleStepValueChanging(object sender, EventArgs e) {
            SetAngleAndOrAngleStep(false, numAngleStep.Value);
        }

        /// <summary>
        /// Ends the favourite angle value modification.
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> arguments </param>
        private void NumAngleStepValueChanged(object sender, EventArgs e) {
            SetAngleAndOrAngleStep(false, numAngleStep.Value);
        }

        /// <summary>
        /// Set default values.
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> arguments </param>
        private void BtnDefaultClick(object sender, EventArgs e) {
            ToolPlaceObject obj = currentTool;
            if (obj != null) {
                string name
                    = GlobalConfig.GetCategoryName(CyConfigCategoryType.Tool, obj);
                // Only angle and angle step are stored as defaults in this tool's configuration
                // category; drop mode and height floor are not. PersistChanges saves them
                // immediately.
                var cat = GlobalConfig.Categories[name, true];
                if (cat != null) {
                    var option = cat.Options["Angle", true];
                    if (option != null)
                        option.Value = numAngle.Value;

                    option = cat.Options["AngleStep", true];
                    if (option != null)
                        option.Value = numAngleStep.Value;

                    cat.Configuration.PersistChanges();
                }
            }
        }

        /// <summary>
        /// Event handler when changed drop mode.
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> arguments </param>
        private void OptObjectLocationValueChanged(object sender, EventArgs e) {
            if (initializing)
                return;

            currentTool.CurrentDropMode
                = (DropMode)optObjectLocation.CheckedIndex;
            // After a mode change the editor is refreshed from the tool. The guarded setter keeps
            // the value from being sent back.
            CurrentHeightFloor = currentTool.CurrentHeightFloor;
            // The height editor is enabled only for option index 1.
            numHeightFloor.Enabled = optObjectLocation.CheckedIndex == 1;
        }

        /// <summary>
        /// Event handler when current height floor of dropmMode is 'Current height floor'
        /// is modified.
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> arguments </param>
        private void NumHeightFloorValueChanging(object sender, EventArgs e) {
            if (initializing)
                return;

            currentTool.CurrentHeightFloor = numHeightFloor.Value;
        }

        /// <summary>
        /// Event handler when changed drop mode.
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> arguments </param>
        private void NumHeightFloorValueChanged(object sender, EventArgs e) {
            if (initializing)
                return;

            currentTool.CurrentHeightFloor = numHeightFloor.Value;
        }

        /// <summary>
        /// Event handler to set angles
        /// </summary>
        /// <param name="angle"> set angle or angle step </param>
        /// <param name="value"> value to set </param>
        private void SetAngleAndOrAngleStep(bool angle, double value) {
            // When angle is true, Angle is set; otherwise AngleStep is set. Nothing happens
            // without a ToolPlaceObject.
            ToolPlaceObject obj = currentTool;
            if (obj != null) {
                if (angle) {
                    obj.Angle = value;
                } else {
                    obj.AngleStep = value;
                }
            }
        }

        /// <summary>
        /// Initializes GUI elements
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            var resources
                = new System.ComponentModel.ComponentResourceManager(typeof(ToolPlaceOptionsControl));
            var valueListItem1 = new ValueListItem();
            var valueListItem2 = new ValueListItem();
            var valueListItem3 = new ValueListItem();
            var valueListItem4 = new ValueListItem();
            numAngle = new NumericEditor();
            numAngleStep = new NumericEditor();
            lblAngle = new Label();
            lblAngleStep = new Label();
            btnDefault = new Button();
            lblHintText = new Label();
            toolTip = new ToolTip(components);
            lblHint = new Label();
            grpPosition = new GroupBox();
            optObjectLocation = new UltraOptionSet();
            numHeightFloor = new NumericEditor();
            ((System.ComponentModel.ISupportInitialize)(numAngle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numAngleStep)).BeginInit();
            grpPosition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(optObjectLocation)).
                BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numHeightFloor)).
                BeginInit();
            SuspendLayout();
            // 
            // numAngle
            // 
            numAngle.BackColor = Color.Transparent;
            numAngle.LabelWidth = 24;
            resources.ApplyResources(numAngle, "numAngle");
            numAngle.MaxValue = 6.283185307179586D;
            numAngle.MinValue = -6.283185307179586D;
            numAngle.Name = "numAngle";
            numAngle.ValueType = NumericValueType.Angle;
            numAngle.ValueChanging += NumAngleValueChanging;
            numAngle.ValueChanged += NumAngleValueChanged;
            // 
            // numAngleStep
            // 
            numAngleStep.BackColor = Color.Transparent;
            numAngleStep.LabelWidth = 24;
            resources.ApplyResources(numAngleStep, "numAngleStep");
            numAngleStep.MaxValue = 6.283185307179586D;
            numAngleStep.MinValue = -6.283185307179586D;
            numAngleStep.Name = "numAngleStep";
            numAngleStep.ValueType = NumericValueType.Angle;
            numAngleStep.ValueChanging += NumAngleStepValueChanging;
            numAngleStep.ValueChanged += NumAngleStepValueChanged;
            // 
            // lblAngle
            // 
            resources.ApplyResources(lblAngle, "lblAngle");
            lblAngle.Name = "lblAngle";
            // 
            // lblAngleStep
            // 
            resources.ApplyResources(lblAngleStep, "lblAngleStep");
            lblAngleStep.Name = "lblAngleStep";
            // 
            // btnDefault
            // 
            resources.ApplyResources(btnDefault, "btnDefault");
            btnDefault.Name = "btnDefault";
            toolTip.SetToolTip(btnDefault,
                               resources.GetString("btnDefault.ToolTip"));
            btnDefault.Click += BtnDefaultClick;
            // 
            // lblHintText
            // 
            resources.ApplyResources(lblHintText, "lblHintText");
            lblHintText.Name = "lblHintText";
            // 
            // lblHint
            // 
            resources.ApplyResources(lblHint, "lblHint");
            lblHint.Name = "lblHint";
            // 
            // grpPosition
            // 
            grpPosition.Controls.Add(optObjectLocation);
            grpPosition.Controls.Add(numHeightFloor);
            resources.ApplyResources(grpPosition, "grpPosition");
            grpPosition.Name = "grpPosition";
            grpPosition.TabStop = false;
            // 
            // optObjectLocation
            // 
            optObjectLocation.BorderStyle = UIElementBorderStyle.None;
            valueListItem1.DataValue = "ValueListItem2";
            resources.ApplyResources(valueListItem1, "valueListItem1");
            valueListItem2.DataValue = "ValueListItem3";
            resources.ApplyResources(valueListItem2, "valueListItem2");
            valueListItem3.DataValue = "Default Item";
            resources.ApplyResources(valueListItem3, "valueListItem3");
            valueListItem4.DataValue = "ValueListItem1";
            resources.ApplyResources(valueListItem4, "valueListItem4");
            optObjectLocation.Items.AddRange(new[]
            { valueListItem1, valueListItem2, valueListItem3, valueListItem4 });
            optObjectLocation.ItemSpacingVertical = 4;
            resources.ApplyResources(optObjectLocation, "optObjectLocation");
            optObjectLocation.Name = "optObjectLocation";
            optObjectLocation.ValueChanged += OptObjectLocationValueChanged;
            // 
            // numHeightFloor
            // 
            numHeightFloor.BackColor = Color.Transparent;
            resources.ApplyResources(numHeightFloor, "numHeightFloor");
            numHeightFloor.MaxValue = 10000D;
            numHeightFloor.MinValue = -10000D;
            numHeightFloor.Name = "numHeightFloor";
            numHeightFloor.ValueType = NumericValueType.Length;
            numHeightFloor.ValueChanging += NumHeightFloorValueChanging;
            numHeightFloor.ValueChanged += NumHeightFloorValueChanged;
            // 
            // ToolPlaceOptionsControl
            // 
            Controls.Add(grpPosition);
            Controls.Add(lblHint);
            Controls.Add(lblHintText);
            Controls.Add(btnDefault);
            Controls.Add(lblAngleStep);
            Controls.Add(lblAngle);
            Controls.Add(numAngleStep);
            Controls.Add(numAngle);
            Name = "ToolPlaceOptionsControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(numAngle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numAngleStep)).EndInit();
            grpPosition.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(optObjectLocation)).
                EndInit();
            ((System.ComponentModel.ISupportInitialize)(numHeightFloor)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private NumericEditor numAngle;
        private NumericEditor numAngleStep;
        private Label lblAngle;
        private Label lblAngleStep;
        private Button btnDefault;
        private ToolTip toolTip;
        private IContainer components;
        private Label lblHint;
        private GroupBox grpPosition;
        private UltraOptionSet optObjectLocation;
        private NumericEditor numHeightFloor;
        private Label lblHintText;
    }
}
