// Stand-in for Unity's UnityEngine.Debug (the engine is not here; see README).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine("[Warning] " + Text(message));

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
