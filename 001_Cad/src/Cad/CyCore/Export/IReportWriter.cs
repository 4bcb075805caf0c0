using Cad.CyUtil.IO;

namespace Cad.CyCore.Export
{
	/// <summary>
	/// Extends IWriter. Write reports the outcome as an ExportError value.
	/// </summary>
	public interface IReportWriter : IWriter
	{
		/// <summary>
		/// Called by DataViewPrintProvider.Print after Initialize was called.
		/// </summary>
		ExportError Write();
	}
}
