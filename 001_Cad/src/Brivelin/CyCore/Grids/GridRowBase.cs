/*
 * A grid row that stores its own height and derives its width and border lines from its grid
 * fields. Copying and cloning go through a chain of calls. The copy constructor calls
 * CopyValuesTo, which calls CopyValuesFrom on the destination, which calls CloneImpl on the
 * source, so the height is written in one place. Serialization writes and reads the height under
 * the key "height". CalculateFieldBorders rebuilds FieldBorders from the valid fields' outlines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;

namespace Brivelin.CyCore.Grids
{
    
    [Serializable]
    [ClassVersion(1)]
    public class GridRowBase : GridArrayBase
    {
        
        /// <summary>
        /// Only the height takes part in this comparison; the base class state is not compared.
        /// </summary>
        protected bool Equals(GridRowBase other)
        {
            return this._height.Equals(other._height);
        }

        /// <summary>
        /// The hash is taken from the height alone, the same value the typed Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return this._height.GetHashCode();
        }

        #region Constants

        private const int MyVersion = 1;
        
        #endregion

        #region Member Variables

        private double _height;

        #endregion

        #region Constructors

        public GridRowBase(GridOrientation orientation, BConstructionalElement parent, int rowIndex,
            double height)
            : base(orientation, parent, rowIndex)
        {
            this._height = height;
        }

        /// <summary>
        /// The base copies the inherited state, and the copy chain then sets the height.
        /// </summary>
        public GridRowBase(GridRowBase source)
            : base(source)
        {
            source.CopyValuesTo(this);
        }

        /// <summary>
        /// The key read here must match the one GetObjectData writes.
        /// </summary>
        protected GridRowBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // reading back version 1
            this._height = info.GetDouble("height");
        }

        public GridRowBase()
        {
        }

        #endregion

        #region Properties

        public override double Height
        {
            get { return this._height; }
            set { this._height = value; }
        }

        /// <summary>
        /// Width is the sum of the field widths, so an empty row has width 0; assigned values are
        /// ignored.
        /// </summary>
        public override double Width
        {
            get { return this.GridFields.Sum(e => e.Width); }
            set { }
        }

        public bool HasFields
        {
            get { return this.GridFields.Any(e => e.State == FieldState.Valid); }
        }

        /// <summary>
        /// Only fields in the Valid state count: if no field is Valid or the row is empty, the
        /// result is -1.
        /// </summary>
        public int FirstFieldIndex
        {
            get
            {
                for (int i = 0; i < this.GridFields.Count; i++)
                {
                    if (this.GridFields[i].State == FieldState.Valid)
                        return i;
                }

                return -1;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This throws on null and does nothing when the destination is this row. Otherwise it
        /// hands off to the destination's CopyValuesFrom, so an override there is honoured.
        /// </summary>
        public virtual void CopyValuesTo(GridRowBase destination)
        {
            if (destination == null)
                throw new BaseArgumentNullException("destination");
            if (ReferenceEquals(destination, this))
                return;

            destination.CopyValuesFrom(this);
        }

        public virtual void CopyValuesFrom(GridRowBase source)
        {
            if (source == null)
                throw new BaseArgumentNullException("source");
            if (ReferenceEquals(source, this))
                return;

            source.CloneImpl(this);
        }

        /// <summary>
        /// This writes this row's height into the target. It is the last step of the copy chain.
        /// </summary>
        private void CloneImpl(GridRowBase cloned)
        {
            //copy variables
            cloned._height = this._height;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // write all values of member variables
            info.AddValue("height", this._height);
        }

        public override object Clone()
        {
            return new GridRowBase(this);
        }

        /// <summary>
        /// Each valid field's first main surface gives up its horizontal edges, which are compared
        /// with the field's bounding rectangle. The results are then merged into FieldBorders.
        /// </summary>
        public override void CalculateFieldBorders()
        {
            this.FieldBorders.Clear();

            for (int j = 0; j < GridFields.Count; j++)
            {
                GridField field = GridFields[j] as GridField;
                if (field != null && field.State == FieldState.Valid)
                {
                    Line2List topLines = new Line2List();
                    Poly2 poly = new Poly2(field.MainSurface[0]);

                    // A polygon with fewer than three points has no area, so the field is skipped.
                    if (poly.Points.Count < 3)
                        continue;
                    // get all horizontal lines

                    poly.Winding = field.FieldPoly.Winding;

                    for (int i = 0; i < poly.Points.Count; i++)
                    {
                        Line2 line = new Line2(poly.Points[i],
                            poly.Points[i == poly.Points.Count - 1 ? 0 : (i + 1)]);
                        // An edge counts as horizontal when its end y values differ by less than
                        // 1e-05. Each such edge is turned to run left to right, so (5,2)-(1,2)
                        // becomes (1,2)-(5,2) and can be compared with the rectangle lines.
                        if (Math.Abs(line.p1.y - line.p2.y) < 1e-05)
                        {
                            if ((line.p1.x - line.p2.x) > 1e-05)
                                line.SwapPoints();
                            topLines.Add(line);
                        }
                    }

                    Line3 top;
                    Line3 bottom;
                    Vector3 start;
                    Vector3 end;

                    // These are the top and bottom edges of the field's bounding rectangle, at the
                    // field centre's z. For example, centre (10,5), width 4 and height 2 give a
                    // top from (8,6) to (12,6).
                    start = new Vector3(field.Center.x - (field.Width / 2), field.Center.y + (field.Height / 2),
                        field.Center.z);
                    end = new Vector3(field.Center.x + (field.Width / 2), field.Center.y +
                                                                          (field.Height / 2),
                        field.Center.z);

                    top = new Line3(start, end);

                    start = new Vector3(field.Center.x - (field.Width / 2), field.Center.y - (field.Height / 2)
                        , field.Center.z);
                    end = new Vector3(field.Center.x + (field.Width / 2), field.Center.y -
                                                                          (field.Height / 2),
                        field.Center.z);

                    bottom = new Line3(start, end);

                    // verify for existance of inner horizontal lines, which can be at the top
                    for (int i = 0; i < topLines.Count; i++)
                    {
                        Line2 line = topLines[i];

                        for (int k = 0; k < field.PolyLines.Count; k++)
                        {
                            Line2 line2 = field.PolyLines[k];
                            // check to see if lines are near
                            if (line.NearEqual(line2))
                            {
                                // The top edge is moved in by DistanceX[0] on the left and
                                // DistanceX[1] on the right, and down by DistanceY[1]. With
                                // DistanceX = {0.5, 0.5} and DistanceY[1] = 0.2, the edge above
                                // becomes (8.5,5.8)-(11.5,5.8). A match adds the full-width top
                                // line instead of the inset edge.
                                if (line.NearEqual(
                                    new Line2(top.p1.x + field.DistanceX[0], top.p1.y - field.DistanceY[1],
                                        top.p2.x - field.DistanceX[1],
                                        top.p2.y - field.DistanceY[1])))
                                {
                                    this.FieldBorders.Add(top);
                                    topLines.Remove(line);
                                    // Removing the line moves the next one into slot i, so i is
                                    // stepped back to visit it.
                                    i--;
                                    break;
                                }
                                else if (line.NearEqual(
                                             new Line2(bottom.p1.x + field.DistanceX[0],
                                                 bottom.p1.y + field.DistanceY[0],
                                                 bottom.p2.x - field.DistanceX[1],
                                                 bottom.p2.y + field.DistanceY[0])))
                                {
                                    // A bottom match adds the bottom line only for the row with
                                    // Index 0. For other rows the edge is dropped without adding
                                    // anything.
                                    if (this.Index == 0)
                                        this.FieldBorders.Add(bottom);
                                    topLines.Remove(line);
                                    i--;
                                    break;
                                }
                            }

                            // If the inner loop reaches the last poly line without a top or bottom
                            // match, the edge itself is added at the centre's z. If PolyLines is
                            // empty, nothing is added.
                            if (k == field.PolyLines.Count - 1)
                            {
                                this.FieldBorders.Add(new Line3(line.p1.x, line.p1.y, field.Center.z, line.p2.x,
                                    line.p2.y, field.Center.z));
                            }
                        }
                    }
                }
            }

            // Collinear pieces collected from all fields are combined into the final border list.
            this.FieldBorders = Line3List.MergeLines(this.FieldBorders, false, false);
        }

        /// <summary>
        /// Equality here defers to the base class implementation.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        #endregion
    }
}
