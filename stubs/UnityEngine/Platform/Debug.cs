// Stand-in for UnityEngine.Debug (Unity engine): every log call writes one line to the console
// (warnings "Warning: ", errors "Error: ", exceptions "Exception: "). Draw* draw nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Write("", ToText(message));
		}

		/// <summary>context (the object the message is about) is ignored.</summary>
		public static void Log(object message, Object context)
		{
			Write("", ToText(message));
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", ToText(message));
		}

		public static void LogWarning(object message, Object context)
		{
			Write("Warning: ", ToText(message));
		}

		public static void LogError(object message)
		{
			EngineHost.ErrorCount++;
			Write("Error: ", ToText(message));
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		/// <summary>One line: the exception's type and message, and where it was thrown.</summary>
		public static void LogException(Exception exception)
		{
			Write("Exception: ", ExceptionText(exception));
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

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

		private static void Write(string prefix, string text)
		{
			Console.Out.WriteLine(prefix + text);
		}
	}
}
