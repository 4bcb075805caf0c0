/*
 * Exposes a list of Type objects that names the foil types this provider forbids.
 */
using System;
using System.Collections.Generic;

namespace Cad.CyCore
{
    public interface IForbiddenFoilsProvider
    {
        List<Type> ForbiddenFoils { get; }
    }
}
