// Stand-in for UnityEngine.Resources, TextAsset, ScriptableObject, AsyncOperation and ResourceRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Serialization.Create(type);
            Serialization.ApplyDefaults(so);
            so.name = "";
            EngineLoop.RegisterScriptable(so);
            EngineLoop.CallMessage(so, "Awake", null);
            EngineLoop.CallMessage(so, "OnEnable", null);
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone
        {
            get { return done; }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;

        public Object asset
        {
            get { return loaded; }
        }
    }

    public class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
        static readonly string[] extensions = { ".json", ".csv", ".txt", ".bytes", ".xml" };

        public static void Register(string path, Object asset)
        {
            registry[path] = asset;
        }

        internal static void ClearRegistry()
        {
            registry.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                // Text assets are read from a Resources folder next to the running program, trying
                // the extensions in this fixed order, whereas Unity loads them from assets packed
                // into the build.
                string baseDir = Path.Combine(AppContext.BaseDirectory, "Resources");
                foreach (string ext in extensions)
                {
                    string file = Path.Combine(baseDir, path + ext);
                    if (File.Exists(file))
                    {
                        TextAsset ta = new TextAsset(File.ReadAllBytes(file));
                        ta.name = Path.GetFileNameWithoutExtension(file);
                        return ta;
                    }
                }
            }
            if (registry.TryGetValue(path, out Object asset) && asset != null)
            {
                if (systemTypeInstance.IsInstanceOfType(asset))
                {
                    return asset;
                }
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    return go.GetComponent(systemTypeInstance);
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The request is already finished when returned, because the asset is loaded
            // synchronously here; in Unity, isDone can stay false for some frames.
            return new ResourceRequest { loaded = Load(path, type), done = true };
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the operation is already done, unlike Unity, which frees
            // assets that nothing references.
            return new AsyncOperation { done = true };
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in EngineLoop.SceneObjects(typeof(T), true))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }
    }
}
