// Stand-in for UnityEngine.Events: UnityEvent (runtime listeners and the inspector's persistent calls), UnityAction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        sealed class PersistentCall
        {
            public Object target;
            public string methodName;
            public object[] arguments;
        }

        readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>
        /// Unity's UnityEvent has no such public method. In Unity, persistent listeners are added
        /// through the editor's UnityEventTools.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        // The inspector's static argument (a bool, int, float, string or object set on the call) in place of the event's.
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = new[] { argument } });
        }

        public abstract void RemoveAllListeners();

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall call in persistentCalls)
            {
                copy.persistentCalls.Add(new PersistentCall { target = remap(call.target), methodName = call.methodName, arguments = call.arguments });
            }
            return copy;
        }

        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                object[] args = call.arguments ?? eventArgs;
                if (call.target == null)
                {
                    continue;
                }
                // The method is picked by name and by the type of the first argument, or else any
                // parameterless overload. Unity instead binds the exact signature stored with each
                // persistent call.
                MethodInfo best = null;
                for (Type t = call.target.GetType(); t != null && best == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != call.methodName || m.IsGenericMethodDefinition)
                        {
                            continue;
                        }
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == args.Length && (args.Length == 0 || args[0] == null || ps[0].ParameterType.IsInstanceOfType(args[0])))
                        {
                            best = m;
                            break;
                        }
                        if (ps.Length == 0 && best == null)
                        {
                            best = m;
                        }
                    }
                }
                if (best == null)
                {
                    Debug.LogError("Persistent call target method '" + call.methodName + "' not found on " + call.target.name);
                    continue;
                }
                try
                {
                    best.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, best.GetParameters().Length == 0 ? null : args, null);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        /// <summary>
        /// There is no RemoveListener here, unlike Unity's UnityEvent.
        /// </summary>
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public override void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (UnityAction a in listeners.ToArray())
            {
                a();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public override void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> a in listeners.ToArray())
            {
                a(arg0);
            }
        }
    }
}
