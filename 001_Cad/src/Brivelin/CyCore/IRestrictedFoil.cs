/*
 * Lists the ViewMan types a foil is allowed in, as System.Type values.
 */
using System.Collections.Generic;
namespace Brivelin.CyCore
{
    public interface IRestrictedFoil
    {
        List<System.Type> AllowedViewMans { get; }
    }
}
