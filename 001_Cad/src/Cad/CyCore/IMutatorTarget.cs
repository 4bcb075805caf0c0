/*
 * Declares the counterpart of IMutatorObject: a base object that keeps a list of mutator
 * references and reports the IBounds that a mutator's CheckBounds takes. It also exposes the
 * mutation and rebuild steps, a HasBeenMutated flag, and queries on whether mutators hide or
 * intersect it.
 */
using System.Collections.Generic;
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
    public interface IMutatorTarget : IBaseObject, ICloneable, IComparable
    {
        void AddMutatorReference(IMutatorObject mutatorObject);

        void RemoveMutatorReference(IMutatorObject mutatorObject);

        IList<IMutatorObject> MutatorReferences { get; }

        bool HasBeenMutated { get; set; }

        void DoMutation();

        void RebuildForMutation();

        IBounds GetBounds();

        bool IsInvisibleByMutator();

        bool IsIntersectedByMutator();
    }
}
