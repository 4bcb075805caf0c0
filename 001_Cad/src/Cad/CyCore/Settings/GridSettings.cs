/*
 * Holds the grid options (on/off, grid size and the radial-grid options) as dialog data that
 * supplies its own settings page and loads and saves its values in a config category. The radial
 * division has a floor of one degree in radians, applied by the property getter and setter, by
 * ReadDefaults and by CopyAppTypeMembers. Because CopyAppTypeMembers serves both the copy
 * constructor and CopyValuesTo, clones and dialog copies are clamped too. WriteDefaults stores the
 * raw field.
 */
using Cad.CyMath;
using Cad.CyGUI.Base;
using Cad.CyUtil.Configuration;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings {
    public class GridSettings : CyDialogData,
            ICyDialogPageProvider, ICyDialogDefaultsProvider {
        private bool enabled;
        private float gridSize;
        private bool radialGridEnabled;
        private double radialDivision;
        private bool radialLengthDivision;
        private bool radialProjectPoint;
        /// <summary>
        /// One degree expressed in radians, about 0.01745; this is the lower bound for
        /// radialDivision.
        /// </summary>
        private static readonly double MIN_RADIAL_DIVISION = Util.DegreesToRadians(1.0);

        public GridSettings() {
            enabled = true;
            gridSize = 0.5f;
            radialGridEnabled = false;
            // 15 degrees, about 0.2618 radians; ReadDefaults falls back to the same value.
            radialDivision = Util.DegreesToRadians(15.0);
            radialLengthDivision = false;
            radialProjectPoint = true;
        }

        /// <summary>
        /// The base constructor copies the base data, then CopyAppTypeMembers copies the grid
        /// fields and clamps the division.
        /// </summary>
        public GridSettings(GridSettings source)
                : base(source) {
            source.CopyAppTypeMembers(this);
        }

        public bool Enabled {
            get {
                return enabled;
            }
            set {
                enabled = value;
            }
        }

        public float GridSize {
            get {
                return gridSize;
            }
            set {
                gridSize = value;
            }
        }

        public bool RadialGridEnabled {
            get {
                return radialGridEnabled;
            }
            set {
                radialGridEnabled = value;
            }
        }
        
        /// <summary>
        /// Clamped on both get and set. For example, setting 0.005 stores and returns about 0.01745
        /// (one degree), while 0.5 passes through unchanged.
        /// </summary>
        public double RadialDivision {
            get {
                return Util.Max(radialDivision, MIN_RADIAL_DIVISION);
            }
            set {
                radialDivision = Util.Max(value, MIN_RADIAL_DIVISION);
            }
        }

        public bool RadialProjectPoint {
            get {
                return radialProjectPoint;
            }
            set {
                radialProjectPoint = value;
            }
        }

        public bool RadialLengthDivision {
            get {
                return radialLengthDivision;
            }
            set {
                radialLengthDivision = value;
            }
        }

        /// <summary>
        /// Throws on null. Copying onto itself, or onto anything that is not GridSettings, does
        /// nothing.
        /// </summary>
        public override void CopyValuesTo(CyDialogData destination) {
            if (destination == null) {
                throw new Cad.CyUtil.BaseArgumentNullException("destination");
            }
            if (destination == this) {
                return;
            }

            GridSettings gridSettings = destination as GridSettings;
            if (gridSettings == null) {
                return;
            }

            this.CopyAppTypeMembers(gridSettings);
        }

        /// <summary>
        /// Binds a new page to this object and adds it under the parent node when one is given,
        /// otherwise at the container's top level. Returns false only for null args.
        /// </summary>
        public bool AddDialogPages(CyDialogPageArgs args) {
            if (args == null) {
                return false;
            }

            GridSettingsPage gridSettingsPage = new GridSettingsPage();
            gridSettingsPage.SetDataReference(this);
            gridSettingsPage.ListImage = ResourceHelper.LoadBitmap("imgGridSettingsPage");
            gridSettingsPage.TreeImage = null;

            if (args.ParentPageNode != null) {
                args.ParentPageNode.PageNodes.Add(gridSettingsPage);
            } else {
                args.PageContainer.PageNodes.Add(gridSettingsPage);
            }

            return true;
        }

        /// <summary>
        /// Returns false without changing any field when the args have no config category; each
        /// read passes the constructor's default as its second argument.
        /// </summary>
        public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs) {
            CyConfigCategory category = eventArgs.ConfigCategory;
            if (category == null) {
                return false;
            }

            enabled = category.GetValue<bool>("Enabled", true);
            gridSize = category.GetValue<float>("GridSize", 0.5f);
            radialGridEnabled = category.GetValue<bool>("RadialGridEnabled", false);
            // Several config keys differ from the field names here and below, and they must stay
            // in step with WriteDefaults.
            radialDivision = category.GetValue<double>("RadialGridDivision", 
                    Util.DegreesToRadians(15.0));
            radialLengthDivision = category.GetValue<bool>("UseLengthDivision", false);
            radialProjectPoint = category.GetValue<bool>("UsePointProjection", true);
            // Clamped after reading, so a stored value under one degree cannot get into the field.
            radialDivision = Util.Max(radialDivision, MIN_RADIAL_DIVISION);
            return true;
        }

        /// <summary>
        /// Writes the raw fields and returns what PersistChanges reports, or false when there is no
        /// category.
        /// </summary>
        public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs) {
            CyConfigCategory category = eventArgs.ConfigCategory;
            if (category == null) {
                return false;
            }

            category.SetValue("Enabled", enabled);
            category.SetValue("GridSize", gridSize);
            category.SetValue("RadialGridEnabled", radialGridEnabled);
            category.SetValue("RadialGridDivision", radialDivision);
            category.SetValue("UseLengthDivision", radialLengthDivision);
            category.SetValue("UsePointProjection", radialProjectPoint);
            return category.Configuration.PersistChanges();
        }

        public override object Clone() {
            return new GridSettings(this);
        }

        private void CopyAppTypeMembers(GridSettings destination) {
            destination.enabled = this.enabled;
            destination.gridSize = this.gridSize;
            destination.radialGridEnabled = this.radialGridEnabled;
            destination.radialDivision = Util.Max(this.radialDivision, MIN_RADIAL_DIVISION);
            destination.radialLengthDivision = this.radialLengthDivision;
            destination.radialProjectPoint = this.radialProjectPoint;
        }
    }
}
