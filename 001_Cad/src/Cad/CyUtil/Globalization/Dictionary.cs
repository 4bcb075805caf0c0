using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Cad.CyUtil.Globalization
{
	/// <summary>A localized string of a name GUID in one culture.</summary>
	[Serializable]
	public class DictionaryEntry
	{
		public DictionaryEntry(Guid guid, string value, int cultureLCID)
		{
			EntryGuid = guid;
			EntryValue = value;
			EntryCultureLCID = cultureLCID;
		}

		public Guid EntryGuid { get; }
		public string EntryValue { get; }
		public int EntryCultureLCID { get; }
	}

	/// <summary>A list of dictionary entries.</summary>
	[Serializable]
	public class DictionaryEntryList : List<DictionaryEntry>
	{
	}

	/// <summary>The application's localized strings, keyed by name GUID and culture.</summary>
	public static class Dictionary
	{
		private static readonly DictionaryEntryList entries = new DictionaryEntryList();

		/// <summary>Sets the string of the GUID in the culture, replacing an earlier one.</summary>
		public static void AddEntry(Guid guid, string value, int cultureLCID)
		{
			lock (entries)
			{
				entries.RemoveAll(e => e.EntryGuid == guid && e.EntryCultureLCID == cultureLCID);
				entries.Add(new DictionaryEntry(guid, value, cultureLCID));
			}
		}

		/// <summary>All entries of the GUID.</summary>
		public static DictionaryEntryList GetEntries(Guid guid)
		{
			DictionaryEntryList result = new DictionaryEntryList();
			lock (entries)
				result.AddRange(entries.Where(e => e.EntryGuid == guid));
			return result;
		}

		/// <summary>The string of the GUID in the current UI culture, or in any culture, or null.</summary>
		public static string GetString(Guid guid)
		{
			DictionaryEntryList l = GetEntries(guid);
			DictionaryEntry e = l.Find(x => x.EntryCultureLCID == CultureInfo.CurrentUICulture.LCID) ?? l.FirstOrDefault();
			return e?.EntryValue;
		}

		/// <summary>Splits a list into one list per culture; null for an empty list.</summary>
		public static DictionaryEntryList[] SplitListByLocale(DictionaryEntryList list)
		{
			if (list == null || list.Count == 0)
				return null;
			return list.GroupBy(e => e.EntryCultureLCID).Select(g =>
			{
				DictionaryEntryList l = new DictionaryEntryList();
				l.AddRange(g);
				return l;
			}).ToArray();
		}
	}
}
