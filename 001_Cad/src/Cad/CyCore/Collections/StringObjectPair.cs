using System;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Entry of a StringObjectDictionary: a key and its value, which can be replaced in place.
	/// </summary>
	[Serializable]
	public class StringObjectPair
	{
		public StringObjectPair(string key, object value)
		{
			Key = key;
			Value = value;
		}

		public string Key { get; set; }

		public object Value { get; set; }
	}
}
