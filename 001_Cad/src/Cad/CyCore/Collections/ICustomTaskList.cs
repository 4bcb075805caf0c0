/*
 * Indexed, editable list contract for CustomTask, extending ICustomTaskCollection with
 * IList-shaped members typed to CustomTask.
 */
namespace Cad.CyCore.Collections
{
	public interface ICustomTaskList : ICustomTaskCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        CustomTask this[int index] { get; set; }
		int Add(CustomTask value);
		void Clear();
		bool Contains(CustomTask value);
		int IndexOf(CustomTask value);
		void Insert(int index, CustomTask value);
		void Remove(CustomTask value);
		void RemoveAt(int index);
	}
}
