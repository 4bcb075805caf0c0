using System;
using System.Reflection;
using Cad.CyUtil;

namespace Cad.CyCore.Licensing
{
	/// <summary>
	/// The exception that is thrown when a license has expired.
	/// </summary>
	public class LicenseExpiredException : BaseException
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="T:LicenseExpiredException"/> class.
		/// </summary>
		public LicenseExpiredException()
			: this("License expired.", null, Assembly.GetCallingAssembly(), true)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:LicenseExpiredException"/> class.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		public LicenseExpiredException(String message)
			: this(message, null, Assembly.GetCallingAssembly(), true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:LicenseExpiredException"/> class.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="inner">The exception that is the cause of the current exception.</param>
		public LicenseExpiredException(String message, Exception inner)
			: this(message, inner, Assembly.GetCallingAssembly(), true)
		{
		}

		/// <summary>
		/// Every public constructor passes its own caller's assembly and true. As a result, each
		/// instance records the assembly that created it and logs a warning when it is constructed.
		/// </summary>
		internal LicenseExpiredException(String message, Exception inner, Assembly creator, Boolean log)
			: base(message, inner)
		{
			// Initialize runs before the warning is logged.
			this.Initialize(creator);

			if (log)
				Logging.Log(null, this.Message, LoggingType.Warning);
		}

		#endregion
	}
}
