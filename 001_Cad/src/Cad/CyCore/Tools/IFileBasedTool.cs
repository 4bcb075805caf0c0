/*
 * Tool contract with a single Initialize call that takes a file name.
 */
using Cad.CyGUI.Drawing;

namespace Cad.CyCore.Tools
{
	public interface IFileBasedTool
	{
		void Initialize(string fileName);
	}
}
