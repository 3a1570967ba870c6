// Stand-in of Silverlight's System.Windows.Threading: one UI thread whose queue the phone host pumps.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherOperation
    {
    }

    public class Dispatcher
    {
        internal static readonly Dispatcher Current = new Dispatcher();
        private static readonly object gate = new object();
        private static readonly Queue<Action> queue = new Queue<Action>();
        private static readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        private static readonly AutoResetEvent signal = new AutoResetEvent(false);
        private static Thread uiThread;

        /// <summary>Called by the host on the thread that acts as the UI thread.</summary>
        public static void AttachUiThread()
        {
            uiThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
            lock (gate) { queue.Clear(); timers.Clear(); }
        }

        /// <summary>Receives exceptions thrown by queued work; set by the host.</summary>
        public static Action<Exception> UnhandledException = e => throw e;

        public bool CheckAccess()
        {
            // Before AttachUiThread runs, every thread gets true, unlike Silverlight, where only
            // the UI thread does.
            return uiThread == null || Thread.CurrentThread == uiThread;
        }

        public DispatcherOperation BeginInvoke(Action a)
        {
            Enqueue(a);
            return new DispatcherOperation();
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            Enqueue(() => d.DynamicInvoke(args));
            return new DispatcherOperation();
        }

        internal static void Enqueue(Action a)
        {
            lock (gate) queue.Enqueue(a);
            signal.Set();
        }

        internal static void AddTimer(DispatcherTimer t)
        {
            lock (gate) { if (!timers.Contains(t)) timers.Add(t); }
            signal.Set();
        }

        internal static void RemoveTimer(DispatcherTimer t)
        {
            lock (gate) timers.Remove(t);
        }

        private static bool RunOne()
        {
            Action a = null;
            lock (gate)
            {
                if (queue.Count > 0) a = queue.Dequeue();
                else
                {
                    DateTime now = DateTime.UtcNow;
                    foreach (DispatcherTimer t in timers)
                        if (t.Due <= now) { t.Due = now + t.Interval; a = t.RaiseTick; break; }
                }
            }
            if (a == null) return false;
            try
            {
                a();
            }
            catch (Exception e)
            {
                if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
                UnhandledException(e);
            }
            return true;
        }

        /// <summary>Runs queued work and due timers until nothing has come for <paramref name="quiet"/>,
        /// or <paramref name="max"/> has passed.</summary>
        public static void Pump(TimeSpan quiet, TimeSpan max)
        {
            Stopwatch all = Stopwatch.StartNew();
            Stopwatch idle = Stopwatch.StartNew();
            while (all.Elapsed < max && !PhoneStandIn.Handset.Terminated)
            {
                if (RunOne()) { idle.Restart(); continue; }
                if (idle.Elapsed >= quiet) return;
                signal.WaitOne(10);
            }
        }

        /// <summary>Runs queued work and due timers for the whole of <paramref name="time"/>.</summary>
        public static void PumpFor(TimeSpan time)
        {
            Stopwatch all = Stopwatch.StartNew();
            while (all.Elapsed < time && !PhoneStandIn.Handset.Terminated)
            {
                if (!RunOne()) signal.WaitOne(10);
            }
        }

        private class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Enqueue(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == uiThread) { d(state); return; }
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    Enqueue(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    /// <summary>
    /// Ticks come only while the host runs Pump or PumpFor, and only when no queued work waits, not
    /// from a running message loop as in Silverlight.
    /// </summary>
    public class DispatcherTimer
    {
        internal DateTime Due;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            Due = DateTime.UtcNow + Interval;
            IsEnabled = true;
            Dispatcher.AddTimer(this);
        }

        public void Stop()
        {
            IsEnabled = false;
            Dispatcher.RemoveTimer(this);
        }

        internal void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
