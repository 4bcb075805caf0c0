/*
 * Typed enumerator over System.Type; MoveNext and Current let foreach use it.
 */
using System;

namespace Cad.CyCore.Collections
{
	public interface ITypeEnumerator
	{
    	Type Current { get; }
		bool MoveNext();
		void Reset();
	}
}
