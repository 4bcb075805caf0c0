/*
 * Contract for an item with display text and a missing flag, replaceable at a given index within a
 * parent object.
 */
using Cad.CyMath;

namespace Cad.CyCore.Serialization
{
	public interface IReplaceableItem
	{
		#region Public Properties

		string Text { get; }

		bool IsMissing { get; }

		#endregion

		#region Public Methods

		bool ReplaceItem(object parent, int index);

		#endregion
	}
}
