/*
 * A plain one-point tool that only writes a hint to the status bar, and it ignores any exception
 * thrown while doing so.
 */
namespace Cad.CyCore.Tools {
	using Cad.CyCore.Cursors;
	using Cad.CyMath;
	using Cad.CyUtil;
	using System.Windows.Forms;
	using Application = Cad.CyCore.Application;
	using Cad.CyCore.Resources;

	public class ToolOnePoint : Tool {
		public ToolOnePoint(Document doc, BFoil foil, string undoText, Cad.CyCore.Cursors.Cursor cursor, ExclusiveMode exclusiveMode) : base(doc, foil, undoText, cursor, exclusiveMode) {
		}

		public override void SetStatusbarText() {
			try { Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolOnePoint"), ResourceHelper.GetString("strStatusHintPoint")); } catch { }
		}
	}
}
