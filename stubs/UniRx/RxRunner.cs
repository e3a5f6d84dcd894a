// Stand-in for UniRx's MainThreadDispatcher: a hidden runner that polls value watchers, fires timers, runs
// coroutines and drains work queued from other threads, once a frame of the engine stand-in.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    internal interface IPoller
    {
        // false = finished, drop it
        bool Poll();
    }

    internal class RxRunner : MonoBehaviour
    {
        static RxRunner instance;
        static int mainThreadId;
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        readonly List<IPoller> pollers = new List<IPoller>();
        readonly List<ObservableDestroyTrigger> triggers = new List<ObservableDestroyTrigger>();

        internal static RxRunner Instance
        {
            get
            {
                if (instance == null)
                {
                    mainThreadId = Environment.CurrentManagedThreadId;
                    var go = new GameObject("UniRx.MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<RxRunner>();
                }
                return instance;
            }
        }

        internal static bool IsMainThread
        {
            get { return mainThreadId == 0 || mainThreadId == Environment.CurrentManagedThreadId; }
        }

        // Runs now on the main thread, else at the runner's next Update.
        internal static void Post(Action action)
        {
            // UniRx's MainThreadDispatcher.Post always queues the action for a later frame, and
            // only its Send runs at once on the main thread; this Post does both, depending on the
            // calling thread.
            if (IsMainThread)
            {
                var _ = Instance;
                action();
            }
            else
            {
                queue.Enqueue(action);
            }
        }

        internal static void Enqueue(Action action)
        {
            queue.Enqueue(action);
        }

        internal void AddPoller(IPoller poller)
        {
            pollers.Add(poller);
        }

        internal void Watch(ObservableDestroyTrigger trigger)
        {
            triggers.Add(trigger);
        }

        internal Coroutine Run(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        internal void Stop(Coroutine coroutine)
        {
            if (coroutine != null) StopCoroutine(coroutine);
        }

        void Update()
        {
            mainThreadId = Environment.CurrentManagedThreadId;
            Action action;
            while (queue.TryDequeue(out action))
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            foreach (var p in pollers.ToArray())
            {
                bool keep;
                try { keep = p.Poll(); }
                catch (Exception e) { Debug.LogException(e); keep = false; }
                if (!keep) pollers.Remove(p);
            }
            for (int i = triggers.Count - 1; i >= 0; i--)
            {
                if (triggers[i] == null)
                {
                    var t = triggers[i];
                    triggers.RemoveAt(i);
                    t.DisposeAll();
                }
            }
        }

        void OnDestroy()
        {
            if (!ReferenceEquals(instance, this)) return;
            instance = null;
            mainThreadId = 0;
            pollers.Clear();
            triggers.Clear();
            Action dropped;
            while (queue.TryDequeue(out dropped)) { }
        }
    }
}
