using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Licensing
{
	/// <summary>
	/// Represents license expired exception type.
	/// </summary>
	public class LicenseExpiredException : BaseException
	{
		#region constructors

		/// <summary>
		/// Creates an instance of the LicenseExpiredException class.
		///	</summary>
		public LicenseExpiredException()
			: this("License expired.", null, Assembly.GetCallingAssembly(), true) 
		{
		}
		/// <summary>
		/// Creates an instance of the LicenseExpiredException class.
		///	</summary>
		///	<param name = "message"> Message text</param>
		public LicenseExpiredException( string message )
			: this(message, null, Assembly.GetCallingAssembly(), true) 
		{
		}
		/// <summary>
		/// Creates an instance of the LicenseExpiredException class.
		///	</summary>
		///	<param name = "message"> Message text</param>
		///	<param name="inner">innerException</param>
		[SuppressMessage("Microsoft.Design", "CA1062", Justification = "False positive for series of similar constructors")]
		public LicenseExpiredException( string message, Exception inner )
			: this(message, inner, Assembly.GetCallingAssembly(), true) 
		{
		}
		/// <summary>
		/// Every public constructor passes its own calling assembly here and turns logging on, so
		/// each new instance writes a fatal log entry.
		/// </summary>
		internal LicenseExpiredException( string message, Exception innerException, Assembly callingAssembly, bool doLog)
			: base(message, innerException)
		{
			// Set assembly, stack, and source directly and without calling the default constructor.
			Initialize(callingAssembly);
			if( doLog )
			{
				Logging.Log( null, Message, LoggingType.Fatal );
			}
		}

		#endregion constructors
	}	
}
