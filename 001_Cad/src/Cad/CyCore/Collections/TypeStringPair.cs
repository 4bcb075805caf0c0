using System;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Entry of a TypeStringDictionary: a type and its display name.
	/// </summary>
	[Serializable]
	public class TypeStringPair
	{
		public TypeStringPair(Type key, string value)
		{
			Key = key;
			Value = value;
		}

		public Type Key { get; set; }

		public string Value { get; set; }
	}
}
