/*
 * Keeps the application's open documents and their views in step with the MDI user interface. It
 * creates, opens, saves, emergency-saves and closes documents, and it opens and closes views. New
 * documents go through CreateDocument, their foils and a first view. Loaded documents go through a
 * matching loader, which is given FireDocumentLoading and FireDocumentDeserialized to call. Saving
 * runs WriteDocument and then WriteDocumentToFile, which keeps a backup copy until the new file is
 * known to be good. Each lifecycle step raises its event through a Fire method, and several of
 * these also refresh the MDI parent's UI or the message timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Cad.CyCore.Collections;
using Cad.CyCore.Serialization;
using Cad.CyCore.Views;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.IO;
using Cad.MiveTro;

namespace Cad.CyCore
{
    /// <summary>Handles internal document and view management.</summary>
    public class DocumentManager : IDocumentManager
    {
        #region Events

        /// <summary>Fires when a new document was created.</summary>
        public event DocumentEventHandler DocumentCreated;

        /// <summary>Fires just before a new document is loaded.</summary>
        public event DocumentCancelEventHandler DocumentLoading;

        /// <summary>Fires when a new document has just been loaded.</summary>
        public event DocumentEventHandler DocumentDeserialized;

        /// <summary>Fires when a new document was loaded completely.</summary>
        public event DocumentEventHandler DocumentLoaded;

        /// <summary>Fires just before an existing document is written.</summary>
        public event DocumentCancelEventHandler DocumentWriting;

        /// <summary>Fires when an existing document was written.</summary>
        public event DocumentEventHandler DocumentWritten;

        /// <summary>Fires just before an existing document is closed.</summary>
        public event DocumentCancelEventHandler DocumentClosing;

        /// <summary>Fires when an existing document was closed.</summary>
        public event DocumentEventHandler DocumentClosed;

        /// <summary>Fires when the active document has changed.</summary>
        public event DocumentEventHandler ActiveDocumentChanged;

        /// <summary>Fires when a view was created.</summary>
        public event ViewEventHandler ViewCreated;

        /// <summary>Fires when a view is being closed, if cancelled the view isn't closed.</summary>
        public event ViewCancelEventHandler ViewClosing;

        /// <summary>Fires when a view was closed.</summary>
        public event ViewEventHandler ViewClosed;

        /// <summary>Fires when the active view has changed.</summary>
        public event ViewEventHandler ActiveViewChanged;

        /// <summary>Fires when the visibility of a view has changed.</summary>
        public event ViewEventHandler ViewVisibilityChanged;

        /// <summary>Fires when the active working plane of a view has changed.</summary>
        public event ViewEventHandler ActiveViewFoilChanged;

        /// <summary>
        /// Each Fire method checks the event for null first, so nothing is raised when no handler
        /// is subscribed; this one then refreshes the MDI parent's UI whether or not anyone
        /// listened.
        /// </summary>
        internal void FireDocumentCreated(DocumentEventArgs e)
        {
            if (DocumentCreated != null)
                DocumentCreated(e);
            Application.MDIParent.UpdateUI();
        }

        /// <summary>
        /// Runs before the loaded document joins Application.DocList. The open documents are
        /// compared by DocumentGuid, so a file whose GUID matches an open document is refused even
        /// if its path differs.
        /// </summary>
        internal void FireDocumentLoading(DocumentCancelEventArgs e)
        {
            foreach (Document doc in Application.DocList)
            {
                if (e.Document.DocumentGuid == doc.DocumentGuid)
                {
                    // Every matching open document sets Cancel and pushes its own user exception,
                    // so the loader's bug stack can hold more than one entry for a single load.
                    e.Cancel = true;
                    e.BugStack.Exceptions.Push(new BaseUserException("Document already loaded!",
                        string.Format(ResourceHelper.GetString("msgDocumentAlreadyLoaded"), System.Windows.Forms.Application.ProductName)));
                }
            }

            // Subscribers are called even after a duplicate was found, and they receive the args
            // with Cancel already set.
            if (DocumentLoading != null)
                DocumentLoading(e);
        }

        internal void FireDocumentDeserialized(DocumentEventArgs e)
        {
            if (DocumentDeserialized != null)
                DocumentDeserialized(e);
        }

        /// <summary>
        /// Fired by LoadDocument after the document has been added to DocList. The UI refresh and
        /// the message timer restart happen after the subscribers have run.
        /// </summary>
        internal void FireDocumentLoaded(DocumentEventArgs e)
        {
            if (DocumentLoaded != null)
                DocumentLoaded(e);
            Application.MDIParent.UpdateUI();
            Application.Settings.Message.UpdateTimer(true);
        }

        /// <summary>
        /// Raised by WriteDocument before any file is touched; a handler that sets Cancel stops the
        /// write, and the save then counts as cancelled.
        /// </summary>
        internal void FireDocumentWriting(DocumentCancelEventArgs e)
        {
            if (DocumentWriting != null)
                DocumentWriting(e);
        }

        /// <summary>
        /// Raised only after a successful write and after the modified flag has been cleared, then
        /// restarts the message timer.
        /// </summary>
        internal void FireDocumentWritten(DocumentEventArgs e)
        {
            if (DocumentWritten != null)
                DocumentWritten(e);
            Application.Settings.Message.UpdateTimer(true);
        }

        internal void FireDocumentClosing(DocumentCancelEventArgs e)
        {
            if (DocumentClosing != null)
                DocumentClosing(e);
        }

        /// <summary>
        /// After the subscribers run, the shared MDI UI is refreshed only when the last document is
        /// gone. In that case the message timer is stopped.
        /// </summary>
        internal void FireDocumentClosed(DocumentEventArgs e)
        {
            if (DocumentClosed != null)
                DocumentClosed(e);
            if (Application.DocList.Count == 0)
            {
                Application.MDIParent.UpdateDocumentUI();
                Application.MDIParent.UpdateUI();
                Application.MDIParent.UpdateTitleBar();

                if (Application.DocList.Count == 0)
                {
                    Application.Settings.Message.StopTimer();
                }
                else
                {
                    Application.Settings.Message.UpdateTimer(true);
                }
            }
        }

        /// <summary>
        /// Refreshes the document-dependent UI and the title bar after subscribers run, so both
        /// show the newly active document.
        /// </summary>
        internal void FireActiveDocumentChanged(DocumentEventArgs e)
        {
            if (ActiveDocumentChanged != null)
                ActiveDocumentChanged(e);
            Application.MDIParent.UpdateDocumentUI();
            Application.MDIParent.UpdateTitleBar();
        }

        internal void FireViewCreated(ViewEventArgs e)
        {
            if (ViewCreated != null)
                ViewCreated(e);
        }

        internal void FireViewClosing(ViewCancelEventArgs e)
        {
            if (ViewClosing != null)
                ViewClosing(e);
        }

        internal void FireViewClosed(ViewEventArgs e)
        {
            if (ViewClosed != null)
                ViewClosed(e);
        }

        /// <summary>Fires when the active view has changed.</summary>
        /// <param name="e">Event args.</param>
        /// <remarks>This function can be used to call all event handlers that are
        /// registered with the ActiveViewChanged event. This should only be called,
        /// if the contents of the foil has actually changed!</remarks>
        public void FireActiveViewChanged(ViewEventArgs e)
        {
            if (ActiveViewChanged != null)
                ActiveViewChanged(e);
        }

        /// <summary>Fires when the visibility of a view has changed.</summary>
        /// <param name="e">Event args.</param>
        /// <remarks>This function can be used to call all event handlers that are
        /// registered with the ViewVisibilityChanged event. This should only be
        /// called, if the visibility of a view has actually changed!</remarks>
        public void FireViewVisibilityChanged(ViewEventArgs e)
        {
            if (ViewVisibilityChanged != null)
                ViewVisibilityChanged(e);
        }

        /// <summary>
        /// Internal counterpart of the public view events, for a change of the working plane shown
        /// in a view.
        /// </summary>
        internal void FireActiveViewFoilChanged(ViewEventArgs e)
        {
            if (ActiveViewFoilChanged != null)
                ActiveViewFoilChanged(e);
        }
        #endregion

        #region
        /// <summary>
        /// Preview of the file that is about to be overwritten. SaveAllDocuments sets it only for
        /// the length of one WriteDocument call, then disposes and clears it. It is internal, so
        /// other code in the assembly can read it during that write.
        /// </summary>
        internal PreviewInfo previewInfo = null;
        #endregion

        #region Initialization

        /// <summary>Creates a new document.</summary>
        public void NewDocument()
        {
            // CreateDocument has already added the document to Application.DocList, so it counts
            // as open before any of its content exists.
            Document doc = CreateDocument();

            // The internal foil is added first, so the grid and origin inserted next, through
            // InsertInternally without a foil argument, exist before any other foil.
            BFoil internalFoil = CreateFoil(doc, typeof(BFoilInternal), "Internal");
            doc.AddFoil(internalFoil, true);

            // The grid spacing is the configured grid size after Util.Round, used for both
            // directions, so the grid cells are square.
            double roundGridSize = Util.Round(Application.Settings.Grid.GridSize);
            BGridRectangular gridRect = new BGridRectangular(doc, roundGridSize, roundGridSize);
            doc.InsertInternally(gridRect, Document.UndoMode.None);

            BOrigin origin = new BOrigin(doc);
            doc.InsertInternally(origin, Document.UndoMode.None);

            // The shell foil is named through the single-argument overload, so it gets the default
            // foil-name resource; BFoilShell itself receives only the working plane built with
            // that name.
            BFoil hullFoil = CreateFoil(doc, typeof(BFoilShell));
            doc.AddFoil(hullFoil, true);

            BNorthArrow northArrow = new BNorthArrow(doc);
            doc.Insert(northArrow, hullFoil, Document.UndoMode.None);

            // The undo manager is activated only after the starting content is in place. Every
            // insert above uses UndoMode.None.
            doc.DocUndoManager.Activate();

            DocumentEventArgs e = new DocumentEventArgs(doc);
            // DocumentCreated fires before the first view exists, so its handlers can still add
            // foils, which the search below then takes into account.
            FireDocumentCreated(e);

            BFoil activeFoil = null;
            // Walks the document group's object list and keeps the last selectable foil it finds.
            foreach (IBaseObject baseObj in doc.DocumentGroup.BaseObjectList)
            {
                BFoil foil = baseObj as BFoil;
                if (foil != null && foil.IsSelectable)
                    activeFoil = foil;
            }
            // When no selectable foil exists, a plain foil with the default name is added.
            // CreateView then always has a foil that belongs to this document.
            if (activeFoil == null)
            {
                activeFoil = CreateFoil(doc, null);
                doc.AddFoil(activeFoil, true);
            }

            CreateView(doc, activeFoil);
        }

        /// <summary>Opens a document.</summary>
        /// <param name="fileName">File name of the document to open.</param>
        /// <exception cref="BaseUserException">An exception has been thrown handling the user request.</exception>
        /// <exception cref="BaseException">An exception has been thrown handling the request.</exception>
        public void OpenDocument(string fileName)
        {
            // A null or empty name does nothing; no exception and no message.
            if (string.IsNullOrEmpty(fileName))
                return;

            //expand relative paths to absolute
            string absFileName = null;
            // Relative names are resolved against the document type's default paths; the loader
            // gets the resolved absFileName.
            if (PathListItem.IsRelativePath(fileName))
                absFileName = IOManager.IORegistry[CyFileType.CyFileTypeDocument].DefaultPaths.GetAbsolutePath(fileName);
            else
                absFileName = Path.GetFullPath(fileName);
            // Path resolution can fail silently; the method then returns without trying any
            // loader.
            if (string.IsNullOrEmpty(absFileName))
                return;

            // The extension picks the loader, so a file without an extension is ignored and not
            // opened.
            string fileExt = Path.GetExtension(absFileName);
            if (string.IsNullOrEmpty(fileExt))
                return;

            // The first loader in registry order that implements IDocumentLoader and lists the
            // extension wins. If none matches, the method returns and nothing is shown to the
            // user.
            foreach (ILoader loader in IOManager.IORegistry[CyFileType.CyFileTypeDocument].Loaders)
            {
                IDocumentLoader docLoader = loader as IDocumentLoader;
                if (docLoader != null && docLoader.SupportedFileTypes.IncludesExtension(fileExt))
                {
                    LoadDocument(absFileName, docLoader);
                    return;
                }
            }
        }

        /// <summary>Opens a document.</summary>
        /// <param name="owner">The <see cref="IWin32Window"/> with which to associate the dialog box.</param>
        /// <exception cref="BaseUserException">An exception has been thrown handling the user request.</exception>
        /// <exception cref="BaseException">An exception has been thrown handling the request.</exception>
        /// <remarks>All exceptions of type BaseUserException are treated as not critical, the
        /// loading process is terminated and you can go on with whatever you did before. Exceptions
        /// of type BaseDevException are treated critical, the loading process is terminated and
        /// access to the application via the user interface is blocked.</remarks>
        public bool OpenDocument(IWin32Window owner)
        {
            // Unlike the file-name overload, the user picks the loader in the dialog, so the
            // file's extension is not matched here.
            IORegister ioReg = IOManager.IORegistry[CyFileType.CyFileTypeDocument];
            CyOpenFileDialog ofd = new CyOpenFileDialog(CyFileType.CyFileTypeDocument, ioReg.Loaders);
            if (ofd.ShowDialog(owner) == DialogResult.OK)
            {
                IDocumentLoader loader = ofd.ChosenLoader as IDocumentLoader;
                if (loader == null)
                {
                    MessageBox.Show(owner, ResourceHelper.GetString("msgNoLoaderAvailable"),
                        ResourceHelper.GetString("strDocumentManager"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returns true although nothing was loaded; false comes only from a cancelled
                    // dialog or from LoadDocument.
                    return true;
                }
                return LoadDocument(ofd.ChosenFile, loader);
            }
            return false;
        }

        /// <summary>Saves a document.</summary>
        /// <param name="owner">The <see cref="IWin32Window"/> with which to associate the dialog box.</param>
        /// <param name="doc">Document to save.</param>
        /// <param name="forceSaveAs">Specifies whether to force "save as".</param>
        /// <returns>True, if the document was saved.</returns>
        /// <exception cref="BaseArgumentNullException">One or more arguments are null.</exception>
        public bool SaveDocument(IWin32Window owner, Document doc, bool forceSaveAs)
        {
            // WriteDocument reports "cancelled or not written" as true, so the result is negated
            // here to mean "saved".
            return (!WriteDocument(owner, doc, forceSaveAs));
        }

        /// <summary>Saves the active document.</summary>
        /// <param name="owner">The <see cref="IWin32Window"/> with which to associate the dialog box.</param>
        /// <param name="forceSaveAs">Specifies whether to force "save as".</param>
        /// <returns>True, if the document was saved.</returns>
        public bool SaveDocument(IWin32Window owner, bool forceSaveAs)
        {
            // Passes the active document through; when there is none, WriteDocument throws
            // BaseArgumentNullException.
            return (SaveDocument(owner, Application.ActiveDocument, forceSaveAs));
        }

        /// <summary>Saves all open documents.</summary>
        /// <param name="owner">The <see cref="IWin32Window"/> with which to associate the dialog box.</param>
        /// <returns>True, if writing was cancelled.</returns>
        public bool SaveAllDocuments(IWin32Window owner)
        {
            // Documents are saved one after another in DocList order. The first cancel or failed
            // write stops the loop and leaves the rest unsaved.
            bool cancelled = false;
            foreach (Document doc in Application.DocList)
            {
                // A preview is read only from a file that already exists on disk; unsaved new
                // documents have none.
                if (File.Exists(doc.DocumentFileName))
                    previewInfo = CadFile.CreatePreviewInfo(doc.DocumentFileName, CyFileType.CyFileTypeDocument);
                cancelled = WriteDocument(owner, doc, false);
                // The preview is disposed and cleared after each document, so it never carries
                // over to the next one, whatever the write returned.
                if (previewInfo != null)
                {
                    previewInfo.Dispose();
                    previewInfo = null;
                }

                if (cancelled)
                    break;
            }
            return cancelled;
        }

        ///<inheritdoc cref="IDocumentManager"/>
        public List<string> EmergencySaveAllDocuments()
        {
            // Writes each modified document to a new file next to it and returns the paths of the
            // files written. Errors are logged, never thrown, so the caller always gets a list,
            // possibly empty.
            List<string> savedFiles = new List<string>();

            try
            {
                IORegister ior = IOManager.IORegistry[CyFileType.CyFileTypeDocument];
                // Always uses the first registered writer and its first file type's default
                // extension. If that writer is not an IDocumentWriter, nothing is saved and the
                // empty list is returned.
                IDocumentWriter csfWriter = ior.Writers[0] as IDocumentWriter;
                if (csfWriter == null)
                    return savedFiles;

                string lastUsedPath = ior.DefaultPaths.LastUsedPath;
                string fileExtension = csfWriter.SupportedFileTypes[0].DefaultExtension;
                // Previews are turned off on the shared writer options before any document is
                // written.
                csfWriter.WriterOptions["WithPreview"] = false;

                foreach (Document doc in Application.DocList)
                {
                    try
                    {
                        // Documents without changes are skipped, so the list holds only files
                        // written in this call.
                        if (doc is not null && doc.IsModified)
                        {
                            // The GUID is renewed before it is used in the name. An earlier
                            // emergency copy of the same document is therefore not overwritten.
                            doc.RenewDocumentGuid();
                            string fileName = doc.DocumentFileName;
                            // An unsaved document has no file name, so the name is built from the
                            // last used path, the document name, the GUID and the writer's default
                            // extension.
                            if (string.IsNullOrEmpty(fileName))
                            {
                                fileName = lastUsedPath + "\\" + doc.DocumentName;
                                fileName = fileName + "_" + doc.DocumentGuid;
                                fileName += fileExtension;
                            }
                            else
                            {
                                // A saved document keeps its folder and extension and gets the
                                // GUID after its name; for example, house.ext in a folder becomes
                                // house_{guid}.ext in the same folder, and the original file stays
                                // untouched.
                                string dir = Path.GetDirectoryName(fileName);
                                string ext = Path.GetExtension(fileName);
                                string name = Path.GetFileNameWithoutExtension(fileName);
                                fileName = dir + "\\" + name;
                                fileName = fileName + "_" + doc.DocumentGuid;
                                fileName += ext;
                            }

                            if (!string.IsNullOrEmpty(fileName))
                            {
                                // Write is called with false as its third argument, while
                                // WriteDocumentToFile passes true. Only a write that reports
                                // success adds the path.
                                if (csfWriter.Write(doc, fileName, false))
                                    savedFiles.Add(fileName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one document is logged and the loop goes on with the next
                        // document.
                        Logging.Log(this, "EmergencySaveAllDocuments", ex.Message, LoggingType.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-document loop, such as registry or writer
                // lookup, and still returns the paths saved up to that point.
                Logging.Log(this, "EmergencySaveAllDocuments", ex.Message, LoggingType.Error);
            }
            return savedFiles;
        }

        /// <summary>Closes a document.</summary>
        /// <param name="owner">The <see cref="IWin32Window"/> with which to associate the dialog box.</param>
        /// <returns>True, if the document was closed.</returns>
        public bool CloseDocument(IWin32Window owner)
        {
            return CloseDocument(owner, Application.ActiveDocument);
        }

        /// <summary>Closes a document.</summary>
        /// <param name="owner">The <see cref="IWin32Window"/> with which to associate the dialog box.</param>
        /// <param name="doc">Document to close.</param>
        /// <returns>True, if the document was closed.</returns>
        public bool CloseDocument(IWin32Window owner, Document doc)
        {
            try
            {
                // Holds the argument as passed, before a null is replaced by the active document;
                // the finally block clears it on every exit path.
                closingDocument = doc;

                // A null doc stands for the active document, whose changes are asked about too;
                // with no document at all nothing is asked.
                if(doc == null)
                    doc = Application.ActiveDocument;
                if(doc == null)
                    return false;

                // Cancel from the save prompt, or a save that did not complete, aborts the close
                // before DocumentClosing is raised.
                if (AskSaveDocument(owner, doc) == DialogResult.Cancel)
                    return false;

                DocumentCancelEventArgs e = new DocumentCancelEventArgs(doc, null);
                FireDocumentClosing(e);
                if (e.Cancel)
                    return false;
                // The modified flag is cleared once the close is accepted, so the prompt is not
                // shown again while the views are being closed.
                doc.SetModified(false);

                // The views are copied into an array first, so the closing loop does not depend on
                // doc.Views while views are being closed and possibly removed from it.
                IView[] viewArray = new IView[doc.Views.Count];
                for (int i = 0; i < doc.Views.Count; i++)
                {
                    viewArray[i] = doc.Views[i];
                }
                // Only the views are closed here through the MDI parent; the document itself is
                // disposed and removed in FinishClosingDocument.
                for (int i = 0; i < viewArray.Length; i++)
                {
                    Application.MDIParent.CloseView(viewArray[i]);
                }

                return true;
            }
            finally
            {
                closingDocument = null;
            }
        }

        /// <summary>
        /// Set only while CloseDocument runs; IsClosingDocument compares against it by reference.
        /// </summary>
        private Document closingDocument;

        /// <inheritdoc cref="IDocumentManager"/>
        public bool IsClosingDocument(Document doc)
        {
            return (closingDocument == doc);
        }

        /// <summary>Creates a new view of same type as the currently active view.</summary>
        public void New2DView()
        {
            // The new view is a top view on the active foil through CreateView, which does nothing
            // when the active foil is not part of the active document.
            if (Application.ActiveDocument != null)
                CreateView(Application.ActiveDocument, Application.ActiveFoil);
        }

        /// <summary>Creates a new 3d view.</summary>
        /// <exception cref="BaseUserException">An exception has been thrown handling the user request.</exception>
        /// <exception cref="BaseException">An exception has been thrown handling the request.</exception>
        public void New3DView()
        {
            if (Application.ActiveDocument != null)
            {
                ViewMan viewMan = new ViewMan3D(Application.ActiveDocument);
                // The final false argument is the one New3DFullscreenView passes as true, so this
                // creates a normal 3D window.
                IView view = Application.MDIParent.CreateView(Application.ActiveDocument, viewMan,
                    Application.ActiveFoil, false);
                if (view == null)
                    throw (new BaseException("Couldn't create a view!"));

                // The view foil's data is applied before ShowAll and before ViewCreated, so
                // handlers see a view that is already set up.
                view.ViewMap.ViewFoil.FireAppliedData(null);
                
                if(view.ViewMap is ViewMapGeo viewMapGeo)
                    viewMapGeo.ShowAll();

                ViewEventArgs e = new ViewEventArgs(view);
                FireViewCreated(e);
            }
        }

        /// <summary>Creates a new fullscreen 3d view.</summary>
        /// <exception cref="BaseUserException">An exception has been thrown handling the user request.</exception>
        /// <exception cref="BaseException">An exception has been thrown handling the request.</exception>
        public void New3DFullscreenView()
        {
            // The fullscreen variant neither applies the view foil's data, nor calls ShowAll, nor
            // raises ViewCreated.
            if (Application.ActiveDocument != null)
            {
                ViewMan viewMan = new ViewMan3D(Application.ActiveDocument);
                IView view = Application.MDIParent.CreateView(Application.ActiveDocument, viewMan,
                    Application.ActiveFoil, true);
                if (view == null)
                    throw (new BaseException("Couldn't create a view!"));
            }
        }

        /// <summary>Creates a new graphics view of same type as the currently active view.</summary>
        /// <param name="activeView">Source view.</param>
        /// <param name="parentToolID">The Parent Tool ID</param>
        public void NewGraphicsView(IView activeView, Guid parentToolID)
        {
            // Returns without a message when there is no source view or document, and also for 3D
            // source views.
            if (activeView == null || activeView.Document == null)
                return;
            if (activeView.ViewMap is ViewMap3D)
                return;

            try
            {
                IView view = null;
                IView current = activeView;
                ViewMapGeo viewMapGeo = null;
                // The view manager is disabled while it is being set up. The finally block
                // re-enables it even when the early return below is taken or an exception is
                // logged.
                ViewManGraphics viewMan = new ViewManGraphics(activeView.Document, null);
                viewMan.Disable(true);
                try
                {
                    BFoil viewFoil = activeView.ActiveFoil;
                    view = Application.CreateView(activeView.Document, viewMan, viewFoil, false);
                    viewMapGeo = view.ViewMap as ViewMapGeo;
                    if (viewMapGeo == null)
                        return;
                    // The new view's own view foil becomes its active foil, replacing the source
                    // view's active foil that was passed to CreateView.
                    viewMapGeo.ActiveFoil = viewMapGeo.ViewFoil;

                    // Settings are copied from the source view after the new view exists. The view
                    // foil then takes its scale from the manager once it has been initialized.
                    viewMan.InitializeFromView(current);
                    BView2D viewFoil2D = viewMapGeo.ViewFoil as BView2D;
                    if (viewFoil2D != null)
                    {
                        string strGraphicsView = ResourceHelper.GetString("strGraphicsView");
                        viewFoil2D.ViewProps.ObjectName = strGraphicsView;
                        viewFoil2D.ViewProps.Scale = viewMan.Scale;
                        viewFoil2D.FireAppliedData(null);                        
                    }
                }
                catch (Exception ex)
                {
                    Logging.Log(null, "NewGraphicsView", ex, LoggingType.Error);
                }
                finally
                {
                    viewMan.Enable(false);
                }

                // ViewCreated and ShowAll run only after the manager has been re-enabled. A view
                // whose map is not a ViewMapGeo returns early and raises no event.
                if (view != null)
                {
                    ViewEventArgs e = new ViewEventArgs(view);
                    FireViewCreated(e);
                }
                if (viewMapGeo != null)
                    viewMapGeo.ShowAll();
            }
            catch (Exception ex)
            {
                Logging.Log(null, "NewGraphicsView", ex, LoggingType.Error);
            }
        }

        /// <summary>Creates a new perspective view of same type as the currently active view.</summary>
        /// <param name="activeView">Source view.</param>
        /// <param name="parentToolID">The Parent Tool ID</param>
        public void NewPerspectiveView(IView activeView, Guid parentToolID)
        {
            if (activeView == null || activeView.Document == null)
                return;
            ViewMapGeo viewMapGeo = activeView.ViewMap as ViewMapGeo;
            if (viewMapGeo == null)
                return;

            try
            {
                // Default direction for the dialog when nothing is taken from the current view:
                // both angles are -30 degrees, in radians.
                double viewAngle = Util.DegreesToRadians(-30);
                double slope = Util.DegreesToRadians(-30);
                // Only a 3D source view offers to take its direction. Yes takes it, No keeps the
                // defaults, and Cancel aborts.
                if (Application.ActiveViewMan is ViewMan3D)
                {
                    string strCaption = ResourceHelper.GetString("strCapPerspectiveViewBox");
                    DialogResult res = MessageBox.Show(ResourceHelper.GetString("strTxtPerspectiveViewBox"), strCaption,
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (res == DialogResult.Yes)
                    {
                        // The ray goes through the centre of the view's client area. It is split
                        // into a horizontal part (x, y) for the view angle and a vertical part (z)
                        // for the slope.
                        Point midPoint = new Point(viewMapGeo.ViewForm.ClientSize.Width/2,
                            activeView.ViewMap.ViewForm.ClientSize.Height/2);
                        Ray viewRay = viewMapGeo.GetViewRay(midPoint);
                        Vector2 horizontalVec = new Vector2(viewRay.direction.x, viewRay.direction.y);
                        // A ray that is almost vertical, with a horizontal length below 1e-5, has
                        // no usable horizontal direction. For a ray straight down, (0, 0, -1), the
                        // view angle is set to 0 and only the slope comes from z.
                        if (horizontalVec.Length < 1e-5d)
                        {
                            viewAngle = 0;
                            slope = Util.Atan2(viewRay.direction.z, 0);
                        }
                        else
                        {
                            viewAngle = Util.Atan2(viewRay.direction.x, viewRay.direction.y);
                            slope = Util.Atan2(viewRay.direction.z, horizontalVec.Length);
                        }
                    }
                    else if (res == DialogResult.Cancel)
                        return;
                }
                // The dialog starts from the derived or default angles. The matrix is built from
                // the values the user confirms, not from the derived ones.
                PerspectiveDialog perspectiveDialog = new PerspectiveDialog();
                perspectiveDialog.ViewAngle = viewAngle;
                perspectiveDialog.Slope = slope;
                perspectiveDialog.RefreshValues();
                if (perspectiveDialog.ShowDialog() != DialogResult.OK)
                    return;

                // The camera system maps x and y to themselves and z to -z. The matrix is then
                // multiplied on the right by a fixed X rotation, the slope as an X rotation, and
                // the view angle as a Z rotation, in that order.
                Matrix4 matrix = new Matrix4();
                matrix.SetCoordinateSystem(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0),
                    new Vector3(0, 0, -1)); //camera transformation
                matrix = matrix*Matrix4.RotationX(0, -1);
                matrix = matrix*Matrix4.RotationX(-perspectiveDialog.Slope); //slope
                matrix = matrix*Matrix4.RotationZ(perspectiveDialog.ViewAngle); //rotate view
                // The section box starts at corner (-500, -500, 500) and spans 1000 along x and
                // 1000 downward along z.
                Cad.CyCore.Sections.SectionData section =
                    new Cad.CyCore.Sections.SectionData(new Cad.CyCore.Sections.SectionBox(new Vector3(-500, -500, 500),
                        new Vector3(1000, 0, 0), new Vector3(0, 0, -1000)));
                ViewManSection viewMan = new ViewManSection(activeView.Document, matrix, section);
                viewMan.Disable(true);
                IView view = null;
                ViewMapGeo newMapGeo = null;
                try
                {
                    Visibility visibility = viewMan.ViewVisibilities;
                    Visibility srcVisibility = activeView.ViewMap.ViewMan.ViewVisibilities;
                    // All foils and object types are made visible first. Only the source view's
                    // exclusions are then added back, so the new view hides exactly what the
                    // source view hid.
                    visibility.SetAllFoilsVisible();
                    visibility.SetAllTypesVisible();
                    visibility.ExcludedFoils.AddRange(srcVisibility.ExcludedFoils);
                    visibility.ExcludedBaseObjectTypes.AddRange(srcVisibility.ExcludedBaseObjectTypes);
                    BFoil viewFoil = activeView.ActiveFoil;
                    // Hidden line removal is turned off before the view is created.
                    viewMan.HiddenLineRemoval = false;
                    view = Application.CreateView(activeView.Document, viewMan, viewFoil, false);
                    newMapGeo = view.ViewMap as ViewMapGeo;
                    BView2D viewObject = null;
                    if (newMapGeo is not null)
                    {
                        viewObject = newMapGeo.ViewFoil as BView2D;
                    }
                    if (viewObject != null)
                    {
                        string strPerspectiveView = ResourceHelper.GetString("strPerspectiveView");
                        viewObject.ViewProps.ObjectName = strPerspectiveView;
                        viewObject.FireAppliedData(null);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Log(null, "NewPerspectiveView", ex, LoggingType.Error);
                }
                finally
                {
                    viewMan.Enable(false);
                }

                // As in NewGraphicsView, the event and ShowAll happen only after the manager has
                // been re-enabled, and are skipped when creation failed.
                if (view != null)
                {
                    ViewEventArgs e = new ViewEventArgs(view);
                    FireViewCreated(e);
                }
                if (newMapGeo != null)
                    newMapGeo.ShowAll();
            }
            catch (Exception ex)
            {
                Logging.Log(null, "NewPerspectiveView", ex, LoggingType.Error);
            }
        }

        /// <summary>Creates a new custom view.</summary>
        /// <param name="doc">Document to add the view to.</param>
        /// <param name="viewMan">View manager to create the view with.</param>
        /// <param name="viewFoil">View foil to create the view with.</param>
        /// <param name="icon">Window icon.</param>
        /// <param name="activeFoil">Working plane to activate.</param>
        /// <exception cref="BaseArgumentNullException">One or more parameters are null.</exception>
        /// <remarks>This method handles adding managers and foils to the document.</remarks>
        public void NewCustomView(Document doc, ViewMan viewMan, BView viewFoil, Icon icon, BFoil activeFoil = null)
        {
            if (doc == null)
                throw new BaseArgumentNullException("doc");
            if (viewMan == null)
                throw new BaseArgumentNullException("viewMan");
            if (viewFoil == null)
                throw new BaseArgumentNullException("viewFoil");

            // The manager and the foil are added to the document before the view is built. If view
            // creation then fails, they stay in the document while the error is only logged.
            doc.AddViewMan(viewMan);
            doc.AddFoil(viewFoil, true);

            try
            {
                // The view is rebuilt around the given foil's GUID, with Guid.Empty passed as the
                // other GUID.
                IView view = Application.MDIParent.RecreateView(doc, viewMan, Guid.Empty, null,
                    viewFoil.ObjectGuid, viewFoil);
                if (activeFoil != null)
                    view.ViewMap.ActiveFoil = activeFoil;
                // The foil's own hook runs after the optional active foil has been set and before
                // the icon, data refresh and ViewCreated.
                viewFoil.OnCustomViewCreation(view);

                // This is a direct cast, so a view form that is not a Form throws here; that
                // exception is caught and logged like any other.
                Form viewForm = (Form) view.ViewMap.ViewForm;
                if (icon != null && viewForm != null)
                    viewForm.Icon = icon;

                view.ViewMap.ViewFoil.FireAppliedData(null);

                ViewEventArgs e = new ViewEventArgs(view);
                FireViewCreated(e);
            }
            catch (Exception ex)
            {
                Logging.Log(null, "NewCustomView", ex, LoggingType.Error);
            }
        }

        /// <summary>Closes a view.</summary>
        /// <param name="view">View to close.</param>
        /// <returns>True, if the view was closed.</returns>
        public bool CloseView(IView view)
        {
            try
            {
                // The view is recorded so IsClosingView can answer while the MDI parent runs its
                // close handling; the finally block clears the field.
                closingView = view;
                // Visibility is read before closing. For a form that is not visible, the MDI
                // child-closed handling and the view map's OnClosed are called directly after the
                // MDI parent's CloseView.
                bool firstView = !view.ViewMap.ViewForm.Visible;
                Application.MDIParent.CloseView(view);
                if (firstView)
                {
                    Application.OnMdiChildClosed(view);
                    view.ViewMap.OnClosed(this, null);
                }

                return true;
            }
            finally
            {
                closingView = null;
            }
        }

        /// <summary>
        /// Set only while CloseView runs; IsClosingView compares against it by reference.
        /// </summary>
        private IView closingView;

        /// <inheritdoc cref="IDocumentManager"/>
        public bool IsClosingView(IView view)
        {
            return (closingView == view);
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Returns DialogResult.None when the document has no changes and nothing is asked.
        /// Otherwise it returns the user's answer, except that Yes becomes Cancel when saving did
        /// not complete.
        /// </summary>
        internal static DialogResult AskSaveDocument(IWin32Window owner, Document doc)
        {
            DialogResult dr = DialogResult.None;
            if (doc.IsModified)
            {
                string strCaption = doc.DocumentName;
                string strText = string.Format(ResourceHelper.GetString("strSaveDocumentChanges"),
                    doc.DocumentName);
                dr = MessageBox.Show(owner, strText, strCaption,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    // SaveDocument is false both when the user cancels the save dialog and when
                    // writing fails. Either way the caller stops closing.
                    if (!Application.DocManager.SaveDocument(owner, doc, false))
                        dr = DialogResult.Cancel;
                }
                else if (dr == DialogResult.No)
                {
                    // No clears the modified flag, so later steps do not treat the document as
                    // unsaved.
                    doc.SetModified(false);
                }
            }
            return dr;
        }

        /// <summary>
        /// The document is disposed before it leaves DocList and before DocumentClosed fires, so
        /// handlers receive a document that is already disposed.
        /// </summary>
        internal void FinishClosingDocument(Document doc)
        {
            doc.Dispose();
            Application.DocList.Remove(doc);
            DocumentEventArgs e = new DocumentEventArgs(doc);
            FireDocumentClosed(e);

            // The copy buffer is cleared and disposed only when the last document is gone.
            if (Application.DocList.Count == 0)
                Application.CopyBuffer.ClearAndDispose();

            GC.Collect();
        }

        internal void CreateView(Document doc, BFoil activeFoil)
        {
            // Returns silently unless the foil belongs to the given document.
            if (doc == null || activeFoil == null || activeFoil.Document != doc)
                return;

            // Every view made here is a top view with the identity transformation.
            ViewMan viewMan = new ViewManTopView(doc, Matrix4.identityMatrix);
            IView view = Application.MDIParent.CreateView(doc, viewMan, activeFoil, false);
            if (view == null)
                throw (new BaseException("Couldn't create a view!"));
            view.ViewMap.ViewFoil.FireAppliedData(null);
            ViewEventArgs e = new ViewEventArgs(view);
            FireViewCreated(e);

            if (view.ViewMap is ViewMapGeo viewMapGeo)
                viewMapGeo.ShowAll();
        }

        private static Document CreateDocument()
        {
            Document doc = new Document();
            Application.DocList.Add(doc);
            return doc;
        }

        /// <summary>
        /// Returns false only when the loader gives no document and reports no exception, which
        /// callers treat as nothing happened. A reported failure is shown to the user and returns
        /// true.
        /// </summary>
        private bool LoadDocument(string fileName, IDocumentLoader loader)
        {
            // The loader receives the two Fire methods under the keys "DocumentLoading" and
            // "DocumentDeserialized".
            EventHandlerList eventHandlers = new EventHandlerList();
            eventHandlers.AddHandler("DocumentLoading", new DocumentCancelEventHandler(FireDocumentLoading));
            eventHandlers.AddHandler("DocumentDeserialized", new DocumentEventHandler(FireDocumentDeserialized));
            Document doc = loader.Load(fileName, eventHandlers);
            if (doc == null)
            {
                if (loader.BugStack.Exceptions.Count == 0)
                    return false;
                MessageBox.Show(loader.BugStack.ComposeMessage(ResourceHelper.GetString("msgLoadingAborted"), 10),
                    ResourceHelper.GetString("strDocumentManager"), 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }
            // A document that loaded with errors is still opened; the user gets a warning built
            // from the loader's bug stack.
            if (loader.BugStack.HasErrors)
            {
                MessageBox.Show(loader.BugStack.ComposeMessage(ResourceHelper.GetString("msgLoadedWithErrors"), 10),
                    ResourceHelper.GetString("strDocumentManager"), 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // A loaded document joins DocList only here, after loading has finished; new documents
            // are added before they get any content.
            Application.DocList.Add(doc);
            DocumentEventArgs e = new DocumentEventArgs(doc);
            FireDocumentLoaded(e);

            Application.MDIParent.UpdateTitleBar();
            return true;
        }

        /// <summary>
        /// Uses the default foil-name resource as the name.
        /// </summary>
        private static BFoil CreateFoil(Document doc, Type foilType)
        {
            return (CreateFoil(doc, foilType, ResourceHelper.GetString("strDefaultFoilName")));
        }

        private static BFoil CreateFoil(Document doc, Type foilType, string foilName)
        {
            WorkingPlane wp = new WorkingPlane(foilName);
            BFoil foil;
            // The type is compared exactly, so subclasses and null both fall through to a plain
            // BFoil.
            if (foilType == typeof(BFoilInternal))
                foil = new BFoilInternal(doc, foilName, wp);
            else if (foilType == typeof(BFoilShell))
                foil = new BFoilShell(doc, wp);
            else
                foil = new BFoil(doc, foilName, wp);
            return foil;
        }

        /// <summary>
        /// Returns true when the user or a DocumentWriting handler cancels or the file was not
        /// written, false when the save succeeds. SaveDocument inverts this result.
        /// </summary>
        private bool WriteDocument(IWin32Window owner, Document doc, bool forceSaveAs)
        {
            // A null document throws rather than counting as a cancel.
            if (doc == null)
                throw new BaseArgumentNullException("doc");

            bool canceled = false;
            bool fileSaved = false;
            IORegister ior = IOManager.IORegistry[CyFileType.CyFileTypeDocument];
            IDocumentWriter writer = null;
            // An existing file is rewritten with the writer registered for its extension. With no
            // such writer, the first registered writer is taken and the save-as dialog is forced;
            // this also means the GUID is renewed below.
            if (!forceSaveAs && File.Exists(doc.DocumentFileName))
            {
                writer = ior.FindWriterByExtension(doc.DocumentFileName) as IDocumentWriter;
                if (writer == null)
                {
                    writer = ior.Writers[0] as IDocumentWriter;
                    forceSaveAs = true;
                }
            }

            // The dialog is also shown when there is no writer yet, for example for an unsaved
            // document, or when the file's folder is not writable.
            if (forceSaveAs || writer == null ||
                !IOManager.IsDirWriteable(Path.GetDirectoryName(doc.DocumentFileName), true))
            {
                CySaveFileDialog sfd = new CySaveFileDialog(CyFileType.CyFileTypeDocument, ior.Writers);
                if (!string.IsNullOrEmpty(doc.DocumentFileName))
                    sfd.InitialFile = doc.DocumentFileName;

                if (sfd.ShowDialog(owner) == DialogResult.OK)
                {
                    DocumentCancelEventArgs e = new DocumentCancelEventArgs(doc, null);
                    FireDocumentWriting(e);
                    if (e.Cancel)
                    {
                        canceled = true;
                    }
                    else
                    {
                        // The writer chosen in the dialog replaces any writer found by extension.
                        // If it is not an IDocumentWriter, writer becomes null and the error
                        // message below is shown.
                        writer = sfd.ChosenWriter as IDocumentWriter;
                        if (writer != null)
                        {
                            // Only on an explicit "save as" does the document get a new GUID before writing.
                            if (forceSaveAs)
                                doc.RenewDocumentGuid();
                            fileSaved = WriteDocumentToFile(writer, doc, sfd.ChosenFile);
                        }
                    }
                }
                else
                {
                    canceled = true;
                }
            }
            else
            {
                DocumentCancelEventArgs e = new DocumentCancelEventArgs(doc, null);
                FireDocumentWriting(e);
                if (e.Cancel)
                    canceled = true;
                else
                    fileSaved = WriteDocumentToFile(writer, doc, doc.DocumentFileName);
            }
            // Error messages appear only when the save was not cancelled. A writer whose process
            // was aborted shows the aborted message only when it recorded exceptions.
            if (!canceled)
            {
                if (writer == null)
                {
                    MessageBox.Show(owner, ResourceHelper.GetString("msgNoWriterAvailable"),
                        ResourceHelper.GetString("strDocumentManager"), 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (writer.BugStack.HasErrors)
                {
                    if (writer.BugStack.ProcessAborted)
                    {
                        if (writer.BugStack.Exceptions.Count > 0)
                        {
                            MessageBox.Show(writer.BugStack.ComposeMessage(
                                ResourceHelper.GetString("msgWritingAborted"), 0),
                                ResourceHelper.GetString("strDocumentManager"), 
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        MessageBox.Show(writer.BugStack.ComposeMessage(
                            ResourceHelper.GetString("msgWrittenWithErrors"), 0),
                            ResourceHelper.GetString("strDocumentManager"), 
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            // Only a confirmed write clears the modified flag, updates the title and raises
            // DocumentWritten.
            if (fileSaved)
            {
                doc.SetModified(false);
                Application.MDIParent.UpdateTitleBar();
                DocumentEventArgs e = new DocumentEventArgs(doc);
                FireDocumentWritten(e);
            }

            // For example, a dialog confirmed with no usable writer gives canceled false and
            // fileSaved false, so true is returned and SaveDocument reports false.
            return canceled || !fileSaved;
        }

        private static bool WriteDocumentToFile(IDocumentWriter writer, Document doc, string fileName)
        {
            //create backup
            string backupFileName = null;
            // The existing file is moved to the backup name with Path.ChangeExtension. An older
            // backup with that name is deleted first, which File.Delete does without error when it
            // is absent.
            if (File.Exists(fileName))
            {
                backupFileName = Path.ChangeExtension(fileName, CyConfig.DefaultBackupExtension);
                File.Delete(backupFileName);
                File.Move(fileName, backupFileName);
            }

            //write
            bool fileSaved = writer.Write(doc, fileName, true);

            //restore backup
            if (backupFileName != null)
            {
                // Restoring applies only when there was an earlier file. A failed first save of a
                // new file leaves whatever the writer produced.
                if (fileSaved)
                {
                    //check file size...
                    FileInfo info = new FileInfo(fileName);
                    // A write that reports success but leaves a zero-length file is treated as a
                    // failure. The backup is moved back, and the method returns false.
                    if (info.Length == 0)
                    {
                        //... and recover backup if file size is 0
                        File.Delete(fileName);
                        File.Move(backupFileName, fileName);
                        MessageBox.Show(ResourceHelper.GetString("msgWrittenEmptyFile"),
                            ResourceHelper.GetString("strDocumentManager"), 
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        fileSaved = false;
                    }
                }
                else
                {
                    // A failed write puts the previous file back under its own name in place of
                    // whatever was written.
                    File.Delete(fileName);
                    File.Move(backupFileName, fileName);
                    MessageBox.Show(ResourceHelper.GetString("msgWriteBackupRestore"),
                        ResourceHelper.GetString("strDocumentManager"), 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return fileSaved;
        }
        #endregion
    }

    /// <summary>
    /// Event data that carries a BaseObjectCollList; the list passed to the constructor is exposed
    /// unchanged through Objects.
    /// </summary>
    public class CopyObjectsEventArgs : EventArgs
    {
        private BaseObjectCollList objects;

        public CopyObjectsEventArgs(BaseObjectCollList objectList)
        {
            objects = objectList;
        }

        public BaseObjectCollList Objects => objects;
    }
}
