/*
 * Defines the program's exception types. BaseException and the types built on it record the
 * assembly that invoked the constructor. BaseUserException adds a text for the user, which
 * ExceptionStack.ComposeMessage shows in place of Message when that text is not empty. The other
 * Base types derive from the matching framework exceptions, so handlers for those still catch
 * them, but they carry no source assembly.
 */
using System;
using System.Reflection;

namespace Cad.CyUtil
{
	/// <summary>Base of the program's exceptions; remembers the assembly that raised it.</summary>
	[Serializable]
	public class BaseException : Exception
	{
		/// <summary>Assembly that created the exception.</summary>
		public Assembly SourceAssembly { get; private set; }

		public BaseException() : this(null, null) { }
		public BaseException(string message) : this(message, null) { }
		public BaseException(string message, Exception inner) : base(message, inner)
		{
			Initialize(Assembly.GetCallingAssembly());
		}

		/// <summary>Sets the source assembly and the source name.</summary>
		protected void Initialize(Assembly source)
		{
			// Protected so that a derived type can name another source assembly; null sets
			// SourceAssembly to null and leaves Source as the base Exception set it.
			SourceAssembly = source;
			if (source != null)
				Source = source.GetName().Name;
		}
	}

	/// <summary>An exception that carries a message meant for the user.</summary>
	[Serializable]
	public class BaseUserException : BaseException
	{
		/// <summary>
		/// message is the technical text kept in Message; userMessage may be null or empty, and
		/// then ComposeMessage falls back to Message.
		/// </summary>
		public BaseUserException(string message, string userMessage) : this(message, userMessage, null) { }
		public BaseUserException(string message, string userMessage, Exception inner) : base(message, inner)
		{
			LocalizedUserMessage = userMessage;
		}

		/// <summary>The localized text shown to the user.</summary>
		public string LocalizedUserMessage { get; }
	}

	[Serializable]
	public class BaseArgumentException : ArgumentException
	{
		public BaseArgumentException() { }
		public BaseArgumentException(string message) : base(message) { }
		public BaseArgumentException(string message, string paramName) : base(message, paramName) { }
	}

	[Serializable]
	public class BaseArgumentNullException : ArgumentNullException
	{
		public BaseArgumentNullException() { }
		public BaseArgumentNullException(string paramName) : base(paramName) { }
		/// <summary>
		/// The parameter name comes first here, as it does in ArgumentNullException.
		/// </summary>
		public BaseArgumentNullException(string paramName, string message) : base(paramName, message) { }
	}

	[Serializable]
	public class BaseArgumentOutOfRangeException : ArgumentOutOfRangeException
	{
		public BaseArgumentOutOfRangeException(string paramName) : base(paramName) { }
		public BaseArgumentOutOfRangeException(string paramName, string message) : base(paramName, message) { }
	}

	[Serializable]
	public class BaseInvalidOperationException : InvalidOperationException
	{
		public BaseInvalidOperationException() { }
		public BaseInvalidOperationException(string message) : base(message) { }
	}

	[Serializable]
	public class BaseNullReferenceException : NullReferenceException
	{
		public BaseNullReferenceException(string message) : base(message) { }
	}

	/// <summary>
	/// Derives from BaseException rather than IndexOutOfRangeException, so a handler for
	/// IndexOutOfRangeException does not catch it.
	/// </summary>
	[Serializable]
	public class BaseIndexOutOfRangeException : BaseException
	{
		public BaseIndexOutOfRangeException(string message) : base(message) { }
	}

	[Serializable]
	public class BaseInvalidCastException : InvalidCastException
	{
		public BaseInvalidCastException(string message) : base(message) { }
	}

	[Serializable]
	public class BaseNotSupportedException : NotSupportedException
	{
		public BaseNotSupportedException(string message) : base(message) { }
	}
}

namespace Cad.CyUtil.Errors
{
	/// <summary>Thrown when the user aborts a process that shows its progress.</summary>
	[Serializable]
	public class ProgressAbortException : BaseException
	{
		/// <summary>
		/// The message is fixed, and callers cannot attach an inner exception.
		/// </summary>
		public ProgressAbortException() : base("The process was aborted.")
		{
		}
	}
}
