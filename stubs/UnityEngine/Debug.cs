// Stand-in for the Unity engine's UnityEngine.Debug: log lines go to the console (and to the
// callback that Application.RegisterLogCallback names); drawing does nothing.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		private static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log)
			{
				Console.Out.WriteLine(text);
			}
			else
			{
				Console.Error.WriteLine(type + ": " + text);
			}
			Application.RaiseLog(text, type == LogType.Log ? string.Empty : Environment.StackTrace, type);
		}
	}
}
