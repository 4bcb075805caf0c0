using Cad.CyGUI.Controls;

using System.ComponentModel;
using System.Windows.Forms;

namespace Cad.CyCore.Graphics3D
{
    public partial class ShadowSimControl
    {
        #region Methods

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ShadowSimControl));
            grpSunAndMoonProps = new GroupBox();
            lblDateTimeValue = new Label();
            lblDateTime = new Label();
            lblLongitudeValue = new Label();
            lblLongitude = new Label();
            lblLatitudeValue = new Label();
            btnSunAndMoonProps = new Button();
            lblLatitude = new Label();
            grpSimulation = new GroupBox();
            lblIntervalUnit = new Label();
            lblTimerLengthUnit = new Label();
            lblSimulationLengthUnit = new Label();
            lblInterval = new Label();
            lblTimerLength = new Label();
            lblSimulationLength = new Label();
            numInterval = new NumericEditor();
            numTimerLength = new NumericEditor();
            numSimulationLength = new NumericEditor();
            btnPlay = new Button();
            pbSimulation = new ProgressBar();
            btnStop = new Button();
            toolTip = new ToolTip(components);
            dropDownLatest = new DropDownListButton();
            btnSaveVideo = new Button();
            grpSunAndMoonProps.SuspendLayout();
            grpSimulation.SuspendLayout();
            ((ISupportInitialize) (numInterval)).BeginInit();
            ((ISupportInitialize) (numTimerLength)).BeginInit();
            ((ISupportInitialize) (numSimulationLength)).BeginInit();
            SuspendLayout();
            // 
            // grpSunAndMoonProps
            // 
            grpSunAndMoonProps.Controls.Add(lblDateTimeValue);
            grpSunAndMoonProps.Controls.Add(lblDateTime);
            grpSunAndMoonProps.Controls.Add(lblLongitudeValue);
            grpSunAndMoonProps.Controls.Add(lblLongitude);
            grpSunAndMoonProps.Controls.Add(lblLatitudeValue);
            grpSunAndMoonProps.Controls.Add(btnSunAndMoonProps);
            grpSunAndMoonProps.Controls.Add(lblLatitude);
            resources.ApplyResources(grpSunAndMoonProps, "grpSunAndMoonProps");
            grpSunAndMoonProps.Name = "grpSunAndMoonProps";
            grpSunAndMoonProps.TabStop = false;
            // 
            // lblDateTimeValue
            // 
            resources.ApplyResources(lblDateTimeValue, "lblDateTimeValue");
            lblDateTimeValue.Name = "lblDateTimeValue";
            // 
            // lblDateTime
            // 
            resources.ApplyResources(lblDateTime, "lblDateTime");
            lblDateTime.Name = "lblDateTime";
            // 
            // lblLongitudeValue
            // 
            resources.ApplyResources(lblLongitudeValue, "lblLongitudeValue");
            lblLongitudeValue.Name = "lblLongitudeValue";
            // 
            // lblLongitude
            // 
            resources.ApplyResources(lblLongitude, "lblLongitude");
            lblLongitude.Name = "lblLongitude";
            // 
            // lblLatitudeValue
            // 
            resources.ApplyResources(lblLatitudeValue, "lblLatitudeValue");
            lblLatitudeValue.Name = "lblLatitudeValue";
            // 
            // btnSunAndMoonProps
            // 
            resources.ApplyResources(btnSunAndMoonProps, "btnSunAndMoonProps");
            btnSunAndMoonProps.Name = "btnSunAndMoonProps";
            toolTip.SetToolTip(btnSunAndMoonProps, resources.GetString("btnSunAndMoonProps.ToolTip"));
            btnSunAndMoonProps.UseVisualStyleBackColor = true;
            btnSunAndMoonProps.Click += btnSunAndMoonProps_Click;
            // 
            // lblLatitude
            // 
            resources.ApplyResources(lblLatitude, "lblLatitude");
            lblLatitude.Name = "lblLatitude";
            // 
            // grpSimulation
            // 
            grpSimulation.Controls.Add(lblIntervalUnit);
            grpSimulation.Controls.Add(lblTimerLengthUnit);
            grpSimulation.Controls.Add(lblSimulationLengthUnit);
            grpSimulation.Controls.Add(lblInterval);
            grpSimulation.Controls.Add(lblTimerLength);
            grpSimulation.Controls.Add(lblSimulationLength);
            grpSimulation.Controls.Add(numInterval);
            grpSimulation.Controls.Add(numTimerLength);
            grpSimulation.Controls.Add(numSimulationLength);
            resources.ApplyResources(grpSimulation, "grpSimulation");
            grpSimulation.Name = "grpSimulation";
            grpSimulation.TabStop = false;
            // 
            // lblIntervalUnit
            // 
            resources.ApplyResources(lblIntervalUnit, "lblIntervalUnit");
            lblIntervalUnit.Name = "lblIntervalUnit";
            // 
            // lblTimerLengthUnit
            // 
            resources.ApplyResources(lblTimerLengthUnit, "lblTimerLengthUnit");
            lblTimerLengthUnit.Name = "lblTimerLengthUnit";
            // 
            // lblSimulationLengthUnit
            // 
            resources.ApplyResources(lblSimulationLengthUnit, "lblSimulationLengthUnit");
            lblSimulationLengthUnit.Name = "lblSimulationLengthUnit";
            // 
            // lblInterval
            // 
            resources.ApplyResources(lblInterval, "lblInterval");
            lblInterval.Name = "lblInterval";
            // 
            // lblTimerLength
            // 
            resources.ApplyResources(lblTimerLength, "lblTimerLength");
            lblTimerLength.Name = "lblTimerLength";
            // 
            // lblSimulationLength
            // 
            resources.ApplyResources(lblSimulationLength, "lblSimulationLength");
            lblSimulationLength.Name = "lblSimulationLength";
            // 
            // numInterval
            // 
            numInterval.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(numInterval, "numInterval");
            numInterval.MaxValue = 10000D;
            numInterval.MinValue = 10D;
            numInterval.Name = "numInterval";
            numInterval.Value = 10D;
            numInterval.ValueChanging += numInterval_ValueChanging;
            numInterval.ValueChanged += numInterval_ValueChanged;
            // 
            // numTimerLength
            // 
            numTimerLength.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(numTimerLength, "numTimerLength");
            numTimerLength.MaxValue = 10000D;
            numTimerLength.MinValue = 1D;
            numTimerLength.Name = "numTimerLength";
            numTimerLength.ValueChanging += numTimerLength_ValueChanging;
            numTimerLength.ValueChanged += numTimerLength_ValueChanged;
            // 
            // numSimulationLength
            // 
            numSimulationLength.BackColor = System.Drawing.Color.Transparent;
            numSimulationLength.DecimalPlaces = 1;
            resources.ApplyResources(numSimulationLength, "numSimulationLength");
            numSimulationLength.MaxValue = 10000D;
            numSimulationLength.MinValue = 0.1D;
            numSimulationLength.Name = "numSimulationLength";
            numSimulationLength.ValueChanging += numSimulationLength_ValueChanging;
            numSimulationLength.ValueChanged += numSimulationLength_ValueChanged;
            // 
            // btnPlay
            // 
            resources.ApplyResources(btnPlay, "btnPlay");
            btnPlay.Name = "btnPlay";
            toolTip.SetToolTip(btnPlay, resources.GetString("btnPlay.ToolTip"));
            btnPlay.UseVisualStyleBackColor = true;
            btnPlay.Click += btnPlay_Click;
            // 
            // pbSimulation
            // 
            resources.ApplyResources(pbSimulation, "pbSimulation");
            pbSimulation.Name = "pbSimulation";
            pbSimulation.Style = ProgressBarStyle.Continuous;
            // 
            // btnStop
            // 
            resources.ApplyResources(btnStop, "btnStop");
            btnStop.Name = "btnStop";
            toolTip.SetToolTip(btnStop, resources.GetString("btnStop.ToolTip"));
            btnStop.UseVisualStyleBackColor = true;
            btnStop.Click += btnStop_Click;
            // 
            // dropDownLatest
            // 
            dropDownLatest.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            dropDownLatest.FlatAppearance.BorderSize = 0;
            dropDownLatest.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            dropDownLatest.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(dropDownLatest, "dropDownLatest");
            dropDownLatest.Name = "dropDownLatest";
            dropDownLatest.SplitSectionWidth = 28;
            toolTip.SetToolTip(dropDownLatest, resources.GetString("dropDownLatest.ToolTip"));
            dropDownLatest.UseVisualStyleBackColor = true;
            dropDownLatest.ListItemsChanged += dropDownLatest_ListItemsChanged;
            dropDownLatest.Click += dropDownLatest_Click;
            dropDownLatest.ListSelectionChanged += dropDownLatest_ListSelectionChanged;
            dropDownLatest.PopupOpening += dropDownSaved_PopupOpening;
            // 
            // btnSaveVideo
            // 
            resources.ApplyResources(btnSaveVideo, "btnSaveVideo");
            btnSaveVideo.Name = "btnSaveVideo";
            toolTip.SetToolTip(btnSaveVideo, resources.GetString("btnSaveVideo.ToolTip"));
            btnSaveVideo.UseVisualStyleBackColor = true;
            btnSaveVideo.Click += btnSaveVideo_Click;
            // 
            // ShadowSimControl
            // 
            Controls.Add(btnSaveVideo);
            Controls.Add(dropDownLatest);
            Controls.Add(btnStop);
            Controls.Add(pbSimulation);
            Controls.Add(btnPlay);
            Controls.Add(grpSimulation);
            Controls.Add(grpSunAndMoonProps);
            Name = "ShadowSimControl";
            resources.ApplyResources(this, "$this");
            grpSunAndMoonProps.ResumeLayout(false);
            grpSunAndMoonProps.PerformLayout();
            grpSimulation.ResumeLayout(false);
            grpSimulation.PerformLayout();
            ((ISupportInitialize) (numInterval)).EndInit();
            ((ISupportInitialize) (numTimerLength)).EndInit();
            ((ISupportInitialize) (numSimulationLength)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        #endregion

        #region Variables

        private GroupBox grpSunAndMoonProps;
        private GroupBox grpSimulation;
        private Button btnSunAndMoonProps;
        private Label lblLatitude;
        private Label lblLongitude;
        private Label lblDateTime;
        private Label lblLongitudeValue;
        private Label lblLatitudeValue;
        private Label lblDateTimeValue;
        private NumericEditor numSimulationLength;
        private NumericEditor numInterval;
        private NumericEditor numTimerLength;
        private Label lblSimulationLength;
        private Label lblIntervalUnit;
        private Label lblTimerLengthUnit;
        private Label lblSimulationLengthUnit;
        private Label lblInterval;
        private Label lblTimerLength;
        private Button btnPlay;
        private ProgressBar pbSimulation;
        private Button btnStop;
        private ToolTip toolTip;
        private IContainer components;
        private Button btnSaveVideo;
        private DropDownListButton dropDownLatest;

        #endregion
    }
}
