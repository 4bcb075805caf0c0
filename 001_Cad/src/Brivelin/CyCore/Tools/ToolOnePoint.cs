using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.Graphics3D;
using Brivelin.CyGUI.Controls.EditGrid;
using Brivelin.CyMath;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Tools
{
	/// <summary>
	/// Tool to create n de CGeo Punkte
	/// </summary>
    public class ToolOnePoint : Tool
	{
		#region Konstructor, Destruktor 
		public ToolOnePoint(Document doc, BFoil foil, string undoText, Cursor cursor, Tool.ExclusiveMode exclusiveMode)
			: base(doc, foil, undoText, cursor, exclusiveMode)
		{
		}
		#endregion Konstructor

        /// <summary>
        /// Gibt den aktuellen Status an die StatusBar weiter
        /// </summary>
        public override void SetStatusbarText()
        {
            // The hint text is the same every time, since there is no state to show.
            Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolOnePoint"),  
                ResourceHelper.GetString("strStatusHintPoint"));
        }
    }
}
