// Stand-in for MAUI's UI thread: one loop, run by the host, that all UI work is posted to.
using System.Collections.Concurrent;

namespace Microsoft.Maui.Dispatching
{
    public interface IDispatcher
    {
        bool IsDispatchRequired { get; }
        bool Dispatch(Action action);
        bool DispatchDelayed(TimeSpan delay, Action action);
    }

    public static class DispatcherExtensions
    {
        public static Task DispatchAsync(this IDispatcher dispatcher, Func<Task> func) => UiLoop.InvokeAsync(func);
        public static Task DispatchAsync(this IDispatcher dispatcher, Action action) => UiLoop.InvokeAsync(() => { action(); return Task.CompletedTask; });
    }

    public sealed class Dispatcher : IDispatcher
    {
        public static IDispatcher Main { get; } = new Dispatcher();
        public static IDispatcher GetForCurrentThread() => Main;
        public bool IsDispatchRequired => !UiLoop.IsLoopThread;
        public bool Dispatch(Action action) { UiLoop.Post(action); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) { UiLoop.PostDelayed(delay, action); return true; }
    }

    /// <summary>
    /// The app's one UI loop. The thread that calls <see cref="Run"/> becomes the main thread;
    /// async continuations on it come back to the loop through its SynchronizationContext.
    /// </summary>
    public static class UiLoop
    {
        static readonly BlockingCollection<Action> queue = new();
        static readonly LoopContext context = new();
        static Thread loopThread;
        static int pendingAsyncVoid, pendingTimers;

        public static bool IsLoopThread => loopThread == null || Thread.CurrentThread == loopThread;

        /// <summary>A host runs the loop (else UI work runs inline, as in tests without a host).</summary>
        public static bool IsAttached => loopThread != null;

        /// <summary>Work queued, async handlers still running, or timers due: the UI is not settled.</summary>
        public static bool IsBusy => queue.Count > 0 || Volatile.Read(ref pendingAsyncVoid) > 0 || Volatile.Read(ref pendingTimers) > 0;

        /// <summary>Exceptions thrown by UI work (the host prints them).</summary>
        public static event Action<Exception> UnhandledException;

        public static void Post(Action action) => queue.Add(action);

        public static void PostDelayed(TimeSpan delay, Action action)
        {
            Interlocked.Increment(ref pendingTimers);
            Task.Delay(delay).ContinueWith(_ => Post(() => { Interlocked.Decrement(ref pendingTimers); action(); }));
        }

        public static Task InvokeAsync(Func<Task> func)
        {
            if (IsLoopThread) return func();
            var tcs = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try { await func(); tcs.SetResult(); }
                catch (Exception e) { tcs.SetException(e); }
            });
            return tcs.Task;
        }

        public static Task<T> InvokeAsync<T>(Func<Task<T>> func)
        {
            if (IsLoopThread) return func();
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try { tcs.SetResult(await func()); }
                catch (Exception e) { tcs.SetException(e); }
            });
            return tcs.Task;
        }

        /// <summary>Makes the calling thread the main thread (and installs the loop's context on it).</summary>
        public static void Attach()
        {
            loopThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>The host gives the main thread up: work runs where it is called again, as before Attach.</summary>
        public static void Detach() => loopThread = null;

        /// <summary>Runs queued work on the main thread until <paramref name="stop"/> says so, waiting at most <paramref name="timeout"/> for each item.</summary>
        public static void RunUntil(Func<bool> stop, TimeSpan timeout)
        {
            loopThread = Thread.CurrentThread;
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                var end = DateTime.UtcNow + timeout;
                while (!stop() && DateTime.UtcNow < end)
                {
                    if (queue.TryTake(out var action, 20)) Execute(action);
                }
            }
            finally
            {
                // the caller's own awaits (a test's) go on in its context, not in a loop nobody runs
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>Runs queued work until nothing is queued or running, or until the timeout.</summary>
        public static bool RunUntilIdle(TimeSpan timeout)
        {
            int quiet = 0;
            RunUntil(() => (quiet = IsBusy ? 0 : quiet + 1) > 3, timeout);
            return !IsBusy;
        }

        static void Execute(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            if (UnhandledException != null) UnhandledException(e);
            else Console.Error.WriteLine(e);
        }

        sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsLoopThread) d(state); else InvokeAsync(() => { d(state); return Task.CompletedTask; }).Wait();
            }
            public override void OperationStarted() => Interlocked.Increment(ref pendingAsyncVoid);
            public override void OperationCompleted() => Interlocked.Decrement(ref pendingAsyncVoid);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    using Microsoft.Maui.Dispatching;

    public static class MainThread
    {
        public static bool IsMainThread => UiLoop.IsLoopThread;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread) action(); else UiLoop.Post(action);
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> func) => UiLoop.InvokeAsync(func);
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> func) => UiLoop.InvokeAsync(func);
        public static Task InvokeOnMainThreadAsync(Action action) => UiLoop.InvokeAsync(() => { action(); return Task.CompletedTask; });
    }
}
