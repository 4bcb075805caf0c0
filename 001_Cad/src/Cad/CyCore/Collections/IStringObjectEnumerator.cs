/*
 * Typed enumerator over StringObjectPair entries that also exposes the current entry's Key and
 * Value directly.
 */
namespace Cad.CyCore.Collections
{
	public interface IStringObjectEnumerator
	{
    	StringObjectPair Current { get; }
	    StringObjectPair Entry { get; }
	    string Key { get; }
	    object Value { get; }
		bool MoveNext();
		void Reset();
	}
}
