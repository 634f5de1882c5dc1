/*
 * Code-behind for the tab that manages the project's template formats, the PresAppearance entries
 * whose AppKey names each one. Each handler reads the view model from DataContext, changes
 * StarMainPage.PresProject.PresAppearances, refreshes the combo through UpdateCombo and sets
 * DashboardDesignerHelper.Changed. New, rename and delete act only after their dialog returns Ok,
 * and duplicate acts at once. Delete also records a history entry and resets objects that used the
 * format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.Views.DashboardDesigner.Other;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using Unity;

namespace GalmeVo.WPF.Views.DashboardDesigner.Tabs;

/// <summary>
/// Interaction logic for TemplateFormatsTab.xaml
/// </summary>
public partial class TemplateFormatsTab : UserControl
{
    private readonly IDialogService _dialogService;

    public TemplateFormatsTab()
    {
        InitializeComponent();
        
        // The dialog service comes from the Unity container when the control is built, and every
        // handler reuses it.
        _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
    }

    /// <summary>
    /// This is null unless DataContext is a DashboardTemplateFormatsTabViewModel; the handlers use
    /// it with ! and need that binding in place.
    /// </summary>
    private DashboardTemplateFormatsTabViewModel? dashboardTemplateFormatsTabViewModel => DataContext as DashboardTemplateFormatsTabViewModel;

    private void BtnNewFormat_Click(object sender, RoutedEventArgs e)
    {
        // The proposal is based on the current count, e.g. 4 formats give TFormat5; the name
        // actually used is read back from the dialog after Ok.
        string newFormatName = $"TFormat{dashboardTemplateFormatsTabViewModel!.TemplateFormatsCount + 1}";
            
        SimpleAddOrRename simpleAddOrRename = new("NewFormatTooltip");
            
        List<string> listeAppearanceKeys = [];

        // With a null list, null > 0 is false, so the key list stays empty instead of throwing.
        if (dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances?.Count > 0)
        {
            foreach (var presAppearance in dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances)
            {
                listeAppearanceKeys.Add(presAppearance.AppKey);
            }
        }

        simpleAddOrRename.Init(newFormatName, false);
        // The control gets every existing key, and its CanExecuteOkFunc is passed to the dialog
        // below.
        simpleAddOrRename.SetData(listeAppearanceKeys, -1);

        var dialog = new DialogPar
        {
            Content = simpleAddOrRename, 
            DialogType = DialogType.CancelOk, 
            IsOkButtonDefault = true, 
            CanDownSize = false, 
            CanMaximize = false, 
            Width = 450, 
            Height = 200, 
            CanExecuteOkFunc = simpleAddOrRename.CanExecuteOkFunc
        };

        // GetResult blocks until the dialog closes, and only an Ok result adds the format.
        if (_dialogService.ShowDialogWithResultAsync(dialog).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
        {
            newFormatName = simpleAddOrRename.GetData();
            PresAppearance newFormat = new()
            {
                AppKey = newFormatName,
            };

            // A project without a list gets one here, so its first format can be added.
            dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances ??= [];
            dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances.Add(newFormat);

            dashboardTemplateFormatsTabViewModel.UpdateCombo(newFormatName);

            DashboardDesignerHelper.Changed = true;
        }
    }

    private void BtnDelFormat_Click(object sender, RoutedEventArgs e)
    {
        var formatName = dashboardTemplateFormatsTabViewModel!.SelectedTemplate.AppKey;
        string removeTemplateFormat = "RemoveTemplate".GetLocalized();
        // The format counts as in use if an object on the current page stores its key or, failing
        // that, an object on the layout page has an appearance with that key.
        bool diff = dashboardTemplateFormatsTabViewModel.StarMainPage.ActPage.PresPage.PageObjects.Where(x => x.PresAppearanceKey == formatName).Any();
        if (!diff)
        {
            foreach (var starObj in dashboardTemplateFormatsTabViewModel.StarMainPage.GetLayoutPage())
            {
                if (starObj.PresObj.PresAppearance.AppKey == formatName)
                {
                    diff = true;
                    break;
                }
            }
        }
        string question = string.Empty;
        if (diff)
        {
            question = "ChangeUsedTemplateKey".GetLocalized() + "\n";
        }
        // The localized text is filled with the format name, and the in-use warning comes first on
        // its own line.
        question += string.Format(removeTemplateFormat, formatName);
        var dialog = new DialogPar{Content = question, DialogType = DialogType.YesNo, IsOkButtonDefault = false, CanDownSize = false, CanMaximize = false, DialogIcon = DialogIcon.Question, Width = 400, Height = 250};

        if (_dialogService.ShowDialogWithResultAsync(dialog).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
        {
            DashboardHistory? act = null;
            // The ?? -1 covers a null list and FindIndex gives -1 for a missing key; both skip
            // removal and history.
            int index = dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances?.FindIndex(x => x.AppKey == formatName) ?? -1;
            if (index >= 0)
            {
                // The history entry gets the appearance before it is removed; act stays null
                // otherwise, and the later Add calls are skipped.
                act = dashboardTemplateFormatsTabViewModel._dashboardDesignerMenuViewModel.InsertHistory(DashboardHistoryWork.RemoveTemplate,
                    dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances[index]);
                dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances.RemoveAt(index);
            }

            dashboardTemplateFormatsTabViewModel.UpdateCombo(null);

            // Both pages are walked again; each match gets a new PresAppearance, its shown control
            // is adjusted to it, and its AAGuid goes into the history entry.
            if (diff)
            {
                int count = 0;
                foreach (StarObj starObj in dashboardTemplateFormatsTabViewModel.StarMainPage.ActPage)
                {
                    if (starObj.PresObj.PresAppearance.AppKey == formatName)
                    {
                        starObj.PresObj.PresAppearance = new PresAppearance();
                        if (starObj.SilverlightControlOriginalFe is CommonControls.Controls.IStandardLanravanControl control)
                        {
                            control.AdjustToPresAppearance(starObj.PresObj.PresAppearance);
                        }
                        count++;
                        act?.Add(starObj.AAGuid);
                    }
                }

                foreach (var starObj in dashboardTemplateFormatsTabViewModel.StarMainPage.GetLayoutPage())
                {
                    if (starObj.PresObj.PresAppearance.AppKey == formatName)
                    {
                        starObj.PresObj.PresAppearance = new PresAppearance();
                        if (starObj.SilverlightControlOriginalFe is CommonControls.Controls.IStandardLanravanControl control)
                        {
                            control.AdjustToPresAppearance(starObj.PresObj.PresAppearance);
                        }
                        count++;
                        act?.Add(starObj.AAGuid);
                    }
                }

                if (act != null)
                {
                    // The count covers both pages, e.g. TFormat2 and 3 when three objects used it.
                    act.InfoText = string.Format("ObjectWithDeletedTemplate".GetLocalized(), formatName, count);
                }
            }

            DashboardDesignerHelper.Changed = true;
        }
    }

    private void BtnDublicateFormat_Click(object sender, RoutedEventArgs e)
    {
        // Same naming rule as for a new template; the number is raised until the key is unused.
        int formatNumber = dashboardTemplateFormatsTabViewModel!.TemplateFormatsCount + 1;
        // With 3 formats and TFormat4 taken, the number rises to 5 and the copy is named TFormat5.
        while (dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances.Any(x => x.AppKey == $"TFormat{formatNumber}"))
        {
            formatNumber++;
        }
        string newFormatName = $"TFormat{formatNumber}";

        // The clone of the selected template gets the new key and is appended to the list.
        PresAppearance copy = ProtobufHelper.Clone(dashboardTemplateFormatsTabViewModel.SelectedTemplate);
        copy.AppKey = newFormatName;

        dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances.Add(copy);

        dashboardTemplateFormatsTabViewModel.UpdateCombo(newFormatName);

        DashboardDesignerHelper.Changed = true;
    }

    private void BtnRenameFormat_Click(object sender, RoutedEventArgs e)
    {
        var oldName = dashboardTemplateFormatsTabViewModel!.SelectedTemplate.AppKey;
        // This query is deferred and covers only the current page; each Count() and foreach runs
        // it again.
        var objects = dashboardTemplateFormatsTabViewModel.StarMainPage.ActPage.PresPage.PageObjects.Where(x => x.PresAppearanceKey == oldName);

        dashboardTemplateFormatsTabViewModel._selectionManager.ClearSelection();

        SimpleAddOrRename simpleAddOrRename = objects.Count() > 0 ? new SimpleAddOrRename("RenameExtFormatCaption", objects.Count()) : new SimpleAddOrRename("RenameFormatCaption");

        List<string> listeAppearanceKeys = [];

        if (dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances?.Count > 0)
        {
            listeAppearanceKeys.AddRange(dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances.Cast<PresAppearance>().Select(presAppearance1 => presAppearance1.AppKey));
        }

        simpleAddOrRename.Init(oldName, false);
        simpleAddOrRename.SetData(listeAppearanceKeys, -1);

        var dialog = new DialogPar { Content = simpleAddOrRename, DialogType = DialogType.YesNo, 
            CanDownSize = false, CanMaximize = false, Width = 500, Height = 200, CanExecuteOkFunc = simpleAddOrRename.CanExecuteOkFunc};

        if (_dialogService.ShowDialogWithResultAsync(dialog).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.Ok)
        {
            string newFormatName = simpleAddOrRename.GetData();

            // If page objects use the format, each one's appearance key and key field get the new
            // name; otherwise the project entry with the old key is renamed.
            if (objects.Count() > 0)
            {
                foreach (var obj in objects)
                {
                    obj.PresAppearance.AppKey = newFormatName;
                    obj.PresAppearanceKey = newFormatName;
                }
            }
            else
            {
                dashboardTemplateFormatsTabViewModel.StarMainPage.PresProject.PresAppearances!.First(x=> x.AppKey == oldName).AppKey = newFormatName;  
            }

            dashboardTemplateFormatsTabViewModel.UpdateCombo(newFormatName);

            DashboardDesignerHelper.Changed = true;
        }
    }

    private void BtnInfoFormat_Click(object sender, RoutedEventArgs e)
    {
        // TemplatesInfo needs the concrete StarMainPage, so the page is cast, and Init runs before
        // the dialog shows it.
        TemplatesInfo templatesInfo = new((StarMainPage)dashboardTemplateFormatsTabViewModel!.StarMainPage);
        templatesInfo.Init();

        var dialog = new DialogPar { Content = templatesInfo, DialogType = DialogType.Ok, CanDownSize = false, CanMaximize = false, Width = 700, Height = 550};

        // The task is discarded, so the handler returns without waiting for the dialog to close.
        _ = _dialogService.ShowDialogWithResultAsync(dialog).ConfigureAwait(true);
    }
}
