/*
 * Indexed, editable list contract for V2DBoundingBox, extending IV2DBoundingBoxCollection with
 * IList-shaped members typed to V2DBoundingBox, so 2D bounding boxes are added, found, inserted
 * and removed without casts.
 */
using Cad.CyCore;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Collections
{
	public interface IV2DBoundingBoxCollList : IV2DBoundingBoxCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        V2DBoundingBox this[int index] { get; set; }
		int Add(V2DBoundingBox value);
		void Clear();
		bool Contains(V2DBoundingBox value);
		int IndexOf(V2DBoundingBox value);
		void Insert(int index, V2DBoundingBox value);
		void Remove(V2DBoundingBox value);
		void RemoveAt(int index);
	}
}
