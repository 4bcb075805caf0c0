/*
 * A numeric editor for the reshape tool that keeps a segment index and pans the active 2D view on
 * arrow keys. Every key press is then forwarded to ViewSpecificKeysDown.
 */
using System.Windows.Forms;
using Cad.CyGUI.Controls;

namespace Cad.CyCore
{
	public class NumericReshapeToolEditor : NumericEditor
	{
	    public int SegmentIndex { get; set; }
	    public PreviewKeyDownEventHandler ViewSpecificKeysDown;

		public NumericReshapeToolEditor(int segmentIndex)
		{
			SegmentIndex = segmentIndex;
		}

        protected override void edtNum_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			var map = Application.ActiveViewMap as ViewMap2D;
			if (map != null)
			{
				// Key values 37 to 40 are left, up, right and down; each one pans by 20, with the
				// sign setting the direction.
				if (e.KeyValue == 37)
				{
					map.PanStepX(20, true);
				}
				else if (e.KeyValue == 38)
				{
					map.PanStepY(20, true);
				}
				else if (e.KeyValue == 39)
				{
					map.PanStepX(-20, true);
				}
				else if (e.KeyValue == 40)
				{
					map.PanStepY(-20, true);
				}
			}

			if (ViewSpecificKeysDown != null)
			{
                ViewSpecificKeysDown(this, e);
			}
		}
	}
}
