/*
 * Typed enumerator over V2DBoundingBox; MoveNext and Current let foreach use it.
 */
using Cad.CyCore.V2D;

namespace Cad.CyCore.Collections
{
	public interface IV2DBoundingBoxEnumerator
	{
    	V2DBoundingBox Current { get; }
		bool MoveNext();
		void Reset();
	}
}
