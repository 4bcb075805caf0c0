using System;
using System.Linq;
using System.Runtime.Serialization;

using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;

namespace Brivelin.CyCore.Grids
{
    /// <summary>
    /// Field out of an array, which was not converted to a GridField
    /// </summary>
    [Serializable]
    [ClassVersion(1)]
    public class BaseGridField : ICopyable<BaseGridField>, ISerializable, ICloneable
    {
        /// <summary>
        /// width of the field
        /// </summary>
        private double width;

        /// <summary>
        /// parentWidth
        /// </summary>
        private double parentWidth;

        /// <summary>
        /// height of the field
        /// </summary>
        private double height;

        /// <summary>
        /// parentHeight
        /// </summary>
        private double parentHeight;

        /// <summary>
        /// state of the field; valid, ignored or deleted
        /// </summary>
        private FieldState state;

        /// <summary>
        /// center point of the field
        /// </summary>
        private readonly Vector3 fieldCenter;

        /// <summary>
        /// index in the grid field array
        /// </summary>
        private int indexX;

        /// <summary>
        /// index in the grid field array
        /// </summary>
        private int indexY;

        /// <summary>
        /// serializtion version
        /// </summary>
        private const int serializationVersion = 1;

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseGridField"/> class.
        /// </summary>
        /// <param name="width">width of the field</param>
        /// <param name="height">height of the field</param>
        /// <param name="fieldCenter">fieldCenter of the height</param>
        /// <param name="indexX">index of the field</param>
        /// <param name="indexY">index of the field</param>
        public BaseGridField(double width, double height, Vector3 fieldCenter, int indexX, int indexY)
        {
            // Width and height start out equal to their gross (parent) values. Only later setters
            // make the net size differ from GrossWidth and GrossHeight.
            this.width = width;
            this.parentWidth = width;
            this.height = height;
            this.parentHeight = height;
            this.indexX = indexX;
            this.indexY = indexY;
            this.fieldCenter = fieldCenter;
        }
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseGridField"/> class.
        /// </summary>
        /// <param name="a">serializtion info class</param>
        /// <param name="b">streaming context</param>
        protected BaseGridField(SerializationInfo a, StreamingContext b)
        {
            // Every field is read in order inside one try. A missing entry stops reading at that
            // point, so everything after it keeps its default value.
            try
            {
               this.width = a.GetDouble("width");
               this.height = a.GetDouble("height");
                this.fieldCenter = a.GetValue("center", typeof(Vector3)) as Vector3;
                this.state = (FieldState)a.GetInt32("state");
                this.indexX = a.GetInt32("indexX");
                this.indexY = a.GetInt32("indexY");
                this.parentWidth = a.GetDouble("parentWidth");
                this.parentHeight = a.GetDouble("parentHeight");
            }
            catch
            {
                // If reading fails, the state falls back to Valid. Fields that were already read
                // keep their values, so a partly read field still counts as usable.
                this.state = FieldState.Valid;
            }
        }
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseGridField"/> class.
        /// </summary>
        /// <param name="source">source grid field</param>
        public BaseGridField(BaseGridField source)
        {
            // The center is readonly, so it must exist before copying. CopyValuesTo then fills
            // this Vector3 in place rather than replacing it.
            this.fieldCenter = new Vector3();
            source.CopyValuesTo(this);
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the width of the field
        /// </summary>
        public double Width
        {
            get
            {      
                return this.width;
            }

            set { this.width = value; }
        }

        /// <summary>
        /// Gets or sets the height of the field
        /// </summary>
        public double Height
        {
            get
            {
                return this.height;
            }

            set { this.height = value; }
        }

        /// <summary>
        /// Gets or sets the width of the field
        /// </summary>
        public double GrossWidth
        {
            get
            {
                return this.parentWidth;
            }

            set { this.parentWidth = value; }
        }

        /// <summary>
        /// Gets or sets the height of the field
        /// </summary>
        public double GrossHeight
        {
            get
            {
                return this.parentHeight;
            }

            set { this.parentHeight = value; }
        }

        /// <summary>
        /// Gets the surface of the field
        /// </summary>
        public virtual Poly2 FieldPoly
        {
            get
            {
                var poly = new Poly2();
                // The corners run counter-clockwise starting at the bottom left. For example, a
                // center at (0,0) with a width of 2 and a height of 4 gives (-1,-2), (1,-2),
                // (1,2), (-1,2).
                poly.Points.Add(new Vector2(this.fieldCenter.x - (this.width / 2d), this.fieldCenter.y - (this.height / 2d)));
                poly.Points.Add(new Vector2(this.fieldCenter.x + (this.width / 2d), this.fieldCenter.y - (this.height / 2d)));
                poly.Points.Add(new Vector2(this.fieldCenter.x + (this.width / 2d), this.fieldCenter.y + (this.height / 2d)));
                poly.Points.Add(new Vector2(this.fieldCenter.x - (this.width / 2d), this.fieldCenter.y + (this.height / 2d)));
                return poly;
            }
        }

        /// <summary>
        /// Gets the center of the field
        /// </summary>
        public Vector3 Center
        {
            get
            {
                return this.fieldCenter;
            }
        }

        /// <summary>
        /// Gets or sets the state of the field
        /// </summary>
        public FieldState State
        {
            get { return this.state; }
            set { this.state = value; }
        }

        /// <summary>
        /// Gets an index of the element in the array
        /// </summary>
        public int IndexX
        {
            get { return this.indexX; }
        }

        /// <summary>
        /// Gets an index of the element in the array
        /// </summary>
        public int IndexY
        {
            get { return this.indexY; }
        }

        /// <summary>
        /// Gets the left x coordinate of the field
        /// </summary>
        public double Left
        {
            // Uses the net Width, not GrossWidth. For example, a center x of 5 with a width of 2
            // gives Left 4 and Right 6.
            get { return Center.x - this.Width / 2d; }
        }

        /// <summary>
        /// Gets the right x coordinate of the field
        /// </summary>
        public double Right
        {
            get { return Center.x + this.Width / 2d; }
        }
        #endregion

        /// <summary>
        /// implement data contact serialization
        /// </summary>
        /// <param name="info"> serialization info</param>
        /// <param name="context">serialization context</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("width", this.width);
            info.AddValue("height", this.height);
            info.AddValue("center", this.fieldCenter);
            info.AddValue("state", (int) this.state);
            info.AddValue("indexX", this.indexX);
            info.AddValue("indexY", this.indexY);
            info.AddValue("parentWidth", this.parentWidth);
            info.AddValue("parentHeight", this.parentHeight);
        }

        /// <summary>
        /// Copies the values from this instance to destination
        /// </summary>
        /// <param name="destination">The destination</param>
        public virtual void CopyValuesTo(BaseGridField destination)
        {
            if (destination == null)
            {
                throw new BaseArgumentNullException("destination");
            }

            // Copying onto itself is skipped, so the center is never copied from itself.
            if (destination == this)
            {
                return;
            }

            this.CopyValuesTo_internal(destination);
        }

        /// <summary>
        /// Copies the values from this instance to destination
        /// </summary>
        /// <param name="destination">The destination</param>
        private void CopyValuesTo_internal(BaseGridField destination)
        {
            destination.height = this.height;
            destination.width = this.width;
            // Copies into the destination's existing center vector, because that field is readonly
            // and cannot be reassigned.
            destination.Center.CopyValuesFrom(this.fieldCenter);
            destination.state = this.state;
            destination.indexX = this.indexX;
            destination.indexY = this.indexY;
            destination.parentWidth = this.parentWidth;
            destination.parentHeight = this.parentHeight;
        }

        /// <summary>
        /// Copies the values from source to this instance
        /// </summary>
        /// <param name="source">The source</param>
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

            // Forwards to the source's virtual CopyValuesTo, so an override in the source's class
            // decides what gets copied.
            source.CopyValuesTo(this);
        }

        /// <summary>
        /// Updates the properties from parent object
        /// </summary>
        /// <param name="parent">parent object</param>
        public virtual void UpdateProperties(object parent)
        {
        }

        /// <summary>
        /// Sets the index of the field
        /// </summary>
        /// <param name="x">index in x direction</param>
        /// <param name="y">index in y direction</param>
        public void SetIndices(int x, int y)
        {
            this.indexX = x;
            this.indexY = y;
        }

        /// <summary>
        /// makes deep copy of field
        /// </summary>
        /// <returns>new object</returns>
        public virtual object Clone()
        {
            return new BaseGridField(this);
        }

        /// <summary>
        /// test for equality between two fields
        /// </summary>
        /// <param name="obj">object to test</param>
        /// <returns>true if equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            // Null or an object of another type is never equal to a field.
            return obj is BaseGridField && this.Equals((BaseGridField)obj);
        }

        /// <summary>
        /// test for equality between two fields
        /// </summary>
        /// <param name="other">object to test</param>
        /// <returns>true if equal, false otherwise</returns>
        protected bool Equals(BaseGridField other)
        {
            // Width and height are compared exactly, but the gross sizes use a 0.00001 tolerance.
            // State is not compared, and it is not part of the hash code.
            if (!this.width.Equals(other.width) || !this.height.Equals(other.height) || !this.fieldCenter.NearEqual(other.fieldCenter) || !(Math.Abs(this.parentWidth - other.parentWidth) < 0.00001) ||
                !(Math.Abs(this.parentHeight - other.parentHeight) < 0.00001) || !this.fieldCenter.NearEqual(other.fieldCenter) || this.indexX != other.indexX || this.indexY != other.indexY)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// returns the hashcode of the grid field
        /// </summary>
        /// <returns>hashcode of field</returns>
        public override int GetHashCode()
        {
                // The hash leaves out the state, the gross sizes and the center, which Equals
                // ignores or compares with a tolerance.
                int hashCode = this.width.GetHashCode();
                hashCode = (hashCode * 397) ^ this.height.GetHashCode();
                hashCode = (hashCode * 397) ^ this.indexX;
                hashCode = (hashCode * 397) ^ this.indexY;
                return hashCode;
        }
    }
}
