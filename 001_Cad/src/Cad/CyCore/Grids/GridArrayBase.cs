using System;
using System.Collections.Generic;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Collections;
using System.Runtime.Serialization;
using Cad.MiveTro;

namespace Cad.CyCore.Grids
{
    /// <summary>
    ///   The GridColumnBase class is the base class for all column classes of grids.
    ///   A grid column consists of fields. The width of a column is the same for all its fields.
    /// </summary>
    [ClassVersion(1)]
    [Serializable]
    public abstract class GridArrayBase : ICopyable<GridArrayBase>, ICloneable, ISerializable
    {
        /// <summary>
        /// Gets or sets the orientation of the array.
        /// </summary>
        private GridOrientation orientation;

        /// <summary>
        /// Gets or sets the height of the array.
        /// </summary>
        /// <value>The height of the array.</value>
        public abstract double Height { get; set; }

        /// <summary>
        /// Gets or sets the width of the array.
        /// </summary>
        /// <value>The width of the array.</value>
        public abstract double Width { get; set; }

        /// <summary>
        ///   Clone this grid array
        /// </summary>
        /// <returns>The cloned grid array</returns>
        public abstract object Clone();

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes only values that Equals compares exactly, so copies with the same content
            // give the same hash code.
            unchecked
            {
                int hashCode = (int) orientation;
                hashCode = (hashCode * 397) ^ indexOfArray;
                return hashCode;
            }
        }

        #region AttributeVariables (SD)

        /// <summary>
        /// Holds two slots, left (0) and right (1); either slot can be null until it is set.
        /// </summary>
        private readonly Line3[] borderLines = new Line3[2];
        /// <summary>
        ///   Gets or sets the borders of the field, if multiple lines are needed they will be merged
        /// </summary>
        private Line3List fieldBorders = new Line3List();
        /// <summary>
        ///   Gets or sets the borders of the grid.
        /// </summary>
        /// <value>The borders.</value>
        private double[] borders = new double[2];
        /// <summary>
        ///   Gets the index of this column.
        /// </summary>
        private int indexOfArray;
        /// <summary>
        ///   Contains contour fields.
        /// </summary>
        protected BaseList<BaseGridField> gridFields;
        protected BConstructionalElement parent;
        private const int versionId = 1;

        #endregion AttributeVariables (SD)

        /// <summary>
        ///   Constructor
        /// </summary>
        /// <param name="orientation">Orientation of the array (row-, column-major)</param>
        /// <param name = "parent">The parent element</param>
        /// <param name = "columnIndex">the column index</param>
        protected GridArrayBase(GridOrientation orientation, BConstructionalElement parent, int columnIndex)
        {
            this.orientation = orientation;
            indexOfArray = columnIndex;
            this.parent = parent;
            // The list starts empty; columns fill it later.
            gridFields = new BaseList<BaseGridField>();
        }

        /// <summary>
        ///   Copy constructor to avoid aliasing.
        /// </summary>
        /// <param name="source">the object to copy data from</param>
        protected GridArrayBase(GridArrayBase source)
        {
            // The list must exist before CopyValuesInto, which adds clones of the source fields to
            // it.
            gridFields = new BaseList<BaseGridField>();
            source.CopyValuesInto(this);
            // The parent is shared by reference, not copied; CopyValuesInto already sets it too.
            parent = source.parent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridArrayBase"/> class.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object containing the information required 
        /// to serialize the object.</param>
        /// <param name="context">The streaming context.</param>
        protected GridArrayBase(SerializationInfo info, StreamingContext context)
        {
            // Orientation is read last; a column, which does not write it, keeps the default.
            try
            {
                // Keys are read in a fixed order; a failure leaves every later field at its value
                // before the read.
                indexOfArray = info.GetInt32("index");
                borderLines = (Line3[])info.GetValue("borderLines", typeof(Line3[]));
                gridFields = info.GetValue("gridfields", typeof(BaseList<BaseGridField>)) as BaseList<BaseGridField>;
                fieldBorders = info.GetValue("fieldBorders", typeof(Line3List)) as Line3List;
                borders = (double[])info.GetValue("borders", typeof(double[]));
                orientation = (GridOrientation)info.GetInt32("orientation");
            }
            catch
            {
                // Guarantees that the field list and border list are never null after a failed
                // read, so later loops over them do not throw.
                if (gridFields == null) 
                {
                    gridFields = new BaseList<BaseGridField>();
                }
                if (fieldBorders == null)
                {
                    fieldBorders = new Line3List();
                }
            }
        }

        /// <summary>
        /// Leaves the parent null and the index at 0; only the field list is created.
        /// </summary>
        protected GridArrayBase()
        {
            gridFields = new BaseList<BaseGridField>();
        }

        #region AttributeProperties

        /// <summary>
        /// Returns the live list, so callers can add or remove fields directly.
        /// </summary>
        public List<BaseGridField> GridFields
        {
            get { return gridFields; }
        }

        /// <summary>
        /// Left (0) and right (1) borderlines.
        /// </summary>
        public Line3[] BorderLines
        {
            get { return borderLines; }
        }

        /// <summary>
        /// Index of the column.
        /// </summary>
        public int Index
        {
            get
            {
                return indexOfArray;
            }
            set
            {
                indexOfArray = value;
            }
        }

        
        /// <summary>
        ///   Gets or sets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public virtual BConstructionalElement Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        /// <summary>
        ///   Gets or sets the field borders.
        /// </summary>
        /// <value>The field borders.</value>
        public Line3List FieldBorders
        {
            get
            {
                return fieldBorders;
            }
            set
            {
                fieldBorders = value;
            }
        }

        /// <summary>
        ///   Gets or sets the borders of the array.
        /// </summary>
        /// <value>The borders.</value>
        public double[] Borders
        {
            get
            {
                return borders;
            }
            set
            {
                borders = value;
            }
        }

        #endregion

        /// <summary>
        ///   Copy this GridColumn values to <paramref name = "destination" />.
        /// </summary>
        /// <param name = "destination">To copy values to.</param>
        /// <exception cref="BaseArgumentNullException"><paramref name="destination"/> may not be null.</exception>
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
        ///   Copies the values from an other object of this type to this object
        /// </summary>
        /// <exception cref="BaseArgumentNullException"><paramref name="source"/> may not be null.</exception>
        /// <param name = "source">The object to copy properties from</param>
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

            source.CopyValuesInto(this);
        }

        /// <summary>
        ///   Copies the values of this array into <paramref name="other"/>.
        /// </summary>
        /// <param name="other">The array to copy values into</param>
        private void CopyValuesInto(GridArrayBase other)
        {
            other.orientation = orientation;

            // Fields are cloned so the two arrays never share field objects. They replace the
            // fields the destination held before.
            other.GridFields.Clear();
            foreach (var field in gridFields)
            {
                other.GridFields.Add((BaseGridField)field.Clone());
            }

            other.Index = Index;
            // An existing destination line is updated in place, so any other holder of that Line3
            // object sees the new values.
            if (borderLines[0] != null)
            {
                if (other.borderLines[0] == null)
                {
                    other.borderLines[0] = new Line3(borderLines[0]);
                }
                else
                {
                    other.borderLines[0].CopyValuesFrom(borderLines[0]);
                }
            }
            if (borderLines[1] != null)
            {
                if (other.borderLines[1] == null)
                {
                    other.borderLines[1] = new Line3(borderLines[1]);
                }
                else
                {
                    other.borderLines[1].CopyValuesFrom(borderLines[1]);
                }
            }

            other.parent = parent;

            // Border lines are copied as new lines and replace the lines the destination had.
            other.fieldBorders.Clear();
            foreach (var line in fieldBorders)
            {
                other.fieldBorders.Add(new Line3(line));
            }

            // Copies values into the destination's own array rather than sharing the source array.
            other.borders[0] = borders[0];
            other.borders[1] = borders[1];
            other.borders[0] = borders[0];
            other.borders[1] = borders[1];
        }

        /// <inheritdoc />
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("orientation", (int)orientation);
            info.AddValue("index", Index);
            info.AddValue("borderLines", borderLines);
            info.AddValue("gridfields", gridFields);
            info.AddValue("fieldBorders", fieldBorders);
            info.AddValue("borders", borders);
        }

        /// <summary>
        /// Calculates the bounding lines of all fields in this array.
        /// </summary>
        public virtual void CalculateFieldBorders()
        {
        }

        public override bool Equals(object obj)
        {
            var other = obj as GridArrayBase;
            // Returns false for null or for an object of another type, instead of throwing.
            return other != null && Equals(other);
        }

        protected bool Equals(GridArrayBase other)
        {
            if (other == null)
            {
                return false;
            }
            // Compares the border lines and field borders element by element.
            if (orientation != other.orientation || !LinesNearEqual(borderLines, other.borderLines) 
                || !LinesNearEqual(fieldBorders, other.fieldBorders) || indexOfArray != other.indexOfArray)
            {
                return false;
            }

            if (gridFields.Count != other.gridFields.Count)
            {
                return false;
            }

            for (int i = 0; i < gridFields.Count; i++)
            {
                if (!gridFields[i].Equals(other.GridFields[i]))
                {
                    return false;
                }
            }

            // The two border positions may differ by at most 1e-05.
            return Math.Abs(borders[0] - other.borders[0]) < 1e-05 && Math.Abs(borders[1] - other.borders[1]) < 1e-05;
        }

        private static bool LinesNearEqual(IList<Line3> first, IList<Line3> second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }
            if (first == null || second == null || first.Count != second.Count)
            {
                return false;
            }
            for (int i = 0; i < first.Count; i++)
            {
                if (first[i] == null || second[i] == null ? first[i] != second[i] : !first[i].NearEqual(second[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
