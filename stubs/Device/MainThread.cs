// Part of stubs/Device, the stand-in for the phone (a device and Xamarin.Forms' renderers, which
// can't be had here): the phone's one main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace ObmeVo.Device
{
    /// <summary>
    /// Runs posted work in order on the thread that pumps it, and knows when the app is idle: no
    /// work queued, no async handler running and no HTTP request under way.
    /// </summary>
    public sealed class MainThread : SynchronizationContext, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        readonly BlockingCollection<(SendOrPostCallback Work, object State)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly List<IDisposable> _subscriptions = new List<IDisposable>();
        int _handlers;
        int _requests;

        public MainThread()
        {
            Thread = Thread.CurrentThread;
            _subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(this));
        }

        public Thread Thread { get; }

        /// <summary>
        /// An exception that reached the main thread, as a phone would report its crash.
        /// </summary>
        public event Action<Exception> Crashed;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref _handlers);

        public override void OperationCompleted() => Interlocked.Decrement(ref _handlers);

        /// <summary>
        /// Runs the queued work, calling afterEach after each item, until the app has been idle
        /// for a moment or the time limit has passed.
        /// </summary>
        public bool RunUntilIdle(Action afterEach, TimeSpan limit)
        {
            var watch = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (watch.Elapsed < limit)
            {
                if (_queue.TryTake(out var item, 10))
                {
                    try
                    {
                        item.Work(item.State);
                    }
                    catch (Exception ex)
                    {
                        Crashed?.Invoke(ex);
                    }
                    afterEach();
                    quiet.Restart();
                }
                else if (Volatile.Read(ref _handlers) > 0 || Volatile.Read(ref _requests) > 0)
                {
                    quiet.Restart();
                }
                else if (quiet.ElapsedMilliseconds > 400)
                {
                    return true;
                }
            }
            return false;
        }

        public void Dispose()
        {
            _subscriptions.ForEach(s => s.Dispose());
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            // Every HTTP request the app sends, on any thread, counts as work under way.
            if (listener.Name == "HttpHandlerDiagnosticListener")
                lock (_subscriptions)
                    _subscriptions.Add(listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal)));
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref _requests);
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref _requests);
        }

        void IObserver<DiagnosticListener>.OnCompleted() { }
        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
        void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }
    }
}
