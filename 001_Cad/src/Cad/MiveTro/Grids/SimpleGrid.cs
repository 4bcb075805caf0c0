/*
 * Holds a grid as rows, each carrying its own fields, together with column objects, an outline
 * made of Poly3Ex entities and two border values. Every copy path goes through CopyGridTo: the
 * copy constructor, Clone, CloneUndo, CopyValuesTo and CopyValuesFrom. CopyGridTo deep-clones the
 * rows and the contour entities into the destination, then calls the destination's BuildColumns so
 * a subclass can fill the columns. GetObjectData writes the state under fixed keys, and the
 * protected constructor reads the same keys back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.CyUtil.Collections;
using Cad.CyCore.Grids;

// ReSharper disable once CheckNamespace
namespace Cad.MiveTro.Grids
{
    /// <summary>Simple grid. Overload the methods to create real powerful grids based on this grid.</summary>
    [Serializable]
    [CyUtil.Attributes.ClassVersion(1)]
    public class SimpleGrid : CyUtil.ICopyable<SimpleGrid>, ICloneable, ISerializable
    {
        private const int StreamVersion1 = 1;

        /// <summary>
        /// Set only by constructors, and CopyGridTo does not touch it, so CopyValuesTo leaves the
        /// destination's orientation as it was.
        /// </summary>
        private readonly GridOrientation orientation;

        public SimpleGrid( SimpleGrid source )
        {
            // The lists must exist before CopyGridTo runs, because it clears and refills the
            // destination's lists in place.
            Rows = new BaseList<GridRowBase>();
            Columns = new BaseList<GridColumnBase>();

            orientation = source.orientation;
            source.CopyGridTo( this );
        }

        protected SimpleGrid( SerializationInfo info, StreamingContext context )
        {
            // If a read throws, the remaining keys are skipped: a missing "contour" leaves Rows
            // read, Contour at its initial empty list, and the columns, orientation and borders at
            // their defaults.
            try
            {
                Rows = info.GetValue( "rows", typeof( BaseList<GridRowBase> ) ) as BaseList<GridRowBase>;
                Contour = info.GetValue( "contour", typeof( Poly3ExList ) ) as Poly3ExList;
                Columns = info.GetValue( "columns", typeof( BaseList<GridColumnBase> ) ) as BaseList<GridColumnBase>;

                orientation = (GridOrientation) info.GetInt32( "orientation" );

                BorderLeft = info.GetDouble( "leftBorder" );
                // BorderTop is stored under the key "rightBorder", matching GetObjectData; both
                // sides must change together.
                BorderTop = info.GetDouble( "rightBorder" );
            }
            catch
            {
                // ignored
            }

            // A failed read still leaves rows and columns to loop over.
            Rows = Rows ?? new BaseList<GridRowBase>();
            Columns = Columns ?? new BaseList<GridColumnBase>();
        }

        public SimpleGrid()
        {
            Rows = new BaseList<GridRowBase>();
            Columns = new BaseList<GridColumnBase>();
        }

        /// <summary>
        /// Get-only, so the list object is fixed at construction and copies mutate it in place.
        /// </summary>
        public List<GridRowBase> Rows { get; }

        public List<GridColumnBase> Columns { get; }

        public Poly3ExList Contour { get; private set; } = new Poly3ExList();

        /// <summary>
        /// Uses only the first row's fields: widths 2, 3 and 5 give 10, and a grid with no rows
        /// gives 0.
        /// </summary>
        public double RealWidth => Rows.Count == 0 ? 0 : this.Rows[0].GridFields.Sum(a => a.Width);

        /// <summary>Height of the grid.</summary>
        public double RealHeight => Rows.Count == 0 ? 0 : Rows.Sum(a => a.Height);

        public double BorderLeft { get; set; }

        public double BorderTop { get; set; }

        public BaseGridField this[ int i, int j ]
        {
            get { return Rows[i].GridFields[j]; }
            // Copies into the existing field object, so the row keeps the same instance and anyone
            // holding it sees the new values.
            set { Rows[i].GridFields[j].CopyValuesFrom( value ); }
        }

        public BaseGridField FindField( BaseGridField searchField )
        {
            // Searches each row with IndexOf and returns the instance stored in the first row that
            // contains a match, or null if none does.
            return Rows.Select( a => new {row = a, index = a.GridFields.IndexOf(searchField)})
                .Where( a => a.index >= 0 ).Select( a => a.row.GridFields[a.index] ).FirstOrDefault();
        }

        public virtual void CopyValuesTo( SimpleGrid destination )
        {
            if ( destination == null )
                throw new CyUtil.BaseArgumentNullException( "destination" );

            if ( destination == this )
                return;

            CopyGridTo( destination );
        }

        private void CopyGridTo( SimpleGrid destination )
        {
            // Rows are cloned before BuildColumns runs, so an override already sees the new rows.
            destination.Rows.Clear();
            foreach ( var row in this.Rows )
            {
                destination.Rows.Add( row.Clone() as GridRowBase );
            }

            destination.Columns.Clear();
            // BuildColumns does nothing here, so after a copy a plain SimpleGrid has no columns.
            destination.BuildColumns();

            // Each contour entity is copied into a new Poly3Ex, so the source and the copy share
            // no outline objects.
            destination.Contour = new Poly3ExList();
            foreach ( var entity in this.Contour )
            {
                var newEntity = new Poly3Ex();
                entity.CopyValuesTo( newEntity );
                destination.Contour.Add( newEntity );
            }

            destination.BorderLeft = this.BorderLeft;
            destination.BorderTop = this.BorderTop;
        }

        public virtual void CopyValuesFrom( SimpleGrid source )
        {
            if ( source == null )
                throw new CyUtil.BaseArgumentNullException( "source" );

            if ( source == this )
                return;

            // Delegates to the source's CopyValuesTo, so an override on the source's type decides
            // how the copy is made.
            source.CopyValuesTo( this );
        }

        public object CloneUndo()
        {
            return new SimpleGrid( this );
        }

        public object Clone()
        {
            return new SimpleGrid( this );
        }

        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            // Keys and types must match the serialization constructor.
            info.AddValue( "rows", Rows );
            info.AddValue( "contour", Contour );
            info.AddValue( "columns", Columns );

            info.AddValue( "orientation", orientation );
            info.AddValue( "leftBorder", BorderLeft );
            info.AddValue( "rightBorder", BorderTop );
        }

        protected virtual void BuildColumns()
        {
        }

        public override bool Equals( object obj )
        {
            if( ReferenceEquals( null, obj ) ) return false;
            if( ReferenceEquals( this, obj ) ) return true;
            if( obj.GetType() != this.GetType() ) return false;
            // Objects of different runtime types are never equal, even when one derives from the
            // other.
            return Equals((SimpleGrid) obj);
        }

        protected bool Equals( SimpleGrid other )
        {
            // Rows and Columns go through the static object.Equals, which defers to the lists' own
            // Equals; the contour is compared with NearEqual.
            return
                Equals( this.Rows, other.Rows ) &&
                Equals( this.Columns, other.Columns ) &&
                this.Contour.NearEqual( other.Contour );
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (this.Rows != null ? this.Rows.GetHashCode() : 0);
                // Combines the three hashes with the usual multiply-by-397 and XOR pattern;
                // unchecked lets the products wrap around instead of throwing.
                hashCode = (hashCode * 397) ^ (this.Contour != null ? this.Contour.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (this.Columns != null ? this.Columns.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
