/*
 * Turns a list of page print definitions into selectable entries with short captions and
 * preselects the first one. InitializeData hands the list to _SetSerialPrintDefinitions, which
 * builds one PrintDefinitionExtended per entry and logs and skips any entry that throws, then
 * publishes the collection. Definitions and SelectedDefinition are plain bindable properties that
 * this class does not fill.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BelveRio.Helpers;
using BelveRio.Models;
using BelveRio.MVVM;
using CalvoVia.SerialPdf;

namespace BelveRio.ViewModels;

public class SerialDefinitionsSelectViewModel : ViewModelBase
{
    private List<StarPresentationPagePrintDefs> _definitionsList;

    private StarPresentationPagePrintDef _selectedDefinition;

    private PrintDefinitionExtended _selectedSerialDefinition;

    private ObservableCollection<PrintDefinitionExtended> _printDefinitions;

    /// <summary>
    /// Initializes the data.
    /// </summary>
    /// <param name="list">The list.</param>
    public void InitializeData(List<StarPresentationPagePrintDefs> list)
    {
        _SetSerialPrintDefinitions(list);
    }

    /// <summary>
    /// Set the serial print definitions list
    /// </summary>
    private void _SetSerialPrintDefinitions(List<StarPresentationPagePrintDefs> list)
    {
        try
        {
            // The collection is replaced with an empty one first, so if the loop fails as a whole,
            // for example on a null list, the view shows an empty list instead of the previous
            // one.
            PrintDefinitions = new ObservableCollection<PrintDefinitionExtended>();
            List<PrintDefinitionExtended> definitions = new List<PrintDefinitionExtended>();

            foreach (StarPresentationPagePrintDefs cDef in list)
            {
                try
                {
                    var shortCaption = _GetShortCaptionFromPdfCaption(cDef.Caption);
                    definitions.Add(new PrintDefinitionExtended(shortCaption, cDef.Caption, cDef.PrintDefs, cDef.IterationSubsetFirst));
                }
                catch (Exception ex1)
                {
                    GeneralControlsHelper.WriteToDebug(ex1, 40, nameof(_SetSerialPrintDefinitions));
                }
            }

            // The finished list is published in a single assignment rather than item by item.
            PrintDefinitions = new ObservableCollection<PrintDefinitionExtended>(definitions);

            // With no entries, the previous SelectedSerialDefinition stays as it was.
            if (PrintDefinitions.Count > 0)
            {
                SelectedSerialDefinition = PrintDefinitions[0];
            }
        }
        catch (Exception ex)
        {
            GeneralControlsHelper.WriteToDebug(ex, 50, nameof(_SetSerialPrintDefinitions));
        }
    }

    /// <summary>
    /// Example: "PdfPrintDef.Invoice.2" loses the prefix to give "Invoice.2", then is cut at the
    /// first dot to "Invoice". A caption without a prefix is only cut, so "Report.A" becomes
    /// "Report".
    /// </summary>
    private static string _GetShortCaptionFromPdfCaption(string longCaptionIn)
    {
        var rtCaption = longCaptionIn;

        try
        {
            // PdfPrintDef. is not a substring of PdfPrintDefNew., so the second branch is
            // reachable; Replace removes every occurrence of the matched prefix.
            if (rtCaption.IndexOf(DefPrefix.PdfPrintDef, StringComparison.Ordinal) >= 0)
            {
                rtCaption = longCaptionIn.Replace(DefPrefix.PdfPrintDef, "");
            }
            else if (rtCaption.IndexOf(DefPrefix.PdfPrintDefNew, StringComparison.Ordinal) >= 0)
            {
                rtCaption = longCaptionIn.Replace(DefPrefix.PdfPrintDefNew, "");
            }

            var rtIdx = rtCaption.IndexOf(".", StringComparison.Ordinal);
            // Index 0 is excluded, so a caption that starts with a dot keeps its full text; a
            // caption with no dot is also kept whole.
            if (rtIdx > 0)
            {
                rtCaption = rtCaption.Substring(0, rtIdx);
            }
        }
        catch (Exception ex)
        {
            // A null caption throws on IndexOf and lands here, so null is returned.
            GeneralControlsHelper.WriteToDebug(ex, 76, nameof(_GetShortCaptionFromPdfCaption));
        }
        return rtCaption;
    }

    public StarPresentationPagePrintDef SelectedDefinition
    {
        get => _selectedDefinition;
        set => Set(ref _selectedDefinition, value);
    }

    /// <summary>
    /// Gets the definitions.
    /// </summary>
    /// <value>The definitions.</value>
    public List<StarPresentationPagePrintDefs> Definitions
    {
        get => _definitionsList;
        set => Set(ref _definitionsList, value);
    }

    public PrintDefinitionExtended SelectedSerialDefinition
    {
        get => _selectedSerialDefinition;
        set => Set(ref _selectedSerialDefinition, value);
    }

    public ObservableCollection<PrintDefinitionExtended> PrintDefinitions
    {
        get => _printDefinitions;
        set => Set(ref _printDefinitions, value);
    }
}
