using System;
using System.Collections.Generic;
using System.Text;

namespace Cad.CyUtil.IO
{
	/// <summary>Collects the exceptions raised while a file is read or written.</summary>
	public class ExceptionStack
	{
		/// <summary>The collected exceptions, the latest on top.</summary>
		public Stack<Exception> Exceptions { get; } = new Stack<Exception>();

		/// <summary>True if the process was aborted.</summary>
		public bool ProcessAborted { get; set; }

		/// <summary>True if an exception was collected.</summary>
		public bool HasErrors
		{
			get { return Exceptions.Count > 0; }
		}

		/// <summary>Empties the stack and clears the abort flag.</summary>
		public void Reset()
		{
			Exceptions.Clear();
			ProcessAborted = false;
		}

		/// <summary>Builds a message: the header and at most maxEntries exception texts, user messages first.</summary>
		public string ComposeMessage(string header, int maxEntries)
		{
			StringBuilder sb = new StringBuilder(header);
			int n = 0;
			foreach (Exception ex in Exceptions)
			{
				if (n++ == maxEntries)
				{
					sb.Append(Environment.NewLine).Append("...");
					break;
				}
				BaseUserException user = ex as BaseUserException;
				sb.Append(Environment.NewLine).Append(user != null && !string.IsNullOrEmpty(user.LocalizedUserMessage) ? user.LocalizedUserMessage : ex.Message);
			}
			return sb.ToString();
		}
	}
}
