/*
 * Gathers the application's settings groups into one dialog object: the constructor creates ten
 * settings objects, adds them to the inherited dataObjects list and keeps the value each Add
 * returns, and the typed properties read the objects back through those indexes. An optional
 * update group is added later by AppendUpdateSettings, and only when the update manager is
 * available. The ShowCommon flag decides which subset GetDataFromObject hands to the dialog, which
 * title the dialog gets and whether FinalizeUpdate writes anything. Edited copies come back
 * through ApplyDataToObject, which finds each one's slot by type in GetListIndex and copies its
 * values into the stored object.
 */
using System;
using System.Collections;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Update;
using Cad.MiveTro.Settings;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings {
    /// <summary>
    /// Builds on CyDialogObject, whose dataObjects list holds the settings objects that the index
    /// fields below point into.
    /// </summary>
    public class AppSettings : CyDialogObject {
        /// <summary>
        /// Chooses between the two page subsets. Set it through ShowCommon before the dialog asks
        /// for data, because PreparePageDialog, GetDataFromObject and FinalizeUpdate all read it.
        /// </summary>
        private bool onlyCommonSettings;
        /// <summary>
        /// These indexes are set once in the constructor. GetListIndex must return the matching
        /// field for each settings type, or applied edits land in the wrong object.
        /// </summary>
        private readonly int unitIndex;
        private readonly int gridIndex;
        private readonly int selectionIndex;
        private readonly int snapIndex;
        private readonly int pathIndex;
        private readonly int commonIndex;
        private readonly int toolIndex;
        private readonly int messageIndex;
        private readonly int inputIndex;
        private readonly int snapOnObjectsIndex;
        /// <summary>
        /// Stays -1 until AppendUpdateSettings adds the update group. While it is -1, Update
        /// returns null and GetListIndex gives UpdateSettings no slot.
        /// </summary>
        private int updateIndex;

        public AppSettings() {
            UnitSettings unitSettings = new UnitSettings();
            GridSettings gridSettings = new GridSettings();
            SelectionSettings selectionSettings = new SelectionSettings();
            SnapSettings snapSettings = new SnapSettings();
            PathSettings pathSettings = new PathSettings();
            CommonSettings commonSettings = new CommonSettings();
            ToolSettings toolSettings = new ToolSettings();
            MessageSettings messageSettings = new MessageSettings();
            InputSettings inputSettings = new InputSettings();
            SnapOnObjectsSettings snapOnObjectsSettings = new SnapOnObjectsSettings();

            // The order of these Add calls fixes each index. Snap-on-objects is added right after
            // snap, not in the order the objects were created.
            unitIndex = dataObjects.Add(unitSettings);
            gridIndex = dataObjects.Add(gridSettings);
            selectionIndex = dataObjects.Add(selectionSettings);
            snapIndex = dataObjects.Add(snapSettings);
            snapOnObjectsIndex = dataObjects.Add(snapOnObjectsSettings);
            pathIndex = dataObjects.Add(pathSettings);
            commonIndex = dataObjects.Add(commonSettings);
            toolIndex = dataObjects.Add(toolSettings);
            messageIndex = dataObjects.Add(messageSettings);
            inputIndex = dataObjects.Add(inputSettings);
            updateIndex = -1;
        }

        public bool ShowCommon {
            get {
                return onlyCommonSettings;
            }
            set {
                onlyCommonSettings = value;
            }
        }

        public UnitSettings Unit {
            get {
                return dataObjects[unitIndex] as UnitSettings;
            }
        }

        public GridSettings Grid {
            get {
                return dataObjects[gridIndex] as GridSettings;
            }
        }

        public SelectionSettings Selection {
            get {
                return dataObjects[selectionIndex] as SelectionSettings;
            }
        }

        public SnapSettings Snap {
            get {
                return dataObjects[snapIndex] as SnapSettings;
            }
        }

        public SnapOnObjectsSettings SnapOnObjects {
            get {
                return dataObjects[snapOnObjectsIndex] as SnapOnObjectsSettings;
            }
        }

        public PathSettings Path {
            get {
                return dataObjects[pathIndex] as PathSettings;
            }
        }

        public CommonSettings Common {
            get {
                return dataObjects[commonIndex] as CommonSettings;
            }
        }

        public ToolSettings Tool {
            get {
                return dataObjects[toolIndex] as ToolSettings;
            }
        }

        public MessageSettings Message {
            get {
                return dataObjects[messageIndex] as MessageSettings;
            }
        }

        /// <summary>
        /// Returns null until AppendUpdateSettings has run with the update manager available, so
        /// callers must check for null, as ReadDefaults and FinalizeUpdate do.
        /// </summary>
        public UpdateSettings Update {
            get {
                if (updateIndex >= 0) {
                    return dataObjects[updateIndex] as UpdateSettings;
                } else
                    return null;
            }
        }

        public InputSettings Input {
            get {
                return dataObjects[inputIndex] as InputSettings;
            }
        }

        /// <summary>
        /// Adds the update group at most once, because a second call returns at the first check.
        /// When the update manager is unavailable nothing is added and updateIndex stays -1, so a
        /// later call can still try again.
        /// </summary>
        public void AppendUpdateSettings() {
            if (updateIndex >= 0) {
                return;
            }
            if (UpdateManager.IsAvailable) {
                UpdateSettings settings = new UpdateSettings();
                updateIndex = dataObjects.Add(settings);

                // When the dialog applies this object, its UpdateOptions are copied into
                // UpdateManager.Options, so the manager's own options follow the edit.
                settings.AppliedToObject += delegate (object sender, CyUpdateDialogEventArgs args) {
                    UpdateSettings us = sender as UpdateSettings;
                    if (us != null) {
                        UpdateManager.Options.CopyValuesFrom(us.UpdateOptions);
                    }
                };
            }
        }

        /// <summary>
        /// For each group the args built with a false flag are tried first. A false return
        /// (GridSettings returns false only when the args carry no config category) triggers a
        /// second read with the single-argument constructor. The update group is read only if it
        /// has been appended.
        /// </summary>
        public void ReadDefaults() {
            if (!Unit.ReadDefaults(new CyDialogDefaultsEventArgs(Unit, false))) {
                Unit.ReadDefaults(new CyDialogDefaultsEventArgs(Unit));
            }

            if (!Grid.ReadDefaults(new CyDialogDefaultsEventArgs(Grid, false))) {
                Grid.ReadDefaults(new CyDialogDefaultsEventArgs(Grid));
            }

            if (!Selection.ReadDefaults(new CyDialogDefaultsEventArgs(Selection, false))) {
                Selection.ReadDefaults(new CyDialogDefaultsEventArgs(Selection));
            }

            if (!Snap.ReadDefaults(new CyDialogDefaultsEventArgs(Snap, false))) {
                Snap.ReadDefaults(new CyDialogDefaultsEventArgs(Snap));
            }

            if (!SnapOnObjects.ReadDefaults(new CyDialogDefaultsEventArgs(SnapOnObjects,false))) {
                SnapOnObjects.ReadDefaults(new CyDialogDefaultsEventArgs(SnapOnObjects));
            }

            if (!Path.ReadDefaults(new CyDialogDefaultsEventArgs(Path, false))) {
                Path.ReadDefaults(new CyDialogDefaultsEventArgs(Path));
            }

            if (!Common.ReadDefaults(new CyDialogDefaultsEventArgs(Common, false))) {
                Common.ReadDefaults(new CyDialogDefaultsEventArgs(Common));
            }

            if (!Tool.ReadDefaults(new CyDialogDefaultsEventArgs(Tool, false))) {
                Tool.ReadDefaults(new CyDialogDefaultsEventArgs(Tool));
            }

            if (!Message.ReadDefaults(new CyDialogDefaultsEventArgs(Message, false))) {
                Message.ReadDefaults(new CyDialogDefaultsEventArgs(Message));
            }

            if (!Input.ReadDefaults(new CyDialogDefaultsEventArgs(Input, false))) {
                Input.ReadDefaults(new CyDialogDefaultsEventArgs(Input));
            }

            if (Update != null) {
                if (!Update.ReadDefaults(new CyDialogDefaultsEventArgs(Update, false))) {
                    Update.ReadDefaults(new CyDialogDefaultsEventArgs(Update));
                }
            }
        }

        /// <summary>
        /// Sets the dialog title by the ShowCommon flag and makes data and defaults events shared
        /// across pages before the base class prepares the pages.
        /// </summary>
        public override IList PreparePageDialog(CyDialogPageArgs args) {
            if (onlyCommonSettings) {
                args.PageDialog.Text = ResourceHelper.GetString("strCommonSettingsDialogTitle");
            } else {
                args.PageDialog.Text = ResourceHelper.GetString("strAppSettingsDialogTitle");
            }
            args.PageDialog.DataEventHandling = PageEventHandlingType.Shared;
            args.PageDialog.DefaultsEventHandling = PageEventHandlingType.Shared;

            return base.PreparePageDialog(args);
        }

        /// <summary>
        /// Builds the list of groups the dialog edits, cloning each one when deepCopyDataObjects is
        /// true so edits stay off the stored objects until they are applied.
        /// </summary>
        public override IList GetDataFromObject(bool deepCopyDataObjects) {
            CyDialogDataList result = new CyDialogDataList(dataObjects.Parent, dataObjects.Count);

            for (int i = 0; i < dataObjects.Count; ++i) {
                // With ShowCommon set, path, common, message and update are left out and the other
                // seven groups are kept. Without it the reverse holds, so the two modes split the
                // groups between them. While updateIndex is -1 no loop index equals it, so that
                // test never matches.
                if (onlyCommonSettings && (i == pathIndex || i == commonIndex
                        || i == messageIndex || i == updateIndex)) {
                    continue;
                } else if (!onlyCommonSettings && (i == unitIndex || i == gridIndex
                        || i == selectionIndex || i == snapIndex || i == toolIndex 
                        || i == inputIndex || i == snapOnObjectsIndex)) {
                    continue;
                } 
                result.Add((deepCopyDataObjects ? dataObjects[i].Clone() : dataObjects[i])
                    as CyDialogData);
            }

            return result;
        }

        /// <summary>
        /// Copies each returned group into its stored counterpart. Items that are not CyDialogData,
        /// or whose type GetListIndex does not know, are skipped, and the result is true whenever
        /// the list itself is not null.
        /// </summary>
        public override bool ApplyDataToObject(IList modifiedDataObjects, 
                CyDialogChangeEventArgs eventArgs) {
            if (modifiedDataObjects == null) {
                return false;
            }
            for (int i = 0; i < modifiedDataObjects.Count; ++i) {
                CyDialogData data = modifiedDataObjects[i] as CyDialogData;
                if (data == null) {
                    continue;
                }
                int sourceIndex = GetListIndex(data);
                if (sourceIndex >= 0) {
                    dataObjects[sourceIndex].CopyValuesFrom(data);
                }
            }
            return true;
        }

        /// <summary>
        /// Single-object variant. It returns false on null or on a type with no slot, and that
        /// includes UpdateSettings before AppendUpdateSettings has added one.
        /// </summary>
        public override bool ApplyDataToObject(CyDialogData modifiedData, 
                CyDialogChangeEventArgs eventArgs) {
            if (modifiedData == null) {
                return false;
            }
            int sourceIndex = GetListIndex(modifiedData);
            if (sourceIndex < 0) {
                return false;
            }
            dataObjects[sourceIndex].CopyValuesFrom(modifiedData);

            return true;
        }

        /// <summary>
        /// Writes defaults only for the path, common, message, input and (if present) update
        /// groups, and nothing at all in ShowCommon mode. Persistence is suppressed while they
        /// write. The finally block clears the flag even if a write throws, then persists pending
        /// changes.
        /// </summary>
        public override void FinalizeUpdate(bool initializeResult) {
            if (onlyCommonSettings) {
                return;
            }
            try
            {
                GlobalConfig.UserConfig.SuppressPersistence = true;
                Path.WriteDefaults(new CyDialogDefaultsEventArgs(Path,true));
                Common.WriteDefaults(new CyDialogDefaultsEventArgs(Common,true));
                Message.WriteDefaults(new CyDialogDefaultsEventArgs(Message,true));
                // Input is written with a false flag where the other groups pass true.
                Input.WriteDefaults(new CyDialogDefaultsEventArgs(Input, false));
            
                if (Update != null) {
                    Update.WriteDefaults(new CyDialogDefaultsEventArgs(Update,true));
                }
            }
            finally {
            // The flag is cleared first, and pending changes are persisted only if the
            // configuration reports any.
            GlobalConfig.UserConfig.SuppressPersistence = false;
            if (GlobalConfig.UserConfig.HasUnpersistedChanges) {
                GlobalConfig.UserConfig.PersistChanges();
            }	}
        }

        // Hard-coded type checks
        private int GetListIndex(CyDialogData data) {
            // Tests the runtime type in this order and the first match decides; unknown types give
            // -1. UpdateSettings maps to updateIndex, which is also -1 until it is appended, so
            // callers treat both cases the same way.
            if (data is UnitSettings) {
                return unitIndex;
            } else if (data is GridSettings) {
                return gridIndex;
            } else if (data is SelectionSettings) {
                return selectionIndex;
            } else if (data is SnapSettings) {
                return snapIndex;
            } else if (data is PathSettings) {
                return pathIndex;
            } else if (data is CommonSettings) {
                return commonIndex;
            } else if (data is ToolSettings) {
                return toolIndex;
            } else if (data is MessageSettings) {
                return messageIndex;
            } else if (data is UpdateSettings) {
                return updateIndex;
            } else if (data is InputSettings) {
                return inputIndex;
            } 
            else if (data is SnapOnObjectsSettings) {
                return snapOnObjectsIndex;
            }
            return -1;
        }
    }
}
