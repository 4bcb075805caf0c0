using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Cad.CyCore.Tools;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Drawing.AviFile;
using Cad.CyVisu.Public;
using Cad.MiveTro;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics3D
{
    #region ShadowSimTool

    /// <summary>
    /// The shadow simulation tool shows an animation of how the shadows of the 
    /// objects in the view can occur during one day.
    /// </summary>
    public class ShadowSimTool : Tool
    {
        #region Constructor

        /// <summary>
        /// Standard constructor. Creates a new ShadowSimTool object.
        /// </summary>
        /// <param name="doc">The corresponding document</param>
        /// <param name="view">The visualisation view</param>
        /// <param name="foil">The view map foil to be edited</param>
        public ShadowSimTool(Document doc, IView view, BFoil foil) : 
            base(doc, foil, null, null, ExclusiveMode.Exclusive)
        {
            // don't restrict to the working plane
            restrictToWorkingPlane = false;
            // processing of mouse events is deferred to the model view tool
            flags |= ToolFlags.ProcessingNoMouseEvents;
            // check if the view is valid
            if (view == null)
                return;
            // get the viewmap
            viewMap = view.ViewMap as ViewMap3D;
            // verify viewmap
            if (viewMap == null)
                return;
            // get sun and moon properties
            BView3D view3D = viewMap.ViewFoil as BView3D;
            // A view foil that is not a BView3D leaves sunAndMoonData null, so the tool ends up
            // without valid data.
            if (view3D != null)
                sunAndMoonData = view3D.SunAndMoonProps;
            // verify sun and moon properties
            if (sunAndMoonData == null)
                return;
            // use 3D viewmap for the animation
            viewMap.DisplayMode = DisplayMode.Display3D;
            // activate SunAndMoon
            if (!sunAndMoonData.UseSunAndMoon)
            {
                // The animation moves the sun through the scene, so sun and moon must be on and
                // applied to the view map before the first tick. Otherwise changing the time would
                // not show in the view.
                sunAndMoonData.UseSunAndMoon = true;
                sunAndMoonData.ApplyToViewMap(viewMap);
            }
            // timer tick
            timer.Tick += new EventHandler(ShadowSimTool_Tick);
            // options control
            optionsControl = new ShadowSimControl(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Has valid data
        /// </summary>
        public bool HasValidData
        {
            // Every action that touches the sun data or the view checks this first, because the
            // constructor returns early and leaves these fields null when there is no view, no 3D
            // view map or no sun and moon properties.
            get { return (viewMap != null && sunAndMoonData != null); }
        }

        /// <summary>
        /// Simulation length in hours
        /// </summary>
        internal double SimulationLength
        {
            get { return simulationLength; }
            set { simulationLength = value; }
        }

        /// <summary>
        /// Simulation duration in seconds
        /// </summary>
        internal double TimerLength
        {
            get { return timerLength; }
            set { timerLength = value; }
        }

        /// <summary>
        /// Simulation interval in milliseconds
        /// </summary>
        internal double TimerInterval
        {
            get { return timerInterval; }
            set { timerInterval = value; }
        }

        /// <summary>
        /// Sun and moon properties
        /// </summary>
        internal SunAndMoonData SunAndMoonData
        {
            get { return sunAndMoonData; }
        }

        /// <summary>
        /// The view map
        /// </summary>
        internal ViewMap3D ViewMap
        {
            get { return viewMap; }
        }

        /// <summary>
        /// The sun time at the last activation or the last start of a run. The control's main
        /// drop-down button goes back to it.
        /// </summary>
        internal DateTime OriginalTime
        {
            get { return originalTime; }
        }

        /// <summary>
        /// Keyed by the short date/time text. The control reads it to fill the drop-down list and
        /// replaces its contents when the list items change.
        /// </summary>
        internal SortedDictionary<string, DateTime> SavedTimes
        {
            get { return savedTimes; }
        }

        /// <summary>
        /// The timer's Enabled flag is the only running state, so the Play and Stop buttons follow
        /// it directly.
        /// </summary>
        internal bool IsRunning
        {
            get { return timer.Enabled; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the statusbar text
        /// </summary>
        public override void SetStatusbarText()
        {
            // set default statusbar message
            Application.StatusbarText = ResourceHelper.GetString("strStatusShadowSim");
        }

        /// <summary>
        /// Called when the tool is activated
        /// </summary>
        public override void OnActivate()
        {
            // call base function
            base.OnActivate();
            // erase saved times
            savedTimes.Clear();
            // get the configuration category
            CyConfigCategory config = GlobalConfig.UserConfig.Categories[GlobalConfig.GetCategoryName(
                    CyConfigCategoryType.Tool, this)];
            // retrieve config values but only if the configcategory exists
            if (config != null)
            {
                // times
                CyConfigCategory timesCategory = config.Categories["Times"];
                // only if the category exists
                if (timesCategory != null)
                {
                    // Rebuilds the list of saved times from the user configuration. Options that
                    // are null or have no value are skipped.
                    foreach (CyConfigOption option in timesCategory.Options)
                    {
                        if (option == null || option.Value == null)
                            continue;
                        // The cast throws if a stored value is not a DateTime, and Add throws on a
                        // repeated name. Either one ends OnActivate at this point.
                        savedTimes.Add(option.ItemName, (DateTime)option.Value);
                    }
                }
                // default values
                simulationLength = config.GetValue<double>("simulationLength", simulationLength);
                // Each setting keeps its current field value as the fallback when the
                // configuration has no entry for it.
                timerLength = config.GetValue<double>("timerLength", timerLength);
                timerInterval = config.GetValue<double>("timerInterval", timerInterval);
                // update controls
                ShadowSimControl control = optionsControl as ShadowSimControl;
                // The options control was built with the field defaults, so it has to be refreshed
                // after loading the stored values.
                if (control != null)
                    control.UpdateControlValues();
            }
            // save time
            if (sunAndMoonData != null)
                originalTime = sunAndMoonData.Time;
        }

        /// <summary>
        /// Called when the tool is deactivated
        /// </summary>
        /// <param name="result">OK if the user ended the tool
        /// Cancel if the user canceled the tool. In this case,
        /// your tool should restore the values of the object's property foil.</param>
        public override void OnDeactivate(Result result)
        {
            // call base function for cleaning up
            base.OnDeactivate(result);
            // create a configuration category
            CyConfigCategory config = GlobalConfig.UserConfig.Categories[GlobalConfig.GetCategoryName(
                    CyConfigCategoryType.Tool, this), true];
            // save config values but only if the configcategory could be created
            if (config != null)
            {
                // times
                CyConfigCategory timesCategory = config.Categories["Times", true];
                // only if the category exists
                if (timesCategory != null)
                {
                    // erase options
                    timesCategory.Options.Clear();
                    // save times
                    foreach (KeyValuePair<string, DateTime> savedTime in savedTimes)
                        timesCategory.SetValue(savedTime.Key, savedTime.Value);
                }
                // save default values
                config.SetValue("simulationLength", simulationLength);
                // The options are cleared and rewritten above, so times the user removed from the
                // list are also removed from the configuration.
                config.SetValue("timerLength", timerLength);
                config.SetValue("timerInterval", timerInterval);
                // persist changes
                config.Configuration.PersistChanges();
            }
        }

        #region Event methods

        /// <summary>
        /// Runs on the UI thread once per tick. It advances the elapsed play time by one interval
        /// and the sun time by one step, then redraws. With the defaults the tick at elapsed =
        /// 10000 ms is not past the duration, so the run stops on the tick at 10100 ms, after 101
        /// steps.
        /// </summary>
        private void ShadowSimTool_Tick(object sender, EventArgs e)
        {
            // Exceptions are logged, not rethrown, so one failing tick does not stop the timer.
            // The next tick tries again.
            try
            {
                // increase elapsed time
                elapsed = elapsed.Add(tickInterval);
                // control
                ShadowSimControl control = optionsControl as ShadowSimControl;
                // The progress bar maximum equals the duration in milliseconds, and
                // ProgressBar.Value throws when set above Maximum. That is why the position is
                // only set while elapsed is still below the duration.
                if (control != null && elapsed < duration)
                    control.UpdateProgressPosition((int)elapsed.TotalMilliseconds);
                // check valid data
                if (!HasValidData)
                {
                    StopSimulation();
                    return;
                }
                // set new time
                sunAndMoonData.Time = sunAndMoonData.Time.Add(timeIncrease);
                // apply properties
                viewMap.ViewFoil.ApplyDataToObject(sunAndMoonData, new CyDialogChangeEventArgs(
                    DialogChangeReason.PropData, e));
                // ApplyDataToObject only pushes the new time into the foil. This call invalidates
                // the view so the shadows are redrawn for that time.
                viewMap.UpdateView(ViewUpdateReason.InvalidateView, viewMap);
                // update
                if (control != null)
                    control.UpdateSmcValueControls();
                // stop the animation
                if (elapsed > duration)
                    StopSimulation();
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Works out the per-tick time step from the three user settings and starts the WinForms
        /// timer. With the defaults (12 h, 10 s, 100 ms): lengthSeconds = 43200, steps = 10 / 0.1 =
        /// 100, so each tick advances the sun by 432 s. The duration is 10 s and the progress bar
        /// maximum is 10000. The TimeSpan constructors take whole seconds and milliseconds, so
        /// fractional parts are truncated.
        /// </summary>
        internal void StartSimulation()
        {
            try
            {
                // length in seconds
                double lengthSeconds = simulationLength * 3600d;
                // steps
                double steps = timerLength / (timerInterval / 1000d);
                // reset elapsed time
                elapsed = new TimeSpan();
                // calculate time increase
                timeIncrease = new TimeSpan(0, 0, 0, (int)(lengthSeconds / steps));
                // calculate simulation duration
                duration = new TimeSpan(0, 0, 0, (int)(timerLength));
                // calculate timer interval
                tickInterval = new TimeSpan(0, 0, 0, 0, (int)timerInterval);
                // update controls
                ShadowSimControl control = optionsControl as ShadowSimControl;
                if (control != null)
                    control.SetProgressBarMinMax((int)(timerLength * 1000d));
                // save original time
                originalTime = sunAndMoonData.Time;
                // update saved times
                if (!savedTimes.ContainsKey(sunAndMoonData.ShortDateTimeString))
                    savedTimes.Add(sunAndMoonData.ShortDateTimeString, sunAndMoonData.Time);
                // start timer
                timer.Interval = (int)timerInterval;
                timer.Enabled = true;
                timer.Start();
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }

        /// <summary>
        /// Safe to call when nothing is running. It only stops the timer if it is enabled. It
        /// always refreshes the labels, which also swaps the Play and Stop buttons.
        /// </summary>
        internal void StopSimulation()
        {
            try
            {
                // stop timer
                if (timer.Enabled)
                {
                    timer.Stop();
                    timer.Enabled = false;
                }
                // update controls
                ShadowSimControl control = optionsControl as ShadowSimControl;
                if (control != null)
                    control.UpdateSmcValueControls();
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }

        /// <summary>
        /// Renders the animation frame by frame into an AVI file instead of using the timer. The
        /// frame count comes from the chosen frame rate, not the timer interval. Example: 10 s at
        /// 25 fps gives 250 frames and 249 steps, so each frame advances 43200 / 249 ≈ 173 s,
        /// truncated to whole seconds.
        /// </summary>
        internal void SaveVideo()
        {
            try
            {
                // get save video data
                SaveVideoData videoData = new SaveVideoData();
                videoData.ReadDefaults(new CyDialogDefaultsEventArgs(videoData));
                // show dialog
                if (videoData.ShowDialog(Application.MDIWindow) != DialogResult.OK)
                    return;
                // check if the file exists
                if (File.Exists(videoData.SavePath))
                    File.Delete(videoData.SavePath);
                // length in seconds
                double lengthSeconds = simulationLength * 3600d;
                // frames
                double frames = timerLength * videoData.FrameRate;
                // steps
                double steps = frames - 1d;
                // reset elapsed time
                elapsed = new TimeSpan();
                // calculate time increase
                timeIncrease = new TimeSpan(0, 0, 0, (int)(lengthSeconds / steps));
                // calculate simulation duration
                duration = new TimeSpan(0, 0, 0, (int)(timerLength));
                // calculate timer interval
                tickInterval = new TimeSpan(0, 0, 0, 0, (int)timerInterval);
                // update controls
                ShadowSimControl control = optionsControl as ShadowSimControl;
                if (control != null)
                    control.SetProgressBarMinMax((int)(timerLength * 1000d));
                // save original time
                originalTime = sunAndMoonData.Time;
                // update saved times
                if (!savedTimes.ContainsKey(sunAndMoonData.ShortDateTimeString))
                    savedTimes.Add(sunAndMoonData.ShortDateTimeString, sunAndMoonData.Time);
                // save a picture so we can figure out the corresponding size
                Bitmap bitmap = viewMap.SavePicture(viewMap.Camera, viewMap.ViewForm.ClientRectangle.Width,
                    viewMap.ViewForm.ClientRectangle.Height);
                // open avi file
                AviManager aviManager = new AviManager(videoData.SavePath, false);
                // All later frames are saved at the view form's client size. The stream was set up
                // from a picture of that size.
                VideoStream videoStream = aviManager.AddVideoStream(false, videoData.FrameRate, bitmap);
                // dispose image
                bitmap.Dispose();
                // loop
                for (int i = 0; i < (int)(frames); i++)
                {
                    // increase elapsed time
                    elapsed = elapsed.Add(tickInterval);
                    // control
                    if (control != null && elapsed < duration)
                        control.UpdateProgressPosition((int)elapsed.TotalMilliseconds);
                    // check valid data
                    if (!HasValidData)
                    {
                        StopSimulation();
                        return;
                    }
                    // set new time
                    sunAndMoonData.Time = sunAndMoonData.Time.Add(timeIncrease);
                    // apply properties
                    viewMap.ViewFoil.ApplyDataToObject(sunAndMoonData, new CyDialogChangeEventArgs(
                        DialogChangeReason.PropData, EventArgs.Empty));
                    // Each frame is captured right after the view is invalidated, so the picture
                    // shows the new sun time.
                    viewMap.UpdateView(ViewUpdateReason.InvalidateView, viewMap);
                    // update
                    if (control != null)
                        control.UpdateSmcValueControls();
                    // stop the animation
                    if (elapsed > duration)
                        break;
                    // save picture
                    bitmap = viewMap.SavePicture(viewMap.Camera, viewMap.ViewForm.ClientRectangle.Width,
                        viewMap.ViewForm.ClientRectangle.Height);
                    // The bitmap is disposed after each frame is added, so only one rendered
                    // picture is held at a time.
                    videoStream.AddFrame(bitmap);
                    // dispose image
                    bitmap.Dispose();
                }
                // close the stream
                aviManager.Close();
            }
            catch (Exception ex)
            {
                // Any exception inside the frame loop skips aviManager.Close.
                Logging.Log(this, ex);
            }
        }

        #endregion

        #endregion

        #region Variables

        // data

        private readonly ViewMap3D viewMap;
        private readonly SunAndMoonData sunAndMoonData;

        // simulation

        private double simulationLength = 12.0;
        /// <summary>
        /// Playback duration in seconds. Together with timerInterval it sets how many steps
        /// simulationLength is split into.
        /// </summary>
        private double timerLength = 10.0;
        /// <summary>
        /// Milliseconds between ticks. It is cast to int for Timer.Interval, and the editor keeps
        /// it between 10 and 10000.
        /// </summary>
        private double timerInterval = 100.0;
        private DateTime originalTime;
        private readonly SortedDictionary<string, DateTime> savedTimes = new SortedDictionary<string, DateTime>();
        private readonly Timer timer = new Timer();
        private TimeSpan elapsed;
        private TimeSpan timeIncrease;
        private TimeSpan duration;
        private TimeSpan tickInterval;

        #endregion
    }

    #endregion

    #region Shadow sim control

    /// <summary>
    /// Control for the shadow simulation tool
    /// </summary>
    public partial class ShadowSimControl : ToolOptionsControl
    {
        #region Constructors

        public ShadowSimControl() : this(null)
        {
        }

        /// <summary>
        /// Standard constructor. Creates a new ShadowSimControl object.
        /// </summary>
        public ShadowSimControl(ShadowSimTool parentTool) : base(parentTool)
        {
            // The Save Video button is disabled and the control is made shorter by its height plus
            // a 6-pixel gap, so it does not take up space in the panel.
            InitializeComponent();
            // shrink by the save video button
            Height -= (btnSaveVideo.Height + 6);
            // disable save video control
            btnSaveVideo.Enabled = false;
            // update displayed values
            UpdateControlValues();
            // When the designer constructor passes a null tool, both update methods return without
            // changing anything.
            UpdateSmcValueControls();
        }

        #endregion

        #region Properties

        private ShadowSimTool ShadowTool
        {
            get { return ParentTool as ShadowSimTool; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The maximum is the playback duration in milliseconds, matching the values that
        /// UpdateProgressPosition receives.
        /// </summary>
        internal void SetProgressBarMinMax(int max)
        {
            pbSimulation.Minimum = 0;
            pbSimulation.Maximum = max;
            pbSimulation.Value = 0;
        }

        internal void UpdateProgressPosition(int val)
        {
            pbSimulation.Value = val;
        }

        /// <summary>
        /// The updating flag keeps the numeric editor change handlers from writing these values
        /// back into the tool and stopping the simulation while the editors are being filled.
        /// </summary>
        internal void UpdateControlValues()
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            if (tool == null)
                return;
            // updating flag
            updating = true;
            // update values
            numSimulationLength.Value = tool.SimulationLength;
            numTimerLength.Value = tool.TimerLength;
            numInterval.Value = tool.TimerInterval;
            // updating flag
            updating = false;
        }

        internal void UpdateSmcValueControls()
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            // The sun data may be missing, so the labels keep their designer text in that case.
            if (tool == null || !tool.HasValidData)
                return;
            // values
            lblLatitudeValue.Text = String.Format("{0:#0.000000}°", Util.RadiansToDegrees(tool.SunAndMoonData.Latitude));
            lblLongitudeValue.Text = String.Format("{0:#0.000000}°", Util.RadiansToDegrees(tool.SunAndMoonData.Longitude));
            lblDateTimeValue.Text = tool.SunAndMoonData.ShortDateTimeString;
            // video
            UpdateSaveVideoControl();
        }

        private void UpdateSaveVideoControl()
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            if (tool == null)
                return;
            // setting
            btnPlay.Visible = !tool.IsRunning;
            btnStop.Visible = tool.IsRunning;
        }

        /// <summary>
        /// Called from the editor handlers. The running check avoids refreshing the labels when
        /// nothing is playing.
        /// </summary>
        private void StopSimulation()
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            if (tool == null)
                return;
            // stop simulation
            if (tool.IsRunning)
                tool.StopSimulation();
        }

        #endregion

        #region Event methods

        private void btnSunAndMoonProps_Click(object sender, EventArgs e)
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            if (tool == null || !tool.HasValidData)
                return;
            // datadialog
            if (tool.SunAndMoonData.ShowDialog() == DialogResult.OK)
            {
                // update view
                tool.SunAndMoonData.ApplyToViewMap(tool.ViewMap);
                tool.ViewMap.ViewForm.Refresh();
                // update displayed values
                UpdateSmcValueControls();
            }
        }

        /// <summary>
        /// The ValueChanging and ValueChanged handlers do the same thing, so the tool picks up a
        /// value while it is being edited as well as when it is committed. Any change stops a
        /// running animation.
        /// </summary>
        private void numSimulationLength_ValueChanging(object sender, EventArgs e)
        {
            // prevent recursive updating
            if (updating)
                return;
            // set length in hours
            if (ShadowTool != null)
                ShadowTool.SimulationLength = numSimulationLength.Value;
            // stop simulation
            StopSimulation();
        }

        private void numSimulationLength_ValueChanged(object sender, EventArgs e)
        {
            // prevent recursive updating
            if (updating)
                return;
            // set length
            if (ShadowTool != null)
                ShadowTool.SimulationLength = numSimulationLength.Value;
            // stop simulation
            StopSimulation();
        }

        private void numTimerLength_ValueChanging(object sender, EventArgs e)
        {
            // prevent recursive updating
            if (updating)
                return;
            // set duration in seconds
            if (ShadowTool != null)
                ShadowTool.TimerLength = numTimerLength.Value;
            // stop simulation
            StopSimulation();
        }

        private void numTimerLength_ValueChanged(object sender, EventArgs e)
        {
            // prevent recursive updating
            if (updating)
                return;
            // set duration
            if (ShadowTool != null)
                ShadowTool.TimerLength = numTimerLength.Value;
            // stop simulation
            StopSimulation();
        }

        private void numInterval_ValueChanging(object sender, EventArgs e)
        {
            // prevent recursive updating
            if (updating)
                return;
            // set timer interval in milliseconds
            if (ShadowTool != null)
                ShadowTool.TimerInterval = numInterval.Value;
            // stop simulation
            StopSimulation();
        }

        private void numInterval_ValueChanged(object sender, EventArgs e)
        {
            // prevent recursive updating
            if (updating)
                return;
            // set interval
            if (ShadowTool != null)
                ShadowTool.TimerInterval = numInterval.Value;
            // stop simulation
            StopSimulation();
        }

        /// <summary>
        /// Clicking the button itself, not the list, goes back to the time saved at the last
        /// activation or start. There is no HasValidData check here, so a tool without sun data
        /// ends up in the catch block.
        /// </summary>
        private void dropDownLatest_Click(object sender, EventArgs e)
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            if (tool == null)
                return;
            try
            {
                // reset original date time
                tool.SunAndMoonData.Time = tool.OriginalTime;
                tool.SunAndMoonData.ApplyToViewMap(tool.ViewMap);
                tool.ViewMap.ViewForm.Refresh();
                // update displayed values
                UpdateSmcValueControls();
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }

        /// <summary>
        /// The list is rebuilt from the tool's saved times every time the popup opens, so it always
        /// shows the current dictionary.
        /// </summary>
        private void dropDownSaved_PopupOpening(object sender, EventArgs e)
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            if (tool == null)
                return;
            try
            {
                // clear the items
                dropDownLatest.ListBox.Items.Clear();
                // add times
                foreach (KeyValuePair<string, DateTime> savedTime in tool.SavedTimes)
                    dropDownLatest.ListBox.Items.Add(savedTime);
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }

        /// <summary>
        /// The list is the source here: the dictionary is cleared and refilled from the list items.
        /// An item that is not a string/DateTime pair, or a repeated key, is logged and skipped.
        /// </summary>
        private void dropDownLatest_ListItemsChanged(object sender, EventArgs e)
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            if (tool == null)
                return;
            // clear the saved times
            tool.SavedTimes.Clear();
            // save list items
            foreach (object item in dropDownLatest.ListBox.Items)
            {
                try
                {
                    KeyValuePair<string, DateTime> savedTime = (KeyValuePair<string, DateTime>)item;
                    tool.SavedTimes.Add(savedTime.Key, savedTime.Value);
                }
                catch (Exception ex)
                {
                    Logging.Log(this, ex);
                }
            }
        }

        private void dropDownLatest_ListSelectionChanged(object sender, EventArgs e)
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            if (tool == null)
                return;
            try
            {
                if (dropDownLatest.ListBox.SelectedItem != null && tool.HasValidData)
                {
                    // The selected item holds the DateTime itself, so choosing a saved time does
                    // not have to parse the display text.
                    tool.SunAndMoonData.Time = ((KeyValuePair<string, DateTime>)
                            dropDownLatest.ListBox.SelectedItem).Value;
                    tool.SunAndMoonData.ApplyToViewMap(tool.ViewMap);
                    tool.ViewMap.ViewForm.Refresh();
                    // update displayed values
                    UpdateSmcValueControls();
                }
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            if (tool == null || !tool.HasValidData)
                return;
            // stop the animation
            tool.StopSimulation();
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            if (tool == null || !tool.HasValidData)
                return;
            // start the animation
            tool.StartSimulation();
        }

        private void btnSaveVideo_Click(object sender, EventArgs e)
        {
            // get tool
            ShadowSimTool tool = ParentTool as ShadowSimTool;
            if (tool == null || !tool.HasValidData)
                return;
            // save video
            tool.SaveVideo();
        }

        #endregion

        #region Variables

        private bool updating;

        #endregion
    }

    #endregion
}
