/*
 * All state (_value and _wasDisposed) is changed only while _lock is held. Set turns the signal on
 * and wakes one waiter. Each successful WaitOne turns it off again unless the event was disposed,
 * which is what gives the auto-reset behaviour. After Dispose, _value stays true and Reset is
 * ignored, so every later WaitOne returns at once.
 */
using System;
using System.Threading;

namespace CalvoVia.Server
{
    /// <summary>
    ///     An auto-reset event built on Monitor that records whether it was disposed.
    ///     Disposing releases all waiters and leaves the event signaled.
    /// </summary>
    public sealed class ManagedAutoResetEvent
    {
        private readonly object _lock = new object();

        private bool _value;
        private bool _wasDisposed;

        public ManagedAutoResetEvent()
        {
        }

        public ManagedAutoResetEvent(bool initialState)
        {
            _value = initialState;
        }

        public bool WasDisposed
        {
            get { return _wasDisposed; }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _wasDisposed = true;
                _value = true;
                Monitor.PulseAll(_lock);
            }
        }

        public void Reset()
        {
            lock (_lock)
            {
                // After disposal, the event stays signaled, so no waiter can block again.
                if (_wasDisposed)
                    return;

                _value = false;
            }
        }

        public void Set()
        {
            lock (_lock)
            {
                _value = true;
                // Pulse wakes a single waiter. That waiter clears _value, so any others that wake
                // find it false and wait again.
                Monitor.Pulse(_lock);
            }
        }

        public void WaitOne()
        {
            lock (_lock)
            {
                // The loop re-checks _value because another waiter may have taken the signal
                // before this thread got the lock back.
                while (!_value)
                    Monitor.Wait(_lock);
                if (!_wasDisposed)
                    _value = false;
            }
        }

        public bool WaitOne(int millisecondsTimeout)
        {
            lock (_lock)
            {
                while (!_value)
                {
                    // Each Wait gets the full timeout again. If this thread is woken but loses the
                    // signal to another waiter, its total wait can exceed millisecondsTimeout.
                    if (!Monitor.Wait(_lock, millisecondsTimeout))
                        return false;
                }

                if (!_wasDisposed)
                    _value = false;
            }

            return true;
        }

        public bool WaitOne(TimeSpan timeout)
        {
            lock (_lock)
            {
                while (!_value)
                {
                    // Same rule as the millisecond overload: the timeout restarts on each pass
                    // through the loop.
                    if (!Monitor.Wait(_lock, timeout))
                        return false;
                }

                if (!_wasDisposed)
                    _value = false;
            }

            return true;
        }
    }
}
