/*
 * Typed enumerator over SectionBox; MoveNext and Current let foreach use it.
 */
using Cad.CyCore.Sections;

namespace Cad.CyCore.Collections
{
	public interface ISectionBoxEnumerator
	{
    	SectionBox Current { get; }
		bool MoveNext();
		void Reset();
	}
}
