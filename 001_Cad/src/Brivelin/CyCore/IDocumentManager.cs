/*
 * Declares the document and view lifecycle service: creating, opening, saving, emergency-saving
 * and closing documents, and opening and closing 2D, 3D, graphics, perspective and custom views.
 * Lifecycle steps are announced through events. Loading, writing and closing use the Cancel
 * handler types. Methods that take an IWin32Window receive it as an owner window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Dialogs;

namespace Brivelin.CyCore
{
    public interface IDocumentManager
    {
        /// <summary>
        /// Loading is spread over three events (DocumentLoading, DocumentDeserialized and
        /// DocumentLoaded), while writing and closing each have one Cancel-typed and one plain
        /// event.
        /// </summary>
        event DocumentEventHandler DocumentCreated;
        event DocumentCancelEventHandler DocumentLoading;
        event DocumentEventHandler DocumentDeserialized;
        event DocumentEventHandler DocumentLoaded;
        event DocumentCancelEventHandler DocumentWriting;
        event DocumentEventHandler DocumentWritten;
        event DocumentCancelEventHandler DocumentClosing;
        event DocumentEventHandler DocumentClosed;
        event DocumentEventHandler ActiveDocumentChanged;

        event ViewEventHandler ViewCreated;
        event ViewCancelEventHandler ViewClosing;
        event ViewEventHandler ViewClosed;
        event ViewEventHandler ActiveViewChanged;
        event ViewEventHandler ViewVisibilityChanged;
        event ViewEventHandler ActiveViewFoilChanged;

        /// <summary>
        /// OpenDocument(owner) returns a bool, but OpenDocument(fileName) returns nothing, so only
        /// the owner overload reports an outcome.
        /// </summary>
        void NewDocument();
        bool OpenDocument(IWin32Window owner);
        void OpenDocument(string fileName);
        bool SaveDocument(IWin32Window owner, Document doc, bool forceSaveAs);
        bool SaveDocument(IWin32Window owner, bool forceSaveAs);
        bool SaveAllDocuments(IWin32Window owner);
        /// <summary>
        /// Takes no owner window and returns a list of strings.
        /// </summary>
        List<string> EmergencySaveAllDocuments();

        bool CloseDocument(IWin32Window owner);
        bool CloseDocument(IWin32Window owner, Document doc);
        bool IsClosingDocument(Document doc);

        void New2DView();
        void New3DView(); 
        void New3DFullscreenView();
        void NewGraphicsView(IView activeView, Guid parentToolID);
        void NewPerspectiveView(IView activeView, Guid parentToolID);
        /// <summary>
        /// activeFoil defaults to null, so callers may leave it out.
        /// </summary>
        void NewCustomView(Document doc, ViewMan viewMan, BView viewFoil, Icon icon, BFoil activeFoil = null);

        bool CloseView(IView view);
        bool IsClosingView(IView view);
    }
}
