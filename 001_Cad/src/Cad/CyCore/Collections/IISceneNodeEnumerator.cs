/*
 * Typed enumerator over ISceneNode; MoveNext and Current let foreach use it.
 */
using Cad.CyCore;
using Cad.CyVisu.Public;

namespace Cad.CyCore.Collections
{
	public interface IISceneNodeEnumerator
	{
    	ISceneNode Current { get; }
		bool MoveNext();
		void Reset();
	}
}
