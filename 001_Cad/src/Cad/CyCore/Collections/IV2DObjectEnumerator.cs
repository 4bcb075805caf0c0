/*
 * Typed enumerator over V2DObject; MoveNext and Current let foreach use it.
 */
using Cad.CyCore.V2D;

namespace Cad.CyCore.Collections
{
	public interface IV2DObjectEnumerator
	{
    	V2DObject Current { get; }
		bool MoveNext();
		void Reset();
	}
}
