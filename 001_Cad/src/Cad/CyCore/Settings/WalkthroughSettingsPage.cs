/*
 * Edits the walkthrough navigation settings: four drop-down lists pick the forward, back, left and
 * right movement keys, and numeric editors hold elevation per pixel, initial eye height, movement
 * speed, rotation sensitivity, rotation speed and the Shift speedup factor. UpdateDialogData moves
 * values in both directions between these controls and a WalkthroughSettings object. Keys are
 * stored as ints but shown as list positions, so GetKey turns a stored value into the matching
 * combo index. That works only because the constructor fills each combo from Enum.GetValues in the
 * same order that GetKey walks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;

namespace Cad.CyCore.Settings
{
    /// <summary>
    /// The dialog page to be used for the walk through tool settings (<see cref="WalkthroughSettings"/>).
    /// </summary>
    public class WalkthroughSettingsPage : CyUserDialogPage
    {
        /// <summary>
        /// InitializeComponent must run first because it creates the combo boxes that are filled
        /// next.
        /// </summary>
        public WalkthroughSettingsPage()
        {
            InitializeComponent();
            // The key lists hold the values of Keys in their order, as GetKey counts them.
            foreach (ComboBox combo in new[] { cboUpKey, cboDownKey, cboLeftKey, cboRightKey })
                combo.Items.AddRange(new System.Collections.ArrayList(Enum.GetValues(typeof(Keys))).ToArray());
        }

        #region Fields
        private GroupBox grpKeySettings;
        private Label lblUp;
        private ComboBox cboUpKey;
        /// <summary>
        /// Despite its name, this editor feeds MovementSpeed; it allows 0.05 to 10 and starts at
        /// 2.5.
        /// </summary>
        private NumericEditor numericEditorSensitivity;
        private Label lblSensitivity;
        private ComboBox cboDownKey;
        private Label lblDown;
        private ComboBox cboLeftKey;
        private Label lblLeft;
        private ComboBox cboRightKey;
        private Label lblRight;
        /// <summary>
        /// Named lblPerSecond1 in resources; it is added to the sensitivity group beside the
        /// elevation editor.
        /// </summary>
        private Label labelInitialElevationPerSecond;
        private NumericEditor numericEditorElevation;
        private Label labelElevation;
        private NumericEditor numericEditorRotationSensitivity;
        private Label lblRotationSensitivity;
        private Label labelRotationSpeed;
        private NumericEditor numericEditorRotationSpeed;
        private Label labelRotationSpeed2;
        private NumericEditor numericEditorShiftSpeedup;
        private Label labelShiftSpeedup;
        private NumericEditor numericEditorInitialEyeHeight;
        /// <summary>
        /// Labels the initial eye height editor (resource name lblInitialEyeHeight).
        /// </summary>
        private Label lblInfo;
        private GroupBox grpSensitivity;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        #endregion

        #region Initialize / Dispose
        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        /// <param name="disposing">
        /// Whether or not to release managed resources in addition to unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Data handling
        /// <summary>
        /// Passes dialog data around
        /// </summary>
        /// <param name="updateDialogData">
        /// Set to <see langword="false"/> to get dialog data
        /// </param>
        /// <returns>
        /// Set to "<i>DataChanged</i>" when setting data from dialog or
        /// "<i>AllUnchanged</i>" for getting data back into the dialog
        /// </returns>
        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // avoid endless recursion
            if (updatingDialogData)
            {
                // A nested call made while values are being copied returns here, so it cannot
                // start a second copy.
                return UpdateDialogDataResult.NoChanges;
            }

            // do we have the expected data object?
            if (!(Data is WalkthroughSettings settings))
            {
                // For any other data object, the controls and the data are both left untouched.
                return UpdateDialogDataResult.IncorrectDataObject;
            }

            // remember that we're now updating the dialog
            updatingDialogData = true;

            // The finally block clears the flag on both returns and on any exception, so later
            // updates are not blocked.
            try
            {
                if (updateDialogData)
                {
                    // SelectedItem holds a boxed Keys value, which is unboxed directly to its
                    // underlying int.
                    settings.MoveForwardKey = (int)cboUpKey.SelectedItem;
                    settings.MoveBackKey = (int)cboDownKey.SelectedItem;
                    settings.MoveLeftKey = (int)cboLeftKey.SelectedItem;
                    settings.MoveRightKey = (int)cboRightKey.SelectedItem;

                    // The numeric limits come from InitializeComponent, for example 0.05 to 2 for
                    // elevation per pixel.
                    settings.ElevationPerPixel = numericEditorElevation.Value;
                    settings.InitialEyeHeight = numericEditorInitialEyeHeight.Value;

                    settings.MovementSpeed = numericEditorSensitivity.Value;
                    settings.RotationSensitivity = numericEditorRotationSensitivity.Value;
                    settings.RotationSpeed = numericEditorRotationSpeed.Value;
                    settings.ShiftSpeedupFactor = numericEditorShiftSpeedup.Value;
                    
                    return UpdateDialogDataResult.DataChanged;
                }
                else
                {
                    // GetKey returns -1 when a stored value has no matching Keys value, and
                    // assigning -1 leaves the combo with nothing selected.
                    cboUpKey.SelectedIndex = GetKey(settings.MoveForwardKey);
                    cboDownKey.SelectedIndex = GetKey(settings.MoveBackKey);
                    cboLeftKey.SelectedIndex = GetKey(settings.MoveLeftKey);
                    cboRightKey.SelectedIndex = GetKey(settings.MoveRightKey);

                    numericEditorElevation.Value = settings.ElevationPerPixel;
                    numericEditorInitialEyeHeight.Value = settings.InitialEyeHeight;

                    numericEditorSensitivity.Value = settings.MovementSpeed;
                    numericEditorRotationSensitivity.Value = settings.RotationSensitivity;
                    numericEditorRotationSpeed.Value = settings.RotationSpeed;
                    numericEditorShiftSpeedup.Value = settings.ShiftSpeedupFactor;
                    
                    return UpdateDialogDataResult.AllUnchanged;
                }
            }
            finally
            {
                // remember that we're no longer updating the dialog
                updatingDialogData = false;
            }
        }

        /// <summary>
        /// Calculates the index of the given key value within the values of <see cref="Keys"/>.
        /// </summary>
        /// <param name="value">
        /// The key value for which to calculate the index.
        /// </param>
        /// <returns>
        /// The index of the value or -1 if the value could not be found.
        /// </returns>
        private static int GetKey(int value)
        {
            // k counts positions in the same order used to fill the combos; if the third
            // enumerated value matches, the result is 2.
            int k = 0;

            foreach (object o in Enum.GetValues(typeof(Keys)))
            {
                if (value == (int)o)
                {
                    // The first match wins, so when several key names share one value, the
                    // earliest of them is selected.
                    return k;
                }

                k++;
            }

            // No enumerated key has this value.
            return -1;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WalkthroughSettingsPage));
            this.grpKeySettings = new GroupBox();
            this.lblUp = new Label();
            this.cboUpKey = new ComboBox();
            this.numericEditorSensitivity = new NumericEditor();
            this.lblSensitivity = new Label();
            this.cboDownKey = new ComboBox();
            this.lblDown = new Label();
            this.cboLeftKey = new ComboBox();
            this.lblLeft = new Label();
            this.cboRightKey = new ComboBox();
            this.lblRight = new Label();
            this.labelInitialElevationPerSecond = new Label();
            this.numericEditorElevation = new NumericEditor();
            this.labelElevation = new Label();
            this.numericEditorRotationSensitivity = new NumericEditor();
            this.lblRotationSensitivity = new Label();
            this.labelRotationSpeed = new Label();
            this.numericEditorRotationSpeed = new NumericEditor();
            this.labelRotationSpeed2 = new Label();
            this.numericEditorShiftSpeedup = new NumericEditor();
            this.labelShiftSpeedup = new Label();
            this.numericEditorInitialEyeHeight = new NumericEditor();
            this.lblInfo = new Label();
            this.grpSensitivity = new GroupBox();
            this.grpKeySettings.SuspendLayout();
            this.numericEditorSensitivity.BeginInit();
            this.numericEditorElevation.BeginInit();
            this.numericEditorRotationSensitivity.BeginInit();
            this.numericEditorRotationSpeed.BeginInit();
            this.numericEditorShiftSpeedup.BeginInit();
            this.numericEditorInitialEyeHeight.BeginInit();
            this.grpSensitivity.SuspendLayout();
            this.BeginInit();
            this.SuspendLayout();

            this.grpKeySettings.Controls.Add(this.cboRightKey);
            this.grpKeySettings.Controls.Add(this.lblRight);
            this.grpKeySettings.Controls.Add(this.cboLeftKey);
            this.grpKeySettings.Controls.Add(this.lblLeft);
            this.grpKeySettings.Controls.Add(this.cboDownKey);
            this.grpKeySettings.Controls.Add(this.lblDown);
            this.grpKeySettings.Controls.Add(this.cboUpKey);
            this.grpKeySettings.Controls.Add(this.lblUp);
            resources.ApplyResources(this.grpKeySettings, "grpKeySettings");
            this.grpKeySettings.Name = "grpKeySettings";
            this.grpKeySettings.TabStop = false;

            this.numericEditorInitialEyeHeight.BackColor = Color.Transparent;
            this.numericEditorInitialEyeHeight.DecimalPlaces = 2;
            this.numericEditorInitialEyeHeight.LabelWidth = 20;
            resources.ApplyResources(this.numericEditorInitialEyeHeight, "numInitialEyeHeight");
            this.numericEditorInitialEyeHeight.MaxValue = 10.0;
            this.numericEditorInitialEyeHeight.MinValue = 0.05;
            this.numericEditorInitialEyeHeight.Name = "numInitialEyeHeight";
            this.numericEditorInitialEyeHeight.Value = 1.7;
            this.numericEditorInitialEyeHeight.ValueType = NumericValueType.Double;

            resources.ApplyResources(this.lblInfo, "lblInitialEyeHeight");
            this.lblInfo.Name = "lblInitialEyeHeight";

            this.numericEditorShiftSpeedup.BackColor = Color.Transparent;
            this.numericEditorShiftSpeedup.LabelWidth = 20;
            resources.ApplyResources(this.numericEditorShiftSpeedup, "numShiftSpeedupFactor");
            this.numericEditorShiftSpeedup.MaxValue = 10.0;
            this.numericEditorShiftSpeedup.MinValue = 0.1;
            this.numericEditorShiftSpeedup.Name = "numShiftSpeedupFactor";
            this.numericEditorShiftSpeedup.Value = 1.0;
            this.numericEditorShiftSpeedup.ValueType = NumericValueType.NumericalRatio;

            resources.ApplyResources(this.labelShiftSpeedup, "lblShiftSpeedupFactor");
            this.labelShiftSpeedup.Name = "lblShiftSpeedupFactor";

            this.numericEditorRotationSensitivity.BackColor = Color.Transparent;
            this.numericEditorRotationSensitivity.LabelWidth = 20;
            resources.ApplyResources(this.numericEditorRotationSensitivity, "numRotationSensitivity");
            this.numericEditorRotationSensitivity.MaxValue = 2.0;
            this.numericEditorRotationSensitivity.MinValue = 0.1;
            this.numericEditorRotationSensitivity.Name = "numRotationSensitivity";
            this.numericEditorRotationSensitivity.Value = 1.0;
            this.numericEditorRotationSensitivity.ValueType = NumericValueType.NumericalRatio;

            resources.ApplyResources(this.lblRotationSensitivity, "lblRotationSensitivity");
            this.lblRotationSensitivity.Name = "lblRotationSensitivity";

            resources.ApplyResources(this.labelRotationSpeed2, "lblPerSecond2");
            this.labelRotationSpeed2.Name = "lblPerSecond2";

            this.numericEditorRotationSpeed.BackColor = Color.Transparent;
            this.numericEditorRotationSpeed.DecimalPlaces = 2;
            this.numericEditorRotationSpeed.LabelWidth = 20;
            resources.ApplyResources(this.numericEditorRotationSpeed, "numRotationSpeed");
            this.numericEditorRotationSpeed.MaxValue = 10.0;
            this.numericEditorRotationSpeed.MinValue = 0.05;
            this.numericEditorRotationSpeed.Name = "numRotationSpeed";
            this.numericEditorRotationSpeed.Value = 0.75;
            this.numericEditorRotationSpeed.ValueType = NumericValueType.Angle;

            resources.ApplyResources(this.labelRotationSpeed, "lblRotationSpeed");
            this.labelRotationSpeed.Name = "lblRotationSpeed";

            this.numericEditorElevation.BackColor = Color.Transparent;
            this.numericEditorElevation.DecimalPlaces = 2;
            this.numericEditorElevation.LabelWidth = 20;
            resources.ApplyResources(this.numericEditorElevation, "numElevationPerPixel");
            this.numericEditorElevation.MaxValue = 2.0;
            this.numericEditorElevation.MinValue = 0.05;
            this.numericEditorElevation.Name = "numElevationPerPixel";
            this.numericEditorElevation.Value = 0.1;
            this.numericEditorElevation.ValueType = NumericValueType.Double;

            resources.ApplyResources(this.labelElevation, "lblElevationPerPixel");
            this.labelElevation.Name = "lblElevationPerPixel";

            resources.ApplyResources(this.labelInitialElevationPerSecond, "lblPerSecond1");
            this.labelInitialElevationPerSecond.Name = "lblPerSecond1";

            this.cboDownKey.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboDownKey, "cboKeyBack");
            this.cboDownKey.Name = "cboKeyBack";

            this.cboLeftKey.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboLeftKey, "cboKeyLeft");
            this.cboLeftKey.Name = "cboKeyLeft";

            this.cboRightKey.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboRightKey, "cboKeyRight");
            this.cboRightKey.Name = "cboKeyRight";

            this.cboUpKey.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboUpKey, "cboKeyForward");
            this.cboUpKey.Name = "cboKeyForward";

            this.numericEditorSensitivity.BackColor = Color.Transparent;
            this.numericEditorSensitivity.DecimalPlaces = 2;
            this.numericEditorSensitivity.LabelWidth = 20;
            resources.ApplyResources(this.numericEditorSensitivity, "numMovementSpeed");
            this.numericEditorSensitivity.MaxValue = 10.0;
            this.numericEditorSensitivity.MinValue = 0.05;
            this.numericEditorSensitivity.Name = "numMovementSpeed";
            this.numericEditorSensitivity.Value = 2.5;
            this.numericEditorSensitivity.ValueType = NumericValueType.Double;

            resources.ApplyResources(this.lblRight, "lblKeyRight");
            this.lblRight.Name = "lblKeyRight";

            resources.ApplyResources(this.lblSensitivity, "lblMovementSpeed");
            this.lblSensitivity.Name = "lblMovementSpeed";

            resources.ApplyResources(this.lblLeft, "lblKeyLeft");
            this.lblLeft.Name = "lblKeyLeft";

            resources.ApplyResources(this.lblDown, "lblKeyBack");
            this.lblDown.Name = "lblKeyBack";

            resources.ApplyResources(this.lblUp, "lblKeyForward");
            this.lblUp.Name = "lblKeyForward";

            this.grpSensitivity.Controls.Add(this.numericEditorInitialEyeHeight);
            this.grpSensitivity.Controls.Add(this.numericEditorSensitivity);
            this.grpSensitivity.Controls.Add(this.lblInfo);
            this.grpSensitivity.Controls.Add(this.lblSensitivity);
            this.grpSensitivity.Controls.Add(this.numericEditorShiftSpeedup);
            this.grpSensitivity.Controls.Add(this.labelInitialElevationPerSecond);
            this.grpSensitivity.Controls.Add(this.labelShiftSpeedup);
            this.grpSensitivity.Controls.Add(this.labelElevation);
            this.grpSensitivity.Controls.Add(this.numericEditorRotationSensitivity);
            this.grpSensitivity.Controls.Add(this.numericEditorElevation);
            this.grpSensitivity.Controls.Add(this.lblRotationSensitivity);
            this.grpSensitivity.Controls.Add(this.labelRotationSpeed);
            this.grpSensitivity.Controls.Add(this.labelRotationSpeed2);
            this.grpSensitivity.Controls.Add(this.numericEditorRotationSpeed);
            resources.ApplyResources(this.grpSensitivity, "grpSensitivity");
            this.grpSensitivity.Name = "grpSensitivity";
            this.grpSensitivity.TabStop = false;

            this.Controls.Add(this.grpSensitivity);
            this.Controls.Add(this.grpKeySettings);
            this.Name = "WalkthroughSettingsPage";
            resources.ApplyResources(this, "$this");

            this.grpKeySettings.ResumeLayout(false);
            this.grpKeySettings.PerformLayout();
            this.numericEditorSensitivity.EndInit();
            this.numericEditorElevation.EndInit();
            this.numericEditorRotationSensitivity.EndInit();
            this.numericEditorRotationSpeed.EndInit();
            this.numericEditorShiftSpeedup.EndInit();
            this.numericEditorInitialEyeHeight.EndInit();
            this.grpSensitivity.ResumeLayout(false);
            this.grpSensitivity.PerformLayout();
            this.EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
