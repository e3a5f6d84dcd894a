// Stand-in for UnityEngine.Application: a development Android player with a data folder from CRASHY_DATA_PATH.
using System;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string identifier
        {
            get { return "com.crashycops.game"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                // Unity gives a fixed platform folder. This reads an environment variable, else a
                // folder beside the program.
                string path = Environment.GetEnvironmentVariable("CRASHY_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "persistent");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
