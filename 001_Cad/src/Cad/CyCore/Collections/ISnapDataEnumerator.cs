/*
 * Typed enumerator over SnapData; MoveNext and Current let foreach use it.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface ISnapDataEnumerator
	{
    	SnapData Current { get; }
		bool MoveNext();
		void Reset();
	}
}
