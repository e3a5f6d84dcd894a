// Stand-in for UnityEngine.Debug: log lines to stdout with their level, an error counter for tests.
using System;

namespace UnityEngine
{
    public class Debug
    {
        static readonly object gate = new object();

        public static int ErrorCount { get; internal set; }

        public static bool isDebugBuild
        {
            get { return true; }
        }

        static void Write(string level, object message)
        {
            lock (gate)
            {
                if (level == "Error" || level == "Exception")
                {
                    ErrorCount++;
                }
                Console.Out.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
                Console.Out.Flush();
            }
        }

        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write("Log", string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception);
        }

        /// <summary>
        /// Empty here, so nothing is drawn; Unity draws the line in the Scene view for the given
        /// duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }
}
