using System.Windows.Forms;
using System;

using Brivelin.CyGUI.Controls;

namespace Brivelin.CyCore
{
	/// <summary>
	/// Inherites NumericEditor and provides a SegmentIndex property
	/// </summary>
	public class NumericReshapeToolEditor : NumericEditor
	{
        /// <summary>
        /// PreviewKeyDownEventHandler object for individual view-specific keys
        /// </summary> 
        public PreviewKeyDownEventHandler ViewSpecificKeysDown;

		/// <summary>
		/// Initializes a new instance of the <see cref="NumericReshapeToolEditor"/> class.
		/// </summary>
		/// <param name="segmentIndex"></param>
		public NumericReshapeToolEditor(int segmentIndex)
		{
			SegmentIndex = segmentIndex;
		}

		/// <summary>
		/// The index of the segment that is modified with the tool.
		/// </summary>
		public int SegmentIndex
		{ get; set; }

		/// <summary>
		/// Calls the PreviewKeyDown event handlers for key up/down/left/right foe pan step and any additional event handler in ViewSpecificKeysDown 
		/// </summary>
		/// <param name="sender">Object that fires the event</param>
		/// <param name="e">PreviewKeyDownEventArgs object</param>
		protected override void edtNum_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Panning only happens when the active view map is 2D; custom handlers are still
			// called otherwise.
			ViewMap2D actViewMap = Application.ActiveViewMap as ViewMap2D;
            if (actViewMap != null)
            {
                // Viewmanager navigation
                if (e.KeyValue == (Int32)Keys.Left)
                {
                    // The pan step is fixed at 20; Left pans by +20 and Right by -20 in X, Up +20
                    // and Down -20 in Y.
                    actViewMap.PanStepX(20, true);
                }
                else if (e.KeyValue == (Int32)Keys.Up)
                {
                    actViewMap.PanStepY(20, true);
                }
                else if (e.KeyValue == (Int32)Keys.Right) //rechts
                {
                    actViewMap.PanStepX(-20, true);
                }
                else if (e.KeyValue == (Int32)Keys.Down) //unten
                {
                    actViewMap.PanStepY(-20, true);
                }
            }   
            // call the events that are overridden when the class is inherited
			if (ViewSpecificKeysDown != null) //up down left right hardcoded to navigation
			{
				// Handlers run after the arrow keys have panned, so they cannot stop the built-in
				// pan.
				ViewSpecificKeysDown(this, e);
			}
		}
	}
}
