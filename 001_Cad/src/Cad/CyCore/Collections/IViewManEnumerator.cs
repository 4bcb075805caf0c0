/*
 * Typed enumerator over ViewMan; MoveNext and Current let foreach use it.
 */
namespace Cad.CyCore.Collections
{
	public interface IViewManEnumerator
	{
    	ViewMan Current { get; }
		bool MoveNext();
		void Reset();
	}
}
