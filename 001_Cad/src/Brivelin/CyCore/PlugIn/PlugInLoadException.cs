using System;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.PlugIn
{
	/// <summary>
	/// Exception object for exceptions able to occur during plug-in 
	/// loading and integration.
	/// </summary>
	public class PlugInLoadException : BaseException
	{
		#region Member Fields

		/// <summary>
		/// Starts as an empty string so PlugInName never returns null.
		/// </summary>
		string plugInName = "";

		#endregion

		/// <summary>
		/// Main contructor.
		/// </summary>
		/// <param name="plugInName">The name of the plug-in that caused teh error.</param>
		/// <param name="inner">The orginal exception fired.</param>
        public PlugInLoadException(string plugInName, Exception inner)
            : base(plugInName, inner)
		{
			// A null name keeps the empty default. The base exception still receives the name,
			// possibly null, as its message.
			if (plugInName != null)
				this.plugInName = plugInName;
		}

		#region  POP

		/// <summary>
		/// Gets the name of the plug-in that caused the exception
		/// </summary>
		public string PlugInName
		{
			get { return plugInName; }
		}

		#endregion
	}
}
