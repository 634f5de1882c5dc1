using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using VelnoNia;

namespace BelveRio.ViewModels;

/// <summary>
/// Shows a read-only list of log entries and hands clearing to the caller through ClearLogCallback.
/// </summary>
public class LogViewerViewModel : ViewModelBase, IDialog, IClosableControl
{
    /// <summary>
    /// Event handler which raised when LogLink should be closed
    /// </summary>
    public EventHandler ClearLogEventHandler;

    private string _title;

    /// <summary>
    /// Initializes LogViewerViewModel
    /// </summary>
    public LogViewerViewModel()
    {
        LogViewerItems = new ObservableCollection<object>();
    }

    /// <summary>
    /// Connector to the server
    /// </summary>
    public IWcfConnector WcfConnector { get; set; }

    /// <summary>
    /// Event handler for inform the main gui that the LogLink should be close
    /// </summary>
    public event EventHandler<DialogResult> InvokeCloseControl;

    /// <summary>
    /// Hands over a callback method to be done when press clear log
    /// </summary>
    /// <value>The clear log callback.</value>
    public Action ClearLogCallback { get; set; }

    /// <summary>
    /// Gets the log viewer items.
    /// </summary>
    /// <value>The log viewer items.</value>
    public ObservableCollection<object> LogViewerItems { get; private set; }

    /// <summary>
    /// Gets the title which will be shown at header of LogLink
    /// </summary>
    /// <value>The title.</value>
    public string Title
    {
        get => _title;
        set => Set(ref _title, value);
    }

    /// <summary>
    /// Closes the log viewer
    /// </summary>
    public void Close()
    {
        // Closing always reports Cancel; this view has no confirming result.
        InvokeCloseControl?.Invoke(this, DialogResult.Cancel);
    }

    /// <summary>
    /// Initializes the specified title, adds display items to an observable collection and makes LogLink visible.
    /// </summary>
    /// <param name="pmHeader">Title of the LogView</param>
    /// <param name="pmClearLog">Callback for clearing Log</param>
    /// <param name="items">List of items to show</param>
    /// <param name="wcfConnector">Connector to the server</param>
    public void Init(string pmHeader, Action pmClearLog, IEnumerable<object> items, IWcfConnector wcfConnector)
    {
        WcfConnector = wcfConnector;
        Title = pmHeader;
        ClearLogCallback = pmClearLog;

        // A null item sequence leaves the list unchanged; ToList enumerates the source once so Any
        // and the loop read the same snapshot.
        var rtListOfItems = items == null ? null : items.ToList();
        if (rtListOfItems is not null && rtListOfItems.Any())
        {
            // Items are appended, never replaced, so a second Init call adds to whatever is
            // already shown.
            foreach (object rtItem in rtListOfItems)
            {
                LogViewerItems.Add(rtItem);
            }
        }
    }
}
