/*
 * Holds the settings of a child text label. These cover which parts of the text are shown, whether
 * item text and description come live from the labelled object or from stored strings, the
 * separator, the frame type, and the line and fill styles used to draw the label. Six booleans are
 * packed into one flags field. The FreeItemText setter keeps free text and automatic item text
 * apart and raises FreeItemTextChanged. Values come in from serialized data, configured defaults
 * and other instances via CopyTo, and go out to serialization, defaults and a property dialog
 * page.
 */
using System;
using System.Runtime.Serialization;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Drawing;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Hatchures;
using Cad.CyGUI.Base;
using System.Runtime.CompilerServices;

namespace Cad.CyCore.Text
{
  [Serializable]
  [ClassVersion(ChildTextLabelProperties.CurrentVersion)]
  public class ChildTextLabelProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
  {
    /// <summary>
    /// Raised by the FreeItemText setter, and only when the flags actually change.
    /// </summary>
    public event EventHandler FreeItemTextChanged;

    /// <summary>
    /// The setters edit these raw bits: 0x1 show item text, 0x2 auto item text, 0x4 show
    /// description, 0x8 auto description, 0x10 show separator, 0x20 free item text. Each must match
    /// the ChildTextLabelFlags value that its getter tests.
    /// </summary>
    private ChildTextLabelFlags flags;
    /// <summary>
    /// Stored strings, used when the matching auto flag is off or no parent supplies a value.
    /// </summary>
    private string itemText;
    private string separator;
    private string itemDescription;
    private ChildTextLabelType labelType;
    private LineProperties lineProps;
    private HatchFillProperties fillProps;
    /// <summary>
    /// Data with a version above 10 stores FillProps as hatch fill. Older data stores plain fill
    /// properties, which are converted on load.
    /// </summary>
    private const Int32 CurrentVersion = 11;
    private const string DefaultSeparator = ", ";
    /// <summary>
    /// base.Parent is the owning label, and its own Parent is the labelled object whose item text
    /// and description are read.
    /// </summary>
    private BaseObject ParentObject
    {
      get
      {
        BChildTextLabel parent = base.Parent as BChildTextLabel;
        if (parent != null)
        {
          return parent.Parent;
        }
        return null;
      }
    }
    private IItemTextProvider ItemTextProvider
    {
      get
      {
        return ParentObject as IItemTextProvider;
      }
    }

    /// <summary>
    /// Defaults: every show and auto flag set and free text off (raw bits 0x1F), empty stored
    /// strings, ", " as separator, the baseline type, and new line and fill settings.
    /// </summary>
    public ChildTextLabelProperties() : base(typeof(BChildTextLabel), 0)
    {
      this.flags = ChildTextLabelFlags.ShowItemText | ChildTextLabelFlags.AutoItemText | ChildTextLabelFlags.ShowItemDescription | ChildTextLabelFlags.AutoItemDescription | ChildTextLabelFlags.ShowSeparator;
      this.itemText = string.Empty;
      this.separator = DefaultSeparator;
      this.itemDescription = string.Empty;
      this.labelType = ChildTextLabelType.BaseLine;
      this.lineProps = new LineProperties();
      this.fillProps = new HatchFillProperties();
    }

    /// <summary>
    /// The new object's line and fill fields are still null when CopyTo runs, so it creates its own
    /// objects instead of sharing the source's.
    /// </summary>
    public ChildTextLabelProperties(ChildTextLabelProperties source) : base(source)
    {
      if (source == null)
      {
        throw new BaseArgumentNullException("source", "Trying to initialize a 'ChildTextLabelProperties' object using a null reference.");
      }
      source.CopyTo(this);
    }

    protected ChildTextLabelProperties(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      try
      {
        this.flags = (ChildTextLabelFlags)info.GetValue("flags", typeof(ChildTextLabelFlags));
        this.itemText = info.GetString("itemText");
        this.separator = info.GetString("separator");
        this.itemDescription = info.GetString("itemDescription");
        this.labelType = (ChildTextLabelType)info.GetValue("LabelType", typeof(ChildTextLabelType));
        this.lineProps = (LineProperties)info.GetValue("LineProps", typeof(LineProperties));
        // The version recorded with the data decides how FillProps is read.
        if (base.DataVersion > 10)
        {
          this.fillProps = (HatchFillProperties)info.GetValue("FillProps", typeof(HatchFillProperties));
        }
        else
        {
          this.fillProps = new HatchFillProperties((FillProperties)info.GetValue("FillProps", typeof(FillProperties)));
        }
      }
      catch (Exception)
      {
        throw;
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strLabelItemText", AssignablePropertyType.StandardType)]
    public string ItemText
    {
      // In auto mode, the live text of the labelled object wins. The stored text is the fallback
      // when auto is off or no provider exists.
      get
      {
        if (this.AutoItemText)
        {
          IItemTextProvider provider = this.ItemTextProvider;
          if (provider != null)
          {
            return provider.ItemText;
          }
        }
        return this.itemText;
      }
      // Writes are dropped while auto is on, so AutoItemText must be switched off (or FreeItemText
      // on) before a stored text takes effect.
      set
      {
        if (this.AutoItemText)
        {
          return;
        }
        this.itemText = value;
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strLabelShowItemText", AssignablePropertyType.StandardType)]
    public bool ShowItemText
    {
      get
      {
        return FlagSet.AllFlagsSet(this.flags, ChildTextLabelFlags.ShowItemText);
      }
      // Edits a copy of the flags and writes it back. The other boolean setters follow the same
      // pattern with their own bit.
      set
      {
        Int32 newFlags = (Int32)this.flags;
        if (value)
        {
          FlagSet.SetFlag(ref newFlags, 0x1);
        }
        else
        {
          FlagSet.RemoveFlag(ref newFlags, 0x1);
        }
        this.flags = (ChildTextLabelFlags)newFlags;
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strLabelAutoItemText", AssignablePropertyType.StandardType)]
    public bool AutoItemText
    {
      get
      {
        return FlagSet.AllFlagsSet(this.flags, ChildTextLabelFlags.AutoItemText);
      }
      set
      {
        Int32 newFlags = (Int32)this.flags;
        if (value)
        {
          FlagSet.SetFlag(ref newFlags, 0x2);
        }
        else
        {
          FlagSet.RemoveFlag(ref newFlags, 0x2);
        }
        this.flags = (ChildTextLabelFlags)newFlags;
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strLabelItemDescription", AssignablePropertyType.StandardType)]
    public string ItemDescription
    {
      // Works like ItemText: it returns the parent's description in auto mode and the stored one
      // otherwise, and writes are ignored while auto is on.
      get
      {
        if (this.AutoItemDescription)
        {
          BaseObject parentObject = this.ParentObject;
          if (parentObject != null)
          {
            return parentObject.ItemDescription;
          }
        }
        return this.itemDescription;
      }
      set
      {
        if (this.AutoItemDescription)
        {
          return;
        }
        this.itemDescription = value;
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strLabelShowItemDescription", AssignablePropertyType.StandardType)]
    public bool ShowItemDescription
    {
      get
      {
        return FlagSet.AllFlagsSet(this.flags, ChildTextLabelFlags.ShowItemDescription);
      }
      set
      {
        Int32 newFlags = (Int32)this.flags;
        if (value)
        {
          FlagSet.SetFlag(ref newFlags, 0x4);
        }
        else
        {
          FlagSet.RemoveFlag(ref newFlags, 0x4);
        }
        this.flags = (ChildTextLabelFlags)newFlags;
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strLabelAutoItemDescription", AssignablePropertyType.StandardType)]
    public bool AutoItemDescription
    {
      get
      {
        return FlagSet.AllFlagsSet(this.flags, ChildTextLabelFlags.AutoItemDescription);
      }
      set
      {
        Int32 newFlags = (Int32)this.flags;
        if (value)
        {
          FlagSet.SetFlag(ref newFlags, 0x8);
        }
        else
        {
          FlagSet.RemoveFlag(ref newFlags, 0x8);
        }
        this.flags = (ChildTextLabelFlags)newFlags;
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strLabelSeparator", AssignablePropertyType.StandardType)]
    public string Separator
    {
      get
      {
        return this.separator;
      }
      set
      {
        this.separator = value;
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strLabelShowSeparator", AssignablePropertyType.StandardType)]
    public bool ShowSeparator
    {
      get
      {
        return FlagSet.AllFlagsSet(this.flags, ChildTextLabelFlags.ShowSeparator);
      }
      set
      {
        Int32 newFlags = (Int32)this.flags;
        if (value)
        {
          FlagSet.SetFlag(ref newFlags, 0x10);
        }
        else
        {
          FlagSet.RemoveFlag(ref newFlags, 0x10);
        }
        this.flags = (ChildTextLabelFlags)newFlags;
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strLabelFreeItemText", AssignablePropertyType.StandardType)]
    public bool FreeItemText
    {
      get
      {
        return FlagSet.AllFlagsSet(this.flags, ChildTextLabelFlags.FreeItemText);
      }
      // Turning free text on sets 0x20 and clears auto item text, so ItemText then reads and
      // writes the stored string. Turning it off restores auto only if free text was on. Example:
      // the defaults 0x1F become 0x3D when set and return to 0x1F when cleared.
      set
      {
        Int32 oldFlags = (Int32)this.flags;
        Int32 newFlags = oldFlags;
        if (value)
        {
          FlagSet.SetFlag(ref newFlags, 0x20);
          FlagSet.RemoveFlag(ref newFlags, 0x2);
        }
        else if ((oldFlags & 0x20) != 0)
        {
          FlagSet.RemoveFlag(ref newFlags, 0x20);
          FlagSet.SetFlag(ref newFlags, 0x2);
        }
        this.flags = (ChildTextLabelFlags)newFlags;
        // The event fires only on an actual change, so assigning the same value again stays quiet.
        if (newFlags != oldFlags)
        {
          this.OnFreeItemTextChanged();
        }
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strLabelType", AssignablePropertyType.StandardType)]
    public ChildTextLabelType LabelType
    {
      get
      {
        return this.labelType;
      }
      set
      {
        this.labelType = value;
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strLineProperties", AssignablePropertyType.ReferenceType)]
    public LineProperties LineProps
    {
      // Get-only: callers edit the returned object, and CopyTo updates it in place.
      get
      {
        return this.lineProps;
      }
    }

    [AssignableProperty(typeof(ResourceHelper), "strFillProperties", AssignablePropertyType.ReferenceType)]
    public HatchFillProperties FillProps
    {
      get
      {
        return this.fillProps;
      }
    }

    /// <summary>
    /// A null destination throws, copying onto itself does nothing, and any type other than
    /// ChildTextLabelProperties throws.
    /// </summary>
    public override void CopyValuesTo(CyDialogData destination)
    {
      if (destination == null)
      {
        throw new BaseArgumentNullException("destination");
      }
      if (destination == this)
      {
        return;
      }
      ChildTextLabelProperties destination2 = destination as ChildTextLabelProperties;
      if (destination2 == null)
      {
        throw new BaseArgumentException("Parameter 'destination' is not of type 'ChildTextLabelProperties'!");
      }
      this.CopyTo(destination2);
    }

    /// <summary>
    /// Adds one page bound to this instance, under the given parent node or at the container's top
    /// level. Returns false only when args is null.
    /// </summary>
    public bool AddDialogPages(CyDialogPageArgs args)
    {
      if (args == null)
      {
        return false;
      }
      ChildTextLabelPropertiesPage cyDialogPage = new ChildTextLabelPropertiesPage();
      cyDialogPage.ListImage = ResourceHelper.LoadBitmap("imgChildTextLabel32");
      cyDialogPage.TreeImage = ResourceHelper.LoadBitmap("imgChildTextLabel16");
      cyDialogPage.SetDataReference(this);
      if (args.ParentPageNode != null)
      {
        args.ParentPageNode.PageNodes.Add(cyDialogPage);
      }
      else
      {
        args.PageContainer.PageNodes.Add(cyDialogPage);
      }
      return true;
    }

    /// <summary>
    /// Each option is read only if it exists and has a value; otherwise the current value is kept.
    /// The line and fill settings then read theirs from the same arguments. Returns false without
    /// changes when there is no config category.
    /// </summary>
    public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      CyConfigCategory configCategory = eventArgs.ConfigCategory;
      if (configCategory == null)
      {
        return false;
      }
      CyConfigOption cyConfigOption = configCategory.Options["Flags"];
      if (cyConfigOption != null && cyConfigOption.Value != null)
      {
        // The raw assignment bypasses the setters, so FreeItemTextChanged is not raised and the
        // flags are taken exactly as stored.
        this.flags = (ChildTextLabelFlags)((Int32)cyConfigOption.Value);
      }
      cyConfigOption = configCategory.Options["ItemText"];
      if (cyConfigOption != null && cyConfigOption.Value != null)
      {
        this.itemText = (String)cyConfigOption.Value;
      }
      cyConfigOption = configCategory.Options["Separator"];
      if (cyConfigOption != null && cyConfigOption.Value != null)
      {
        this.separator = (String)cyConfigOption.Value;
      }
      cyConfigOption = configCategory.Options["ItemDescription"];
      if (cyConfigOption != null && cyConfigOption.Value != null)
      {
        this.itemDescription = (String)cyConfigOption.Value;
      }
      cyConfigOption = configCategory.Options["LabelType"];
      if (cyConfigOption != null && cyConfigOption.Value != null)
      {
        this.labelType = (ChildTextLabelType)((Int32)cyConfigOption.Value);
      }
      this.lineProps.ReadDefaults(eventArgs);
      this.fillProps.ReadDefaults(eventArgs);
      return true;
    }

    /// <summary>
    /// Writes the stored fields, not the live parent values that ItemText and ItemDescription may
    /// return, then the line and fill defaults.
    /// </summary>
    public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      CyConfigCategory configCategory = eventArgs.ConfigCategory;
      if (configCategory == null)
      {
        return false;
      }
      CyConfigOption cyConfigOption = configCategory.Options["Flags", true];
      if (cyConfigOption != null)
      {
        cyConfigOption.Value = (Int32)this.flags;
      }
      cyConfigOption = configCategory.Options["ItemText", true];
      if (cyConfigOption != null)
      {
        cyConfigOption.Value = this.itemText;
      }
      cyConfigOption = configCategory.Options["Separator", true];
      if (cyConfigOption != null)
      {
        cyConfigOption.Value = this.separator;
      }
      cyConfigOption = configCategory.Options["ItemDescription", true];
      if (cyConfigOption != null)
      {
        cyConfigOption.Value = this.itemDescription;
      }
      cyConfigOption = configCategory.Options["LabelType", true];
      if (cyConfigOption != null)
      {
        cyConfigOption.Value = (Int32)this.labelType;
      }
      this.lineProps.WriteDefaults(eventArgs);
      this.fillProps.WriteDefaults(eventArgs);
      // The result tells whether the configuration persisted the changes.
      return configCategory.Configuration.PersistChanges();
    }

    public override object Clone()
    {
      // Goes through the copy constructor, so the line and fill settings are new objects too.
      return new ChildTextLabelProperties(this);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Sets CurrentVersion before the base data is written; the deserializing constructor uses
      // DataVersion to choose how to load FillProps.
      base.DataVersion = CurrentVersion;
      base.GetObjectData(info, context);
      // The key names, including the capitalised LabelType, LineProps and FillProps, must match
      // the deserializing constructor.
      info.AddValue("flags", this.flags);
      info.AddValue("itemText", this.itemText);
      info.AddValue("separator", this.separator);
      info.AddValue("itemDescription", this.itemDescription);
      info.AddValue("LabelType", this.labelType);
      info.AddValue("LineProps", this.lineProps);
      info.AddValue("FillProps", this.fillProps);
    }

    /// <summary>
    /// Copies values, not references. Line and fill settings are copied into the target's existing
    /// objects when it has them and cloned otherwise, so references to the target's sub-objects
    /// stay valid. No event is raised.
    /// </summary>
    private void CopyTo(ChildTextLabelProperties target)
    {
      target.flags = this.flags;
      target.itemText = this.itemText;
      target.separator = this.separator;
      target.itemDescription = this.itemDescription;
      target.labelType = this.labelType;
      if (target.lineProps == null)
      {
        target.lineProps = new LineProperties(this.lineProps);
      }
      else
      {
        this.lineProps.CopyValuesTo(target.lineProps);
      }
      if (target.fillProps == null)
      {
        target.fillProps = new HatchFillProperties(this.fillProps);
        return;
      }
      this.fillProps.CopyValuesTo(target.fillProps);
    }

    private void OnFreeItemTextChanged()
    {
      // The sender is this instance, with empty event data.
      if (this.FreeItemTextChanged != null)
      {
        this.FreeItemTextChanged(this, EventArgs.Empty);
      }
    }
  }
}
