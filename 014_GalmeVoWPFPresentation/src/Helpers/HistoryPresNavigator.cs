using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalmeVo.WPF.Localization;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;

namespace GalmeVo.WPF.Presentation.Helpers;

/// <summary>
/// Keeps the navigation history of the presentation pages.
/// </summary>
public static class HistoryPresNavigator
{
    /// <summary>
    /// Points into HistoryElements; 0 when the list is empty.
    /// </summary>
    public static int CurrentHistElementIndex { get; private set; }

    /// <summary>
    /// Dialog service used to inform the user when an end of the history is reached.
    /// </summary>
    public static IDialogService? DialogService { get; set; }

    /// <summary>
    /// Holds a copy of the history while an ad hoc page is visited, so it can be restored on
    /// return.
    /// </summary>
    public static List<HistoryElement>? BackupForNavToAdhocAndBack { get; set; }

    /// <summary>
    /// Never returns null: a null list is replaced by an empty one on first read.
    /// </summary>
    public static List<HistoryElement>? HistoryElements
    {
        get
        {
            if (historyElements == null)
            {
                historyElements = new List<HistoryElement>();
            }
            return historyElements;
        }
        set => historyElements = value;
    }


    static List<HistoryElement> historyElements;

    /// <summary>
    /// Adds a page to the history after the current element.
    /// </summary>
    /// <param name="pageName">The name of the page.</param>
    /// <returns>An error text, or an empty string.</returns>
    public static string AddToHistory(string pageName)
    {
        // An empty history inserts the first page at position 0.
        int index = 0;

        try
        {
            if (string.IsNullOrWhiteSpace(pageName))
            {
                return "pageNameForHistoryNotProvided".GetLocalized();
            }

            if (HistoryElements.Count > 0)
            {

                // Names are compared case-insensitively, so "Sales" and "SALES" count as the same
                // page.
                if (HistoryElements[CurrentHistElementIndex].PageName.ToUpperInvariant().Equals(pageName.ToUpperInvariant()))
                {
                    // Do not add the same page to history several times in row!
                    return "";
                }

                // Moving onto an identical next page keeps the forward history instead of
                // inserting a duplicate.
                if (((HistoryElements.Count > CurrentHistElementIndex + 1)
                    && (HistoryElements[CurrentHistElementIndex + 1].PageName.ToUpperInvariant().Equals(pageName.ToUpperInvariant()))))
                {
                    // Page will re-added only if it is not already the next page of the current page.

                    ++CurrentHistElementIndex;
                    return "";
                }

                // Inserting after the current page keeps later pages, so forward entries remain
                // after a new visit.
                index = CurrentHistElementIndex + 1;
            }
            var historyElement = new HistoryElement
            {
                PageName = pageName
            };

            HistoryElements.Insert(index, historyElement);
            // The new page becomes current.
            CurrentHistElementIndex = index;
        }
        catch (Exception e)
        {
            e.WriteToDebug(61, "AddToHistory");
        }

        return string.Empty;
    }

    public static async Task<HistoryElement> Backward()
    {
        HistoryElement previousPage = null;

        try
        {
            // Index 0 is the first page; stepping below it shows a dialog and returns null without
            // moving.
            var newHistoryIndex = HistoryPresNavigator.CurrentHistElementIndex - 1;
            if (newHistoryIndex < 0)
            {
                // Throws into the catch if DialogService was never set, still returning null.
                await DialogService.ShowInfoDialogAsync("FirstPageReached".GetLocalized(), "OK", "LANRAVAN.starlight+", 500.0, 300.0, false);
                return null;
            }
            previousPage = HistoryElements[newHistoryIndex];
            CurrentHistElementIndex = newHistoryIndex;
        }
        catch (Exception exception)
        {
            exception.WriteToDebug(84, "Backward");
        }
        return previousPage;
    }

    public static async Task<HistoryElement> Forward()
    {
        HistoryElement nextPage = null;

        try
        {
            var newHistoryIndex = HistoryPresNavigator.CurrentHistElementIndex + 1;
            // Stepping past the last element shows a dialog and returns null; the index stays
            // unchanged.
            if (HistoryPresNavigator.HistoryElements.Count - 1 < newHistoryIndex)
            {
                await DialogService.ShowInfoDialogAsync("LastPageReached".GetLocalized(), "OK", "LANRAVAN.starlight+", 500.0, 300.0, false);
                return null;
            }
            // The index moves only after the element was read successfully.
            nextPage = HistoryElements[newHistoryIndex];
            CurrentHistElementIndex = newHistoryIndex;
        }
        catch (Exception exception)
        {
            exception.WriteToDebug(108, "Forward");
        }
        return nextPage;
    }

}
