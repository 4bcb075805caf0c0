/*
 * Typed enumerator over BMeasureLine; MoveNext and Current let foreach use it.
 */
using Cad.CyCore.Measurement;
using Cad.MiveTro.Measurement;

namespace Cad.CyCore.Collections
{
	public interface IMeasureLineEnumerator
	{
    	BMeasureLine Current { get; }
		bool MoveNext();
		void Reset();
	}
}
