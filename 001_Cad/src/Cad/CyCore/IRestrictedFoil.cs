/*
 * Lists the view manager types that this restricted foil may be used with.
 */
using System;
using System.Collections.Generic;

namespace Cad.CyCore
{
    public interface IRestrictedFoil
    {
        List<Type> AllowedViewMans { get; }
    }
}
