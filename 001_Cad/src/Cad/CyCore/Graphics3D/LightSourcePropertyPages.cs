/*
 * Builds three nested light pages on PropertyRowsPage: each constructor runs after its base
 * class's, so a spot page lists the ambient rows, then the positional ones, then its own. Exchange
 * works the same way, each override calling the base first and then moving its own fields between
 * the controls and the LightSourceProperties in Data, in the direction toData gives. The
 * positional page ties the radius and sample editors to the smooth-shadow box, both when it is
 * clicked and after each exchange.
 */
using System.Windows.Forms;
using Cad.CyMath;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Controls.ColorSelection;

namespace Cad.CyCore.Graphics3D
{
	/// <summary>
	/// Page of a light without position and direction: name, switch, colour and intensity. The
	/// positional and spot pages add their rows to these.
	/// </summary>
	public class AmbientLightSourcePropertyPage : PropertyRowsPage
	{
		private readonly TextBox edtName;
		private readonly CheckBox chkEnabled;
		private readonly ColorSelector colLightColor;
		private readonly NumericEditor numIntensity;

		public AmbientLightSourcePropertyPage()
		{
			edtName = AddRow("strLightName", new TextBox());
			chkEnabled = AddRow("strLightEnabled", new CheckBox());
			colLightColor = AddRow("strLightColor", new ColorSelector());
			// Intensity is a plain number limited to 0 through 1.
			numIntensity = AddRow("strLightIntensity", Number(NumericValueType.Double, 0, 1));
		}

		protected override void Exchange(bool toData)
		{
			// Data must be a LightSourceProperties; any other data object makes this cast throw.
			LightSourceProperties ls = (LightSourceProperties)Data;
			if (toData)
			{
				ls.Name = edtName.Text;
				ls.Enabled = chkEnabled.Checked;
				ls.LightColor = colLightColor.Color;
				ls.Intensity = numIntensity.Value;
			}
			else
			{
				edtName.Text = ls.Name;
				chkEnabled.Checked = ls.Enabled;
				colLightColor.Color = ls.LightColor;
				numIntensity.Value = ls.Intensity;
			}
		}
	}

	/// <summary>
	/// Page of a light with a position: adds shadows, the preview marker, the position and the
	/// smooth shadow's radius and samples (editable only while smooth shadows are on).
	/// </summary>
	public class PositionalLightSourcePropertyPage : AmbientLightSourcePropertyPage
	{
		private readonly CheckBox chkCastsShadows;
		private readonly CheckBox chkLightPreview;
		private readonly NumericEditor numPositionX, numPositionY, numPositionZ;
		private readonly CheckBox chkCastsSmoothShadows;
		private readonly NumericEditor numRadius;
		private readonly NumericEditor numShadowSamples;

		public PositionalLightSourcePropertyPage()
		{
			chkCastsShadows = AddRow("strCastsShadows", new CheckBox());
			chkLightPreview = AddRow("strShowLightPreview", new CheckBox());
			// Position editors accept any double as a length; the radius below is a length limited
			// to 0 through 1.
			numPositionX = AddRow("strPositionX", Number(NumericValueType.Length, double.MinValue, double.MaxValue));
			numPositionY = AddRow("strPositionY", Number(NumericValueType.Length, double.MinValue, double.MaxValue));
			numPositionZ = AddRow("strPositionZ", Number(NumericValueType.Length, double.MinValue, double.MaxValue));
			chkCastsSmoothShadows = AddRow("strCastsSmoothShadows", new CheckBox());
			numRadius = AddRow("strShadowRadius", Number(NumericValueType.Length, 0, 1));
			// Samples are whole numbers from 1 to 35; Exchange casts the editor's double back to
			// int when writing.
			numShadowSamples = AddRow("strShadowSamples", Number(NumericValueType.Integer, 1, 35));
			// One chained assignment sets both Enabled flags from the box, so the two editors are
			// usable only while smooth shadows are checked.
			chkCastsSmoothShadows.CheckedChanged += delegate { numRadius.Enabled = numShadowSamples.Enabled = chkCastsSmoothShadows.Checked; };
		}

		protected override void Exchange(bool toData)
		{
			// Base rows move first, so name, switch, colour and intensity are exchanged before the
			// positional values.
			base.Exchange(toData);
			LightSourceProperties ls = (LightSourceProperties)Data;
			if (toData)
			{
				ls.CastsShadows = chkCastsShadows.Checked;
				ls.ShowLightPreview = chkLightPreview.Checked;
				ls.Position = new Vector3(numPositionX.Value, numPositionY.Value, numPositionZ.Value);
				ls.CastsSmoothShadows = chkCastsSmoothShadows.Checked;
				ls.Radius = numRadius.Value;
				ls.ShadowSamples = (int)numShadowSamples.Value;
			}
			else
			{
				chkCastsShadows.Checked = ls.CastsShadows;
				chkLightPreview.Checked = ls.ShowLightPreview;
				numPositionX.Value = ls.Position.x;
				numPositionY.Value = ls.Position.y;
				numPositionZ.Value = ls.Position.z;
				chkCastsSmoothShadows.Checked = ls.CastsSmoothShadows;
				numRadius.Value = ls.Radius;
				numShadowSamples.Value = ls.ShadowSamples;
			}
			// Needed after filling too, because setting Checked to the value it already has raises
			// no CheckedChanged, which would leave the editors enabled or disabled as for the
			// previous data.
			numRadius.Enabled = numShadowSamples.Enabled = chkCastsSmoothShadows.Checked;
		}
	}

	/// <summary>
	/// Page of a spot light: adds the direction, as an angle in the XY plane and an elevation (as
	/// on the directional page), and the cone's cutoff angle (degrees) and exponent.
	/// </summary>
	public class SpotLightSourcePropertyPage : PositionalLightSourcePropertyPage
	{
		private readonly NumericEditor numDirectionXY, numDirectionZ;
		private readonly NumericEditor numCutoffAngle, numCutoffExponent;

		public SpotLightSourcePropertyPage()
		{
			// The XY angle spans -Util.PI to Util.PI and the elevation -Util.PIhalf to
			// Util.PIhalf.
			numDirectionXY = AddRow("strDirectionXY", Number(NumericValueType.Angle, -Util.PI, Util.PI));
			numDirectionZ = AddRow("strDirectionZ", Number(NumericValueType.Angle, -Util.PIhalf, Util.PIhalf));
			// Cutoff angle and exponent use the plain Double kind, not Angle, limited to 0 through
			// 180 and 0 through 128.
			numCutoffAngle = AddRow("strCutoffAngle", Number(NumericValueType.Double, 0, 180));
			numCutoffExponent = AddRow("strCutoffExponent", Number(NumericValueType.Double, 0, 128));
		}

		protected override void Exchange(bool toData)
		{
			base.Exchange(toData);
			LightSourceProperties ls = (LightSourceProperties)Data;
			if (toData)
			{
				// Direction is rebuilt as (cos a, sin a, tan e) and then normalized; a = 0 and e =
				// 45° give (1, 0, 1), about (0.707, 0, 0.707) after normalizing.
				ls.Direction.x = Util.Cos(numDirectionXY.Value);
				ls.Direction.y = Util.Sin(numDirectionXY.Value);
				ls.Direction.z = Util.Tan(numDirectionZ.Value);
				ls.Direction.Normalize();
				ls.CutoffAngle = numCutoffAngle.Value;
				ls.CutoffExponent = numCutoffExponent.Value;
			}
			else
			{
				// Inverse of the write: elevation is atan2 of z over the XY length, so (0.707, 0,
				// 0.707) gives 45° and 0, and the vector need not be unit length.
				numDirectionZ.Value = Util.Atan2(ls.Direction.z, Util.Sqrt(ls.Direction.x * ls.Direction.x + ls.Direction.y * ls.Direction.y));
				numDirectionXY.Value = Util.Atan2(ls.Direction.y, ls.Direction.x);
				numCutoffAngle.Value = ls.CutoffAngle;
				numCutoffExponent.Value = ls.CutoffExponent;
			}
		}
	}
}
