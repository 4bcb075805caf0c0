using System;

namespace Cad.CyUtil.Windows.Forms
{
	/// <summary>Describes an editable option: its key, shown name, value type, category and description.</summary>
	public class PropertyDefinition
	{
		public PropertyDefinition(string key, string displayName, Type valueType, string category, string description)
		{
			Key = key;
			DisplayName = displayName;
			ValueType = valueType;
			Category = category;
			Description = description;
		}

		public string Key { get; }
		public string DisplayName { get; }
		public Type ValueType { get; }
		public string Category { get; }
		public string Description { get; }
	}
}
