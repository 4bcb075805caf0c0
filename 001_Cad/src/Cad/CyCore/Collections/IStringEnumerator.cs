/*
 * Typed enumerator over strings; MoveNext and Current let foreach use it.
 */
namespace Cad.CyCore.Collections
{
	public interface IStringEnumerator
	{
    	string Current { get; }
		bool MoveNext();
		void Reset();
	}
}
