/*
 * Holds one visibility flag per subtype of a base object type, and every flag starts as true. The
 * copy constructor and Clone give each copy its own flags array. Serialization stores the type as
 * a description string together with the array. On load, the namespace is updated before the type
 * is resolved.
 */
using System;
using System.Runtime.Serialization;
using Cad.CyMath;
using Cad.CyUtil.Serialization;

namespace Cad.CyCore
{
    [Serializable]
    public class VisibilitySubType : ICloneable, ISerializable
    {
        private readonly Type baseObjectType;

        private readonly bool[] flags;

        public VisibilitySubType(Type baseObjectType, int subTypes)
        {
            this.baseObjectType = baseObjectType;
            // A subTypes value of zero gives an empty array, and HasUncheckedFlags is then false.
            this.flags = new bool[subTypes];
            for (int i = 0; i < subTypes; i++)
            {
                flags[i] = true;
            }
        }

        public VisibilitySubType(VisibilitySubType source)
        {
            this.baseObjectType = source.baseObjectType;
            this.flags = new bool[source.flags.Length];
            // The values are copied into a new array, so changing the copy never affects the
            // source.
            source.flags.CopyTo(flags, 0);
        }

        protected VisibilitySubType(SerializationInfo info, StreamingContext context)
        {
            var tname = (string)info.GetValue("Type", typeof(string));
            tname = Cad.CyUtil.Serialization.Util.UpdateNamespace(tname);

            // Type.GetType returns null for an unresolvable name, so BaseObjectType can be null
            // after loading.
            this.baseObjectType = System.Type.GetType(tname);
            this.flags = (bool[])info.GetValue("Flags", typeof(bool[]));
        }

        public object Clone()
        {
            return new VisibilitySubType(this);
        }

        public System.Type BaseObjectType
        {
            get { return this.baseObjectType; }
        }

        /// <summary>
        /// This returns the live array, so writes through it change this object.
        /// </summary>
        public bool[] Flags
        {
            get { return this.flags; }
        }

        /// <summary>
        /// True as soon as any flag is false, for example { true, false, true }.
        /// </summary>
        public bool HasUncheckedFlags
        {
            get
            {
                for (int i = 0; i < flags.Length; i++)
                {
                    if (!flags[i])
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool HasEqualFlags(VisibilitySubType sourceSubType)
        {
            // Arrays of different length never count as equal, for example 3 flags against 4.
            if (sourceSubType == null || this.flags.Length != sourceSubType.flags.Length)
            {
                return false;
            }
            for (int i = 0; i < flags.Length; i++)
            {
                if (this.flags[i] != sourceSubType.flags[i])
                {
                    return false;
                }
            }
            return true;
        }

        public void CopyFlagValuesFrom(VisibilitySubType sourceSubType)
        {
            if (sourceSubType == null)
            {
                return;
            }
            // Only the overlapping prefix is copied. With 5 own flags and 3 source flags, indices
            // 0 to 2 are overwritten and indices 3 and 4 keep their values.
            int minLength = Cad.CyMath.Util.Min(this.flags.Length, sourceSubType.flags.Length);
            for (int i = 0; i < minLength; i++)
            {
                this.flags[i] = sourceSubType.flags[i];
            }
        }

        public void SelectAll()
        {
            for (int i = 0; i < flags.Length; i++)
            {
                flags[i] = true;
            }
        }

        public void SelectNone()
        {
            for (int i = 0; i < flags.Length; i++)
            {
                flags[i] = false;
            }
        }

        public void SelectionInvert()
        {
            for (int i = 0; i < flags.Length; i++)
            {
                flags[i] = !flags[i];
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones that the deserialization constructor reads.
            info.AddValue("Type", Cad.CyUtil.Serialization.Util.GetSmartTypeDescription(baseObjectType));
            info.AddValue("Flags", flags);
        }
    }
}
