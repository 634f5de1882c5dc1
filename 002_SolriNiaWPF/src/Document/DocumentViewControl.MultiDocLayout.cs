/*
 * Builds a multi-document view from a list of results when the master result defines a
 * multi-document style greater than zero. Entry 0 of the list supplies the layout definition,
 * which is cloned onto every later entry. The style then decides which later entries are placed
 * into a new grid, and where, through CreateHorizontalDoc. The first placed control is then
 * highlighted and selected, and the grid gets its rows and columns and becomes the content of
 * CtlResult. The method returns an empty string on success or when no style applies; otherwise it
 * returns a cancellation or exception message.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Result;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;

namespace SolriNia.WPF.Document
{
    /// <summary>
    /// Interaktionslogik für DocumentViewControl.xaml
    /// </summary>
    public partial class DocumentViewControl : IDocumentViewControl
    {
        /// <summary>
        /// Initialize layout for Multi Graphics.
        /// </summary>
        /// <returns>empty string or error message</returns>
        private async Task<string> InitMultiDocAsync(CalvoVia.Themes.ELanravanThemeItemType pmType, List<CalvoVia.AllPower.AllPowerResult> pmAllPowerResultList, CancellationToken token)
        {
            // Stays empty on success and when no style matches; only the catch blocks replace it
            // with a message, apart from whatever CreateHorizontalDoc returns.
            string result = "";
            Logger.LogDebug("START DocumentViewControl InitMultiDocAsync");
            // Set before the try block, so the flag is true even when the master has no
            // multi-document style or the setup fails.
            this.IsAdhoc = true;
            try
            {
                // With a null MultiDocDef, the lifted comparison with 0 is false, so nothing is
                // built and an empty string is returned.
                if (MasterAllPowerResult != null && MasterAllPowerResult.MultiDocDef?.MultiDocStyle > 0)
                {
                    CalvoVia.Controls.MultiDoc.PresMultiDocDef.EMultiDocStyle docStyle = ((CalvoVia.Controls.MultiDoc.PresMultiDocDef.EMultiDocStyle)(MasterAllPowerResult.MultiDocDef.MultiDocStyle));
                    Logger.LogDebug($"DocumentViewControl InitMultiDocAsync Multigraph DocStyle={docStyle} NrAllPower={pmAllPowerResultList.Count}");
                    // Starts at 1 because entry 0 is the source. A null MultiDocDef on entry 0
                    // throws NullReferenceException, which the general catch turns into a returned
                    // message.
                    for (int i = 1; i < pmAllPowerResultList.Count; i++)
                    {
                        // This loop is the only place the method checks the token; the layout
                        // calls below do not receive it.
                        token.ThrowIfCancellationRequested();
                        pmAllPowerResultList[i].MultiDocDef = pmAllPowerResultList[0].MultiDocDef.Clone();
                    }
                    // Needs at least two entries; a one-entry list throws
                    // ArgumentOutOfRangeException here.
                    pmAllPowerResultList[1].MultiDocDef.IsActive = true;
                    // A new grid is made on every call, so cells from an earlier layout are not
                    // carried over.
                    rtGridMultiView = new Grid();
                    rtGridMultiView.Children.Clear();
                    // Entry 0 is never placed. Double and Triple read indices 1 and 2, Combined 1
                    // to 3, Five 1 to 4, Nine 1 to 5, and Eleven 1 to 6. A shorter list throws,
                    // the earlier docs stay in a grid that is never shown, and the exception
                    // message is returned.
                    switch (docStyle)
                    {
                        // The four numbers in each call fit the 5-row, 12-column grid built below.
                        // Here (0,0,2,12) and (3,0,2,12) cover the pair of rows above the spacer
                        // row 2 and the pair below it, each across all 12 columns.
                        case CalvoVia.Controls.MultiDoc.PresMultiDocDef.EMultiDocStyle.Double:
                            // Double Horiontal
                            result = await CreateHorizontalDoc(pmAllPowerResultList[1], pmType, 0, 0, 2, 12, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[2], pmType, 3, 0, 2, 12, result);
                            break;
                        // Two docs side by side, at column values 0 and 6, each with span values 5
                        // and 6, so each fills all five rows and half the columns.
                        case CalvoVia.Controls.MultiDoc.PresMultiDocDef.EMultiDocStyle.Triple:
                            // Triple
                            result = await CreateHorizontalDoc(pmAllPowerResultList[1], pmType, 0, 0, 5, 6, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[2], pmType, 0, 6, 5, 6, result);
                            break;
                        case CalvoVia.Controls.MultiDoc.PresMultiDocDef.EMultiDocStyle.Combined:
                            // Defaults used when an alignment value matches no branch: the third
                            // doc gets 0 and 6 in positions 0 and 2, and the pair gets 0 and 2 in
                            // positions 1 and 3.
                            int rowOffsetMainGraph = 0;
                            int colSpanMainGraph = 6;
                            int rowOffset2Graphs = 0;
                            int rowSpan2Graphs = 2; // Just take the half of the space in Y (Vertical)
                            // Positions 0 and 2 read only HorizontalAlignment, and positions 1 and
                            // 3 read only VerticalAlignment.
                            if (MasterAllPowerResult.MultiDocDef.LastOf3Or5Position == 0 || MasterAllPowerResult.MultiDocDef.LastOf3Or5Position == 2)
                            {
                                // Vertical align to the Multi Doc
                                if (MasterAllPowerResult.MultiDocDef.HorizontalAlignment == (int)CalvoVia.Controls.MultiDoc.PresMultiDocDef.EHorizontalAlignment.Left) // Links
                                {
                                    rowOffsetMainGraph = 0;
                                }
                                else if (MasterAllPowerResult.MultiDocDef.HorizontalAlignment == (int)CalvoVia.Controls.MultiDoc.PresMultiDocDef.EHorizontalAlignment.Middle) // Middle
                                {
                                    rowOffsetMainGraph = 3;
                                }
                                else if (MasterAllPowerResult.MultiDocDef.HorizontalAlignment == (int)CalvoVia.Controls.MultiDoc.PresMultiDocDef.EHorizontalAlignment.Right) // Rechts
                                {
                                    rowOffsetMainGraph = 6;
                                }
                                else if (MasterAllPowerResult.MultiDocDef.HorizontalAlignment == (int)CalvoVia.Controls.MultiDoc.PresMultiDocDef.EHorizontalAlignment.Stretched) // Max
                                {
                                    colSpanMainGraph = 12;
                                }
                            }
                            else
                            {
                                // Horizontal align to the Multi Doc
                                if (MasterAllPowerResult.MultiDocDef.VerticalAlignment == 0) // Oben
                                {
                                    rowOffset2Graphs = 0;
                                }
                                else if (MasterAllPowerResult.MultiDocDef.VerticalAlignment == 1) // Middle
                                {
                                    rowOffset2Graphs = 1;
                                    rowSpan2Graphs = 3;
                                }
                                else if (MasterAllPowerResult.MultiDocDef.VerticalAlignment == 2) // Unten
                                {
                                    rowOffset2Graphs = 3;
                                }
                                else if (MasterAllPowerResult.MultiDocDef.VerticalAlignment == 3) // Max
                                {
                                    rowSpan2Graphs = 5;
                                }
                            }
                            // Creates 3 Graphs
                            switch (MasterAllPowerResult.MultiDocDef.LastOf3Or5Position)
                            {
                                case 0: // LastOf3Or5 Position: 0
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[1], pmType, 0, 0, 2, 6, result);
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[2], pmType, 0, 6, 2, 6, result);
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[3], pmType, 3, rowOffsetMainGraph, 2, colSpanMainGraph, result);
                                    break;
                                case 1: // LastOf3Or5 Position: 1
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[1], pmType, 0, 6, 2, 6, result);
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[2], pmType, 3, 6, 2, 6, result);
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[3], pmType, rowOffset2Graphs, 0, rowSpan2Graphs, 6, result);
                                    break;
                                case 2: // LastOf3Or5 Position: 2
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[1], pmType, 3, 0, 2, 6, result);
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[2], pmType, 3, 6, 2, 6, result);
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[3], pmType, 0, rowOffsetMainGraph, 2, colSpanMainGraph, result);
                                    break;
                                case 3: // LastOf3Or5 Position: 3
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[1], pmType, 0, 0, 2, 6, result);
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[2], pmType, 3, 0, 2, 6, result);
                                    result = await CreateHorizontalDoc(pmAllPowerResultList[3], pmType, rowOffset2Graphs, 6, rowSpan2Graphs, 6, result);
                                    break;
                            }
                            break;
                        // Four docs in a 2-by-2 arrangement, using entries 1 to 4.
                        case CalvoVia.Controls.MultiDoc.PresMultiDocDef.EMultiDocStyle.Five:
                            // Five
                            result = await CreateHorizontalDoc(pmAllPowerResultList[1], pmType, 0, 0, 2, 6, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[2], pmType, 0, 6, 2, 6, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[3], pmType, 3, 0, 2, 6, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[4], pmType, 3, 6, 2, 6, result);
                            break;
                        // Three docs in the top half at column values 0, 4 and 8 with width 4,
                        // then two in the bottom half with width 6.
                        case CalvoVia.Controls.MultiDoc.PresMultiDocDef.EMultiDocStyle.Nine:
                            // Nine
                            result = await CreateHorizontalDoc(pmAllPowerResultList[1], pmType, 0, 0, 2, 4, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[2], pmType, 0, 4, 2, 4, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[3], pmType, 0, 8, 2, 4, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[4], pmType, 3, 0, 2, 6, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[5], pmType, 3, 6, 2, 6, result);
                            break;
                        // Six docs, three across each half, each with width 4.
                        case CalvoVia.Controls.MultiDoc.PresMultiDocDef.EMultiDocStyle.Eleven:
                            // Eleven
                            result = await CreateHorizontalDoc(pmAllPowerResultList[1], pmType, 0, 0, 2, 4, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[2], pmType, 0, 4, 2, 4, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[3], pmType, 0, 8, 2, 4, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[4], pmType, 3, 0, 2, 4, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[5], pmType, 3, 4, 2, 4, result);
                            result = await CreateHorizontalDoc(pmAllPowerResultList[6], pmType, 3, 8, 2, 4, result);
                            break;
                        // An unknown style leaves the grid empty, which leads to the error log
                        // below. The empty grid is still set as content.
                        default:
                            // Do nothing
                            break;
                    }
                    // Selektiere die Default-UI-Doc, wenn wir kein anderes Doc selektiert haben.
                    if (rtGridMultiView.Children.Count > 0 && rtGridMultiView.Children[0] is ResultViewControl resultViewControl)
                    {
                        resultViewControl.ResultViewBorder.BorderBrush = UiHelper.AccentBrush1;
                        resultViewControl.ResultViewBorder.BorderThickness = new Thickness(3);
                        if (resultViewControl.ContentViewControl is GraphicViewControl graphicViewControl)
                        {
                            // Stored before SetSelectedAllPowerResult runs, so the field and the
                            // selected result refer to the same control.
                            selectedResultViewControl = resultViewControl;
                            SetSelectedAllPowerResult(graphicViewControl.ActualAllPowerResult, graphicViewControl.InstanceID);
                            if (graphicViewControl.ActualAllPowerResult != null && graphicViewControl.ActualAllPowerResult.MultiDocDef != null)
                            {
                                // Marks this result active as well as entry 1, which was marked
                                // before the layout calls.
                                graphicViewControl.ActualAllPowerResult.MultiDocDef.IsActive = true;
                            }
                            // Runs after the selection is set, so the toolbox is built for the
                            // selected graphic.
                            graphicViewControl.GraphToolBoxInitAccordion();
                        }
                    }
                    else
                    {
                        // Only logged; the returned result is not changed by this case.
                        Logger.LogError("DocumentViewControl InitMultiDocAsync: no results in multi grid");
                    }

                    // https://stackoverflow.com/questions/15527718/grid-not-fill-out-the-cell-instead-messing-up-the-design-in-wpf
                    // it is better to define the rows/colnums before

                    int nrRows = 5;
                    // Rows and columns are added after the children are placed. WPF positions
                    // children by their attached row and column values, so this order still works.
                    int nrCols = 12;
                    if (nrCols > 0 && nrRows > 0)
                    {
                        RowDefinition[] rowDefs = new RowDefinition[nrRows];
                        ColumnDefinition[] colDefs = new ColumnDefinition[nrCols * 2]; // Spalte und Leerspalte
                        for (int i = 0; i < nrRows; i++)
                        {
                            rowDefs[i] = new RowDefinition();
                            rtGridMultiView.RowDefinitions.Add(rowDefs[i]);
                        }
                        // Row 2 is a fixed gap of 10 device-independent units between rows 0–1 and
                        // rows 3–4. The other rows keep their default star height and share the
                        // rest of the space equally.
                        rowDefs[2].Height = new GridLength(10);
                        for (int i = 0; i < (nrCols); i++)
                        {
                            colDefs[i] = new ColumnDefinition();
                            rtGridMultiView.ColumnDefinitions.Add(colDefs[i]);
                        }
                        // The grid becomes visible only here. Any exception thrown earlier leaves
                        // the previous content of CtlResult in place.
                        CtlResult.Content = rtGridMultiView;
                    }
                }
            }
            catch (OperationCanceledException) { result = "Operation cancelled"; }
            catch (Exception ex) { Logger.Log(ex); result = ex.Message; }
            Logger.LogDebug("END DocumentViewControl InitMultiDocAsync");
            return result;
        }
    }
}
