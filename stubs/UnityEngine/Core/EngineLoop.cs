// Stand-in for Unity's player loop: object registry, messages by reflection, frames, destroys; host-only EngineLoop API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal const int PhaseStart = 1;
        internal const int PhaseUpdate = 2;
        internal const int PhaseCoroutines = 3;
        internal const int PhaseLateUpdate = 4;
        internal const int PhaseEndOfFrame = 5;
        internal const int PhaseDestroy = 6;

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static bool inFrame;
        internal static int phase;
        static bool firstFrameDone;
        internal static string pendingScene;

        /// <summary>
        /// Frame never calls FixedUpdate or runs a physics step, which Unity runs on its own fixed
        /// timestep alongside Update.
        /// </summary>
        public static void Frame(float dt = 1f / 60f)
        {
            inFrame = true;
            try
            {
                Time.Advance(dt);
                if (!firstFrameDone)
                {
                    firstFrameDone = true;
                    // Updated fires once, on the first frame after startup or Reset, with values
                    // read from a local file; Unity raises it when settings arrive from its remote
                    // service.
                    RemoteSettings.RaiseUpdated();
                }
                phase = PhaseStart;
                for (int i = 0; i < behaviours.Count; i++)
                {
                    MonoBehaviour mb = behaviours[i];
                    if (!mb.started && mb.isOn && !mb.destroyed && mb.gameObjectRef.Live)
                    {
                        mb.started = true;
                        CallMessage(mb, "Start", null);
                    }
                }
                phase = PhaseUpdate;
                RunAll("Update");
                Coroutines.RunInvokes();
                phase = PhaseCoroutines;
                Coroutines.RunDue();
                phase = PhaseLateUpdate;
                RunAll("LateUpdate");
                phase = PhaseEndOfFrame;
                Coroutines.RunEndOfFrame();
                phase = PhaseDestroy;
                RunDestroys();
                if (pendingScene != null)
                {
                    string scene = pendingScene;
                    pendingScene = null;
                    SceneManager.DoLoad(scene);
                }
                gameObjects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                scriptables.RemoveAll(s => s.destroyed);
            }
            finally
            {
                Input.EndFrame();
                inFrame = false;
                phase = 0;
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++)
            {
                Frame(1f / 60f);
            }
        }

        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        public static void Focus(bool focus)
        {
            Broadcast("OnApplicationFocus", focus);
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && go.transformRef.parentRef == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (ScriptableObject so in scriptables.ToArray())
            {
                DestroyNow(so);
            }
            gameObjects.Clear();
            behaviours.Clear();
            scriptables.Clear();
            pendingDestroys.Clear();
            pendingScene = null;
            Coroutines.Clear();
            firstFrameDone = false;
            Time.ResetClock();
            Input.ResetAll();
            PlayerPrefs.ResetCache();
            RemoteSettings.ResetCache();
            Resources.ClearRegistry();
            SceneManager.ClearBuilders();
            Application.targetFrameRate = -1;
            // A fixed seed, so each Reset repeats the same random sequence; Unity seeds its
            // generator differently at each startup.
            Random.InitState(12345);
            Debug.ErrorCount = 0;
        }

        static void RunAll(string message)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.started && mb.isOn && !mb.destroyed && mb.gameObjectRef.Live)
                {
                    CallMessage(mb, message, null);
                }
            }
        }

        static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.isOn && !mb.destroyed && mb.gameObjectRef.Live)
                {
                    CallMessage(mb, message, arg);
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (methodCache.TryGetValue((type, name, withArg), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && count <= (withArg ? 1 : 0) && !m.IsGenericMethodDefinition)
                    {
                        if (found == null || count == 1)
                        {
                            found = m;
                        }
                    }
                }
            }
            methodCache[(type, name, withArg)] = found;
            return found;
        }

        internal static object CallMessage(object target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, arg != null);
            if (m == null)
            {
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
            try
            {
                object result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                // Awake and OnEnable that return an IEnumerator are also started as coroutines
                // here; of these three, Unity runs only Start as a coroutine.
                if (result is IEnumerator routine && target is MonoBehaviour mb && (name == "Start" || name == "Awake" || name == "OnEnable"))
                {
                    mb.StartCoroutine(routine);
                }
                return result;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static void RegisterGameObject(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            behaviours.Add(mb);
        }

        internal static void RegisterScriptable(ScriptableObject so)
        {
            scriptables.Add(so);
        }

        internal static GameObject[] AllGameObjects()
        {
            return gameObjects.ToArray();
        }

        internal static List<Object> SceneObjects(Type type, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed || go.IsAsset || (!includeInactive && !go.Live))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    result.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        result.Add(c);
                    }
                }
            }
            foreach (ScriptableObject so in scriptables)
            {
                if (!so.destroyed && type.IsInstanceOfType(so))
                {
                    result.Add(so);
                }
            }
            return result;
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake", null);
            }
            if (mb.enabledFlag && !mb.isOn && !mb.destroyed && mb.gameObjectRef.Live)
            {
                mb.isOn = true;
                CallMessage(mb, "OnEnable", null);
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            Coroutines.StopAll(mb);
            if (mb.isOn)
            {
                mb.isOn = false;
                CallMessage(mb, "OnDisable", null);
            }
        }

        internal static void RefreshActivation(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            bool live = go.Live;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (live && go.Live)
                    {
                        Activate(mb);
                    }
                    else if (!live)
                    {
                        Deactivate(mb);
                    }
                }
            }
            foreach (Transform ch in go.transformRef.children.ToArray())
            {
                RefreshActivation(ch.gameObjectRef);
            }
        }

        internal static void RefreshEnabled(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObjectRef.Live)
            {
                return;
            }
            if (mb.enabledFlag)
            {
                Activate(mb);
            }
            else if (mb.isOn)
            {
                mb.isOn = false;
                CallMessage(mb, "OnDisable", null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 10; round++)
            {
                List<Object> due = new List<Object>();
                for (int i = pendingDestroys.Count - 1; i >= 0; i--)
                {
                    if (pendingDestroys[i].Value <= Time.timeD + 1e-6)
                    {
                        due.Insert(0, pendingDestroys[i].Key);
                        pendingDestroys.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object o in due)
                {
                    if (!o.destroyed)
                    {
                        DestroyNow(o);
                    }
                }
            }
        }

        static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform ch in go.transformRef.children)
            {
                CollectTree(ch.gameObjectRef, list);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb)
                        {
                            Deactivate(mb);
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                        {
                            CallMessage(mb, "OnDestroy", null);
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb)
                        {
                            Coroutines.StopAll(mb);
                            Coroutines.CancelInvoke(mb, null);
                        }
                    }
                    g.destroyed = true;
                }
                Transform p = go.transformRef.parentRef;
                if (p != null)
                {
                    p.children.Remove(go.transformRef);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    Deactivate(mb);
                    if (mb.awoken)
                    {
                        CallMessage(mb, "OnDestroy", null);
                    }
                    Coroutines.CancelInvoke(mb, null);
                }
                comp.destroyed = true;
                comp.gameObjectRef.components.Remove(comp);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    CallMessage(obj, "OnDisable", null);
                    CallMessage(obj, "OnDestroy", null);
                }
                obj.destroyed = true;
            }
        }

        internal static void UnloadScene()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && go.transformRef.parentRef == null && !go.isAsset && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            gameObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }
    }
}
