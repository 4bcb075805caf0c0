using System;
using System.Runtime.Serialization;

using Brivelin.CyMath;
using Brivelin.CyUtil.Serialization;

namespace Brivelin.CyCore
{
    /// <summary>
    /// Type <c>VisibilitySubType</c> represents a flag pair of a SubType and a flag showing
    /// if the subtype of an object is visible or not. See remarks on property <c>SubTypeFlagsDictionary</c>
    /// for further information.
    /// </summary>
    [Serializable]
    public class VisibilitySubType : ICloneable, ISerializable
    {
        #region Members

        /// <summary>
        /// Stores the base object type passed to the constructor; it is written to and read from
        /// the stream by name.
        /// </summary>
        private readonly Type m_subTypeType;
        private readonly bool[] m_flags;

        #endregion

        #region Constructor / Copy Constructor

        /// <summary>
        /// Constructor for creating a new instance of VisibilitySubType.
        /// </summary>
        /// <param name="baseObjectType">Even if it was redundant to put this in, let's do this to have a proper data structure anyway.</param>
        /// <param name="subTypes">Count of subtypes.</param>        
        public VisibilitySubType (Type baseObjectType, int subTypes)
        {
            m_subTypeType = baseObjectType;

            // One flag per subtype, all visible at first; a subtypes count of zero gives an empty
            // array, for which HasUncheckedFlags is false, and a negative count throws.
            m_flags = new bool [subTypes];

            for (int i = 0; i < subTypes; ++i)
            {
                m_flags [i] = true;
            }
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="source">Copy source object.</param>
        public VisibilitySubType (VisibilitySubType source)
        {
            m_subTypeType = source.m_subTypeType;

            // A new array is made so changing the copy's flags never affects the source.
            m_flags = new bool [source.m_flags.Length];

            source.m_flags.CopyTo (m_flags, 0);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Protected constructor needed for custom reserialization from stream.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Serialization Context.</param>
        protected VisibilitySubType (SerializationInfo info, StreamingContext context)
        {
            string typeName = (string) info.GetValue ("Type", typeof (string));

            // Type.GetType returns null when the stored name cannot be resolved, so BaseObjectType
            // may be null after reading from the stream.
            m_subTypeType = Type.GetType (typeName);

            m_flags = (bool [])info.GetValue ("Flags", typeof (bool []));
        }

        #endregion
        
        #region Standard Member Overrides

        /// <summary>
        /// Implementation of <c>ICloneable</c> that uses the copy constructor.
        /// </summary>
        public object Clone ()
        {
            return new VisibilitySubType (this);
        }
        #endregion

        //------------------------
        #region Properties
        //------------------------

        public Type BaseObjectType
        {
            get
            {
                return m_subTypeType;
            }
        }

        /// <summary>
        /// The live array is returned, so callers can change individual flags through it directly.
        /// </summary>
        public bool [] Flags
        {
            get
            {
                return m_flags;
            }
        }

        /// <summary>
        /// True when at least one subtype is hidden; false for an empty array.
        /// </summary>
        public bool HasUncheckedFlags
        {
            get
            {
                for (int i = 0; i < m_flags.Length; ++i)
                {
                    if (! m_flags [i])
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        //------------------------
        #endregion
        //------------------------

        ///////////////////////////

        //------------------------
        #region Methods
        //------------------------

        /// <summary>
        /// Test if this VisibilitySubType object has the same visibility flags as another one.
        /// If the other is null or the flag number is different, it yields <c>false.</c>
        /// Otherwise each flag value is compared.
        /// </summary>
        /// <param name="sourceSubType">Other VisibilitySubType object to compare.</param>
        /// <returns><c>True</c> if the visibilities are equal, <c>false</c> otherwise.</returns>
        public bool HasEqualFlags (VisibilitySubType sourceSubType)
        {
            // Arrays of different length never count as equal, even if their common part matches.
            if (sourceSubType == null || m_flags.Length != sourceSubType.m_flags.Length)
            {
                return false;
            }

            for (int i = 0; i < m_flags.Length; ++i)
            {
                if (m_flags [i] != sourceSubType.m_flags [i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copy the visibility flags from another VisibilitySubType.
        /// </summary>
        /// <param name="sourceSubType">VisibilitySubType from which the flags values shall be copied from.</param>
        public void CopyFlagValuesFrom (VisibilitySubType sourceSubType)
        {
            if (sourceSubType == null)
            {
                return;
            }

            // Only the common part is copied; for example 5 local and 3 source flags copy indices
            // 0 to 2 and leave 3 and 4 unchanged. The length of this array never changes.
            int maxCount = Brivelin.CyMath.Util.Min (m_flags.Length, sourceSubType.m_flags.Length);

            for (int i = 0; i < maxCount; ++i)
            {
                m_flags [i] = sourceSubType.m_flags [i];
            }
        }

        public void SelectAll ()
        {
            for (int i = 0; i < m_flags.Length; ++i)
            {
                m_flags [i] = true;
            }
        }

        public void SelectNone ()
        {
            for (int i = 0; i < m_flags.Length; ++i)
            {
                m_flags [i] = false;
            }
        }

        public void SelectionInvert ()
        {
            for (int i = 0; i < m_flags.Length; ++i)
            {
                m_flags [i] = ! m_flags [i];
            }
        }

        //------------------------
        #endregion
        //------------------------

        /// <summary>
        /// Implementation of <c>ISerializable</c> interface.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Serialization Context.</param>
        public void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            // The key names "Type" and "Flags" must match those read in the serialization
            // constructor.
            info.AddValue ("Type", Brivelin.CyUtil.Serialization.Util.GetSmartTypeDescription (m_subTypeType));
            info.AddValue ("Flags", m_flags);
        }
    }
}
