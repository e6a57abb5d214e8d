// Stand-in for Unity 4.x Debug: writes to the console and keeps the latest messages for tests (callable from any thread).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		private const int Kept = 2000;
		private static readonly List<string> s_messages = new List<string>();

		public static void Log(object message) { Write("Log", message, false); }
		public static void LogWarning(object message) { Write("Warning", message, true); }
		public static void LogError(object message) { Write("Error", message, true); }
		public static void LogException(Exception exception) { Write("Exception", exception, true); }

		/// <summary>Stand-in only: the latest messages, oldest first, each "Log: ...", "Warning: ...", "Error: ..." or "Exception: ...".</summary>
		public static string[] Messages
		{
			get { lock (s_messages) return s_messages.ToArray(); }
		}

		/// <summary>Stand-in only.</summary>
		public static void ClearMessages()
		{
			lock (s_messages) s_messages.Clear();
		}

		private static void Write(string kind, object message, bool toError)
		{
			string text = kind + ": " + (message == null ? "Null" : message.ToString());
			lock (s_messages)
			{
				s_messages.Add(text);
				if (s_messages.Count > Kept) s_messages.RemoveRange(0, s_messages.Count - Kept);
			}
			if (toError) Console.Error.WriteLine(text);
			else Console.WriteLine(text);
		}
	}
}
