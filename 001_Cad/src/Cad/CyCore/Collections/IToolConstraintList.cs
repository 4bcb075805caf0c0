/*
 * Indexed, editable list contract for ToolConstraint, extending IToolConstraintCollection with
 * IList-shaped members typed to ToolConstraint, so constraints are added, found and removed
 * without casts.
 */
using Cad.CyCore.Tools;

namespace Cad.CyCore.Collections
{
	public interface IToolConstraintList : IToolConstraintCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        ToolConstraint this[int index] { get; set; }
		int Add(ToolConstraint value);
		void Clear();
		bool Contains(ToolConstraint value);
		int IndexOf(ToolConstraint value);
		void Insert(int index, ToolConstraint value);
		void Remove(ToolConstraint value);
		void RemoveAt(int index);
	}
}
