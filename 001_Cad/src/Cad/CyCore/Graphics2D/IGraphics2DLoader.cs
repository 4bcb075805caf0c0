/*
 * Loader contract that reads a named file into a V2DObjectList.
 */
using Cad.CyCore.V2D;
using Cad.CyUtil.IO;

namespace Cad.CyCore.Graphics2D
{
	public interface IGraphics2DLoader: ILoader
	{
		V2DObjectList Load(string fileName);
	}
}
