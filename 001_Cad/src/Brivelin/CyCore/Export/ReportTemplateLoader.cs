/*
 * Describes the report template file type, a single ".lst" extension with a localized description,
 * which the template open-file dialogs use as their filter.
 */
using Brivelin.CyUtil.IO;

namespace Brivelin.CyCore.Export
{
  /// <summary>Loader for report template files</summary>
  public class ReportTemplateLoader : ILoader
  {
    private FileTypeDescriptionList pnFileTypes;

    public ReportTemplateLoader()
    {
      // The list is created with capacity 1 for its single entry.
      pnFileTypes = new FileTypeDescriptionList ( 1 );
      pnFileTypes.Add ( new FileTypeDescription ( ResourceHelper.GetString ( "strTemplateReportFileDescription" ), ".lst"));
    }

    #region ILoader Members

    public virtual string Name
    {
      get { return "Report Template Loader"; }
    }

    public virtual FileTypeDescriptionList SupportedFileTypes
    {
      get { return pnFileTypes; }
    }

    #endregion
  }
}
