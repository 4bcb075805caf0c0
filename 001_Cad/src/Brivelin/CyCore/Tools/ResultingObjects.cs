using System.Collections.Generic;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;

namespace Brivelin.CyCore.Tools
{
    /// <summary>
    /// Encapsulates the resulting object by tools with user given plane.
    /// </summary>
    public class ResultingObjects
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultingObjects"/>
        /// class for a <paramref name="plane"/> and a document element.
        /// </summary>
        /// <param name="plane">The plane.</param>
        /// <param name="baseObject">The base object.</param>
        /// <param name="polys">The polys.</param>
        internal ResultingObjects(Plane plane, BaseObject baseObject, Brivelin.CyMath.Collections.Poly3ExList polys)
        {
            // This constructor leaves parentElements null; the other one leaves baseObject null.
            this.plane = plane;
            this.baseObject = baseObject;
            this.polys = polys;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultingObjects"/>
        /// class for a <paramref name="plane"/> and the parent document elements.
        /// </summary>
        /// <param name="plane">The plane.</param>
        /// <param name="first">The parent document elements.</param>
        /// <param name="polys">The polys.</param>
        internal ResultingObjects(Plane plane, List<System.Guid> first, Brivelin.CyMath.Collections.Poly3ExList polys)
        {
            this.plane = plane;
            this.parentElements = first;
            this.polys = polys;
        }

        #endregion

        #region members

        private readonly Plane plane;
        private readonly BaseObject baseObject;
        private readonly List<System.Guid> parentElements;
        private readonly Brivelin.CyMath.Collections.Poly3ExList polys;

        #endregion

        #region properties

        /// <summary>
        /// Gets the resulting document element. Normally this value a new object.
        /// </summary>
        /// <value>The base.</value>
        public BaseObject Element
        {
            get
            {
                return this.baseObject;
            }
        }

        /// <summary>
        /// Gets the plane used to create the object. The coordinate system
        /// of the plane is the coordinate system of the object.
        /// </summary>
        /// <value>The plane.</value>
        public Plane Plane
        {
            get
            {
                return this.plane;
            }
        }

        /// <summary>
        /// Gets the 2D polygons projected on the 3D object.
        /// </summary>
        /// <value>The polys.</value>
        public Brivelin.CyMath.Collections.Poly3ExList Polys
        {
            get
            {
                return this.polys;
            }
        }

        #endregion
    }
}
