using System;
using System.Diagnostics;
using PrinoVia.Helpers;

namespace BelveRio.Helpers
{
    /// <summary>
    /// Process-wide state shared by the controls (whether the open document came from the runtime,
    /// the parameters handed from ad hoc to the presentation) and the logging calls the controls use
    /// in their catch blocks.
    /// </summary>
    public static class GeneralControlsHelper
    {
        /// <summary>
        /// True while the ad hoc view shows a document that was opened from the runtime
        /// (presentation); saving is then restricted. Stays set until some code resets it.
        /// </summary>
        public static bool DocumentViewedFromRuntime { get; set; }

        /// <summary>
        /// Navigation parameters handed from the ad hoc view to the presentation; the presentation
        /// reads them once and sets them back to null.
        /// </summary>
        public static NavigatedEventArgs ParametersFromAdhocToPres { get; set; }

        /// <summary>
        /// A nullable flag (e.g. CheckBox.IsChecked) as bool; null counts as false.
        /// </summary>
        public static bool ConvertToBool(this bool? value)
        {
            return value ?? false;
        }

        /// <summary>
        /// Writes a trace line to the debug output and the debug log.
        /// </summary>
        public static void WriteToDebug(string text)
        {
            Debug.WriteLine(text);
            text?.LogDebug();
        }

        /// <summary>
        /// Reports an exception (or another object) with the place it came from. An exception goes
        /// into the error log, so that the error display of the status bar shows it; other objects
        /// are written to the info log.
        /// </summary>
        public static void WriteToDebug(this object obj, int line = 0, string method = null)
        {
            var text = FormatEntry(obj, line, method);
            Debug.WriteLine(text);
            if (obj is Exception ex)
            {
                ex.Log();
                text.LogDebug();
            }
            else
            {
                text.Log();
            }
        }

        /// <summary>
        /// Writes an exception to the log file only: it does not go into the error list and raises
        /// no error event, so nothing is shown to the user.
        /// </summary>
        public static void WriteToDebugWithoutThrow(this Exception ex, int line = 0, string method = null)
        {
            var text = FormatEntry(ex, line, method);
            Debug.WriteLine(text);
            text.LogWarning();
        }

        private static string FormatEntry(object obj, int line, string method)
        {
            var place = string.IsNullOrEmpty(method) ? string.Empty : $"{method} ({line}): ";
            return place + (obj?.ToString() ?? "null");
        }
    }
}
