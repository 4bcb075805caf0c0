using System;
using System.Collections.Generic;


namespace Cad.CyCore
{
	public delegate void ChangeObjectsEventHandler(object sender, ChangeObjectsEventArgs e);

	public delegate void CopyObjectsEventHandler(object sender, CopyObjectsEventArgs e);

	/// <summary>
	/// Document handlers take only the arguments and no sender.
	/// </summary>
	public delegate void DocumentEventHandler(DocumentEventArgs e);

	public delegate void DocumentCancelEventHandler(DocumentCancelEventArgs e);

	public class ChangeObjectsEventArgs: EventArgs
	{
		public ChangeObjectsEventArgs(List<IDrawObject> changedobjects)
		{
			ChangedObjects = changedobjects;
		}

		public List<IDrawObject> ChangedObjects { get; }
	}

	public class CopyObjectsEventArgs: EventArgs
	{
		public CopyObjectsEventArgs(List<IDrawObject> originalobjects, List<IDrawObject> copiedobjects)
		{
			OriginalObjects = originalobjects;
			CopiedObjects = copiedobjects;
		}

		public List<IDrawObject> OriginalObjects { get; }
		public List<IDrawObject> CopiedObjects { get; }
	}

	public class DocumentEventArgs: EventArgs
	{
		public DocumentEventArgs(IDocument document)
		{
			Document = document;
		}

		public IDocument Document { get; }
	}

	/// <summary>
	/// Handlers set Cancel to true to ask for the operation to stop. It defaults to false.
	/// </summary>
	public class DocumentCancelEventArgs: EventArgs
	{
		public DocumentCancelEventArgs(IDocument document)
		{
			Document = document;
		}

		public IDocument Document { get; }

		public bool Cancel { get; set; } = false;
	}
}
