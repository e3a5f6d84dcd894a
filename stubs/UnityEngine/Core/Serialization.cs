// Stand-in for Unity's serialization: defaults for serialized fields and Instantiate's deep copy of objects and hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Nesting stops at depth 7 here, which is shallower than Unity's serialization depth limit
        /// of 10.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> serializedCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> copyCache = new Dictionary<Type, FieldInfo[]>();

        static bool IsStopType(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        static bool IsBuiltin(Type t)
        {
            return t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine")
                && !typeof(UnityEventBase).IsAssignableFrom(t);
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsSerializableStruct(Type t)
        {
            return t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != typeof(object).Assembly && !IsBuiltin(t);
        }

        static bool IsSerializableClass(Type t)
        {
            if (!t.IsClass || t.IsAbstract || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsArray)
            {
                return false;
            }
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            if (IsBuiltin(t))
            {
                return t.IsDefined(typeof(SerializableAttribute), false) || t.Name == "AnimationCurve" || t.Name == "Gradient" || t.Name == "RectOffset";
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // Nested containers such as List<List<int>> or int[][] pass as serializable here,
            // though Unity does not serialize them.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (IsList(t))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType)
            {
                return IsBuiltin(t) || IsSerializableStruct(t);
            }
            return IsSerializableClass(t);
        }

        static bool HasSerializeField(FieldInfo f)
        {
            foreach (object a in f.GetCustomAttributes(false))
            {
                // SerializeReference is treated like SerializeField, so the field must still pass
                // the by-value type checks. Interface-typed or abstract-typed fields are skipped,
                // and a null field gets a fresh default instance. Unity instead keeps such fields
                // polymorphic and lets them stay null.
                if (a.GetType().Name == "SerializeField" || a.GetType().Name == "SerializeReference")
                {
                    return true;
                }
            }
            return false;
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; !IsStopType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || HasSerializeField(f)) || !IsSerializableType(f.FieldType))
                    {
                        continue;
                    }
                    list.Add(f);
                }
            }
            FieldInfo[] arr = list.ToArray();
            serializedCache[type] = arr;
            return arr;
        }

        static FieldInfo[] CopyFields(Type type)
        {
            if (!IsBuiltin(type))
            {
                return SerializedFields(type);
            }
            if (copyCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; !IsStopType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            FieldInfo[] arr = list.ToArray();
            copyCache[type] = arr;
            return arr;
        }

        internal static object Create(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
            return Activator.CreateInstance(type, true);
        }

        internal static void ApplyDefaults(object obj)
        {
            ApplyDefaults(obj, 0);
        }

        static object DefaultFor(Type ft, int depth)
        {
            if (ft == typeof(string))
            {
                return "";
            }
            if (ft.IsArray)
            {
                return Array.CreateInstance(ft.GetElementType(), 0);
            }
            if (IsList(ft))
            {
                return Activator.CreateInstance(ft);
            }
            if (IsSerializableClass(ft) && depth < MaxDepth)
            {
                object v = Create(ft);
                ApplyDefaults(v, depth + 1);
                return v;
            }
            return null;
        }

        static void ApplyDefaults(object obj, int depth)
        {
            if (depth > MaxDepth || (IsBuiltin(obj.GetType()) && !(obj is Component)))
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(obj);
                if (value == null)
                {
                    value = DefaultFor(ft, depth);
                    if (value != null)
                    {
                        f.SetValue(obj, value);
                    }
                }
                else if (IsSerializableStruct(ft))
                {
                    ApplyDefaults(value, depth + 1);
                    f.SetValue(obj, value);
                }
                else if (value is IList list && !(value is Array && ft.GetElementType().IsValueType))
                {
                    Type et = ft.IsArray ? ft.GetElementType() : IsList(ft) ? ft.GetGenericArguments()[0] : null;
                    if (et != null && IsSerializableClass(et) && !typeof(UnityEventBase).IsAssignableFrom(et))
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] == null)
                            {
                                list[i] = DefaultFor(et, depth + 1);
                            }
                            else
                            {
                                ApplyDefaults(list[i], depth + 1);
                            }
                        }
                    }
                }
                else if (IsSerializableClass(ft) && !typeof(UnityEventBase).IsAssignableFrom(ft))
                {
                    ApplyDefaults(value, depth + 1);
                }
            }
        }

        static void CopyInto(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in CopyFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string)
            {
                return v;
            }
            if (v is UnityEventBase ev)
            {
                return ev.CloneWith(x => x != null && map.TryGetValue(x, out Object m) ? m : x);
            }
            // Past MaxDepth the original object is shared with the clone rather than copied, while
            // Unity stops serializing at its depth limit and leaves that data out of the clone.
            if (depth > MaxDepth)
            {
                return v;
            }
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(t))
            {
                IList src = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object item in src)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (t.IsValueType)
            {
                if (!IsSerializableStruct(t))
                {
                    return v;
                }
                object box = RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.SetValue(box, CopyValue(f.GetValue(v), map, depth + 1));
                }
                return box;
            }
            if (IsSerializableClass(t))
            {
                object copy = Create(t);
                CopyInto(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            if (original is Component comp)
            {
                srcGo = comp.gameObject;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                return CloneAsset(original, map);
            }
            List<KeyValuePair<GameObject, GameObject>> pairs = new List<KeyValuePair<GameObject, GameObject>>();
            GameObject root = CloneTree(srcGo, null, map, pairs);
            root.name = srcGo.name + "(Clone)";
            List<KeyValuePair<Component, Component>> comps = new List<KeyValuePair<Component, Component>>();
            foreach (var pair in pairs)
            {
                foreach (Component c in pair.Key.components)
                {
                    if (c is Transform || c.destroyed)
                    {
                        continue;
                    }
                    Component nc = (Component)Create(c.GetType());
                    map[c] = nc;
                    comps.Add(new KeyValuePair<Component, Component>(c, nc));
                    pair.Value.AttachComponent(nc);
                }
            }
            foreach (var pair in comps)
            {
                if (pair.Key is Behaviour b)
                {
                    ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
                }
                CopyInto(pair.Key, pair.Value, map, 0);
                ApplyDefaults(pair.Value);
            }
            Transform rt = root.transformRef;
            Transform st = srcGo.transformRef;
            if (position.HasValue)
            {
                if (parent != null)
                {
                    rt.AttachRaw(parent);
                }
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else if (parent != null)
            {
                rt.AttachRaw(parent);
                if (worldPositionStays)
                {
                    rt.position = st.position;
                    rt.rotation = st.rotation;
                }
            }
            else
            {
                rt.localPosition = st.position;
                rt.localRotation = st.rotation;
            }
            if (root.Live)
            {
                EngineLoop.RefreshActivation(root);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<GameObject, GameObject>> pairs)
        {
            GameObject go = new GameObject(src.name, src.transformRef is RectTransform);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfFlag = src.activeSelfFlag;
            go.transformRef.CopyLocalFrom(src.transformRef);
            if (parent != null)
            {
                go.transformRef.AttachRaw(parent);
            }
            map[src] = go;
            map[src.transformRef] = go.transformRef;
            pairs.Add(new KeyValuePair<GameObject, GameObject>(src, go));
            foreach (Transform ch in src.transformRef.children)
            {
                CloneTree(ch.gameObjectRef, go.transformRef, map, pairs);
            }
            return go;
        }

        static Object CloneAsset(Object original, Dictionary<Object, Object> map)
        {
            Object copy = (Object)Create(original.GetType());
            map[original] = copy;
            CopyInto(original, copy, map, 0);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so)
            {
                ApplyDefaults(so);
                EngineLoop.RegisterScriptable(so);
                EngineLoop.CallMessage(so, "Awake", null);
                EngineLoop.CallMessage(so, "OnEnable", null);
            }
            return copy;
        }
    }
}
