using System;
using System.Drawing;
using System.Linq;

using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CySolid;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyVisu.Public;

namespace Brivelin.CyCore.Grids
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Grid field with surfaces, distances, alignment and texture
    /// </summary>
    [Serializable]
    [ClassVersion(1)]
    public class GridField : BaseGridField, ICopyable<GridField>
    {
        /// <summary>
        /// surface poly of the gridField
        /// contains a poly with contours
        /// </summary>
        private Poly2ExList surfaces = new Poly2ExList();

        /// <summary>
        /// surface poly of the gridField
        /// </summary>
        private Line2List polyLines = new Line2List();

        /// <summary>
        /// surface poly of the gridField
        /// </summary>
        private Poly2 fieldPoly = new Poly2();

        /// <summary>
        /// alignment in x direction
        /// </summary>
        private GridAlignment alignmendX;

        /// <summary>
        /// alignment in y direction
        /// </summary>
        private GridAlignment alignmendY;

        /// <summary>
        /// visu object
        /// </summary>
        private ISceneNode visuObject;
        /// <summary>
        /// map for the gridfield
        /// </summary>
        private Bitmap fieldTexture;

        /// <summary>
        /// width of the gridField boarder in x
        /// </summary>
        private double[] distanceX;

        /// <summary>
        /// height of the gridField boarder in y
        /// </summary>
        private double[] distanceY;

        /// <summary>
        /// represents the state, if the field should ignore holes or openings
        /// </summary>
        private bool ignoreOpenings;
        /// <summary>
        /// This value is saved under both materialId and visuMaterialGuid, but only materialId is
        /// read back.
        /// </summary>
        private int materialId;
        private const int serializationVersion = 1;


        /// <summary>
        /// Initializes a new instance of the <see cref="GridField"/> class.
        /// </summary>
        /// <param name="width">width of the field</param>
        /// <param name="height">height of the field</param>
        /// <param name="fieldCenter">fieldCenter of the height</param>
        /// <param name="distanceX">x distance to the neighbours (left and right)</param>
        /// <param name="distanceY">y distance to the neighbours (top and bottom)</param>
        /// <param name="indexX">index of the field in x direction</param>
        /// <param name="indexY">index of the field in y direction</param>
        public GridField(
            double width,
            double height,
            Vector3 fieldCenter,
            double[] distanceX,
            double[] distanceY,
            int indexX,
            int indexY)
            : base(width, height, fieldCenter, indexX, indexY)
        {
            this.distanceX = distanceX;
            this.distanceY = distanceY;

            // for serialization
            this.surfaces = new Poly2ExList();
            // The property setters are used here, while other code sets the backing fields
            // directly.
            this.AlignmendX = GridAlignment.Center;
            this.AlignmendY = GridAlignment.Center;
            // The poly is built last, because it reads the distances and the base size that were
            // set above.
            this.CreatePoly();
         }

        private void CreatePoly()
        {
            this.polyLines.Clear();
            this.fieldPoly.Points.Clear();

            // The inner rectangle is the field shrunk by its distances on each side. For example,
            // a center at (0,0) with width 10, height 6 and distances {1,2}/{0.5,0.5} gives x from
            // -4 to 3 and y from -2.5 to 2.5.
            this.fieldPoly.Points.Add(new Vector2(this.Center.x - (this.Width / 2) + this.DistanceX[0], this.Center.y - (this.Height / 2) + this.DistanceY[0]));
            // Points[1] and later points reuse coordinates of the points already added, so the
            // order in which they are added matters.
            this.fieldPoly.Points.Add(new Vector2(this.Center.x + (this.Width / 2) - this.DistanceX[1], this.FieldPoly.Points[0].y));
            this.fieldPoly.Points.Add(new Vector2(this.FieldPoly.Points[1].x, this.Center.y + (this.Height / 2) - this.DistanceY[1]));
            this.fieldPoly.Points.Add(new Vector2(this.FieldPoly.Points[0].x, this.FieldPoly.Points[2].y));

            this.polyLines.Add(new Line2(this.FieldPoly.Points[0], this.FieldPoly.Points[1]));
            this.polyLines.Add(new Line2(this.FieldPoly.Points[1], this.FieldPoly.Points[2]));
            // The top and left edges run from lower to higher coordinates, so every poly line
            // points toward increasing x or y.
            this.polyLines.Add(new Line2(this.FieldPoly.Points[3], this.FieldPoly.Points[2]));
            this.polyLines.Add(new Line2(this.FieldPoly.Points[0], this.FieldPoly.Points[3]));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridField"/> class.
        /// </summary>
        /// <param name="a">serializtion info class</param>
        /// <param name="b">streaming context</param>
        protected GridField(SerializationInfo a, StreamingContext b)
            : base(a, b)
        {
            // Reading stops at the first missing entry, leaving the fields after it at their
            // defaults. distanceX or distanceY can stay null, and then CreatePoly below would
            // fail.
            try
            {
                this.distanceX = (double[])a.GetValue("distanceX", typeof(double[]));
                this.distanceY = (double[])a.GetValue("distanceY", typeof(double[]));
                this.surfaces = a.GetValue("surfaces", typeof(Poly2ExList)) as Poly2ExList;
                this.alignmendX = (GridAlignment)a.GetInt32("alignmendX");
                this.alignmendY = (GridAlignment)a.GetInt32("alignmendY");
                this.fieldTexture = a.GetValue("fieldTexture", typeof(Bitmap)) as Bitmap;
                this.materialId = a.GetInt32("materialId");
                this.ignoreOpenings = a.GetBoolean("ignoreOpenings");
            }
            catch
            {
            }

            // The poly and its lines are not saved, so they are always rebuilt from the loaded
            // size and distances.
            this.CreatePoly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridField"/> class.
        /// </summary>       
        /// <param name="source">source grid field</param>
        public GridField(GridField source):base(source)
        {
            // The base constructor has already copied the base values, so this copies only the
            // GridField members.
            source.CopyValuesTo(this);
        }

        #region properties

        /// <summary>
        /// Gets or sets the x distance to the neighbours (left and right)
        /// </summary>
        public double[] DistanceX
        {
            get
            {
                return this.distanceX; 
            }

            set
            {
                this.distanceX = value;
            }
        }

        /// <summary>
        /// Gets or sets the y distance to the neighbours (top and bottom)
        /// </summary>
        public double[] DistanceY
        {
            get
            {
                return this.distanceY;
            }

            set
            {
                this.distanceY = value; 
            }
        }

        /// <summary>
        /// surface of the field
        /// </summary>
        public Poly2ExList Surfaces
        {
            get { return this.surfaces; }
        }

        /// <summary>
        /// surface of the field
        /// </summary>
        public Poly2Ex MainSurface
        {
            get
            {
                if (this.surfaces.Count > 0)
                {
                    return this.surfaces[0];
                }
                else
                {
                    // Without any surface, a new empty polygon is returned each time. Changes made
                    // to it are lost.
                    return new Poly2Ex();
                }
            }
        }

        /// <summary>
        /// alignment in x direction
        /// </summary>
        public GridAlignment AlignmendX
        {
            get
            {
                return this.alignmendX;
            }

            set
            {
                this.alignmendX = value;
            }
        }

        /// <summary>
        /// alignment in y direction
        /// </summary>
        public GridAlignment AlignmendY
        {
            get
            {
                return this.alignmendY;
            }

            set
            {
                this.alignmendY = value;
            }
        }

        /// <summary>
        /// Gets or sets the grid fields texture.
        /// </summary>
        /// <value>The grid fields texture.</value>
        public virtual Bitmap FieldTexture
        {
            get
            {
                return this.fieldTexture;
            }

            set
            {
                // Setting a new texture disposes the old bitmap, so callers must not keep using
                // the old bitmap after replacing it.
                if (this.fieldTexture != null)
                {
                    this.fieldTexture.Dispose();
                }

                this.fieldTexture = value;
            }
        }

        /// <summary>
        /// Gets the border lines of the field polygon
        /// </summary>
        public Line2List PolyLines
        {
            get
            {
                return this.polyLines;
            }
        }

        public override Poly2 FieldPoly
        {
            get
            {
                return fieldPoly;
            }
        }

        public int MaterialId
        {
            get { return this.materialId; }
            set { this.materialId = value; }
        }

        public ISceneNode VisuObject
        {
            get { return this.visuObject; }
            set { this.visuObject = value; }
        }

        public bool IgnoreOpenings
        {
            get { return ignoreOpenings; }
            set { ignoreOpenings = value; }
        }

        #endregion

        /// <summary>
        /// Updates the field polygon
        /// </summary>
        /// <param name="newWidth">new width of the field</param>
        /// <param name="newHeight">new height of the field</param>
        /// <param name="newDistanceX">new x distances</param>
        /// <param name="newDistanceY">new y distance</param>
        public void UpdateFieldPoly(double newWidth, double newHeight, double[] newDistanceX, double[] newDistanceY)
        {
            // The distance arrays are stored by reference. Changing the caller's arrays later also
            // changes this field.
            this.distanceX = newDistanceX;
            this.distanceY = newDistanceY;

            this.Height = newHeight;
            this.Width = newWidth;

            // update field poly
            this.surfaces.Clear();
            // Surfaces are cleared but not rebuilt here. CreatePoly rebuilds the poly lines.
            this.CreatePoly();
        }

        /// <summary>
        /// implement data contact serialization
        /// </summary>
        /// <param name="info">serialization info</param>
        /// <param name="context">serialization context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("distanceX", this.distanceX);
            info.AddValue("distanceY", this.distanceY);
            info.AddValue("alignmendX", (int)this.alignmendX);
            info.AddValue("alignmendY", (int)this.alignmendY);
            info.AddValue("surfaces", this.surfaces);

            // The bitmap is serialized as an object graph along with the field.
            info.AddValue("fieldTexture", this.fieldTexture); //not very elegant
            info.AddValue("visuMaterialGuid", this.MaterialId);
            info.AddValue("materialId", this.materialId);
            info.AddValue("ignoreOpenings", this.ignoreOpenings);

        }

        /// <summary>
        /// Copies the fields values from this instance to
        /// destination
        /// </summary>
        /// <param name="destination">The destination instance</param>
        public virtual void CopyValuesTo(GridField destination)
        {
            if (destination == null)
            {
                throw new BaseArgumentNullException("destination");
            }

            if (destination == this)
            {
                return;
            }

            this.CopyValuesTo_internal(destination);
        }

        /// <summary>
        /// Copies the fields values from this instance to
        /// destination
        /// </summary>
        /// <param name="destination">The destination instance</param>
        private void CopyValuesTo_internal(GridField destination)
        {
            if (destination.surfaces == null)
            {
                destination.surfaces = new Poly2ExList(this.surfaces);
            }
            else
            {
                // When the destination already has a surface list, it is cleared and then refilled
                // by the loop below. When it is created from this.surfaces, the loop adds those
                // surfaces a second time.
                destination.surfaces.Clear();
            }

            foreach (var poly2Ex in this.surfaces)
            {
                destination.surfaces.Add(new Poly2Ex(poly2Ex));
            }

            // The distance arrays are shared, not copied, so both fields then see any change made
            // to them.
            destination.distanceX = this.distanceX;
            destination.DistanceY = this.distanceY;
            destination.alignmendX = this.alignmendX;
            destination.alignmendY = this.alignmendY;
  
            // The scene node is shared by reference, not cloned.
            destination.visuObject = this.visuObject;

            // When the source has no texture, the destination keeps its old texture.
            if (this.fieldTexture != null)
            {
                destination.fieldTexture = new Bitmap(this.fieldTexture);
            }

            // non MPA content
            destination.polyLines = this.polyLines.Copy();

            // The values are written into the destination's existing poly, so its reference stays
            // the same.
            this.fieldPoly.CopyValuesTo(destination.fieldPoly);
            destination.materialId = this.materialId;

            destination.ignoreOpenings = this.ignoreOpenings;
         }

        /// <summary>
        /// Copies the fields values from source to this instance
        /// </summary>
        /// <param name="source">source grid field</param>
        public virtual void CopyValuesFrom(GridField source)
        {
            if (source == null)
            {
                throw new BaseArgumentNullException("source");
            }

            if (source == this)
            {
                return;
            }

            source.CopyValuesTo(this);
        }

        /// <summary>
        /// makes deep copy of field
        /// </summary>
        /// <returns>new object</returns>
        public override object Clone()
        {
            return new GridField(this);
        }

        public override bool Equals(object obj)
        {
            // An object of another type or null is not equal. Base values such as size and
            // indices are not compared here.
            return obj is GridField && this.Equals((GridField) obj);
        }

        protected bool Equals(GridField other)
        {
            var surfacesEqual = alignmendX == other.alignmendX &&
                   alignmendY == other.alignmendY &&
                   Equals(fieldTexture, other.fieldTexture) &&
                   fieldPoly.NearEqual(other.fieldPoly) &&
                   materialId == other.materialId
                   && Math.Abs(distanceX[0] - other.distanceX[0]) < 0.00001 &&
                   Math.Abs(distanceX[1] - other.distanceX[1]) < 0.00001 &&
                   Math.Abs(distanceY[0] - other.distanceY[0]) < 0.00001 &&
                   Math.Abs(distanceY[1] - other.distanceY[1]) < 0.00001 &&
                   ignoreOpenings == other.ignoreOpenings &&
                surfaces.NearEqual(other.surfaces);

            if (!surfacesEqual)
            {
                return false;
            }

            // Only the number of poly lines is compared, not their coordinates.
            if (this.polyLines.Count != other.polyLines.Count)
            {
                return false;
            }

            return true;
        }

        protected virtual bool GeometryEquals(GridField otherField)
        {
            if (this.Surfaces.Count != otherField.Surfaces.Count)
            {
                return false;
            }

            // The contour count is checked only when there is more than one surface.
            if (this.Surfaces.Count > 1 && this.Surfaces[0].ContourCount != otherField.Surfaces[0].ContourCount)
            {
                return false;
            }


            if (this.Surfaces.Count == 0)
            {
                return true;
            }

            Poly2ExList a = new Poly2ExList();

            foreach (var s in this.Surfaces)
            {
                a.Add(new Poly2Ex(s));
            }

            // center both fields at {0,0}
            a.Translate(-(a[0].GetBBox().GetCenter()));

            Poly2ExList b = new Poly2ExList();

            foreach (var s in otherField.Surfaces)
            {
                b.Add(new Poly2Ex(s));
            }

            // center both fields at {0,0}
            b.Translate(-(b[0].GetBBox().GetCenter()));
            if (!b.NearEqual(a))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Only values that Equals compares exactly are hashed, so equal fields hash alike.
                var hashCode = (int) alignmendX;
                hashCode = (hashCode * 397) ^ (int) alignmendY;
                hashCode = (hashCode * 397) ^ (fieldTexture != null ? fieldTexture.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (polyLines != null ? polyLines.Count : 0);
                hashCode = (hashCode * 397) ^ ignoreOpenings.GetHashCode();
                hashCode = (hashCode * 397) ^ materialId;
                return hashCode;
            }
        }

        public Solid GetSolid(Vector3 sweepVector)
        {
            var resultSolid = new Solid();

            foreach (var poly2Ex in surfaces)
            {
                var solid = new Solid();
                var poly = new Poly3(poly2Ex.Contours[0]);

                if (poly.IsValid)
                {
                    // A negative z sweep uses Positive winding, and any other direction uses
                    // NonZero winding.
                    if (sweepVector.z < 0)
                    {
                        poly.Winding = Util.WindingRule.Positive;
                    }
                    else
                    {
                        poly.Winding = Util.WindingRule.WindingNonZero;
                    }

                    // Coordinates are rounded to 4 decimal places before sweeping. For example,
                    // 1.234567 becomes 1.2346.
                    double precision = 4;
                    foreach (var p3 in poly.Points)
                    {
                        p3.x = Util.Round(p3.x, (int) precision);
                        p3.y = Util.Round(p3.y, (int) precision);
                        p3.z = Util.Round(p3.z, (int) precision);
                    }

                    // Integrity checks are turned off only for the outer solid, not for the inner
                    // contour solids.
                    solid.IgnoreIntegrity = true;
                    solid.Sweep(poly, sweepVector, 0, 0, 0);

                    // The contours are taken from the current surface.
                    for (int i = 1; i < poly2Ex.Contours.Count; i++)
                    {
                        Poly2 poly2 = poly2Ex.Contours[i];

                        poly = new Poly3(poly2);

                        if (poly.IsValid)
                        {
                            if (sweepVector.z < 0)
                            {
                                poly.Winding = Util.WindingRule.Positive;
                            }
                            else
                            {
                                poly.Winding = Util.WindingRule.WindingNonZero;
                            }

                            var otherSolid = new Solid();
                            otherSolid.Sweep(poly, sweepVector, 0, 0, 0);

                            // A contour inside the outer contour is subtracted as a hole. Any
                            // other contour is added to the solid.
                            if (poly2.IsInside(poly2Ex.Contours[0]))
                            {
                                solid.Difference(otherSolid);
                            }
                            else
                            {
                                solid.Union(otherSolid);
                            }
                        }
                    }

                    poly.Winding = Util.WindingRule.WindingNonZero;

                    // Surfaces whose outer contour is invalid add nothing. With no surfaces at
                    // all, an empty solid is returned.
                    resultSolid.Union(solid);
                }
            }

            return resultSolid;
        }
    }
}
