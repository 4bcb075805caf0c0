/*
 * Defines the abstract base for drawable 2D view objects. It holds the behavior flags, drawing
 * priority, owner and tag that every subclass shares, and declares the geometry, snapping,
 * selection, drawing and transform members each subclass must supply. The flag properties read and
 * toggle single bits of one behaviorFlags field, so behaviors combine freely. Serialization writes
 * only the flags and the priority; the deserializing constructor restores those two and leaves
 * owner and tag null. The comparison operators order objects by DrawingPriority.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

using System.Drawing;

using Cad.CyGUI.Drawing;

using Cad.CyUtil;

using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Collections;

using Cad.CyCore.Hatchures;
using Cad.CyCore.Collections;

namespace Cad.CyCore.V2D {
	// **************************************************
	// V2DObject
    [Serializable]
    public abstract class V2DObject : ICloneable, ITransformable, ISerializable {
        /// <summary>
        /// Owning document object; it is not serialized, so it is null after deserialization until
        /// someone assigns it again.
        /// </summary>
        protected BaseObject owner;
        /// <summary>
        /// Expected range is 0 to 20, but only the DrawingPriority setter enforces it; the
        /// constructors store the value as given.
        /// </summary>
        protected int drawingPriority;
        protected V2DObjectBehaviorFlags behaviorFlags;
        /// <summary>
        /// Cache used by subclasses for GetDrawingRect; neither the copy constructor nor
        /// serialization carries it over, so a clone or a deserialized object recomputes it.
        /// </summary>
        protected V2DBoundingBox lastDrawingRect;
        protected object tag;

        protected bool drawSelected;

        /// <summary>
        /// Default for the parameterless constructor: visible and selectable but not snapable.
        /// </summary>
        public const V2DObjectBehaviorFlags defaultBehaviorFlags
                = V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable;
        public const V2DObjectBehaviorFlags defaultBehaviorSnapable
                = V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable;
        public const V2DObjectBehaviorFlags defaultBehaviorSnapableSupport
                = V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable | V2DObjectBehaviorFlags.SupportObject;

        protected V2DObject(): this(V2DObject.defaultBehaviorFlags) { }
        /// <summary>
        /// Priority defaults to 10, the middle of the 0 to 20 range the setter clamps to.
        /// </summary>
        protected V2DObject(V2DObjectBehaviorFlags w): this(w, 10) { }
        protected V2DObject(V2DObjectBehaviorFlags w, int priority) {
            owner = null;
            behaviorFlags = w;
            drawingPriority = priority;
            tag = null;
        }
        /// <summary>
        /// Owner and tag are copied by reference, so the copy shares the same owner and tag objects
        /// as source; lastDrawingRect starts out null.
        /// </summary>
        protected V2DObject(V2DObject source) {
            owner = source.owner;
            behaviorFlags = source.behaviorFlags;
            drawingPriority = source.drawingPriority;
            tag = source.tag;
        }
        /// <summary>
        /// Reads the keys written by GetObjectData; owner and tag are not stored, so they start
        /// null and must be set by whoever restores the object.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
        protected V2DObject(SerializationInfo info, StreamingContext context) {
            owner = null;
            behaviorFlags = (V2DObjectBehaviorFlags)info.GetValue("BehaviorFlags", typeof(V2DObjectBehaviorFlags));
            drawingPriority = (int)info.GetValue("DrawingPriority", typeof(int));
            tag = null;
        }
        
        public virtual BaseObject Owner {
            get { return owner; }
            set { owner = value; }
        }
        public virtual int DrawingPriority {
            get { return drawingPriority; }
            // Clamps instead of throwing: -5 is stored as 0, 25 as 20 and 7 as 7.
            set {
                if (value < 0) {
                    drawingPriority = 0;
                } else if (value > 20) {
                    drawingPriority = 20;
                } else {
                    drawingPriority = value;
                }
            }
        }
        public virtual bool Visible {
            // Tests only this bit, so other flags set in behaviorFlags do not change the result.
            get { return (behaviorFlags & V2DObjectBehaviorFlags.Visible) == V2DObjectBehaviorFlags.Visible; }
            set {
                if (value) {
                    // Setting or clearing one bit leaves every other behavior flag unchanged; the
                    // flag properties below follow the same pattern.
                    behaviorFlags |= V2DObjectBehaviorFlags.Visible;
                } else {
                    behaviorFlags &= ~V2DObjectBehaviorFlags.Visible;
                }
            }
        }
        public virtual bool Selectable {
            get { return (behaviorFlags & V2DObjectBehaviorFlags.Selectable) == V2DObjectBehaviorFlags.Selectable; }
            set {
                if (value) {
                    behaviorFlags |= V2DObjectBehaviorFlags.Selectable;
                } else {
                    behaviorFlags &= ~V2DObjectBehaviorFlags.Selectable;
                }
            }
        }
        public virtual bool Snapable {
            get { return (behaviorFlags & V2DObjectBehaviorFlags.Snapable) == V2DObjectBehaviorFlags.Snapable; }
            set {
                if (value) {
                    behaviorFlags |= V2DObjectBehaviorFlags.Snapable;
                } else {
                    behaviorFlags &= ~V2DObjectBehaviorFlags.Snapable;
                }
            }
        }
        public virtual bool SupportObject {
            get { return (behaviorFlags & V2DObjectBehaviorFlags.SupportObject) == V2DObjectBehaviorFlags.SupportObject; }
            set {
                if (value) {
                    behaviorFlags |= V2DObjectBehaviorFlags.SupportObject;
                } else {
                    behaviorFlags &= ~V2DObjectBehaviorFlags.SupportObject;
                }
            }
        }
        public virtual bool Infinite {
            get { return (behaviorFlags & V2DObjectBehaviorFlags.Infinite) == V2DObjectBehaviorFlags.Infinite; }
            set {
                if (value) {
                    behaviorFlags |= V2DObjectBehaviorFlags.Infinite;
                } else {
                    behaviorFlags &= ~V2DObjectBehaviorFlags.Infinite;
                }
            }
        }
        public virtual bool DrawSelectedOnly {
            get { return (behaviorFlags & V2DObjectBehaviorFlags.DrawSelectedOnly) == V2DObjectBehaviorFlags.DrawSelectedOnly; }
            set {
                if (value) {
                    behaviorFlags |= V2DObjectBehaviorFlags.DrawSelectedOnly;
                } else {
                    behaviorFlags &= ~V2DObjectBehaviorFlags.DrawSelectedOnly;
                }
            }
        }
        
        public virtual bool DrawAsMeasure {
            get { return (behaviorFlags & V2DObjectBehaviorFlags.DrawAsMeasure) == V2DObjectBehaviorFlags.DrawAsMeasure; }
            set {
                if (value) {
                    behaviorFlags |= V2DObjectBehaviorFlags.DrawAsMeasure;
                } else {
                    behaviorFlags &= ~V2DObjectBehaviorFlags.DrawAsMeasure;
                }
            }
        }

        public virtual bool DrawHighlightedOnly {
            get { return (behaviorFlags & V2DObjectBehaviorFlags.DrawHighlightedOnly) == V2DObjectBehaviorFlags.DrawHighlightedOnly; }
            set {
                if (value) {
                    behaviorFlags |= V2DObjectBehaviorFlags.DrawHighlightedOnly;
                } else {
                    behaviorFlags &= ~V2DObjectBehaviorFlags.DrawHighlightedOnly;
                }
            }
        }
        
        public virtual bool DrawAlwaysNormal {
            get { return (behaviorFlags & V2DObjectBehaviorFlags.DrawAlwaysNormal) == V2DObjectBehaviorFlags.DrawAlwaysNormal; }
            set {
                if (value) {
                    behaviorFlags |= V2DObjectBehaviorFlags.DrawAlwaysNormal;
                } else {
                    behaviorFlags &= ~V2DObjectBehaviorFlags.DrawAlwaysNormal;
                }
            }
        }

        /// <summary>
        /// The base returns null and ignores assignments; subclasses that carry line or fill styles
        /// override these.
        /// </summary>
        public virtual LineProperties LineProps {
            get { return null; }
            set { }
        }
        public virtual HatchFillProperties FillProps {
            get { return null; }
            set { }
        }
        public virtual object Tag {
            get { return tag; }
            set { tag = value; }
        }
        public bool IsSelected {
            get { return drawSelected; }
        }

        /// <summary>
        /// Subclasses return a new instance built by their copy constructor, as V2DPoint does.
        /// </summary>
        public abstract object Clone();

        // from ITransformable
        public abstract void ClipBounds(double minVal, double maxVal);

        // default drawing properties
        public abstract V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap);
        /// <summary>
        /// V2DObjectList merges each object's result into its cached drawing rectangle. It also
        /// calls GetBoundingBox with both view arguments null, so implementations must accept that.
        /// </summary>
        public abstract V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap);

        public abstract Line2List GetLines();

        public abstract BaseObject CreateBaseObject(ViewMan2D viewMan2D);

        // snapping
        public abstract bool SnapToPoint(ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance);
        public abstract bool SnapToLine(ViewMap2D viewMap, Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance);

        // selecting object
        public abstract bool SelectByPoint(ViewMap2D viewMap, Vector2 point, ref double distance);
        public abstract bool SelectByRect(ViewMap2D viewMap, BBox2 rect, ref double distance);

        // drawing
        public abstract void Draw(ViewMap2D viewMap, Graphics graphics, V2DObjectDrawingFlags drawingFlags);
        public abstract void DrawSelected(ViewMap2D viewMap, Graphics graphics);

        // transformation
        public abstract void Transform(Matrix4 matrix);

        // from ISerializable
        public virtual void GetObjectData(SerializationInfo info,
                                            StreamingContext context) {
            // Key names must match those read in the serialization constructor; subclasses call
            // this first and then add their own keys.
            info.AddValue("BehaviorFlags", behaviorFlags);
            info.AddValue("DrawingPriority", drawingPriority);
        }

        /// <summary>
        /// Only priority is compared, so two objects with equal priority are neither greater nor
        /// less than each other; == is not overloaded and still compares references.
        /// </summary>
        public static bool operator >(V2DObject vl, V2DObject vr) {
            return (vl.DrawingPriority > vr.DrawingPriority);
        }
        public static bool operator <(V2DObject vl, V2DObject vr) {
            return (vl.DrawingPriority < vr.DrawingPriority);
        }
        public static bool operator >=(V2DObject vl, V2DObject vr) {
            return (vl.DrawingPriority >= vr.DrawingPriority);
        }
        public static bool operator <=(V2DObject vl, V2DObject vr) {
            return (vl.DrawingPriority <= vr.DrawingPriority);
        }
    }
}
