// Stand-in for UniRx (neuecc): Observable.Timer, Observable.FromCoroutine, ObserveEveryValueChanged and
// SubscribeToText, driven by the engine stand-in's frames through RxRunner.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return new AnonymousObservable<long>(observer =>
            {
                var timer = new TimerPoller(observer, (float)dueTime.TotalSeconds);
                RxRunner.Post(timer.Start);
                return timer;
            });
        }

        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
        {
            return new AnonymousObservable<Unit>(observer =>
            {
                var run = new CoroutineRun(coroutine, observer);
                RxRunner.Post(run.Start);
                return run;
            });
        }

        sealed class TimerPoller : IPoller, IDisposable
        {
            readonly IObserver<long> observer;
            readonly float seconds;
            float due;
            volatile bool disposed;

            public TimerPoller(IObserver<long> observer, float seconds)
            {
                this.observer = observer;
                this.seconds = seconds;
            }

            public void Start()
            {
                if (disposed) return;
                due = Time.time + seconds;
                RxRunner.Instance.AddPoller(this);
            }

            public bool Poll()
            {
                if (disposed) return false;
                if (Time.time < due) return true;
                disposed = true;
                observer.OnNext(0L);
                observer.OnCompleted();
                return false;
            }

            public void Dispose()
            {
                disposed = true;
            }
        }

        sealed class CoroutineRun : IDisposable
        {
            readonly Func<IEnumerator> factory;
            readonly IObserver<Unit> observer;
            volatile bool disposed;
            RxRunner runner;
            Coroutine handle;

            public CoroutineRun(Func<IEnumerator> factory, IObserver<Unit> observer)
            {
                this.factory = factory;
                this.observer = observer;
            }

            public void Start()
            {
                if (disposed) return;
                runner = RxRunner.Instance;
                handle = runner.Run(Wrap());
            }

            IEnumerator Wrap()
            {
                IEnumerator inner;
                try { inner = factory(); }
                catch (Exception e)
                {
                    observer.OnError(e);
                    yield break;
                }
                while (!disposed)
                {
                    bool moved;
                    try { moved = inner.MoveNext(); }
                    catch (Exception e)
                    {
                        observer.OnError(e);
                        yield break;
                    }
                    if (!moved)
                    {
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                        yield break;
                    }
                    yield return inner.Current;
                }
            }

            public void Dispose()
            {
                if (disposed) return;
                disposed = true;
                RxRunner.Post(() =>
                {
                    if (runner != null && handle != null) runner.Stop(handle);
                    handle = null;
                });
            }
        }
    }

    public static class ObserveExtensions
    {
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source,
            Func<TSource, TProperty> propertySelector, FrameCountType frameCountType = FrameCountType.Update,
            bool fastDestroy = false) where TSource : class
        {
            return new AnonymousObservable<TProperty>(observer =>
            {
                // frameCountType and fastDestroy are ignored here: the value is read on each
                // runner poll, and a destroyed source completes only at the next poll, where UniRx
                // with fastDestroy completes when the object is destroyed.
                var watcher = new ValueWatcher<TSource, TProperty>(source, propertySelector, observer);
                RxRunner.Post(watcher.Start);
                return watcher;
            });
        }

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text)
        {
            return source.Subscribe(x => text.text = x == null ? "" : x.ToString());
        }

        sealed class ValueWatcher<TSource, TProperty> : IPoller, IDisposable where TSource : class
        {
            readonly TSource source;
            readonly Func<TSource, TProperty> selector;
            readonly IObserver<TProperty> observer;
            TProperty last;
            volatile bool disposed;

            public ValueWatcher(TSource source, Func<TSource, TProperty> selector, IObserver<TProperty> observer)
            {
                this.source = source;
                this.selector = selector;
                this.observer = observer;
            }

            bool SourceGone
            {
                get
                {
                    var uo = source as UnityEngine.Object;
                    return source == null || (!ReferenceEquals(uo, null) && uo == null);
                }
            }

            public void Start()
            {
                if (disposed) return;
                if (SourceGone)
                {
                    observer.OnCompleted();
                    return;
                }
                try { last = selector(source); }
                catch (Exception e)
                {
                    observer.OnError(e);
                    return;
                }
                observer.OnNext(last);
                if (!disposed) RxRunner.Instance.AddPoller(this);
            }

            public bool Poll()
            {
                if (disposed) return false;
                if (SourceGone)
                {
                    disposed = true;
                    observer.OnCompleted();
                    return false;
                }
                TProperty current;
                try { current = selector(source); }
                catch (Exception e)
                {
                    disposed = true;
                    observer.OnError(e);
                    return false;
                }
                if (!EqualityComparer<TProperty>.Default.Equals(last, current))
                {
                    last = current;
                    observer.OnNext(current);
                }
                return !disposed;
            }

            public void Dispose()
            {
                disposed = true;
            }
        }
    }
}
