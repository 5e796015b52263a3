/*
 * Lets code that continues a background Task resume on Unity's main thread. OnMainThread makes
 * sure a hidden MainThreadRunner exists. When the source task ends, it queues a delegate that
 * copies the fault, cancellation or result onto a fresh TaskCompletionSource. The runner's Update
 * drains that queue each frame, so the returned task completes there.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public static class TaskExtensions
    {
        /// <summary>
        /// A task with the same outcome that completes on Unity's main thread, in the frame after
        /// the original task ends.
        /// </summary>
        public static Task<T> OnMainThread<T>(this Task<T> task)
        {
            // Done here and not in the continuation, because a GameObject can only be created on
            // the main thread. So OnMainThread itself must be called from the main thread.
            MainThreadRunner.EnsureExists();
            TaskCompletionSource<T> completion = new TaskCompletionSource<T>();
            // The continuation runs on whatever thread the task ends on, and it only enqueues from
            // there.
            task.ContinueWith(t => MainThreadRunner.Enqueue(delegate
            {
                if (t.IsFaulted)
                {
                    // The inner exceptions are passed, so awaiters see the original exceptions
                    // instead of an AggregateException nested in another.
                    completion.SetException(t.Exception.InnerExceptions);
                }
                else if (t.IsCanceled)
                {
                    completion.SetCanceled();
                }
                else
                {
                    completion.SetResult(t.Result);
                }
            }));
            return completion.Task;
        }

        /// <summary>
        /// Runs the queued actions from its Update, on the main thread.
        /// </summary>
        private class MainThreadRunner : MonoBehaviour
        {
            private static MainThreadRunner _instance;
            private static ConcurrentQueue<Action> _actions = new ConcurrentQueue<Action>();

            public static void EnsureExists()
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("MainThreadRunner");
                    // Survives scene loads, so completions queued across a load still run.
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MainThreadRunner>();
                }
            }

            public static void Enqueue(Action action)
            {
                _actions.Enqueue(action);
            }

            private void Update()
            {
                Action action;
                // The loop also picks up actions enqueued while it runs, so they complete in this
                // same frame.
                while (_actions.TryDequeue(out action))
                {
                    action();
                }
            }
        }
    }
}
