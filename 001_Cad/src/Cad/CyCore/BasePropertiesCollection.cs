/*
 * Searches the collection for properties whose base object type and subtype both equal the given
 * values. Depending on the method, it returns the first match, the first match of an exact
 * properties class, every match in a new list, or whether any match exists. Each search is a
 * linear scan in collection order.
 */
using System;

using Cad.CyCore.Collections;

namespace Cad.CyCore
{
	/// <summary>
	/// Collection of base properties with lookup by base object type and sub type.
	/// </summary>
	public class BasePropertiesCollection : BasePropertiesCollList
	{   
        #region Constructors
		public BasePropertiesCollection() : base()
		{
		}
        #endregion

        #region Public Methods
		/// <summary>
		/// Returns the first match in enumeration order, or null if nothing matches.
		/// </summary>
		public BaseProperties FindBaseProperties(Type baseObjectType, int subType)
		{		
			foreach(BaseProperties baseObjectProps in this)
			{
				if (baseObjectProps.BaseObjectType == baseObjectType &&
					baseObjectProps.BaseObjectSubType == subType)
					return baseObjectProps;
			}
			return null;
		}

        /// <summary>
        /// Returns the base prporty matching both, the base object type and the base
        /// properties type
        /// </summary>
        public BaseProperties FindBaseProperties(Type baseObjectType, int subType, Type basePropertiesType)
        {
            // GetType() must equal basePropertiesType exactly, so subclasses of that type do not
            // match.
            foreach (BaseProperties baseObjectProps in this)
            {
                if (baseObjectProps.BaseObjectType == baseObjectType && 
                    baseObjectProps.BaseObjectSubType == subType    &&
                    baseObjectProps.GetType() == basePropertiesType)
                    return baseObjectProps;
            }
            return null;
        }
                
        public BasePropertiesCollList FindBasePropertiesList(Type baseObjectType, int subType)
		{
            // A new list is always returned, so a search with no matches gives an empty list, not
            // null.
            BasePropertiesCollList list = new BasePropertiesCollList();

			foreach(BaseProperties baseObjectProps in this)
			{
				if (baseObjectProps.BaseObjectType == baseObjectType &&
					baseObjectProps.BaseObjectSubType == subType)
                    list.Add(baseObjectProps);
			}
			return list;
		}

		/// <summary>
		/// Returns true if at least one entry matches. Matches are appended to propsList without
		/// clearing it first. If propsList is null, the method only tests whether a match exists.
		/// </summary>
		public bool CollectBaseProperties(Type baseObjectType, int subType, BasePropertiesCollList propsList)
		{
			bool retVal = false;
			foreach(BaseProperties baseObjectProps in this)
			{
				if (baseObjectProps.BaseObjectType == baseObjectType &&
					baseObjectProps.BaseObjectSubType == subType)
				{
					retVal = true;
					if (propsList != null)
						propsList.Add(baseObjectProps);
				}
			}
			return retVal;
		}

        #endregion
	}
}
