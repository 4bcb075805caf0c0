/*
 * Simple point tool whose only behaviour beyond the base Tool is the status-bar prompt for step 0.
 */
using Brivelin.CyCore.Cursors;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyVisu;

namespace Brivelin.CyCore.Tools.Relative
{
	public class ToolPointRelativTo : Tool
	{
		private int step;

		public ToolPointRelativTo(Document doc, BFoil foil,
	 string undoText, Cursors.Cursor cursor, ExclusiveMode exclusiveMode) :
			base(doc, foil, undoText, cursor, exclusiveMode)
		{
			step = 0;
		}

		public override void SetStatusbarText()
		{
			// The constructor sets step to 0 and nothing here changes it. Any other step leaves
			// the status bar unchanged.
			switch (step)
			{
				case 0:
					Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolOnePoint"), ResourceHelper.GetString("strStatusHintPoint"));
					break;
				default:
					return;
			}
		}
	}

}
