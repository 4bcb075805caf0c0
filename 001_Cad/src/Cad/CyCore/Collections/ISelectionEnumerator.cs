/*
 * Typed enumerator over Selection; MoveNext and Current let foreach use it.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface ISelectionEnumerator
	{
    	Selection Current { get; }
		bool MoveNext();
		void Reset();
	}
}
