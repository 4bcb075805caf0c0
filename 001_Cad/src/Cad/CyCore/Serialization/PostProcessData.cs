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
            cea = new List<MaterialCreationData>();
            ceb = null;
        }

        #region Properties
        /// <summary>
        /// Gets a <see cref="MaterialCreationData"/> list.
        /// </summary>
        public List<MaterialCreationData> Materials
        {
            get { return cea; }
        }

        /// <summary>
        /// Gets or sets a <see cref="DictionaryEntryList"/>.
        /// </summary>
        public DictionaryEntryList StringTable
        {
            get { return ceb; }
            set { ceb = value; }
        }
        #endregion

        #region PostProcessData Members
        public void Clear()
        {
            cea.Clear();
            if (ceb != null)
                ceb.Clear();
            Util.CurrentGuidFixUps = null;
        }
        #endregion

        public void DoPostProcessing(DocumentLoader docLoader)
        {
            int materialCounter = 1;
            if (docLoader != null) {
                docLoader.ProgressDialog.OverallMaximum = cea.Count;
                docLoader.Update();
            }
            foreach (MaterialCreationData materialCreationData1 in cea)
            {
                if (docLoader != null) {
                    docLoader.ProgressDialog.OverallText = string.Format("{0} ({1}/{2})",
                                                              ResourceHelper.GetString("strDocLoadProgressMaterial"),
                                                              materialCounter, cea.Count);
                    docLoader.Update();
                    docLoader.ProgressDialog.OverallValue = materialCounter;
                    docLoader.Update();
                }
                if (materialCreationData1 != null)
                {
                    if (materialCreationData1.Material != null)
                    {
                        if (materialCreationData1.AlreadyLoaded)
                        {
                            Guid guid1 = materialCreationData1.Material.GUID;
                            materialCreationData1.Material = materialCreationData1.Material.Clone(false);
                            Util.AddGuidFixUp(guid1, materialCreationData1.Material.GUID);
                        }
                        if (materialCreationData1.TextureGuid != Guid.Empty)
                        {
                            ITexture texture1 = SceneManager.FindTexture(materialCreationData1.TextureGuid);
                            if (texture1 != null)
                            {
                                materialCreationData1.Material.BaseTexture = texture1;
                            }
                        }
                        if (materialCreationData1.NormalGuid != Guid.Empty)
                        {
                            ITexture texture2 = SceneManager.FindTexture(materialCreationData1.NormalGuid);
                            if (texture2 != null)
                            {
                                materialCreationData1.Material.NormalMap = texture2;
                            }
                        }
                        if (ceb != null)
                        {
                            foreach (DictionaryEntry entry1 in ceb)
                            {
                                if (entry1.EntryGuid == materialCreationData1.NameGuid)
                                {
                                    Dictionary.AddEntry(materialCreationData1.Material.NameGUID, entry1.EntryValue,
                                                        entry1.EntryCultureLCID);
                                }
                            }
                        }
                        SceneManager.AddMaterial(materialCreationData1.Material);
                    }
                }
                materialCounter++;
            }
        }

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
        private readonly List<MaterialCreationData> cea;
        private DictionaryEntryList ceb;
        #endregion
    }
}
