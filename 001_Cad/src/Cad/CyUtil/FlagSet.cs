using System;

namespace Cad.CyUtil
{
	/// <summary>Tests and changes flags of [Flags] enums.</summary>
	public static class FlagSet
	{
		/// <summary>True if every flag of flags is set in value.</summary>
		public static bool AllFlagsSet<T>(T value, T flags) where T : struct, IConvertible
		{
			long f = flags.ToInt64(null);
			return (value.ToInt64(null) & f) == f;
		}

		/// <summary>True if one of the flags is set in value.</summary>
		public static bool AnyFlagsSet<T>(this T value, T flags) where T : struct, IConvertible
		{
			return (value.ToInt64(null) & flags.ToInt64(null)) != 0;
		}

		private static T Make<T>(long bits)
		{
			return typeof(T).IsEnum ? (T)Enum.ToObject(typeof(T), bits) : (T)Convert.ChangeType(bits, typeof(T));
		}

		/// <summary>Sets the flags in value.</summary>
		public static void SetFlag<T>(ref T value, T flags) where T : struct, IConvertible
		{
			value = Make<T>(value.ToInt64(null) | flags.ToInt64(null));
		}

		/// <summary>Clears the flags in value.</summary>
		public static void RemoveFlag<T>(ref T value, T flags) where T : struct, IConvertible
		{
			value = Make<T>(value.ToInt64(null) & ~flags.ToInt64(null));
		}
	}

	/// <summary>What a tool tip shows about an object.</summary>
	public class ObjectToolTipInfo
	{
		public string ToolTipTitle { get; set; }
		public string ToolTipText { get; set; }
		public System.Drawing.Image ToolTipImage { get; set; }

		/// <summary>The object the tip belongs to.</summary>
		public object Tag { get; set; }

		/// <summary>True if the tip shows nothing.</summary>
		public bool IsEmpty
		{
			get { return string.IsNullOrEmpty(ToolTipTitle) && string.IsNullOrEmpty(ToolTipText) && ToolTipImage == null; }
		}
	}
}
