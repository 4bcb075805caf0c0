namespace Cad.CyCore
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Central owner of open documents and their views; the events allow listeners to cancel
    /// loading, writing and closing.
    /// </summary>
    public interface IDocumentManager
    {
        /// <summary>
        /// Signals the document manager to create a new document
        /// </summary>
        void NewDocument();

        /// <summary>
        /// Signals the document manager to create a new document
        /// by loading an existing one from file
        /// </summary>
        bool OpenDocument(IWin32Window owner);

        /// <summary>
        /// Signals the document manager to create a new document
        /// by loading an existing one from file.
        /// </summary>
        void OpenDocument(string fileName);

        /// <summary>
        /// Signals the document manager to save a document to disk. 
        /// If forceSaveAs is true, the user is prompted for a filename first.
        /// </summary>
        bool SaveDocument(
                IWin32Window owner,
                Document doc,
                bool forceSaveAs);

        /// <summary>
        /// Signals the document manager to save the current document to disk. 
        /// If forceSaveAs is true, the user is prompted for a filename first.
        /// </summary>
        bool SaveDocument(
                IWin32Window owner,
                bool forceSaveAs);

        /// <summary>
        /// Signals the document manager to save all open documents to disk. 
        /// </summary>
        bool SaveAllDocuments(IWin32Window owner);

        /// <summary>
        /// Tries to save every open document without user interaction and returns the written file
        /// names.
        /// </summary>
        System.Collections.Generic.List<string>
                EmergencySaveAllDocuments();

        /// <summary>
        /// Closes the current document.
        /// </summary>
        bool CloseDocument(IWin32Window owner);

        /// <summary>
        /// Closes the specified document.
        /// </summary>
        bool CloseDocument(IWin32Window owner, Document doc);

        /// <summary>
        /// Checks whether IDManager is in the process of  closing 
        /// the specified document
        /// </summary>
        bool IsClosingDocument(Document doc);

        /// <summary>
        /// Fires when a document is created in the document manager.
        /// </summary>
        event DocumentEventHandler DocumentCreated;

        /// <summary>
        /// Raised before a document loads; a handler can cancel the load through the cancel args.
        /// </summary>
        event DocumentCancelEventHandler DocumentLoading;

        /// <summary>
        /// Raised after the file content has been read but before DocumentLoaded, so handlers can
        /// fix up data first.
        /// </summary>
        event DocumentEventHandler DocumentDeserialized;

        event DocumentEventHandler DocumentLoaded;

        /// <summary>
        /// Raised before a document is saved; cancelling it stops the write.
        /// </summary>
        event DocumentCancelEventHandler DocumentWriting;

        event DocumentEventHandler DocumentWritten;

        /// <summary>
        /// Cancelling DocumentClosing keeps the document open.
        /// </summary>
        event DocumentCancelEventHandler DocumentClosing;

        event DocumentEventHandler DocumentClosed;

        event DocumentEventHandler ActiveDocumentChanged;

        void New2DView();

        void New3DView();

        void New3DFullscreenView();

        /// <summary>
        /// Opens a view of the given view's document; parentToolID identifies the tool that asked
        /// for it.
        /// </summary>
        void NewGraphicsView(
            IView activeView,
            Guid parentToolID);

        void NewPerspectiveView(
            IView activeView,
            Guid parentToolID);

        /// <summary>
        /// Opens a view for a custom ViewMan; when activeFoil is null no foil is passed on to
        /// activate.
        /// </summary>
        void NewCustomView(
            Document doc,
            ViewMan viewMan,
            BView viewFoil,
            System.Drawing.Icon icon,
            BFoil activeFoil = null);

        /// <summary>
        /// Returns false when the close was cancelled, for example through ViewClosing.
        /// </summary>
        bool CloseView(IView view);

        /// <summary>
        /// Lets callers avoid reentrant closes while a view is already being closed.
        /// </summary>
        bool IsClosingView(IView view);

        event ViewEventHandler ViewCreated;


        /// <summary>
        /// Raised before a view closes; cancelling it keeps the view open.
        /// </summary>
        event ViewCancelEventHandler ViewClosing;

        event ViewEventHandler ViewClosed;


        event ViewEventHandler ActiveViewChanged;

        event ViewEventHandler ViewVisibilityChanged;

        /// <summary>
        /// Raised when the active foil of a view changes, not when the view itself changes.
        /// </summary>
        event ViewEventHandler ActiveViewFoilChanged;
    };
}
