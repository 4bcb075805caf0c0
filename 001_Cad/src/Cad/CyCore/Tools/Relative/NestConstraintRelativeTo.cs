	using Cad.CyMath;

namespace Cad.CyCore.Tools.Relative {
	public class NestConstraintRelativeTo : ToolConstraint {

		NestToolPointRelativeTo parentTool;

		public NestConstraintRelativeTo(NestToolPointRelativeTo parentTool) {
			this.parentTool = parentTool;
		}

		public Plane Plane { get { return this.parentTool.ReferencePlane; } }

		override public bool ConstrainPoint(Tool tool, ref Vector3 point) {
			if (point != null) {
				ViewMapGeo map = tool.CurrentViewMap as ViewMapGeo;
				if (map == null) return false;

				// In step 0 the snap edge is fetched again for every constrained point, so a newly
				// picked group replaces the previous edge.
				if (this.parentTool.Step == 0) {
					this.parentTool.referenceLine = null; // Reset whenever a new Group is selected
					this.parentTool.referenceLine = this.parentTool.GetSnapEdge();
				}

				this.parentTool.SnapToReferencePlane(map, point);

				// The point is passed on after SnapToReferencePlane even when it was not changed.
				return true;
			} else return false;
		}
	}
}
