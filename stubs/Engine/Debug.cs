// Stand-in for UnityEngine's Debug: writes log lines to EngineHost.Log (never to the screen text).
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        private static void Write(string kind, object message)
        {
            lock (EngineHost.Log)
            {
                // Unlike Unity's log, each line starts with the game time and its kind.
                EngineHost.Log.WriteLine("[" + Time.time.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "] " + kind + message);
                EngineHost.Log.Flush();
            }
        }
    }
}
