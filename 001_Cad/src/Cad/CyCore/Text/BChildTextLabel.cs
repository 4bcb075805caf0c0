/*
 * Represents a text label attached to a parent object. It builds its string from the parent's item
 * text and description, keeps an attachment point that follows the parent's moves, rotations,
 * mirrors and transforms, and draws itself in 2D views. UpdateLabelText recomposes the text and
 * recomputes its world size at construction, when data is applied and when the parent changes.
 * Insert2DRep uses that stored size and the text alignment to place a baseline, rounded box or
 * rectangle around the text, and draws a leader from the attachment point to the frame. The
 * attachment point is also the only point offered for reshaping.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Cad.CyCore.Resources;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Configuration;
using Cad.CyCore.V2D;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyCore.Hatchures;
using System.Runtime.CompilerServices;

namespace Cad.CyCore.Text
{
  /// <summary>
  /// The label settings live in a ChildTextLabelProperties entry of objectProps. The text itself is
  /// held by the inherited TextProperties and is overwritten each time the label text is composed.
  /// </summary>
  [Serializable]
  public class BChildTextLabel : BChildText, IReshapeable
  {
    /// <summary>
    /// Only the first point is read. It is where the leader starts, the point that reshaping edits
    /// and the point carried along with the parent's transforms. Every constructor sets this field;
    /// the constructor taking a position seeds it with one point.
    /// </summary>
    private readonly Poly3 attachmentPoints;

    /// <summary>
    /// The label settings are cloned, so the label holds its own settings object. When none are
    /// given, no label-settings entry is added here.
    /// </summary>
    public BChildTextLabel(Document doc, BaseObject parentObject, IView view, bool viewSpecific, TextProperties properties, ChildTextLabelProperties labelProperties, Vector3 pos) : base(doc, parentObject, view, viewSpecific, properties, true, null, 0, 0)
    {
      this.attachmentPoints = new Poly3();
      this.attachmentPoints.Points.Add(new Vector3(pos));
      if (labelProperties != null)
      {
        // TextLabelProps finds this entry by type, not by its index.
        base.objectProps.Insert(0, (ChildTextLabelProperties)labelProperties.Clone());
      }
      // Runs last, after the settings are in place, so the initial text, rectHeight and rectWidth
      // reflect them.
      this.UpdateLabelText();
    }

    public BChildTextLabel(BChildTextLabel source) : base(source)
    {
      // Used by both Clone and CloneUndo.
      this.attachmentPoints = new Poly3(source.attachmentPoints);
    }

    protected BChildTextLabel(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      // The key must match the one written in GetObjectData.
      this.attachmentPoints = (Poly3)info.GetValue("attachmentPoints", typeof(Poly3));
    }

    /// <summary>
    /// Rotation about any of the three axes is refused; every other modification is accepted.
    /// </summary>
    public override bool IsMutableBy(Modifications modification)
    {
      if (FlagSet.AnyFlagsSet(modification, Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ))
      {
        return false;
      }
      return true;
    }

    protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
    {
      base.OnAppliedData(eventArgs);
      // Applied data can change the label settings, so the text and its measured size are rebuilt
      // after the base handling.
      this.UpdateLabelText();
    }

    /// <summary>
    /// The clone is a new object: it gets a fresh GUID and no parent, so it labels nothing until it
    /// is attached.
    /// </summary>
    public override object Clone()
    {
      return new BChildTextLabel(this)
      {
        objectGuid = Guid.NewGuid(),
        Parent = null
      };
    }

    public override object CloneUndo()
    {
      // Unlike Clone, the GUID and parent are kept, so the copy has the same identity as this
      // object.
      return new BChildTextLabel(this);
    }

    public override string GetTypeName(TypeNameCase nameCase)
    {
      switch (nameCase)
      {
        default:
          return base.GetTypeName(nameCase);
        case TypeNameCase.Singular:
          return Strings.strChildTextLabelSingular;
        case TypeNameCase.Plural:
          return Strings.strChildTextLabelPlural;
        case TypeNameCase.Genitive:
          return Strings.strChildTextLabelGenitive;
      }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      // Written under the key that the deserializing constructor reads.
      info.AddValue("attachmentPoints", this.attachmentPoints);
    }

    /// <summary>
    /// Inserts the leader, then the frame, then the text. The leader gets the label's drawing
    /// priority minus one and the text gets it plus one.
    /// </summary>
    public override void Insert2DRep(ViewMan2D viewMan)
    {
      // A label that is not view-specific is drawn only in the top view. A view-specific label is
      // drawn in any view that calls this.
      if (!base.IsViewSpecific && !(viewMan is ViewManTopView))
      {
        return;
      }
      // A label whose parent is hidden in this view is hidden too.
      if (base.Parent != null && !viewMan.IsObjectVisible(base.Parent))
      {
        return;
      }
      // Section views use the NoClip insert variants throughout; other views use the clipping
      // ones.
      ViewManSection sectionView = viewMan as ViewManSection;
      ChildTextLabelProperties labelProps = this.TextLabelProps;
      TextProperties textProps = base.TextProps;
      if (labelProps == null || textProps == null)
      {
        return;
      }
      // The label's translation is both the text position and the starting point for the frame
      // corner. anchor later becomes the leader's end point.
      Vector3 anchor = base.transformation.ExtractTranslate();
      Vector3 textPos = (Vector3)anchor.Clone();
      Vector3 boxCorner = (Vector3)anchor.Clone();
      // The view's unit X and Y are mapped to world coordinates and the origin is subtracted,
      // giving the view's right and up directions in world space.
      Vector3 origin = viewMan.ViewManCtoWC(Vector3.zeroVector);
      Vector3 xAxisEnd = viewMan.ViewManCtoWC(Vector3.unitX);
      Vector3 upDir = viewMan.ViewManCtoWC(Vector3.unitY) - origin;
      Vector3 rightDir = xAxisEnd - origin;
      if ((upDir == null) || (rightDir == null))
      {
        return;
      }
      double rectHeight = base.rectHeight;
      double rectWidth = base.rectWidth;
      // For unscaled text, the frame size is multiplied by the view scale plus a 10% margin.
      // Example: a width of 10 at scale 50 becomes 10 * 50 * 1.1 = 550.
      if (!textProps.TextData.Scaled)
      {
        rectHeight *= (viewMan.Scale * 1.1);
        rectWidth *= (viewMan.Scale * 1.1);
      }
      // Moves the corner from the text anchor to the box's left edge. Centered text shifts it left
      // by half the width (5 for a width of 10), right-aligned text by the full width, and
      // left-aligned text keeps it.
      if (textProps.TextData.HAlign == HAlignment.Center)
      {
        boxCorner -= (rightDir * (0.5 * rectWidth));
      }
      else if (textProps.TextData.HAlign == HAlignment.Right)
      {
        boxCorner -= (rightDir * rectWidth);
      }
      // The same happens vertically: centered text drops the corner by half the height and
      // top-aligned text by the full height, so the box spans the text.
      if (textProps.TextData.VAlign == VAlignment.Center)
      {
        boxCorner -= (upDir * (0.5 * rectHeight));
      }
      else if (textProps.TextData.VAlign == VAlignment.Top)
      {
        boxCorner -= (upDir * rectHeight);
      }
      Poly3 poly = null;
      switch (labelProps.LabelType)
      {
        // A baseline is one segment along the box bottom, running one width to the right of the
        // corner. It leaves poly null, so the leader runs to the text anchor.
        case ChildTextLabelType.BaseLine:
          if (sectionView != null)
          {
            sectionView.InsertLineSegmentNoClip(this, boxCorner, boxCorner + (rightDir * rectWidth), labelProps.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
          }
          else
          {
            viewMan.InsertLineSegment(this, boxCorner, boxCorner + (rightDir * rectWidth), labelProps.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
          }
          break;
        // The box is sized from the dimensions of labelProps.ItemText rather than the full label
        // text, measured in the first view of viewMan. For unscaled text it is then scaled by the
        // view scale, without the 10% margin.
        case ChildTextLabelType.RoundBoxItemText:
          {
            double height = rectHeight;
            double width = rectWidth;
            textProps.UpdateWorldDimensions(viewMan[0].View, ref height, ref width, labelProps.ItemText);
            if (!textProps.TextData.Scaled)
            {
              height *= viewMan.Scale;
              width *= viewMan.Scale;
            }
            poly = BChildTextLabel.CreateRoundBox(boxCorner, upDir, rightDir, width, height);
            break;
          }
        case ChildTextLabelType.RoundBox:
          {
            poly = BChildTextLabel.CreateRoundBox(boxCorner, upDir, rightDir, rectWidth, rectHeight);
            break;
          }
        case ChildTextLabelType.Rect:
          {
            poly = BChildTextLabel.CreateRect(boxCorner, upDir, rightDir, rectWidth, rectHeight);
            break;
          }
        // Other label types draw no frame.
        default:
          break;
      }
      if (poly != null)
      {
        // An attachment point inside the frame gets no leader. Otherwise, for a rounded box the
        // leader ends at the frame vertex nearest the text position; for a rectangle it stays at
        // the text anchor.
        if (poly.IsPointInside(this.attachmentPoints[0], true, true))
        {
          anchor = null;
        }
        else if (labelProps.LabelType != ChildTextLabelType.Rect)
        {
          anchor = poly.Points.GetNearestPoint(textPos);
        }
      }
      // No leader is drawn when it would have near-zero length, that is, when its end nearly
      // equals the attachment point.
      if ((anchor != null) && !anchor.NearEqual(this.attachmentPoints[0]))
      {
        if (sectionView != null)
        {
          sectionView.InsertLineSegmentNoClip(this, this.attachmentPoints[0], anchor, labelProps.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable, this.drawingPriority - 1);
        }
        else
        {
          viewMan.InsertLineSegment(this, this.attachmentPoints[0], anchor, labelProps.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable, this.drawingPriority - 1);
        }
      }
      if (poly != null)
      {
        if (sectionView != null)
        {
          sectionView.InsertPoly3NoClip(this, poly, labelProps.LineProps, labelProps.FillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
        }
        else
        {
          viewMan.InsertPoly3(this, poly, labelProps.LineProps, labelProps.FillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
        }
      }
      // The text is inserted with the stored rectHeight and rectWidth, not the scaled local copies
      // used for the frame.
      viewMan.InsertText(this, textPos, textProps, this.rectHeight, this.rectWidth, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable, this.drawingPriority + 1);
    }

    /// <summary>
    /// After the base reshape, a point geometry overwrites the attachment point in place; any other
    /// geometry type leaves it unchanged.
    /// </summary>
    public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
    {
      base.Reshape(reshapeData, createUndoEntry);
      if (reshapeData != null && reshapeData.newGeo != null)
      {
        Vector3 vector = reshapeData.newGeo as Vector3;
        if (vector != null)
        {
          Poly3 poly = this.attachmentPoints;
          if (poly != null && poly.PointCount > 0)
          {
            this.attachmentPoints[0].CopyValuesFrom(vector);
          }
        }
      }
    }

    protected override void OnParentChanged(BaseObjectEventArgs eventArgs)
    {
      // The base parent-changed handling runs, then the text is recomposed for the new parent.
      base.OnParentChanged(eventArgs);
      this.UpdateLabelText();
    }

    /// <summary>
    /// Keeps the attachment point on the parent by applying the same move, rotation, mirror or
    /// matrix that the parent received. Other event descriptions change nothing here.
    /// </summary>
    protected override void OnParentTransformed(BaseObjectEventArgs eventArgs)
    {
      base.OnParentTransformed(eventArgs);
      switch (eventArgs.Description)
      {
        case BaseObjectEventDescription.ObjectMoved:
          this.attachmentPoints.Translate(eventArgs.Data as Vector3);
          break;
        case BaseObjectEventDescription.ObjectRotated:
          {
            BaseObjectEventDataRotated eventDataRotated = eventArgs.Data as BaseObjectEventDataRotated;
            if (eventDataRotated != null)
            {
              this.attachmentPoints.Rotate(eventDataRotated.Center, eventDataRotated.Axis, eventDataRotated.Angle);
            }
            break;
          }
        case BaseObjectEventDescription.ObjectMirrored:
          {
              BaseObjectEventDataMirrored eventDataMirrored = eventArgs.Data as BaseObjectEventDataMirrored;
              if (eventDataMirrored != null)
              {
                  // The mirror plane passes through the event's center and has the normalized axis
                  // as its normal.
                  Matrix4 mat = Matrix4.Mirror(new Plane(eventDataMirrored.Axis.Normalized(), eventDataMirrored.Center));
                  this.attachmentPoints.Transform(mat);
              }
              break;
          }
        case BaseObjectEventDescription.ObjectTransformed:
          {
            Matrix4 matrix = eventArgs.Data as Matrix4;
            if (matrix != null)
            {
              this.attachmentPoints.Transform(matrix);
            }
            break;
          }
      }
    }

    /// <summary>
    /// Only point translation, that is dragging the attachment point, is offered. The request must
    /// contain all of the PointTranslation bits.
    /// </summary>
    public bool IsModifiableBy(ReshapeModifications modification)
    {
      if ((modification & ReshapeModifications.PointTranslation) == ReshapeModifications.PointTranslation)
      {
        return true;
      }
      return false;
    }

    public bool AlwaysReshape3D
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Returns a new Vector3 built from the attachment point, or null when there is no point.
    /// </summary>
    public IGeo3D GeometricData
    {
      get
      {
        Poly3 poly = this.attachmentPoints;
        if (poly != null && poly.PointCount > 0)
        {
          return new Vector3(this.attachmentPoints[0]);
        }
        return null;
      }
    }

    public Plane ReshapePlane
    {
      get
      {
        return null;
      }
    }

    public bool IsReshapeableNumeric
    {
      get
      {
        return false;
      }
    }

    public AllowedReshapeViews AllowedViews
    {
      get
      {
        return AllowedReshapeViews.View2D;
      }
      // Assignments are ignored; the allowed views are always 2D only.
      set
      {
      }
    }

    public bool ResizeAtOnce
    {
      get
      {
        return true;
      }
    }

    public bool IsReshapeable3D
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Looked up by type among objectProps. It is null when no such entry exists, and then drawing
    /// and text updates return early.
    /// </summary>
    [AssignableProperty(typeof(ResourceHelper), "strCommonProps", AssignablePropertyType.ReferenceType)]
    public ChildTextLabelProperties TextLabelProps
    {
      get
      {
        return base.objectProps.GetTypedObject(typeof(ChildTextLabelProperties)) as ChildTextLabelProperties;
      }
    }

    /// <summary>
    /// Keeps the text and its measured size in step. It composes the string from the parent, then
    /// recomputes rectHeight and rectWidth in the active view; Insert2DRep builds frames from these
    /// stored values.
    /// </summary>
    private void UpdateLabelText()
    {
      ChildTextLabelProperties textLabelProps = this.TextLabelProps;
      TextProperties textProps = base.TextProps;
      if (textProps == null || textLabelProps == null)
      {
        return;
      }
      BChildTextLabel.ComposeLabelText(this.Parent, textLabelProps, textProps);
      textProps.UpdateWorldDimensions(Application.ActiveView, ref base.rectHeight, ref base.rectWidth);
    }

    /// <summary>
    /// Writes the composed string into textProps.Text. Example with all show and auto flags set and
    /// the separator ", ": a parent with item text A1 and description Door gives "A1, Door".
    /// </summary>
    internal static void ComposeLabelText(BaseObject parentObject, ChildTextLabelProperties labelProps, TextProperties textProps)
    {
      IItemTextProvider provider = parentObject as IItemTextProvider;
      if (textProps == null || labelProps == null)
      {
        return;
      }
      // Free item text replaces the whole composition with ItemText; the separator and description
      // are not used.
      if (labelProps.FreeItemText)
      {
        textProps.Text = labelProps.ItemText;
        return;
      }
      string text = string.Empty;
      if (labelProps.ShowItemText)
      {
        if (labelProps.AutoItemText && provider != null)
        {
          text += provider.ItemText;
        }
        else
        {
          text += labelProps.ItemText;
        }
      }
      // The separator follows any non-empty item text, whether or not a description comes after
      // it. It is never placed at the start.
      if (labelProps.ShowSeparator && !string.IsNullOrEmpty(text))
      {
        text += labelProps.Separator;
      }
      if (labelProps.ShowItemDescription)
      {
        if (labelProps.AutoItemDescription && parentObject != null)
        {
          // Like the item-text branch, this falls back to the stored text when there is no parent.
          text += parentObject.ItemDescription;
        }
        else
        {
          text += labelProps.ItemDescription;
        }
      }
      textProps.Text = text;
    }

    private static Poly3 CreateRoundBox(Vector3 origin, Vector3 upDir, Vector3 rightDir, double width, double height)
    {
      // A near-zero size yields no frame. Insert2DRep then draws no outline and keeps the leader
      // on the text anchor.
      if (Cad.CyMath.Util.NearZero(width) || Cad.CyMath.Util.NearZero(height))
      {
        return null;
      }
      // The half-rounds have a radius of half the height, with centers 0.3 * height in from each
      // end, so they bulge 0.2 * height past the box sides. For a height of 4 and a width of 20,
      // the centers sit at x 1.2 and 18.8, y 2.
      double inset = 0.3 * height;
      double halfHeight = 0.5 * height;
      Vector3 leftCenter = origin + upDir * halfHeight + rightDir * inset;
      Vector3 rightCenter = origin + rightDir * (width - inset) + upDir * halfHeight;
      Arc2 leftArc = new Arc2(halfHeight, halfHeight, 0.0, Math.PI / 2.0, Math.PI);
      Arc2 rightArc = new Arc2(halfHeight, halfHeight, 0.0, 3.0 * Math.PI / 2.0, Math.PI);
      Poly2 leftPoints = leftArc.Discretize(false, 12, true);
      Poly2 rightPoints = rightArc.Discretize(false, 12, true);
      // Vertices run left arc, bottom middle, right arc, top middle, and the polygon is closed.
      Poly3 box = new Poly3();
      foreach (Vector2 point in leftPoints.Points)
      {
        box.Points.Add(leftCenter + rightDir * point.x + upDir * point.y);
      }
      // Midpoints of the bottom and top edges are added between the arcs, giving the leader a
      // mid-edge vertex to snap to.
      box.Points.Add(origin + rightDir * (0.5 * width));
      foreach (Vector2 point in rightPoints.Points)
      {
        box.Points.Add(rightCenter + rightDir * point.x + upDir * point.y);
      }
      box.Points.Add(origin + upDir * height + rightDir * (0.5 * width));
      box.Closed = true;
      return box;
    }

    private static Poly3 CreateRect(Vector3 origin, Vector3 upDir, Vector3 rightDir, double width, double height)
    {
      // The four corners are added in the order: given corner, right, far corner, up. The polygon
      // is closed.
      Poly3 rect = new Poly3 { Closed = true };
      rect.Points.Add((Vector3)origin.Clone());
      rect.Points.Add(origin + rightDir * width);
      rect.Points.Add(origin + upDir * height + rightDir * width);
      rect.Points.Add(origin + upDir * height);
      return rect;
    }
  }
}
