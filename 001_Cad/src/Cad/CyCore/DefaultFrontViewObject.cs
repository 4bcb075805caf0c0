using System.Collections.Generic;
using System.Runtime.Serialization;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.V2D;
using Cad.CyGUI;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyVisu;
using Cad.MiveTro;

namespace Cad.CyCore
{
	[System.Serializable]
	public class DefaultFrontViewObject : BConstructionalElement, IFrontViewRepresentable, IAnchorPointsProvider, IMeasureIntersectionLinesProvider
	{
		#region members
		private List<FrontViewDisplayItem> displayList;
		private BBox3 displaySize;
		private Vector3List anchorPoints;
		private Line3List measureIntersectionLines;
		private List<MeasureDisplayItem> displayListMeasureRep;
		private string planeName;
		private BViewFront2D viewFoil;
		private IFrontViewRepresentable parentObject;
		#endregion

		#region constructors (W)
		public DefaultFrontViewObject(Document doc) : base(doc) { }
		public DefaultFrontViewObject(BConstructionalElement source) : base(source) { }
		#endregion

		#region constructors (serialization)
		public DefaultFrontViewObject(SerializationInfo info, StreamingContext context) : base(info, context) { }
		#endregion

		#region updating
		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
			/* do nothing */
		}
		#endregion

		#region rendering
		public override void Insert2DRep(ViewMan2D viewMan)
		{
			// Without a parent, or in any other kind of 2D view manager, nothing is inserted.
			if (parentObject != null && viewMan is ViewManFrontView)
			{
				((BaseObject)this.parentObject).Insert2DRep(viewMan);
			}
		}

		public override void Insert3DRep(ViewMan3D viewMan)
		{
		}
		#endregion

		#region cloning / duplicating (W)
		public override object CloneUndo()
		{
			return null;
		}
		public override object Clone()
		{
			// The constructor body sets none of this class's own fields, so the clone starts
			// without a parent, display list or anchor points.
			return new DefaultFrontViewObject(this);
		}
		#endregion

		#region checks
		public override bool IsMutableBy(Modifications modification)
		{
			return false;
		}
		#endregion

		#region IFrontViewRepresentable Members
		/// <summary>
		/// viewMan is ignored; the stored list is returned, which is null until DisplayList is set.
		/// </summary>
		public List<FrontViewDisplayItem> GetDisplayList(ViewManFrontView viewMan)
		{
			return DisplayList;
		}

		public List<FrontViewDisplayItem> DisplayList
		{
			get { return displayList; }
			set { displayList = value; }
		}

		public BBox3 DisplaySize
		{
			get { return displaySize; }
			set { displaySize = value; }
		}

		public List<MeasureDisplayItem> MeasureDisplayList
		{
			get { return displayListMeasureRep; }
			set { displayListMeasureRep = value; }
		}

		public BaseObject InsertionObject
		{
			get { return this; }
			// The setter discards its value, so the insertion object is always this instance.
			set { }
		}

		public string PlaneName
		{
			get { return planeName; }
			set { planeName = value; }
		}

		public BViewFront2D ViewFoil
		{
			get { return viewFoil; }
			set { viewFoil = value; }
		}
		#endregion

		#region ISetParentViewObject Member

		public void SetParentObject(IFrontViewRepresentable viewObj)
		{
			// viewObj must not be null, since its InsertionObject is set on the next line.
			this.parentObject = viewObj;
			parentObject.InsertionObject = this;
			// The lists are taken over exactly as the parent returns them, whereas the
			// transformation is copied value by value through CopyValuesFrom.
			AnchorPoints = viewObj.AnchorPoints;
			MeasureIntersectionLines = viewObj.MeasureIntersectionLines;
			Transformation.CopyValuesFrom(((BaseObject)parentObject).Transformation);
		}

		#endregion


		#region IAnchorPointsProvider Members

		public Vector3List AnchorPoints
		{
			get { return anchorPoints; }
			set { anchorPoints = value; }
		}
		#endregion

		#region IMeasureIntersectionLinesProvider Members

		public Line3List MeasureIntersectionLines
		{
			get { return measureIntersectionLines; }
			set { measureIntersectionLines = value; }
		}

		#endregion

		public bool IsObjectContainer
		{
			get { return false; }
		}

		public IFrontViewRepresentable ParentObject
		{
			get { return parentObject; }
		}
	}
}
