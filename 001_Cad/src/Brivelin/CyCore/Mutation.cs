using System;
using System.Linq;
using Brivelin.CyCore.Collections;

namespace Brivelin.CyCore
{
	/// <summary>
	/// Summary description for Mutation.
	/// </summary>
	public sealed class Mutation
	{
		#region Constructor

		/// <summary>
		/// Private constructor to prevent instantiation.
		/// </summary>
		private Mutation()
		{
		}

		#endregion

		#region static Methods

		/// <summary>
		/// Adds all target object references for mutation.
		/// </summary>
		/// <param name="mutatorObject"></param>
		public static void AddMutatorReferences(IMutatorObject mutatorObject)
		{
			// Null input, or a mutator with no document, is ignored silently.
			if (mutatorObject == null)
			{
				return;
			}
			Document document = mutatorObject.Document;
			if (document == null)
			{
				return;
			}
			// Only two levels are visited: the foils of the document group, then the objects
			// directly in each foil. Null foils are skipped.
			foreach (BFoil foil in document.DocumentGroup.BaseObjectList)
			{
				if (foil != null)
				{
					foreach (BaseObject obj in foil.BaseObjectList)
					{
						IMutatorTarget target = obj as IMutatorTarget;
						if (target != null)
						{
							if (mutatorObject.IsObjectInScope(target))
							{
								target.AddMutatorReference(mutatorObject);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes all target object references for mutation.
		/// </summary>
		/// <param name="mutatorObject"></param>
		public static void RemoveMutatorReferences(IMutatorObject mutatorObject)
		{
			if (mutatorObject == null)
			{
				return;
			}
			Document document = mutatorObject.Document;
			if (document == null)
			{
				return;
			}
			foreach (BFoil foil in document.DocumentGroup.BaseObjectList)
			{
				if (foil != null)
				{
					foreach (BaseObject obj in foil.BaseObjectList)
					{
						IMutatorTarget target = obj as IMutatorTarget;
						if (target != null)
						{
							// Unlike adding, this does not check IsObjectInScope, so every target
							// in the document loses the reference, including targets no longer in
							// scope.
							target.RemoveMutatorReference(mutatorObject);
						}
					}
				}
			}
		}

		/// <summary>
		/// Updates references for a given set of IMutatorObject and
		/// a given set of IMutatorTarget.
		/// </summary>
		/// <param name="mutatorObjects">IMutatorObject objects</param>
		/// <param name="mutatorTargets">IMutatorTarget objects</param>
		public static void UpdateMutatorReferences(BaseObjectCollList mutatorObjects, BaseObjectCollList mutatorTargets)
		{
			if (mutatorObjects == null || mutatorTargets == null)
			{
				return;
			}
			// The foreach casts each element to IMutatorObject, so every entry in mutatorObjects
			// must implement it or an InvalidCastException is thrown. Entries in mutatorTargets
			// that are not targets are skipped.
			foreach (IMutatorObject mutatorObject in mutatorObjects)
			{
				foreach (IBaseObject obj in mutatorTargets)
				{
					IMutatorTarget target = obj as IMutatorTarget;
					if (target != null)
					{
						// Only adds references. A target that is out of scope keeps any reference
						// it already had, so remove the old references first if scope may have
						// changed.
						if (mutatorObject.IsObjectInScope(target))
						{
							target.AddMutatorReference(mutatorObject);
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects all IMutatorObject objects in given document.
		/// </summary>
		/// <param name="document"></param>
		/// <returns></returns>
		public static BaseObjectCollList CollectMutatorObjects(Document document)
		{
			if (document == null)
			{
				return null;
			}
			BaseObjectCollList list = null;
			foreach (BFoil foil in document.DocumentGroup.BaseObjectList)
			{
				if (foil != null)
				{
					foreach (BaseObject obj in foil.BaseObjectList)
					{
						IMutatorObject mutatorObject = obj as IMutatorObject;
						if (mutatorObject != null)
						{
							if (list == null)
							{
								list = new BaseObjectCollList();
							}
							list.Add(mutatorObject);
						}
					}
				}
			}
			// Returns null, not an empty list, when the document holds no mutator objects, so
			// callers must check for null.
			return list;
		}

		/// <summary>
		/// Collects all IMutatorTarget objects in a given document for
		/// a given IMutatorObject.
		/// </summary>
		/// <param name="mutatorObject"></param>
		/// <returns></returns>
		public static BaseObjectCollList CollectMutatorTargets(IMutatorObject mutatorObject)
		{
			if (mutatorObject == null)
			{
				return null;
			}
			Document document = mutatorObject.Document;
			if (document == null)
			{
				return null;
			}
			BaseObjectCollList list = null;
			foreach (BFoil foil in document.DocumentGroup.BaseObjectList)
			{
				if (foil != null)
				{
					foreach (BaseObject obj in foil.BaseObjectList)
					{
						IMutatorTarget target = obj as IMutatorTarget;
						if (target != null)
						{
							// A null reference list means the target is linked to no mutator.
							if (target.MutatorReferences != null)
							{
								if (target.MutatorReferences.Contains(mutatorObject))
								{
									if (list == null)
									{
										list = new BaseObjectCollList();
									}
									list.Add(target);
								}
							}
						}
					}
				}
			}
			// Returns null when no target references this mutator.
			return list;
		}

		#endregion
	}
}
