using System;
using System.Globalization;

namespace Cad.CyUtil
{
	/// <summary>The physical magnitudes; the index of a unit in <see cref="GlobalConfig.Units"/>.</summary>
	public enum PhysicalMagnitude
	{
		None, Length, Angle, Area, Mass, Time, Temperature, Velocity, Acceleration, Force, Pressure, Volume, Density, Energy, Power, Illuminance
	}

	/// <summary>The base units in which values are kept internally, by their unit's index in <see cref="GlobalConfig.Units"/>.</summary>
	public enum BaseUnits : byte
	{
		Length = PhysicalMagnitude.Length
	}

	/// <summary>How values are formatted.</summary>
	[Flags]
	public enum UnitFlags
	{
		Default = 0, FormatUsesImperialUnits = 1, FormatCombinesFootAndInch = 2
	}

	/// <summary>The denominator of imperial fractions.</summary>
	public enum FractionalPrecision
	{
		Half = 2, Quarter = 4, Eighth = 8, Sixteenth = 16, ThirtySecond = 32, Max = 64
	}

	/// <summary>One way to present a magnitude: a symbol and its factor to the internal unit.</summary>
	[Serializable]
	public class UnitDescription
	{
		public UnitDescription(byte id, string symbol, string localizedName, double factor, int decimals, bool imperial = false)
		{
			ID = id;
			Symbol = symbol;
			LocalizedName = localizedName;
			Factor = factor;
			Decimals = decimals;
			Imperial = imperial;
		}

		public byte ID { get; }
		public string Symbol { get; }
		public string LocalizedName { get; }
		/// <summary>Internal values are multiplied by this factor to be presented.</summary>
		public double Factor { get; }
		public int Decimals { get; }
		public bool Imperial { get; }
	}

	/// <summary>A unit of a physical magnitude: its descriptions and the one it is presented in.</summary>
	[Serializable]
	public class Unit : ICloneable
	{
		/// <summary>The magnitudes, as the unit types.</summary>
		public enum UnitType
		{
			NONE, LENGTH, ANGLE, AREA, MASS, TIME, TEMPERATURE, VELOCITY, ACCELERATION, FORCE, PRESSURE, VOLUME, DENSITY, ENERGY, POWER, ILLUMINANCE
		}

		/// <summary>Formatting flags shared by all units.</summary>
		public static UnitFlags Flags { get; set; }

		/// <summary>Fraction precision shared by all units.</summary>
		public static FractionalPrecision Precision { get; set; } = FractionalPrecision.Max;

		private byte presentation;

		public Unit(UnitType type, params UnitDescription[] descriptions)
		{
			Type = type;
			Descriptions = descriptions;
		}

		public Unit(Unit source)
		{
			Type = source.Type;
			Descriptions = source.Descriptions;
			presentation = source.presentation;
			UseWrongImperialFraction = source.UseWrongImperialFraction;
		}

		public UnitType Type { get; }
		public UnitDescription[] Descriptions { get; }

		/// <summary>Name of the magnitude.</summary>
		public string LocalizedName
		{
			get { return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Type.ToString().ToLowerInvariant()); }
		}

		/// <summary>The first, internal description.</summary>
		public UnitDescription DefaultDescription
		{
			get { return Descriptions[0]; }
		}

		/// <summary>The description values are presented in.</summary>
		public UnitDescription PresentationDescription
		{
			get { return Descriptions[presentation]; }
		}

		/// <summary>Selects the presentation description by its index; an invalid index is ignored.</summary>
		public void SetPresentationDescription(int id)
		{
			if (id >= 0 && id < Descriptions.Length)
				presentation = (byte)id;
		}

		/// <summary>The internal value in the presentation unit.</summary>
		public double GetPresentationValue(double value)
		{
			return value * PresentationDescription.Factor;
		}

		/// <summary>True if the value is shown in feet and inches.</summary>
		public bool ShouldBeFormattedImperial
		{
			get { return PresentationDescription.Imperial || (Type == UnitType.LENGTH && (Flags & UnitFlags.FormatUsesImperialUnits) != 0); }
		}

		/// <summary>Formats the internal value in the presentation unit, with its symbol.</summary>
		public string FormatValue(double value)
		{
			return FormatValue(value, true);
		}

		/// <summary>Formats the internal value in the presentation unit, with its symbol if withSymbol.</summary>
		public string FormatValue(double value, bool withSymbol)
		{
			return FormatValue(value, withSymbol, PresentationDescription.Decimals);
		}

		/// <summary>Formats the internal value in the presentation unit with the given number of decimals.</summary>
		public string FormatValue(double value, bool withSymbol, int decimals)
		{
			if (ShouldBeFormattedImperial)
				return FormatImperial(value);
			string s = GetPresentationValue(value).ToString("F" + decimals, CultureInfo.CurrentCulture);
			return withSymbol ? s + " " + PresentationDescription.Symbol : s;
		}

		/// <summary>When true, imperial values are written as improper fractions (13/8" for 1 5/8").</summary>
		public bool UseWrongImperialFraction { get; set; }

		private string FormatImperial(double meters)
		{
			int den = (int)Precision;
			double inches = meters / 0.0254;
			string sign = inches < 0 ? "-" : string.Empty;
			long total = (long)Math.Round(Math.Abs(inches) * den);
			long whole = total / den, num = total % den;
			int d = den;
			while (num != 0 && num % 2 == 0)
			{
				num /= 2;
				d /= 2;
			}
			if (UseWrongImperialFraction && num != 0)
				return string.Format("{0}{1}/{2}\"", sign, whole * d + num, d);
			string frac = num == 0 ? string.Empty : string.Format(" {0}/{1}", num, d);
			if ((Flags & UnitFlags.FormatCombinesFootAndInch) != 0 && whole >= 12)
				return string.Format("{0}{1}' {2}{3}\"", sign, whole / 12, whole % 12, frac);
			return string.Format("{0}{1}{2}\"", sign, whole, frac);
		}

		/// <summary>Copies the presentation onto a unit of the same type.</summary>
		public void CopyValuesTo(Unit destination)
		{
			destination.presentation = presentation;
		}

		public object Clone()
		{
			return new Unit(this);
		}

		public override bool Equals(object obj)
		{
			Unit u = obj as Unit;
			return u != null && u.Type == Type && u.presentation == presentation;
		}

		public override int GetHashCode()
		{
			return (int)Type ^ (presentation << 8);
		}

		public static bool operator ==(Unit a, Unit b)
		{
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(Unit a, Unit b)
		{
			return !(a == b);
		}

		/// <summary>The default units, indexed by <see cref="PhysicalMagnitude"/>.</summary>
		internal static Unit[] CreateDefaults()
		{
			return new[]
			{
				new Unit(UnitType.NONE, new UnitDescription(0, "", "", 1, 3)),
				new Unit(UnitType.LENGTH, new UnitDescription(0, "m", "Meter", 1, 3), new UnitDescription(1, "cm", "Centimeter", 100, 1),
					new UnitDescription(2, "mm", "Millimeter", 1000, 0), new UnitDescription(3, "km", "Kilometer", 0.001, 4),
					new UnitDescription(4, "in", "Inch", 1 / 0.0254, 2, true), new UnitDescription(5, "ft", "Feet", 1 / 0.3048, 2, true)),
				new Unit(UnitType.ANGLE, new UnitDescription(0, "rad", "Radian", 1, 4), new UnitDescription(1, "°", "Degree", 180 / Math.PI, 2),
					new UnitDescription(2, "gon", "Gon", 200 / Math.PI, 2)),
				new Unit(UnitType.AREA, new UnitDescription(0, "cm²", "Square centimeter", 1e4, 0), new UnitDescription(1, "m²", "Square meter", 1, 2),
					new UnitDescription(2, "ft²", "Square feet", 1 / (0.3048 * 0.3048), 2)),
				new Unit(UnitType.MASS, new UnitDescription(0, "kg", "Kilogram", 1, 2), new UnitDescription(1, "t", "Ton", 0.001, 3)),
				new Unit(UnitType.TIME, new UnitDescription(0, "s", "Second", 1, 1), new UnitDescription(1, "min", "Minute", 1 / 60.0, 2)),
				new Unit(UnitType.TEMPERATURE, new UnitDescription(0, "K", "Kelvin", 1, 1)),
				new Unit(UnitType.VELOCITY, new UnitDescription(0, "m/s", "Meter per second", 1, 2), new UnitDescription(1, "km/h", "Kilometer per hour", 3.6, 1)),
				new Unit(UnitType.ACCELERATION, new UnitDescription(0, "m/s²", "Meter per square second", 1, 2)),
				new Unit(UnitType.FORCE, new UnitDescription(0, "N", "Newton", 1, 1), new UnitDescription(1, "kN", "Kilonewton", 0.001, 3)),
				new Unit(UnitType.PRESSURE, new UnitDescription(0, "Pa", "Pascal", 1, 0), new UnitDescription(1, "bar", "Bar", 1e-5, 3)),
				new Unit(UnitType.VOLUME, new UnitDescription(0, "m³", "Cubic meter", 1, 3), new UnitDescription(1, "l", "Liter", 1000, 1)),
				new Unit(UnitType.DENSITY, new UnitDescription(0, "kg/m³", "Kilogram per cubic meter", 1, 1)),
				new Unit(UnitType.ENERGY, new UnitDescription(0, "J", "Joule", 1, 0), new UnitDescription(1, "kWh", "Kilowatt hour", 1 / 3.6e6, 3)),
				new Unit(UnitType.POWER, new UnitDescription(0, "W", "Watt", 1, 0), new UnitDescription(1, "kW", "Kilowatt", 0.001, 2)),
				new Unit(UnitType.ILLUMINANCE, new UnitDescription(0, "lx", "Lux", 1, 0), new UnitDescription(1, "klx", "Kilolux", 0.001, 2)),
			};
		}
	}
}
