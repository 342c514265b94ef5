// Stand-in for Unity's engine (UnityEngine.Debug): the console is standard output; errors are also kept in Engine.Errors.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		// Host setting: true silences the console (errors are still kept in Engine.Errors).
		public static bool Quiet;

		public static void Log(object message) { Write(Text(message)); }
		public static void Log(object message, Object context) { Write(Text(message)); }
		public static void LogWarning(object message) { Write("Warning: " + Text(message)); }

		public static void LogError(object message)
		{
			Engine.Errors.Add(Text(message));
			Write("Error: " + Text(message));
		}

		public static void LogException(Exception exception)
		{
			Engine.Errors.Add(exception.ToString());
			Write("Exception: " + exception);
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		static void Write(string line) { if (!Quiet) Console.Out.WriteLine(line); }
	}
}
