/*
 * Typed enumerator over IViewMap; MoveNext and Current let foreach use it.
 */
namespace Cad.CyCore.Collections
{
	public interface IIViewMapEnumerator
	{
    	IViewMap Current { get; }
		bool MoveNext();
		void Reset();
	}
}
