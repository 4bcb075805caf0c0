namespace Cad.CyCore
{
    using System;
    using Cad.CyUtil;
    using Cad.CyVisu.Public;
    using Cad.CyMath;
    using Cad.CyGUI.Base;

    using System.Windows.Forms;
    using Cad.CyMath.Geo2D;
    using Cad.CyMath.Geo3D;
    using Cad.CyCore.Collections;

    /// <summary>
    /// Public interface for braveRel objects
    /// </summary>
    public interface IBaseObject : ICloneable, IComparable
    {
        #region Public properties of the base object

        /// <summary>
        /// Identifies the object independently of its position in any collection, so it stays valid
        /// when the object is moved between lists or replaced by an undo copy.
        /// </summary>
        Guid ObjectGuid
        {
            get;
        }

        /// <summary>
        /// Collection of all the object's properties
        /// </summary>
        BasePropertiesCollList Properties
        {
            get;
        }

        /// <summary>
        /// The document this object belongs to
        /// </summary>
        Document Document
        {
            get;
            set;
        }

        /// <summary>
        /// The group this object belongs to; callers should be prepared for objects that belong to
        /// no group.
        /// </summary>
        BGroup Group
        {
            get;
        }

        /// <summary>
        /// The foil (drawing layer) the object lives on; IsFoilSpecific tells whether that binding
        /// matters for visibility.
        /// </summary>
        BFoil Foil
        {
            get;
        }

        /// <summary>
        /// Inquires the selected status of this object
        /// </summary>
        bool IsSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Inquires the highlighted status of this object
        /// </summary>
        bool IsHighlighted
        {
            get;
            set;
        }

        /// <summary>
        /// Inquires whether this object is view specific (true)
        /// </summary>
        bool IsViewSpecific
        {
            get;
            set;
        }

        /// <summary>
        /// Inquires whether this object is foil specific (true)
        /// </summary>
        bool IsFoilSpecific
        {
            get;
        }

        ///<summary>
        ///  Depicts the drawing priority of an object (how it appears):
        ///  +-------------+
        ///  ! Priority 4 !
        ///  +-------------+ +-------------+
        ///                  ! Priority 3 !
        ///     +-------------+-------------+
        ///     ! Priority 2 !
        ///     +-------------+ +-------------+
        ///                     ! Priority 1 !
        ///      +-------------+-------------+
        ///      ! Priority 0 ! (standard)
        ///      +-------------+
        ///</summary>
        int DrawingPriority
        {
            // Higher values are drawn on top of lower ones; 0 is the standard priority, as the
            // diagram above shows.
            get;
            set;
        }

        /// <summary>
        /// Flags telling the view manager whether to show a wait cursor or accumulate updates while
        /// this object is being updated.
        /// </summary>
        ViewManEnableToggleFlags ViewManUpdateFlags
        {
            get;
        }

        /// <summary>
        /// This information will be used by the 3D view to fill the viewPlane for correct fillstyle
        /// </summary>
        bool ShowFillPropsInSectionView
        {
            get;
        }

        #endregion Public properties of the base object

        #region Public methods of the base object

        /// <summary>
        /// Queries whether or not the object is mutable by the specified kind of modification
        /// </summary>
        /// <param name="modification">
        /// The kind of modification intended to be done with this object
        /// </param>
        /// <returns>
        /// Returns whether or not the object can be modified.
        /// </returns>
        bool IsMutableBy(Modifications modification);

        /// <summary>
        /// Deletes this object from the documents foil collection.
        /// </summary>
        /// <param name="createUndoEntry"> 
        /// /// Generate undo information for objects (!UsedOnlyByInsertionTool)
        /// </param>
        void Delete (bool createUndoEntry);

        /// <summary>
        /// Updates the visual representation of this object.
        /// </summary>
        /// <param name="eventArgs"> Stores information about the modification to be done </param>
        void UpdateModified(BaseObjectEventArgs eventArgs);

        /// <summary>
        /// Returns a type, which may be specific that a certain tool expects
        /// </summary>
        Type GetSelectableType();

        /// <summary> 
        /// Insert the two dimensional representation of this object  
        /// into the 2D view.
        /// </summary>
        /// <param name="viewMan">
        /// The parents view manager.
        /// </param>
        void Insert2DRep(
            ViewMan2D viewMan);

        /// <summary>
        /// Counterpart of Insert2DRep for the 3D scene; RemoveRepresentation deletes what this
        /// inserts.
        /// </summary>
        void Insert3DRep(
            ViewMan3D viewMan);

        /// <summary>
        /// Finds the equivalent three dimensional representation of this object 
        /// in the 3D scene by its partner graphic object ID and deletes it.
        /// </summary>
        /// <param name="viewMan">The parents view manager.</param>
        /// <param name="updateOnly">
        /// Specifies if only existing nodes shall be updated (they are replaced).
        /// </param>
        void RemoveRepresentation(
            ViewMan viewMan,
            bool updateOnly);

        /// <summary>
        /// Gets a 2D representation of this object that depends on its current
        /// active foil.
        /// </summary>
        /// <returns>A 2D polygon.</returns>
        Poly2 GetPoly2D(ViewMan2D viewMan);

        /// <summary>
        ///  Changes the visualization status of this object to selected.
        ///  Color update does not yet happen here but in the ViewMans'
        ///  selection change event handler. This is because of 
        ///  performance reasons (nodes are not replaced for each new
        ///  selected object).
        /// </summary>
        void Select(ViewMan viewMan);

        /// <summary>
        /// Changes the visualization status of this object to deselected.
        /// Color update does not yet happen here but in the ViewMans'
        /// deselection change event handler. This is because of 
        /// performance reasons (nodes are not replaced for each new
        /// selected object).
        /// </summary>
        void Deselect(ViewMan viewMan);


        /// <summary>
        /// Returns a object copy, that can be replaced on the document.
        /// </summary>
        object CloneUndo();

        /// <summary>
        /// Translates the object by a specified translation vector.
        /// </summary>
        void Move(Vector3 translation, bool createUndoEntry);

        /// <summary>
        /// Rotates the object in space by a specified axis, angle and
        /// rotation center.
        /// </summary>
        void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry);

        /// <summary>
        /// Mirrors the object by a specific axis and a mirroring center.
        /// </summary>
        void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry);

        /// <summary>
        /// Mirrors the object by a specific plane
        /// </summary>
        void Mirror(Plane plane, bool createUndoEntry);

        /// <summary>
        /// Transforms the object by a specified transformation 
        /// matrix.
        /// </summary>
        /// <param name="matrix">
        /// The matrix to be transformed with.
        /// </param>
        void Transform(Matrix4 matrix, bool createUndoEntry);

        #endregion Public methods of the base object
    }
}
