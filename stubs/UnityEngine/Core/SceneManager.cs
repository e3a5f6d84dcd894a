// Stand-in for UnityEngine.SceneManagement: scenes are builders registered by the host; LoadScene swaps the scene objects.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
    }

    public class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void RegisterScene(string name, Action builder)
        {
            builders.RemoveAll(p => p.Key == name);
            builders.Add(new KeyValuePair<string, Action>(name, builder));
        }

        internal static void ClearBuilders()
        {
            builders.Clear();
            sceneLoaded = null;
        }

        public static void LoadScene(string sceneName)
        {
            if (builders.FindIndex(p => p.Key == sceneName) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            // Outside a frame the scene is built at once, whereas Unity always completes LoadScene
            // on the next frame.
            if (EngineLoop.inFrame)
            {
                EngineLoop.pendingScene = sceneName;
            }
            else
            {
                DoLoad(sceneName);
            }
        }

        internal static void DoLoad(string sceneName)
        {
            int index = builders.FindIndex(p => p.Key == sceneName);
            if (index < 0)
            {
                return;
            }
            EngineLoop.UnloadScene();
            try
            {
                builders[index].Value();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            // Listeners get an empty Scene, not the loaded scene that Unity passes.
            sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
        }
    }
}
