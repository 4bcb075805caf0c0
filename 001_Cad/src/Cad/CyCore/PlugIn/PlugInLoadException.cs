/*
 * Exception for a plugin that failed to load, passing the plugin name and the inner exception to
 * BaseException and keeping the name for callers.
 */
using System;
using Cad.CyUtil;

namespace Cad.CyCore.PlugIn
{
  /// <summary>
  /// Summary description for PlugInLoadException.
  /// </summary>
  public class PlugInLoadException : BaseException
  {
    # region Private Member

    private string	    _PlugInName	= "";						// Holds PlugIn name

		#endregion

    #region Constructors (1)

    public PlugInLoadException(string plugInName, Exception inner)
      : base(plugInName, inner)
    {
      // A null name is skipped, so PlugInName returns an empty string instead of null.
      if (plugInName != null)
        _PlugInName  = plugInName;
    }
    #endregion

    #region Properties (1)
    public string PlugInName
		{
      get {  return _PlugInName; }
		}
		#endregion
  }
}
