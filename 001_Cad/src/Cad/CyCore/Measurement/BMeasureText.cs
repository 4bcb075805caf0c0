/*
 * Represents a text that belongs to a measure, either directly or through one of that measure's
 * lines, and places it in 2D views. The private parentMeasure lookup climbs at most two levels to
 * the owning BMeasure. OnAppliedData uses that measure to copy this text's properties back into
 * it, and Insert2DRep uses it to choose the object the drawn text is inserted under. Insert2DRep
 * takes its text modifier from the parent line or from a cumulative measure, selected by
 * ChildTextIndex, and lays out angle measures on its own path.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Xml;
using System.Drawing;
using Cad.CyCore.Text;
using Cad.CyCore.V2D;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CySolid;
using Cad.CyCore.Resources;
using Cad.MiveTro.Measurement;

namespace Cad.CyCore.Measurement
{
	[Serializable()]
	public class BMeasureText : BChildText
	{
        /// <summary>
        /// View specificity is copied from parentObject, so parentObject must not be null. The
        /// index says which of a parent's texts this is; Insert2DRep and OnDeserializationFinished
        /// read it back as ChildTextIndex.
        /// </summary>
        public BMeasureText(Document doc, BaseObject parentObject, IView view, TextProperties properties, 
            int childTextIndex)
            : base(doc, parentObject, view, parentObject.IsViewSpecific, properties, true, typeof(BMeasureText), 0, childTextIndex)
		{
		}

		public BMeasureText(BMeasureText source) : base(source)
		{
		}

		/// <summary>
		/// Used when the object is read back through runtime serialization; all stored state is
		/// restored by the base constructor.
		/// </summary>
		protected BMeasureText(System.Runtime.Serialization.SerializationInfo info, 
			StreamingContext context) : base (info, context)
		{
		}

        /// <summary>
        /// Yields the parent when it is a BMeasure, or the grandparent when the parent is a
        /// BMeasureLine owned by a BMeasure. It yields null otherwise, including when there is no
        /// parent at all.
        /// </summary>
        private BMeasure parentMeasure
        {
            get
            {
                BMeasure bMeasure = Parent as BMeasure;
                if (bMeasure != null)
                {
                    return bMeasure;
                }
                else
                {
                    BMeasureLine bMeasureLine = Parent as BMeasureLine;
                    if (bMeasureLine != null)
                    {
                        bMeasure = bMeasureLine.Parent as BMeasure;
                    }

                    return bMeasure;
                }
            }
        }

		/// <summary>
		/// After the base applies the data, this text's properties are copied into the owning
		/// measure's TextProps so that the two agree. A text without an owning measure, or a
		/// measure without text properties, is left unchanged.
		/// </summary>
		protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
		{
			base.OnAppliedData (eventArgs);

            BMeasure bMeasure = parentMeasure;

            if (bMeasure == null)
                return;
            
            MeasureProperties props = bMeasure.Props;

            if (props != null && props.TextProps != null)
            {
                props.TextProps.CopyValuesFrom(this.TextProps);
            }
		}

        /// <summary>
        /// The clone gets a new guid and no parent, so it can be inserted as a separate object.
        /// CloneUndo leaves guid and parent as the copy constructor set them.
        /// </summary>
        public override object Clone()
        {
            BMeasureText clone = new BMeasureText(this);
            clone.objectGuid = Guid.NewGuid();
            clone.Parent = null;
            return clone;
        }

        public override object CloneUndo()
        {
            BMeasureText clone = new BMeasureText(this);
            return clone;
        }

        /// <summary>
        /// The three known cases are looked up in the resources; any other case falls back to the
        /// base class.
        /// </summary>
        public override string GetTypeName(TypeNameCase nameCase)
        {
            switch (nameCase)
            {
                case TypeNameCase.Singular:
                    return ResourceHelper.GetString("strMeasureTextSingular");
                case TypeNameCase.Plural:
                    return ResourceHelper.GetString("strMeasureTextPlural");
                case TypeNameCase.Genitive:
                    return ResourceHelper.GetString("strMeasureTextGenitive");
            }

            return base.GetTypeName(nameCase);
        }

        /// <summary>
        /// View-specific texts are drawn in any 2D view; all others are drawn only in the top view.
        /// </summary>
        public override void Insert2DRep(ViewMan2D viewMan)
        {
            if(!IsViewSpecific && !(viewMan is ViewManTopView))
                return;

            TextProperties properties = this.TextProps;

            if(properties != null)
            {
                // The modifier stays null unless the parent is a measure line or a cumulative
                // measure. With no modifier, the text is inserted plainly at its origin at the end
                // of the method.
                V2DTextModifier modifier = null;

                BMeasureLine line = Parent as BMeasureLine;
                if (line != null)
                {
                    // Index 0 is the line's first text and uses TextModifier; every other index
                    // uses TextModifier2.
                    if (ChildTextIndex == 0)
                    {
                        modifier = line.OwnProps.TextModifier;
                    }
                    else
                    {
                        modifier = line.OwnProps.TextModifier2;
                    }
                }
                else
                {
                    BMeasure measure = Parent as BMeasure;
                    BMeasureCumulative cumulativeMeasure = measure as BMeasureCumulative;

                    if (cumulativeMeasure != null)
                    {
                        modifier = cumulativeMeasure.GetAutoModifier(ChildTextIndex);
                    }
                    // 2019-03-14: Winkelbemaßungen können sich selbst um den Eckpunkt herumlegen
                    else if (measure != null)
                    {
                        // Angle measures are laid out here and leave the method early, so the
                        // modifier and owner choice further down never applies to them.
                        if (measure.Type == MeasureType.Angle)
                        {
                            bool viewMapFormVisible = viewMan?.ViewMap?.ViewForm != null && viewMan.ViewMap.ViewForm.Visible;

                            double scale = viewMan.Scale;

                            Poly3 drawPoly = measure.GetAnlgeMeasureDrawPoly();
                            // The text is centred on the midpoint between the first and third
                            // points of the angle's draw polyline, converted to view coordinates.
                            Line3 middleLine = new Line3(drawPoly.Points[0], drawPoly.Points[2]);
                            Vector2 textLocation = new Vector2(viewMan.WCtoViewManC(middleLine.p1.MidPoint(middleLine.p2)));
                            Vector3 locationInView = viewMan.ViewManCtoWC(textLocation);
                            ViewMap2D viewMap = viewMan.ViewMap as ViewMap2D;

                            // Die ViewForm muss nach der Erstellung versteckt sein, damit keine Errors bei der DM auftreten.

                            properties.Text = measure.Props.TextProps.Text;
                            // The text is copied from the measure first. UpdateWorldDimensions can
                            // then size rectHeight and rectWidth by reference to the current text,
                            // and the V2DText below uses them.
                            properties.UpdateWorldDimensions(viewMan.View, ref rectHeight, ref rectWidth);

                            if (!viewMapFormVisible && viewMan.ViewMap != null && viewMan.ViewMap.ViewForm != null)
                            {
                                viewMan.ViewMap.ViewForm.Hide();
                                viewMan.ViewMap.ViewForm.Visible = false;
                            }

                            double yRes = scale * (-.5 * rectHeight);
                            locationInView.y += yRes;
                            // With AutoPlace the text goes to the computed midpoint; otherwise it
                            // keeps its stored origin. In both cases Transformation is moved to
                            // that point, so the stored position matches the drawn one.
                            Vector2 insertionPoint = ChildTextProps.AutoPlace ? textLocation : new Vector2(viewMan.WCtoViewManC(this.Transformation.Matrix.Origin));
                            Vector3 insertionPointV3 = new Vector3(insertionPoint);
                            Transformation.MoveTo(viewMan.ViewManCtoWC(insertionPoint));
                            V2DText text = new V2DText(
                                insertionPoint,
                                properties.Text,
                                properties.Font,
                                rectHeight, rectWidth,
                                properties.TextData.Scaled,
                                properties.Angle,
                                properties.Color,
                                properties.LineCount,
                                properties.TextData.HAlign,
                                properties.TextData.VAlign,
                                V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable,
                                10);

                            viewMan.InsertV2DObject(this, text);

                            // Exit function with early return
                            return;
                        }
                    }
                }

                // 2019-03-11: Austausch der DraggableMeasure Instanzen gegen BaseObject Instanzen

                BaseObject baseObject;

                // When the parent measure is itself nested in another measure, the drawn text is
                // inserted under that outer measure instead of this text. The null-conditional
                // also covers a text that has no owning measure.
                if (parentMeasure?.ParentMeasure == null)
                {
                    baseObject = this;
                }
                else
                {
                    baseObject = parentMeasure.ParentMeasure;
                }

                // With a modifier, the text is built as a V2DText at the origin so the modifier
                // can be attached to it. Without one, the view's own text insertion is used with
                // the same sizes.
                if(modifier != null)
                {
                    V2DText text = new V2DText(new Vector2(viewMan.WCtoViewManC(this.Transformation.Matrix.Origin)),
                        properties.Text,
                        properties.Font,
                        rectHeight, rectWidth,
                        properties.TextData.Scaled,
                        properties.Angle,
                        properties.Color,
                        properties.LineCount,
                        properties.TextData.HAlign,
                        properties.TextData.VAlign,
                        V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable,
                        10);

                    text.TextModifier = modifier;
                    viewMan.InsertV2DObject(baseObject, text);
                }
                else
                {
                    viewMan.InsertText(baseObject, this.Transformation.Matrix.Origin, properties, rectHeight, rectWidth,
                        V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
                }
            }
        }

        /// <summary>
        /// For the second text of a line whose Height is zero after loading, Height is restored from the
        /// displayed number.
        /// </summary>
        public override void OnDeserializationFinished()
        {
            if (ChildTextIndex == 1)
            {
                BMeasureLine line = Parent as BMeasureLine;

                if (line != null && Util.NearZero(line.Height))
                {
                    TextProperties properties = this.TextProps;

                    if (properties != null && !string.IsNullOrEmpty(properties.Text))
                    {
                        // The first number in the text is taken, with '.' or ',' as decimal mark, so
                        // a sign, unit or suffix around it is passed over. A text without a number
                        // leaves Height as it is.
                        double value = Util.ParseNumericString(properties.Text);
                        if (value != Util.NoNumber)
                            line.Height = value;
                    }
                }
            }

            // The base finishes its deserialization only after the line's height has been
            // restored.
            base.OnDeserializationFinished();
        }
	}
}
