/*
 * Gives a view settable hidden and hard-close flags along with a settable Document.
 */
using Cad.CyGUI.Base;

namespace Cad.CyCore
{
	public interface IHideableView
	{
		bool IsHidden { get; set; }
	    bool HardCloseView { get; set; }

	    Document ViewManDoc { get; set; }

	}
}
