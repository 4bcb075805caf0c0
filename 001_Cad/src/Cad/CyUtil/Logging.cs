using System;
using System.Diagnostics;
using System.IO;

namespace Cad.CyUtil
{
	/// <summary>Kind of a log entry.</summary>
	public enum LoggingType
	{
		Debug, Info, Information, Notice, Warning, Exclamation, Error, CYLOG_ERROR, UnknownError, Exception, Critical, MessageBox, LOG_META
	}

	/// <summary>How much is logged.</summary>
	public enum LoggingLevelType
	{
		None, LOW, Full, Debug, LOG_DEBUG, Evil, BinCompatible
	}

	/// <summary>Writes log entries to the trace and to the log file of the user's data folder.</summary>
	public static class Logging
	{
		private static readonly object sync = new object();

		/// <summary>Logs an exception of the sender.</summary>
		public static void Log(object sender, Exception ex)
		{
			Log(sender, null, ex, LoggingType.Error);
		}

		/// <summary>Logs a message of the sender.</summary>
		public static void Log(object sender, string message)
		{
			Log(sender, null, message, LoggingType.Info);
		}

		/// <summary>Logs a message of the sender with its kind.</summary>
		public static void Log(object sender, string message, LoggingType type)
		{
			Log(sender, null, message, type);
		}

		/// <summary>Logs an exception raised in a method of the sender.</summary>
		public static void Log(object sender, string method, Exception ex)
		{
			Log(sender, method, ex, LoggingType.Error);
		}

		/// <summary>Logs an exception raised in a method of the sender, with its kind.</summary>
		public static void Log(object sender, string method, Exception ex, LoggingType type)
		{
			Log(sender, method, ex == null ? string.Empty : ex.ToString(), type);
		}

		/// <summary>Logs a message of a method of the sender, with its kind.</summary>
		public static void Log(object sender, string method, string message, LoggingType type)
		{
			if (GlobalConfig.LoggingLevel == LoggingLevelType.None)
				return;
			if ((type == LoggingType.Debug || type == LoggingType.LOG_META) && GlobalConfig.LoggingLevel < LoggingLevelType.Debug)
				return;
			string line = string.Format("{0:u} {1} {2}{3}: {4}", DateTime.Now, type,
				sender == null ? string.Empty : (sender as Type ?? sender.GetType()).FullName,
				method == null ? string.Empty : "." + method, message);
			Trace.WriteLine(line);
			lock (sync)
			{
				try
				{
					Directory.CreateDirectory(GlobalConfig.AppDataPath);
					File.AppendAllText(Path.Combine(GlobalConfig.AppDataPath, "Cad.log"), line + Environment.NewLine);
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
		}
	}
}
