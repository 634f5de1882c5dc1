/*
 * Dialog content for creating a new document inside a theme. The user picks a document type with
 * one of the type buttons, then a target theme, a name with optional translations and access
 * rights. Cube-based types also need a cube plus column and row dimensions. The constructor shows
 * only the type buttons the user's licence flags allow. SetDataAsync must then be called to fill
 * the theme, cube and dimension combos and to apply PreSelectedItem and PreSelectedTheme, so those
 * two should be assigned beforehand. Choosing a type runs SetVisibility, which rebuilds the cube
 * list and switches between the cube grid and the file or relational-source grid, while results
 * are read back through the public properties, Filename, TableDef and DoOpenDocument.
 */
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.Common.AdHocRelational;
using GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Exceptions;
using BelveRio.Helpers;
using BelveRio.Infrastructure;
using VelnoNia.PresInterfaces;
using PrinoVia;
using PrinoVia.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.Controls.Table;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using Unity;

using System.Diagnostics.CodeAnalysis;
using CalvoVia.Controls;
using GalmeVo.WPF.StaticHelpers.WorkingResources;

namespace SolriNia.WPF.Theme
{
    public partial class ThemeAddDocument : UserControl, IDisposable
    {
        #region AuxClassen
        /// <summary>
        /// Item shown in the theme combo: Image holds a glyph string, Caption is the display and
        /// sort text, and LanravanTheme is the underlying theme copied into selectedTheme when the
        /// item is selected.
        /// </summary>
        public class LanravanThemeWrapper
        {
            public string Image { get; set; }
            public string Caption { get; set; }
            public LanravanTheme LanravanTheme { get; set; }
            public string Tooltip { get; set; }
        }

        /// <summary>
        /// Item shown in the cube combo; Caption may carry a database suffix added by
        /// FillComboCube, and StarCube is copied into selCube when the item is selected.
        /// </summary>
        public class StarCubeWrapper
        {
            public string Image { get; set; }
            public string Caption { get; set; }
            public StarCube StarCube { get; set; }
            public string Tooltip { get; set; }
        }

        /// <summary>
        /// Item shared by the column and row dimension combos; StarDim is copied into selColDim or
        /// selRowDim by the two selection handlers.
        /// </summary>
        public class StarCubeColRowViewWrapper
        {
            public string Image { get; set; }
            public string Caption { get; set; }
            public string Tooltip { get; set; }
            public StarDim StarDim { get; set; }
        }

        /// <summary>
        /// Orders by Caption. Identical captions return 0 at once; otherwise string.Compare applies
        /// current-culture rules, with a null caption sorting before any non-null one.
        /// </summary>
        public class DimComparer : IComparer<StarDim>
        {
            public int Compare(StarDim x, StarDim y)
            {
                return x.Caption == y.Caption ? 0 : string.Compare(x.Caption, y.Caption);
            }
        }

        /// <summary>
        /// Sorts the dimension wrappers in FillDimension by caption with the same rule, so
        /// FillDimension's default row pick depends on this alphabetical order.
        /// </summary>
        public class CubeDimComparer : IComparer<StarCubeColRowViewWrapper>
        {
            public int Compare(StarCubeColRowViewWrapper x, StarCubeColRowViewWrapper y)
            {
                return x.Caption == y.Caption ? 0 : string.Compare(x.Caption, y.Caption);
            }
        }

        /// <summary>
        /// Caption order for raw cubes, using the same equal-first-then-string.Compare rule.
        /// </summary>
        class CubeComparer : IComparer<StarCube>
        {
            public int Compare(StarCube x, StarCube y)
            {
                return x.Caption == y.Caption ? 0 : string.Compare(x.Caption, y.Caption);
            }
        }

        /// <summary>
        /// Used by FillComboCube on captions that may already include the database suffix, so cubes
        /// with the same name sort next to each other and are then ordered by database caption.
        /// </summary>
        public class CubeWrapperComparer : IComparer<StarCubeWrapper>
        {
            public int Compare(StarCubeWrapper x, StarCubeWrapper y)
            {
                return x.Caption == y.Caption ? 0 : string.Compare(x.Caption, y.Caption);
            }
        }

        /// <summary>
        /// Caption order for raw themes, using the same rule as the other comparers.
        /// </summary>
        class ThemeComparer : IComparer<LanravanTheme>
        {
            public int Compare(LanravanTheme x, LanravanTheme y)
            {
                return x.Caption == y.Caption ? 0 : string.Compare(x.Caption, y.Caption);
            }
        }

        /// <summary>
        /// Sorts the theme combo list, so the index found for PreSelectedTheme in
        /// FillComboThemeAsync refers to this sorted order.
        /// </summary>
        public class LanravanThemeWrapperComparer : IComparer<LanravanThemeWrapper>
        {
            public int Compare(LanravanThemeWrapper x, LanravanThemeWrapper y)
            {
                return x.Caption == y.Caption ? 0 : string.Compare(x.Caption, y.Caption);
            }
        }
        #endregion

        #region members

        /// <summary>
        /// Source of server data and of the user licence flags that decide which buttons and themes
        /// are offered.
        /// </summary>
        private readonly WcfConnector _wcfConnector;
        private EObjectType objectType;
        private EStarUserRights selectedUserRight;
        /// <summary>
        /// Kept in step with tbName when it loses focus and after the caption dialog closes with
        /// Ok.
        /// </summary>
        private string documentName;
        /// <summary>
        /// Rebuilt by SetVisibility on each type change, with public documents of the chosen type
        /// first and private ones after them.
        /// </summary>
        private List<LanravanThemeItem> listLanravanThemeItems = new List<LanravanThemeItem>();
        /// <summary>
        /// Set by CmbTheme_SelectionChanged; while it is null, Validate4Ok reports ThemeMissing.
        /// </summary>
        private LanravanTheme selectedTheme;
        private string description;
        /// <summary>
        /// Cube whose dimensions FillDimension lists; SetDataAsync and CmbCube_SelectionChanged
        /// assign it right before each FillDimension call.
        /// </summary>
        private StarCube selCube;
        private StarDim selColDim;
        private StarDim selRowDim;
        private List<StarDim> allStarDim = new List<StarDim>();
        /// <summary>
        /// Supplies cube, database and dimension metadata; it is assigned in SetDataAsync, so
        /// FillComboCube and FillDimension can only run after that.
        /// </summary>
        private StarMainPage starMainPage;
        /// <summary>
        /// Filtered, sorted cube list behind cmbCube; the same instance is cleared and refilled,
        /// and CanExecute checks it is non-empty for cube-based types.
        /// </summary>
        private readonly List<StarCubeWrapper> allCubesToBeShown = new List<StarCubeWrapper>();
        /// <summary>
        /// One list serves as ItemsSource for both dimension combos, so their entries and indexes
        /// always match.
        /// </summary>
        private readonly List<StarCubeColRowViewWrapper> allDimsToBeShown = new List<StarCubeColRowViewWrapper>();
        /// <summary>
        /// Current document type; it drives cube filtering, panel layout and validation. It is set
        /// by the type buttons or from PreSelectedItem.
        /// </summary>
        private ELanravanThemeItemType selectedType;
        /// <summary>
        /// Set to true only by BtnOpenFile_Click once a file name has been settled.
        /// </summary>
        private bool doOpenDocument;
        private IDialogService _dialogService;
        /// <summary>
        /// Relational source definition; SetVisibility creates it or switches its source type, and
        /// it is replaced when the source dialog closes with Ok.
        /// </summary>
        private PresTableDef tableDef;
        /// <summary>
        /// Document path relative to the theme directory, produced by BtnOpenFile_Click.
        /// </summary>
        private string fileName;
        /// <summary>
        /// True for users allowed to change public themes or holding admin rights; when false, only
        /// private themes are offered as targets.
        /// </summary>
        private readonly bool allowNewPublicThemes;
        private readonly IStarSettings _starSettings;
        /// <summary>
        /// One caption per login language; slot 0 follows tbName whenever it loses focus.
        /// </summary>
        private List<string> captionTranslations;

        /// <summary>
        /// Public delegate set in the constructor to CanExecute.
        /// </summary>
        public Func<bool> canExecute;

        /// <summary>
        /// Public delegate set in the constructor to Validate4Ok, which also refreshes tbError each
        /// time it is called.
        /// </summary>
        public Func<bool> validate4OK;

        /// <summary>
        /// Read by SetDataAsync and CmbTheme_SelectionChanged. When set, its type becomes the
        /// initial document type, and SetDataAsync may rewrite that type on the item itself.
        /// </summary>
        public LanravanThemeItem PreSelectedItem;

        /// <summary>
        /// Theme that FillComboThemeAsync preselects by caption; assign it before SetDataAsync.
        /// </summary>
        public LanravanTheme PreSelectedTheme;

        /// <summary>
        /// Number of public themes skipped because of additional visibility; reset in SetDataAsync
        /// and raised in FillComboThemeAsync.
        /// </summary>
        private int countInvalidAdditionalVisibility { get; set; }
        /// <summary>
        /// Captions of at most the first three skipped themes, shown in the tbInvalid tooltip.
        /// </summary>
        private List<string> InvalidThemeNames { get; set; }
        #endregion

        #region properties
        /// <summary>
        /// Exposes the same list instance that the caption dialog result and tbName_LostFocus write
        /// into.
        /// </summary>
        public List<string> CaptionTranslations
        {
            get
            {
                return captionTranslations;
            }
            set
            {
                captionTranslations = value;
            }
        }
        public EObjectType ObjectType
        {
            get { return objectType; }
            set
            {
                objectType = value;
            }
        }

        public EStarUserRights SelectedUserRight
        {
            get { return selectedUserRight; }
            set { selectedUserRight = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public LanravanTheme SelectedTheme
        {
            get { return selectedTheme; }
            set { selectedTheme = value; }
        }

        public StarCube SelCube
        {
            get { return selCube; }
            set { selCube = value; }
        }

        public StarDim SelColDim
        {
            get { return selColDim; }
            set { selColDim = value; }
        }

        public StarDim SelRowDim
        {
            get { return selRowDim; }
            set { selRowDim = value; }
        }

        public string DocumentName
        {
            get { return documentName; }
            set { documentName = value; }
        }

        public ELanravanThemeItemType SelectedType
        {
            get { return selectedType; }
            set { selectedType = value; }
        }

        /// <summary>
        /// Read-only results for the caller: DoOpenDocument and Filename come from
        /// BtnOpenFile_Click, while TableDef is set by SetVisibility and by the relational source
        /// dialog.
        /// </summary>
        public bool DoOpenDocument => doOpenDocument;

        public string Filename => fileName;

        public PresTableDef TableDef => tableDef;
        public bool? CreateInRoot { get; set; }
        public bool IsNewDocument { get; set; }

        #endregion

        #region privmembers
        /// <summary>
        /// Theme combo source, filled by FillComboThemeAsync and bound as both DataContext and
        /// ItemsSource of cmbTheme.
        /// </summary>
        private List<LanravanThemeWrapper> lanravanThemeWrapper = new List<LanravanThemeWrapper>();
        private List<StarCubeWrapper> lanravanCubeWrapper = new List<StarCubeWrapper>();
        #endregion

        #region LifeCycle
        /// <summary>
        /// Resolves the dialog service and settings from the shared container, then shows type
        /// buttons according to the user's licence flags. Table, graphic, map and tacho need at
        /// least one cube, and graphic, map and tacho also need at least one cube that is not
        /// OnlyNode. The relational buttons depend only on the table licence plus configuration or
        /// admin rights. Comment, file and local file are always shown.
        /// </summary>
        public ThemeAddDocument(WcfConnector wcfConnector)
        {
            InitializeComponent();
            _wcfConnector = wcfConnector;
            _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
            _starSettings = WcfStaticInstances.Container.Resolve<IStarSettings>();
            // False both when the cube list is null and when it is empty, because a null Count
            // compared with 0 yields false.
            var allStarCubesCount = _wcfConnector.AllStarCubes?.Count > 0;
            // Starts the translation list used by the caption dialog; tbName_LostFocus later
            // writes slot 0 of it.
            captionTranslations = new List<string>(LanguagesHelper.CreateEmptyStrings(0));
            // With a single login language there is nothing to translate, so the edit-language
            // button is hidden.
            if (_starSettings.LoginLanguages.Count == 1)
            {
                SetEditLanguageInvisible();
            }
            if (allStarCubesCount == true)
            {
                // True only when every cube is OnlyNode; allOnlyNodeNotNull collapses the nullable
                // result into a plain bool.
                var allOnlyNode = _wcfConnector.AllStarCubes?.All(cube => cube.Type == EStarCubeType.OnlyNode);
                var allOnlyNodeNotNull = allOnlyNode == true;
                if (_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoTable)
                {
                    imageTable.Source = StyleHelper.GetThemeBitmapIcon("table-25_black.png").Source;
                    btnTable.Visibility = Visibility.Visible;
                    // Each tooltip is the localized text keyed by the enum type name and member,
                    // for example ELanravanThemeItemType.Table.
                    btnTable.ToolTip = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{nameof(ELanravanThemeItemType.Table)}");
                }
                // Charts need a cube that is not OnlyNode, so this button stays hidden when all
                // cubes are OnlyNode; maps and tacho below follow the same rule.
                if (_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoGraphics && !allOnlyNodeNotNull)

                {
                    imageGraphic.Source = StyleHelper.GetThemeBitmapIcon("combochart-25_black.png").Source;
                    btnGraphic.ToolTip = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{nameof(ELanravanThemeItemType.Graphic)}");
                    btnGraphic.Visibility = Visibility.Visible;
                }
                if (_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoMaps && !allOnlyNodeNotNull)
                {
                    imageMaps.Source = StyleHelper.GetThemeBitmapIcon("map_marker-25_black.png").Source;
                    btnMaps.ToolTip = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{nameof(ELanravanThemeItemType.Map)}");
                    btnMaps.Visibility = Visibility.Visible;
                }
                if (_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoTacho && !allOnlyNodeNotNull)
                {
                    imageTacho.Source = StyleHelper.GetThemeBitmapIcon("speedometer-25_black.png").Source;
                    btnTacho.ToolTip = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{nameof(ELanravanThemeItemType.Tacho)}");
                    btnTacho.Visibility = Visibility.Visible;
                }
            }
            // Relational table types do not depend on cubes, so this check sits outside the cube
            // block.
            if (_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoTable)
            {
                if (_wcfConnector.ExtendedUserInfos.UserInfos.AllowConfigRDB || _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin)
                {
                    imageTableRel.Source = StyleHelper.GetThemeBitmapIcon("table-25_csv_black.png").Source;
                    btnTableRel.ToolTip = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{nameof(ELanravanThemeItemType.TableRelational)}");
                    btnTableRel.Visibility = Visibility.Visible;
                    imageTableSQL.Source = StyleHelper.GetThemeBitmapIcon("table-25_rel_black.png").Source;
                    btnTableSQL.ToolTip = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{nameof(ELanravanThemeItemType.SqlView)}");
                    btnTableSQL.Visibility = Visibility.Visible;
                }
            }
            // These three types need no cube and no extra licence, so they are always offered.
            imageComment.Source = StyleHelper.GetThemeBitmapIcon("folder-25_black.png").Source;
            btnComment.ToolTip = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{nameof(ELanravanThemeItemType.Comment)}");
            btnComment.Visibility = Visibility.Visible;
            imageFile.Source = StyleHelper.GetThemeBitmapIcon("File-24_black.png").Source;
            btnFile.ToolTip = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{nameof(ELanravanThemeItemType.File)}");
            btnFile.Visibility = Visibility.Visible;
            imageFileLocal.Source = StyleHelper.GetThemeBitmapIcon("FileLocal-24_black.png").Source;
            btnFileLocal.ToolTip = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{nameof(ELanravanThemeItemType.FileLocal)}");
            btnFileLocal.Visibility = Visibility.Visible;
            // Both Xylona buttons depend only on the HasXylona licence.
            if (_wcfConnector.ExtendedUserInfos.UserInfos.HasXylona)
            {
                imageXylona.Source = StyleHelper.GetThemeBitmapIcon("xylona-25_black.png").Source;
                btnXylona.ToolTip = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{nameof(ELanravanThemeItemType.XylonaSheet)}");
                btnXylona.Visibility = Visibility.Visible;
                imageXylonaLocal.Source = StyleHelper.GetThemeBitmapIcon("xylona-25_black_local.png").Source;
                btnXylonaLocal.ToolTip = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{nameof(ELanravanThemeItemType.XylonaSheetLocal)}");
                btnXylonaLocal.Visibility = Visibility.Visible;
            }

            // Computed once here and used by FillComboThemeAsync to decide whether public themes
            // may be targets.
            allowNewPublicThemes = _wcfConnector.ExtendedUserInfos.UserInfos.AllowChangePublicThemes || _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin;

            canExecute = () => CanExecute();

            validate4OK = () => Validate4Ok();

            // Lets the keyboard context-menu key open a focused combo.
            PreviewKeyUp += ThemeAddDocument_PreviewKeyUp;
        }

        /// <summary>
        /// Key.Apps is the context-menu key. PreviewKeyUp tunnels, so this control sees the key
        /// before the focused child does, and it opens that ComboBox's drop-down.
        /// </summary>
        private void ThemeAddDocument_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (Keyboard.FocusedElement is ComboBox focusedCmb)
            {
                if (e.Key == Key.Apps)
                    focusedCmb.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// Wires the combo handlers, fills rights, themes, cubes and dimensions, and then applies
        /// PreSelectedItem. The handlers are attached before the combos are filled, so selections
        /// made while filling, such as the theme index set in FillComboThemeAsync, already update
        /// selectedTheme and the other fields. Always returns true.
        /// </summary>
        internal async Task<bool> SetDataAsync(StarMainPage _starMainPage)
        {
            starMainPage = _starMainPage;
            cmbColDimension.SelectionChanged += CmbColDimension_SelectionChanged;
            cmbRowDimension.SelectionChanged += CmbRowDimension_SelectionChanged;
            cmbTheme.SelectionChanged += CmbTheme_SelectionChanged;
            cmbCube.SelectionChanged += CmbCube_SelectionChanged;
            cmbRights.SelectionChanged += CmbRights_SelectionChanged;
            // Defaults the access right to Write.
            cmbRights.FillComboWithEnum<EStarUserRights>("EStarUserRights");
            GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.SelectItemInComboBox<EStarUserRights>(cmbRights, EStarUserRights.Write);
            // Reset before FillComboThemeAsync, which increments the counter and appends names.
            countInvalidAdditionalVisibility = 0;
            InvalidThemeNames = new List<string>();
            await FillComboThemeAsync().ConfigureAwait(true);
            // Example: five skipped themes give the ThemesHidden text formatted with 5, then the
            // first three names and the AndOthers text. A single skipped theme uses ThemeHidden,
            // which takes no number.
            if (countInvalidAdditionalVisibility > 0)
            {
                string helper = countInvalidAdditionalVisibility == 1 ? string.Format(ResourceExtensions.GetLocalized("ThemeHidden")) : string.Format(ResourceExtensions.GetLocalized("ThemesHidden"), countInvalidAdditionalVisibility);
                spThemesInfo.Visibility = Visibility.Visible;
                ToolTipService.SetToolTip(tbInvalid, countInvalidAdditionalVisibility > 3 ? helper + Environment.NewLine + string.Join(", ", InvalidThemeNames) + ResourceExtensions.GetLocalized("AndOthers") : helper + Environment.NewLine + string.Join(", ", InvalidThemeNames));
            }
            else
            {
                spThemesInfo.Visibility = Visibility.Collapsed;
            }
            // The cube list depends on selectedType, which here is still the value before any
            // PreSelectedItem is applied; SetVisibility rebuilds the list in that case.
            FillComboCube();
            if (allCubesToBeShown.Count > 0)
            {
                // The first listed cube is taken as selCube and its dimensions are loaded
                // directly, independent of the combo's selection.
                selCube = allCubesToBeShown[0].StarCube;
                FillDimension();
            }

            tbName.Focus();

            // Without a preselected item, the open-in options are hidden, the cube and dimension
            // combos are cleared, and the cube grid stays hidden until a type is chosen.
            if (PreSelectedItem == null)
            {
                SpRbs.Visibility = lblOpenIn.Visibility = Visibility.Collapsed;
                Lb4Selected.Visibility = TbSelectedItem.Visibility = Visibility.Collapsed;
                cmbCube.SelectedIndex = -1;
                cmbColDimension.SelectedIndex = -1;
                cmbRowDimension.SelectedIndex = -1;
                GridCube.Visibility = Visibility.Collapsed;
            }
            else
            {
                SpRbs.Visibility = lblOpenIn.Visibility = Visibility.Visible;
                // The open-in choice starts on the root option.
                RbRoot.IsChecked = true;
                TbSelectedItem.Text = PreSelectedItem.Caption;

                // patch for S3 changes and backward compatibility
                if (PreSelectedItem.Type == ELanravanThemeItemType.Table_Mantax1)
                {
                    PreSelectedItem.Type = ELanravanThemeItemType.Graphic;
                }
                selectedType = PreSelectedItem.Type;
                // patch for S3 changes
                if (PreSelectedItem.Type == ELanravanThemeItemType.Table)
                {
                    if (PreSelectedItem.RelDatasourceType == (int)PresTableDef.ERelDatasourceType.Csv)
                        selectedType = ELanravanThemeItemType.TableRelational_Csv;
                    else if (PreSelectedItem.RelDatasourceType == (int)PresTableDef.ERelDatasourceType.SqlView)
                        selectedType = ELanravanThemeItemType.SqlView;
                }
                // Highlights the button matching the type; types without a case here, such as
                // Folder, leave all borders unchanged.
                switch (selectedType)
                {
                    case ELanravanThemeItemType.Table:
                        btnTable.BorderBrush = Brushes.DodgerBlue;
                        break;
                    case ELanravanThemeItemType.TableRelational_Csv:
                        btnTableRel.BorderBrush = Brushes.DodgerBlue;
                        break;
                    case ELanravanThemeItemType.SqlView:
                        btnTableSQL.BorderBrush = Brushes.DodgerBlue;
                        break;
                    case ELanravanThemeItemType.Graphic:
                        btnGraphic.BorderBrush = Brushes.DodgerBlue;
                        break;
                    case ELanravanThemeItemType.Map:
                        btnMaps.BorderBrush = Brushes.DodgerBlue;
                        break;
                    case ELanravanThemeItemType.Tacho:
                        btnTacho.BorderBrush = Brushes.DodgerBlue;
                        break;
                    case ELanravanThemeItemType.Comment:
                        btnComment.BorderBrush = Brushes.DodgerBlue;
                        break;
                    case ELanravanThemeItemType.File:
                        btnFile.BorderBrush = Brushes.DodgerBlue;
                        break;
                    case ELanravanThemeItemType.FileLocal:
                        btnFileLocal.BorderBrush = Brushes.DodgerBlue;
                        break;
                    case ELanravanThemeItemType.XylonaSheet:
                        btnXylona.BorderBrush = Brushes.DodgerBlue;
                        break;
                    case ELanravanThemeItemType.XylonaSheetLocal:
                        btnXylonaLocal.BorderBrush = Brushes.DodgerBlue;
                        break;
                }

                // SetVisibility runs synchronously up to its first await, and that part includes
                // FillComboCube. The cube list therefore already matches the preselected type when
                // index 0 is selected next, and that selection raises CmbCube_SelectionChanged,
                // which fills the dimensions.
                SetVisibility();
                cmbCube.SelectedIndex = 0;
                SetIcon();
            }

            return true;
        }

        /// <summary>
        /// Collapses the edit-language button and sets tbName's margin to zero.
        /// </summary>
        public void SetEditLanguageInvisible()
        {
            BtnEditLanguage.Visibility = Visibility.Collapsed;
            tbName.Margin = new Thickness(0);
        }
        /// <summary>
        /// Loads all themes and keeps those the user may add documents to. Empty captions and two
        /// reserved captions are dropped, public themes with additional visibility are counted and
        /// skipped, and read-only themes are skipped for non-admins. Without public-theme rights
        /// only private themes are added. The list is sorted by caption and bound to cmbTheme, then
        /// the preselected theme or the first entry is selected.
        /// </summary>
        private async Task<bool> FillComboThemeAsync()
        {
            var allThemes = await _wcfConnector.GetAllThemesAsync(true).ConfigureAwait(true);
            // LanravanThemes takes precedence when it is not null; the server list is fetched
            // either way.
            foreach (var theme in LanravanThemes ?? allThemes.Themes)
            {
                if (!string.IsNullOrEmpty(theme.Caption) && theme.Caption != "WebSpread" && theme.Caption != "pseudo-dummy-notreferenced")
                {
                    // Skipped themes are counted before the rights check, so the counter also
                    // includes themes that would fail that check.
                    if (theme.IsPublic && UserInfosAcessHelper.IsAdditionalVisibilityTheme(theme.GroupId, _wcfConnector.ExtendedUserInfos))
                    {
                        countInvalidAdditionalVisibility++;
                        // Only the first three names are kept; beyond that the tooltip adds the
                        // AndOthers text.
                        if (countInvalidAdditionalVisibility < 4)
                        {
                            InvalidThemeNames.Add(theme.Caption);
                        }
                        continue;
                    }
                    if (_wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin || theme.UserRights != EStarUserRights.ReadOnly)
                    {
                        // Without public-theme rights, private themes are still listed and public
                        // ones are left out entirely.
                        if (!allowNewPublicThemes)
                        {
                            if (!theme.IsPublic)
                            {
                                lanravanThemeWrapper.Add(new LanravanThemeWrapper
                                {
                                    Caption = theme.Caption,
                                    LanravanTheme = theme,
                                    Image = "\uE13D",
                                    Tooltip = ResourceExtensions.GetLocalized("PrivateTheme")
                                });
                            }

                            continue;
                        }

                        lanravanThemeWrapper.Add(new LanravanThemeWrapper
                        {
                            Caption = theme.Caption,
                            LanravanTheme = theme,
                            Image = theme.IsPublic ? "\uE902" : "\uE13D",
                            Tooltip = theme.IsPublic ? ResourceExtensions.GetLocalized("PublicTheme") : ResourceExtensions.GetLocalized("PrivateTheme")
                        });
                    }
                }
            }
            // Sorted before binding, so the preselection loop below searches in the displayed
            // order.
            lanravanThemeWrapper.Sort(new LanravanThemeWrapperComparer());
            cmbTheme.DataContext = lanravanThemeWrapper;
            cmbTheme.ItemsSource = lanravanThemeWrapper;

            // Matches by caption, not by object reference; the first equal caption wins.
            if (PreSelectedTheme != null)
            {
                for (int i = 0; i < lanravanThemeWrapper.Count; i++)
                {
                    if (lanravanThemeWrapper[i].Caption == PreSelectedTheme.Caption)
                    {
                        cmbTheme.SelectedIndex = i;
                        break;
                    }
                }
            }
            else
            {
                cmbTheme.SelectedIndex = 0;
            }

            // A PreSelectedTheme that is not in the list leaves the index at -1, so the first
            // theme is used instead.
            if (cmbTheme.SelectedIndex == -1)
            {
                cmbTheme.SelectedIndex = 0;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds allCubesToBeShown from the metadata cubes, filtered by cube type and the
        /// current selectedType. Each entry carries a glyph and a localized tooltip for its cube
        /// type.
        /// </summary>
        private void FillComboCube()
        {
            allCubesToBeShown.Clear();
            foreach (var cube in starMainPage.MetaData.Cubes)
            {
                bool show = true;
                string helper = string.Empty;
                switch (cube.Type)
                {
                    case EStarCubeType.OnlyNode:
                        // OnlyNode cubes are offered only for Table, Maps_Mantax and Table_Mantax2
                        // documents.
                        if (selectedType != ELanravanThemeItemType.Table && selectedType != ELanravanThemeItemType.Maps_Mantax && selectedType != ELanravanThemeItemType.Table_Mantax2)
                        {
                            show = false;
                        }
                        helper = "\uE8E9";
                        break;
                    case EStarCubeType.StandName:
                        show = false;
                        // continue.. not required for the moment to create any Themes on values
                        break;
                    case EStarCubeType.Offline:
                        helper = "\uF158";
                        break;
                    case EStarCubeType.Online:
                        helper = "\uE774";
                        break;
                    // NotAllowed and SplitterCube cubes are never listed, even though a glyph is
                    // assigned to them.
                    case EStarCubeType.NotAllowed:
                        show = false;
                        helper = "\uED55";
                        break;
                    case EStarCubeType.SplitterCube:
                        show = false;
                        helper = "\uED56";
                        break;
                }

                // Cube types not named in the switch are listed with an empty image.
                if (show)
                {
                    string caption = cube.Caption;
                    // With more than one database, the database caption is appended; for example,
                    // a cube 'Sales' in database 'Main' is listed as 'Sales (Main)'.
                    if (starMainPage.MetaData.Databases.Count > 1)
                    {
                        caption = caption + " (" + cube.CubeId.DatabaseCaption + ")";
                    }

                    allCubesToBeShown.Add(new StarCubeWrapper
                    {
                        Caption = caption,
                        StarCube = cube,
                        Image = helper,
                        Tooltip = ResourceExtensions.GetLocalized(CalvoVia.Functions.EnumUtils.FirstName(cube.Type))
                    });
                }
            }
            allCubesToBeShown.Sort(new CubeWrapperComparer());
            // The same list instance is reassigned, so ItemsSource is cleared first; assigning the
            // identical reference again would not make the combo reload its items.
            cmbCube.ItemsSource = null;
            cmbCube.SelectedIndex = 0;
            cmbCube.ItemsSource = allCubesToBeShown;
        }

        /// <summary>
        /// Lists every dimension and view of selCube with a type glyph and binds the sorted list to
        /// both dimension combos. The first entry becomes the column, and the row is the first
        /// later entry that belongs to a different master dimension.
        /// </summary>
        private void FillDimension()
        {
            allDimsToBeShown.Clear();
            foreach (StarDim stardim in starMainPage.MetaData.Dims.GetDimsAndViewsForCube(selCube))
            {
                string helper = string.Empty;
                switch (stardim.Type)
                {
                    case EStarDimType.Numerical:
                        helper = "\uE774";
                        break;
                    case EStarDimType.NodeValue:
                        helper = "\uE916";
                        break;
                    case EStarDimType.ConversionDim:
                    case EStarDimType.DFI:
                        helper = "\uE8D1";
                        break;
                    case EStarDimType.UserDefined:
                        helper = "\uE787";
                        break;
                    case EStarDimType.CalendarView:
                        helper = "\uE731";
                        break;
                    case EStarDimType.CalendarWeekView:
                        helper = "\uE8EF";
                        break;
                    case EStarDimType.MultiHierarchy:
                        helper = "\uE9D2";
                        break;
                    case EStarDimType.Standard:
                        helper = "\uE736";
                        break;
                    case EStarDimType.SequenceMember:
                    case EStarDimType.MultiDim:
                        helper = "\uE916";
                        break;
                    // Dimension types not listed get a fallback glyph.
                    default:
                        helper = "\uF156";
                        break;
                }
                allDimsToBeShown.Add(new StarCubeColRowViewWrapper
                {
                    Tooltip = ResourceExtensions.GetLocalized(CalvoVia.Functions.EnumUtils.FirstName(stardim.Type)),
                    Caption = stardim.Caption,
                    StarDim = stardim,
                    Image = helper
                });
            }
            // Both combos share allDimsToBeShown, which was just refilled in place, so their
            // sources are cleared before being reassigned.
            cmbColDimension.ItemsSource = null;
            cmbRowDimension.ItemsSource = null;
            allDimsToBeShown.Sort(new CubeDimComparer());
            cmbColDimension.ItemsSource = allDimsToBeShown;
            cmbRowDimension.ItemsSource = allDimsToBeShown;
            // These index changes raise the dimension handlers, which set selColDim and selRowDim
            // and rerun Validate4Ok.
            cmbColDimension.SelectedIndex = 0;
            cmbRowDimension.SelectedIndex = 1;
            int i = cmbColDimension.SelectedIndex;
            int j = cmbRowDimension.SelectedIndex;
            // Walks from index 1 to the first entry whose MasterId differs from the column's.
            // Example: sorted entries A and B with MasterId 7 and C with MasterId 9 give j = 2, so
            // C becomes the row. When every entry shares the column's MasterId, j reaches Count
            // and the row keeps index 1.
            for (; j >= 0 && j < allDimsToBeShown.Count; j++)
            {
                // Index i is always 0 here, because the column combo was just set to the first
                // entry.
                if (allDimsToBeShown[i].StarDim.DimId.MasterId != allDimsToBeShown[j].StarDim.DimId.MasterId)
                {
                    break;
                }
            }
            if (j < allDimsToBeShown.Count)
            {
                cmbRowDimension.SelectedIndex = j;
            }
        }

        /// <summary>
        /// Enables the command when a name is typed and either at least one cube is listed or the
        /// type needs no cube (Folder, Comment, File, FileLocal). A name of only spaces passes
        /// here, whereas Validate4Ok reports it as missing.
        /// </summary>
        private bool CanExecute()
        {
            return tbName.Text.Length != 0 && ((allCubesToBeShown.Count != 0 || selectedType == ELanravanThemeItemType.Folder ||
                selectedType == ELanravanThemeItemType.Comment || selectedType == ELanravanThemeItemType.File
                || selectedType == ELanravanThemeItemType.FileLocal));
        }

        /// <summary>
        /// Shows in tbError what is still missing for the chosen type (name, theme, cube and
        /// dimensions where the cube grid is shown) and returns whether nothing is missing.
        /// </summary>
        private bool Validate4Ok()
        {
            string lcError = string.Empty;
            // Checks run in order and only the first missing part is reported; when nothing is
            // missing, the empty message clears tbError.
            if (string.IsNullOrWhiteSpace(tbName.Text))
            {
                lcError = ResourceExtensions.GetLocalized("NameMissing");
            }
            else if (selectedTheme == null)
            {
                lcError = ResourceExtensions.GetLocalized("ThemeMissing");
            }
            else if (GridCube.Visibility == Visibility.Visible && (cmbCube.SelectedItem == null || cmbColDimension.SelectedItem == null || cmbRowDimension.SelectedItem == null))
            {
                lcError = ResourceExtensions.GetLocalized("CubeMissing");
            }
            tbError.Text = lcError;
            return lcError.Length == 0;
        }
        #endregion

        #region SyreVoCommands

        /// <summary>
        /// Stores the chosen theme and shows or hides the open-in and selected-item controls. The
        /// PreSelectedItem check runs last, so it decides the final visibility whatever the caption
        /// comparison set before it.
        /// </summary>
        private void CmbTheme_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = sender is ComboBox cmb && cmb.SelectedItem is LanravanThemeWrapper lanravanThemeWrapper ? lanravanThemeWrapper : null;
            if (item != null)
            {
                selectedTheme = item.LanravanTheme;
                if (PreSelectedTheme != null && selectedTheme.Caption != PreSelectedTheme.Caption)
                {
                    SpRbs.Visibility = lblOpenIn.Visibility = Visibility.Collapsed;
                    Lb4Selected.Visibility = TbSelectedItem.Visibility = Visibility.Collapsed;
                }
                if (PreSelectedItem == null)
                {
                    SpRbs.Visibility = lblOpenIn.Visibility = Visibility.Collapsed;
                    Lb4Selected.Visibility = TbSelectedItem.Visibility = Visibility.Collapsed;
                }
                else
                {
                    SpRbs.Visibility = lblOpenIn.Visibility = Visibility.Visible;
                    Lb4Selected.Visibility = TbSelectedItem.Visibility = Visibility.Visible;
                }
                Validate4Ok();
            }
        }
        /// <summary>
        /// Expects ComboBoxItem entries whose DataContext holds the EStarUserRights value; any
        /// other selection is ignored.
        /// </summary>
        private void CmbRights_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox cmb && cmb.SelectedItem is ComboBoxItem item))
            {
                return;
            }
            selectedUserRight = (EStarUserRights)item.DataContext;
        }

        /// <summary>
        /// Each cube change rebuilds the dimension lists and resets both dimension selections.
        /// </summary>
        private void CmbCube_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = sender is ComboBox cmb && cmb.SelectedItem is StarCubeWrapper starCubeColRowViewWrapper ? starCubeColRowViewWrapper : null;
            if (item != null)
            {
                selCube = item.StarCube;
                FillDimension();
            }

        }

        /// <summary>
        /// Null selections, as when FillDimension clears ItemsSource, are ignored, so selRowDim
        /// keeps its previous value until a new item is selected.
        /// </summary>
        private void CmbRowDimension_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = sender is ComboBox cmb && cmb.SelectedItem is StarCubeColRowViewWrapper starCubeColRowViewWrapper ? starCubeColRowViewWrapper : null;

            if (item != null)
            {
                selRowDim = item.StarDim;
                Validate4Ok();
            }
        }

        /// <summary>
        /// Same rule as the row handler: a null selection leaves selColDim unchanged.
        /// </summary>
        private void CmbColDimension_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = sender is ComboBox cmb && cmb.SelectedItem is StarCubeColRowViewWrapper cmbItem ? cmbItem : null;
            if (item != null)
            {
                selColDim = item.StarDim;
                Validate4Ok();
            }
        }

        /// <summary>
        /// For relational types, opens the data-source dialog and stores its definition only on Ok.
        /// For other types, settles a document path relative to the theme directory. With a
        /// non-local data source the name gets forward slashes and a .mibz ending; locally, the
        /// user picks a folder that must lie beneath the theme directory. Both of these branches
        /// end with doOpenDocument set to true.
        /// </summary>
        private async void BtnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            if (selectedType == ELanravanThemeItemType.TableRelational_Csv)
            {
                var wnd = WindowHelper.GetWindow(Application.Current.MainWindow);
                var mikboxLines = new OptionsControlRelDatasource();
                // The Csv variant passes doUseSys: true and uses a wider dialog than the SqlView
                // one below.
                await mikboxLines.SetDataAsync(_wcfConnector, wnd, doUseSys: true).ConfigureAwait(true);
                mikboxLines.SetForCreateOrEditRelDataAsync(null);
                mikboxLines.SetOkButton();
                mikboxLines.SetHeaderLineVisible(Visibility.Collapsed);
                mikboxLines.SetTitle(ResourceExtensions.GetLocalized("CreateRelational"));
                mikboxLines.RelDatasourceType = PresTableDef.ERelDatasourceType.Csv;
                if (await _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = mikboxLines,
                    DialogType = DialogType.Custom,
                    Height = 320,
                    Width = 650,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true) == DialogResult.Ok)
                {
                    tableDef = mikboxLines.GetData();
                }
                // Returns whether or not Ok was chosen; on cancel, tableDef keeps its prior value.
                return;
            }
            if (selectedType == ELanravanThemeItemType.SqlView)
            {
                var wnd = WindowHelper.GetWindow(Application.Current.MainWindow);
                var mikboxLines = new OptionsControlRelDatasource();
                await mikboxLines.SetDataAsync(_wcfConnector, wnd).ConfigureAwait(true);
                mikboxLines.SetForCreateOrEditRelDataAsync(null);
                mikboxLines.SetOkButton();
                mikboxLines.SetHeaderLineVisible(Visibility.Collapsed);
                mikboxLines.SetTitle(ResourceExtensions.GetLocalized("CreateRelational"));
                mikboxLines.RelDatasourceType = PresTableDef.ERelDatasourceType.SqlView;
                if (await _dialogService.ShowDialogWithResultAsync(new DialogPar
                {
                    Content = mikboxLines,
                    DialogType = DialogType.Custom,
                    Height = 340,
                    Width = 400,
                    CanMaximize = false,
                    CanResize = false
                }).ConfigureAwait(true) == DialogResult.Ok)
                {
                    tableDef = mikboxLines.GetData();
                }
                return;
            }


            // Chart documents live in the chart subdirectory of the grid model directory.
            string themePath = Consts_Themes.USERINFO_GRIDMODEL_DIR;
            if (selectedType == ELanravanThemeItemType.Graphic)
            {
                themePath += "\\" + Const.DEFAULT_CHARTTHEME_SUBDIR;
            }
            // fileName is taken from the button's LanravanThemeItem when there is one; otherwise
            // the earlier value is kept.
            var item = sender is Button btn ? btn.DataContext as LanravanThemeItem : null;
            if (item != null)
            {
                fileName = item.FileName;
            }
		
            // Any data source other than Local takes the server-path branch.
            if (WorkingResources.GetThemesDataSource(_wcfConnector) != WorkingResources.EDataSource.Local)
            {
                fileName = fileName.Replace('\\', '/');
                // Example: 'A\b' becomes 'A/b.mibz'. A name already ending in .MIBZ keeps its
                // ending, because the check ignores case.
                if (!fileName.EndsWith(".mibz", StringComparison.CurrentCultureIgnoreCase))
                {
                    fileName += ".mibz";
                }
                if (selectedType == ELanravanThemeItemType.Graphic)
                {
                    // Strips the chart directory prefix and the separator after it. Example: with
                    // themePath 'D\C' (length 3), 'D/C/x.mibz' becomes 'x.mibz' after slicing from
                    // index 4.
                    if (fileName.StartsWith(themePath.Replace('\\', '/'), StringComparison.CurrentCultureIgnoreCase))
                    {
                        fileName = fileName[(themePath.Length + 1)..];
                    }
                }
                doOpenDocument = true;
            }
            else
            {
                // The local branch needs the theme directory to exist and throws
                // TLanravanException otherwise.
                var directoryInfo = new DirectoryInfo(themePath);
                if (!directoryInfo.Exists)
                {
                    throw new TLanravanException("DIR_NOTFOUND " + directoryInfo.FullName, 341, "ThemeAddDocument.xaml.cs");
                }
                // The selection dialog starts in the theme directory; cancelling returns without
                // setting doOpenDocument.
                var folderSelect = new WinFormsHelper(false);
                folderSelect.SetInitialDirectory(directoryInfo.FullName + "\\");
                if (folderSelect.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                fileName = folderSelect.FileName;
                var selectedDirectoryInfo = new DirectoryInfo(fileName);

                // This case-insensitive check only confirms a common prefix; a sibling such as
                // 'C:\T2' would still pass against 'C:\T'.
                if (!selectedDirectoryInfo.FullName.StartsWith(directoryInfo.FullName, StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TLanravanException(ResourceExtensions.GetLocalized("LOCPATH_MUSTBEWITHIN") + directoryInfo.FullName + "'", 313, "ThemeAddDocument.xaml.cs");
                }
                // The trailing backslash makes the next check reject such siblings. That check
                // compares case-sensitively under the current culture, unlike the one above.
                string checkPath = directoryInfo.FullName;
                if (!checkPath.EndsWith("\\"))
                {
                    checkPath += "\\";
                }

                if (!fileName.StartsWith(checkPath))
                {
                    throw new TLanravanException("Der Pfad muss direkt unter '" + checkPath + "' liegen!", 326, "ThemeAddDocument.cs");
                }
                // Example: base 'C:\T' and selection 'C:\T\Sub' leave fileName as 'Sub'. A
                // selection equal to the base itself fails the check above, because it lacks the
                // trailing backslash.
                fileName = fileName.Remove(0,checkPath.Length);
                // A chosen folder that does not exist yet is created.
                if (!selectedDirectoryInfo.Exists)
                {
                    selectedDirectoryInfo.Create();
                }
                doOpenDocument = true;
            }
        }

        /// <summary>
        /// Applies selectedType to the form: title, icon, cube list, document lists, and which of
        /// the cube grid, relational grid and open option are shown. Being async void, it returns
        /// to its caller at the first await, by which point the title, icon and cube list have
        /// already been updated.
        /// </summary>
        private async void SetVisibility()
        {
            // The title shows the localized type name in quotes, keyed like the button tooltips.
            var helper = ResourceExtensions.GetLocalized($"{nameof(ELanravanThemeItemType)}.{CalvoVia.Functions.EnumUtils.FirstName(selectedType)}");
            tbTitleType.Text = "'" + helper + "'";

            // Relational variants are stored as Table documents, so their document lists are
            // fetched under Table.
            var selTypeType = selectedType == ELanravanThemeItemType.TableRelational_Csv || selectedType == ELanravanThemeItemType.SqlView ? ELanravanThemeItemType.Table : selectedType;

            SetIcon();
            // Rebuilt on each type change because OnlyNode cubes are listed only for some types.
            FillComboCube();

            // Public documents are loaded first and private ones after them into
            // listLanravanThemeItems. Because this runs after an await, a quick second type change
            // can interleave with the first call.
            var lcPublicThemeItems = await _wcfConnector.StarHelper.GetPublicDocs(selTypeType).ConfigureAwait(true);
            var lcPrivateThemeItems = await _wcfConnector.StarHelper.GetPrivateDocs(selTypeType).ConfigureAwait(true);
            listLanravanThemeItems.Clear();
            foreach (var mkBisShortcut in lcPublicThemeItems)
            {
                listLanravanThemeItems.Add(mkBisShortcut);
            }
            foreach (var mkBisShortcut2 in lcPrivateThemeItems)
            {
                listLanravanThemeItems.Add(mkBisShortcut2);
            }

            // For relational types, an existing tableDef keeps its contents and only its source
            // type is switched, so moving between Csv and SqlView keeps earlier settings.
            if (selectedType == ELanravanThemeItemType.TableRelational_Csv)
            {
                GridCube.Visibility = Visibility.Collapsed;
                GridRelTable.Visibility = Visibility.Visible;
                lblOpen.Visibility = CbOpenDocument.Visibility = Visibility.Visible;
                BtnOpenFile.Visibility = Visibility.Visible;
                LbFileName.Content = ResourceExtensions.GetLocalized("Dateiname");
                if (tableDef == null)
                {
                    tableDef = new PresTableDef { RelDatasourceType = PresTableDef.ERelDatasourceType.Csv };
                }
                else
                {
                    tableDef.RelDatasourceType = PresTableDef.ERelDatasourceType.Csv;
                }

            }
            else if (selectedType == ELanravanThemeItemType.SqlView)
            {
                GridCube.Visibility = Visibility.Collapsed;
                GridRelTable.Visibility = Visibility.Visible;
                lblOpen.Visibility = CbOpenDocument.Visibility = Visibility.Visible;
                BtnOpenFile.Visibility = Visibility.Visible;
                LbFileName.Content = ResourceExtensions.GetLocalized("SQL DB");
                if (tableDef == null)
                {
                    tableDef = new PresTableDef { RelDatasourceType = PresTableDef.ERelDatasourceType.SqlView };
                }
                else
                {
                    tableDef.RelDatasourceType = PresTableDef.ERelDatasourceType.SqlView;
                }
            }
            else if (selectedType == ELanravanThemeItemType.XylonaSheet)
            {
                GridCube.Visibility = Visibility.Collapsed;
                GridRelTable.Visibility = Visibility.Visible;
                LbFileName.Content = ResourceExtensions.GetLocalized("XylonaFile");
                lblOpen.Visibility = CbOpenDocument.Visibility = Visibility.Visible;
            }
            else if (selectedType == ELanravanThemeItemType.XylonaSheetLocal)
            {
                GridCube.Visibility = Visibility.Collapsed;
                GridRelTable.Visibility = Visibility.Visible;
                LbFileName.Content = ResourceExtensions.GetLocalized("XylonaFileLocal");
                lblOpen.Visibility = CbOpenDocument.Visibility = Visibility.Visible;
            }
            else if (selectedType == ELanravanThemeItemType.Comment)
            {
                GridCube.Visibility = Visibility.Collapsed;
                GridRelTable.Visibility = Visibility.Collapsed;
                lblOpen.Visibility = CbOpenDocument.Visibility = Visibility.Collapsed;
            }
            else if (selectedType == ELanravanThemeItemType.File)
            {
                GridCube.Visibility = Visibility.Collapsed;
                GridRelTable.Visibility = Visibility.Visible;
                LbFileName.Content = ResourceExtensions.GetLocalized("FileName");
                lblOpen.Visibility = CbOpenDocument.Visibility = Visibility.Visible;
            }
            else if (selectedType == ELanravanThemeItemType.FileLocal)
            {
                GridCube.Visibility = Visibility.Collapsed;
                GridRelTable.Visibility = Visibility.Visible;
                LbFileName.Content = ResourceExtensions.GetLocalized("FileNameLocal");
                lblOpen.Visibility = CbOpenDocument.Visibility = Visibility.Visible;
            }
            else
            {
                // Remaining types, such as Table, Graphic, Map and Tacho, need a cube and
                // dimensions.
                GridCube.Visibility = Visibility.Visible;
                GridRelTable.Visibility = Visibility.Collapsed;
                lblOpen.Visibility = CbOpenDocument.Visibility = Visibility.Visible;
            }
            // Rerun because the GridCube visibility changes what Validate4Ok requires.
            Validate4Ok();
        }

        /// <summary>
        /// Clears every type button's border, highlights the clicked one, maps it to selectedType
        /// and reapplies the layout. A sender that is not a Button only clears the borders. A
        /// Button that matches none of those listed leaves selectedType unchanged but still calls
        /// SetVisibility.
        /// </summary>
        private void BtnType_Click(object sender, RoutedEventArgs e)
        {
            // always the same color 
            btnComment.BorderBrush = btnFile.BorderBrush = btnFileLocal.BorderBrush = btnGraphic.BorderBrush = btnMaps.BorderBrush = btnTable.BorderBrush = btnTableRel.BorderBrush = btnTableSQL.BorderBrush = btnTacho.BorderBrush = btnXylona.BorderBrush = btnXylonaLocal.BorderBrush = Brushes.Transparent;

            if (sender is not Button btn)
            {
                return;
            }

            btn.BorderBrush = Brushes.DodgerBlue;

            if (btn == btnTable)
            {
                selectedType = ELanravanThemeItemType.Table;
            }
            else if (btn == btnTableRel)
            {
                selectedType = ELanravanThemeItemType.TableRelational_Csv;
            }
            else if (btn == btnTableSQL)
            {
                selectedType = ELanravanThemeItemType.SqlView;
            }
            else if (btn == btnGraphic)
            {
                selectedType = ELanravanThemeItemType.Graphic;
            }
            else if (btn == btnMaps)
            {
                selectedType = ELanravanThemeItemType.Map;
            }
            else if (btn == btnFile)
            {
                selectedType = ELanravanThemeItemType.File;
            }
            else if (btn == btnFileLocal)
            {
                selectedType = ELanravanThemeItemType.FileLocal;
            }
            else if (btn == btnComment)
            {
                selectedType = ELanravanThemeItemType.Comment;
            }
            else if (btn == btnXylona)
            {
                selectedType = ELanravanThemeItemType.XylonaSheet;
            }
            else if (btn == btnXylonaLocal)
            {
                selectedType = ELanravanThemeItemType.XylonaSheetLocal;
            }
            else if (btn == btnTacho)
            {
                selectedType = ELanravanThemeItemType.Tacho;
            }

            SetVisibility();
        }

        /// <summary>
        /// Opens the caption editor for all login languages and waits synchronously for its result.
        /// On Ok, each caption is copied into captionTranslations up to the list's length, so the
        /// list never grows. The caption in the user's language then becomes the document name.
        /// </summary>
        private void BtnEditLanguage_Click(object sender, RoutedEventArgs e)
        {
            int index = _wcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex;
            var ecd = new EditCaptionsDialog(captionTranslations, _starSettings, _dialogService, index);
            ecd.SetPlaceholderInvisible();

            var dialogpar = new DialogPar
            {
                Content = ecd,
                DialogType = DialogType.OkCancel,
                Height = ecd.CalculateHeight(),
                Width = 500,
                CanMaximize = false,
                CanResize = false
            };
            var res = _dialogService.ShowDialogWithResultAsync(dialogpar).ConfigureAwait(true).GetAwaiter().GetResult();
            if (res == DialogResult.Ok)
            {
                var (_, captions) = ecd.GetData();
                for (int i = 0; i < _starSettings.LoginLanguages.Count; i++)
                {
                    if (captionTranslations.Count > i)
                        captionTranslations[i] = captions[i];
                }
                // tbName gets the caption at UserLanguageIndex, while tbName_LostFocus writes back
                // into slot 0.
                tbName.Text = DocumentName = captions[_wcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex];
            }
        }

        /// <summary>
        /// Stores the typed name as DocumentName and in translation slot 0.
        /// </summary>
        private void tbName_LostFocus(object sender, RoutedEventArgs e)
        {
            captionTranslations[0] = DocumentName = tbName.Text;
        }

        /// <summary>
        /// Description is taken from tbComment only when that box loses focus.
        /// </summary>
        private void tbComment_LostFocus(object sender, RoutedEventArgs e)
        {
            Description = tbComment.Text;
        }
        #endregion

        #region Dispose Initialization

        /// <summary>
        /// Guards Dispose so that repeated calls do nothing.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// The only resource released by Dispose.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose pattern: the handle is released only when called from Dispose(), and the flag is
        /// set either way.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed) return;
            if (pmDisposing)
            {
                rtHandle.Dispose();

            }
            rtDisposed = true;
        }

        /// <summary>
        /// Revalidates on every keystroke so tbError follows the name box.
        /// </summary>
        private void tbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            Validate4Ok();
        }
        #endregion

    }
}
