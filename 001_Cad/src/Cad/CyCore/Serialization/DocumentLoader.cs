/*
 * Reads project files into a Document: the file is split into chunks, each decoded by kind with
 * the shared binary formatter and attached to the document or to the most recently read foil, in
 * file order. After all chunks are read, fixed passes rebuild references, solid geometry and views
 * and run deserialization-finished callbacks before the document is returned unmodified. A
 * progress dialog runs throughout, and its cancel button sets a flag that Update turns into an
 * exception. Errors go on a bug stack reused per load, and a failed or cancelled load returns null
 * with the stream rewound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Cad.CyCore.Collections;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyUtil.Collections;
using Cad.CyUtil.Drawing;
using Cad.CyUtil.Errors;
using Cad.CyUtil.Globalization;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;
using Util = Cad.CyUtil.Serialization.Util;
using Cad.CyVisu;
using Cad.CyVisu.Files;
using Cad.CyVisu.Public;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Text;
using Cad.MiveTro;
using Cad.MiveTro.Graphics2D;

namespace Cad.CyCore.Serialization
{
  /// <summary>
  /// Summary description for DocumentLoader.
  /// </summary>
  public class DocumentLoader : IDocumentLoader, ILoader, ILoaderPreviewProvider, ICadLoader
  {
    /// <summary>
    /// Holds the single project file type, filled in by the constructor and returned by
    /// SupportedFileTypes.
    /// </summary>
    private readonly FileTypeDescriptionList m_fileTypeDescriptions;
    /// <summary>
    /// Materials and string tables collected while chunks are read; cleared at the start of every
    /// stream load and resolved by DoPostProcessing after all chunks are in.
    /// </summary>
    readonly PostProcessData m_postProcessData = new PostProcessData();
    /// <summary>
    /// Created anew for each stream load and closed in its finally block; ProgressDialog exposes it
    /// to helpers that are handed this loader.
    /// </summary>
    private CyProgressDialog m_progressDlg;
    /// <summary>
    /// One stack reused across loads: each Load call resets it, and ProcessAborted is set when a
    /// load returns null because of an error or a progress cancel.
    /// </summary>
    private readonly ExceptionStack m_bugStack = new ExceptionStack();
    /// <summary>
    /// Set by the dialog's cancel button; Update checks it and throws, so cancelling only takes
    /// effect at the next Update call.
    /// </summary>
    private bool m_abortProcess = false;
    /// <summary>
    /// The document whose views CloseDocumentViews is closing, or null outside that call; read by
    /// IsClosingDocument.
    /// </summary>
    private static Document s_closingDoc;

    /// <summary>
    /// Creates a new document loader.
    /// </summary>
    public DocumentLoader()
    {
      // The list and the description are sized for exactly one file type with two extensions,
      // which are filled by index below.
      m_fileTypeDescriptions = new FileTypeDescriptionList(1);
      FileTypeDescription fileType = new FileTypeDescription(ResourceHelper.GetString("strProjectFileDescription"), 2);
      fileType.Extensions[0] = ".cvp";
      fileType.Extensions[1] = ".cyp";
      m_fileTypeDescriptions.Add(fileType);
    }

    #region - IDocumentLoader implementation -

    public virtual string Name
    {
      get { return "privatix Project Loader"; }
    }

    public virtual FileTypeDescriptionList SupportedFileTypes
    {
      get { return m_fileTypeDescriptions; }
    }

    public PreviewInfo CreatePreviewInfo(string file)
    {
      // Preview data is always read as the binary Unicode file type, whichever of the two
      // extensions the file has.
      return CadFile.CreatePreviewInfo(file, CyFileType.BinaryUnicode);
    }

    /// <summary>
    /// Returns the CG file signature.
    /// </summary>
    public FourCC Signature
    {
      // Only the .cvp header signature is reported here, although IsProjectFile accepts the .cyp
      // signature as well.
      get { return CadChunkIDs.CYG_CHUNK_ID_CVP_FILEHEAD; }
    }

    public int VersionHigh
    {
      // Together with VersionLow this reports version 0.6; the version of a file being loaded is
      // read from its header instead and placed in the serialization context.
      get { return 0; }
    }

    public int VersionLow
    {
      get { return 6; }
    }

    /// <summary>
    /// Filled by the latest load; read it after Load returns null to see which errors occurred.
    /// </summary>
    public ExceptionStack BugStack
    {
      get { return m_bugStack; }
    }

    /// <summary>
    /// Opens the file for shared reading and passes the stream to the stream overload through the
    /// IDocumentLoader interface, so a subclass override of that overload is used. On success the
    /// path is stored on the document; any exception, including the missing-file one, is logged,
    /// put on the bug stack and turns into a null result with ProcessAborted set. The stream is
    /// closed on both paths.
    /// </summary>
    public virtual Document Load(string fileName, EventHandlerList documentDelegates)
    {
      Stream inStream = null;
      // Reset here too, because the missing-file exception is raised before the stream overload,
      // which also resets, gets to run.
      this.m_bugStack.Reset();
      try
      {
        // Open the passed file for reading
        if (!File.Exists(fileName))
        {
          throw new BaseUserException("File not found.", string.Format("{0}{1}({2})",
            ResourceHelper.GetString("msgDocumentFileNotFound"), Environment.NewLine, fileName));
        }

        inStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        Document doc = ((IDocumentLoader)this).Load(inStream, documentDelegates);

        // close our filestream
        inStream.Close();

        // The filename
        if (doc != null)
        {
          // Set only after a successful load, since the stream overload returns null on cancel or
          // failure.
          doc.DocumentFileName = fileName;
        }

        return doc;
      }
      catch (Exception ex)
      {
        Logging.Log(this, "Load", ex, LoggingType.Error);
        this.AddToBugStack(ex);
        this.m_bugStack.ProcessAborted = true;
        if (inStream != null)
        {
          inStream.Close();
        }
        return null;
      }
    }

    /// <summary>
    /// Reads all chunks, then runs the rebuild passes below on the assembled document. Returns
    /// null, with the stream back at its starting position, when a DocumentLoading handler cancels,
    /// when the user cancels the progress dialog, or on any uncaught failure; the latter two also
    /// close views opened for the document and set ProcessAborted. The dialog is closed and the
    /// serialization context restored in every case.
    /// </summary>
    public virtual Document Load(Stream inStream, EventHandlerList documentDelegates)
    {
      // Remembered so every early exit can rewind the stream to where the caller left it.
      long startPos = inStream.Position;
      this.m_bugStack.Reset();
      Document doc = null;

      // Initialize the progress dialog
      m_abortProcess = false;
      m_progressDlg = new CyProgressDialog();
      this.m_progressDlg.ShowBothBars = false;
      // Cancel only raises the flag; the load stops at the next Update call.
      this.m_progressDlg.CancelClicked += new EventHandler(this.ProgressDlgCancelHandler);

      this.m_progressDlg.Show(Application.MDIWindow);
      this.m_progressDlg.Text = ResourceHelper.GetString("strDocLoadProgressTitle");
      this.m_progressDlg.OverallText = ResourceHelper.GetString("strDocLoadProgressInitializing");

      // The context is changed below for this load; the backup is restored in the outer finally so
      // the changes do not outlive the load, even on cancel or error.
      SerializationContextBackup serializationContextBackup =
        SerializationContext.BackupContext();
      try
      {
        // Data from an earlier load on this instance is dropped before new chunks add to it.
        m_postProcessData.Clear();

        int numFoils = 0;
        int numObjs = 0;

        using (CadFile cgFile = new CadFile())
        {
          if (!cgFile.Read(inStream))
          {
            throw new BaseException("Reading the document's stream failed.");
          }

          if (!IsProjectFile(cgFile))
          {
            throw new BaseUserException("File not compatible with this version.",
              ResourceHelper.GetString("msgProjectFileNotCompatible"));
          }

          // The formatter's streaming context is shared by every Deserialize call below; pointing
          // it at this loader and the header version lets CheckFileVersion, called with that
          // context during deserialization, see which file version is being read.
          StreamingContext deserContext = Util.DefaultFormatter.Context;
          if (deserContext.Context is SerializationContext)
          {
            SerializationContext serializationContext = deserContext.Context as SerializationContext;
            serializationContext.CurrentLoader = this;
            serializationContext.CurrentWriter = null;
            serializationContext.CurrentBugStack = m_bugStack;
            serializationContext.FileVersionHigh = cgFile.Header.VersionHigh;
            serializationContext.FileVersionLow = cgFile.Header.VersionLow;
            serializationContext.CachedImages.Clear();
          }

          int fileChunkCounter = 1;

          // Progress counts chunks here; later passes reset the maximum to their own counts.
          this.m_progressDlg.OverallMaximum = cgFile.Chunks.Count;
          Update();
          // The foil from the most recent foil chunk; group, sub-foil and object chunks that
          // follow are attached to it, so file order decides ownership. Those seen before any foil
          // are read but dropped.
          BFoil currentFoil = null;

          IFileChunkEnumerator chunkEnumerator = cgFile.Chunks.GetEnumerator();
          try
          {
            // fileChunkCounter starts at 1 and rises after each chunk, including those left with
            // continue, so the text shows the 1-based position, e.g. 3/10 for the third of ten
            // chunks.
            for (; chunkEnumerator.MoveNext(); fileChunkCounter++)
            {
              FileChunk chunk = chunkEnumerator.Current;

              this.m_progressDlg.OverallValue = fileChunkCounter;
              Update();
              this.m_progressDlg.OverallText = string.Format("{0} ({1}/{2})",
                ResourceHelper.GetString("strDocLoadProgressChunk"), fileChunkCounter, cgFile.Chunks.Count);
              Update();

              if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_DOC)
              {
                // The document chunk has to come before any foil, group or sub-foil chunk: their
                // readers throw while doc is still null, which fails the whole load.
                doc = ReadDocumentChunk(chunk, cgFile.Header);
                if (doc == null)
                {
                  throw new BaseNullReferenceException("Reading a document chunk failed.");
                }

                // Handlers get the document and the bug stack before any foil is added, and may
                // cancel the load.
                DocumentCancelEventArgs docArgs = new DocumentCancelEventArgs(doc, this.m_bugStack);
                DocumentCancelEventHandler loadingHandler =
                  documentDelegates["DocumentLoading"] as DocumentCancelEventHandler;
                if (loadingHandler != null)
                {
                  loadingHandler(docArgs);
                }

                // A cancel returns null right away; the using block disposes the file, the finally
                // closes the dialog and restores the context, and ProcessAborted stays unset.
                if (docArgs.Cancel)
                {
                  // Set stream back to beginning
                  inStream.Position = startPos;

                  // Get out with empty document
                  return null;
                }

                continue;
              }
              if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_BFOIL)
              {
                // Read the base foil
                currentFoil = ReadBaseFoilChunk(chunk, doc);
                // A foil that could not be decoded arrives as a BFoilUnknown placeholder and is
                // added like any other; only a null result, from other read errors, aborts the
                // load.
                if (currentFoil != null && doc != null)
                {
                  currentFoil.Document = doc;

                  // Add foil to document
                  doc.DocumentGroup.AddBaseObject(currentFoil);
                  numFoils++;
                }
                else
                {
                  throw new BaseNullReferenceException("Reading a foil chunk failed.");
                }
              }
              else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_BGROUP)
              {
                // A group that fails to read is dropped here while its error stays on the bug
                // stack, and the load continues.
                BGroup group = ReadBGroupChunk(chunk, doc);
                if (group != null && currentFoil != null)
                {
                  // Add all of the objects to the foil object list
                  group.Document = doc;
                  currentFoil.AddBaseObject(group);
                  numObjs++;
                }
              }
              else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_BSUBFOIL)
              {
                // Sub-foil chunks are decoded with the same reader as groups and attached to the
                // current foil the same way.
                BGroup subFoil = ReadBGroupChunk(chunk, doc);
                if (subFoil != null && currentFoil != null)
                {
                  // Add all of the objects to the foil object list
                  subFoil.Document = doc;
                  currentFoil.AddBaseObject(subFoil);
                  numObjs++;
                }
              }
              else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_BASEOBJECT)
              {
                // A null result means the object chunk could not be decoded.
                BaseObject obj = ReadBaseObjectChunk(chunk);
                if (obj != null && currentFoil != null)
                {
                  // Add all of the objects to the foil object list
                  obj.Document = doc;
                  currentFoil.AddBaseObject(obj);
                  numObjs++;
                }
                else if (currentFoil != null)
                {
                  // Undecodable object chunks are kept as copies in the foil's black box list,
                  // created on first use, so their raw data stays with the foil.
                  if (currentFoil.ObjectBlackBox == null)
                  {
                    currentFoil.ObjectBlackBox = new FileChunkList();
                  }

                  FileChunk invalidChunk = (FileChunk)chunk.Clone();
                  // Links the most recently pushed exception, when it is a document exception, to
                  // this foil and the stored chunk copy.
                  if (m_bugStack.HasErrors)
                  {
                    IDocumentException docEx = m_bugStack.Exceptions.Peek() as IDocumentException;
                    if (docEx != null)
                    {
                      docEx.Foil = currentFoil;
                      docEx.FileChunk = invalidChunk;
                    }
                  }

                  currentFoil.ObjectBlackBox.Add(invalidChunk);
                }
              }
              else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_MATERIAL)
              {
                // Materials are only decoded here; the GUIDs for their texture, normal and name
                // are kept with them and resolved in DoPostProcessing once all chunks are read.
                MaterialCreationData materialData = new MaterialCreationData();
                materialData.Material = CygFile.DecodeMaterialChunk(chunk, out materialData.MaterialGuid,
                  out materialData.TextureGuid, out materialData.NormalGuid, out materialData.NameGuid,
                  true, out materialData.AlreadyLoaded);

                m_postProcessData.Materials.Add(materialData);
              }
              else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_TEXTURE)
              {
                Guid textureGuid;
                string filename;
                ITexture texture = CygFile.DecodeTextureChunk(chunk, out textureGuid, true, out filename);
                // A texture whose image could not be loaded is not added to the scene; an
                // ImageFileNotFoundException carrying the file name and a chunk copy goes on the
                // bug stack instead.
                if (texture == null)
                {
                  // Stack missing image file exception
                  FileChunk invalidChunk = (FileChunk)chunk.Clone();
                  ImageFileNotFoundException imageEx = new ImageFileNotFoundException(
                    "Texture file not found.", filename);
                  imageEx.FileChunk = invalidChunk;
                  this.m_bugStack.Exceptions.Push(imageEx);
                }
                else
                {
                  SceneManager.AddTexture(texture);
                }
              }
              else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_STRINGS)
              {
                DictionaryEntryList entries = CadFile.DecodeStringChunk(chunk);
                // The first string chunk becomes the table; later ones are appended to it.
                if (m_postProcessData.StringTable == null)
                {
                  m_postProcessData.StringTable = entries;
                }
                else
                {
                  m_postProcessData.StringTable.AddRange(entries);
                }
              }
              else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_IMAGECACHE)
              {
                Singleton<ImageCache>.Instance.DecodeImageCacheChunk(chunk);
              }
            }
          }
          finally
          {
            // The enumerator is driven by a manual loop, so it is disposed here, and only if it
            // implements IDisposable.
            IDisposable disposable = chunkEnumerator as IDisposable;
            if (disposable != null)
            {
              disposable.Dispose();
            }
          }
        }

        // All rebuild passes run only when a document chunk was found.
        if (doc != null)
        {
          foreach (KeyValuePair<Type, int> kvp in Application.BaseObjectLimits)
          {
            // Each configured object limit is checked once against the loaded document.
            doc.CheckBaseObjectLimit(kvp.Key, true, 0);
          }

          // Check for missing image files
          MissingFilesData handler = new MissingFilesData(doc, this);
          handler.ShowMissingFileDialog(this.m_progressDlg);

          // View managers are disabled during the rebuild when this returns true, and re-enabled
          // in the finally block below.
          bool restartViews = doc.DisableAllViewMans(ViewManEnableToggleFlags.WaitCursor);

          // Post processing
          m_postProcessData.DoPostProcessing(this);

          // Ensures the document has an internal foil: the first BFoilInternal among the top-level
          // objects is used, otherwise a new one named Internal is added and counted in numFoils
          // so later progress maxima include it.
          BFoilInternal internalFoil = null;
          foreach (BaseObject bObj in doc.DocumentGroup.BaseObjectList)
          {
            internalFoil = bObj as BFoilInternal;
            if (internalFoil != null)
            {
              break;
            }
          }
          if (internalFoil == null)
          {
            internalFoil = new BFoilInternal(doc, "Internal", new WorkingPlane("Internal"));
            doc.AddFoil(internalFoil, true);
            ++numFoils;
          }

          int progress = 1;
          // This pass visits every foil and then every object in it, so the maximum is foils plus
          // objects; e.g. 2 foils holding 5 objects give 7 steps.
          this.m_progressDlg.OverallMaximum = numFoils + numObjs;
          Update();
          // Object GUIDs of child texts seen so far; a child text whose GUID was already seen gets
          // a fresh one before its references are rebuilt.
          List<Guid> guids = new List<Guid>();

          // Reconstruct references
          foreach (BFoil foil in doc.DocumentGroup.BaseObjectList)
          {
            this.m_progressDlg.OverallText = string.Format("{0} ({1}/{2})",
              ResourceHelper.GetString("strDocLoadProgressReferences"), progress, this.m_progressDlg.OverallMaximum);
            Update();
            this.m_progressDlg.OverallValue = progress;
            Update();

            // Reconstruct the foil
            try
            {
              // Each rebuild call is wrapped separately: a failure is only logged, not put on the
              // bug stack, and the pass carries on with the next item.
              foil.OnReconstructReferences();
            }
            catch (Exception ex)
            {
              Logging.Log(this, "Load(Stream, EventHandlerList), foil.OnReconstructReferences()", ex, LoggingType.Error);
            }
            ++progress;

            foreach (BaseObject obj in foil.BaseObjectList)
            {
              this.m_progressDlg.OverallText = string.Format("{0} ({1}/{2})",
                ResourceHelper.GetString("strDocLoadProgressReferences"), progress, this.m_progressDlg.OverallMaximum);
              Update();
              this.m_progressDlg.OverallValue = progress;
              Update();

              // Reconstruct each base object
              try
              {
                if (obj is BChildText)
                {
                  if (guids.Contains(obj.ObjectGuid))
                  {
                    (obj as BChildText).DMForceNewGuid();
                  }
                  else
                  {
                    guids.Add(obj.ObjectGuid);
                  }
                }

                obj.OnReconstructReferences();
              }
              catch (Exception ex)
              {
                Logging.Log(this, "Load(Stream, EventHandlerList), baseObject.OnReconstructReferences()", ex, LoggingType.Error);
              }
              ++progress;
            }
          }

          progress = 1;
          // Only objects are stepped in this pass, so the maximum drops to numObjs.
          this.m_progressDlg.OverallMaximum = numObjs;
          Update();

          // Reconstruct Geometry
          foreach (BFoil foil in doc.DocumentGroup.BaseObjectList)
          {
            foreach (BaseObject obj in foil.BaseObjectList)
            {
              this.m_progressDlg.OverallText = string.Format("{0} ({1}/{2})",
                ResourceHelper.GetString("strDocLoadProgressGeometries"), progress, this.m_progressDlg.OverallMaximum);
              Update();
              this.m_progressDlg.OverallValue = progress;
              Update();

              // Reconstruct Solid
              BConstructionalElement bElement = obj as BConstructionalElement;
              // Only constructional elements rebuild solid geometry, and only after every
              // reference has been rebuilt; other objects just advance the progress.
              if (bElement != null)
              {
                try
                {
                  bElement.OnReconstructSolidGeometry();
                }
                catch (Exception ex)
                {
                  Logging.Log(this, "Load(Stream, EventHandlerList), constructionalElement.OnReconstructSolidGeometry()", ex, LoggingType.Error);
                }
              }
              ++progress;
            }
          }

          progress = 1;
          // The finishing stage covers view managers first, then foils and their objects, with
          // progress counting on across both loops.
          this.m_progressDlg.OverallMaximum = doc.ViewManContainer.Count + numFoils + numObjs;
          Update();

          // Reconstruct Solid Views
          foreach (ViewMan viewMan in doc.ViewManContainer)
          {
            this.m_progressDlg.OverallText = string.Format("{0} ({1}/{2})",
              ResourceHelper.GetString("strDocLoadProgressFinishing"), progress, this.m_progressDlg.OverallMaximum);
            Update();
            this.m_progressDlg.OverallValue = progress;
            Update();

            try
            {
              viewMan.OnDeserializationFinished();
            }
            catch (Exception ex)
            {
              Logging.Log(this, "Load(Stream, EventHandlerList), viewMan.OnDeserializationFinished()", ex, LoggingType.Error);
            }
            ++progress;
          }

          // Update derived information
          foreach (BFoil foil in doc.DocumentGroup.BaseObjectList)
          {
            this.m_progressDlg.OverallText = string.Format("{0} ({1}/{2})",
              ResourceHelper.GetString("strDocLoadProgressFinishing"), progress, this.m_progressDlg.OverallMaximum);
            Update();
            this.m_progressDlg.OverallValue = progress;
            Update();

            // Call foil deserialize finished
            try
            {
              foil.OnDeserializationFinished();
            }
            catch (Exception ex)
            {
              Logging.Log(this, "Load(Stream, EventHandlerList), foil.OnDeserializationFinished()", ex, LoggingType.Error);
            }
            ++progress;

            // Now call all objects
            List<IBaseObject> list = new List<IBaseObject>();
            // Children of a sub-foil that also sit directly in this foil's list are gathered in
            // list and removed after the loop, because the foil's list cannot change while it is
            // being enumerated.
            foreach (BaseObject obj in foil.BaseObjectList)
            {
              this.m_progressDlg.OverallText = string.Format("{0} ({1}/{2})",
                ResourceHelper.GetString("strDocLoadProgressFinishing"), progress, this.m_progressDlg.OverallMaximum);
              Update();
              this.m_progressDlg.OverallValue = progress;
              Update();

              // Deserialization finished
              try
              {
                obj.OnDeserializationFinished();
                BSubFoil subFoil = obj as BSubFoil;
                if (subFoil != null)
                {
                  foreach (IBaseObject childObj in subFoil.BaseObjectList)
                  {
                    if (foil.BaseObjectList.Contains(childObj))
                    {
                      list.Add(childObj);
                    }
                  }
                }
              }
              catch (Exception ex)
              {
                Logging.Log(this, "Load(Stream, EventHandlerList), baseObject.OnDeserializationFinished()", ex, LoggingType.Error);
              }
              ++progress;
            }
            foreach (IBaseObject childObj in list)
            {
              IBaseObject parent = childObj.Foil;
              foil.BaseObjectList.Remove(childObj);
            }
          }

          // A document without views gets one for its first selectable foil, provided the
          // application's document manager is a DocumentManager.
          if (doc.Views.Count == 0)
          {
            // Open a horizontal view...
            BaseObjectCollList foilList = doc.GetSelectableFoils();
            if (foilList != null && foilList.Count > 0)
            {
              DocumentManager docManager = Application.DocManager as DocumentManager;
              if (docManager != null)
              {
                docManager.CreateView(doc, foilList[0] as BFoil);
              }
            }
          }

          // Check whether all viewmen are valid;
          ViewManCollList deprecatedViewManList = null;
          // View managers with no entries are collected and removed after the loop, since the
          // container cannot change while enumerated; plan view managers that remain get their
          // visibilities validated.
          foreach (ViewMan viewMan in doc.ViewManContainer)
          {
            if (viewMan.Count == 0)
            {
              if (deprecatedViewManList == null)
              {
                deprecatedViewManList = new ViewManCollList();
              }
              deprecatedViewManList.Add(viewMan);
            }
            else
            {
              ViewManPlan viewManPlan = viewMan as ViewManPlan;
              if (viewManPlan != null)
              {
                viewManPlan.ValidateVisibilities();
              }
            }
          }

          // Remove deprecated viewMen
          if (deprecatedViewManList != null)
          {
            Logging.Log(this, "Load", "Removing invalid view managers!", LoggingType.Warning);
            foreach (ViewMan viewMan in deprecatedViewManList)
            {
              doc.ViewManContainer.Remove(viewMan);
            }
          }

          // Raise event that notifies listeners that deserialization is
          // finished (e.g. GUI updates).
          try
          {
            // An exception from a DocumentDeserialized handler goes on the bug stack but does not
            // fail the load.
            DocumentEventHandler deserializedHandler = documentDelegates["DocumentDeserialized"] as DocumentEventHandler;
            if (deserializedHandler != null)
            {
              deserializedHandler(new DocumentEventArgs(doc));
            }
          }
          catch (Exception ex)
          {
            this.AddToBugStack(ex);
          }
          finally
          {
            // Insert all objects, which couldn't get inserted due to some fault...
            PostProcessData.InsertAllObjects(doc, this);

            // Views disabled above are switched back on only after objects are inserted, even if a
            // handler threw.
            if (restartViews)
            {
              doc.EnableAllViewMans(true);
            }
          }
        }

        // A freshly loaded document starts unmodified even though the passes above may have added
        // an internal foil or changed objects.
        doc.SetModified(false);

        CorrectDocument(doc);

        return doc;
      }
      catch (ProgressAbortException ex)
      {
        Logging.Log(this, "Load", ex, LoggingType.Info);
        this.m_bugStack.ProcessAborted = true;
        CloseDocumentViews(doc);
        inStream.Position = startPos;
        return null;
      }
      catch (Exception ex)
      {
        // Any other failure, including a failed document or foil chunk, is logged and stacked
        // before the same cleanup.
        Logging.Log(this, "Load", ex, LoggingType.Error);
        this.AddToBugStack(ex);
        this.m_bugStack.ProcessAborted = true;
        CloseDocumentViews(doc);
        inStream.Position = startPos;
        return null;
      }
      finally
      {
        // get rid of progress bar
        this.m_progressDlg.Close();

        // Restoring puts back the context saved before the load, replacing the loader, bug stack
        // and file version set on it.
        if (serializationContextBackup != null)
        {
          serializationContextBackup.Restore();
        }
      }
    }

    /// <summary>
    /// Corrects a document's content.
    /// This can be e.g. used to clean up derelict geometries within a document.
    /// </summary>
    private static void CorrectDocument(Document doc)
    {
      // Matches are collected first and removed in one call afterwards, so nothing changes while
      // the found lists are walked.
      List<BaseLine> list = doc.FindBaseObjectsByType<BaseLine>(false, null, true);
      BaseObjectCollList toBeRemoved = new BaseObjectCollList();

      foreach (BaseLine baseLine in list)
      {
        // Lines shorter than 1e-05 count as degenerate; e.g. a line of length 0.000002 is removed.
        if (baseLine.Length < 1e-05)
        {
          toBeRemoved.Add(baseLine);
        }
      }

      List<BaseCircle> circleList = doc.FindBaseObjectsByType<BaseCircle>(false, null, true);

      foreach (BaseCircle baseCircle in circleList)
      {
        // check geometry
        Rect3 rect = baseCircle.GeometricData as Rect3;
        // A circle whose geometric data is a Rect3 with an area above 1e17 is removed; circles
        // with other geometric data types are kept.
        if (rect != null && rect.Area > 1e17)
        {
          toBeRemoved.Add(baseCircle);
        }
      }

      // Removal skips undo, so these clean-ups cannot be undone by the user.
      doc.Remove(toBeRemoved, Document.UndoMode.None);
    }

    /// <summary>
    /// Exposed together with Update to helpers handed this loader, so they can drive the same
    /// dialog and honour a cancel.
    /// </summary>
    internal CyProgressDialog ProgressDialog
    {
      get { return this.m_progressDlg; }
    }

    /// <summary>
    /// Called after each progress change; throws ProgressAbortException once cancel was clicked,
    /// which Load(Stream) catches to clean up and return null.
    /// </summary>
    internal void Update()
    {
      if (this.m_abortProcess)
      {
        throw new ProgressAbortException();
      }
    }

    /// <summary>
    /// ProgressDialogue aborted
    /// </summary>
    private void ProgressDlgCancelHandler(object sender, EventArgs e)
    {
      this.m_abortProcess = true;
    }
    #endregion - IDocumentLoader implementation -

    #region - Helper routines -

    /// <summary>
    /// Returns a document chunk
    /// </summary>
    private Document ReadDocumentChunk(FileChunk chunk, CadHeader header)
    {
      // The chunk holds a 32-bit length followed by that many bytes of formatter data, copied into
      // a memory stream before deserializing. The header version is stored on the document; any
      // error is logged, stacked and gives null.
      try
      {
        BinaryReader reader = chunk.OpenRead();
        int length = reader.ReadInt32();
        MemoryStream memoryStream = new MemoryStream(reader.ReadBytes(length));
        Document doc = (Document)Util.DefaultFormatter.Deserialize(memoryStream);
        memoryStream.Close();
        chunk.Close();
        if (doc != null)
        {
          doc.SetFileVersion(header.VersionHigh, header.VersionLow);
        }
        return doc;
      }
      catch (Exception ex)
      {
        Logging.Log(this, "ReadDocumentChunk", ex, LoggingType.Error);
        this.AddToBugStack(ex);
        chunk.Close();
        return null;
      }
    }

    private BFoil ReadBaseFoilChunk(FileChunk chunk, Document docReference)
    {
      // A foil cannot be read without its document; this exception escapes to Load(Stream) and
      // fails the whole load.
      if (docReference == null)
      {
        throw new BaseArgumentNullException("docReference",
          "Trying to read a foil chunk without a document!");
      }

      try
      {
        // Same length-prefixed layout as the document chunk.
        BinaryReader reader = chunk.OpenRead();
        int length = reader.ReadInt32();
        MemoryStream memoryStream = new MemoryStream(reader.ReadBytes(length));
        BFoil foil = (BFoil)Util.DefaultFormatter.Deserialize(memoryStream);
        memoryStream.Close();
        chunk.Close();
        return foil;
      }
      catch (InvalidCastException ex)
      {
        // Cast and serialization failures keep the chunk as a BFoilUnknown tied to the document
        // instead of failing; these cases are logged only at debug level and not stacked.
        if (GlobalConfig.LoggingLevel == LoggingLevelType.Debug)
        {
          Logging.Log(this, ex);
        }
        return new BFoilUnknown(docReference, chunk);
      }
      catch (SerializationException ex)
      {
        // Invalid object found, mark foil as erroneous
        if (GlobalConfig.LoggingLevel == LoggingLevelType.Debug)
        {
          Logging.Log(this, "ReadBFoilChunk", ex, LoggingType.Error);
        }
        return new BFoilUnknown(docReference, chunk);
      }
      catch (Exception ex)
      {
        // Other errors are stacked and give null, which Load(Stream) turns into a failed load.
        Logging.Log(this, "ReadBFoilChunk", ex, LoggingType.Error);
        this.AddToBugStack(ex);
        chunk.Close();
        return null;
      }
    }

    private BGroup ReadBGroupChunk(FileChunk chunk, Document docReference)
    {
      if (docReference == null)
      {
        throw new BaseArgumentNullException("docReference",
          "Trying to read a group chunk without a document!");
      }

      try
      {
        // Same length-prefixed layout as a foil chunk; any read error is logged and stacked and
        // gives null, which the caller drops without failing.
        BinaryReader reader = chunk.OpenRead();
        int length = reader.ReadInt32();
        MemoryStream memoryStream = new MemoryStream(reader.ReadBytes(length));
        BGroup foil = (BGroup)Util.DefaultFormatter.Deserialize(memoryStream);
        memoryStream.Close();
        chunk.Close();
        return foil;
      }
      catch (Exception ex)
      {
        Logging.Log(this, "ReadBGroupChunk", ex, LoggingType.Error);
        this.AddToBugStack(ex);
        chunk.Close();
        return null;
      }
    }

    /// <summary>
    /// Reads a base object chunk.
    /// </summary>
    private BaseObject ReadBaseObjectChunk(FileChunk chunk)
    {
      // Declared outside the try so the log messages can name the type even when reading fails
      // after it.
      string objTypeName = string.Empty;
      try
      {
        BinaryReader reader = chunk.OpenRead();
        // Object chunks start with a type name string ahead of the length-prefixed data; the name
        // is used only in log messages.
        objTypeName = reader.ReadString();
        int length = reader.ReadInt32();
        MemoryStream memoryStream = new MemoryStream(reader.ReadBytes(length));
        BaseObject obj = (BaseObject)Util.DefaultFormatter.Deserialize(memoryStream);
        memoryStream.Close();
        return obj;
      }
      catch (InvalidCastException ex)
      {
        // Cast and serialization failures give null without touching the bug stack and are logged
        // only at debug level; the caller then keeps the chunk in the foil's black box.
        if (GlobalConfig.LoggingLevel == LoggingLevelType.Debug)
        {
          Logging.Log(this, ex);
        }
        return null;
      }
      catch (SerializationException ex)
      {
        // Invalid object found, mark foil as erroneous
        if (GlobalConfig.LoggingLevel == LoggingLevelType.Debug)
        {
          Logging.Log(this, "ReadBaseObjectChunk(-> " + objTypeName + ")", ex, LoggingType.Error);
        }
        return null;
      }
      catch (Exception ex)
      {
        Logging.Log(this, "ReadBaseObjectChunk(-> " + objTypeName + ")", ex, LoggingType.Error);
        this.AddToBugStack(ex);
        return null;
      }
      finally
      {
        // The chunk is closed on every path through this method, including successful reads.
        chunk.Close();
      }
    }

    private void AddToBugStack(Exception ex)
    {
      // Only one level is unwrapped: when an inner exception exists it is pushed instead of the
      // outer one, and the outer is dropped.
      if (this.m_bugStack == null || ex == null)
      {
        return;
      }
      if (ex.InnerException != null)
      {
        this.m_bugStack.Exceptions.Push(ex.InnerException);
        return;
      }
      this.m_bugStack.Exceptions.Push(ex);
    }

    #endregion - Helper routines -

    /// <summary>
    /// Tells deserialization code whether the data being read is at least the given version. Always
    /// true while an ObjectGroupLoader is loading; false for any other or missing loader. Otherwise
    /// true when the high part is greater, or both parts reach the minimum: with a minimum of 0.6,
    /// files 0.6 and 1.2 pass and 0.5 fails.
    /// </summary>
    public static bool CheckFileVersion(StreamingContext context, int minVersionHigh, int minVersionLow)
    {
      SerializationContext serContext = context.Context as SerializationContext;

      if (serContext != null && serContext.CurrentLoader is ObjectGroupLoader)
      {
        return true;
      }

      return serContext != null && serContext.CurrentLoader is DocumentLoader
        && ((serContext.FileVersionLow >= minVersionLow && serContext.FileVersionHigh >= minVersionHigh)
          || serContext.FileVersionHigh > minVersionHigh);
    }

    /// <summary>
    /// Closes the document's views, always taking the first remaining one and first removing its
    /// view manager from the document. The counter starts at the initial view count, so the loop
    /// ends after that many rounds even if a close leaves a view in place. Meanwhile
    /// IsClosingDocument reports true for this document; the finally resets that.
    /// </summary>
    public static void CloseDocumentViews(Document doc)
    {
      if (doc != null)
      {
        s_closingDoc = doc;
        try
        {
          for (int i = doc.Views.Count; doc.Views.Count > 0 && i > 0; i--)
          {
            IView view = doc.Views[0];
            if (view.ViewMap != null && view.ViewMap.ViewMan != null)
            {
              doc.RemoveViewMan(view.ViewMap.ViewMan);
            }
            Application.MDIParent.CloseView(view);
          }
        }
        finally
        {
          s_closingDoc = null;
        }
      }
    }

    /// <summary>
    /// True only for the document CloseDocumentViews is currently closing; with none closing,
    /// s_closingDoc is null, so a null argument also gives true.
    /// </summary>
    public static bool IsClosingDocument(Document doc)
    {
      return s_closingDoc == doc;
    }

    /// <summary>
    /// Accepts either of the two project header signatures; a missing file or header counts as not
    /// a project file, which Load(Stream) reports as incompatible.
    /// </summary>
    private static bool IsProjectFile(CadFile file)
    {
      if (file == null || file.Header == null)
      {
        return false;
      }
      return file.Header.Signature == CadChunkIDs.CYG_CHUNK_ID_CYP_FILEHEAD
        || file.Header.Signature == CadChunkIDs.CYG_CHUNK_ID_CVP_FILEHEAD;
    }
  }
}
