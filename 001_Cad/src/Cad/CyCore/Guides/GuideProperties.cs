using System;
using System.Runtime.Serialization;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Configuration;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Guides
{
  /// <summary>
  /// Represents the custom properties of a Cad.CyCore.Guides.BGuide class.
  /// </summary>
  [Serializable]
  public class GuideProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
  {
    GuideType guideType;
    GuideLineType lineType;
    LineProperties lineProps;
    double angle;

    /// <summary>
    /// Initializes a new instance of the GuideProperties class.
    /// </summary>
    public GuideProperties()
      : base(typeof(BGuide), 0) {
      lineProps = new LineProperties();
      // New guides default to a thin line width of 0.01.
      lineProps.Width = 0.01f;
    }

    /// <summary>
    /// Initializes a new instance of the GuideProperties class.
    /// </summary>
    /// <param name="source">The source object to copy values from.</param>
    public GuideProperties(GuideProperties source)
      : base(source) {
      if (source == null)
        throw new BaseArgumentNullException("source",
          "Trying to initialize a 'GuideProperties' object"
          + " using a null reference.");

      // The target needs its own line properties object before values are copied into it, so the
      // copy does not share the source's instance.
      lineProps = new LineProperties();
      source.CopyValues(this);
    }

    /// <summary>
    /// Deserialization constructor used to deserialize a GuideProperties instance from a file.
    /// </summary>
    protected GuideProperties(SerializationInfo info, StreamingContext context)
      : base(info, context) {
      // Only the line properties are stored explicitly; other fields are left to the base
      // deserialization.
      lineProps = (LineProperties)info.GetValue("LineProps", typeof(LineProperties));
    }

    /// <summary>
    /// Gets or sets the type of the guide.
    /// </summary>
    public GuideType GuideType {
      get { return guideType; }
      set { guideType = value; }
    }

    /// <summary>
    /// Gets or sets the type of the guide line.
    /// </summary>
    public GuideLineType LineType {
      get { return lineType; }
      set { lineType = value; }
    }

    /// <summary>
    /// Gets or sets the line properties.
    /// </summary>
    [AssignableProperty(typeof(ResourceHelper), "strLineProperties")]
    public LineProperties LineProps {
      get { return lineProps; }
      set { lineProps = value; }
    }

    /// <summary>
    /// Gets or sets the angle used to create angular guide lines.
    /// </summary>
    [AssignableProperty(typeof(ResourceHelper), "strAngle", AssignablePropertyType.Angle)]
    public double Angle {
      get { return angle; }
      set { angle = value; }
    }

    /// <summary>
    /// Copies property values from this dialog data instance to another dialog
    /// data instance.
    /// </summary>
    /// <param name="destination">The destination to copy the values to.</param>
    public override void CopyValuesTo(CyDialogData destination) {
      if (destination == null)
        throw new BaseArgumentNullException("destination");
      // Copying onto itself is a no-op.
      if (ReferenceEquals(destination, this))
        return;
      GuideProperties dlgData = destination as GuideProperties;
      if (dlgData == null) {
        throw new BaseArgumentException("Parameter 'destination' is not"
          + " of type 'GuideProperties'.");
      }
      CopyValues(dlgData);
    }

    #region ICyDialogPageProvider

    /// <summary>
    /// Adds the guide property page to the dialog.
    /// </summary>
    public bool AddDialogPages(CyDialogPageArgs args) {
      if (args == null) return false;

      AddDialogPagesEventArgs eventArgs = new AddDialogPagesEventArgs(args);
      // The adding and added events bracket the page insertion so listeners can add or adjust
      // pages around it.
      FireAddingDialogPages(eventArgs);

      GuidePropertyPage gPage = new GuidePropertyPage();
      gPage.SetDataReference(this);
      gPage.TreeImage =
        ResourceHelper.LoadBitmap("imgGuidePropertyPage16");
      gPage.ListImage =
        ResourceHelper.LoadBitmap("imgGuidePropertyPage32");

      // The page nests under a parent node when one is given, otherwise it goes at the container's
      // top level.
      if (args.ParentPageNode != null) {
        args.ParentPageNode.PageNodes.Add(gPage);
      } else {
        args.PageContainer.PageNodes.Add(gPage);
      }

      FireAddedDialogPages(eventArgs);
      return true;
    }

    #endregion

    #region ICyDialogDefaultsProvider

    /// <summary>
    /// Reads the default values from the configuration.
    /// </summary>
    public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs) {
      // Without a configuration category nothing is read and false is returned.
      if (eventArgs.ConfigCategory == null) return false;

      lineProps.ReadDefaults(eventArgs);
      return true;
    }

    /// <summary>
    /// Writes the default values to the configuration.
    /// </summary>
    public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs) {
      CyConfigCategory invConfigCat = eventArgs.ConfigCategory;
      if (invConfigCat == null) return false;

      lineProps.WriteDefaults(eventArgs);
      // The result reports whether the configuration was actually persisted.
      return invConfigCat.Configuration.PersistChanges();
    }

    #endregion

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    public override object Clone() {
      return new GuideProperties(this);
    }

    /// <summary>
    /// Gets the serialization info for serialization.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      base.GetObjectData(info, context);
      info.AddValue("LineProps", lineProps);
    }

    void CopyValues(GuideProperties a) {
      a.guideType = guideType;
      a.lineType = lineType;
      ((CyDialogData)lineProps).CopyValuesTo(a.lineProps);
      a.angle = angle;
    }
  }
}
