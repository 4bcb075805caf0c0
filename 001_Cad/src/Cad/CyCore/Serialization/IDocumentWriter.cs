/*
 * Document writer contract that writes a Document to a file name or a stream and returns a bool,
 * with a progress display switch and an ExceptionStack named BugStack.
 */
using System.IO;
using Cad.CyUtil.IO;

namespace Cad.CyCore.Serialization
{
	public interface IDocumentWriter : ICadWriter, IWriter
	{
		#region Public Properties

		ExceptionStack BugStack { get; }

		#endregion

		#region Public Methods

		bool Write(Document doc, string fileName, bool showProgress);

		bool Write(Document doc, Stream outStream, bool showProgress);

		#endregion
	}
}
