/*
 * Enumerations for report export: output mode, file format, error result and unit of quantity; in
 * each, the first member is value zero, so ExportError.None is the default.
 */
namespace Cad.CyCore.Export
{
	public enum ExportMode
    {
        Printer,
        Designer
    }

	public enum ExportType
    {
        HTML,
        PDF,
        RTF,
        XLS,
		XML
    }

	public enum ExportError
    {
        None,
        NoData,
        PrintErrorUnKnown,
        PrintErrorExportFile,
        AppError,
		UserAborted
    }

    public enum UnitType
    {
        Piece,
        Set,
        RunningMeters
    }

}
