using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Cad.CyMath
{
	/// <summary>The Util tests as extension methods of double.</summary>
	public static class DoubleExtensions
	{
		public static bool NearZero(this double v) { return Util.NearZero(v); }
		public static bool NearEqual(this double a, double b) { return Util.NearEqual(a, b); }
		public static double RadiansToDegrees(this double a) { return Util.RadiansToDegrees(a); }
		public static AngleType GetAngleType(this double angle) { return Util.GetAngleType(angle); }
	}

	/// <summary>How an angle runs in the plane.</summary>
	public enum AngleType { Horizontal, Vertical, Oblique }

	/// <summary>
	/// Numeric helpers shared by the geometry classes; angles are in radians.
	/// </summary>
	public static class Util
	{
		/// <summary>Tolerance of the near-equal comparisons.</summary>
		public const double Epsilon = 1e-8;
		public const double PI = Math.PI;
		public const double TWO_PI = 2 * Math.PI;
		public const double TwoPI = TWO_PI;
		public const double PIhalf = Math.PI / 2;

		/// <summary>Axes or plane a 3D point set is projected along.</summary>
		public enum AxisType { None, AxisX, AxisY, AxisZ, GIS, X = AxisX, Y = AxisY, XY = AxisZ, Z = AxisZ }
		/// <summary>Planes a construction can lie in.</summary>
		public enum PlaneType { PlaneXY, PlaneXZ, PlaneYZ, PlaneSelf, Horizontal = PlaneXZ, Vertical = PlaneYZ, Self = PlaneSelf, XY = PlaneXY, XZ = PlaneXZ, YZ = PlaneYZ }
		/// <summary>Orientation of a polygon's points.</summary>
		public enum WindingRule { ClockWise, CounterClockWise, CounterClockwise = CounterClockWise, COUNTERCLOCKWISE = CounterClockWise }
		/// <summary>Side of a plane a point or shape lies on.</summary>
		public enum PlaneSide { OnPlane, Positive, Negative, Intersect, Front = Positive, Back = Negative }
		/// <summary>Side of a directed line a point lies on.</summary>
		public enum VectorSide { OnLine, Left, Right }

		/// <summary>What ParseNumericString answers for text without a number.</summary>
		public const double NoNumber = 4.711471147114711E+07;

		public static bool NearZero(double v) { return Math.Abs(v) < Epsilon; }
		public static bool NearEqual(double a, double b) { return Math.Abs(a - b) < Epsilon; }
		public static bool NearZero(double v, double tolerance) { return Math.Abs(v) < tolerance; }
		public static double Abs(double v) { return Math.Abs(v); }
		public static int Abs(int v) { return Math.Abs(v); }
		public static double Round(double v, int digits) { return Math.Round(v, digits); }
		/// <summary>v to six decimals: the value a float setting stands for (0.1f gives 0.1, a grid of 0.5 stays 0.5).</summary>
		public static double Round(double v) { return Math.Round(v, 6); }
		public static int RoundToInt(double v) { return (int)Math.Round(v); }
		public static double Max(double a, double b) { return Math.Max(a, b); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static double Min(double a, double b) { return Math.Min(a, b); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static double Clamp(double v, double min, double max) { return v < min ? min : v > max ? max : v; }
		public static double Sqrt(double v) { return Math.Sqrt(v); }
		public static double Sin(double a) { return Math.Sin(a); }
		public static double Cos(double a) { return Math.Cos(a); }
		public static double Tan(double a) { return Math.Tan(a); }
		public static double Atan(double v) { return Math.Atan(v); }
		public static double ASin(double v) { return Math.Asin(Clamp(v, -1, 1)); }
		public static double ACos(double v) { return Math.Acos(Clamp(v, -1, 1)); }
		public static double Atan2(double y, double x) { return Math.Atan2(y, x); }
		public static double RadiansToDegrees(double a) { return a * 180.0 / Math.PI; }
		public static double DegreesToRadians(double a) { return a * Math.PI / 180.0; }

		/// <summary>Whether an angle (radians) runs horizontally, vertically or neither.</summary>
		public static AngleType GetAngleType(double angle)
		{
			double a = NormalizeAngle(angle) % Math.PI;
			return Math.Abs(a) < 1e-6 || Math.Abs(a - Math.PI) < 1e-6 ? AngleType.Horizontal : Math.Abs(a - PIhalf) < 1e-6 ? AngleType.Vertical : AngleType.Oblique;
		}

		/// <summary>The first number in text ('.' or ',' as decimal mark), NoNumber when there is none.</summary>
		public static double ParseNumericString(string text)
		{
			Match m = Regex.Match(text ?? "", @"[-+]?\d+([.,]\d+)?([eE][-+]?\d+)?");
			return m.Success ? double.Parse(m.Value.Replace(',', '.'), CultureInfo.InvariantCulture) : NoNumber;
		}

		/// <summary>
		/// Unit vector towards the moon (x east, y north, z up) at the given time (taken as universal time when
		/// its kind is unspecified) seen from longitude (east positive) and latitude, both in radians; a low
		/// precision lunar theory, good to about a degree.
		/// </summary>
		public static Vector3 GetMoonDirection(DateTime time, double longitude, double latitude)
		{
			double d = ((time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time) - new DateTime(2000, 1, 1, 12, 0, 0)).TotalDays;
			double r = PI / 180;
			double l0 = 218.316 + 13.176396 * d, mm = 134.963 + 13.064993 * d, f = 93.272 + 13.229350 * d;
			double lon = (l0 + 6.289 * Math.Sin(mm * r)) * r, lat = 5.128 * Math.Sin(f * r) * r, eps = 23.439 * r;
			double ra = Math.Atan2(Math.Sin(lon) * Math.Cos(eps) - Math.Tan(lat) * Math.Sin(eps), Math.Cos(lon));
			double dec = ASin(Math.Sin(lat) * Math.Cos(eps) + Math.Cos(lat) * Math.Sin(eps) * Math.Sin(lon));
			double h = (280.16 + 360.9856235 * d) * r + longitude - ra;
			double alt = ASin(Math.Sin(latitude) * Math.Sin(dec) + Math.Cos(latitude) * Math.Cos(dec) * Math.Cos(h));
			double az = Math.Atan2(-Math.Cos(dec) * Math.Sin(h), Math.Cos(latitude) * Math.Sin(dec) - Math.Sin(latitude) * Math.Cos(dec) * Math.Cos(h));
			return new Vector3(Math.Cos(alt) * Math.Sin(az), Math.Cos(alt) * Math.Cos(az), Math.Sin(alt)).Normalized();
		}

		/// <summary>Brings an angle into [0, 2PI).</summary>
		public static double NormalizeAngle(double a)
		{
			a %= TWO_PI;
			return a < 0 ? a + TWO_PI : a;
		}
	}
}
