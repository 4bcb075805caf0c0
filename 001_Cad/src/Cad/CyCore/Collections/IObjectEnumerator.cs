/*
 * Enumerator over object items; MoveNext and Current let foreach use it.
 */
namespace Cad.CyCore.Collections
{
	public interface IObjectEnumerator
	{
    	object Current { get; }
		bool MoveNext();
		void Reset();
	}
}
