/*
 * Moves between pages identified by NavigationConstants.PageKeysEnum and tracks the current and
 * last page keys. It reports whether going back is possible, with a settable switch to disable it,
 * and offers a Navigated event. Parameters travel as a sequence of objects.
 */
using BelveRio.Helpers;
using System;
using System.Collections.Generic;

namespace BelveRio.Infrastructure
{
    public interface INavigationService
    {
        event EventHandler<NavigatedEventArgs> Navigated;

        NavigationConstants.PageKeysEnum CurrentPageKey { get; }

        NavigationConstants.PageKeysEnum LastPageKey { get; }

        bool CanGoBack { get; }

        bool DisableNavigateBack { get; set; }

        void NavigateBack(IEnumerable<object> parameters = null);

        void SetNavigation(IEnumerable<object> param);

        /// <summary>
        /// Navigates to the specified view.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="parameters">Parameters boxes</param>
        void NavigateToView(NavigationConstants.PageKeysEnum page, IEnumerable<object> parameters = null);
    }
}
