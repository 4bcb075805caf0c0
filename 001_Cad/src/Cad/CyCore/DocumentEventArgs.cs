using System;
using Cad.CyUtil.IO;

namespace Cad.CyCore
{
    /// <summary>
    /// Provides data for the document event.
    /// </summary>
    public class DocumentEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only.
        /// </summary>
        private Document document;

        /// <summary>
        /// Creates a new <see cref="DocumentEventArgs"/> instance.
        /// </summary>
        /// <param name="document">the document of the occured event</param>
        public DocumentEventArgs(Document document)
        {
            // Stored as given; a null document is not rejected, so handlers should check before
            // use.
            this.document = document;
        }

        /// <summary>
        /// Gets the document of the occured event.
        /// </summary>
        public Document Document
        {
            get { return this.document; }
        }
    }
}
