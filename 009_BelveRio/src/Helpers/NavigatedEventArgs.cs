/*
 * Holds navigation data: NavigatedEventArgs carries the source and target page keys with optional
 * parameters and a backwards flag, NavigationHistoryItem pairs a page key with one parameter, and
 * NavigationTemporaryHelper keeps boolean flags shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveRio.Helpers
{
    public class NavigatedEventArgs
    {
        /// <summary>
        /// With this constructor Parameters stays null, and neither constructor sets
        /// IsNavigatingBackwards, so it starts false.
        /// </summary>
        public NavigatedEventArgs(NavigationConstants.PageKeysEnum from, NavigationConstants.PageKeysEnum to)
        {
            From = from;
            To = to;
        }
        public NavigatedEventArgs(NavigationConstants.PageKeysEnum from, NavigationConstants.PageKeysEnum to, IEnumerable<object> parameters)
        {
            From = from;
            To = to;
            Parameters = parameters;
        }

        public NavigationConstants.PageKeysEnum From { get; set; }
        public NavigationConstants.PageKeysEnum To { get; set; }
        public IEnumerable<object> Parameters { get; set; }
        public Boolean IsNavigatingBackwards { get; set; }
    }

    public class NavigationHistoryItem
    {
        public NavigationHistoryItem(NavigationConstants.PageKeysEnum pageKey, object? parameter)
        {
            PageKey = pageKey;
            Parameter = parameter;
        }

        /// <summary>
        /// Private setters fix a history entry once it is constructed.
        /// </summary>
        public NavigationConstants.PageKeysEnum PageKey { get; private set; }
        public object? Parameter { get; private set; }
    }

    public static class NavigationTemporaryHelper
    {
        /// <summary>
        /// These properties are static, so each value is shared by every caller until someone sets
        /// it again.
        /// </summary>
        public static Boolean ForceLogoutDueToDefaultProject { get; set; }
        public static Boolean WasAdhocLaunchedFromRuntime { get; set; }
        public static Boolean WasAnalyseDocumentLaunchedFromRuntime { get; set; }
        public static Boolean WasUltimateDesignerLaunchedFromAdhoc { get; set; }
        public static Boolean WasAdhocLaunchedFromDashboardDesigner { get; set; }
    }
}
