using System;
using System.Linq;
using System.Runtime.Serialization;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;

namespace Cad.CyCore.Grids
{
    /// <summary>
    ///   The FieldState says whether a field has a regular form, a changed form, or is invisible.
    /// </summary>
    public enum FieldState
    {
        /// <summary>
        ///   A regular field
        /// </summary>
        Valid,
        /// <summary>
        ///   See <see cref = "BaseGridField.State">State</see> for detailed information.
        /// </summary>
        Changed,
        /// <summary>
        ///   See <see cref = "BaseGridField.State">State</see> for detailed information.
        /// </summary>
        Invisible
    }

    /// <summary>
    ///   The BaseGridField class represents a single field of a grid.
    ///   Each field has a width, a height and a center position.
    ///   The field's state indicates whether the field is regulary in the grid, an irregular field or is a hole one.
    /// </summary>
    [ClassVersion(1)]
    [Serializable]
    public class BaseGridField : ICopyable<BaseGridField>, ISerializable, ICloneable
    {
        #region AttributeVariables

        /// <summary>
        ///   Gets the width of a non splitted field (without a gap).
        /// </summary>
        private double width;
        /// <summary>
        ///   Gets the width of the field.
        /// </summary>
        private double gross_width;
        /// <summary>
        ///   Gets the height of a non splitted field (without a gap).
        /// </summary>
        private double height;
        /// <summary>
        ///   Gets the height of the field.
        /// </summary>
        private double gross_height;
        /// <summary>
        ///   Gets or sets the state of the field (whether valid, changed or invisible).
        /// </summary>
        private FieldState state;
        /// <summary>
        ///   Defines the center position of the field.
        /// </summary>
        private readonly Vector3 center;
        /// <summary>
        ///   Stores the column index of the field
        /// </summary>
        private int indexX;
        /// <summary>
        ///   Stores the row index of the field
        /// </summary>
        private int indexY;
        private const int versionId = 1;

        #endregion AttributeVariables

        /// <summary>
        ///   Constructor
        /// </summary>
        /// <param name = "width">the width of the field</param>
        /// <param name = "height">the height of the field</param>
        /// <param name = "fieldCenter">the center position</param>
        /// <param name = "indexX">the column index of the field in the grid</param>
        /// <param name = "indexY">the row index of the field in the grid</param>
        public BaseGridField(double width, double height, Vector3 fieldCenter, int indexX, int indexY)
        {
            // Width and gross width start equal; only a later assignment to GrossWidth or
            // GrossHeight makes them differ.
            this.width = width;
            gross_width = width;
            this.height = height;
            gross_height = height;
            this.indexX = indexX;
            this.indexY = indexY;
            // The center vector is stored as passed, not copied, so later changes to the caller's
            // vector move this field too.
            center = fieldCenter;
        }

        /// <summary>
        /// Constructor to make deserialization possible
        /// </summary>
        /// <param name="info">serialized information</param>
        /// <param name="context">streaming context</param>
        protected BaseGridField(SerializationInfo info, StreamingContext context)
        {
            // Keys are read in a fixed order; if one is missing, every field after it keeps its
            // default value.
            try
            {
                width = info.GetDouble("width");
                height = info.GetDouble("height");
                center = info.GetValue("center", typeof(Vector3)) as Vector3;
                state = (FieldState)info.GetInt32("state");
                indexX = info.GetInt32("indexX");
                indexY = info.GetInt32("indexY");
                // The gross sizes are stored under the keys "parentWidth" and "parentHeight";
                // GetObjectData must write the same keys.
                gross_width = info.GetDouble("parentWidth");
                gross_height = info.GetDouble("parentHeight");
            }
            catch
            {
                // Any read failure resets the state to Valid, whatever state was read before the
                // failure.
                state = FieldState.Valid;
            }
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="source">object to copy from</param>
        public BaseGridField(BaseGridField source)
        {
            // Center is readonly and CopyValuesTo copies into it in place, so it must exist before
            // the copy runs.
            center = new Vector3();
            source.CopyValuesTo(this);
        }

        #region AttributeProperties

        /// <summary>
        ///   Gets or sets the width of a non splitted field (without a gap).
        /// </summary>
        /// <value>The width of a normal field</value>
        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        ///   Gets or sets the height of a non splitted field (without a gap).
        /// </summary>
        /// <value>The height of a normal field</value>
        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        ///   Gets or Sets the width of the field.
        /// </summary>
        /// <value>The width of the field</value>
        public double GrossWidth
        {
            get { return gross_width; }
            set { gross_width = value; }
        }

        /// <summary>
        ///   Gets or Sets the height of the field.
        /// </summary>
        /// <value>The height of the field</value>
        public double GrossHeight
        {
            get { return gross_height; }
            set { gross_height = value; }
        }

        /// <summary>
        ///   Gets the Poly2 object which represents this grid field.
        /// </summary>
        /// <value>The Poly2 object of this grid field</value>
        public virtual Poly2 FieldPoly
        {
            get
            {
                // A new polygon is built on every read, so changing it does not change the field.
                Poly2 poly = new Poly2();
                // Corners run bottom-left, bottom-right, top-right, top-left around the center.
                // Example: center (10, 5), width 4, height 2 gives (8,4), (12,4), (12,6), (8,6).
                poly.Points.Add(new Vector2(center.x - width / 2, center.y - height / 2));
                poly.Points.Add(new Vector2(center.x + width / 2, center.y - height / 2));
                poly.Points.Add(new Vector2(center.x + width / 2, center.y + height / 2));
                poly.Points.Add(new Vector2(center.x - width / 2, center.y + height / 2));
                return poly;
            }
        }

        /// <summary>
        ///   Gets the center position of this grid field.
        /// </summary>
        /// <value>The center position</value>
        public Vector3 Center
        {
            get { return center; }
        }

        /// <summary>
        ///   Gets or sets the state of this grid field.
        /// </summary>
        /// <value>The state of this grid field</value>
        public FieldState State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        ///   Gets the index of the column this field is in.
        /// </summary>
        /// <value>The column index of this field</value>
        public int IndexX
        {
            get { return indexX; }
        }

        /// <summary>
        ///   Gets the index of the field in the row this field is in.
        /// </summary>
        /// <value>The field index of the row</value>
        public int IndexY
        {
            get { return indexY; }
        }

        /// <summary>
        ///   Gets the left border position of this grid field.
        /// </summary>
        /// <value>The left border</value>
        public double Left
        {
            // Uses the plain width, not the gross width. Example: center x 10, width 4 gives a
            // left border of 8.
            get { return center.x - width / 2; }
        }

        /// <summary>
        ///   Gets the right border position of this grid field.
        /// </summary>
        /// <value>The right border</value>
        public double Right
        {
            get { return center.x + width / 2; }
        }
        #endregion

        /// <summary>
        /// Gets the object data for serialization.
        /// </summary>
        /// <param name="info">serialization info</param>
        /// <param name="context">serialization context</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("width", width);
            info.AddValue("height", height);
            // The center is stored as an object; the deserializing constructor reads it back with
            // "as Vector3", so a value of another type becomes null.
            info.AddValue("center", center);
            info.AddValue("state", (int)state);
            info.AddValue("indexX", indexX);
            info.AddValue("indexY", indexY);
            info.AddValue("parentWidth", gross_width);
            info.AddValue("parentHeight", gross_height);
        }

        /// <summary>
        ///   Copies this BaseGridField's values to <paramref name = "destination" />.
        /// </summary>
        /// <param name = "destination">destination to copy values to</param>
        /// <exception cref="BaseArgumentNullException"><paramref name="destination"/> may not be null.</exception>
        public virtual void CopyValuesTo(BaseGridField destination)
        {
            if (destination == null)
            {
                throw new BaseArgumentNullException("destination");
            }

            // Copying onto itself is skipped and does nothing.
            if (destination == this)
            {
                return;
            }

            BaseGridField field = destination;
            field.height = height;
            field.width = width;
            // The destination keeps its own center instance and only takes over the coordinates,
            // because center is readonly.
            field.center.CopyValuesFrom(center);
            field.state = state;
            field.indexX = indexX;
            field.indexY = indexY;
            field.gross_width = gross_width;
            field.gross_height = gross_height;
        }

        /// <summary>
        ///   Copies the values from an other object of this type to this object
        /// </summary>
        /// <exception cref="BaseArgumentNullException"><paramref name="source"/> may not be null.</exception>
        /// <param name = "source">The object to copy properties from</param>
        public virtual void CopyValuesFrom(BaseGridField source)
        {
            if (source == null)
            {
                throw new BaseArgumentNullException("source");
            }

            if (source == this)
            {
                return;
            }

            // Both copy directions go through CopyValuesTo, so a subclass that overrides it also
            // changes what CopyValuesFrom copies.
            source.CopyValuesTo(this);
        }

        public virtual void UpdateProperties(object parent)
        {
        }

        /// <summary>
        ///   Sets the column and row index of a field
        /// </summary>
        /// <param name = "x">the column index</param>
        /// <param name = "y">the row index</param>
        public void SetIndices(int x, int y)
        {
            // Only the indices change; the center is not moved to match them.
            indexX = x;
            indexY = y;
        }

        /// <summary>
        ///   Clone this field
        /// </summary>
        /// <returns>The cloned field</returns>
        public virtual object Clone()
        {
            return new BaseGridField(this);
        }

        public override bool Equals(object obj)
        {
            // A null obj or an object of another type is never equal to this field.
            return obj is BaseGridField && Equals((BaseGridField) obj);
        }

        protected bool Equals(BaseGridField other)
        {
            // Width and height must match exactly, while gross sizes only need to be within 1e-05.
            // State is not compared, and GetHashCode does not include it.
            if (width.Equals(other.width) && height.Equals(other.height) && center.NearEqual(other.center)
                && Math.Abs(gross_width - other.gross_width) < 1e-05 && Math.Abs(gross_height - other.gross_height) < 1e-05
                && (center.NearEqual(other.center)) && indexX == other.indexX && indexY == other.indexY)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // 397 is an odd prime multiplier; unchecked lets the multiplication wrap around
                // without raising an overflow exception.
                int hashCode = width.GetHashCode();
                hashCode = (hashCode * 397) ^ height.GetHashCode();
                hashCode = (hashCode * 397) ^ indexX;
                hashCode = (hashCode * 397) ^ indexY;
                return hashCode;
            }
        }
    }
}
