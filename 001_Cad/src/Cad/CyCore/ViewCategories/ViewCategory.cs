using System;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Collections;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Cad.CyCore.ViewCategories
{
    /// <summary>
    /// Specifies a ViewCategory having a name and views.<BR/>
    /// (Spezifiziert eine Ansichts-Kategorie, die einen Namen und Ansichten hat.)
    /// </summary>
    [Serializable]
    [ClassVersion(ViewCategory.classVersion)]
    public class ViewCategory : ISerializable
    {
        /// <summary>
        /// Class version.<BR/>
        /// (Versionsnummer des Objekts)
        /// </summary>
        private const int classVersion = 2;

        /// <summary>
        /// Category's GUID.<BR/>
        /// (Guid der Kategorie)
        /// </summary>
        private readonly Guid viewCategoryGuid;

        /// <summary>
        /// Category's name.<BR/>
        /// (Name der Kategorie)
        /// </summary>
        private string viewCategoryName;

        /// <summary>
        /// Category's views.<BR/>
        /// (Ansichten der Kategorie)
        /// </summary>
        private List<Guid> viewGuidList;

        /// <summary>
        /// Initializes a new instance of the ViewCategory Class.<BR/>
        /// (Initialisiert eine Instanz der ViewCategory-Klasse)
        /// </summary>
        public ViewCategory()
        {
            // Each new category gets its own GUID.
            viewCategoryGuid = Guid.NewGuid();
            viewCategoryName = string.Empty;
            viewGuidList = new List<Guid>();
        }

        /// <summary>
        /// Initializes a new instance of the ViewCategory Class.<BR/>
        /// (Initialisiert eine Instanz der ViewCategory-Klasse)
        /// </summary>
        /// <param name="categoryName">
        /// Name of the category to be initialized.<BR/>
        /// (Name der zu initialisierenden Kategorie)
        /// </param>
        public ViewCategory(string categoryName)
        {
            this.viewCategoryGuid = Guid.NewGuid();
            this.viewCategoryName = categoryName;
            this.viewGuidList = new List<Guid>();
        }

        /// <summary>
        /// Initializes a new instance of the ViewCategory Class.<BR/>
        /// (Initialisiert eine Instanz der ViewCategory-Klasse)
        /// </summary>
        /// <param name="info">
        /// Object data.<BR/>
        /// (Objektinformation)
        /// </param>
        /// <param name="context">
        /// Serialization context.<BR/>
        /// (Serialisierungs Kontext)
        /// </param>
        protected ViewCategory(SerializationInfo info, StreamingContext context)
        {
            // Als Migrationsunterstützung von älteren beta-Versionen Default-Werte vorsehen
            this.viewCategoryGuid = Guid.NewGuid();
            // Defaults are set first, so entries missing from older data still leave valid values.
            // The enumeration then reads only the names that are present.
            this.viewCategoryName = string.Empty;
            this.viewGuidList = new List<Guid>();

            try
            {
                SerializationInfoEnumerator serInfoEnum = info.GetEnumerator();
                while (serInfoEnum.MoveNext())
                {
                    switch (serInfoEnum.Name)
                    {
                        case "viewCategoryGuid":
                            // Without this entry the GUID stays freshly generated, so the
                            // category's identity differs on each load.
                            this.viewCategoryGuid = (Guid)info.GetValue("viewCategoryGuid", typeof(Guid));
                            break;

                        case "viewCategoryName":
                            this.viewCategoryName = info.GetString("viewCategoryName");
                            break;

                        case "viewGuidList":
                            // GetObjectData writes this entry as a BaseList<Guid>.
                            this.viewGuidList = (List<Guid>)info.GetValue("viewGuidList", typeof(BaseList<Guid>));
                            break;

                        default:
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The category's GUID.<BR/>
        /// (Die GUID der Kategorie.)
        /// </summary>
        public Guid ViewCategoryGuid
        {
            get { return this.viewCategoryGuid; }
        }

        /// <summary>
        /// The category's name.<BR/>
        /// (Der Name der Kategorie)
        /// </summary>
        public string ViewCategoryName
        {
            get { return this.viewCategoryName; }
            set { this.viewCategoryName = value; }
        }

        /// <summary>
        /// Get or sets the category's view GUID list.<BR/>
        /// (Liest oder setzt die Liste der Ansichts-GUIDs der Kategorie.)
        /// </summary>
        public List<Guid> ViewGuidList
        {
            // This returns the live list, so callers change the category's views directly.
            get { return this.viewGuidList; }
            set { this.viewGuidList = value; }
        }

        #region ISerializable Members

        /// <summary>
        /// Gets the object data.<BR/>
        /// (Gibt die Objekt-Informationen zurück)
        /// </summary>
        /// <param name="info">
        /// Serialization info.<BR/>
        /// (Serialisierungs Informationen)
        /// </param>
        /// <param name="context">
        /// Serialization context.<BR/>
        /// (Serialisierungs Kontext)
        /// </param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // GUID der Kategorie
            info.AddValue("viewCategoryGuid", this.viewCategoryGuid);

            // Die Kategorie
            info.AddValue("viewCategoryName", this.viewCategoryName);

            // Die Liste der Ansichts-GUIDs
            BaseList<Guid> viewGuidCollection = new BaseList<Guid>();
            // The GUIDs are copied into a BaseList, so the stored type matches what the
            // serialization constructor reads.
            foreach (Guid viewGuid in this.viewGuidList)
            {
                viewGuidCollection.Add(viewGuid);
            }
            info.AddValue("viewGuidList", viewGuidCollection);
        }

        #endregion
    }
}
