/*
 * Runs asynchronous delegates synchronously by starting them on the thread pool through a shared
 * TaskFactory and blocking the caller until the unwrapped task ends; GetResult rethrows the
 * original exception rather than an AggregateException.
 */
namespace PrinoVia.Helpers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public static class AsyncHelpers
    {
        private static readonly TaskFactory _myTaskFactory = new
          TaskFactory(CancellationToken.None, TaskCreationOptions.None,
          TaskContinuationOptions.None, TaskScheduler.Default);

        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            return _myTaskFactory.StartNew<Task<TResult>>(func).Unwrap<TResult>().GetAwaiter().GetResult();
        }
        public static void RunSync(Func<Task> func)
        {
            _myTaskFactory.StartNew<Task>(func).Unwrap().GetAwaiter().GetResult();
        }
    }
}
