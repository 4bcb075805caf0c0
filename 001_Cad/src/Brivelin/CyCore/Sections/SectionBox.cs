using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Brivelin.CyUtil;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo3D;

namespace Brivelin.CyCore.Sections
{
    /// <summary>
    /// Represents an arbitrary 3D box that is used to define a section.
    /// </summary>
    [Serializable]
    public class SectionBox : ICloneable, ISerializable
    {
        /// <summary>
        /// Both flags are always true in code built here. Only deserialized data can turn them off,
        /// and that changes the number of planes.
        /// </summary>
        private readonly bool m_lateralLimited = true;
        private readonly bool m_limitedDepth = true;

        // This is the start of the line the section is using
        private readonly Vector3 m_lineStart;

        // This is a vector for the line the sections is using
        private readonly Vector3 m_lineDirection;

        // This is a vector for the direction the section "looks" in
        private readonly Vector3 m_viewDirection;

        /// <summary>
        /// Levels are only set by copying or deserializing. New boxes have no level limits.
        /// </summary>
        private readonly bool m_hasLowerLevel;
        private readonly double m_lowerLevel;

        private readonly bool m_hasUpperLevel;
        private readonly double m_upperLevel;

        /// <summary>
        /// Worked out from the fields. Null after deserialization until GetClippingPlanes asks for
        /// it.
        /// </summary>
        private Plane[] m_clippingPlanes;

        /// <summary>
        /// Construct a section box. The input vectors should be given in the "XYZ" system. The
        /// complete section system will be applied later by transforming the vectors. A section box
        /// is immutable.
        /// </summary>
        /// <param name="lineStart">Start position of line representing section.</param>
        /// <param name="lineDirection">Vector giving length and direction of section line.</param>
        /// <param name="viewDirection">Vector giving length and direction of view box.</param>
        public SectionBox(Vector3 lineStart, Vector3 lineDirection, Vector3 viewDirection)
        {
            // The vectors are stored by reference, not copied. A caller that changes them later
            // also changes this box, yet its planes stay as computed.
            if(lineStart == null)
            {
                throw new BaseArgumentNullException(nameof(lineStart));
            }

            if(lineDirection == null)
            {
                throw new BaseArgumentNullException(nameof(lineDirection));
            }

            if(viewDirection == null)
            {
                throw new BaseArgumentNullException(nameof(viewDirection));
            }

            m_lineStart = lineStart;
            m_lineDirection = lineDirection;
            m_viewDirection = viewDirection;

            ComputeSectionPlanes();
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="source">The object to copy.</param>
        /// <exception cref="ArgumentNullException">Thrown when source is <see langword="null"/>.</exception>
        public SectionBox(SectionBox source)
        {
            if(source == null)
            {
                throw new BaseArgumentNullException(nameof(source));
            }

            // Deep copies, so the copy shares no vectors or planes with the source.
            m_lineStart = new Vector3(source.m_lineStart);
            m_lineDirection = new Vector3(source.m_lineDirection);
            m_viewDirection = new Vector3(source.m_viewDirection);

            m_lateralLimited = source.m_lateralLimited;
            m_limitedDepth = source.m_limitedDepth;

            m_hasLowerLevel = source.m_hasLowerLevel;
            m_lowerLevel = source.m_lowerLevel;

            m_hasUpperLevel = source.m_hasUpperLevel;
            m_upperLevel = source.m_upperLevel;

            if(source.m_clippingPlanes != null)
            {
                m_clippingPlanes = new Plane[source.m_clippingPlanes.Length];

                int i = 0;
                foreach(Plane plane in source.m_clippingPlanes)
                {
                    m_clippingPlanes[i] = plane.Clone() as Plane;
                    ++i;
                }
            }
        }

        /// <summary>
        /// Serializationinfo
        /// </summary>
        /// <param name="info">Serializationinfo object</param>
        /// <param name="context">Serialization context</param>
        protected SectionBox(SerializationInfo info, StreamingContext context)
        {
            // Clipping planes are not stored; they are rebuilt when first asked for.
            m_lineStart = (Vector3)info.GetValue("LineStart", typeof(Vector3));
            m_lineDirection = (Vector3)info.GetValue("LineDirection", typeof(Vector3));
            m_viewDirection = (Vector3)info.GetValue("ViewDirection", typeof(Vector3));

            m_lateralLimited = (bool)info.GetValue("LateralLimited", typeof(bool));
            m_limitedDepth = (bool)info.GetValue("LimitedDepth", typeof(bool));

            m_hasLowerLevel = (bool)info.GetValue("HasLowerLevel", typeof(bool));
            m_lowerLevel = (double)info.GetValue("LowerLevel", typeof(double));

            m_hasUpperLevel = (bool)info.GetValue("HasUpperLevel", typeof(bool));
            m_upperLevel = (double)info.GetValue("UpperLevel", typeof(double));
        }

        /// <summary>
        /// Plane normals point outward from the box. Index 0 is the cut plane and index 1 the far
        /// plane when depth is limited. With the lateral limit, the side planes follow at 2 and 3.
        /// If lateral is limited but depth is not, the array has 3 entries and the side planes are
        /// at 1 and 2.
        /// </summary>
        private void ComputeSectionPlanes()
        {
            // Create planes that define the volume we use to clip objects.
   
            int numberOfPlanes = 1;
            if(m_limitedDepth)
            {
                ++numberOfPlanes;
            }
            if(m_lateralLimited)
            {
                numberOfPlanes += 2;
            }

            m_clippingPlanes = new Plane[numberOfPlanes];

            // First plane 
            var v = new Vector3(m_lineStart);
            // The negated view direction makes the cut plane's normal face away from the volume.
            Vector3 vview = m_viewDirection.Normalized();
            vview.x *= -1.0;
            vview.y *= -1.0;
            vview.z *= -1.0;
            var temp = new Plane(vview, v);

            m_clippingPlanes[0] = temp;

            // Second plane  
            if(m_limitedDepth)
            {
                v = new Vector3(m_lineStart + m_viewDirection);
                temp = new Plane(m_viewDirection.Normalized(), v);
                m_clippingPlanes[1] = temp;
            }

            // Third plane 
            if(m_lateralLimited)
            {
                v = new Vector3(m_lineStart);
                Vector3 ldir = m_lineDirection.Normalized();
                // The start side faces backward along the line; the end side faces forward.
                ldir.x *= -1.0;
                ldir.y *= -1.0;
                ldir.z *= -1.0;
                temp = new Plane(ldir, v);
                m_clippingPlanes[numberOfPlanes - 2] = temp;

                // Fourth plane 
                v = new Vector3(m_lineStart + m_lineDirection);
                temp = new Plane(m_lineDirection.Normalized(), v);
                m_clippingPlanes[numberOfPlanes - 1] = temp;
            }
        }

        /// <summary>
        /// Return the clipping planes that describe the section box.
        /// </summary>
        /// <returns>Array of clipping planes.</returns>
        public Plane[] GetClippingPlanes()
        {
            // Planes are made lazily for boxes that came from serialization. The returned array is
            // the stored one, not a copy.
            if(m_clippingPlanes == null)
            {
                ComputeSectionPlanes();
            }
            return m_clippingPlanes;
        }

        /// <summary>
        /// Return the start position of the line of the section box.
        /// </summary>
        public Vector3 LineStart
        {
            get
            {
                return m_lineStart;
            }
        }

        /// <summary>
        /// Return the line direction and length of the section box.
        /// </summary>
        public Vector3 LineDirection
        {
            get
            {
                return m_lineDirection;
            }
        }

        /// <summary>
        /// Return the view direction and length of the section box.
        /// </summary>
        public Vector3 ViewDirection
        {
            get
            {
                return m_viewDirection;
            }
        }

        /// <summary>
        /// Return the limit of the lateral part of the section box.
        /// </summary>
        public bool IsLateralLimited
        {
            get
            {
                return m_lateralLimited;
            }
        }

        /// <summary>
        /// Return if the box has limited view depth.
        /// </summary>
        public bool HasLimitedDepth
        {
            get
            {
                return m_limitedDepth;
            }
        }

        /// <summary>
        /// Return true if box has lower limit.
        /// </summary>
        public bool HasLowerLevel
        {
            get
            {
                return m_hasLowerLevel;
            }
        }

        /// <summary>
        /// Return the lower limit of the box.
        /// </summary>
        public double LowerLevel
        {
            get
            {
                return m_lowerLevel;
            }
        }

        /// <summary>
        /// Return true if box has upper limit.
        /// </summary>
        public bool HasUpperLevel
        {
            get
            {
                return m_hasUpperLevel;
            }
        }

        /// <summary>
        /// Return the upper limit of the box.
        /// </summary>
        public double UpperLevel
        {
            get
            {
                return m_upperLevel;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// Returns an instance that is an exact copy of the current instance.
        /// </summary>
        /// <returns>A copy of the object.</returns>
        public object Clone()
        {
            return new SectionBox(this);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Performs the serialization of the section box object.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Serialization context.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The order and names of these keys must match the serialization constructor.
            info.AddValue("LineStart", m_lineStart);
            info.AddValue("LineDirection", m_lineDirection);
            info.AddValue("ViewDirection", m_viewDirection);
            info.AddValue("LateralLimited", m_lateralLimited);
            info.AddValue("LimitedDepth", m_limitedDepth);
            info.AddValue("HasLowerLevel", m_hasLowerLevel);
            info.AddValue("LowerLevel", m_lowerLevel);
            info.AddValue("HasUpperLevel", m_hasUpperLevel);
            info.AddValue("UpperLevel", m_upperLevel);
        }

        #endregion
    }
}
