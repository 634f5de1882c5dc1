/*
 * A WPF user control that shows a dimension's elements as a drop-down tree in a popup, with an
 * optional button that opens a dialog for picking an element. Building it from a star object reads
 * the presentation object and its appearance, sizes the tree, decides whether the elements button
 * shows, and applies colors and fonts. FillUserControl then loads the elements into the tree and
 * picks an initial selection. Selections from the tree, the dialog or SetSelectedIndex end in
 * _SetLanravanComboTreeItemOnSelection, which pushes the element to the items object. The shared
 * flags _isInit and doChange decide whether the star object's selection event is raised.
 */
using BelveRio.Infrastructure;
using BelveRio.Models;
using PrinoVia.Helpers;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.MetaInfos;
using static CalvoVia.Project.PresItemInfos;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Controls.Element;
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Helpers;
using VelnoNia;
using PrinoVia.Helpers;
using Unity;

namespace GalmeVo.WPF.CommonControls.Controls.LanravanComboTree
{
  /// <summary>
  ///   Interaction logic for LanravanComboTree.xaml
  /// </summary>
  public partial class LanravanComboTree : IStandardLanravanControl
  {
    #region constructors and destructor

    /// <summary>
    /// InitializeComponent must run first so the XAML-named parts exist. The dialog service comes
    /// from the static Unity container, so that container must already be configured.
    /// </summary>
    public LanravanComboTree()
    {
      this.InitializeComponent ();
      _dialogService = PrinoVia.Helpers.WcfStaticInstances.Container.Resolve<IDialogService> ();
    }

    /// <summary>
    ///   cleanup as much as possible to decrease possible mem-leaks
    /// </summary>
    public void CleanUp ()
    {
      PresAppearance = null;
      PresBaseObject = null;
      StarObj        = null;

      rtComboBaseObj = null;

      rtComboBaseObj = null;

      // the viewmodel
      if ( _viewModel != null )
      {
        // Each collection is cleared before its reference is dropped, so any other holder of the
        // same list instances also sees it empty.
        _viewModel.AllStarElements?.Clear ();
        _viewModel.AllStarElements = null;

        _viewModel.StarItems?.Clear ();
        _viewModel.StarItems = null;
        // With the cached model gone, the next ViewModel access reads DataContext again through
        // its ??= getter.
        _viewModel           = null;
      }

      ElementTreeCtrl = null;
      ComboTreeColumn = null;
    }

    /// <summary>
    /// Chaining to the parameterless constructor builds the named parts and resolves the dialog
    /// service before this body touches them.
    /// </summary>
    public LanravanComboTree (IStarObj starObj) : this ()
    {
      // Any exception is written to debug output and swallowed, which can leave the control only
      // partly configured.
      try
      {
        FontSize = 13;

        StarObj = starObj;

        if ( StarObj != null )
        {
          PresBaseObject = StarObj?.PresObj;
          PresAppearance = PresBaseObject?.PresAppearance;
          rtComboBaseObj = PresBaseObject as ComboBaseObj;

          // The control is enabled only when a presentation object exists and reports Enabled.
          IsEnabled = StarObj?.PresObj != null && StarObj.PresObj.Enabled;

          ViewModel.ToolTip       = PresBaseObject.ToolTip;
          // Later assignments win, so MaxHeight ends at 400. Width is the larger of the button
          // width and 400, but MaxWidth caps the rendered width at 400. Before layout, ActualWidth
          // is 0, so Width becomes 400.
          ElementTreeCtrl.MaxHeight = TogglePopupButton.ActualHeight;
          ElementTreeCtrl.MaxHeight = 400;
          ElementTreeCtrl.Width = Math.Max (TogglePopupButton.ActualWidth, 400);
          ElementTreeCtrl.Height = 400;
          ElementTreeCtrl.MaxWidth = 400;
          ElementTreeCtrl.MinHeight = 200;

          ElementTreeCtrl.IsRuntimeMode = true;

          // The elements button shows only when the combo object asks for it and the items source
          // is not a name or row/column reference. Every other case collapses the button and gives
          // its column zero width so the layout reserves no space.
          if ( rtComboBaseObj?.ShowElementsButton ?? false )
          {
            // The property pattern fails for objects that are not ItemsBasisObj and for a null
            // ItemInfos, so those cases take the collapsed branch.
            if ( PresBaseObject is ItemsBasisObj { ItemInfos.ItemSource: not EItemSource.NameReference and not EItemSource.RowColumnReference } )
            {
              ElementsButton.Visibility = Visibility.Visible;
            }
            else
            {
              ElementsButton.Visibility = Visibility.Collapsed;
              ElementsButtonColumn.Width = new GridLength (0, GridUnitType.Pixel);
            }
          }
          else
          {
            ElementsButton.Visibility = Visibility.Collapsed;
            ElementsButtonColumn.Width = new GridLength (0, GridUnitType.Pixel);
          }

          // Handle expand level
          if ( PresBaseObject is ItemsBasisObj itemsBasisObj )
          {
            ElementTreeCtrl.SetExpandLevel (itemsBasisObj.ExpandNodeLevel);
          }

          // Checking and then unchecking the toggle passes it through its checked state once and
          // leaves the popup button unchecked. FillUserControl and SetSelectedIndex repeat the
          // same sequence.
          TogglePopupButton.IsChecked = true;
          TogglePopupButton.IsChecked = false;
        }

        // The handler is attached after all setup, so the setup steps above cannot trigger
        // selection handling. It is attached even when StarObj is null. AdjustToPresAppearance
        // returns at once for a null appearance.
        ElementTreeCtrl.SelectionChanged += SelectionChanged;
        AdjustToPresAppearance (PresAppearance);
      }
      catch ( Exception ex )
      {
        ex.WriteToDebug ();
      }
    }
    
    /// <summary>
    /// Grid selections are ignored while the tree initializes and when anything other than exactly
    /// one row is added. Reselecting the same row index is also ignored, for example row 3 to row
    /// 3, while row 3 to row 5 is forwarded. A first selection with nothing removed is always
    /// forwarded.
    /// </summary>
    private async void TreeGridOnSelectionChanged ( object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e )
    {
      if ( ElementTreeCtrl.IsInitializing () ) { return; }
      if ( e.AddedItems.Count != 1 ) return;

      if ( e.RemovedItems.Count == 0 || ( e.AddedItems[0] as Syncfusion.UI.Xaml.TreeGrid.TreeGridRowInfo ).RowIndex != ( e.RemovedItems[0] as Syncfusion.UI.Xaml.TreeGrid.TreeGridRowInfo ).RowIndex )
      {
        await SelectionChangedAsync ( this , new SelectedElementTreeRowChangedEventArgs ( e.RemovedItems , e.AddedItems ) );
      }
    }

    /// <summary>
    /// Gets the current window of the application
    /// </summary>
    public Window? CurrentWindow => Application.Current.Windows.OfType<Window> ().SingleOrDefault ( pmW => pmW.IsActive );
    #endregion

    public IItemsObj ItemsObj { get; set; }

    public PresAppearance PresAppearance { get; set; }

    public PresBaseObj PresBaseObject { get; set; }

    public IStarObj StarObj { get; set; }

    public bool VisibilityChangedDuringPrinting { get; set; }

    public IWcfConnector WcfConnector { get; set; }

    #region properties

    /// <summary>Gets/sets currently selected StarElement
    /// </summary>
    public StarElement SelectedStarElement
    {
      // The view model is fetched lazily from DataContext on first use.
      get => ViewModel.SelectedElement;

      // Setting this marks doChange, so the next call to _SetLanravanComboTreeItemOnSelection
      // reports the change to the form.
      set
      {
        // The view model is updated first, then doChange is set, then the tree highlights the
        // element. The next _SetLanravanComboTreeItemOnSelection therefore raises the form event
        // even if the element came from code.
        ViewModel.SelectedElement = value;
        doChange                  = true;
        ElementTreeCtrl.SetSelectedStarElement (value);
      }
    }
    #endregion

    #region public functions

    /// <summary>
    /// _isInit makes the next processed selection report to the form even when the element is
    /// unchanged.
    /// </summary>
    public void Reset ()
    {
      _isInit = true;
    }

    public void AdjustToPresAppearance ( PresAppearance presAppearance )
    {
      if ( presAppearance == null )
        return;

      // Background
      if ( !presAppearance.BackColor.isEmpty )
      {
        // A disabled presentation object gets WhiteSmoke on every part, whatever color is
        // configured. StarObj.PresObj is dereferenced here, so both must be set.
        if ( StarObj.PresObj.Enabled == false )
        {
          StackPanelCombo.Background = Brushes.WhiteSmoke;
          TogglePopupButton.Background = Brushes.WhiteSmoke;
          ElementsButton.Background = Brushes.WhiteSmoke;
        }
        else if ( presAppearance.BackColor.isBlack && ( presAppearance.ForeColor.isEmpty || presAppearance.ForeColor.isBlack ) )
        {
          // A black background with an empty or black foreground is treated as unset and painted
          // white, which avoids black-on-black. The toggle button background is left as it was in
          // this branch.
          StackPanelCombo.Background = Brushes.White;
          ElementsButton.Background = Brushes.White;
        }
        else
        {
          ElementsButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor ( presAppearance.BackColor );
          StackPanelCombo.Background = StyleHelper.GetSolidColorBrushFromArgbColor ( presAppearance.BackColor );
          TogglePopupButton.Background = StyleHelper.GetSolidColorBrushFromArgbColor ( presAppearance.BackColor );
        }
      }
      else
      {
        if ( StarObj.PresObj.Enabled == false )
        {
          StackPanelCombo.Background = Brushes.WhiteSmoke;
          TogglePopupButton.Background = Brushes.WhiteSmoke;
          ElementsButton.Background = Brushes.WhiteSmoke;
        }
        else
        {
          StackPanelCombo.Background = Brushes.White;
          ElementsButton.Background = Brushes.White;
        }
      }
      
      // Foreground
      if ( !presAppearance.ForeColor.isEmpty )
      {
        Foreground = StyleHelper.GetSolidColorBrushFromArgbColor ( presAppearance.ForeColor );
        TogglePopupButton.Foreground = StyleHelper.GetSolidColorBrushFromArgbColor ( presAppearance.ForeColor );
        // The ThemeProvider in the control's own resources carries the foreground used by the tree
        // items. The toggle button is then given that same brush instance.
        if ( Resources["ThemeProvider"] is ThemeProvider ttp )
        {
          ttp.ComboTreeViewItemForeground = StyleHelper.GetSolidColorBrushFromArgbColor ( presAppearance.ForeColor );
          TogglePopupButton.Foreground = ttp.ComboTreeViewItemForeground;
        }
      }
      else
      {
        // With no foreground set, the buttons and tree items fall back to black, but the control's
        // own Foreground is left unchanged.
        TogglePopupButton.Foreground = Brushes.Black;
        ElementsButton.Foreground = Brushes.Black;
        if ( Resources["ThemeProvider"] is ThemeProvider ttp )
        {
          ttp.ComboTreeViewItemForeground = Brushes.Black;
        }
      }
      
      // Border color
      if ( !presAppearance.BorderColor.isEmpty )
      {
        BorderCombo.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor ( presAppearance.BorderColor );
        TogglePopupButton.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor ( presAppearance.BorderColor );
        ElementsButton.BorderBrush = StyleHelper.GetSolidColorBrushFromArgbColor ( presAppearance.BorderColor );
      }
      else
      {
        // A single DimGray brush instance is shared by all three borders. The border thickness
        // that follows applies in both cases, and negative values are clamped to 0.
        SolidColorBrush cbr = new ( Colors.DimGray );
        BorderCombo.BorderBrush = cbr;
        TogglePopupButton.BorderBrush = cbr;
        ElementsButton.BorderBrush = cbr;
      }
      
      // Forced thickness
      BorderCombo.BorderThickness = presAppearance.BorderThickness >= 0 ? new Thickness ( presAppearance.BorderThickness ) : new Thickness ( 0d );
      
      // Font
      TogglePopupButton.FontSize = presAppearance.FontData.SizeInPoints > 0 ? StyleHelper.PointsToPixels ( presAppearance.FontData.SizeInPoints ) : StyleHelper.PointsToPixels ( StyleHelper.DefaultFontSize );
      // An empty font name falls back to the default family. A size of 0 or less uses the default
      // size converted from points to pixels.
      TogglePopupButton.FontFamily = string.IsNullOrEmpty ( presAppearance.FontData.Name ) ? new FontFamily ( StyleHelper.DefaultFontName ) : new FontFamily ( presAppearance.FontData.Name );
      TogglePopupButton.FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
      TogglePopupButton.FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;

      // The elements button takes only weight and style from the appearance, not size or family.
      ElementsButton.FontWeight = presAppearance.FontData.Bold ? FontWeights.Bold : FontWeights.Normal;
      ElementsButton.FontStyle = presAppearance.FontData.Italic ? FontStyles.Italic : FontStyles.Normal;

      if ( PresBaseObject is ItemsBasisObj ibo )
      {
        // Reference-based sources hide the button regardless of ShowElementsButton and return
        // before the checks below.
        if ( ibo.ItemInfos.ItemSource is EItemSource.NameReference or EItemSource.RowColumnReference )
        {
          ElementsButton.Visibility = Visibility.Collapsed;
          ElementsButtonColumn.Width = new GridLength ( 0, GridUnitType.Pixel );
          return;
        }
      }

      if ( rtComboBaseObj is { ShowElementsButton: true } )
      {
        ElementsButton.Visibility = Visibility.Visible;
        // A visible button gets a fixed 25-pixel column. A hidden one gets an Auto column, which
        // takes no space because the button is collapsed.
        ElementsButtonColumn.Width = new GridLength ( 25, GridUnitType.Pixel );
      }
      else
      {
        ElementsButton.Visibility = Visibility.Collapsed;
        ElementsButtonColumn.Width = new GridLength ( 0, GridUnitType.Auto );
      }
    }

    /// <summary>
    /// The fill records the connector and items object, resets to the init state, and loads and
    /// translates the elements into the tree. It then chooses the selected element and ends with
    /// the popup closed. Exceptions are written to debug output and end the fill early.
    /// </summary>
    public void FillUserControl ( IStarObj starObj , IItemsObj itemsObj , StarDim starDimIn , IWcfConnector wcf )
    {
      try
      {
        var stopWatch = new Stopwatch ();
        stopWatch.Start ();
        WcfConnector = wcf;
        ItemsObj = itemsObj;

        // Reset comes before loading so the first selection after a fill reaches the form.
        Reset ();
        ViewModel.AllStarElements = starDimIn.Elements;
        ViewModel.Caption = starDimIn.Caption;

        if ( ViewModel.AllStarElements.Any () )
        {
          // Duplicate translated captions are only logged. The list keeps them.
          var translatedStarElements = LanguageHelper.GetElementCaptions ( ViewModel.AllStarElements , out var doubles );
          foreach ( string s in doubles )
          {
            Logger.LogInfo ( $"!!! LanravanComboTree - double caption for element '{starDimIn.Caption}' - '{s}'" );
          }

          // Key columns for all elements show when the dimension does not support views. Key
          // columns for elements show when the basis object is a Dim, and that flag fills two Init
          // arguments. A missing alias/key number becomes 0.
          bool showKeyAllElements = !starDimIn.SupportsViews;
          bool showKeyElements = itemsObj.ItemsBasisObj.ObjectType is PresBaseObj.EObjectType.Dim;
          ViewModel.AliasOrKey = itemsObj.ItemsBasisObj?.ItemInfos?.KeyOrAliasNr ?? 0;
          ElementTreeCtrl.Init ( translatedStarElements , showKeyElements , showKeyElements , showKeyAllElements , ViewModel.AliasOrKey );

          // Priority order is PreSelectionText, then BaseText, then the first element. Matching
          // compares upper-invariant captions. No match leaves the selection null, and two
          // matching captions make SingleOrDefault throw into the catch.
          if ( !string.IsNullOrWhiteSpace ( starObj.PresObj.PreSelectionText ) )
          {
            ViewModel.SelectedElement = translatedStarElements.SingleOrDefault ( x => x.Caption.ToUpperInvariant ().Equals ( starObj.PresObj.PreSelectionText.ToUpperInvariant () ) );
          }
          else if ( !string.IsNullOrWhiteSpace ( ItemsObj.BaseText ) )
          {
            ViewModel.SelectedElement = translatedStarElements.SingleOrDefault ( x => x.Caption.ToUpperInvariant ().Equals ( ItemsObj.BaseText.ToUpperInvariant () ) );
          }
          else
          {
            // The fallback takes index 0 of AllStarElements, not of the translated list.
            ViewModel.SelectedElement = ViewModel.AllStarElements[0];
          }

          // check if can fill tooltip from the selected element
          if ( string.IsNullOrWhiteSpace ( PresBaseObject?.ToolTip ) ) ViewModel.ToolTip = ViewModel.SelectedElement?.Caption;
          IsEnabled = true;
        }
        else
        {
          // An empty dimension disables the control and skips selection and tooltip setup.
          IsEnabled = false;
        }

        stopWatch.Stop ();

        // The popup is opened and closed once with its toggle, so it ends closed. The elapsed time
        // is written to the console with the presentation object's name.
        ToggledPopup.IsOpen = true;
        TogglePopupButton.IsChecked = true;
        ToggledPopup.IsOpen = false;
        TogglePopupButton.IsChecked = false;
        Console.WriteLine ( $"Elapsed Time is {stopWatch.ElapsedMilliseconds} ms {starObj.PresObj.Name}" );
      }
      catch ( Exception ex )
      {
        ex.WriteToDebug ();
      }
    }

    public void SetVisibility ( EUIVisibility pmVisiStatus )
    {
      // Each call starts from enabled and visible, so earlier states do not carry over. Disabled
      // keeps the control visible, Invisible collapses it, and Full or any other value leaves it
      // fully usable.
      IsEnabled = true;
      Visibility = Visibility.Visible;


      switch ( pmVisiStatus )
      {
        case EUIVisibility.Disabled:
          IsEnabled = false;
          break;

        case EUIVisibility.Invisible:
          IsEnabled = false;
          Visibility = Visibility.Collapsed;
          break;

        case EUIVisibility.Full: return;
      }
    }
    #endregion

    #region protected

    /// <summary>
    /// Gets the ViewModel from <see cref="FrameworkElement.DataContext"/>
    /// </summary>
    protected ComboTreeModel ViewModel
    {
      // A null DataContext stores null and is retried on the next access. A DataContext of another
      // type makes the cast throw.
      get { return _viewModel ??= (ComboTreeModel)DataContext; }
    }
    #endregion

    #region private functions
    /// <summary>
    /// With no selection, the dialog lists all elements. With a selection and Ctrl held, it opens
    /// on the selected element alone. Otherwise it lists all elements positioned at the selected
    /// ID, captioned with the first element's dimension.
    /// </summary>
    private async void ElementsButton_OnClick ( object sender , RoutedEventArgs e )
    {
      ElementDialog ed;
      if ( ViewModel.SelectedElement == null )
      {
        if ( ViewModel.AllStarElements == null ) return;
        ed = new ElementDialog ();
        ed.Init ( ViewModel.AllStarElements );
      }
      else
      {
        // An empty list returns without a dialog. The no-selection path returns only when the list
        // is null, so an empty list still opens the dialog there.
        if ( ViewModel.AllStarElements.Count == 0 ) { return; }

        ed = new ElementDialog ();

        if ( Keyboard.Modifiers == ModifierKeys.Control )
        {
          ed.Init ( ViewModel.SelectedElement , ViewModel.SelectedElement.ID ,
                    ViewModel.AllStarElements[0].Dim.Caption );
        }
        else
        {
          ed.Init ( ViewModel.AllStarElements , ViewModel.SelectedElement.ID ,
                    ViewModel.AllStarElements[0].Dim.Caption );
        }
      }

      // The dialog result is read synchronously through GetResult. Only Ok applies the dialog's
      // element, and Cancel leaves the selection as it was.
      if ( _dialogService.ShowDialogWithResultAsync ( new DialogPar
      {
        Content = ed ,
        DialogType = DialogType.OkCancel ,
        Width = 650 ,
        Height = 620 ,
        CanMaximize = false ,
        CanDownSize = false ,
        CanExecuteOkFunc = ed.CanExecuteOkFunc
      } ).ConfigureAwait ( true ).GetAwaiter ().GetResult () == DialogResult.Ok )
      {
        // Going through the setter sets doChange, so the following call raises the form's
        // selection event.
        SelectedStarElement = ed.GetData ( true );
        await _SetLanravanComboTreeItemOnSelection ( SelectedStarElement );
      }
    }

    public int GetElementTreeItemCount ()
    {
      return ViewModel.AllStarElements == null ? 0 : ViewModel.AllStarElements.Count;
    }

    public int GetSelectedIndex ()
    {
      // Returns 0 when the tree or its grid is null, which cannot be told apart from a real index
      // 0.
      return ElementTreeCtrl?.TreeGrid?.SelectedIndex ?? 0;
    }

    /// <summary>
    /// A given element is applied when it differs, when forced, or while _isInit is set. The
    /// element is then wrapped in a synthetic four-slot event: index, marker text, element and
    /// true. SelectionChangedAsync recognizes that event and raises the form event for it.
    /// </summary>
    public async Task SetSelectedIndex ( int eindex , StarElement? value = null , bool forceEventIn = false )
    {
      TogglePopupButton.IsChecked = true;
      TogglePopupButton.IsChecked = false;

      if ( value != null )
      {
        if ( !Equals ( SelectedStarElement , value ) || forceEventIn || _isInit )
        {
          SelectedStarElement = value;
          await SelectionChangedAsync ( ElementTreeCtrl ,
                                        new SelectedElementTreeRowChangedEventArgs (
                                            new List<object? > () { null } ,
                                            new List<object> () { ElementTreeCtrl.TreeGrid.SelectedIndex , "initSelectionIndex" , value , true }
                                        ) );
        }
      }
      else
      {
        // With no element, only the grid index changes. The synthetic event carries null in the
        // element slot, so SelectionChangedAsync reports nothing for it and only clears _isInit if
        // it was set.
        if ( ElementTreeCtrl.TreeGrid.SelectedIndex != eindex )
        {
          ElementTreeCtrl.TreeGrid.SelectedIndex = eindex;
          await SelectionChangedAsync ( ElementTreeCtrl ,
                                        new SelectedElementTreeRowChangedEventArgs (
                                            new List<object? > () { null } ,
                                            new List<object> () { ElementTreeCtrl.TreeGrid.SelectedIndex , "initSelectionIndex" , value , true }
                                        ) );
        }
      }
    }

    public void SetToggleButtonDisabled ()
    {
      TogglePopupButton.IsEnabled = false;
    }

    /// <summary>
    /// The identifier is created once per instance on first read and reused afterwards.
    /// </summary>
    public string Guid => guid ??= System.Guid.NewGuid ().ToString ();

    #endregion

    #region private members
    private CalvoVia.Controls.ItemObjects.ComboBaseObj rtComboBaseObj;
    private ComboTreeModel? _viewModel;
    /// <summary>
    /// Starts true so the first selection ever processed reaches the form.
    /// </summary>
    private bool _isInit = true;
    /// <summary>
    /// Set when a selection is a real change. _SetLanravanComboTreeItemOnSelection clears it after
    /// raising the event.
    /// </summary>
    private bool doChange;
    private readonly IDialogService _dialogService;
    private string? guid;

    /// <summary>
    /// An async void adapter lets the tree control's event handler await the shared selection
    /// logic.
    /// </summary>
    private async void SelectionChanged ( object sender , SelectedElementTreeRowChangedEventArgs e )
    {
      await SelectionChangedAsync ( sender , e );
    }

    private async Task SelectionChangedAsync ( object? sender , SelectedElementTreeRowChangedEventArgs e )
    {
      // One added item is a real grid row. Four items is the synthetic event from
      // SetSelectedIndex. Other counts are ignored.
      if ( e.AddedItems.Count == 1 || e.AddedItems.Count == 4 )
      {
        StarElement? selectedStarElement = null;
        if ( e.AddedItems.Count == 4 )
        {
          int eindex = -1;
          string lcSelText = "initSelectionIndex";
          // The first slot must parse as an int and the second must equal the marker before the
          // element slot is read.
          if ( int.TryParse ( e.AddedItems[0].ToString () , out eindex ) )
          {
            if ( lcSelText.Equals ( e.AddedItems[1].ToString () ) )
            {
              if ( e.AddedItems[2] is StarElement lcStarElement )
              {
                selectedStarElement = lcStarElement;

                // doChange records whether this element differs from the current selection;
                // _SetLanravanComboTreeItemOnSelection raises the form's selection event only when
                // doChange or _isInit is set.
                if ( SelectedStarElement != lcStarElement )
                  doChange = true;
                else
                  doChange = false;

                if ( e.AddedItems.Count == 4 )
                {
                  object isInitObj = e.AddedItems[3];

                  // A true fourth slot forces the init state. The branch below therefore reports
                  // the element even when doChange was just cleared because the setter had already
                  // stored the same element.
                  if ( isInitObj is bool isInitSelection && isInitSelection )
                    _isInit = true;
                }
              }
            }
          }
        }

        // A real tree grid row forwards its element and returns, bypassing the init handling
        // below.
        if ( e.AddedItems.Count > 0 && e.AddedItems[0] is Syncfusion.UI.Xaml.TreeGrid.TreeGridRowInfo rowInfo )
        {
          if ( rowInfo.RowData is ElementTreeGridRow { StarElement: not null } gridRow )
          {
            await _SetLanravanComboTreeItemOnSelection ( gridRow.StarElement );
          }
          return;
        }

        if ( sender is ElementTreeControl && e.AddedItems.Count > 0 && e.AddedItems[0] is ElementTreeGridRow row )
        {
          if ( row.StarElement != null )
          {
            await _SetLanravanComboTreeItemOnSelection ( row.StarElement );
          }
        }
        else if ( _isInit )
        {
          // Example trace for a synthetic event carrying element E: _isInit is cleared, doChange
          // is set, and E is reported, so the form event fires once.
          _isInit = false;
          doChange = true;
          if ( selectedStarElement != null )
          {
            await _SetLanravanComboTreeItemOnSelection ( selectedStarElement );
          }
        }
      }
    }

    /// <summary>
    /// The items object is updated only when its element differs. The form event fires when
    /// doChange or _isInit is set. _isInit is not cleared here, so the init state persists until
    /// SelectionChangedAsync clears it.
    /// </summary>
    private async Task _SetLanravanComboTreeItemOnSelection ( StarElement lcStarElement )
    {
      if ( ItemsObj.SelectedElement != lcStarElement )
      {
        SelectedStarElement = lcStarElement;
        await ItemsObj.SelectElement ( lcStarElement );
      }

      if ( doChange || _isInit )
      {
        await StarObj.CallSelectionChanged ( this , EventArgs.Empty );

        doChange = false;
      }

      // Without a configured tooltip, the selected caption is used as the tooltip.
      if ( string.IsNullOrWhiteSpace ( PresBaseObject?.ToolTip ) ) ViewModel.ToolTip = lcStarElement.Caption;
      if ( PresBaseObject is ItemsBasisObj pbo )
      {
        if ( pbo.ItemInfos.ItemSource is EItemSource.NameReference or EItemSource.RowColumnReference )
        {
          ElementsButton.Visibility = Visibility.Collapsed;
          ElementsButtonColumn.Width = new GridLength ( 0 , GridUnitType.Pixel );
          return;
        }
      }

      // A visible button is shown again, but nothing here collapses it when ShowElementsButton is
      // false.
      if ( rtComboBaseObj is { ShowElementsButton: true } )
      {
        ElementsButton.Visibility = Visibility.Visible;
      }
    }
    #endregion
  }
}
