/*
 * Typed collection, list and enumerator contracts for MultiSelectionModification items, shaped
 * like the non-generic ICollection, IList and IEnumerator with that item type in place of object.
 * The list adds indexing, insertion and removal to the collection, and the collection hands out
 * the enumerator.
 */
using System;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.MiveTro.Tools.MultiSelection;

namespace Cad.CyCore.Tools.MultiSelection
{
	public interface IMultiSelectionModificationCollection
	{
		#region Public Properties

		int Count { get; }

		Boolean IsSynchronized { get; }

		object SyncRoot { get; }

		#endregion

		#region Public Methods


		void CopyTo(MultiSelectionModification[] array, int arrayIndex);

		/// <summary>
		/// A GetEnumerator that returns a type with Current and MoveNext is enough for foreach to
		/// walk the collection.
		/// </summary>
		IMultiSelectionModificationEnumerator GetEnumerator();


		#endregion
	}

	public interface IMultiSelectionModificationList
		 : IMultiSelectionModificationCollection
	{
		#region Public Properties

		bool IsFixedSize { get; }

		bool IsReadOnly { get; }

		MultiSelectionModification this[int index] { get; set; }

		#endregion

		#region Public Methods

		int Add(MultiSelectionModification value);

		void Clear();

		bool Contains(MultiSelectionModification value);

		int IndexOf(MultiSelectionModification value);

		void Insert(int index, MultiSelectionModification value);

		void Remove(MultiSelectionModification value);

		void RemoveAt(int index);

		#endregion
	}

	public interface IMultiSelectionModificationEnumerator
	{
		#region Public Properties

		MultiSelectionModification Current { get; }

		#endregion

		#region Public Methods

		bool MoveNext();

		void Reset();

		#endregion
	}
}
