using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Xpf.Map;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.Helpers;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using Syncfusion.Data.Extensions;
using Syncfusion.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.UI.Xaml.TreeMap;
using Syncfusion.UI.Xaml.TreeNavigator;
using DataPoint = Syncfusion.UI.Xaml.Charts.DataPoint;
using DataLabelSettings = Syncfusion.UI.Xaml.Charts.DataLabelSettings;
using FastLineSegment = Syncfusion.UI.Xaml.Charts.FastLineSegment;
using FastPolylineSegment = Syncfusion.UI.Xaml.Charts.FastPolylineSegment;
using FastStepLineSegment = Syncfusion.UI.Xaml.Charts.FastStepLineSegment;
using Point = System.Windows.Point;
using ScatterSeries = Syncfusion.UI.Xaml.Charts.ScatterSeries;

namespace SolriNia.WPF.Graphic
{
  /// <summary>
  /// Interaction logic for GraphicViewControl.xaml
  /// </summary>
  public partial class GraphicViewControl : UserControl, IDisposable, IGraphicViewControl
  {
    #region Methoden

    private async void AxisGridPanel_Drop(object pmSender, DragEventArgs pmE)
    {
      var lcData = pmE.Data as DataObject;
      // Data other than a DataObject makes lcData null and the next call throws; the drop is
      // ignored when no StarElement is carried under "starElement".
      var lcStarElement = lcData.GetData("starElement") as StarElement;

      lcData.GetData("Name");
      if (lcStarElement != null)
      {
        var lcPosition = pmE.GetPosition(this);
        if (rtAllPowerResult.StarDataset.Cols.Length > 0)
        {
          // With a single column the drop target does not matter; the element is looked up from
          // that one column's caption.
          if (rtAllPowerResult.StarDataset.Cols.Length == 1)
          {
            var lcDimId = rtAllPowerResult.StarDataset.ColDimIDs[0];
            var lcStarDim = rtStarHelper.GetDimFromDimId(lcDimId);

            var lcDestStarElement = await rtStarHelper.GetElementFromCaption(lcStarDim, rtAllPowerResult.StarDataset.Cols[0].Caption);
            if (lcDestStarElement != null)
            {
              await ProcDrillForSlicerMemberToAxis(lcDestStarElement, lcStarElement, true);
            }
          }
          else
          {
            var lcRtDestElement = pmE.Source;
            if (lcRtDestElement is TextBlock lcDropOnItem)
            {
              // IndexOf returns -1 when no column caption matches the dropped-on text, and
              // then no element is moved; the column dimension is always taken from ColDimIDs[0].
              int lcIndexOfDestElement = rtAllPowerResult.StarDataset.Cols.IndexOf(x => x.Caption.Equals(lcDropOnItem.Text));
              var lcDimId = rtAllPowerResult.StarDataset.ColDimIDs[0];
              var lcStarDim = rtStarHelper.GetDimFromDimId(lcDimId);

              var lcDestStarElement = lcIndexOfDestElement < 0 ? null : await rtStarHelper.GetElementFromCaptionKeyOrAlias(lcStarDim, rtAllPowerResult.StarDataset.Cols[lcIndexOfDestElement].Caption, rtGraphDef.RowKeyNr, rtGraphDef.RowAliasNr);
              if (lcDestStarElement != null)
              {
                await ProcDrillForSlicerMemberToAxis(lcDestStarElement, lcStarElement, true);
              }
            }
          }

          //Document aktualisieren
          var lcStarObj = rtDocumentViewControl.GetStarObjectForDocument();
          // The document gets clones so later drills on this control do not change the stored
          // document state.
          lcStarObj.LanravanObj.AllPowerData = rtAllPowerResult.Clone();
          if (lcStarObj.LanravanObj.Graph != null && rtAllPowerResult.GraphDef != null)
          {
            // Both GraphDef references on the document's graph receive separate clones, so they do
            // not share one instance.
            lcStarObj.LanravanObj.Graph.GraphDef = rtAllPowerResult.GraphDef.Clone();
            lcStarObj.LanravanObj.Graph.GraphBaseObj.GraphDef = rtAllPowerResult.GraphDef.Clone();
          }

          lcStarObj.LanravanObj.DataSource = rtAllPowerResult.TempDataSource.Clone();
          // The history entry is written only when the dataset has columns, but the toolbar
          // history buttons are refreshed on every drop.
          StarNavigationUtilities.AddHistory(lcStarObj, RecalcStarAllPower.ERecalcStarAllPower.Slice);
        }
      }
      rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
    }




    private void LegendStackPanel_DragOver(object pmSender, DragEventArgs pmE)
    {
      pmE.Effects = DragDropEffects.Move;



      var lcLegendItemStackPanel = pmSender as StackPanel;
      var lcLegendItem = lcLegendItemStackPanel?.DataContext as LegendItem;

      if (lcLegendItem != null)
      {
        var lcChartLegend = rtChart.Legend as ChartLegend;
        var lcItems = lcChartLegend?.Items;

        //Alle durch Transparenz zeigen
        if (lcItems != null)
        {
          if (lcItems.Count > 0)
          {
            // Every other legend item is dimmed to 0.3 opacity so the item under the pointer
            // stands out; RestoreLegendItems on drag leave undoes this.
            foreach (LegendItem lcItem in lcItems)
            {
              if (lcItem != lcLegendItem)
              {
                lcItem.Opacity = 0.3;
              }
            }
          }
        }
      }
    }

    private async void LegendStackPanel_Drop(object pmSender, DragEventArgs pmE)
    {
    }

    private void LegendStackPanel_OnDragLeave(object pmSender, DragEventArgs pmE)
    {
      pmE.Effects = DragDropEffects.None;

      RestoreLegendItems();
    }

    // second copy of GraphicViewControl.MoveSlicerElementToAxis: its callers use ProcDrillForSlicerMemberToAxis of GraphicViewControl.Drill.cs, which is kept
#if SECOND_COPY
    public async Task MoveSlicerElementToAxis(StarElement pmSlicerElement, StarElement pmDestElement, bool pmIsCol)
    {

      try
      {
        var lcMoveRowAllPower = new RecalcStarAllPower();

        lcMoveRowAllPower.QueryHelper = rtQueryHelper;
        lcMoveRowAllPower.OldAllPowerResult = rtAllPowerResult;

        var lcWhatShouldMove = new CubeSelectedStarSourceElement();
        if (pmIsCol)
        {
          // A column move always takes the first column's element as the source; a row move takes
          // the last row's element.
          var lcSourceElement = rtAllPowerResult.StarDataset.Cols[0].Element;
          lcWhatShouldMove.Element = lcSourceElement;
        }
        else
        {
          var lcSourceElement = rtAllPowerResult.StarDataset.Rows[rtAllPowerResult.StarDataset.Rows.Length-1].Element;
          lcWhatShouldMove.Element = lcSourceElement;
        }

        var lcSlicerDimId = pmSlicerElement.TempSmallDimID;
        var lcDestStarDimId = pmDestElement.TempSmallDimID;

        StarSourcePosSpec.QuickInitStarSourcePosSpecStatus TempInitStarSourcePosSpecStatus = (pmIsCol) ? StarSourcePosSpec.QuickInitStarSourcePosSpecStatus.SlicerElementOnCol : StarSourcePosSpec.QuickInitStarSourcePosSpecStatus.SlicerElementOnRow;

        if (pmIsCol)
        {
          rtGraphDef.ActualMoveCol = true;
          // The axis dimension list is replaced by the slicer's dimension alone before the
          // recalculation runs.
          rtAllPowerResult.StarDataset.ColDimIDs = lcSlicerDimId.SingleItemAsArray();
        }
        else
        {
          rtGraphDef.ActualMoveCol = false;
          rtAllPowerResult.StarDataset.RowDimIDs = lcSlicerDimId.SingleItemAsArray();
        }

        lcWhatShouldMove.StarSourcePosition = new StarSourcePosSpec(lcDestStarDimId, pmDestElement, StarSourcePosSpec.EPosSpecType.IsCompare, TempInitStarSourcePosSpecStatus);

        {
          // ColumnIndex -1 and RowIndex 0 make ProcRowDrill use the first row; Rows must therefore
          // be non-empty.
          rtRowColumnIndex.ColumnIndex = -1;
          rtRowColumnIndex.RowIndex = 0;
        }

        // Only the row drill path is run, also for column moves; ActualMoveCol set above carries
        // the axis choice to the graph definition.
        await ProcRowDrill(rtRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower.Slice).ConfigureAwait(true);


      }

      catch (Exception lcException)
      {
        // Failures are logged and swallowed, so callers continue and still mark changes and
        // refresh the history buttons.
        Logger.Log(lcException);
      }
    }
#endif

    private async void SvLegend_OnDrop(object sender, DragEventArgs e)
    {
      var lcData = e.Data as DataObject;
      var lcDragDropStarElement = lcData.GetData("starElement") as StarElement;
      string lcCaption = "";

      // With UseUltimateRows set the drop is ignored apart from the history button refresh.
      if (!rtAllPowerResult.TempDataSource.UseUltimateRows)
      {
        if (e.OriginalSource is TextBlock lcTextBlock)
        {
          lcCaption = lcTextBlock.Text;
        }

        if (lcDragDropStarElement != null)
        {
          // RowDimIDs must be non-empty; the caption comes from the TextBlock under the pointer
          // and stays empty otherwise.
          var lcDimId = rtAllPowerResult.StarDataset.RowDimIDs[0];
          var lcStarDim = rtStarHelper.GetDimFromDimId(lcDimId);

          var lcColOrRowElement = await rtStarHelper.GetElementFromCaptionKeyOrAlias(lcStarDim, lcCaption, rtGraphDef.RowKeyNr, rtGraphDef.RowAliasNr);

          bool lcComparisonDragAndDrop = true;
          // Dropping an element of the comparison dimension onto the rows is refused with a dialog
          // and no move is made.
          if (rtAllPowerResult.StarDataset.ComparisonElements != null &&
              rtAllPowerResult.StarDataset.ComparisonElements.Length > 0 &&
              rtAllPowerResult.StarDataset.ComparisonElements[0].TempSmallDimID.Equals(lcDragDropStarElement.TempSmallDimID))
          {
            lcComparisonDragAndDrop = false;
            await _dialogService.ShowInfoDialogAsync(ResourceExtensions.GetLocalized("DragAndDropOnComparisonNotAllowedOnRows"),
                ResourceExtensions.GetLocalized("Accept"),
                "LANRAVAN.starlight+:  " + ResourceExtensions.GetLocalized("Error"), 500, 200, false);
          }

          if (lcColOrRowElement != null && lcComparisonDragAndDrop)
          {
            await ProcDrillForSlicerMemberToAxis(lcColOrRowElement, lcDragDropStarElement, false);
            DocumentViewControl.CtlToolBar.UnsavedChanges = true;
          }
        }
      }

      rtDocumentViewControl.CtlToolBar.SetHistoryButtonsVisibility();
    }

    private void SvLegend_OnDragOver(object sender, DragEventArgs e)
    {
    }

    private void SvLegend_OnDragLeave(object sender, DragEventArgs e)
    {
    }

    private void SvLegend_OnDragEnter(object sender, DragEventArgs e)
    {
    }

    private void GraphicsLabelPosition_OnDragEnter(object sender, DragEventArgs e)
    {
    }

    private void GraphicsLabelPosition_OnDragLeave(object sender, DragEventArgs e)
    {
    }
    #endregion

    #region Help Methodes
    public bool AllowDrillDown
    {
      get
      {
        // In runtime mode the project's MobileNoGraphDrilldown setting always vetoes drilldown;
        // rtGraphDef takes precedence over the result's GraphDef, and with neither present only
        // the project setting decides.
        if (_isRuntimeModeOn)
        {
          var lcAllowMobileDrilldown = !GraphicObj.StarObj.StarMainPageI.PresProject.MobileNoGraphDrilldown;
          if (rtGraphDef != null)
          {
            return rtGraphDef.AllowDrillDown && lcAllowMobileDrilldown;
          }
          if (rtAllPowerResult.GraphDef != null)
          {
            return rtAllPowerResult.GraphDef.AllowDrillDown && lcAllowMobileDrilldown;
          }
          return lcAllowMobileDrilldown;
        }

        if (BlockedAllowDrilldown)
        {
          //Damit der Click-Handler den doppelten drllDowm-Click,welchen der DefaultGraphViewOnMouseDoubleClick auslösbt, abfängt. Einmalig
          BlockedAllowDrilldown = false;
          return false;
        }
        // Outside runtime mode rtAllPowerResult.GraphDef is dereferenced without a null check,
        // unlike the runtime branch above.
        return rtAllPowerResult.GraphDef.AllowDrillDown;
      }
    }

    private void ShowContextMenuGraphElement(MouseButtonEventArgs pmE, bool pmFromXAxis = false)
    {
      try
      {
        if (rtQueryHelper != null && rtStarHelper != null)
        {
          DrillDownUpFromXAxis = pmFromXAxis;

          rtFrameworkElement = pmE.OriginalSource as FrameworkElement;

          if (rtContextMenuGraphElement == null)
          {
            // The menu is built once and cached, so its pie or non-pie layout is fixed by the
            // chart type at first use.
            rtContextMenuGraphElement = InitContextMenuOnGraphElement(IsPieType(rtGraphDef.ChartType));
          }
          rtChart.ContextMenu = rtContextMenuGraphElement;
        }
      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
      }
    }

    private void ShowContextMenuChartBackground()
    {
      try
      {
        if (rtQueryHelper != null && rtStarHelper != null)
        {
          DrillDownUpFromXAxis = false;
          if (rtContextMenuChartBackground == null)
          {
            rtContextMenuChartBackground = InitContextMenuOnChartBackground(IsPieType(rtGraphDef.ChartType));
          }
          rtChart.ContextMenu = rtContextMenuChartBackground;
        }
      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
      }
    }
    private ContextMenu GetContextMenuYAxis()
    {
      var lcResult = new ContextMenu();
      try
      {
        if (rtQueryHelper != null && rtStarHelper != null)
        {
          DrillDownUpFromYAxis = true;

          if (rtContextMenuYAxis == null)
          {
            // Built once on first use; later chart type changes do not rebuild it.
            rtContextMenuYAxis = InitContextMenuOnAxis(rtGraphDef.ChartType, true);
          }
        }
      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
      }
      // Returns the cached menu, not lcResult; if the helpers are missing and no menu was built
      // before, this returns null.
      return rtContextMenuYAxis;
    }

    private string GetSelectedElementCaption(RowColumnIndex pmRowColumnIndex)
    {
      try
      {
        if (pmRowColumnIndex.ColumnIndex >= 0)
        {
          return rtAllPowerResult.StarDataset.Cols[pmRowColumnIndex.ColumnIndex].Caption;
        }
        if (pmRowColumnIndex.RowIndex >= 0)
        {
          return rtAllPowerResult.StarDataset.Rows[pmRowColumnIndex.RowIndex].Caption;
        }

        // Column takes priority over row; with both indexes negative the caption is empty.
        return "";

      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
        return "";
      }
    }




    public async void DrillDownClick_AsyncVoid(object pmSender, RoutedEventArgs pmE)
    {
      try
      {

        RecalcStarAllPower.ERecalcStarAllPower lcDrillDownType = RecalcStarAllPower.ERecalcStarAllPower.DrillDown;

        if (pmSender is ChartLegend)
        {
          if (pmE.OriginalSource is TextBlock lcTextBlock)
          {
            // Legend entries whose text starts with "***" switch the drill type to TopTenForRows.
            if (lcTextBlock.Text.StartsWith("***"))
            {
              lcDrillDownType = RecalcStarAllPower.ERecalcStarAllPower.TopTenForRows;
            }
          }
        }
        // Both checks run independently, so an index with both RowIndex and ColumnIndex
        // non-negative triggers a row drill and then a column drill.
        if (rtRowColumnIndex.RowIndex >= 0)
        {
          await ProcRowDrill(rtRowColumnIndex, lcDrillDownType);
        }
        if (rtRowColumnIndex.ColumnIndex >= 0)
        {
          await ProcColumnDrill(rtRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower.DrillDownForColumns);
        }


      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
      }
    }
    /// <summary>
    /// Clickhandler für Drilldown
    /// </summary>
    /// <param name="pmSender"></param>
    /// <param name="pmE"></param>
    public async Task DrillDownClick_AsyncTask(object pmSender, RoutedEventArgs pmE)
    {
      try
      {
        if (!rtGraphDef.AllowDrillDown)
        {
          return;
        }
        RecalcStarAllPower.ERecalcStarAllPower lcDrillDownType = RecalcStarAllPower.ERecalcStarAllPower.DrillDown;
        if (pmSender is ChartLegend)
        {
          if (pmE.OriginalSource is TextBlock lcTextBlock)
          {
            if (lcTextBlock.Text.StartsWith("***"))
            {
              lcDrillDownType = RecalcStarAllPower.ERecalcStarAllPower.TopTenForRows;
            }
            var lcItem = lcTextBlock.DataContext as LegendItem;

            if (lcItem != null)
            {

              // The drill color is the first gradient stop for gradient brushes; any other
              // non-solid brush makes the cast throw and the handler log and exit.
              if (lcItem.Interior is LinearGradientBrush lcLinearGradientBrush)
              {
                if (lcLinearGradientBrush.GradientStops.Count > 0)
                {
                  drilldownColor = new SolidColorBrush(lcLinearGradientBrush.GradientStops[0].Color);
                }
              }
              else
              {
                drilldownColor = (SolidColorBrush)lcItem.Interior;
              }

              // A sum series with a transparent color is not drillable and the click is ignored.
              if (LegendItemAttachedProperties.GetIsSumSeries(lcItem))
              {
                if (StyleHelper.IsTransparent(drilldownColor))
                {
                  return;
                }
              }
            }
          }
          else
          {
            if (pmE.OriginalSource is Border lcBorder)
            {
              // A border whose background is not a SolidColorBrush makes this cast throw; the
              // exception is caught and logged.
              if (StyleHelper.IsTransparent((SolidColorBrush)lcBorder.Background))
              {
                return;
              }
            }
            else
            {
              if (pmE.OriginalSource is Polyline lcPolyline)
              {
                var lcItem = lcPolyline.DataContext as LegendItem;

                if (lcItem != null)
                {
                  drilldownColor = (SolidColorBrush)lcItem.Interior;
                  var lcColRowDefinition = GetColRowFromCaption(lcItem.Label);
                  if (lcColRowDefinition != null)
                  {
                    rtRowColumnIndex.ColumnIndex = -1;
                    rtRowColumnIndex.RowIndex = lcColRowDefinition.Index;
                  }
                }
              }
            }
          }
        }

        // TopTenForRows reaches the row drill even when no row is selected, in which case RowIndex
        // is negative and indexing Rows in ProcRowDrill throws.
        if (rtRowColumnIndex.RowIndex >= 0 || lcDrillDownType == RecalcStarAllPower.ERecalcStarAllPower.TopTenForRows)
        {

          await ProcRowDrill(rtRowColumnIndex, lcDrillDownType).ConfigureAwait(true);

          await rtDocumentViewControl
              .SyncDrillDownFromRuntime(rtQueryHelper, GraphicObj, null, rtStarDimSubsetForDrillDownRow, rtStarDimSubsetForDrillDownCol, true, lcDrillDownType);

          // A row drill ends the handler, so a column drill never follows in the same click.
          return;

        }

        if (rtRowColumnIndex.ColumnIndex >= 0)
        {
          //Spaltendrilldown ...
          await ProcColumnDrill(rtRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower.DrillDownForColumns).ConfigureAwait(true);
          await rtDocumentViewControl
              .SyncDrillDownFromRuntime(rtQueryHelper, GraphicObj, null, rtStarDimSubsetForDrillDownRow, rtStarDimSubsetForDrillDownCol, false, RecalcStarAllPower.ERecalcStarAllPower.DrillDownForColumns);
        }
      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
      }
    }

    // second copy of GraphicViewControl.ProcColumnDrill: the copy in GraphicViewControl.Drill.cs is kept
#if SECOND_COPY
    private async Task ProcColumnDrill(RowColumnIndex pmRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower pmDrillType)
    {
      var lcMoveRowAllPower = new RecalcStarAllPower();

      CubeSelectedStarSourceElement lcWhatShouldMove;
      StarSourcePosSpec lcStarSourcePosition;

      int lcColIndex = pmRowColumnIndex.ColumnIndex;
      // ColumnIndex must lie within Cols; callers only reach this with ColumnIndex >= 0.
      StarElement lcDestElement = rtAllPowerResult.StarDataset.Cols[lcColIndex].Element;

      var lcDestStarDimId = lcDestElement.TempSmallDimID;
      var lcSourceElement = rtAllPowerResult.TempDataSource.Element;

      StarSourcePosSpec.QuickInitStarSourcePosSpecStatus TempInitStarSourcePosSpecStatus = StarSourcePosSpec.QuickInitStarSourcePosSpecStatus.Clicked;
      lcWhatShouldMove = new CubeSelectedStarSourceElement();
      lcStarSourcePosition = new StarSourcePosSpec(lcDestStarDimId, lcDestElement, StarSourcePosSpec.EPosSpecType.IsCompare, TempInitStarSourcePosSpecStatus);

      lcMoveRowAllPower.QueryHelper = rtQueryHelper;
      lcMoveRowAllPower.OldAllPowerResult = rtAllPowerResult;
      lcWhatShouldMove.Element = lcSourceElement;
      lcWhatShouldMove.StarSourcePosition = lcStarSourcePosition;

      // The boolean true marks a column recalculation; ProcRowDrill passes false to the same
      // method.
      await rtGraphDef.DoRecalcDrillDownForColumns(lcMoveRowAllPower, lcWhatShouldMove, GraphicObj.StarObj, rtStarHelper,
          rtGraphDef.OptionalDrillDownAllowed,
          rtGraphDef.AllowDrillDown,
          rtGraphDef.OnlyMoveVisibleElements,
          true, pmDrillType).ConfigureAwait(true);

      //--------------------------> nur die Spalten sollen sich ändern <---------------------------------------------

      rtAllPowerResult = lcMoveRowAllPower.NewAllPowerResult;
      // The recalculated result's first column dimension is set to the clicked column
      // element's dimension; ColDimIDs must have at least one
      // entry or this throws.
      rtAllPowerResult.StarDataset.ColDimIDs[0] = lcDestStarDimId;

      GraphicObj.LanravanObj.GraphBaseObj.GraphDef = rtGraphDef;

      //'---------------------> die History-Datei für Rückwärtsnavigation <-----------------------------------------
      if (AllowDrillDown)
      {
        // History is appended only when AllowDrillDown is true, but because that getter clears
        // BlockedAllowDrilldown, this read also consumes a pending block.
        GraphicObj.LanravanObj.GraphBaseObj.HistoryDataSources.Add(GraphicObj.LanravanObj.GraphBaseObj.DataSource);
        // HistoryDataSources and HistoryAllPowerResults are appended together so that the same
        // index refers to the same navigation step in both lists.
        GraphicObj.LanravanObj.GraphBaseObj.HistoryAllPowerResults.Add(GraphicObj.LanravanObj.GraphBaseObj.AllPowerData);
      }

      // CurHistoryPos is set to the list count whether or not an entry was added, so after three
      // recorded steps it is 3, pointing one past the last entry.
      GraphicObj.LanravanObj.GraphBaseObj.CurHistoryPos = GraphicObj.LanravanObj.GraphBaseObj.HistoryDataSources.Count;

      var lcHistPos = GraphicObj.LanravanObj.GraphBaseObj.CurHistoryPos;

      if (rtAllPowerResult.TempDataSource != null)
      {
        // HistLen and HistMax both take the current count here; HistLen is lowered by one further
        // down once the query subsets are set, so with 3 entries the result carries HistLen 2 and
        // HistMax 3.
        rtAllPowerResult.TempDataSource.HistLen = lcHistPos;
        rtAllPowerResult.TempDataSource.HistMax = GraphicObj.LanravanObj.GraphBaseObj.HistoryDataSources.Count;

      }
      else
      {
        Logger.LogDebug("TempDataSource wurde NULL bei " + rtAllPowerResult.StarDataset.Title);
      }

      if (rtAllPowerResult.TempDataSource != null)
      {
        rtAllPowerResult.TempDataSource.RepaintDiffX = false;
        rtAllPowerResult.TempDataSource.RepaintDiffY = true;
      }
      else
      {
        Logger.LogDebug("TempDataSource wurde NULL bei " + rtAllPowerResult.StarDataset.Title);
      }

      // The graph object stores a clone, so later edits to rtAllPowerResult in this method
      // (HistLen, query subsets) do not reach the stored copy.
      GraphicObj.LanravanObj.GraphBaseObj.AllPowerData = rtAllPowerResult.Clone();
      SetContextMenuElements(lcColIndex, false);

      if (pmRowColumnIndex.ColumnIndex >= 0)
      {
        rtRowColumnIndex.ColumnIndex = pmRowColumnIndex.ColumnIndex;
        rtRowColumnIndex.RowIndex = -1;
      }
      if (DrillDownUpFromXAxis || pmRowColumnIndex.ColumnIndex >= 0)
      {
        if (rtAllPowerResult.StarDataset.ColElements.Length > 0
            )
        {
          rtStarDimSubsetForDrillDownCol = new StarDimSubset { DimId = rtGraphDef.MoveColInOnIndex };

          rtStarDimSubsetForDrillDownCol.Elements = new List<string>();
          foreach (var lcCol in rtAllPowerResult.StarDataset.ColElements)
          {
            {
              rtStarDimSubsetForDrillDownCol.Elements.Add(lcCol.ID);
            }
          }
        }

      }
      if (pmRowColumnIndex.RowIndex >= 0)
      {
        rtRowColumnIndex.RowIndex = pmRowColumnIndex.RowIndex;
        // After a column drill with a row index present, ColumnIndex becomes 1 rather than -1,
        // unlike the other resets in these methods.
        rtRowColumnIndex.ColumnIndex = 1;
      }
      if (!DrillDownUpFromXAxis || pmRowColumnIndex.RowIndex >= 0)
      {
        if (rtAllPowerResult.StarDataset.RowElements.Length > 0)
        {
          rtStarDimSubsetForDrillDownRow = new StarDimSubset { DimId = rtGraphDef.MoveRowInOnIndex };

          rtStarDimSubsetForDrillDownRow.Elements = new List<string>();
          foreach (var lcRow in rtAllPowerResult.StarDataset.RowElements)
          {
            // Rows with an empty caption are left out of the row subset; column elements below are
            // all added without such a filter.
            if (lcRow.Caption != "")
            {
              rtStarDimSubsetForDrillDownRow.Elements.Add(lcRow.ID);
            }
          }
        }
      }

      // TempDataSource is dereferenced here without the null checks used before and after, so a
      // null TempDataSource throws at this point.
      if (rtAllPowerResult.TempDataSource.UseUltimateRows)
      {
        var lcRowDimION = rtGraphDef.MoveRowInOnIndex;

        if (lcRowDimION.DimNr >= 0)
        {
          // Reaching the ultimate column level means the row dimension has no further sheet
          // children; the drilled row and column subsets are then swapped into the query helper.
          rtGraphDef.DrilledDownToUltimateColLevel = !rtStarHelper.HasSheetChildren(lcRowDimION, rtGraphDef.DescriptionSubsetList);

          if (rtGraphDef.DrilledDownToUltimateColLevel)
          {
            // The row subset goes to the column slot and the column subset to the row slot.
            rtQueryHelper.StarDimSubsetForCol = rtStarDimSubsetForDrillDownRow;
            rtQueryHelper.StarDimSubsetForRow = rtStarDimSubsetForDrillDownCol;
          }
          else
          {
            rtGraphDef.DrilledDownToUltimateRowLevel = false;
          }
        }
      }

      GraphicObj.LanravanObj.GraphBaseObj.GraphDef = rtGraphDef;

      if (rtAllPowerResult.TempDataSource != null)
      {
        if (rtAllPowerResult.TempDataSource.UseUltimateRows)
        {
          if (rtGraphDef.DrilledDownToUltimateColLevel)
          {
            rtQueryHelper.StarDimSubsetForCol = rtStarDimSubsetForDrillDownRow;
            rtQueryHelper.StarDimSubsetForRow = rtStarDimSubsetForDrillDownCol;
            if (rtGraphDef.DrilledDownToUltimateColLevel)
            {
              rtQueryHelper.StarDimSubsetForRow = rtStarDimSubsetForDrillDownCol;

            }
            else
            {
              rtQueryHelper.StarDimSubsetForRow = rtStarHelper.GetDimSubsetThatHasChildren(rtGraphDef.MoveRowInOnIndex, rtQueryHelper.StarDimSubsetLstForGraph, rtGraphDef.DescriptionSubsetList);
            }

          }
          else
          {
            if (rtGraphDef.GraphElemMode == EGraphElemMode.eVertical)
            {
              rtQueryHelper.StarDimSubsetForCol = rtStarHelper.GetDimSubsetThatHasChildren(rtGraphDef.MoveRowInOnIndex, rtQueryHelper.StarDimSubsetLstForGraph, rtGraphDef.DescriptionSubsetList);

            }
            else
            {
              // Each level checks the range before indexing StarDimensionPool, so a negative or
              // too-large DimNr leaves StarDimSubsetForCol unchanged instead of throwing.
              if (rtGraphDef.MoveRowInOnIndex.DimNr > -1)
              {
                if (rtGraphDef.MoveRowInOnIndex.DimNr < GraphicObj.StarObj.StarDimensionPool.Length)
                {
                  if (GraphicObj.StarObj.StarDimensionPool[rtGraphDef.MoveRowInOnIndex.DimNr].KeyDim)
                  {
                    rtQueryHelper.StarDimSubsetForCol = rtStarDimSubsetForDrillDownCol;
                  }
                }
              }
            }
          }
        }
        else
        {
          // Short-circuit order matters: the range checks must precede the pool index so an
          // out-of-range DimNr stops evaluation before indexing.
          if (rtGraphDef.ChartType == EChartType.eBarHorizontal &&
              rtGraphDef.MoveRowInOnIndex.DimNr > -1 &&
              rtGraphDef.MoveRowInOnIndex.DimNr < GraphicObj.StarObj.StarDimensionPool.Length &&
              GraphicObj.StarObj.StarDimensionPool[rtGraphDef.MoveRowInOnIndex.DimNr].KeyDim)
          {
            rtQueryHelper.StarDimSubsetForCol = rtStarDimSubsetForDrillDownCol;
          }
        }

        // This runs after AllPowerData has already been cloned into the graph object, so the
        // stored clone keeps HistLen = lcHistPos while the live result gets lcHistPos - 1.
        rtAllPowerResult.TempDataSource.HistLen = lcHistPos - 1;
      }
      else
      {
        PrinoVia.Helpers.Logger.LogDebug(@"TempDataSource wurde NULL bei " + rtAllPowerResult.StarDataset.Title);

      }

      // A drilldown started from the primary or secondary intersection forces the stacking axis to
      // match; other values leave it as is.
      if (rtGraphDef.DrilldownFromInterSectOut == (int)EGraphAxis.ePrimary && rtGraphDef.YStackingAxis != EGraphAxis.ePrimary)
      {
        rtGraphDef.YStackingAxis = EGraphAxis.ePrimary;
      }
      else if (rtGraphDef.DrilldownFromInterSectOut == (int)EGraphAxis.eSecondary && rtGraphDef.YStackingAxis != EGraphAxis.eSecondary)
      {
        rtGraphDef.YStackingAxis = EGraphAxis.eSecondary;
      }

    }
#endif


    // second copy of GraphicViewControl.ProcRowDrill: the copy in GraphicViewControl.Drill.cs is kept
#if SECOND_COPY
    private async Task ProcRowDrill(RowColumnIndex pmRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower pmDrillType)
    {
      var lcMoveRowAllPower = new RecalcStarAllPower();


      CubeSelectedStarSourceElement lcWhatShouldMove;
      StarSourcePosSpec lcStarSourcePosition;

      int lcRowIndex = pmRowColumnIndex.RowIndex;
      // RowIndex must be a valid index into Rows; callers pass -1 for no row only through paths
      // that guard with RowIndex >= 0, except MoveSlicerElementToAxis, which forces 0.
      StarElement lcDestElement = rtAllPowerResult.StarDataset.Rows[lcRowIndex].Element;

      var lcDestStarDimId = lcDestElement.TempSmallDimID;
      var lcSourceElement = rtAllPowerResult.TempDataSource.Element;

      StarSourcePosSpec.QuickInitStarSourcePosSpecStatus TempInitStarSourcePosSpecStatus = StarSourcePosSpec.QuickInitStarSourcePosSpecStatus.Clicked;
      lcWhatShouldMove = new CubeSelectedStarSourceElement();

      lcStarSourcePosition = new StarSourcePosSpec(lcDestStarDimId, lcDestElement,
          StarSourcePosSpec.EPosSpecType.IsCompare, TempInitStarSourcePosSpecStatus);

      lcMoveRowAllPower.QueryHelper = rtQueryHelper;
      lcMoveRowAllPower.OldAllPowerResult = rtAllPowerResult;

      lcWhatShouldMove.Element = lcSourceElement;
      lcWhatShouldMove.StarSourcePosition = lcStarSourcePosition;

      await rtGraphDef.DoRecalcDrillDownForColumns(lcMoveRowAllPower, lcWhatShouldMove, GraphicObj.StarObj, rtStarHelper,
          rtGraphDef.OptionalDrillDownAllowed,
          rtGraphDef.AllowDrillDown,
          rtGraphDef.OnlyMoveVisibleElements,
          false, pmDrillType).ConfigureAwait(true);

      // nur die Zeilen sollen sich ändern

      rtAllPowerResult = lcMoveRowAllPower.NewAllPowerResult;
      // RowDimIDs must be non-empty in the new result; its first entry is forced to the clicked
      // row element's dimension.
      rtAllPowerResult.StarDataset.RowDimIDs[0] = lcDestStarDimId;
      GraphicObj.LanravanObj.GraphBaseObj.GraphDef = rtGraphDef;

      // die History-Datei für Rückwärtsnavigation

      if (AllowDrillDown)
      {
        GraphicObj.LanravanObj.GraphBaseObj.HistoryDataSources.Add(GraphicObj.LanravanObj.GraphBaseObj.DataSource);
        GraphicObj.LanravanObj.GraphBaseObj.HistoryAllPowerResults.Add(GraphicObj.LanravanObj.GraphBaseObj.AllPowerData);
      }

      GraphicObj.LanravanObj.GraphBaseObj.CurHistoryPos = GraphicObj.LanravanObj.GraphBaseObj.HistoryDataSources.Count;

      var lcHistPos = GraphicObj.LanravanObj.GraphBaseObj.CurHistoryPos;

      if (rtAllPowerResult.TempDataSource != null)
      {
        rtAllPowerResult.TempDataSource.HistLen = lcHistPos;
        rtAllPowerResult.TempDataSource.HistMax = GraphicObj.LanravanObj.GraphBaseObj.HistoryDataSources.Count;

      }
      else
      {
        Logger.LogDebug("TempDataSource wurde NULL bei " + rtAllPowerResult.StarDataset.Title);

      }

      if (rtAllPowerResult.TempDataSource != null)
      {
        rtAllPowerResult.TempDataSource.RepaintDiffX = false;
        rtAllPowerResult.TempDataSource.RepaintDiffY = true;

      }
      else
      {
        Logger.LogDebug("TempDataSource wurde NULL bei " + rtAllPowerResult.StarDataset.Title);


      }

      // Cloned before the row/column subset and HistLen adjustments below, so those adjustments
      // affect only the live result.
      GraphicObj.LanravanObj.GraphBaseObj.AllPowerData = rtAllPowerResult.Clone();
      SetContextMenuElements(lcRowIndex);


      if (pmRowColumnIndex.RowIndex >= 0)
      {
        rtRowColumnIndex.RowIndex = pmRowColumnIndex.RowIndex;
        rtRowColumnIndex.ColumnIndex = -1;
      }

      if (!DrillDownUpFromXAxis || pmRowColumnIndex.RowIndex >= 0)
      {
        if (rtAllPowerResult.StarDataset.RowElements.Length > 0)
        {
          rtStarDimSubsetForDrillDownRow = new StarDimSubset { DimId = rtGraphDef.MoveRowInOnIndex };

          rtStarDimSubsetForDrillDownRow.Elements = new List<string>();
          foreach (var lcRow in rtAllPowerResult.StarDataset.RowElements)
          {
            if (lcRow.Caption != "")
            {
              rtStarDimSubsetForDrillDownRow.Elements.Add(lcRow.ID);
            }
          }
        }
      }




      if (pmRowColumnIndex.ColumnIndex >= 0)
      {
        rtRowColumnIndex.ColumnIndex = pmRowColumnIndex.ColumnIndex;
        rtRowColumnIndex.RowIndex = -1;
      }

      if (DrillDownUpFromXAxis || pmRowColumnIndex.ColumnIndex >= 0)
      {
        if (rtAllPowerResult.StarDataset.ColElements.Length > 0)
        {
          rtStarDimSubsetForDrillDownCol = new StarDimSubset { DimId = rtGraphDef.MoveColInOnIndex };

          rtStarDimSubsetForDrillDownCol.Elements = new List<string>();
          foreach (var lcCol in rtAllPowerResult.StarDataset.ColElements)
          {
            {
              rtStarDimSubsetForDrillDownCol.Elements.Add(lcCol.ID);
            }
          }
        }
      }

      // Same unguarded TempDataSource access as in ProcColumnDrill; a null here throws before the
      // later null branches are reached.
      if (rtAllPowerResult.TempDataSource.UseUltimateRows)
      {
        var lcRowDimION = rtGraphDef.MoveRowInOnIndex;
        if (lcRowDimION.DimNr >= 0)
        {
          rtGraphDef.DrilledDownToUltimateColLevel = !rtStarHelper.HasSheetChildren(lcRowDimION, rtGraphDef.DescriptionSubsetList);

          if (rtGraphDef.DrilledDownToUltimateColLevel)
          {
            rtQueryHelper.StarDimSubsetForCol = rtStarDimSubsetForDrillDownRow;
            rtQueryHelper.StarDimSubsetForRow = rtStarDimSubsetForDrillDownCol;
            // Row drill sets DrilledDownToUltimateRowLevel to true here; the column drill leaves
            // that flag untouched in the matching branch.
            rtGraphDef.DrilledDownToUltimateRowLevel = true;

          }
          else
          {
            rtGraphDef.DrilledDownToUltimateRowLevel = false;
          }
        }
      }

      GraphicObj.LanravanObj.GraphBaseObj.GraphDef = rtGraphDef;

      if (rtAllPowerResult.TempDataSource != null)
      {
        if (rtAllPowerResult.TempDataSource.UseUltimateRows)
        {
          if (rtGraphDef.DrilledDownToUltimateColLevel)
          {
            if (rtGraphDef.DrilledDownToUltimateRowLevel)
            {
              rtQueryHelper.StarDimSubsetForRow = rtStarDimSubsetForDrillDownCol;

            }
            else
            {
              rtQueryHelper.StarDimSubsetForRow = rtStarHelper.GetDimSubsetThatHasChildren(rtGraphDef.MoveRowInOnIndex, rtQueryHelper.StarDimSubsetLstForGraph, rtGraphDef.DescriptionSubsetList);
            }

          }
          else
          {
            if (rtGraphDef.GraphElemMode == EGraphElemMode.eHorizontal)
            {
              rtQueryHelper.StarDimSubsetForCol = rtStarHelper.GetDimSubsetThatHasChildren(rtGraphDef.MoveRowInOnIndex, rtQueryHelper.StarDimSubsetLstForGraph, rtGraphDef.DescriptionSubsetList);

            }
            else
            {
              if (rtGraphDef.MoveRowInOnIndex.DimNr > -1)
              {
                if (rtGraphDef.MoveRowInOnIndex.DimNr < GraphicObj.StarObj.StarDimensionPool.Length)
                {
                  if (GraphicObj.StarObj.StarDimensionPool[rtGraphDef.MoveRowInOnIndex.DimNr].KeyDim)
                  {
                    rtQueryHelper.StarDimSubsetForCol = rtStarDimSubsetForDrillDownCol;
                  }
                }
              }
            }
          }
        }
        else
        {
          // In the non-ultimate branch the passed index replaces the stored one completely,
          // undoing the row/column resets made above.
          rtRowColumnIndex = pmRowColumnIndex;
          if (rtGraphDef.ChartType == EChartType.eBarHorizontal &&
              rtGraphDef.MoveRowInOnIndex.DimNr > -1 &&
              rtGraphDef.MoveRowInOnIndex.DimNr < GraphicObj.StarObj.StarDimensionPool.Length &&
              GraphicObj.StarObj.StarDimensionPool[rtGraphDef.MoveRowInOnIndex.DimNr].KeyDim)
          {
            rtQueryHelper.StarDimSubsetForCol = rtStarDimSubsetForDrillDownCol;
          }
          else if (rtDocumentViewControl != null && (rtDocumentViewControl.LstPages[rtDocumentViewControl.CbSelectLanravanPage.SelectedIndex].StarLanravanObjs.Count == 1 &&
              rtDocumentViewControl.LstPages[rtDocumentViewControl.CbSelectLanravanPage.SelectedIndex].StarLanravanObjs[0].LanravanType == ELanravanObjType.eGraph &&
              rtDocumentViewControl.LstPages[rtDocumentViewControl.CbSelectLanravanPage.SelectedIndex].StarLanravanObjs[0].LanravanObjCount == 1)
              &&
              (ChartType == EChartType.eScatter || ChartType == EChartType.eScatterJoin || ChartType == EChartType.eScatterJoinStraight))
          {
            rtStarDimSubsetForDrillDownCol.Elements = rtQueryHelper.StarDimSubsetForCol.Elements;
          }
        }

        // As in ProcColumnDrill, the clone stored earlier keeps the undecremented HistLen; only
        // the live result is lowered by one.
        rtAllPowerResult.TempDataSource.HistLen = lcHistPos - 1;

      }
      else
      {
        PrinoVia.Helpers.Logger.LogDebug(@"TempDataSource wurde NULL bei " + rtAllPowerResult.StarDataset.Title);
      }

      if (rtGraphDef.DrilldownFromInterSectOut == (int)EGraphAxis.ePrimary && rtGraphDef.YStackingAxis != EGraphAxis.ePrimary)
      {
        rtGraphDef.YStackingAxis = EGraphAxis.ePrimary;
      }
      else if (rtGraphDef.DrilldownFromInterSectOut == (int)EGraphAxis.eSecondary && rtGraphDef.YStackingAxis != EGraphAxis.eSecondary)
      {
        rtGraphDef.YStackingAxis = EGraphAxis.eSecondary;
      }

    }
#endif


    public async void DrillUpClick(object pmSender, RoutedEventArgs pmE)
    {
      try
      {

        Logger.LogDebug("START GraphicViewControl DrillUpClick");

        // Rows take priority: the column drill-up runs only when no row is selected.
        if (rtRowColumnIndex.RowIndex >= 0)
        {
          await ProcRowDrill(rtRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower.DrillUp);
          await rtDocumentViewControl
              .SyncDrillDownFromRuntime(rtQueryHelper, GraphicObj, null, rtStarDimSubsetForDrillDownRow, rtStarDimSubsetForDrillDownCol, true, RecalcStarAllPower.ERecalcStarAllPower.DrillUp);
        }
        else if (rtRowColumnIndex.ColumnIndex >= 0)
        {
          //Spaltendrilldown ...
          await ProcColumnDrill(rtRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower.DrillUpForColumns);
          await rtDocumentViewControl
              .SyncDrillDownFromRuntime(rtQueryHelper, GraphicObj, null, rtStarDimSubsetForDrillDownRow, rtStarDimSubsetForDrillDownCol, false, RecalcStarAllPower.ERecalcStarAllPower.DrillUpForColumns);
        }

        Logger.LogDebug("END GraphicViewControl DrillUpClick");

      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
      }
    }


    private async void MenuItemDrillUpColumns_ClickAsync(object sender, RoutedEventArgs e)
    {
      try
      {
        if (rtRowColumnIndex.ColumnIndex >= 0)
        {
          await ProcColumnDrill(rtRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower.DrillUpForColumns);
          await rtDocumentViewControl
              .SyncDrillDownFromRuntime(rtQueryHelper, GraphicObj, null, rtStarDimSubsetForDrillDownRow, rtStarDimSubsetForDrillDownCol, false, RecalcStarAllPower.ERecalcStarAllPower.DrillUpForColumns);
        }
      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
      }
    }
    private async void MenuItemDrillUpRow_ClickAsync(object sender, RoutedEventArgs e)
    {
      try
      {

        if (rtAllPowerResult.StarDataset.Rows != null)

        {
          // An out-of-range or unset row index falls back to the first row so the drill-up always
          // has a target; an empty Rows array still throws.
          if (rtRowColumnIndex.RowIndex < 0 || rtRowColumnIndex.RowIndex >= rtAllPowerResult.StarDataset.Rows.Length)
          {
            rtRowColumnIndex.RowIndex = 0;
          }

          await ProcRowDrill(rtRowColumnIndex, RecalcStarAllPower.ERecalcStarAllPower.DrillUp);
          await rtDocumentViewControl
              .SyncDrillDownFromRuntime(rtQueryHelper, GraphicObj, null, rtStarDimSubsetForDrillDownRow, rtStarDimSubsetForDrillDownCol, true, RecalcStarAllPower.ERecalcStarAllPower.DrillUp);
        }


      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
      }
    }


    private async void Legend_MouseLeftButtonUp(object pmSender, MouseButtonEventArgs pmE) { }



    private async void Legend_MouseDownAsync(object pmSender, MouseButtonEventArgs pmE)
    {
      // Handled is set first so the event stops even if a return or exception below ends the
      // handler early.
      pmE.Handled = true;
      try
      {
        // When this call returns true the click only selects the control and no drill happens.
        if (SelectGraphViewControl())
        {
          return;
        }

        Logger.LogDebug("START GraphicViewControl Legend_MouseDown");

        string lcIndexTemp = null;
        string lcKeyNr = null;

        if (pmE.OriginalSource is TextBlock lcTextBlock)
        {
          if (lcTextBlock.DataContext is LegendItem lcLegendItem)
          {

            if (lcLegendItem.Interior is LinearGradientBrush lcLinearGradientBrush)
            {
              if (lcLinearGradientBrush.GradientStops.Count > 0)
              {
                drilldownColor = new SolidColorBrush(lcLinearGradientBrush.GradientStops[0].Color);
              }
            }
            else
            {
              drilldownColor = (SolidColorBrush)lcLegendItem.Interior;
            }
            lcIndexTemp = lcLegendItem.Label;
          }

        }
        else
        {
          lcIndexTemp = null;
        }

        if (!string.IsNullOrEmpty(lcIndexTemp))
        {
          var lcColRowDefinition = GetColRowFromCaption(lcIndexTemp);
          if (lcColRowDefinition != null)
          {
            rtRowColumnIndex.ColumnIndex = -1;
            rtRowColumnIndex.RowIndex = lcColRowDefinition.Index;

            if (lcColRowDefinition.Element != null)
            {
              lcKeyNr = lcColRowDefinition.Element.ID;
            }
          }
          else
          {
            // A caption with no matching row and a transparent color clears drilldownColor.
            if (StyleHelper.IsTransparent(drilldownColor))
            {
              drilldownColor = null;
            }
          }
        }




        if (pmE.LeftButton == MouseButtonState.Pressed)
        {
          if (_isRuntimeModeOn)
          {
            // In runtime mode drilldown is skipped when the project forbids it on mobile;
            // GraphicObj.StarObj is then assumed non-null.
            if (GraphicObj != null && GraphicObj.StarObj.StarMainPageI.PresProject.MobileNoGraphDrilldown == false)
            {
              await DrillDownClick_AsyncTask(pmSender, pmE);
            }
          }
          else
          {
            Logger.LogDebug("-> DrillDownClick_AsyncTask");
            await DrillDownClick_AsyncTask(pmSender, pmE);
            Logger.LogDebug("<- DrillDownClick_AsyncTask");
          }
        }
        else
        {
          // With the left button not pressed, the clicked row's key hides its data point labels;
          // with no matching row the key is null.
          rtGraphDef.ActHideDataPointLabelForRow = lcKeyNr;
        }

        Logger.LogDebug("END GraphicViewControl Legend_MouseDown");
      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
      }

      pmE.Handled = true;
    }
    #endregion
    #region Hilfsfunktionen
    private ColRowDefinition GetColRowFromCaption(string pmRowCaption)
    {
      try
      {
        if (rtAllPowerResult.StarDataset.Rows != null)
        {
          for (int lcI = 0; lcI < rtAllPowerResult.StarDataset.Rows.Length; lcI++)
          {
            // Exact ordinal match; with duplicate captions the first row wins.
            if (string.Equals(rtAllPowerResult.StarDataset.Rows[lcI].Caption, pmRowCaption))
            {
              // The row's Index is written into the shared row object when found, so callers can
              // read it back from the returned definition.
              rtAllPowerResult.StarDataset.Rows[lcI].Index = lcI;
              return rtAllPowerResult.StarDataset.Rows[lcI];
            }
          }
        }
        else
        {
          Logger.LogDebug(@"!!! GraphicViewControl GetColRowFromCaption for '" + pmRowCaption + "' StarDataset.Rows = null");
        }
        return null;
      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
        return null;
      }
    }

    private int GetColIndexFromCaption(string pmColCaption)
    {
      try
      {

        if (rtAllPowerResult.StarDataset.Cols != null)
        {
          for (int lcI = 0; lcI < rtAllPowerResult.StarDataset.Cols.Length; lcI++)
          {
            if (string.Equals(rtAllPowerResult.StarDataset.Cols[lcI].Caption, pmColCaption))
            {
              return lcI;
            }
          }
        }
        else
        {

          Logger.LogDebug(@"!!! GraphicViewControl GetColIndexFromCaption for '" + pmColCaption + "' StarDataset.Cols = null");
        }

        // Both no match and missing columns return 0, the same as a match on the first column.
        return 0;
      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
        return 0;
      }
    }

    //Pattern: "{Binding Path=YValues[2]}"
    public static int ParseYBindingPath(string pmYBinding)
    {
      try
      {
        try
        {
          // A null path throws here and is caught by the inner handler, which also returns -1; the
          // outer return of 0 is reached only if logging itself throws.
          int lcBegin = pmYBinding.IndexOf("[", StringComparison.Ordinal);
          int lcEnd = pmYBinding.IndexOf("]", StringComparison.Ordinal);
          // Only the first '[' and first ']' are read, so "{Binding Path=YValues[2]}" yields 2; a
          // missing bracket or non-numeric content between them yields -1.
          if (lcBegin >= 0 && lcEnd >= 0 && int.TryParse(pmYBinding.Substring(lcBegin + 1, lcEnd - lcBegin - 1), out var lcResult))
          {
            return lcResult;
          }
        }
        catch (Exception lcException)
        {
          Logger.Log(lcException);
        }
        return -1;
      }
      catch (Exception lcException)
      {
        Logger.Log(lcException);
        return 0;
      }
    }
    #endregion
  }
}
