/*
 * Declares four event delegate types; the object ones take a sender and args, the document ones
 * only args.
 */
namespace Cad.CyCore
{
	public delegate void ChangeObjectsEventHandler(object sender, ChangeObjectsEventArgs e);

	public delegate void CopyObjectsEventHandler(object sender, CopyObjectsEventArgs e);

	public delegate void DocumentEventHandler(DocumentEventArgs e);

	public delegate void DocumentCancelEventHandler(DocumentCancelEventArgs e);
}
