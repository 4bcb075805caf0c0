/*
 * Indexed, editable list contract for ISceneNode, extending IISceneNodeCollection with
 * IList-shaped members typed to the scene node interface instead of object.
 */
using Cad.CyCore;
using Cad.CyVisu.Public;

namespace Cad.CyCore.Collections
{
	public interface IISceneNodeList : IISceneNodeCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        ISceneNode this[int index] { get; set; }
		int Add(ISceneNode value);
		void Clear();
		bool Contains(ISceneNode value);
		int IndexOf(ISceneNode value);
		void Insert(int index, ISceneNode value);
		void Remove(ISceneNode value);
		void RemoveAt(int index);
	}
}
