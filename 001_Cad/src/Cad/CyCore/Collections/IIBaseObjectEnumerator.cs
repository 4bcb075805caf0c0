/*
 * Typed enumerator over IBaseObject; MoveNext and Current let foreach use it.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface IIBaseObjectEnumerator
	{
    	IBaseObject Current { get; }
		bool MoveNext();
		void Reset();
	}
}
