using Cad.CyCore.V2D;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyVisu.Public;
using Cad.MiveTro;

namespace Cad.CyCore
{
	/// <summary>
	/// Provies standard highlighting transformations.
	/// </summary>
	public interface IHighlightSubNodeProvider
	{
		/// <summary>
		/// The subnode to highlight.
		/// </summary>
		ISceneNode HighLightNode { get; set; }

        /// <summary>
        /// The current highlight state; ChangeHighlightState changes it for a given 3D view.
        /// </summary>
        bool IsHighlighted { get; set; }
		
        /// <summary>
        /// Changes the subnodes state of a compound node to highlitghted.
        /// </summary>
        /// <param name="state">
        /// The desired state of highlighting.
        /// </param>
        /// <param name="viewMap">
        /// The view in which to operate in.
        /// </param>
        void ChangeHighlightState(
            bool state,
            ViewMap3D viewMap);
	}
}
