/*
 * Typed enumerator over IView; MoveNext and Current let foreach use it.
 */
namespace Cad.CyCore.Collections
{
	public interface IIViewEnumerator
	{
    	IView Current { get; }
		bool MoveNext();
		void Reset();
	}
}
