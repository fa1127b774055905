// Part of the Android stand-in's device (no Android counterpart): the app's UI thread (Android's main
// Looper) with its own SynchronizationContext, so awaits in handlers resume on it.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace AndroidStandIn
{
    /// <summary>
    /// One thread that runs posted work in order. An exception escaping a posted item (e.g. from an
    /// async void handler) is printed and kept, not fatal.
    /// </summary>
    internal sealed class UiLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;
        readonly Stopwatch _clock = Stopwatch.StartNew();
        int _queued;
        int _asyncOperations;
        long _lastActivity;

        public UiLoop()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "UI thread" };
            _thread.Start();
        }

        public bool IsOnThread => Thread.CurrentThread == _thread;

        /// <summary>
        /// Posted work not run yet, plus the one running.
        /// </summary>
        public int Pending => Volatile.Read(ref _queued);

        /// <summary>
        /// Async void methods started on the UI thread that have not finished.
        /// </summary>
        public int AsyncOperations => Volatile.Read(ref _asyncOperations);

        public TimeSpan SinceLastActivity => _clock.Elapsed - TimeSpan.FromTicks(Interlocked.Read(ref _lastActivity));

        public void Post(Action action)
        {
            Interlocked.Increment(ref _queued);
            Touch();
            _queue.Add(action);
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref _asyncOperations);
            Touch();
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref _asyncOperations);
            Touch();
        }

        /// <summary>
        /// Runs the action now when on the UI thread, else posts it.
        /// </summary>
        public void RunOrPost(Action action)
        {
            if (IsOnThread)
            {
                action();
            }
            else
            {
                Post(action);
            }
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it; its exception is thrown to the caller.
        /// </summary>
        public void Invoke(Action action)
        {
            if (IsOnThread)
            {
                action();
                return;
            }

            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }

            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        void Touch()
        {
            Interlocked.Exchange(ref _lastActivity, _clock.Elapsed.Ticks);
        }

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Device.ReportError(e);
                }
                finally
                {
                    Touch();
                    Interlocked.Decrement(ref _queued);
                }
            }
        }
    }
}
