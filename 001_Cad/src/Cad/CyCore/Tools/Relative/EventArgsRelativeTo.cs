/*
 * Bundles a data object and a view map for a handler, plus a slot for returned data.
 */
namespace Cad.CyCore.Tools.Relative
{
	public class EventArgsRelativeTo {
		public object data = null;
		public object returnedData = null;
		public IViewMapGeo viewMap;

		public EventArgsRelativeTo (object data, IViewMapGeo viewMap) {
			this.data = data;
			this.viewMap = viewMap;
		}
	}
}
