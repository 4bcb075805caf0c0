/*
 * Typed enumerator over V2DObjectList; MoveNext and Current let foreach use it.
 */
using Cad.CyCore.V2D;

namespace Cad.CyCore.Collections
{
	public interface IV2DObjectListEnumerator
	{
    	V2DObjectList Current { get; }
		bool MoveNext();
		void Reset();
	}
}
