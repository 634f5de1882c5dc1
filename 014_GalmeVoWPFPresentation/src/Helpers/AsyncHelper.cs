/*
 * Blocks the caller until an async delegate finishes, running the delegate on the thread pool so
 * its continuations do not need the waiting thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalmeVo.WPF.Presentation.Helpers
{
    public static class AsyncHelper
    {
        private static readonly TaskFactory _taskFactory = new TaskFactory(CancellationToken.None,
            TaskCreationOptions.None,
            TaskContinuationOptions.None,
            TaskScheduler.Default);

        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            // Unwrap exposes the inner task, and GetResult rethrows its exception directly instead
            // of wrapping it in an AggregateException.
            return _taskFactory
                .StartNew(func)
                .Unwrap()
                .GetAwaiter()
                .GetResult();
        }

        public static void RunSync( Func<Task> func)
        {
            _taskFactory
                .StartNew(func)
                .Unwrap()
                .GetAwaiter()
                .GetResult();
        }
    }
}
