/*
 * Builds demonstration charts on the control's rtChart. Each Draw method first clears the existing
 * series via ClearChartSeries, then installs new axes and one or more series bound to freshly
 * built data models; some also add a legend docked outside on the right. The portfolio, waterfall
 * and scatter samples use hard-coded or randomly generated values, and the fast bitmap sample
 * takes its data from a ViewModel. GeneratePortfolioData_Old turns a cell array plus dataset
 * captions into bubble models, which DrawPortfolioChartOldVersion can then plot with padded
 * bounds. Every method catches any exception and only logs it, so a failure can leave the chart
 * partly rebuilt.
 */
namespace SolriNia.WPF.Graphic {
  using SolriNia.WPF.Models;
  using BelveRio;
  using VelnoNia.CtrlInterfaces;
  using PrinoVia.Helpers;
  using CalvoVia;
  using CalvoVia.AllPower;
  using Syncfusion.UI.Xaml.Charts;
  using System;
  using System.Collections.ObjectModel;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  /// <summary>
  /// Interaction logic for GraphicViewControl.xaml
  /// </summary>
  public partial class GraphicViewControl : UserControl, VelnoNia.CtrlInterfaces.IViewControl, VelnoNia.CtrlInterfaces.ITreeNavigator {
   
    /// <summary>
    /// Sample bubble chart with four fixed quarter points. The fixed axis ranges 20–35 and 18–28
    /// enclose every sample point (X 23.6–30.8, Y 21.1–24.9), so no bubble centre sits on the chart
    /// edge.
    /// </summary>
    public void DrawPortfolioSampleChart(CalvoVia.Controls.Graph.PresGraphDef pmGraphDef) {
      try {
        ClearChartSeries();
        ObservableCollection<BubbleDataModel> m_Data = new ObservableCollection<BubbleDataModel>();
        NumericalAxis PrimaryAxis = new NumericalAxis();
        PrimaryAxis.Header = "Absatz";

        PrimaryAxis.HeaderPosition = AxisHeaderPosition.Far;
        PrimaryAxis.LabelsIntersectAction = AxisLabelsIntersectAction.None;
        PrimaryAxis.ShowGridLines = false;
        PrimaryAxis.Minimum = 20;
        PrimaryAxis.Maximum = 35;
        rtChart.PrimaryAxis = PrimaryAxis;

        NumericalAxis SecondaryAxis = new NumericalAxis();
        SecondaryAxis.Header = "Bruttoumsatz";
        SecondaryAxis.ShowGridLines = true;
        SecondaryAxis.ShowOrigin = false;
        SecondaryAxis.Minimum = 18;
        SecondaryAxis.Maximum = 28;
        rtChart.SecondaryAxis = SecondaryAxis;

        // rtRowCaptions is emptied and then filled in the same order as m_Data, so indices 0 to 3
        // below map to Q1 to Q4 when the series are labelled.
        rtRowCaptions.Clear();

        BubbleDataModel a1 = new BubbleDataModel(this) { RowCaption = "Q1", XValue = 27.1, YValue = 21.1, ZValue = 3 };
        m_Data.Add(a1);
        rtRowCaptions.Add(a1.RowCaption);

        BubbleDataModel a2 = new BubbleDataModel(this) { RowCaption = "Q2", XValue = 30.8, YValue = 24.9, ZValue = 2 };
        m_Data.Add(a2);
        rtRowCaptions.Add(a2.RowCaption);

        BubbleDataModel a3 = new BubbleDataModel(this) { RowCaption = "Q3", XValue = 28.6, YValue = 23.3, ZValue = 2.6};
        m_Data.Add(a3);
        rtRowCaptions.Add(a3.RowCaption);

        BubbleDataModel a4 = new BubbleDataModel(this) { RowCaption = "Q4", XValue = 23.6, YValue = 21.3, ZValue = 2.2 };
        m_Data.Add(a4);
        rtRowCaptions.Add(a4.RowCaption);

        // Each of the four series is bound to the whole m_Data collection. Only its Label differs,
        // taken from the matching rtRowCaptions entry.
        BubbleSeries Series1 = new BubbleSeries();
        Series1.ItemsSource = m_Data;
        Series1.XBindingPath = "XValue";
        Series1.YBindingPath = "YValue";
        Series1.Size = "ZValue";
        Series1.Label = rtRowCaptions[0];
        // The chained assignment switches both the chart and this series to the custom palette,
        // which is what lets the ColorModel on the next line take effect.
        Series1.Palette = rtChart.Palette = ChartColorPalette.Custom;
        Series1.ColorModel = BlueMetroPalette;
        rtChart.Series.Add(Series1);

        BubbleSeries Series2 = new BubbleSeries();
        Series2.ItemsSource = m_Data;
        Series2.XBindingPath = "XValue";
        Series2.YBindingPath = "YValue";
        Series2.Size = "ZValue";
        Series2.Label = rtRowCaptions[1];
        Series2.Palette = rtChart.Palette = ChartColorPalette.Custom;
        Series2.ColorModel = BlueMetroPalette;
        rtChart.Series.Add(Series2);

        BubbleSeries Series3 = new BubbleSeries();
        Series3.ItemsSource = m_Data;
        Series3.XBindingPath = "XValue";
        Series3.YBindingPath = "YValue";
        Series3.Size = "ZValue";
        Series3.Label = rtRowCaptions[2];
        Series3.Palette = rtChart.Palette = ChartColorPalette.Custom;
        Series3.ColorModel = BlueMetroPalette;
        rtChart.Series.Add(Series3);

        BubbleSeries Series4 = new BubbleSeries();
        Series4.ItemsSource = m_Data;
        Series4.XBindingPath = "XValue";
        Series4.YBindingPath = "YValue";
        Series4.Size = "ZValue";
        Series4.Label = rtRowCaptions[3];
        Series4.Palette = rtChart.Palette = ChartColorPalette.Custom;
        Series4.ColorModel = BlueMetroPalette;
        rtChart.Series.Add(Series4);
      
        ChartLegend legend = new ChartLegend();
        legend.LegendPosition = LegendPosition.Outside;
        legend.DockPosition = ChartDock.Right;
        rtChart.Legend = legend;
      } catch (Exception e) {
        Logger.Log(e);
      }
    }

    public void DrawWaterfallSampleChart(CalvoVia.Controls.Graph.PresGraphDef pmGraphDef) {
      try {
        rtChart.Header = "Waterfall Sample Chart";
        ClearChartSeries();

        // Rows are plotted in insertion order along the category axis. Rows flagged IsSummary are
        // picked up through SummaryBindingPath and drawn with SummarySegmentBrush instead of the
        // normal segment brushes.
        ObservableCollection<WaterfallDataModel> Data = new ObservableCollection<WaterfallDataModel>();
        Data.Add(new WaterfallDataModel(this) { Category = "Income", Value = 4711 });
        Data.Add(new WaterfallDataModel(this) { Category = "Marketing and sales", Value = -427 });
        Data.Add(new WaterfallDataModel(this) { Category = "Research", Value = -588 });
        Data.Add(new WaterfallDataModel(this) { Category = "Development", Value = -688 });
        Data.Add(new WaterfallDataModel(this) { Category = "Other revenue", Value = 1030 });
        Data.Add(new WaterfallDataModel(this) { Category = "Intermediate sum", Value = 4711, IsSummary = true });
        Data.Add(new WaterfallDataModel(this) { Category = "Administrative", Value = -780 });
        Data.Add(new WaterfallDataModel(this) { Category = "Other expense", Value = -361 });
        Data.Add(new WaterfallDataModel(this) { Category = "Income tax", Value = -695 });
        Data.Add(new WaterfallDataModel(this) { Category = "Net profit", Value = -695, IsSummary = true });

        Syncfusion.UI.Xaml.Charts.CategoryAxis PrimaryAxis = new Syncfusion.UI.Xaml.Charts.CategoryAxis();
        PrimaryAxis.Header = "";
        PrimaryAxis.HeaderPosition = AxisHeaderPosition.Far;
        PrimaryAxis.LabelsIntersectAction = AxisLabelsIntersectAction.None;
        PrimaryAxis.ShowGridLines = false;
        rtChart.PrimaryAxis = PrimaryAxis;

        NumericalAxis SecondaryAxis = new NumericalAxis();
        SecondaryAxis.Header = "";
        SecondaryAxis.ShowGridLines = true;
        SecondaryAxis.ShowOrigin = false;
        rtChart.SecondaryAxis = SecondaryAxis;

        WaterfallSeries waterfallSeries = new WaterfallSeries();
        waterfallSeries.ItemsSource = Data;
        waterfallSeries.XBindingPath = "Category";
        waterfallSeries.YBindingPath = "Value";
        waterfallSeries.SummaryBindingPath = "IsSummary";

        // Three brushes separate the segment kinds: negative steps use NegativeSegmentBrush, all
        // other ordinary steps use Interior, and summary bars use SummarySegmentBrush.
        waterfallSeries.NegativeSegmentBrush = new SolidColorBrush(Color.FromArgb(255, 93, 201, 52));
        waterfallSeries.Interior = new SolidColorBrush(Color.FromArgb(255, 198, 78, 74));
        waterfallSeries.SummarySegmentBrush = new SolidColorBrush(Color.FromArgb(255, 78, 81, 188));
        
        rtChart.Series.Add(waterfallSeries);

        ChartLegend legend = new ChartLegend();
        legend.LegendPosition = LegendPosition.Outside;
        legend.DockPosition = ChartDock.Right;
        rtChart.Legend = legend;
      } catch (Exception e) {
        Logger.Log(e);
      }
    }
    /// <summary>
    /// Replaces the chart's series with twenty stacked fast bitmap column series, each with
    /// freshly generated data.
    /// </summary>
    public void DrawFastBitmapSeriesChart() {
      try {
        ClearChartSeries();
        // GenerateData is called once per series below, so each of the twenty series gets its own
        // data set rather than a shared one.
        ViewModel viewModel = new ViewModel();
        SfChart chart = rtChart;
        NumericalAxis xAxis = new NumericalAxis();
        xAxis.EnableScrollBar = true;
        xAxis.EnableTouchMode = false;
        // With a zoom factor of 0.1 only a tenth of the X range is visible at once, and the
        // enabled scroll bar pans across the rest.
        xAxis.ZoomFactor = 0.1;
        chart.PrimaryAxis = xAxis;
        chart.SecondaryAxis = new NumericalAxis();

        // Twenty stacking series: at each X value, the columns of all series are piled on top of
        // each other in the order they are added.
        for (int i = 0; i < 20; i++) {
          FastStackingColumnBitmapSeries series = new FastStackingColumnBitmapSeries();
          series.XBindingPath = "XValue";
          series.YBindingPath = "YValue";
          series.ItemsSource = viewModel.GenerateData();
          chart.Series.Add(series);
        }
      } catch (Exception e) {
        Logger.Log(e);
      }
    }
    public void DrawScatterSampleChart(CalvoVia.Controls.Graph.PresGraphDef pmGraphDef) {
      try {
        rtChart.Header = "Scatter Sample Chart";
        ClearChartSeries();

        ObservableCollection<ScatterDataModel> Data = new ObservableCollection<ScatterDataModel>();
        ObservableCollection<ScatterDataModel> Data2 = new ObservableCollection<ScatterDataModel>();

        // Random walk starting at 100. Next(0, 10) yields 0 to 9, so 6 to 9 step up (4 in 10) and
        // 0 to 5 step down (6 in 10). The loop produces 99 points at X = 1 to 99.
        int ReferenceNumber = 100;
        for (int i = 1; i < 100; i++) {
          if (new Random().Next(0, 10) > 5) {
            ReferenceNumber++;
          } else {
            ReferenceNumber--;
          }
          ScatterDataModel model = new ScatterDataModel(this);
          model.XValue = i;
          model.YValue = ReferenceNumber;
          Data.Add(model);
        }
        int ReferenceNumber2 = 100;
        // The second walk also starts at 100 but only visits the odd X values 1, 3, …, 99, giving
        // 50 points.
        for (int i = 1; i < 100;i = i +2) {
          if (new Random().Next(0, 1) > 0.5) {
            ReferenceNumber2++;
          } else {
            ReferenceNumber2--;
          }
          ScatterDataModel model = new ScatterDataModel(this);
          model.XValue = i;
          model.YValue = ReferenceNumber2;
          Data2.Add(model);
        }

        Syncfusion.UI.Xaml.Charts.NumericalAxis PrimaryAxis = new Syncfusion.UI.Xaml.Charts.NumericalAxis();
        PrimaryAxis.Header = "Length";
        PrimaryAxis.ShowGridLines = false;
        rtChart.PrimaryAxis = PrimaryAxis;

        NumericalAxis SecondaryAxis = new NumericalAxis();
        SecondaryAxis.Header = "Weight";
        SecondaryAxis.ShowGridLines = true;
        SecondaryAxis.ShowOrigin = false;
        rtChart.SecondaryAxis = SecondaryAxis;

        ScatterSeries scatterSeries = new ScatterSeries();
        scatterSeries.ItemsSource = Data;
        scatterSeries.XBindingPath = "XValue";
        scatterSeries.YBindingPath = "YValue";
        // The first series uses small 4×4 markers and the second larger 8×8 markers, so the two
        // walks stay distinguishable where they overlap.
        scatterSeries.ScatterHeight = 4;
        scatterSeries.ScatterWidth = 4;
        scatterSeries.Interior = new SolidColorBrush(Color.FromArgb(255, 198, 78, 74));
        rtChart.Series.Add(scatterSeries);


        ScatterSeries scatterSeries2 = new ScatterSeries();
        scatterSeries2.ItemsSource = Data2;
        scatterSeries2.XBindingPath = "XValue";
        scatterSeries2.YBindingPath = "YValue";
        scatterSeries2.ScatterHeight = 8;
        scatterSeries2.ScatterWidth = 8;
        scatterSeries2.Interior = new SolidColorBrush(Color.FromArgb(255, 93, 201, 52));
        rtChart.Series.Add(scatterSeries2);
      } catch (Exception e) {
        Logger.Log(e);
      }
    }
    /// <summary>
    /// Plots a bubble collection, such as one built by GeneratePortfolioData_Old, with two hidden
    /// corner points that pad the axes. The caller's collection is modified: two entries are
    /// inserted at its front and stay there after the call.
    /// </summary>
    public void DrawPortfolioChartOldVersion(CalvoVia.Controls.Graph.PresGraphDef pmGraphDef, ObservableCollection<BubbleDataModel> pmOcBubbleDataModel) {
      try {
        // Min and max start at the opposite extremes of double, so the first item always replaces
        // them. With an empty collection they keep these extremes.
        double Xmax = Double.MinValue;
        double Xmin = Double.MaxValue;
        double Ymax = Double.MinValue;
        double Ymin = Double.MaxValue;
        double Zmax = Double.MinValue;

        for (int i = 0; i < pmOcBubbleDataModel.Count; i++) {
          if (Xmax < pmOcBubbleDataModel[i].XValue) {
            Xmax = pmOcBubbleDataModel[i].XValue;
          }

          if (Xmin > pmOcBubbleDataModel[i].XValue) {
            Xmin = pmOcBubbleDataModel[i].XValue;
          }

          if (Ymax < pmOcBubbleDataModel[i].YValue) {
            Ymax = pmOcBubbleDataModel[i].YValue;
          }

          if (Ymin > pmOcBubbleDataModel[i].YValue) {
            Ymin = pmOcBubbleDataModel[i].YValue;
          }

          if (Zmax < pmOcBubbleDataModel[i].ZValue) {
            Zmax = pmOcBubbleDataModel[i].ZValue;
          }
        }

        // Each axis is widened by a seventh of its span on both sides. For example, X from 23.6 to
        // 30.8 gives DeltaX 7.2 and padding of about 1.03, so the bounds become about 22.57 and
        // 31.83. If all X values equal 14, DeltaX becomes 14/7 = 2 and the padding 2/7 ≈ 0.29. If
        // that shared value is 0, there is no padding.
        double DeltaX = Xmax - Xmin;
        if (Math.Abs(DeltaX) < 0.000001) {
          DeltaX = Xmax / 7d;
        }
        Xmin = Xmin - DeltaX / 7d;
        Xmax = Xmax + DeltaX / 7d;

        double DeltaY = Ymax - Ymin;
        if (Math.Abs(DeltaY) < 0.000001) {
          DeltaY = Ymax / 7d;
        }        
        Ymin = Ymin - DeltaY / 7d;
        Ymax = Ymax + DeltaY / 7d;

        // The min point is inserted first and the max point then goes to index 0. The order
        // therefore becomes MaxMax, MinMin, then the original items from index 2 on.
        BubbleDataModel LeftTopBar = new BubbleDataModel(this) { RowCaption = "MinMin", XValue = Xmin, YValue = Ymin, ZValue = 0 };
        pmOcBubbleDataModel.Insert(0, LeftTopBar);

        BubbleDataModel rightBottomBar = new BubbleDataModel(this) { RowCaption = "MaxMax", XValue = Xmax, YValue = Ymax, ZValue = 0 };
        pmOcBubbleDataModel.Insert(0, rightBottomBar);

        ClearChartSeries();
        // One series is created per item, each bound to the whole collection and labelled with
        // that item's caption. The loop count includes the two inserted points.
        for (int i = 0; i < pmOcBubbleDataModel.Count; i++) {
          BubbleSeries Series1 = new BubbleSeries();
          Series1.ItemsSource = pmOcBubbleDataModel;
          Series1.XBindingPath = "XValue";
          Series1.YBindingPath = "YValue";
          Series1.Size = "ZValue";
          Series1.Label = pmOcBubbleDataModel[i].RowCaption;
          Series1.Palette = rtChart.Palette = ChartColorPalette.Custom;
          Series1.ColorModel = BlueMetroPalette;
          // The padding points sit at indices 0 and 1, so the first two series are hidden, also on
          // the legend. The visible series are still bound to the whole collection, padding points
          // included.
          if (i < 2) {  //INFO: Min-Max-Punkte weissen und unsichtbar setzen
            Series1.Visibility = Visibility.Collapsed;
            Series1.VisibilityOnLegend = Visibility.Collapsed;
          }
          rtChart.Series.Add(Series1);
        }

        Syncfusion.UI.Xaml.Charts.NumericalAxis PrimaryAxis = new Syncfusion.UI.Xaml.Charts.NumericalAxis();
        // Index 2 is the original first item, the only one to which GeneratePortfolioData_Old
        // gives X, Y and Z captions. If the collection was originally empty, only the two padding
        // points exist here, so this indexing throws and the exception is logged after the series
        // were already added.
        if (!string.IsNullOrEmpty(pmOcBubbleDataModel[2].XCaption)) {
          PrimaryAxis.Header = pmOcBubbleDataModel[2].XCaption;
        }
        PrimaryAxis.HeaderPosition = AxisHeaderPosition.Far;
        PrimaryAxis.LabelsIntersectAction = AxisLabelsIntersectAction.None;
        PrimaryAxis.ShowGridLines = false;
        rtChart.PrimaryAxis = PrimaryAxis;

        NumericalAxis SecondaryAxis = new NumericalAxis();
        if (!string.IsNullOrEmpty(pmOcBubbleDataModel[2].YCaption)) {
          SecondaryAxis.Header = pmOcBubbleDataModel[2].YCaption;
        }
        SecondaryAxis.ShowGridLines = true;
        SecondaryAxis.ShowOrigin = false;
        rtChart.SecondaryAxis = SecondaryAxis;

        ChartLegend legend = new ChartLegend();
        legend.LegendPosition = LegendPosition.Outside;
        legend.DockPosition = ChartDock.Right;
        rtChart.Legend = legend;
      } catch (Exception e) {
        Logger.Log(e);
      }
    }

    /// <summary>
    /// Builds one bubble model per row of pmCellArray. The first dimension selects X, Y and Z, the
    /// second selects the row, and only layer 0 of the third is read. Fewer than three entries in
    /// the first dimension yield an empty collection, and any exception yields null after logging.
    /// </summary>
    public ObservableCollection<BubbleDataModel> GeneratePortfolioData_Old(AllPowerResult pmAllPowerResult, double[,,] pmCellArray) {
      try {
        ObservableCollection<BubbleDataModel> rtOcBubbleDataModel = new ObservableCollection<BubbleDataModel>();
        int MaxRowCount = pmCellArray.GetLength(1);

        if (pmCellArray.GetLength(0) >= 3) {
          for (int i = 0; i < MaxRowCount; i++) {
            BubbleDataModel LoBubbleModel = new BubbleDataModel(this);
            // Row captions come from StarDataset.Rows at the same index, so the dataset needs at
            // least as many rows as the array's second dimension.
            LoBubbleModel.RowCaption = pmAllPowerResult.StarDataset.Rows[i].Caption;
            LoBubbleModel.XValue = pmCellArray[0, i, 0];
            LoBubbleModel.YValue = pmCellArray[1, i, 0];
            LoBubbleModel.ZValue = pmCellArray[2, i, 0];

            // Axis captions are stored only on the first model. DrawPortfolioChartOldVersion reads
            // them from there after its two inserted points have shifted that model to index 2.
            if (i == 0) {
              LoBubbleModel.XCaption = pmAllPowerResult.StarDataset.Cols[0].Caption;
              LoBubbleModel.YCaption = pmAllPowerResult.StarDataset.Cols[1].Caption;
              LoBubbleModel.ZCaption = pmAllPowerResult.StarDataset.Cols[2].Caption;
            }

            rtOcBubbleDataModel.Add(LoBubbleModel);
          }
        }

        return rtOcBubbleDataModel;
      } catch (Exception e) {
        Logger.Log(e);
        return null;
      }
    }
  }
}
