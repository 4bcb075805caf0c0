using System;
using System.Linq;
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
    /// Base class for regular vertical grid array
    /// </summary>
    [Serializable]
    [ClassVersion(1)]
    public class GridColumnBase : GridArrayBase
    {
        /// <summary>
        /// width of the array
        /// </summary>
        private double width;

        /// <summary>
        /// serialization version
        /// </summary>
        private const int serializationVersion = 1;

        #region object impl
        /// <summary>
        /// Tests for equality between this and other instance
        /// </summary>
        /// <param name="other">other instance</param>
        /// <returns>true, if equality, else false</returns>
        protected bool Equals(GridColumnBase other)
        {
            return base.Equals(other) && this.width.Equals(other.width);
        }

        /// <summary>
        /// returns hashcode of object
        /// </summary>
        /// <returns>hashcode</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                return (base.GetHashCode() * 397) ^ this.width.GetHashCode();
            }
        }
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnBase"/> class.
        /// </summary>
        /// <param name="orientation">orientation of the array</param>
        /// <param name="parent">parent object</param>
        /// <param name="columnIndex">index number of the array in the row array</param>
        /// <param name="width">width of this element</param>
        public GridColumnBase(GridOrientation orientation, BConstructionalElement parent, int columnIndex, double width)
            : base(orientation, parent, columnIndex)
        {
            this.width = width;
        }
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnBase"/> class
        /// </summary>
        /// <param name="source">source grid array</param>
        public GridColumnBase(GridColumnBase source)
            : base(source)
        {
            // The base constructor has already copied the shared state and the parent. This call
            // adds only the width.
            source.CopyValuesTo_internal(this);
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnBase"/> class.
        /// </summary>
        /// <param name="a">serializtion info class</param>
        /// <param name="b">streaming context</param>
        protected GridColumnBase(SerializationInfo a, StreamingContext b)
            : base(a, b)
        {
            this.width = a.GetDouble("width");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnBase"/> class.
        /// </summary>
        public GridColumnBase ()
        :base()
        {
            
        }

        #region properties

        /// <summary>
        /// Gets or sets the height of the array.
        /// </summary>
        /// <value>The height of the array.</value>
        public override double Height
        {
            // The height is the sum of all field heights, whatever state each field has. An empty
            // column has a height of 0.
            get
            {
                // we're returning the array height, 
                // wich is just the heights of all array fields stacked
                // on each other (there's no border around them)
                // so we can use linq to sum up all the fields heights
                return this.GridFields.Sum(field => field.Height);
            }

            // the height results from the fields, so there's nothing to set
            set { }
        }

        /// <summary>
        /// Gets or sets the width of the element.
        /// </summary>
        /// <value>The width of the element.</value>
        public override double Width
        {
            get
            {
                return this.width;
            }

            set
            {
                this.width = value;
            }
        }
        #endregion

        /// <summary>
        /// Copies the properties from this instance to destination.
        /// </summary>
        /// <param name="destination">The destination.</param>
        public virtual void CopyValuesTo(GridColumnBase destination)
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
        /// Copies the properties from source to this instance.
        /// </summary>
        /// <param name="source">The source.</param>
        public virtual void CopyValuesFrom(GridColumnBase source)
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
        /// Copies the properties from this instance to destination.
        /// </summary>
        /// <param name="destination">The destination.</param>
        private void CopyValuesTo_internal(GridColumnBase destination)
        {
            destination.width = this.width;
        }

        /// <summary>
        /// implement data contact serialization
        /// </summary>
        /// <param name="info">serialization info</param>
        /// <param name="context">serialization context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Orientation is not written, and gridfields is saved as an empty list. A loaded
            // column therefore has no fields.
            info.AddValue("index", this.Index);
            info.AddValue("borderLines", this.BorderLines);
            info.AddValue("fieldBorders", this.FieldBorders);
            info.AddValue("borders", this.Borders);
            info.AddValue("width", this.width);
            info.AddValue("gridfields", new BaseList<BaseGridField>());
        }

        /// <summary>
        /// makes deep copy of field
        /// </summary>
        /// <returns>new object</returns>
        public override object Clone()
        {
            return new GridColumnBase(this);
        }

        #region internal_operation

        /// <summary>
        /// calculate the border lines for the fields
        /// </summary>
        public override void CalculateFieldBorders()
        {
            // Borders are rebuilt from scratch every time, so repeated calls do not pile up lines.
            this.FieldBorders.Clear();

            // this is a cute vertical grid, so just loop over all the grid
            // fields in the array
            for (int i = 0; i < this.GridFields.Count; i++)
            {
                // first check if the field is a GridField, because maybe
                // the field was converted to normal field, and not to
                // one with a visuobject                 
                var field = this.GridFields[i] as GridField;

                // ok, we have a good field
                if (field != null && field.State == FieldState.Valid)
                {
                    // a list for the poly lines
                    var lineList = new Line2List();

                    // copy of the main surface of the field
                    var poly = new Poly2Ex(field.MainSurface);

                    // do nothing if the number of points of the contour is smaller than 3
                    if (poly[0].Points.Count >= 3)
                    {
                        // The copied contour takes the winding of the field polygon. The edge loop
                        // below still reads the original MainSurface points.
                        poly[0].Winding = field.FieldPoly.Winding;

                        // loop over the number of points in the contour
                        for (int j = 0; j < field.MainSurface[0].Points.Count; j++)
                        {
                            // from a point to the next
                            // or from the last point to the first
                            var line = new Line2(field.MainSurface[0].Points[j], field.MainSurface[0].Points[j == field.MainSurface[0].Points.Count - 1 ? 0 : j + 1]);

                            // vertical grid, so make sure that only vertical lines are added
                            if (Math.Abs(line.p1.x - line.p2.x) < 0.00001)
                            {
                                // y of point one should be smaller or the same
                                if (line.p1.y - line.p2.y > 0.00001)
                                {
                                    // Each vertical edge is stored pointing upward, with p1 below
                                    // p2, so it can be matched against the poly lines.
                                    line.SwapPoints();
                                }

                                // add line, and we're done
                                lineList.Add(line);
                            }
                        }

                        // get the right + left border points of the field
                        var p1 = new Vector3(field.Center.x + (field.Width / 2d), field.Center.y - (field.Height / 2d), field.Center.z);
                        // The outer right edge spans the full gross height of the field, from
                        // center.y - Height/2 to center.y + Height/2.
                        var p2 = new Vector3(field.Center.x + (field.Width / 2d), field.Center.y + (field.Height / 2d), field.Center.z);

                        // make a beautiful line from this, and remember it
                        var rightLine = new Line3(p1, p2);

                        p1 = new Vector3(field.Center.x - (field.Width / 2d), field.Center.y - (field.Height / 2d), field.Center.z);
                        p2 = new Vector3(field.Center.x - (field.Width / 2d), field.Center.y + (field.Height / 2d), field.Center.z);

                        var leftLine = new Line3(p1, p2);

                        // go through the remaining lines (inside contour) of the field
                        for (int j = 0; j < lineList.Count; j++)
                        {
                            var line = lineList[j];

                            // compare to the original lines (from main surface, see upper line in this method)
                            for (int k = 0; k < field.PolyLines.Count; k++)
                            {
                                var check = field.PolyLines[k];

                                // if the field relevant bordeline are the same
                                //  --->the field surrounds a opening
                                if (line.NearEqual(check) || (check.Contains(line.p1) && check.Contains(line.p2)))
                                {
                                    // generate a line which lay directly on top at the right boarder
                                    var rightTest = new Line2(rightLine.p1.x - field.DistanceX[1], rightLine.p1.y + field.DistanceY[0], rightLine.p2.x - field.DistanceX[1], rightLine.p2.y - field.DistanceY[1]);
                                    // The test line is the right edge moved inward by DistanceX[1]
                                    // and shortened by the top and bottom distances. Any edge
                                    // lying on it is moved out to the outer right x, keeping its
                                    // own y range.
                                    if (line.NearEqual(rightTest) || rightTest.Contains(line.p1) && rightTest.Contains(line.p2))
                                    {
                                        // ok, our line is next to the right border
                                        // so add it to array list
                                        this.FieldBorders.Add(
                                            new Line3(new Vector3(rightLine.p1.x, line.p1.y, rightLine.p1.z), new Vector3(rightLine.p2.x, line.p2.y, rightLine.p2.z)));

                                        // ... and remove it, because we do not use them anymore
                                        lineList.RemoveAt(j--);
                                        // The index is decremented before the line is removed, so
                                        // the next outer pass reads the element that shifts into
                                        // this slot.
                                        break;
                                    }

                                    var leftTest = new Line2(leftLine.p1.x + field.DistanceX[0], leftLine.p1.y + field.DistanceY[0], leftLine.p2.x + field.DistanceX[0], leftLine.p2.y - field.DistanceY[1]);
                                    // The left test uses only NearEqual, unlike the right test, so
                                    // a partial overlap does not count here.
                                    if (line.NearEqual(leftTest))
                                    {
                                        // ook, we have a left border, so add it and proceed
                                        if (this.Index == 0)
                                        {
                                            // Only the first column adds its outer left edge.
                                            // Every other column's left side matches the right
                                            // border of its neighbour.
                                            this.FieldBorders.Add(leftLine);
                                        }

                                        lineList.RemoveAt(j--);
                                        break;
                                    }
                                }

                                // in the last run, so a hole was surrounded by the line or
                                // what else
                                if (k == field.PolyLines.Count - 1)
                                {
                                    // add it here for later processing
                                    this.FieldBorders.Add(new Line3(line.p1.x, line.p1.y, field.Center.z, line.p2.x, line.p2.y, field.Center.z));
                                }
                            }
                        }
                    }
                }
            }

            // The collected pieces are merged into continuous lines, and the result replaces the
            // list instead of being written into it.
            this.FieldBorders = Line3List.MergeLines(this.FieldBorders, true, false);
        }

        public override bool Equals(object obj)
        {
            GridColumnBase other = obj as GridColumnBase;
            return other != null ? this.Equals(other) : base.Equals(obj);
        }

        #endregion
    }
}
