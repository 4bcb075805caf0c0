/*
 * Typed enumerator over Guid values; MoveNext and Current let foreach use it.
 */
using System;

namespace Cad.CyCore.Collections
{
	public interface IGuidEnumerator
	{
    	Guid Current { get; }
		bool MoveNext();
		void Reset();
	}
}
