// Stand-in for UnityEngine rendering types: Camera, textures, Sprite, RenderSettings, lightmaps, QualitySettings, SystemInfo, Screen (no drawing; state kept).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;

        // Host-visible: how many times Render() ran, and what the last Render drew into (null = screen).
        public int renderCount;
        public RenderTexture lastRenderTarget;

        public static Camera main
        {
            get
            {
                // Unity's Camera.main returns only an enabled camera with this tag. Here any
                // Camera on the first tagged object is returned, enabled or not.
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        public void Render()
        {
            renderCount++;
            lastRenderTarget = targetTexture;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        // Host-visible: what the last ReadPixels read from (RenderTexture.active then, null = screen).
        public RenderTexture readPixelsSource;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            readPixelsSource = RenderTexture.active;
        }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        private static RenderTexture s_Active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active
        {
            get { return s_Active; }
            set { s_Active = value; }
        }

        public void Release() { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // All arguments are dropped, so the sprite has no texture, rect or pivot, unlike
            // Unity's.
            return new Sprite();
        }
    }

    public static class RenderSettings
    {
        public static float fogDensity = 0.01f;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D shadowMask { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
        public static LightmapsMode lightmapsMode = LightmapsMode.CombinedDirectional;
    }

    public static class QualitySettings
    {
        private static int s_Level = 5;

        /// <summary>
        /// The names and the starting level of 5 are fixed here, while Unity reads both from the
        /// project's quality settings.
        /// </summary>
        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel() { return s_Level; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            s_Level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get
            {
                // Unity reports the device's model. Here an environment variable is used, else the
                // machine name.
                string env = Environment.GetEnvironmentVariable("CRASHY_DEVICE_MODEL");
                return !string.IsNullOrEmpty(env) ? env : Environment.MachineName;
            }
        }
    }

    public static class SleepTimeout
    {
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        private static int s_Width = 1080;
        private static int s_Height = 1920;

        public static int width => s_Width;
        public static int height => s_Height;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
        }
    }
}
