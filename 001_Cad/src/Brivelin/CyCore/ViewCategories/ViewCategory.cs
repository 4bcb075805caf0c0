/*
 * Defines a named, serializable group of view guids. A new category gets a new guid. The
 * serialization constructor starts from the same defaults and then overwrites the guid, name and
 * list with whichever of those entries appear in the stream. GetObjectData writes the guid list as
 * a BaseList copy, and the reading side requests that type and casts the result to List<Guid>.
 */
namespace Brivelin.CyCore.ViewCategories
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Text;
    using Brivelin.CyCore.Measurement;
    using Brivelin.CyCore.Views;
    using Brivelin.CyUtil;
    using Brivelin.CyUtil.Attributes;
    using Brivelin.CyUtil.Collections;
    using Brivelin.CyMath;
    using System.Runtime.Serialization;
    using System.Runtime.InteropServices;

    #endregion


    /// <summary>Named category holding a list of view guids
    /// </summary>
    [Serializable]
    [ClassVersion(2)]
    public class ViewCategory : ISerializable
    {
        #region Constants

        private const int DataVersion = 2;

        #endregion

        #region Fields

        /// <summary>
        /// Readonly, yet assigned in the constructors: new for fresh categories, replaced by the
        /// stored value when deserializing.
        /// </summary>
        private readonly System.Guid viewCategoryGuid;
        private string viewCategoryName;
        /// <summary>
        /// Returned directly by ViewGuidList, so callers can change the list in place or replace
        /// it.
        /// </summary>
        private System.Collections.Generic.List<System.Guid> viewGuidList;

        #endregion

        #region Construction / Destruction

        /// <summary>Default constructor
        /// </summary>
        public ViewCategory()
        {
            this.viewCategoryGuid = System.Guid.NewGuid();
            this.viewCategoryName = string.Empty;
            this.viewGuidList = new System.Collections.Generic.List<System.Guid>();
        }

        /// <summary>Constructor
        /// </summary>
        /// <param name="categoryName">Name to be shown to the user</param>
        public ViewCategory(string categoryName)
        {
            this.viewCategoryGuid = System.Guid.NewGuid();
            this.viewCategoryName = categoryName;
            this.viewGuidList = new System.Collections.Generic.List<System.Guid>();
        }

        /// <summary>
        /// Constructor used for serialization.
        /// </summary>
        protected ViewCategory(SerializationInfo info, StreamingContext context)
        {
            // Defaults are set first, so a stream missing an entry still yields a category with a
            // fresh guid, an empty name and an empty list.
            this.viewCategoryGuid = System.Guid.NewGuid();
            this.viewCategoryName = string.Empty;
            this.viewGuidList = new System.Collections.Generic.List<System.Guid>();

            // If reading throws, the fields read so far are kept and the rest keep their defaults.
            try
            {
                SerializationInfoEnumerator enumerator = info.GetEnumerator();
                // Entries are matched by name in stream order; any other name is skipped.
                while (enumerator.MoveNext())
                {
                    switch (enumerator.Name)
                    {
                        case "viewCategoryGuid":
                            viewCategoryGuid =
                                (System.Guid)info.GetValue("viewCategoryGuid", typeof(System.Guid));
                            break;
                        case "viewCategoryName":
                            this.viewCategoryName = info.GetString("viewCategoryName");
                            break;
                        case "viewGuidList":
                            this.viewGuidList = (System.Collections.Generic.List<System.Guid>)info.GetValue(
                                                    "viewGuidList",
                                                    typeof(BaseList<System.Guid>));
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        #region public methods

        /// <summary>Gets the guid of this ViewCategory.
        /// </summary>  
        public System.Guid ViewCategoryGuid
        {
            get
            {
                return this.viewCategoryGuid;
            }
        }


        /// <summary>Gets or sets the name of ViewCategory.
        /// </summary>  
        public string ViewCategoryName
        {
            get
            {
                return this.viewCategoryName;
            }
            set
            {
                this.viewCategoryName = value;
            }
        }


        /// <summary>Gets or sets the list of view guids.
        /// </summary>  
        public System.Collections.Generic.List<System.Guid> ViewGuidList
        {
            get
            {
                return this.viewGuidList;
            }
            set
            {
                this.viewGuidList = value;
            }
        }

        /// <summary>
        /// Serialization funtion called by the Framework.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("viewCategoryGuid", this.viewCategoryGuid);
            info.AddValue("viewCategoryName", this.viewCategoryName);

            // The list is copied into a BaseList before writing, matching the type the
            // serialization constructor requests.
            BaseList<System.Guid> viewGuidListTmp = new BaseList<System.Guid>();
            foreach (System.Guid guid in this.viewGuidList)
            {
                viewGuidListTmp.Add(guid);
            }
            info.AddValue("viewGuidList", viewGuidListTmp);
        }

        #endregion
    }
}
