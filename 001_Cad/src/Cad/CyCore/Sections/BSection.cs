/*
 * Represents a section cut in a drawing as a document object that keeps its geometry in a
 * SectionData and is tied to a foil by GUID. Insert2DRep projects the cut line, its depth edges
 * and two filled triangle markers into a 2D view, and records where the two labels go. The
 * IChildTextProvider members then hand those anchors, the object name and an upright angle to
 * child texts. A separate ViewManSection view shows the cut: FindSectionView locates it by
 * comparing total section lines, ShowDetailsView creates it, and UpdateModified closes, reopens or
 * refreshes it as the object is removed, restored or reshaped. Depth is changed by a reshape tool
 * that edits a four-point outline, which Reshape turns back into the first SectionBox.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;

using Cad.CyCore.Collections;
using Cad.CyCore.Text;
using Cad.CyCore.V2D;
using Cad.CyCore.Tools;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Resources;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Collections;
using Cad.CyUtil.Attributes;
using Cad.CyUtil;

namespace Cad.CyCore.Sections
{
	/// <summary>
	/// Serialized with ClassVersion 10. GetObjectData stamps ObjectVersion 10, and the
	/// deserialization constructor branches on older versions.
	/// </summary>
	[ClassVersion(10), Serializable]
  public class BSection : BaseObject, IChildTextProvider, ICustomTaskProvider, IReshapeable
	{
    #region Constructors
    /// <summary>
    /// The foil must be non-null here because its GUID is read at once. sectionData is required,
    /// and a null sectionProps gets a default SectionProperties for BSection.
    /// </summary>
    public BSection(Document doc, SectionData sectionData, SectionProperties sectionProps, BFoil foil) : base(doc)
    {
      ObjectVersion = 10;
      foilObjectGuid = foil.ObjectGuid;

      drawingPriority = 20;

      if (sectionData == null)
        throw new BaseArgumentNullException("sectionData");

      this.sectionData = sectionData;

      if (sectionProps != null)
      {
        // Properties made for another object type are ignored, so in that case nothing is added to
        // objectProps here.
        if (sectionProps.BaseObjectType == typeof(BSection))
          objectProps.Add(sectionProps.Clone() as BaseProperties);
      }
      else
      {
        objectProps.Add(new SectionProperties(typeof(BSection), 0));
      }

      // Both label anchors start at the origin and only get real positions when Insert2DRep runs.
      offsetLengthPos = new Vector3[2];
      offsetLengthPos[1] = new Vector3();
      offsetLengthPos[0] = new Vector3();

      // The name is computed last because GetUniqueSectionName reads Props.DisplayFormat, which
      // needs the properties added above.
      Props.ObjectName = GetUniqueSectionName(foil);
    }
    #endregion

    #region Copy constructor
    public BSection(BSection source)
      : base(source)
    {
      // The section geometry is taken through SectionData.Clone instead of reusing the source's
      // reference.
      sectionData = source.sectionData.Clone() as SectionData;
      foilObjectGuid = source.foilObjectGuid;

      objectViewSpecific = source.objectViewSpecific;
      offsetSectionName = source.offsetSectionName;

      offsetLengthPos = new Vector3[2];
      offsetLengthPos[0] = new Vector3(source.offsetLengthPos[0]);
      offsetLengthPos[1] = new Vector3(source.offsetLengthPos[1]);
    }
    #endregion

    #region Deserialization Constructor
    /// <summary>
    /// Only SectionData and FoilGuid are read here. offsetSectionName stays 0 and the label anchors
    /// stay at the origin until the next Insert2DRep.
    /// </summary>
    protected BSection(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
      sectionData = (SectionData) info.GetValue("SectionData", typeof(SectionData));

      // Objects stored before version 10 are treated as view specific.
      if (ObjectVersion < 10)
        objectViewSpecific = true;

      if (ObjectVersion >= 1)
        foilObjectGuid = (Guid) info.GetValue("FoilGuid", typeof(Guid));

      offsetLengthPos = new Vector3[2];
      offsetLengthPos[1] = new Vector3();
      offsetLengthPos[0] = new Vector3();
		}
    #endregion

    #region Other Methods
    /// <summary>
    /// Delete is the only modification this object accepts; every other kind returns false.
    /// </summary>
    public override bool IsMutableBy(Modifications modification)
    {
      if ( modification == Modifications.Delete)
        return true;
      return false;
    }
    #endregion

    #region UpdateModified()
    public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
      // Removing the section, directly or by undo, sets HardCloseView and closes its section view.
      // When the view manager does not implement IHideableView, the view is left open.
      if (eventArgs.Description == BaseObjectEventDescription.ObjectDocRemoved
       || eventArgs.Description == BaseObjectEventDescription.ObjectUndoRemoved)
      {
        IView sectionView = FindSectionView();
        DocumentManager docManager = Application.DocManager as DocumentManager;

        if ((sectionView != null) && (docManager != null))
        {
          IHideableView hideableView = sectionView.ViewMap.ViewMan as IHideableView;
          if (hideableView != null)
          {
            hideableView.HardCloseView = true;
            docManager.CloseView(sectionView);
          }
        }
      }
      else if (eventArgs.Description == BaseObjectEventDescription.ObjectUndoInserted)
      {
        // Undoing a removal builds a new section view through ShowDetailsView rather than
        // searching for an existing one.
        ShowDetailsView();
      }
      else if (eventArgs.Description == BaseObjectEventDescription.ObjectReshaped)
      {
        IView view = FindSectionView();
        ViewManSection viewMan = view?.ViewMap.ViewMan as ViewManSection;
        if (viewMan != null)
        {
          // After a reshape, the existing section view gets fresh SectionData built from the first
          // box only, and is then redrawn and zoomed to fit.
          viewMan.SectionData = new SectionData(sectionData.SectionBoxes[0]);
          viewMan.UpdateAllViews(ViewUpdateReason.RedrawAllObjects, view.ViewMap);
          (viewMan.ViewMap as IViewMapGeo)?.ZoomAll();
        }
      }
    }
    #endregion

    #region Insert2DRep()
    /// <summary>
    /// Draws into any 2D view except a section view, using only the first SectionBox. It also fills
    /// offsetLengthPos and offsetSectionName, which the child text methods read afterwards, so
    /// labels follow the most recent drawing.
    /// </summary>
    public override void Insert2DRep(ViewMan2D viewMan)
    {
      // Don't inserts sections into a section view
      if (viewMan is ViewManSection)
        return;

      if (sectionData == null)
        throw new BaseNullReferenceException("SectionData");

      SectionProperties sectionProps = objectProps[0] as SectionProperties;
      if (sectionProps == null)
        sectionProps = new SectionProperties(typeof(BSection), 0);

      // Only one section box is supported for now
      SectionBox sectionBox = sectionData.SectionBoxes[0];

      Vector3 lineStart = sectionBox.LineStart;
      // lineEnd closes the cut line. checkpoint1 and checkpoint2 are its two ends pushed by
      // ViewDirection, marking the far side of the section depth.
      Vector3 lineEnd = lineStart + sectionBox.LineDirection;

      Vector3 checkpoint1 = lineStart + sectionBox.ViewDirection;
      Vector3 checkpoint2 = lineEnd + sectionBox.ViewDirection;

      // The cut line itself is always visible and selectable.
      V2DLine sectionLineProjection = new V2DLine(
          new Line2(
            new Vector2(viewMan.WCtoViewManC(lineStart)),
            new Vector2(viewMan.WCtoViewManC(lineEnd))),
          Props.Line2DProps.LineProps,
          V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
      viewMan.InsertV2DObject(this, sectionLineProjection);

      // The far edge and the two side edges form the depth rectangle and are drawn only while the
      // section is selected.
      V2DLine checkpoint1Line = new V2DLine(new Line2(
        new Vector2(viewMan.WCtoViewManC(checkpoint1)),
        new Vector2(viewMan.WCtoViewManC(checkpoint2))),
        Props.Line2DProps.LineProps,
        V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.DrawSelectedOnly);
      viewMan.InsertV2DObject(this, checkpoint1Line);

      V2DLine checkpoint2Line = new V2DLine(new Line2(
        new Vector2(viewMan.WCtoViewManC(lineStart)),
        new Vector2(viewMan.WCtoViewManC(checkpoint1))),
        Props.Line2DProps.LineProps,
        V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.DrawSelectedOnly);
      viewMan.InsertV2DObject(this, checkpoint2Line);

      V2DLine checkpoint3Line = new V2DLine(new Line2(
        new Vector2(viewMan.WCtoViewManC(lineEnd)),
        new Vector2(viewMan.WCtoViewManC(checkpoint2))),
        Props.Line2DProps.LineProps,
        V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.DrawSelectedOnly);
      viewMan.InsertV2DObject(this, checkpoint3Line);

      LineProperties lineProps = new LineProperties();
      lineProps.LineColor = sectionProps.SymbolColor;
      HatchFillProperties fillProps = new HatchFillProperties();
      fillProps.FillStyle = Cad.CyGUI.Drawing.FillStyle.Solid;
      fillProps.FillColor = sectionProps.SymbolColor;

      // Builds the first marker triangle in view coordinates by scaling offsets along the line and
      // view directions to 0.05, 0.2 and 0.1. With the line along +x and the view along +y from
      // (0,0), symbolPos2 is (0.05,0.05), symbolPos1 is (0.25,0.05) and symbolPos3 is (0.15,0.25).
      Vector2 symbolPos2 = new Vector2(viewMan.WCtoViewManC(lineStart));
      Vector2 symbolPosOffset1 = (new Vector2(viewMan.WCtoViewManC(lineStart + sectionBox.LineDirection))) - symbolPos2;
      // Each Length assignment is guarded because a near-zero offset has no direction to scale; a
      // degenerate direction simply contributes nothing.
      if (!Util.NearZero(symbolPosOffset1.LengthSquared))
        symbolPosOffset1.Length = 0.05;
      Vector2 symbolPosOffset2 = (new Vector2(viewMan.WCtoViewManC(lineStart + sectionBox.ViewDirection))) - symbolPos2;
      if (!Util.NearZero(symbolPosOffset2.LengthSquared))
        symbolPosOffset2.Length = 0.05;
      symbolPos2.Add(symbolPosOffset1);
      symbolPos2.Add(symbolPosOffset2);
      if (!Util.NearZero(symbolPosOffset1.LengthSquared))
        symbolPosOffset1.Length = 0.2;

      Vector2 symbolPos1 = symbolPos2 + symbolPosOffset1;
      if (!Util.NearZero(symbolPosOffset1.LengthSquared))
        symbolPosOffset1.Length = 0.1;
      if (!Util.NearZero(symbolPosOffset2.LengthSquared))
        symbolPosOffset2.Length = 0.2;
      Vector2 symbolPos3 = symbolPos1 - symbolPosOffset1;
      symbolPos3.Add(symbolPosOffset2);

      // The triangle is one closed contour ordered symbolPos2, symbolPos1, symbolPos3. The second
      // marker copies this contour, so index 2 is the tip used as a label anchor in both.
      Poly2Ex offsetLengthPosPoly = new Poly2Ex();
      Poly2 offsetLengthPosContour1 = new Poly2();
      offsetLengthPosContour1.Points.Add(symbolPos2);
      offsetLengthPosContour1.Points.Add(symbolPos1);
      offsetLengthPosContour1.Points.Add(symbolPos3);
      offsetLengthPosContour1.Closed = true;
      offsetLengthPosPoly.AddContour(offsetLengthPosContour1);

      V2DPolygon offsetLengthPos2Polygon = new V2DPolygon(offsetLengthPosPoly,
        fillProps, lineProps,
        V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
      viewMan.InsertV2DObject(this, offsetLengthPos2Polygon);

      // The tip of the first triangle becomes the anchor of child text 0; z keeps its earlier
      // value.
      offsetLengthPos[0].x = symbolPos3.x;
      offsetLengthPos[0].y = symbolPos3.y;

      // Insert offsetLengthPos
      double offsetLength = sectionBox.LineDirection.Length;
      // REMINDER: Keep this default settings hard code
      offsetLength = offsetLength - 0.1 - 0.2;
      // The second marker is the first one shifted along the line by the world length of
      // LineDirection minus 0.3 (the 0.1 and 0.2 used above). For a line of length 2 the shift is
      // 1.7, so in the earlier example its tip moves from (0.15,0.25) to (1.85,0.25).
      if (!Util.NearZero(symbolPosOffset1.LengthSquared))
        symbolPosOffset1.Length = offsetLength;

      Poly2Ex offsetLengthPoly = new Poly2Ex();
      Poly2 offsetLengthContour1 = new Poly2();
      offsetLengthContour1.CopyValuesFrom(offsetLengthPosContour1);
      if (!Util.NearZero(symbolPosOffset1.LengthSquared))
      {
        offsetLengthContour1.Points[0].Add(symbolPosOffset1);
        offsetLengthContour1.Points[1].Add(symbolPosOffset1);
        offsetLengthContour1.Points[2].Add(symbolPosOffset1);
      }
      offsetLengthContour1.Closed = true;
      offsetLengthPoly.AddContour(offsetLengthContour1);

      // The shifted tip becomes the anchor of child text 1.
      offsetLengthPos[1].x = offsetLengthContour1.Points[2].x;
      offsetLengthPos[1].y = offsetLengthContour1.Points[2].y;

      V2DPolygon offsetLengthPosPolygon = new V2DPolygon(offsetLengthPoly,
        fillProps, lineProps,
        V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
      viewMan.InsertV2DObject(this, offsetLengthPosPolygon);

      // Stores ViewDirection.Angle minus π/2; GetAutoAngle and GetAutoVAlign derive the label
      // orientation from this value.
      offsetSectionName = sectionBox.ViewDirection.Angle - Math.PI / 2;
    }
    #endregion

    #region Insert3DRep()
    public override void Insert3DRep(ViewMan3D viewMan)
    {

    }
    #endregion

    #region GetPoly2D()
    /// <summary>
    /// In a top view the outline is just the projected cut line as a two-point polygon; other views
    /// use the base outline.
    /// </summary>
    public override Poly2 GetPoly2D(ViewMan2D viewMan)
    {
      if ((viewMan) is ViewManTopView)
      {
        // Only one section box is supported for now
        SectionBox sectionBox = sectionData.SectionBoxes[0];

        Vector3 lineStart = sectionBox.LineStart;
        Vector3 lineEnd = lineStart + sectionBox.LineDirection;
        Poly2 poly = new Poly2();
        poly.Points.Add(new Vector2(viewMan.WCtoViewManC(lineStart)));
        poly.Points.Add(new Vector2(viewMan.WCtoViewManC(lineEnd)));
        return poly;
      }

      return base.GetPoly2D (viewMan);
    }
    #endregion

    #region Clone()
    /// <summary>
    /// A clone gets a new GUID so it becomes a separate object; CloneUndo below does not assign a
    /// new one.
    /// </summary>
    public override object Clone ()
    {
      BSection val = new BSection (this);
      val.objectGuid = Guid.NewGuid ();
      return val;
    }
    #endregion

    #region CloneUndo()
    public override object CloneUndo ()
    {
      return new BSection (this);
    }

    #endregion

    #region GetTypeName()
    public override string GetTypeName(TypeNameCase nameCase)
    {
      if (nameCase == TypeNameCase.Singular)
        return ResourceHelper.GetString("strSectionSingular");
      else
        return base.GetTypeName(nameCase);
    }
		#endregion

    #region OnAppliedData()
    /// <summary>
    /// After properties are applied the name is chosen again, so a change of DisplayFormat switches
    /// between letters and numbers. If the foil GUID no longer resolves to a BFoil, no collision
    /// check runs and the first candidate name is used.
    /// </summary>
    protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
    {
      base.OnAppliedData(eventArgs);
      Props.ObjectName = GetUniqueSectionName(this.Document.FindBaseObjectByGuid(foilObjectGuid) as BFoil);
    }
    #endregion

    #region AddCustomTasks()
    /// <summary>
    /// Offers tasks only when the active view is 2D. One task opens or creates the section view,
    /// with its label depending on whether FindSectionView finds one; the other starts the depth
    /// change.
    /// </summary>
    public virtual bool AddCustomTasks(CustomTaskList customTasks)
    {
      if (customTasks == null)
        throw new BaseArgumentNullException("customTasks");

      ViewMan viewMan = Application.ActiveViewMan;

      if (viewMan is ViewMan2D)
      {
        String strLinkName = ResourceHelper.GetString((FindSectionView() == null)? "strSectionViewCreate" : "strSectionViewActivate" );

        customTasks.Add(new CustomTask(strLinkName, new System.EventHandler(OnActivateSectionView), System.Windows.Forms.Shortcut.None));
        customTasks.Add(new CustomTask(Strings.strChangeSectionDepth, new EventHandler(OnChangeSectionDepth), Shortcut.None));
        return true;
      }

      return false;
    }
    #endregion

    #region GetObjectData()
    /// <summary>
    /// ObjectVersion is set before the base writes its data. The keys written here match those the
    /// deserialization constructor reads.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      ObjectVersion = 10;
      base.GetObjectData(info, context);

      info.AddValue("SectionData", sectionData);
      info.AddValue("FoilGuid", foilObjectGuid);
    }
    #endregion

    #region Properties
    public SectionProperties Props
    {
      get { return Properties.GetTypedObject (typeof (SectionProperties)) as SectionProperties; }
    }
    #endregion

    #region IChildTextProvider-members
    #region GetAutoText()
    /// <summary>
    /// Both child texts show the same object name, whatever the index.
    /// </summary>
    public string GetAutoText(int childTextIndex)
    {
      return Props.ObjectName;
    }
    #endregion

    #region GetAutoPosition()
    /// <summary>
    /// Index 0 is the tip of the first marker and 1 the tip of the shifted one, as last placed by
    /// Insert2DRep. Any other index is outside the two-element array.
    /// </summary>
    public Vector3 GetAutoPosition(int childTextIndex)
    {
      return offsetLengthPos[childTextIndex];
    }
    #endregion

    #region GetAutoAngle()
    /// <summary>
    /// Folds the stored angle by half turns so the text is not drawn upside down. Values below -π/2
    /// or near π/2 gain π, and values above π/2 lose π. For example, 3π/4 becomes -π/4 and -3π/4
    /// becomes π/4.
    /// </summary>
    public double GetAutoAngle(int childTextIndex)
    {
      double angle = offsetSectionName;

      if (angle < - Math.PI / 2 ||
          Util.NearEqual(angle, Math.PI / 2))
        angle += Math.PI;
      else if (angle > Math.PI / 2)
        angle -= Math.PI;

      return angle;
    }
    #endregion

    #region GetAutoHAlign()
    public HAlignment GetAutoHAlign(int childTextIndex)
    {
      return HAlignment.Left;
    }
    #endregion

    #region GetAutoVAlign()
    /// <summary>
    /// Works on the negated angle and returns Top when it is at or below -π/2 or above π/2,
    /// otherwise Bottom. For a view direction whose angle is π/2, offsetSectionName is 0, so the
    /// result is Bottom.
    /// </summary>
    public VAlignment GetAutoVAlign(int childTextIndex)
    {
      double angle = - offsetSectionName;

      if (angle < - Math.PI / 2 || Util.NearEqual(angle, - Math.PI / 2) ||
          angle > Math.PI / 2)
        return VAlignment.Top;
      else
        return VAlignment.Bottom;
    }
    #endregion
    #endregion

    #region OnActivateSectionView()
    /// <summary>
    /// An existing section view is unhidden when its view manager supports hiding. It is then shown
    /// if its form is invisible, or brought to front otherwise. Without such a view, a new one is
    /// created.
    /// </summary>
    private void OnActivateSectionView(object sender, EventArgs e)
    {
      IView foundView = FindSectionView ();
      if (foundView != null)
      {
        IHideableView hideableView = foundView.ViewMap.ViewMan as IHideableView;
        if (hideableView != null)
          hideableView.IsHidden = false;

        if (foundView.ViewMap.ViewForm.Visible == false)
          foundView.ViewMap.ViewForm.Show();
        else
          foundView.ViewMap.ViewForm.BringToFront();
      }
      else
      {
        ShowDetailsView();
      }
    }
    #endregion

    #region OnChangeSectionDepth()
    /// <summary>
    /// Runs only when a section view exists to show the result and the active view is a top view;
    /// otherwise the task does nothing.
    /// </summary>
    private void OnChangeSectionDepth(object sender, EventArgs e)
    {
      // we can only proces changes to the section if we find a cross section view to see the changes
      if (FindSectionView() != null)
      {
          // we can only reshape the section on a top view graphic viewport
          if(Application.ActiveViewMan is ViewManTopView)
          {
            SectionBox sectionBox = sectionData.SectionBoxes[0];

            // define a poly line with all changeable checkpoints
            Poly3 poly3 = new Poly3();
            // Point order must match GeometricData and Reshape: 0 start, 1 end, 2 far end, 3 far
            // start. Reshape rebuilds the box from points 0, 1 and 3, and the tool starts at index
            // 2, the far end.
            poly3.Points.Add(sectionBox.LineStart);
            poly3.Points.Add(sectionBox.LineStart + sectionBox.LineDirection);
            poly3.Points.Add(sectionBox.LineStart + sectionBox.LineDirection + sectionBox.ViewDirection);
            poly3.Points.Add(sectionBox.LineStart + sectionBox.ViewDirection);

            // create the hook information for the checkpoints
            HookInformation hookInformation = new HookInformation(Application.ActiveView.ViewMap as ViewMap2D, this, poly3);

            // create the tool
            ToolReshapeEdgeTranslation toolReshapeEdgeTranslation = new ToolReshapeEdgeTranslation(
              Application.ActiveDocument,
              Application.ActiveFoil,
              false, // interaction in 3d for 2d only tool not useful
              hookInformation,
              "",
              2,  // index of the checkpoint the tool starts on
              null
              );

            // push it onto the command stack
            Document.ToolStack.Push(toolReshapeEdgeTranslation, true);
          }
      }
    }
    #endregion

    #region GetUniqueSectionName()
    /// <summary>
    /// Picks the first name not used by another BSection in the foil. It starts at 'A' for letter
    /// format or 1 otherwise, and compares either the character or its code as a decimal string.
    /// </summary>
    private string GetUniqueSectionName(BFoil foil)
    {
      // With numeric format, code 1 is the first candidate, giving the name "1".
      char sectionName = '\u0001';
      if (Props.DisplayFormat == SectionDisplayFormat.Letter)
        sectionName = 'A';

      if (foil != null)
      {
        char previousName;
        // Each pass walks all sections and can only raise the candidate; passes repeat until one
        // leaves it unchanged, so the order of sections does not matter. With existing names B
        // then A, pass one moves A to B, pass two moves B to C, and pass three changes nothing,
        // giving C.
        do
        {
          previousName = sectionName;
        foreach (IBaseObject child in foil.BaseObjectList)
        {
          BSection bSection = child as BSection;
          if (bSection == null || bSection == this)
            continue;

          // When a section's name equals the candidate, the loop assigns the current code and then
          // the next one before the comparison fails, so each match advances the candidate by
          // exactly one. Because letter stays below 92, this loop never raises the candidate
          // beyond code 91.
          for(int letter = (int) sectionName; letter < 92 ; letter++)
          {
            if (Props.DisplayFormat == SectionDisplayFormat.Letter)
            {
              if (bSection.Props.ObjectName != sectionName.ToString())
                break;
            }
            else if (bSection.Props.ObjectName != ((int)sectionName).ToString())
              break;

            sectionName = (char) letter;
          }
        }
        } while (sectionName != previousName);
      }

      if (Props.DisplayFormat == SectionDisplayFormat.Letter)
        return sectionName.ToString();
      else
        return ((int)sectionName).ToString();
    }
    #endregion

    #region FindSectionView()
    /// <summary>
    /// Returns the view of the first ViewManSection in the document whose SectionData has a total
    /// section line nearly equal to this section's. Returns null when none matches or when this
    /// section has no data.
    /// </summary>
    public IView FindSectionView()
    {
      if (sectionData == null || sectionData.TotalSectionLine == null)
        return null;

      ViewManSection viewManSection = null;
      foreach (ViewMan viewMan in objectDocument.ViewManContainer)
      {
        viewManSection = viewMan as ViewManSection;
        if (viewManSection != null)
        {
          // We found a section view but only if it really contains one section data equal to this one
          // otherwise we must go on seaching
          if (viewManSection.SectionData == null || viewManSection.SectionData.TotalSectionLine == null)
          {
            viewManSection = null;
            continue;
          }

          if (sectionData.TotalSectionLine.NearEqual(viewManSection.SectionData.TotalSectionLine))
            break;
          else
            viewManSection = null;
        }
      }

      if (viewManSection != null)
        return viewManSection.View;

      return null;
    }
    #endregion

    #region ShowDetailsView()
    /// <summary>
    /// Builds a ViewManSection from the section data's view transformation and opens it on
    /// objectFoil. Returns without a view when no transformation can be made, which happens when
    /// there are no section boxes.
    /// </summary>
    private void ShowDetailsView()
    {
      Matrix4 viewTransform = sectionData.CreateViewTranformation();
      if (viewTransform == null)
        // No details view
        return;

      ViewMan2D viewMan = new ViewManSection(objectDocument, viewTransform, sectionData);
      IView view = Application.CreateView(objectDocument, viewMan, objectFoil, false);

      if (view != null)
      {
        BView2D viewFoil = view.ViewMap.ViewFoil as BView2D;
        if (viewFoil != null)
        {
          // The view title joins the singular type name with both label texts. Since both return
          // the object name, a section named A gets the type name followed by "A-A".
          StringBuilder strBuilder = new StringBuilder(ResourceHelper.GetString(
          "strSectionSingular"));
          strBuilder.Append(" ");
          strBuilder.Append(GetAutoText(0));
          strBuilder.Append("-");
          strBuilder.Append(GetAutoText(1));

          viewFoil.ViewProps.ObjectName = strBuilder.ToString();
          viewFoil.FireAppliedData(null);
        }

        ViewMapGeo viewMapGeo = view.ViewMap as ViewMapGeo;
        if (viewMapGeo != null)
          viewMapGeo.ShowAll();
      }
    }
    #endregion

    #region IReshapeable members
    /// <summary>
    /// Only edge translation is offered for reshaping, matching the tool started by
    /// OnChangeSectionDepth.
    /// </summary>
    public bool IsModifiableBy(ReshapeModifications modification)
    {
      if ((modification & ReshapeModifications.SpecificEdgeTranslation) == ReshapeModifications.SpecificEdgeTranslation)
        return true;

      return false;
    }
    public bool AlwaysReshape3D => false;
    public bool AllowsNumericModifications => false;

    /// <summary>
    /// Returns the box outline as start, end, far end, far start, the order Reshape expects when it
    /// reads points 0, 1 and 3 back.
    /// </summary>
    public IGeo3D GeometricData
    {
      get
      {
        SectionBox sectionBox = sectionData.SectionBoxes[0];

        Vector3 lineStart = sectionBox.LineStart;
        Vector3 lineEnd = lineStart + sectionBox.LineDirection;

        Vector3 initialCheckpoint = lineStart + sectionBox.ViewDirection;
        Vector3 activeEdgeCheckpoint = lineEnd + sectionBox.ViewDirection;

        Poly3 poly3 = new Poly3();
        poly3.Points.Add(lineStart);
        poly3.Points.Add(lineEnd);
        poly3.Points.Add(activeEdgeCheckpoint);
        poly3.Points.Add(initialCheckpoint);

        return poly3;
      }
    }
    /// <summary>
    /// Indicates the reshape surface of the visual representation of this object.
    /// </summary>
    /// <returns>The reshape surface.</returns>
    public Plane ReshapePlane => null;
    public bool IsReshapeableNumeric => false;
    /// <summary>
    /// Reshaping is limited to 2D views; assignments to this property are ignored.
    /// </summary>
    public AllowedReshapeViews AllowedViews { get => AllowedReshapeViews.View2D; set { } }
    /// <summary>
    /// Indicates whether the tools which require 3D interaction, should end after one
    /// 3D mouse event.
    /// </summary>
    public bool ResizeAtOnce => false;

    /// <summary>
    /// Gets the <see cref="SectionData"/> for this object.
    /// </summary>
    public SectionData SectionData => sectionData;

    /// <summary>
    /// Reshapes the object using the data from the passed in <paramref name="reshapeData"/>.
    /// </summary>
    /// <param name="reshapeData">The object's new data.</param>
    /// <param name="createUndoEntry">Specifies whether an undo entry shall be created.</param>
    public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
    {
      base.Reshape(reshapeData, createUndoEntry);

      // Only a Poly3 result rebuilds the first box, with line direction point 1 minus point 0 and
      // view direction point 3 minus point 0, so moving the far edge changes the depth. The
      // three-argument constructor resets the limit flags to their defaults, and any level
      // settings of the old box are not carried over.
      if (reshapeData?.newGeo is Poly3 poly)
        sectionData.SectionBoxes[0] = new SectionBox(poly.Points[0], poly.Points[1] - poly.Points[0], poly.Points[3] - poly.Points[0]);
    }
    #endregion

    /// <summary>
    /// Executed if object's foil parent gets changed. If so, the visual representations of its child texts
    /// get removed and the texts are inserted into the new foil.
    /// </summary>
    /// <param name="sourceFoil">Source foil.</param>
    /// <param name="destinationFoil">Destination foil.</param>
    public override void OnFoilChangedObject(BFoil sourceFoil, BFoil destinationFoil)
    {
      base.OnFoilChangedObject(sourceFoil, destinationFoil);

      // Every section text in the document is checked, and only those whose parent is this section
      // move. Their view representations are removed before the foil change and inserted again
      // after it.
      foreach (BSectionText text in Document.FindBaseObjectsByType<BSectionText>(false, null, true))
      {
        if (text.Parent == this)
        {
          // It's a child text, remove its visual representations and 
          // move it to the new foil.
          Document.ViewManRemove(text, false);
          sourceFoil.RemoveBaseObject(text);
          destinationFoil.AddBaseObject(text);
          Document.ViewManInsert(text, false);
        }
      }
    }

    #region Nested types
    private enum SectionText
    {
      DefaultLeft         = 0,
      DefaultRight        = 1
    }
    #endregion

    #region Data members
    private const double offsetLengthDefault = 0.2;
    private const double offsetSectionNameDefault = 0.2;
    private const double moveArrowSize = 0.05;

    /// <summary>
    /// Geometry of the cut; this class only ever reads or replaces the first SectionBox.
    /// </summary>
    private SectionData sectionData;
    /// <summary>
    /// Identifies the foil whose sections are compared when choosing a unique name.
    /// </summary>
    private Guid foilObjectGuid;
    /// <summary>
    /// Label anchors in view coordinates, indexed by child text index.
    /// </summary>
    private Vector3[] offsetLengthPos;
    /// <summary>
    /// Angle in radians from which the label angle and vertical alignment are derived.
    /// </summary>
    private double offsetSectionName;

    private const int currentObjectVersion = 10;
    #endregion
	}
}
