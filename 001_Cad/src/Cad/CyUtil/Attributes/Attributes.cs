using System;
using System.Reflection;

namespace Cad.CyUtil.Attributes
{
	/// <summary>How an assignable property is handled when properties are assigned from one object to others.</summary>
	public enum AssignablePropertyType
	{
		Default, NormalProperty, SimpleProperty, DialogType, DataType, DialogData, EditData, Standard, StandardType, User, Extended,
		Shortcut, ReferenceType, Nested, LayoutAndAssignable, HierarchyBrowsableExpanded, Collection, Main, Value, MultiLine,
		Dimension3, Pro, Objects, Materials, IsStandard, Embedded, Angle, Base, Change, Colors, Common, Custom, NotLocalizable,
		ReadOnly, Spatial, Visible
	}

	/// <summary>Marks a property whose value can be assigned to other objects; its description is a resource string.</summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
	public class AssignablePropertyAttribute : Attribute
	{
		private readonly Type resourceType;
		private readonly string resourceName;

		public AssignablePropertyAttribute(Type resourceType, string resourceName)
			: this(resourceType, resourceName, AssignablePropertyType.Default)
		{
		}

		public AssignablePropertyAttribute(Type resourceType, string resourceName, AssignablePropertyType propertyType)
			: this(resourceType, resourceName, propertyType, null)
		{
		}

		public AssignablePropertyAttribute(Type resourceType, string resourceName, AssignablePropertyType propertyType, Type optionsControlType)
		{
			this.resourceType = resourceType;
			this.resourceName = resourceName;
			PropertyType = propertyType;
			OptionsControlType = optionsControlType;
		}

		/// <summary>How the property is assigned.</summary>
		public AssignablePropertyType PropertyType { get; }

		/// <summary>Type of the control that edits the property's assign options, or null.</summary>
		public Type OptionsControlType { get; }

		/// <summary>The description: the resource string named by the attribute, read from the resource type.</summary>
		public string Description
		{
			get { return ResourceString(resourceType, resourceName); }
		}

		/// <summary>Reads a string resource: a static property or field of that name, else a static GetString(name).</summary>
		internal static string ResourceString(Type type, string name)
		{
			if (type == null)
				return name;
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
			PropertyInfo p = type.GetProperty(name, flags);
			if (p != null && p.PropertyType == typeof(string))
				return (string)p.GetValue(null, null);
			FieldInfo f = type.GetField(name, flags);
			if (f != null && f.FieldType == typeof(string))
				return (string)f.GetValue(null);
			MethodInfo m = type.GetMethod("GetString", flags, null, new[] { typeof(string) }, null);
			return m != null ? (string)m.Invoke(null, new object[] { name }) ?? name : name;
		}
	}

	/// <summary>An object that takes part in assigning its assignable properties from another object.</summary>
	public interface IAutoAssignable
	{
		/// <summary>Called after the named property was assigned from the source object.</summary>
		void TransferProperty(string propertyName, object sourceDataObject);
	}

	/// <summary>An object told when properties were assigned to it.</summary>
	public interface IAssignableObject
	{
		void OnAssignedProperties();
	}

	/// <summary>An object whose assignment of a property is steered by the property's options control.</summary>
	public interface IAssignableObjectWithOptions
	{
		/// <summary>Called before the property is set.</summary>
		void SettingValue(PropertyInfo property, System.Windows.Forms.UserControl optionsControl);

		/// <summary>Called after the property was set.</summary>
		void SetValue(PropertyInfo property, System.Windows.Forms.UserControl optionsControl);
	}

	/// <summary>The version of a class's serialized form.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
	public class ClassVersionAttribute : Attribute
	{
		public ClassVersionAttribute(int version)
		{
			Version = version;
		}

		public int Version { get; }
	}
}

namespace Cad.CyUtil
{
	/// <summary>Marks a member whose changes are not recorded for undo.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
	public class NotUndoableAttribute : Attribute
	{
	}
}
