/*
 * Typed enumerator over Tool; MoveNext and Current let foreach use it.
 */
using Cad.CyCore.Tools;

namespace Cad.CyCore.Collections
{
	public interface IToolEnumerator
	{
    	Tool Current { get; }
		bool MoveNext();
		void Reset();
	}
}
