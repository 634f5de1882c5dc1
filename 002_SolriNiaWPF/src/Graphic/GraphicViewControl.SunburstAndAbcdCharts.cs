/*
 * Configures this control's Syncfusion sunburst chart and an ABC/ABCD grouped chart from graph
 * definitions, and handles two mouse events. DrawSunburstSampleChart fills the sunburst from a
 * view model bound through DataContext with fixed four-level grouping, while DrawSunburstChart
 * takes prepared SunburstDataModel items and builds levels, palette, legend, tooltip and data
 * labels from the graph definition. DrawAbcdChart reads comment settings from the rtGraphDef and
 * rtAllPowerResult fields, builds category and numerical axes, and adds one stacking series per
 * class, three or four, each bound to one index of the column's RowValues. Both drawing methods
 * log any exception instead of throwing.
 */
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Models;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Graph;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.CircularGauge;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.SunburstChart;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Xml.Schema;
using ChartPalette = Syncfusion.UI.Xaml.Charts.ChartColorPalette;

using DateTimeCategoryAxis = Syncfusion.UI.Xaml.Charts.DateTimeCategoryAxis;
using Visibility = System.Windows.Visibility;
using Point = System.Windows.Point;
using Button = System.Windows.Controls.Button;
using FontFamily = System.Windows.Media.FontFamily;
using ListBox = System.Windows.Controls.ListBox;
using UserControl = System.Windows.Controls.UserControl;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;
using SfCheckBox = Syncfusion.Windows.Tools.Controls.CheckBoxAdv;


namespace SolriNia.WPF.Graphic;

public partial class GraphicViewControl : UserControl, IGraphicViewControl
{
	/// <summary>
	/// Draw Syncfusion sunburst sample chart. Comes from Syncfusion example.
	/// </summary>
	/// <param name="pmAllPowerResult">contains parameters and data to use for creating chart</param>
	public void DrawSunburstSampleChart(AllPowerResult pmAllPowerResult)
	{

		try
		{
			rtSunburstChart.Header = "Sunburst sample chart Employees Count (Bar, LineWidth 8)";

			ObservableCollection<SunburstSampleModel> _data = new ObservableCollection<SunburstSampleModel>();
			_data.Add(new SunburstSampleModel(this) { Country = "America", JobDescription = "Sales", EmployeesCount = 70 });
			_data.Add(new SunburstSampleModel(this) { Country = "America", JobDescription = "Technical", JobGroup = "Testers", EmployeesCount = 35 });
			_data.Add(new SunburstSampleModel(this)
			{
				Country = "America",
				JobDescription = "Technical",
				JobGroup = "Developers",
				JobRole = "Windows",
				EmployeesCount = 105
			});
			_data.Add(new SunburstSampleModel(this)
			{
				Country = "America",
				JobDescription = "Technical",
				JobGroup = "Developers",
				JobRole = "Web",
				EmployeesCount = 40
			});
			_data.Add(new SunburstSampleModel(this) { Country = "America", JobDescription = "Management", EmployeesCount = 40 });
			_data.Add(new SunburstSampleModel(this) { Country = "America", JobDescription = "Accounts", EmployeesCount = 60 });
			_data.Add(new SunburstSampleModel(this) { Country = "India", JobDescription = "Technical", JobGroup = "Testers", EmployeesCount = 25 });
			_data.Add(new SunburstSampleModel(this)
			{
				Country = "India",
				JobDescription = "Technical",
				JobGroup = "Developers",
				JobRole = "Windows",
				EmployeesCount = 155
			});
			_data.Add(new SunburstSampleModel(this)
			{
				Country = "India",
				JobDescription = "Technical",
				JobGroup = "Developers",
				JobRole = "Web",
				EmployeesCount = 60
			});
			_data.Add(new SunburstSampleModel(this)
			{
				Country = "Germany",
				JobDescription = "Sales",
				JobGroup = "Executive",
				EmployeesCount = 30
			});
			_data.Add(new SunburstSampleModel(this)
			{
				Country = "Germany",
				JobDescription = "Sales",
				JobGroup = "Analyst",
				EmployeesCount = 40
			});
			_data.Add(new SunburstSampleModel(this)
			{
				Country = "UK",
				JobDescription = "Technical",
				JobGroup = "Developers",
				JobRole = "Windows",
				EmployeesCount = 100
			});
			_data.Add(new SunburstSampleModel(this)
			{
				Country = "UK",
				JobDescription = "Technical",
				JobGroup = "Developers",
				JobRole = "Web",
				EmployeesCount = 30
			});
			_data.Add(new SunburstSampleModel(this) { Country = "UK", JobDescription = "HR Executives", EmployeesCount = 60 });
			_data.Add(new SunburstSampleModel(this) { Country = "UK", JobDescription = "Marketing", EmployeesCount = 40 });

			// The items come from the DataSunburst property of this new view model through the
			// binding below; the rows built into _data above are not handed to the chart.
			rtSunburstChart.DataContext = new ViewModelSunburst();
			rtSunburstChart.ValueMemberPath = "EmployeesCount";

			rtSunburstChart.SetBinding(SfSunburstChart.ItemsSourceProperty, "DataSunburst");

			// Levels are cleared first because the same chart instance is reused, so levels from
			// an earlier draw would otherwise remain. Each level adds one ring, from Country at
			// the centre out to JobRole. A row with no value for a deeper level ends at a
			// shallower ring, such as America/Sales with 70.
			rtSunburstChart.Levels.Clear();
			rtSunburstChart.Levels.Add(new SunburstHierarchicalLevel { GroupMemberPath = "Country" });
			rtSunburstChart.Levels.Add(new SunburstHierarchicalLevel { GroupMemberPath = "JobDescription" });
			rtSunburstChart.Levels.Add(new SunburstHierarchicalLevel { GroupMemberPath = "JobGroup" });
			rtSunburstChart.Levels.Add(new SunburstHierarchicalLevel { GroupMemberPath = "JobRole" });

			rtSunburstChart.FontSize = 22;

			SunburstLegend _legend = new SunburstLegend();
			_legend.DockPosition = Syncfusion.UI.Xaml.SunburstChart.ChartDock.Left;

			rtSunburstChart.Legend = _legend;

			// A failure while setting up data labels is swallowed here, so the chart is still
			// shown without labels and nothing is logged.
			try
			{
				var _rtDataLabel = new SunburstDataLabelInfo();
				_rtDataLabel.ShowLabel = true;
				rtSunburstChart.DataLabelInfo = _rtDataLabel;

			}
			catch (Exception)
			{
			}
		}
		catch (Exception e)
		{
			Logger.Log(e);
		}
	}

	/// <summary>
	/// Draw sunburst chart
	/// </summary>
	/// <param name="pmAllPowerResult">contains parameters and data to use for creating chart</param>
	public void DrawSunburstChart(AllPowerResult pmAllPowerResult, ObservableCollection<SunburstDataModel> pmOcSunburstDataModel, int pmMaxLevel)
	{
		try
		{
			// With an empty collection the else branch clears the levels and shows the localized
			// "NoData" header instead of a chart.
			if (pmOcSunburstDataModel.Count > 0)
			{
				var _graph = pmAllPowerResult.GraphDef;

				SunburstColorPalette defaultPalette;
				// The custom model is used only when it holds at least one brush; otherwise the
				// palette returned through the out parameter applies.
				var _sunburstCustomPalette = GetCustomColors(out defaultPalette);
				if (_sunburstCustomPalette.CustomBrushes.Count > 0)
				{
					rtSunburstChart.Palette = SunburstColorPalette.Custom;
					rtSunburstChart.ColorModel = _sunburstCustomPalette;
				}
				else
				{
					rtSunburstChart.Palette = defaultPalette;
				}

				if (_graph.SunburstShowColumnDim)
				{
					// The header shows the caption of the first column of the dataset, or an empty
					// string when that caption is null.
					tbChartHeader.Text = pmAllPowerResult.StarDataset.Cols[0].Caption ?? "";
				}

				rtSunburstChart.FontSize = 14; // Label size


				rtSunburstChart.InnerRadius = 0.1;
				rtSunburstChart.ValueMemberPath = "Value";
				rtSunburstChart.ItemsSource = pmOcSunburstDataModel;

				// Levels are rebuilt on every call, so a chart redrawn with fewer levels does not
				// keep the outer rings of the previous data.
				rtSunburstChart.Levels.Clear();

				if (!isPreview)
				{
					// Removing the handler before adding it keeps one subscription when the chart
					// is drawn more than once; preview charts get no click handling.
					rtSunburstChart.MouseDown -= OnChart_MouseDown;
					rtSunburstChart.MouseDown += OnChart_MouseDown;
				}

				// The level count is capped by the graph's SunburstMaxBurnLevel, and the loop runs
				// inclusively. For example, pmMaxLevel 5 with a maximum of 3 gives _maxLevel 3 and
				// adds four levels, Level1Caption through Level4Caption. Each level groups by the
				// matching caption property of the data model.
				var _maxLevel = pmMaxLevel > _graph.SunburstMaxBurnLevel ? _graph.SunburstMaxBurnLevel : pmMaxLevel;
				for (int i = 0; i <= _maxLevel; i++)
				{
					rtSunburstChart.Levels.Add(new SunburstHierarchicalLevel() { GroupMemberPath = $"Level{i + 1}Caption" });
				}

				if (_graph.ShowLegend)
				{
					SunburstLegend _legend = new SunburstLegend();

					_legend.FontSize = StyleHelper.ConvertPointsToUwp(rtGraphDef.LegendAppearance.FontData.SizeInPoints);
					_legend.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.LegendAppearance.ForeColor);

					_legend.FontFamily = new FontFamily(rtGraphDef.LegendAppearance.FontData.Name);
					_legend.FontWeight = rtGraphDef.LegendAppearance.FontData.Bold
						? System.Windows.FontWeights.UltraBold
						: System.Windows.FontWeights.Normal;
					_legend.FontStyle = rtGraphDef.LegendAppearance.FontData.Italic
						? System.Windows.FontStyles.Italic
						: System.Windows.FontStyles.Normal;

					// Each legend position picks a panel template from rtChart's resources and a
					// dock side. EdTop docks Left and EdLeft docks Right, each with the stacked
					// panel. EdRight docks Top and EdBottom docks Bottom, each with the centred
					// wrap panel. Any other value leaves the default dock and panel.
					if (_graph.LegendPos == PresGraphDef.EDockarea.EdTop)
					{
						_legend.ItemsPanel = rtChart.Resources["chartLegendTemplateStacked"] as System.Windows.Controls.ItemsPanelTemplate;
						_legend.DockPosition = Syncfusion.UI.Xaml.SunburstChart.ChartDock.Left;
					}
					else if (_graph.LegendPos == PresGraphDef.EDockarea.EdRight)
					{
						_legend.ItemsPanel = rtChart.Resources["chartLegendTemplateWrap"] as System.Windows.Controls.ItemsPanelTemplate;
						_legend.HorizontalContentAlignment = HorizontalAlignment.Center;
						_legend.VerticalContentAlignment = VerticalAlignment.Center;
						_legend.DockPosition = Syncfusion.UI.Xaml.SunburstChart.ChartDock.Top;
					}
					else if (_graph.LegendPos == PresGraphDef.EDockarea.EdLeft)
					{
						_legend.ItemsPanel = rtChart.Resources["chartLegendTemplateStacked"] as System.Windows.Controls.ItemsPanelTemplate;
						_legend.DockPosition = Syncfusion.UI.Xaml.SunburstChart.ChartDock.Right;
					}
					else if (_graph.LegendPos == PresGraphDef.EDockarea.EdBottom)
					{
						_legend.ItemsPanel = rtChart.Resources["chartLegendTemplateWrap"] as System.Windows.Controls.ItemsPanelTemplate;
						_legend.HorizontalContentAlignment = HorizontalAlignment.Center;
						_legend.VerticalContentAlignment = VerticalAlignment.Center;
						_legend.DockPosition = Syncfusion.UI.Xaml.SunburstChart.ChartDock.Bottom;
					}

					rtSunburstChart.Legend = _legend;

					// The header is shifted by the legend's measured width. When that width is
					// still 0, the margin is left as it was.
					var _actualWidth = _legend.ActualWidth;
					if (_actualWidth > 0d)
					{
						if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.EdLeft)
						{
							tbChartHeader.Margin = new System.Windows.Thickness(-_actualWidth, 0d, 0d, 0d);
						}
						else if (rtGraphDef.LegendPos == PresGraphDef.EDockarea.EdTop)
						{
							tbChartHeader.Margin = new System.Windows.Thickness(_actualWidth, 0d, 0d, 0d);
						}
						else
						{
							tbChartHeader.Margin = new System.Windows.Thickness(0);
						}
					}
				}
				else
				{
					rtSunburstChart.Legend = null;
				}

				if (_graph.ShowTooltip)
				{
					SunburstToolTipBehavior toolTipBehavior = new SunburstToolTipBehavior();
					toolTipBehavior.ShowToolTip = true;
					// The tooltip uses the template from XAML and stays up for 2500, the
					// ShowDuration value of the behavior.
					toolTipBehavior.ToolTipTemplate = TooltipDataTemplateFromXAML;
					toolTipBehavior.ShowDuration = 2500;
					rtSunburstChart.Behaviors.Add(toolTipBehavior);
				}

				try
				{
					if (_graph.ShowDataPointLabels)
					{

						// The rtDataLabel field is created once and reused across draws.
						// Foreground is only assigned when UseFixedPointColor is set, so otherwise
						// the label keeps whatever Foreground it already had.
						if (rtDataLabel == null)
						{
							rtDataLabel = new SunburstDataLabelInfo();
						}

						rtDataLabel.ShowLabel = true;
						if (_graph.UseFixedPointColor)
						{
							rtDataLabel.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor(rtGraphDef.DataLabelAppearance.ForeColor);
						}

						rtDataLabel.FontWeight = _graph.DataLabelAppearance.FontData.Bold
							? System.Windows.FontWeights.Bold
							: System.Windows.FontWeights.Normal;
						rtDataLabel.FontFamily = new FontFamily(_graph.DataLabelAppearance.FontData.Name);
						rtDataLabel.FontSize = StyleHelper.ConvertPointsToUwp(_graph.DataLabelAppearance.FontData.SizeInPoints);
						rtSunburstChart.DataLabelInfo = rtDataLabel;
					}
				}
				catch (Exception) { }
			}
			else
			{
				rtSunburstChart.Levels.Clear();
				rtSunburstChart.Header = "NoData".GetLocalized();
			}
		}
		catch (Exception e)
		{
			Logger.Log(e);
		}
	}

	/// <summary>
	/// Mouse_Down event handler for main grid. Clicking sets active control
	/// </summary>
	private void GridMain_OnMouseLeftButtonDown(Object sender, System.Windows.Input.MouseButtonEventArgs e)
	{
		// Clicking anywhere on the main grid makes this control the active graph view.
		SelectGraphViewControl();
	}

	/// <summary>
	/// Draw ABC-style chart
	/// </summary>
	/// <param name="pmGraphDef">contains parameters to use for creating chart</param>
	/// <param name="pmOcColumnDataIn">Pivoted on columns, ready to draw as a 3 or 4 clustered column chart</param>
	/// <param name="pmColCaptions">captions of columns</param>
	/// <param name="pmIsAbcdIn">true for four series (ABCD), otherwise three (ABC)</param>
	public void DrawAbcdChart(PresGraphDef pmGraphDef, ObservableCollection<ColumnDataModel> pmOcColumnDataIn, List<string> pmColCaptions, bool pmIsAbcdIn)
	{
		try
		{
			// Header and annotations are reset before the chart is rebuilt for the ABC layout.
			rtChart.Header = "";
			rtChart.Annotations.Clear();
			// These settings are read from the rtGraphDef and rtAllPowerResult fields rather than
			// from pmGraphDef. The comment appearance colours use null-conditional access, so a
			// missing appearance gives null rather than an exception.
			AllowComments = rtGraphDef.AllowComments;
			CommentCubeId = rtGraphDef.CommentCubeId;
			DataCommentLabelAppearanceForeColor = rtAllPowerResult.GraphDef.CommentAppearance?.BackColor;
			DataCommentLabelAppearanceBorderColor = rtAllPowerResult.GraphDef.CommentIndicatorAppearance?.BackColor;
			ChartType = rtGraphDef.ChartType;

			var _tooltipBehavior = new ChartTooltipBehavior();
			_tooltipBehavior.Position = Syncfusion.UI.Xaml.Charts.TooltipPosition.Pointer;
			_tooltipBehavior.Style = Resources["TooltipStyle"] as System.Windows.Style; // Tooltip style defined in xaml
			rtChart.Behaviors.Add(_tooltipBehavior);

			// CommentText is never left null: it takes the dataset's comment list only when that
			// list has entries, else a new empty list.
			if (rtAllPowerResult.StarDataset?.CommentText?.Count > 0)
			{
				CommentText = rtAllPowerResult.StarDataset.CommentText;
			}
			else
			{
				CommentText = new List<LanravanDataText>();
			}

			ShowCommentAppearance = rtAllPowerResult.GraphDef.ShowCommentAppearance;
			ShowCommentIndicatorAppearance = rtAllPowerResult.GraphDef.ShowCommentIndicatorAppearance;

			IsAbc = true;
			// The number of ABC columns is taken from the dataset's row count, not from
			// pmOcColumnDataIn.
			NrAbcCols = rtAllPowerResult.StarDataset.Rows.Length;

			chartLegend.Visibility = Visibility.Collapsed; // ska inte synas

			var _primaryAxis = new CategoryAxis();
			_primaryAxis.Header = "";
			_primaryAxis.HeaderPosition = Syncfusion.UI.Xaml.Charts.AxisHeaderPosition.Far;

			_primaryAxis.LabelsIntersectAction = rtGraphDef.AxisLabelsIntersectAction;

			// An angle of 0 leaves the axis default rotation untouched.
			if (pmGraphDef.XAxisLableAngle != 0)
			{
				_primaryAxis.LabelRotationAngle = pmGraphDef.XAxisLableAngle;
			}

			_primaryAxis.ShowGridLines = rtGraphDef.ShowXGrid;

			DefineCategoryAxisFromAppearance(_primaryAxis, pmGraphDef.XAxisAppearance);

			_primaryAxis.Visibility = rtGraphDef.ShowXAxis ? Visibility.Visible : Visibility.Collapsed;
			rtChart.PrimaryAxis = _primaryAxis;

			var _secondialAxis = new NumericalAxis();
			_secondialAxis.Header = "";
			_secondialAxis.ShowOrigin = false;

			// The plot offset equals the Y axis font size in points, which pads the axis ends by
			// about one label height.
			_secondialAxis.PlotOffset = rtGraphDef.YAxisAppearance.FontData.SizeInPoints;

			_secondialAxis.ShowGridLines = rtGraphDef.ShowYGrid;

			// Y axis formatstring + maxscale
			rtYLabelFormatString = FormatString; // formatstring based on number of decimals

			// Format precedence is an explicit YAxisFormat first, then a format built from
			// NrAxisDecimals when it is 0 or more, and otherwise the default FormatString. For
			// example, an empty YAxisFormat with NrAxisDecimals 2 uses GetFormatString(2).
			if (!String.IsNullOrEmpty(pmGraphDef.YAxisFormat))
			{
				rtYLabelFormatString = pmGraphDef.YAxisFormat;
			}
			else if (pmGraphDef.NrAxisDecimals > -1)
			{
				rtYLabelFormatString = GetFormatString(pmGraphDef.NrAxisDecimals);
			}

			_secondialAxis.LabelFormat = rtYLabelFormatString;

			// Each created Y label passes through YAxis_LabelCreated.
			_secondialAxis.LabelCreated += new EventHandler<LabelCreatedEventArgs>(YAxis_LabelCreated);

			DefineNumericalAxisFromAppearance(_secondialAxis, pmGraphDef.YAxisAppearance);
			_secondialAxis.Visibility = rtGraphDef.ShowYAxis && rtGraphDef.ShowYScale ? Visibility.Visible : Visibility.Collapsed;
			// Only the maximum is fixed here; the minimum is left to the axis.
			if (rtGraphDef.YAxisScalingType == EAxisScalingType.Fixed) // helt manuell
			{
				_secondialAxis.Maximum = rtGraphDef.MaxYScale;
			}

			rtChart.SecondaryAxis = _secondialAxis;


			// Three series for ABC, four when pmIsAbcdIn is true. The series count must match the
			// number of brushes added to the colour model below.
			int _seriesSize = 3;
			if (pmIsAbcdIn) // Abcd size for the css graphics(planned/expected outcome, target value and out come)
			{
				_seriesSize = 4;
			}

			ChartColorModel _cmOrig = GetCustomColors(out ChartColorPalette _cp);

			for (int i = 0; i < _seriesSize; i++)
			{
				// Sample see http://www.syncfusion.com/faq/wpf/chart/how-to-use-custom-palette-in-wpf-chart
				ArgbColor _argbColor = GetSeriesColor(_cmOrig, i);
				// Labels are centred when adornments are placed top and bottom, and drawn inside
				// the segment otherwise.
				AdornmentsPosition _adornmentsPosition = GetAdornmentsPosition(rtGraphDef.ChartType);
				AdornmentsLabelPosition _labelPosition = _adornmentsPosition == AdornmentsPosition.TopAndBottom ? AdornmentsLabelPosition.Center : AdornmentsLabelPosition.Inner;

				// Only ClusteredColumn and ClusteredBar produce series. For any other chart type
				// the loop adds nothing.
				if (pmGraphDef.ChartType == EChartType.ClusteredColumn)
				{
					var series = new StackingColumnSeries();
					series.ItemsSource = pmOcColumnDataIn;
					series.XBindingPath = nameof(ColumnDataModel.ColCaption);
					// Series i plots the i-th entry of each column's RowValues against its
					// ColCaption. For example, the fourth ABCD series binds to "RowValues[3]".
					series.YBindingPath = String.Format("RowValues[{0}]", i);

					series.AdornmentsInfo = SetSeriesAdornmentsInfos(FormatString, _labelPosition, _adornmentsPosition, false, null, _argbColor);
					if (!isPreview)
					{
						series.MouseDown -= OnChart_MouseDown;
						series.MouseDown += OnChart_MouseDown;
					}

					series.ShowTooltip = rtGraphDef.ShowTooltip;
					ChartTooltip.SetShowDuration(series, TooltipDuration);
					series.TooltipTemplate = TooltipDataTemplateFromXAML;
					rtChart.Series.Add(series);
					// continue skips the bar check, since one series has already been added for
					// this index.
					continue;
				}

				if (pmGraphDef.ChartType == EChartType.ClusteredBar) // BarType
				{
					var _series = new StackingBarSeries()
					{
						ItemsSource = pmOcColumnDataIn,
						XBindingPath = nameof(ColumnDataModel.ColCaption),
						YBindingPath = String.Format("RowValues[{0}]", i)
					};

					_series.AdornmentsInfo = SetSeriesAdornmentsInfos(FormatString, _labelPosition, _adornmentsPosition, false, null, _argbColor);
					if (!isPreview)
					{
						_series.MouseDown -= OnChart_MouseDown;
						_series.MouseDown += OnChart_MouseDown;
					}

					_series.ShowTooltip = rtGraphDef.ShowTooltip;
					ChartTooltip.SetShowDuration(_series, TooltipDuration);
					_series.TooltipTemplate = TooltipDataTemplateFromXAML;

					rtChart.Series.Add(_series);
				}

			}

			// Brushes are added in class order A, B, C and then D, matching series indexes 0 to 3.
			// The custom palette gives each series its class colour and replaces the colours used
			// for adornments above.
			ChartColorModel colorModel = new ChartColorModel();
			colorModel.CustomBrushes.Add(new System.Windows.Media.SolidColorBrush(
				System.Windows.Media.Color.FromArgb(
						pmGraphDef.AbcdDef.ClassAColor.A, pmGraphDef.AbcdDef.ClassAColor.R,
						pmGraphDef.AbcdDef.ClassAColor.G, pmGraphDef.AbcdDef.ClassAColor.B)));

			colorModel.CustomBrushes.Add(new System.Windows.Media.SolidColorBrush(
				System.Windows.Media.Color.FromArgb(
						pmGraphDef.AbcdDef.ClassBColor.A, pmGraphDef.AbcdDef.ClassBColor.R,
						pmGraphDef.AbcdDef.ClassBColor.G, pmGraphDef.AbcdDef.ClassBColor.B)));

			colorModel.CustomBrushes.Add(new System.Windows.Media.SolidColorBrush(
				System.Windows.Media.Color.FromArgb(
						pmGraphDef.AbcdDef.ClassCColor.A, pmGraphDef.AbcdDef.ClassCColor.R,
						pmGraphDef.AbcdDef.ClassCColor.G, pmGraphDef.AbcdDef.ClassCColor.B)));

			if (pmIsAbcdIn)
			{
				colorModel.CustomBrushes.Add(new System.Windows.Media.SolidColorBrush(
				System.Windows.Media.Color.FromArgb(
						pmGraphDef.AbcdDef.ClassDColor.A, pmGraphDef.AbcdDef.ClassDColor.R,
						pmGraphDef.AbcdDef.ClassDColor.G, pmGraphDef.AbcdDef.ClassDColor.B)));
			}

			rtChart.Palette = ChartColorPalette.Custom;
			rtChart.ColorModel = colorModel;

		}
		catch (Exception e)
		{
			Logger.Log(e);
		}
	}

	private void ChartLegend_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
	{
		// Right-clicking the legend turns off toggling series visibility from legend items.
		chartLegend.ToggleSeriesVisibility = false;
	}
}
