/*
 * Lets the user manage named map color scales, each an ordered list of at most 15 ARGB colors, and
 * edit the colors of the selected scale in a grid. SetData and SetStarHelper store references, and
 * Init then loads the scale list from the settings and fills the combo box and grid; SetData must
 * come before Init. The combo box picks the current scale into MapColorRange, and
 * FillMapColorsGrid rebuilds the grid rows from its MapColors. Every grid action (add, delete,
 * move, recolor, reset to defaults) changes MapColors first and then rebuilds the grid, so grid
 * rows and list entries stay in the same order. UpdateData writes the list back into the settings
 * and hands them to a callback.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Wiring;
using BelveRio.Commanding;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using log4net;
using Microsoft.Win32.SafeHandles;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using Unity;
using Color = System.Drawing.Color;
using GridColumn = Syncfusion.UI.Xaml.Grid.GridColumn;
using PrinoVia.Helpers;


namespace GalmeVo.WPF.Config.Controls
{
    /// <summary>
    /// Interaction logic for ConfiguratorTemplatesMap.xaml
    /// </summary>
    public partial class ConfiguratorTemplatesMap : UserControl, IConfiguratorTemplatesMap, ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        #region Fields

        /// <summary>
        /// Resolved from the Unity container in the constructor and used for every confirmation,
        /// rename, add, color and icon dialog, each awaited synchronously before the handler
        /// continues.
        /// </summary>
        private readonly IDialogService _dialogService;

        private StarHelper rtStarHelper;

        /// <summary>
        /// Settings object given by SetData; Init reads its scale list and UpdateData writes the
        /// list back into it.
        /// </summary>
        private StarGenSettings rtStarGenSettings;

        /// <summary>
        /// Rows bound to the grid, rebuilt on every FillMapColorsGrid call with one entry per color
        /// of the current scale, in the same order. Handlers map a clicked row back to MapColors by
        /// its position in this collection.
        /// </summary>
        private ObservableCollection<MapRangeOrTrafficLightEntry> rtOcMapColorsEntries;

        #endregion


/// <summary>
/// Init assigns the settings' own list to this property, so adds, removes and renames change that
/// list directly. UpdateData still writes the reference back, which matters once a new list has
/// been created here.
/// </summary>
public List<MapColorRange> MapColorRangesList
{
    get;
    set;

}



/// <summary>
/// The scale currently shown in the grid. It refers to an element of MapColorRangesList, so edits
/// to its MapColors change the stored scale, except when the list is empty and FillDialog sets a
/// detached empty instance.
/// </summary>
public MapColorRange MapColorRange { get; set; }



/// <summary>
/// Value returned by CheckUpdateData; it starts as true.
/// </summary>
private bool ThresholdsAreUnique = true;



/// <summary>
/// Commands are exposed publicly so bindings can reach them; each receives the clicked grid row
/// entry as its parameter.
/// </summary>
public ICommand IconButtonCommand { get; private set; }

public ICommand ColorButtonCommand { get; private set; }

public ICommand DeleteIconButtonCommand { get; private set; }


public ConfiguratorTemplatesMap()
{

    InitializeComponent();

    // The dialog service comes from the application container rather than through the constructor,
    // so the control can be created without arguments.
    _dialogService = GalmeVo.WPF.Wiring.WpfContainerManager.Container.Resolve<IDialogService>();
    IconButtonCommand = new RelayCommand<object>(IconButtonCommandExecute);
    ColorButtonCommand = new RelayCommand<object>(ColorButtonCommandExecute);
    DeleteIconButtonCommand = new RelayCommand<object>(DeleteIconButtonCommandExecute);


}

public void SetData(StarGenSettings starGenSettings)
{
    rtStarGenSettings = starGenSettings;
}



public void SetStarHelper(StarHelper pmStarHelper)
{
    rtStarHelper = pmStarHelper;
}

/// <summary>
/// The callback receives the same settings instance given to SetData, after the scale list has been
/// stored on it.
/// </summary>
public void UpdateData(Action<StarGenSettings> afterUpdateAction)
{
    
    rtStarGenSettings.MapColorRangesList = MapColorRangesList;
    afterUpdateAction(rtStarGenSettings);
}

public void UpdateDataTileControl()
{
    
}

/// <summary>
/// Requires SetData to have run, since it reads from rtStarGenSettings.
/// </summary>
public void Init()
{
    MapColorRangesList = rtStarGenSettings.MapColorRangesList;

    // With -1 and no name, FillDialog selects the first scale in name order when any exist.
    FillDialog(-1);


}



/// <summary>
/// The settings host can call this before UpdateData to find out whether the edited data may be
/// taken.
/// </summary>
public bool CheckUpdateData()
{
    return ThresholdsAreUnique;
}

/// <summary>
/// Builds an eight-color scale that runs from light green through dark green and then from
/// orange-red to maroon. ArgbColor is constructed with R, G, B and then A, so each System.Drawing
/// color's channels are passed in that order. InitFromSLButton_Click uses only the MapColors of the
/// result.
/// </summary>
private MapColorRange CreateSLPlusColorRange()
{
    var range = new MapColorRange() { Name = "DefaultStarlightColorRange" };
    range.MapColors = new List<ArgbColor>();
    range.MapColors.Add(new ArgbColor(Color.LightGreen.R, Color.LightGreen.G, Color.LightGreen.B,
        Color.LightGreen.A));
    range.MapColors.Add(new ArgbColor(Color.LimeGreen.R, Color.LimeGreen.G, Color.LimeGreen.B,
        Color.LimeGreen.A));
    range.MapColors.Add(new ArgbColor(Color.Green.R, Color.Green.G, Color.Green.B, Color.Green.A));
    range.MapColors.Add(new ArgbColor(Color.DarkGreen.R, Color.DarkGreen.G, Color.DarkGreen.B,
        Color.DarkGreen.A));
    range.MapColors.Add(new ArgbColor(Color.OrangeRed.R, Color.OrangeRed.G, Color.OrangeRed.B,
        Color.OrangeRed.A));
    range.MapColors.Add(new ArgbColor(Color.Red.R, Color.Red.G, Color.Red.B, Color.Red.A));
    range.MapColors.Add(new ArgbColor(Color.DarkRed.R, Color.DarkRed.G, Color.DarkRed.B,
        Color.DarkRed.A));
    range.MapColors.Add(new ArgbColor(Color.Maroon.R, Color.Maroon.G, Color.Maroon.B,
        Color.Maroon.A));

    return range;
}

/// <summary>
/// Defaults values up to 15 colors
/// </summary>

private MapColorRange DefaultMapColors15()
{
    // Fifteen colors, which is also the most AddButtonClick allows on one scale. Each one is fully
    // opaque (alpha 255).
    var mapColorRange = new MapColorRange();

    mapColorRange.Name = "DefaultMapColors";

    mapColorRange.MapColors = new List<ArgbColor>();

    mapColorRange.MapColors.Add(new ArgbColor(144, 238, 144, 255)); //LightGreen 
    mapColorRange.MapColors.Add(new ArgbColor(50, 205, 50, 255)); //LIMEGreen
    mapColorRange.MapColors.Add(new ArgbColor(0, 140, 0, 255)); //Green
    mapColorRange.MapColors.Add(new ArgbColor(0, 80, 0, 255)); //DarkGreen
    mapColorRange.MapColors.Add(new ArgbColor(154, 205, 50, 255)); //yellowgreen
    mapColorRange.MapColors.Add(new ArgbColor(255, 255, 153, 255)); //gold2
    mapColorRange.MapColors.Add(new ArgbColor(255, 255, 0, 255)); //yellow
    mapColorRange.MapColors.Add(new ArgbColor(255, 215, 0, 255)); //gold
    mapColorRange.MapColors.Add(new ArgbColor(255, 165, 0, 255)); //orange
    mapColorRange.MapColors.Add(new ArgbColor(155, 127, 0, 255)); //darkyellow2
    mapColorRange.MapColors.Add(new ArgbColor(255, 69, 0, 255)); //orangered
    mapColorRange.MapColors.Add(new ArgbColor(255, 99, 71, 255)); //tomato
    mapColorRange.MapColors.Add(new ArgbColor(255, 127, 127, 255)); //coral
    mapColorRange.MapColors.Add(new ArgbColor(255, 0, 0, 255)); //red
    mapColorRange.MapColors.Add(new ArgbColor(139, 0, 0, 255)); //darkred

    return mapColorRange;
}

/// <summary>
/// Replaces MapColorRangesList with a new list holding the 15-color scale and then the eight-color
/// scale, so UpdateData is needed to store the new list in the settings.
/// </summary>
private void CreateDefaultMapColorRanges()
{
    MapColorRangesList = new List<MapColorRange>();
    MapColorRangesList.Add(DefaultMapColors15());

    MapColorRangesList.Add(CreateSLPlusColorRange());
}

/// <summary>
/// Rebuilds the combo box with one item per scale, sorted by name, with each item's Tag holding the
/// scale object. When selectedvalue is given, the item with that exact name is selected and becomes
/// MapColorRange; if no name matches, nothing is selected and MapColorRange stays unchanged.
/// Without a name, pmSelectedIndex counts in sorted order, and a negative index falls back to item
/// 0.
/// </summary>
private void FillDialog(int pmSelectedIndex = 0, string selectedvalue = null)
{
    // The handler is detached while items are cleared and selected, so the rebuild does not run it
    // for each change. It is attached again at the end.
    cbAvailableMapRangeDefinitions.SelectionChanged -= AvailableTrafficLightDefinitionsComboboxSelectionChanged;
    cbAvailableMapRangeDefinitions.Items.Clear();
    if (MapColorRangesList?.Count > 0)
    {
        btnDel.IsEnabled = true;
        foreach (var range in from x in MapColorRangesList orderby x.Name select x)
        {
            var item = new ComboBoxItem { Content = range.Name, Tag = range };
            cbAvailableMapRangeDefinitions.Items.Add(item);

            if (selectedvalue != null && range.Name.Equals(selectedvalue))
            {
                item.IsSelected = true;
                MapColorRange = range;
            }
        }

        if (selectedvalue == null)
        {
            if (pmSelectedIndex >= 0)
            {
                cbAvailableMapRangeDefinitions.SelectedIndex = pmSelectedIndex;
                MapColorRange = ((ComboBoxItem)cbAvailableMapRangeDefinitions.Items[pmSelectedIndex]).Tag as MapColorRange;
            }
            else
            {
                var item = (ComboBoxItem)cbAvailableMapRangeDefinitions.Items[0];
                cbAvailableMapRangeDefinitions.SelectedIndex = 0;
                MapColorRange = item.Tag as MapColorRange;
            }
        }
    }
    else
    {
        // With no scales there is nothing to select, so an empty scale takes its place and the
        // delete and rename buttons are turned off.
        MapColorRange = new MapColorRange();
        btnDel.IsEnabled = false;
        btnRenameActionList.IsEnabled = false;
    }

    InitTrafficLight();
    cbAvailableMapRangeDefinitions.SelectionChanged += AvailableTrafficLightDefinitionsComboboxSelectionChanged;
}

/// <summary>
/// Row buttons start disabled because the rebuilt grid has no selection. Removing the handler
/// before adding it keeps a single subscription, however often this runs.
/// </summary>
public void InitTrafficLight()
{
    FillMapColorsGrid();
    MoveUpButton.IsEnabled = false;
    MoveDownButton.IsEnabled = false;
    DeleteRangeButton.IsEnabled = false;
    
    CtlDataGrid.SelectionChanged -= CtlDataGridSelectionChanged;
    CtlDataGrid.SelectionChanged += CtlDataGridSelectionChanged;
}


/// <summary>
/// Setting ItemsSource to null first detaches the grid from the old collection before a new one is
/// built. Each color becomes a row holding its hex string and the Delete32.png icon name.
/// </summary>
private void FillMapColorsGrid()
{
    CtlDataGrid.ItemsSource = null;
    rtOcMapColorsEntries = new ObservableCollection<MapRangeOrTrafficLightEntry>();

    if (MapColorRange?.MapColors?.Count > 0)
    {
        foreach (var micColor in MapColorRange?.MapColors)
        {
            string colorHex = HexStringFromArgb(micColor);

            rtOcMapColorsEntries.Add(new MapRangeOrTrafficLightEntry(0, colorHex, "", "Delete32.png", null, ""));
        }
    }

    CtlDataGrid.RowHeight = 25;
    CtlDataGrid.Columns[0].VerticalAlignment = VerticalAlignment.Center;

    CtlDataGrid.ItemsSource = rtOcMapColorsEntries;

    // Adding is allowed only while the scale holds fewer than 15 colors and at least one scale
    // exists. For example, a scale with 15 colors disables the button.
    AddRangeButton.IsEnabled = (MapColorRange.MapColors.Count < 15 && MapColorRangesList?.Count > 0);
}

/// <summary>
/// Example: ArgbColor(144, 238, 144, 255) gives "#FF90EE90", with alpha first and each channel as
/// two upper-case hex digits.
/// </summary>
private string HexStringFromArgb(ArgbColor color)
{
    // MapColorsCollection Argb info : 255a,255r,0,0 for red
    // Converted to hex : #FFFF0000
    return
        $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
}

/// <summary>
/// Selected row indexes are sorted largest first, so removing one entry does not shift the
/// positions of entries still to be removed. RowIndex counts the header row, which is why
/// ScrollSelectedRowIntoView adds one; the entry removed is therefore RowIndex - 1. For example,
/// with rows 2 and 4 selected, entry 3 is removed and then entry 1. The caller must refill the grid
/// afterwards, since ItemsSource is left null.
/// </summary>
private void DeleteSelectedRows()
{
    if (CtlDataGrid.SelectionController.SelectedRows.Count > 0)
    {
        var indexes = new List<int>();

        foreach (var rowInfo in CtlDataGrid.SelectionController.SelectedRows)
        {
            indexes.Add(rowInfo.RowIndex);
        }

        indexes.Sort(new SolriNia.WPF.Helpers.DescendingIntComparer());
        CtlDataGrid.ItemsSource = null;

        foreach (var index in indexes)
        {
            if (index > -1 && index <= MapColorRange.MapColors.Count)
            {
                MapColorRange.MapColors.RemoveAt(index - 1);
            }
        }
    }
}

private void SelectLastRow()
{
    // With no records, index is -1 and the grid is left without a selection;
    // ScrollSelectedRowIntoView then does nothing.
    int index = CtlDataGrid.View.Records.Count - 1;
    CtlDataGrid.SelectedIndex = index;
    ScrollSelectedRowIntoView();
}


private void ScrollSelectedRowIntoView()
{
    if (CtlDataGrid.SelectedIndex > -1)
    {
        // Adds one to turn a record index into a grid row index that counts the header row.
        CtlDataGrid.ScrollInView(new RowColumnIndex(CtlDataGrid.SelectedIndex + 1, 0));
    }
}

/// <summary>
/// A single selected row can always be deleted, and can move up unless it is first or down unless
/// it is last. For example, with five colors and index 4 selected, only up and delete are enabled.
/// A multi-row selection enables only delete.
/// </summary>
private void CtlDataGridSelectionChanged(object pmSender, GridSelectionChangedEventArgs pmE)
{
    MoveUpButton.IsEnabled = false;
    MoveDownButton.IsEnabled = false;
    DeleteRangeButton.IsEnabled = false;

    if (CtlDataGrid.SelectedItems.Count == 1)
    {
        DeleteRangeButton.IsEnabled = true;
        if (CtlDataGrid.SelectedIndex > 0)
        {
            MoveUpButton.IsEnabled = true;
        }

        if (CtlDataGrid.SelectedIndex < (MapColorRange.MapColors.Count - 1))
        {
            MoveDownButton.IsEnabled = true;
        }

        return;
    }

    if (CtlDataGrid.SelectedItems.Count > 1)
    {
        DeleteRangeButton.IsEnabled = true;
    }
}


/// <summary>
/// Delete Button on the right side of grid
/// </summary>

private void CtlDataGrid_OnRecordDeleted(object pmSender, RecordDeletedEventArgs pmE)
{
    // Removes the selected entries from MapColors and then rebuilds the rows from the changed
    // list.
    DeleteSelectedRows();
    FillMapColorsGrid();
}

private void CtlDataGrid_CurrentCellEndEdit(object pmSender, CurrentCellEndEditEventArgs pmE)
{
}


#region events

private void AvailableTrafficLightDefinitionsComboboxSelectionChanged(object sender, SelectionChangedEventArgs e)
{
    if (cbAvailableMapRangeDefinitions.SelectedItem is not ComboBoxItem comboBoxItem)
    {
        return;
    }

    // The grid is rebuilt from the chosen scale's colors each time the selection changes.
    MapColorRange = comboBoxItem.Tag as MapColorRange;
    FillMapColorsGrid();
}

private void BtnRenameTrafficLightDefinition_Click(object sender, RoutedEventArgs e)
{
    if (cbAvailableMapRangeDefinitions.SelectedItem is not ComboBoxItem comboBoxItem)
    {
        return;
    }

    // The existing names, including the current one, are given to the rename dialog. Its
    // CanExecuteOkFunc decides when OK is available.
    List<string> nameList = new List<string>();

    foreach (var data in MapColorRangesList)
    {
        nameList.Add(data.Name);
    }

    var colorRange = comboBoxItem.Tag as MapColorRange;
    var stvm = new SimpleAddOrRename("RenameTrafficLight");
    stvm.Init(colorRange.Name, false, null);
    stvm.SetData(nameList, 0);

    var dr = _dialogService.ShowDialogWithResultAsync(new DialogPar
    {
        DialogType = DialogType.RenameCancel,
        Content = stvm,
        Width = 500,
        CanResize = false,
        CanMaximize = false,
        CanExecuteOkFunc = stvm.CanExecuteOkFunc
    }).ConfigureAwait(true).GetAwaiter().GetResult();
    
    if (dr == DialogResult.Ok)
    {
        // The name is changed on the stored scale object itself. FillDialog then reselects it by
        // name, because sorting may move it to another position.
        colorRange.Name = stvm.GetData();
        FillDialog(0,colorRange.Name);
    }
}

private void AddTrafficLightDefinitionButtonClick(object pmSender, RoutedEventArgs pmE)
{
    // When no scales exist, the user is first offered the two built-in scales. Accepting creates
    // them and ends the handler, and declining goes on to the normal add dialog.
    if (MapColorRangesList == null || MapColorRangesList.Count == 0)
    {
        var dr = _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
            DialogType = DialogType.OkCancel,
            Content = "CreateDefaultMapColorRanges".GetLocalized(),
            IsLocalized = false,
            DialogIcon = BelveRio.Infrastructure.DialogIcon.Information,
            Width = 500
        }).ConfigureAwait(true).GetAwaiter();

        if (dr.GetResult() == DialogResult.Ok)
        {
            CreateDefaultMapColorRanges();
            FillDialog();
            return;
        }
    }

    var nameList = new List<string>();
    string defAsrName;

    if (MapColorRangesList?.Count > 0)
    {
        foreach (var data in MapColorRangesList)
        {
            nameList.Add(data.Name);
        }

        // The suggested name counts one past the current number of scales; for example, with two
        // scales it is "MapColorRange3".
        defAsrName = $"MapColorRange{MapColorRangesList.Count + 1}";
    }
    else
    {
        defAsrName = "MapColorRange";
    }

    var stvm = new SimpleAddOrRename("AddMapColorRange");
    stvm.Init(defAsrName, true, "CreateClonePlanner");
    stvm.SetData(nameList, 0);

    var dr2 = _dialogService.ShowDialogWithResultAsync(new DialogPar
    {
        DialogType = DialogType.AddCancel,
        Content = stvm,
        DialogIcon = BelveRio.Infrastructure.DialogIcon.Information,
        Width = 500,
        Height = 250,
        CanResize = false,
        CanMaximize = false,
        CanExecuteOkFunc = stvm.CanExecuteOkFunc
    }).ConfigureAwait(true).GetAwaiter();

    if (dr2.GetResult() == DialogResult.Ok)
    {
        MapColorRange? defaultMapColorRange = null;

        // When the dialog asks for a clone and names a source, the first scale with exactly that
        // name is cloned and the clone gets the new name. Otherwise a new scale with an empty
        // color list is created.
        if (stvm.DoClonePlanner && !string.IsNullOrEmpty(stvm.CloneName))
        {
            foreach (var mapColorRange in MapColorRangesList)
            {
                if (mapColorRange.Name.Equals(stvm.CloneName))
                {
                    defaultMapColorRange = ProtobufHelper.Clone<MapColorRange>(mapColorRange);
                    break;
                }
            }

            if (defaultMapColorRange != null)
            {
                defaultMapColorRange.Name = stvm.GetData();
            }
        }
        else
        {
            defaultMapColorRange = new MapColorRange
            {
                Name = stvm.GetData(), MapColors = new List<ArgbColor>()
            };
        }

        // The list may still be null here when it was missing and the defaults were declined.
        MapColorRangesList ??= new List<MapColorRange>();
        MapColorRangesList.Add(defaultMapColorRange);
        // Selects the new scale by name so its colors show at once.
        FillDialog(0, defaultMapColorRange.Name);
    }
}

private void DeleteTrafficLightDefinitionButtonClick(object pmSender, RoutedEventArgs pmE)
{
    if (cbAvailableMapRangeDefinitions.SelectedItem is not ComboBoxItem comboBoxItem)
    {
        return;
    }


    var nameToDel = comboBoxItem.Tag as MapColorRange;

    var dr = _dialogService.ShowDialogWithResultAsync(new DialogPar
    {
        DialogType = DialogType.OkCancel,
        Content = "DeletingConfirmationContentDefinition",
        IsLocalized = false,
        DialogIcon = DialogIcon.Warning,
        Width = 500
    }).ConfigureAwait(true).GetAwaiter().GetResult();

    if (dr == DialogResult.Ok)
    {
        // Removes the scale by reference, and FillDialog() then selects the first remaining scale
        // in name order, or sets up the empty state if none remain.
        MapColorRangesList.Remove(nameToDel);

        FillDialog();
    }
}

/// <summary>
/// MoveUpButton is enabled only when SelectedIndex is above 0, so index - 1 stays a valid position
/// when the handler runs from that button.
/// </summary>
private void UpButtonClick(object pmSender, RoutedEventArgs pmE)
{
    if (CtlDataGrid.SelectedItems.Count == 1) // only one row
    {
        int index = CtlDataGrid.SelectedIndex;

        if (index <= MapColorRange.MapColors.Count - 1)
        {
            CtlDataGrid.ItemsSource = null;
            var temp = MapColorRange.MapColors[index];
            MapColorRange.MapColors[index] = MapColorRange.MapColors[index - 1];
            MapColorRange.MapColors[index - 1] = temp;

            // The grid is rebuilt from the swapped list, and the selection is then put on the
            // row's new position.
            FillMapColorsGrid();

            CtlDataGrid.SelectedIndex = index - 1;
            ScrollSelectedRowIntoView();
        }
    }
}

private void DownButtonClick(object pmSender, RoutedEventArgs pmE)
{
    if (CtlDataGrid.SelectedItems.Count == 1) // only one row
    {
        int index = CtlDataGrid.SelectedIndex;

        // Example: with four colors and index 1 selected, entries 1 and 2 swap places, and the
        // selection moves to index 2.
        if (index < (MapColorRange.MapColors.Count - 1))
        {
            CtlDataGrid.ItemsSource = null;
            var temp = MapColorRange.MapColors[index];
            MapColorRange.MapColors[index] = MapColorRange.MapColors[index + 1];
            MapColorRange.MapColors[index + 1] = temp;

            FillMapColorsGrid();

            CtlDataGrid.SelectedIndex = index + 1;
            ScrollSelectedRowIntoView();
        }
    }
}

private void AddButtonClick(object pmSender, RoutedEventArgs pmE)
{
    if (MapColorRange.MapColors == null)
    {
        MapColorRange.MapColors = new List<ArgbColor>();
    }

    if (MapColorRange.MapColors.Count < 15)
    {
        // New colors cycle through StyleHelper.UIColors by the current count. For example, a scale
        // with three colors takes UIColors[3], and with a palette of ten entries an eleventh color
        // would reuse UIColors[0].
        int ind = MapColorRange.MapColors.Count % StyleHelper.UIColors.Count;
        var item = StyleHelper.UIColors[ind];
        var ac = new ArgbColor(item.Color.R, item.Color.G, item.Color.B, item.Color.A);
        MapColorRange.MapColors.Add(ac);
        FillMapColorsGrid();
        // Selects and scrolls to the row just added, which is last because Add appends.
        SelectLastRow();
    }

    AddRangeButton.IsEnabled = MapColorRange.MapColors.Count < 15;
}

private void DeleteButtonClick(object pmSender, RoutedEventArgs pmE)
{
    if (CtlDataGrid.SelectionController.SelectedRows.Count > 0)
    {
        DeleteSelectedRows();
        FillMapColorsGrid();
    }

    // Runs even when nothing was deleted, leaving the last row selected.
    SelectLastRow();
    AddRangeButton.IsEnabled = MapColorRange.MapColors.Count < 15;
}


private void InitFromSLButton_Click(object sender, RoutedEventArgs e)
{
    // The user is asked before existing colors are dropped; cancelling leaves the scale untouched.
    if (MapColorRange.MapColors.Count > 0)
    {
        var dr = _dialogService.ShowDialogWithResultAsync(new DialogPar
                { Content = "MapColorsDeleteExistingEntries".GetLocalized(), Width = 500, DialogType = DialogType.OkCancel, CanMaximize = false, CanResize = false,DialogIcon = DialogIcon.Warning})
            .ConfigureAwait(true).GetAwaiter().GetResult();

        if (dr != DialogResult.Ok)
        {
            return;
        }
        
        MapColorRange.MapColors.Clear();
    }

    var name = MapColorRange.Name;
    
    // The default colors are put on the current scale object, so the scale stored in
    // MapColorRangesList receives them.
    MapColorRange.MapColors = CreateSLPlusColorRange().MapColors;
    MapColorRange.Name = name;
    
    FillMapColorsGrid();

    SelectLastRow();
}


private void IconButtonCommandExecute(object data)
{
    // Does nothing when no grid row is selected. Otherwise it opens the icon picker with the row's
    // current icon bytes and color info.
    if (CtlDataGrid.SelectedIndex < 0)
    {
        return;
    }

    var range = data as MapRangeOrTrafficLightEntry;

    if (range != null)
    {
        byte[] iconArray = range.IconArray;
        string currentIconColorInfo = range.IconColorInfo;

        var ipd = new IconPickerDialog();

        ipd.Init(iconArray, currentIconColorInfo);

        _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
            Content = ipd,
            DialogType = DialogType.SelectCancel,
            CanResize = false,
            CanMaximize = false,
            Width = 615,
            Height = 550
        }).ConfigureAwait(true).GetAwaiter().GetResult();
    }
}

/// <summary>
/// Returns at once when no row is selected.
/// </summary>
private void DeleteIconButtonCommandExecute(object data)
{
    if (CtlDataGrid.SelectedIndex < 0)
    {
        return;
    }
}

private void ColorButtonCommandExecute(object data)
{
    if (CtlDataGrid.SelectedIndex < 0)
    {
        return;
    }

    var range = data as MapRangeOrTrafficLightEntry;

    if (range != null)
    {
        var colorDialog = new ColorPickerDialog();

        // The row stores its color as a hex string, so that string is converted back to an
        // ArgbColor to preset the picker.
        colorDialog.Init(StyleHelper.GetArgbColorFromHexValue(range.ARGB));

        var dr = _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
            DialogType = DialogType.SelectCancel,
            Content = colorDialog,
            Width = 680,
            Height = 540,
            CanResize = false,
            CanMaximize = false
        }).ConfigureAwait(true).GetAwaiter().GetResult();

        if (dr == DialogResult.Ok)
        {
            var newColor = StyleHelper.GetSolidColorBrushFromArgbColor(colorDialog.GetData());
            // The picked color is written back at the clicked row's index. This relies on grid
            // rows matching MapColors one to one and in order.
            MapColorRange.MapColors[rtOcMapColorsEntries.IndexOf(range)] = StyleHelper.GetArgbColorFromBrush(newColor);
            FillMapColorsGrid();
        }
    }
}

#endregion
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The rtDisposed flag makes repeated calls do nothing after the first. rtHandle is
        /// released only when called from Dispose(), not from a finalizer path.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }

            if (pmDisposing)
            {
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }
        private bool rtDisposed = false;

        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void CtlDataGrid_CellTapped(object sender, GridCellTappedEventArgs e)
        {
            
        }
    }
}
