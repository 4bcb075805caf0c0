/*
 * Typed enumerator over CustomTask; MoveNext and Current let foreach use it.
 */
namespace Cad.CyCore.Collections
{
	public interface ICustomTaskEnumerator
	{
    	CustomTask Current { get; }
		bool MoveNext();
		void Reset();
	}
}
