/*
 * Multi-selection tool contract that seeds a constraint point and gets the current point for each
 * selection modification. It also exposes the selection list and a reference-point switch.
 */
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.MiveTro.Tools.MultiSelection;

namespace Cad.CyCore.Tools.MultiSelection
{
	public interface IMultiSelectionTool
	{
		void InitializeConstrainPoint(Vector3 point);

		Vector3 GetCurrentPoint(MultiSelectionModification selectionModification);

		bool WithReferencePoint { get; }

		MultiSelectionModificationList MultiSelection { get; }

	}
}
