using Brivelin.CyCore.Collections;
using System.Data;

namespace Brivelin.CyCore.Export
{
  /// <summary>
  ///   Interface IReportWriter
  /// </summary>
  public interface IReportWriter
  {
    /// <summary>
    ///   Gets the additional variables to export.
    /// </summary>
    /// <value>The export variables.</value>
    StringObjectDictionary ExportVariables
    {
      get;
    }

    /// <summary>
    ///   Gets the data to export.
    /// </summary>
    /// <value>The export table.</value>
    DataTable ExportTable
    {
      // ReportWriter binds this table only when it has at least one row and one column.
      get;
      set;
    }
  }
}
