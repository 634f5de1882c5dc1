using BelveRio.Infrastructure;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DispatcherPriority = BelveRio.Infrastructure.DispatcherPriority;

namespace GalmeVo.WPF.Services
{
  /// <summary>
  /// A custom dispatcher helper: You can use this class to execute code callbacks on the main application thread
  /// </summary>
  public class DispatcherHelper : IDispatcherHelper, IDispatcherHelperBasic
  {
    /// <summary>
    /// The _dispatcher
    /// </summary>
    private readonly Dispatcher _dispatcher;

    /// <summary>
    /// Initializes a new instance of the <see cref="DispatcherHelper"/> class.
    /// </summary>
    public DispatcherHelper()
    {
      // Maps the app's own priority enum onto WPF's. Every enum value passed to the priority
      // overloads must have an entry here, or the lookup throws KeyNotFoundException.
      PriorityDictionary = new System.Collections.Generic.Dictionary<DispatcherPriority, System.Windows.Threading.DispatcherPriority>
      {
        {DispatcherPriority.Invalid, System.Windows.Threading.DispatcherPriority.Invalid},
        {DispatcherPriority.Inactive, System.Windows.Threading.DispatcherPriority.Inactive},
        {DispatcherPriority.SystemIdle, System.Windows.Threading.DispatcherPriority.SystemIdle},
        {DispatcherPriority.ApplicationIdle, System.Windows.Threading.DispatcherPriority.ApplicationIdle},
        {DispatcherPriority.ContextIdle, System.Windows.Threading.DispatcherPriority.ContextIdle},
        {DispatcherPriority.Background, System.Windows.Threading.DispatcherPriority.Background},
        {DispatcherPriority.Input, System.Windows.Threading.DispatcherPriority.Input},
        {DispatcherPriority.Loaded, System.Windows.Threading.DispatcherPriority.Loaded},
        {DispatcherPriority.Render, System.Windows.Threading.DispatcherPriority.Render},
        {DispatcherPriority.DataBind, System.Windows.Threading.DispatcherPriority.DataBind},
        {DispatcherPriority.Normal, System.Windows.Threading.DispatcherPriority.Normal},
        {DispatcherPriority.Send, System.Windows.Threading.DispatcherPriority.Send}
      };
      // Captures the application dispatcher once, so the helper must be built after
      // Application.Current exists; all calls then target that thread, not the caller's.
      _dispatcher = Application.Current.Dispatcher;
    }

    private readonly System.Collections.Generic.Dictionary<DispatcherPriority, System.Windows.Threading.DispatcherPriority
    > PriorityDictionary;

    /// <summary>
    /// Check if dispatcher has context
    /// </summary>
    public bool HasAccess => _dispatcher.CheckAccess();

    /// <summary>
    /// Execute an action asynchronous context
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    public async Task RunAsync(Action action)
    {
      // InvokeAsync queues the action at Normal priority and the task completes after it runs;
      // exceptions from the action surface when awaited.
      await _dispatcher.InvokeAsync(action);
    }

    /// <summary>
    /// Execute an action in sync context
    /// </summary>
    /// <param name="action"></param>
    public void Run(Action action)
    {
      // Blocks the caller until the action has run; when called on the UI thread the action runs
      // inline.
      _dispatcher.Invoke(action);
    }

    /// <summary>
    /// Run asynchronously on the dispatcher thread
    /// </summary>
    /// <param name="action"></param>
    public void BeginInvoke(Action action)
    {
      _dispatcher.BeginInvoke(action);
    }

    /// <summary>
    /// The function's result is discarded; only the queued execution matters.
    /// </summary>
    public void BeginInvoke<T>(Func<T> func)
    {
      _dispatcher.BeginInvoke(func);
    }

    /// <summary>
    /// Run in UI Thread
    /// </summary>
    /// <param name="action"></param>
    /// <param name="pmDispatcherPriority"></param>
    /// <param name="args"></param>
    public void BeginInvoke(Action action, DispatcherPriority pmDispatcherPriority, params object[] args)
    {
      // Args are passed after the priority, so the Action overload of BeginInvoke receives them as
      // extra arguments.
      _dispatcher.BeginInvoke(action, PriorityDictionary[pmDispatcherPriority], args);
    }


    /// <summary>
    /// Run asynchronously on the dispatcher thread and wait for completion
    /// </summary>
    /// <param name="action"></param>
    public async Task BeginInvokeAsync(Action action)
    {
      // Awaiting a DispatcherOperation waits for the queued action to finish, not just for it to
      // be queued.
      await _dispatcher.BeginInvoke(action);
    }

    /// <summary>
    /// Waits for the function to run but does not return its value.
    /// </summary>
    public async Task BeginInvokeAsync<T>(Func<T> func)
    {
      await _dispatcher.BeginInvoke(func);
    }

    /// <summary>
    /// Run in UI Thread
    /// </summary>
    /// <param name="action"></param>
    /// <param name="pmDispatcherPriority"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    public async Task BeginInvokeAsync(Action action, DispatcherPriority pmDispatcherPriority, params object[] args)
    {
      await _dispatcher.BeginInvoke(action, PriorityDictionary[pmDispatcherPriority], args);
    }

    /// <summary>
    /// Checks the access.
    /// </summary>
    /// <returns></returns>
    public bool CheckAccess()
    {
      return _dispatcher.CheckAccess();
    }

    /// <summary>
    /// Occurs when [shutting down].
    /// </summary>
    public event EventHandler ShuttingDown
    {
      add => _dispatcher.ShutdownStarted += value;
      remove => _dispatcher.ShutdownStarted -= value;
    }

    /// <summary>
    /// Process pending dispatcher events
    /// </summary>
    public void DoEvents()
    {
      DispatcherFrame frame = new DispatcherFrame();
      // Queues ExitFrame at Render priority, so work at Render or higher runs before the nested
      // frame ends; lower-priority items such as Background may stay pending. This uses the
      // calling thread's dispatcher, not the captured one.
      Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new DispatcherOperationCallback(ExitFrame), frame);
      // Pushes a nested message loop that returns once ExitFrame clears Continue.
      Dispatcher.PushFrame(frame);
    }

    /// <summary>
    /// Process pending dispatcher events with a delay
    /// </summary>
    /// <param name="delayMilliseconds">The delay in milliseconds</param>
    public void DoEvents(int delayMilliseconds)
    {
      DispatcherFrame frame = new DispatcherFrame();
      Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new DispatcherOperationCallback(ExitFrame), frame);
      Dispatcher.PushFrame(frame);
      // Zero or a negative delay behaves like the parameterless DoEvents.
      if (delayMilliseconds <= 0)
      {
        return;
      }

      // Sleep blocks the calling thread; on the UI thread nothing is processed during the wait,
      // and the second frame then drains what arrived meanwhile.
      Thread.Sleep(delayMilliseconds); //Optional – adds a delay for a UI response to finish (otherwise, DoEvents gets exited immediately).
      frame = new DispatcherFrame();
      Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new DispatcherOperationCallback(ExitFrame), frame);
      Dispatcher.PushFrame(frame);
    }

    /// <summary>
    /// Exit DoEvents
    /// </summary>
    /// <param name="f"></param>
    /// <returns></returns>
    public object ExitFrame(object f)
    {
      ((DispatcherFrame)f).Continue = false;
      // DispatcherOperationCallback requires a return value; it is unused.
      return null;
    }
  }
}
