// Stands in for UnityEngine.Debug: the log calls print their message to stderr.
// (The game's own global Debug class in src/Debug.cs hides this one inside the game.)
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(Text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + Text(message));
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + Text(message));
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
