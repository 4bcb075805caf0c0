/*
 * Document loader contract that builds a Document from a file name or a stream and exposes an
 * ExceptionStack named BugStack, on top of the ILoader and ILoaderPreviewProvider members.
 */
using Cad.CyUtil.IO;
using System.ComponentModel;

namespace Cad.CyCore.Serialization
{
	public interface IDocumentLoader : ILoader, ILoaderPreviewProvider
	{
		#region Public Properties

		ExceptionStack BugStack { get; }

		#endregion

		#region Public Methods

		Document Load(string fileName, EventHandlerList documentDelegates);

		Document Load(System.IO.Stream inStream, EventHandlerList documentDelegates);

		#endregion
	}
}
