/*
 * Builds the map view's context menus and drives its choropleth heat map. InitHeatmapDevExpress
 * resets the shared RangeStops and RangeColors, asks GetColorizerValueProvider for one value per
 * region caption, then has LoadMapAndRanges load either the default map or a region map from
 * zipped KML and fill both collections before they go into the colorizer. Setting IsMapDrilledDown
 * swaps in a new context menu and enables or disables saving. ContextMenu_Opened fills the key
 * figure submenu of that menu each time it opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Helpers;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.SyncfusionControls.Helpers;
using GalmeVo.WPF.Presentation.Helpers;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Document;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Result;
using BelveRio.Infrastructure;
using VelnoNia.CtrlInterfaces;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls.Map;

namespace SolriNia.WPF.Map;

public partial class MapViewControl : UserControl, IDisposable, IMapViewControl, IViewControl, ITreeNavigator
{
	/// <summary>
	/// Refills the submenu tagged "KeyFigures" on every open, so it shows the current state of
	/// colsInfo; only the first item with that tag is handled because of the break.
	/// </summary>
	private void ContextMenu_Opened(object sender, RoutedEventArgs e)
	{
		if (!(sender is ContextMenu contextMenu))
		{
			return;
		}
		foreach (object item in contextMenu.Items)
		{
			if (!(item is MenuItem menuItem) || menuItem.Tag == null || menuItem.Tag.ToString() != "KeyFigures")
			{
				continue;
			}
			// Clearing first keeps repeated opens from adding the same key figures again.
			menuItem.Items.Clear();
			foreach (KeyValuePair<int, string> keyFigure in colsInfo.ListKeyFigures)
			{
				MenuItem keyFigureItem = new MenuItem
				{
					Header = keyFigure.Value,
					Tag = keyFigure.Key
				};
				// The active key figure is shown disabled, in light weight and with a localized
				// suffix, and gets no click handler, so it cannot be picked again; every other
				// entry carries its key in Tag for KeyFigure_Click.
				if (keyFigure.Key == colsInfo.IndexKeyFigure)
				{
					keyFigureItem.IsEnabled = false;
					keyFigureItem.Header = (keyFigureItem.Header?.ToString() ?? "") + "KeyFigureActiv".GetLocalized();
					keyFigureItem.FontWeight = FontWeights.Light;
					keyFigureItem.Width = 400.0;
				}
				else
				{
					keyFigureItem.Click += KeyFigure_Click;
				}
				menuItem.Items.Add(keyFigureItem);
			}
			break;
		}
	}

	/// <summary>
	/// Unhooks the opening handler from the menu currently on mapDocument before building a new
	/// one, so only the returned menu resets _blockNextSelectionEvent; the caller decides where the
	/// result is attached.
	/// </summary>
	private ContextMenu CreateContextMenuForRuntime()
	{
		if (mapDocument?.ContextMenu != null)
		{
			mapDocument.ContextMenu.ContextMenuOpening -= contextMenu_ContextMenuOpening;
		}
		ContextMenu contextMenu = new ContextMenu();
		contextMenu.ContextMenuOpening += contextMenu_ContextMenuOpening;
		contextMenu.Items.Add(new Separator
		{
			Width = 250.0,
			Margin = new Thickness(-30.0, 0.0, 0.0, 0.0)
		});
		MenuItem adHocAnalysisItem = new MenuItem
		{
			Header = "AdHocAnalysis".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE9F9")
		};
		adHocAnalysisItem.Click += AdHocAnalysisItemOnClick;
		contextMenu.Items.Add(adHocAnalysisItem);
		MenuItem fitToPageItem = new MenuItem
		{
			Header = "MapFitToPage".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE9A6")
		};
		fitToPageItem.Click += FitToPage_Click;
		contextMenu.Items.Add(fitToPageItem);
		MenuItem showLabelsItem = new MenuItem
		{
			Header = "MapsShowLables".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE932")
		};
		showLabelsItem.Click += ToggleLablesOnOff_Click;
		contextMenu.Items.Add(showLabelsItem);
		contextMenu.Items.Add(new Separator
		{
			Width = 250.0,
			Margin = new Thickness(-30.0, 0.0, 0.0, 0.0)
		});
		MenuItem recalculateItem = new MenuItem
		{
			Header = "Recalculate".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE72C")
		};
		recalculateItem.Click += MenuItemRecalculate_ClickAsync;
		contextMenu.Items.Add(recalculateItem);
		return contextMenu;
	}

	/// <summary>
	/// Sets the flag to false whenever the menu is about to open, so a block set earlier is not
	/// left in place.
	/// </summary>
	private void contextMenu_ContextMenuOpening(object? sender, ContextMenuEventArgs e)
	{
		_blockNextSelectionEvent = false;
	}

	private async void MenuItemRowSubset_ClickAsync(object sender, RoutedEventArgs e)
	{
		await rtResultViewControl.RowSubset();
	}

	private async void MenuItemColSubset_ClickAsync(object sender, RoutedEventArgs e)
	{
		await rtResultViewControl.ColumnSubset();
	}

	private async void MenuItemRecalculate_ClickAsync(object sender, RoutedEventArgs e)
	{
		// Recalculates the current result in StarDataset mode against the temporary data source,
		// with pmIndicateChange turned off.
		await rtQueryHelper.StartRecalc(this, ActualAllPowerResult, RecalcStarAllPower.ERecalcStarAllPower.StarDataset, rtAllPowerResult.TempDataSource, pmIndicateChange: false);
	}

	private async void MenuItemOptions_ClickAsync(object sender, RoutedEventArgs e)
	{
		// The handler is async void, so an exception left uncaught here would be raised on the
		// dispatcher; it is logged instead.
		try
		{
			await TreeNavigatorOptionsHelperAsync(true);
		}
		catch (Exception value)
		{
			Logger.Log(value);
		}
	}

	/// <summary>
	/// Builds the dashboard menu with nested Data and Object submenus; the Ad-hoc analysis entry
	/// carries this control in its Tag.
	/// </summary>
	private ContextMenu GetContextMenuForDashboard()
	{
		ContextMenu contextMenu = new ContextMenu();
		MenuItem dynamicRowSubsetItem = new MenuItem
		{
			Header = "DynamicSubsetRows".GetLocalized()
		};
		dynamicRowSubsetItem.Click += MenuItemRowSubset_ClickAsync;
		contextMenu.Items.Add(dynamicRowSubsetItem);
		MenuItem dynamicColSubsetItem = new MenuItem
		{
			Header = "DynamicSubsetColumns".GetLocalized()
		};
		dynamicColSubsetItem.Click += MenuItemColSubset_ClickAsync;
		contextMenu.Items.Add(dynamicColSubsetItem);
		MenuItem dataItem = new MenuItem
		{
			Header = "Data".GetLocalized()
		};
		MenuItem headerElementsItem = new MenuItem
		{
			Header = "HeaderElements".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE737")
		};
		headerElementsItem.Click += MenuItemRowSubset_ClickAsync;
		dataItem.Items.Add(headerElementsItem);
		MenuItem rowSubsetItem = new MenuItem
		{
			Header = "RowSubset".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE94E")
		};
		rowSubsetItem.Click += MenuItemRowSubset_ClickAsync;
		dataItem.Items.Add(rowSubsetItem);
		MenuItem colSubsetItem = new MenuItem
		{
			Header = "ColSubset".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE769")
		};
		colSubsetItem.Click += MenuItemColSubset_ClickAsync;
		dataItem.Items.Add(colSubsetItem);
		contextMenu.Items.Add(dataItem);
		contextMenu.Items.Add(new Separator());
		MenuItem recalculateItem = new MenuItem
		{
			Header = "Recalculate".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE72C")
		};
		recalculateItem.Click += MenuItemRowSubset_ClickAsync;
		contextMenu.Items.Add(recalculateItem);
		contextMenu.Items.Add(new Separator());
		MenuItem objectItem = new MenuItem
		{
			Header = "Object".GetLocalized()
		};
		objectItem.Click += MenuItemRowSubset_ClickAsync;
		MenuItem increaseObjectSizeItem = new MenuItem
		{
			Header = "IncreaseObjectSize".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE8A3")
		};
		increaseObjectSizeItem.Click += MenuItemRowSubset_ClickAsync;
		objectItem.Items.Add(increaseObjectSizeItem);
		MenuItem decreaseObjectSizeItem = new MenuItem
		{
			Header = "DecreaseObjectSize".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE71F")
		};
		decreaseObjectSizeItem.Click += MenuItemRowSubset_ClickAsync;
		objectItem.Items.Add(decreaseObjectSizeItem);
		MenuItem bringToFrontItem = new MenuItem
		{
			Header = "BringToFront".GetLocalized()
		};
		bringToFrontItem.Click += MenuItemRowSubset_ClickAsync;
		objectItem.Items.Add(bringToFrontItem);
		MenuItem infosItem = new MenuItem
		{
			Header = "Infos".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE946")
		};
		infosItem.Click += MenuItemRowSubset_ClickAsync;
		objectItem.Items.Add(infosItem);
		contextMenu.Items.Add(objectItem);
		MenuItem buildActionsItem = new MenuItem
		{
			Header = "BuildActions".GetLocalized()
		};
		buildActionsItem.Click += MenuItemRowSubset_ClickAsync;
		contextMenu.Items.Add(buildActionsItem);
		MenuItem saveItem = new MenuItem
		{
			Header = "Save".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE74E")
		};
		saveItem.Click += MenuItemRowSubset_ClickAsync;
		contextMenu.Items.Add(saveItem);
		contextMenu.Items.Add(new Separator());
		MenuItem adHocAnalysisItem = new MenuItem
		{
			Header = "AdHocAnalysis".GetLocalized(),
			Icon = GeneralHelper.TextBlockSegoe("\uE9F9")
		};
		adHocAnalysisItem.Tag = this;
		adHocAnalysisItem.Click += MenuItemRowSubset_ClickAsync;
		contextMenu.Items.Add(adHocAnalysisItem);
		return contextMenu;
	}

	public bool IsMapDrilledDown
	{
		get
		{
			return _isMapDrilledDown;
		}
		// Each assignment disables Save and the toolbox while drilled down and replaces
		// mapDocument.ContextMenu, subscribing ContextMenu_Opened to the new menu. In runtime mode
		// the menu is always built with false; otherwise with the negated drill state.
		private set
		{
			_isMapDrilledDown = value;
			rtDocumentViewControl.ToolBar.BtnSave.IsEnabled = !_isMapDrilledDown;
			rtDocumentViewControl.ToolBox.IsEnabled = !_isMapDrilledDown;
			if (!_isRuntimeModeOn)
			{
				mapDocument.ContextMenu = CreateContextMenu(!_isMapDrilledDown);
				mapDocument.ContextMenu.Opened += ContextMenu_Opened;
			}
			else
			{
				mapDocument.ContextMenu = CreateContextMenu(false);
				mapDocument.ContextMenu.Opened += ContextMenu_Opened;
			}
		}
	}

	public MapRanges ActualRegionMap { get; set; }

	private void InitHeatmapDevExpress(int keyFigure = 0)
	{
		RangeStops = new DoubleCollection();
		RangeColors = new DevExpress.Xpf.Map.ColorCollection();
		ColorizerValueProviderByName colorizerValueProviderByName = GetColorizerValueProvider(keyFigure);
		// An empty name tells LoadMapAndRanges to load the default map.
		string regionName = string.Empty;
		if (HeatMapLastRegionName != null)
		{
			regionName = HeatMapLastRegionName;
		}
		_blockNextSelectionEvent = false;
		// LoadMapAndRanges fills RangeStops and RangeColors in place, so they must exist before
		// the colorizer below takes them.
		LoadMapAndRanges(regionName, RangeStops, RangeColors);
		_mainMapLayer.Colorizer = new DevExpress.Xpf.Map.ChoroplethColorizer
		{
			ValueProvider = colorizerValueProviderByName,
			RangeStops = RangeStops,
			Colors = RangeColors
		};
		foreach (DevExpress.Xpf.Map.MapItem displayItem in _mainMapLayer.Data.DisplayItems)
		{
			_ = (DevExpress.Xpf.Map.MapShape)displayItem;
		}
		if (rtMapDef.ShowMapLegend)
		{
			// A missing legend background is written back into rtMapDef, so later calls reuse the
			// same default.
			if (rtMapDef.BackGroundColorLegend == null)
			{
				rtMapDef.BackGroundColorLegend = new ArgbColor(102, 102, 102, 255);
			}
			DevExpress.Xpf.Map.ColorListLegend colorListLegend = new DevExpress.Xpf.Map.ColorListLegend();
			colorListLegend.Layer = _mainMapLayer;
			// The header uses the dataset column at keyFigure, so keyFigure must be a valid index
			// into Cols.
			colorListLegend.Header = rtAllPowerResult.StarDataset.Cols[keyFigure].Text;
			colorListLegend.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtMapDef.BackGroundColorLegend);
			colorListLegend.ToolTip = "MapRangesTooltip".GetLocalized();
			colorListLegend.Alignment = DevExpress.Xpf.Map.LegendAlignment.TopRight;
			mapControl.Legends.Clear();
			mapControl.Legends.Add(colorListLegend);
		}
		else
		{
			mapControl.Legends.Clear();
		}
		tbMapHeader.Visibility = (rtMapDef.ShowColumnDim ? Visibility.Visible : Visibility.Collapsed);
		if (rtMapDef.ShowColumnDim)
		{
			tbMapHeader.Text = rtAllPowerResult.StarDataset.Cols[keyFigure].Text ?? "";
			// A null or empty background color gives the header a transparent background.
			if (rtMapDef.BackGroundColor?.isEmpty == false)
			{
				tbMapHeader.Background = StyleHelper.GetSolidColorBrushFromArgbColor(rtMapDef.BackGroundColor);
			}
			else
			{
				tbMapHeader.Background = new SolidColorBrush(Colors.Transparent);
			}
		}
	}

	/// <summary>
	/// Maps each row caption to a scaled value for the colorizer and fills Values4Tooltip with the
	/// matching unit text. Every caption starts at 0, so regions without data still get a value.
	/// For example, Val 12.5 with ScaleFactor 1000 colors as 12500, while the tooltip shows 12.5
	/// formatted with NumberDecimals.
	/// </summary>
	private ColorizerValueProviderByName GetColorizerValueProvider(int starDataColColIndex = 0)
	{
		StarDataset starDataset = ActualAllPowerResult.StarDataset;
		Dictionary<string, double> dictionary = new Dictionary<string, double>(starDataset.Cols.Length);
		double scaleFactor = ActualAllPowerResult.StarDataset.ScaleFactor;
		Values4Tooltip = new Dictionary<string, string>();
		foreach (ColRowDefinition row in starDataset.Rows)
		{
			if (!dictionary.ContainsKey(row.Caption))
			{
				dictionary.Add(row.Caption, 0.0);
			}
		}
		int? rowCount;
		if (starDataset != null)
		{
			rowCount = starDataset.DataRows?.Count;
			// Used only when there are at least two data rows; a null count compares as false, and
			// a single data row falls through to the text rows.
			if (rowCount > 1)
			{
				for (int i = 0; i < starDataset.DataRows.Count; i++)
				{
					StarDataRow starDataRow = starDataset.DataRows[i];
					// The caption comes through RowNumber. For a repeated caption the last value
					// wins in the dictionary, while the tooltip keeps the first.
					string caption = starDataset.Rows[starDataRow.RowNumber].Caption;
					StarDataCol starDataCol = starDataRow.StarDataCols.Where((StarDataCol col) => col.Col == starDataColColIndex).FirstOrDefault();
					if (starDataCol != null)
					{
						dictionary[caption] = starDataCol.Val * scaleFactor;
						if (!Values4Tooltip.ContainsKey(caption))
						{
							string text = starDataCol.Val.ToString(GetFormatString(rtAllPowerResult.StarDataset.NumberDecimals), GalmeVo.WPF.Localization.LanguageHelper.NumberFormatInfo);
							Values4Tooltip.Add(caption, starDataset.UnitTitle + " " + text);
						}
					}
				}
				return new ColorizerValueProviderByName(dictionary);
			}
		}
		if (starDataset != null)
		{
			rowCount = starDataset.TextRows?.Count;
			// The text-row path also needs at least two rows and pairs text row j with Rows[j]
			// directly.
			if (rowCount > 1)
			{
				for (int j = 0; j < starDataset.TextRows.Count; j++)
				{
					StarTextRow starTextRow = starDataset.TextRows[j];
					string caption = starDataset.Rows[j].Caption;
					// Reads the second text column with the current culture. If parsing fails, the
					// dictionary entry keeps its earlier value, but the tooltip is still added
					// using result, which TryParse sets to 0.
					if (double.TryParse(starTextRow.StarTextCols[1].Text, out var result))
					{
						dictionary[caption] = result * scaleFactor;
					}
					if (!Values4Tooltip.ContainsKey(caption))
					{
						// N1 rounds to one decimal, so 3.456 appears as 3.5 with the current
						// culture's separators.
						Values4Tooltip.Add(caption, $"{starDataset.UnitTitle} {result:N1}");
					}
				}
			}
		}
		return new ColorizerValueProviderByName(dictionary);
	}

	private void LoadMapAndRanges(string mapName, DoubleCollection rangeStops, DevExpress.Xpf.Map.ColorCollection rangeColors)
	{
		// A blank name or the default region name loads the main layer and leaves drill-down.
		if (string.IsNullOrWhiteSpace(mapName) || string.Equals(mapName, _defaultRegionName))
		{
			IsMapDrilledDown = false;
			LoadMainMapLayerData();
			// Opening the lowest range down to -1E+308 keeps values below its original start
			// inside the first range; this needs at least one range.
			rtAllPowerResult.MapDef.MapRanges.Ranges[0].FromValue = -1E+308;
			FillRanges(rtAllPowerResult.MapDef.MapRanges, rangeStops, rangeColors);
		}
		else
		{
			// Without any region maps, or without a match below, the method returns with the layer
			// unchanged and both collections left empty.
			if (!(rtMapDef.MapRangesList?.Any() ?? false))
			{
				return;
			}
			// Matches case-insensitively by substring in SvgName and takes the first hit, so
			// "north" would select "NORTHEAST".
			ActualRegionMap = rtMapDef.MapRangesList?.Where((MapRanges x) => x.SvgName.ToUpper().Contains(mapName.ToUpper()))?.FirstOrDefault();
			if (ActualRegionMap == null)
			{
				return;
			}
			colsInfo.CheckCoordinates = ActualRegionMap.CheckCoordinates;
			try
			{
				using (MemoryStream memoryStream = new MemoryStream(ActualRegionMap.SvgBytes))
				{
					using ZipArchive zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Read, leaveOpen: false);
					// Uses the first entry whose name ends with ".kml", compared case-sensitively.
					// If there is none, the Open call throws and the catch below shows the
					// message.
					using (Stream stream = zipArchive.Entries.FirstOrDefault((ZipArchiveEntry x) => x.Name.EndsWith(".kml"))!.Open())
					{
						using MemoryStream memoryStream2 = new MemoryStream();
						// Copies the entry into its own stream and rewinds it, because CopyTo
						// leaves the position at the end and the adapter reads from the current
						// position.
						stream.CopyTo(memoryStream2);
						memoryStream2.Position = 0;
						DevExpress.Xpf.Map.KmlFileDataAdapter kmlFileDataAdapter = new DevExpress.Xpf.Map.KmlFileDataAdapter();
						kmlFileDataAdapter.ShapesLoaded += OnDataAdapterShapesLoaded;
						kmlFileDataAdapter.LoadFromStream(memoryStream2);
						_mainMapLayer.Data = kmlFileDataAdapter;
					}
					// Set only after the layer has new data, so the rebuilt menu and the disabled
					// Save match the region map.
					IsMapDrilledDown = true;
					mapControl.ZoomLevel = ActualRegionMap.Zoom;
					// A start latitude of exactly 0 counts as unset, so the layer is fit to view
					// with 0.15 padding; otherwise the map centers on the stored point at the
					// configured zoom.
					if (ActualRegionMap.StartLattitude == 0.0)
					{
						mapControl.ZoomToFitLayerItems(new DevExpress.Xpf.Map.LayerBase[1] { _mainMapLayer }, 0.15);
					}
					else
					{
						mapControl.CenterPoint = new DevExpress.Xpf.Map.GeoPoint(ActualRegionMap.StartLattitude, ActualRegionMap.StartLongitude);
					}
				}
				// Fills the ranges from the region's own definitions, not from the main map's.
				FillRanges(ActualRegionMap, rangeStops, rangeColors);
			}
			catch (Exception ex)
			{
				// The error dialog is not awaited, so the method returns at once. Drill state
				// stays as it was before the failing step.
				_ = _dialogService.ShowDialogWithResultAsync(new DialogPar
				{
					DialogType = DialogType.Ok,
					DialogIcon = DialogIcon.Error,
					Content = ex.Message,
					CanResize = false
				});
			}
		}
	}
}
