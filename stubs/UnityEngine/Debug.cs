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
		public static bool isDebugBuild => true;

		private static void Write(LogType type, object message, string stack = "")
		{
			string text = message?.ToString() ?? "Null";
			string level = type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : type == LogType.Exception ? "Exception" : type == LogType.Assert ? "Assert" : "Error";
			Console.Out.WriteLine("[" + level + "] " + text);
			Console.Out.Flush();
			Application.RaiseLog(text, stack, type);
		}

		public static void Log(object message) => Write(LogType.Log, message);
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
		public static void LogException(Exception exception) => Write(LogType.Exception, exception?.GetType().Name + ": " + exception?.Message, exception?.StackTrace ?? "");
		public static void LogException(Exception exception, Object context) => LogException(exception);

		public static void Assert(bool condition, object message = null)
		{
			if (!condition)
			{
				Write(LogType.Assert, message ?? "Assertion failed");
			}
		}

		public static void Break()
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}
	}
}
