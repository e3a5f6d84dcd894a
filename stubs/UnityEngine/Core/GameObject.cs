// Stand-in for UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable), tags, layers, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal bool keepOnLoad;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transformRef = rect ? new RectTransform() : new Transform();
            transformRef.gameObjectRef = this;
            components.Add(transformRef);
            EngineLoop.RegisterGameObject(this);
        }

        public Transform transform
        {
            get { return transformRef; }
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        internal bool ActiveChain
        {
            get
            {
                for (Transform t = transformRef; t != null; t = t.parentRef)
                {
                    if (!t.gameObjectRef.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool IsAsset
        {
            get { return transformRef.root.gameObjectRef.isAsset; }
        }

        internal bool Live
        {
            get { return !destroyed && ActiveChain && !IsAsset; }
        }

        public bool activeInHierarchy
        {
            get { return Live; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            activeSelfFlag = value;
            EngineLoop.RefreshActivation(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return transformRef;
            }
            if (type == typeof(RectTransform))
            {
                return transformRef as RectTransform ?? MakeRectTransform();
            }
            foreach (object attr in type.GetCustomAttributes(true))
            {
                if (attr.GetType().Name != "RequireComponent")
                {
                    continue;
                }
                foreach (Type req in RequiredTypes(attr))
                {
                    if (GetComponent(req) == null)
                    {
                        AddComponent(req);
                    }
                }
            }
            Component c = (Component)Serialization.Create(type);
            Serialization.ApplyDefaults(c);
            AttachComponent(c);
            if (c is MonoBehaviour mb && Live)
            {
                EngineLoop.Activate(mb);
            }
            return c;
        }

        static IEnumerable<Type> RequiredTypes(object attr)
        {
            foreach (var f in attr.GetType().GetFields())
            {
                if (f.FieldType == typeof(Type) && f.GetValue(attr) is Type t)
                {
                    yield return t;
                }
            }
            foreach (var p in attr.GetType().GetProperties())
            {
                if (p.PropertyType == typeof(Type) && p.GetIndexParameters().Length == 0 && p.GetValue(attr) is Type t)
                {
                    yield return t;
                }
            }
        }

        internal void AttachComponent(Component c)
        {
            c.gameObjectRef = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.RegisterBehaviour(mb);
            }
        }

        RectTransform MakeRectTransform()
        {
            Transform old = transformRef;
            RectTransform rt = new RectTransform();
            rt.gameObjectRef = this;
            rt.CopyLocalFrom(old);
            rt.parentRef = old.parentRef;
            if (old.parentRef != null)
            {
                int i = old.parentRef.children.IndexOf(old);
                old.parentRef.children[i] = rt;
            }
            foreach (Transform ch in old.children)
            {
                ch.parentRef = rt;
                rt.children.Add(ch);
            }
            old.children.Clear();
            components[0] = rt;
            transformRef = rt;
            old.destroyed = true;
            return rt;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, typeof(T), true, includeInactive, list);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformRef; t != null; t = t.parentRef)
            {
                if (t.gameObjectRef.ActiveChain)
                {
                    T c = t.gameObjectRef.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        static void Collect<T>(GameObject go, Type type, bool deep, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.ActiveChain)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    list.Add((T)(object)c);
                }
            }
            if (deep)
            {
                foreach (Transform ch in go.transformRef.children)
                {
                    Collect(ch.gameObjectRef, type, true, includeInactive, list);
                }
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that was never defined just gives an empty array here, and null from
        /// FindGameObjectWithTag, unlike Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (go.Live && go.tag == tag)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }
}
