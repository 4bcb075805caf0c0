/*
 * A tool whose own behaviour is the status-bar hint: a private step counter starts at 0, and while
 * it is 0 the status bar shows a one-point prompt built from two resource strings.
 */
using Cad.CyCore.Cursors;
using Cursor = Cad.CyCore.Cursors.Cursor;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools.Relative
{
  //	-------------------------
  public class ToolPointRelativTo : Tool
  {
    #region private fields
    private int step;
    #endregion private fields

    #region Constructor
    public ToolPointRelativTo(Document doc, BFoil foil, string undoText, Cursor cursor, ExclusiveMode exclusiveMode)
      : base(doc, foil, undoText, cursor, exclusiveMode)
    {
      step = 0;
    }
    #endregion Constructor

    #region SetStatusbarText 
    public override void SetStatusbarText()
    {
      // For any other step value the status bar text is left as it was.
      if (step == 0)
        Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolOnePoint"), ResourceHelper.GetString("strStatusHintPoint"));
    }
    #endregion SetStatusbarText 
  }
}
