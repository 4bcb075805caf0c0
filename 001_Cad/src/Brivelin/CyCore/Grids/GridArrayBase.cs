using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.Collections;

namespace Brivelin.CyCore.Grids
{
    /// <summary>
    /// Base class for horizontal or vertical base grid array
    /// </summary>
    [Serializable]
    [ClassVersion(1)]
    public abstract class GridArrayBase : ICopyable<GridArrayBase>, ICloneable, ISerializable
    {
        /// <summary>
        /// orientation of the array
        /// </summary>  
        private GridOrientation directionOfTravel;

        /// <summary>
        /// border lines for the main surface of the array
        /// </summary>
        private readonly Line3[] borderLines = new Line3[2];

        /// <summary>
        /// border lines for the fields of the array
        /// </summary>   
        private Line3List fieldBorders = new Line3List();

        /// <summary>
        /// borders for the main surface of the array
        /// </summary>
        private double[] arrayBorders = new double[2];

        /// <summary>
        /// index array
        /// </summary>
        private int index;

        /// <summary>
        /// list of grid fields
        /// </summary>
        protected BaseList<BaseGridField> gridFields;

        /// <summary>
        /// parent object
        /// </summary>
        protected BConstructionalElement parent;

        /// <summary>
        /// serialization version
        /// </summary>
        private const int serializationVersion = 1;
        #region properties

        /// <summary>
        /// Gets or sets the height of the array
        /// </summary>
        public abstract double Height { get; set; }

        /// <summary>
        /// Gets or sets the width of the array
        /// </summary>        
        public abstract double Width { get; set; }
        #endregion

        #region obj impl
        /// <summary>
        /// returns deep copy of object 
        /// </summary>
        /// <returns>new object</returns>
        public abstract object Clone();

        /// <summary>
        /// returns the hashcode of the array
        /// </summary>
        /// <returns>hashcode of the array</returns>
        public override int GetHashCode()
        {
            // Only values that Equals compares exactly are hashed, so copies with equal content
            // hash alike.
            int hashCode = (int) this.directionOfTravel;
                hashCode = (hashCode * 397) ^ this.index;
                return hashCode;
        }
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GridArrayBase"/> class. 
        /// </summary>
        /// <param name="orientation">The orientation.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        protected GridArrayBase(GridOrientation orientation, BConstructionalElement parent, int arrayIndex)
        {
            this.directionOfTravel = orientation;
            this.index = arrayIndex;
            this.parent = parent;
            this.gridFields = new BaseList<BaseGridField>();
        }
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GridArrayBase"/> class.
        /// </summary>
        /// <param name="source">source object</param>
        protected GridArrayBase(GridArrayBase source)
        {
            // The field list must exist before the copy runs, because CopyValuesTo_internal adds
            // clones to destination.GridFields.
            this.gridFields = new BaseList<BaseGridField>();
            // The borderLines array and the arrayBorders array are created by their field
            // initialisers before this runs, so the copy can write into their slots.
            source.CopyValuesTo_internal(this);
            this.parent = source.parent;
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="GridArrayBase"/> class.
        /// </summary>
        /// <param name="a">serializtion info class</param>
        /// <param name="b">streaming context</param>
        protected GridArrayBase(SerializationInfo a, StreamingContext b)
        {
            // Each entry is read in order. The first missing entry ends reading, and the values
            // after it stay at their defaults. The orientation is read last.
            try
            {
                this.index = a.GetInt32("index");
                this.borderLines = (Line3[])a.GetValue("borderLines", typeof(Line3[]));
                this.gridFields = a.GetValue("gridfields", typeof(BaseList<BaseGridField>)) as BaseList<BaseGridField>;
                this.fieldBorders = a.GetValue("fieldBorders", typeof(Line3List)) as Line3List;
                this.arrayBorders = (double[])a.GetValue("borders", typeof(double[]));
                this.directionOfTravel = (GridOrientation)a.GetInt32("orientation");
            }
            catch
            {
                // Only the two lists are restored after a failure. The borderLines and
                // arrayBorders arrays can become null if their entries exist but hold null.
                if (this.gridFields == null)
                {
                    this.gridFields = new BaseList<BaseGridField>();
                }

                if (this.fieldBorders == null)
                {
                    this.fieldBorders = new Line3List();
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridArrayBase"/> class.
        /// </summary>
        protected GridArrayBase()
        {
            this.gridFields = new BaseList<BaseGridField>();
        }

        #region properties

        /// <summary>
        /// Gets the grid fields references.
        /// </summary>
        public List<BaseGridField> GridFields
        {
            get
            {
                return this.gridFields;
            }
        }

        /// <summary>
        /// Gets reference to the border lines of the array
        /// </summary>
        public Line3[] BorderLines
        {
            get { return this.borderLines; }
        }

        /// <summary>
        /// Gets or sets the index of the array.
        /// </summary>
        public int Index
        {
            get
            {
                return this.index;
            }

            set
            {
                this.index = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent object
        /// </summary>
        public virtual BConstructionalElement Parent
        {
            get
            {
                return this.parent;
            }

            set
            {
                this.parent = value;
            }
        }

        /// <summary>
        /// Gets a reference to the border lines of the array
        /// </summary>
        public Line3List FieldBorders
        {
            get { return this.fieldBorders; }
            set { this.fieldBorders = value; }
        }

        /// <summary>
        /// Gets a reference to the border lines of the array
        /// </summary>
        public double[] Borders
        {
            get { return this.arrayBorders; }
            set { this.arrayBorders = value; }
        }
        #endregion

        /// <summary>
        /// Copes the properties from this instance to destination
        /// </summary>
        /// <param name="destination">The destination</param>
        public virtual void CopyValuesTo(GridArrayBase destination)
        {
            if (destination == null)
            {
                throw new BaseArgumentNullException("destination");
            }

            if (destination == this)
            {
                return;
            }

            destination.CopyValuesFrom(this);
        }

        /// <summary>
        /// Copes the properties from source to this instance
        /// </summary>
        /// <param name="source">The source</param>
        public virtual void CopyValuesFrom(GridArrayBase source)
        {
            if (source == null)
            {
                throw new BaseArgumentNullException("source");
            }

            if (source == this)
            {
                return;
            }

            source.CopyValuesTo_internal(this);
        }

        /// <summary>
        /// Copes the properties from this grid array to
        /// destination grid array
        /// </summary>
        /// <param name="destination">destination object</param>
        private void CopyValuesTo_internal(GridArrayBase destination)
        {
            destination.directionOfTravel = this.directionOfTravel;

            // The destination fields are replaced by clones of the source fields.
            destination.GridFields.Clear();
            foreach (BaseGridField gridField in this.gridFields)
            {
                destination.GridFields.Add((BaseGridField)gridField.Clone());
            }

            destination.Index = this.Index;

            // A null border line in the source leaves the destination's line unchanged. An
            // existing line object is updated in place.
            if (this.borderLines[0] != null)
            {
                if (destination.borderLines[0] == null)
                {
                    destination.borderLines[0] = new Line3(this.borderLines[0]);
                }
                else
                {
                    destination.borderLines[0].CopyValuesFrom(this.borderLines[0]);
                }
            }

            if (this.borderLines[1] != null)
            {
                if (destination.borderLines[1] == null)
                {
                    destination.borderLines[1] = new Line3(this.borderLines[1]);
                }
                else
                {
                    destination.borderLines[1].CopyValuesFrom(this.borderLines[1]);
                }
            }
           
            destination.parent = this.parent;

            // Field borders are also replaced by new copies.
            destination.fieldBorders.Clear();
            foreach (Line3 fieldsBorder in this.fieldBorders)
            {
                destination.fieldBorders.Add(new Line3(fieldsBorder));
            }
            
            destination.arrayBorders[0] = this.arrayBorders[0];
            destination.arrayBorders[1] = this.arrayBorders[1];

            destination.arrayBorders[0] = this.arrayBorders[0];
            destination.arrayBorders[1] = this.arrayBorders[1];
        }

        /// <summary>
        /// implement data contact serialization
        /// </summary>
        /// <param name="info">serialization info</param>
        /// <param name="context">serialization context</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("orientation", (int)this.directionOfTravel);
            info.AddValue("index", this.Index);
            info.AddValue("borderLines", this.borderLines);
            info.AddValue("gridfields", this.gridFields);
            info.AddValue("fieldBorders", this.fieldBorders);
            info.AddValue("borders", this.arrayBorders);
        }

        /// <summary>
        /// calculate the border lines for the fields
        /// </summary>
        public virtual void CalculateFieldBorders()
        {
        }

        /// <summary>
        /// Equality issue. Only for more convenient find operation.
        /// </summary>
        /// <param name="obj">other array if same type, else 0</param>
        /// <returns>true if equals</returns>
        public override bool Equals(object obj)
        {
            var other = obj as GridArrayBase;
            return other != null && this.Equals(other);
        }

        /// <summary>
        /// Equality issue. Only for more convenient find operation.
        /// </summary>
        /// <param name="other">other GridArray2</param>
        /// <returns>true if equals</returns>
        protected bool Equals(GridArrayBase other)
        {
            if (other == null)
            {
                return false;
            }

            // The border lines and field borders are compared line by line.
            if (this.directionOfTravel != other.directionOfTravel || !LinesNearEqual(this.borderLines, other.borderLines) || !LinesNearEqual(this.fieldBorders, other.fieldBorders) || this.index != other.index)
            {
                return false;
            }

            if (this.gridFields.Count != other.gridFields.Count)
            {
                return false;
            }

            for (int i = 0; i < this.gridFields.Count; i++)
            {
                if (!this.gridFields[i].Equals(other.GridFields[i]))
                {
                    return false;
                }
            }

            // The two main borders are compared with a 0.00001 tolerance.
            return Math.Abs(this.arrayBorders[0] - other.arrayBorders[0]) < 0.00001 && Math.Abs(this.arrayBorders[1] - other.arrayBorders[1]) < 0.00001;
        }

        private static bool LinesNearEqual(IList<Line3> first, IList<Line3> second)
        {
            if (object.ReferenceEquals(first, second))
            {
                return true;
            }

            if (first == null || second == null || first.Count != second.Count)
            {
                return false;
            }

            for (int i = 0; i < first.Count; i++)
            {
                if (first[i] == null || second[i] == null ? first[i] != second[i] : !(first[i].p1.NearEqual(second[i].p1) && first[i].p2.NearEqual(second[i].p2)))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
