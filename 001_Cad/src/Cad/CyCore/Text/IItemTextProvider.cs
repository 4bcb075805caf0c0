/*
 * A single read-write ItemText string for objects that carry an item text.
 */
using Cad.CyCore.Text;
using Cad.CyMath;

namespace Cad.CyCore.Text
{
	public interface IItemTextProvider
	{
		#region Public Properties

		string ItemText { get; set; }

		#endregion
	}
}
