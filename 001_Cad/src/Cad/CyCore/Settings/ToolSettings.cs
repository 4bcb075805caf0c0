using System;
using System.Collections.Generic;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Collections;
using Cad.CyUtil.Serialization;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings
{
    /// <summary>
    /// The settings for which tools to show their options control for.
    /// </summary>
    [Serializable]
    public class ToolSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
    {
        /// <summary>
        /// The <see cref="CheckableTypeList"/> of <see cref="Application.OptionsControlTools"/>
        /// for which to show their options control.
        /// </summary>
        private readonly CheckableTypeList toolsWithOptionsControl;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public ToolSettings()
        {
            toolsWithOptionsControl = new CheckableTypeList();
        }

        /// <summary>
        /// Initializes a new instance as a copy of the given <see cref="ToolSettings"/> instance.
        /// </summary>
        /// <param name="source">
        /// The <see cref="ToolSettings"/> instance from which to copy all the properties.
        /// </param>
        public ToolSettings(ToolSettings source)
            : base(source)
        {
            // The list itself is copied, so later Add or Clear on one instance does not change the
            // other.
            toolsWithOptionsControl = (CheckableTypeList)source.toolsWithOptionsControl.Copy();
        }

        #region ToolsWithOptionsControl property
        /// <summary>
        /// Gets the <see cref="CheckableTypeList"/> of <see cref="Application.OptionsControlTools"/>
        /// for which to show their options control.
        /// </summary>
        public CheckableTypeList ToolsWithOptionsControl
        {
            get { return toolsWithOptionsControl; }
        }
        #endregion ToolsWithOptionsControl property

        /// <summary>
        /// Gets a value indicating whether the options control for the specified tool type should
        /// be shown.
        /// </summary>
        /// <param name="toolType">
        /// The tool type whose visibility to determine.
        /// </param>
        /// <returns>
        /// Whether the options control for the given tool type should be shown.
        /// </returns>
        public bool ShowOptionsControl(Type toolType)
        {
            // Only the first entry for a type counts; an unlisted type gives false.
            foreach (CheckableType optionsControlToolType in toolsWithOptionsControl)
            {
                if (optionsControlToolType.Type.Equals(toolType))
                {
                    return optionsControlToolType.Checked;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies all the values of this instance to the specified
        /// <paramref name="destination"/> <see cref="CyDialogData"/> instance.
        /// </summary>
        /// <param name="destination">
        /// The destination <see cref="CyDialogData"/> instance (must not be null).
        /// </param>
        /// <exception cref="BaseArgumentNullException">
        /// If the given <paramref name="destination"/> <see cref="CyDialogData"/>
        /// instance <see langword="null"/>.
        /// </exception>
        public override void CopyValuesTo(CyDialogData destination)
        {
            if (destination == null)
            {
                throw new BaseArgumentNullException("destination");
            }

            // Copying onto itself would clear the list before reading it, emptying both, so it is
            // skipped.
            if (destination == this)
            {
                return;
            }

            // A destination of another type is left untouched without error.
            if (!(destination is ToolSettings settings))
            {
                return;
            }

            copyStates(settings);
        }

        #region ICyDialogPageProvider implementation
        /// <summary>
        /// Adds all the dialog pages used for these settings to the given
        /// <see cref="CyDialogPageArgs"/> instance.
        /// </summary>
        /// <param name="args">
        /// A <see cref="CyDialogPageArgs"/> instance (must not be <see langword="null"/>).
        /// </param>
        /// <returns>
        /// Whether the dialog pages were successfully added.
        /// </returns>
        public bool AddDialogPages(CyDialogPageArgs args)
        {
            if (args == null)
            {
                return false;
            }

            // The page is built with preInitialize true, so its controls are only created once
            // PostInitialize runs.
            ToolSettingsPage toolSettingsPage = new ToolSettingsPage(true);
            toolSettingsPage.SetDataReference(this);
            toolSettingsPage.ListImage = ResourceHelper.LoadBitmap("imgToolSettingsPage");
            toolSettingsPage.TreeImage = ResourceHelper.LoadBitmap("btnEditingToolbar");
            // Without a parent node the page is added at the top level of the container.
            if (args.ParentPageNode != null)
            {
                args.ParentPageNode.PageNodes.Add(toolSettingsPage);
            }
            else
            {
                args.PageContainer.PageNodes.Add(toolSettingsPage);
            }

            return true;
        }
        #endregion ICyDialogPageProvider implementation
        #region ICyDialogDefaultsProvider implementation

        /// <summary>
        /// Reads all the defaults from the application's persisted configuration.
        /// </summary>
        /// <returns>
        /// Whether all defaults were successfully read.
        /// </returns>
        /// <seealso cref="WriteDefaults"/>
        public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory category = eventArgs.ConfigCategory;
            
            if (category == null)
            {
                // With no config category the list is seeded with every known tool, but only if
                // empty, so earlier entries are kept; false still tells the caller nothing was
                // read.
                if (toolsWithOptionsControl.Count == 0)
                {
                    foreach (KeyValuePair<Type, string> entry in Application.OptionsControlTools)
                    {
                        CheckableType type = new CheckableType(entry.Key, entry.Value);
                        toolsWithOptionsControl.Add(type);
                    }
                }

                return false;
            }

            int i = 0;

            // Options are stored as ToolType plus separator plus index, starting at 0; reading
            // stops at the first gap, so entries after a missing index are ignored.
            CyConfigOption option = category.Options[string.Concat("ToolType", CyConfig.DefaultTypeSubTypeSeparator, i)];
            if (option != null && option.Value != null)
            {
                // The list is cleared only when at least one stored entry exists, so an empty
                // category keeps the current entries.
                toolsWithOptionsControl.Clear();
            }

            while (option != null && option.Value != null)
            {
                // The finally advances the index even when continue skips an unresolved type, so
                // the loop always moves on and a bad entry cannot stall it.
                try
                {
                    // create each checkable tool type
                    Type type = null;
                    try
                    {
                        type = Type.GetType((string)option.Value);
                    }
                    catch (Exception exc)
                    {
                        Logging.Log(this, "ReadDefaults", exc, LoggingType.Error);
                    }

                    // A type name that no longer resolves is dropped, leaving that slot's state
                    // unread.
                    if (type == null)
                    {
                        continue;
                    }

                    // A stored type not among Application.OptionsControlTools is still added, with
                    // an empty description.
                    string description = string.Empty;

                    if (Application.OptionsControlTools.ContainsKey(type))
                    {
                        description = Application.OptionsControlTools[type];
                    }

                    // A missing ToolState entry defaults to checked, so a tool shows its options
                    // control unless saved as off.
                    bool state = category.GetValue(
                        string.Concat("ToolState", CyConfig.DefaultTypeSubTypeSeparator, i), true);
                    CheckableType checkableType = new CheckableType(type, description, state);
                    toolsWithOptionsControl.Add(checkableType);
                }
                finally
                {
                    i++;
                    option = category.Options[string.Concat("ToolType", CyConfig.DefaultTypeSubTypeSeparator, i)];
                }
            }

            // if there has not been loaded a tool type also add it to the targets
            foreach (KeyValuePair<Type, string> entry in Application.OptionsControlTools)
            {
                if (!toolsWithOptionsControl.ContainsType(entry.Key))
                {
                    CheckableType type = new CheckableType(entry.Key, entry.Value);
                    toolsWithOptionsControl.Add(type);
                }
            }

            return true;
        }

        /// <summary>
        /// Writes all the current defaults to the application's persistent configuration.
        /// </summary>
        /// <returns>
        /// Whether writing the defaults was successful.
        /// </returns>
        /// <seealso cref="ReadDefaults"/>
        public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            CyConfigCategory category = eventArgs.ConfigCategory;
            
            if (category == null)
            {
                return false;
            }

            // remove all existing options
            category.Options.Clear();

            // set the options
            
            int i = 0;

            foreach (CheckableType checkableType in toolsWithOptionsControl)
            {
                // this will add a completely new option with the specified name, if the
                // option does not already exist in the category (so Add must be true)
                CyConfigOption option = category.Options[string.Concat("ToolType", CyConfig.DefaultTypeSubTypeSeparator, i), true];
                
                // should never be null as we forced the option to be created, but just to be sure
                if (option != null)
                {
                    option.Value = Util.GetSmartTypeDescription(checkableType.Type);

                    category.SetValue(string.Concat("ToolState", CyConfig.DefaultTypeSubTypeSeparator, i), checkableType.Checked);

                    // The index moves only when an option was written, so stored indices stay
                    // contiguous for ReadDefaults.
                    i++;
                }
            }
            
            // The result reports whether the configuration could be persisted, not just whether
            // values were set.
            return category.Configuration.PersistChanges();
        }
        #endregion ICyDialogDefaultsProvider implementation
        #region Object overrides / operators / casts
        /// <summary>
        /// Returns a clone of this instance.
        /// </summary>
        /// <returns>
        /// A clone of this instance.
        /// </returns>
        public override object Clone()
        {
            return new ToolSettings(this);
        }
        #endregion Object overrides
        #region Private methods
        private void copyStates(ToolSettings destinationSettings)
        {
            // The destination gets the same CheckableType objects, not copies, so a Checked change
            // through one list shows in the other.
            destinationSettings.toolsWithOptionsControl.Clear();
            foreach (CheckableType checkableType in toolsWithOptionsControl)
            {
                destinationSettings.toolsWithOptionsControl.Add(checkableType);
            }
        }
        #endregion
    }
}
