using SolriNia.WPF.Models;
using SolriNia.WPF.Table;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Gauges;
using Syncfusion.UI.Xaml.Maps;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel; 
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using SolriNia.WPF.Graphic;
using Syncfusion.UI.Xaml.Grid.Helpers;

namespace SolriNia.WPF.Graphic
{
	/// <summary> Interaction logic for GraphicViewControl.xaml  </summary>
	public partial class GraphicViewControl : UserControl, IGraphicViewControl
	{

		/// <summary>
		/// Draws one bubble series per collection, plus a hidden two-point series whose points sit
		/// at the padded corners of the data range. That hidden series stretches both axes so that
		/// the outer bubbles are not clipped at the plot edge. Any exception is logged and
		/// swallowed, so the chart can end up partly built.
		/// </summary>
		public void DrawPortfolioChart(PresGraphDef pmGraphDef, List<ObservableCollection<BubbleDataModel>> pmLocBubbleData)
		{
			try
			{
				double maxX = double.MinValue;
				double minX = double.MaxValue;

				double maxY = double.MinValue;
				double minY = double.MaxValue;

				double maxZ = double.MinValue;

				foreach (ObservableCollection<BubbleDataModel> collection in pmLocBubbleData)
				{
					for (int i = 0; i < collection.Count; i++)
					{
						if (maxX < collection[i].XValue) { maxX = collection[i].XValue; }
						if (minX > collection[i].XValue) { minX = collection[i].XValue; }
						if (maxY < collection[i].YValue) { maxY = collection[i].YValue; }
						if (minY > collection[i].YValue) { minY = collection[i].YValue; }
						if (maxZ < collection[i].ZValue) { maxZ = collection[i].ZValue; }
					}
				}

				var xdiffMax = maxX - minX;
				if (Math.Abs(xdiffMax) < 0.01)
				{
					// When every point shares one X value, the range would be zero and the padding
					// would vanish, so a seventh of the value is used instead. Example: maxX = 70
					// gives 10, so the axis runs 68.57 to 71.43. If that value is 0, there is
					// still no padding.
					xdiffMax = maxX / 7;
				}
				// The range is padded by a seventh on each side. Example: a range of 10 to 80
				// gives 70 / 7 = 10, so the axis runs 0 to 90.
				minX = minX - (xdiffMax / 7);
				maxX = maxX + (xdiffMax / 7);
				
				var ydiffMax = maxY - minY;
				if (Math.Abs(ydiffMax) < 0.01)
				{
					ydiffMax = maxY / 7;
				}
				minY = minY - (ydiffMax / 7);
				maxY = maxY + (ydiffMax / 7);

				ObservableCollection<BubbleDataModel> collectionMinMax = new ObservableCollection<BubbleDataModel>();
				BubbleDataModel bd = new BubbleDataModel(this);
				// These corner points use size 0, so they add no bubble area. They also leave maxZ
				// and the real series' scaling unaffected.
				bd.RowCaption = "MinMin";
				bd.XValue = minX;
				bd.YValue = minY;
				bd.ZValue = 0;
				collectionMinMax.Add(bd);

				bd = new BubbleDataModel(this);
				bd.RowCaption = "MaxMax";
				bd.XValue = maxX;
				bd.YValue = maxY;
				bd.ZValue = 0;
				collectionMinMax.Add(bd);

				BubbleSeries classificationsMinMax = new BubbleSeries();
				classificationsMinMax.ItemsSource = collectionMinMax;
				classificationsMinMax.XBindingPath = "XValue";
				classificationsMinMax.YBindingPath = "YValue";
				classificationsMinMax.Size = "ZValue";
				classificationsMinMax.Label = "DummyBubbles";
				// This also switches the whole chart to the custom palette. The block after the
				// loop then overrides that setting again.
				classificationsMinMax.Palette = rtChart.Palette = ChartColorPalette.Custom;
				classificationsMinMax.ColorModel = TransparentPalette;
				// The series is collapsed and kept off the legend, so it is never seen. It is
				// still added to Series before the real data so that it takes part in the axis
				// range.
				classificationsMinMax.Visibility = Visibility.Collapsed;
				classificationsMinMax.VisibilityOnLegend = Visibility.Collapsed;
				rtChart.Series.Add(classificationsMinMax);

				int count = 0;
				foreach (ObservableCollection<BubbleDataModel> collection in pmLocBubbleData)
				{
					BubbleSeries classifications = new BubbleSeries();
					classifications.ItemsSource = pmLocBubbleData[count];
					classifications.XBindingPath = "XValue";
					classifications.YBindingPath = "YValue";
					classifications.Size = "ZValue";
					// The series name comes from the first point, so an empty collection throws
					// here. The catch block then stops the remaining series and the axes from
					// being set up.
					classifications.Label = collection[0].RowCaption;

					classifications.ShowTooltip = rtGraphDef.ShowTooltip;
					ChartTooltip.SetShowDuration(classifications, TooltipDuration);

					rtChart.Series.Add(classifications);
					count++;
				}

				ChartColorModel chartColorModel = GetCustomColors(out ChartColorPalette predefinedPalette);
				if (chartColorModel.CustomBrushes.Count > 0)
				{
					rtChart.Palette = ChartColorPalette.Custom;
					rtChart.ColorModel = chartColorModel;
				}
				else
				{
					rtChart.Palette = predefinedPalette;
				}

				NumericalAxis xAxis = new NumericalAxis();
				// This checks only that the outer list is non-empty. An empty first collection
				// still throws on [0][0].
				if (pmLocBubbleData.Count > 0 && !string.IsNullOrEmpty(pmLocBubbleData[0][0].XCaption))
					xAxis.Header = pmLocBubbleData[0][0].XCaption;
				xAxis.HeaderPosition = AxisHeaderPosition.Far;
				xAxis.LabelsIntersectAction = AxisLabelsIntersectAction.None;
				xAxis.LabelRotationAngle = pmGraphDef.XAxisLableAngle;
				xAxis.ShowGridLines = rtGraphDef.ShowXGrid;

				xAxis.Visibility = rtGraphDef.ShowXAxis ? Visibility.Visible : Visibility.Collapsed;

				rtChart.PrimaryAxis = xAxis;

				NumericalAxis yAxis = new NumericalAxis();
				if (pmLocBubbleData.Count > 0 && !string.IsNullOrEmpty(pmLocBubbleData[0][0].YCaption))
					yAxis.Header = pmLocBubbleData[0][0].YCaption;
				// ShowOrigin is off so that the Y range follows the padded data and is not forced
				// to include zero.
				yAxis.ShowOrigin = false;
				yAxis.ShowGridLines = rtGraphDef.ShowYGrid;

				yAxis.Visibility = rtGraphDef.ShowYAxis && rtGraphDef.ShowYScale ? Visibility.Visible : Visibility.Collapsed;

				rtChart.SecondaryAxis = yAxis;

				AddLegend(true);
			}
			catch (Exception exc)
			{
				PrinoVia.Helpers.Logger.Log(exc);
			}
		}

		// not joined: AddSumSeriesToChart names a query model (AllPower, StarEntries, StarLayout, MDComponent, MemberKey) that no part of the program holds, and nothing calls it
#if UNJOINED_QUERY_MODEL
		/// <summary>
		/// Rebuilds pmOcColumnDataModel as one summed row per result row, labelled with
		/// pmFatherElementCaption. Entries that contain non-summable members in any layout
		/// dimension are not queried directly. Their member ids are collected, without duplicates,
		/// and folded into a single head member key. StarEntries must be non-empty, because element
		/// 0 is used to build that key. The method always returns true.
		/// </summary>
		public async Task<bool> AddSumSeriesToChart(AllPowerResult pmAllPowerResult, PresGraphDef pmGraphDef, ObservableCollection<ColumnDataModel> pmOcColumnDataModel, string pmFatherElementCaption)
		{
			AllPower locAllPower = new AllPower(CommonResources.SupervisorData.MDStructure.MDSchema.Id);
			List<string> locMemberIds = new List<string>();
			foreach (StarEntry cSTARENTRY in pmAllPowerResult.StarEntries)
			{
				bool locFound = false;
				foreach (ColRowDefinition cCOLROW in pmAllPowerResult.StarLayout.ColRowLayout)
				{
					List<MemberKey> locNotSummableMKeyList = pmAllPowerResult.MDComponent.TransformToNotSummableMemberKeys(cSTARENTRY, cCOLROW.Dimension);
					if (locNotSummableMKeyList != null && locNotSummableMKeyList.Count > 0)
					{
						locFound = true;
						foreach (MemberKey locMKey in locNotSummableMKeyList)
						{
							// The Contains check keeps locMemberIds free of duplicates when
							// several entries or dimensions yield the same member.
							if (!locMemberIds.Contains(locMKey.ElementId))
							{
								locMemberIds.Add(locMKey.ElementId);
							}
						}
					}
				}
				if (!locFound)
				{
					await locAllPower.AddStarEntryAsync(pmAllPowerResult.MDComponent, cSTARENTRY);
				}
			}
			MemberKey locMKeys = pmAllPowerResult.MDComponent.TransformToSummableMemberKeys(pmAllPowerResult.StarEntries[0], locMemberIds);
			locAllPower.AddHeadMemberKey(locMKeys);
			AllPowerResult locAllPowerResult = await locAllPower.RunAsync();

			// The collection is cleared only after the query completes, so bound charts keep their
			// old data while the query awaits.
			pmOcColumnDataModel.Clear();
			for (int i = 0; i < locAllPowerResult.StarDataset.NumberRows; i++)
			{
				ColumnDataModel locColumnDataModel = new ColumnDataModel(i, pmAllPowerResult.StarDataset, locAllPowerResult.StarDataset);
				locColumnDataModel.ColCaption = pmFatherElementCaption;
				pmOcColumnDataModel.Add(locColumnDataModel);
			}

			return true;
		}
#endif

		private bool AddColumnSeries(ObservableCollection<ColumnDataModel> pmOcColumnDataModelIn, List<string> pmRowCaptions, int pmRow, int pmRowCount, int pmCompCount, bool pmIsCombinationChart, ColRowDefinition pmColRow, string pmRowsFormatString, ChartColorModel pmGenChartColorModel)
		{
			bool locSetSeriesColors = false;

			ColumnSeries locCsBar = new ColumnSeries();
			locCsBar.ItemsSource = pmOcColumnDataModelIn;
			locCsBar.XBindingPath = "ColCaption";
			// Binds to the element pmRow of each model's RowValues. pmRow must also be a valid
			// index into pmRowCaptions when that list is non-empty.
			locCsBar.YBindingPath = string.Format("RowValues[{0}]", pmRow);
			locCsBar.Label = pmRowCaptions != null && pmRowCaptions.Count > 0 ? pmRowCaptions[pmRow] : "";
			locCsBar.SegmentSpacing = SetSeriesSegmentSpacing();

			if (pmIsCombinationChart)
			{
				locCsBar.LegendIcon = Syncfusion.UI.Xaml.Charts.ChartLegendIcon.SeriesType;
			}

					locCsBar.AdornmentsInfo = SetSeriesAdornmentsInfos(pmRowsFormatString, AdornmentsLabelPosition.Center, AdornmentsPosition.TopAndBottom, false, null, null);

			locCsBar.FontWeight = rtGraphDef.DataLabelAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;

			// Generated custom colours take precedence. The return value tells the caller that the
			// series colours were set from pmGenChartColorModel.
			if (pmGenChartColorModel != null && pmGenChartColorModel.CustomBrushes.Count > 0)
			{
				locSetSeriesColors = true;
				locCsBar.Palette = ChartColorPalette.Custom;
				locCsBar.ColorModel = pmGenChartColorModel;
			}
			else
			{
				if (pmCompCount> 1)
				{
					locCsBar.Palette = ChartColorPalette.Custom;
					locCsBar.ColorModel = GetSoftenChartColorModelFromRow(pmRow, pmCompCount);
					locCsBar.LegendIconTemplate = Resources["chartLegendIconTemplate"] as DataTemplate;
				}
				if (rtGraphDef.KeepColorsOnDrillDown && pmRowCount == 1 && drilldownColorSet)
				{
					locCsBar.Palette = ChartColorPalette.Custom;
					locCsBar.ColorModel = new ChartColorModel();
					locCsBar.ColorModel.CustomBrushes.Add(drilldownColor);
					// The saved drill-down colour is used once and then cleared, so only the first
					// single-row series after a drill-down inherits it.
					drilldownColor = null;
				}
			}
			locCsBar.ShowTooltip = rtGraphDef.ShowTooltip;
			ChartTooltip.SetShowDuration(locCsBar, TooltipDuration);
			locCsBar.TooltipTemplate = TooltipDataTemplateFromXAML;
			rtChart.Series.Add(locCsBar);

			return locSetSeriesColors;
		}

		private double SetSeriesSegmentSpacing()
		{
			double locDataPointWidth = 0.2;
			if (rtGraphDef.DataPointWidthMax > 0)
			{
				// This is the number of column groups, cols × comparisons. A value of 0 makes
				// 100.0 / 0 equal to infinity, which enters the width branch.
				int locNumberCharts = rtAllPowerResult.StarDataset.NumberCols * rtAllPowerResult.StarDataset.NumberComparisons;
				if (100.0 / locNumberCharts > rtGraphDef.DataPointWidthMax)
				{
					double locGapFactor = 0.6 / (100.0 / rtGraphDef.DataPointWidthMax);
					// Example: with DataPointWidthMax = 20 and 10 charts, 100 / 10 = 10 is not
					// greater than 20, so the default of 0.2 stays. With 2 charts, 50 > 20 gives a
					// gap factor of 0.6 / 5 = 0.12 and a spacing of 0.8 - 0.12 = 0.68.
					locDataPointWidth = (100.0 - rtGraphDef.DataPointWidthMax) / 100.0 - (locNumberCharts - 1) * locGapFactor;
				}
			}
			else
			{
				// A SeriesGap of 25 is mapped to zero spacing. Any other gap is read as a
				// percentage, so 40 gives 0.4.
				locDataPointWidth = (rtGraphDef.SeriesGap == 25 ? 0 : rtGraphDef.SeriesGap) / 100.0;
			}
			return locDataPointWidth;
		}

		#region helper

		/// <summary>
		/// The first deviant entry whose ElementId equals memIdTupel decides the chart type.
		/// Entries with a null ElementId are logged and skipped. When nothing matches, the
		/// definition's default chart type is returned.
		/// </summary>
		private EChartType GetResultingRowChartType(string memIdTupel)
		{
			if (rtGraphDef.ChartTypeDeviant?.Count > 0)
			{
				foreach (DeviantChartType devType in rtGraphDef.ChartTypeDeviant)
				{
					if (devType.ElementId == null)
					{
						Logger.LogError("GetResultingRowChartType ElementId = null");
						continue;
					}

					if (devType.ElementId.Equals(memIdTupel))
					{
						return (devType.ChartType);
					}
				}
			}

			return rtGraphDef.ChartType;
		}

		/// <summary>
		/// The position depends on rtGraphDef.ChartType, not on the chartType argument. Only
		/// stacked column charts, using vertical alignment, and stacked bar charts, using
		/// horizontal alignment, change it. Every other case keeps TopAndBottom.
		/// </summary>
		private AdornmentsPosition GetAdornmentsPosition(EChartType chartType)
		{
			AdornmentsPosition locAdornmentsPosition = AdornmentsPosition.TopAndBottom;
			if (rtGraphDef.ChartType == EChartType.ColumnStacked)
			{
				switch (rtGraphDef.DataLabelAppearance.TextVAlign)
				{
				case PresAppearance.VAlign.Bottom:
					locAdornmentsPosition = AdornmentsPosition.Bottom;
					break;
				case PresAppearance.VAlign.Top:
					locAdornmentsPosition = AdornmentsPosition.Top;
					break;
				case PresAppearance.VAlign.Middle:
					locAdornmentsPosition = AdornmentsPosition.TopAndBottom;
					break;
				case PresAppearance.VAlign.Default:
				default:
					break;
				}
			}
			else if (rtGraphDef.ChartType == EChartType.BarStacked && rtGraphDef.DataLabelAppearance.TextHAlign != PresAppearance.HAlign.Default)
			{
				switch (rtGraphDef.DataLabelAppearance.TextHAlign)
				{
				case PresAppearance.HAlign.Center:
					locAdornmentsPosition = AdornmentsPosition.TopAndBottom;
					break;
				// For horizontal bars, Right maps to Top and Left to Bottom, matching the bar's
				// value direction.
				case PresAppearance.HAlign.Right:
					locAdornmentsPosition = AdornmentsPosition.Top;
					break;
				case PresAppearance.HAlign.Left:
					locAdornmentsPosition = AdornmentsPosition.Bottom;
					break;
				case PresAppearance.HAlign.Default:
				default:
					break;
				}
			}
			return locAdornmentsPosition;
		}



		#endregion
	}
}
