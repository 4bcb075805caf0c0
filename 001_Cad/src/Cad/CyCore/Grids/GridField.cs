using System;
using System.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CySolid;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyVisu.Public;
using System.Runtime.Serialization;

namespace Cad.CyCore.Grids
{
    /// <summary>
    ///   The GridField class represents a single field of a grid.
    ///   Each field has a width, a height and a center position.
    ///   The field's state indicates whether the field is regulary in the grid, an irregular field or is a hole one.
    /// </summary>
    [ClassVersion(1)]
    [Serializable]
    public class GridField : BaseGridField, ICopyable<GridField>
    {

        /// <summary>
        /// surfaces[0] is the main surface; code here treats its first contour as the outer
        /// boundary and later contours as holes.
        /// </summary>
        private Poly2ExList surfaces = new Poly2ExList();

        /// <summary>
        ///   DistanceX represent the distance before/behind the field.
        /// </summary>
        private double[] distanceX;
        /// <summary>
        ///   DistanceY represent the distance above/below the field.
        /// </summary>
        private double[] distanceY;

        /// <summary>
        /// Gets the alignment in the x dimension for the field in a splitted grid.
        /// </summary>
        private GridAlignment alignmendX;
        /// <summary>
        /// Gets the alignment in the y dimension for the field in a splitted grid.
        /// </summary>
        private GridAlignment alignmendY;

        /// <summary>
        /// Visualisation element of this field.
        /// </summary>
        private ISceneNode visuObject;

        /// <summary>   
        /// Gets the texture of the field.
        /// </summary>
        private Bitmap fieldTexture;

        #region AttributeVariables

        /// <summary>
        /// The poyline in the geometry.
        /// </summary>
        private Line2List polylines = new Line2List();

        /// <summary>
        /// Poly2 object based on surface, distanceX, distanceY
        /// </summary>
        private Poly2 fieldPoly = new Poly2();

        /// <summary>
        /// Gets an indicator if this field should be ignored for openings as windows or doors.
        /// Sets if this field should be ignored for openings as windows or doors.
        /// </summary>
        private bool ignoreOpenings;

        /// <summary>
        /// Gets the material id of the field.
        /// </summary>
        private int materialId;
        private const int versionId = 1;

        #endregion AttributeVariables

        /// <summary>
        ///   Constructor
        /// </summary>
        /// <param name = "width">The field width</param>
        /// <param name = "height">The field height</param>
        /// <param name = "fieldCenter">The field center</param>
        /// <param name = "distanceX">The field distanceX</param>
        /// <param name = "distanceY">The field distanceY</param>
        /// <param name = "indexX">The field column index</param>
        /// <param name = "indexY">The field row index</param>
        public GridField(double width, double height, Vector3 fieldCenter, double[] distanceX, double[] distanceY, int indexX, int indexY) :
            base(width, height, fieldCenter, indexX, indexY)
        {
            // The arrays are stored by reference, and index 0 and 1 must exist because
            // UpdateDimension reads both.
            this.distanceX = distanceX;
            this.distanceY = distanceY;

            surfaces = new Poly2ExList();
            AlignmendX = GridAlignment.Center;
            AlignmendY = GridAlignment.Center;
            // Must run after the distances are set, because the field polygon is built from them.
            UpdateDimension();
        }

        private void UpdateDimension()
        {
            polylines.Clear();
            fieldPoly.Points.Clear();
            // Example: center (10, 5), width 4, height 2, DistanceX {0.5, 0.5}, DistanceY {0.2,
            // 0.2} gives corners (8.5, 4.2), (11.5, 4.2), (11.5, 5.8), (8.5, 5.8).
            fieldPoly.Points.Add(new Vector2(Center.x - Width / 2 + DistanceX[0], Center.y - Height / 2 + DistanceY[0]));
            // Goes through the FieldPoly property, which returns fieldPoly here, so the corners
            // already added are reused.
            fieldPoly.Points.Add(new Vector2(Center.x + Width / 2 - DistanceX[1], FieldPoly.Points[0].y));
            fieldPoly.Points.Add(new Vector2(FieldPoly.Points[1].x, Center.y + Height / 2 - DistanceY[1]));
            fieldPoly.Points.Add(new Vector2(FieldPoly.Points[0].x, FieldPoly.Points[2].y));

            polylines.Add(new Line2(FieldPoly.Points[0], FieldPoly.Points[1]));
            polylines.Add(new Line2(FieldPoly.Points[1], FieldPoly.Points[2]));
            // Bottom, top and left edges point in +x or +y. The right edge also runs upward,
            // matching the upward direction used for border candidates.
            polylines.Add(new Line2(FieldPoly.Points[3], FieldPoly.Points[2]));
            polylines.Add(new Line2(FieldPoly.Points[0], FieldPoly.Points[3]));
        }

        /// <summary>
        /// Constructor to make deserialization possible
        /// </summary>
        /// <param name="info">serialized information</param>
        /// <param name="context">streaming context</param>
        protected GridField(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // A failed read leaves the remaining fields at their defaults; a missing distance
            // array then makes UpdateDimension throw.
            try
            {
                distanceX = (double[])info.GetValue("distanceX", typeof(double[]));
                distanceY = (double[])info.GetValue("distanceY", typeof(double[]));
                surfaces = info.GetValue("surfaces", typeof(Poly2ExList)) as Poly2ExList;
                alignmendX = (GridAlignment)info.GetInt32("alignmendX");
                alignmendY = (GridAlignment)info.GetInt32("alignmendY");
                fieldTexture = info.GetValue("fieldTexture", typeof(Bitmap)) as Bitmap;
                materialId = info.GetInt32("materialId");
                ignoreOpenings = info.GetBoolean("ignoreOpenings");
            }
            catch
            {
            }
            // Polylines and fieldPoly are not serialized; they are rebuilt here from the restored
            // size and distances.
            UpdateDimension();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="source">object to copy from</param>
        public GridField(GridField source) : base(source)
        {
            // Runs after the base copy constructor, which in turn calls the virtual
            // CopyValuesTo(BaseGridField).
            source.CopyValuesTo(this);
        }

        #region AttributeProperties

        /// <summary>
        ///   Gets of field's horizontal distance.
        /// </summary>
        /// <value>The horizontal distance of the field</value>
        public double[] DistanceX
        {
            get { return distanceX; }
            set { distanceX = value; }
        }

        /// <summary>
        ///   Gets the field's vertical distance.
        /// </summary>
        /// <value>The vertical distance of the field</value>
        public double[] DistanceY
        {
            get { return distanceY; }
            set { distanceY = value; }
        }

        /// <summary>
        /// Gets the surface.
        /// </summary>
        /// <value>The surface.</value>
        public Poly2ExList Surfaces
        {
            get
            {
                return surfaces;
            }
        }

        /// <summary>
        /// Gets the main surface.
        /// </summary>
        /// <value>The main surface.</value>
        public Poly2Ex MainSurface
        {
            get
            {
                if (surfaces.Count <= 0)
                {
                    return new Poly2Ex();
                }
                return surfaces[0];
            }
        }

        /// <summary>
        /// Gets the alignment in the x dimension for the field in a splitted grid.
        /// </summary>
        public GridAlignment AlignmendX
        {
            get { return alignmendX; }
            set { alignmendX = value; }
        }

        /// <summary>
        /// Gets the alignment in the y dimension for the field in a splitted grid.
        /// </summary>
        public GridAlignment AlignmendY
        {
            get { return alignmendY; }
            set { alignmendY = value; }
        }

        /// <summary>   
        /// Gets the texture of the field.
        /// </summary>
        public virtual Bitmap FieldTexture
        {
            get { return fieldTexture; }
            set
            {
                // The old bitmap is disposed when it is replaced, so no one else may still use it.
                if (fieldTexture != null) fieldTexture.Dispose();
                fieldTexture = value;
            }
        }

        /// <summary>
        ///   Returns all polylines.
        /// </summary>
        /// <value>The polylines.</value>
        public Line2List PolyLines
        {
            get { return polylines; }
        }

        /// <summary>
        /// Gets the field poly taking distanceX, distanceY, width and height into account.
        /// </summary>
        /// <value>The field poly.</value>
        public override Poly2 FieldPoly
        {
            get { return fieldPoly; }
        }

        /// <summary>
        /// Gets the material id.
        /// </summary>
        public int MaterialId
        {
            get { return materialId; }
            set { materialId = value; }
        }

        /// <summary>
        /// Gets the visualisation node of this field.
        /// </summary>
        public ISceneNode VisuObject
        {
            get { return visuObject; }
            set { visuObject = value; }
        }

        /// <summary>
        /// Gets an indicator if this field should be ignored for openings as windows or doors.
        /// Sets if this field should be ignored for openings as windows or doors.
        /// </summary>
        public bool IgnoreOpenings
        {
            get { return ignoreOpenings; }
            set { ignoreOpenings = value; }
        }
        #endregion
        /// <summary>
        ///   Updates the fieldPoly with the given values.
        /// </summary>
        /// <param name = "newHeight">The new height</param>
        /// <param name = "newWidth">The new width</param>
        /// <param name = "newDistanceX">The new distance X vector</param>
        /// <param name = "newDistanceY">The new distance Y vector</param>
        public void UpdateFieldPoly(double newWidth, double newHeight, double[] newDistanceX, double[] newDistanceY)
        {
            // Setting the dimensions clears the surfaces and rebuilds the polygon and edges; the
            // distance arrays are stored by reference.
            distanceX = newDistanceX;
            distanceY = newDistanceY;
            Height = newHeight;
            Width = newWidth;
            surfaces.Clear();
            UpdateDimension();
        }

        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("distanceX", distanceX);
            info.AddValue("distanceY", distanceY);
            info.AddValue("alignmendX", (int)alignmendX);
            info.AddValue("alignmendY", (int)alignmendY);
            info.AddValue("surfaces", surfaces);
            info.AddValue("fieldTexture", fieldTexture);
            // The material id is written a second time under another key; only "materialId" is
            // read back.
            info.AddValue("visuMaterialGuid", MaterialId);
            info.AddValue("materialId", materialId);
            info.AddValue("ignoreOpenings", ignoreOpenings);
        }

        /// <summary>
        ///   Copies this GridField's values to <paramref name = "destination" />.
        /// </summary>
        /// <param name = "destination">to copy to</param>
        /// <exception cref="BaseArgumentNullException"><paramref name="destination"/> may not be null.</exception>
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

            GridField field = destination;
            if (field.surfaces == null)
            {
                // The new list is created from the source surfaces and then the loop below adds
                // copies again, so on this path each surface appears twice.
                field.surfaces = new Poly2ExList(surfaces);
            }
            else
            {
                field.surfaces.Clear();
            }
            
            foreach (var surface in surfaces)
            {
                field.surfaces.Add(new Poly2Ex(surface));
            }
            // The distance arrays are shared between source and destination, not copied.
            field.distanceX = distanceX;
            field.DistanceY = distanceY;
            field.alignmendX = alignmendX;
            field.alignmendY = alignmendY;
            field.visuObject = visuObject;
            // When the source has no texture, the destination keeps its own texture.
            if (fieldTexture != null)
            {
                // The destination gets its own bitmap copy, because the FieldTexture setter
                // disposes the bitmap it replaces.
                field.fieldTexture = new Bitmap(fieldTexture);
            }
            field.polylines = polylines.Copy();
            // Copied into the destination's existing polygon, so references to that polygon stay
            // valid.
            fieldPoly.CopyValuesTo(field.fieldPoly);
            field.materialId = materialId;
            field.ignoreOpenings = ignoreOpenings;

        }

        /// <summary>
        ///   Copies the values from an other object of this type to this object
        /// </summary>
        /// <param name = "source">The object to copy properties from</param>
        /// <exception cref="BaseArgumentNullException"><paramref name="source"/> may not be null.</exception>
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
        ///   Clone this field
        /// </summary>
        /// <returns>The cloned field</returns>
        public override object Clone()
        {
            return new GridField(this);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Null and objects of another type are never equal.
            var other = obj as GridField;
            return other != null && Equals(other);
        }
        
        protected bool Equals(GridField other)
        {
            // Textures are compared with Equals, which for bitmaps is reference equality.
            // Distances may differ by at most 1e-05. Base values such as size and center are not
            // compared.
            bool equal = alignmendX == other.alignmendX && alignmendY == other.alignmendY &&
                Equals(fieldTexture, other.fieldTexture) && fieldPoly.NearEqual(other.fieldPoly) && materialId == other.materialId &&
                Math.Abs(distanceX[0] - other.distanceX[0]) < 1e-05 && Math.Abs(distanceX[1] - other.distanceX[1]) < 1e-05 &&
                Math.Abs(distanceY[0] - other.distanceY[0]) < 1e-05 && Math.Abs(distanceY[1] - other.distanceY[1]) < 1e-05 &&
                ignoreOpenings == other.ignoreOpenings && surfaces.NearEqual(other.surfaces);
            if (!equal)
            {
                return false;
            }

            // Only the number of edges is compared, not their positions.
            if (polylines.Count != other.polylines.Count)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="GridField"/> is equal the geometry of the current object.
        /// </summary>
        /// <param name="otherField">The other <see cref="GridField"/>.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="GridField"/> is geometric equal; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool GeometryEquals(GridField otherField)
        {
            // Needs the same number of surfaces, and needs matching contour counts on the first
            // surface when there is more than one surface.
            if (Surfaces.Count != otherField.Surfaces.Count || (Surfaces.Count > 1 && Surfaces[0].ContourCount != otherField.Surfaces[0].ContourCount))
            {
                return false;
            }
            if (Surfaces.Count == 0)
            {
                return true;
            }
            Poly2ExList current = new Poly2ExList();
            foreach (var surface in Surfaces)
            {
                current.Add(new Poly2Ex(surface));
            }
            // Both copies are moved so that the center of the first surface's bounding box is at
            // the origin; this compares shape and ignores position.
            current.Translate(-current[0].GetBBox().GetCenter());
            Poly2ExList other = new Poly2ExList();
            foreach (var surface in otherField.Surfaces)
            {
                other.Add(new Poly2Ex(surface));
            }
            other.Translate(-other[0].GetBBox().GetCenter());
            if (!other.NearEqual(current))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the HashCode of this object
        /// </summary>
        /// <returns>The hash code</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Uses only values that Equals compares exactly, so equal fields give equal codes.
                var hashCode = (int)alignmendX;
                hashCode = (hashCode * 397) ^ (int)alignmendY;
                hashCode = (hashCode * 397) ^ (fieldTexture != null ? fieldTexture.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (polylines != null ? polylines.Count : 0);
                hashCode = (hashCode * 397) ^ ignoreOpenings.GetHashCode();
                hashCode = (hashCode * 397) ^ materialId;
                return hashCode;
            }
        }

        /// <summary>
        /// gets the solid representation of the field
        /// </summary>
        /// <param name="sweepVector"></param>
        /// <returns></returns>
        public Solid GetSolid(Vector3 sweepVector)
        {
            Solid mySolid = new Solid();
            foreach (Poly2Ex poly2Ex in Surfaces)
            {
                Solid surfSolid = new Solid();
                // Only the first contour is the outer outline; later contours are handled below.
                var poly3 = new Poly3(poly2Ex.Contours[0]);
                if (poly3.IsValid)
                {
                    // The winding is set from the sign of z of the sweep vector, so the extrusion
                    // faces the same way for sweeps up and down.
                    if (sweepVector.z < 0)
                    {
                        poly3.Winding = Util.WindingRule.ClockWise;
                    }
                    else
                    {
                        poly3.Winding = Util.WindingRule.CounterClockWise;
                    }

                    foreach (Vector3 point in poly3.Points)
                    {
                        // Rounding to four decimal places keeps nearly equal points together
                        // before the sweep.
                        point.x = Util.Round(point.x, 4);
                        point.y = Util.Round(point.y, 4);
                        point.z = Util.Round(point.z, 4);
                    }
                    
                    // Turns off the integrity check for this surface solid only; the hole solids
                    // keep the default.
                    surfSolid.IgnoreIntegrity = true;
                    surfSolid.Sweep(poly3, sweepVector, InputSides.FRONT, 0, 0);
                    for (int i = 1; i < poly2Ex.Contours.Count; i++)
                    {
                        Poly2 hole = poly2Ex.Contours[i];
                        poly3 = new Poly3(hole);
                        if (poly3.IsValid)
                        {
                            if (sweepVector.z < 0)
                            {
                                poly3.Winding = Util.WindingRule.ClockWise;
                            }
                            else
                            {
                                poly3.Winding = Util.WindingRule.CounterClockWise;
                            }
                            Solid holeSolid = new Solid();
                            holeSolid.Sweep(poly3, sweepVector, InputSides.FRONT, 0, 0);
                            // A contour inside the outline is cut out; any other contour is added
                            // as material.
                            if (hole.IsInside(poly2Ex.Contours[0]))
                            {
                                surfSolid.Difference(holeSolid);
                            }
                            else
                            {
                                surfSolid.Union(holeSolid);
                            }
                        }
                    }
                    poly3.Winding = Util.WindingRule.CounterClockWise;
                    // Invalid outlines are skipped, so an empty surface list gives an empty solid.
                    mySolid.Union(surfSolid);
                }
            }
            return mySolid;
        }
    }
}
