/*
 * Keeps a ToolMultiCopyOptions object and its editors in step in both directions. The constructor
 * calls RefreshOptions, which removes option items that the permission flags forbid and then
 * copies the option values into the controls. While it does so, the valueChanging flag silences
 * the event handlers so they don't write those values straight back. After that, every user edit
 * writes one control's value into options and calls the tool's UpdateCursor. Numeric editors
 * handle both ValueChanging and ValueChanged with the same body, so options change while a value
 * is being edited and again when it is committed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cad.CyGUI.Controls;
using Cad.CyMath.Geo3D;
using static Cad.CyMath.Util;
using Cad.CyUtil;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Cad.CyGUI;
using Cad.CyGUI.Base;
using Cad.CyUtil.Configuration;

namespace Cad.CyCore.Tools.MultiCopy
{
    public partial class ToolMultiCopyOptionsControl : ToolOptionsControl
    {
        #region » Fields

        /// <summary>
        /// Can be null when the parameterless constructor is used; every handler and RefreshOptions
        /// then return without doing anything.
        /// </summary>
        private readonly ToolMultiCopyOptions options;
        /// <summary>
        /// Set only during RefreshOptions. It tells the handlers that a change came from code, not
        /// from the user.
        /// </summary>
        private bool valueChanging = false;

        #endregion

        #region » Constructor

        public ToolMultiCopyOptionsControl()
            : this(null, null)
        { }

        public ToolMultiCopyOptionsControl(ToolMultiCopy parentTool, ToolMultiCopyOptions options)
            : base(parentTool)
        {
            // Must run before RefreshOptions, which reads and fills the controls that this call
            // creates.
            InitializeComponent();

            this.options = options;

            RefreshOptions();
        }

        #endregion

        #region » Properties

        /// <summary>
        /// Null when ParentTool is not a ToolMultiCopy. ProcessToolUpdate dereferences it, so every
        /// handler that gets past its guard needs such a parent.
        /// </summary>
        private ToolMultiCopy tool
        {
            get { return ParentTool as ToolMultiCopy; }
        }

        #endregion

        #region » Methods

        /// <summary>
        /// Items are removed before any values are assigned, so a control is never set to an item
        /// that is about to disappear. Removed items are not added back here.
        /// </summary>
        private void RefreshOptions()
        {
            if (options == null)
                return;

            valueChanging = true;

            // Each missing flag removes the radio item whose DataValue equals the enum cast to
            // int. This relies on those ints matching the designer's DataValues (0 to 4 for
            // direction, 0 to 3 for plane); if nothing matches, nothing is removed.
            if (FlagSet.AllFlagsSet(options.Permissions, MultiCopyPermissionFlags.Direction0) == false)
                RemoveValueListItem(optDirection, (int)MultiCopyDirectionType.Direction0);

            if (FlagSet.AllFlagsSet(options.Permissions, MultiCopyPermissionFlags.Direction90) == false)
                RemoveValueListItem(optDirection, (int)MultiCopyDirectionType.Direction90);

            if (FlagSet.AllFlagsSet(options.Permissions, MultiCopyPermissionFlags.Direction180) == false)
                RemoveValueListItem(optDirection, (int)MultiCopyDirectionType.Direction180);

            if (FlagSet.AllFlagsSet(options.Permissions, MultiCopyPermissionFlags.Direction270) == false)
                RemoveValueListItem(optDirection, (int)MultiCopyDirectionType.Direction270);

            if (FlagSet.AllFlagsSet(options.Permissions, MultiCopyPermissionFlags.DirectionAngle) == false)
                RemoveValueListItem(optDirection, (int)MultiCopyDirectionType.DirectionAngle);

            if (FlagSet.AllFlagsSet(options.Permissions, MultiCopyPermissionFlags.PlaneXY) == false)
                RemoveValueListItem(optPlane, (int)PlaneType.PlaneXY);

            if (FlagSet.AllFlagsSet(options.Permissions, MultiCopyPermissionFlags.PlaneXZ) == false)
                RemoveValueListItem(optPlane, (int)PlaneType.PlaneXZ);

            if (FlagSet.AllFlagsSet(options.Permissions, MultiCopyPermissionFlags.PlaneYZ) == false)
                RemoveValueListItem(optPlane, (int)PlaneType.PlaneYZ);

            if (FlagSet.AllFlagsSet(options.Permissions, MultiCopyPermissionFlags.PlaneSelf) == false)
                RemoveValueListItem(optPlane, (int)PlaneType.PlaneSelf);

            if (FlagSet.AllFlagsSet(options.Permissions, MultiCopyPermissionFlags.DirectionIncreaseAngle) == false)
                numIncreaseAngle.Enabled = false;
            else
                numIncreaseAngle.Enabled = true;

            // Called before the values are read below, so the controls show whatever
            // ApplyPermissions leaves in options.
            options.ApplyPermissions();

            // Grössen setzen

            numQuantity.Value = options.NumberOfCopies;
            numDistance.Value = options.Distance;
            chkUseClearance.Checked = options.UseClearance;
            numIncreaseDistance.Value = options.IncreaseDistance;
            numIncreaseLevel.Value = options.IncreaseLevel;
            numIncreaseRotateZ.Value = options.IncreaseRotateZ;

            // Radiobuttons checken

            optPlane.Value = (int)options.Plane;
            optDirection.Value = (int)options.Direction;

            // This editor shows options.Angle, while its handlers write options.UserAngle.
            numDirectionAngle.Value = options.Angle;
            numIncreaseAngle.Value = options.IncreaseAngle;

            // Decided from options.Direction, which was assigned to optDirection just above.
            UpdateDirectionAngleEnabled();

            // Cleared last, so later user edits reach options again.
            valueChanging = false;
        }

        /// <summary>
        /// Returns the first item whose DataValue equals the enum's int, or null. Equals on a boxed
        /// value matches only a boxed int, and the designer stores plain int literals.
        /// </summary>
        private ValueListItem GetDirectionItem(MultiCopyDirectionType value)
        {
            foreach (ValueListItem item in optDirection.Items)
            {
                if (item.DataValue.Equals((int)value))
                    return item;
            }

            return null;
        }

        private ValueListItem GetPlaneItem(PlaneType value)
        {
            foreach (ValueListItem item in optPlane.Items)
            {
                if (item.DataValue.Equals((int)value))
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Removes only the first matching item. The removal happens after the loop, so the
        /// collection is not changed while it is being enumerated. A null option set or a value
        /// with no matching item is a no-op.
        /// </summary>
        private void RemoveValueListItem(UltraOptionSet ultraOption, int value)
        {
            if (ultraOption == null)
                return;

            ValueListItem itemToRemove = null;
            foreach (ValueListItem item in ultraOption.Items)
            {
                if (item.DataValue.Equals(value))
                {
                    itemToRemove = item;
                    break;
                }
            }

            if (itemToRemove != null)
                ultraOption.Items.Remove(itemToRemove);
        }

        /// <summary>
        /// The free angle editor is usable only for DirectionAngle; each of the other directions
        /// disables it.
        /// </summary>
        private void UpdateDirectionAngleEnabled()
        {
            numDirectionAngle.Enabled = (options.Direction == MultiCopyDirectionType.DirectionAngle);
        }

        private void ProcessToolUpdate()
        {
            tool.UpdateCursor();
        }

        #endregion

        #region » Events

        /// <summary>
        /// Passes false to Finish; nothing happens without a parent tool.
        /// </summary>
        private void button_Finish(object sender, EventArgs e)
        {
            if (ParentTool != null)
                ParentTool.Finish(false);
        }

        /// <summary>
        /// Looks up the tool's category in the global configuration and hands it to
        /// options.WriteDefaults. A null category skips the call. The controls are not refreshed
        /// afterwards.
        /// </summary>
        private void DefaultsClick(object sender, EventArgs e)
        {
            // Den Namen aus dem Tool holen
            string configCatName = GlobalConfig.GetCategoryName(CyConfigCategoryType.Tool, ParentTool);

            // Diese Kategorie aus der Config holen
            CyConfigCategory configCat = GlobalConfig.Categories[configCatName, true];

            if (configCat != null)
            {
                options.WriteDefaults(new CyDialogDefaultsEventArgs(configCat));
            }
        }

        private void numQuantity_ValueChanging(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            // The cast truncates, so 2.7 becomes 2. The designer limits the editor to 1 through
            // 1000.
            options.NumberOfCopies = (int)numQuantity.Value;

            ProcessToolUpdate();
        }

        private void numQuantity_ValueChanged(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            options.NumberOfCopies = (int)numQuantity.Value;

            ProcessToolUpdate();
        }

        private void numDistance_ValueChanging(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            // The designer caps this editor at 1000; there is no lower limit set here.
            options.Distance = numDistance.Value;

            ProcessToolUpdate();
        }

        private void numDistance_ValueChanged(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            options.Distance = numDistance.Value;

            ProcessToolUpdate();
        }

        private void chkUseClearance_CheckedChanged(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            // A checkbox raises only CheckedChanged, so this handler has no ValueChanging twin.
            options.UseClearance = chkUseClearance.Checked;

            ProcessToolUpdate();
        }

        private void numIncreaseDistance_ValueChanging(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            // The designer allows values down to -100, so increments can shrink the spacing.
            options.IncreaseDistance = numIncreaseDistance.Value;

            ProcessToolUpdate();
        }

        private void numIncreaseDistance_ValueChanged(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            options.IncreaseDistance = numIncreaseDistance.Value;

            ProcessToolUpdate();
        }

        private void numIncreaseLevel_ValueChanging(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            // The designer gives this editor the same -100 lower bound as the distance increment.
            options.IncreaseLevel = numIncreaseLevel.Value;

            ProcessToolUpdate();
        }

        private void numIncreaseLevel_ValueChanged(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            options.IncreaseLevel = numIncreaseLevel.Value;

            ProcessToolUpdate();
        }

        private void numIncreaseRotateZ_ValueChanging(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            // The designer limits this editor to ±2π, the bounds set on every angle editor here.
            options.IncreaseRotateZ = numIncreaseRotateZ.Value;

            ProcessToolUpdate();
        }

        private void numIncreaseRotateZ_ValueChanged(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            options.IncreaseRotateZ = numIncreaseRotateZ.Value;

            ProcessToolUpdate();
        }

        private void optPlane_ValueChanged(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            // The cast unboxes the selected item's DataValue, so the item must hold a boxed int.
            options.Plane = (PlaneType)optPlane.Value;
            ProcessToolUpdate();
        }

        private void optDirection_ValueChanged(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            options.Direction = (MultiCopyDirectionType)optDirection.Value;
            // Runs after Direction is stored, because UpdateDirectionAngleEnabled reads
            // options.Direction rather than the control.
            UpdateDirectionAngleEnabled();
            ProcessToolUpdate();
        }

        private void numDirectionAngle_ValueChanging(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            // Writes UserAngle, not the Angle property that RefreshOptions loads into this editor.
            options.UserAngle = numDirectionAngle.Value;

            ProcessToolUpdate();
        }

        private void numDirectionAngle_ValueChanged(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            options.UserAngle = numDirectionAngle.Value;

            ProcessToolUpdate();
        }

        private void numIncreaseAngle_ValueChanging(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            options.IncreaseAngle = numIncreaseAngle.Value;

            ProcessToolUpdate();
        }

        private void numIncreaseAngle_ValueChanged(object sender, EventArgs e)
        {
            if (valueChanging || options == null)
                return;

            // The editor can still fire while disabled by the DirectionIncreaseAngle check; this
            // handler does not test that flag.
            options.IncreaseAngle = numIncreaseAngle.Value;

            ProcessToolUpdate();
        }

        #endregion
    }
}
