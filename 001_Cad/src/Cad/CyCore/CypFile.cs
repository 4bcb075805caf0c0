/*
 * Holds version identifiers for a program file as internal constants; the class has no other
 * members or behaviour.
 */
using System;


using Cad.CyMath;
using Cad.CyUtil.Serialization;


namespace Cad.CyCore
{
    /// <summary>
    /// Defines a program file.
    /// </summary>
    public class CypFile
    {
        #region Version identifiers
        internal const int VERSION = 0;
        internal const int GRAPHICS_VERSION = 6;
        internal const ushort CURRENT_VERSION = 1;
        internal const ushort LEGACY_VERSION = 2;
        #endregion
    }
}
