using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Brivelin.CyGUI.Base;
using Brivelin.CyMath;
using Brivelin.CyUtil;
using Brivelin.CyCore.Graphics2D;
using Brivelin.CyCore.V2D;
using Brivelin.CyGUI;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyCore.Collections;
using Brivelin.CyMath.Collections;

namespace Brivelin.CyCore
{
	/// <summary>
	/// A standard 2D representation of a construction element for the front view.
	/// It contains most of the implementations for a <see cref="IFrontViewRepresentable"/> object.
	/// </summary>
	[Serializable]
	public class DefaultFrontViewObject : BConstructionalElement, IFrontViewRepresentable, IAnchorPointsProvider, IMeasureIntersectionLinesProvider
	{
		#region Members

        private BBox3 m_DisplaySize;
        private List<MeasureDisplayItem> m_MeasureDisplayItemList;
        private string m_PlaneName;
        private BViewFront2D m_ViewFoil;
        private IFrontViewRepresentable m_ParentObject;
	    #endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DefaultFrontViewObject"/> class.
		/// </summary>
		/// <param name="doc"> document</param>
		public DefaultFrontViewObject(Document doc) : base (doc)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DefaultFrontViewObject"/> class.
		/// </summary>
		/// <param name="source"><see cref="BaseObject"/> as source</param>
		public DefaultFrontViewObject(BConstructionalElement source) : base(source)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultFrontViewObject"/> class.
        /// </summary>
        /// <param name="info"><see cref="System.Runtime.Serialization.SerializationInfo"/> object.</param>
        /// <param name="context"><see cref="System.Runtime.Serialization.StreamingContext"/> object.</param>
        public DefaultFrontViewObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // nothing to implement
        }
		#endregion

		#region Methods
        /// <summary>
        /// Updates the visual representation of the object. Does nothing for this object.
        /// </summary> 
        /// <param name="eventArgs">Must not be null</param> 
        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
        }

        ///<summary>
        /// Inserts the two-dimensional view representation of the object.
        /// Should be calls the  Insert2DRep( V2DObjectList ) functions
        /// </summary>
        public override void Insert2DRep(ViewMan2D viewMan) 
        {
            // Only the front view is handled; the parent draws itself there, and every other view
            // manager gets nothing from this object.
            if (m_ParentObject != null && viewMan is ViewManFrontView)
            {
                // do not call Insert2DRep(viewMan). Call the method of BaseObject to use m_AllowInsert2DRep:
                ((BaseObject)m_ParentObject).Insert2DRep(viewMan);
            }
        }

		/// <summary>
		/// Inserts the three-dimensional view representation of the object.
        /// Should call the Insert3DRep( Vector3List ) functions or set Geometry of IPickable3D objects. Does nothing by default.
		/// </summary>
		/// <param name="viewMan">the <see cref="ViewMan3D"/> object for the lists and state flags</param>
        public override void Insert3DRep(ViewMan3D viewMan) 
		{
	    }

        /// <summary>
        /// Creates a clone of itself that can be used for undo.
        /// </summary>
        /// <seealso cref="Document.UndoStack"/>
        /// <returns>The new object</returns>
        public override object CloneUndo()
        {
            // Returning null means this object supplies no undo snapshot of its own.
            return null;
        }

		/// <summary>
		/// Creates a clone of itself.
		/// </summary>
		/// <returns>The new object</returns>
        public override object Clone()
        {
            // The copy goes through the BConstructionalElement constructor, so only state handled
            // there is carried over; parent, foil and display lists are not copied here.
            return new DefaultFrontViewObject(this);
        }

		/// <summary>
		/// Returns true if the specified modification permission is granted
		/// </summary>
		/// <param name="modification">for example <see cref="Modifications.CloneAndMove"/>.</param>
		/// <returns>true if modification permission is granted</returns>
		public override bool IsMutableBy(Modifications modification)
		{
            // No modification is ever permitted, so move, clone and similar tools must not act on
            // this object.
            return false;
		}

        /// <summary>
        /// Gets the display object list 
        /// </summary>
        /// <param name="viewMan">The ViewManFrontView object to use for the view-specific settings.</param>
        /// <returns>The list with all display objects.</returns>
        public List<FrontViewDisplayItem> GetDisplayList(ViewManFrontView viewMan)
        {
            // The view manager argument is ignored; every front view gets the same list, which may
            // be null if never assigned.
            return this.DisplayList;
        }

        /// <summary>
        /// Gets/sets the display item list for front-view drawings
        /// </summary>
        public List<FrontViewDisplayItem> DisplayList { get; set; }

        /// <summary>
        /// Gets and sets the bounding box of all child objects 
        /// </summary>
        public BBox3 DisplaySize
        {
            get { return m_DisplaySize; }
            set { m_DisplaySize = value; }
        }

        /// <summary>
        /// Gets and sets the measure display item list for front-view drawings
        /// </summary>
        public List<MeasureDisplayItem> MeasureDisplayList
        {
            get { return m_MeasureDisplayItemList; }
            set { m_MeasureDisplayItemList = value; }
        }

        /// <summary>
        /// Gets the base object that was inserted to the frontview, which is always this object.
        /// Setting the value has no effect.
        /// </summary>
        public BaseObject InsertionObject
        {
            // Always returns this object; assigned values are discarded so the insertion object
            // cannot be redirected.
            get { return this; }
            set { }
        }

        /// <summary>
        /// Gets or sets the name of the reference plane used in the foil.
        /// This shoul be the IBaseObject.ParentUniqueName
        /// </summary>
        public string PlaneName
        {
            get { return m_PlaneName; }
            set { m_PlaneName = value; }
        }

        /// <summary>
        /// Gets or sets the version foil.
        /// </summary>
        public BViewFront2D ViewFoil
        {
            get { return m_ViewFoil; }
            set { m_ViewFoil = value; }
        }

        /// <summary>
        /// Sets a <see cref="IFrontViewRepresentable"/> object as copy source.
        /// </summary>
        /// <param name="viewObj"></param>
        public void SetParentObject(IFrontViewRepresentable viewObj)
        {
            // Must be called with a non-null object; the parent is dereferenced right away.
            m_ParentObject = viewObj;
            // Points the parent back at this object as its insertion object, so the two form a
            // pair.
            m_ParentObject.InsertionObject = this;
            // Anchor points and intersection lines are shared by reference with the parent, not
            // copied.
            this.AnchorPoints = viewObj.AnchorPoints;
            this.MeasureIntersectionLines = viewObj.MeasureIntersectionLines;
            // Copies the parent's placement values so this object starts at the parent's position;
            // later parent moves are not followed.
            this.Transformation.CopyValuesFrom(((BaseObject)m_ParentObject).Transformation);
        }

        /// <summary>
        /// Gets or sets the anchor points.
        /// </summary>
        public Vector3List AnchorPoints { get; set; }

        /// <summary>
        /// Gets or sets the intersection line list.
        /// </summary>
        public Line3List MeasureIntersectionLines { get; set; }

        /// <summary>
        /// Gets a value that indicates whether this instance is a container object for a outline or cross section.
        /// </summary>
        public bool IsObjectContainer
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the parent object.
        /// </summary>
        public IFrontViewRepresentable ParentObject
        {
            get { return m_ParentObject; }
        }
		#endregion
	}
}
