using System;
using System.Linq;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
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
    public class GridColumnBase :  GridArrayBase
    {

        #region AttributeVariables

        private const int versionId = 1;

        /// <summary>
        ///   Gets or sets the width of the column.
        /// </summary>
        private double width;

        #endregion AttributeVariables

        protected bool Equals(GridColumnBase other)
        {
            // Also reached from Equals(object) when the argument is a GridColumnBase.
            return base.Equals(other) && width.Equals(other.width);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the base hash with the width; width must be left alone while the column
                // is used as a key.
                return (base.GetHashCode() * 397) ^ width.GetHashCode();
            }
        }

        /// <summary>
        ///   Constructor
        /// </summary>
        /// <param name="orientation">Orientation of the array (row-, column-major)</param>
        /// <param name = "parent">The parent element</param>
        /// <param name = "columnIndex">The column Index</param>
        /// <param name = "width">The width of the column</param>
        public GridColumnBase(GridOrientation orientation, BConstructionalElement parent, int columnIndex, double width) : base(orientation, parent, columnIndex)
        {
            this.width = width;
        }

        /// <summary>
        ///   Copy constructor to avoid aliasing.
        /// </summary>
        /// <param name="source">the object to copy data from</param>
        public GridColumnBase(GridColumnBase source) : base(source)
        {
            // The base constructor has already copied the shared data; this step adds only the
            // width.
            source.CopyValuesInto(this);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnBase"/> class.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object containing the information required 
        /// to serialize the object.</param>
        /// <param name="context">The streaming context.</param>
        protected GridColumnBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Deserialization reads the width after the base data.
            width = info.GetDouble("width");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnBase"/> class.
        /// </summary>
        public GridColumnBase()
        {
        }

        #region AttributeProperties

        /// <summary>
        ///   Gets the height of the column.
        /// </summary>
        /// <value>The height of the column.</value>
        public override double Height
        {
            // Height is the sum of the plain heights of the fields; an empty column gives 0. The
            // setter ignores its value.
            get { return gridFields.Sum(@field => @field.Height); }
            set { }
        }

        /// <summary>
        ///   Gets the width of the column.
        /// </summary>
        /// <value>The width of the column.</value>
        public override double Width
        {
            get { return width; }
            set  {
                width = value;
            }
        }

        #endregion AttributeProperties

        /// <summary>
        ///   Copies this GridColumn's values to <paramref name = "destination" />.
        /// </summary>
        /// <param name = "destination">destination to copy from</param>
        /// <exception cref="BaseArgumentNullException"><paramref name="destination"/> may not be null.</exception>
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
        ///   Copies the values from an other object of this type to this object
        /// </summary>
        /// <param name = "source">The object to copy properties from</param>
        /// <exception cref="BaseArgumentNullException"><paramref name="source"/> may not be null.</exception>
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

            source.CopyValuesInto(this);
        }

        /// <summary>
        ///   Copies the values of this column into <paramref name="destination"/>.
        /// </summary>
        /// <param name="destination">The column to copy values into</param>
        private void CopyValuesInto(GridColumnBase destination)
        {
            // Only the width is copied here; the base part is copied by the base copy methods.
            destination.width = width;
        }

        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Orientation is not written here, unlike in the base class.
            info.AddValue("index", Index);
            info.AddValue("borderLines", BorderLines);
            info.AddValue("fieldBorders", FieldBorders);
            info.AddValue("borders", Borders);
            info.AddValue("width", width);
            // An empty list is written instead of the real fields, so a deserialized column has no
            // fields.
            info.AddValue("gridfields", new BaseList<BaseGridField>());
        }

        /// <summary>
        ///   Clone this grid column
        /// </summary>
        /// <returns>The cloned grid column</returns>
        public override object Clone()
        {
            return new GridColumnBase(this);
        }

        /// <summary>
        /// Calculates the bounding lines of all fields in this array.
        /// </summary>
        public override void CalculateFieldBorders()
        {
            // Borders are rebuilt from scratch each time, then merged at the end.
            FieldBorders.Clear();
            for (int i = 0; i < GridFields.Count; i++)
            {
                GridField field = GridFields[i] as GridField;
                // Only valid GridField instances add borders; changed and invisible fields and
                // other field types are skipped.
                if (field != null && field.State == FieldState.Valid)
                {
                    // Get all possible border lines
                    Line2List borderCandidate = new Line2List();
                    Poly2Ex poly = new Poly2Ex(field.MainSurface);
                    // A main surface with fewer than three points has no area and gives no border.
                    if (poly[0].Points.Count < 3)
                    {
                        continue;
                    }
                    poly[0].Winding = field.FieldPoly.Winding;

                    // Each edge, including the closing edge from the last point back to the first,
                    // is tested for being vertical.
                    for (int j = 0; j < field.MainSurface[0].Points.Count; j++)
                    {
                        Line2 borderLine = new Line2(field.MainSurface[0].Points[j],
                                                    field.MainSurface[0].Points[j == field.MainSurface[0].Points.Count - 1 ? 0 : j + 1]);
                        // Prove for perpendicular line
                        if (Math.Abs(borderLine.p1.x - borderLine.p2.x) < 1e-05)
                        {
                            // swap line
                            if (borderLine.p1.y - borderLine.p2.y > 1e-05)
                            {
                                // Vertical edges are turned to run upward so that later NearEqual
                                // tests work on lines with the same direction.
                                borderLine.SwapPoints();
                            }
                            borderCandidate.Add(borderLine);
                        }
                    }
                    // shrink Field
                    var max = new Vector3(field.Center.x + (field.Width / 2), field.Center.y - (field.Height / 2), field.Center.z);
                    // Despite the names, max and min are the lower and upper ends of the right
                    // edge of the unshrunk field.
                    var min = new Vector3(field.Center.x + (field.Width / 2), field.Center.y + (field.Height / 2), field.Center.z);
                    var maxLine = new Line3(max, min);

                    // minPoint1 and minPoint2 are the lower and upper ends of the left edge.
                    var minPoint1 = new Vector3(field.Center.x - (field.Width / 2), field.Center.y - (field.Height / 2), field.Center.z);
                    var minPoint2 = new Vector3(field.Center.x - (field.Width / 2), field.Center.y + (field.Height / 2), field.Center.z);
                    var minLine = new Line3(minPoint1, minPoint2);

                    // analyze lines in field
                    for (int j = 0; j < borderCandidate.Count; j++)
                    {
                        Line2 currentLine = borderCandidate[j];
                        for (int a = 0; a < field.PolyLines.Count; a++)
                        {
                            var polyLine = field.PolyLines[a];

                            if (currentLine.NearEqual(polyLine) || (polyLine.Contains(currentLine.p1) && polyLine.Contains(currentLine.p2)))
                            {
                                // This is the right edge moved in by DistanceX[1] and shortened by
                                // the vertical distances. Example: right x 10, DistanceX[1] 0.5
                                // gives x 9.5.
                                var currentMaxLine = new Line2(maxLine.p1.x - field.DistanceX[1], maxLine.p1.y + field.DistanceY[0],
                                                                maxLine.p2.x - field.DistanceX[1], maxLine.p2.y - field.DistanceY[1]);
                                if (currentLine.NearEqual(currentMaxLine) || (currentMaxLine.Contains(currentLine.p1) && currentMaxLine.Contains(currentLine.p2)))
                                {
                                    // A match on the inset right edge is moved out to the full
                                    // right border of the field, keeping the candidate's y range.
                                    FieldBorders.Add(new Line3(new Vector3(maxLine.p1.x, currentLine.p1.y, maxLine.p1.z), new Vector3(maxLine.p2.x, currentLine.p2.y, maxLine.p2.z)));
                                    // The candidate is removed and j is stepped back, so the next
                                    // candidate takes its index and is not skipped.
                                    borderCandidate.RemoveAt(j--);
                                    break;
                                }
                                var currentMinLine = new Line2(minLine.p1.x + field.DistanceX[0], minLine.p1.y + field.DistanceY[0],
                                                                minLine.p2.x + field.DistanceX[0], minLine.p2.y - field.DistanceY[1]);
                                if (currentLine.NearEqual(currentMinLine))
                                {
                                    // Only the first column adds the left border of the field, so
                                    // borders shared between neighbouring columns are not added
                                    // twice.
                                    if (Index == 0)
                                    {
                                        FieldBorders.Add(minLine);
                                    }
                                    borderCandidate.RemoveAt(j--);
                                    break;
                                }
                            }

                            // Runs on the last pass through the polygon lines. The match branches
                            // break out first, so only a candidate with no match gets here.
                            if (a == field.PolyLines.Count - 1)
                            {
                                // Create closing line
                                FieldBorders.Add(new Line3(currentLine.p1.x, currentLine.p1.y, field.Center.z, currentLine.p2.x, currentLine.p2.y, field.Center.z));
                            }
                        }

                    }

                }
            }
            // Touching and overlapping segments are joined into longer lines.
            FieldBorders = Line3List.MergeLines(FieldBorders, true, false);
        }

        public override bool Equals(object obj)
        {
            GridColumnBase other = obj as GridColumnBase;
            return other != null ? Equals(other) : base.Equals(obj);
        }
    }
}
