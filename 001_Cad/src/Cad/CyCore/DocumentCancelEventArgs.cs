using System.ComponentModel;
using Cad.CyUtil.IO;

namespace Cad.CyCore
{
    /// <summary>
    /// Provides data for a cancelable document event.
    /// </summary>
    public class DocumentCancelEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The document is stored as given; a null is not rejected here, so handlers should not
        /// assume one is present.
        /// </summary>
        private readonly Document document;
        /// <summary>
        /// May be null when no exceptions were collected; handlers must check before reading it.
        /// </summary>
        private readonly ExceptionStack bugStack;

        /// <summary>
        /// Creates a new <see cref="DocumentCancelEventArgs"/> instance.
        /// </summary>
        /// <param name="document">the document of the occured event</param>
        /// <param name="bugStack">the exception stack or null</param>
        public DocumentCancelEventArgs(Document document, ExceptionStack bugStack)
        {
            this.document = document;
            this.bugStack = bugStack;
        }

        /// <summary>
        /// Gets the document of the occured event.
        /// </summary>
        public Document Document
        {
            get { return this.document; }
        }

        /// <summary>
        /// Gets the exception stack or null.
        /// </summary>
        public ExceptionStack BugStack
        {
            get { return this.bugStack; }
        }
    }
}
