/*
 * Code-behind for a WPF control where a user builds custom column and row definitions for the
 * current document's data source, edits the selected item's properties, previews the result, and
 * imports or exports definitions. The constructor resolves services and subscribes to the static
 * Logger error event, and Dispose removes that subscription. The Loaded handler fetches the
 * document's star object, copies its UltimateCols and UltimateRows into the working StarCols and
 * StarRows, loads the column and row dimension lists, and fills myUltimateInfoGrid. After that,
 * grid selections set SelectedStarCol and SelectedStarRow through FireCellSelectionChanged, the
 * many Set… methods write into that selection, and most of them mark the star object as changed
 * via SetChanged. ViewModel.IsColumnSelected decides whether import, export and grid refresh work
 * on columns or on rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using GalmeVo.WPF;
using GalmeVo.WPF.CommonControls.Controls.Element;
using GalmeVo.WPF.CommonControls.Controls.SubsetOneDim;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.UltimateDesigner;
using GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs;
using GalmeVo.WPF.CommonControls.UltimateDesigner.TabMenuItems;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.ViewModels;
using GalmeVo.WPF.Wiring;
using SolriNia.WPF.AdHocDesigner;
using SolriNia.WPF.AdHocPlanner;
using SolriNia.WPF.Controls;
using SolriNia.WPF.Graphic;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Table;
using SolriNia.WPF.UltimatePreview;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using BelveRio.Models;
using BelveRio.ViewModels;
using VelnoNia;
using VelnoNia.CtrlInterfaces;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.Graph;
using CalvoVia.Controls.Map;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.Controls.Table;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Planner;
using CalvoVia.Themes;
using Unity;

namespace GalmeVo.WPF.Views
{
  /// <summary>
  /// Interaction logic for UltimateDesignerView.xaml
  /// </summary>
  public partial class UltimateDesignerView : UserControl, IUltimateDesignerView, IDisposable
  {
    #region Public events

    /// <summary>
    /// Raised by FireCellSelectionChanged with an UltimateEventArgs. A null grid selection produces
    /// args holding a null item and true; otherwise the args carry the selected column/row item and
    /// the current IsColumnSelected value.
    /// </summary>
    public event Action<object, EventArgs> CellSelectionChanged;

    #endregion

    #region Public Properties

    /// <summary>
    /// Set to true only by SetStarDim; nothing in this control resets it.
    /// </summary>
    public bool HasNewDims { get; private set; }

    public string Guid
    {
      get
      {
        // Created lazily on first read, so each view instance keeps one stable random identifier
        // for its whole lifetime.
        if (_guid == null)
        {
          _guid = System.Guid.NewGuid().ToString();
        }

        return _guid;
      }
    }

    #endregion

    #region Private Fields

    private readonly IResourcesService _resourcesService;

    private IDialogService _dialogService;

    private IDispatcherHelper _dispatcher;

    /// <summary>
    /// A SafeFileHandle that wraps IntPtr.Zero and owns it; its only role here is to be disposed
    /// inside Dispose(bool).
    /// </summary>
    private readonly SafeHandle _handle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    /// <summary>
    /// Makes Dispose(bool) idempotent, so a second Close or Dispose call does nothing.
    /// </summary>
    private bool _rtDisposed;

    /// <summary>
    /// Backing field for the ViewModel property, filled from DataContext on first successful read.
    /// </summary>
    private UltimateDesignerViewModel _viewModel;

    private string _guid;

    /// <summary>
    /// Filled in the Loaded handler by GetColOrRowViewList for columns. Index 0 is the dimension
    /// handed to the info grid, and SetStarDim replaces the whole list with a single entry.
    /// </summary>
    private StarDims allColDims;

    /// <summary>
    /// Row counterpart of allColDims, filled and used the same way.
    /// </summary>
    private StarDims allRowDims;

    /// <summary>
    /// Data source read in the Loaded handler; SetUseUltimate toggles its
    /// UseUltimateCols/UseUltimateRows flags and ClearSubsetForColOrRow clears them through the
    /// DataSource property.
    /// </summary>
    private StarDataSource dataSource;

    /// <summary>
    /// Last value passed to ShowPreview; the Loaded handler initialises the preview panel only when
    /// it is true.
    /// </summary>
    private bool showPreview;

    /// <summary>
    /// Caption shown in tbObjectName and appended to the import/export dialog titles.
    /// </summary>
    private string objectName;

    /// <summary>
    /// Written into the export Info entry through EnumUtils.FirstName.
    /// </summary>
    private ELanravanThemeItemType objectType;

    /// <summary>
    /// Object type of the document's star object, captured in the Loaded handler and exposed by
    /// ObjType.
    /// </summary>
    private EObjectType objType;

    /// <summary>
    /// Backing field of TrafficLogQueue; stays null until the property is first read.
    /// </summary>
    private LimitedQueue<IInfoLogItem> rtTrafficLogQueue;

    /// <summary>
    /// Clone of StarCols taken by SetUseUltimate when column definitions are switched off with
    /// checkFirstIn false; ConvertSubsetForColOrRowEnd restores it when useOldDefIn is set.
    /// </summary>
    private StarUltimateColRows saveStarUltimateCols;

    /// <summary>
    /// Row counterpart of saveStarUltimateCols, taken and restored the same way.
    /// </summary>
    private StarUltimateColRows saveStarUltimateRows;

    /// <summary>
    /// Star object of the current document, cached in the Loaded handler; SetChanged and most
    /// dialogs dereference it.
    /// </summary>
    private IStarObj starObj;

    /// <summary>
    /// Connector resolved once in the constructor. It supplies StarHelper and User for export, and
    /// is cast to the concrete WcfConnector for preview initialisation.
    /// </summary>
    private IWcfConnector wcfConnector;

    #endregion

    #region Constructor

    public UltimateDesignerView()
    {
      // InitializeComponent must run first so that named controls such as BtnError exist before
      // any handler can touch them.
      InitializeComponent();

      _dispatcher = WpfContainerManager.Container.Resolve<IDispatcherHelper>();
      _resourcesService = WpfContainerManager.Container.Resolve<IResourcesService>();
      _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
      // The connector comes from WcfStaticInstances.Container, while the other services come from
      // WpfContainerManager.Container.
      wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();

      // Logger.ErrorOccured is static, so it holds a reference to this view until Dispose removes
      // the handler.
      Logger.ErrorOccured += ErrorOccurred;
    }

    private void ErrorOccurred(string pmErrorText)
    {
      // The error text is ignored; only the error button is made visible, and that change goes
      // through the dispatcher helper.
      _dispatcher.Run(() => { BtnError.Visibility = Visibility.Visible; });
    }

    #endregion

    #region Public methods

    public LanravanNavigationUltimate GetTabMenu()
    {
      return UltimateDesignerTabMenu.NavigationUltimate;
    }

    public void Close()
    {
      Dispose();
    }

    /// <summary>
    /// Shows or hides the preview in place of ColumnOrRowPanelView. It returns true only when the
    /// preview was shown and initialised from a result view whose content is an IViewControl.
    /// Hiding, a missing result view, and any exception all return false.
    /// </summary>
    public async Task<bool> ShowPreview(bool showPreviewIn)
    {
      showPreview = showPreviewIn;
      if (showPreview)
      {
        var dialogService = StaticInstances.Container.Resolve<IDialogService>();
        try
        {
          if (previewPanel == null)
          {
            // The panel is rebuilt when ClearPreviewWindow or ClearUltimateWindow has set the
            // field to null.
            previewPanel = new UltimatePreviewPanelView();
          }

          previewPanel.Visibility = Visibility.Visible;
          ColumnOrRowPanelView.Visibility = Visibility.Collapsed;

          var resultView = GetResultViewControl();
          if (resultView != null && resultView.ContentViewControl is IViewControl viewControl)
          {
            var docView = viewControl.GetDocumentView();
            var rs = viewControl.ActualAllPowerResult;
            var themeItem = docView?.LanravanThemeItem;
            // The explicit cast to WcfConnector throws if the resolved connector is another
            // implementation; the empty catch below turns that into a false result.
            await previewPanel.InitAsync(rs, themeItem, (WcfConnector)wcfConnector, _dispatcher, dialogService, DesignerStarObj);
            var tableViewControl = previewPanel.GetResultView?.GetTableViewControl();
            if (tableViewControl != null)
            {
              // Wires clicks in the preview table back to CallInfoGrid, so a cell picked in the
              // preview selects the matching column/row in the info grid.
              tableViewControl.CallPreview = CallInfoGrid;
            }

            // Recalculation is triggered only when the designer's object already has unsaved
            // changes; otherwise the preview shows the result it was initialised with.
            if (DesignerStarObj != null && DesignerStarObj.LanravanObj != null && DesignerStarObj.LanravanObj.HasChanged)
            {
              await UpdatePreview();
            }
            return true;
          }
        }
        catch (Exception)
        {
        }
      }
      else
      {
        if (previewPanel != null)
        {
          previewPanel.Visibility = Visibility.Collapsed;
          ColumnOrRowPanelView.Visibility = Visibility.Visible;
        }
      }

      return false;
    }

    public void CallInfoGrid(bool doubleClick, int rowIndex, int colindex, bool isLayoutCol)
    {
      // Passes the preview's row and column indices to the info grid unchanged; isLayoutCol tells
      // the grid which index space to use.
      myUltimateInfoGrid.SetColRowFromPreview(doubleClick, rowIndex, colindex, isLayoutCol);
    }

    /// <summary>
    /// Returns null without recalculating while the preview is absent or hidden.
    /// </summary>
    public async Task<AllPowerResult> UpdatePreview()
    {
      if(previewPanel == null || previewPanel.Visibility != Visibility.Visible)
        return null;
     
      var presTableDef = GetPresTableDef();
      // Only one definition kind is sent: a table definition wins, a graph definition is looked up
      // only when there is no table, and a map definition only when there is neither. For example,
      // an object with both a table and a graph definition passes only the table.
      var presGraphDef = presTableDef == null ? GetPresGraphDef() : null;
      var presMapDef = (presGraphDef == null && presTableDef == null) ? GetPresMapDef() : null;
      string key = "";
      
      var v = ViewModel.CurrentDocument.GetResultView(key);
      AllPowerResult allPowerResult = null;

      // Tries table, graph and map controls in that order to find the current
      // ActualAllPowerResult; if the content is none of these, Recalc receives a null result.
      var tableViewControl = v.ContentViewControl as ITableViewControl;
      if (tableViewControl != null)
      {
        allPowerResult = tableViewControl.ActualAllPowerResult;
      }
      else
      {

        var graphicViewControl = v.ContentViewControl as IGraphicViewControl;
        if (graphicViewControl != null)
        {
          allPowerResult = graphicViewControl.ActualAllPowerResult;
        }
        else
        {
          var mapViewControl = v.ContentViewControl as IMapViewControl;
          if (mapViewControl != null)
          {
            allPowerResult = mapViewControl.ActualAllPowerResult;
          }
        }
      }

      // The current working StarCols and StarRows are passed, so unsaved designer edits show up in
      // the preview.
      return await previewPanel.Recalc(allPowerResult, StarCols, StarRows, presTableDef, presGraphDef, presMapDef, DesignerStarObj, true);
    }

    /// <summary>
    /// Writes a zip archive holding an Info text entry, the serialized column or row definition,
    /// and, when a table definition has them, the actions list and the action buttons. The entry
    /// names "colOrRowDefintion", "actionsList" and "actionButton" must match the names
    /// ImportExtDefinition looks for.
    /// </summary>
    private void ExportExtDefinition()
    {
      var fileName = ViewModel.IsColumnSelected ? "ExtExportCols" : "ExtExportRows";
      var fileFilter = ViewModel.IsColumnSelected ? "ExtColRow-Files (*.ZipCols)|*.ZipCols" : "ColRow-Dateien (*.ZipRows)|*.ZipRows";
      var dimView = "";
      // The view caption always comes from the first column subset, whether columns or rows are
      // being exported.
      if (DataSource?.ColSubsets?.Subsets?.FirstOrDefault()?.DimId != null)
      {
        dimView = wcfConnector.StarHelper.GetDimFromDimId(DataSource.ColSubsets.Subsets[0].DimId, true).Caption;
      }

      var presTableDef = GetPresTableDef();
      var desc = new StringBuilder();

      var saveFileDialog = new SaveFileDialog { Filter = fileFilter, FileName = fileName, Title = @"Export " + "Document".GetLocalized() + @": " + objectName };
      if (saveFileDialog.ShowDialog() == true)
      {
        // IsColumnSelected decides both the default file name and extension and which working
        // definition is serialized.
        var colOrRowDef = ViewModel.IsColumnSelected ? StarCols : StarRows;
        var colOrRowDefFile = CompressAndSerializer.Serialize(colOrRowDef);
        byte[] defActionsFile = null;
        byte[] defActionButtonFile = null;
        // The Info entry is a plain text summary. For example, exporting three columns with two
        // actions gives the lines "Export: 3 columns", the user, the object type and name, an
        // optional view line, the date, and "Actions: 2".
        var test = ViewModel.IsColumnSelected ? $"Export: {colOrRowDef.Items.Count} columns" : $"Export: {colOrRowDef.Items.Count} rows";
        desc.AppendLine(test);
        desc.AppendLine($"User: {wcfConnector.User}");
        desc.AppendLine($"{CalvoVia.Functions.EnumUtils.FirstName(objectType)}: {objectName}");
        if (!string.IsNullOrEmpty(dimView))
        {
          desc.AppendLine($"View: {dimView}");
        }

        desc.AppendLine($"Date: {DateTime.Now}");
        if (presTableDef != null)
        {
          if (presTableDef.ActionsList.Items.Count > 0)
          {
            defActionsFile = CompressAndSerializer.Serialize(presTableDef.ActionsList);
            desc.AppendLine($"Actions: {presTableDef.ActionsList.Items.Count}");
          }

          if (presTableDef.ActionButtonList.Items.Count > 0)
          {
            defActionButtonFile = CompressAndSerializer.Serialize(presTableDef.ActionButtonList);
            desc.AppendLine($"Action buttons: {presTableDef.ActionButtonList.Items.Count}");
          }
        }

        // Planner definitions are serialized as part of colOrRowDef itself; only their count is
        // added to the summary here.
        if (colOrRowDef.PlannerDefs.Count > 0)
        {
          desc.AppendLine($"Planner: {colOrRowDef.PlannerDefs.Count}");
        }

        // An empty serialization leaves no file behind, even though the user has already confirmed
        // the save dialog.
        if (colOrRowDefFile.Length == 0)
          return;

        try
        {
          // FileMode.Create truncates an existing file of the same name.
          using (var fstream = new FileStream(saveFileDialog.FileName, FileMode.Create))
          using (var archive = new ZipArchive(fstream, ZipArchiveMode.Create))
          {
            // UTF8Encoding.GetBytes does not prepend a byte order mark, so the Info entry holds
            // only the encoded text.
            var utf8EncodedInputStringBytes = new UTF8Encoding(true).GetBytes(desc.ToString());
            AppendToZipArchiv(archive, "Info", utf8EncodedInputStringBytes);
            AppendToZipArchiv(archive, "colOrRowDefintion", colOrRowDefFile);
            // These conditions repeat the count checks used when serializing, so an entry is
            // written only when its byte array was actually produced above.
            if (presTableDef != null)
            {
              if (presTableDef.ActionsList.Items.Count > 0)
              {
                AppendToZipArchiv(archive, "actionsList", defActionsFile);
              }

              if (presTableDef.ActionButtonList.Items.Count > 0)
              {
                AppendToZipArchiv(archive, "actionButton", defActionButtonFile);
              }
            }
          }
        }
        catch (Exception e)
        {
          // Write failures are only logged; the user gets no message, and a partly written file
          // may remain.
          Logger.Log(e);
        }
      }
    }

    private void AppendToZipArchiv(ZipArchive zip, string name, byte[] data)
    {
      // Each entry is opened, written and closed before the next CreateEntry, because a ZipArchive
      // in Create mode allows only one open entry stream at a time.
      using (var strm = zip.CreateEntry(name, CompressionLevel.Optimal).Open())
      {
        strm.Write(data, 0, data.Length);
      }
    }

    /// <summary>
    /// Asks whether to use the extended zip format. The dialog result is awaited synchronously, so
    /// the caller blocks until the user answers.
    /// </summary>
    public void ExportDefinition()
    {
      var dialogResult = _dialogService.ShowDialogWithResultAsync(new DialogPar 
      {
        Content = "UseExtendedMode", 
        DialogType = DialogType.YesNo, 
        DialogIcon = DialogIcon.Information, 
        IsLocalized = false, 
        CanMaximize = false, 
        CanResize = false
      }).ConfigureAwait(true).GetAwaiter().GetResult();
      // Any answer other than Yes, including closing the dialog, falls back to the plain .colrow
      // format.
      if (dialogResult == DialogResult.Yes)
      {
        ExportExtDefinition();
      }
      else
      {
        var fileName = ViewModel.IsColumnSelected ? "ExportCols" : "ExportRows";
        var saveFileDialog = new SaveFileDialog { Filter = "ColRow-Dateien (*.colrow)|*.colrow", FileName = fileName, Title = @"Export " + "Document".GetLocalized() + @": " + objectName };
        var result = saveFileDialog.ShowDialog();
        if (result != true)
        {
          return;
        }

        var colOrRowDef = ViewModel.IsColumnSelected ? StarCols : StarRows;
        var fileBytes = CompressAndSerializer.Serialize(colOrRowDef);
        // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix, so the .colrow
        // file is exactly the serialized definition, which ImportDefinition later reads back
        // whole.
        if (fileBytes != null)
        {
          try
          {
            var fs = new FileStream(saveFileDialog.FileName, FileMode.Create);
            var binWriter = new BinaryWriter(fs);
            binWriter.Write(fileBytes);
            binWriter.Close();
            fs.Close();
          }
          catch (Exception e1)
          {
            Logger.Log(e1);
          }
        }
      }
    }

    /// <summary>
    /// Replaces the working column or row definition with one loaded from a file, after
    /// confirmation when a definition already exists.
    /// </summary>
    public void ImportDefinition()
    {
      // The "already defined" thresholds differ: columns ask only when there are two or more
      // items, rows as soon as there is one. For example, a single existing column is replaced
      // without a question.
      if (ViewModel.IsColumnSelected && StarCols.Items.Count > 1 ||
          !ViewModel.IsColumnSelected && StarRows.Items.Count > 0)
      {
        var dialogResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
          Content = ViewModel.IsColumnSelected ? "ColsAlreadyUltimateImport" : "RowsAlreadyUltimateImport",
          DialogType = DialogType.YesNo,
          Width = 500,
          IsLocalized = false,
          DialogIcon = DialogIcon.Information,
          CanMaximize = false,
          CanResize = false
        }).ConfigureAwait(true).GetAwaiter().GetResult();
        if (dialogResult != DialogResult.Yes)
        {
          return;
        }
      }

      var fileName = ViewModel.IsColumnSelected ? "ExportCols" : "ExportRows";
      // One filter accepts all three formats; the extension of the chosen file then picks the
      // loader.
      var openFileDialog = new OpenFileDialog {Filter = "ColRow-Files |*.colrow;*.ZipCols;*.ZipRows;", FileName = fileName, Title = @"Import " + "Document".GetLocalized() + @": " + objectName };
      var result = openFileDialog.ShowDialog();
      if (result != true)
      {
        return;
      }

      fileName = openFileDialog.FileName;
      if (File.Exists(fileName))
      {
        var ext = Path.GetExtension(fileName);
        // The extension checks are ordinal and case-sensitive, so only the exact spellings
        // ".colrow", ".ZipCols" and ".ZipRows" are recognised as such.
        if (ext != ".colrow")
        {
          // A zip of rows cannot be imported while columns are selected, and the reverse is also
          // refused.
          if (ViewModel.IsColumnSelected && ext == ".ZipRows" || !ViewModel.IsColumnSelected && ext == ".ZipCols" )
          {
            // The warning dialog is started but not awaited; the method returns at once.
            _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
              Content = "WrongExtentionForImport", DialogType = DialogType.OkCancel,
              DialogIcon = DialogIcon.Warning,
              IsLocalized = false,
              CanMaximize = false,
              CanResize = false
            }).ConfigureAwait(true);
            return;
          }
          // The wait cursor is set before and cleared after the synchronous zip import.
          Mouse.OverrideCursor = Cursors.Wait;
          ImportExtDefinition(fileName, ext);
          Mouse.OverrideCursor = null;
          return;
        }
        Mouse.OverrideCursor = Cursors.Wait;
        // The whole file is read into one array sized to the file length with a single Read call.
        var file = File.Open(fileName, FileMode.Open);
        var bytes = new byte[file.Length];
        file.Read(bytes, 0, bytes.Length);
        file.Close();
        int size;
        if (ViewModel.IsColumnSelected)
        {
          // The deserialized object replaces StarCols outright; the "as" cast yields null when the
          // data is not a StarUltimateColRows.
          StarCols = CompressAndSerializer.Deserialize<StarUltimateColRows>(bytes, out size) as StarUltimateColRows;
        }
        else
        {
          StarRows = CompressAndSerializer.Deserialize<StarUltimateColRows>(bytes, out size) as StarUltimateColRows;
        }

        // Rebinds the grid with the first column and row dimensions, so both lists must be
        // non-empty by now.
        myUltimateInfoGrid.SetItemsSourceForGrid(ViewModel.IsColumnSelected, allColDims[0], allRowDims[0]);
        Mouse.OverrideCursor = null;
      }
    }

    /// <summary>
    /// Reads every entry of the archive fully into memory. The definition entry goes to StarCols or
    /// StarRows depending on the file extension. The action lists go to the table definition, and
    /// only when the object has one. The Info entry and any unknown names are ignored, and a later
    /// entry with the same name overwrites an earlier one.
    /// </summary>
    private void ImportExtDefinition(string filename, string extension)
    {
      using (var fstream = new FileStream(filename, FileMode.Open))
      using (var archive = new ZipArchive(fstream, ZipArchiveMode.Read))
      {
        var presTableDef = GetPresTableDef();

        foreach (var entry in archive.Entries)
        {
          var ms = new MemoryStream();
          var unzip = entry.Open();
          unzip.CopyTo(ms);
          unzip.Close();
          if (entry.Name == "colOrRowDefintion")
          {
            if (extension == ".ZipCols")
            {
              StarCols =
                CompressAndSerializer.Deserialize<StarUltimateColRows>(ms.ToArray(), out var size) as StarUltimateColRows;
            }
            else if (extension == ".ZipRows")
            {
              StarRows =
                CompressAndSerializer.Deserialize<StarUltimateColRows>(ms.ToArray(), out var size) as StarUltimateColRows;
            }
          }
          else if (presTableDef != null && entry.Name == "actionsList")
          {
            presTableDef.ActionsList =
              CompressAndSerializer.Deserialize<UltimateInitActionsList>(ms.ToArray(), out var size) as UltimateInitActionsList;
          }
          else if (presTableDef != null && entry.Name == "actionButton")
          {
            presTableDef.ActionButtonList =
              CompressAndSerializer.Deserialize<UltimateActionButtonList>(ms.ToArray(), out var size) as UltimateActionButtonList;
          }
        }
        
        // Refreshes the toolbar's action information after the action lists may have been
        // replaced.
        UltimateDesignerTabMenu.ColRowDefToolbarUltimate.FillActionInfos(true);
        myUltimateInfoGrid.SetItemsSourceForGrid(ViewModel.IsColumnSelected, allColDims[0], allRowDims[0]);
      }
    }

    public StarDataSource DataSource => dataSource;

    public IStarObj DesignerStarObj => starObj;

    public IDialogService DialogService => _dialogService;

    /// <summary>
    /// Exposed for callers; nothing in this control reads or writes KeysModifiedCols.
    /// </summary>
    public bool KeysModifiedCols { get; set; }

    public bool KeysModifiedRows { get; set; }

    public EObjectType ObjType => objType;

    /// <summary>
    /// Set together with SelectedStarRow by FireCellSelectionChanged; the column-side setters write
    /// into this item and skip the model change when it is null.
    /// </summary>
    public StarUltimateColRow SelectedStarCol { get; set; }

    public StarUltimateColRow SelectedStarRow { get; set; }

    /// <summary>
    /// Working copy of the column definitions, built in the Loaded handler as item-by-item clones
    /// and replaced wholesale by import, clear and convert.
    /// </summary>
    public StarUltimateColRows StarCols { get; set; }

    public StarUltimateColRows StarRows { get; set; }

    public bool TableDefChanged { get; set; }

    public bool TableHasTextCube { get; set; }

    /// <summary>
    /// A fresh array copy of the queue, or null while the queue has never been created, because the
    /// field is read here rather than the lazy property.
    /// </summary>
    public IInfoLogItem[] TrafficLogArray => rtTrafficLogQueue?.ToArray();

    public IUltimateDesignerViewModel ViewModel
    {
      get
      {
        // Caches the first non-null cast of DataContext. A DataContext that is not an
        // UltimateDesignerViewModel yields null and is tried again on the next read, but once
        // cached, later DataContext changes are not picked up.
        if (_viewModel == null)
        {
          _viewModel = base.DataContext as UltimateDesignerViewModel;
        }

        return _viewModel;
      }
    }

    object IUltimateDesignerView.DataContext
    {
      // Explicit interface implementation that hands out the raw DataContext rather than the
      // cached view model.
      get { return base.DataContext; }
    }

    #endregion

    #region Private properties

    private LimitedQueue<IInfoLogItem> TrafficLogQueue
    {
      get
      {
        // The queue is created on first use with a limit of 50 entries.
        if (rtTrafficLogQueue == null)
        {
          rtTrafficLogQueue = new LimitedQueue<IInfoLogItem>(50);
        }

        return rtTrafficLogQueue;
      }
    }

    #endregion

    #region Private methods

    private void FireCellSelectionChanged(object selectedGridItem)
    {
      // A null selection is reported to subscribers but leaves SelectedStarCol and SelectedStarRow
      // unchanged.
      if (selectedGridItem == null)
      {
        CellSelectionChanged?.Invoke(this, new UltimateEventArgs(null, true));
        return;
      }

      // The selection fields are updated only when there is at least one subscriber and the grid
      // item is a ColRowData.
      if (CellSelectionChanged != null)
      {
        if (selectedGridItem is ColRowData colRowData)
        {
          // Both selection fields point to the same item, so IsColumnSelected, not these fields,
          // decides whether it is treated as a column or a row.
          SelectedStarCol = colRowData.StarUltimateColRow;
          SelectedStarRow = colRowData.StarUltimateColRow;
          CellSelectionChanged(this, new UltimateEventArgs(colRowData.StarUltimateColRow, ViewModel.IsColumnSelected));
        }
      }
    }

    public void ClearPreviewWindow()
    {
      // Only drops the reference; the next ShowPreview(true) creates a new panel.
      if (previewPanel != null)
      {
        try
        {
          previewPanel = null;
        }
        catch (Exception e)
        {
          Logger.Log(e);
        }
      }
    }

    /// <summary>
    /// Replaces the column or row working definition with an empty one, switches off the matching
    /// flag on DataSource, marks the object changed, and reselects index 0 in the grid.
    /// </summary>
    public void ClearSubsetForColOrRow(bool isColIn, bool confirm)
    {
      var question = "DeleteUltimateColsRows".GetLocalized();
      // With confirm false the clear always goes ahead without asking.
      if (confirm? LanravanMessageBox.Confirm(question," ") : true)
      {
        if (isColIn)
        {
          StarCols = new StarUltimateColRows();
          DataSource.UseUltimateCols = false;
          starObj.LanravanObj.HasChanged = true;
        }
        else
        {
          StarRows = new StarUltimateColRows();
          DataSource.UseUltimateRows = false;
          starObj.LanravanObj.HasChanged = true;
        }

        SetInfosToInfoGrid(0);
      }
    }

    public bool UseUltimateCols
    {
      // Reads the navigation view model's setting, which is separate from the data source's
      // UseUltimateCols flag.
      get => UltimateDesignerTabMenu.NavigationUltimate.ViewModel.UseUltimateCols;
      set => UltimateDesignerTabMenu.NavigationUltimate.ViewModel.UseUltimateCols = value;
    }

    public bool UseUltimateRows
    {
      get => UltimateDesignerTabMenu.NavigationUltimate.ViewModel.UseUltimateRows;
      set => UltimateDesignerTabMenu.NavigationUltimate.ViewModel.UseUltimateRows = value;
    }

    public void ClearUltimateWindow()
    {
      // Same effect as ClearPreviewWindow.
      if (previewPanel != null)
      {
        try
        {
          previewPanel = null;
        }
        catch (Exception e)
        {
          Logger.Log(e);
        }
      }
    }

    public void RefreshUltimateDesignerMain(object selectedItem)
    {
      // Forwards to FireCellSelectionChanged, so the given item becomes the new selection when it
      // is a ColRowData.
      FireCellSelectionChanged(selectedItem);
    }

    public void SetFormatAppearance(PresAppearance presApp, bool isCol, bool isHeaderApperance)
    {
      // isHeaderApperance chooses between the header appearance and the cell appearance. Like most
      // setters below, SetChanged runs even when nothing is selected, so starObj must already be
      // loaded.
      if (isCol)
      {
        if (SelectedStarCol != null)
        {
          if (isHeaderApperance)
          {
            SelectedStarCol.HeaderAppearance = presApp;
          }
          else
          {
            SelectedStarCol.Appearance = presApp;
          }
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          if (isHeaderApperance)
          {
            SelectedStarRow.HeaderAppearance = presApp;
          }
          else
          {
            SelectedStarRow.Appearance = presApp;
          }
        }
      }

      SetChanged();
    }

    public void ShowLevelFormatDialog()
    {
      // The notice dialog is started but not awaited, and its result is never read.
      var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
      {
        Content = "NotYetImplemented".GetLocalized(),
        DialogType = DialogType.OkCancel,
        CanMaximize = false,
        CanResize = false
      });
    }

    // true if Dims have been changed
    public bool ConvertSubsetForColOrRow(IStarObj starObjIn, bool isColIn, StarUltimateColRows starColsIn, StarUltimateColRows starRowsIn, bool convertAlwaysIn, out StarUltimateColRows newStarColsIn, out StarUltimateColRows newStarRowsIn)
    {
      // The outputs default to the inputs, so a caller always receives valid references. False is
      // returned for the early exits; otherwise the data source flag is set and true is returned.
      // The working StarCols and StarRows are not touched; only the out parameters carry the
      // result.
      newStarColsIn = starColsIn;
      newStarRowsIn = starRowsIn;
      StarUltimateColRows conVertedRow = null;
      if (isColIn && starObjIn.LanravanObj.DataSource.UseUltimateCols )
      {
        return false;
      }

      // Rows are skipped when they are already in use and the row definition is null, has null
      // items, or has items. For example, UseUltimateRows true with an empty item list still gets
      // converted.
      if (!isColIn && starObjIn.LanravanObj.DataSource.UseUltimateRows && (starObjIn.LanravanObj.DataSource.UltimateRows == null || starObjIn.LanravanObj.DataSource.UltimateRows.Items == null || starObjIn.LanravanObj.DataSource.UltimateRows.Items.Count != 0) )
      {
        return false;
      }

      {
        // When the dataset check fails, conVertedRow stays null and may be handed back as the new
        // definition.
        if (StarNavigationUtilities.DatasetOk(starObjIn))
        {
          List<StarSubsetElement> subsetElements = null;
          if (isColIn)
          {
            if (starObjIn.LanravanObj.DataSource.ColSubsets != null &&
                starObjIn.LanravanObj.DataSource.ColSubsets.Subsets.Count > 0)
            {
              // Only the first column subset's elements are converted; further subsets are
              // ignored.
              subsetElements = starObjIn.LanravanObj.DataSource.ColSubsets.Subsets[0].SubsetElements;
            }
          }
          else
          {
            if (starObjIn.LanravanObj.DataSource.RowSubsets != null &&
                starObjIn.LanravanObj.DataSource.RowSubsets.Subsets.Count > 0)
            {
              subsetElements = starObjIn.LanravanObj.DataSource.RowSubsets.Subsets[0].SubsetElements;
            }
          }

          conVertedRow = StarNavigationUtilities.ConvertSubset(
            WcfStaticInstances.Container.Resolve<IWcfConnector>().StarHelper, subsetElements, isColIn);
        }

        if (isColIn)
        {
          // With convertAlwaysIn the converted definition always wins. Otherwise the columns are
          // replaced only when they are null or empty, or hold exactly one item of type
          // UltimateDataField; two or more items are kept.
          if (convertAlwaysIn)
          {
            newStarColsIn = conVertedRow;
          }
          else
          {
            if (starColsIn is { Items: { Count: > 0 } })
            {
              if (starColsIn.Items.Count == 1 &&
                  starColsIn.Items[0].ColRowType == ColRowDefinition.EColRowType.UltimateDataField)
              {
                newStarColsIn = conVertedRow;
              }
            }
            else
            {
              newStarColsIn = conVertedRow;
            }
          }

          // The flag is switched on whether or not the output definition actually changed.
          starObjIn.LanravanObj.DataSource.UseUltimateCols = true;
        }
        else
        {
          if (convertAlwaysIn)
          {
            newStarRowsIn = conVertedRow;
          }
          else
          {
            // Without convertAlwaysIn, rows are replaced only when the current definition is null
            // or empty.
            if (starRowsIn == null || starRowsIn.Items == null || starRowsIn.Items.Count <= 0)
            {
              newStarRowsIn = conVertedRow;
            }
          }

          starObjIn.LanravanObj.DataSource.UseUltimateRows = true;
        }
      }

      return true;
    }

    /// <summary>
    /// Replaces the column or row dimension list with the single given dimension, sets HasNewDims,
    /// and rebinds the grid. The grid call uses index 0 of both lists, so the other list must be
    /// non-empty.
    /// </summary>
    public void SetStarDim(bool isCol, StarDim starDim)
    {
      if (isCol)
      {
        allColDims.Clear();
        allColDims.Add(starDim);
      }
      else
      {
        allRowDims.Clear();
        allRowDims.Add(starDim);
      }
      HasNewDims = true;
      myUltimateInfoGrid.SetItemsSourceForGrid(isCol, allColDims[0], allRowDims[0]);
    }

    /// <summary>
    /// Converts the first subset into a column or row definition through
    /// ConvertSubsetForColOrRowEnd. convertAlwaysIn skips the question. Otherwise an existing
    /// definition of that kind needs a Yes, and No returns without refreshing the grid.
    /// </summary>
    public void ConvertSubsetForColOrRow(IStarObj starObjIn, bool isColIn, bool convertAlwaysIn, bool useOldDefIn)
    {
      if (convertAlwaysIn)
      {
        ConvertSubsetForColOrRowEnd(starObjIn, isColIn, useOldDefIn);
        myUltimateInfoGrid.Refresh();
        return;
      }

      if (isColIn)
      {
        if (starObjIn.LanravanObj.DataSource.UseUltimateCols)
        {
          var dialogResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
          {
            Content = "ColsAlreadyUltimate",
            DialogType = DialogType.YesNo,
            Width = 500,
            IsLocalized = false,
            DialogIcon = DialogIcon.Information,
            CanMaximize = false,
            CanResize = false
          }).ConfigureAwait(true).GetAwaiter().GetResult();
          if (dialogResult == DialogResult.Yes)
          {
            ConvertSubsetForColOrRowEnd(starObjIn, isColIn, useOldDefIn);
          }
          else
          {
            return;
          }
        }
        else
        {
          ConvertSubsetForColOrRowEnd(starObjIn, isColIn, useOldDefIn);
        }

        myUltimateInfoGrid.Refresh();
      }
      else
      {
        if (starObjIn.LanravanObj.DataSource.UseUltimateRows)
        {
          var dialogResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
          {
            Content = "RowsAlreadyUltimate",
            IsLocalized = false,
            DialogType = DialogType.YesNo,
            Width = 500,
            DialogIcon = DialogIcon.Information,
            CanMaximize = false,
            CanResize = false
          }).ConfigureAwait(true).GetAwaiter().GetResult();
          if (dialogResult == DialogResult.Yes)
          {
            ConvertSubsetForColOrRowEnd(starObjIn, isColIn, useOldDefIn);
          }
          else
          {
            return;
          }
        }
        else
        {
          ConvertSubsetForColOrRowEnd(starObjIn, isColIn, useOldDefIn);
        }

        myUltimateInfoGrid.Refresh();
      }
    }

    public void DeleteAllColsOrRows(bool isColIn)
    {
      var question = isColIn ? "DeleteAllCols".GetLocalized() : "DeleteAllRows".GetLocalized();
    }

    /// <summary>
    /// Walks starObj → LanravanObj → Table → TableDef and returns null at the first missing link.
    /// GetPresGraphDef and GetPresMapDef below follow the same pattern for graph and map
    /// definitions.
    /// </summary>
    public PresTableDef GetPresTableDef()
    {
      PresTableDef presTableDef = null;
      if (starObj != null)
      {
        if (starObj.LanravanObj != null)
        {
          if (starObj.LanravanObj.Table != null)
          {
            if (starObj.LanravanObj.Table.TableDef != null)
            {
              presTableDef = starObj.LanravanObj.Table.TableDef;
            }
          }
        }
      }

      return presTableDef;
    }

    public PresGraphDef GetPresGraphDef()
    {
      PresGraphDef presGraphDef = null;
      if (starObj != null)
      {
        if (starObj.LanravanObj != null)
        {
          if (starObj.LanravanObj.Graph != null)
          {
            if (starObj.LanravanObj.Graph.GraphDef != null)
            {
              presGraphDef = starObj.LanravanObj.Graph.GraphDef;
            }
          }
        }
      }

      return presGraphDef;
    }

    public PresMapDef GetPresMapDef()
    {
      PresMapDef presMapDef = null;
      if (starObj != null)
      {
        if (starObj.LanravanObj != null)
        {
          if (starObj.LanravanObj.Map != null)
          {
            if (starObj.LanravanObj.Map.MapDef != null)
            {
              presMapDef = starObj.LanravanObj.Map.MapDef;
            }
          }
        }
      }

      return presMapDef;
    }

    /// <summary>
    /// Edits planner definitions for rows by default, or for columns when pmIsCol is true, using
    /// the result of the current document's result view.
    /// </summary>
    public void ShowPlannerDialog(bool pmIsCol)
    {
      var plannerDefs = StarRows.PlannerDefs;
      if (pmIsCol)
      {
        plannerDefs = StarCols.PlannerDefs;
      }

      PlannerControlTreeNavigator plannerControlTreeNavigator = null;
      var wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
      // The result control is cast directly here, unlike ShowActionsDialog, which goes through
      // GetResultViewControl and also handles a grid that hosts several results.
      var v = ViewModel.CurrentDocument.ResultContentControl as IResultViewControl;
      var viewControl = v.ContentViewControl as IViewControl;
      plannerControlTreeNavigator =
        new PlannerControlTreeNavigator(wcfConnector.StarHelper, viewControl.ActualAllPowerResult, plannerDefs,
          pmIsCol);
      var result = DialogService.ShowDialogWithResultAsync(new DialogPar
      {
        Content = plannerControlTreeNavigator,
        DialogType = DialogType.Text,
        Width = 1000,
        Height = 720,
        CanMaximize = false,
        CanDownSize = false,
        IsLocalized = false,
        CanExecuteOkFunc = plannerControlTreeNavigator.CanExecuteOkFunc
      }).ConfigureAwait(true).GetAwaiter().GetResult();
      // Any answer other than Yes leaves the planner definitions untouched.
      if (result == DialogResult.Yes)
      {
        plannerControlTreeNavigator.UpdateOptions();
        if (plannerDefs != null)
        {
          // The existing list is cleared in place, so every holder of that same list object sees
          // the new contents.
          plannerDefs.Clear();
        }
        else
        {
          plannerDefs = new StarPlannerDefs();
        }

        // The edited definitions are re-added in Name order; for example, entries named "B" and
        // "A" are stored as A, B.
        var newList = plannerControlTreeNavigator.PlannerDefs.OrderBy(x => x.Name);
        foreach (var starPlannerDef in newList)
        {
          plannerDefs.Add(starPlannerDef);
        }

        if (pmIsCol)
        {
          StarCols.PlannerDefs = plannerDefs;
        }
        else
        {
          StarRows.PlannerDefs = plannerDefs;
        }
      }
    }

    /// <summary>
    /// Opens the actions editor for the selected column or row, preselecting its ActionListName.
    /// Without a table definition it returns before showing anything.
    /// </summary>
    public void ShowActionsDialog(bool pmIsCol)
    {
      StarPlannerDefs plannerDefs;
      string selectedActionListName;
      if (pmIsCol)
      {
        plannerDefs = StarCols.PlannerDefs;
        selectedActionListName = SelectedStarCol.ActionListName;
      }
      else
      {
        plannerDefs = StarRows.PlannerDefs;
        selectedActionListName = SelectedStarRow.ActionListName;
      }

      var presTableDef = GetPresTableDef();
      var wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
      var v = GetResultViewControl();
      var viewControl = v.ContentViewControl as IViewControl;
      if (presTableDef == null)
        return;
      PlannerActionsControl plannerActionsControl = null;
      plannerActionsControl =
        new PlannerActionsControl(wcfConnector.StarHelper, viewControl.ActualAllPowerResult, plannerDefs,
          presTableDef.ActionsList, presTableDef.ActionButtonList, pmIsCol, selectedActionListName);

      var result = DialogService.ShowDialogWithResultAsync(new DialogPar
      {
        Content = plannerActionsControl,
        DialogType = DialogType.Text,
        Width = 600,
        Height = 650,
        CanMaximize = false,
        CanDownSize = false,
        IsLocalized = false
      }).ConfigureAwait(true).GetAwaiter().GetResult();
      if (result == DialogResult.Yes)
      {
        // On Yes, both lists on the table definition are replaced and the table definition is
        // pushed onto the result view's current AllPowerResult.
        presTableDef.ActionsList = plannerActionsControl.RtActionsList;
        presTableDef.ActionButtonList = plannerActionsControl.RtActionButtonList;
        v.ActualAllPowerResult.TableDef = presTableDef;
      }
    }

    /// <summary>
    /// Edits traffic-light definitions of the selected column or row. When traffic lights are not
    /// allowed on it, the user must first confirm activation, and any answer but Yes aborts.
    /// </summary>
    public void ShowTrafficDialog(bool pmIsCol, bool isForMaps)
    {
      Logger.LogDebug("START ShowTrafficDialogAsync");
      var wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();

      TrafficLightDialog dlgTraffic = null;

      var showBocWarning = false;
      if (pmIsCol)
      {
        if (SelectedStarCol.AllowTrafficLight == false)
        {
          showBocWarning = true;
        }
      }
      else
      {
        if (SelectedStarRow.AllowTrafficLight == false)
        {
          showBocWarning = true;
        }
      }

      if (showBocWarning)
      {
        var warningResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
          Content = "ActivateTrafficLights",
          DialogType = DialogType.YesNo,
          CanMaximize = false,
          CanResize = false,
          IsLocalized = false,
          DialogIcon = DialogIcon.Information
        }).ConfigureAwait(true).GetAwaiter().GetResult();

        if (warningResult != DialogResult.Yes)
        {
          return;
        }
      }
      dlgTraffic = new TrafficLightDialog(DialogService, wcfConnector.StarGenSettings, isForMaps);

      TrafficLights trafficLights;
      TrafficLights alternateTrafficLights = null;
      bool isForFont = false;
      string gridKey;
      // Columns pass existing or new TrafficLights plus alternate definitions and isForFont true;
      // rows pass no alternate definitions and isForFont false.
      if (pmIsCol)
      {
        if (SelectedStarCol.TrafficLightDefs == null)
        {
          trafficLights = new TrafficLights();
        }
        else
        {
          trafficLights = SelectedStarCol.TrafficLightDefs;
        }

        isForFont = true;
        gridKey = SelectedStarCol.GridKey;

        if (SelectedStarCol.AlternateTrafficLightDefs == null)
        {
          alternateTrafficLights = new TrafficLights();
        }
        else
        {
          alternateTrafficLights = SelectedStarCol.AlternateTrafficLightDefs;
        }
      }
      else
      {
        if (SelectedStarRow.TrafficLightDefs == null)
        {
          trafficLights = new TrafficLights();
        }
        else
        {
          trafficLights = SelectedStarRow.TrafficLightDefs;
        }

        isForFont = false;
        gridKey = SelectedStarCol.GridKey;
      }

      dlgTraffic.SetData(trafficLights, alternateTrafficLights, pmIsCol, isForFont, gridKey);
      Logger.LogDebug("ShowTrafficDialogAsync --> Show trafficlight dialog");
      var result = DialogService.ShowDialogWithResultAsync(new DialogPar
      {
        Content = dlgTraffic,
        CanExecuteOkFunc = dlgTraffic.CanExecuteOkFunc,
        DialogType = DialogType.Text,
        Width = 650,
        Height = 760,
        CanDownSize = false,
        CanMaximize = false
      }).ConfigureAwait(true).GetAwaiter().GetResult();
      // Only a Yes answer copies the dialog's data back into the selected item; cancel leaves it
      // unchanged.
      if (result == DialogResult.Yes)
      {
        if (pmIsCol)
        {
          dlgTraffic.GetData(SelectedStarCol);
        }
        else
        {
          dlgTraffic.GetData(SelectedStarRow);
        }
      }

      Logger.LogDebug("END ShowTrafficDialogAsync");
    }

    /// <summary>
    /// Returns the placeholder chosen in the dialog on Yes, otherwise null.
    /// </summary>
    public async Task<string> ShowPlaceHolderAsync()
    {
      var placeHolderControl = new PlaceHolderDialog();
      placeHolderControl.Init();

      var result = await DialogService.ShowDialogWithResultAsync(new DialogPar
      {
        Content = placeHolderControl,
        DialogType = DialogType.Content,
        Height = 630,
        Width = 300,
        CanMaximize = false,
        CanResize = false
      }).ConfigureAwait(true);
      if (result == DialogResult.Yes)
      {
        return placeHolderControl.GetData();
      }
      return null;
    }

    /// <summary>
    /// The dialog height is computed by the dialog itself, and the user's language index comes from
    /// the connector of the document's star object; on Yes the captions are written back into the
    /// given item.
    /// </summary>
    public async Task ShowEditCaptionAsync(StarUltimateColRow starUltimateColRow, bool useSecond)
    {
      var cfg = WpfContainerManager.Container.Resolve<IStarSettings>();
      var languageIndex = starObj.StarMainPageI.WcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex;
      var editCaptionsDialog = new EditCaptionsDialog(starUltimateColRow, cfg, useSecond, DialogService, languageIndex);
      var result = await DialogService.ShowDialogWithResultAsync(new DialogPar
      {
        Content = editCaptionsDialog,
        DialogType = DialogType.Text,
        Height = editCaptionsDialog.CalculateHeight(),
        Width = 500,
        CanMaximize = false,
        CanDownSize = false
      }).ConfigureAwait(true);
      if (result == DialogResult.Yes)
      {
        editCaptionsDialog.GetData(starUltimateColRow);
      }
    }

    public void RefreshUltimateDesignerMain()
    {
      
    }

    /// <summary>
    /// Writes to the data source held by starObj, not the dataSource field, and marks the object
    /// changed even when that data source is null.
    /// </summary>
    public void SetCalcColsFirst(bool calcColsFirst)
    {
      if (starObj.LanravanObj.DataSource != null)
      {
        starObj.LanravanObj.DataSource.CalcColsFirst = calcColsFirst;
      }

      SetChanged();
    }

    /// <summary>
    /// The chart type is stored only on rows; a call for columns just marks the object changed.
    /// </summary>
    public void SetChartType(EChartType typeIn, bool isColsIn)
    {
      if (isColsIn == false && SelectedStarRow != null)
      {
        SelectedStarRow.GraphGallery = typeIn;
      }

      SetChanged();
    }


    public void SetCheckMaxInputVal(bool isCheckedIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.CheckMaxInputVal = isCheckedIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.CheckMaxInputVal = isCheckedIn;
        }
      }

      SetChanged();
    }


    public void SetCheckMinInputVal(bool isCheckedIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.CheckMinInputVal = isCheckedIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.CheckMinInputVal = isCheckedIn;
        }
      }

      SetChanged();
    }


    public void SetCopyFormatToChilds(bool isCheckedIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.CopyFormatToChilds = isCheckedIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.CopyFormatToChilds = isCheckedIn;
        }
      }

      SetChanged();
    }


    /// <summary>
    /// A null element clears the dataset reference by storing an empty string rather than null.
    /// </summary>
    public void SetDatasetElement(StarElement elementIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          if (elementIn != null)
          {
            SelectedStarCol.DatasetId = elementIn.ID;
          }
          else
          {
            SelectedStarCol.DatasetId = "";
          }
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          if (elementIn != null)
          {
            SelectedStarRow.DatasetId = elementIn.ID;
          }
          else
          {
            SelectedStarRow.DatasetId = "";
          }
        }
      }

      SetChanged();
    }

    /// <summary>
    /// This and the following column-only setters up to SetDecimals write only into SelectedStarCol
    /// and do not call SetChanged.
    /// </summary>
    public void SetUseAlternateTrafficLight(bool isCheckedIn)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.UseAlternateTrafficLight = isCheckedIn;
      }
    }

    public void SetDisableColTrafficLight(bool isCheckedIn)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.DisableColTrafficLight = isCheckedIn;
      }
    }

    public void SetYearOffset(int value)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.YearOffset = value;
      }
    }

    public void SetPeriodOffset(int value)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.PeriodOffset = value;
      }
    }

    public void SetToolTip(string tooltip)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.ToolTip = tooltip;
      }
    }

    /// <summary>
    /// Sets both the native and the displayed caption and refreshes the caption in the grid;
    /// SetCaption2 below updates its two fields without a grid refresh.
    /// </summary>
    public void SetCaption(string c)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.NativeCaption = SelectedStarCol.Caption = c;
        myUltimateInfoGrid.RefreshCaption(c);
      }
    }

    public void SetCaption2(string c)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.NativeCaption2 = SelectedStarCol.Caption2 = c;
      }
    }

    public void SetPeriodSettings(StarAnalysisOptions.EPLanravanPeriodOption option)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.PeriodOption = option;
      }
    }

    public void SetCellFormat(ECellFormat format)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.CellFormat = format;
      }
    }

    public void SetScaleType(StarAnalysisOptions.EScaleType typ)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.ScaleType = typ;
      }
    }

    public void SetCaptionType1(StarUltimateColRow.EStarCaptionType typ)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.StarCaptionType1 = typ;
      }
    }

    public void SetCaptionType2(StarUltimateColRow.EStarCaptionType typ)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.StarCaptionType2 = typ;
      }
    }


    public void SetWidth(int width)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.Width = width;
      }
    }

    public void SetActionName(string name)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.ActionListName = name;
      }
    }

    public void SetDecimals(int decimals)
    {
      if (SelectedStarCol != null)
      {
        SelectedStarCol.NrDecimals = decimals;
      }
    }

    /// <summary>
    /// Handles further row subsets at levels 2 and 3; other level values change nothing but still
    /// mark the object changed.
    /// </summary>
    public void SetDimFurtherSubset(StarDim dimIn, int ebeneIn)
    {
      if (StarRows != null)
      {
        if (ebeneIn == 2)
        {
          // A non-null dimension only records its master id as the further subset; the row subset
          // list is left as it is.
          if (dimIn != null)
            StarRows.StarUltimateFurtherColSubset2 = new StarUltimateFurtherColSubset {SubsetDimId = dimIn.DimId.MasterId};
          else
          {
            // Clearing removes the subset at index level minus one only when the list holds
            // exactly that many subsets. For example, level 2 with two subsets removes index 1,
            // while level 2 with three subsets changes nothing.
            if (starObj.LanravanObj.DataSource.RowSubsets.Subsets.Count == 2)
            {
              StarRows.StarUltimateFurtherColSubset2 = new StarUltimateFurtherColSubset
                { FurtherSubsetUsage = StarUltimateFurtherColSubset.EStarFurtherSubsetUsage.NoSubset };
              starObj.LanravanObj.DataSource.RowSubsets.Subsets.RemoveAt(1);
            }
          }
        }
        else if (ebeneIn == 3)
        {
          if (dimIn != null)
            StarRows.StarUltimateFurtherColSubset3 = new StarUltimateFurtherColSubset {SubsetDimId = dimIn.DimId.MasterId};
          else
          {
            if (starObj.LanravanObj.DataSource.RowSubsets.Subsets.Count == 3)
            {
              StarRows.StarUltimateFurtherColSubset3 = new StarUltimateFurtherColSubset  
                {FurtherSubsetUsage = StarUltimateFurtherColSubset.EStarFurtherSubsetUsage.NoSubset};
              starObj.LanravanObj.DataSource.RowSubsets.Subsets.RemoveAt(2);
            }
          }
        }
      }

      SetChanged();
    }

    /// <summary>
    /// Assigns a fixed key to the selected column or row unless CheckForFixedKey finds a clash, in
    /// which case it has already shown a warning.
    /// </summary>
    public void SetFixedKey(string keyIn, bool isColsIn)
    {
      if (CheckForFixedKey(keyIn, isColsIn) == false)
      {
        if (isColsIn)
        {
          if (SelectedStarCol != null)
          {
            // Proceeds unless keyIn is non-null and equals the current fixed key. For example,
            // current "A" with keyIn null goes ahead and clears the key, while "A" with keyIn "A"
            // does nothing.
            if ((SelectedStarCol.FixedKey == null || (keyIn != null && SelectedStarCol.FixedKey.Equals(keyIn)) == false))
            {
              var oldKey = SelectedStarCol.GridKey;
              SelectedStarCol.FixedKey = keyIn;
              // GridKey is reset to Key and then overridden by a non-empty FixedKey. For example,
              // Key "K3" with FixedKey "REV" gives GridKey "REV", and clearing the fixed key gives
              // "K3" again.
              SelectedStarCol.GridKey = SelectedStarCol.Key;
              if (!string.IsNullOrEmpty(SelectedStarCol.FixedKey))
              {
                SelectedStarCol.GridKey = SelectedStarCol.FixedKey;
              }

              var newKey = SelectedStarCol.GridKey;
              // Formulas in the grid that refer to the old grid key are switched to the new one
              // before the grid is redrawn; the row branch below does no such formula refresh.
              myUltimateInfoGrid.RefreshFormular(oldKey, newKey);
              myUltimateInfoGrid.Refresh();
              SetChanged();
            }
          }
        }
        else
        {
          if (SelectedStarRow != null)
          {
            if (SelectedStarRow.FixedKey== null || keyIn == null || SelectedStarRow.FixedKey.Equals(keyIn) == false)
            {
              SelectedStarRow.FixedKey = keyIn;
              SelectedStarRow.GridKey = SelectedStarRow.Key;
              if (!string.IsNullOrEmpty(SelectedStarRow.FixedKey))
              {
                SelectedStarRow.GridKey = SelectedStarRow.FixedKey;
              }

              SetChanged();
            }
          }
        }
      }
    }

    public void SetFormatHidden(bool hiddenIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.Hidden = hiddenIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.Hidden = hiddenIn;
        }
      }

      SetChanged();
    }


    public void SetFormatReadOnly(bool readOnlyIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.ReadOnly = readOnlyIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.ReadOnly = readOnlyIn;
        }
      }

      SetChanged();
    }


    public void SetFormatWidth(int widthIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.Width = widthIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.Width = widthIn;
        }
      }

      SetChanged();
    }


    public void SetGroupId(string keyIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          // Same change test as SetFixedKey: the group id is written, and the object marked
          // changed, only when the value really differs.
          if ((SelectedStarCol.GroupId == null || (keyIn != null && SelectedStarCol.GroupId.Equals(keyIn)) == false))
          {
            SelectedStarCol.GroupId = keyIn;
            SetChanged();
          }
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          if (SelectedStarRow.GroupId == null || keyIn == null || SelectedStarRow.GroupId.Equals(keyIn) == false)
          {
            SelectedStarRow.GroupId = keyIn;
            SetChanged();
          }
        }
      }
    }

    public void SetIgnoreRowFormatInThisCol(bool isCheckedIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.IgnoreRowFormatInThisCol = isCheckedIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.IgnoreRowFormatInThisCol = isCheckedIn;
        }
      }

      SetChanged();
    }

    /// <summary>
    /// Loads the grid for the current column/row mode and selects the given index; nothing happens
    /// when the matching dimension list is null or empty.
    /// </summary>
    public void SetInfosToInfoGrid(int indexToSelectIn)
    {
      if (ViewModel.IsColumnSelected)
      {
        if (allColDims != null && allColDims.Count > 0)
        {
          myUltimateInfoGrid.SetInfos(allColDims[0], StarCols, true, this, indexToSelectIn);
        }
      }
      else
      {
        if (allRowDims != null && allRowDims.Count > 0)
        {
          myUltimateInfoGrid.SetInfos(allRowDims[0], StarRows, false, this, indexToSelectIn);
        }
      }
    }

    public void SetMaxInputVal(double valueIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.MaxInputVal = valueIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.MaxInputVal = valueIn;
        }
      }

      SetChanged();
    }

    public void SetMaxInputValCheckOnlyWarning(bool isCheckedIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.MaxInputValCheckOnlyWarning = isCheckedIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.MaxInputValCheckOnlyWarning = isCheckedIn;
        }
      }

      SetChanged();
    }

    public void SetMinInputVal(double valueIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.MinInputVal = valueIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.MinInputVal = valueIn;
        }
      }

      SetChanged();
    }

    public void SetMinInputValCheckOnlyWarning(bool isCheckedIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.MinInputValCheckOnlyWarning = isCheckedIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.MinInputValCheckOnlyWarning = isCheckedIn;
        }
      }

      SetChanged();
    }

    public void SetNonPrintable(bool isCheckedIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.NonPrintable = isCheckedIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.NonPrintable = isCheckedIn;
        }
      }

      SetChanged();
    }

    public void SetPeriodElement(StarElement elementIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          if (elementIn != null)
          {
            SelectedStarCol.PeriodId = elementIn.ID;
          }
          else
          {
            SelectedStarCol.PeriodId = "";
          }
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          if (elementIn != null)
          {
            SelectedStarRow.PeriodId = elementIn.ID;
          }
          else
          {
            SelectedStarRow.PeriodId = "";
          }
        }
      }

      SetChanged();
    }

    public void SetRowSpacingAfter(int valueIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.RowSpacingAfter = valueIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.RowSpacingAfter = valueIn;
        }
      }

      SetChanged();
    }


    public void SetRowSpacingBefore(int valueIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.RowSpacingBefore = valueIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.RowSpacingBefore = valueIn;
        }
      }

      SetChanged();
    }

    public void SetShowNegativeValuesRed(bool isCheckedIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.ShowNegativeValuesRed = isCheckedIn;

          // Switching the highlight off also resets the negative colour to transparent, while
          // switching it on keeps whatever colour was stored.
          if (isCheckedIn == false)
          {
            SelectedStarCol.NegativeValuesColor = StyleHelper.GetArgbColorFromBrush(Brushes.Transparent);
          }
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.ShowNegativeValuesRed = isCheckedIn;

          if (isCheckedIn == false)
          {
            SelectedStarRow.NegativeValuesColor = StyleHelper.GetArgbColorFromBrush(Brushes.Transparent);
          }
        }
      }

      SetChanged();
    }

    public void SetPositiveValuesColor(ArgbColor pmColor, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.PositiveValuesColor = pmColor;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.PositiveValuesColor = pmColor;
        }
      }

      SetChanged();
    }

    public void SetNegativeValuesColor(ArgbColor pmColor, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.NegativeValuesColor = pmColor;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.NegativeValuesColor = pmColor;
        }
      }

      SetChanged();
    }

    public void SetShowPositiveValuesRed(bool isCheckedIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.ShowPositiveValuesRed = isCheckedIn;
          // Same rule for positive values: unchecking resets the positive colour to transparent.
          if (isCheckedIn == false)
          {
            SelectedStarCol.PositiveValuesColor = StyleHelper.GetArgbColorFromBrush(Brushes.Transparent);
          }
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.ShowPositiveValuesRed = isCheckedIn;
          if (isCheckedIn == false)
          {
            SelectedStarRow.PositiveValuesColor = StyleHelper.GetArgbColorFromBrush(Brushes.Transparent);
          }
        }
      }

      SetChanged();
    }

    public void SetSparkLineColEnd(string captionIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.SparkLineColEnd = captionIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.SparkLineColEnd = captionIn;
        }
      }

      SetChanged();
    }

    public void SetSparkLineColStart(string captionIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.SparkLineColStart = captionIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.SparkLineColStart = captionIn;
        }
      }

      SetChanged();
    }

    public void SetSparkLineType(ESparkLineType typeIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.SparkLineType = typeIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.SparkLineType = typeIn;
        }
      }

      SetChanged();
    }

    public void SetStarLightColType(EStarLightColType typeIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.StarLightColType = typeIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.StarLightColType = typeIn;
        }
      }

      SetChanged();
    }

    public void SetSuppressInputColors(bool isCheckedIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          SelectedStarCol.SuppressInputColors = isCheckedIn;
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          SelectedStarRow.SuppressInputColors = isCheckedIn;
        }
      }

      SetChanged();
    }

    public void SetUseKeysForFormulas(bool useFormularIn, bool isColsIn)
    {
      if (isColsIn)
      {
        // Writes the flag straight into the definitions of starObj's data source, not into the
        // working StarCols and StarRows copies.
        if (starObj.LanravanObj.DataSource.UltimateCols != null)
        {
          starObj.LanravanObj.DataSource.UltimateCols.UseKeysForFormulas = useFormularIn;
        }
      }
      else
      {
        if (starObj.LanravanObj.DataSource.UltimateRows != null)
        {
          starObj.LanravanObj.DataSource.UltimateRows.UseKeysForFormulas = useFormularIn;
        }
      }

      SetChanged();
    }

    /// <summary>
    /// With checkFirstIn the flag is changed, and the object marked, only when it differs. Without
    /// it, an active definition is first cloned into the save field and the flag is then set
    /// unconditionally. For example, switching off five active columns keeps a five-item clone that
    /// ConvertSubsetForColOrRowEnd can restore when useOldDefIn is set.
    /// </summary>
    public void SetUseUltimate(bool checkFirstIn, bool isColsIn, bool useUltimateIn)
    {
      if (isColsIn)
      {
        if (checkFirstIn)
        {
          if (dataSource.UseUltimateCols != useUltimateIn)
          {
            dataSource.UseUltimateCols = useUltimateIn;
            SetChanged();
          }
        }
        else
        {
          if (dataSource.UseUltimateCols && StarCols != null)
          {
            saveStarUltimateCols = StarCols.CloneInstance();
          }

          dataSource.UseUltimateCols = useUltimateIn;
          SetChanged();
        }
      }
      else
      {
        if (checkFirstIn)
        {
          if (dataSource.UseUltimateRows != useUltimateIn)
          {
            dataSource.UseUltimateRows = useUltimateIn;
            SetChanged();
          }
        }
        else
        {
          if (dataSource.UseUltimateRows && StarRows != null)
          {
            saveStarUltimateRows = StarRows.CloneInstance();
          }

          dataSource.UseUltimateRows = useUltimateIn;
          SetChanged();
        }
      }
    }

    /// <summary>
    /// Same pattern as SetDatasetElement: a null element stores an empty string.
    /// </summary>
    public void SetVariableElement(StarElement elementIn, bool isColsIn)
    {
      if (isColsIn)
      {
        if (SelectedStarCol != null)
        {
          if (elementIn != null)
          {
            SelectedStarCol.VariableId = elementIn.ID;
          }
          else
          {
            SelectedStarCol.VariableId = "";
          }
        }
      }
      else
      {
        if (SelectedStarRow != null)
        {
          if (elementIn != null)
          {
            SelectedStarRow.VariableId = elementIn.ID;
          }
          else
          {
            SelectedStarRow.VariableId = "";
          }
        }
      }

      SetChanged();
    }

    public void ShowInfoGrid(bool isColsIn)
    {
      myUltimateInfoGrid.Visibility = Visibility.Visible;
      // The view model's mode is set before the grid is filled, so the grid and the toolbar agree
      // on columns versus rows; index 0 is selected.
      ViewModel.SetIsColumnSelelected(isColsIn);
      if (isColsIn == true)
      {
        if (allColDims != null && allColDims.Count > 0)
        {
          myUltimateInfoGrid.SetInfos(allColDims[0], StarCols, true, this, 0);
        }
      }
      else
      {
        if (allRowDims != null && allRowDims.Count > 0)
        {
          myUltimateInfoGrid.SetInfos(allRowDims[0], StarRows, false, this, 0);
        }
      }

      UltimateDesignerTabMenu.ColRowDefToolbarUltimate.FillDataSetShowColOrRow(isColsIn);
    }

    /// <summary>
    /// Edits the OtherElements of the selected column or row through an element picker bound to the
    /// current result.
    /// </summary>
    public void ShowSingleDatafieldDialog(bool isColIn, bool showViewCombobox)
    {
      StarUltimateColRow starUltimateCol;
      var wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
      var resultViewControl = GetResultViewControl();
      var viewControl = resultViewControl.ContentViewControl as IViewControl;

      if (isColIn)
      {
        starUltimateCol = SelectedStarCol;
      }
      else
      {
        starUltimateCol = SelectedStarRow;
      }

      if (starUltimateCol != null)
      {
        var selectOneElement = new SelectOneElementControl
        {
          ShowYearOffsetGrid = false,
          StarHelper = wcfConnector.StarHelper,
          AllPowerResult = viewControl.ActualAllPowerResult,
          CurrentCell = starUltimateCol.OtherElements,
          Title = "OtherElements".GetLocalized(),
          ShowViewCombobox = showViewCombobox
        };

        selectOneElement.InitAsync();

        var dialogResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
          Content = selectOneElement,
          DialogType = DialogType.Text,
          CanMaximize = false,
          CanResize = false,
          Width = 700,
          Height = 500
        }).ConfigureAwait(true).GetAwaiter().GetResult();
        if (dialogResult == DialogResult.Yes)
        {
          selectOneElement.GetData();
          // An empty selection is stored as null rather than as an empty cell.
          if (selectOneElement.CurrentCell.ElementIds.Count == 0)
          {
            starUltimateCol.OtherElements = null;
          }
          else
          {
            starUltimateCol.OtherElements = selectOneElement.CurrentCell;
          }
        }
      }
    }

    /// <summary>
    /// Edits the row subset at level 2 or 3. An existing subset at index level minus one is used to
    /// preselect elements only when its dimension matches by ViewEquals.
    /// </summary>
    public async void ShowSubsetOneDimFormDialog(StarDim dimIn, int ebeneIn)
    {
      if (dimIn != null)
      {
        StarDimSubset subset = null;
        if (ebeneIn == 2)
        {
          if (starObj.LanravanObj.DataSource.RowSubsets.Subsets.Count > 1)
          {
            var test = starObj.LanravanObj.DataSource.RowSubsets.Subsets[1];
            if (test.DimId.ViewEquals(dimIn.DimId))
            {
              subset = test;
            }
          }
        }
        else if (ebeneIn == 3)
        {
          if (starObj.LanravanObj.DataSource.RowSubsets.Subsets.Count > 2)
          {
            var test = starObj.LanravanObj.DataSource.RowSubsets.Subsets[2];
            if (test.DimId.ViewEquals(dimIn.DimId))
            {
              subset = test;
            }
          }
        }

        List<StarSubsetElement> chosenStarSubsetElements = null;
        if (subset != null)
        {
          chosenStarSubsetElements = subset.SubsetElements;
        }

        var starMainPageI = starObj?.StarMainPageI;
        var cube = starMainPageI?.MetaData.Cubes.GetCubeByID(starObj.LanravanObj.DataSource.CubeId);

        var primaryButtonText = "Select".GetLocalized();
        var secondaryButtonText = "cancel".GetLocalized();
        var header = "ViewSelection".GetLocalized();

        var dialog = new SubsetOneDimDialog(starMainPageI, cube, dimIn, false, chosenStarSubsetElements, DesignerStarObj,
          ebeneIn);

        await dialog.Initialization;

        var dialogResult = await _dialogService.ShowDialogWithResultAsync(dialog, header,
          primaryButtonText, secondaryButtonText, 900, 905);

        // Either the dialog's own OK result or a Yes from the dialog service counts as acceptance,
        // and the chosen data must still pass IsDataOk.
        if (dialog.DialogResult == MessageBoxResult.OK || dialogResult == DialogResult.Yes)
        {
          if (await dialog.IsDataOk())
          {
            subset = new StarDimSubset { DimId = dimIn.DimId, SubsetElements = dialog.SelectedSubsetElements };
            try
            {
              // An existing subset at index level minus one is replaced; otherwise the new subset
              // is appended, which puts it at the current end of the list. For example, level 3
              // with only one subset stores it at index 1.
              if (ebeneIn == 2)
              {
                if (starObj.LanravanObj.DataSource.RowSubsets.Subsets.Count > 1)
                {
                  starObj.LanravanObj.DataSource.RowSubsets.Subsets[1] = subset;
                }
                else
                {
                  starObj.LanravanObj.DataSource.RowSubsets.Subsets.Add(subset);
                }
              }

              if (ebeneIn == 3)
              {
                if (starObj.LanravanObj.DataSource.RowSubsets.Subsets.Count > 2)
                {
                  starObj.LanravanObj.DataSource.RowSubsets.Subsets[2] = subset;
                }
                else
                {
                  starObj.LanravanObj.DataSource.RowSubsets.Subsets.Add(subset);
                }
              }
            }
            catch (Exception e)
            {
              // Only the exception message is logged; SetChanged still runs afterwards.
              Logger.Log(e.Message);
            }

            SetChanged();
          }
        }
      }
    }

    /// <summary>
    /// Returns the id chosen in the element dialog on Yes. A cancelled dialog, or a null varying
    /// element (no dialog is shown then), returns null.
    /// </summary>
    public string ShowVaryingElementSelectDialog(StarElement varyingStarElementIn, bool isColsIn, string selectedId)
    {
      if (varyingStarElementIn != null)
      {
        var elementDialog = new ElementDialog();
        string pmCaption;
        if (isColsIn)
        {
          // The dialog caption is the selected item's own caption, falling back to the caption of
          // its element's member.
          if (!string.IsNullOrEmpty(SelectedStarCol.Caption))
          {
            pmCaption = SelectedStarCol.Caption;
          }
          else
          {
            pmCaption = SelectedStarCol.Element.Member.Caption;
          }
        }
        else
        {
          if (!string.IsNullOrEmpty(SelectedStarRow.Caption))
          {
            pmCaption = SelectedStarRow.Caption;
          }
          else
          {
            pmCaption = SelectedStarRow.Element.Member.Caption;
          }
        }

        elementDialog.Init(varyingStarElementIn, selectedId, pmCaption);
        
        var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
          Content = elementDialog,
          DialogType = DialogType.Text,
          Width = 600,
          Height = 620,
          CanMaximize = false,
          CanDownSize = false,
          CanExecuteOkFunc = elementDialog.CanExecuteOkFunc
        }).ConfigureAwait(true).GetAwaiter().GetResult();
        if (result == DialogResult.Yes)
        {
          return elementDialog.GetData();
        }
      }

      return null;
    }

    internal void CloseDesigner()
    {
      SelectedStarRow = null;
      SelectedStarCol = null;
    }


    /// <summary>
    /// Opens the error log only when errors exist, sized 60 pixels smaller than this control. The
    /// clear handler empties the log and closes the viewer, and afterwards the error button is
    /// hidden when no errors remain.
    /// </summary>
    private async void BtnErrorClick(object sender, RoutedEventArgs e)
    {
      Logger.LogDebug("START UltimateDesignerView BtnErrorClick");
      if (Logger.ErrorCount > 0)
      {
        var applicationInfoService = WpfContainerManager.Container.Resolve<IApplicationInfoService>();
        var logViewerViewModel = WpfContainerManager.Container.Resolve<LogViewerViewModel>();
        var view = (UserControl)WpfContainerManager.Container.Resolve<ILoggerView>();
        view.MaxWidth = ActualWidth - 60;
        view.Height = ActualHeight - 60;
        var viewTitle = "Error Log " + applicationInfoService.ProductVersion;
        // ClearErrorLog is also handed to the viewer as a callback, so clearing from there hides
        // the button as well.
        logViewerViewModel.Init(viewTitle, ClearErrorLog, Logger.DisplayErrorLogItems, wcfConnector);
        logViewerViewModel.ClearLogEventHandler += (Sender, pmArgs) => 
        {
          Logger.ClearErrorLog();
          logViewerViewModel.Close();
        };
        await _dialogService.ShowContentDialogAsync<ILoggerView>(logViewerViewModel);

        if (Logger.ErrorCount == 0)
        {
          _dispatcher.Run(() => { BtnError.Visibility = Visibility.Hidden; });
        }
      }

      Logger.LogDebug("END UltimateDesignerView BtnErrorClick");
    }

    private void BtnHelpOnClick(object sender, RoutedEventArgs e)
    {
      try
      {
        var helpUrl = _resourcesService.GetLocalized("HelpUrl");
        Process.Start(new ProcessStartInfo{ UseShellExecute = true, FileName = helpUrl});
      }
      catch (Exception ex)
      {
        Logger.Log(ex);
      }
    }

    /// <summary>
    /// Same flow as the error log, for info entries; the Info button is hidden directly rather than
    /// through the dispatcher helper.
    /// </summary>
    private async void BtnInfoClick(object sender, RoutedEventArgs e)
    {
      Logger.LogDebug("START UltimateDesignerView BtnInfoClick");
      if (Logger.InfoCount > 0)
      {
        var view = (UserControl)WpfContainerManager.Container.Resolve<ILoggerView>();
        view.MaxWidth = ActualWidth - 60;
        view.Height = ActualHeight - 60;
        var applicationInfoService = WpfContainerManager.Container.Resolve<IApplicationInfoService>();
        var viewTitle = "Info Log " + applicationInfoService.ProductVersion;
        var logViewerViewModel = WpfContainerManager.Container.Resolve<LogViewerViewModel>();
        logViewerViewModel.Init(viewTitle, null, Logger.DisplayInfoLogItems, wcfConnector);
        logViewerViewModel.ClearLogEventHandler += (Sender, pmArgs) =>
        {
          Logger.ClearInfoLog();
          logViewerViewModel.Close();
        };
        await _dialogService.ShowContentDialogAsync<ILoggerView>(logViewerViewModel);

        if (Logger.InfoCount == 0)
        {
          BtnInfo.Visibility = Visibility.Hidden;
        }
      }

      Logger.LogDebug("END UltimateDesignerView BtnInfoClick");
    }

    /// <summary>
    /// Resets the messages button colour to black and opens the messages popup.
    /// </summary>
    private void BtnMessagesOnClick(object sender, RoutedEventArgs e)
    {
      ((UltimateDesignerViewModel)ViewModel).MessagesButtonForeground = new SolidColorBrush(Colors.Black);
      ViewModel.IsMessagesPopupOpen = true;
    }

    /// <summary>
    /// Shows a snapshot of the traffic log queue; clearing from the viewer empties the queue, and
    /// the button is hidden once the queue is empty.
    /// </summary>
    private async void BtnTrafficClick(object sender, RoutedEventArgs e)
    {
      Logger.LogDebug("START UltimateDesignerView BtnTrafficClick");
      if (TrafficLogQueue.Count > 0)
      {
        var logViewerViewModel = WpfContainerManager.Container.Resolve<LogViewerViewModel>();
        var view = (UserControl)WpfContainerManager.Container.Resolve<ILoggerView>();
        var applicationInfoService = WpfContainerManager.Container.Resolve<IApplicationInfoService>();
        var viewTitle = "Traffic Log " + applicationInfoService.ProductVersion;
        view.MaxWidth = ActualWidth - 60;
        view.Height = ActualHeight - 60;
        logViewerViewModel.Init(viewTitle, null, TrafficLogArray, wcfConnector);
        logViewerViewModel.ClearLogEventHandler += (Sender, pmArgs) =>
        {
          TrafficLogQueue.Clear();
          logViewerViewModel.Close();
        };
        await _dialogService.ShowContentDialogAsync<ILoggerView>(logViewerViewModel);

        if (TrafficLogQueue.Count == 0)
        {
          BtnTraffic.Visibility = Visibility.Hidden;
        }
      }

      Logger.LogDebug("START UltimateDesignerView BtnTrafficClick");
    }

    /// <summary>
    /// Returns true when keyIn clashes with another item's key or fixed key in the current column
    /// or row list, and false when that list is null.
    /// </summary>
    private bool CheckForFixedKey(string keyIn, bool isColsIn)
    {
      var result = false;
      if (isColsIn)
      {
        if (StarCols != null)
        {
          result = CheckKey(StarCols, SelectedStarCol, keyIn);
        }
      }
      else
      {
        if (StarRows != null)
        {
          result = CheckKey(StarRows, SelectedStarRow, keyIn);			
        }
      }

      return result;
    }
    
    /// <summary>
    /// Compares keyIn with every item other than the selected one and stops at the first match; a
    /// matching Key is checked before a matching FixedKey. An empty or null keyIn never clashes, so
    /// clearing a key is always allowed.
    /// </summary>
    private bool CheckKey(StarUltimateColRows colRowsIn, StarUltimateColRow selectedColRowIn, string keyIn)
    {
      var result = false;
      if (colRowsIn != null && selectedColRowIn != null)
      {
        var sameKey = false;
        var fixedKey = false;

        if (colRowsIn.Items != null && colRowsIn.Items.Count > 0)
        {
          for (var i = 0; i < colRowsIn.Items.Count; i++)
          {
            if (!string.IsNullOrEmpty(keyIn) && !selectedColRowIn.Equals(colRowsIn.Items[i]))
            {
              if (!string.IsNullOrEmpty(colRowsIn.Items[i].Key) && keyIn.Equals(colRowsIn.Items[i].Key))
              {
                sameKey = true;
                break;
              }

              if (!string.IsNullOrEmpty(colRowsIn.Items[i].FixedKey) &&
                  keyIn.Equals(colRowsIn.Items[i].FixedKey))
              {
                fixedKey = true;
                //wenn der gleiche fixedKey, dann ist true
                break;
              }
            }
          }
        }

        result = fixedKey || sameKey;
        if (result)
        {
          // The warning text is chosen by match type: SameKeyFixed when another item's fixed key
          // matched, otherwise SameKeyAuto, each formatted with keyIn.
          var pmQuestion = string.Format("SameKeyAuto".GetLocalized(), keyIn);
          if (fixedKey) //ist gleich false wenn der zugewiesene Fixkey undefiniert ist
          {
            pmQuestion = string.Format("SameKeyFixed".GetLocalized(), keyIn);
          }
          
          LanravanMessageBox.ShowWarning(pmQuestion);
        }
      }

      return result;
    }

    private void ClearErrorLog()
    {
      Logger.ClearErrorLog();
      // Clears the static error log and hides the error button through the dispatcher helper.
      _dispatcher.Run(() => { BtnError.Visibility = Visibility.Hidden; });
    }

    private void ClearInfoLog()
    {
      Logger.ClearInfoLog();
      _dispatcher.Run(() => { BtnInfo.Visibility = Visibility.Hidden; });
    }

    private void ClearTrafficLog()
    {
      TrafficLogQueue.Clear();
      _dispatcher.Run(() => { BtnTraffic.Visibility = Visibility.Hidden; });
    }

    /// <summary>
    /// Builds the working definition for columns or rows. With useOldDefIn and a saved snapshot, a
    /// clone of the snapshot is restored. Otherwise the first subset is converted in full, or only
    /// its first element when onlyFirstElementIn is set. Either way the grid is refreshed at index
    /// 0 and the object marked changed.
    /// </summary>
    private void ConvertSubsetForColOrRowEnd(IStarObj starObjIn, bool isColIn, bool useOldDefIn, bool onlyFirstElementIn = false)
    {
      StarUltimateColRows conVertedRow = null;
      var useOldDefCorrect = false;
      if (useOldDefIn)
      {
        if (isColIn)
        {
          if (saveStarUltimateCols != null)
          {
            // A clone is restored so that the snapshot stays unchanged and can be restored again.
            StarCols = saveStarUltimateCols.CloneInstance();
            starObjIn.LanravanObj.DataSource.UseUltimateCols = true;
            useOldDefCorrect = true;
          }
        }
        else
        {
          if (saveStarUltimateRows != null)
          {
            StarRows = saveStarUltimateRows.CloneInstance();
            starObjIn.LanravanObj.DataSource.UseUltimateRows = true;
            useOldDefCorrect = true;
          }
        }
      }

      if (useOldDefCorrect == false)
      {
        if (StarNavigationUtilities.DatasetOk(starObjIn))
        {
          List<StarSubsetElement> subsetElements = null;
          if (isColIn)
          {
            if (starObjIn.LanravanObj.DataSource.ColSubsets != null &&
                starObjIn.LanravanObj.DataSource.ColSubsets.Subsets.Count > 0)
            {
              subsetElements = starObjIn.LanravanObj.DataSource.ColSubsets.Subsets[0].SubsetElements;
            }
          }
          else
          {
            if (starObjIn.LanravanObj.DataSource.RowSubsets != null &&
                starObjIn.LanravanObj.DataSource.RowSubsets.Subsets.Count > 0)
            {
              subsetElements = starObjIn.LanravanObj.DataSource.RowSubsets.Subsets[0].SubsetElements;
            }
          }

          var wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
          if (onlyFirstElementIn == true)
          {
            conVertedRow = StarNavigationUtilities.AddFirstColOrRowFromSubset(
              wcfConnector.StarHelper, subsetElements, isColIn);
          }
          else
          { 
            conVertedRow = StarNavigationUtilities.ConvertSubset(wcfConnector.StarHelper, subsetElements, isColIn);
          }
        }

        // When the dataset check failed, the working definition is set to null here while the use
        // flag is still switched on.
        if (isColIn)
        {
          StarCols = conVertedRow;
          starObjIn.LanravanObj.DataSource.UseUltimateCols = true;
        }
        else
        {
          StarRows = conVertedRow;
          starObjIn.LanravanObj.DataSource.UseUltimateRows = true;
        }
      }

      SetInfosToInfoGrid(0);
      SetChanged();
    }

    private void SetChanged()
    {
      // Dereferences starObj, so every caller depends on the Loaded handler having set it.
      starObj.LanravanObj.HasChanged = true;
    }

    private void UltimateDesignerTabMenuOnColRowContextSwitchedInfoForMain(object sender, EventArgs e)
    {
      if (e is SwitchEventArgs args)
      {
        // Updates the view model's mode, and rebinds the grid only when both dimension lists have
        // at least one entry.
        ViewModel.SetIsColumnSelelected(args.IsColumn);
        if (allColDims != null && allColDims.Count > 0)
        {
          if (allRowDims != null && allRowDims.Count > 0)
          {
            myUltimateInfoGrid.SetItemsSourceForGrid(args.IsColumn, allColDims[0], allRowDims[0]);
          }
        }
      }
    }

    /// <summary>
    /// Builds the designer state when the control loads. Any exception in the main block still
    /// initialises the tab menu through the catch.
    /// </summary>
    private async void UltimateDesignerView_OnLoaded(object sender, RoutedEventArgs e)
    {
      if (UltimateDesignerTabMenu != null)
      {
        try
        {
          IDialogService dialogService = null;
          // The preview is initialised without a result only when ShowPreview(true) ran before
          // loading; failures there are ignored.
          if (showPreview == true)
          {
            dialogService = StaticInstances.Container.Resolve<IDialogService>();

            try
            {
              await previewPanel.InitAsync(null, UltimatePreviewHelper.LanravanThemeItem, (WcfConnector)wcfConnector, _dispatcher, dialogService, DesignerStarObj);
            }
            catch (Exception)
            {
            }
          }

          BtnTraffic.Visibility = TrafficLogQueue.Count == 0 ? Visibility.Hidden : Visibility.Visible;
          BtnInfo.Visibility = Logger.InfoCount == 0 ? Visibility.Hidden : Visibility.Visible;
          // Removing the handler before adding it keeps exactly one subscription when Loaded fires
          // more than once.
          UltimateDesignerTabMenu.ColRowContextSwitchedInfoForMain -=
            UltimateDesignerTabMenuOnColRowContextSwitchedInfoForMain;
          UltimateDesignerTabMenu.ColRowContextSwitchedInfoForMain +=
            UltimateDesignerTabMenuOnColRowContextSwitchedInfoForMain;
          myUltimateInfoGrid.DocumentViewControl = ViewModel.CurrentDocument;
          // The document's star object is fetched once here and cached in starObj; every setter
          // that calls SetChanged dereferences starObj.LanravanObj, so those setters assume this
          // load step has run.
          starObj = ViewModel.CurrentDocument.GetStarObjectForDocument(true);
          var docV = GetViewControl().GetDocumentView();

          // Without a theme item, the name comes from the document and the type from the object
          // type: GraphDesigner is shown as Maps, Map as Chart, MapDesigner as Webreport, and
          // anything else as Table. With a theme item, its caption and type are used.
          if (docV.LanravanThemeItem == null)
          {
            tbObjectName.Text = objectName = docV.DocumentName;
            if (starObj != null)
            {
              if (starObj.LanravanObj.ObjectType == EObjectType.GraphDesigner)
              {
                objectType = ELanravanThemeItemType.Maps;
              }
              else if (starObj.LanravanObj.ObjectType == EObjectType.Map)
              {
                objectType = ELanravanThemeItemType.Chart;
              }
              else if (starObj.LanravanObj.ObjectType == EObjectType.MapDesigner)
              {
                objectType = ELanravanThemeItemType.Webreport;
              }
              else 
              {
                objectType = ELanravanThemeItemType.Table;
              }
            }
          }
          else
          {
            tbObjectName.Text = objectName = docV.LanravanThemeItem.Caption;
            objectType = docV.LanravanThemeItem.Type;
          }

          if (starObj != null)
          {
            // dataSource is read from a second GetStarObjectForDocument(true) call, so it is not
            // necessarily the same instance as starObj.LanravanObj.DataSource.
            dataSource = docV.GetStarObjectForDocument(true).LanravanObj.DataSource;
            // When the data source has no slicers, the temporary data source is used instead and
            // starObj receives a protobuf clone of it, so the two are separate instances from here
            // on.
            if (dataSource.Slicers == null)
            {
              dataSource = docV.GetStarObjectForDocument().LanravanObj.AllPowerData.TempDataSource;
              starObj.LanravanObj.DataSource = ProtobufHelper.Clone(dataSource);
            }
            // Definitions that exist but are switched off are dropped from both data source
            // instances, so stale items never reach the working copies.
            if (dataSource.UseUltimateCols == false && dataSource.UltimateCols.Items.Count > 0)
            {
              dataSource.UltimateCols = new StarUltimateColRows();
              starObj.LanravanObj.DataSource.UltimateCols = new StarUltimateColRows();
            }

            if (dataSource.UseUltimateRows == false && dataSource.UltimateRows.Items.Count > 0)
            {
              dataSource.UltimateRows = new StarUltimateColRows();
              starObj.LanravanObj.DataSource.UltimateRows = new StarUltimateColRows();
            }

            objType = docV.GetStarObjectForDocument(true).LanravanObj.ObjectType;

            if (starObj.LanravanObj.DataSource != null)
            {
              var wCon = WcfStaticInstances.Container.Resolve<IWcfConnector>();
              // Dimensions and the dataset are loaded before the definitions are cloned and the
              // dimension lists are built, because both depend on the filled dataset.
              wCon.GetDimsIfNecessary(starObj.LanravanObj.AllPowerData, starObj.StarMainPageI);
              wCon.FillDataset(starObj.LanravanObj, starObj.LanravanObj.AllPowerData);

              //Clone Cols
              StarCols = new StarUltimateColRows();
              StarCols.Items = new List<StarUltimateColRow>();
              // Each item is cloned, so edits in the designer change the copies and not the data
              // source's items.
              foreach (var starUltimateColRow in dataSource.UltimateCols.Items)
              {
                StarCols.Items.Add(starUltimateColRow.Clone());
              }

              StarCols.MasterCubeID = dataSource.UltimateCols.MasterCubeID;

              // An empty master cube id falls back to the data source's cube id.
              if (string.IsNullOrEmpty(StarCols.MasterCubeID))
              {
                StarCols.MasterCubeID = dataSource.CubeId;
              }
              
              StarCols.UseKeysForFormulas = dataSource.UltimateCols.UseKeysForFormulas;
              StarCols.PlannerDefs = new StarPlannerDefs();
              // Planner definitions are cloned one by one into a fresh list.
              if (starObj.LanravanObj.DataSource.UltimateCols.PlannerDefs != null &&  dataSource.UltimateCols.PlannerDefs.Count > 0)
              {
                foreach (var plannerDef in dataSource.UltimateCols.PlannerDefs)
                {
                  StarCols.PlannerDefs.Add(plannerDef.Clone());
                }
              }

              if (dataSource.UltimateCols.StarUltimateFurtherColSubset2 != null)
              {
                StarCols.StarUltimateFurtherColSubset2 = dataSource.UltimateCols.StarUltimateFurtherColSubset2.Clone();
              }

              if (dataSource.UltimateCols.StarUltimateFurtherColSubset3 != null)
              {
                StarCols.StarUltimateFurtherColSubset3 = dataSource.UltimateCols.StarUltimateFurtherColSubset3.Clone();
              }

              //Clone Rows
              StarRows = new StarUltimateColRows();
              StarRows.Items = new List<StarUltimateColRow>();
              foreach (var item in dataSource.UltimateRows.Items)
              {
                StarRows.Items.Add(item.Clone());
              }

              StarRows.MasterCubeID = dataSource.UltimateRows.MasterCubeID;
              
              if (string.IsNullOrEmpty(StarRows.MasterCubeID))
              {
                StarRows.MasterCubeID = dataSource.CubeId;
              }

              StarRows.UseKeysForFormulas = dataSource.UltimateRows.UseKeysForFormulas;
              StarRows.PlannerDefs = new StarPlannerDefs();
              if (starObj.LanravanObj.DataSource.UltimateRows.PlannerDefs != null && dataSource.UltimateRows.PlannerDefs.Count > 0)
              {
                foreach (var plannerDef in dataSource.UltimateRows.PlannerDefs)
                {
                  StarRows.PlannerDefs.Add(plannerDef.Clone());
                }
              }

              if (dataSource.UltimateRows.StarUltimateFurtherColSubset2 != null)
              {
                StarRows.StarUltimateFurtherColSubset2 = dataSource.UltimateRows.StarUltimateFurtherColSubset2.Clone();
              }

              if (dataSource.UltimateRows.StarUltimateFurtherColSubset3 != null)
              {
                StarRows.StarUltimateFurtherColSubset3 = dataSource.UltimateRows.StarUltimateFurtherColSubset3.Clone();
              }
            }

            // Builds the column and row dimension lists whose first entries feed every later grid
            // refresh.
            StarNavigationUtilities.GetColOrRowViewList(starObj.LanravanObj.AllPowerData.StarDataset, starObj.StarMainPageI.MetaData, true, out allColDims);
            StarNavigationUtilities.GetColOrRowViewList(starObj.LanravanObj.AllPowerData.StarDataset, starObj.StarMainPageI.MetaData, false, out allRowDims);

            TableHasTextCube = starObj.LanravanObj.AllPowerData.StarDataset.TextCube;
            // The tab menu is initialised only after the working definitions and dimension lists
            // exist.
            UltimateDesignerTabMenu.Initialize(this, myUltimateInfoGrid);

            if (dataSource != null)
            {
              // When the preview helper reports row mode and rows are in use, row mode is chosen
              // even if columns are also in use.
              var isPreview = UltimatePreviewHelper.IsRow && dataSource.UseUltimateRows;
              if (dataSource.UseUltimateCols == true && isPreview == false)
              {
                if (allColDims != null && allColDims.Count > 0)
                {
                  // With both columns and rows in use, the rows are loaded first and the columns
                  // last, so the grid ends up showing the columns.
                  if (dataSource.UseUltimateRows == true)
                  {
                    if (allRowDims != null && allRowDims.Count > 0)
                    {
                      myUltimateInfoGrid.SetInfos(allRowDims[0], StarRows, false, this, 0);
                      UltimateDesignerTabMenu.FillDataSetShowColOrRow(false);
                    }
                  }

                  myUltimateInfoGrid.Visibility = Visibility.Visible;
                  UltimateDesignerTabMenu.SetColRowSwitchSelection(true);
                  myUltimateInfoGrid.SetInfos(allColDims[0], StarCols, true, this, 0);
                  UltimateDesignerTabMenu.FillDataSetShowColOrRow(true);
                }
              }
              else if (dataSource.UseUltimateRows == true)
              {
                if (allRowDims != null && allRowDims.Count > 0)
                {
                  ViewModel.IsColumnSelected = false;
                  myUltimateInfoGrid.Visibility = Visibility.Visible;
                  UltimateDesignerTabMenu.SetColRowSwitchSelection(false);
                  myUltimateInfoGrid.SetInfos(allRowDims[0], StarRows, false, this, 0);
                  UltimateDesignerTabMenu.FillDataSetShowColOrRow(false);
                }
              }
              else
              {
                // With neither definition in use, the designer opens in column mode.
                myUltimateInfoGrid.Visibility = Visibility.Visible;
                UltimateDesignerTabMenu.SetColRowSwitchSelection(true);
                myUltimateInfoGrid.SetInfos(allColDims[0], StarCols, true, this, 0);
                UltimateDesignerTabMenu.FillDataSetShowColOrRow(true);
              }
            }
          }
        }
        catch (Exception)
        {
          // Keeps the tab menu usable even when loading the document state failed part way.
          UltimateDesignerTabMenu.Initialize(this, myUltimateInfoGrid);
        }
      }
    }

    /// <summary>
    /// Returns the content control when the document hosts a single result view. When it hosts a
    /// grid with several children, it searches them for the graphic control whose InstanceID equals
    /// the document's ActualInstanceId. Otherwise it returns null.
    /// </summary>
    private VelnoNia.CtrlInterfaces.IViewControl GetViewControl()
    {
      if (ViewModel.CurrentDocument.ResultContentControl is IResultViewControl resultviewControl)
      {
        return resultviewControl.ContentViewControl as IViewControl;
      }

      if (ViewModel.CurrentDocument.ResultContentControl is Grid grid && grid.Children.Count > 1)
      {
        var key = ViewModel.CurrentDocument.ActualInstanceId;
        foreach (var child in grid.Children)
        {
          if (child is IResultViewControl control)
          {
            if (control.ContentViewControl is GraphicViewControl graphic)
            {
              if (string.Equals(graphic.InstanceID, key))
              {
                return graphic;
              }
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Same search as GetViewControl, but returns the enclosing result view instead of its content.
    /// </summary>
    private IResultViewControl GetResultViewControl()
    {
      if (ViewModel.CurrentDocument.ResultContentControl is IResultViewControl resultviewControl)
      {
        return resultviewControl;
      }

      if (ViewModel.CurrentDocument.ResultContentControl is Grid grid && grid.Children.Count > 1)
      {
        var key = ViewModel.CurrentDocument.ActualInstanceId;
        foreach (var child in grid.Children)
        {
          if (child is IResultViewControl control)
          {
            if (control.ContentViewControl is GraphicViewControl graphic)
            {
              if (string.Equals(graphic.InstanceID, key))
              {
                return control;
              }
            }
          }
        }
      }

      return null;
    }

    #endregion
    
    public void Dispose()
    {
      // Runs the managed clean-up once and then detaches from the static logger event, so the view
      // is no longer kept alive by it.
      Dispose(true);
      Logger.ErrorOccured -= ErrorOccurred;
      GC.SuppressFinalize( this );
    }

    /// <summary>
    /// Eigene interne Funktion zum Dispose.
    /// The bulk of the clean-up code is implemented in Dispose(bool disposing) function
    /// </summary>
    /// <param name="pmDisposing">true, wenn ausdrücklich Dispose aufgerufen wurde.</param>
    private void Dispose( bool pmDisposing )
    {
      // The flag makes repeated Dispose calls harmless; the handle is disposed only on the
      // explicit path.
      if( !_rtDisposed )
      {
        if( pmDisposing )
        {
          // Free any other managed objects here. 
          _handle.Dispose();
        }

        _rtDisposed = true;
      }
    }


    private void UltimateDesignerTabMenu_Loaded(object sender, RoutedEventArgs e)
    {

    }
  }
}
