/*
 * Represents a position label attached to a parent object and draws it into 2D views as a circle,
 * rounded box or rectangle outline with the label text. The constructor puts a cloned
 * ChildTextPositionProperties into the object's property list and removes the plain
 * TextProperties, so TextProps is read from the label properties. Insert2DRep first decides
 * whether the label is drawn at all. CalculateWireFrame then sizes the outline from the text's
 * world dimensions, picks the shape by LabelType, takes the text angle from the parent and rotates
 * the outline to match. GetPoly2D reuses the same outline in top views, and rotation modifications
 * are refused.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Runtime.Serialization;

using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Configuration;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Resources;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.V2D;
using Cad.CyCore.Collections;

namespace Cad.CyCore.Text
{
    [Serializable]
    public class BChildTextPosition : BChildText
    {
        #region Construction

        /// <summary>
        /// The base receives true, null, 0 and 0 for its remaining arguments. The label properties
        /// are stored as a clone, so later changes to the caller's instance do not reach this
        /// label. Without label properties, TextLabelProps stays null and Insert2DRep draws
        /// nothing.
        /// </summary>
        public BChildTextPosition(Document doc, BaseObject parentObject, IView view, bool viewSpecific, TextProperties properties, ChildTextPositionProperties labelProperties, Vector3 pos)
            : base(doc, parentObject, view, viewSpecific, properties, true, null, 0, 0)
        {
            if (labelProperties != null)
                objectProps.Insert(0, (ChildTextPositionProperties)labelProperties.Clone());

            //Alte TextProps entfernen
            BaseProperties oldProps = objectProps.GetTypedObject(typeof(TextProperties));
            // Removing the base's TextProperties entry leaves the nested text properties of the
            // label as the only text settings, which is what the TextProps override returns.
            if (oldProps != null)
                objectProps.Remove(oldProps);
            //Trafo setzen
            UpdateTransformationFromProperties();
            //an Parent anpassen
            Transformation.MoveTo(pos);
        }

        /// <summary>
        /// Both Clone and CloneUndo go through this copy constructor.
        /// </summary>
        public BChildTextPosition(BChildTextPosition source)
            : base(source)
        {

        }

        #endregion

        #region Deserialization

        protected BChildTextPosition(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false as soon as the modification contains any of the three rotation flags, and
        /// true otherwise; for example, RotateZ alone gives false.
        /// </summary>
        public override bool IsMutableBy(Modifications modification)
        {
            bool isMutable = FlagSet.AnyFlagsSet(
                modification, Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ);
            return !isMutable;
        }

        protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
        {
            base.OnAppliedData(eventArgs);

            UpdateTransformationFromProperties();
        }

        /// <summary>
        /// The copy gets a new GUID and no parent, so it stands as a separate object. CloneUndo
        /// leaves both as the copy constructor set them.
        /// </summary>
        public override object Clone()
        {
            BChildTextPosition result = new BChildTextPosition(this);
            result.objectGuid = Guid.NewGuid();
            result.Parent = null;
            return result;
        }

        public override object CloneUndo()
        {
            return new BChildTextPosition(this);
        }

        #region Get info methods

        #region Type Name

        /// <summary>
        /// Only the singular, plural and genitive cases have label-specific resource strings; any
        /// other case falls back to the base.
        /// </summary>
        public override string GetTypeName(TypeNameCase nameCase)
        {
            switch (nameCase)
            {
                case TypeNameCase.Singular:
                    return Strings.strChildTextLabelSingular;
                case TypeNameCase.Plural:
                    return Strings.strChildTextLabelPlural;
                case TypeNameCase.Genitiv:
                    return Strings.strChildTextLabelGenitive;
            }
            return base.GetTypeName(nameCase);
        }


        #endregion

        #endregion

        #region Geometric Methods

        public override void Insert2DRep(ViewMan2D viewMan)
        {
            //nichts zu tun, wenn Parent-Objekt nicht zu zeichnen ist
            IAutoPositionTextProvider ia = Parent as IAutoPositionTextProvider;
            // These checks apply only when the parent provides auto position text; for other
            // parents, drawing depends on the view and visibility checks further down.
            if (ia != null)
            {
                if (!ia.SupportPosText)
                    return;

                // Being excluded alone does not hide the label: it is skipped only when this type
                // is among the excluded subtypes and the parent's PositionTextVisible is also
                // false.
                if(viewMan.ViewVisibilities.ExcludedSubTypes.Find(el=>el.BaseObjectType == typeof(BChildTextPosition))!=null && !ia.PositionTextVisible)
               
                    return;


            }


            // A label that is not view specific is drawn only in top views.
            if (!IsViewSpecific && !(viewMan is ViewManTopView))
                return;

            //Solidbody suchen und Wireframe einfügen
            if (Parent != null && !viewMan.IsObjectVisible(Parent))
                return;


            //SectionViewMan getten
            ViewManSection vms = viewMan as ViewManSection;

            //Properties
            ChildTextPositionProperties props = TextLabelProps;
            if (props == null || props.TextProps == null) return;

            // The composed item text is written into the text properties before CalculateWireFrame
            // measures them, so the outline is sized for the current text.
            TextProperties textProps = props.TextProps;
            //Testet ob ein UserText besteht, sonst Standardtext übernehmen
            textProps.Text = props.ItemText;


            //Kringel in 3D
            Poly3 wireFrame = CalculateWireFrame(props, textProps, viewMan);
            if (wireFrame != null)
            {
                // Section views insert the outline without clipping; all other views use the
                // obsolete InsertPoly3.
                if (vms != null)
                { vms.InsertPoly3NoClip(this, wireFrame, props.LineProps, props.FillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable); }
                else
#pragma warning disable CS0612 // Typ oder Element ist veraltet
                    viewMan.InsertPoly3(this, wireFrame, props.LineProps, props.FillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
#pragma warning restore CS0612 // Typ oder Element ist veraltet
            }


            // rectHeight and rectWidth are the values last written by the UpdateWorldDimensions
            // call in CalculateWireFrame. The text priority is one above this object's
            // drawingPriority.
            viewMan.InsertText(this, transformation.Matrix.Origin, textProps, rectHeight, rectWidth, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable, drawingPriority + 1);


        }

        /// <summary>
        /// Liefert die 3D-Repräsentation der Textlabel
        /// </summary>
        /// <param name="props"></param>
        /// <param name="viewMan"></param>
        /// <returns></returns>
        private Poly3 CalculateWireFrame(ChildTextPositionProperties props, TextProperties textProps, ViewMan2D viewMan)
        {
            //Position bestimmen
            //Ort des Textes
            Vector3 textMidPos = transformation.ExtractTranslate();

            // The view axes are found by mapping the view-coordinate origin and unit vectors into
            // world space: viewRight comes from unitX (the width direction) and viewUp from unitY
            // (the height direction).
            Vector3 origin = viewMan.ViewManCtoWC(Vector3.zeroVector);
            // Maps the view's X unit vector to world space; subtracting the mapped origin turns
            // the end points into direction vectors.
            Vector3 xAxisEnd = viewMan.ViewManCtoWC(Vector3.unitX);
            Vector3 viewUp = viewMan.ViewManCtoWC(Vector3.unitY) - origin;
            Vector3 viewRight = xAxisEnd - origin;

            //Sicherstellen, dass bei 3D-Ansicht eine Flaeche erzeugt wird
            if (viewUp == null || viewRight == null)
                return null;
            // Fills the rectHeight and rectWidth fields with the text's world size for this view;
            // Insert2DRep reads the same fields afterwards.
            textProps.UpdateWorldDimensions(viewMan.View, ref rectHeight, ref rectWidth);
            double height = rectHeight;
            double width = rectWidth;

            //der Ort wird auf Basis absoluter Koordinaten (also in Scale 1:1) errechnet
            //Priorität  ist jeweils der Mittelpunkt, nicht die Eckpunkte, da für die Erstellung des Solidbodies zum FensterRahmen
            //der Mittelpunkt des Sheets passendgemacht werden muss 
            //die Seiten sind wegen der ungleich langen DiagonaleTexte in der Methode VrtextProperties.UpdateWorldDimensions() berücksichtigt
            if (!textProps.TextData.Scaled)
            {
                // Unscaled text is multiplied by the view scale plus a 10% margin. For example, a
                // height of 2 and a width of 5 at scale 50 become 110 and 275.
                height *= viewMan.Scale * 1.1D;
                width *= viewMan.Scale * 1.1D;
            }
            // The text is centred both ways on the origin, while the box shapes are built from the
            // lower-left corner that the next two steps compute.
            textProps.TextData.HAlign = HAlignment.Mittig;

            //untere Mitte des Textes als Ursprung
            textMidPos -= viewRight * (0.5 * width);

            //Zeichenposition der unteren Kante
            textProps.TextData.VAlign = VAlignment.Mittig;
            // textMidPos is moved back by half the width along viewRight and half the height along
            // viewUp. This makes it the corner that BuildRect and BuildRoundBoxWireFrame use as
            // their base.
            textMidPos -= viewUp * (0.5 * height);

            // Stays null for any label type not handled below; nothing is rotated in that case and
            // null is returned.
            Poly3 wireFrame = null;

            switch (props.LabelType)
            {
                case PositionTextLabelType.Circle:
                    //Beziehen der Textlänge damit die Positionsmarkierung reinpasst, sonst falsche Darstellung
                    double newH = height;
                    double newW = width;
                    // The circle measures the item text again with viewMan[0].View, starting from
                    // the already padded size, so the ring fits the text that is actually
                    // displayed.
                    textProps.UpdateWorldDimensions(viewMan[0].View, ref newH, ref newW, props.ItemText);

                    if (!textProps.TextData.Scaled)
                    {
                        newH *= viewMan.Scale;
                        newW *= viewMan.Scale;
                    }

                    // The radius is half the measured width plus 0.01, but never less than the
                    // measured height. For example, newW 6 and newH 4 give 3.01, which is below 4,
                    // so R becomes 4.
                    double R = 0.01 + (newW) / 2;
                    if (R < newH)
                        R = newH;
                    // The circle is centred on the 2D position of the transformation origin, not
                    // on the corner that the box shapes start from, and is split into 64 segments.
                    Cad.CyMath.Geo2D.Circle2 finalCircle = new Cad.CyMath.Geo2D.Circle2(new Cad.CyMath.Vector2(transformation.Matrix.Origin), R);


                    wireFrame = new Poly3(finalCircle.Discretize(64, true));

                    Poly2 circlePoly =
                        finalCircle.Discretize(64, true);


                    break;
                case PositionTextLabelType.RoundBox:
                    wireFrame = BuildRoundBoxWireFrame(textMidPos, viewUp, viewRight, width, height);
                    break;
                case PositionTextLabelType.Rect:
                    wireFrame = BuildRect(textMidPos, viewUp, viewRight, width, height);
                    break;
            }
            //Text drehen

            IAutoPositionTextProvider ia = Parent as IAutoPositionTextProvider;
            if (ia != null)
            {
                // The angle is normalised, and an angle of π first becomes 0. Angles strictly
                // between π/2 and 3π/2 are then turned half a circle so the text does not read
                // upside down; for example, 2.0 rad plus π gives about 5.14 rad before normalising
                // again.
                double posAngle = Util.NormalizeAngle(ia.PositionTextAngle);
                //Bandpositiontext darf nicht um 180 Grad zurückgedreht werden
                if (Util.NearEqual(posAngle, Math.PI))
                    posAngle -= Math.PI;

                if (posAngle > Math.PI / 2 && posAngle < 3 * Math.PI / 2)
                {
                    posAngle += Math.PI;
                    posAngle = Util.NormalizeAngle(posAngle);
                }

                // The text angle is changed only for parents that provide auto position text;
                // other parents keep the angle already stored.
                textProps.Angle = posAngle;
            }


            // The outline is rotated about its own centre around Z by the negative text angle.
            if (wireFrame != null)
                wireFrame.Rotate(wireFrame.GetCenter(), Cad.CyMath.Vector3.unitZ, -textProps.Angle);
            return wireFrame;
        }


        /// <summary>
        /// Die 3D-Dartellung eines rechteckigen Fensters um die Postext RoundBox darstellen zu können
        /// </summary>
        /// <param name="windowHBaseMidPos"></param>
        /// <param name="viewManDirUp"></param>
        /// <param name="viewManDirRight"></param>
        /// <returns></returns>
        static Poly3 BuildRoundBoxWireFrame(Vector3 windowHBaseMidPos, Vector3 viewManDirUp, Vector3 viewManDirRight, double textWidth, double textHeight)
        {
            // A zero width or height returns null, so no outline is drawn.
            if (Util.NearZero(textWidth) || Util.NearZero(textHeight)) return null;

            // The end caps are half-circles of radius 0.5 × height. Their centres are moved in
            // from each end along viewRight by 0.3 × height.
            double dForHalfCircle = textHeight * 0.3;
            Vector3 leftCircleCenter = windowHBaseMidPos + viewManDirUp * (0.5 * textHeight) + viewManDirRight * dForHalfCircle;
            Vector3 rightCircleCenter = windowHBaseMidPos + viewManDirRight * (textWidth - dForHalfCircle) + viewManDirUp * (0.5 * textHeight);

            Arc2 leftCircleArc = new Arc2(0.5 * textHeight, 0.5 * textHeight, 0.0, .5D * Math.PI, Math.PI);
            Arc2 rightCircleArc =
                new Arc2(0.5 * textHeight, 0.5 * textHeight, 0.0, (3 * Math.PI / 2), Math.PI);
            Poly2 leftHalfCircle = leftCircleArc.Discretize(false, 12, true);
            Poly2 rightHalfCircle = rightCircleArc.Discretize(false, 12, true);

            // Points run from the left cap to the bottom middle, then along the right cap to the
            // top middle; Closed joins the last point back to the first.
            Poly3 circlePolySolid = new Poly3();

            foreach (Vector2 leftHalfPoint in leftHalfCircle.Points)
            {
                // In the half-circle points, x runs along viewRight and y along viewUp, matching
                // the axes computed in CalculateWireFrame.
                circlePolySolid.Points.Add(leftCircleCenter + viewManDirRight * leftHalfPoint.x + viewManDirUp * leftHalfPoint.y);
            }

            //Unten links
            circlePolySolid.Points.Add(windowHBaseMidPos + viewManDirRight * (0.5 * textWidth));

            //Unten rechts
            foreach (Vector2 rightHalfPoint in rightHalfCircle.Points)
            {
                circlePolySolid.Points.Add(rightCircleCenter + viewManDirRight * rightHalfPoint.x + viewManDirUp * rightHalfPoint.y);
            }

            //oben rechts
            circlePolySolid.Points.Add(windowHBaseMidPos + viewManDirUp * textHeight + viewManDirRight * (0.5 * textWidth));

            circlePolySolid.Closed = true;

            return circlePolySolid;
        }


        /// <summary>
        /// A closed four-point outline starting at the base corner. Width runs along viewRight and
        /// height along viewUp.
        /// </summary>
        static Poly3 BuildRect(Vector3 windowHBaseMidPos, Vector3 viewManDirUp, Vector3 viewManDirRight, double textWidth, double textHeight)
        {
            Poly3 rect = new Poly3();
            rect.Closed = true;

            // The start point is cloned so that the polygon holds its own vector rather than the
            // caller's.
            rect.Points.Add((Vector3)windowHBaseMidPos.Clone());
            rect.Points.Add(windowHBaseMidPos + viewManDirRight * textWidth);
            rect.Points.Add(windowHBaseMidPos + viewManDirUp * textHeight + viewManDirRight * textWidth);
            rect.Points.Add(windowHBaseMidPos + viewManDirUp * textHeight);
            return rect;


        }

        #endregion

        private void UpdateTransformationFromProperties()
        {
        }




        /// <summary>
        /// In top views the outline is returned in XY. Calling CalculateWireFrame here also updates
        /// rectHeight, rectWidth and the text angle.
        /// </summary>
        public override Poly2 GetPoly2D(ViewMan2D viewMan)
        {
            if (viewMan is ViewManTopView)
            {
                return new Poly2(CalculateWireFrame(TextLabelProps, TextProps, viewMan), Util.AxisType.XY);
            }
            else
                return base.GetPoly2D(viewMan);
        }

        protected override void OnParentChanged(BaseObjectEventArgs eventArgs)
        {
            base.OnParentChanged(eventArgs);

            UpdateTransformationFromProperties();
        }


        #endregion

        #region IReshaple



        /// <summary>
        /// Returns true for any value that contains the point translation flag and false for all
        /// others.
        /// </summary>
        public bool IsModifiableBy(ReshapeModifications modification)
        {
            if ((modification & ReshapeModifications.PointTranslation) == ReshapeModifications.PointTranslation)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The reshape handle is the transformation origin, so moving that point moves the label.
        /// </summary>
        public IGeo3D GeometricData
        {
            get { return transformation.Matrix.Origin; }
        }
        public Plane ReshapePlane
        {
            get { return null; }
        }
        public bool IsReshapeableNumeric
        {
            get { return false; }
        }

        /// <summary>
        /// Values passed to the setter are ignored, and only 2D views are reported.
        /// </summary>
        public AllowedReshapeViews AllowedViews
        {
            get { return AllowedReshapeViews.View2D; }
            set { }
        }

        public bool ResizeAtOnce
        {
            get { return true; }
        }

        public bool IsReshapeable3D
        {
            get { return false; }
        }
        #endregion


        /// <summary>
        /// Returns null when there are no label properties.
        /// </summary>
        public override TextProperties TextProps
        {
            get
            {
                if (TextLabelProps != null)
                    return TextLabelProps.TextProps;
                return null;
            }
        }

        #region Object Properties

        [AssignableProperty(typeof(ResourceHelper), "strCommonProps", AssignablePropertyType.Nested)]
        public ChildTextPositionProperties TextLabelProps
        {
            get
            {
                // Looks the label properties up by type in the object's property list on each
                // access.
                return objectProps.GetTypedObject(typeof(ChildTextPositionProperties)) as ChildTextPositionProperties;
            }
        }

        #endregion

    }
}
