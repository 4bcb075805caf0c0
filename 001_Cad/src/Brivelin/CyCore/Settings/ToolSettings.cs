using System;

using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.Collections;
using Brivelin.CyUtil.Configuration;
using Brivelin.CyUtil.Serialization;
using Brivelin.CyGUI.Base;

namespace Brivelin.CyCore.Settings
{
  /// <summary>
  /// Represents the 'Tools' application settings.
  /// </summary>
  public class ToolSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ToolSettings"/> class.
    /// </summary>
    public ToolSettings()
    {
      this.toolsWithOptionsControl = new CheckableTypeList();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ToolSettings"/> class
    /// as a deep copy of another settings object.
    /// </summary>
    /// <param name="source">The source object for copying.</param>
    public ToolSettings(ToolSettings source)
      : base(source)
    {
      // As this type is not cloneable, it is copied by its
      // copy constructor:
      this.toolsWithOptionsControl = (CheckableTypeList)source.toolsWithOptionsControl.Copy();
    }

    /// <summary>
    /// Gets the list of all tools that have an options control.
    /// </summary>
    public CheckableTypeList ToolsWithOptionsControl
    {
      get { return this.toolsWithOptionsControl; }
    }

    /// <summary>
    /// Determines whether the specified tool type displays its options
    /// control in the editing application.
    /// </summary>
    /// <param name="toolType">The tool type.</param>
    public bool ShowOptionsControl(Type toolType)
    {
      // Linear search by exact type equality; a tool type that is absent from the list is treated
      // as not showing its options control.
      foreach (CheckableType ct in this.toolsWithOptionsControl)
      {
        if (ct.Type.Equals(toolType))
        {
          return ct.Checked;
        }
      }

      // Reached when no entry matches, including when the list is empty.
      return false;
    }

    /// <summary>
    /// Copies all values from this instance to the <paramref name="destination"/>
    /// instance.
    /// </summary>
    /// <param name="destination">The destination object where all values get copied to.</param>
    /// <exception cref="BaseArgumentNullException">if destination is null</exception>
    public override void CopyValuesTo(CyDialogData destination)
    {
      if (destination == null)
      {
        throw new BaseArgumentNullException("destination");
      }

      // Copying onto itself would clear the list before reading it, so the copy is skipped.
      if (destination == this)
      {
        return;
      }

      // check for type and do the copying...
      ToolSettings d = destination as ToolSettings;
      // A destination of another CyDialogData type is ignored silently instead of raising an
      // error.
      if (d == null)
      {
        return;
      }

      this.CopyToolSettingsValuesTo(d);
    }

    /// <summary>
    /// Called for building the property pages for editing these settings.
    /// </summary>
    /// <param name="args">The event arguments for adding dialog pages.</param>
    public bool AddDialogPages(CyDialogPageArgs args)
    {
      if (args == null)
      {
        return false;
      }

      // The page edits this instance directly through the data reference.
      ToolSettingsPage page = new ToolSettingsPage(true);
      page.SetDataReference(this);
      page.ListImage = ResourceHelper.LoadBitmap("imgToolSettingsPage");
      page.TreeImage = ResourceHelper.LoadBitmap("btnEditingToolbar");

      // A page given a parent node is nested under it; otherwise it goes to the container's top
      // level.
      if (args.ParentPageNode != null)
      {
        args.ParentPageNode.PageNodes.Add(page);
      }
      else
      {
        args.PageContainer.PageNodes.Add(page);
      }

      return true;
    }

    /// <summary>
    /// Reads the default values from its corresponding standard configuration category.
    /// </summary>
    /// <param name="eventArgs">The event arguments.</param>
    public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      CyConfigCategory cat = eventArgs.ConfigCategory;

      // without a configuration category, the list is filled
      // with all tools that have an options control, if it is empty
      if (cat == null)
      {
        // Without a configuration category, existing entries are kept and the list is filled only
        // when empty; false reports that nothing was read.
        if (this.toolsWithOptionsControl.Count == 0)
        {
          foreach (var de in Application.OptionsControlTools)
          {
            CheckableType cte = new CheckableType(de.Key, de.Value);
            this.toolsWithOptionsControl.Add(cte);
          }
        }
        return false;
      }

      // get the tool types, and for each its state
      int toolTypeIndex = 0;
      // Options are numbered from 0 upwards; reading stops at the first index with no option or a
      // null value, so a gap ends the list.
      CyConfigOption toolTypeOption = cat.Options[ToolTypeName +
        CyConfig.DefaultTypeSubTypeSeparator + toolTypeIndex];
      // The current entries are cleared only when at least one stored entry exists, so an empty
      // category keeps what is already there.
      if (toolTypeOption != null && toolTypeOption.Value != null)
      {
        // delete these defaults
        this.toolsWithOptionsControl.Clear();
      }
      while (toolTypeOption != null && toolTypeOption.Value != null)
      {
        try
        {
          // A type name that cannot be resolved, or that throws, leaves toolType null and the
          // entry is skipped.
          Type toolType = null;
          try
          {
            toolType = Type.GetType((string)toolTypeOption.Value);
          }
          catch (Exception e)
          {
            Logging.Log(this, "ReadDefaults", e);
          }

          // This continue still runs the finally block, so the index advances and the loop cannot
          // repeat the same option.
          if (toolType == null)
          {
            // skip that type
            continue;
          }

          // A stored type that Application.OptionsControlTools does not know is still added, with
          // an empty name.
          string name = string.Empty;
          if (Application.OptionsControlTools.ContainsKey(toolType))
          {
            name = Application.OptionsControlTools[toolType];
          }

          // The state shares the type's index; a missing state option defaults to checked.
          bool state = cat.GetValue(ToolStateName +
            CyConfig.DefaultTypeSubTypeSeparator + toolTypeIndex, true);

          CheckableType cte = new CheckableType(toolType, name, state);
          this.toolsWithOptionsControl.Add(cte);
        }
        finally
        {
          // next:
          toolTypeIndex++;
          toolTypeOption = cat.Options[ToolTypeName +
            CyConfig.DefaultTypeSubTypeSeparator + toolTypeIndex];
        }
      }

      // add those tools that are still missing
      foreach (var de in Application.OptionsControlTools)
      {
        if (toolsWithOptionsControl.ContainsType(de.Key) == false)
        {
          CheckableType cte = new CheckableType(de.Key, de.Value);
          toolsWithOptionsControl.Add(cte);
        }
      }

      // all went well
      return true;
    }

    /// <summary>
    /// Writes the default values to its corresponding standard
    /// configuration category.
    /// </summary>
    /// <param name="eventArgs">The event arguments.</param>
    public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      CyConfigCategory cat = eventArgs.ConfigCategory;
      if (cat == null)
      {
        return false;
      }

      // delete the saved configuration options
      cat.Options.Clear();

      // add all options
      int toolTypeIndex = 0;
      // Entries are written with consecutive indices from 0, which matches the contiguous sequence
      // ReadDefaults expects.
      foreach (CheckableType cte in toolsWithOptionsControl)
      {
        // tool type
        CyConfigOption toolTypeOption = cat.Options[ToolTypeName +
          CyConfig.DefaultTypeSubTypeSeparator + toolTypeIndex, true];
        // The index advances only when an option was created, so the numbering never has gaps.
        if (toolTypeOption != null)
        {
          toolTypeOption.Value = Util.GetSmartTypeDescription(cte.Type);

          // state
          cat.SetValue(ToolStateName + CyConfig.DefaultTypeSubTypeSeparator +
            toolTypeIndex, cte.Checked);
          // next:
          toolTypeIndex++;
        }
      }

      // save
      return cat.Configuration.PersistChanges();
    }

    /// <summary>
    /// Returns a new object that is a deep copy of this instance.
    /// </summary>
    /// <returns>A deep copy of this instance.</returns>
    public override object Clone()
    {
      return new ToolSettings(this);
    }

    private void CopyToolSettingsValuesTo(ToolSettings destination)
    {
      // The destination list is replaced completely and ends up in the same order as this list.
      destination.toolsWithOptionsControl.Clear();
      foreach (CheckableType cte in this.toolsWithOptionsControl)
      {
        destination.toolsWithOptionsControl.Add(cte);
      }
    }

    #region Private fields and constants

    private readonly CheckableTypeList toolsWithOptionsControl = null;

    private const string ToolTypeName = "ToolType";
    private const string ToolStateName = "ToolState";

    #endregion
  
  }
}
