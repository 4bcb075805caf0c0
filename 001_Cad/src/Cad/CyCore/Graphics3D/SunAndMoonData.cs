/*
 * Holds the settings for sun, moon and ambient lighting of a 3D view: location, date and time,
 * colours, intensities and on/off switches. The same set of fields moves through four paths: a
 * copy for dialogs and cloning, binary serialization, configuration defaults, and a dialog page
 * that edits this instance. ApplyToViewMap turns the settings into the view map's light sources.
 * It computes a sun direction from time and location, and it gets a moon direction from a helper.
 */
using System.Drawing;
using System.Runtime.Serialization;
using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyGUI.Base;
using Cad.CyUtil.Configuration;
using Cad.CyVisu.Public;
using Cad.MiveTro;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics3D
{
	[System.Serializable]
	public class SunAndMoonData: BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		#region Fields

		private string city;
		private string country;
		private double timeZone;

		private double longitude;
		private double latitude;

		private System.DateTime time;

		private bool useSunAndMoon;

		private System.Drawing.Color ambientColor;
		private double ambientIntensity;

		private System.Drawing.Color sunColor;
		private double sunIntensity;

		private System.Drawing.Color moonColor;	
		private double moonIntensity;

		private bool sunAutoOff;
		private bool moonAutoOff;
		private bool moonCastsShadow;

		#endregion // Fields

		#region Constructors

		/// <summary>
		/// Latitude and longitude are stored in radians, converted here from degrees. The time
		/// defaults to the moment the instance is created.
		/// </summary>
		public SunAndMoonData() : base(typeof(BView3D), 0)
		{
			city = "Hameln";
			country = "Deutschland";
			timeZone = -1;
			latitude = Util.DegreesToRadians(52.1f);
			longitude = Util.DegreesToRadians(9.35);
			time = System.DateTime.Now;
			useSunAndMoon = false;

			ambientColor = System.Drawing.Color.White;
			ambientIntensity = 0.6;

			sunColor = System.Drawing.Color.White;
			sunIntensity = 0.6;

			moonColor = System.Drawing.Color.WhiteSmoke;
			moonIntensity = 0.1;

			sunAutoOff = true;
			moonAutoOff = true;
			moonCastsShadow = true;
		}

		/// <summary>
		/// Copies every field through the private CopyValuesTo overload, so this copy stays in step
		/// with whatever that overload copies.
		/// </summary>
		public SunAndMoonData(SunAndMoonData source) : base(source)
		{
			if (source == null)
			{
				throw new BaseArgumentNullException("source");
			}
			source.CopyValuesTo(this);
		}

		/// <summary>
		/// Each key read here must match the key that GetObjectData writes. A renamed or missing
		/// key makes the matching info.Get call fail while the object is deserialized.
		/// </summary>
		public SunAndMoonData(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			city = info.GetString("City");
			country = info.GetString("Country");
			timeZone = info.GetDouble("TimeZone");
			longitude = info.GetDouble("Longitude");
			latitude = info.GetDouble("Latitude");
			time = (System.DateTime)info.GetValue("Time", typeof(System.DateTime));
			useSunAndMoon = info.GetBoolean("UseSunAndMoon");
			ambientColor = (System.Drawing.Color)info.GetValue("AmbientColor", typeof(System.Drawing.Color));
			ambientIntensity = info.GetDouble("AmbientIntensity");
			sunColor = (System.Drawing.Color)info.GetValue("SunColor", typeof(System.Drawing.Color));
			sunIntensity = info.GetDouble("SunIntensity");
			moonColor = (System.Drawing.Color)info.GetValue("MoonColor", typeof(System.Drawing.Color));
			moonIntensity = info.GetDouble("MoonIntensity");

			sunAutoOff = info.GetBoolean("SunAutoOff");
			moonAutoOff = info.GetBoolean("MoonAutoOff");
			moonCastsShadow = info.GetBoolean("MoonCastsShadow");
		}

		#endregion // Constructors

		#region Properties

		public string City
		{
			get { return city; }
			set { city = value; }
		}
		
		public string Country
		{
			get { return country; }
			set { country = value; }
		}

		public double TimeZone
		{
			get { return timeZone; }
			set { timeZone = value; }
		}

		public double Longitude
		{
			get { return longitude; }
			set { longitude = value; }
		}

		public double Latitude
		{
			get { return latitude; }
			set { latitude = value; }
		}

		public System.DateTime Time
		{
			get { return time; }
			set { time = value; }
		}

		public bool UseSunAndMoon
		{
			get { return useSunAndMoon; }
			set { useSunAndMoon = value; }
		}

		public System.Drawing.Color AmbientColor
		{
			get { return ambientColor; }
			set { ambientColor = value; }
		}

		public double AmbientIntensity
		{
			get { return ambientIntensity; }
			set { ambientIntensity = value; }
		}

		public System.Drawing.Color SunColor
		{
			get { return sunColor; }
			set { sunColor = value; }
		}

		public double SunIntensity
		{
			get { return sunIntensity; }
			set { sunIntensity = value; }
		}

		public System.Drawing.Color MoonColor
		{
			get { return moonColor; }
			set { moonColor = value; }
		}

		public double MoonIntensity
		{
			get { return moonIntensity; }
			set { moonIntensity = value; }
		}

		public bool SunAutoOff
		{
			get { return sunAutoOff; }
			set { sunAutoOff = value; }
		}

		public bool MoonAutoOff
		{
			get { return moonAutoOff; }
			set { moonAutoOff = value; }
		}

		public bool MoonCastsShadow
		{
			get { return moonCastsShadow; }
			set { moonCastsShadow = value; }
		}

	
		/// <summary>
		/// Joins the short date and the short time with a comma, both in the current culture's
		/// format.
		/// </summary>
		public string ShortDateTimeString
		{
			get { return string.Format("{0}, {1}", time.ToShortDateString(), time.ToShortTimeString()); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Throws on null and does nothing when the destination is this object. It also does
		/// nothing when the destination is some other CyDialogData type, so no exception is raised
		/// and no values are copied.
		/// </summary>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
			{
				throw (new BaseArgumentNullException("destination"));
			}

			if (destination == this)
			{
				return;
			}

			SunAndMoonData dest = destination as SunAndMoonData;
			if (dest == null)
			{
				return;
			}

			CopyValuesTo(dest);
		}

		/// <summary>
		/// Copies all sixteen fields. A new field must be added here and also to the serialization
		/// constructor, GetObjectData, ReadDefaults and WriteDefaults.
		/// </summary>
		private void CopyValuesTo(SunAndMoonData dest)
		{
			dest.city = city;
			dest.country = country;
			dest.timeZone = timeZone;
			dest.longitude = longitude;
			dest.latitude = latitude;
			dest.time = time;
			dest.useSunAndMoon = useSunAndMoon;
			dest.ambientColor = ambientColor;
			dest.ambientIntensity = ambientIntensity;
			dest.sunColor = sunColor;
			dest.sunIntensity = sunIntensity;
			dest.moonColor = moonColor;
			dest.moonIntensity = moonIntensity;
			dest.sunAutoOff = sunAutoOff;
			dest.moonAutoOff = moonAutoOff;
			dest.moonCastsShadow = moonCastsShadow;
		}

		/// <summary>
		/// Builds the lighting dialog page bound to this instance and hangs it under the parent
		/// page node when one exists. Otherwise the page goes into the container's top level. It
		/// returns false only when args is null.
		/// </summary>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			if (args == null)
			{
				return false;
			}

			SunAndMoonPropertyPage page = new SunAndMoonPropertyPage();
			page.SetDataReference(this);
			page.ListImage = ResourceHelper.LoadBitmap("imgSunAndMoonPage");
			page.TreeImage = null;

			if (args.ParentPageNode != null) // can be null if properties of 2D layout block are edited
			{
				args.ParentPageNode.PageNodes.Add(page);
			}
			else
			{
				args.PageContainer.PageNodes.Add(page);
			}
			return true;
		}

		/// <summary>
		/// Loads every field from the configuration category. Each field falls back to the value
		/// given here when its key is absent. These fallbacks are not the constructor's values: for
		/// example, UseSunAndMoon falls back to true and AmbientIntensity to 0.15. When the
		/// category is null, it returns false and leaves all fields unchanged.
		/// </summary>
		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory cat = eventArgs.ConfigCategory;
			if (cat == null)
			{
				return false;
			}
			city = cat.GetValue("City", string.Empty);
			country = cat.GetValue("Country", string.Empty);
			timeZone = cat.GetValue("TimeZone", 0.0);
			longitude = cat.GetValue("Longitude", 0.0);
			latitude = cat.GetValue("Latitude", 0.0);
			time = cat.GetValue("Time", System.DateTime.Now);
			useSunAndMoon = cat.GetValue("UseSunAndMoon", true);
			ambientColor = cat.GetValue("AmbientColor", Color.LightGoldenrodYellow);
			ambientIntensity = cat.GetValue("AmbientIntensity", 0.15);
			sunColor = cat.GetValue("SunColor", Color.White);
			sunIntensity = cat.GetValue("SunIntensity", 1.0);
			moonColor = cat.GetValue("MoonColor", Color.WhiteSmoke);
			moonIntensity = cat.GetValue("MoonIntensity", 0.1);
			sunAutoOff = cat.GetValue("SunAutoOff", true);
			moonAutoOff = cat.GetValue("MoonAutoOff", true);
			moonCastsShadow = cat.GetValue("MoonCastsShadow", true);
			return true;
		}

		/// <summary>
		/// Writes every field under the same keys that ReadDefaults reads. It then returns the
		/// result of persisting the configuration, so false means either there was no category or
		/// persisting failed.
		/// </summary>
		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory cat = eventArgs.ConfigCategory;
			if (cat == null)
			{
				return false;
			}
			cat.SetValue("City", city);
			cat.SetValue("Country", country);
			cat.SetValue("TimeZone", timeZone);
			cat.SetValue("Longitude", longitude);
			cat.SetValue("Latitude", latitude);
			cat.SetValue("Time", time);
			cat.SetValue("UseSunAndMoon", useSunAndMoon);
			cat.SetValue("AmbientColor", ambientColor);
			cat.SetValue("AmbientIntensity", ambientIntensity);
			cat.SetValue("SunColor", sunColor);
			cat.SetValue("SunIntensity", sunIntensity);
			cat.SetValue("MoonColor", moonColor);
			cat.SetValue("MoonIntensity", moonIntensity);
			cat.SetValue("SunAutoOff", sunAutoOff);
			cat.SetValue("MoonAutoOff", moonAutoOff);
			cat.SetValue("MoonCastsShadow", moonCastsShadow);
			return cat.Configuration.PersistChanges();
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("City", city);
			info.AddValue("Country", country);
			info.AddValue("TimeZone", timeZone);
			info.AddValue("Longitude", longitude);
			info.AddValue("Latitude", latitude);
			info.AddValue("Time", time);
			info.AddValue("UseSunAndMoon", useSunAndMoon);
			info.AddValue("AmbientColor", ambientColor);
			info.AddValue("AmbientIntensity", ambientIntensity);
			info.AddValue("SunColor", sunColor);
			info.AddValue("SunIntensity", sunIntensity);
			info.AddValue("MoonColor", moonColor);
			info.AddValue("MoonIntensity", moonIntensity);
			info.AddValue("SunAutoOff", sunAutoOff);
			info.AddValue("MoonAutoOff", moonAutoOff);
			info.AddValue("MoonCastsShadow", moonCastsShadow);
		}

		public override object Clone()
		{
			return new SunAndMoonData(this);
		}

		/// <summary>
		/// When the feature is off, the view's lights are reset and no light here is touched.
		/// Otherwise the ambient light and light sources 0 to 2 are set, and light source 3 is
		/// always switched off.
		/// </summary>
		public void ApplyToViewMap(ViewMap3D viewMap)
		{
			if (useSunAndMoon == false)
			{
				viewMap.ResetLights();
				return;
			}
			System.DateTime dateTime = time;

			// ambient color
			ILightNode light;
			light = viewMap.AmbientLightSource;
			light.LightColor.CopyValuesFrom(ambientColor);
			light.AmbientIntensity = ambientIntensity;

			// Sun light
			Vector3 sunRay = ComputeFromTime(dateTime, longitude, latitude);
			// The north arrow's rotation turns the sun ray about Z, which keeps the sun's
			// direction tied to the drawing's north. The ray is left as it is when there is no
			// arrow, no transformation or a rotation of zero.
			BNorthArrow northArrow = BNorthArrow.FindNorthArrow(viewMap.View.Document);
			if (northArrow != null && northArrow.Transformation != null && northArrow.Transformation.Rotation != 0.0)
			{
				sunRay.RotateZ(-northArrow.Transformation.Rotation);
			}

			// Main sun light, which casts shadows. Its direction is the reversed sun ray. The sun
			// ray's z is the sine of the elevation, so a reversed z above zero means the sun is
			// below the horizon, and with SunAutoOff the light is disabled.
			light = viewMap.LightSource0;
			light.LightColor.CopyValuesFrom(sunColor);
			light.Intensity = sunIntensity;
			light.Enabled = true;
			light.CastsShadows = true;
			light.Direction = sunRay.Inverted();
			if (sunAutoOff && light.Direction.z > 0.0)
			{
				light.Enabled = false;
			}

			// Second sun light with the same direction and auto-off rule, at half intensity and
			// with no shadows. For example, SunIntensity 0.6 gives 0.3 here.
			light = viewMap.LightSource1;
			light.LightColor.CopyValuesFrom(sunColor);
			light.Intensity = sunIntensity / 2.0;
			light.Enabled = true;
			light.CastsShadows = false;
			light.Direction = sunRay.Inverted();
			if (sunAutoOff && light.Direction.z > 0.0)
			{
				light.Enabled = false;
			}

			// Moon light
			Vector3 moonRay = Util.GetMoonDirection(dateTime, longitude, latitude);

			// Moon light, whose shadow casting follows MoonCastsShadow. With MoonAutoOff, it is
			// disabled when the z of its reversed direction is below zero.
			light = viewMap.LightSource2;
			light.LightColor.CopyValuesFrom(moonColor);
			light.Intensity = moonIntensity;
			light.Enabled = true;
			light.CastsShadows = moonCastsShadow;
			light.Direction = moonRay.Inverted();
			if (moonAutoOff && light.Direction.z < 0.0)
			{
				light.Enabled = false;
			}

			viewMap.LightSource3.Enabled = false;
		}

		/// <summary>
		/// Computes the ray of the sun (not moon!) from the given place(latitude/longitude) a given date/time.
		/// </summary>
		/// <param name="dateTime">Date and time without locations reference - take local time for best results</param>
		/// <param name="longitude">geographic longitude of the given location in radiant</param>
		/// <param name="latitude">geographic latitude of the given location in radiant</param>
		/// <returns>normalized vector of the sun ray for that date/time from that location</returns>
		private static Vector3 ComputeFromTime(System.DateTime dateTime, double longitude, double latitude)
		{
			// Rescales the day number onto 365 days and truncates it to a whole number. For
			// example, DayOfYear 100 gives 100 / 366 * 365 = 99.73, which becomes 99, and day 366
			// becomes 365.
			double day_of_year = (int)((double)dateTime.DayOfYear / 366.0 * 365.0);
			double equ_of_time = 0.17 * Util.Sin(4.0 * Util.PI * (day_of_year - 80.0) / 373.0)
								- 0.129 * Util.Sin(Util.TwoPI * (day_of_year - 8.0) / 355.0);
			// Hours as a fraction, corrected by the time equation term and the longitude term. For
			// example, 14:30:00 contributes 14.5 before those corrections.
			double time_along = dateTime.Hour
						+ ((double)dateTime.Minute / 60.0)
						+ ((double)dateTime.Second / 3600.0)
						+ equ_of_time - longitude / 15.0;

			// Compute declination
			double decl_angle = 0.4093 * Util.Sin(Util.TwoPI * (day_of_year - 81.0) / 368.0);

			// Compute solar elevation
			double sun_elevation_angle =
				Util.ASin(Util.Sin(latitude) * Util.Sin(decl_angle) -
				Util.Cos(latitude) * Util.Cos(decl_angle) * Util.Cos(Util.PI * time_along / 12.0));

			// Compute azimuth from sun's position
			double a1 = -Util.Cos(decl_angle) * Util.Sin(Util.PI * time_along / 12.0);
			double a2 = -(Util.Cos(latitude) * Util.Sin(decl_angle) +
					Util.Sin(latitude) * Util.Cos(decl_angle) * Util.Cos(Util.PI * time_along / 12.0));
			// Atan2 returns values in (-PI, PI]. Negative results are moved into [0, 2 PI), then
			// PI minus the angle maps the result back into (-PI, PI].
			double sun_azimuth_angle = Util.Atan2(a1, a2);

			if (sun_azimuth_angle < 0.0)
			{
				sun_azimuth_angle += Util.TwoPI;
			}

			sun_azimuth_angle = Util.PI - sun_azimuth_angle;

			// Builds the ray from elevation and azimuth, with z up. An elevation of zero gives a
			// horizontal ray with z = 0.
			Vector3 sunRay = new Vector3 { x = -Util.Cos(sun_elevation_angle) * Util.Sin(sun_azimuth_angle),
					y = Util.Cos(sun_elevation_angle) * Util.Cos(sun_azimuth_angle),
					z = Util.Sin(sun_elevation_angle) };

			sunRay.Normalize();
			return sunRay;
		}

		#endregion // Methods
	}
}
