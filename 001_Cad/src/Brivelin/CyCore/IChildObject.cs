/*
 * An IBaseObject that also exposes another IBaseObject as its Parent.
 */
namespace Brivelin.CyCore
{
    public interface IChildObject : IBaseObject
    {
        IBaseObject Parent { get; }
    }
}
