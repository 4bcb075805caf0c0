/*
 * Typed enumerator over ToolConstraint; MoveNext and Current let foreach use it.
 */
using Cad.CyCore.Tools;

namespace Cad.CyCore.Collections
{
	public interface IToolConstraintEnumerator
	{
    	ToolConstraint Current { get; }
		bool MoveNext();
		void Reset();
	}
}
