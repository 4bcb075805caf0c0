/*
 * Models one horizontal row of grid cells. The row stores its own height and derives its width
 * from the sum of its fields' widths. It carries the height through copy, clone and serialization
 * alongside the state handled by GridArrayBase. CalculateFieldBorders rebuilds the inherited
 * FieldBorders list from the horizontal edges of each valid GridField. An edge that matches the
 * field's inset top or bottom border is replaced by the full border, and all collected lines are
 * merged at the end. A bottom border is emitted only by the row whose Index is 0.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Collections;
using Cad.MiveTro;


namespace Cad.CyCore.Grids {

    /// <summary>
    /// Represents a horizontal array of cells. It is usually an element of a
    /// GridColumnBase that serves as the container.
    /// </summary>
    [Serializable]
    [ClassVersion(1)]
    public class GridRowBase : GridArrayBase  // Versioning.
    {
        #region  Fields

        /// <summary>
        /// The only instance state this class adds, so it is the only value CopyTo, serialization
        /// and the hash code carry from this level.
        /// </summary>
        private double height;

        private const int ClassVersionNumber = 1;

        #endregion

        #region Equatable methods

        protected bool Equals(GridRowBase other)
        {
            return height.Equals(other.height);
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return height.GetHashCode();
        }

        #endregion

        #region  Constructors

        /// <summary>
        /// Height is stored as given with no range check; width is never stored because it is
        /// always recomputed from GridFields.
        /// </summary>
        public GridRowBase(GridOrientation orientation, BConstructionalElement parent,
            int rowIndex, double height) : base(orientation, parent, rowIndex)
        {
            this.height = height;
        }

        /// <summary>
        /// The base copy constructor copies the inherited state, then CopyTo copies height, the
        /// private field the base cannot reach.
        /// </summary>
        public GridRowBase(GridRowBase source) : base(source)
        {
            source.CopyTo(this);
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        protected GridRowBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Versioning: It is not necessary to read serialized version here.
            this.height = info.GetDouble("height");
        }

        public GridRowBase()
        {
        }

        #endregion

        #region Properties

        public override double Height
        {
            get { return height; }
            set { height = value; }
        }

        public override double Width
        {
            // Recomputed on every read by summing each field's Width, whatever its state, and
            // assigning Width has no effect; fields 1.5, 2 and 0.5 wide give 4.
            get { return GridFields.Sum(gr => gr.Width); }
            set { }
        }

        /// <summary>
        /// Clarifies if the Row contains Fields
        /// </summary>
        public bool HasFields
        {
            // False for an empty row and for a row whose fields are all in states other than
            // Valid.
            get { return GridFields.Any(gr => gr.State == FieldState.Valid); }
        }

        /// <summary>
        /// Returns the index of the first Valid field, or -1 when there is none; states [other,
        /// Valid, Valid] give 1.
        /// </summary>
        public int FirstFieldIndex
        {
            get
            {
                for (var i = 0; i < this.GridFields.Count; i++)
                {
                    if (this.GridFields[i].State == FieldState.Valid)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }


        #endregion

        /// <summary>
        /// A null destination throws and copying onto itself is a no-op; otherwise the call goes
        /// through the destination's CopyValuesFrom, so an override there decides what is copied,
        /// and here that is only height.
        /// </summary>
        public virtual void CopyValuesTo(GridRowBase destination)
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

        public virtual void CopyValuesFrom(GridRowBase source)
        {
            if (source == null)
            {
                throw new BaseArgumentNullException("source");
            }
            if (source == this)
            {
                return;
            }
            source.CopyTo(this);
        }

        /// <summary>
        /// Copies only this class's own field; the inherited state is left to the base class.
        /// </summary>
        private void CopyTo(GridRowBase destination)
        {
            destination.height = this.height;
        }


        #region ISerializable Interface

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see StreamingContext) for this serialization.</param>
        /// <exception cref="ArgumentNullException">ArgumentNullException</exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key "height" must match the one read by the deserialization constructor, or
            // restored rows fail to read their height.
            base.GetObjectData(info, context);
            // Versioning: The serialization version is written in the base class.
            info.AddValue("height", this.height);
        }

        #endregion

        #region ICloneable Interface

        public override object Clone()
        {
            // Always builds a GridRowBase through the copy constructor, so a derived row that does
            // not override Clone is cloned as this base type.
            return new GridRowBase(this);
        }

        #endregion

        #region Methods

        #region Zeichnen - virtuelle Methoden

        /// <summary>
        /// Clears FieldBorders and rebuilds it field by field. A field contributes nothing if it is
        /// not a GridField, is not Valid, or its first main-surface polygon has fewer than three
        /// points.
        /// </summary>
        public override void CalculateFieldBorders()
        {

            FieldBorders.Clear();
            for (var fieldIndex = 0; fieldIndex < GridFields.Count; fieldIndex++)
            {
                var gf = GridFields[fieldIndex] as GridField;
                if (gf == null || gf.State != FieldState.Valid)
                {
                    continue;
                }
                var lines = new Line2List();
                var polyObjView = new Poly2(gf.MainSurface[0]);
                if (polyObjView.Points.Count < 3)
                {
                    continue;
                }
                polyObjView.Winding = gf.FieldPoly.Winding;

                // get all horizontal lines
                for (var i = 0; i < polyObjView.Points.Count; i++)
                {
                    // The last point wraps to index 0 so the closing edge is tested too; an edge
                    // counts as horizontal when its end points differ in y by less than 1e-05.
                    var last = polyObjView.Points[i == polyObjView.Points.Count - 1 ? 0 : i + 1];
                    var line = new Line2(polyObjView.Points[i], last);
                    if (Math.Abs(line.p1.y - line.p2.y) < 1e-05)
                    {
                        // Edges are turned to run from smaller to larger x so NearEqual compares
                        // them with border lines built in that same direction.
                        if (line.p1.x - line.p2.x > 1e-05) line.SwapPoints(); // check direction
                        lines.Add(line);
                    }
                }
                // Top border of the field box at Center.y + Height/2, spanning Center.x ± Width/2;
                // centre (10,5), width 4 and height 2 give (8,6)-(12,6).
                Vector3 p1 = new Vector3(gf.Center.x - gf.Width / 2, gf.Center.y + gf.Height / 2, gf.Center.z);
                Vector3 p2 = new Vector3(gf.Center.x + gf.Width / 2, gf.Center.y + gf.Height / 2, gf.Center.z);
                Line3 border = new Line3(p1, p2);

                // Bottom border at Center.y - Height/2; the same example gives (8,4)-(12,4).
                Vector3 p3 = new Vector3(gf.Center.x - gf.Width / 2, gf.Center.y - gf.Height / 2, gf.Center.z);
                p2 = new Vector3(gf.Center.x + gf.Width / 2, gf.Center.y - gf.Height / 2, gf.Center.z);
                Line3 borderBottom = new Line3(p3, p2);

                for (var i = 0; i < lines.Count; i++)
                {
                    var l = lines[i];
                    for (var j = 0; j < gf.PolyLines.Count; j++)
                    {
                        var polyl = gf.PolyLines[j];
                        // Only edges that coincide with one of the field's PolyLines are tested
                        // against the inset borders.
                        if (l.NearEqual(polyl))
                        {
                            // The top border is pulled in by DistanceX[0] on the left and
                            // DistanceX[1] on the right, and lowered by DistanceY[1]. With X
                            // distances 0.5 and 0.5 and DistanceY[1] of 0.3, the example edge must
                            // be (8.5,5.7)-(11.5,5.7). A match adds the full, uninset border
                            // instead of the edge.
                            if (l.NearEqual(new Line2(border.p1.x + gf.DistanceX[0], border.p1.y - gf.DistanceY[1], border.p2.x - gf.DistanceX[1], border.p2.y - gf.DistanceY[1])))
                            {
                                FieldBorders.Add(border);
                                lines.Remove(l);
                                // Removing the edge shifts the next one into slot i, so i is
                                // decremented before the break and the outer loop revisits that
                                // slot.
                                i--;
                                break;
                            }
                            else if (l.NearEqual(new Line2(borderBottom.p1.x + gf.DistanceX[0],
                                borderBottom.p1.y + gf.DistanceY[0], borderBottom.p2.x - gf.DistanceX[1], borderBottom.p2.y + gf.DistanceY[0])))
                            {
                                // The bottom border is raised by DistanceY[0] and is added only
                                // for the row at Index 0. The matching edge is removed in every
                                // row, so it never appears as a plain edge.
                                if (Index == 0) FieldBorders.Add(borderBottom);
                                lines.Remove(l);
                                i--;
                                break;
                            }
                        }

                        // Reached only when the last PolyLine pass did not break, and then the
                        // horizontal edge itself is kept, placed at the field's z.
                        if (j == gf.PolyLines.Count - 1)
                        {
                            FieldBorders.Add(
                                new Line3(l.p1.x, l.p1.y, gf.Center.z, l.p2.x, l.p2.y, gf.Center.z));
                        }
                    }
                }
            }
            // Replaces the list with the merged result of all segments collected from every field.
            FieldBorders = Line3List.MergeLines(FieldBorders, false, false);

        }
        #endregion



        #endregion

    }
}
