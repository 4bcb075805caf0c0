/*
 * Holds the settings of a 2D or section view (scale, the 3D object and hidden-line representation
 * flags, the section-view state and the clip line and hatch fill properties), shows them as a
 * dialog page and stores them as defaults. CreateDefaultPropertiesList derives an instance from an
 * existing ViewMan2D by testing its representation flags and, for a section view manager, copying
 * its clip properties. The copy constructor and CopyValuesTo both go through CopyValuesSelf, which
 * writes into the destination's own clip property objects rather than sharing the source's.
 * ReadDefaults and WriteDefaults move values to and from a configuration category, and Dispose
 * releases the two clip property objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cad.CyCore.Collections;
using Cad.CyCore.Hatchures;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyUtil;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Views
{
  /// <summary>
  /// Properties of a 2D view.
  /// </summary>
  [Serializable]
  public class View2DProperties : BaseProperties, Cad.CyGUI.Base.ICyDialogPageProvider, Cad.CyGUI.Base.ICyDialogDefaultsProvider
  {
    #region Contructors

    /// <summary>
    /// Only sectionView is set here; every other field keeps its initialiser: scale 1, contour on,
    /// the other flags off, and clip properties built from the library defaults.
    /// </summary>
    public View2DProperties(bool isSectionView)
      : base(typeof(Cad.CyCore.BView2D), 0)
    {
      sectionView =  isSectionView;
    }

    /// <summary>
    /// The field initialisers have already created this object's clip property objects, so
    /// CopyValuesSelf can copy values into them instead of sharing the source's objects.
    /// </summary>
    public View2DProperties(View2DProperties source)
      : base(source)
    {
      source.CopyValuesSelf(this);
    }
    #endregion

    #region Protected methods

    /// <summary>
    /// The body is empty, so any restoring of this class's fields depends on the base constructor.
    /// </summary>
    protected View2DProperties(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext streamingContext) : base(serializationInfo, streamingContext) {}

    /// <summary>
    /// Dispose CAD objects hold by this class.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      try
      {
        // isDisposed keeps the clip properties from being disposed twice, and the finally makes
        // base.Dispose run on every call.
        if (!isDisposed)
        {
          if (disposing)
          {
            if (clipLineProps != null)
              clipLineProps.Dispose();
            if (clipFillProps != null)
              clipFillProps.Dispose();
          }
        }
        isDisposed = true;
      }
      finally
      {
        base.Dispose(disposing);
      }
    }
    #endregion
    
    #region Static methods

    /// <summary>
    /// Create default view properties list for view creation.
    /// </summary>
    /// <returns>
    /// List of created view properties objects.
    /// </returns>
    public static BasePropertiesCollList CreateDefaultPropertiesList(string viewName, ViewMan2D viewMan2D)
    {
      // Create result list
      Cad.CyCore.Collections.BasePropertiesCollList propsColl = new Cad.CyCore.Collections.BasePropertiesCollList(null, 1);

      // Create single properties for view range.
      View2DProperties viewProps = new View2DProperties(viewMan2D is Cad.CyCore.ViewManSection);
      
      viewProps.ObjectName = viewName;
      viewProps.Scale = viewMan2D.Scale;
      // Each flag is true only when its bit is set; with MeshObjectsExact and HiddenLineSection
      // set, Exact3DObjects and SectionHiddenLine become true and the other two false.
      viewProps.Exact3DObjects = ((viewMan2D.RepresentationFlags & Cad.CyCore.ViewMan2D.Representation2D.MeshObjectsExact) == Cad.CyCore.ViewMan2D.Representation2D.MeshObjectsExact);
      viewProps.Contour3DObjects = ((viewMan2D.RepresentationFlags & Cad.CyCore.ViewMan2D.Representation2D.MeshObjectsContour) == Cad.CyCore.ViewMan2D.Representation2D.MeshObjectsContour);
      viewProps.SectionHiddenLine = ((viewMan2D.RepresentationFlags & Cad.CyCore.ViewMan2D.Representation2D.HiddenLineSection) == Cad.CyCore.ViewMan2D.Representation2D.HiddenLineSection);
      viewProps.EnhancedHiddenLine = ((viewMan2D.RepresentationFlags & Cad.CyCore.ViewMan2D.Representation2D.EnhancedHiddenLine) == Cad.CyCore.ViewMan2D.Representation2D.EnhancedHiddenLine);

      // Only a section view manager has clip settings; its clip line and default fill values are
      // copied into the new object's own clip properties.
      ViewManSection viewManSection = viewMan2D as ViewManSection;
      if (viewManSection != null)
      {
        viewProps.SectionView = true;

        viewProps.ClipLineProps.CopyValuesFrom(viewManSection.ClipLineProps);
        viewProps.ClipFillProps.CopyValuesFrom(viewManSection.ClipDefaultFillProps);
      }

      // Add this range element to the result list.
      propsColl.Add(viewProps);

      // The list holds exactly one properties object.
      return propsColl;
    }
    #endregion

    #region Public properties

    public double Scale
    {
      get
      {
        return scale;
      }
      set
      {
        scale = value;
      }
    }

    public Boolean Exact3DObjects
    {
      get
      {
        return exact3DObjects;
      }
      set
      {
        exact3DObjects = value;
      }
    }

    public Boolean Contour3DObjects
    {
      get
      {
        return contour3DObjects;
      }
      set
      {
        contour3DObjects = value;
      }
    }

    public Boolean SectionHiddenLine
    {
      get
      {
        return sectionHiddenLine;
      }
      set
      {
        sectionHiddenLine = value;
      }
    }

    public Boolean EnhancedHiddenLine
    {
      get
      {
        return enhancedHiddenLine;
      }
      set
      {
        enhancedHiddenLine = value;
      }
    }

    public Boolean SectionView
    {
      get
      {
        return sectionView;
      }
      set
      {
        sectionView = value;
      }
    }

    /// <summary>
    /// The setter swaps the object itself, so whatever is assigned is what CopyValuesSelf writes
    /// into and what Dispose later disposes.
    /// </summary>
    public LineProperties ClipLineProps
    {
      get
      {
        return clipLineProps;
      }
      set
      {
        clipLineProps = value;
      }
    }

    public HatchFillProperties ClipFillProps
    {
      get
      {
        return clipFillProps;
      }
      set
      {
        clipFillProps = value;
      }
    }

    public Boolean ApplyClipFillPropsGenerally
    {
      get
      {
        return applyClipFillPropsGenerally;
      }
      set
      {
        applyClipFillPropsGenerally = value;
      }
    }
    #endregion

    #region Virtual methods of base class

    public override void CopyValuesTo(CyDialogData destination)
    {
      if (destination == null)
        throw new Cad.CyUtil.BaseArgumentNullException("destination");

      if (destination == this)
        return;

      // A destination of another dialog data type throws instead of being ignored.
      View2DProperties castedDestination = destination as View2DProperties;
      if (castedDestination == null)
        throw new BaseArgumentException("Parameter has not type 'View2DProperties'.", "destination");

      CopyValuesSelf(castedDestination);
    }
    #endregion

    #region Cad.Cygui.Base.ICyDialogPageProvider interface implementation

    /// <summary>
    /// Add own pages to the dialog described by <paramref name="args">args</paramref>.
    /// </summary>
    /// <param name="args">Page arguments. If no parent page node is set, the pages are added to the page container.</param>
    /// <returns>True if pages could be added correctly, else false.</returns>
    public bool AddDialogPages(Cad.CyGUI.Base.CyDialogPageArgs args)
    {
      if (args == null)
        return false;

      // The page gets this instance as its data, plus its list and tree images from resources.
      View2DPropertiesPage page = new View2DPropertiesPage();
      page.SetDataReference(this);
      page.ListImage = (System.Drawing.Image)ResourceHelper.LoadBitmap("imgViewProperties32");
      page.TreeImage = (System.Drawing.Image)ResourceHelper.LoadBitmap("imgViewProperties16");

      // With a parent node the page becomes a child page; otherwise it goes to the top level of
      // the container.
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
    #endregion

    #region Cad.CyGUI.Base.ICyDialogDefaultsProvider interface implementation

    /// <summary>
    /// Missing or null options fall back to fixed values: empty name, scale 100, exact off, contour
    /// on, apply-generally off. The two hidden-line flags are always reset to false, and no clip
    /// properties are read here.
    /// </summary>
    public bool ReadDefaults(Cad.CyGUI.Base.CyDialogDefaultsEventArgs eventArgs)
    {
      Cad.CyUtil.Configuration.CyConfigCategory category = eventArgs.ConfigCategory;
      if (category == null)
        return false;


      Cad.CyUtil.Configuration.CyConfigOption option = category.Options["Name"];
      if (option != null && option.Value != null)
        this.objectName = (string)option.Value;
      else
        this.objectName = string.Empty;

      option = category.Options["Scale"];
      if (option != null && option.Value != null)
        this.scale = (double)option.Value;
      else
        this.scale = 100;

      option = category.Options["Exact3DObjects"];
      if (option != null && option.Value != null)
        this.exact3DObjects = (bool)option.Value;
      else
        this.exact3DObjects = false;

      option = category.Options["Contour3DObjects"];
      if (option != null && option.Value != null)
        this.contour3DObjects = (bool)option.Value;
      else
        this.contour3DObjects = true;

      this.sectionHiddenLine = false;
      this.enhancedHiddenLine = false;

      option = category.Options["ApplyClipFillPropsGenerally"];
      if (option != null && option.Value != null)
        this.applyClipFillPropsGenerally = (bool)option.Value;
      else
        this.applyClipFillPropsGenerally = false;

      return true;
    }

    /// <summary>
    /// Writes the name, scale, both 3D flags and apply-generally, but not the hidden-line or
    /// section-view flags. It then lets each clip property object write its own defaults and
    /// returns the result of persisting the configuration.
    /// </summary>
    public bool WriteDefaults(Cad.CyGUI.Base.CyDialogDefaultsEventArgs eventArgs)
    {
      Cad.CyUtil.Configuration.CyConfigCategory category = eventArgs.ConfigCategory;
      if (category == null)
        return false;

      Cad.CyUtil.Configuration.CyConfigOption option = category.Options["Name", true];
      if (option != null)
        option.Value = this.objectName;

      option = category.Options["Scale", true];
      if (option != null)
        option.Value = this.scale;

      option = category.Options["Exact3DObjects", true];
      if (option != null)
        option.Value = this.exact3DObjects;

      option = category.Options["Contour3DObjects", true];
      if (option != null)
        option.Value = this.contour3DObjects;

      option = category.Options["ApplyClipFillPropsGenerally", true];
      if (option != null)
        option.Value = this.applyClipFillPropsGenerally;

      this.clipLineProps.WriteDefaults(eventArgs);
      this.clipFillProps.WriteDefaults(eventArgs);

      return category.Configuration.PersistChanges();
    }

    /// <summary>
    /// Reads only the scale, passing 50 as the default value, unlike the 100 fallback in
    /// ReadDefaults.
    /// </summary>
    public bool ReadDefaultScale(Cad.CyGUI.Base.CyDialogDefaultsEventArgs eventArgs)
    {
      Cad.CyUtil.Configuration.CyConfigCategory category = eventArgs.ConfigCategory;
      if (category == null)
        return false;
      this.scale = category.GetValue("Scale", 50.0);

      return true;
    }


    /// <summary>
    /// Reads fill and then line clip defaults from the same arguments, and passes the current scale
    /// as the default so a missing Scale option leaves it unchanged.
    /// </summary>
    public bool ReadDefaultClipProps(Cad.CyGUI.Base.CyDialogDefaultsEventArgs eventArgs)
    {
      Cad.CyUtil.Configuration.CyConfigCategory category = eventArgs.ConfigCategory;
      if (category == null)
        return false;
      this.clipFillProps.ReadDefaults(eventArgs);

      this.clipLineProps.ReadDefaults(eventArgs);

      this.scale = category.GetValue("Scale", this.scale);
      return true;
    }
    #endregion

    #region Cloning

    /// <summary>
    /// Create deep copy.
    /// </summary>
    /// <returns>Deep copy.</returns>
    public override object Clone()
    {
      return new View2DProperties(this);
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Copies every field except isDisposed; clip properties are filled through CopyValuesFrom, so
    /// the destination keeps its own instances.
    /// </summary>
    private void CopyValuesSelf(View2DProperties destination)
    {
      destination.objectName = this.objectName;

      destination.scale = this.scale;
      destination.exact3DObjects = this.exact3DObjects;
      destination.contour3DObjects = this.contour3DObjects;
      destination.sectionHiddenLine = this.sectionHiddenLine;
      destination.enhancedHiddenLine = this.enhancedHiddenLine;
      destination.sectionView = this.sectionView;

      destination.clipLineProps.CopyValuesFrom(this.clipLineProps);
      destination.clipFillProps.CopyValuesFrom(this.clipFillProps);

      destination.applyClipFillPropsGenerally = this.applyClipFillPropsGenerally;
    }
    #endregion


    #region Private Fields

    private Boolean isDisposed;
    /// <summary>
    /// These initial values differ from the ReadDefaults fallbacks, for example scale 1 here
    /// against 100 there.
    /// </summary>
    private Double scale = 1;
    private Boolean exact3DObjects;
    private Boolean contour3DObjects = true;

    private Boolean sectionHiddenLine;

    private Boolean enhancedHiddenLine;
    private Boolean sectionView;

    //section/clipping properties
    private LineProperties clipLineProps = new LineProperties(LineProperties.Default);
    /// <summary>
    /// Each instance builds its own line and fill objects from the library defaults; Dispose
    /// releases them.
    /// </summary>
    private HatchFillProperties clipFillProps = new HatchFillProperties(HatchFillProperties.DefaultHatch);
    private Boolean applyClipFillPropsGenerally;

    #endregion
  }
}
