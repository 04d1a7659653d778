// Stand-in for UnityEngine (engine core): Debug logging to standard output, LogType.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		/// <summary>"[Level] text" on standard output (an exception with its stack), then the log events.</summary>
		private static void Write(LogType type, object message, string stack = "")
		{
			string text = message?.ToString() ?? "Null";
			// The line goes to standard output, not to the console or player log that Unity writes
			// to.
			Console.Out.WriteLine("[" + type + "] " + text + (stack.Length > 0 ? "\n" + stack : ""));
			Console.Out.Flush();
			Application.RaiseLog(text, stack, type);
		}

		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
		public static void LogException(Exception exception) => Write(LogType.Exception, exception?.GetType().FullName + ": " + exception?.Message, exception?.StackTrace ?? "");
	}
}
