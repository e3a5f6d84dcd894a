// Stand-in for UniRx (neuecc): Unit, FrameCountType, Subscribe overloads, AddTo, ReactiveProperty, MessageBroker (the type only).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();
        public bool Equals(Unit other) { return true; }
        public override bool Equals(object obj) { return obj is Unit; }
        public override int GetHashCode() { return 0; }
        public override string ToString() { return "()"; }
    }

    public enum FrameCountType
    {
        /// <summary>
        /// Only Update exists here; UniRx also has FixedUpdate and EndOfFrame.
        /// </summary>
        Update
    }

    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        readonly Action<Exception> onError;
        readonly Action onCompleted;
        bool stopped;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value)
        {
            if (stopped || onNext == null) return;
            // An exception thrown by onNext is logged and swallowed here, and the subscription
            // stays; in UniRx it propagates out of the OnNext call.
            try { onNext(value); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public void OnError(Exception error)
        {
            if (stopped) return;
            stopped = true;
            try
            {
                if (onError != null) onError(error);
                else Debug.LogException(error);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        public void OnCompleted()
        {
            if (stopped) return;
            stopped = true;
            if (onCompleted == null) return;
            try { onCompleted(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
        public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
    }

    internal sealed class ActionDisposable : IDisposable
    {
        Action action;
        public ActionDisposable(Action action) { this.action = action; }
        public void Dispose()
        {
            var a = action;
            action = null;
            if (a != null) a();
        }
    }

    // Observers kept by a hot source (ReactiveProperty, MessageBroker).
    internal sealed class ObserverList<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public IDisposable Add(IObserver<T> observer)
        {
            observers.Add(observer);
            return new ActionDisposable(() => observers.Remove(observer));
        }

        public void OnNext(T value)
        {
            foreach (var o in observers.ToArray())
            {
                // A throwing observer is logged and the rest still get the value here; in UniRx
                // the exception propagates and ends the loop.
                try { o.OnNext(value); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public void OnCompleted()
        {
            foreach (var o in observers.ToArray()) o.OnCompleted();
            observers.Clear();
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return source.Subscribe(new AnonymousObserver<T>(null, null, null));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, null, null));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, onError, null));
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            var trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
                RxRunner.Instance.Watch(trigger);
            }
            trigger.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            return AddTo(disposable, component.gameObject);
        }
    }

    // Disposes what was added to its object when that object is destroyed. The runner also checks it each frame,
    // since OnDestroy does not come for an object that was never active.
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        readonly List<IDisposable> disposables = new List<IDisposable>();
        bool disposed;

        internal void Add(IDisposable d)
        {
            if (disposed) d.Dispose();
            else disposables.Add(d);
        }

        internal void DisposeAll()
        {
            if (disposed) return;
            disposed = true;
            foreach (var d in disposables.ToArray())
            {
                try { d.Dispose(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            disposables.Clear();
        }

        void OnDestroy()
        {
            DisposeAll();
        }
    }

    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        readonly ObserverList<T> observers = new ObserverList<T>();
        T value;

        public ReactiveProperty() { }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                observers.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var d = observers.Add(observer);
            observer.OnNext(value);
            return d;
        }

        public void Dispose()
        {
            observers.OnCompleted();
        }

        public override string ToString()
        {
            return value == null ? "(null)" : value.ToString();
        }
    }

    /// <summary>
    /// This stub has no members; UniRx's MessageBroker offers Publish, Receive and a shared Default
    /// instance.
    /// </summary>
    public class MessageBroker
    {
    }
}
