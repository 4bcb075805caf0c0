/*
 * Edits a Snap3dSettings object with six rows, one per setting, added by the constructor. Exchange
 * reads the settings into the controls when toData is false and writes the controls back into the
 * settings when it is true.
 */
using System.Windows.Forms;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Controls.ColorSelection;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings
{
	/// <summary>
	/// Page of the 3D snap settings: whether and how the snap points show, and the measurements.
	/// </summary>
	public class Snap3dSettingsPage : PropertyRowsPage
	{
		private readonly CheckBox chkSnapPointsVisible, chkShowMeasurements;
		private readonly NumericEditor numRadius, numTransparency;
		private readonly ColorSelector colSnapPoint, colHighlight;

		public Snap3dSettingsPage()
		{
			Text = ResourceHelper.GetString("strSnap3dSettings");
			chkSnapPointsVisible = AddRow("strSnapPointsVisible", new CheckBox());
			// The radius is an integer from 1 to 100, and the transparency further down is a
			// double from 0 to 1.
			numRadius = AddRow("strSnapPointRadius", Number(NumericValueType.Integer, 1, 100));
			colSnapPoint = AddRow("strSnapPointColor", new ColorSelector());
			colHighlight = AddRow("strSnapPointHighlightColor", new ColorSelector());
			numTransparency = AddRow("strSnapPointTransparency", Number(NumericValueType.Double, 0, 1));
			chkShowMeasurements = AddRow("strShowMeasurements", new CheckBox());
		}

		protected override void Exchange(bool toData)
		{
			// Throws InvalidCastException if the page's Data is not a Snap3dSettings.
			Snap3dSettings s = (Snap3dSettings)Data;
			if (toData)
			{
				s.SnapPointsVisible = chkSnapPointsVisible.Checked;
				s.SnapPointRadius = (int)numRadius.Value;
				s.SnapPointColor = colSnapPoint.Color;
				s.SnapPointHighlightColor = colHighlight.Color;
				s.SnapPointTransparency = numTransparency.Value;
				s.ShowMeasurements = chkShowMeasurements.Checked;
			}
			else
			{
				// This block is the reverse of the one above, one line per setting, so adding a
				// row means adding a line to both blocks.
				chkSnapPointsVisible.Checked = s.SnapPointsVisible;
				numRadius.Value = s.SnapPointRadius;
				colSnapPoint.Color = s.SnapPointColor;
				colHighlight.Color = s.SnapPointHighlightColor;
				numTransparency.Value = s.SnapPointTransparency;
				chkShowMeasurements.Checked = s.ShowMeasurements;
			}
		}
	}
}
