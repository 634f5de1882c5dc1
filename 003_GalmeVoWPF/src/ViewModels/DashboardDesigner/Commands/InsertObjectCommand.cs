/*
 * Inserts new controls into the dashboard page open in the designer, based on a string key passed
 * to Execute. Each key first picks a unique name with GetNextName. It then asks for name and
 * template (simple controls), for dimensions or subsets (lists, trees, combos), for a data cell
 * (data fields) or for menu groups (menus). For tables, tachos, graphs and maps it asks the user
 * to pick a published document instead. The defaultValue field carries the per-type defaults found
 * while naming over to the dialog step, so on those paths naming has to run before the dialog. A
 * path that completes raises the designer's objects-created event through RefreshPage, and
 * cancelling a dialog skips it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;

using Unity;

using VelnoNia;
using VelnoNia.PresInterfaces;

using CalvoVia.Controls;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.Controls.ItemObjects;

using GalmeVo.WPF.Wiring;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.LanravanComboTree;
using GalmeVo.WPF.Presentation.NativeControls;
using BelveRio.Infrastructure;
using CalvoVia.Functions;
using CalvoVia.Appearance;

using AppearanceDefaults = CalvoVia.Appearance.DefaultDashboardValues;
using CalvoVia.AllPower;
using GalmeVo.WPF.CommonControls.Controls.SingleDataField;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.Views.DashboardDesigner.Dialogs;
using GalmeVo.WPF.StaticHelpers;
using SolriNia.WPF.Controls;

using CalvoVia.Themes;
using Xceed.Wpf.Toolkit;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public partial class InsertObjectCommand : ASelectedObjectsCommand
    {
        private readonly IStarMainPage _starMainPage;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Per-type defaults from the general settings, or null. Execute resets it, GetNextName
        /// sets it as a side effect, and the dialog methods read it later, so it only holds for the
        /// insertion in progress.
        /// </summary>
        private AppearanceDefaults defaultValue = null;
        /// <summary>
        /// This container-resolved connector is used only for the default-values lookup; the dialog
        /// methods go through _starMainPage.WcfConnector instead.
        /// </summary>
        private IWcfConnector _wcfConnector = null;
        public InsertObjectCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents,
            DashboardDesignerSelectionManager selectionManager, IStarMainPage starMainPage) :
            base(starSettings, designerEvents, selectionManager)
        {
            _starMainPage = starMainPage;
            // Both services come from the global container rather than from the constructor, so
            // they must be registered there before this command is built.
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            _wcfConnector = WpfContainerManager.Container.Resolve<IWcfConnector>();
        }

        public override bool CanExecute(object parameter)
        {
            // Insertion is offered only while the designer is in insert mode; any other mode
            // disables the command.
            return _starSettings.DesignerMode == EDesignerMode.Insert;
        }

        public override void Execute(object parameter, object parameter2)
        {
        }

        /// <summary>
        /// Method to Insert new Objects to Page
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // The parameter is the command key, for example "AddButton"; a null or non-string
            // parameter makes the as-cast yield null, and the call then does nothing.
            string type = parameter as string;
            if (type != null)
            {
                // Cleared at the start; paths that name their object overwrite it again inside
                // GetNextName, with null when the type has no entry.
                defaultValue = null;
                string objectName;
                switch (type)
                {
                    // Simple controls only get a proposed name here; CallDialog4Name asks the user
                    // and creates the object.
                    case "AddButton":
                        objectName = GetNextName("Button", EObjectType.Button);
                        CallDialog4Name(EObjectType.Button, objectName);
                        break;
                    case "AddShape":
                        objectName = GetNextName("Shape", EObjectType.Shape);
                        CallDialog4Name(EObjectType.Shape, objectName);
                        break;
                    // List-like controls are pre-built with a size and the proposed name as text,
                    // then completed by the dimension dialog, which also assigns their Uid.
                    case "AddComboBox":
                        objectName = GetNextName("ComboBox", EObjectType.ComboBox);
                        ComboBaseObj comboObj = new ComboBaseObj()
                        {
                            ObjectType = EObjectType.ComboBox, ExpandNodeLevel = 0, Width = 120, Height = 25,
                            Name = objectName, Text = objectName
                        };
                        CallFilllDimensionDialog(EObjectType.ComboBox, comboObj);
                        break;
                    // Built like the combo box except that the elements button is switched on.
                    case "AddComboTree":
                        objectName = GetNextName("ComboTree", EObjectType.ComboTree);
                        ComboBaseObj combotreeObj = new ComboBaseObj()
                        {
                            ObjectType = EObjectType.ComboTree, ExpandNodeLevel = 0, Width = 120, Height = 25,
                            Name = objectName, Text = objectName, ShowElementsButton = true
                        };
                        CallFilllDimensionDialog(EObjectType.ComboTree, combotreeObj);
                        break;
                    case "AddListBox":
                        // The base name is "Listbox", so with no configured prefix and no list
                        // boxes on the page the first name is "Listbox1".
                        objectName = GetNextName("Listbox", EObjectType.Listbox);
                        ListBoxBaseObj listboxObj = new ListBoxBaseObj()
                            { ObjectType = EObjectType.Listbox, Width = 100, Height = 300, Name = objectName, Text = objectName };
                        CallFilllDimensionDialog(EObjectType.Listbox, listboxObj);
                        break;
                    case "AddCheckedListbox":
                        objectName = GetNextName("CheckedListbox", EObjectType.CheckedListBox);
                        CheckedListBoxBaseObj checkedListboxObj = new CheckedListBoxBaseObj()
                            { ObjectType = EObjectType.CheckedListBox, Width = 100, Height = 300, Name = objectName, Text = objectName };
                        CallFilllDimensionDialog(EObjectType.CheckedListBox, checkedListboxObj);
                        break;
                    case "AddStarMenu":
                        objectName = GetNextName("StarLightMenu", EObjectType.StarMenu);
                        // The menu gets its Uid here, because CallFillMenue creates the object
                        // from this same instance rather than from the dialog's result.
                        string uId = Funcs.UniqeID(true); 
                        MenuBaseObj menuObj = new MenuBaseObj()
                        {
                            Name = objectName, Text = objectName, Uid = uId
                        };
                        // The flag is true when the page name contains LAYOUT in any letter case,
                        // for example "MainLayout" becomes "MAINLAYOUT"; ToUpper without arguments
                        // uses the current culture.
                        DashboardDesignerHelper.BuildStandartMenu(menuObj,
                            _starMainPage.ActPage.PageName.Text.ToUpper().Contains("LAYOUT"));
                        CallFillMenue(menuObj);
                        break;
                    case "AddTree":
                        objectName = GetNextName("Tree", EObjectType.Tree);
                        TreeBaseObj treeObj = new TreeBaseObj()
                        { ObjectType = EObjectType.Tree, Width = 100, ExpandNodeLevel = 0, Name = objectName, Text = objectName, Height = 300 };
                        CallFilllDimensionDialog(EObjectType.Tree, treeObj);
                        break;
                    case "AddLabel":
                        objectName = GetNextName("Label", EObjectType.Label);
                        CallDialog4Name(EObjectType.Label, objectName);
                        break;
                    case "AddTextbox":
                        objectName = GetNextName("TextBox", EObjectType.TextBox);
                        CallDialog4Name(EObjectType.TextBox, objectName);
                        break;
                    case "AddDataField":
                        objectName = GetNextName("DataField", EObjectType.DataField);

                        // Unlike the other paths, the data field is created and given its defaults
                        // before its dialog opens. If that dialog is cancelled, the object exists
                        // but no objects-created event is raised for it.
                        string uDataFieldId = Funcs.UniqeID(true); 
                        string[] cp = { objectName };
                        DataFieldBaseObj dfbObj = new DataFieldBaseObj()
                        {
                            Name = objectName, Captions = cp, Uid = uDataFieldId, Width = 120, Height = 25,
                            ObjectType = EObjectType.DataField
                        };
                        IStarObj sOb = DashboardDesignerHelper.NewObject(EObjectType.DataField, dfbObj);
                        // Repeats the lookup that GetNextName just made for DataField on the same
                        // connector.
                        defaultValue = _wcfConnector.StarGenSettings.DefaultDashboardValuesList?
                            .FirstOrDefault(x => (x.ObjectType == EObjectType.DataField));
                        // A null template name skips the template step in SetTemplate, so only the
                        // defaults apply.
                        SetTemplate(sOb, null, defaultValue);
                        CallSingleDataFieldDialog(sOb, dfbObj);
                        break;
                    case "AddRichTextbox":
                        objectName = GetNextName("RichTextBox", EObjectType.RichTextBox);
                        CallDialog4Name(EObjectType.RichTextBox, objectName);
                        break;
                    case "AddCheckBox":
                        objectName = GetNextName("CheckBox", EObjectType.CheckBox);
                        CallDialog4Name(EObjectType.CheckBox, objectName);
                        break;
                    case "AddLanravanToggle":
                        objectName = GetNextName("Toggle", EObjectType.Toggle);
                        CallDialog4Name(EObjectType.Toggle, objectName);
                        break;

                    // Published documents skip naming here, and the name is chosen only after a
                    // document is picked. InsertExistingDocument is async void, so Execute can
                    // return before that flow finishes.
                    case "AddExistTable":
                        InsertExistingDocument(ELanravanThemeItemType.TableArea, EObjectType.TableArea);
                        break;
                    case "AddExistTacho":
                        InsertExistingDocument(ELanravanThemeItemType.Tacho, EObjectType.TachoArea);
                        break;
                    case "AddExistGraphic":
                        InsertExistingDocument(ELanravanThemeItemType.Graph, EObjectType.GraphArea);
                        break;
                    case "AddExistMap":
                        InsertExistingDocument(ELanravanThemeItemType.Map, EObjectType.MapArea);
                        break;
                    
                    default:
                        // An unmatched key is reported back in an info dialog.
                        ShowMessageProperty(type);
                        break;
                }
            }
        }


        private void ShowMessage(string missingObject)
        {
                DialogPar dlgPar = new DialogPar()
                {
                    Content = "Methode '" + missingObject + "' is not defined yet",
                    DialogType = DialogType.Ok, DialogIcon = DialogIcon.Info, CanResize = false, CanMaximize = false, Width = 400,
                    Height = 200
                };
                _dialogService.ShowDialogWithResultAsync(dlgPar);
        }

        private void ShowMessageProperty(string missingObject)
        {
            // Shows the key in an OK-only info dialog; the returned task is not awaited, so the
            // caller continues at once.
            DialogPar dlgPar = new DialogPar()
            {
                Content = "Name '" + missingObject + "' is not correct defined in code behind.",
                DialogType = DialogType.Ok, DialogIcon = DialogIcon.Info, CanResize = false, CanMaximize = false, Width = 400,
                Height = 200
            };
            _dialogService.ShowDialogWithResultAsync(dlgPar);
        }

        /// <summary>
        /// Get all already taken names in the actual page
        /// </summary>
        /// <returns>All already taken names in the actual page</returns>
        private List<string> GetAllNames()
        {
            // Collects every object's name on the active page in page order, duplicates included.
            // Entries must be StarObj instances for the cast in the foreach.
            List<string> names = new List<string>();
            foreach (StarObj actObj in _starMainPage.ActPage)
            {
                names.Add(actObj.PresObj.Name);
            }
            return names;
        }

        /// <summary>
        /// Get the new name of a controll which will be inserted to the actual page
        /// </summary>
        /// <param name="name">Name of the new control</param>
        /// <param name="type">Object type of the new control</param>
        /// <returns></returns>
        private string GetNextName(string name, EObjectType type)
        {
            // Besides returning a name, this overwrites defaultValue with the settings entry for
            // the type, or with null when there is none or the list is null.
            string newName;
            int iCount = 1;
            defaultValue = _wcfConnector.StarGenSettings.DefaultDashboardValuesList?
                .FirstOrDefault(x => (x.ObjectType == type));
            // A non-empty configured prefix replaces the base name given by the caller.
            if (defaultValue != null && !string.IsNullOrEmpty(defaultValue.Prefix))
            {
                name = defaultValue.Prefix;
            }

            // The counter starts one past the number of objects of this type on the page; for
            // example, two buttons give a first try of "Button3".
            foreach (IStarObj starObj in _starMainPage.ActPage)
            {
                if (((StarObj)starObj).PresObj.ObjectType == type)
                    iCount++;
            }
            // While the candidate is taken by any object of any type, the counter rises; for
            // example, if "Button3" exists the result is "Button4". The comparison is exact and
            // case-sensitive, and the loop ends because the page holds finitely many names.
            while (true)
            {
                newName = name + iCount;
                if ((from starObj in _starMainPage.ActPage where starObj.PresObj.Name == newName select starObj).Count() == 0)
                    return newName;
                iCount++;
            }
        }

        /// <summary>
        /// Method which refreshes the actual page after insertion of a new element
        /// </summary>
        /// <param name="newObject"></param>
        private void RefreshPage(IStarObj newObject)
        {
            // Raises the designer's objects-created event for the new object; the insert paths
            // call this only once the object is fully set up.
            _designerEvents.InvokeObjectsCreated(newObject);
        }
        
        
        #region Dialog calls

        public void SetTemplate(IStarObj newObject, string templateName, DefaultDashboardValues defaultValue = null)
        {
            // Defaults are applied first and a named template second. The template's appearance
            // therefore replaces the default appearance, while the enabled, visible and printing
            // flags from the defaults stay.
            if (defaultValue != null)
            {
                // The default appearance is assigned through Clone() rather than by reference.
                newObject.PresObj.PresAppearance = defaultValue.PresAppearance.Clone();
                newObject.PresObj.Enabled = defaultValue.IsEnabled;
                newObject.PresObj.Visible = defaultValue.IsVisible;
                newObject.PresObj.Printable = defaultValue.IsPrintable;
                newObject.PresObj.PrintableIfHidden = defaultValue.IsInvisibleOnPrinting;
            }
            if (!String.IsNullOrEmpty(templateName))
            {
                // The appearance is looked up by AppKey in the project's appearances. When none
                // matches, or the list is null, PresAppearance ends up null while the key is still
                // set.
                newObject.PresObj.PresAppearanceKey = templateName;
                newObject.PresObj.PresAppearance = _starMainPage.PresProject.PresAppearances
                    ?.Where(x => x.AppKey == templateName).FirstOrDefault();
            }
            // Runs on every call, with or without defaults or template; a newObject that is not a
            // StarObj is passed on as null.
            DashboardDesignerHelper.UpdateSelectedObjectAppearance(newObject as StarObj);
        }

        /// <summary>
        /// Asks for the name and caption of a new simple object (and for a shape its form), then
        /// creates it with the type's defaults and the chosen template and puts it on the page.
        /// Cancelling inserts nothing.
        /// </summary>
        /// <param name="objectType">objectType for new object</param>
        /// <param name="objectName">proposed unique name</param>
        private void CallDialog4Name(EObjectType objectType, string objectName)
        {
            Ask4NameDialog ask4NameDialog = new Ask4NameDialog(objectName, objectType, defaultValue);
            // The dialog receives the page names collected fresh for this call.
            ask4NameDialog.ListOfExists = GetAllNames();
            ask4NameDialog.SetData(_starMainPage as StarMainPage, null);
            // GetResult blocks until the dialog closes, so the rest of the method runs with the
            // user's choice. The dialog's own CanExecute enables OK. Shapes get a larger dialog,
            // 480 by 280 instead of 420 by 250.
            DialogResult result = _dialogService.ShowDialogWithResultAsync(new DialogPar
            {
                Content = ask4NameDialog,
                DialogType = DialogType.OkCancel,
                CanExecuteOkFunc = ask4NameDialog.CanExecute,
                IsOkButtonDefault = true,
                Height = objectType == EObjectType.Shape ? 280 : 250,
                Width = objectType == EObjectType.Shape ? 480 : 420,
                CanResize = false,
                CanMaximize = false,
            }).ConfigureAwait(true).GetAwaiter().GetResult();
            if (result != DialogResult.Ok)
            {
                return;
            }

            // A shape is built from its outline, so it is handed over with the chosen form.
            ShapeBaseObj shape = objectType == EObjectType.Shape ? new ShapeBaseObj(ask4NameDialog.ObjectName, null, ask4NameDialog.ObjectText, 0, 0, 600, 500) { PathData = ask4NameDialog.PathData } : null;
            // Non-shape types pass null as base object and rely on the name and caption arguments;
            // a null result inserts nothing.
            IStarObj starObj = DashboardDesignerHelper.NewObject(objectType, shape, ask4NameDialog.ObjectName, ask4NameDialog.ObjectText);
            if (starObj == null)
            {
                return;
            }
            // The template chosen in the dialog is laid over the defaultValue that GetNextName
            // found before the dialog opened.
            SetTemplate(starObj, ask4NameDialog.SelectedTemplate, defaultValue);
            RefreshPage(starObj);
        }

        /// <summary>
        /// Method for single dataField to fill by visibility of
        /// </summary>
        /// <param name="starObj">starObj</param>
        private void CallSingleDataFieldDialog(IStarObj starObj, DataFieldBaseObj dataFieldBaseObj)
        {
            // All dimensions and views of the current database are loaded before the dialog opens,
            // for the navigator to choose from.
            StarDims availableDims = _starMainPage.WcfConnector.GetAllDimsAndViews(_starMainPage.WcfConnector.DatabaseName);
            SingleDataFieldTreeNavigator control = new SingleDataFieldTreeNavigator(
                dataFieldBaseObj.StarDataCell, availableDims, 
                _starMainPage.WcfConnector.StarHelper, _starMainPage.WcfConnector.DatabaseName);
            control.StarGenSettings = _starMainPage.WcfConnector.StarGenSettings;
            DialogPar dlgPar = new DialogPar()
            {
                Content = control, DialogType = DialogType.OkCancel, CanDownSize = false, CanMaximize = false,
                Width = 930, Height = 660
            };
            // Blocks until the dialog closes; on cancel the object stays as built in Execute and
            // no event is raised.
            DialogResult retVal = _dialogService.ShowDialogWithResultAsync(dlgPar).ConfigureAwait(true).GetAwaiter().GetResult();
            if (retVal == DialogResult.Ok)
            {
                // UpdateOptions runs before CurrentCell is read, and the cell is then stored on
                // the base object.
                control.UpdateOptions();
                dataFieldBaseObj.StarDataCell = control.CurrentCell;
                // The caption text is cleared. The live DataField then shows "####" when the cell
                // has every dimension set, or the localized NotDefined text otherwise; a control
                // that is not a DataField skips this step.
                dataFieldBaseObj.Text = "";
                DataField singleDatafield = starObj.GetSilverlightControlOriginalFe() as DataField;
                if (singleDatafield != null)
                {
                    if (_starMainPage.WcfConnector.StarHelper.StarDataCellAllDimensionsAreSet(dataFieldBaseObj.StarDataCell))
                        singleDatafield.Text = @"####";
                    else
                        singleDatafield.Text = "NotDefined".GetLocalized();
                }
                RefreshPage(starObj);
            }
        }

        /// <summary>
        /// Method for objects which়s member must be filled with Dimensions or Subsets
        /// </summary>
        /// <param name="_objectType">objectType for new object</param>
        /// <param name="basisObj">partly filled object</param>
        private void CallFilllDimensionDialog(EObjectType _objectType, ItemsBasisObj basisObj)
        {
            // Every list-like object gets a fresh Uid here, replacing any the caller set.
            basisObj.Uid = Funcs.UniqeID(true);
            FillDimsOrSubset control = new FillDimsOrSubset(basisObj, (_starMainPage as StarMainPage),
                _starMainPage.WcfConnector.StarHelper);
            DialogPar dlgPar = new DialogPar()
            {
               Content = control, DialogType = DialogType.OkCancel, CanDownSize = false, CanMaximize = false,
                Width = 800, Height = 600, CanExecuteOkFunc = control.canExecute
            };
            // Blocks until the dialog closes, and OK is enabled only while control.canExecute
            // allows it. Cancel, or a null result from GetData, inserts nothing.
            DialogResult retVal = _dialogService.ShowDialogWithResultAsync(dlgPar).ConfigureAwait(true).GetAwaiter().GetResult();
            if (retVal == DialogResult.Ok)
            {
                ItemsBasisObj newObj = control.GetData();
                if (newObj != null)
                {
                // The object is built from GetData's result, not from basisObj; the empty template
                // name means only defaultValue is applied.
                IStarObj starObj = DashboardDesignerHelper.NewObject(_objectType, newObj);
                SetTemplate(starObj, string.Empty, defaultValue);
                RefreshPage(starObj);
                    // After the event, the wrapped control is filled according to its concrete
                    // type, tried in this order: tree, list box, combo box, combo tree, checked
                    // list box. The first match wins, and an unmatched type is left unfilled.
                    StarObj actPage = starObj as StarObj;
                    if (actPage != null)
                    {
                        Tree tree = actPage.SilverlightControlWrappedFe as Tree;
                        if (tree != null)
                        {
                            TreeBaseObj to = actPage.PresObj as TreeBaseObj;
                            if (to != null) tree.FillUserControl(actPage, to.StarDim);
                        }
                        else
                        {
                            ListBox listbox = actPage.SilverlightControlWrappedFe as ListBox;
                            if (listbox != null)
                            {
                                ListBoxBaseObj listboxBaseObj = actPage.PresObj as ListBoxBaseObj;
                                if (listboxBaseObj != null) listbox.FillUserControl(actPage, listboxBaseObj.StarDim);
                            }
                            else
                            {
                                ComboBoxEx combobox = actPage.SilverlightControlWrappedFe as ComboBoxEx;
                                if (combobox != null)
                                {
                                    ComboBaseObj comboboxObj = actPage.PresObj as ComboBaseObj;
                                    if (comboboxObj != null)
                                    {
                                        // Only the combo box branch assigns StarDim and ItemInfos
                                        // from the dialog result onto its presentation object
                                        // before filling.
                                        comboboxObj.StarDim = newObj.StarDim;
                                        comboboxObj.ItemInfos = newObj.ItemInfos;
                                        combobox.FillUserControl(actPage, comboboxObj.StarDim);
                                    }
                                }
                                else
                                {
                                    LanravanComboTree combotree = actPage.SilverlightControlWrappedFe as LanravanComboTree;
                                    if (combotree != null)
                                    {
                                        ComboBaseObj combotreeObj = actPage.PresObj as ComboBaseObj;
                                        if (combotreeObj != null)
                                        {
                                            // The combo tree fills from the object's ItemsObj and
                                            // connector as well as from the dimension.
                                            combotree.FillUserControl(actPage,
                                                actPage.ItemsObj, combotreeObj.StarDim,
                                                actPage.WcfConnector);
                                        }
                                    }
                                    else
                                    {
                                        CheckedListBox checkedListbox = actPage.SilverlightControlWrappedFe as CheckedListBox;
                                        if (checkedListbox != null)
                                        {
                                            CheckedListBoxBaseObj checkedListboxObj = actPage.PresObj as CheckedListBoxBaseObj;
                                            if (checkedListboxObj != null)
                                            {
                                                checkedListbox.FillUserControl(actPage,
                                                checkedListboxObj.StarDim);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Being async void, this cannot be awaited by Execute. Any exception from the
        /// select-and-create flow is caught here, and its message is shown in an info dialog.
        /// </summary>
        private async void InsertExistingDocument(ELanravanThemeItemType eLanravanThemeItemType, EObjectType objType)
        {
            try
            {
                await CallDocumentSelectDialogAsync(eLanravanThemeItemType, objType).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                DialogPar dlgPar = new DialogPar()
                {
                    Content = ex.Message,
                    DialogType = DialogType.Ok, DialogIcon = DialogIcon.Info, CanResize = false, CanMaximize = false, Width = 400,
                    Height = 200
                };
                await _dialogService.ShowDialogWithResultAsync(dlgPar).ConfigureAwait(true);
            }
        }

        private async Task<bool> CallDocumentSelectDialogAsync(ELanravanThemeItemType eLanravanThemeItemType, EObjectType objType)
        {
            DocumentSelectControl lcSearchControl = new DocumentSelectControl();
            lcSearchControl.Init();
            // The public documents of the given theme item type are fetched before the dialog
            // opens.
            List<LanravanThemeItem> items = await _starMainPage.WcfConnector.StarHelper.GetPublicDocs(eLanravanThemeItemType, false);
            // Sorted by caption with ordinal comparison, which is case-sensitive: "Budget",
            // "Sales", "assets" stay in that order because uppercase letters sort before
            // lowercase. A null list throws here and ends in the error dialog of
            // InsertExistingDocument.
            items.Sort((pmThemeItem1, pmThemeItem2) => string.Compare(pmThemeItem1.Caption, pmThemeItem2.Caption, StringComparison.Ordinal));
            lcSearchControl.SetData(eLanravanThemeItemType, items);
            DialogPar dlgPar = new DialogPar()
            {
                Content = lcSearchControl, Width = 600, Height = 600, IsOkButtonDefault = true,
                DialogType = DialogType.OkCancel, 
                CanExecuteOkFunc = () => { return lcSearchControl.SelectedThemeItem != null; }
            };
            // Blocks until the dialog closes; cancelling returns true without inserting anything.
            DialogResult retVal = _dialogService.ShowDialogWithResultAsync(dlgPar).ConfigureAwait(true).GetAwaiter().GetResult();
            if (retVal == DialogResult.Ok)
            {
                // The name is chosen only after the user confirms. This also sets defaultValue,
                // but the creation step does not read it.
                string nextName = GetNextName($"{CalvoVia.Functions.EnumUtils.FirstName(objType)}", objType);
                // The wait cursor covers the server round trip and the creation. It is reset
                // when CreateExistingLanravanObjectAsync returns or throws.
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    LanravanThemeItem item = lcSearchControl.SelectedThemeItem;
                    await CreateExistingLanravanObjectAsync(item.ResourceID, item.Caption, objType, nextName).ConfigureAwait(true);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
            // True comes back on every path that does not throw, so the result does not tell a
            // cancel from an insert.
            return true;
        }

        private async Task<bool> CreateExistingLanravanObjectAsync(string mikobjresid, string lanravanObjCaption,
            EObjectType eObjectType, string nextName)
        {
            GalmeVo.WPF.Presentation.Controls.StarLightLanravanObj lanravanObj = new GalmeVo.WPF.Presentation.Controls.StarLightLanravanObj
            {
                ResourceID = mikobjresid, ResourceCaption = lanravanObjCaption, ObjectType = eObjectType
            };
            bool isDone;
            // GetAllPowerInfos reports through isDone whether the request could be built. When it
            // is false, or the server returns null, nothing is inserted.
            AllPowerInfos inf = ((StarMainPage)_starMainPage).GetAllPowerInfos(lanravanObj, out isDone);
            if (isDone)
            {
                AllPowerResult result = await _starMainPage.WcfConnector.GetAllPowerAsync(inf);
                if (result != null)
                {
                    CalvoVia.Controls.LanravanObjects.LanravanObjBaseObj lanravanObjBaseObj = null;
                    // The area types are the plain types under another name; each maps to its base
                    // object, filled with the matching definition from the result. Any other type
                    // leaves the base object null.
                    switch (eObjectType)
                    {
                        case EObjectType.Graph:
                            lanravanObjBaseObj = new CalvoVia.Controls.Graph.GraphBaseObj()
                            {
                                Name = nextName, Text = nextName,
                                Width = 500, Height = 500,
                                ResourceID = mikobjresid,
                                GraphDef = result.GraphDef
                            };
                            break;
                        case EObjectType.Table:
                            lanravanObjBaseObj = new CalvoVia.Controls.Table.TableBaseObj()
                            {
                                Name = nextName, Text = nextName,
                                Width = 500, Height = 500,
                                ResourceID = mikobjresid,
                                TableDef = result.TableDef
                            };

                            break;
                        case EObjectType.Map:
                            lanravanObjBaseObj = new CalvoVia.Controls.Map.MapBaseObj()
                            {
                                Name = nextName, Text = nextName,
                                Width = 500, Height = 500,
                                ResourceID = mikobjresid,
                                MapDef = result.MapDef
                            };
                            break;
                        case EObjectType.Tacho:
                            lanravanObjBaseObj = new CalvoVia.Controls.Tacho.TachoBaseObj()
                            {
                                Name = nextName, Text = nextName,
                                Width = 500, Height = 500,
                                ResourceID = mikobjresid,
                                TachoDef = result.TachoDef
                            };
                            break;
                    }
                    // With any type outside the switch the base object stays null, and
                    // NewObjectAsync receives null.
                    IStarObj starObj = await DashboardDesignerHelper.NewObjectAsync(eObjectType, lanravanObjBaseObj);
                    if (starObj != null)
                    {
                        // The requested type is written back onto the created object.
                        starObj.PresObj.ObjectType = eObjectType;
                        // A non-empty document caption replaces the generated name as the display
                        // text.
                        if (!string.IsNullOrEmpty(lanravanObjCaption))
                        {
                            starObj.PresObj.Text = lanravanObjCaption;
                        }

                        CalvoVia.Controls.LanravanObjects.LanravanObjBaseObj lanravanBaseObj = starObj.PresObj as CalvoVia.Controls.LanravanObjects.LanravanObjBaseObj;
                        if (lanravanBaseObj != null)
                        {
                            lanravanBaseObj.ResourceID = mikobjresid;
                            lanravanBaseObj.ResourceCaption = lanravanObjCaption;
                            // The live object is linked to the resource, given the presentation
                            // Uid and recalculated before the event is raised. A null resource id,
                            // or a presentation object of another type, ends without the event.
                            if (mikobjresid != null)
                            {
                                starObj.LanravanObj.ResourceID = mikobjresid;
                                starObj.LanravanObj.ResourceCaption = lanravanObjCaption;
                                starObj.LanravanObj.Uid = starObj.PresObj.Uid;
                                starObj.LanravanObj.ResourceID = mikobjresid;
                                starObj.LanravanObj.Recalc("CreateNewObject", true, false);
                                RefreshPage(starObj);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Method for objects which়s member must be filled with Menuitems
        /// </summary>
        /// <param name="menuBaseObj">partly filled object</param>
        private void CallFillMenue(MenuBaseObj menuBaseObj)
        {
            FillMenu control = new FillMenu(menuBaseObj, (_starMainPage as StarMainPage));
            DialogPar dlgPar = new DialogPar()
            {
                Content = control, DialogType = DialogType.OkCancel, CanDownSize = false, CanMaximize = false,
                IsOkButtonDefault = true, Width = 800, Height = 600, 
            };
            DialogResult retVal = _dialogService.ShowDialogWithResultAsync(dlgPar).ConfigureAwait(true).GetAwaiter().GetResult();
            if (retVal == DialogResult.Ok)
            {
                // Only groups, orientation, hover and device-hiding flags are copied from
                // GetData's result onto menuBaseObj, so the name, text and Uid set in Execute are
                // kept.
                MenuBaseObj newObj = control.GetData();
                if (newObj != null)
                {
                    menuBaseObj.Groups = newObj.Groups;
                    menuBaseObj.Vertical = newObj.Vertical;
                    menuBaseObj.ExpandOnHover = newObj.ExpandOnHover;
                    menuBaseObj.HideOnIPhone = newObj.HideOnIPhone;
                    menuBaseObj.HideOnIPad = newObj.HideOnIPad;

                    // Size follows the group count, at position 50,50. Vertical menus are 140 wide
                    // and 35 per group high, so 4 groups give 140 by 140. Horizontal menus are 100
                    // per group wide and 50 high, so 4 groups give 400 by 50.
                    if (menuBaseObj.Vertical)
                    {
                        menuBaseObj.Left = menuBaseObj.Top = 50;
                        menuBaseObj.Width = 140;
                        menuBaseObj.Height = newObj.Groups.Count*35;
                    }
                    else
                    {
                        menuBaseObj.Width = newObj.Groups.Count*100;
                        menuBaseObj.Height = 50;
                        menuBaseObj.Left = menuBaseObj.Top = 50;
                    }
                    // The object is created from the original instance and then given only the
                    // defaults, since the template name is empty.
                    IStarObj starObj = DashboardDesignerHelper.NewObject(EObjectType.StarMenu, menuBaseObj);
                    SetTemplate(starObj, string.Empty, defaultValue);
                    RefreshPage(starObj);
                }
            }
        }
        #endregion
    }
}
