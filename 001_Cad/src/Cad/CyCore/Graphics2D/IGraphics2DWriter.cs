/*
 * Writer contract saving a V2DObjectList to a named file, returning bool.
 */
using Cad.CyUtil.IO;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Graphics2D
{
	public interface IGraphics2DWriter : IWriter
	{
		bool Write(V2DObjectList v2dObjects, string fileName);
	}
}
