/*
 * Shows dimension elements in a Syncfusion tree grid with a debounced text filter, optional
 * member-ID, key and alias columns, and a combobox for switching between views of the same
 * dimension. One of the Init overloads or InitAttributes turns its input into the flat list
 * rtStarDimExt of ElementTreeGridRow objects. Parent and Children links between rows are rebuilt
 * from each element's Lvl in input order. RepopulateTree then makes the grid call
 * RequestTreeItems, which hands out top-level rows and each row's Children on demand. Selection
 * changes go out through SelectionChanged, except while rtInitializing is set or an Up/Down key
 * moved the selection.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;

using BelveRio.Helpers;
using BelveRio.Infrastructure;

using VelnoNia;

using PrinoVia.Helpers;

using CalvoVia.MetaInfos;

using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.UI.Xaml.TreeGrid;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using Unity;

using Brushes = System.Windows.Media.Brushes;

namespace GalmeVo.WPF.CommonControls.Controls.ElementTree {
  /// <summary>
  /// Interaktionslogik für ElementTreeControl.xaml
  /// </summary>
  public partial class ElementTreeControl : IDisposable {
    /// <summary>
    /// Defaults to Collapsed. Because the constructor sets DataContext to the control itself, the
    /// XAML can bind directly to this and the other two visibility properties.
    /// </summary>
    public static readonly DependencyProperty ButtonsVisibilityProperty =
        DependencyProperty.Register(nameof(ButtonsVisibility), typeof(Visibility), typeof(ElementTreeControl),
                                     new PropertyMetadata(Visibility.Collapsed));
    public static readonly DependencyProperty InfoTextVisibilityProperty =
        DependencyProperty.Register(nameof(InfoTextVisibility), typeof(Visibility), typeof(ElementTreeControl),
                                     new PropertyMetadata(Visibility.Collapsed));
    public static readonly DependencyProperty ViewsComboboxVisibilityProperty =
        DependencyProperty.Register(nameof(ViewsComboboxVisibility), typeof(Visibility), typeof(ElementTreeControl),
                                     new PropertyMetadata(Visibility.Visible));
    /// <summary>
    /// A public delegate field rather than an event. It is raised from TreeGridSelectionChanged for
    /// mouse-driven single-row changes and from the Enter key handler.
    /// </summary>
    public EventHandler<SelectedElementTreeRowChangedEventArgs> SelectionChanged = null;
    /// <summary>
    /// These names serve both as keys into TreeGrid.Columns and as keys of longestText, so a column
    /// and its measured text stay paired.
    /// </summary>
    private const string     ColAliases    = "Aliases";
    private const string     ColKeys       = "Keys";
    private const string     ColMemId      = "MemId";
    private const string     ColCaption    = "Caption";
    /// <summary>
    /// DoFilter takes this lock around switching the view filter, refreshing it and expanding all
    /// nodes.
    /// </summary>
    private readonly Object rtLockFiltering = new();

    /// <summary>
    /// Resolved from the shared Unity container each time a control is constructed. Localize runs
    /// its UI updates through it.
    /// </summary>
    private readonly IDispatcherHelper _dispatcher = Unity.UnityContainerExtensions.
        Resolve<IDispatcherHelper>(GalmeVo.WPF.CommonControls.Helpers.CommonControlsStaticInstances.Container);

    protected readonly IDialogService _dialogService = Unity.UnityContainerExtensions.
        Resolve<IDialogService>(GalmeVo.WPF.CommonControls.Helpers.CommonControlsStaticInstances.Container);

    /// <summary>
    /// Wraps IntPtr.Zero with ownsHandle set to true. Dispose(true) releases it.
    /// </summary>
    private readonly System.Runtime.InteropServices.SafeHandle rtHandle =
        new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

    /// <summary>
    /// Set only by the List&lt;StarElement&gt; Init overload. When true, the populate methods build
    /// no Parent/Children links, so IsFlatHierarchie stays true and every row is served as a
    /// top-level row.
    /// </summary>
    private bool ignoreHierarchie;

    /// <summary>
    /// When true, duplicate suppression in the list populate is switched off even if
    /// ignoreDoubleEntries is set.
    /// </summary>
    private bool isSubset;

    /// <summary>
    /// Takes effect only together with ignoreHierarchie and with isSubset false. Later rows whose
    /// ID was already added are then left out of rtStarDimExt.
    /// </summary>
    private bool ignoreDoubleEntries;

    /// <summary>
    /// The populate methods reset this to true and clear it as soon as one row is attached as a
    /// child. While it is true, GetTopLevelElements returns every row.
    /// </summary>
    private bool IsFlatHierarchie { get; set; }

    private double avgCharWidth;

    /// <summary>
    /// Maps each column name to the longest string seen by AddStarElement for that column.
    /// SetColumnResizingMode turns these strings into column widths.
    /// </summary>
    private Dictionary<string, string> longestText;

    private bool                               rtAliasesVisible;
    private StarCubes                          rtAllCubes;
    private CubeOrDimObsList                   rtCubeOrDimObsList;
    private bool                               rtExpanded;
    private bool                               rtInitializing;
    private bool                               rtKeysVisible;
    private bool                               rtMemIdsVisible;
    /// <summary>
    /// The row that TreeGridLoaded and UpdateSelection select. It is found by ID through
    /// DimElement, so it is always an instance taken from rtStarDimExt.
    /// </summary>
    private ElementTreeGridRow                 rtResolvedStarElement;
    private StarCube                           rtStarCube;
    /// <summary>
    /// All rows in input order, including children, which are also reachable through their parents'
    /// Children. It stays null until the first populate, and TreeGridLoaded uses that null to
    /// disable the option controls.
    /// </summary>
    private List<ElementTreeGridRow>           rtStarDimExt;
    private IStarHelper                        rtStarHelper;
    /// <summary>
    /// Set only by the List&lt;StarElement&gt; populate, to the smallest Lvl among its rows, or
    /// int.MaxValue when the list is empty. GetTopLevelElements treats rows at this level as roots.
    /// </summary>
    private int                                rtTopElementsLevel;
    /// <summary>
    /// Maps view caption to StarView. InitViewsComboBox fills it with views whose metadata has at
    /// least one element, keeping the first view for each caption. ChangeView looks captions up
    /// here.
    /// </summary>
    private Dictionary<string, StarView>       rtViews;
    /// <summary>
    /// Holds each column's sizer from the XAML, captured by the constructor before the column is
    /// switched to TreeColumnSizer.None.
    /// </summary>
    private List<TreeColumnSizer> treeColumnSizer;

    private double            delayTime;
    /// <summary>
    /// Debounces the filter box. Each keystroke restarts it, and DelayTimer_Tick sets the next
    /// interval from the current text length.
    /// </summary>
    private DispatcherTimer   delayTimer;
    /// <summary>
    /// Set by PreviewKeyDown for Up and Down so that the selection change the grid makes next does
    /// not raise SelectionChanged. Any other key clears it, and so does that next selection change.
    /// </summary>
    private bool              isKeyUpDown;
    /// <summary>
    /// Defaults to 0. ExpandLevelNodes interprets it: negative collapses all nodes, 0 and 1 both
    /// expand with level 0, and higher values expand one level less.
    /// </summary>
    private int               rtExpandLevel;
    private bool              rtDisposed;

    /// <summary>
    /// Gibt die maximale Höhe des Controls im Popup an.
    /// </summary>
    public int MaxHeightPopup { get; set; }

    /// <summary>
    /// Reports true only while Select or ExpandLevelNodes is running. Those are the spans in which
    /// grid selection events are ignored.
    /// </summary>
    public bool IsInitializing() {
      return rtInitializing;
    }

    /// <summary>
    /// Chains to the main constructor with no busy callback.
    /// </summary>
    public ElementTreeControl() : this(null) {
    }

    public ElementTreeControl(Action<bool> externBusyIndicatorIn) {
      InitializeComponent();
      // Lets the XAML bind against the control's own properties, such as the three visibility
      // dependency properties.
      DataContext               = this;
      TreeGrid.Loaded           += TreeGridLoaded;
      TbxFilter.MouseLeftButtonDown += TbxFilter_MouseLeftButtonDown;
      PreviewKeyDown += ElementTreeControl_PreviewKeyDown;
      // The context menu is built in code. Cut must stay at index 0 because ContextMenu_Opened
      // shows or hides Items[0].
      TbxFilter.ContextMenu = new ContextMenu { Width = 200 };
      TbxFilter.ContextMenu.Opened += ContextMenu_Opened;
      var itemCut = new MenuItem { Header = "Cut".GetLocalized(), Icon = GeneralHelper.TextBlockSegoe("\xE8C6"), InputGestureText = "Ctrl+X" };
      itemCut.Click += Item_Cut_Click;
      TbxFilter.ContextMenu.Items.Add(itemCut);
      var itemCopy = new MenuItem { Header = "Copy".GetLocalized(), Icon = GeneralHelper.TextBlockSegoe("\xE8C8"), InputGestureText = "CtrlC".GetLocalized() };
      itemCopy.Click += Item_Copy_Click;
      TbxFilter.ContextMenu.Items.Add(itemCopy);
      var itemPaste = new MenuItem { Header = "Paste".GetLocalized(), Icon = GeneralHelper.TextBlockSegoe("\xE77F"), InputGestureText = "CtrlV".GetLocalized() };
      itemPaste.Click += Item_Paste_Click;
      TbxFilter.ContextMenu.Items.Add(itemPaste);
      // The extra columns start hidden to match the rt*Visible flags, which start false. The
      // Trigger*Column methods flip column and flag together, so both must begin in the same
      // state.
      TreeGrid.Columns[ColMemId].IsHidden  = true;
      TreeGrid.Columns[ColAliases].IsHidden  = true;
      TreeGrid.Columns[ColKeys].IsHidden     = true;
      // The grid fetches rows on demand through RequestTreeItems rather than through an
      // ItemsSource. RepopulateTree makes it ask again.
      TreeGrid.RequestTreeItems              += RequestTreeItems;
      TreeGrid.FilterLevel                   = FilterLevel.Extended; // zeigt, wenn Filtering aktiv ist, die Parent-Knoten an

      TreeGrid.MouseDoubleClick   += TreeGridOnMouseDoubleClick;
      TreeGrid.CellDoubleTapped   += TreeGridOnCellDoubleTapped;

      treeColumnSizer =  new List<TreeColumnSizer>();
      longestText     =  new Dictionary<string, string>();
      longestText[ColCaption]  = string.Empty;
      longestText[ColAliases]  = string.Empty;
      longestText[ColKeys]     = string.Empty;
      longestText[ColMemId]    = string.Empty;

      // With automatic sizing off, column widths come only from SetColumnResizingMode, which
      // measures the longest text recorded in longestText.
      for (int i = 0; i < TreeGrid.Columns.Count; i++) {
        treeColumnSizer.Add(TreeGrid.Columns[i].ColumnSizer);
        // Zeitersparnis:
        TreeGrid.Columns[i].ColumnSizer = TreeColumnSizer.None;
      }
      // Filter
      this.delayTime = 2000;
      // The first debounce interval is 2000 ms. DelayTimer_Tick replaces it after each filter run.
      this.delayTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(this.delayTime) };
      this.delayTimer.Tick += DelayTimer_Tick;
      this.Loaded += ElementTreeControl_Loaded;
    }

    // -------------------------------------------- Events -------------------------------------------------
    public event EventHandler<SelectedStarElementDoubleClickedEventArgs> OnSelectedElementDoubleClicked;
    /// <summary>
    /// OnSelectedElementDoubleClicked receives the row's StarElement and
    /// OnSelectedElementRowDoubleClicked receives the row itself. Both are raised from
    /// TreeGridOnCellDoubleTapped.
    /// </summary>
    public event EventHandler<SelectedElementTreeRowDoubleClickedEventArgs> OnSelectedElementRowDoubleClicked;
    /// <summary>
    /// Raised by ChangeView once Init has rebuilt the tree for the newly chosen view.
    /// </summary>
    public event SelectedViewChangedEvent SelectedViewChanged;
    public Visibility ButtonsVisibility {
      get { return (Visibility)GetValue(ButtonsVisibilityProperty); }
      set { SetValue(ButtonsVisibilityProperty, value); }
    }

    /// <summary>
    /// Sets only the width of column 0, the caption column. The next populate overwrites it through
    /// SetColumnResizingMode.
    /// </summary>
    public double CaptionColWidth {
      set { TreeGrid.Columns[0].Width = value; }
    }

    public Visibility InfoTextVisibility {
      get { return (Visibility)GetValue(InfoTextVisibilityProperty); }
      set { SetValue(InfoTextVisibilityProperty, value); }
    }

    /// <summary>
    /// When true, GetTopLevelElements skips the AdHocDesignerUtils.IsAllowed check, so all root
    /// rows are shown.
    /// </summary>
    public bool IsRuntimeMode { get; set; }

    public Visibility ViewsComboboxVisibility {
      get { return (Visibility)GetValue(ViewsComboboxVisibilityProperty); }
      set { SetValue(ViewsComboboxVisibilityProperty, value); }
    }

    /// <summary>
    /// Appends the row to rtStarDimExt and raises the stored longest text of each column where
    /// needed. Aliases, keys and IDs are measured only while their column is visible; the caption
    /// is always measured. A column switched on later keeps its old width until the next populate.
    /// Only a strictly longer text replaces the stored one. For example, after "Ab" the caption
    /// entry becomes "Abcd", but a second four-character text leaves "Abcd" in place.
    /// </summary>
    private void AddStarElement(ElementTreeGridRow starElementIn) {
      rtStarDimExt.Add(starElementIn);

      if (longestText != null) {
        if (rtAliasesVisible) {
          var  lcTxtLength = starElementIn.Aliases;
          if (!string.IsNullOrEmpty(lcTxtLength)) {
            if (!longestText.ContainsKey(ColAliases) || lcTxtLength.Length > longestText[ColAliases].Length) {
              longestText[ColAliases] = lcTxtLength;
            }
          }
        }
        if (rtKeysVisible) {
          var lcTxtLength = starElementIn.Keys;
          if (!string.IsNullOrEmpty(lcTxtLength)) {
            if (!longestText.ContainsKey(ColKeys) || lcTxtLength.Length > longestText[ColKeys].Length) {
              longestText[ColKeys] = lcTxtLength;
            }
          }
        }
        if (rtMemIdsVisible) {
          var  lcTxtLength = starElementIn.ID;
          if (!string.IsNullOrEmpty(lcTxtLength)) {
            if (!longestText.ContainsKey(ColMemId) || lcTxtLength.Length > longestText[ColMemId].Length) {
              longestText[ColMemId] = lcTxtLength;
            }
          }
        }
        {
          var lcTxtLength = starElementIn.DisplayText;
          if (!string.IsNullOrEmpty(lcTxtLength)) {
            if (!longestText.ContainsKey(ColCaption) || lcTxtLength.Length > longestText[ColCaption].Length) {
              longestText[ColCaption] = lcTxtLength;
            }
          }
        }
      }
    }

    /// <summary>
    /// Switches the tree to another view of the dimension. It is a no-op apart from the final
    /// DoFilter when the caption is unknown or no views are loaded.
    /// </summary>
    public async Task ChangeView(string viewCaption) {
      if (rtViews != null && rtViews.ContainsKey(viewCaption)) {
        // store column visabilities...
        var lcUnhidekeys    = !TreeGrid.Columns[ColKeys].IsHidden;
        // The three flags record which extra columns were shown, so they can be shown again after
        // the rebuild.
        var lcUnhidememid   = !TreeGrid.Columns[ColMemId].IsHidden;
        var lcUnhidaliases  = !TreeGrid.Columns[ColAliases].IsHidden;
        // ...then hide additional columns to suppress the recalc of this columns...
        TreeGrid.Columns[ColKeys].IsHidden    = true;
        TreeGrid.Columns[ColMemId].IsHidden   = true;
        TreeGrid.Columns[ColAliases].IsHidden = true;

        // Loads the dimension behind the view by master ID, view ID and database ID. The current
        // cube and helper are reused.
        var lcView  = rtViews[viewCaption];
        var lcDim   = await rtStarHelper.AssureMetaData(lcView.FatherDimId.MasterId, lcView.ViewId,
                                                        lcView.FatherDimId.DatabaseId);

        // Goes through the StarDim Init overload, so the rows, the key and alias checkbox states
        // and the view combobox are all rebuilt for the new dimension.
        Init(rtStarCube, lcDim, rtStarHelper);
        SelectedViewChanged?.Invoke();
        // Only applies when used in a popup. For example, 20 elements give 20 * 30 + 60 = 660,
        // which a MaxHeightPopup of 400 caps to 400. A MaxHeightPopup of 0 leaves Height
        // untouched.
        if (MaxHeightPopup > 0) {
          Height = lcDim.Elements.Count * 30 + 60; // RowHeight is 30, heights of Combobox ans tb is 60
          if (Height > MaxHeightPopup) {
            Height = MaxHeightPopup;
          }
        }

        // ...then ( if changed to true before) restore their visability...
        if (lcUnhidaliases)
          TreeGrid.Columns[ColAliases].IsHidden = false;
        if (lcUnhidekeys)
          TreeGrid.Columns[ColKeys].IsHidden    = false;
        if (lcUnhidememid)
          TreeGrid.Columns[ColMemId].IsHidden   = false;
      }
      // .. then do the filtering to ensure the frechly selected elements are visible
      DoFilter();
    }

    public void ClearSelection() {
    }

    /// <summary>
    /// Matching is case-insensitive for caption, keys and aliases because both sides are
    /// uppercased. For IDs, the uppercased filter text is searched in the ID as stored. Extra
    /// columns count only while visible. For example, filter text "nor" matches a caption "North"
    /// as "NOR" inside "NORTH". Non-row items are always filtered out.
    /// </summary>
    public bool FilterNodesPredicate(object pmO) {
      if (pmO is ElementTreeGridRow lcT) {
        var lcFilterText  = TbxFilter.Text.ToUpper();
        var   lcVisible  = lcT.DisplayText.ToUpper().Contains(lcFilterText);
        if (lcVisible)
          return true;
        if (rtMemIdsVisible) {
          lcVisible  = lcT.ID.Contains(lcFilterText);
          if (lcVisible)
            return true;
        }
        if (rtKeysVisible) {
          lcVisible  = lcT.Keys.ToUpper().Contains(lcFilterText);
          if (lcVisible)
            return true;
        }

        if (rtAliasesVisible) {
          lcVisible  = lcT.Aliases.ToUpper().Contains(lcFilterText);
          if (lcVisible)
            return true;
        }

      }
      return false;
    }

    /// <summary>
    /// Each call flips a column that is currently visible, so afterwards every extra column is
    /// hidden and its flag is false. The checkboxes themselves are not changed.
    /// </summary>
    public void HideAdditionalCols() {
      if (rtMemIdsVisible)
        TriggerMemIdsColumn();
      if (rtKeysVisible)
        TriggerKeyColumn();
      if (rtAliasesVisible)
        TriggerAliasesColumn();
    }

    /// <summary>
    /// Loads a whole dimension. The key, alias and ID checkboxes are re-enabled first; the key and
    /// alias checkboxes are disabled again if no element supplies keys or captions.
    /// </summary>
    public void Init(StarCube pmStarCube, StarDim pmStarDim, IStarHelper pmStarHelper,
                     StarDims pmStarDims=null) {
      rtStarCube = pmStarCube;
      rtStarHelper = pmStarHelper;

      CheckboxAliases.IsEnabled = true;
      CheckboxKeys.IsEnabled = true;
      CheckboxIds.IsEnabled = true;

      // InitViewsComboBox is async void, so the combobox may be filled only after the metadata
      // calls inside it finish, possibly after this method has returned.
      InitViewsComboBox(pmStarCube, pmStarDim, pmStarDims);

      if (pmStarDim != null) {
        PopulateParentAndChildrenProps(pmStarDim, out var lcAnyKey, out var lcAnyAlias);
        TreeGrid.RepopulateTree();

        if (pmStarDim.Elements == null)
          return;

        // A leading abstract element is not counted. For example, 11 elements whose first is
        // abstract give 10.
        var           lcElements  = pmStarDim.Elements.Count;
        if (pmStarDim.Elements.Count > 0 && pmStarDim.Elements[0].isAbstract)
          lcElements--;
        SetViewNodesInfoText(lcElements);

        // The populate step sets these flags only from elements after index 0, so keys or captions
        // on the first element alone leave the checkboxes disabled.
        if (!lcAnyKey)
          CheckboxKeys.IsEnabled = false;
        if (!lcAnyAlias)
          CheckboxAliases.IsEnabled = false;
      }
    }

    /// <summary>
    /// Loads an explicit element list. There are no views here, so the view combobox and its label
    /// are hidden. The flags set first steer how PopulateParentAndChildrenProps links and
    /// deduplicates rows. The elapsed time is written to the debug log.
    /// </summary>
    public void Init(List<StarElement> pmStarElements, bool ignoreHierachieIn=false, bool ignoreDoubleEntriesIn=false,
                     bool isSubsetIn = false, int aliasOrKeyIn = 0) {
      var zeitStart = DateTime.Now;
      Logger.LogDebug("START ElementTreeControl Init StarElements");
      ignoreHierarchie    = ignoreHierachieIn;
      IsFlatHierarchie    = ignoreHierachieIn;
      ignoreDoubleEntries = ignoreDoubleEntriesIn;
      isSubset            = isSubsetIn;
      if (pmStarElements != null) {
        CmbViews.Visibility      = Visibility.Hidden;
        TbView.Visibility        = Visibility.Hidden;

        // aliasOrKeyIn is passed to each row's constructor and is not interpreted here.
        PopulateParentAndChildrenProps(pmStarElements, out var lcAnyKey, out var lcAnyAlias, aliasOrKeyIn);
        TreeGrid.RepopulateTree();

        var           lcElements  = pmStarElements.Count;
        if (pmStarElements.Count > 0 && pmStarElements[0].isAbstract)
          lcElements--;

        SetViewNodesInfoText(lcElements);

        if (!lcAnyKey)
          CheckboxKeys.IsEnabled = false;
        if (!lcAnyAlias)
          CheckboxAliases.IsEnabled = false;
        TreeGrid.Focus();
      }
      else {
        // With no list, the option controls are disabled and rtStarDimExt and the grid keep
        // whatever they showed before.
        CheckboxKeys.IsEnabled     = false;
        CheckboxAliases.IsEnabled  = false;
        CmbViews.Visibility        = Visibility.Hidden;
        TbView.Visibility          = Visibility.Hidden;
        CheckboxIds.IsEnabled      = false;
      }
      var zeitExtTabelleErzeugt = DateTime.Now - zeitStart;
      Logger.LogDebug("END ElementTreeControl Init StarElements : " + zeitExtTabelleErzeugt.TotalSeconds.ToString("F") +
        " sec");
    }

    /// <summary>
    /// Loads the dimension of a single element. Unlike the other Init overloads, it starts
    /// longestText fresh, so column widths reflect only this dimension.
    /// </summary>
    public void Init(StarCube pmStarCube, StarElement pmStarElement, IStarHelper pmStarHelper,
                     StarDims pmStarDims = null, bool doSelect = false) {
      var zeitStart = DateTime.Now;
      Logger.LogDebug($"START ElementTreeControl Init ({pmStarElement?.Dim})");
      rtStarCube   = pmStarCube;
      rtStarHelper = pmStarHelper;

      this.longestText = new Dictionary<string, string>();
      this.longestText[ColCaption]  = string.Empty;
      this.longestText[ColAliases]  = string.Empty;
      this.longestText[ColKeys]     = string.Empty;
      this.longestText[ColMemId]    = string.Empty;
      InitViewsComboBox(rtStarCube, pmStarElement, pmStarDims);
      if (pmStarElement?.Dim != null) {
        PopulateParentAndChildrenProps(pmStarElement.Dim, out var lcAnyKey, out var lcAnyAlias);
        // The lookup has to follow the populate, because DimElement searches the new rtStarDimExt.
        // The row is only stored here; TreeGridLoaded or UpdateSelection selects it later.
        if (doSelect) {
          rtResolvedStarElement = DimElement(pmStarElement.ID);
        }
        Logger.Log("-> RepopulateTree");
        TreeGrid.RepopulateTree();
        Logger.Log("<- RepopulateTree");

        // Dim.Elements may be null here, in which case the count is 0 and nothing is subtracted.
        var           lcElements  = pmStarElement.Dim.Elements?.Count ?? 0;
        if (lcElements > 0 && pmStarElement.Dim.Elements[0].isAbstract)
          lcElements--;
        SetViewNodesInfoText(lcElements);

        if (!lcAnyKey)
          CheckboxKeys.IsEnabled = false;
        if (!lcAnyAlias)
          CheckboxAliases.IsEnabled = false;
      }
      else {
        // Without a dimension the grid is repopulated from an empty list, so RequestTreeItems
        // returns no roots and the tree shows empty.
        rtStarDimExt = new List<ElementTreeGridRow>();
        TreeGrid.RepopulateTree();
      }
      var zeitExtTabelleErzeugt = DateTime.Now - zeitStart;
      Logger.LogDebug($"END ElementTreeControl Init: {zeitExtTabelleErzeugt.TotalSeconds:F} sec");
    }

    /// <summary>
    /// Applies the widths measured during population. The caption column is capped at 500. Extra
    /// columns are resized only while visible. An empty longest text yields a width of 0.
    /// </summary>
    private void   SetColumnResizingMode() {
      TreeGrid.Columns[0].MaximumWidth =  500;
      TreeGrid.Columns[0].Width =  CalcColumnWidth(null,longestText[ColCaption]);

      if (rtMemIdsVisible) {
        TreeGrid.Columns[ColMemId].Width =  CalcColumnWidth(ColMemId,  longestText[ColMemId]);
      }
      if (rtAliasesVisible) {
        TreeGrid.Columns[ColAliases].Width =  CalcColumnWidth(ColAliases,  longestText[ColAliases]);
      }
      if (rtKeysVisible) {
        TreeGrid.Columns[ColKeys].Width =  CalcColumnWidth(ColKeys,  longestText[ColKeys]);
      }
    }

    /// <summary>
    /// Builds a tree of all cubes of one type, with their dimensions and the leaf attribute
    /// elements below them. Dimensions whose elements are not loaded yet are fetched first.
    /// </summary>
    public async Task InitAttributes(IStarHelper pmStarHelper, EStarCubeType pmStarCubeType) {
      Logger.LogDebug("START InitAttributes");
      rtStarHelper = pmStarHelper;

      CmbViews.Visibility      = Visibility.Hidden;
      TbView.Visibility        = Visibility.Hidden;

      await BuildCubeListFromType(pmStarCubeType);

      PopulateParentAndChildrenProps(rtCubeOrDimObsList, out var lcAnyKey, out var lcAnyAlias);

      TreeGrid.RepopulateTree();

      // The CubeOrDimObsList populate never sets either flag, so both checkboxes always end up
      // disabled on this path.
      if (!lcAnyKey)
        CheckboxKeys.IsEnabled = false;
      if (!lcAnyAlias)
        CheckboxAliases.IsEnabled = false;

      Logger.LogDebug("END InitAttributes");
    }

    /// <summary>
    /// Sets the localized watermark and tooltips. ElementTreeControl_Loaded calls it each time the
    /// control loads.
    /// </summary>
    public void Localize() {
      _dispatcher.Run(() => {
        TbxFilter.Watermark          = "Search".GetLocalized();
        ToolTipService.SetToolTip(CheckboxAliases,  "ShowAliases".GetLocalized());
        ToolTipService.SetToolTip(CheckboxKeys,     "ShowKeys".GetLocalized());
        ToolTipService.SetToolTip(CheckboxIds,      "ShowIds".GetLocalized());
      });

    }

    /// <summary>
    /// Setzt das übergebene Element in der Ansicht des TreeGrids als das selektierte Element.
    /// </summary>
    /// <param name="element">Das anzuzeigende Element.</param>
    public void SetSelectedItem(StarElement element)
    {
      // All nodes are expanded before View.Nodes is searched. Select is then called on the first
      // node whose row ID equals element.ID. If none matches, the selection stays cleared.
      TreeGrid.SelectedItems.Clear();
      TreeGrid.ExpandAllNodes();
      foreach(var node in TreeGrid.View.Nodes)
        if(((ElementTreeGridRow)node.Item).ID == element.ID)
        {
          this.Select((ElementTreeGridRow)node.Item);
          break;
        }
    }

    /// <summary>
    /// For one cube entry, creates a row per child dimension with Lvl 1 and an empty ID, and then
    /// adds that dimension's attribute elements at a level offset of 2.
    /// </summary>
    private void AddAttributeDims(CubeOrDimObsList pmCubeAttributeList, int pmCube,
                                  ElementTreeGridRow pmParent) {
      for (int j = 0; j < pmCubeAttributeList[pmCube].Children.Count; j++) {
        var dimName     = pmCubeAttributeList[pmCube].Children[j].Caption;
        var dim         = new StarElement {
           Caption = dimName,
           Lvl     = 1,
           ID      = ""
        };
        var dimElement  = new ElementTreeGridRow(dim, 0) {Children = new List<ElementTreeGridRow>()};
        var dimRow      = dimElement;

        AddStarElement(dimRow);

        // After the previous dimension's attributes, pmParent points at the last attribute row
        // added. Climbing until a row with Lvl below 1 is reached puts each dimension row back
        // under the cube row.
        while (pmParent != null && dimRow.Lvl <= pmParent.Lvl) {
          pmParent = pmParent.Parent;
        }

        pmParent?.Children.Add(dimRow);
        dimRow.Parent = pmParent;
        pmParent      = dimRow;

        AddAttributeElements(pmCubeAttributeList[pmCube].Children[j].Children, pmParent, 2);
      }
    }

    /// <summary>
    /// Only leaf elements, those without Children, become rows. An element with children adds no
    /// row of its own; its children are processed with the same parent and offset. pmParent is a
    /// local copy, so parent moves made inside a recursive call do not carry back to this loop.
    /// </summary>
    private void AddAttributeElements(List<CubeOrDimOrElement> pmElements, ElementTreeGridRow pmParent,
                                      short pmLevelOffset) {
      for (int k = 0; k < pmElements.Count; k++) {
        var  attElement   = (StarElement)pmElements[k].CubeOrDimTag;

        if (attElement.Children == null || attElement.Children.Count == 0) {
          // The offset is added to a copy of the stored element, so the cached element keeps its
          // Lvl and adding it again does not shift it further.
          attElement           = attElement.Clone();
          // For example, an element stored with Lvl 1 becomes Lvl 3 with an offset of 2. That is
          // deeper than the dimension rows at Lvl 1, so the parent walk below attaches it under
          // its dimension row.
          attElement.Lvl      += pmLevelOffset;
          var  atrElementGrid  = new ElementTreeGridRow(attElement, 0) {Children = new List<ElementTreeGridRow>()};
          AddStarElement(atrElementGrid);

          while (pmParent != null && atrElementGrid.Lvl <= pmParent.Lvl) {
            pmParent = pmParent.Parent;
          }

          pmParent?.Children.Add(atrElementGrid);
          atrElementGrid.Parent = pmParent;
          pmParent              = atrElementGrid;
        }
        else {
          AddAttributeElements(pmElements[k].Children, pmParent, pmLevelOffset);
        }
      }
    }

    /// <summary>
    /// Keeps the cubes of the requested type and collects their dimensions whose Elements is still
    /// null. These are loaded through GetAllElementsAllDims before FillItemSource wraps the cubes
    /// for population.
    /// </summary>
    private async Task BuildCubeListFromType(EStarCubeType pmStarCubeType) {
      rtAllCubes = rtStarHelper.AllStarCubes;
      var lcStarCubes = new StarCubes();
      foreach (var lcIStarCube in rtAllCubes) {
        if (lcIStarCube.Type == pmStarCubeType) {
          lcStarCubes.Add(lcIStarCube);
        }
      }

      // Dimension zusammenstellen, deren Elemente geholt werden müssen
      StarDims lcGetElementsDims = new StarDims();
      foreach (StarCube lcIStarCube in lcStarCubes) {
        foreach (StarDim lcIStarDim in lcIStarCube.Dims) {
          if (lcIStarDim.Elements == null) {
            lcGetElementsDims.Add(lcIStarDim);
          }
        }
      }

      if (lcGetElementsDims.Count > 0) {
        await GetAllElementsAllDims(lcGetElementsDims);
      }

      FillItemSource(pmStarCubeType);
    }

    /// <summary>
    /// Both the checked and the unchecked handler simply flip the column. The column state
    /// therefore follows the rt*Visible flag rather than IsChecked; HideAdditionalCols flips the
    /// same flags without changing the checkboxes.
    /// </summary>
    private void CheckboxAliases_OnChecked(object sender, RoutedEventArgs e) {
      TriggerAliasesColumn();
    }

    private void CheckboxAliases_OnUnchecked(object sender, RoutedEventArgs e) {
      TriggerAliasesColumn();
    }

    private void CheckboxIds_OnChecked(object sender, RoutedEventArgs e) {
      TriggerMemIdsColumn();
    }

    private void CheckboxIds_OnUnchecked(object sender, RoutedEventArgs e) {
      TriggerMemIdsColumn();
    }

    private void CheckboxKeys_OnChecked(object sender, RoutedEventArgs e) {
      TriggerKeyColumn();
    }

    private void CheckboxKeys_OnUnchecked(object sender, RoutedEventArgs e) {
      TriggerKeyColumn() ;
    }

    private void CheckboxSyncDim_OnChecked(object sender, RoutedEventArgs e) {
    }

    private void CheckboxSyncDim_OnUnchecked(object sender, RoutedEventArgs e) {
    }

    /// <summary>
    /// The items are the caption strings from rtViews.Keys, so ToString yields the view caption.
    /// Events with no item or several added items are ignored.
    /// </summary>
    private async void CmbViewsSelectionChanged(object pmSender, SelectionChangedEventArgs pmE) {
      if (pmE.AddedItems.Count == 1) {
        // Identify the selected viewname
        var lcViewName  = pmE.AddedItems[0].ToString();

        await ChangeView(lcViewName);
      }
    }

    /// <summary>
    /// Linear search of the flat row list by ID. It returns the first match, or null if no row has
    /// that ID.
    /// </summary>
    private ElementTreeGridRow DimElement(string pmId) {
      foreach (ElementTreeGridRow lcStarEl in rtStarDimExt) {
        if (lcStarEl.ID.Equals(pmId)) {
          return lcStarEl;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the position in the flat row list, which follows input order rather than visible
    /// tree order, or -1 when no row has that ID.
    /// </summary>
    public int IndexOf(string pmId) {
      for (int lcI = 0; lcI < rtStarDimExt.Count; lcI++) {
        if (rtStarDimExt[lcI].ID.Equals(pmId)) {
          return lcI;
        }
      }
      return -1;
    }

    /// <summary>
    /// A non-empty filter box installs FilterNodesPredicate, and an empty one removes the filter.
    /// After the refresh every node is expanded so that matches inside collapsed branches become
    /// visible. Focus then returns to the filter box so typing can continue.
    /// </summary>
    private void DoFilter() {
      ShowBusy(true);

      lock (rtLockFiltering) {
        if (TreeGrid.View!= null) {
          if (!string.IsNullOrEmpty(TbxFilter.Text))
            TreeGrid.View.Filter = FilterNodesPredicate;
          else
            TreeGrid.View.Filter = null;

          TreeGrid.View.RefreshFilter();
        }
        TreeGrid.ExpandAllNodes();
        TbxFilter.Focus();
        ShowBusy(false);
      }
    }

    /// <summary>
    /// Mouse.OverrideCursor changes the cursor for the whole application, not just this control,
    /// until it is reset to null.
    /// </summary>
    private void ShowBusy(bool isBusyIn) {
      if (isBusyIn) {
        Mouse.OverrideCursor  = Cursors.Wait;
        this.Cursor           = Cursors.Wait;
        this.ForceCursor      = true;
      }
      else {
        Mouse.OverrideCursor  = null;
        this.Cursor           = null;
        this.ForceCursor      = true;
      }
    }

    /// <summary>
    /// Calls Localize, then scrolls a visible grid back to the top-left and focuses it. Any
    /// exception from the scroll bars is swallowed so that loading continues.
    /// </summary>
    private void ElementTreeControl_Loaded(object sender, RoutedEventArgs e) {
      this.Localize();
      try {
        if (TreeGrid.IsVisible) {
          if (TreeGrid.AutoScroller.HScrollBar != null)
            TreeGrid.AutoScroller.HScrollBar.Value = 0;
          if (TreeGrid.AutoScroller.VScrollBar != null)
            TreeGrid.AutoScroller.VScrollBar.Value = 0;
          TreeGrid.Focus();
        }
      }
      catch {
      }
    }

    /// <summary>
    /// Measures the text in the grid's font with pixelsPerDip 1, truncates the width to an integer
    /// and adds 20. For example, a measured width of 123.7 gives 143. Empty or null text gives 0.
    /// colIdIn does not affect the result.
    /// </summary>
    private double CalcColumnWidth(string  colIdIn, string textIn) {
      if (!string.IsNullOrEmpty(textIn)) {
        var lcTypeface  = new Typeface(TreeGrid.FontFamily, TreeGrid.FontStyle, TreeGrid.FontWeight, TreeGrid.FontStretch);
        var lcS   = new FormattedText(textIn, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, lcTypeface, TreeGrid.FontSize, Brushes.Black, new NumberSubstitution(), 1);
        var lcBr  = (int)(lcS).Width + 20;
        return lcBr;
      }
      return 0;
    }

    /// <summary>
    /// Depth-first search: each child is tested, and if it does not match, its subtree is searched
    /// before its next sibling. The first descendant of the requested type is returned, or null if
    /// there is none.
    /// </summary>
    private childItem FindVisualChild<childItem>(DependencyObject obj)
                                                    where childItem: DependencyObject
    {
      for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++) {
        DependencyObject child = VisualTreeHelper.GetChild(obj, i);
        if (child != null && child is childItem) {
          return (childItem)child;
        }
        else {
          var childOfChild = FindVisualChild<childItem>(child);
          if (childOfChild != null)
            return childOfChild;
        }
      }
      return null;
    }

    /// <summary>
    /// Up and Down only mark the key and return, so the grid moves the selection itself but no
    /// SelectionChanged is raised. Right and Left expand or collapse the selected row when it has
    /// children, marking the key handled so the grid does not act on it as well. Escape closes the
    /// popup when the control's direct parent is a Popup.
    /// </summary>
    private void ElementTreeControl_PreviewKeyDown(object sender, KeyEventArgs e) {
      isKeyUpDown = false;
      if (e.Key == Key.Down){
        this.isKeyUpDown  = true;
        return;
      }
      if (e.Key == Key.Up) {
        this.isKeyUpDown = true;
        return;
      }
      if (e.Key == Key.Right) {
        if (TreeGrid.SelectedItem is ElementTreeGridRow starElementExt && starElementExt.Children?.Count > 0) {
          int lcRecord  = TreeGridIndexResolver.ResolveToRowIndex(TreeGrid, starElementExt);
          var lcNode    = TreeGridIndexResolver.GetNodeAtRowIndex(TreeGrid, lcRecord);

          if (lcNode != null && !lcNode.IsExpanded) {
            e.Handled = true;
            TreeGrid.ExpandNode(lcNode);
          }
        }

      }
      else if (e.Key == Key.Left) {
        if (TreeGrid.SelectedItem is ElementTreeGridRow starElementExt  && starElementExt.Children?.Count > 0) {
          var lcRecord  = TreeGridIndexResolver.ResolveToRowIndex(TreeGrid, starElementExt);
          var lcNode    = TreeGridIndexResolver.GetNodeAtRowIndex(TreeGrid, lcRecord);
          if ((lcNode != null) && lcNode.IsExpanded) {
            e.Handled = true;
            TreeGrid.CollapseNode(lcNode);
          }
        }
      }
      else if (e.Key == Key.Enter) {
        if (TreeGrid.SelectedItem is ElementTreeGridRow lcStarElementExt) {
          e.Handled = true;
          // Clearing the selection produces a grid selection change with no added item, which
          // TreeGridSelectionChanged ignores. Select then sets the row while rtInitializing is
          // true, so SelectionChanged is raised exactly once, here, with the row itself as the
          // added item.
          TreeGrid.SelectedItem = null;

          Select(lcStarElementExt);
          SelectionChanged?.Invoke(this, new SelectedElementTreeRowChangedEventArgs(new List<object>(), new List<object>() { lcStarElementExt }));
        }
      }
      else if (e.Key == Key.Escape) {
        if (this.Parent is Popup popup) {
          e.Handled = true;
          popup.IsOpen = false;
        }
      }
    }

    /// <summary>
    /// Wraps every cube of the requested type in a CubeOrDimOrElement. It rescans rtAllCubes
    /// instead of reusing the list filtered in BuildCubeListFromType.
    /// </summary>
    private void FillItemSource(EStarCubeType pmStarCubeType) {
      rtCubeOrDimObsList = new CubeOrDimObsList();

      foreach (StarCube lcStarCube in rtAllCubes) {
        if (lcStarCube.Type == pmStarCubeType) {
          var lcCube = new CubeOrDimOrElement(lcStarCube);
          rtCubeOrDimObsList.Add(lcCube);
        }
      }
    }

    /// <summary>
    /// Loads dimensions one after another, awaiting each call. The fetched Elements are copied onto
    /// the original StarDim objects, so the cubes that hold those dimensions see the loaded
    /// elements.
    /// </summary>
    private async Task GetAllElementsAllDims(StarDims pmDimsIn) {
      if ((pmDimsIn != null) && (pmDimsIn.Count > 0)) {
        foreach (StarDim lcIStarDim in pmDimsIn) {
          StarDim lcIStarDimPr  = await rtStarHelper.AssureMetaData(lcIStarDim);
          lcIStarDim.Elements   = lcIStarDimPr.Elements;
        }
      }
    }

    /// <summary>
    /// A null parent, including a parent item that is not an ElementTreeGridRow, yields a new empty
    /// list. Otherwise the row's own Children list is returned, and that list is null for rows
    /// built without one while ignoreHierarchie was set.
    /// </summary>
    private List<ElementTreeGridRow> GetChildren(ElementTreeGridRow pmStarElement) {
      if (pmStarElement != null) {
        return pmStarElement.Children;
      }
      return new List<ElementTreeGridRow>();
    }

    /// <summary>
    /// Rows are first filtered by the designer permission check unless IsRuntimeMode is set or no
    /// helper is present. A row then counts as a root if its Lvl equals rtTopElementsLevel, if it
    /// has no parent, or if the hierarchy is flat. For example, list rows at levels 2, 3, 3, 2 give
    /// rtTopElementsLevel 2, so the first and last rows are roots.
    /// </summary>
    private List<ElementTreeGridRow> GetTopLevelElements() {
      var lcRetVal = new List<ElementTreeGridRow>();
      if (rtStarDimExt != null) {
        foreach (var lcIStarElement in rtStarDimExt) {
          if (IsRuntimeMode || rtStarHelper == null || AdHocDesignerUtils.IsAllowed(rtStarHelper.StarGenSettings, lcIStarElement.StarElement.Dim, lcIStarElement.StarElement))
            if (lcIStarElement.Lvl == rtTopElementsLevel || lcIStarElement.Parent == null || IsFlatHierarchie) {
              lcRetVal.Add(lcIStarElement);
            }
        }
      }
      return lcRetVal;
    }

    /// <summary>
    /// Takes the dimension from the element, or null when there is no element, in which case the
    /// combobox is left unchanged.
    /// </summary>
    private void InitViewsComboBox(StarCube pmStarCube, StarElement pmStarElement,
                                   StarDims pmStarDimsIn) {
      StarDim lcDim = null;
      if (pmStarElement != null) {
        lcDim = pmStarElement.Dim;
      }
      InitViewsComboBox(pmStarCube, lcDim, pmStarDimsIn);
    }

    /// <summary>
    /// async void: the metadata calls inside it complete after the caller has continued. A single
    /// allowed view hides the combobox. Several views rebuild rtViews from those whose dimension
    /// has elements. A null dimension leaves the combobox as it was.
    /// </summary>
    private async void InitViewsComboBox(StarCube pmStarCube, StarDim pmStarDim,
                                         StarDims pmStarDimsIn) {
      if (pmStarDim != null) {
        if (pmStarCube != null || pmStarDimsIn != null) {
          List<StarView> lcResolStarViews  = (pmStarCube != null) ? pmStarCube.CubeSpecificAllowedViews(pmStarDim) : pmStarDimsIn.DimViews();
          if (lcResolStarViews.Count == 1) {
            CmbViews.Visibility  = Visibility.Hidden;
            TbView.Visibility    = Visibility.Hidden;
          }
          else {
            // Detached while ItemsSource and SelectedIndex are set, so that filling the combobox
            // does not trigger ChangeView, which would call Init and rebuild it again.
            CmbViews.SelectionChanged -= CmbViewsSelectionChanged;
            int lcIndex               = -1;
            rtViews                   = new Dictionary<string, StarView>();
            for (int lcI = 0; lcI < lcResolStarViews.Count; lcI++) {
              var lcAllowedView  = lcResolStarViews[lcI];
              var lcDim = await rtStarHelper.AssureMetaData(lcAllowedView.FatherDimId.MasterId, lcAllowedView.ViewId,
                lcAllowedView.FatherDimId.DatabaseId);
              if (lcDim?.Elements != null) {
                if (lcDim.Elements.Count > 0) {
                  if (!rtViews.ContainsKey(lcAllowedView.Caption)) {
                    rtViews.Add(lcAllowedView.Caption,  lcAllowedView);
                  }

                  if (lcAllowedView.ViewId.Equals(pmStarDim.DimId.ViewId)) {
                    lcIndex = lcI;
                  }
                }
              }
            }
            CmbViews.ItemsSource  = rtViews.Keys;
            if (lcIndex > -1) {
              CmbViews.SelectedIndex = lcIndex;
            }
            // Removing before adding keeps exactly one subscription, however often the combobox is
            // rebuilt.
            CmbViews.SelectionChanged -= CmbViewsSelectionChanged;
            CmbViews.SelectionChanged += CmbViewsSelectionChanged;
            CmbViews.Visibility       = Visibility.Visible;
            TbView.Visibility         = Visibility.Visible;
          }
        }
        else {
          CmbViews.Visibility  = Visibility.Hidden;
          TbView.Visibility    = Visibility.Hidden;
        }
      }
    }

    /// <summary>
    /// Builds rows from the dimension's elements. The first element is used as given, while later
    /// ones pass through LanguageHelper.GetElementCaptions. Without ignoreHierarchie, each row is
    /// linked to the nearest preceding row with a smaller Lvl. For example, with A at Lvl 0, B and
    /// C at Lvl 1 and D at Lvl 0, B and C become children of A and D gets no parent.
    /// </summary>
    private void PopulateParentAndChildrenProps(StarDim pmStarDim, out bool pmAnyKey, out bool pmAnyAlias) {
      pmAnyKey    = false;
      pmAnyAlias  = false;
      rtStarDimExt      = new List<ElementTreeGridRow>();
      IsFlatHierarchie  = true;
      if (pmStarDim != null  && pmStarDim.Elements is { Count: > 0 }){
        var  lcTemp  = new ElementTreeGridRow(pmStarDim.Elements[0], 0) {Children = new List<ElementTreeGridRow>()};
        if (!ignoreHierarchie) {
          lcTemp.Children = new List<ElementTreeGridRow>();
        }
        AddStarElement(lcTemp);
        for (int lcI = 1; lcI < pmStarDim.Elements.Count; lcI++) {
          if (pmStarDim.Elements[lcI].Keys != null) {
            pmAnyKey  = true;
          }
          if (pmStarDim.Elements[lcI].Captions != null) {
            pmAnyAlias = true;
          }
          var  lcStarElement  = LanguageHelper.GetElementCaptions(pmStarDim.Elements[lcI]);
          var  addElement     = new ElementTreeGridRow(lcStarElement, 0);
          if (!ignoreHierarchie) {
            addElement.Children = new List<ElementTreeGridRow>();
          }
          AddStarElement(addElement);

          // lcTemp starts at the previous row and climbs while the new row is not deeper than it.
          // The row is added to the found parent's Children only if that element reports NrChilds
          // > 0, but Parent is set either way.
          if (!ignoreHierarchie) {
            while (lcTemp != null && addElement.Lvl <= lcTemp.Lvl) {
              lcTemp = lcTemp.Parent;
            }
            if (lcTemp != null && lcTemp.StarElement.NrChilds > 0) {
              lcTemp.Children ??= new List<ElementTreeGridRow>();
              lcTemp.Children.Add(addElement);
              IsFlatHierarchie = false;
            }
            addElement.Parent = lcTemp;
            lcTemp            = addElement;
          }
        }
      }
      // Widths are applied only after every row has passed through AddStarElement, so they reflect
      // the longest text of the complete list.
      this.SetColumnResizingMode();
    }

    /// <summary>
    /// Same linking as the StarDim overload. In addition it tracks the smallest Lvl as the root
    /// level, passes aliasOrKeyIn to each row, and can drop repeated IDs. For example, with
    /// ignoreHierarchie and ignoreDoubleEntries set, IDs a, b, b, c yield rows a, b, c.
    /// </summary>
    private void PopulateParentAndChildrenProps(List<StarElement> pmStarElements, out bool pmAnyKey, out bool pmAnyAlias, int aliasOrKeyIn) {
      rtTopElementsLevel = int.MaxValue;
      pmAnyKey           = false;
      pmAnyAlias        = false;
      rtStarDimExt      = new List<ElementTreeGridRow>();
      IsFlatHierarchie  = true;
      HashSet<string> lcHashSet = null;
      if (!isSubset && ignoreHierarchie && ignoreDoubleEntries)
        lcHashSet = new HashSet<string>();
      if (pmStarElements.Count > 0){
        ElementTreeGridRow lcTemp = new ElementTreeGridRow(pmStarElements[0], aliasOrKeyIn) ;
        if (!ignoreHierarchie) {
          lcTemp.Children = new List<ElementTreeGridRow>();
        }
        rtTopElementsLevel = Math.Min(rtTopElementsLevel, lcTemp.Lvl);
        AddStarElement(lcTemp);
        for (int lcI = 1; lcI < pmStarElements.Count; lcI++) {
          if (pmStarElements[lcI].Keys != null) {
            pmAnyKey  = true;
          }
          if (pmStarElements[lcI].Captions != null) {
            pmAnyAlias = true;
          }
          var  lcStarElement  = new ElementTreeGridRow(pmStarElements[lcI], aliasOrKeyIn);
          if (!ignoreHierarchie) {
            lcStarElement.Children = new List<ElementTreeGridRow>();
          }
          rtTopElementsLevel = Math.Min(rtTopElementsLevel, lcStarElement.Lvl);
          if (lcHashSet == null || !lcHashSet.Contains(lcStarElement.ID)) {
            lcHashSet?.Add(lcStarElement.ID);
            AddStarElement(lcStarElement);
          }

          // Duplicate skipping is possible only when ignoreHierarchie is true, so rows left out
          // above never reach this linking block.
          if (!ignoreHierarchie) {
            while (lcTemp != null && lcStarElement.Lvl <= lcTemp.Lvl) {
              lcTemp = lcTemp.Parent;
            }
            if (lcTemp != null && lcTemp.StarElement.NrChilds > 0) {
              lcTemp.Children ??= new List<ElementTreeGridRow>();
              lcTemp.Children.Add(lcStarElement);
              IsFlatHierarchie = false;
            }
            lcStarElement.Parent = lcTemp;
            lcTemp                = lcStarElement;
          }
        }
      }
      this.SetColumnResizingMode();
    }

    /// <summary>
    /// Flattens a subtree onto starelement. Each descendant is appended to ChildChilds in pre-order
    /// and counted in NrChildChilds. For example, children X, which has child Y, and Z add X, Y and
    /// Z and raise the count by 3.
    /// </summary>
    private void AddChildChilds(StarElement starelement, List<StarElement> children) {
      foreach (StarElement child in children) {
        starelement.NrChildChilds ++;
        starelement.ChildChilds.Add(child);
        if (child.Children != null && child.Children.Count > 0)
          AddChildChilds(starelement, child.Children);
      }
    }

    /// <summary>
    /// Recursively builds Children with cloned elements and returns zaehlerIn plus the number of
    /// descendants added. For example, an element with two children, one of which has a child,
    /// returns zaehlerIn + 3. Children and ChildChilds are created only when still null and at
    /// least one child exists.
    /// </summary>
    private int AddAllChildren(List<StarElement> pmStarElements, StarElement iStarElement, int zaehlerIn) {
      int lcRetVal = zaehlerIn;
      if (iStarElement.NrChilds > 0) {
        List<StarElement> lcChildren = Children(pmStarElements, iStarElement);
        IsFlatHierarchie             = false;
        if (lcChildren.Count > 0 && iStarElement.Children == null) {
          iStarElement.Children              = new List<StarElement>();
          iStarElement.ChildChilds           = new List<StarElement>();
        }
        foreach (StarElement lcChild in lcChildren) {
          lcRetVal++;
          // eine Kopie:
          StarElement lcChildcopy            = lcChild.Clone();
          iStarElement.Children.Add(lcChildcopy);
          lcRetVal = AddAllChildren(pmStarElements, lcChildcopy, lcRetVal);
        }
      }
      return lcRetVal;
    }

    /// <summary>
    /// Walks forward from the element through DimSuccessor while successors are deeper, and
    /// collects those exactly one level deeper. For example, in A0, B1, C2, D1, E0 the children of
    /// A are B and D; the walk stops at E. It returns null rather than an empty list when NrChilds
    /// is 0.
    /// </summary>
    public List<StarElement> Children(List<StarElement> pmStarElements, StarElement element) {
      List<StarElement> lcRetVal = new List<StarElement>();
      if (element.NrChilds == 0) {
        return null;
      }
      else {
        int lcCount                = 0;
        StarElement lcStarSuccessor  = DimSuccessor(pmStarElements, element);
        do {
          if (lcStarSuccessor != null && lcStarSuccessor.Lvl > element.Lvl) {
            if (lcStarSuccessor.Lvl == element.Lvl + 1) {
              lcRetVal.Add(lcStarSuccessor);
            }
            lcStarSuccessor = DimSuccessor(pmStarElements, lcStarSuccessor);
          }
          else {
            lcStarSuccessor = null;
          }
          lcCount ++;
        } while (lcStarSuccessor != null);
      }
      return lcRetVal;
    }

    /// <summary>
    /// Relies on ElementTempIndex being the element's position in pmStarElements. It returns the
    /// next list entry, or null for the last element.
    /// </summary>
    public StarElement DimSuccessor(List<StarElement> pmStarElements, StarElement element) {
      int lcIndex  = element.ElementTempIndex;
      if (lcIndex >= pmStarElements.Count - 1)
        return null;
      return pmStarElements[lcIndex + 1];
    }

    /// <summary>
    /// Each cube entry becomes a root row carrying the cube's caption and cube ID, followed by its
    /// dimension and attribute rows from AddAttributeDims. Cube rows get no parent, so
    /// GetTopLevelElements treats them as roots.
    /// </summary>
    private void PopulateParentAndChildrenProps(CubeOrDimObsList pmCubeAttributeList,
                                                out bool pmAnyKey, out bool pmAnyAlias) {
      pmAnyKey    = false;
      pmAnyAlias  = false;
      rtStarDimExt      = new List<ElementTreeGridRow>();

      if (pmCubeAttributeList.Count > 0) {
        ElementTreeGridRow lcParent;

        for (int lcCube = 0; lcCube < pmCubeAttributeList.Count; lcCube++) {
          var  lcStarElement  = new StarElement {Caption = pmCubeAttributeList[lcCube].Caption,
                                                       ID = ((StarCube)pmCubeAttributeList[lcCube].CubeOrDimTag)
                                                           .CubeId.ID
                                                };

          if (lcCube == 0) {
            lcParent = new ElementTreeGridRow(lcStarElement, 0) {Children = new List<ElementTreeGridRow>()};
            AddStarElement(lcParent);
            AddAttributeDims(pmCubeAttributeList, lcCube, lcParent);
          }
          else {
            var grid = new ElementTreeGridRow(lcStarElement, 0) {Children = new List<ElementTreeGridRow>()};
            AddStarElement(grid);
            AddAttributeDims(pmCubeAttributeList, lcCube, grid);
          }
        }
      }
      this.SetColumnResizingMode();
    }

    /// <summary>
    /// Syncfusion calls this with a null ParentItem for the root level and with a row when that row
    /// is expanded. Both branches read the rows built by the last populate.
    /// </summary>
    private void RequestTreeItems(object pmSender, TreeGridRequestTreeItemsEventArgs pmArgs) {
      if ((pmArgs).ParentItem == null) {
        pmArgs.ChildItems = GetTopLevelElements();
      }
      else {
        pmArgs.ChildItems = GetChildren(pmArgs.ParentItem as ElementTreeGridRow);
      }
    }

    /// <summary>
    /// rtInitializing makes TreeGridSelectionChanged ignore this programmatic selection, and the
    /// finally block resets it even when selecting or scrolling throws. The row and the row below
    /// it are scrolled into view, but only once the grid is loaded and visible.
    /// </summary>
    private void Select(ElementTreeGridRow pmStarElement) {
      if (pmStarElement != null) {
        rtInitializing = true;

        try {
          // Vor dem Selektieren müssen die Parent-Knoten explizit expanded werden, da ein selektiertes Element
          // im SfTreeGridControl sonst nicht sichtbar gemacht wird!
          ExpandAllParentNodes(pmStarElement);
          TreeGrid.SelectedItem = pmStarElement;

          int lcRowIndex = TreeGridIndexResolver.ResolveToRowIndex(TreeGrid, TreeGrid.SelectedItem);
          int lcColumnIndex = TreeGridIndexResolver.ResolveToStartColumnIndex(TreeGrid);
          if (TreeGrid.IsLoaded && TreeGrid.IsVisible) {
            TreeGrid.ScrollInView(new RowColumnIndex(lcRowIndex, lcColumnIndex));
            TreeGrid.ScrollInView(new RowColumnIndex(lcRowIndex + 1, lcColumnIndex));
          }
        }
        catch (Exception lcE) {
          Logger.Log(lcE);
        }
        finally {
          rtInitializing = false;
        }
      }

    }

    /// <summary>
    /// Only stores the row found by ID; a null element keeps the previous one. TreeGridLoaded or
    /// UpdateSelection applies it.
    /// </summary>
    public void SetSelectedStarElement(StarElement pmStarElement) {
      if (pmStarElement != null)
        rtResolvedStarElement = DimElement(pmStarElement.ID);
    }

    /// <summary>
    /// Collects every ancestor, nearest first, whatever its expanded state. The expand step then
    /// reverses the list so expansion runs from the root downward.
    /// </summary>
    public void ExpandAllParentNodes(ElementTreeGridRow tgrIn) {
      if (tgrIn != null) {
        var parentsToExpand = new List<ElementTreeGridRow>();
        CollectAllCollapsedParentNodes(tgrIn, parentsToExpand);
        if (parentsToExpand.Count > 0)
          ExpandAllCollapsedParentNodes(tgrIn, parentsToExpand);
      }
    }

    /// <summary>
    /// Only stores the level. It takes effect on the next ExpandLevelNodes call, such as the one
    /// made in TreeGridLoaded.
    /// </summary>
    public void SetExpandLevel(int pmExpandLevel) {
      this.rtExpandLevel = pmExpandLevel;
    }

    /// <summary>
    /// For example, level 3 calls ExpandAllNodes(2), while levels 1 and 0 both call
    /// ExpandAllNodes(0). Nothing happens while the grid is not visible. rtInitializing keeps the
    /// resulting grid events from raising SelectionChanged.
    /// </summary>
    public void ExpandLevelNodes() {
      this.rtInitializing = true;
      try {
        if (TreeGrid.IsVisible) {
          if (this.rtExpandLevel >= 0) {
            if (this.rtExpandLevel == 0) {
              TreeGrid.ExpandAllNodes(0);
            }
            else {
              TreeGrid.ExpandAllNodes(this.rtExpandLevel - 1);
            }
          }
          else {
            TreeGrid.CollapseAllNodes();
          }
        }
      }
      catch (Exception lcE) {
        Logger.Log(lcE);
      }
      finally {
        this.rtInitializing = false;
      }
    }

    private void CollectAllCollapsedParentNodes(ElementTreeGridRow tgrIn, List<ElementTreeGridRow> parentsToExpandIn) {
      if (tgrIn is { Parent: not null }) {
        parentsToExpandIn.Add(tgrIn.Parent);
        CollectAllCollapsedParentNodes(tgrIn.Parent, parentsToExpandIn);
      }
    }

    private void ExpandAllCollapsedParentNodes(ElementTreeGridRow tgrIn,
                                               List<ElementTreeGridRow> parentsToExpandIn) {
      // Reverses the caller's list in place so the root comes first. Expanding top-down means that
      // each ancestor is expanded after the one above it. Ancestors that resolve to a negative row
      // index are skipped.
      parentsToExpandIn.Reverse();
      if (!TreeGrid.IsVisible) {
        return;
      }
      foreach (var parent in parentsToExpandIn) {
        if (tgrIn != null) {
          int index = TreeGridIndexResolver.ResolveToRowIndex(TreeGrid, parent);
          if (index >= 0)
            TreeGrid.ExpandNode(index);
        }
      }
    }

    /// <summary>
    /// Re-applies the row stored by Init with doSelect or by SetSelectedStarElement, for example
    /// once the grid has become visible.
    /// </summary>
    public void UpdateSelection() {
      if (rtResolvedStarElement != null) {
        Select(rtResolvedStarElement);
      }
    }

    private void SetViewNodesInfoText(int lcElements) {
    }

    /// <summary>
    /// Only the first click after construction expands all nodes, because rtExpanded is never
    /// reset.
    /// </summary>
    private void TbxFilter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
      if (!rtExpanded) {
        rtExpanded = true;
        TreeGrid.ExpandAllNodes();
        TbxFilter.Focus();
      }
    }

    private void TreeGridLoaded(object pmSender, RoutedEventArgs pmE) {
      if (rtStarDimExt == null) {
        CheckboxKeys.IsEnabled      = false; // wegen frühzeitigem Check in TreeGridLoaded
        CheckboxAliases.IsEnabled   = false;
        CmbViews.Visibility         = Visibility.Hidden;
        TbView.Visibility           = Visibility.Hidden;
        CheckboxIds.IsEnabled       = false;
      }
      // The level expansion runs before the stored selection, and Select then opens any ancestors
      // that the expand level left collapsed.
      ExpandLevelNodes();
      if (rtResolvedStarElement != null) {
        Select(rtResolvedStarElement);
      }
      // Attached only after the initial selection. Removing before adding avoids a double
      // subscription when Loaded fires again.
      TreeGrid.SelectionChanged -= TreeGridSelectionChanged;
      TreeGrid.SelectionChanged += TreeGridSelectionChanged;
    }

    /// <summary>
    /// Each event is raised only when it has subscribers and the tapped record is a row, and the
    /// StarElement event additionally needs a non-null StarElement. A single double tap can raise
    /// both.
    /// </summary>
    private void TreeGridOnCellDoubleTapped(object sender, TreeGridCellDoubleTappedEventArgs e) {
      if (this.OnSelectedElementDoubleClicked != null) {
        var selectedStarElement = (e.Record as ElementTreeGridRow)?.StarElement;
        if (selectedStarElement != null) {
          OnSelectedElementDoubleClicked?.Invoke(this, new SelectedStarElementDoubleClickedEventArgs(selectedStarElement));
        }
      }
      if (this.OnSelectedElementRowDoubleClicked != null) {
        var selectedStarElementRow = e.Record as ElementTreeGridRow;
        if (selectedStarElementRow != null) {
          OnSelectedElementRowDoubleClicked?.Invoke(this, new SelectedElementTreeRowDoubleClickedEventArgs(selectedStarElementRow));
        }
      }
    }

    private void TreeGridOnMouseDoubleClick(object pmSender, MouseButtonEventArgs pmE) {
    }

    /// <summary>
    /// Raises SelectionChanged only for a single added row that differs in row index from the
    /// removed one, outside programmatic selection, and not after an Up or Down key. For example,
    /// clicking row 5 while row 3 is selected raises it, while a change that keeps row index 5 does
    /// not. The grid's TreeGridRowInfo items are passed on as they are.
    /// </summary>
    private void TreeGridSelectionChanged(object pmSender, GridSelectionChangedEventArgs pmE) {
      if (!rtInitializing) {
        if (pmE.AddedItems.Count == 1) {
          if (pmE.RemovedItems.Count == 0  || ((TreeGridRowInfo)pmE.AddedItems[0]).RowIndex != ((TreeGridRowInfo)pmE.RemovedItems[0]).RowIndex) {
            if (!this.isKeyUpDown) {
              SelectionChanged?.Invoke(this, new SelectedElementTreeRowChangedEventArgs(pmE.RemovedItems, pmE.AddedItems));
            }
            this.isKeyUpDown = false;
          }
        }
      }
    }

    /// <summary>
    /// Flips the column and its flag together. Showing sets the header row height to 30 and hiding
    /// sets it to 0, whatever the state of the other extra columns. Column width is not
    /// recalculated here.
    /// </summary>
    private void TriggerAliasesColumn() {
      if (!rtAliasesVisible) {
        TreeGrid.Columns[ColAliases].IsHidden  = false;
        TreeGrid.HeaderRowHeight             = 30;
        rtAliasesVisible                       = true;
      }
      else {
        TreeGrid.Columns[ColAliases].IsHidden  = true;
        TreeGrid.HeaderRowHeight             = 0;
        rtAliasesVisible                       = false;
      }
    }

    private void TriggerKeyColumn() {
      if (!rtKeysVisible) {
        TreeGrid.Columns[ColKeys].IsHidden  = false;
        TreeGrid.HeaderRowHeight           = 30;
        rtKeysVisible                       = true;
      }
      else {
        TreeGrid.Columns[ColKeys].IsHidden  = true;
        TreeGrid.HeaderRowHeight           = 0;
        rtKeysVisible                       = false;
      }
    }

    private void TriggerMemIdsColumn() {
      if (!rtMemIdsVisible) {
        TreeGrid.Columns[ColMemId].IsHidden  = false;
        TreeGrid.HeaderRowHeight             = 30;
        rtMemIdsVisible                      = true;
      }
      else {
        TreeGrid.Columns[ColMemId].IsHidden  = true;
        TreeGrid.HeaderRowHeight             = 0;
        rtMemIdsVisible                      = false;
      }
    }

    /// <summary>
    /// Restarting on every keystroke means the filter runs only after the text has been left
    /// unchanged for the current interval.
    /// </summary>
    private void TbxFilterTextChanged(object pmSender, TextChangedEventArgs pmE) {
      this.delayTimer.Stop();
      this.delayTimer.Start();
    }

    private void DelayTimer_Tick(object sender, EventArgs e) {
      var lcFilterText = TbxFilter.Text;

      this.delayTimer.Stop();
      // The longer the text, the shorter the next wait. More than 4 characters gives 250 ms, 3 or
      // 4 give 500 ms, 1 or 2 give 1000 ms, and empty text gives 2000 ms. For example, after "abc"
      // the next interval is 500 ms.
      this.delayTime = lcFilterText.Length > 4 ? 250 : lcFilterText.Length > 2 ? 500 : lcFilterText.Length == 0 ? 2000 : 1000;
      this.delayTimer.Interval = TimeSpan.FromMilliseconds(this.delayTime);

      var lcPosition = TbxFilter.CaretIndex;
      // Unterdrücken des PV-DoFilter: man will ja nicht bei jedem eingegebenen Zeichen filtern
      TbxFilter.TextChanged -= TbxFilterTextChanged;
      // Hack um die Filterung anzustoßen...
      TbxFilter.Text = "";
      // Both Text assignments run with the handler detached, so they do not restart the timer. The
      // caret is restored afterwards because reassigning Text moves it.
      TbxFilter.Text = lcFilterText;
      DoFilter();
      TbxFilter.CaretIndex = lcPosition;
      TbxFilter.TextChanged += TbxFilterTextChanged;
    }

    /// <summary>
    /// The Cut item, Items[0], is shown only when text is selected in the filter box. Copy and
    /// Paste are always shown.
    /// </summary>
    private void ContextMenu_Opened(object sender, RoutedEventArgs e) {
      var lcVisibility = TbxFilter.SelectedText.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
      var cmi = TbxFilter.ContextMenu.Items[0] as MenuItem;
      cmi.Visibility = lcVisibility;
    }

    private void Item_Cut_Click(object sender, RoutedEventArgs e) {
      TbxFilter.Cut();
    }
    private void Item_Copy_Click(object sender, RoutedEventArgs e) {
      TbxFilter.Copy();
    }
    private void Item_Paste_Click(object sender, RoutedEventArgs e) {
      TbxFilter.Paste();
    }

    /// <summary>
    /// Standard dispose pattern. Finalization is suppressed after the managed cleanup.
    /// </summary>
    public void Dispose() {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// rtDisposed makes repeated calls return at once. The managed branch releases the handle,
    /// detaches the handlers wired in the constructor and in InitViewsComboBox, drops event
    /// subscribers, disposes the grid and the filter box, and clears the row, view and cube lists.
    /// </summary>
    private void Dispose(Boolean pmDisposing) {
      if (this.rtDisposed)
        return;

      if (pmDisposing) {
        this.rtHandle.Dispose();

        if (TreeGrid != null) {
          TreeGrid.Loaded                 -= TreeGridLoaded;
          TreeGrid.RequestTreeItems       -= RequestTreeItems;
          TreeGrid.MouseDoubleClick       -= TreeGridOnMouseDoubleClick;
          TreeGrid.CellDoubleTapped       -= TreeGridOnCellDoubleTapped;
          TreeGrid?.Dispose();
        }

        Loaded                     -= ElementTreeControl_Loaded;
        CmbViews.SelectionChanged -= CmbViewsSelectionChanged;

        SelectedViewChanged = null;

        OnSelectedElementDoubleClicked = null;
        OnSelectedElementRowDoubleClicked = null;

        TbxFilter.MouseLeftButtonDown -= TbxFilter_MouseLeftButtonDown;
        TbxFilter.Dispose();
        if (this.rtCubeOrDimObsList != null) {
          this.rtCubeOrDimObsList.Clear();
          this.rtCubeOrDimObsList = null;
        }
        if (this.rtStarDimExt != null) {
          this.rtStarDimExt.Clear();
          this.rtStarDimExt = null;
        }
        this.rtResolvedStarElement = null;
        if (rtViews != null) {
          this.rtViews.Clear();
          this.rtViews = null;
        }
      }
      this.rtDisposed = true;
    }
  }
}
