// Stand-in for the Unity engine (UnityEngine): Debug, writing the game's log to the standard error stream.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // What was logged, for the start program and tests to read; the log also goes to stderr.
        public static readonly System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();

        static void Write(string level, object message)
        {
            string line = level + (message == null ? "Null" : message.ToString());
            lock (lines) lines.Add(line);
            Console.Error.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }
}
