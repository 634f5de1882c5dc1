/*
 * Binds dashboard object models to their WPF controls and supplies dialog, refresh and save
 * helpers for editing them. The constructor resolves the dialog, dispatcher and settings services
 * from the shared Unity container and keeps the main page, designer events and menu view model it
 * is given. FillStarObjectWithData picks the fill call from the object's model type and the type
 * of its wrapped control. The private helpers ask the user through the dialog service, mark the
 * designer and project as changed and raise designer events for a created object, and save the
 * project under a wait cursor.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.CommonControls.Controls.LanravanComboTree;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.Controls;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Presentation.NativeControls;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.Wiring;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls.ItemObjects;
using Unity;
using Unity.Lifetime;

namespace GalmeVo.WPF.Helpers
{
    public class StarObjectEditor
    {
        private readonly BelveRio.Infrastructure.IDialogService _dialogService;
        private readonly BelveRio.Infrastructure.IDispatcherHelper _dispatcher;
        private readonly IStarSettings _starSettings;
        private readonly StarMainPage _starMainPage;
        private readonly DashboardDesignerEvents _dashboardEvents;
        private readonly DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;

        /// <summary>
        /// The three services are resolved from WpfContainerManager.Container at construction, so
        /// the container needs those registrations before an editor is created; a null
        /// designerEvents is tolerated, as RefreshPage checks it.
        /// </summary>
        public StarObjectEditor(StarMainPage starMainPage, DashboardDesignerEvents designerEvents, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel)
        {
            _dialogService = WpfContainerManager.Container.Resolve<BelveRio.Infrastructure.IDialogService>();
            _dispatcher = WpfContainerManager.Container.Resolve<BelveRio.Infrastructure.IDispatcherHelper>();
            _starSettings = WpfContainerManager.Container.Resolve<IStarSettings>();
            _dashboardEvents = designerEvents;
            _starMainPage = starMainPage;
            _dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;
        }

        /// <summary>
        /// Model types are tried in a fixed order (checked list box, tree, combo box, list box),
        /// and the first match ends the search. If the model matches but the wrapped control is of
        /// another type, nothing is filled and no error is raised; models matching none are left
        /// untouched.
        /// </summary>
        public void FillStarObjectWithData(StarObj starObj)
        {
            var checkedListBase = starObj.PresObj as CalvoVia.Controls.CheckedListBoxBaseObj;
            if (checkedListBase != null)
            {
                var checkedListBoxControl = starObj.SilverlightControlWrappedFe as CheckedListBox;
                if (checkedListBoxControl != null)
                {
                    checkedListBoxControl.FillUserControl(starObj, checkedListBase.StarDim);
                }
            }
            else
            {
                CalvoVia.Controls.ItemObjects.TreeBaseObj treeBase = starObj.PresObj as CalvoVia.Controls.ItemObjects.TreeBaseObj;
                if (treeBase != null)
                {
                    Tree controlTree = starObj.SilverlightControlWrappedFe as Tree;
                    if (controlTree != null)
                    {
                        controlTree.FillUserControl(starObj, treeBase.StarDim);
                    }
                }
                else
                {
                    CalvoVia.Controls.ItemObjects.ComboBaseObj comboBase = starObj.PresObj as CalvoVia.Controls.ItemObjects.ComboBaseObj;
                    if (comboBase != null)
                    {
                        ComboBoxEx comboBoxEx = starObj.SilverlightControlWrappedFe as ComboBoxEx;
                        if (comboBoxEx != null)
                        {
                            // Combo controls are filled only when the dimension and its element
                            // list both exist, while the other branches pass StarDim on as it is.
                            if (comboBase.StarDim != null && comboBase.StarDim.Elements != null)
                            {
                                comboBoxEx.FillUserControl(starObj, comboBase.StarDim);
                            }
                        }
                        else
                        {
                            // A combo model shown as a combo tree is filled with the object's
                            // items object and WCF connector as well as the dimension.
                            LanravanComboTree comboTree = starObj.SilverlightControlWrappedFe as LanravanComboTree;
                            if (comboTree != null)
                            {
                                if (comboBase.StarDim != null && comboBase.StarDim.Elements != null)
                                {
                                    comboTree.FillUserControl(starObj, starObj.ItemsObj, comboBase.StarDim, starObj.WcfConnector);
                                }
                            }
                        }
                    }
                    else
                    {
                        CalvoVia.Controls.ItemObjects.ListBoxBaseObj listBoxBase = starObj.PresObj as CalvoVia.Controls.ItemObjects.ListBoxBaseObj;
                        if (listBoxBase != null)
                        {
                            // A list box model is filled through a CheckedListBox when that is the
                            // wrapped control, and through a plain ListBox otherwise.
                            CheckedListBox checkedListBox = starObj.SilverlightControlWrappedFe as CheckedListBox;
                            if (checkedListBox != null)
                            {
                                checkedListBox.FillUserControl(starObj, listBoxBase.StarDim);
                            }
                            else
                            {
                                ListBox listBox = starObj.SilverlightControlWrappedFe as ListBox;
                                if (listBox != null)
                                {
                                    listBox.FillUserControl(starObj, listBoxBase.StarDim);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The dialog task is not awaited, so the method returns while the dialog may still be
        /// open.
        /// </summary>
        private void ShowMessage(string missingObject)
        {
            _dialogService.ShowDialogWithResultAsync(new BelveRio.Infrastructure.DialogPar()
            {
                Content = "Edit '" + missingObject + "' is not defined yet",
                DialogType = BelveRio.Infrastructure.DialogType.Error,
                DialogIcon = BelveRio.Infrastructure.DialogIcon.Error,
                CanResize = false,
                CanMaximize = false,
                Width = 400,
                Height = 200
            }).ConfigureAwait(true);
        }

        /// <summary>
        /// Blocks until the user answers; save buttons are offered only when a save callback is
        /// passed. Yes runs the callback and returns true, No returns false, and any other result
        /// also returns true without calling the callback.
        /// </summary>
        private bool Ask4Continue(Action fnSaveProjectIn)
        {
            var ask = _dialogService.ShowDialogWithResultAsync(new BelveRio.Infrastructure.DialogPar()
            {
                Content = ResourceExtensions.GetLocalized("EditWillDestroyObjectsWithSave"),
                DialogType = fnSaveProjectIn != null ? BelveRio.Infrastructure.DialogType.StandardDialogSaveNSaveAsRemoveCancel : BelveRio.Infrastructure.DialogType.StandardDialogRemoveCancel,
                DialogIcon = BelveRio.Infrastructure.DialogIcon.Yn,
                CanResize = false,
                CanMaximize = false,
                Width = 450,
                Height = 200
            }).ConfigureAwait(true).GetAwaiter().GetResult();

            if (ask == BelveRio.Infrastructure.DialogResult.Yes)
            {
                fnSaveProjectIn?.Invoke();
                return true;
            }

            return ask != BelveRio.Infrastructure.DialogResult.No;
        }

        /// <summary>
        /// Blocks until the user answers; only Yes returns true.
        /// </summary>
        private bool Ask4Continue()
        {
            var ask = _dialogService.ShowDialogWithResultAsync(new BelveRio.Infrastructure.DialogPar()
            {
                Content = ResourceExtensions.GetLocalized("EditWillDestroyObjects"),
                DialogType = BelveRio.Infrastructure.DialogType.StandardDialogRemoveCancel,
                DialogIcon = BelveRio.Infrastructure.DialogIcon.Yn,
                CanResize = false,
                CanMaximize = false,
                Width = 400,
                Height = 200
            }).ConfigureAwait(true).GetAwaiter().GetResult();

            return ask == BelveRio.Infrastructure.DialogResult.Yes;
        }

        /// <summary>
        /// Only StarObj instances are handled. It flags the designer and the project as changed,
        /// links the object's dependencies to its model, then raises ObjectsCreated with a
        /// one-element array before PageChanged; without designer events both raises are skipped.
        /// </summary>
        private void RefreshPage(IStarObj newObject)
        {
            if (newObject is StarObj starObj)
            {
                DashboardDesignerHelper.Changed = true;
                _starMainPage.PresProject.Changed = true;
                StarObjDependency.SetStarObjDependencies(starObj, starObj.PresObj);
                _dashboardEvents?.InvokeObjectsCreated(new IStarObj[] {newObject});
                _dashboardEvents?.InvokePageChanged();
            }
        }

        /// <summary>
        /// LastSaved is stamped before the save is started through the main page dispatcher, with
        /// false for both save flags; the wait cursor is cleared once Run returns.
        /// </summary>
        private void AutoSave()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            _starMainPage.PresProject.LastSaved = DateTime.Now;
            _starMainPage.Dispatcher.Run(async () =>
            {
                await DashboardDesignerHelper.Save(false, false);
            });
            Mouse.OverrideCursor = null;
        }
    }
}
