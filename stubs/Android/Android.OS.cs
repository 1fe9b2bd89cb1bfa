// Stand-in for Android.OS: Bundle (saved state handed to OnCreate), IBinder (a window token) and
// the main Looper, the app's UI thread with its message queue and timers.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public interface IBinder
    {
    }

    /// <summary>
    /// The main thread: one thread that runs posted work in order. Its SynchronizationContext
    /// brings awaited continuations back to it, as on Android. It counts running async void
    /// handlers so the device can tell when the app has settled.
    /// </summary>
    public sealed class Looper
    {
        static readonly object gate = new object();
        static Looper mainLooper;

        public static Looper MainLooper
        {
            get
            {
                lock (gate)
                    return mainLooper ?? (mainLooper = new Looper());
            }
        }

        readonly Queue<Action> queue = new Queue<Action>();
        readonly Thread thread;
        int running;
        int asyncOperations;

        /// <summary>Raised on the main thread after each piece of work, as a frame would be drawn.</summary>
        public event Action AfterWork;

        /// <summary>An exception that escaped posted work: Android would crash the app with it.</summary>
        public event Action<Exception> UnhandledException;

        Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        public int AsyncOperations => Volatile.Read(ref asyncOperations);

        public void Post(Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(queue);
            }
        }

        public void PostDelayed(Action action, TimeSpan delay)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                Post(action);
            });
            timer.Change(delay < TimeSpan.Zero ? TimeSpan.Zero : delay, Timeout.InfiniteTimeSpan);
        }

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public T Send<T>(Func<T> func)
        {
            if (IsCurrentThread)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Send(Action action) => Send(() => { action(); return true; });

        /// <summary>
        /// Waits until the queue is empty and no async void handler is running (or one waits on a
        /// dialog, which is answered by the user), for a quiet spell; gives up after the timeout.
        /// </summary>
        public bool WaitIdle(TimeSpan timeout, Func<bool> waitingForUser = null)
        {
            var end = DateTime.UtcNow + timeout;
            var quietSince = DateTime.MaxValue;
            while (DateTime.UtcNow < end)
            {
                bool empty;
                lock (queue)
                    empty = queue.Count == 0 && running == 0;
                var idle = empty && (AsyncOperations == 0 || (waitingForUser != null && waitingForUser()));
                if (!idle)
                    quietSince = DateTime.MaxValue;
                else if (quietSince == DateTime.MaxValue)
                    quietSince = DateTime.UtcNow;
                else if (DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(60))
                    return true;
                Thread.Sleep(5);
            }
            return false;
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext(this));
            while (true)
            {
                Action action;
                lock (queue)
                {
                    while (queue.Count == 0)
                        Monitor.Wait(queue);
                    action = queue.Dequeue();
                    running = 1;
                }
                try
                {
                    action();
                    AfterWork?.Invoke();
                }
                catch (Exception e)
                {
                    UnhandledException?.Invoke(e);
                }
                finally
                {
                    lock (queue)
                        running = 0;
                }
            }
        }

        sealed class MainContext : SynchronizationContext
        {
            readonly Looper looper;

            public MainContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => looper.Send(() => d(state));

            public override void OperationStarted() => Interlocked.Increment(ref looper.asyncOperations);

            public override void OperationCompleted() => Interlocked.Decrement(ref looper.asyncOperations);

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
