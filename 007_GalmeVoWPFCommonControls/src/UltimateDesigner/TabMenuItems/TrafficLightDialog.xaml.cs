/*
 * Edits a set of threshold ranges ("traffic lights") in a WPF dialog. Entry 0 of TrafficLightDefs
 * is a default colour and icon, and each later entry pairs a threshold Value with a colour and an
 * optional icon. SetData loads a standard set and, for columns, an alternate set through the
 * cloning setters, then sets up the controls and fills the grid. The radio buttons switch
 * selectedTrafficLights between the two sets, and the edit handlers write straight into whichever
 * set it points at, treating grid row i as entry i + 1. Compatibility mode keeps a fixed
 * nine-entry order, so it locks the structure buttons and stops the column/row GetData from
 * sorting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Commanding;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.MetaInfos;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.Windows.Tools.Controls;

namespace GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems {
  /// <summary>
  /// Interaction logic for TrafficLightDialog.xaml
  /// </summary>
  public partial class TrafficLightDialog {
    #region member

    /// <summary>
    /// Shows the picker, confirmation and warning dialogs. It is set by the second constructor or
    /// by InitTrafficLightDialog, and is null if only the parameterless constructor has run.
    /// </summary>
    private IDialogService _dialogService;

    /// <summary>
    /// The standard set being edited. GetData hands out this instance, so edits made through
    /// selectedTrafficLights while it points here end up in the result.
    /// </summary>
    private TrafficLights trafficLights;
    /// <summary>
    /// The alternate set, which SetData assigns only for columns outside data-field mode; otherwise
    /// it stays null unless it was assigned before.
    /// </summary>
    private TrafficLights trafficLightsAlter;

    /// <summary>
    /// Always points at trafficLights or trafficLightsAlter rather than at a separate set, so every
    /// grid, button and checkbox handler edits the set chosen by the radio buttons.
    /// </summary>
    private TrafficLights selectedTrafficLights;

    private StarGenSettings _starGenSettings;

    /// <summary>
    /// Set only by the three-argument constructor. When true, SetData forces symbols on and shows
    /// the icon font-size combo.
    /// </summary>
    private bool isForMap;

    /// <summary>
    /// Returns ThresholdsAreUnique through CanExec. It stays null after the parameterless
    /// constructor until InitTrafficLightDialog runs.
    /// </summary>
    public Func<bool> CanExecuteOkFunc;

    /// <summary>
    /// True when SetData was given the caption "useForDataField". This mode hides the alternate set
    /// and the general options, and sorts the ranges on load.
    /// </summary>
    private bool UseForDataField;
    /// <summary>
    /// In data-field mode, SetData copies isCol here to preset the foreground/background radio
    /// buttons.
    /// </summary>
    private bool UseTrafficLightForeColor;

    #endregion

    #region properties

    /// <summary>
    /// Written to IconFontSize by the column/row GetData. It is only set in map mode or by the size
    /// combo; otherwise it keeps its default of 0, and 0 is what gets written.
    /// </summary>
    public double FontSizeForIcons { get; set; }

    /// <summary>
    /// The three command handlers expect the row's MapRangeOrTrafficLightEntry as their parameter
    /// and ignore anything else.
    /// </summary>
    public ICommand IconButtonCommand { get; private set; }

    public ICommand ColorButtonCommand { get; private set; }

    public ICommand DeleteIconButtonCommand { get; private set; }

    /// <summary>
    /// The setter stores what ProtobufHelper.Clone returns instead of the argument itself, and
    /// GetData hands back that stored instance.
    /// </summary>
    public TrafficLights TrafficLights {
      get { return trafficLights; }
      set {
        trafficLights = ProtobufHelper.Clone<TrafficLights>(value);
      }
    }

    /// <summary>
    /// Same cloning setter for the alternate set; SetData assigns it only for columns outside
    /// data-field mode.
    /// </summary>
    public TrafficLights TrafficLightsAlter {
      get { return trafficLightsAlter; }
      set {
        trafficLightsAlter = ProtobufHelper.Clone<TrafficLights>(value);
      }
    }

    #endregion

    #region IComment

    /// <summary>
    /// Written by the cbUseTrafficLights handlers and read only by the column/row GetData; the
    /// data-field GetData reads the checkbox directly instead.
    /// </summary>
    private bool useTrafficLights = true;
    /// <summary>
    /// Raised by SetData while it restores the stored compatibility flag, so
    /// cbCompatibilityMode_Checked neither re-checks, warns nor writes anything back during load.
    /// </summary>
    private bool dontCheckCompatibilityMode;
    /// <summary>
    /// Result of the last CheckEntriesUnique run. CanExec returns it, so duplicate thresholds block
    /// OK.
    /// </summary>
    private bool ThresholdsAreUnique = true; 

    #endregion

    #region constructor

    /// <summary>
    /// Leaves the dialog service, commands and CanExecuteOkFunc unset. InitTrafficLightDialog must
    /// run before SetData, because FillCombo reads _starGenSettings.
    /// </summary>
    public TrafficLightDialog() {
      InitializeComponent();
    }

    /// <summary>
    /// _isForMap defaults to false, and this is the only place isForMap is set.
    /// </summary>
    public TrafficLightDialog(IDialogService dialogService, StarGenSettings starGenSettings, bool _isForMap = false) {
      InitializeComponent();
      _dialogService = dialogService;
      _starGenSettings = starGenSettings;
      isForMap = _isForMap;
      IconButtonCommand = new RelayCommand<object>(IconButtonCommandExecute);
      ColorButtonCommand = new RelayCommand<object>(ColorButtonCommandExecute);
      DeleteIconButtonCommand = new RelayCommand<object>(DeleteIconButtonCommandExecute);
      CanExecuteOkFunc = () => CanExec();
    }

    /// <summary>
    /// Does the same setup as the second constructor, for a dialog built with the parameterless
    /// one, but leaves isForMap unchanged.
    /// </summary>
    public void InitTrafficLightDialog(IDialogService dialogService, StarGenSettings starGenSettings) {
      _dialogService = dialogService;
      _starGenSettings = starGenSettings;
      IconButtonCommand = new RelayCommand<object>(IconButtonCommandExecute);
      ColorButtonCommand = new RelayCommand<object>(ColorButtonCommandExecute);
      DeleteIconButtonCommand = new RelayCommand<object>(DeleteIconButtonCommandExecute);
      CanExecuteOkFunc = () => CanExec();
    }
    #endregion

    private bool CanExec() {
      return ThresholdsAreUnique;
    }

    /// <summary>
    /// Sets the data to be shown in the dialog
    /// </summary>
    /// <param name="useDataFieldTrafficLight">If used for a DataField, whether the traffic light is enabled</param>
    /// <param name="caption">If use for DataField, set to "useForDataField" </param>
    public void SetData(TrafficLights _trafficLights, TrafficLights _alterTrafficLights, bool isCol, bool useDataFieldTrafficLight, string caption, bool isColForMapPoi = false) {
      // The caption doubles as a mode switch: the exact text "useForDataField" selects data-field
      // mode, and in that mode the title is hidden instead of showing it.
      UseForDataField = caption.Equals("useForDataField");

      // A missing set becomes an empty one, and an empty list gets a default entry 0 with value 0
      // and colour FromArgb(255, 241, 101, 255). The rest of the dialog reads TrafficLightDefs[0]
      // without checking that it exists.
      TrafficLights = _trafficLights ?? new TrafficLights();
      if (TrafficLights.TrafficLightDefs.Count == 0) {
        TrafficLights.TrafficLightDefs.Add(new OneTrafficLight { Value = 0, Color = ArgbColor.FromArgb(255, 241, 101, 255) });
      }
      // The alternate set and the standard/alternate radio buttons exist only for columns outside
      // data-field mode. Rows and data fields also lose the general icon buttons.
      if (isCol && !UseForDataField) {
        TrafficLightsAlter = _alterTrafficLights;
        if (TrafficLightsAlter.TrafficLightDefs.Count == 0) {
          TrafficLightsAlter.TrafficLightDefs.Add(new OneTrafficLight { Value = 0, Color = ArgbColor.FromArgb(255, 241, 101, 255) });
        }
        rbStandart.Visibility = Visibility.Visible;
        rbAlternativ.Visibility = Visibility.Visible;
      }
      else {
        rbAlternativ.Visibility = Visibility.Collapsed;
        rbStandart.Visibility = Visibility.Collapsed;
        tbImage.Visibility = Visibility.Collapsed;
        BtnGeneralIcon.Visibility = Visibility.Collapsed;
        BtnDelGeneralIcon.Visibility = Visibility.Collapsed;
      }
      // The standard set is shown first; the radio handlers attached below switch sets later.
      selectedTrafficLights = TrafficLights;

      //UseForDataField
      if (UseForDataField) {
        tbTitle.Visibility = Visibility.Collapsed;
        cbUseTrafficLights.IsChecked = useDataFieldTrafficLight;
        // In data-field mode, isCol carries the foreground flag rather than meaning column.
        UseTrafficLightForeColor = isCol;
        rbForeground.IsChecked = UseTrafficLightForeColor;
        rbBackground.IsChecked = !UseTrafficLightForeColor;

      }
      else {
        // Both branches set the radio buttons the same way and differ only in the localized title
        // format, which is filled in with the caption.
        if (isCol | isColForMapPoi) {
          tbTitle.Text = string.Format("TrafficlightDefinitionColumn".GetLocalized(), caption);
          rbForeground.IsChecked = selectedTrafficLights.UseForegroundColor;
          rbBackground.IsChecked = !selectedTrafficLights.UseForegroundColor;
        }
        else {
          tbTitle.Text = string.Format("TrafficlightDefinitionRow".GetLocalized(), caption);
          rbForeground.IsChecked = selectedTrafficLights.UseForegroundColor;
          rbBackground.IsChecked = !selectedTrafficLights.UseForegroundColor;
        }
      }

      FillCombo();
      // Data-field ranges are sorted right away, and the general option panel is hidden.
      if (UseForDataField) {
        RunSort(trafficLights);
        gridOptions.Visibility = Visibility.Collapsed;
      }

      gridDataFieldOptions.Visibility = Visibility.Visible;
      FillDataGrid();
      cbUseSymbols.IsChecked = selectedTrafficLights.UseSymbols;
      // The values-behind box is enabled and restored only when the standard set uses symbols.
      if (TrafficLights.UseSymbols) {
        cbShowValuesBehind.IsEnabled = true;
        cbShowValuesBehind.IsChecked = selectedTrafficLights.SymbolsOnLeft;
      }
      nupdOffset.Value = selectedTrafficLights.Offset;

      // Attached here, after both sets are loaded, so switching sets can only happen once SetData
      // has run.
      rbStandart.Checked += rbStandart_Checked;
      rbAlternativ.Checked += rbAlternativ_Checked;

      dontCheckCompatibilityMode = true;
      cbCompatibilityMode.IsChecked = selectedTrafficLights.CompatibilityMode;
      dontCheckCompatibilityMode = false;

      // If the stored flag is true but the entries no longer pass CheckCompatibility, unchecking
      // the box fires cbCompatibilityMode_Unchecked. That handler clears CompatibilityMode on the
      // set and re-enables the grid buttons.
      if (cbCompatibilityMode.IsChecked == true) {
        cbCompatibilityMode.IsChecked = CheckCompatibility();
      }
      SetGridButtons(cbCompatibilityMode.IsChecked == true);

      BtnGeneralColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(selectedTrafficLights.TrafficLightDefs[0].Color);
      SetGeneralIcon();

      // No row is selected yet, so move, delete and sort start disabled even if SetGridButtons or
      // FillDataGrid enabled them. Selecting a row re-enables move and delete, and the next
      // FillDataGrid re-enables sort.
      btnSortButton.IsEnabled = btnDeleteRangeButton.IsEnabled = btnMoveUpButton.IsEnabled = btnMoveDownButton.IsEnabled = false;
      // Map mode always shows symbols with the values behind them and locks both boxes. The
      // font-size combo is filled here and preselected from IconFontSize.
      if (isForMap) {
        cbUseSymbols.IsChecked = cbShowValuesBehind.IsChecked = true;
        cbUseSymbols.IsEnabled = cbShowValuesBehind.IsEnabled = false;
        lbFontSize.Visibility = cbFontSize.Visibility = Visibility.Visible;
        FillSizeCombo();
        FontSizeForIcons = selectedTrafficLights.IconFontSize;
        ItemToSelect(selectedTrafficLights.IconFontSize);
      }
    }

    /// <summary>
    /// Compatibility mode fixes the order and count of entries, so every button that adds, removes,
    /// moves or sorts rows is disabled while it is on.
    /// </summary>
    private void SetGridButtons(bool compatiblityMode) {
      btnMoveUpButton.IsEnabled = !compatiblityMode;
      btnMoveDownButton.IsEnabled = !compatiblityMode;
      btnSortButton.IsEnabled = !compatiblityMode;
      btnAddRangeButton.IsEnabled = !compatiblityMode;
      btnDeleteRangeButton.IsEnabled = !compatiblityMode;
    }

    /// <summary>
    /// Each item keeps its text as Content and its size as a float DataContext; the selection
    /// handlers below parse Content, not DataContext.
    /// </summary>
    private void FillSizeCombo() {
      AddSizeComboboxItem("7", 7);
      AddSizeComboboxItem("8", 8);
      AddSizeComboboxItem("9", 9);
      AddSizeComboboxItem("10", 10);
      AddSizeComboboxItem("11", 11);
      AddSizeComboboxItem("12", 12);
      AddSizeComboboxItem("13", 13);
      AddSizeComboboxItem("14", 14);
      AddSizeComboboxItem("16", 16);
      AddSizeComboboxItem("18", 18);

      AddSizeComboboxItem("20", 20);
      AddSizeComboboxItem("22", 22);
      AddSizeComboboxItem("24", 24);
      AddSizeComboboxItem("26", 26);
      AddSizeComboboxItem("30", 30);
      AddSizeComboboxItem("32", 32);
      AddSizeComboboxItem("36", 36);
      AddSizeComboboxItem("48", 48);
      AddSizeComboboxItem("72", 72);
    }

    private void AddSizeComboboxItem(string size, float value) {
      ComboBoxItemAdv item = new ComboBoxItemAdv() {Content = size, DataContext = value};
      cbFontSize.Items.Add(item);
    }

    /// <summary>
    /// Parses the item text, so "14" gives 14.0. Nothing changes when the selection is cleared.
    /// </summary>
    private void CbFontSize_OnSelectionChanged(object sender, SelectionChangedEventArgs e) {
      ComboBoxAdv comboBoxAdv = sender as ComboBoxAdv;
      if (comboBoxAdv != null) {
        ComboBoxItemAdv cbItem = comboBoxAdv.SelectedItem as ComboBoxItemAdv;
        if (cbItem != null) {
          FontSizeForIcons = Convert.ToDouble(cbItem.Content);
        }
      }
    }

    /// <summary>
    /// Selects the first item whose text equals sizeIn exactly, so 12.0 selects "12". A size not in
    /// the list, such as 15, leaves the combo unselected while FontSizeForIcons keeps the stored
    /// size.
    /// </summary>
    private void ItemToSelect(double sizeIn) {
      foreach (object obj in cbFontSize.Items) {
        if (obj is ComboBoxItemAdv) {
          ComboBoxItemAdv cbItem = obj as ComboBoxItemAdv;
          if (cbItem.DataContext != null) {
            double size = Convert.ToDouble(cbItem.Content);
            if (size == sizeIn) {
              cbFontSize.SelectedValue = cbItem;
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// Shows entry 0's icon in the general icon area. A stored image wins over a font icon in
    /// ColorInfo, and with neither the text block is shown empty in the system font. If ColorInfo
    /// cannot be parsed into a model, the text block is shown with its previous content.
    /// </summary>
    private void SetGeneralIcon() {
      isImage.Visibility = tbImage.Visibility = Visibility.Collapsed;
      if (selectedTrafficLights.TrafficLightDefs[0].Image != null) {
        isImage.Visibility = Visibility.Visible;
        TooltipImage.Source = isImage.Source = BitmapImageHelper.ByteArrayToBitmapSource(selectedTrafficLights.TrafficLightDefs[0].Image);
      }
      else {
        if (!string.IsNullOrEmpty(selectedTrafficLights.TrafficLightDefs[0].ColorInfo)) {
          tbImage.Visibility = Visibility.Visible;
          FontIconModel fontIconModel = FontIconModelHelper.BuildModelFromString(selectedTrafficLights.TrafficLightDefs[0].ColorInfo);
          if (fontIconModel != null) {
            tbImage.Text = fontIconModel.Code;
            tbImage.FontFamily = new System.Windows.Media.FontFamily(fontIconModel.Font);
            tbImage.Foreground = StyleHelper.GetSolidColorBrushFromHexValue(fontIconModel.IconHexColor);
          }
        }
        else {
          tbImage.Visibility = Visibility.Visible;
          tbImage.Text = string.Empty;
          tbImage.FontFamily = SystemFonts.MessageFontFamily;
        }
      }
    }

    #region method to get back the data

    /// <summary>
    /// Gets the data frpm the dialog and store it
    /// </summary>
    /// <param name="starUltimateColRow">receives the color values and the alternative color values</param>
    public void GetData(StarUltimateColRow starUltimateColRow) {
      // A compatibility-mode set keeps its fixed order, because sorting would make entries 5 to 8
      // ascending and fail CheckCompatibility. Only the standard set's flag decides this, and the
      // alternate set is sorted along with it.
      if (!trafficLights.CompatibilityMode) {
        RunSort(trafficLights);
        if (trafficLightsAlter != null) {
          RunSort(trafficLightsAlter);
        }
      }
      trafficLights.IconFontSize = FontSizeForIcons;
      // The alternate set is passed on as it is, and it is null when the dialog was loaded for a
      // row.
      starUltimateColRow.AllowTrafficLight = useTrafficLights;
      starUltimateColRow.TrafficLightDefs = trafficLights;
      starUltimateColRow.AlternateTrafficLightDefs = trafficLightsAlter;
    }

    /// <summary>
    /// Get the data used for data field traffic lights
    /// </summary>
    public void GetData(StarDataCell currentDataField) {
      // Data-field ranges are always sorted, whatever the compatibility flag says.
      // NrTrafficLightDefs counts entry 0 too, so a default plus three ranges gives 4.
      RunSort(trafficLights);
      currentDataField.UseTrafficLight = cbUseTrafficLights.IsChecked.Value;
      currentDataField.TrafficLights = trafficLights;
      currentDataField.NrTrafficLightDefs = trafficLights.TrafficLightDefs.Count;
      currentDataField.UseTrafficLightForeColor = rbForeground.IsChecked.Value;

    }
    #endregion

    /// <summary>
    /// Lists the stored presets from _starGenSettings by name, with the preset object as
    /// DataContext for CmbNames_SelectionChanged. The handler is attached only when there is at
    /// least one preset, and no preset starts out selected.
    /// </summary>
    private void FillCombo() {
      cmbNames.Items.Clear();
      foreach (TrafficLights trafficLight in _starGenSettings.TrafficLightsList) {
        ComboBoxItemAdv item = new ComboBoxItemAdv() { Content = trafficLight.Name, DataContext = trafficLight };
        cmbNames.Items.Add(item);
      }
      if (cmbNames.Items.Count > 0) {
        cmbNames.SelectionChanged += CmbNames_SelectionChanged;
      }
      cmbNames.SelectedIndex = -1;
    }

    /// <summary>
    /// Rebuilds the grid from entry 1 onwards. Entry 0 stays out of the grid and is shown by the
    /// general colour and icon buttons instead. The handlers map grid row i to entry i + 1, which
    /// holds only while no entry is skipped here for a null entry or a null colour.
    /// </summary>
    private void FillDataGrid() {
      CtlDataGrid.SelectedItems.Clear();
      CtlDataGrid.ItemsSource = null;
      ObservableCollection<MapRangeOrTrafficLightEntry> ItemForGrid = new ObservableCollection<MapRangeOrTrafficLightEntry>();
      if (selectedTrafficLights.TrafficLightDefs != null && selectedTrafficLights.TrafficLightDefs.Count >= 1) {
        for (int i = 1; i < selectedTrafficLights.TrafficLightDefs.Count; i++) {
          if (selectedTrafficLights.TrafficLightDefs[i] != null && selectedTrafficLights.TrafficLightDefs[i].Color != null) {
            string _hexOfTrafficLightColor = HexStringFromArgb(selectedTrafficLights.TrafficLightDefs[i].Color);
            // An empty ColorInfo is normalised to null in the set itself, not just in the grid
            // row.
            if (selectedTrafficLights.TrafficLightDefs[i].ColorInfo != null && selectedTrafficLights.TrafficLightDefs[i].ColorInfo.Length == 0) {
              selectedTrafficLights.TrafficLightDefs[i].ColorInfo = null;
            }
            ItemForGrid.Add(new MapRangeOrTrafficLightEntry(selectedTrafficLights.TrafficLightDefs[i].Value, _hexOfTrafficLightColor,
              selectedTrafficLights.TrafficLightDefs[i].ImageUid, "Delete32.png", selectedTrafficLights.TrafficLightDefs[i].Image, selectedTrafficLights.TrafficLightDefs[i].ColorInfo));
          }
        }
        // The general buttons work on entry 0, so they are enabled only when that entry exists.
        BtnGeneralColor.IsEnabled = BtnGeneralIcon.IsEnabled = BtnDelGeneralIcon.IsEnabled = true;
      }
      else {
        BtnGeneralColor.IsEnabled = BtnGeneralIcon.IsEnabled = BtnDelGeneralIcon.IsEnabled = false;
      }

      CtlDataGrid.RowHeight = 37;
      CtlDataGrid.Columns[0].VerticalAlignment = VerticalAlignment.Stretch;
      // Data-field mode widens column 1 and hides columns 2 and 3 by giving them zero width.
      if (UseForDataField) {
        CtlDataGrid.Columns[1].Width = 317;
        CtlDataGrid.Columns[2].Width = 0;
        CtlDataGrid.Columns[3].Width = 0;
      }
      CtlDataGrid.ItemsSource = ItemForGrid;
      // Each refill re-runs the duplicate check, and enables sorting only when there are at least
      // two rows and compatibility mode is off.
      CheckEntriesUnique();
      btnSortButton.IsEnabled = ItemForGrid.Count > 1 && cbCompatibilityMode.IsChecked != true;
    }

    /// <summary>
    /// Formats the colour as #AARRGGBB in upper-case hex; for example A 255, R 241, G 101, B 255
    /// gives "#FFF165FF".
    /// </summary>
    private string HexStringFromArgb(ArgbColor color) {
      return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}",
        color.A, color.R, color.G, color.B);
    }

    /// <summary>
    /// Copies an edited threshold back into the set. The grid's RowIndex is one more than the
    /// item's position, so it indexes the matching entry directly: RowIndex 3 reads item 2 and
    /// writes entry 3. Only Value is copied; colour and icon change through the commands.
    /// </summary>
    private void CtlDataGrid_CurrentCellEndEdit(object pmSender, CurrentCellEndEditEventArgs pmE) {
      ObservableCollection<MapRangeOrTrafficLightEntry> itemSource = CtlDataGrid.ItemsSource as ObservableCollection<MapRangeOrTrafficLightEntry>;
      if (itemSource != null) {
        MapRangeOrTrafficLightEntry ent = itemSource[pmE.RowColumnIndex.RowIndex - 1];
        selectedTrafficLights.TrafficLightDefs[pmE.RowColumnIndex.RowIndex].Value = ent.Threshold;
        CheckEntriesUnique();
      }
    }

    /// <summary>
    /// Delete needs any selection outside compatibility mode, while move needs exactly one selected
    /// row and at least two ranges. With 5 entries (rows 0 to 3), down is enabled for rows 0 to 2
    /// and up for rows 1 to 3.
    /// </summary>
    private void CtlDataGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e) {
      btnMoveUpButton.IsEnabled = btnMoveDownButton.IsEnabled = btnDeleteRangeButton.IsEnabled = false;
      if (CtlDataGrid.SelectedIndex == -1 || cbCompatibilityMode.IsChecked == true) {
        return;
      }
      btnDeleteRangeButton.IsEnabled = true;
      if (CtlDataGrid.SelectedItems.Count > 1) {
        return;
      }
      if (selectedTrafficLights.TrafficLightDefs.Count > 2) {
        if (CtlDataGrid.SelectedIndex < (selectedTrafficLights.TrafficLightDefs.Count - 2)) {
          btnMoveDownButton.IsEnabled = true;
        }
        if (CtlDataGrid.SelectedIndex > 0) {
          btnMoveUpButton.IsEnabled = true;
        }
      }
    }

    /// <summary>
    /// prüft ob die eingegebenen Schwellwert eindeutig sind, wenn nicht, dann wird der Fehler angezeigt
    /// </summary>
    private bool CheckEntriesUnique() {
      // With no thresholds there is nothing to compare, so ThresholdsAreUnique and the error text
      // are left as they were.
      if (selectedTrafficLights.TrafficLightDefs == null || selectedTrafficLights.TrafficLightDefs.Count <= 1) {
        return true;
      }
      // Entry 0's value is left out, so only the thresholds must differ. Sorting makes equal
      // values neighbours: 10, 5, 10 becomes 5, 10, 10 and reports 10. Only the first duplicate is
      // shown, and values are compared with exact double equality.
      List<double> values = new List<double>();
      for (int i = 1; i < selectedTrafficLights.TrafficLightDefs.Count; i++) {
        values.Add(selectedTrafficLights.TrafficLightDefs[i].Value);
      }
      values.Sort();
      for (int j = 1; j < values.Count; j++) {
        if (values[j] == values[j - 1]) {
          ThresholdsAreUnique = false;
          tbError.Visibility = Visibility.Visible;
          tbError.Text = string.Format("ValueNotUnique".GetLocalized(), values[j]);
          return false;
        }
      }
      ThresholdsAreUnique = true;
      tbError.Visibility = Visibility.Collapsed;
      return true;
    }

    #region Icon commands
    private void IconButtonCommandExecute(object data) {
      // These commands act on the row whose button was clicked, but they do nothing until a row
      // is selected.
      if (CtlDataGrid.SelectedIndex < 0) {
        return;
      }
      MapRangeOrTrafficLightEntry entry = data as MapRangeOrTrafficLightEntry;
      if (entry != null) {
        byte[] iconArray = entry.IconArray;
        string iconColorInfo = entry.IconColorInfo;
        IconPickerDialog iconPickerDialog = new IconPickerDialog();
        iconPickerDialog.Init(iconArray, iconColorInfo);

        // The call waits on the dialog task's result, so the method continues only after the
        // picker closes, and only OK changes the entry.
        if (_dialogService.ShowDialogWithResultAsync(new DialogPar {
          Content = iconPickerDialog, DialogType = DialogType.OkCancel, CanResize = false, CanMaximize = false, Width = 615, Height = 550
        }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok) {
          (FontIconModel fontIconModel, byte[] pngArray) = iconPickerDialog.GetData();
          // Add one to the clicked row's index to skip entry 0, the default colour.
          int defIndex = ((ObservableCollection<MapRangeOrTrafficLightEntry>)CtlDataGrid.ItemsSource).IndexOf(entry) + 1;
          // Both Image and ColorInfo are replaced, and FillDataGrid then rebuilds the rows so the
          // new icon appears.
          selectedTrafficLights.TrafficLightDefs[defIndex].Image = pngArray;
          selectedTrafficLights.TrafficLightDefs[defIndex].ColorInfo = fontIconModel.BuildStringFromTheModel();
          FillDataGrid();
        }
      }
    }

    /// <summary>
    /// Follows the same flow as the icon command, but for the row colour, starting the picker from
    /// the row's hex string.
    /// </summary>
    private void ColorButtonCommandExecute(object data) {
      if (CtlDataGrid.SelectedIndex < 0) {
        return;
      }
      MapRangeOrTrafficLightEntry entry = data as MapRangeOrTrafficLightEntry;
      if (entry != null) {
        ColorPickerDialog colorPicker = new ColorPickerDialog();
        colorPicker.Init(StyleHelper.GetArgbColorFromHexValue(entry.ARGB));
        if (_dialogService.ShowDialogWithResultAsync(new DialogPar {
          DialogType = DialogType.OkCancel, Content = colorPicker, Width = 680, Height = 540, CanResize = false, CanMaximize = false
        }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok) {
          // The picked colour goes through a brush and back to an ArgbColor, the same conversion
          // used for the general colour.
          SolidColorBrush sd = StyleHelper.GetSolidColorBrushFromArgbColor(colorPicker.GetData());
          int defIndex = ((ObservableCollection<MapRangeOrTrafficLightEntry>)CtlDataGrid.ItemsSource).IndexOf(entry) + 1;
          selectedTrafficLights.TrafficLightDefs[defIndex].Color = StyleHelper.GetArgbColorFromBrush(sd);
          FillDataGrid();
        }
      }
    }

    /// <summary>
    /// Clears the row's icon in all three fields, so neither the image nor the font icon is kept.
    /// No picker is shown.
    /// </summary>
    private void DeleteIconButtonCommandExecute(object data) {
      if (CtlDataGrid.SelectedIndex < 0) {
        return;
      }
      if (data is MapRangeOrTrafficLightEntry entry) {
        int defIndex = ((ObservableCollection<MapRangeOrTrafficLightEntry>)CtlDataGrid.ItemsSource).IndexOf(entry) + 1;
        selectedTrafficLights.TrafficLightDefs[defIndex].Image = null;
        selectedTrafficLights.TrafficLightDefs[defIndex].ColorInfo = null;
        selectedTrafficLights.TrafficLightDefs[defIndex].ImageUid = string.Empty;
        FillDataGrid();
      }
    }
    #endregion

    #region event handler

    /// <summary>
    /// Edits entry 0, which has no grid row, so the button background is updated directly instead
    /// of refilling the grid. Cancel changes nothing.
    /// </summary>
    private void BtnGeneralColor_Click(object sender, RoutedEventArgs e) {
      ColorPickerDialog colorPicker = new ColorPickerDialog();
      colorPicker.Init(selectedTrafficLights.TrafficLightDefs[0].Color);
      if (_dialogService.ShowDialogWithResultAsync(new DialogPar {
        DialogType = DialogType.OkCancel, Content = colorPicker, Width = 680, Height = 540, CanResize = false, CanMaximize = false
      }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok) {
        SolidColorBrush sd = StyleHelper.GetSolidColorBrushFromArgbColor(colorPicker.GetData());
        selectedTrafficLights.TrafficLightDefs[0].Color = StyleHelper.GetArgbColorFromBrush(sd);
        BtnGeneralColor.Background = sd;
      }
    }

    /// <summary>
    /// Same as the row icon command, but for entry 0; it refreshes the general icon area instead of
    /// the grid.
    /// </summary>
    private void BtnGeneralIcon_Click(object sender, RoutedEventArgs e) {
      byte[] ic = selectedTrafficLights.TrafficLightDefs[0].Image;
      string colInfo = selectedTrafficLights.TrafficLightDefs[0].ColorInfo;
      IconPickerDialog ip = new IconPickerDialog();
      ip.Init(ic, colInfo);

      if (_dialogService.ShowDialogWithResultAsync(new DialogPar {
        Content = ip, DialogType = DialogType.OkCancel, CanResize = false, CanMaximize = false, Width = 615, Height = 550
      }).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok) {
        (FontIconModel fontIconModel, byte[] pngArray) = ip.GetData();
        selectedTrafficLights.TrafficLightDefs[0].Image = pngArray;
        selectedTrafficLights.TrafficLightDefs[0].ColorInfo = fontIconModel.BuildStringFromTheModel();
        SetGeneralIcon();
      }
    }

    /// <summary>
    /// Unlike the row delete, this leaves ImageUid of entry 0 as it is.
    /// </summary>
    private void BtnDelGeneralIcon_Click(object sender, RoutedEventArgs e) {
      selectedTrafficLights.TrafficLightDefs[0].ColorInfo = null;
      selectedTrafficLights.TrafficLightDefs[0].Image = null;
      SetGeneralIcon();
    }

    /// <summary>
    /// Swaps the selected row's entry (SelectedIndex + 1) with the one above it (SelectedIndex).
    /// With row 2 selected, entries 3 and 2 trade places and row 1 is selected afterwards. The
    /// target row is saved first because FillDataGrid clears the selection. The selection handler
    /// enables this button only for rows above 0, so entry 0 is not moved.
    /// </summary>
    private void btnMoveUpButton_Click(object sender, RoutedEventArgs e) {
      OneTrafficLight move = selectedTrafficLights.TrafficLightDefs[CtlDataGrid.SelectedIndex + 1];
      OneTrafficLight replace = selectedTrafficLights.TrafficLightDefs[CtlDataGrid.SelectedIndex];
      int indexMove = CtlDataGrid.SelectedIndex - 1;
      selectedTrafficLights.TrafficLightDefs[CtlDataGrid.SelectedIndex] = move;
      selectedTrafficLights.TrafficLightDefs[CtlDataGrid.SelectedIndex + 1] = replace;
      FillDataGrid();
      CtlDataGrid.SelectedIndex = indexMove;
    }

    /// <summary>
    /// Swaps the selected row's entry with the one below it. With row 0 selected, entries 1 and 2
    /// trade places and row 1 is selected afterwards.
    /// </summary>
    private void btnMoveDownButton_Click(object sender, RoutedEventArgs e) {
      OneTrafficLight move = selectedTrafficLights.TrafficLightDefs[CtlDataGrid.SelectedIndex + 1];
      OneTrafficLight replace = selectedTrafficLights.TrafficLightDefs[CtlDataGrid.SelectedIndex + 2];
      int indexMove = CtlDataGrid.SelectedIndex + 1;
      selectedTrafficLights.TrafficLightDefs[CtlDataGrid.SelectedIndex + 2] = move;
      selectedTrafficLights.TrafficLightDefs[CtlDataGrid.SelectedIndex + 1] = replace;
      FillDataGrid();
      CtlDataGrid.SelectedIndex = indexMove;
    }

    /// <summary>
    /// Allows at most 16 entries, the default plus 15 ranges; the check runs before adding, so a
    /// count of 15 still adds one. The colour is picked from StyleHelper.UIColors by the current
    /// count, wrapping around. The new threshold is 0, so it reports a duplicate if another
    /// threshold is already 0. While the count is below UIColors.Count, nextColor is the new
    /// entry's index: with 3 entries, entry 3 is added, row 2 is selected and grid row 3 is
    /// scrolled into view.
    /// </summary>
    private void btnAddRangeButton_Click(object sender, RoutedEventArgs e) {
      if (selectedTrafficLights.TrafficLightDefs.Count <= 15) {
        int nextColor = selectedTrafficLights.TrafficLightDefs.Count % StyleHelper.UIColors.Count;
        StyleHelper.NamedColor selectedColorName = StyleHelper.UIColors[nextColor];
        OneTrafficLight newTrafficLight = new OneTrafficLight { Color = new ArgbColor(selectedColorName.Color.R, selectedColorName.Color.G, selectedColorName.Color.B, selectedColorName.Color.A), Value = 0 };
        selectedTrafficLights.TrafficLightDefs.Add(newTrafficLight);
        FillDataGrid();
        CtlDataGrid.SelectedIndex = nextColor - 1;
        CtlDataGrid.ScrollInView(new RowColumnIndex(nextColor, 0));
      }
      else {
        // The warning is not awaited, so the handler returns at once.
        _dialogService.ShowDialogWithResultAsync(new DialogPar {
          Content = "TrafficLightMaxNumberReached".GetLocalized(),
          DialogType = DialogType.Ok,
          CanMaximize = false,
          CanResize = false,
          DialogIcon = DialogIcon.DialogWarning
        });
      }
    }

    /// <summary>
    /// Deletes every selected row. SelectedRows carries grid row indexes, which equal entry
    /// indexes: items 1 and 3 are rows 2 and 4. Removing from the highest index down keeps the
    /// lower indexes valid.
    /// </summary>
    private void btnDeleteRangeButton_Click(object sender, RoutedEventArgs e) {
      List<int> DeleteRows = new List<int>();
      foreach (object selRow in CtlDataGrid.SelectionController.SelectedRows) {
        GridRowInfo row = selRow as GridRowInfo;
        DeleteRows.Add(row.RowIndex);
      }
      if (DeleteRows.Count == 0) {
        return;
      }
      DeleteRows.Sort();
      for (int i = DeleteRows.Count - 1; i >= 0; i--) {
        selectedTrafficLights.TrafficLightDefs.RemoveAt(DeleteRows[i]);
      }
      // Afterwards the row above the lowest deleted one is selected, or row 0 when the first row
      // was deleted; deleting row index 4 selects item 2. With no ranges left, nothing is
      // selected.
      int lowestDelRow = DeleteRows[0];
      FillDataGrid();
      if (selectedTrafficLights.TrafficLightDefs.Count > 1) {
        if (lowestDelRow == 1) {
          CtlDataGrid.SelectedIndex = lowestDelRow - 1;
        }
        else {
          CtlDataGrid.SelectedIndex = lowestDelRow - 2;
        }
      }
    }

    private void btnSortButton_Click(object sender, RoutedEventArgs e) {
      RunSort(selectedTrafficLights);
      FillDataGrid();
    }

    /// <summary>
    /// Sortiert aufsteigend und setzt dabei den ersten Eintrag (StandardFarbe) immer an den Anfang
    /// </summary>
    private void RunSort(TrafficLights _trafficLights) {
      // Entry 0 is held back and put first again, while the rest are sorted ascending by Value:
      // default, 30, 10, 20 becomes default, 10, 20, 30. The list is replaced by a new one, so a
      // reference to the old list does not see the result. List.Sort is not stable, so equal
      // thresholds may swap. The set must hold at least entry 0.
      List<OneTrafficLight> sortableList = new List<OneTrafficLight>();
      OneTrafficLight first = _trafficLights.TrafficLightDefs[0];
      for (int i = 1; i < _trafficLights.TrafficLightDefs.Count; i++) {
        sortableList.Add(_trafficLights.TrafficLightDefs[i]);
      }
      sortableList.Sort(new TrafficLightComparer());
      _trafficLights.TrafficLightDefs = new List<OneTrafficLight>();
      _trafficLights.TrafficLightDefs.Add(first);
      _trafficLights.TrafficLightDefs.AddRange(sortableList);
    }

    /// <summary>
    /// Records deleted by the grid itself are removed from the set through the delete-button logic,
    /// unless the compatibility box is checked or indeterminate.
    /// </summary>
    private void CtlDataGrid_OnRecordDeleted(object sender, RecordDeletedEventArgs e) {
      if (cbCompatibilityMode.IsChecked == false) {
        btnDeleteRangeButton_Click(sender, new RoutedEventArgs());
      }

    }

    /// <summary>
    /// Shows the standard set and brings back the options and the colour-target radio buttons that
    /// are hidden for the alternate set.
    /// </summary>
    private void rbStandart_Checked(object sender, RoutedEventArgs e) {
      selectedTrafficLights = null;
      selectedTrafficLights = TrafficLights;
      FillDataGrid();
      BtnGeneralColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(selectedTrafficLights.TrafficLightDefs[0].Color);
      SetGeneralIcon();
      lbOptions.Visibility = Visibility.Visible;
      spTop.Visibility = Visibility.Visible;
      cbShowValuesBehind.Visibility = Visibility.Visible;
      spOffset.Visibility = Visibility.Visible;
      rbForeground.IsEnabled = true;
      rbBackground.IsEnabled = true;
    }

    /// <summary>
    /// Shows the alternate set. Only its ranges, default colour and icon can be edited; the option
    /// panels are hidden and the foreground/background choice is locked.
    /// </summary>
    private void rbAlternativ_Checked(object sender, RoutedEventArgs e) {
      selectedTrafficLights = null;
      selectedTrafficLights = TrafficLightsAlter;
      FillDataGrid();
      BtnGeneralColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(selectedTrafficLights.TrafficLightDefs[0].Color);
      SetGeneralIcon();
      lbOptions.Visibility = Visibility.Collapsed;
      spTop.Visibility = Visibility.Collapsed;
      cbShowValuesBehind.Visibility = Visibility.Collapsed;
      spOffset.Visibility = Visibility.Collapsed;
      rbForeground.IsEnabled = false;
      rbBackground.IsEnabled = false;
    }

    /// <summary>
    /// Writes to whichever set is shown, and enables the values-behind box only while symbols are
    /// on.
    /// </summary>
    private void cbUseSymbols_Checked(object sender, RoutedEventArgs e) {
      cbShowValuesBehind.IsEnabled = selectedTrafficLights.UseSymbols = true;
    }

    private void cbUseSymbols_Unchecked(object sender, RoutedEventArgs e) {
      cbShowValuesBehind.IsEnabled = selectedTrafficLights.UseSymbols = false;
    }

    /// <summary>
    /// SymbolsOnLeft is the set's flag behind the values-behind box.
    /// </summary>
    private void cbShowValuesBehind_Checked(object sender, RoutedEventArgs e) {
      selectedTrafficLights.SymbolsOnLeft = true;
    }

    private void cbShowValuesBehind_Unchecked(object sender, RoutedEventArgs e) {
      selectedTrafficLights.SymbolsOnLeft = false;
    }

    private void cbUseTrafficLights_Checked(object sender, RoutedEventArgs e) {
      useTrafficLights = true;
    }

    private void cbUseTrafficLights_Unchecked(object sender, RoutedEventArgs e) {
      useTrafficLights = false;
    }

    /// <summary>
    /// An async void event handler that awaits the confirmation, then applies the chosen preset to
    /// the shown set. Resetting the selection to -1 at the end raises this handler again with no
    /// selected item, which the null check ends; the reset also lets the same preset be picked
    /// twice in a row.
    /// </summary>
    async private void CmbNames_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      ComboBoxItemAdv cb = (sender as ComboBoxAdv).SelectedItem as ComboBoxItemAdv;
      if (cb == null) {
        return;
      }
      TrafficLights element = cb.DataContext as TrafficLights;
      if (await _dialogService.ShowDialogWithResultAsync(new DialogPar {
        Content = string.Format("TrafficLightTakeOver".GetLocalized(), element.Name), Width = 500, DialogType = DialogType.OkCancel, CanMaximize = false, CanResize = false, DialogIcon = DialogIcon.DialogQuestion
      }) == DialogResult.Ok) {
        // A preset replaces every range but keeps entry 0, the current default colour. The
        // preset's ranges, without its own default at index 0, are appended as copies, so later
        // edits do not change the stored preset.
        selectedTrafficLights.TrafficLightDefs.RemoveRange(1, selectedTrafficLights.TrafficLightDefs.Count - 1);
        foreach (OneTrafficLight trafficLight in element.Clone().TrafficLightDefs.Skip(1)) {
          selectedTrafficLights.TrafficLightDefs.Add(trafficLight);
        }
        // A change of the box runs its Checked or Unchecked handler, which re-checks, locks or
        // unlocks the grid buttons and stores the flag on the set. In data-field mode the shown
        // set is trafficLights, which is sorted before the refill.
        cbCompatibilityMode.IsChecked = CheckCompatibility();
        if (UseForDataField) {
          RunSort(trafficLights);
        }
        FillDataGrid();
      }
      cmbNames.SelectedIndex = -1;
    }

    /// <summary>
    /// Convert.ToInt32 on the boxed nullable gives 0 for a cleared box and rounds fractions to the
    /// nearest integer, with halves going to even (2.5 gives 2).
    /// </summary>
    private void nupdOffset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e) {
      selectedTrafficLights.Offset = Convert.ToInt32(nupdOffset.Value);
    }

    /// <summary>
    /// On failure the warning is not awaited and the box is unchecked. Unchecking runs
    /// cbCompatibilityMode_Unchecked before the flag is written as false here.
    /// </summary>
    private void cbCompatibilityMode_Checked(object sender, RoutedEventArgs e) {
      if (dontCheckCompatibilityMode) {
        return;
      }
      if (CheckCompatibility()) {
        SetGridButtons(true);
      }
      else {
        _dialogService.ShowDialogWithResultAsync(new DialogPar {
          Content = "TrafficLightNoCompatibility".GetLocalized(),
          Width = 500,
          DialogType = DialogType.Ok,
          CanMaximize = false,
          CanResize = false,
          DialogIcon = DialogIcon.DialogWarning
        });
        cbCompatibilityMode.IsChecked = false;
      }
      selectedTrafficLights.CompatibilityMode = cbCompatibilityMode.IsChecked.Value;
    }

    /// <summary>
    /// Re-enables the structure buttons and clears the flag on the shown set.
    /// </summary>
    private void cbCompatibilityMode_Unchecked(object sender, RoutedEventArgs e) {
      SetGridButtons(false);
      selectedTrafficLights.CompatibilityMode = cbCompatibilityMode.IsChecked.Value;
    }

    //die prüfung bezieht sich nur auf 9 Traffic Lights, wenn es in Zukunft mehr davon gibt, dann muss der Code angepasst werden
    private bool CheckCompatibility() {
      // Requires exactly entry 0 plus eight thresholds, with entries 1 to 4 strictly rising and
      // entries 5 to 8 strictly falling. For example, 10, 20, 30, 40, 90, 80, 70, 60 passes. Any
      // other count, equal neighbours or fully sorted ranges fail.
      if (selectedTrafficLights.TrafficLightDefs.Count != 9) {
        return false;
      }
      if (selectedTrafficLights.TrafficLightDefs[1].Value < selectedTrafficLights.TrafficLightDefs[2].Value &&
        selectedTrafficLights.TrafficLightDefs[2].Value < selectedTrafficLights.TrafficLightDefs[3].Value &&
        selectedTrafficLights.TrafficLightDefs[3].Value < selectedTrafficLights.TrafficLightDefs[4].Value) {
        if (selectedTrafficLights.TrafficLightDefs[5].Value > selectedTrafficLights.TrafficLightDefs[6].Value &&
          selectedTrafficLights.TrafficLightDefs[6].Value > selectedTrafficLights.TrafficLightDefs[7].Value &&
          selectedTrafficLights.TrafficLightDefs[7].Value > selectedTrafficLights.TrafficLightDefs[8].Value) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Stores the colour target on the shown set; the data-field GetData reads rbForeground
    /// directly instead.
    /// </summary>
    private void rbBackground_Checked(object sender, RoutedEventArgs e) {
      selectedTrafficLights.UseForegroundColor = false;
    }

    private void rbForeground_Checked(object sender, RoutedEventArgs e) {
      selectedTrafficLights.UseForegroundColor = true;
    }
    #endregion

    /// <summary>
    /// Orders entries ascending by Value for RunSort, with equal values comparing as 0.
    /// </summary>
    private class TrafficLightComparer : IComparer<OneTrafficLight> {
      public int Compare(OneTrafficLight x, OneTrafficLight y) {
        if (x.Value > y.Value) {
          return 1;
        }
        if (x.Value == y.Value) {
          return 0;
        }
        return -1;
      }
    }

  }
}
