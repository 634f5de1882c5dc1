/*
 * Runs delegates through a dispatcher: waiting, queued, or as awaitable tasks, some at a given
 * DispatcherPriority. It also reports whether the current thread has access. IDispatcherHelper
 * adds a ShuttingDown event to this basic set.
 */
using BelveRio.Infrastructure;
using System;
using System.Threading.Tasks;

namespace BelveRio.Infrastructure
{
    public interface IDispatcherHelper : IDispatcherHelperBasic
    {
        event EventHandler ShuttingDown;
    }

    public interface IDispatcherHelperBasic
    {
        bool HasAccess { get; }

        Task RunAsync(Action action);

        void Run(Action action);

        void BeginInvoke(Action action);

        /// <summary>
        /// The Func overloads hand no result back, and BeginInvokeAsync&lt;T&gt; returns a plain
        /// Task rather than Task&lt;T&gt;.
        /// </summary>
        void BeginInvoke<T>(Func<T> func);

        void BeginInvoke(Action action, DispatcherPriority pmDispatcherPriority, params object[] args);

        void DoEvents();

        void DoEvents(int millisecondsIn);

        Task BeginInvokeAsync(Action action);

        Task BeginInvokeAsync<T>(Func<T> func);

        Task BeginInvokeAsync(Action action, DispatcherPriority pmDispatcherPriority, params object[] args);

        bool CheckAccess();
    }
}
