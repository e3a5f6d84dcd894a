// Stand-in for UnityEngine rendering types: Camera, textures, Sprite, RenderSettings, lightmaps, QualitySettings, SystemInfo, Screen (no drawing; state kept).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);

        // Host-visible: how many times Render() ran, and what the last Render drew into (null = screen).
        public int renderCount;
        public RenderTexture lastRenderTarget;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        public float aspect => rect.height * Screen.height > 0f ? rect.width * Screen.width / (rect.height * Screen.height) : 1f;

        public void Render()
        {
            renderCount++;
            lastRenderTarget = targetTexture;
            if (targetTexture != null) targetTexture.Create();
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        // Host-visible: what the last ReadPixels read from (RenderTexture.active then, null = screen) and how often Apply ran.
        public RenderTexture readPixelsSource;
        public Rect readPixelsRect;
        public int applyCount;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            readPixelsSource = RenderTexture.active;
            readPixelsRect = source;
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixels(source, destX, destY); }

        public void Apply() { applyCount++; }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { applyCount++; }
    }

    public class RenderTexture : Texture
    {
        private static RenderTexture s_Active;
        private bool m_Created;

        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public static RenderTexture active
        {
            get { return s_Active; }
            set
            {
                s_Active = value;
                if (value != null) value.Create();
            }
        }

        public bool Create()
        {
            m_Created = true;
            return true;
        }

        public bool IsCreated() { return m_Created; }

        public void Release() { m_Created = false; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = pivot;
            s.pixelsPerUnit = pixelsPerUnit;
            return s;
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static float fogDensity = 0.01f;
        public static Color fogColor = Color.gray;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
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
                string env = Environment.GetEnvironmentVariable("CRASHY_DEVICE_MODEL");
                return !string.IsNullOrEmpty(env) ? env : Environment.MachineName;
            }
        }

        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier => "crashy-" + Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => 4096;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        private static int s_Width = 1080;
        private static int s_Height = 1920;

        public static int width => s_Width;
        public static int height => s_Height;
        public static float dpi = 420f;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static bool fullScreen = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }
    }
}
