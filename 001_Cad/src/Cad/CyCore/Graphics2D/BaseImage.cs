using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Collections;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Collections;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Tools;
using Cad.CyCore.V2D;
using Cad.CyCore.Resources;


namespace Cad.CyCore.Graphics2D
{
	/// <summary>
	/// Represents an image in a 2D View.
	/// </summary>
    [Serializable]
    [ClassVersionAttribute(1)]
	public class BaseImage : BaseRect, ICustomTaskProvider
	{
		#region fields
        /// <summary>
        /// These are the options for matching the image to its rectangle, or the rectangle to the
        /// image.
        /// </summary>
        public enum Adjustment { Nothing, ImageToRect, RectToImage }
		/// <summary>
		/// This flag is not passed on by the deserialization constructor shown here, so
		/// those objects start out visible.
		/// </summary>
		private bool visible = true;
		#endregion

		#region construction
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseImage"/> class.
		/// </summary>
		/// <param name="doc">The <see cref="Document"/> of this object.</param>
		/// <param name="viewSpecific">Specifies whether <see cref="BaseObject.IsViewSpecific"/> will be 
		/// <see langword="true"/> or <see langword="false"/>.</param>
		/// <param name="pt1">First corner point of the polygon.</param>
		/// <param name="pt2">Second corner point of the polygon.</param>
		/// <param name="pt3">Third corner point of the polygon.</param>
		/// <param name="pt4">Fourth corner point of the polygon</param>
		/// <param name="properties">Specifies the initial properties for the object. 
		/// Set this value to <see langword="null"/> to use the standard draw properties.</param>
		/// <param name="cloneProps">Specifies whether the draw properties will be cloned into a private 
        /// <see cref="Props2D"/> or set as <see cref="Props2D"/> directly.</param>
        public BaseImage(Document doc, bool viewSpecific, Vector3 pt1, Vector3 pt2, Vector3 pt3,
			Vector3 pt4, Image2DProperties properties, bool cloneProps) :
			base(doc, viewSpecific, pt1, pt2, pt3, pt4, (BasePropertiesCollList)null, cloneProps)
		{
			this.ObjectVersion = 1;
            if (properties != null)
			{
                Image2DProperties newProperties = cloneProps ? (Image2DProperties)properties.Clone() : properties;
				this.objectProps.Add(newProperties);
			}
		}

		/// <summary>
		/// Constructor used for copy constructor.
		/// </summary>
		public BaseImage(BaseImage source) :
			base(source)
		{
			this.visible = source.visible;
		}

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
        protected BaseImage(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
		}
		#endregion

		#region overrides
		public override void Insert2DRep(ViewMan2D viewMan)
		{
            // An object that is not view specific is drawn only in the top view.
            if (!this.IsViewSpecific && !(viewMan is ViewManTopView))
            {
                return;
            }
			Filled2DProperties props = this.Props2D;
			if (props == null)
			{
				return;
			}

			// prepare draw properties
			LineProperties lineProps = props.LineProps;
			HatchFillProperties fillProps = props.FillProps;

			if (!this.visible)
			{
                // When the image is hidden, a copy of the fill properties with no fill is drawn,
                // so the stored style is left alone.
                fillProps = new HatchFillProperties(props.FillProps);
				fillProps.FillStyle = FillStyle.NoFill;
			}
			else
			{
				// When the image is visible, a copy of the fill properties with solid fill is drawn,
				// so the stored style is left alone.
				fillProps = new HatchFillProperties(props.FillProps);
				fillProps.FillStyle = FillStyle.Solid;
			}

			const V2DObjectBehaviorFlags behavior = V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable;
			viewMan.InsertImage(this, p1, p2, p3, p4, lineProps, fillProps, behavior);
		}

		public override object Clone()
		{
			BaseImage newObject = new BaseImage(this);
			newObject.objectGuid = Guid.NewGuid();
			return newObject;
		}

		public override object CloneUndo()
		{
			return new BaseImage(this);
		}

		public override string GetTypeName(TypeNameCase nameCase)
		{
			switch (nameCase)
			{
				case TypeNameCase.Singular:
					return ResourceHelper.GetString("strImageSingular");
				case TypeNameCase.Plural:
					return ResourceHelper.GetString("strImagePlural");
				case TypeNameCase.Genitive:
					return ResourceHelper.GetString("strImageGenitive");
				default:
					return base.GetTypeName(nameCase);
			}
		}

		public override System.Collections.IList GetDataFromObject(bool deepCopyDataObjects)
		{
			System.Collections.IList dataObjects = base.GetDataFromObject(deepCopyDataObjects);
			if (dataObjects is BasePropertiesCollList collList)
			{
				// Width and height from the rectangle are written into the image properties so the
				// property grid shows the current size.
				if (collList.GetTypedObject(typeof(Image2DProperties)) is Image2DProperties props2D)
				{
					props2D.Width = this.Width;
					props2D.Height = this.Height;
				}
			}
			return dataObjects;
		}
		#endregion overrides

		#region properties
		/// <summary>
		/// Gets the 2D filled properties with hatchure style.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strProps2D", AssignablePropertyType.HierarchyBrowsableExpanded)]
		public override Filled2DProperties Props2D
		{
			// Props2D is looked up by the image property type, so it returns null when no image
			// properties were given.
			get { return this.objectProps.GetTypedObject(typeof(Image2DProperties)) as Filled2DProperties; }
		}

        [AssignableProperty(typeof(ResourceHelper), "strImageProps", AssignablePropertyType.HierarchyBrowsableExpanded)]
		public Image2DProperties ImageProps
		{
            get { return this.objectProps.GetTypedObject(typeof(Image2DProperties)) as Image2DProperties; }
		}

		public bool Visible
		{
			get { return visible; }
			set 
			{
				// Changing the flag takes the object out of the view managers and puts it back in,
				// so it is drawn again with the new fill. Setting the same value does nothing.
				bool invalidate = value != visible;
				visible = value;
				if (invalidate)
				{
					this.Document.ViewManRemove(this, false);
					this.Document.ViewManInsert(this, false);
				}
			}
		}
		#endregion properties

		#region custom tasks
		public virtual bool AddCustomTasks(CustomTaskList customTasks)
		{
			if (customTasks == null)
			{
				throw new BaseArgumentNullException("customTasks");
			}

			ViewMan viewMan = Application.ActiveViewMan;
			// The scaling task is offered only while a 2D view is active.
			if (viewMan != null && viewMan is ViewMan2D)
			{
				customTasks.Add(new CustomTask(ResourceHelper.GetString("mnuAdjustScaling"),
					AdjustScalingToolStarter, Shortcut.None));
				return true;
			}
			return false;
		}
		private void AdjustScalingToolStarter(object sender, EventArgs e)
		{
			ToolScaleGraphics2D toolAdjustScaling = new ToolScaleGraphics2D(this, 
				ResourceHelper.GetString("mnuAdjustScaling"));
			// The scaling tool is pushed onto the document's tool stack, where it takes over input
			// until it finishes.
			this.objectDocument.ToolStack.Push(toolAdjustScaling, true);
		}
		#endregion
	}
}
