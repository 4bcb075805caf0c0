using System;
using Cad.CyCore.Collections;
using Cad.CyGUI;

namespace Cad.CyCore
{
	/// <summary>
	/// Object filter allowing to filter <see cref="BaseObject"/> instances by their <see cref="Type"/>.
	/// This class is used as a part of <see cref="ObjectDetectionArgs"/>.
	/// </summary>
	public class ObjectTypeFilter
	{
		//--- Private Fields ---

		private TypeList includeTypes;
		private TypeList ignoreTypes;
		private bool checkBaseTypes = true;

		//--- Constructor ---

		/// <summary>
		/// Initializes a new <see cref="ObjectTypeFilter"/> object.
		/// </summary>
		public ObjectTypeFilter()
		{
		}

		/// <summary>
		/// Initializes a new <see cref="ObjectTypeFilter"/> object.
		/// </summary>
		/// <param name="includeType">
		/// If not empty, the detection is filtered on these types.
		/// </param>
		public ObjectTypeFilter(Type includeType)
		{
			// Holds only the single type, so detection is limited to it and, by default, its
			// subclasses.
			includeTypes = new TypeList(1);
			includeTypes.Add(includeType);
		}

		/// <summary>
		/// Initializes a new <see cref="ObjectTypeFilter"/> object.
		/// </summary>
		/// <param name="includeTypes">
		/// If not empty, the detection is filtered on these types.
		/// </param>
		public ObjectTypeFilter(TypeList includeTypes)
		{
			this.includeTypes = includeTypes;
		}

		//--- Public Properties ---

		/// <summary>
		/// List of types of which <see cref="BaseObject"/>s are to be detected.
		/// </summary>
		public TypeList IncludeTypes
		{
			get
			{
				if (includeTypes == null)
				{
					includeTypes = new TypeList();
				}
				return includeTypes;
			}
		}

		/// <summary>
		/// Determines whether any types of which <see cref="BaseObject"/>s are to be detected are defined.
		/// </summary>
		public bool HasIncludeTypes
		{
			// True as soon as a list exists, even an empty one; Matches still treats an empty
			// include list as no filter.
			get { return includeTypes != null; }
		}

		/// <summary>
		/// List of types of which <see cref="BaseObject"/>s are to be ignored.
		/// </summary>
		public TypeList IgnoreTypes
		{
			get
			{
				if (ignoreTypes == null)
				{
					ignoreTypes = new TypeList();
				}
				return ignoreTypes;
			}
		}

		/// <summary>
		/// Determines whether any types of which <see cref="BaseObject"/>s are to be ignored are defined.
		/// </summary>
		public bool HasIgnoreTypes
		{
			get { return ignoreTypes != null; }
		}

		/// <summary>
		/// Indicates whether to check base types.
		/// Default value is 'true', hence <see cref="IncludeTypes"/> and <see cref="IgnoreTypes"/> are matched including these types'
		/// base types.
		/// </summary>
		public bool CheckBaseTypes
		{
			get { return checkBaseTypes; }
			set { checkBaseTypes = value; }
		}

		/// <summary>
		/// Determines whether a given <see cref="BaseObject"/> meets the filter criteria.
		/// </summary>
		/// <param name="baseObject">The <see cref="BaseObject"/> to be tested.</param>
		/// <returns>Whether the given <see cref="BaseObject"/> meets the filter criteria.</returns>
		public bool Matches(BaseObject baseObject)
		{
			if (baseObject == null)
			{
				return false;
			}

			Type type = baseObject.GetType();

			// Quick check if object is in blacklist we do not want it
			if (ignoreTypes != null)
			{
				foreach (Type ignoreType in ignoreTypes)
				{
					if (matchesType(type, ignoreType))
						return false;
				}
			}

			// Do we have a filter we need to check ?
			if (includeTypes != null && includeTypes.Count > 0)
			{
				foreach (Type includeType in includeTypes)
				{
					if (matchesType(type, includeType))
						return true;
				}
				return false;
			}

			// No filter defined
			return true;
		}

		//--- Private Methods ---

		private bool matchesType(Type baseObjectType, Type pickFilterType)
		{
			if (checkBaseTypes)
			{
				// IsSubclassOf excludes the type itself, hence the separate equality test;
				// interfaces never match this way.
				return (baseObjectType == pickFilterType) || (baseObjectType.IsSubclassOf(pickFilterType));
			}
			else
			{
				return (baseObjectType == pickFilterType);
			}
		}
	}
}
