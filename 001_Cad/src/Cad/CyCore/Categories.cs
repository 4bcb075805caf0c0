using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Cad.CyCore.Collections;
using Cad.CyGUI.Controls;
using Cad.CyUtil;

namespace Cad.CyCore
{
	/// <summary>
	/// Holds a <see cref="BaseObject"/> category structure.
	/// </summary>
	[Serializable]
	public class Categories : ISerializable
	{
		//--- Constructor ---

		/// <summary>
		/// Initializes a new <see cref="Categories"/> object.
		/// </summary>
		public Categories()
		{
			// Top-level categories only; child categories live in their parent's Children list, so
			// every lookup below recurses through that tree.
			baseObjectCategories = new List<BaseObjectCategory>(32);
		}

		/// <summary>
		/// Initializes a new <see cref="Categories"/> object from an object's serialization data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> object containing the data to be deserialized.</param>
		/// <param name="context">The destination of this serialization.</param>
		public Categories(SerializationInfo info, StreamingContext context)
		{
			baseObjectCategories = new List<BaseObjectCategory>(32);
		}

		//--- public Properities ---

		/// <summary>
		/// Gets the reference BaseObject category list.
		/// </summary>
		public List<BaseObjectCategory> BaseObjectCategories
		{
			get { return baseObjectCategories; }
		}

		//--- public Methods ---

		/// <summary>
		/// Registers a <see cref="BaseObjectCategory"/> object.
		/// </summary>
		/// <param name="category">The <see cref="BaseObjectCategory"/> object to be registered.</param>
		/// <exception cref="BaseArgumentNullException">Thrown if <paramref name="category"/> is 'null'.</exception>
		/// <exception cref="BaseInvalidOperationException">Thrown if the parent of the given category has not been added yet or
		/// if the parent of the given category is not allowed to have any children.</exception>
		public void AddCategory(BaseObjectCategory category)
		{
			// A null category is rejected before any tree walk, so the recursive helpers never
			// meet a null entry they were given here.
			if (category == null)
				throw new BaseArgumentNullException("category");

			// A category with a parent is never stored at top level; it is attached to its
			// parent's Children list instead, so the parent must already be reachable from the
			// top-level list.
			if (category.Parent != null)
			{
				//find the parent in the tree
				if (!Contains(baseObjectCategories, category.Parent))
					throw new BaseInvalidOperationException("The parent of the given category has not been added yet.");
				// Children is null when the parent was built with mayHaveChildren false; such a
				// category is a leaf and cannot accept sub-categories.
				if (category.Parent.Children == null)
					throw new BaseInvalidOperationException("The parent of the given category may not have any children.");

				// The same category can be attached twice; no duplicate check is made here or in
				// the top-level branch.
				category.Parent.Children.Add(category);
				return;
			}
			// Only parentless categories reach this line.
			baseObjectCategories.Add(category);
		}

		/// <summary>
		/// Checks if the given category is registered.
		/// </summary>
		/// <param name="category">The given <see cref="BaseObjectCategory"/> object.</param>
		/// <returns>'true', if the given <paramref name="category"/> is registered, 'false' otherwise.</returns>
		public bool ContainsCategory(BaseObjectCategory category)
		{
			// Compares by reference, not by name, so an equal-named but distinct instance is not
			// found.
			return Contains(baseObjectCategories, category);
		}

		/// <summary>
		/// Returns the category with a specific name. Returns 'null' if category not found.
		/// </summary>
		/// <param name="name">The name of the category.</param>
		/// <param name="recursive">'true' if all sub-categories are to be searched, 'false' if only the registered top level items are to be searched.</param>
		/// <returns>The category with a specific name or 'null' if category not found.</returns>
		public BaseObjectCategory FindCategoryByName(string name, bool recursive)
		{
			// With recursive false only the top-level list is searched; the first match in
			// depth-first order wins when names repeat.
			return FindCategoryByName(baseObjectCategories, name, recursive);
		}

		/// <summary>
		/// Returns the category containing a specific <see cref="BaseObject"/> type. Returns 'null' if category not found.
		/// </summary>
		/// <param name="baseObjectType">The <see cref="Type"/> of <see cref="BaseObject"/> to be found.</param>
		/// <returns>The category containing a specific <see cref="BaseObject"/> type or 'null' if category not found.</returns>
		public BaseObjectCategory FindCategoryByType(Type baseObjectType)
		{
			// Always searches recursively; if a type is registered in several categories, the
			// first one found depth-first is returned.
			return GetCategory(baseObjectCategories, baseObjectType, true);
		}

		/// <summary>
		/// Creates a <see cref="TypeList"/> object and fills it from <see cref="BaseObject"/> registration list.
		/// Entries in the <see cref="TypeList"/> are unique.
		/// </summary>
		/// <returns>The new <see cref="TypeList"/> object.</returns>
		public TypeList CreateTypeList()
		{
			TypeList newTypeList = new TypeList();
			FillTypeList(baseObjectCategories, newTypeList);
			return newTypeList;
		}

		/// <summary>
		/// Fills a <see cref="TypeList"/> with <see cref="BaseObject"/> types registered under this instance.
		/// Entries in the <see cref="TypeList"/> are unique.
		/// </summary>
		/// <param name="typeList">The list of <see cref="Type"/> objects to be filled.</param>
		public void FillTypeList(TypeList typeList)
		{
			// A null list is silently ignored rather than raising an exception.
			if (typeList == null)
				return;
			FillTypeList(baseObjectCategories, typeList);
		}

		/// <summary>
		/// Returns the name of a <see cref="BaseObject"/> type.
		/// </summary>
		/// <param name="baseObjectType">The <see cref="Type"/> of <see cref="BaseObject"/> that is searched.</param>
		/// <returns>The type name or 'null' when not found.</returns>
		public string FindBaseObjectTypeName(Type baseObjectType)
		{
			// Returns the display name from the first category holding the type, parents before
			// their children.
			return findBaseObjectTypeName(baseObjectCategories, baseObjectType);
		}

		/// <summary>
		/// Returns the number of registered <see cref="BaseObject"/> types.
		/// If the '<see cref="BaseObject"/> type exists in multiple categories, it is counted multiple times.
		/// </summary>
		/// <returns>The number of registered <see cref="BaseObject"/> types.</returns>
		public int GetTypeCount()
		{
			// A type registered in two categories counts twice, e.g. one type in A and in A's
			// child gives 2.
			return GetTypeCount(baseObjectCategories);
		}

		/// <summary>
		/// Creates a <see cref="VisibilitySubTypeList"/> object and fills it from <see cref="BaseObject"/> sub-type registration list.
		/// Entries in the <see cref="TypeList"/> are unique.
		/// </summary>
		/// <returns>The new <see cref="VisibilitySubTypeList"/> object.</returns>
		public VisibilitySubTypeList CreateSubTypeList()
		{
			VisibilitySubTypeList newSubTypeList = new VisibilitySubTypeList();
			FillSubTypeList(baseObjectCategories, newSubTypeList);
			return newSubTypeList;
		}

		/// <summary>
		/// Adds sub-type names of a <see cref="BaseObject"/> type.
		/// </summary>
		/// <param name="baseObjectType">The <see cref="Type"/> of <see cref="BaseObject"/> that is searched.</param>
		/// <param name="subTypeNames">Array of sub-type names.</param>
		/// <exception cref="BaseArgumentException">Thrown if <paramref name="baseObjectType"/> has not been registered with this Categories instance.</exception>
		/// <exception cref="BaseArgumentException">Thrown if <paramref name="baseObjectType"/> has already sub-type names.</exception>
		public void AddBaseObjectSubTypes(Type baseObjectType, string[] subTypeNames)
		{
			// Sub-types are stored on the first category that holds the type, which is the one
			// later lookups will also find.
			BaseObjectCategory category = GetCategory(baseObjectCategories, baseObjectType, true);
			if (category == null)
				throw new BaseArgumentException("Given type is not registered yet!", "baseObjectType");
			// BaseObjectSubTypes is null for categories built with mayHaveSubTypes false, so this
			// call throws for them.
			if (category.BaseObjectSubTypes.ContainsKey(baseObjectType))
				throw new BaseArgumentException("Given type already has registered sub-types!", "baseObjectType");
			category.BaseObjectSubTypes.Add(baseObjectType, subTypeNames);
		}

		/// <summary>
		/// Populates a <see cref="TreeView"/>.
		/// </summary>
		/// <param name="treeView">The <see cref="TreeView"/> object to be populated.</param>
		/// <param name="checkedTypes">A <see cref="TypeList"/> object containing the <see cref="BaseObject"/> types that are to be checked.</param>
		/// <param name="checkedSubTypes">A <see cref="VisibilitySubTypeList"/> object containing the <see cref="BaseObject"/> sub-types that are to be checked.</param>
		/// <param name="addVisibilitySubTypes">'True' if sub-type nodes shall be added to child nodes, 'false' otherwise.</param>
		public void PopulateTree(CyTreeView treeView, TypeList checkedTypes, VisibilitySubTypeList checkedSubTypes, bool addVisibilitySubTypes)
		{
			// Nodes are appended to whatever the tree already holds; the tree is not cleared
			// first.
			addRange(baseObjectCategories, treeView.Nodes, checkedTypes, checkedSubTypes, addVisibilitySubTypes);
			// Runs after all nodes exist so the control can derive parent check states from the
			// children just added.
			treeView.InitializeCheckStates();
		}

		//--- Private Methods ---

		/// <summary>
		/// Checks if a specified <see cref="BaseObjectCategory"/> object is registered.
		/// </summary>
		/// <param name="categoryList">List of <see cref="BaseObjectCategory"/> objects in which to search.</param>
		/// <param name="category">The <see cref="BaseObjectCategory"/> object to be searched.</param>
		/// <returns>'true' if the <paramref name="category"/> object is registered, 'false' otherwise.</returns>
		private static bool Contains(List<BaseObjectCategory> categoryList, BaseObjectCategory category)
		{
			// Depth-first reference search over the whole tree.
			foreach (BaseObjectCategory c in categoryList)
			{
				if (c == category)
					return true;
				if (c.Children != null)
				{
					if (Contains(c.Children, category))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Fills a <see cref="TypeList"/> with <see cref="BaseObject"/> types registered under specific category.
		/// Entries in the <see cref="TypeList"/> are unique.
		/// </summary>
		/// <param name="categoryList">List of <see cref="BaseObjectCategory"/> objects in which to search.</param>
		/// <param name="typeList">The list of <see cref="Type"/> objects to be filled.</param>
		private static void FillTypeList(List<BaseObjectCategory> categoryList, TypeList typeList)
		{
			foreach (BaseObjectCategory c in categoryList)
			{
				foreach (TypeStringPair p in c.BaseObjectTypes)
				{
					// TypeList is expected to drop duplicates, since the same type may be
					// registered in several categories.
					typeList.Add(p.Key);
				}
				if (c.Children != null)
					FillTypeList(c.Children, typeList);
			}
		}

		/// <summary>
		/// Returns the number of registered <see cref="BaseObject"/> types in a specific category.
		/// If the '<see cref="BaseObject"/> type exists in multiple categories, it is counted multiple times.
		/// </summary>
		///	<param name="categoryList">List of <see cref="BaseObjectCategory"/> objects in which to search.</param>
		/// <returns>The number of registered <see cref="BaseObject"/> types.</returns>
		private static int GetTypeCount(List<BaseObjectCategory> categoryList)
		{
			int typeCount = 0;
			foreach (BaseObjectCategory c in categoryList)
			{
				// No de-duplication here, unlike the fill methods.
				typeCount += c.BaseObjectTypes.Count;
				if (c.Children != null)
					typeCount += GetTypeCount(c.Children);
			}
			return typeCount;
		}

		/// <summary>
		/// Fills a <see cref="VisibilitySubTypeList"/> with <see cref="BaseObject"/> sub-types registered under specific category.
		/// Entries in the <see cref="VisibilitySubTypeList"/> are unique.
		/// </summary>
		/// <param name="categoryList">List of <see cref="BaseObjectCategory"/> objects in which to search.</param>
		/// <param name="subTypeList">The list of <see cref="Type"/> objects to be filled.</param>
		private static void FillSubTypeList(List<BaseObjectCategory> categoryList, VisibilitySubTypeList subTypeList)
		{
			foreach (BaseObjectCategory c in categoryList)
			{
				foreach (TypeStringPair p in c.BaseObjectTypes)
				{
					// Sub-types are optional per category, hence the null check before the lookup.
					if (c.BaseObjectSubTypes!=null && c.BaseObjectSubTypes.ContainsKey(p.Key))
						subTypeList.Add(new VisibilitySubType(p.Key, c.BaseObjectSubTypes[p.Key].Length));
				}
				if (c.Children != null)
					FillSubTypeList(c.Children, subTypeList);
			}
		}

		/// <summary>
		/// Builds one node per visible category; an invisible category hides its whole subtree,
		/// including visible children.
		/// </summary>
		private static void addRange(List<BaseObjectCategory> categoryList, TreeNodeCollection nodes, TypeList checkedTypes, VisibilitySubTypeList checkedSubTypes, bool addVisibilitySubTypes)
		{
			foreach (BaseObjectCategory category in categoryList)
			{
				if (category.Visible)
				{
					TreeNode categoryNode = new TreeNode(category.Name);
					categoryNode.Tag = category;
					// Child category nodes are added before the type nodes, so sub-categories
					// appear above the category's own types.
					if (category.Children != null)
						addRange(category.Children, categoryNode.Nodes, checkedTypes, checkedSubTypes, addVisibilitySubTypes);
					foreach (TypeStringPair p in category.BaseObjectTypes)
					{
						TreeNode typeNode = new TreeNode(p.Value);
						// Type nodes carry the Type in Tag while category nodes carry the
						// category, letting handlers tell them apart.
						typeNode.Tag = p.Key;
						// checkedTypes must not be null here; checkedSubTypes below may be.
						typeNode.Checked = checkedTypes.Contains(p.Key);
						if (addVisibilitySubTypes)
						{
							if (category.BaseObjectSubTypes!=null && category.BaseObjectSubTypes.ContainsKey(p.Key))
							{
								string[] subTypeNames = category.BaseObjectSubTypes[p.Key];
								for (int index = 0; index < subTypeNames.Length; ++index)
								{
									TreeNode subTypeNode = new TreeNode(subTypeNames[index]);
									// The sub-type index, not its name, is kept in Tag and used
									// for the checked-state lookup.
									subTypeNode.Tag = index;
									subTypeNode.Checked = checkedSubTypes != null && checkedSubTypes.GetSubTypeChecked(p.Key, index);
									typeNode.Nodes.Add(subTypeNode);
								}
							}
						}
						categoryNode.Nodes.Add(typeNode);
					}
					nodes.Add(categoryNode);
				}
			}
		}

		private static BaseObjectCategory FindCategoryByName(List<BaseObjectCategory> categoryList, string name, bool recursive)
		{
			foreach (BaseObjectCategory c in categoryList)
			{
				if (c.Name == name)
					return c;
				else if (c.Children != null & recursive)
				{
					BaseObjectCategory foundCategory;
					foundCategory = FindCategoryByName(c.Children, name, recursive);
					if (foundCategory != null)
						return foundCategory;
				}
			}
			return null;
		}

		private static BaseObjectCategory GetCategory(List<BaseObjectCategory> categoryList, Type baseObjectType, bool recursive)
		{
			foreach (BaseObjectCategory c in categoryList)
			{
				if (c.BaseObjectTypes.ContainsKey(baseObjectType))
					return c;
				else if (c.Children != null & recursive)
				{
					BaseObjectCategory foundCategory;
					foundCategory = GetCategory(c.Children, baseObjectType, recursive);
					if (foundCategory != null)
						return foundCategory;
				}
			}
			return null;
		}

		private static string findBaseObjectTypeName(List<BaseObjectCategory> categoryList, Type baseObjectType)
		{
			foreach (BaseObjectCategory c in categoryList)
			{
				// A linear scan of the dictionary; the first category in depth-first order that
				// holds the type decides the name.
				foreach (TypeStringPair p in c.BaseObjectTypes)
					if (p.Key == baseObjectType)
						return p.Value;

				if (c.Children != null)
				{
					string typeName = findBaseObjectTypeName(c.Children, baseObjectType);
					if (typeName != null)
						return typeName;
				}
			}
			return null;
		}

		/// <summary>
		/// Required by ISerializable
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		//--- Private Fields ---

		private readonly List<BaseObjectCategory> baseObjectCategories;
	}
}
