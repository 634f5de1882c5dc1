/*
 * Edits a theme item's caption, per-language captions, description, user rights and, optionally,
 * its file or relational data source, working on a clone of the item passed in. The constructor
 * fills the controls and, when file info is requested, wires one of three file-button handlers:
 * SQL, CSV or plain file, chosen by the table definition. SetDataAsync then loads the public
 * documents of the same type, so CanExecute can reject a caption already used in the theme's
 * group. The edit handlers set IsModified, which CanExecute (exposed through canExecute) uses to
 * allow saving. GetData writes the name into the caption list and the file text back into the item
 * or straight into the shared table definition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common.AdHocRelational;
using GalmeVo.WPF.CommonControls.UltimateDesigner.Dialogs;
using GalmeVo.WPF.Localization;
using BelveRio.Infrastructure;
using BelveRio.Helpers;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using PrinoVia;
using CalvoVia.Controls.Table;
using CalvoVia.Themes;
using Unity;

namespace SolriNia.WPF.Theme;

public partial class ThemeEditDocument
{
    private readonly IDialogService _dialogService;
    private readonly IStarSettings _starSettings;
    private readonly WcfConnector _wcfConnector;
    /// <summary>
    /// Pack URI of the Images folder inside this assembly's resources.
    /// </summary>
    private readonly string imagesFolderPath = $"pack://application:,,,/{Assembly.GetExecutingAssembly().GetName().Name};component/Images/";
    /// <summary>
    /// Snapshot of the clone's rights at construction. CanExecute compares it with the current
    /// value, which cmbRights_SelectionChanged changes, so a rights change enables saving.
    /// </summary>
    private readonly EStarUserRights userRights;
    private bool hasFileInfo;
    /// <summary>
    /// Empty until SetDataAsync finishes, so before that CanExecute's duplicate-name check never
    /// matches.
    /// </summary>
    private List<LanravanThemeItem> listLanravanThemeItems = [];
    private LanravanTheme selectedTheme;
    private readonly ELanravanThemeItemType selectedThemeItemType;
    public Func<bool> canExecute;
    /// <summary>
    /// Only ever set to true, by the file, data-source, language and comment handlers.
    /// </summary>
    private bool IsModified;

    public LanravanThemeItem _LanravanThemeItem { get; set; }
    public PresTableDef TableDef { get; set; }

    public ThemeEditDocument(LanravanThemeItem lanravanThemeItem, LanravanTheme lcLanravanTheme, bool needFileInfo, PresTableDef tableDef, WcfConnector pmWcfConnector)
    {
        selectedThemeItemType = lanravanThemeItem.Type;
        InitializeComponent();

        // Builds a key such as "ELanravanThemeItemType.<first enum name>" and localizes it for the
        // title. The SQL and CSV branches below overwrite it.
        var strType = $"{nameof(ELanravanThemeItemType)}.{CalvoVia.Functions.EnumUtils.FirstName(selectedThemeItemType)}";
        strType = strType.GetLocalized();
        tbTitleType.Text = $"'{strType}'";
        // Edits go to the clone, while the original is still read below for caption, description,
        // file name and the initial rights selection.
        _LanravanThemeItem = lanravanThemeItem.Clone();
        userRights = _LanravanThemeItem.UserRights;
        selectedTheme = lcLanravanTheme;

        _dialogService = WcfStaticInstances.Container.Resolve<IDialogService>();
        _wcfConnector = pmWcfConnector ?? (WcfConnector)WcfStaticInstances.Container.Resolve<VelnoNia.IWcfConnector>();
        _starSettings = pmWcfConnector?.StarSettings ?? WcfStaticInstances.Container.Resolve<IStarSettings>();

        // With a single login language there is nothing to translate, so the language button is
        // hidden.
        if (_starSettings.LoginLanguages.Count == 1)
        {
            SetEditLanguageInvisible();
        }

        // GetData and the language dialog index the caption list by language, so a list whose
        // length differs from the login-language count is expanded first.
        if (_LanravanThemeItem.CaptionList.Length != _starSettings.LoginLanguages.Count)
        {
            _LanravanThemeItem.CaptionList = LanguagesHelper.ExpandCaptionList(_LanravanThemeItem.CaptionList);
        }

        GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.FillComboWithEnum<EStarUserRights>(cmbRights, "EStarUserRights");
        GalmeVo.WPF.CommonControls.Helpers.GeneralHelper.SelectItemInComboBox<EStarUserRights>(cmbRights, lanravanThemeItem.UserRights);

        this.hasFileInfo = needFileInfo;
        TableDef = tableDef;

        // Three cases: MS-SQL source, CSV source, or a plain file path when there is no table
        // definition.
        if (needFileInfo)
        {
            BtnOpenFile.Visibility = LbFileName.Visibility = TbFile.Visibility = Visibility.Visible;

            if(tableDef != null)
            {
                // Changing a relational source needs a SyreVo table plus either AllowConfigRDB or
                // SyreVo admin; without them the button stays disabled.
                var hasConfigRelDatasourceRights = _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoTable && 
                    (_wcfConnector.ExtendedUserInfos.UserInfos.AllowConfigRDB || _wcfConnector.ExtendedUserInfos.UserInfos.HasSyreVoAdmin);
                
                if (tableDef.RelDatasourceType == PresTableDef.ERelDatasourceType.MSSQL)
                {
                    LbFileName.Content = "MS-SQL";
                    BtnOpenFile.Click += BtnOpenSQL_Info_Click;
                    // Shows spec slot 5, falling back to slot 1 when slot 5 is empty. For example,
                    // specs[5] = "" and specs[1] = "X" shows "X".
                    TbFile.Text = !string.IsNullOrEmpty(TableDef.RelDatasourceSpecs[5]) ? TableDef.RelDatasourceSpecs[5] : TableDef.RelDatasourceSpecs[1];

                    var strType2 = $"{nameof(ELanravanThemeItemType)}.SqlView";
                    strType2 = strType2.GetLocalized();
                    tbTitleType.Text = $"'{strType2}'";
                    BtnOpenFile.IsEnabled = hasConfigRelDatasourceRights;
                }
                else if (tableDef.RelDatasourceType == PresTableDef.ERelDatasourceType.CSV)
                {
                    // Only the file-name part of the stored path is shown. GetData compares
                    // against the same file name, so leaving it untouched does not replace the
                    // stored path.
                    TbFile.Text = Path.GetFileName(TableDef.RelDatasourceSpecs[0]);
                    BtnOpenFile.Click += BtnOpenCSVFile_Click;
                    LbFileName.Content = "FileName".GetLocalized();
                    
                    var strType2 = $"{nameof(ELanravanThemeItemType)}.TableRelational";
                    strType2 = strType2.GetLocalized();
                    tbTitleType.Text = $"'{strType2}'";
                    BtnOpenFile.IsEnabled = hasConfigRelDatasourceRights;
                }
            }
            else
            {
                TbFile.Text = lanravanThemeItem.FileName;
                BtnOpenFile.Click += BtnOpenFile_Click;
                LbFileName.Content = "FileName".GetLocalized();
            }
        }

        SetIcon();
        tbName.Text = lanravanThemeItem.Caption;
        // Text documents keep their name, rights and comment locked.
        tbName.IsEnabled = cmbRights.IsEnabled = tbComment.IsEnabled = !(lanravanThemeItem.Type == ELanravanThemeItemType.TextDocument);
        tbComment.Text = lanravanThemeItem.Description;

        // Subscribed after the initial text is set, so filling the box does not mark the item
        // modified.
        tbComment.TextChanged += tbComment_TextChanged;
        Loaded += ThemeEditDocument_Loaded;
        canExecute = () => CanExecute();
    }

    public LanravanThemeItem GetData()
    {
        _LanravanThemeItem.Caption = tbName.Text;

        // Slot 0 gets the name only when empty, then the user's language slot is overwritten. With
        // user index 2 and an empty list, slots 0 and 2 both become the name.
        if (string.IsNullOrEmpty(_LanravanThemeItem.CaptionList[0]))
        {
            _LanravanThemeItem.CaptionList[0] = tbName.Text;
        }

        var userLanguageIndex = _wcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex;
        _LanravanThemeItem.CaptionList[userLanguageIndex] = tbName.Text;

        if (hasFileInfo)
        {
            if (TableDef != null)
            {
                if (TableDef.RelDatasourceType == PresTableDef.ERelDatasourceType.CSV)
                {
                    // The box holds either the file name shown at load or the full path chosen in
                    // the CSV dialog. Only a differing value is written, and it goes into the
                    // caller's TableDef, not into the clone.
                    if (TbFile.Text != Path.GetFileName(TableDef.RelDatasourceSpecs[0]))
                    {
                        TableDef.RelDatasourceSpecs[0] = TbFile.Text;
                    }
                }
            }
            else
            {
                _LanravanThemeItem.FileName = TbFile.Text;
            }
        }

        return _LanravanThemeItem;
    }

    /// <summary>
    /// The parameter hides the _wcfConnector field, so this method uses the connector passed in.
    /// </summary>
    public async Task<bool> SetDataAsync(WcfConnector _wcfConnector, bool propertyOnly = false)
    {
        // Properties-only mode makes name, comment and rights read-only.
        if (propertyOnly)
        {
            tbTitle.Text = "Properties".GetLocalized();
            tbName.IsReadOnly = true;
            tbComment.IsReadOnly = true;
            cmbRights.IsEnabled = false;
        }

        listLanravanThemeItems = await _wcfConnector.StarHelper.GetPublicDocs(selectedThemeItemType, true).ConfigureAwait(true);

        //remove item from list which equals selected item in dialog (only in public)
        if (selectedTheme.IsPublic)
        {
            for (int i = 0; i < listLanravanThemeItems.Count; i++)
            {
                if (listLanravanThemeItems[i].GroupId == selectedTheme.GroupId && listLanravanThemeItems[i].Caption.Equals(_LanravanThemeItem.Caption))
                {
                    listLanravanThemeItems.RemoveAt(i);
                    break;
                }
            }
        }

        SetIcon();
        return true;
    }

    public void SetEditLanguageInvisible()
    {
        BtnEditLanguage.Visibility = Visibility.Collapsed;
    }

    private bool CanExecute()
    {
        // The duplicate check runs first, so a name matching another document in the same group,
        // ignoring case, blocks saving even when other changes exist.
        if (selectedTheme.IsPublic)
        {
            var groupId = selectedTheme?.GroupId;

            foreach (var item in listLanravanThemeItems)
            {
                if (item.GroupId == groupId && item.Caption.Equals(tbName.Text, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
        }

        if (string.IsNullOrEmpty(tbName.Text))
        {
            return false;
        }

        // The comparison is case-sensitive, so renaming "report" to "Report" enables saving.
        if (!string.IsNullOrEmpty(tbName.Text) && !_LanravanThemeItem.Caption.Equals(tbName.Text))
        {
            return true;
        }

        if (IsModified)
        {
            return true;
        }

        if (userRights != _LanravanThemeItem.UserRights)
        {
            return true;
        }

        // Skipped when the clone has no file name; otherwise any difference from the text box
        // counts as a change.
        if (_LanravanThemeItem.FileName != null && this.hasFileInfo && !_LanravanThemeItem.FileName.Equals(TbFile.Text))
        {
            return true;
        }
        // For a public theme with additional visibility, saving is allowed even without changes.
        if (selectedTheme.IsPublic && GalmeVo.WPF.CommonControls.Helpers.UserInfosAcessHelper.IsAdditionalVisibilityTheme(selectedTheme.GroupId, _wcfConnector.ExtendedUserInfos))
        {
            return true;
        }
        return false;
    }

    private void ThemeEditDocument_Loaded(object sender, RoutedEventArgs e)
    {
        // Selecting the whole name lets the user overwrite it by typing immediately.
        tbName.Focus();
        tbName.SelectAll();
    }

    private void BtnOpenSQL_Info_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new OptionsControlRelDatasourceMsSql
        {
            TableDef = TableDef,
            StarHelper = _wcfConnector.StarHelper,
        };
        
        dialog.FillOptions();

        // The async dialog result is waited for synchronously, so this handler returns only after
        // the dialog closes.
        var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
            Content = dialog,
            DialogType = DialogType.AdHocPlugin3,
            Height = 580,
            Width = 620,
            CanMaximize = false,
            CanResize = false,
            CanExecuteOkFunc = dialog.CanExecute
        }).ConfigureAwait(true).GetAwaiter().GetResult();

        //Settings were saved
        if(result == DialogResult.OK)
        {
            // Replaces the whole spec array with the dialog's options and shows slot 5, matching
            // what the constructor displays.
            TableDef.RelDatasourceSpecs = dialog.GetOptions();
            this.TbFile.Text = dialog.TableDef.RelDatasourceSpecs[5];
            this.IsModified = true;
        }
    }

    /// <summary>
    /// The CSV dialog is also waited for synchronously; only the options are read asynchronously
    /// after OK.
    /// </summary>
    private async void BtnOpenCSVFile_Click(object sender, RoutedEventArgs e)
    {
        var optionsControlRelDatasourceDialog = new OptionsControlRelDatasource(forTheme: true)
        {
            StarHelper = _wcfConnector.StarHelper,
            TableDef = TableDef,
        };
        
        optionsControlRelDatasourceDialog.FillOptions(false);

        var dialogParams = new DialogPar
        {
            Content = optionsControlRelDatasourceDialog,
            DialogType = DialogType.AdHocPlugin3,
            Height = 580,
            Width = 620,
            CanMaximize = false,
            CanResize = false
        };

        var result = _dialogService.ShowDialogWithResultAsync(dialogParams).ConfigureAwait(true).GetAwaiter().GetResult();

        if (result == DialogResult.OK)
        {
            await optionsControlRelDatasourceDialog.GetOptionsAsync();
            // Shows the full path from spec slot 0, not just the file name. GetData then sees a
            // difference and writes it back.
            TbFile.Text = optionsControlRelDatasourceDialog.TableDef.RelDatasourceSpecs[0];
            IsModified = true;
        }
    }

    private void BtnOpenFile_Click(object sender, RoutedEventArgs e)
    {
        var filterValue = "AllFiles".GetLocalized();
        string filterDescription;
        
        // Excel types get four spreadsheet patterns plus "all files"; other types get only "all
        // files". Filter entries are "description|pattern" pairs.
        if (selectedThemeItemType.IsAnyOf(ELanravanThemeItemType.ExcelDocument, ELanravanThemeItemType.ExcelExec))
        {
            filterDescription = "LANRAVAN.xylona Sheet (*.xlsx)|*.xlsx|" +
                                "LANRAVAN.xylona Sheet (*.xls)|*.xls|" +
                                "LANRAVAN.xylona Sheet (*.xlsm)|*.xlsm|" +
                                "LANRAVAN.xylona Sheet (*.xlsb)|*.xlsb" +
                                $"|{filterValue} (*.*)|*.*";
        }
        else
        {
            filterDescription = $"{filterValue} (*.*)|*.*";
        }

        var ofd = new Microsoft.Win32.OpenFileDialog { Filter = filterDescription };

        if (ofd.ShowDialog() == true)
        {
            TbFile.Text = ofd.FileName;
            IsModified = true;
        }
    }

    private void cmbRights_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Ignores selections whose item has no EStarUserRights data context, keeping the previous
        // rights.
        if (sender is not ComboBox { SelectedItem: ComboBoxItem { DataContext: not null } selectedCmbIt }) return;

        if (selectedCmbIt.DataContext is not EStarUserRights tableUserRights)
            return;
        
        _LanravanThemeItem.UserRights = tableUserRights;
    }

    private void BtnEditLanguage_Click(object sender, RoutedEventArgs e)
    {
        // Slot 0 comes from the current name box; the remaining slots are copied from the caption
        // list starting at index 1.
        List<string> fullCaptionList = [..LanguagesHelper.CreateEmptyStrings()];
        fullCaptionList[0] = tbName.Text;

        var userLanguageIndex = _wcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex; 

        // If the user's language slot is empty, it is seeded with the current Caption so the
        // dialog shows it.
        if (userLanguageIndex <= _LanravanThemeItem.CaptionList.Length && string.IsNullOrEmpty(_LanravanThemeItem.CaptionList[userLanguageIndex]))
        {
            _LanravanThemeItem.CaptionList[userLanguageIndex] = _LanravanThemeItem.Caption;
        }

        for (var i = 1; i < _LanravanThemeItem.CaptionList.Length; i++)
        {
            fullCaptionList[i] = _LanravanThemeItem.CaptionList[i];
        }

        var editCaptionDialog = new EditCaptionsDialog(fullCaptionList, _starSettings, _dialogService, userLanguageIndex);
        editCaptionDialog.SetPlaceholderInvisible();

        var result = _dialogService.ShowDialogWithResultAsync(new DialogPar
        {
            Content = editCaptionDialog,
            DialogType = DialogType.UltimateDesigner2,
            Height = editCaptionDialog.CalculateHeight(),
            Width = 500,
            CanMaximize = false,
            CanResize = false,
        }).ConfigureAwait(true).GetAwaiter().GetResult();

        if (result == DialogResult.OK)
        {
            // The caption list is replaced wholesale. Caption is only set when still empty, and
            // the name box shows the entry for the user's language.
            var (caption, captionList) = editCaptionDialog.GetData();
            _LanravanThemeItem.CaptionList = captionList.ToArray();

            if (string.IsNullOrEmpty(_LanravanThemeItem.Caption))
            {
                _LanravanThemeItem.Caption = caption;
            }

            tbName.Text = _LanravanThemeItem.CaptionList[_wcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex];
            IsModified = true;
        }
    }

    private void tbComment_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Comment edits are stored in the clone immediately and mark the item modified.
        _LanravanThemeItem.Description = tbComment.Text;
        IsModified = true;
    }
}
