/*
 * Edits a SunAndMoonData object through a column of labelled rows. The constructor adds one
 * control per setting with AddRow, which hands the control back so it can be kept in a field.
 * Exchange then copies every value between those controls and Data: with false it fills the
 * controls from the data, and with true it writes them back. The two branches therefore have to
 * stay in step field for field.
 */
using System.Windows.Forms;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Controls.ColorSelection;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics3D
{
	/// <summary>
	/// Page of the sun and moon lighting: place (latitude and longitude in radians), time, and the
	/// colours, intensities and switches of the ambient, sun and moon lights.
	/// </summary>
	public class SunAndMoonPropertyPage : PropertyRowsPage
	{
		private readonly CheckBox chkUseSunAndMoon;
		private readonly TextBox edtCity, edtCountry;
		private readonly NumericEditor numTimeZone, numLatitude, numLongitude;
		private readonly DateTimePicker dtpTime;
		private readonly ColorSelector colAmbient, colSun, colMoon;
		private readonly NumericEditor numAmbient, numSun, numMoon;
		private readonly CheckBox chkSunAutoOff, chkMoonAutoOff, chkMoonCastsShadow;

		public SunAndMoonPropertyPage()
		{
			Text = ResourceHelper.GetString("strSunAndMoon");
			chkUseSunAndMoon = AddRow("strUseSunAndMoon", new CheckBox());
			edtCity = AddRow("strCity", new TextBox());
			edtCountry = AddRow("strCountry", new TextBox());
			// The time zone offset is a double between -12 and 14, so fractional offsets such as
			// 5.5 fit as well as whole hours.
			numTimeZone = AddRow("strTimeZone", Number(NumericValueType.Double, -12, 14));
			// Latitude is an angle kept between -PIhalf and PIhalf, while longitude on the next
			// row spans the wider range from -PI to PI.
			numLatitude = AddRow("strLatitude", Number(NumericValueType.Angle, -Cad.CyMath.Util.PIhalf, Cad.CyMath.Util.PIhalf));
			numLongitude = AddRow("strLongitude", Number(NumericValueType.Angle, -Cad.CyMath.Util.PI, Cad.CyMath.Util.PI));
			dtpTime = AddRow("strDateTime", new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "g" });
			colAmbient = AddRow("strAmbientColor", new ColorSelector());
			// Each intensity row, here and for the sun and moon, takes values from 0 to 1.
			numAmbient = AddRow("strAmbientIntensity", Number(NumericValueType.Double, 0, 1));
			colSun = AddRow("strSunColor", new ColorSelector());
			numSun = AddRow("strSunIntensity", Number(NumericValueType.Double, 0, 1));
			chkSunAutoOff = AddRow("strSunAutoOff", new CheckBox());
			colMoon = AddRow("strMoonColor", new ColorSelector());
			numMoon = AddRow("strMoonIntensity", Number(NumericValueType.Double, 0, 1));
			chkMoonAutoOff = AddRow("strMoonAutoOff", new CheckBox());
			chkMoonCastsShadow = AddRow("strMoonCastsShadow", new CheckBox());
		}

		protected override void Exchange(bool toData)
		{
			// The cast expects the page to have been given a SunAndMoonData, and any other type of
			// Data throws InvalidCastException here.
			SunAndMoonData d = (SunAndMoonData)Data;
			if (toData)
			{
				d.UseSunAndMoon = chkUseSunAndMoon.Checked;
				d.City = edtCity.Text;
				d.Country = edtCountry.Text;
				// The numeric values go into the data as the editors hold them, limited only by
				// the ranges the constructor gave each editor.
				d.TimeZone = numTimeZone.Value;
				d.Latitude = numLatitude.Value;
				d.Longitude = numLongitude.Value;
				d.Time = dtpTime.Value;
				d.AmbientColor = colAmbient.Color;
				d.AmbientIntensity = numAmbient.Value;
				d.SunColor = colSun.Color;
				d.SunIntensity = numSun.Value;
				d.SunAutoOff = chkSunAutoOff.Checked;
				d.MoonColor = colMoon.Color;
				d.MoonIntensity = numMoon.Value;
				d.MoonAutoOff = chkMoonAutoOff.Checked;
				d.MoonCastsShadow = chkMoonCastsShadow.Checked;
			}
			else
			{
				// This branch mirrors the one above, reading back every field written there in the
				// same order, so a new row needs a line in both branches.
				chkUseSunAndMoon.Checked = d.UseSunAndMoon;
				edtCity.Text = d.City;
				edtCountry.Text = d.Country;
				numTimeZone.Value = d.TimeZone;
				numLatitude.Value = d.Latitude;
				numLongitude.Value = d.Longitude;
				dtpTime.Value = d.Time;
				colAmbient.Color = d.AmbientColor;
				numAmbient.Value = d.AmbientIntensity;
				colSun.Color = d.SunColor;
				numSun.Value = d.SunIntensity;
				chkSunAutoOff.Checked = d.SunAutoOff;
				colMoon.Color = d.MoonColor;
				numMoon.Value = d.MoonIntensity;
				chkMoonAutoOff.Checked = d.MoonAutoOff;
				chkMoonCastsShadow.Checked = d.MoonCastsShadow;
			}
		}
	}
}
