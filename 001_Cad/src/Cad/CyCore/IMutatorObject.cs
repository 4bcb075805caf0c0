/*
 * Declares an object that acts on IMutatorTarget objects. It decides per target whether that
 * target is in scope, classifies a target's IBounds, and supplies the solid and plane used for
 * subtraction.
 */
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Public;
using Cad.CyUtil;
using System.Windows.Forms;
using Cad.CyMath;
using System;
using Cad.CyMath.Geo2D;
using Cad.CyGUI.Base;
using Cad.CyCore.PlugIn;
using Infragistics.Win.UltraWinToolbars;
using Cad.CyCore.Settings;
using Cad.CyCore.Tools;
using Document = Cad.CyCore.Document;

namespace Cad.CyCore
{
    public interface IMutatorObject : IBaseObject, ICloneable, IComparable
    {
        bool IsObjectInScope(IMutatorTarget mutatorTarget);

        BoundsIntersectionType CheckBounds(IBounds targetBounds);

        CySolid.Solid GetSubtractionSolid();

        Plane GetSubtractionPlane();

    }
}
