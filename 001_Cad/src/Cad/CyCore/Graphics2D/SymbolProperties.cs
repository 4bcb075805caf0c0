/*
 * Holds the dialog-editable settings of a symbol: size, angle, aspect and width flags, optional
 * fill and line properties, and a list of indices. These settings are copied, cloned and
 * serialized. Width and Height raise DimensionsChanged when they change, and ApplyScaling derives
 * both values from the bounding box of the parent symbol's 2D objects. The serialized form carries
 * a data version, and the deserializing constructor reads only the fields that exist for that
 * version.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad;
using Cad.CyCore.Hatchures;
using Cad.CyCore.V2D;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics2D
{
  [ClassVersion(SymbolProperties.m_dataVersion)]
  [Serializable]
  public class SymbolProperties : BaseProperties, ICyDialogPageProvider
  {
    /// <summary>
    /// Width and height are in the same units as the bounding box that ApplyScaling multiplies.
    /// </summary>
    private double m_width;
    private double m_height;
    private double m_angle;
    private bool m_keepAspectRatio;
    private bool m_keepWidth;
    private HatchFillProperties m_fillProps;
    private LineProperties m_lineProps;
    private readonly List<int> m_emptyFillPropsIndizies = new List<int>();
    /// <summary>
    /// Written into DataVersion on every save, while new instances start at version 10.
    /// </summary>
    private const int m_dataVersion = 11;

    [AssignableProperty(typeof (ResourceHelper), "strWidth")]
    public double Width
    {
      get
      {
        return this.m_width;
      }
      set
      {
        // A NearEqual value counts as no change, so no event is raised; setting 10.0 again on a
        // width of 10.0 does nothing.
        if (this.m_width.NearEqual(value))
          return;
        this.m_width = value;
        this.FireDimensionsChanged();
      }
    }

    [AssignableProperty(typeof (ResourceHelper), "strHeight")]
    public double Height
    {
      get
      {
        return this.m_height;
      }
      set
      {
        if (this.m_height.NearEqual(value))
          return;
        this.m_height = value;
        this.FireDimensionsChanged();
      }
    }

    [AssignableProperty(typeof (ResourceHelper), "strAngle")]
    public double Angle
    {
      get
      {
        return this.m_angle;
      }
      // Unlike Width and Height, changing this or the other plain properties raises no event.
      set
      {
        this.m_angle = value;
      }
    }

    [AssignableProperty(typeof (ResourceHelper), "strKeepAspectRatio")]
    public bool KeepAspectRatio
    {
      get
      {
        return this.m_keepAspectRatio;
      }
      set
      {
        this.m_keepAspectRatio = value;
      }
    }

    [AssignableProperty(typeof (ResourceHelper), "strKeepWidth")]
    public bool KeepWidth
    {
      get
      {
        return this.m_keepWidth;
      }
      set
      {
        this.m_keepWidth = value;
      }
    }

    [AssignableProperty(typeof (ResourceHelper), "strFillProperties")]
    public HatchFillProperties FillProps
    {
      get
      {
        return this.m_fillProps;
      }
      set
      {
        this.m_fillProps = value;
      }
    }

    [AssignableProperty(typeof (ResourceHelper), "strLineProperties")]
    public LineProperties LineProps
    {
      get
      {
        return this.m_lineProps;
      }
      set
      {
        this.m_lineProps = value;
      }
    }

    public List<int> EmptyFillPropsIndizies
    {
      get
      {
        return this.m_emptyFillPropsIndizies;
      }
    }

    public event EventHandler DimensionsChanged;

    public SymbolProperties(Type baseObjectType, int subType, double width, double height)
      : base(baseObjectType, subType)
    {
      this.DataVersion = 10;
      this.m_width = width;
      this.m_height = height;
      this.m_angle = 0.0;
      this.m_keepAspectRatio = false;
      this.m_keepWidth = true;
      this.m_fillProps = null;
      this.m_lineProps = null;
    }

    public SymbolProperties(SymbolProperties source)
      : base((BaseProperties) source)
    {
      if (source == null)
        throw new BaseArgumentNullException(nameof (source));
      // Fill and line objects are created first so CopySymbolValuesTo copies into them. It still
      // sets them to null when the source has none.
      this.m_fillProps = new HatchFillProperties();
      this.m_lineProps = new LineProperties();
      source.CopySymbolValuesTo(this);
    }

    public override void CopyValuesTo(CyDialogData destination)
    {
      if (destination == null)
        throw new BaseArgumentNullException(nameof (destination));
      // Copying onto itself is a no-op; a destination of any other type throws.
      if (destination == this)
        return;
      SymbolProperties symbolProperties = destination as SymbolProperties;
      if (symbolProperties == null)
        throw new BaseArgumentException("Parameter 'destination' is not of type 'SymbolProperties'.");
      this.CopySymbolValuesTo(symbolProperties);
    }

    public bool AddDialogPages(CyDialogPageArgs args)
    {
      AddDialogPagesEventArgs e = new AddDialogPagesEventArgs(args);
      // Listeners receive the same argument object for both the adding and the added event; the
      // result is always true.
      this.FireAddingDialogPages(e);
      this.FireAddedDialogPages(e);
      return true;
    }

    public override object Clone()
    {
      return (object) new SymbolProperties(this);
    }

    protected SymbolProperties(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // Each field is read in turn. A failing read stops the rest, leaving those fields at their
      // defaults, and the exception is swallowed. Versions 1 and up add the keep flags, and
      // versions 10 and up add the fill, line and index data.
      try
      {
        this.m_width = info.GetDouble(nameof (Width));
        this.m_height = info.GetDouble(nameof (Height));
        this.m_angle = info.GetDouble(nameof (Angle));
        if (this.DataVersion >= 1)
        {
          this.m_keepAspectRatio = info.GetBoolean(nameof (KeepAspectRatio));
          this.m_keepWidth = info.GetBoolean(nameof (KeepWidth));
        }
        if (this.DataVersion >= 10)
        {
          this.m_fillProps = info.GetValue("fillProps", typeof (HatchFillProperties)) as HatchFillProperties;
          this.m_lineProps = info.GetValue("lineProps", typeof (LineProperties)) as LineProperties;
          this.m_emptyFillPropsIndizies = (List<int>) info.GetValue("emptyFillPropsIndizies", typeof (List<int>));
        }
      }
      catch
      {
      }
      // Whatever index list was read, it ends up empty after loading.
      this.m_emptyFillPropsIndizies.Clear();
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      this.DataVersion = m_dataVersion;
      base.GetObjectData(info, context);
      info.AddValue(nameof (Width), this.m_width);
      info.AddValue(nameof (Height), this.m_height);
      info.AddValue("Angle", this.m_angle);
      info.AddValue("KeepAspectRatio", this.m_keepAspectRatio);
      info.AddValue("KeepWidth", this.m_keepWidth);
      info.AddValue("lineProps", (object) this.m_lineProps);
      info.AddValue("fillProps", (object) this.m_fillProps);
      // The list is cleared before it is written, so it is stored empty.
      this.m_emptyFillPropsIndizies.Clear();
      info.AddValue("emptyFillPropsIndizies", (object) this.m_emptyFillPropsIndizies);
    }

    /// <summary>
    /// The ratio is box width over box height, e.g. 40 by 20 gives 2.0. It is 1.0 when there is no
    /// parent symbol, no 2D objects or an empty box.
    /// </summary>
    public double GetSymbolAspectRatio()
    {
      BSymbol parent = this.Parent as BSymbol;
      if (parent != null && parent.V2DObjects != null)
      {
        V2DBoundingBox boundingBox = parent.V2DObjects.GetBoundingBox();
        if (!boundingBox.IsEmpty)
          return boundingBox.Width / boundingBox.Height;
      }
      return 1.0;
    }

    /// <summary>
    /// Scales relative to the symbol's own bounding box: scaleX 2 on a width of 40 gives 80. The
    /// aspect flag is set only when both scales are nearly equal. Nothing changes when there is no
    /// parent or the box is empty.
    /// </summary>
    public void ApplyScaling(double scaleX, double scaleY)
    {
      BSymbol parent = this.Parent as BSymbol;
      if (parent == null || parent.V2DObjects == null)
        return;
      V2DBoundingBox boundingBox = parent.V2DObjects.GetBoundingBox();
      if (boundingBox.IsEmpty)
        return;
      this.m_width = scaleX * boundingBox.Width;
      this.m_height = scaleY * boundingBox.Height;
      this.m_keepAspectRatio = scaleX.NearEqual(scaleY);
      this.FireDimensionsChanged();
      this.FireUpdateDialog((EventArgs) null);
    }

    protected void FireDimensionsChanged()
    {
      if (this.DimensionsChanged == null)
        return;
      this.DimensionsChanged((object) this, EventArgs.Empty);
    }

    /// <summary>
    /// Fill and line objects are copied by value into existing targets or newly constructed ones,
    /// and set to null when the source has none. The index list is replaced element by element.
    /// </summary>
    private void CopySymbolValuesTo(SymbolProperties symbolProperties)
    {
      symbolProperties.m_width = this.m_width;
      symbolProperties.m_height = this.m_height;
      symbolProperties.m_angle = this.m_angle;
      symbolProperties.m_keepAspectRatio = this.m_keepAspectRatio;
      symbolProperties.m_keepWidth = this.m_keepWidth;
      if (this.m_fillProps == null)
        symbolProperties.m_fillProps = null;
      else if (symbolProperties.m_fillProps == null)
        symbolProperties.m_fillProps = new HatchFillProperties(this.m_fillProps);
      else
        symbolProperties.m_fillProps.CopyValuesFrom((CyDialogData) this.m_fillProps);
      if (this.m_lineProps == null)
        symbolProperties.m_lineProps = null;
      else if (symbolProperties.m_lineProps == null)
        symbolProperties.m_lineProps = new LineProperties(this.m_lineProps);
      else
        symbolProperties.m_lineProps.CopyValuesFrom((CyDialogData) this.m_lineProps);
      symbolProperties.m_emptyFillPropsIndizies.Clear();
      foreach (int propsIndizy in this.m_emptyFillPropsIndizies)
        symbolProperties.m_emptyFillPropsIndizies.Add(propsIndizy);
      symbolProperties.ObjectName = this.ObjectName;
    }
  }
}
