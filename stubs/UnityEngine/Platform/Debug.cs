// Stand-in for UnityEngine.Debug and UnityEngine.LogType (Unity engine): every log call writes one
// line to the console (warnings "Warning: ", errors "Error: ", exceptions "Exception: ", failed
// asserts "Assert: ") and raises EngineHost.Logged. Draw* draw nothing.
using System;

namespace UnityEngine
{
	/// <summary>Kind of a log line (Unity's values).</summary>
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(LogType.Log, ToText(message));
		}

		/// <summary>context (the object the message is about) is ignored.</summary>
		public static void Log(object message, Object context)
		{
			Write(LogType.Log, ToText(message));
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write(LogType.Log, string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, ToText(message));
		}

		public static void LogWarning(object message, Object context)
		{
			Write(LogType.Warning, ToText(message));
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, ToText(message));
		}

		public static void LogError(object message, Object context)
		{
			Write(LogType.Error, ToText(message));
		}

		/// <summary>One line: the exception's type and message, and where it was thrown.</summary>
		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, ExceptionText(exception));
		}

		public static void LogException(Exception exception, Object context)
		{
			Write(LogType.Exception, ExceptionText(exception));
		}

		/// <summary>Logs "Assertion failed" when condition is false.</summary>
		public static void Assert(bool condition)
		{
			if (!condition)
			{
				Write(LogType.Assert, "Assertion failed");
			}
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				Write(LogType.Assert, ToText(message));
			}
		}

		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }

		private static string ToText(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		private static string ExceptionText(Exception exception)
		{
			if (exception == null)
			{
				return "Null";
			}
			string text = exception.GetType().Name + ": " + exception.Message;
			string stack = exception.StackTrace;
			if (!string.IsNullOrEmpty(stack))
			{
				string first = stack.Split('\n')[0].Trim();
				text += " (" + first + ")";
			}
			return text;
		}

		private static void Write(LogType type, string text)
		{
			string prefix;
			switch (type)
			{
				case LogType.Warning: prefix = "Warning: "; break;
				case LogType.Error: prefix = "Error: "; break;
				case LogType.Exception: prefix = "Exception: "; break;
				case LogType.Assert: prefix = "Assert: "; break;
				default: prefix = ""; break;
			}
			Console.Out.WriteLine(prefix + text);
			EngineHost.RaiseLogged(type, text);
		}
	}
}
