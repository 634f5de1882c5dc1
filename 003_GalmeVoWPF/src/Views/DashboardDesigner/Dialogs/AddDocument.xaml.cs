/*
 * A user control for creating a new dashboard document of one item type, where the user picks a
 * name, access rights, a public theme, a cube and a column and a row dimension. The constructor
 * fixes the item type and icon, and `SetDataAsync` must then run once to fill the combo boxes in
 * order: rights, themes, cubes, then the dimensions of the chosen cube. Selection handlers keep
 * the `sel…` fields in step with the combos and rerun `Validate4Ok`. The host reads the result
 * through the `canExecute` and `validate4OK` delegates and the public properties.
 */
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Infrastructure;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using static SolriNia.WPF.Theme.ThemeAddDocument;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs
{
    /// <summary>
    /// Interaction logic for AddDocument.xaml
    /// </summary>
    public partial class AddDocument : UserControl
    {
        public IThemesConfigService _themeConfigService;

        #region Properties

        private EObjectType objectType;
        public EObjectType ObjectType
        {
            get { return objectType; }
            set { objectType = value; }
        }

        private EStarUserRights selectedUserRight;
        public EStarUserRights SelectedUserRight
        {
            get { return selectedUserRight; }
            set { selectedUserRight = value; }
        }

        private string themeName;

        public string ThemeName
        {
            get { return themeName; }
            set { themeName = value; }
        }

        public string dimDecscriptionCol;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private LanravanTheme selectedTheme;

        public LanravanTheme SelectedTheme
        {
            get { return selectedTheme; }
            set { selectedTheme = value; }
        }

        private string description;

        /// <summary>
        /// Documents of the selected item type already stored on the server, used only by
        /// `Validate4Ok` to reject a name that already exists in the chosen theme's group.
        /// </summary>
        private List<LanravanThemeItem> listLanravanTheme = new List<LanravanThemeItem>();
        /// <summary>
        /// Wrappers bound to `cmbTheme`, so the handler can recover the `LanravanTheme` from the
        /// selected row.
        /// </summary>
        private List<LanravanThemeWrapper> lanravanThemeWrapper = new List<LanravanThemeWrapper>();
        /// <summary>
        /// Cubes offered in `cmbCube` after type filtering and sorting; both `SetDataAsync` and
        /// `CanExecute` treat an empty list as "nothing to create".
        /// </summary>
        private List<StarCubeWrapper> allCubesToBeShown = new List<StarCubeWrapper>();
        /// <summary>
        /// One shared list is bound to both the column and row dimension combos, so indexes in
        /// either combo point into this list.
        /// </summary>
        private List<StarCubeColRowViewWrapper> allDimsToBeShown = new List<StarCubeColRowViewWrapper>();

        private StarCube selCube;

        public StarCube SelCube
        {
            get { return selCube; }
            set { selCube = value; }
        }

        private StarDim selColDim;

        public StarDim SelColDim
        {
            get { return selColDim; }
            set { selColDim = value; }
        }

        private StarDim selRowDim;

        public StarDim SelRowDim
        {
            get { return selRowDim; }
            set { selRowDim = value; }
        }

        private StarMainPage starMainPage;
        private ELanravanThemeItemType selectedType;
        #endregion

        /// <summary>
        /// Only stores the item type and wires the delegates; no data is loaded until
        /// `SetDataAsync` is awaited.
        /// </summary>
        public AddDocument(EObjectType eObjectType, ELanravanThemeItemType themeType)
        {
            InitializeComponent();

            selectedType = themeType;
            tbTitleType.Text = $"'{CalvoVia.Functions.EnumUtils.FirstName(eObjectType)}'";
            SetIcon();

            // The host calls these delegates instead of the private methods, so enabling the OK
            // button and final validation stay inside this control.
            canExecute = new Func<bool>(() => CanExecute());
            validate4OK = new Func<bool>(() => Validate4Ok());
        }

        /// <summary>
        /// Returns false when there is nothing to build on, either no usable cube or no dimension
        /// for the first cube. The host can use that to abandon the dialog. Themes must be loaded
        /// before cubes, and cubes before dimensions, because each step reads state the previous
        /// one set.
        /// </summary>
        internal async Task<bool> SetDataAsync(StarMainPage _starMainPage)
        {
            starMainPage = _starMainPage;
            tbName.Focus();
            GeneralHelper.FillComboWithEnum<EStarUserRights>(cmbRights, "EStarUserRights");
            GeneralHelper.SelectItemInComboBox<EStarUserRights>(cmbRights, EStarUserRights.ReadWrite);
            await FillComboThemeAsync();
            FillComboCube();
            if (allCubesToBeShown.Count == 0)
            {
                return false;
            }
            // `selCube` is set here directly because `FillDimension` reads it rather than the
            // combo selection.
            selCube = allCubesToBeShown[0].StarCube;

            cmbCube.SelectedIndex = 0;
            FillDimension();
            if (allDimsToBeShown.Count == 0)
            {
                return false;
            }
            tbName.Focus();

            return true;
        }

        /// <summary>
        /// Picks the header icon from the item type; any type not listed here leaves the icon as
        /// defined in XAML.
        /// </summary>
        private void SetIcon()
        {
            if (selectedType == ELanravanThemeItemType.AnalysisGrid)
            {
                ImageObject.Source = StyleHelper.GetThemeBitmapIcon("combochart-25_black.png").Source;
            }
            else if (selectedType == ELanravanThemeItemType.Map)
            {
                ImageObject.Source = StyleHelper.GetThemeBitmapIcon("map_marker-25_black.png").Source;
            }
            else if (selectedType == ELanravanThemeItemType.GuageValue)
            {
                ImageObject.Source = StyleHelper.GetThemeBitmapIcon("speedometer-25_black.png").Source;
            }
            else if (selectedType == ELanravanThemeItemType.ExcelTemplateDocPublicDoc)
            {
                ImageObject.Source = StyleHelper.GetThemeBitmapIcon("table-25_black.png").Source;
            }
        }

        /// <summary>
        /// Captions of at most the first three hidden themes, rebuilt on every call of
        /// `GetPublicThemesList`.
        /// </summary>
        private List<string> InvalidThemeNames { get; set; }


        /// <summary>
        /// Keeps a theme only if it has a caption, is public, is not an additional-visibility theme
        /// for this user, and the user is admin or holds any right other than `NoRights`. It counts
        /// additional-visibility themes instead of returning them. Because it resets
        /// `InvalidThemeNames` and the counter, calling `PublicThemeExists` also overwrites the
        /// state that `FillComboThemeAsync` later shows.
        /// </summary>
        private async Task<List<LanravanTheme>> GetPublicThemesList(StarMainPage _starMainPage, bool useCache = true)
        {
            List<LanravanTheme> liste = new List<LanravanTheme>();

            var lanravanThemesAll = await _starMainPage.WcfConnector.GetAllThemesAsync(useCache).ConfigureAwait(true);
            InvalidThemeNames = new List<string>();
            countInvalidAdditionalVisibility = 0;
            foreach (LanravanTheme lanravanTheme in lanravanThemesAll.Themes)
            {
                if (!string.IsNullOrEmpty(lanravanTheme.Caption) && lanravanTheme.IsPublic)
                {
                    // Themes failing this check are counted even when the user is an admin, since
                    // the admin test comes only after it.
                    if (!UserInfosAcessHelper.IsAdditionalVisibilityTheme(lanravanTheme.GroupId, _starMainPage.WcfConnector.ExtendedUserInfos))
                    {
                        // Nur entweder Admin darf alles ODER das User muss Rechte zumindest zum Lesen haben
                        if (_starMainPage.WcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin || lanravanTheme.UserRights != EStarUserRights.NoRights)
                        {
                            liste.Add(lanravanTheme);
                        }
                    }
                    else
                    {
                        countInvalidAdditionalVisibility++;
                        // Stores only the first three captions. For example, with 5 hidden themes
                        // the counter ends at 5 and `InvalidThemeNames` holds three names.
                        if (countInvalidAdditionalVisibility < 4)
                        {
                            InvalidThemeNames.Add(lanravanTheme.Caption);
                        }
                    }
                }
            }

            return liste;
        }
        /// <summary>
        /// Number of public themes hidden by additional visibility in the last
        /// `GetPublicThemesList` run; read by `FillComboThemeAsync` to build the info tooltip.
        /// </summary>
        private int countInvalidAdditionalVisibility;

        /// <summary>
        /// Lets a caller check beforehand whether the dialog would have any theme to offer, using
        /// the same filter as the combo.
        /// </summary>
        internal async Task<bool> PublicThemeExists(StarMainPage _starMainPage, bool useCache)
        {
            return (await GetPublicThemesList(_starMainPage, useCache)).Count > 0;
        }

        /// <summary>
        /// Appends to `listLanravanTheme` and `lanravanThemeWrapper` without clearing them first,
        /// so it relies on being called once per control.
        /// </summary>
        private async Task<bool> FillComboThemeAsync()
        {
            // The existing documents are loaded first so the name-uniqueness check in
            // `Validate4Ok` has data as soon as the combos start firing.
            var getPublicThemes = starMainPage.WcfConnector.StarHelper.GetPublicDocs(selectedType, true).ConfigureAwait(true);
            foreach (var item in await getPublicThemes)
            {
                listLanravanTheme.Add(item);
            }

            List<LanravanTheme> listThemes = await GetPublicThemesList(starMainPage);

            foreach (LanravanTheme themeItem in listThemes)
            {
                lanravanThemeWrapper.Add(new LanravanThemeWrapper
                {
                    Caption = themeItem.Caption,
                    LanravanTheme = themeItem,
                    Image = "\xe902",
                    Tooltip = themeItem.IsPublic ? "PublicTheme".GetLocalized() : "PrivateTheme".GetLocalized()
                });
            }

            if (countInvalidAdditionalVisibility > 0)
            {
                // One hidden theme uses a message without a count; more than one passes the count
                // into the format string.
                string hiddenThemesText = countInvalidAdditionalVisibility == 1 ? string.Format("ThemeHidden".GetLocalized()) : string.Format("ThemesHidden".GetLocalized(), countInvalidAdditionalVisibility);
                spThemesInfo.Visibility = Visibility.Visible;
                // Above three hidden themes only three names are listed, so "AndOthers" is
                // appended. With 5 hidden themes the tooltip shows the message, a new line, three
                // names and that suffix.
                ToolTipService.SetToolTip(tbInvalid, countInvalidAdditionalVisibility > 3 ? hiddenThemesText + Environment.NewLine + string.Join(", ", InvalidThemeNames) + "AndOthers".GetLocalized() : hiddenThemesText + Environment.NewLine + string.Join(", ", InvalidThemeNames));
            }
            else
            {
                spThemesInfo.Visibility = Visibility.Collapsed;
            }

            // Sorting before binding means index 0 is the first theme by the wrapper comparer's
            // order, not the server order.
            lanravanThemeWrapper.Sort(new LanravanThemeWrapperComparer());
            cmbTheme.DataContext = lanravanThemeWrapper;
            cmbTheme.ItemsSource = lanravanThemeWrapper;

            // The index is based on listThemes, but it selects from lanravanThemeWrapper. The two
            // have the same length, so index 0 is valid whenever the list is non-empty.
            cmbTheme.SelectedIndex = listThemes.Count > 0 ? 0 : -1;

            return true;
        }

        /// <summary>
        /// Rebuilds the cube list from metadata, keeping only cube types that can hold this kind of
        /// document.
        /// </summary>
        private void FillComboCube()
        {
            allCubesToBeShown.Clear();
            foreach (StarCube starCube in starMainPage.MetaData.Cubes)
            {

                bool notSkip = true;
                string image = string.Empty;
                switch (starCube.Type)
                {
                    case EStarCubeType.Matrix:
                        // Matrix cubes are offered only for Excel, Word and PowerPoint template
                        // documents.
                        if (selectedType != ELanravanThemeItemType.ExcelTemplateDocPublicDoc && selectedType != ELanravanThemeItemType.WordDocTemplateDocPublicDoc && selectedType != ELanravanThemeItemType.PowerPointDocTemplateDocPublicDoc)
                        {
                            notSkip = false;
                        }
                        image = "\xe8e9";
                        break;
                    case EStarCubeType.Hierarchical:
                        // Hierarchical cubes, cube views and dimension views are never offered.
                        notSkip = false;
                        break;
                    case EStarCubeType.Normal:
                        image = "\xf158";
                        break;
                    case EStarCubeType.Relational:
                        image = "\xe774";
                        break;
                    case EStarCubeType.StarCubeView:
                        notSkip = false;
                        image = "\xed55";
                        break;
                    case EStarCubeType.StarDimView:
                        notSkip = false;
                        image = "\xed56";
                        break;
                }

                if (notSkip)
                {
                    #region Add

                    string caption = starCube.Caption;
                    // The database caption is appended only when there are several databases, to
                    // tell apart cubes with equal captions, e.g. "Sales" becomes "Sales (DbName)".
                    if (starMainPage.MetaData.Databases.Count > 1)
                    {
                        caption = caption + " (" + starCube.CubeId.DatabaseCaption + ")";
                    }
                    allCubesToBeShown.Add(new StarCubeWrapper
                    {
                        Caption = caption,
                        StarCube = starCube,
                        Image = image,
                        Tooltip = CalvoVia.Functions.EnumUtils.FirstName(starCube.Type)
                    });

                    #endregion
                }
            }
            allCubesToBeShown.Sort(new CubeWrapperComparer());
            // The source is cleared before the new list is assigned so the combo rebinds even
            // though the same list instance is reused.
            cmbCube.ItemsSource = null;
            cmbCube.SelectedIndex = 0;
            cmbCube.ItemsSource = allCubesToBeShown;
        }

        /// <summary>
        /// Rebuilds the dimension list for `selCube` and preselects a column and a row dimension
        /// with different master ids when possible.
        /// </summary>
        private void FillDimension()
        {
            allDimsToBeShown.Clear();
            foreach (StarDim starDim in starMainPage.MetaData.Dims.GetDimsAndViewsForCube(selCube))
            {
                string image = string.Empty;
                switch (starDim.Type)
                {
                    case EStarDimType.DatabaseView:
                        image = "\xe774";
                        break;
                    case EStarDimType.ReadOnly:
                        image = "\xe916";
                        break;
                    case EStarDimType.Formulas:
                    case EStarDimType.ReadOnlyFormula:
                        image = "\xe8d1";
                        break;
                    case EStarDimType.Time:
                        image = "\xe787";
                        break;
                    case EStarDimType.TimeFormula:
                        image = "\xe731";
                        break;
                    case EStarDimType.Currency:
                        image = "\xe8ef";
                        break;
                    case EStarDimType.Classification:
                        image = "\xe9d2";
                        break;
                    case EStarDimType.Numbers:
                        image = "\xe736";
                        break;
                    case EStarDimType.GeneralReadOnly:
                    case EStarDimType.GeneralReadOnlyFormula:
                        image = "\xe916";
                        break;
                    // Any dimension type not matched above gets the default image.
                    default:
                        image = "\xf156";
                        break;
                }

                #region Add 

                allDimsToBeShown.Add(new StarCubeColRowViewWrapper
                {
                    Tooltip = CalvoVia.Functions.EnumUtils.FirstName(starDim.Type).GetLocalized(),
                    Caption = starDim.Caption,
                    StarDim = starDim,
                    Image = image
                });

                #endregion

            }
            // Both combos are detached before sorting so they do not show the list while it is
            // being reordered.
            cmbColDimension.ItemsSource = null;
            cmbRowDimension.ItemsSource = null;
            allDimsToBeShown.Sort(new CubeDimComparer());
            cmbColDimension.ItemsSource = allDimsToBeShown;
            cmbRowDimension.ItemsSource = allDimsToBeShown;
            // Setting these indexes raises the selection handlers, which fill `selColDim` and
            // `selRowDim` and run `Validate4Ok`.
            cmbColDimension.SelectedIndex = 0;
            cmbRowDimension.SelectedIndex = 1;

            int index1 = cmbColDimension.SelectedIndex;
            int index2 = cmbRowDimension.SelectedIndex;
            // Moves the row selection past entries sharing the column's master id. Example: sorted
            // dims A (master 1), B (master 1), C (master 2): column is A, row starts at B, B
            // matches, so index 2 (C) is chosen.
            while (index2 >= 0 && index2 < allDimsToBeShown.Count)
            {
                if (allDimsToBeShown[index1].StarDim.DimId.MasterId != allDimsToBeShown[index2].StarDim.DimId.MasterId)
                    break;
                ++index2;
            }

            // When every later dimension shares the column's master id, `index2` reaches the end
            // and the row stays at index 1.
            if (index2 < allDimsToBeShown.Count)
                cmbRowDimension.SelectedIndex = index2;
        }


        /// <summary>
        /// Runs on every name, theme and dimension change. It shows the first failing rule in
        /// `tbError`, and only on success stores the typed name in `themeName`.
        /// </summary>
        private bool Validate4Ok()
        {
            // Returns false without a message while either dimension is still unselected, which
            // happens during initial filling.
            if (selRowDim == null || selColDim == null)
                return false;

            // Column and row dimensions must differ by master id, not just by object, so a
            // dimension and its view count as the same.
            if (selRowDim.DimId.MasterId.Equals(SelColDim.DimId.MasterId))
            {
                tbError.Text = "SameColumnAndRowDimensionError".GetLocalized();
                tbError.Visibility = Visibility.Visible;
                return false;
            }

            // With no theme selected `groupId` is null, so only stored documents without a group
            // can clash with the name.
            string groupId = selectedTheme?.GroupId;
            foreach (LanravanThemeItem lanravanThemeItem in listLanravanTheme)
            {
                if (lanravanThemeItem.GroupId == groupId && lanravanThemeItem.Caption == tbName.Text)
                {
                    tbError.Text = "DocumentIDNotUnique".GetLocalized();
                    tbError.Visibility = Visibility.Visible;
                    return false;
                }
            }
            // Names must not contain '»'.
            if (tbName.Text.IndexOf('»') != -1)
            {
                tbError.Text = "CharIsNotAllowed".GetLocalized();
                tbError.Visibility = Visibility.Visible;
                return false;
            }

            // Clearing the error here is the only place a shown error is hidden.
            tbError.Visibility = Visibility.Collapsed;
            themeName = tbName.Text;
            return true;
        }

        /// <summary>
        /// Cheap precheck for enabling OK: a non-empty name, at least one cube and a selected
        /// theme. The deeper rules are left to `Validate4Ok`.
        /// </summary>
        private bool CanExecute()
        {
            if (tbName.Text.Length == 0 || allCubesToBeShown.Count == 0)
                return false;

            if (cmbTheme.SelectedIndex == -1)
            {
                return false;
            }

            return true;
        }

        private void CmbRights_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox comboBox) || !(comboBox.SelectedItem is ComboBoxItem selectedItem))
                return;
            // The rights combo items carry the enum value in their `DataContext`, as filled by
            // `FillComboWithEnum`.
            selectedUserRight = (EStarUserRights)selectedItem.DataContext;
        }

        /// <summary>
        /// Each theme change revalidates because the name-uniqueness rule depends on the theme's
        /// group.
        /// </summary>
        private void CmbTheme_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox comboBox) || !(comboBox.SelectedItem is LanravanThemeWrapper selectedItem))
                return;
            selectedTheme = selectedItem.LanravanTheme;
            Validate4Ok();
        }

        /// <summary>
        /// Besides storing the selection, it shows the localized dimension type followed by "View"
        /// under the combo.
        /// </summary>
        private void CmbRowDimension_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox comboBox) || !(comboBox.SelectedItem is StarCubeColRowViewWrapper selectedItem))
                return;
            selRowDim = selectedItem.StarDim;
            tbRowDimInfo.Text = CalvoVia.Functions.EnumUtils.FirstName(selRowDim.Type).GetLocalized() + " " + "View".GetLocalized();
            Validate4Ok();
        }

        private void CmbColDimension_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox comboBox) || !(comboBox.SelectedItem is StarCubeColRowViewWrapper selectedItem))
                return;
            selColDim = selectedItem.StarDim;
            tbColDimInfo.Text = CalvoVia.Functions.EnumUtils.FirstName(selColDim.Type).GetLocalized() + " " + "View".GetLocalized();
            Validate4Ok();
        }

        /// <summary>
        /// Changing the cube rebuilds both dimension combos, which in turn reselects dimensions and
        /// revalidates.
        /// </summary>
        private void CmbCube_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox comboBox) || !(comboBox.SelectedItem is StarCubeWrapper selectedItem))
                return;
            selCube = selectedItem.StarCube;
            FillDimension();
        }

        /// <summary>
        /// Public delegates created in the constructor that wrap `CanExecute` and `Validate4Ok` for
        /// the host.
        /// </summary>
        public Func<bool> canExecute;
        public Func<bool> validate4OK;

        /// <summary>
        /// Revalidates on each keystroke so the uniqueness and character errors appear while
        /// typing.
        /// </summary>
        private void tbName_TextChanged(object sender, TextChangedEventArgs e)
        {
            Validate4Ok();
        }

        /// <summary>
        /// These comparers order by caption with culture-aware `String.Compare`, returning 0
        /// directly for equal captions.
        /// </summary>
        private class DimComparer : IComparer<StarDim>
        {
            public int Compare(StarDim x, StarDim y)
            {
                if (x.Caption == y.Caption)
                {
                    return 0;
                }
                return String.Compare(x.Caption, y.Caption);
            }
        }

        private class CubeComparer : IComparer<StarCube>
        {
            public int Compare(StarCube x, StarCube y)
            {
                if (x.Caption == y.Caption)
                {
                    return 0;
                }
                return String.Compare(x.Caption, y.Caption);
            }
        }

        private class ThemeComparer : IComparer<LanravanTheme>
        {
            public int Compare(LanravanTheme x, LanravanTheme y)
            {
                if (x.Caption == y.Caption)
                {
                    return 0;
                }
                return String.Compare(x.Caption, y.Caption);
            }
        }
    }
}
