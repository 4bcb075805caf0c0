/*
 * Holds material data and a string table collected while a document loads. DoPostProcessing later
 * turns each entry into a scene material: it links textures by GUID, copies localized names and
 * reports progress through the loader if one is given. InsertAllObjects separately asks every view
 * of the document to insert its objects.
 */
using System;
using System.Collections.Generic;

using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyUtil.Collections;
using Cad.CyUtil.Globalization;
using Cad.CyUtil.Serialization;

using Cad.CyVisu.Public;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Serialization
{
    /// <summary>
    /// Holds data that is processed after a document has been loaded.
    /// </summary>
    public class PostProcessData
    {
        /// <summary>
        /// Constructs an instance of PostProcessData.
        /// </summary>
        public PostProcessData()
        {
            materials = new List<MaterialCreationData>();
            stringTable = null;
        }

        #region Properties
        /// <summary>
        /// Gets a <see cref="MaterialCreationData"/> list.
        /// </summary>
        public List<MaterialCreationData> Materials
        {
            get { return materials; }
        }

        /// <summary>
        /// Gets or sets a <see cref="DictionaryEntryList"/>.
        /// </summary>
        public DictionaryEntryList StringTable
        {
            get { return stringTable; }
            set { stringTable = value; }
        }
        #endregion

        #region PostProcessData Members
        /// <summary>
        /// Also resets Util.CurrentGuidFixUps, the shared store that DoPostProcessing adds GUID
        /// fix-ups to.
        /// </summary>
        public void Clear()
        {
            materials.Clear();
            if (stringTable != null)
                stringTable.Clear();
            Util.CurrentGuidFixUps = null;
        }
        #endregion

        /// <summary>
        /// A null loader skips progress reporting. The counter starts at 1 and also counts null
        /// entries; with three materials the text reads (1/3), (2/3), (3/3) and OverallValue ends
        /// at the maximum.
        /// </summary>
        public void DoPostProcessing(DocumentLoader docLoader)
        {
            int materialCounter = 1;
            if (docLoader != null) {
                docLoader.ProgressDialog.OverallMaximum = materials.Count;
                docLoader.Update();
            }
            foreach (MaterialCreationData materialData in materials)
            {
                if (docLoader != null) {
                    docLoader.ProgressDialog.OverallText = string.Format("{0} ({1}/{2})",
                                                              ResourceHelper.GetString("strDocLoadProgressMaterial"),
                                                              materialCounter, materials.Count);
                    docLoader.Update();
                    docLoader.ProgressDialog.OverallValue = materialCounter;
                    docLoader.Update();
                }
                if (materialData != null)
                {
                    if (materialData.Material != null)
                    {
                        // An already loaded material is replaced by a clone, and the old-to-new
                        // GUID pair is recorded as a fix-up.
                        if (materialData.AlreadyLoaded)
                        {
                            Guid oldGuid = materialData.Material.GUID;
                            materialData.Material = materialData.Material.Clone(false);
                            Util.AddGuidFixUp(oldGuid, materialData.Material.GUID);
                        }
                        // Textures are looked up only for non-empty GUIDs; a texture that is not
                        // found leaves the material's slot untouched.
                        if (materialData.TextureGuid != Guid.Empty)
                        {
                            ITexture baseTexture = SceneManager.FindTexture(materialData.TextureGuid);
                            if (baseTexture != null)
                            {
                                materialData.Material.BaseTexture = baseTexture;
                            }
                        }
                        if (materialData.NormalGuid != Guid.Empty)
                        {
                            ITexture normalMap = SceneManager.FindTexture(materialData.NormalGuid);
                            if (normalMap != null)
                            {
                                materialData.Material.NormalMap = normalMap;
                            }
                        }
                        if (stringTable != null)
                        {
                            // Every string-table entry whose GUID matches the data's NameGuid is
                            // added under the material's current NameGUID, so each culture's text
                            // carries over.
                            foreach (DictionaryEntry entry in stringTable)
                            {
                                if (entry.EntryGuid == materialData.NameGuid)
                                {
                                    Dictionary.AddEntry(materialData.Material.NameGUID, entry.EntryValue,
                                                        entry.EntryCultureLCID);
                                }
                            }
                        }
                        SceneManager.AddMaterial(materialData.Material);
                    }
                }
                materialCounter++;
            }
        }

        /// <summary>
        /// Static; doc must not be null. Progress works as in DoPostProcessing, and null views are
        /// skipped but still counted.
        /// </summary>
        public static void InsertAllObjects(Document doc, DocumentLoader docLoader)
        {
            int viewCounter = 1;
            if (docLoader != null) {
                docLoader.ProgressDialog.OverallMaximum = doc.Views.Count;
                docLoader.Update();
            }
            IIViewEnumerator enumerator = doc.Views.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (docLoader != null) {
                    docLoader.ProgressDialog.OverallText = string.Format("{0} ({1}/{2})",
                                                              ResourceHelper.GetString("strDocLoadProgressInsert"),
                                                              viewCounter, doc.Views.Count);
                    docLoader.Update();
                    docLoader.ProgressDialog.OverallValue = viewCounter;
                    docLoader.Update();
                }
                if (enumerator.Current != null)
                {
                    enumerator.Current.ViewMap.ViewMan.InsertAllObjects();
                }
                viewCounter++;
            }
        }

        #region Members
        private readonly List<MaterialCreationData> materials;
        private DictionaryEntryList stringTable;
        #endregion
    }
}
