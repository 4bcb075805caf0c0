using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cad.CyCore.Collections;

namespace Cad.CyCore
{
	/// <summary>
	/// Holds information about a <see cref="BaseObject"/> category.
	/// </summary>
	[Serializable]
	public class BaseObjectCategory : ISerializable
	{
		//--- Constructor ---

		/// <summary>
		/// Initializes a new <see cref="BaseObjectCategory"/> object.
		/// </summary>
		/// <param name="name">The name of the category.</param>
		public BaseObjectCategory(string name)
			: this(null, name, true, false, false)
		{
		}

		/// <summary>
		/// Initializes a new <see cref="BaseObjectCategory"/> object.
		/// </summary>
		/// <param name="parent">The parent category of this category.</param>
		/// <param name="name">The name of the category.</param>
		public BaseObjectCategory(BaseObjectCategory parent, string name)
			: this(parent, name, true, false, false)
		{
		}

		/// <summary>
		/// Initializes a new <see cref="BaseObjectCategory"/> object.
		/// </summary>
		/// <param name="parent">The parent category of this category.</param>
		/// <param name="name">The name of the category.</param>
		/// <param name="visible">If 'true' this category is visible to the user, otherwise it is only used internally.</param>
		/// <param name="mayHaveChildren">If 'true' a list of sub-categories will be initialized.</param>
		/// <param name="mayHaveSubTypes">If 'true' a list of sub-type will be initialized.</param>
		public BaseObjectCategory(BaseObjectCategory parent, string name, bool visible, bool mayHaveChildren, bool mayHaveSubTypes)
		{
			// The parent is only remembered here; the category is not added to the parent's
			// Children until Categories.AddCategory does so.
			this.name = name;
			this.parent = parent;
			// A null Children list marks a leaf; Categories.AddCategory refuses to attach children
			// to it.
			children = mayHaveChildren ? new List<BaseObjectCategory>() : null;
			this.visible = visible;
			baseObjectTypes = new TypeStringDictionary();
			// Null unless sub-types were allowed, and callers check for null before using it.
			baseObjectSubTypes = mayHaveSubTypes ? new Dictionary<Type, string[]>() : null;
		}

		/// <summary>
		/// Initializes a new <see cref="BaseObjectCategory"/> object from an object's serialization data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object containing the data to be deserialized.</param>
		/// <param name="context">The destination of this serialization.</param>
		public BaseObjectCategory(SerializationInfo info, StreamingContext context)
		{
			// Keys are matched by name, so missing entries simply leave the field at its default
			// and unknown entries are ignored.
			SerializationInfoEnumerator infoEnumerator;
			infoEnumerator = info.GetEnumerator();
			while (infoEnumerator.MoveNext())
			{
				switch (infoEnumerator.Name)
				{
					case "name" :
						name = (string)infoEnumerator.Value;
						break;
					case "parent" :
						// The parent is serialized with the child and the children with the
						// parent, so the formatter has to resolve this cycle through object
						// references.
						parent = (BaseObjectCategory)infoEnumerator.Value;
						break;
					case "children" :
						children = (List<BaseObjectCategory>)infoEnumerator.Value;
						break;
					case "visible":
						visible = (bool)infoEnumerator.Value;
						break;
					case "baseObjectTypes" :
						baseObjectTypes = (TypeStringDictionary)infoEnumerator.Value;
						break;
					case "baseObjectSubTypes" :
						baseObjectSubTypes = (Dictionary<Type, string[]>)infoEnumerator.Value;
						break;
				}
			}
		}

		//--- Public Properities ---

		/// <summary>
		/// Gets the parent category.
		/// </summary>
		public BaseObjectCategory Parent
		{
			get { return parent; }
		}

		/// <summary>
		/// Gets the flag for category visibility. 
		/// If true this category is visible to the user, otherwise it is only used internally.
		/// </summary>
		public bool Visible
		{
			get { return visible; }
		}

		/// <summary>
		/// Gets the name of the category.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Gets the list of child categories.
		/// </summary>
		public List<BaseObjectCategory> Children
		{
			get { return children; }
		}

		/// <summary>
		/// Gets the list of base object types.
		/// </summary>
		public TypeStringDictionary BaseObjectTypes
		{
			get { return baseObjectTypes; }
		}

		/// <summary>
		/// Gets the list of visibility sub-types.
		/// </summary>
		public Dictionary<Type, string[]> BaseObjectSubTypes
		{
			get { return baseObjectSubTypes; }
		}

		/// <summary>
		/// Gets or sets an object in combination with the category.
		/// </summary>
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		//--- Public Methods ---

		/// <summary>
		/// Returns a <see cref="String"/> representing the instance.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the instance.</returns>
		public override string ToString()
		{
			// Leaf categories have no Children list, so they are reported as having no children
			// instead of zero.
			if (children != null)
				return String.Format("{0} ({1} children, {2} types)", name, children.Count, baseObjectTypes.Count);
			else
				return String.Format("{0} (no children, {1} types)", name, baseObjectTypes.Count);
		}

		/// <summary>
		/// Required by ISerializable
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These key names must stay in step with the cases in the deserialization constructor.
			info.AddValue("name", name);
			info.AddValue("parent", parent);
			info.AddValue("children", children);
			info.AddValue("visible", visible);
			info.AddValue("baseObjectTypes", baseObjectTypes);
			info.AddValue("baseObjectSubTypes", baseObjectSubTypes);
		}

		//--- Private Fields ---

		private readonly string name;
		private readonly BaseObjectCategory parent;
		private readonly List<BaseObjectCategory> children;
		private readonly bool visible;
		private readonly TypeStringDictionary baseObjectTypes;
		private readonly Dictionary<Type, string[]> baseObjectSubTypes;
		private object tag;
	}
}
