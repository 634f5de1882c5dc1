/*
 * Lays out and controls the results shown in a document view. CtlResult holds either one
 * ResultViewControl or a Grid of them placed on 5 rows (0 to 4) and 12 columns (0 to 11).
 * ReArrangeMultiDocument turns a multi-document style into a row, column and span for each child
 * and collapses the children the style does not need, then pushes the changed definition into
 * every child's result. The selection methods mark one tile as active through its border thickness
 * and IsActive flags and report it to the selection state. RefreshAllPowerControls forwards a key
 * code to the contained views. The remaining methods count tiles, find the selected document index
 * and hand save, modify and layout requests to ToolBar and the save flow.
 */
using System.Windows;
using System.Windows.Controls;
using SolriNia.WPF.Result;
using GalmeVo.WPF.Localization;
using SolriNia.WPF.Helpers;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Project;
using CalvoVia.Themes;
using SolriNia.WPF.Table;
using CalvoVia.Controls.MultiDoc;
using System;
using BelveRio.Infrastructure;
using VelnoNia;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Map;
using SolriNia.WPF.Tacho;
using VelnoNia.PresInterfaces;
using Syncfusion.Windows.Tools.Controls;
using BelveRio;
using System.Windows.Media;

namespace SolriNia.WPF.Document
{
    public partial class DocumentViewControl : UserControl, IDisposable, IDocumentViewControl
    {
        #region Own Public Methods

        /// <summary>
        /// Places each grid child for the chosen style. Half-height tiles start at row 0 or row 3
        /// with a span of 2, and full-height tiles span 5 rows. Children beyond the number the
        /// style needs get spans of 0, which ChangeSingleResultViewControl turns into Collapsed.
        /// When CtlResult holds no Grid the layout is skipped, but the definition is still pushed
        /// down at the end.
        /// </summary>
        public void ReArrangeMultiDocument(PresMultiDocDef pmMultiDocDefChanged)
        {
            // Multi-tile documents keep a Grid in CtlResult. A single document keeps the
            // ResultViewControl itself, which this check passes over.
            if (CtlResult.Content is Grid lcMultiResultViewControll)
            {
                // MultiDocStyle is stored as an int and cast to the enum. An unknown value falls
                // to default and leaves every child where it is.
                PresMultiDocDef.EMultiDocStyle lcEMultiDocStyle = (PresMultiDocDef.EMultiDocStyle)pmMultiDocDefChanged.MultiDocStyle;

                switch (lcEMultiDocStyle)
                {
                    case PresMultiDocDef.EMultiDocStyle.Single:
                        if (lcMultiResultViewControll.Children != null)
                        {
                            // Single: the first child fills all 5 rows and 12 columns and every
                            // other child is collapsed. With 3 children, child 0 gets (0,0,5,12)
                            // and children 1 and 2 get spans of 0.
                            if (lcMultiResultViewControll.Children.Count >= 1)
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[0] as ResultViewControl, 0, 0, 5, 12);
                            for (int i = 1; i < lcMultiResultViewControll.Children.Count; i++)
                            {
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[i] as ResultViewControl, 0, 0, 0, 0);
                            }
                        }
                        break;
                    case PresMultiDocDef.EMultiDocStyle.Twice:
                        if (lcMultiResultViewControll.Children != null)
                        {
                            // Twice stacks two full-width tiles: child 0 on rows 0-1 and child 1
                            // on rows 3-4. These two are placed only when at least two children
                            // exist, but the loop below hides children from index 2 either way.
                            if (lcMultiResultViewControll.Children.Count >= 2)
                            {
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[0] as ResultViewControl, 0, 0, 2, 12);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[1] as ResultViewControl, 3, 0, 2, 12);
                            }
                            for (int i = 2; i < lcMultiResultViewControll.Children.Count; i++)
                            {
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[i] as ResultViewControl, 0, 0, 0, 0);
                            }
                        }
                        break;
                    case PresMultiDocDef.EMultiDocStyle.Twinned:
                        if (lcMultiResultViewControll.Children != null)
                        {
                            if (lcMultiResultViewControll.Children.Count >= 2)
                            {
                                // Twinned puts two full-height tiles side by side, on columns 0-5
                                // and 6-11.
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[0] as ResultViewControl, 0, 0, 5, 6);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[1] as ResultViewControl, 0, 6, 5, 6);
                            }
                            for (int i = 2; i < lcMultiResultViewControll.Children.Count; i++)
                            {
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[i] as ResultViewControl, 0, 0, 0, 0);
                            }
                        }
                        break;
                    case PresMultiDocDef.EMultiDocStyle.PlusMinus:
                        // Defaults for the odd third tile: column 0, 6 columns wide, row 0, 2 rows
                        // high. The branches below adjust them from whichever alignment applies to
                        // where that tile sits.
                        int iColoum = 0; int iColSpan = 6; int iRow = 0; int iRowSpan = 2;
                        // Positions 0 and 2 put the third tile in a horizontal band, so only
                        // HorizontalAlignment matters. Left starts at column 0, Middle at 3 and
                        // Right at 6, each 6 wide. Stretched keeps column 0 and widens to 12.
                        // Example: Middle gives columns 3 to 8, centred against the pair.
                        if (pmMultiDocDefChanged.LastOf3Or5Position == 0 || pmMultiDocDefChanged.LastOf3Or5Position == 2)
                        {
                            if (pmMultiDocDefChanged.HorizontalAlignment == (int)PresMultiDocDef.EHorizontalAlignment.Left)
                            {
                                iColoum = 0;
                            }
                            else if (pmMultiDocDefChanged.HorizontalAlignment == (int)PresMultiDocDef.EHorizontalAlignment.Middle)
                            {
                                iColoum = 3;
                            }
                            else if (pmMultiDocDefChanged.HorizontalAlignment == (int)PresMultiDocDef.EHorizontalAlignment.Right)
                            {
                                iColoum = 6;
                            }
                            else if (pmMultiDocDefChanged.HorizontalAlignment == (int)PresMultiDocDef.EHorizontalAlignment.Stretched)
                            {
                                iColSpan = 12;
                            }
                        }
                        else
                        {
                            // Positions 1 and 3 put the third tile in a vertical strip, so only
                            // VerticalAlignment matters. Top gives rows 0-1, UpperThird rows 1-3
                            // and Middle rows 3-4. Bottom leaves iRow at 0 with a span of 5,
                            // covering rows 0 to 4.
                            if (pmMultiDocDefChanged.VerticalAlignment == (int)PresMultiDocDef.EVerticalAlignment.Top)
                            {
                                iRow = 0;
                            }
                            else if (pmMultiDocDefChanged.VerticalAlignment == (int)PresMultiDocDef.EVerticalAlignment.UpperThird)
                            {
                                iRow = 1;
                                iRowSpan = 3;
                            }
                            else if (pmMultiDocDefChanged.VerticalAlignment == (int)PresMultiDocDef.EVerticalAlignment.Middle)
                            {
                                iRow = 3;
                            }
                            else if (pmMultiDocDefChanged.VerticalAlignment == (int)PresMultiDocDef.EVerticalAlignment.Bottom)
                            {
                                iRowSpan = 5;
                            }
                        }

                        // Position 0: the pair shares the top band and the third tile sits at row
                        // 3 with the horizontal values. With Right it lands on row 3, columns 6 to
                        // 11. A LastOf3Or5Position outside 0 to 3 matches no branch, and the first
                        // three children keep their previous placement.
                        if (pmMultiDocDefChanged.LastOf3Or5Position == 0)
                        {
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[0] as ResultViewControl, 0, 0, 2, 6);
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[1] as ResultViewControl, 0, 6, 2, 6);
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[2] as ResultViewControl, 3, iColoum, 2, iColSpan);
                        }
                        else if (pmMultiDocDefChanged.LastOf3Or5Position == 1)
                        {
                            // Position 1: the pair is stacked in the right half at column 6, and
                            // the third tile takes the left half at the vertical values.
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[0] as ResultViewControl, 0, 6, 2, 6);
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[1] as ResultViewControl, 3, 6, 2, 6);
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[2] as ResultViewControl, iRow, 0, iRowSpan, 6);
                        }
                        else if (pmMultiDocDefChanged.LastOf3Or5Position == 2)
                        {
                            // Position 2 mirrors position 0: the pair moves to row 3 and the third
                            // tile goes to row 0.
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[0] as ResultViewControl, 3, 0, 2, 6);
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[1] as ResultViewControl, 3, 6, 2, 6);
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[2] as ResultViewControl, 0, iColoum, 2, iColSpan);
                        }
                        else if (pmMultiDocDefChanged.LastOf3Or5Position == 3)
                        {
                            // Position 3 mirrors position 1: the pair is stacked in the left half
                            // and the third tile takes column 6.
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[0] as ResultViewControl, 0, 0, 2, 6);
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[1] as ResultViewControl, 3, 0, 2, 6);
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[2] as ResultViewControl, iRow, 6, iRowSpan, 6);
                        }
                        // Children from index 3 on are collapsed whichever position branch ran.
                        for (int i = 3; i < lcMultiResultViewControll.Children.Count; i++)
                        {
                            ChangeSingleResultViewControl(lcMultiResultViewControll.Children[i] as ResultViewControl, 0, 0, 0, 0);
                        }

                        break;
                    case PresMultiDocDef.EMultiDocStyle.Four:
                        if (lcMultiResultViewControll.Children != null)
                        {
                            if (lcMultiResultViewControll.Children.Count >= 4)
                            {
                                // Four: a 2x2 arrangement of half-height, half-width tiles in
                                // reading order, namely top-left, top-right, bottom-left,
                                // bottom-right.
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[0] as ResultViewControl, 0, 0, 2, 6);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[1] as ResultViewControl, 0, 6, 2, 6);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[2] as ResultViewControl, 3, 0, 2, 6);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[3] as ResultViewControl, 3, 6, 2, 6);
                            }
                            for (int i = 4; i < lcMultiResultViewControll.Children.Count; i++)
                            {
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[i] as ResultViewControl, 0, 0, 0, 0);
                            }
                        }
                        break;
                    case PresMultiDocDef.EMultiDocStyle.Five:
                        if (lcMultiResultViewControll.Children != null)
                        {
                            if (lcMultiResultViewControll.Children.Count >= 5)
                            {
                                // Five: three 4-column tiles across the top band and two 6-column
                                // tiles across the bottom band.
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[0] as ResultViewControl, 0, 0, 2, 4);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[1] as ResultViewControl, 0, 4, 2, 4);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[2] as ResultViewControl, 0, 8, 2, 4);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[3] as ResultViewControl, 3, 0, 2, 6);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[4] as ResultViewControl, 3, 6, 2, 6);
                            }
                            for (int i = 5; i < lcMultiResultViewControll.Children.Count; i++)
                            {
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[i] as ResultViewControl, 0, 0, 0, 0);
                            }
                        }
                        break;
                    case PresMultiDocDef.EMultiDocStyle.Six:
                        if (lcMultiResultViewControll.Children != null)
                        {
                            if (lcMultiResultViewControll.Children.Count >= 6)
                            {
                                // Six: two bands of three 4-column tiles, filled row by row.
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[0] as ResultViewControl, 0, 0, 2, 4);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[1] as ResultViewControl, 0, 4, 2, 4);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[2] as ResultViewControl, 0, 8, 2, 4);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[3] as ResultViewControl, 3, 0, 2, 4);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[4] as ResultViewControl, 3, 4, 2, 4);
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[5] as ResultViewControl, 3, 8, 2, 4);
                            }
                            for (int i = 6; i < lcMultiResultViewControll.Children.Count; i++)
                            {
                                ChangeSingleResultViewControl(lcMultiResultViewControll.Children[i] as ResultViewControl, 0, 0, 0, 0);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            // Also runs when CtlResult holds no Grid. In that case this call finds no Grid either
            // and does nothing.
            SetMultiDocDefInSingleResultViews(pmMultiDocDefChanged);
        }

        /// <summary>
        /// Hands the same PresMultiDocDef instance to every grid child that has a result, collapsed
        /// ones included. Children with a null ActualAllPowerResult, and children that are not
        /// ResultViewControl, are skipped.
        /// </summary>
        public void SetMultiDocDefInSingleResultViews(PresMultiDocDef pmMultiDocDefChanged)
        {
            Grid? lcMultiResultViewControll_Grid = CtlResult.Content as Grid;

            if (lcMultiResultViewControll_Grid != null)
            {
                for (int i = 0; i < lcMultiResultViewControll_Grid.Children.Count; i++)
                {
                    if (lcMultiResultViewControll_Grid.Children[i] is ResultViewControl lcResultViewControl)
                    {
                        if (lcResultViewControl.ActualAllPowerResult is not null)
                            lcResultViewControl.ActualAllPowerResult.MultiDocDef = pmMultiDocDefChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new ResultViewControl with its grid placement already set, so it lands in the
        /// right cell once the caller adds it to the Grid. Only results whose ServerResult is
        /// RelationalTable are initialised. For any other kind the control comes back with its
        /// placement only and no content.
        /// </summary>
        private async Task<ResultViewControl> InitSingleResultViewControl(AllPowerResult pmAllPowerResultSingle, ELanravanThemeItemType pmType, int pmRow, int pmCol, int pmRowSpan, int pmColumnSpan)
        {
            ResultViewControl lcResultViewControl = new ResultViewControl();
            lcResultViewControl.SetValue(Grid.ColumnProperty, pmCol);
            lcResultViewControl.SetValue(Grid.ColumnSpanProperty, pmColumnSpan);
            lcResultViewControl.SetValue(Grid.RowProperty, pmRow);
            lcResultViewControl.SetValue(Grid.RowSpanProperty, pmRowSpan);
            CalvoVia.Project.EServerResult lcEServerResultType = pmAllPowerResultSingle.ServerResult;

            if (lcEServerResultType == EServerResult.RelationalTable)
            {
                // A relational dataset switches the document toolbar into its relational-table
                // mode before the child is initialised.
                if (pmAllPowerResultSingle.StarDataset?.IsRelational == true)
                {
                    CtlToolBar.InitForRelationalTable();
                }
                // The result's own definitions override the caller's pmType. A graph definition
                // wins over a table definition, and with neither the passed type is kept.
                if (pmAllPowerResultSingle.GraphDef != null)
                {
                    pmType = ELanravanThemeItemType.TGIGraphDefinition;
                }
                else if (pmAllPowerResultSingle.TableDef != null)
                {
                    pmType = ELanravanThemeItemType.TTBTableDefinition;
                }

                // The current ActualWidth and ActualHeight of CtlResult, truncated to int, are
                // passed as the size for the new view.
                await lcResultViewControl.Init(pmAllPowerResultSingle, pmType, DocumentName, ((PrinoVia.WcfConnector)rtWcfConnector).StarHelperForUWP, QueryHelper, rtAdhocPageMdiController, new System.Drawing.Size((int)this.CtlResult.ActualWidth, (int)this.CtlResult.ActualHeight), this.CtlToolBox, this, false);
            }
            return lcResultViewControl;
        }

        /// <summary>
        /// Applies one tile's placement. Null is ignored, which also covers grid children that are
        /// not ResultViewControl, since callers pass them through an as cast. The change is wrapped
        /// in _dispatcher.Run.
        /// </summary>
        private void ChangeSingleResultViewControl(ResultViewControl? pmResultViewControl, int pmRow, int pmCol, int pmRowSpan, int pmColumnSpan)
        {
            if (pmResultViewControl is not null)
            {
                _dispatcher.Run(() =>
                {
                    // A zero span on either axis only collapses the tile. Its previous row and
                    // column values stay attached, so making it visible again needs a call with
                    // non-zero spans.
                    if (pmRowSpan == 0 || pmColumnSpan == 0)
                    {
                        pmResultViewControl.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        pmResultViewControl.Visibility = System.Windows.Visibility.Visible;
                        pmResultViewControl.SetValue(Grid.RowProperty, pmRow);
                        pmResultViewControl.SetValue(Grid.RowSpanProperty, pmRowSpan);
                        pmResultViewControl.SetValue(Grid.ColumnProperty, pmCol);
                        pmResultViewControl.SetValue(Grid.ColumnSpanProperty, pmColumnSpan);
                    }
                });
            }
        }

        /// <summary>
        /// Stores a new multi-document definition. In a Grid with more than one child, each graphic
        /// view whose result already carries a MultiDocDef gets pmMultiDocDef itself, so those
        /// children hold the same reference. Children without a definition are left without one.
        /// The master result instead receives pmMultiDocDef.Clone(). Every path returns true.
        /// </summary>
        public bool SetAllPowerMultiDocDef(PresMultiDocDef pmMultiDocDef)
        {

            if (CtlResult.Content is not null)
            {
                if (CtlResult.Content is Grid lcMultiResultViewControll)
                {
                    if (lcMultiResultViewControll.Children is not null && lcMultiResultViewControll.Children.Count > 1)
                    {
                        foreach (var item in lcMultiResultViewControll.Children)
                        {
                            if (item is ResultViewControl lcResultViewControl)
                            {
                                if (lcResultViewControl.ContentViewControl is GraphicViewControl lcGraphiViewControl)
                                {
                                    if (lcGraphiViewControl?.ActualAllPowerResult?.MultiDocDef is not null)
                                    {
                                        lcGraphiViewControl.ActualAllPowerResult.MultiDocDef = pmMultiDocDef;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            MasterAllPowerResult.MultiDocDef = pmMultiDocDef.Clone();
            return true;
        }

        /// <summary>
        /// Marks one tile as selected in a multi-tile Grid, matching children to the selection by
        /// the InstanceID of their GraphicViewControl. Returns false when CtlResult is not a Grid
        /// or holds at most one child. Otherwise returns true, even when no child matched.
        /// </summary>
        public bool SetActualSingleAllPowerGrid(ResultViewControl pmSelectedResultViewControl)
        {
            Logger.LogDebug("SetActualSingleAllPowerGrid");
            if (CtlResult.Content is not null)
            {
                if (CtlResult.Content is Grid lcMultiResultViewControll)
                {
                    if (lcMultiResultViewControll.Children is not null && lcMultiResultViewControll.Children.Count > 1)
                    {
                        string lcActual = "";

                        // Only a graphic view supplies the InstanceID that the loop compares
                        // against.
                        if (pmSelectedResultViewControl != null && pmSelectedResultViewControl.ContentViewControl is GraphicViewControl lcGraphicViewControl)
                            lcActual = lcGraphicViewControl.InstanceID;

                        foreach (var item in lcMultiResultViewControll.Children)
                        {
                            if (item is ResultViewControl lcResultViewControl)
                            {
                                if (lcResultViewControl.ContentViewControl is GraphicViewControl lcInnerGraphicViewControl)
                                {
                                    // The matching tile gets a 3-pixel border in the first accent
                                    // brush, becomes selectedResultViewControl and the selected
                                    // result, and has its definition flagged active.
                                    // SetSelectedResultView reads ActualInstanceId only after
                                    // SetSelectedAllPowerResult and the resource-id overload have
                                    // run.
                                    if (lcInnerGraphicViewControl.InstanceID.Equals(lcActual))
                                    {
                                        Logger.LogDebug("SetActualSingleAllPowerGrid ActualInstanceId = " + this.ActualInstanceId);
                                        lcResultViewControl.ResultViewBorder.BorderBrush = UiHelper.AccentBrush1;
                                        lcResultViewControl.ResultViewBorder.BorderThickness = new System.Windows.Thickness(3.0);
                                        selectedResultViewControl = lcResultViewControl;
                                        SetSelectedAllPowerResult(lcInnerGraphicViewControl.ActualAllPowerResult, lcActual);
                                        if (lcInnerGraphicViewControl.ActualAllPowerResult.MultiDocDef is not null)
                                            lcInnerGraphicViewControl.ActualAllPowerResult.MultiDocDef.IsActive = true;
                                        SetActualSingleAllPowerGrid(lcInnerGraphicViewControl.ResourceId, true);
                                        lcInnerGraphicViewControl.SetSelectedResultView(ActualInstanceId);
                                    }
                                    else
                                    {
                                        // Other tiles lose their border through thickness 0 only;
                                        // their border brush is not changed. Their definitions are
                                        // flagged inactive.
                                        lcResultViewControl.ResultViewBorder.BorderThickness = new System.Windows.Thickness(0.0);
                                        if (lcInnerGraphicViewControl.ActualAllPowerResult.MultiDocDef is not null)
                                            lcInnerGraphicViewControl.ActualAllPowerResult.MultiDocDef.IsActive = false;
                                        SetActualSingleAllPowerGrid(lcInnerGraphicViewControl.ResourceId, false);
                                    }
                                }
                            }
                        }

                        // Exactly one active entry is expected afterwards. Any other count is only
                        // logged and does not change the return value.
                        if (CountActiveSingleDocPanelAndStarObjList != 1)
                        {
                            Logger.LogDebug("SetActualSingleAllPowerGrid CountActiveSingleDocPanelAndStarObjList failed");
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the selection marks on every graphic tile: border thickness 0 and IsActive false.
        /// Unlike SetActualSingleAllPowerGrid, it also acts on a Grid with a single child.
        /// selectedResultViewControl and the selected result are not touched. Returns true when a
        /// Grid with at least one child was found.
        /// </summary>
        public bool ResetActualSingleAllPowerGrid()
        {
            if (CtlResult.Content is not null)
            {
                if (CtlResult.Content is Grid lcMultiResultViewControll)
                {
                    if (lcMultiResultViewControll.Children is not null && lcMultiResultViewControll.Children.Count >= 1)
                    {
                        foreach (var item in lcMultiResultViewControll.Children)
                        {
                            if (item is ResultViewControl lcResultViewControl)
                            {
                                if (lcResultViewControl.ContentViewControl is GraphicViewControl lcGraphiViewControl)
                                {
                                    lcResultViewControl.ResultViewBorder.BorderThickness = new System.Windows.Thickness(0.0);
                                    if (lcGraphiViewControl.ActualAllPowerResult.MultiDocDef is not null)
                                        lcGraphiViewControl.ActualAllPowerResult.MultiDocDef.IsActive = false;
                                }
                            }
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Refreshes the shown results with a key code, '%' by default. In a Grid with more than
        /// one child, graphic tiles are refreshed one after another and other tile kinds are
        /// skipped. Otherwise a single ResultViewControl is refreshed according to its content
        /// type.
        /// </summary>
        public async Task RefreshAllPowerControls(char keyCode = '%')
        {
            if (CtlResult.Content is not null)
            {
                if (CtlResult.Content is Grid lcMultiResultViewControll && lcMultiResultViewControll.Children is not null && lcMultiResultViewControll.Children.Count > 1)
                {
                    bool first = true;

                    foreach (var item in lcMultiResultViewControll.Children)
                    {
                        if (item is ResultViewControl lcResultViewControl)
                        {
                            if  (lcResultViewControl.ContentViewControl is GraphicViewControl lcGraphiViewControl)
                            {
                                // Only the first graphic tile receives keyCode, and every later
                                // one gets '%'. Example: 'L' with three graphic tiles sends 'L' to
                                // the first and '%' to the other two.
                                if (first)
                                {
                                    await lcGraphiViewControl.Refresh(keyCode);
                                    first = false;
                                }
                                else
                                {
                                    await lcGraphiViewControl.Refresh('%');
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Also reached for a Grid with one child or none. Such content is not a
                    // ResultViewControl, so nothing is refreshed.
                    if (CtlResult.Content is ResultViewControl lcResultViewControl)
                    {
                        if  (lcResultViewControl.ContentViewControl is GraphicViewControl lcGraphiViewControl)
                        {
                            await lcGraphiViewControl.Refresh(keyCode);
                        }
                        else if (lcResultViewControl.ContentViewControl is TableViewControl lcTableViewControl)
                        {
                            // Table, map and tacho views react only to the key codes checked here
                            // and ignore any other code. A graphic view receives every code.
                            if (keyCode == '%')
                            {
                                await lcTableViewControl.RefreshFromAdhoc(true);
                            }
                        }
                        else if (lcResultViewControl.ContentViewControl is MapViewControl lcMapViewControl)
                        {
                            if (keyCode == '%')
                            {
                                await lcMapViewControl.RefreshFromRuntime();
                            }
                            else if (keyCode == 'L')
                            {
                                // 'L' on a map calls MapGoBack directly, without an await.
                                lcMapViewControl.MapGoBack();
                            }
                        }
                        else if (lcResultViewControl.ContentViewControl is TachoViewControl lcTachoViewControl)
                        {
                            if (keyCode == '%')
                            {
                                await lcTachoViewControl.RefreshFromRuntime();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first grid child that is a ResultViewControl, whether visible or collapsed.
        /// When CtlResult holds a single ResultViewControl directly rather than a Grid, the result
        /// is null.
        /// </summary>
        public ResultViewControl? GetFirstResultViewControl()
        {
            if (CtlResult.Content is not null)
            {
                if (CtlResult.Content is Grid lcMultiResultViewControll)
                {
                    if (lcMultiResultViewControll.Children is not null && lcMultiResultViewControll.Children.Count >= 1)
                    {
                        foreach (var item in lcMultiResultViewControll.Children)
                        {
                            if (item is ResultViewControl lcResultViewControl)
                            {
                                return lcResultViewControl;
                            }
                        }
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the first grid child whose result's ActiveAllPowerControlID equals
        /// pmActualAllPowerId and selects it through SetActualSingleAllPowerGrid. Returns true once
        /// a match is found, whatever the selection call returns. Returns false when nothing
        /// matches or CtlResult is not a Grid.
        /// </summary>
        public bool SetResultViewControl(string pmActualAllPowerId)
        {
            if (CtlResult.Content is not null)
            {
                if (CtlResult.Content is Grid lcMultiResultViewControll)
                {
                    if (lcMultiResultViewControll.Children is not null && lcMultiResultViewControll.Children.Count >= 1)
                    {
                        foreach (var item in lcMultiResultViewControll.Children)
                        {
                            if (item is ResultViewControl lcResultViewControl)
                            {
                                if (lcResultViewControl.ActualAllPowerResult.ActiveAllPowerControlID.Equals(pmActualAllPowerId))
                                {
                                    SetActualSingleAllPowerGrid(lcResultViewControl);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gives the number of tiles each style lays out, which equals the first index
        /// ReArrangeMultiDocument collapses. Twice and Twinned both need two, and an unknown style
        /// yields 0.
        /// </summary>
        public int GetNrResultViewControlsFromDocStyle(PresMultiDocDef.EMultiDocStyle pmMultiDocStyle)
        {
            switch (pmMultiDocStyle)
            {
                case PresMultiDocDef.EMultiDocStyle.Single:
                    return 1;
                case PresMultiDocDef.EMultiDocStyle.Twice:
                case PresMultiDocDef.EMultiDocStyle.Twinned:
                    return 2;
                case PresMultiDocDef.EMultiDocStyle.PlusMinus:
                    return 3;
                case PresMultiDocDef.EMultiDocStyle.Four:
                    return 4;
                case PresMultiDocDef.EMultiDocStyle.Five:
                    return 5;
                case PresMultiDocDef.EMultiDocStyle.Six:
                    return 6;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Counts every grid child, including collapsed tiles and children that are not
        /// ResultViewControl. Collapsing in ReArrangeMultiDocument does not remove children, so
        /// after a switch to a smaller style this can exceed GetNrResultViewControlsFromDocStyle.
        /// Non-Grid content gives 0.
        /// </summary>
        public int GetNrResultViewControls()
        {
            if (CtlResult.Content is Grid lcMultiResultViewControll)
            {
                return lcMultiResultViewControll.Children.Count;
            }

            return 0;
        }

        /// <summary>
        /// Starts the save-as flow for a multi-document and reports whether it was accepted. The
        /// name suffix is " 2er" for both two-tile styles. Any other style uses the integer
        /// MultiDocStyle value, not the tile count from GetNrResultViewControlsFromDocStyle.
        /// </summary>
        public async Task<bool> CreateMultiDoc(ELanravanThemeItemType[] pmResTypes, PresMultiDocDef.EMultiDocStyle pmOldMultiDocStyle, PresMultiDocDef pmMultiDocDef)
        {
            string lcDocStyle;
            if (pmMultiDocDef.MultiDocStyle == (int)PresMultiDocDef.EMultiDocStyle.Twice)
            {
                lcDocStyle = " 2er";
            }
            else if (pmMultiDocDef.MultiDocStyle == (int)PresMultiDocDef.EMultiDocStyle.Twinned)
            {
                lcDocStyle = " 2er";
            }
            else
            {
                lcDocStyle = " " + pmMultiDocDef.MultiDocStyle + "er";
            }

            // -1 takes the place of the tile index that CreateSingleFromMultiDoc supplies to the
            // same toolbar call.
            await ToolBar.SaveAsMultiOrSingleDoc(ELanravanThemeItemType.TAdhoc, lcDocStyle, pmOldMultiDocStyle, pmMultiDocDef,
                        pmResTypes, -1, rtLanravanThemeItem, rtLanravanTheme);

            // rtSaveAsAccepted is read only after the awaited save-as call has finished.
            return ToolBar.rtSaveAsAccepted;
        }

        /// <summary>
        /// Saves the current theme item with the new definition and result types, then reloads the
        /// themes panel at this theme and item. A null or empty message from SaveDocAsAsync means
        /// success. Any other text is shown in a localized error dialog, and nothing is reloaded.
        /// </summary>
        public async Task ModifyMultiDocAsync(ELanravanThemeItemType[] pmResTypes, PresMultiDocDef pmMultiDocDef)
        {
            string lcMessage = await SaveDocAsAsync(this.rtLanravanThemeItem, this.rtLanravanTheme, pmMultiDocDef, pmResTypes, false);
            if (string.IsNullOrEmpty(lcMessage))
            {
                // IsBusy is raised only around the reload, not around the save.
                IsBusy = true;
                await CtlToolBar.ThemesCompositeControl.ThemesPanel.ReloadAndShow(this.rtLanravanTheme.Caption, this.rtLanravanThemeItem.ResourceID, true);
                IsBusy = false;
            }
            else
            {
                string lcReason = "DocumentNotSaved".GetLocalized() + ": " + lcMessage;
                await this.DialogService.ShowInfoDialogAsync(lcReason, "Accept".GetLocalized(), "LANRAVAN.starlight+:  " + "Error".GetLocalized());
            }
        }

        /// <summary>
        /// Saves the tile at selectedMultiDocIndexIn as a single graphic document with the suffix "
        /// (single)". No multi-document definition or result types are passed.
        /// </summary>
        public void CreateSingleFromMultiDoc(PresMultiDocDef.EMultiDocStyle pmOldMultiDocStyle, int selectedMultiDocIndexIn)
        {
            ToolBar.SaveAsMultiOrSingleDoc(ELanravanThemeItemType.TGIGraphDefinition, " (single)", pmOldMultiDocStyle, null, null, selectedMultiDocIndexIn);
        }

        /// <summary>
        /// Finds the entry of multiStarObj.MultiStarDocs whose ResId equals the selected result's
        /// ActiveAllPowerControlID and passes its index to ToolBar. The first match wins. Example:
        /// entries A, B, C with selected ID B give index 1. No match, an empty list or a null
        /// multiStarObj give 0.
        /// </summary>
        public async Task<List<int>?> GetMultiGraphLayout(PresMultiDocDef.EMultiDocStyle pmOldMultiDocStyle, PresMultiDocDef.EMultiDocStyle pmNewMultiDocStyle)
        {
            int lIselectedMultiDocIndex = 0;
            if (multiStarObj?.MultiStarDocs?.Count > 0)
            {
                for (int i = 0; i < multiStarObj.MultiStarDocs.Count; i++)
                {
                    IStarObj? lcMultiStarEntry = multiStarObj?.MultiStarDocs[i];
                    if (lcMultiStarEntry?.ResId.Equals(this.SelectedAllPowerResult?.ActiveAllPowerControlID) == true)
                    {
                        lIselectedMultiDocIndex = i;
                        break;
                    }
                }
            }

            return await ToolBar.GetMultiGraphLayout(pmOldMultiDocStyle, pmNewMultiDocStyle, lIselectedMultiDocIndex);
        }

        /// <summary>
        /// Reads the toolbar flag on every access.
        /// </summary>
        public bool CreateNewMultiDoc => ToolBar.CreateNewMultiDoc;

        /// <summary>
        /// Builds the new multi-document for the current theme item from the given result and
        /// definition.
        /// </summary>
        public async Task CreateNewMultiDocumentAsync(AllPowerResult pmAllPowerResult, PresMultiDocDef pmMultiDocDefChanged)
        {
            await InitNewMultiDocAsync(this.rtLanravanThemeItem, pmAllPowerResult, pmMultiDocDefChanged);
        }

        #endregion
    }
}
