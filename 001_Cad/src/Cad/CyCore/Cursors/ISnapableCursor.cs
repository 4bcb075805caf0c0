/*
 * Contract for cursors that give a 3D hull for a point and ViewMapGeo.
 */
using Cad.CyMath;

namespace Cad.CyCore.Cursors
{
	public interface ISnapableCursor
	{
		IGeo3D GetCursorHull(Vector3 point, ViewMapGeo viewMap);
	}
}
