/*
 * Holds V2DObject entries, copies them deeply through CollList's DeepCopy, and moves all of them
 * at once by applying one matrix to each object.
 */
using System;
using Cad.CyCore.V2D;
using Cad.CyMath;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of V2DObject.
	/// </summary>
	[Serializable]
	public class V2DObjectCollList : CollList<V2DObject>, IV2DObjectList
	{
		public V2DObjectCollList()
		{
		}

		public V2DObjectCollList(int capacity) : base(capacity)
		{
		}

		/// <summary>
		/// The base copies the source into a temporary list before adding, so passing this list
		/// itself doubles it; entries bypass the Add override.
		/// </summary>
		public virtual void AddRange(V2DObjectCollList collection)
		{
			base.AddRange(collection);
		}

		/// <summary>
		/// Deep copy: each object is cloned.
		/// </summary>
		public V2DObjectCollList Copy()
		{
			return DeepCopy(new V2DObjectCollList(Count));
		}

		/// <summary>
		/// Changes each object in place; nothing is copied, so call Copy first to keep the
		/// originals.
		/// </summary>
		public void Transform(Matrix4 matrix)
		{
			foreach (V2DObject o in this)
			{
				o.Transform(matrix);
			}
		}

		public void Translate(Vector2 offset)
		{
			// A translation with zero Z; offset (5, -2) moves every object 5 along X and 2 down Y.
			Transform(Matrix4.Translation(offset.x, offset.y, 0));
		}

		public void Translate(double dx, double dy)
		{
			Transform(Matrix4.Translation(dx, dy, 0));
		}

		public new IV2DObjectEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IV2DObjectEnumerator
		{
			public TypedEnumerator(V2DObjectCollList list) : base(list)
			{
			}
		}
	}
}
