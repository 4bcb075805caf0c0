/*
 * Typed enumerator over TypeStringPair entries that also exposes the current entry's Type key and
 * string value.
 */
using System;

namespace Cad.CyCore.Collections
{
	public interface ITypeStringEnumerator
	{
    	TypeStringPair Current { get; }
	    TypeStringPair Entry { get; }
	    Type Key { get; }
	    string Value { get; }
		bool MoveNext();
		void Reset();
	}
}
