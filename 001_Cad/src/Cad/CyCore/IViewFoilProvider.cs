/*
 * Returns on request the BView foil that belongs to a view.
 */
using System.Windows.Forms;
using Cad.CyGUI.Base;

namespace Cad.CyCore
{
	public interface IViewFoilProvider
	{
		BView GetViewFoil();
	}
}
