/*
 * Typed enumerator over BaseProperties; MoveNext and Current let foreach use it.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface IBasePropertiesEnumerator
	{
    	BaseProperties Current { get; }
		bool MoveNext();
		void Reset();
	}
}
