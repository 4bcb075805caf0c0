using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Hatchures;
using Brivelin.CyCore.Resources;
using Brivelin.CyCore.Tools;
using Brivelin.CyCore.V2D;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Poly2 = Brivelin.CyMath.Geo2D.Poly2;
using Poly2Ex = Brivelin.CyMath.Geo2D.Poly2Ex;
using Poly3 = Brivelin.CyMath.Geo3D.Poly3;
using Brivelin.CyCore.Text;

namespace Brivelin.CyCore.Sections
{
    /// <summary>Section object.</summary>
    [Serializable]
    [ClassVersion(10)]
    public class BSection : BaseObject, IChildTextProvider, ICustomTaskProvider, IReshapeable
    {
        #region Size constants

        /// <summary>Arrow width</summary>
        private const double c_arrowWidth = 0.2;
        /// <summary>Arrow length</summary>
        private const double c_arrowLength = 0.2;
        /// <summary>Tick length</summary>
        private const double c_tickLength = 0.05;

        #endregion

        #region Members

        /// <summary>Section data.</summary>
        protected SectionData sectionData;

        /// <summary>Foil ID the section is located at.</summary>
        private Guid m_foilGuid;

        /// <summary>
        /// Anchor points of the two child texts, filled in by Insert2DRep. Index 0 sits at the tip
        /// of the arrowhead at the line start, index 1 at the matching tip of the arrowhead at the
        /// line end. Only x and y are written.
        /// </summary>
        private readonly Vector3[] m_positionData;
        /// <summary>
        /// Angle of the view direction minus a quarter turn, so it runs along the section line. Set
        /// in Insert2DRep and used to orient and align the child texts.
        /// </summary>
        private double m_angle;

        /// <summary>Current class version.</summary>
        private const int c_classVersion = 10;

        #endregion

        /// <summary>
        /// Names for the two child text slots. Nothing in this class reads them.
        /// </summary>
        private enum SectionText
        {
            DefaultLeft,
            DefaultRight
        }

        #region Construction

        /// <summary>
        /// Construction.
        /// </summary>
        /// <param name="doc">The document that the new section object will belong to.</param>
        /// <param name="sectionData">Sectioon data.</param>
        /// <param name="sectionProps">Section properties.</param>
        /// <param name="foil">The foil containing the section.</param>
        /// <exception cref="ArgumentNullException">Thrown when sectionData is <see langword="null"/>.</exception>
        public BSection(Document doc, SectionData sectionData, SectionProperties sectionProps, BFoil foil) : base(doc)
        {
            // Stamped with the current class version. The serialization constructor branches on
            // ObjectVersion for older files.
            ObjectVersion = 10;

            // Read before the sectionData null check, so a null foil throws a
            // NullReferenceException first.
            m_foilGuid = foil.ObjectGuid;

            // Section objects should be drawn in front of most objects
            drawingPriority = 20;

            if(sectionData == null)
            {
                throw new BaseArgumentNullException(nameof(sectionData));
            }

            this.sectionData = sectionData;

            // Given properties are cloned, not shared, and only when they are meant for BSection.
            // Properties for another type add nothing, and Props may then return null.
            if(sectionProps != null)
            {
                if(sectionProps.BaseObjectType == typeof(BSection))
                {
                    objectProps.Add(sectionProps.Clone() as BaseProperties);
                }
            }
            else
            {
                // create default section object properties
                objectProps.Add(new SectionProperties(typeof(BSection)));
            }

            // Placeholders until the first Insert2DRep works out the label positions. Until then
            // both texts sit at the origin.
            m_positionData = new[] { new Vector3(), new Vector3() };

            // Needs Props, so it must stay after objectProps has been filled.
            Props.ObjectName = GetSectionCaption(foil);
        }

        /// <summary>
        /// Copy construction.
        /// </summary>
        /// <param name="source">Source object..</param>
        /// <exception cref="ArgumentNullException">Thrown when source is <see langword="null"/>.</exception>
        public BSection(BSection source)
            : base(source)
        {
            // The section data is deep-cloned, so reshaping the copy cannot move the source. The
            // foil guid is copied as well.
            sectionData = source.sectionData.Clone() as SectionData;
            m_foilGuid = source.m_foilGuid;

            objectViewSpecific = source.objectViewSpecific;

            // copy position data:
            m_angle = source.m_angle;
            // Fresh vectors, so the copy's label positions do not alias the source's array.
            m_positionData = new[] {
                new Vector3(source.m_positionData[0]),
                new Vector3(source.m_positionData[1])
            };
        }

        /// <summary>
        /// Serialisation constructor
        /// </summary>
        /// <param name="info">Serializationinfo object</param>
        /// <param name="context">Serialization context</param>
        protected BSection(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Only SectionData and FoilGuid are stored. Position data and angle are rebuilt on the
            // next Insert2DRep.
            sectionData = (SectionData)info.GetValue("SectionData", typeof(SectionData));

            // Files older than version 10 keep the old behaviour of being shown only in their own
            // foil.
            if(ObjectVersion < 10)
            {
                // the section objects used to be foil-specific
                objectViewSpecific = true;
            }

            // Version 0 files have no FoilGuid entry, so the guid stays empty and later caption
            // lookups get no foil.
            if(ObjectVersion >= 1)
            {
                m_foilGuid = (Guid) info.GetValue("FoilGuid", typeof(Guid));
            }

            m_positionData = new[] { new Vector3(), new Vector3() };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the section object properties
        /// </summary>
        /// <remarks>
        /// Area property name: BSection.Properties
        /// </remarks>
        public SectionProperties Props
        {
            get { return Properties.GetTypedObject(typeof(SectionProperties)) as SectionProperties; }
        }

        #endregion

        // This must be publically available (even before the object is added)
        /// <summary>
        /// Indicates whether the object can be modified somehow.
        /// </summary>
        /// <param name="modification">The intended modification.</param>
        /// <returns>true if the object can be modified, false if not.</returns>
        public override bool IsMutableBy(Modifications modification)
        {
            // Nothing must happen in regard to a section object.
            if(modification == Modifications.Delete) return true;

            // Every modification except Delete is refused, including moves and property changes
            // made through this check. Reshaping goes through IReshapeable instead.
            return false;
        }

        /// <summary>Informs the object that other objects changed and that the object may need to respond correspondingly.</summary>
        /// <param name="eventArgs">Event arguments.</param>
        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
            // The view is looked up by matching section lines. It is found only while the stored
            // data still equals the view's data.
            if(eventArgs.Description == BaseObjectEventDescription.ObjectDocRemoved || eventArgs.Description == BaseObjectEventDescription.ObjectUndoRemoved)
            {
                // remove the related view
                IView relatedView = FindRelatedSectionView();
                if(relatedView != null)
                {
                    var docMan = Application.DocManager as DocumentManager;
                    if(docMan != null)
                    {
                        docMan.CloseView(relatedView);
                    }
                }
            }
            else if(eventArgs.Description == BaseObjectEventDescription.ObjectUndoInserted)
            {
                // create the related section view again if non exists:
                CreateSectionView();
            }
            else if(eventArgs.Description == BaseObjectEventDescription.ObjectReshaped)
            {
                // Check if another os the boundary objects has been changed
                // and adjust accordingly:
                IView relatedView = FindRelatedSectionView();
                // When no section view exists there is nothing to update.
                var relatedViewMan = relatedView?.ViewMap.ViewMan as ViewManSection;
                if(relatedViewMan != null)
                {
                    // The view gets a fresh SectionData made from the reshaped box rather than a
                    // shared reference. Only the first box is passed on.
                    relatedViewMan.SectionData = new SectionData(sectionData.SectionBoxes[0]);
                    relatedViewMan.UpdateAllViews(ViewUpdateReason.RedrawAllObjects, relatedView.ViewMap);
                    (relatedViewMan.ViewMap as IViewMapGeo)?.ZoomAll();
                }
            }
        }

        /// <summary>Inserts the 2D representation into the map.</summary>
        /// <param name="viewMan">The view manager.</param>
        /// <exception cref="BaseNullReferenceException">Thrown when sectionData is <see langword="null"/>.</exception>
        public override void Insert2DRep(ViewMan2D viewMan)
        {
            // Do not insert this object into the section views:
            if(viewMan is ViewManSection)
            {
                // A section view shows the volume itself, so drawing the marker there would draw
                // it on top of its own cut.
                return;
            }

            if(sectionData == null)
            {
                throw new BaseNullReferenceException("SectionData");
            }

            // Falls back to default properties when the first entry is not SectionProperties. The
            // line drawing below still reads Props.
            var sectionProps = objectProps[0] as SectionProperties;
            if(sectionProps == null)
            {
                sectionProps = new SectionProperties(typeof(BSection));
            }

            // Only the first box is drawn; any further boxes in sectionData are ignored here.
            SectionBox sectionBox = sectionData.SectionBoxes[0];

            // Project section box onto view plane:

            Vector3 sectionStart = sectionBox.LineStart;
            Vector3 sectionEnd = sectionStart + sectionBox.LineDirection;
            Vector3 viewSectionStart = sectionStart + sectionBox.ViewDirection;
            Vector3 viewSectionEnd = sectionEnd + sectionBox.ViewDirection;

            #region Draw section symbol

            // The cut line itself is the only outline part that is always visible.
            var vl1 = new V2DLine(new Line2(new Vector2(viewMan.WCtoViewManC(sectionStart)), new Vector2(viewMan.WCtoViewManC(sectionEnd))), Props.Line2DProps.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
            viewMan.InsertV2DObject(this, vl1);

            // The far edge and the two side edges show the section depth only while the object is
            // selected.
            var vl2 = new V2DLine(new Line2(new Vector2(viewMan.WCtoViewManC(viewSectionStart)), new Vector2(viewMan.WCtoViewManC(viewSectionEnd))), Props.Line2DProps.LineProps, V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.DrawSelectedOnly);
            viewMan.InsertV2DObject(this, vl2);

            var vl3 = new V2DLine(new Line2(new Vector2(viewMan.WCtoViewManC(sectionStart)), new Vector2(viewMan.WCtoViewManC(viewSectionStart))), Props.Line2DProps.LineProps, V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.DrawSelectedOnly);
            viewMan.InsertV2DObject(this, vl3);

            var vl4 = new V2DLine(new Line2(new Vector2(viewMan.WCtoViewManC(sectionEnd)), new Vector2(viewMan.WCtoViewManC(viewSectionEnd))), Props.Line2DProps.LineProps, V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.DrawSelectedOnly);
            viewMan.InsertV2DObject(this, vl4);


            var lineProps = new LineProperties();
            lineProps.LineColor = sectionProps.SymbolColor;

            var hapr = new HatchFillProperties();
            hapr.FillStyle = FillStyle.Solid;
            hapr.FillColor = sectionProps.SymbolColor;
          
            // The arrowhead construction runs in view coordinates, so the tick, arrow and width
            // constants are in view units.
            var v2StartPatr = new Vector2(viewMan.WCtoViewManC(sectionStart));

            var v2EndPatr = new Vector2(viewMan.WCtoViewManC(sectionStart + sectionBox.LineDirection));
            var v2patrTick = v2EndPatr - v2StartPatr;
            // A zero-length projection would have no direction to scale, so the tick is only
            // resized when it is non-zero. The same guard is used for every resize below.
            if(!v2patrTick.LengthSquared.NearZero()) v2patrTick.Length = c_tickLength;

            v2EndPatr = new Vector2(viewMan.WCtoViewManC(sectionStart + sectionBox.ViewDirection));
            var v2viewTick = v2EndPatr - v2StartPatr;
            if(!v2viewTick.LengthSquared.NearZero()) v2viewTick.Length = c_tickLength;

            // Note that normally adding up vectors would result in the vector's direction being changed,
            // but this is not carried out in this special case,
            // at which the two vectors are perpendicular to each other and have the same length:
            v2StartPatr.Add(v2patrTick);  
            // Offsets the arrow base one tick along the line and one tick toward the view side,
            // away from the cut line. With a tick of 0.05 the base sits about 0.07 off the start
            // point diagonally.
            v2StartPatr.Add(v2viewTick);

            // The same vector is resized in turn: tick, arrow length, half the arrow width, then
            // the offset to the far end. The order matters because each step reuses the last
            // result.
            if(!v2patrTick.LengthSquared.NearZero()) v2patrTick.Length = c_arrowLength;

            // Second corner, 0.2 along the section line from the base.
            v2EndPatr = v2StartPatr + v2patrTick;

            if(!v2patrTick.LengthSquared.NearZero()) v2patrTick.Length = c_arrowWidth / 2;
            if(!v2viewTick.LengthSquared.NearZero()) v2viewTick.Length = c_arrowLength;

            // Apex: back half the width (0.1) from the second corner and 0.2 toward the view side.
            // This gives a triangle pointing in the view direction.
            Vector2 v2ViewPatrTriangle = v2EndPatr - v2patrTick;
            v2ViewPatrTriangle.Add(v2viewTick);

            var trianglePoly3Ex = new Poly2Ex();
            var trianglePoly3 = new Poly2();
            trianglePoly3.Points.Add(v2StartPatr);
            trianglePoly3.Points.Add(v2EndPatr);
            trianglePoly3.Points.Add(v2ViewPatrTriangle);
            trianglePoly3.Closed = true;
            trianglePoly3Ex.AddContour(trianglePoly3);

            var hpol = new V2DPolygon(trianglePoly3Ex, hapr, lineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
            viewMan.InsertV2DObject(this, hpol);

            // The first label sits at the apex of the start arrowhead.
            m_positionData[0].x = v2ViewPatrTriangle.x;
            m_positionData[0].y = v2ViewPatrTriangle.y;

            // World length of the line, used as a view-space offset, so this assumes the view
            // scale keeps lengths unchanged. For example, a length of 5 gives an offset of 5 − 0.1
            // − 0.2 = 4.7.
            double length = sectionBox.LineDirection.Length;
            length = length - c_arrowWidth / 2 - c_arrowLength;

            if(!v2patrTick.LengthSquared.NearZero()) v2patrTick.Length = length;

            var trianglePoly3Ex2 = new Poly2Ex();
            var trianglePoly3_2 = new Poly2();
            // The second arrowhead is the first one moved along the line, so both point the same
            // way.
            trianglePoly3_2.CopyValuesFrom(trianglePoly3);

            // For a line shorter than 0.3 the offset is negative and the second arrow lands before
            // the first one.
            if(!v2patrTick.LengthSquared.NearZero())
            {
                trianglePoly3_2.Points[0].Add(v2patrTick);
                trianglePoly3_2.Points[1].Add(v2patrTick);
                trianglePoly3_2.Points[2].Add(v2patrTick);
            }
            trianglePoly3_2.Closed = true;
            trianglePoly3Ex2.AddContour(trianglePoly3_2);

            // The second label sits at the moved apex.
            m_positionData[1].x = trianglePoly3_2.Points[2].x;
            m_positionData[1].y = trianglePoly3_2.Points[2].y;

            var hpol2 = new V2DPolygon(trianglePoly3Ex2, hapr, lineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
            viewMan.InsertV2DObject(this, hpol2);

            // Turns the view direction angle into the angle of the section line. A view along +y
            // gives 0.
            m_angle = sectionBox.ViewDirection.Angle - (Math.PI / 2);

            #endregion
        }

        /// <summary>
        /// Insert a 3D representation of this object into a 3D window.
        /// </summary>
        /// <param name="viewMan">The 3D view manager.</param>
        public override void Insert3DRep(ViewMan3D viewMan)
        {
        }

        /// <summary>Returns a polygon that describes the possible boundary of the object in 2D.</summary>
        /// <param name="viewMan">The view to base the computation on.</param>
        /// <returns>The polygon or null if the object cannot be displayed within the view.</returns>
        public override Poly2 GetPoly2D(ViewMan2D viewMan)
        {
            // In top views the hit area is just the cut line; the arrows and depth edges are left
            // out.
            if(viewMan is ViewManTopView)
            {
                SectionBox sectionBox = sectionData.SectionBoxes[0];

                Vector3 sectionStart = sectionBox.LineStart;
                Vector3 sectionEnd = sectionStart + sectionBox.LineDirection;

                var poly = new Poly2();
                poly.Points.Add(new Vector2(viewMan.WCtoViewManC(sectionStart)));
                poly.Points.Add(new Vector2(viewMan.WCtoViewManC(sectionEnd)));

                return poly;
            }
            else
            {
                return base.GetPoly2D(viewMan);
            }
        }

        #region ICloneable

        /// <summary>
        /// Returns an instance that is an exact copy of the current instance.
        /// </summary>
        /// <returns>A copy of the object.</returns>
        public override object Clone()
        {
            // A clone is a new object with its own guid. CloneUndo keeps the guid so undo can
            // restore the same identity.
            return new BSection(this) { objectGuid = Guid.NewGuid() };
        }

        /// <summary>
        /// Returns an instance that is an exact copy of the current instance. This function is used in undo sequences.
        /// </summary>
        /// <returns>The cloned object.</returns>
        public override object CloneUndo()
        {
            return new BSection(this);
        }

        #endregion

        /// <summary>
        /// Gets a string representing the type name of the object
        /// </summary>
        /// <param name="nameCase">Specifies which case to use when the name is returned. If not specified, the default is singular case.</param>
        /// <returns>
        /// The object type name.
        /// </returns>
        public override string GetTypeName(TypeNameCase nameCase)
        {
            if (TypeNameCase.Singular == nameCase)
            {
                return ResourceHelper.GetString("strSectionSingular");
            }

            return base.GetTypeName(nameCase);
        }

        /// <summary>
        /// Performs post-processing after a property array has been applied.
        /// </summary>
        /// <param name="eventArgs">Event-specific information.</param>
        protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
        {
            base.OnAppliedData(eventArgs);

            // The caption is worked out again after property edits, so a changed display format
            // gives a new name. A foil that is not found gives the first free name with no
            // comparison.
            Props.ObjectName = GetSectionCaption(Document.FindBaseObjectByGuid(m_foilGuid) as BFoil);
        }

        #region ICustomTaskProvider Members

        /// <summary>
        /// Adds custom tasks as required
        /// </summary>
        /// <param name="customTasks">Container that task objects will be added to</param>
        /// <returns>
        /// True if custom tasks have been added, False otherwise
        /// </returns>
        public virtual bool AddCustomTasks(CustomTaskList customTasks)
        {
            if(customTasks == null)
            {
                throw new BaseArgumentNullException(nameof(customTasks));
            }

            ViewMan activeViewMan = Application.ActiveViewMan;
            if(activeViewMan != null && activeViewMan is ViewMan2D)
            {
                // The label reflects whether a matching section view already exists.
                string ss = FindRelatedSectionView() != null ? ResourceHelper.GetString("strSectionViewActivate") : ResourceHelper.GetString("strSectionViewCreate");
                customTasks.Add(new CustomTask(ss, CreateSectionViewCommand, Shortcut.None));
                customTasks.Add(new CustomTask(Strings.strChangeSectionDepth, ChangeSectionDepthCommand, Shortcut.None));
                return true;
            }

            return false;
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Populates a System.Runtime.Serialization.SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext) for this serialization.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            ObjectVersion = 10;

            base.GetObjectData(info, context);

            info.AddValue("SectionData", sectionData);
            info.AddValue("FoilGuid", m_foilGuid);
        }

        #endregion

        /// <summary>
        /// Both children get the same name, so a section reads e.g. A-A.
        /// </summary>
        public string GetAutoText(int childTextIndex)
        {
            return Props.ObjectName;
        }

        public Vector3 GetAutoPosition(int childTextIndex)
        {
            // childTextIndex must be 0 or 1; any other value throws.
            return m_positionData[childTextIndex];
        }

        /// <summary>
        /// Folds the angle into the range (−π/2, π/2), so labels never appear upside down. An angle
        /// of exactly π/2 becomes 3π/2; so does any angle within NearEqual of it.
        /// </summary>
        public double GetAutoAngle(int childTextIndex)
        {
            double angle = m_angle;
            if (angle < -Math.PI/2 || angle.NearEqual(Math.PI / 2))
                angle += Math.PI;
            else if (angle > Math.PI / 2)
                angle -= Math.PI;

            return angle;
        }

        public HAlignment GetAutoHAlign(int childTextIndex)
        {
            return HAlignment.Right;
        }

        /// <summary>
        /// Uses the negated angle so the text sits on the side facing away from the arrow. Near
        /// −π/2 is treated as flipped, matching the fold in GetAutoAngle.
        /// </summary>
        public VAlignment GetAutoVAlign(int childTextIndex)
        {
            double angle = -m_angle;
            if (angle < -Math.PI / 2 || angle.NearEqual(-Math.PI / 2) || angle > Math.PI / 2)
                return VAlignment.Bottom;
            else
                return VAlignment.Top;
        }

        #region Event handling

        /// <summary>Command to display and activate related section view</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void CreateSectionViewCommand(object sender, EventArgs e)
        {
            IView relatedView = FindRelatedSectionView();

            if(relatedView != null)
            {
                // A hidden view form is shown again rather than recreated, so the view keeps its
                // state.
                if(relatedView.ViewMap.ViewForm.Visible)
                {
                    relatedView.ViewMap.ViewForm.BringToFront();
                }
                else
                {
                    relatedView.ViewMap.ViewForm.Show();
                }
            }
            else
            {
                CreateSectionView();
            }
        }

        /// <summary>Command to drag one of the edges of the section box</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void ChangeSectionDepthCommand(object sender, EventArgs e)
        {
            IView relatedView = FindRelatedSectionView();

            // The depth can only be dragged once the section view exists, and only in a top view.
            if(relatedView != null)
            {

                if(Application.ActiveViewMan is ViewManTopView)
                {
                    SectionBox sectionBox = sectionData.SectionBoxes[0];
                    // Corner order start, end, end plus depth, start plus depth. Reshape reads
                    // points 0, 1 and 3 in this same order.
                    var poly = new Poly3();
                    poly.Points.Add(sectionBox.LineStart);
                    poly.Points.Add(sectionBox.LineStart + sectionBox.LineDirection);
                    poly.Points.Add(sectionBox.LineStart + sectionBox.LineDirection + sectionBox.ViewDirection);
                    poly.Points.Add(sectionBox.LineStart + sectionBox.ViewDirection);

                    var hookInformation = new HookInformation(Application.ActiveView.ViewMap as ViewMap2D, this, poly);
                    var reshapeTool = new ToolReshapeEdgeTranslation(Application.ActiveDocument, Application.ActiveFoil, false, hookInformation);
                    Document.ToolStack.Push(reshapeTool, true);
                }
            }
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Generates a new caption for a section based on the section
        /// captions already in the foil
        /// </summary>
        /// <param name="foil">The foil the section appears in</param>
        /// <returns>Caption string</returns>
        private string GetSectionCaption(BFoil foil)
        {
            // if displaying using chars A-Z, start at "A"
            char nameIndex = (char)1;
            if (SectionDisplayFormat.Letter == Props.DisplayFormat)
            {
                nameIndex = 'A';
            }

            if (foil != null)
            {
                char previousIndex;
                do
                {
                    previousIndex = nameIndex;
                foreach (IBaseObject obj in foil.BaseObjectList)
                {
                    var section = obj as BSection;
                    if (section != null && section != this)
                    {
                        // For each other section, the candidate moves on while that section's name
                        // matches it. nameIndex lags i by one step, so a single match moves it by
                        // one. The passes repeat until the candidate stops moving, so the order
                        // the foil lists its objects does not matter.
                        for (int i = nameIndex; i < (char)92; i++)
                        {
                            if (SectionDisplayFormat.Letter == Props.DisplayFormat)
                            {
                                if (section.Props.ObjectName != nameIndex.ToString())
                                {
                                    break;
                                }
                            }
                            else
                            {
                                if (section.Props.ObjectName != ((int)nameIndex).ToString())
                                {
                                    break;
                                }
                            }

                            nameIndex = (char)i;
                        }
                    }
                }
                } while (nameIndex != previousIndex);
            }

            if (SectionDisplayFormat.Letter == Props.DisplayFormat)
            {
                return nameIndex.ToString();
            }

            return ((int)nameIndex).ToString();
        }

        /// <summary>Returns the 2D view for this section or null if not existing</summary>
        /// <returns>The view manager.</returns>
        private IView FindRelatedSectionView()
        {
            // Views are matched by their total section line. Two sections with the same line map
            // to the same view.
            if(sectionData == null || sectionData.TotalSectionLine == null)
            {
                return null;
            }

            ViewManSection relatedViewMan = null;

            // Every ViewManSection is checked. relatedViewMan ends non-null only on a match,
            // because every mismatch resets it.
            foreach(ViewMan relatedAux in objectDocument.ViewManContainer)
            {
                relatedViewMan = relatedAux as ViewManSection;
                if(relatedViewMan != null)
                {
                    if(relatedViewMan.SectionData == null || relatedViewMan.SectionData.TotalSectionLine == null)
                    {
                        relatedViewMan = null;
                    }
                    else if(sectionData.TotalSectionLine.NearEqual(relatedViewMan.SectionData.TotalSectionLine))
                    {
                        break;
                    }
                    else
                    {
                        relatedViewMan = null;
                    }
                }
            }

            if(relatedViewMan != null)
            {
                return relatedViewMan.View;
            }

            return null;
        }

        /// <summary>Creates the section view related to this section.</summary>
        private void CreateSectionView()
        {
            // A null transform means no view can be built, so nothing is created.
            Brivelin.CyMath.Matrix4 viewTransform = sectionData.CreateViewTranformation();
            if(viewTransform == null)
            {
                return;
            }

            ViewMan2D viewMan = new ViewManSection(objectDocument, viewTransform, sectionData);
            IView section = Application.CreateView(objectDocument, viewMan, objectFoil, false);

            if(section != null)
            {
                // set window property name to the following: "Section 1-1"
                var vb = section.ViewMap.ViewFoil as BView2D;
                if(vb != null)
                {
                    var sb = new System.Text.StringBuilder(ResourceHelper.GetString("strSectionSingular"));
                    sb.Append(" ");
                    // Both texts give the same object name, so the window title reads e.g.
                    // "Section A-A" with the localized word.
                    sb.Append(GetAutoText(0));
                    sb.Append("-");
                    sb.Append(GetAutoText(1));
                    vb.ViewProps.ObjectName = sb.ToString();
                    vb.FireAppliedData(null);
                }

                var ve = section.ViewMap as ViewMapGeo;
                if(ve != null)
                {
                    ve.ShowAll();
                }
            }
        }

        #endregion

        #region IReshapeable Members

        public bool IsModifiableBy(ReshapeModifications modification)
        {
            // Only edge translation is supported, and that is how the depth drag works.
            if((modification & ReshapeModifications.SpecificEdgeTranslation) == ReshapeModifications.SpecificEdgeTranslation) return true;
            return false;
        }

        public bool AllowsNumericModifications
        {
            get { return false; }
        }

        public IGeo3D GeometricData
        {
            get
            {
                // Same corner order as ChangeSectionDepthCommand; Reshape relies on it.
                SectionBox sectionBox = sectionData.SectionBoxes[0];

                var poly = new Poly3();
                poly.Points.Add(sectionBox.LineStart);
                poly.Points.Add(sectionBox.LineStart + sectionBox.LineDirection);
                poly.Points.Add(sectionBox.LineStart + sectionBox.LineDirection + sectionBox.ViewDirection);
                poly.Points.Add(sectionBox.LineStart + sectionBox.ViewDirection);

                return poly;
            }
        }

        public Plane ReshapePlane
        {
            get { return null; }
        }

        public bool IsReshapeableNumeric
        {
            get { return false; }
        }

        public AllowedReshapeViews AllowedViews
        {
            get { return AllowedReshapeViews.View2D; }
            set
            {
                // not supported here
            }
        }

        /// <summary>Performs a modification through reshaping</summary>
        /// <param name="reshapeData">General event data for all reshaped events</param>
        /// <param name="createUndoEntry"><see langword="true"/> if an undo entry should be created, <see langword="false"/> otherwise.</param>
        public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
        {
            // The base runs first, then the first box is replaced from the new polygon. SectionBox
            // is immutable, so it is swapped, not edited.
            base.Reshape(reshapeData, createUndoEntry);
            var newPoly = reshapeData?.newGeo as Poly3;
            if(newPoly != null)
            {
                // Point 1 minus point 0 gives the line vector; point 3 minus point 0 gives the
                // view vector. Level flags are not carried into the new box, so they take their
                // defaults.
                sectionData.SectionBoxes[0] = new SectionBox(newPoly.Points[0], newPoly.Points[1] - newPoly.Points[0], newPoly.Points[3] - newPoly.Points[0]);
            }
        }

        /// <summary>
        /// Child texts of this section move with it to the destination foil. Each one is taken out
        /// of the views before the move and put back in after.
        /// </summary>
        public override void OnFoilChangedObject(BFoil sourceFoil, BFoil destinationFoil)
        {
            base.OnFoilChangedObject(sourceFoil, destinationFoil);
            foreach(BSectionText sectionText in Document.FindBaseObjectsByType<BSectionText>(false))
            {
                if (sectionText.Parent == this)
                {
                    Document.ViewManRemove(sectionText, false);
                    sourceFoil.RemoveBaseObject(sectionText);
                    destinationFoil.AddBaseObject(sectionText);
                    Document.ViewManInsert(sectionText, false);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Child label of a BSection. The index chooses which anchor from the parent's position data it
    /// uses.
    /// </summary>
    [Serializable]
    public class BSectionText : BChildText
    {
        public BSectionText(Document doc, BaseObject parentObject, IView view, TextProperties properties, int childTextIndex) : 
            base(doc, parentObject, view, properties, true, typeof(BSectionText), 0, childTextIndex)
        {
            // Section text objects should be drawn in front of most objects (but perhaps behind the section itself):
            drawingPriority = 20;
        }

        public BSectionText(BSectionText source) : base(source)
        {
        }

        protected BSectionText(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Returns an instance that is an exact copy of the current instance.
        /// </summary>
        /// <returns>A copy of the object.</returns>
        public override object Clone()
        {
            return new BSectionText(this){objectGuid = Guid.NewGuid()};
        }
        /// <summary>
        /// Returns an instance that is an exact copy of the current instance. This function is used in undo sequences.
        /// </summary>
        /// <returns>The cloned object.</returns>
        public override object CloneUndo()
        {
            return new BSectionText(this);
        }

        public override string GetTypeName(TypeNameCase nameCase)
        {
            switch(nameCase)
            {
                case TypeNameCase.Singular:
                    return ResourceHelper.GetString("strSectionTextSingular");
                case TypeNameCase.Plural:
                    return ResourceHelper.GetString("strSectionTextPlural");
                case TypeNameCase.Genitive:
                    return ResourceHelper.GetString("strSectionTextGenitive");
                default:
                    return base.GetTypeName(nameCase);
            }
        }
    }
}
