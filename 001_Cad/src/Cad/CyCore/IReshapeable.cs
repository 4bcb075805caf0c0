using System;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyCore.Collections;
using System.Windows.Forms;
using Cad.CyUtil;
using Cad.CyVisu.Public;

namespace Cad.CyCore
{
    /// <summary>
    /// Flags: several reshape modifications can be combined with bitwise or.
    /// </summary>
    [Flags()]
    public enum ReshapeModifications
    {
        /// <summary>
        /// The object can be resized as a whole.
        /// </summary>
        Resize                  = 0x1,
        /// <summary>
        /// Points can be moved.
        /// </summary>
        PointTranslation        = 0x2,
        /// <summary>
        /// Points can be inserted.
        /// </summary>
        PointInsertion          = 0x4,
        /// <summary>
        /// Points can be deleted.
        /// </summary>
        PointDeletion           = 0x8,
        /// <summary>
        /// Edges can be moved.
        /// </summary>
        EdgeTranslation         = 0x10,         
        /// <summary>
        /// Edges can be moved without neighbour updates
        /// </summary>
        EdgesTranslation        = 0x20,
        /// <summary>
        /// Only specific Edges can be moved without neighbour updates normally used 
        /// together with [EdgeTranslation]
        /// </summary>
        SpecificEdgeTranslation = 0x40,
        /// <summary>
        /// Sets if the result of the reshape operation can be 
        /// static planes or not.
        /// </summary>
        CompatiblePlane         = 0x80
        

    };

    /// <summary>
    /// The Index an IReshapable[IReshapable] handler returns 
    /// to notify the event listeners.
    /// The handler may return any of these values 
    /// except for Inside.
    /// </summary>
    public enum ReshapeIndex
    {
        /// <summary>
        /// The Rectangles left top
        /// </summary>
        LeftTop = 0,

        /// <summary>
        /// The Rectangles centered left side
        /// </summary>
        LeftCenter,

        /// <summary>
        /// The Rectangles left bottom
        /// </summary>
        LeftBottom,

        /// <summary>
        /// The Rectangles bottom center
        /// </summary>
        CenterBottom,

        /// <summary>
        /// The Rectangles right bottom
        /// </summary>
        RightBottom,

        /// <summary>
        /// The Rectangles right center
        /// </summary>
        RightCenter,

        /// <summary>
        /// The Rectangles right top
        /// </summary>
        RightTop,

        /// <summary>
        /// The Rectangles top center
        /// </summary>
        CenterTop,

        /// <summary>
        /// Inside of the reshape rectangle
        /// </summary>
        Inside,

        /// <summary>
        /// The center of the reshape rectangle
        /// </summary>
        Center,

        /// <summary>
        /// A point within the polyline in the polyshape rectangle
        /// </summary>
        PolyLine,

        /// <summary>
        /// The rotate index of the reshape control
        /// </summary>
        Rotate,

        /// <summary>
        /// None index, used when the mouse is not contained in an reshape rectangle
        /// </summary>
        None
    };




    /// <summary>
    /// Objects that are [IReshapeable] can provide
    /// an enum of this type, which determines the
    /// visual appearance of the cursor when the mouse
    /// is over the object.
    /// </summary>
    public enum ReshapeCurorType
    {
        /// <summary>
        /// The default cursor shown if mouse is above the reshape control
        /// </summary>
        Default = 0,

        /// <summary>
        /// A cursor to indicate resize in the UpDown direction
        /// </summary>
        UpDown,

        /// <summary>
        /// A cursor to indicate resize in a LeftRight direction
        /// </summary>
        LeftRight,

        /// <summary>
        /// A cursor to indicate resize in a Diagonal direction
        /// </summary>
        Diagonal,

        /// <summary>
        /// A cursor to indicate move operation
        /// </summary>
        Move
    };

    /// <summary>
    /// Contract for objects editable through the reshape tool.
    /// </summary>
    public interface IReshapeable
    {
        /// <summary>
        /// An IReshapable object has never to implement this method!! This is
        /// only a display function for the ReshapeTool
        /// </summary>
        bool IsModifiableBy(
              ReshapeModifications
              modification);

        /// <summary>
        /// Is a property of an reshapeable object set this to 'true' if only 
        /// view specific reshaping is allowed and the object should be recalced 
        /// 3 dimensional
        /// </summary>
        bool AlwaysReshape3D { get; }        
        
        /// <summary>
        /// Returns the interface to 3d geometric data of this object
        /// </summary>
        IGeo3D GeometricData { get; }

        /// <summary>
        /// The plane in which reshaping happens.
        /// </summary>
        Plane ReshapePlane { get; }

        /// <summary>
        /// True when the object can be reshaped by typing values.
        /// </summary>
        bool IsReshapeableNumeric { get; }

        /// <summary>
        /// Inquires which views this one can be reshaped in.
        /// </summary>
        AllowedReshapeViews AllowedViews { get; }
        
        /// <summary>
        /// When true a resize is applied in one step.
        /// </summary>
        bool ResizeAtOnce { get; }
    }

}
