using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Cad.CyCore
{
	/// <summary>
	/// Texts and links of the product version (shop, mail, add-ons), read from VersionResources.xml beside
	/// the program: one element per key under the root, e.g. &lt;strBuyShopURL&gt;...&lt;/strBuyShopURL&gt;.
	/// </summary>
	public static class VersionResources
	{
		private static Dictionary<string, string> values;

		private static readonly string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VersionResources.xml");

		/// <summary>
		/// Text of the button that buys a licence online.
		/// </summary>
		public static string LicenseBuyOnlineText
		{
			get { return ReadOnce("strLicenseBuyOnlineText"); }
		}

		/// <summary>
		/// Address of the online shop that sells licences.
		/// </summary>
		public static string LicenseBuyOnlineURL
		{
			get { return ReadOnce("strLicenseBuyOnlineURL"); }
		}

		/// <summary>
		/// Reads the file; without one, every value is its default.
		/// </summary>
		public static void ReadOpen()
		{
			values = new Dictionary<string, string>();
			if (!File.Exists(fileName))
			{
				return;
			}
			foreach (XElement e in XDocument.Load(fileName).Root.Elements())
			{
				values[e.Name.LocalName] = e.Value;
			}
		}

		/// <summary>
		/// The value of the key, or defaultValue if it is missing, can't be converted or the file isn't open.
		/// </summary>
		public static T ReadValue<T>(string key, T defaultValue)
		{
			string text;
			if (values == null || !values.TryGetValue(key, out text))
			{
				return defaultValue;
			}
			try
			{
				return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				return defaultValue;
			}
		}

		public static void ReadClose()
		{
			values = null;
		}

		private static string ReadOnce(string key)
		{
			ReadOpen();
			string value = ReadValue(key, string.Empty);
			ReadClose();
			return value;
		}
	}
}
