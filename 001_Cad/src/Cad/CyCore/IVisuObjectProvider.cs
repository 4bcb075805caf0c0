/*
 * Hands out the ISceneNode that visualizes this object.
 */
using Cad.CyVisu.Public;

namespace Cad.CyCore
{
    public interface IVisuObjectProvider
    {
        ISceneNode GetVisualizationObject();
    }
}
