using System;
using System.Reflection;
using Cad.CyUtil;

namespace Cad.MiveTro.PlugIn
{
    /// <summary>
    /// Indicates a invalid host appliction was detected (could happen when a plugin is trying to render)
    /// </summary>
    public class InvalidHostAppException : BaseException
    {
        /// <summary>
        /// Initializes a new instance of the InvalidHostAppException class.
        /// </summary>
        public InvalidHostAppException()
            : this("Invalid host application.", null, Assembly.GetCallingAssembly(), true)
        {
        }
        /// <summary>
        /// Initializes a new instance of the InvalidHostAppException class 
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public InvalidHostAppException(string message)
            : this(message, null, Assembly.GetCallingAssembly(), true)
        {
        }
        /// <summary>
        /// Initializes a new instance of the InvalidHostAppException class 
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">
        /// The exception that is the cause of the current exception. 
        /// If inner is not a null reference, the current exception is raised 
        /// in a catch block that handles the inner exception.
        /// </param>
        public InvalidHostAppException(string message, Exception inner)
            : this(message, inner, Assembly.GetCallingAssembly(), true)
        {
        }
        /// <summary>
        /// All public constructors pass the assembly from GetCallingAssembly so it names the code
        /// that created the exception, not this assembly. They also pass true, so creating the
        /// exception always logs it.
        /// </summary>
        internal InvalidHostAppException(string message, Exception inner, Assembly callingAssembly, bool doCallStack)
            : base(message, inner)
        {
            // Runs after the base constructor, so the message and inner exception are already set
            // when Initialize is called.
            Initialize(callingAssembly);

            if (doCallStack)
            {
                // Logs at construction time, before any throw, so the message is recorded even if
                // the exception is caught and discarded.
                CyUtil.Logging.Log(null, Message, LoggingType.Exception);
            }
        }
    }
}
