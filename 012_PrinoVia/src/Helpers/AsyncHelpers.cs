using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PrinoVia.Helpers
{
    /// <summary>
    /// Runs an async method to its end from synchronous code. The continuations run on the calling
    /// thread, in a message loop of their own, so the caller's thread is not blocked by a wait on
    /// its own context.
    /// </summary>
    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs the task and waits for it.
        /// </summary>
        public static void RunSync(Func<Task> task)
        {
            RunSync(async () =>
            {
                await task();
                return true;
            });
        }

        /// <summary>
        /// Runs the task and returns its result; an exception of the task is thrown here.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> task)
        {
            var oldContext = SynchronizationContext.Current;
            var synch = new ExclusiveSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(synch);
            T result = default(T);
            try
            {
                synch.Post(async _ =>
                {
                    try
                    {
                        result = await task();
                    }
                    catch (Exception e)
                    {
                        synch.InnerException = e;
                    }
                    finally
                    {
                        synch.EndMessageLoop();
                    }
                }, null);
                synch.BeginMessageLoop();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(oldContext);
            }
            if (synch.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(synch.InnerException).Throw();
            }
            return result;
        }

        private class ExclusiveSynchronizationContext : SynchronizationContext
        {
            private bool done;
            private readonly AutoResetEvent workItemsWaiting = new AutoResetEvent(false);
            private readonly Queue<Tuple<SendOrPostCallback, object>> items = new Queue<Tuple<SendOrPostCallback, object>>();

            public Exception InnerException { get; set; }

            public override void Send(SendOrPostCallback d, object state)
            {
                throw new NotSupportedException("Send is not supported on this context");
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (items)
                {
                    items.Enqueue(Tuple.Create(d, state));
                }
                workItemsWaiting.Set();
            }

            public void EndMessageLoop()
            {
                Post(_ => done = true, null);
            }

            public void BeginMessageLoop()
            {
                while (!done)
                {
                    Tuple<SendOrPostCallback, object> task = null;
                    lock (items)
                    {
                        if (items.Count > 0)
                        {
                            task = items.Dequeue();
                        }
                    }
                    if (task != null)
                    {
                        task.Item1(task.Item2);
                    }
                    else
                    {
                        workItemsWaiting.WaitOne();
                    }
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
