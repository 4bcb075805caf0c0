/*
 * BText is a text object whose insertion point is the origin of its transformation. Its rectHeight
 * and rectWidth hold the measured world size of the text box. The measuring is done by
 * TextProperties.UpdateWorldDimensions, both at construction and after dialog data is applied.
 * Both ApplyDataToObject overloads store the alignment in effect before the change as the event
 * Tag. OnAppliedData reads that Tag back and shifts the origin, so the box stays where it was when
 * only the alignment changed. GetPoly2D builds the aligned, rotated outline that snapping reuses,
 * and AddToggleOffsets derives eight anchor offsets from the same box geometry.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyGUI.Base;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Text
{
	/// <summary>
	/// Summary description for BText.
	/// </summary>
	[Serializable]
	[ClassVersion(BText.CurrentObjectVersion)]
	public class BText : BaseObject, IGrapics2DElement, IToggleOffsetProvider, ISnapable
	{
		// private fields
		private const int	CurrentObjectVersion	= 3;

		// protected fields
		protected double	rectHeight;
		/// <summary>
		/// World size of the text box, set to 0.1 by 0.1 until measured. When TextData.Scaled is
		/// false, readers multiply it by the 2D view scale before use.
		/// </summary>
		protected double	rectWidth;

		#region -- construction / destruction ------------------------

		/// <summary>
		/// Measures only when adjustTextSize is true. Otherwise no TextProperties are added here
		/// and the box keeps its 0.1 default. A null pos leaves the transformation as the base
		/// constructor set it.
		/// </summary>
		private BText(Document doc, IView view, bool viewSpecific, Vector3 pos, TextProperties properties, bool adjustTextSize, bool oldTextMeasure) : base(doc)
		{
			// initialize fields
			ObjectVersion		= 1;		// to distinguish serialized data for reset of OriginAlignment to TopLeft_00
			this.OldTextMeasure	= oldTextMeasure;
			objectViewSpecific  = viewSpecific;
			rectHeight          = .1;
			rectWidth           = .1;

			if (adjustTextSize)
			{
				// the Properties of a TextRect should not be changed since they may be used by other objects too.
				TextProperties	textProperties	= (TextProperties)properties.Clone();
				objectProps.Add(textProperties);

				// TextProps finds the clone just added to objectProps, so the Add must come first.
				// The ref arguments receive the measured height and width.
				this.TextProps.UpdateWorldDimensions(view, ref rectHeight, ref rectWidth);
			}

			if (pos != null)
			{
				this.transformation.MoveTo(pos);
			}
		}

		/// <summary>
		/// Always measures the text, so the box size is set from the given properties and view.
		/// </summary>
		public BText(Document doc, IView view, bool viewSpecific, Vector3 pos, TextProperties properties, bool oldTextMeasure) : this(doc, view, viewSpecific, pos, properties, true, oldTextMeasure)
		{
		}

		/// <summary>
		/// Passes no position and no measuring, so neither the origin nor the 0.1 default size is
		/// changed here.
		/// </summary>
		internal BText(Document doc, IView view, bool viewSpecific, TextProperties properties) : this(doc, view, viewSpecific, null, properties, false, false)
		{
		}

		/// <summary>
		/// Only the box size is copied in this constructor; everything else comes from
		/// base(source).
		/// </summary>
		public BText(BText source) : base(source)
		{
			this.rectHeight		= source.RectHeight;
			this.rectWidth			= source.RectWidth;
		}

		/// <summary>
		/// Objects stored with a version below 1 kept their position as a separate value, which is
		/// moved into the transformation here. Newer data relies on the transformation restored by
		/// the base.
		/// </summary>
		protected BText(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			if (ObjectVersion < 1)
			{
				Vector3 pos = (Vector3)info.GetValue("Position", typeof(Vector3));
				this.transformation.MoveTo(pos);
			}
			rectHeight = (double)info.GetValue("RectHeight", typeof(double));
			rectWidth = (double)info.GetValue("RectWidth", typeof(double));
		}

		#endregion -- construction / destruction ------------------------

		#region -- overrides ------------------------

		/// <summary>
		/// After the base mirror, the text angle is replaced by the negated z rotation taken from
		/// the decomposed matrix. Any previous angle is therefore overwritten, not adjusted.
		/// </summary>
		public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
		{
			base.Mirror(center, axis, createUndoEntry);

			// update angle of text
			Vector3	scale = new Vector3();
			Vector3	translation = new Vector3();
			Vector3 rot  = new Vector3();
			Vector3	shear = new Vector3();
			Matrix4.Decompose(this.Transformation.Matrix, scale, translation, rot, shear);
			this.TextProps.Angle = -rot.z;
		}

		/// <summary>
		/// Rotation about any axis and mirroring by axis or plane are refused. Every other
		/// modification is accepted.
		/// </summary>
		public override bool IsMutableBy(Modifications modification)
		{
			// check for rejected modification
			if (FlagSet.AnyFlagsSet(modification, Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ | Modifications.MirrorByAxis | Modifications.MirrorByPlane))
			{
				return false;
			}

			// all other modifications are acceptable for this object
			return true;
		}

		/// <summary>
		/// The font is disposed only when no undo entry is created. With an undo entry it is left
		/// untouched, so the object restored by undo still has it.
		/// </summary>
		public override void Delete(bool createUndoEntry)
		{
			// call base method
			base.Delete(createUndoEntry);

			// dispose font object if undo entry is not created
			if (!createUndoEntry)
			{
				TextProperties	properties	= TextProps;
				if (properties != null && properties.Font != null)
				{
					properties.Font.Dispose();
				}
			}
		}

		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
		}

		/// <summary>
		/// Runs after dialog data is applied: it rebuilds the font and re-measures the box in the
		/// active view. If the alignment changed, it moves the origin so the box stays put.
		/// Example: with width 10, changing Left to Center gives xOffset +5. The centred box then
		/// spans origin-5 to origin+5, which is the same 0 to 10 range the left-aligned box
		/// covered.
		/// </summary>
		protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
		{
			// call base method
			base.OnAppliedData(eventArgs);

			// get text properties and return if it doesn't exist
			TextProperties	properties	= TextProps;
			if (properties == null) return;

			// create new font object
			properties.CreateFontObject();

			// update world dimensions
			properties.UpdateWorldDimensions(Application.ActiveView, ref this.rectHeight, ref this.rectWidth);

			// get original values for halignment and valignment
			AlignmentData	originalAlignment	= null;
			// When there is no Tag, or it is not an AlignmentData, originalAlignment stays null
			// and no shift is made.
			if (eventArgs != null && eventArgs.EventArgs != null && eventArgs.EventArgs.Tag != null)
			{
				originalAlignment	= (eventArgs.EventArgs.Tag as AlignmentData);
			}

			// adjust rect position
			if (originalAlignment != null)
			{
				if (properties.TextData.HAlign != originalAlignment.OriginalHAlignment || properties.TextData.VAlign != originalAlignment.OriginalVAlignment)
				{
					double	textHeight;
					double	textWidth;
					// Uses the same view-scale rule as drawing, so the shift matches the drawn
					// size of the text.
					this.GetTextSize(out textHeight, out textWidth);

					double	xOffset	= 0;
					double	yOffset	= 0;

					// The box runs rightwards from the origin for Left, is centred on it for
					// Center and ends at it for Right. Each pair of old and new alignment
					// therefore moves the origin by 0, 0.5 or 1 width, in the sign that keeps the
					// box in place.
					if (properties.TextData.HAlign != originalAlignment.OriginalHAlignment)
					{
						if (properties.TextData.HAlign == HAlignment.Left)
						{
							if (originalAlignment.OriginalHAlignment == HAlignment.Center)
								xOffset = -0.5 * textWidth;
							else if (originalAlignment.OriginalHAlignment == HAlignment.Right)
								xOffset = -1 * textWidth;
						}
						else if (properties.TextData.HAlign == HAlignment.Center)
						{
							if (originalAlignment.OriginalHAlignment == HAlignment.Left)
								xOffset = 0.5 * textWidth;
							else if (originalAlignment.OriginalHAlignment == HAlignment.Right)
								xOffset = -0.5 * textWidth;
						}
						else if (properties.TextData.HAlign == HAlignment.Right)
						{
							if (originalAlignment.OriginalHAlignment == HAlignment.Left)
								xOffset = 1 * textWidth;
							else if (originalAlignment.OriginalHAlignment == HAlignment.Center)
								xOffset = 0.5 * textWidth;
						}
					}

					// The box hangs downward from the origin for Top, so y offsets run the
					// opposite way. Example: changing Top to Bottom with height 2 gives yOffset
					// -2, which lowers the origin to the old lower edge.
					if (properties.TextData.VAlign != originalAlignment.OriginalVAlignment)
					{
						if (properties.TextData.VAlign == VAlignment.Top)
						{
							if (originalAlignment.OriginalVAlignment == VAlignment.Center)
								yOffset = 0.5 * textHeight;
							else if (originalAlignment.OriginalVAlignment == VAlignment.Bottom)
								yOffset = 1 * textHeight;
						}
						else if (properties.TextData.VAlign == VAlignment.Center)
						{
							if (originalAlignment.OriginalVAlignment == VAlignment.Top)
								yOffset = -0.5 * textHeight;
							else if (originalAlignment.OriginalVAlignment == VAlignment.Bottom)
								yOffset = 0.5 * textHeight;
						}
						else if (properties.TextData.VAlign == VAlignment.Bottom)
						{
							if (originalAlignment.OriginalVAlignment == VAlignment.Top)
								yOffset = -1 * textHeight;
							else if (originalAlignment.OriginalVAlignment == VAlignment.Center)
								yOffset = -0.5 * textHeight;
						}
					}
					// Both offsets are in unrotated text axes, so they are rotated by the text
					// angle and the correction follows the text direction.
					Vector2	alignOffset	= new Vector2(xOffset, yOffset);
					alignOffset.Rotate(properties.Angle);
					this.transformation.Move(alignOffset.x, alignOffset.y);
				}
			}
			
		}

		/// <summary>
		/// The text angle changes by the negative of the rotation angle, whatever axis was passed.
		/// </summary>
		public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
		{
			// call base method
			base.Rotate(center, axis, angle, createUndoEntry);

			TextProperties	properties	= this.TextProps;
			if (properties != null)
			{
				Vector3	scale = new Vector3();
				Vector3	translation = new Vector3();
				Vector3	rotation = new Vector3();
				Vector3 shear = new Vector3();
				Matrix4.Decompose(this.transformation.Matrix, scale, translation, rotation, shear);
				properties.Angle += -angle;
			}
		}

		/// <summary>
		/// A view-specific text is inserted in any 2D view; any other text is inserted only in the
		/// top view. It is inserted as visible, selectable and snapable.
		/// </summary>
		public override void Insert2DRep(ViewMan2D viewMan)
		{
			if (!this.IsViewSpecific && !(viewMan is ViewManTopView))
			{
				return;
			}

			TextProperties	properties	= this.TextProps;
			if (properties != null)
			{
				viewMan.InsertText(this, this.transformation.Matrix.Origin, properties, this.rectHeight, this.rectWidth, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			}
		}

		/// <summary>
		/// Adds nothing, so the text gets no 3D representation.
		/// </summary>
		public override void Insert3DRep(ViewMan3D viewMan)
		{
		}

		/// <summary>
		/// In the top view, returns the text outline in world coordinates. Outside it, the base
		/// outline is returned.
		/// </summary>
		public override Poly2 GetPoly2D(ViewMan2D viewMan)
		{
			if (viewMan is ViewManTopView)
			{
				Poly2	poly	= new Poly2();
				// The unaligned box starts at the origin and extends right by the width and down
				// by the height, which is the Left/Top layout.
				poly.Points.Add(new Vector2(0, 0));
				poly.Points.Add(new Vector2(0, -this.rectHeight));
				poly.Points.Add(new Vector2(this.rectWidth, -this.rectHeight));
				poly.Points.Add(new Vector2(this.rectWidth, 0));
				poly.Closed = true;

				TextProperties	properties	= this.TextProps;
				if (properties != null)
				{
					// Example: a 1 by 0.2 box that is not Scaled, with view scale 50, becomes 50
					// by 10.
					if (!properties.TextData.Scaled)
						poly.Scale(viewMan.Scale, viewMan.Scale);

					// held untransformed object BBox to find translation for align correction
					BBox2 bbox = poly.GetBBox();

					if (properties.TextData.HAlign == HAlignment.Center)
						poly.Translate( -0.5 * bbox.Width, 0);
					else if (properties.TextData.HAlign == HAlignment.Right)
						poly.Translate( -1.0 * bbox.Width, 0);

					if (properties.TextData.VAlign == VAlignment.Center)
						poly.Translate(0,  0.5 * bbox.Height);
					else if (properties.TextData.VAlign == VAlignment.Bottom)
						poly.Translate(0, 1.0 * bbox.Height);

					// Rotating before moving to the position makes the insertion point the pivot
					// of the rotation.
					poly.Rotate(properties.Angle);
				}
                
				// translate poly to the text position
				Vector3 posVec = this.transformation.Matrix.Origin;
				poly.Translate(posVec.x, posVec.y);


				return poly;
			}
			else
			{
				return base.GetPoly2D (viewMan);
			}
		}

		#endregion -- overrides ------------------------

		#region -- ICloneable implementation --------------

		/// <summary>
		/// Unlike CloneUndo, a clone always receives a fresh guid.
		/// </summary>
		public override object Clone()
		{
			BText	clone		= new BText(this);
			// allways assign a new guid to a clone:
			clone.objectGuid	= System.Guid.NewGuid();
			return clone; 
		}

		/// <summary>
		/// No new guid is assigned here, in contrast to Clone.
		/// </summary>
		public override object CloneUndo()
		{
			return new BText(this);
		}

		#endregion -- ICloneable implementation --------------

		#region -- IPersistable implementation ------------------------

		/// <summary>
		/// Singular, plural and genitive names come from resource strings; other cases fall back to
		/// the base.
		/// </summary>
		public override string GetTypeName(TypeNameCase nameCase)
		{
			switch (nameCase)
			{
				case TypeNameCase.NameSingular:
					return ResourceHelper.GetString("strText");
				case TypeNameCase.NamePlural:
					return ResourceHelper.GetString("strTexts");
				case TypeNameCase.NameGenitive:
					return ResourceHelper.GetString("strTextGenitive");
				default:
					return base.GetTypeName (nameCase);
			}
		}

		/// <summary>
		/// A missing eventArgs is replaced so the pre-change alignment can travel in its Tag to
		/// OnAppliedData.
		/// </summary>
		public override bool ApplyDataToObject(IList dataObjects, CyDialogChangeEventArgs eventArgs)
		{
			if (eventArgs == null)
			{
				eventArgs	= new CyDialogChangeEventArgs();
			}
			eventArgs.Tag	= this.OnApplyDataToObject();

			return base.ApplyDataToObject (dataObjects, eventArgs);
		}

		/// <summary>
		/// Same alignment capture as the list overload, for a single data object.
		/// </summary>
		public override bool ApplyDataToObject(CyDialogData data, CyDialogChangeEventArgs eventArgs)
		{
			if (eventArgs == null)
			{
				eventArgs	= new CyDialogChangeEventArgs();
			}
			eventArgs.Tag	= this.OnApplyDataToObject();

			return base.ApplyDataToObject (data, eventArgs);
		}

		/// <summary>
		/// Stamps version 3 before the base writes, so on reading ObjectVersion is at least 1 and
		/// the old Position branch is skipped.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			this.ObjectVersion = BText.CurrentObjectVersion;

			base.GetObjectData (info, context);

			info.AddValue("RectHeight", this.rectHeight);
			info.AddValue("RectWidth", this.rectWidth);
		}

		#endregion -- IPersistable implementation ------------------------

		#region -- IToggleOffsetProvider implementation ------------------------

		/// <summary>
		/// Adds eight offsets, one for each anchor of the box other than the current alignment
		/// point, rotated by the text angle. Each offset, added to the position, brings that anchor
		/// onto the current insertion point. Example: Left/Top with width 10 and height 2 first
		/// adds (-5, 0), which moves the top-centre point onto the old origin. Returns false when
		/// there are no properties, the size is not positive, or there is no active view manager.
		/// If the alignment matches none of the nine branches, nothing is added but true is still
		/// returned.
		/// </summary>
		public virtual bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
		{
			// get text properties and return false if there are not available
			TextProperties	properties	= this.TextProps;
			if (properties == null) return false;

			if (this.rectHeight > 0 && this.rectWidth > 0)
			{
				// get Viewman and return false if it does not isn't available
				ViewMan		viewMan		= Application.ActiveViewMan;
				if (viewMan == null) return false;

				double		textHeight	= this.rectHeight;
				double		textWidth	= this.rectWidth;

				if (!properties.TextData.Scaled)
				{
					// Falls back to a scale of 50 when the active view manager is not a 2D one.
					double	scale	= 50.0;
					ViewMan2D	viewMan2D	= Application.ActiveViewMan as ViewMan2D;
					if (viewMan2D != null) scale	= viewMan2D.Scale;
					textHeight	=  textHeight * scale;
					textWidth	=  textWidth * scale;
				}

				// In a section view the offsets lie in the x–z plane rather than x–y.
				bool	sectionViewman	= (viewMan is ViewManSection);

				if (properties.TextData.HAlign == HAlignment.Left && properties.TextData.VAlign == VAlignment.Top)
				{
					AddOffset(toggleOffsets, -0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -1 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -1 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -1 * textWidth, 1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, 1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, 1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
				}
				else if (properties.TextData.HAlign == HAlignment.Center && properties.TextData.VAlign == VAlignment.Top)
				{
					AddOffset(toggleOffsets, -0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, 1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, 1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, 1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
				}
				else if (properties.TextData.HAlign == HAlignment.Right && properties.TextData.VAlign == VAlignment.Top)
				{
					AddOffset(toggleOffsets, 0 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, 1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, 1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 1 * textWidth, 1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 1 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 1 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
				}
				else if (properties.TextData.HAlign == HAlignment.Right && properties.TextData.VAlign == VAlignment.Center)
				{
					AddOffset(toggleOffsets, 0 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 1 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 1 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 1 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
				}
				else if (properties.TextData.HAlign == HAlignment.Right && properties.TextData.VAlign == VAlignment.Bottom)
				{
					AddOffset(toggleOffsets, 0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 1 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 1 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 1 * textWidth, -1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, -1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, -1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
				}
				else if (properties.TextData.HAlign == HAlignment.Center && properties.TextData.VAlign == VAlignment.Bottom)
				{
					AddOffset(toggleOffsets, 0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, -1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, -1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, -1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
				}
				else if (properties.TextData.HAlign == HAlignment.Left && properties.TextData.VAlign == VAlignment.Bottom)
				{
					AddOffset(toggleOffsets, 0 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, -1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, -1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -1 * textWidth, -1 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -1 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -1 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
				}
				else if (properties.TextData.HAlign == HAlignment.Left && properties.TextData.VAlign == VAlignment.Center)
				{
					AddOffset(toggleOffsets, 0 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -1 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -1 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -1 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
				}
				else if (properties.TextData.HAlign == HAlignment.Center && properties.TextData.VAlign == VAlignment.Center)
				{
					AddOffset(toggleOffsets, 0.5 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, -0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, -0.5 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, 0.5 * textHeight, sectionViewman, properties.Angle);
					AddOffset(toggleOffsets, 0.5 * textWidth, 0 * textHeight, sectionViewman, properties.Angle);
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// Leaves offsets unchanged.
		/// </summary>
		public virtual void TransformToggleOffset(Vector3 toggleOffset)
		{
		}

		/// <summary>
		/// Does nothing; in-plane rotation has no effect on this object.
		/// </summary>
		public void RotateInViewPlane(Vector3 center, double angle)
		{
		}

		#endregion -- IToggleOffsetProvider implementation ------------------------
    
		#region -- properties --------------------------

		/// <summary>
		/// Looked up in objectProps on each access and may be null, which is why callers check it.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strTextProperties", AssignablePropertyType.DialogData)]
		public virtual TextProperties TextProps
		{
			get
			{
				return this.objectProps.GetTypedObject(typeof(TextProperties), true) as TextProperties;
			}
		}

		public double RectHeight
		{
			get
			{
				return this.rectHeight;
			}
		}

		public double RectWidth
		{
			get
			{
				return this.rectWidth;
			}
		}
		#endregion --


		#region -- private methods ---------------------------
		/// <summary>
		/// Rotates the 2D offset by the text angle first and then places its y either as z (section
		/// view) or as y.
		/// </summary>
		private static void AddOffset(Vector3List toggleOffsets, double x, double y, bool sectionViewman, double angle)
		{
			Vector2	toggleOffset	= new Vector2(x, y);
			toggleOffset.Rotate(angle);
			if (sectionViewman)
			{
				toggleOffsets.Add(new Vector3(toggleOffset.x, 0, toggleOffset.y));
			}
			else
			{
				toggleOffsets.Add(new Vector3(toggleOffset.x, toggleOffset.y, 0));
			}
		}

		/// <summary>
		/// Snapshot of the alignment before dialog data is applied; null when the object has no
		/// text properties.
		/// </summary>
		private AlignmentData OnApplyDataToObject()
		{
			// get textProperties and return null if they do not exist
			TextProperties	properties	= this.TextProps;
			if (properties == null) return null;

			// save original halignment and valignment for using it in BText.OnAppliedData()
			return new AlignmentData()
			{
				OriginalHAlignment	= properties.TextData.HAlign,
				OriginalVAlignment	= properties.TextData.VAlign
			};
		}

		/// <summary>
		/// Returns the stored box size, multiplied by the active 2D view scale (or 50) when the
		/// text is not Scaled. It uses the same rule as AddToggleOffsets.
		/// </summary>
		private void GetTextSize(out double textHeight, out double textWidth)
		{
			// init textsize
			textHeight = this.rectHeight;
			textWidth = this.rectWidth;
			
			// get textProperties and return if they do not exists
			TextProperties	properties	= this.TextProps;
			if (properties == null || properties.TextData == null) return;

			// if textsize must be scaled
			if (!properties.TextData.Scaled)
			{
				double	scale		= 50.0;
				ViewMan2D	viewMan2D	= Application.ActiveViewMan as ViewMan2D;
				if (viewMan2D != null) scale	= viewMan2D.Scale;
				textHeight			= textHeight * scale;
				textWidth			= textWidth * scale;
			}
		}
		#endregion --

		#region ISnapable Members

		/// <summary>
		/// Snapping to any other object is allowed.
		/// </summary>
		public bool CheckValid(ISnapable otherSnabObject)
		{
			// check always allow to snap
			return true;
		}

		public virtual SnapOptions SnapOptions
		{
			get
			{
				// allows every snap
				return SnapOptions.SnapAllways;
			}
		}

		public Vector3List RestrictedDirs
		{
			get
			{
				// not supported
				return null;
			}
		}

		/// <summary>
		/// Returns null outside 2D views. Otherwise snapping uses the aligned and rotated outline
		/// from GetPoly2D, converted to a Poly3.
		/// </summary>
		public IGeo3D GetSnapGeo(ViewMan viewMan)
		{
			if (!(viewMan is ViewMan2D))
			{
				return null;
			}

			// get 2d polydata
			Poly2 poly = this.GetPoly2D((ViewMan2D)viewMan);
			Poly3 snapPoly = new Poly3(poly);

			return snapPoly;
		}

		public List<Type> IncludeSnapTypes
		{
			get
			{
				// not supported
				return null;
			}
		}

		public bool IgnoreSnapRadius
		{
			get
			{
				// not supported
				return false;
			}
		}
		#endregion

		#region -- nested types ---------------------------

		/// <summary>
		/// Holds the alignment of a text before dialog data is applied.
		/// </summary>
		private class AlignmentData
		{
			/// <summary>
			/// Filled by OnApplyDataToObject and compared with the new alignment in OnAppliedData.
			/// </summary>
			internal HAlignment	OriginalHAlignment;
			internal VAlignment	OriginalVAlignment;
		}

		#endregion --
	}
}
