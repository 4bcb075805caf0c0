/*
 * Declares the core contract for document objects. It covers identity by Guid, property lists,
 * membership in a document, group and foil, selection and highlight state, and drawing priority.
 * It also has hooks that add or remove 2D and 3D representations in view managers. Delete and the
 * geometric edits (move, rotate, mirror, transform) each take a createUndoEntry flag. IsMutableBy
 * is asked with a Modifications value.
 */
using System;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyVisu;
using Brivelin.CyVisu.Public;
using Brivelin.CyCore.SceneGraph;
using Brivelin.CyCore.Collections;

namespace Brivelin.CyCore
{
    /// <summary>
    /// Extends ICloneable and IComparable, so implementers supply Clone and CompareTo in addition
    /// to CloneUndo.
    /// </summary>
    public interface IBaseObject : ICloneable, IComparable
    {
        Guid ObjectGuid { get; }
        BasePropertiesCollList Properties { get; }
        
        Document Document { get; set; }
        BGroup Group { get; }
        BFoil Foil { get; }

        bool IsSelected { get; set; }
        bool IsHighlighted { get; set; }

        bool IsViewSpecific { get; set; }
        int DrawingPriority { get; set; }
        bool IsMutableBy(Modifications modification);
        void Delete(bool createUndoEntry);
        void UpdateModified(BaseObjectEventArgs eventArgs);
        Type GetSelectableType();

        void Insert2DRep(ViewMan2D viewMan);
        void Insert3DRep(ViewMan3D viewMan);
        void RemoveRepresentation(ViewMan viewMan, bool updateOnly);
        Poly2 GetPoly2D(ViewMan2D viewMan);
        void Select(ViewMan viewMan);
        void Deselect(ViewMan viewMan);
        object CloneUndo();

        ViewManEnableToggleFlags ViewManUpdateFlags { get; }
        bool ShowFillPropsInSectionView { get; }

        void Move(Vector3 translation, bool createUndoEntry);
        void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry);
        /// <summary>
        /// Two Mirror overloads: one takes a center point and an axis vector, the other a Plane.
        /// </summary>
        void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry);
        void Mirror(Plane plane, bool createUndoEntry);

        void Transform(Matrix4 matrix, bool createUndoEntry);

    }
}
