/*
 * Lets the user choose four global templates (table, graph, tacho and map) in combo boxes and
 * stores the chosen resource ids in a shared StarGenSettings object. Callers hand in the helper,
 * the settings and the view model through the Set methods, then call Init, which loads each theme
 * list through the helper and fills the combos. UpdateData later reads the selections back into
 * the same settings object and passes it to a callback. Index 0 of every combo is a "----"
 * placeholder that means "no template", and the remove buttons return a combo to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;

using PrinoVia.Helpers;
using BelveRio.CommonControls;
using BelveRio.ViewModels;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using Microsoft.Win32.SafeHandles;
using Syncfusion.Windows.Tools.Controls;
using GalmeVo.WPF.Wiring;
using static CalvoVia.Controls.PresBaseObj;
using Unity;

namespace GalmeVo.WPF.Config.Controls {
    /// <summary>
    /// Interaktionslogik für ConfiguratorTemplatesDocument.xaml
    /// </summary>
    public partial class ConfiguratorTemplatesDocument : UserControl, IConfiguratorTemplatesDocument, IInitializableSettingsView {

        private StarHelper rtStarHelper;
        private StarGenSettings rtStarGenSettings;
        private ConfiguratorControlMasterDetailViewModel viewModel;
        /// <summary>
        /// Maps eighteen control type names to their EObjectType values; it is filled once in the
        /// constructor, and Add throws if a name is listed twice.
        /// </summary>
        private readonly Dictionary<string, EObjectType> keyValuePairs = new Dictionary<string, EObjectType>();
        private BelveRio.Infrastructure.IDialogService _dialogService;
        
        /// <summary>
        /// A SafeFileHandle around IntPtr.Zero that owns its handle; only Dispose(true) releases
        /// it.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Set by the first Dispose call, so later calls return at once.
        /// </summary>
        private bool rtDisposed;

        public ConfiguratorTemplatesDocument() {
            InitializeComponent();

            // The dialog service is resolved from the shared container at construction, so the
            // container must be set up before this control is created.
            this._dialogService = WpfContainerManager.Container.Resolve<BelveRio.Infrastructure.IDialogService>();

            // Each key must be unique, because Dictionary.Add rejects duplicates instead of
            // overwriting them.
            keyValuePairs.Add("Button", EObjectType.TMetButton);
            keyValuePairs.Add("Calendar", EObjectType.TMetCalendar);
            keyValuePairs.Add("ComboBox", EObjectType.TMetComboBox);
            keyValuePairs.Add("ComboTree", EObjectType.TMetComboTree);
            keyValuePairs.Add("CheckBox", EObjectType.TMetCheckBox);
            keyValuePairs.Add("CheckedListBox", EObjectType.TMetCheckedListBox);
            keyValuePairs.Add("DataField", EObjectType.TMetDataField);
            keyValuePairs.Add("Label", EObjectType.TMetLabel);
            keyValuePairs.Add("ListBox", EObjectType.TMetListbox);
            keyValuePairs.Add("Menu", EObjectType.TMetMenu);
            keyValuePairs.Add("PictureBox", EObjectType.TMetPictureBox);
            keyValuePairs.Add("Shape", EObjectType.TMetShape);
            keyValuePairs.Add("TextBox", EObjectType.TMetTextBox);
            keyValuePairs.Add("ToggleButton", EObjectType.TMetToggleButton);
            keyValuePairs.Add("Tree", EObjectType.TMetTree);
            keyValuePairs.Add("RadioButton", EObjectType.TMetRadioButton);
            keyValuePairs.Add("RichTextBox", EObjectType.TMetRichTextBox);
            keyValuePairs.Add("WebBrowser", EObjectType.TMetWebBrowser);
        }

        public void SetStarHelper(StarHelper pmStarHelper) {
            rtStarHelper = pmStarHelper;
        }

        /// <summary>
        /// Writes the combo selections into rtStarGenSettings and passes that same instance, not a
        /// copy, to the callback; the callback must not be null.
        /// </summary>
        public void UpdateData(Action<StarGenSettings> afterUpdateAction) {
            UpdateConfigurator();
            afterUpdateAction(rtStarGenSettings);
        }

        public void UpdateDataTileControl() {
            //Not implemented
        }



        /// <summary>
        /// Only the reference is stored: FillConfigurator reads this object and UpdateConfigurator
        /// changes it in place, so the caller sees the new ids.
        /// </summary>
        public void SetData(StarGenSettings starGenSettings) {
            rtStarGenSettings = starGenSettings;
        }

        public void SetViewModel(ConfiguratorControlMasterDetailViewModel _viewModel) {
            viewModel = _viewModel;
        }

        /// <summary>
        /// FillConfigurator is async void, so Init returns before the combos are filled, and the
        /// caller cannot await it.
        /// </summary>
        public void Init() {
            FillConfigurator();
        }

        // Workaround alternative ThemeItems ==========================
        public void FillComboBoxWithThemeItems(ComboBoxAdv pmComboBox, List<LanravanThemeItem> pmLThemes, string pmSelThemeId, bool pmShowInitItem = true) {
            // Clears the combo and, by default, adds the "----" placeholder at index 0 and selects
            // it. A theme whose ResourceID equals pmSelThemeId replaces that selection; if several
            // match, the last one wins. Example: with themes A "t1" and B "t2" and pmSelThemeId
            // "t2", the items are "----", A, B, and B at index 2 is selected. UpdateConfigurator
            // ignores index 0, so without the placeholder the first theme could never be saved.
            if (pmComboBox.Items != null) {
                pmComboBox.Items.Clear();
                if (pmShowInitItem) {
                    ComboBoxItemAdv lcComboBoxItem = new ComboBoxItemAdv {
                        Content = "----"
                    };
                    lcComboBoxItem.IsSelected = true;
                    pmComboBox.Items.Add(lcComboBoxItem);
                    pmComboBox.SelectedItem = lcComboBoxItem;
                }

                foreach (LanravanThemeItem lcTheme in pmLThemes) {
                    ComboBoxItemAdv lcComboBoxItem = new ComboBoxItemAdv() {
                        DataContext = lcTheme,
                        Content = lcTheme.Caption
                    };
                    pmComboBox.Items.Add(lcComboBoxItem);

                    // The null check lets callers pass no selection and leave the placeholder
                    // selected.
                    if (pmSelThemeId != null && lcTheme.ResourceID.Equals(pmSelThemeId)) {
                        lcComboBoxItem.IsSelected = true;
                        pmComboBox.SelectedItem = lcComboBoxItem;
                    }
                }
            }
        }

        // Help functions 
        private async void FillConfigurator() {
            // Without SetData this does nothing; rtStarHelper must be set, since every branch
            // calls it.
            if (rtStarGenSettings != null) {
                // CBo_GlobalTableTemplate ------------
                string lcDefaultThemeId = "";
                
                if (!String.IsNullOrEmpty(rtStarGenSettings.TableTemplateId)) {
                    lcDefaultThemeId = rtStarGenSettings.TableTemplateId;
                }

                // The four lists are fetched one after another, each awaited before the next combo
                // is filled.
                List<LanravanThemeItem> lcTableThemes = await rtStarHelper.GetPublicDocs(ELanravanThemeItemType.cgTheGrid, true);
                // An ordinal, case-sensitive sort by caption, so "Zeta" sorts before "alpha"
                // because uppercase letters come first.
                lcTableThemes.Sort((pmThemeItem1, pmThemeItem2) => {
                    return String.Compare(pmThemeItem1.Caption, pmThemeItem2.Caption, StringComparison.Ordinal);
                });
                FillComboBoxWithThemeItems(cmbGlobalTableTemplate, lcTableThemes, lcDefaultThemeId);
                // CBo_GlobalGraphTemplate ------------
                lcDefaultThemeId = "";
                if (!String.IsNullOrEmpty(rtStarGenSettings.GraphTemplateId)) {
                    lcDefaultThemeId = rtStarGenSettings.GraphTemplateId;
                }

                List<LanravanThemeItem> lcGraphThemes = await rtStarHelper.GetPublicDocs(ELanravanThemeItemType.cgTheGraph, true);
                lcGraphThemes.Sort((pmThemeItem1, pmThemeItem2) => {
                    return String.Compare(pmThemeItem1.Caption, pmThemeItem2.Caption, StringComparison.Ordinal);
                });
                FillComboBoxWithThemeItems(cmbGlobalGraphTemplate, lcGraphThemes, lcDefaultThemeId);

                // cmbGlobalTachoTemplate ------------
                lcDefaultThemeId = "";
                if (!String.IsNullOrEmpty(rtStarGenSettings.TachoTemplateId)) {
                    lcDefaultThemeId = rtStarGenSettings.TachoTemplateId;
                }

                List<LanravanThemeItem> lcTachoThemes = await rtStarHelper.GetPublicDocs(ELanravanThemeItemType.cgTheTacho, true);
                lcTachoThemes.Sort((pmThemeItem1, pmThemeItem2) => {
                    return String.Compare(pmThemeItem1.Caption, pmThemeItem2.Caption, StringComparison.Ordinal);
                });
                FillComboBoxWithThemeItems(cmbGlobalTachoTemplate, lcTachoThemes, lcDefaultThemeId);

                // cmbGlobalMapTemplate ------------
                lcDefaultThemeId = "";
                if (!String.IsNullOrEmpty(rtStarGenSettings.MapTemplateId)) {
                    lcDefaultThemeId = rtStarGenSettings.MapTemplateId;
                }

                List<LanravanThemeItem> lcMapThemes = await rtStarHelper.GetPublicDocs(ELanravanThemeItemType.cgTheMapControl, true);
                lcMapThemes.Sort((pmThemeItem1, pmThemeItem2) => {
                    return String.Compare(pmThemeItem1.Caption, pmThemeItem2.Caption, StringComparison.Ordinal);
                });
                FillComboBoxWithThemeItems(cmbGlobalMapTemplate, lcMapThemes, lcDefaultThemeId);
            }
        }

        /// <summary>
        /// Writes the four combo selections back into rtStarGenSettings. SetData must have been
        /// called first. Each id is reset to "" before it is read, so a placeholder selection, or
        /// an item without an LanravanThemeItem, stores an empty id instead of keeping the old one.
        /// </summary>
        private void UpdateConfigurator() {
            // CBO_GlobalTableTemplate ---------------------------
            rtStarGenSettings.TableTemplateId = "";
            // Index 0 is the placeholder, so only a real theme is saved. This combo also accepts a
            // plain ComboBoxItem, while the other three only read ComboBoxItemAdv.
            if (cmbGlobalTableTemplate.SelectedIndex > 0) {
                if (cmbGlobalTableTemplate.SelectedItem is ComboBoxItem) {
                    ComboBoxItem lcComboBoxItem = (ComboBoxItem)cmbGlobalTableTemplate.SelectedItem;
                    if (lcComboBoxItem.DataContext is LanravanThemeItem)
                        rtStarGenSettings.TableTemplateId = ((LanravanThemeItem)lcComboBoxItem.DataContext).ResourceID;
                } else if (cmbGlobalTableTemplate.SelectedItem is ComboBoxItemAdv) {
                    ComboBoxItemAdv lcComboBoxItem = (ComboBoxItemAdv)cmbGlobalTableTemplate.SelectedItem;
                    if (lcComboBoxItem.DataContext is LanravanThemeItem)
                        rtStarGenSettings.TableTemplateId = ((LanravanThemeItem)lcComboBoxItem.DataContext).ResourceID;
                }
            }

            // CBO_GlobalGraphTemplate ---------------------------
            rtStarGenSettings.GraphTemplateId = "";
            // The same check as for the table combo: a non-placeholder ComboBoxItemAdv with a
            // LanravanThemeItem DataContext supplies the graph id, and anything else leaves "".
            if (cmbGlobalGraphTemplate.SelectedIndex > 0) {
                if (cmbGlobalGraphTemplate.SelectedItem is ComboBoxItemAdv) {
                    ComboBoxItemAdv lcComboBoxItem = (ComboBoxItemAdv)cmbGlobalGraphTemplate.SelectedItem;
                    if (lcComboBoxItem.DataContext is LanravanThemeItem)
                        rtStarGenSettings.GraphTemplateId = ((LanravanThemeItem)lcComboBoxItem.DataContext).ResourceID;
                }
            }

            // cmbGlobalTachoTemplate ---------------------------
            rtStarGenSettings.TachoTemplateId = "";
            // The tacho id is taken only from a non-placeholder ComboBoxItemAdv whose DataContext
            // is a LanravanThemeItem.
            if (cmbGlobalTachoTemplate.SelectedIndex > 0) {
                if (cmbGlobalTachoTemplate.SelectedItem is ComboBoxItemAdv) {
                    ComboBoxItemAdv comboBoxItem = (ComboBoxItemAdv)cmbGlobalTachoTemplate.SelectedItem;
                    if (comboBoxItem.DataContext is LanravanThemeItem)
                        rtStarGenSettings.TachoTemplateId = ((LanravanThemeItem)comboBoxItem.DataContext).ResourceID;
                }
            }
            
            // cmbGlobalMapTemplate ---------------------------
            rtStarGenSettings.MapTemplateId = "";
            // The map id follows the same rule; any other selection leaves MapTemplateId as "".
            if (cmbGlobalMapTemplate.SelectedIndex > 0) {
                if (cmbGlobalMapTemplate.SelectedItem is ComboBoxItemAdv) {
                    ComboBoxItemAdv comboBoxItem = (ComboBoxItemAdv)cmbGlobalMapTemplate.SelectedItem;
                    if (comboBoxItem.DataContext is LanravanThemeItem)
                        rtStarGenSettings.MapTemplateId = ((LanravanThemeItem)comboBoxItem.DataContext).ResourceID;
                }
            }
            
            // The property is read and its value discarded; viewModel is dereferenced here, so
            // SetViewModel must have been called before UpdateData.
            _ = viewModel.SelectedObject;
        }

        /// <summary>
        /// One handler serves all four remove buttons and picks the combo by the sender's Name.
        /// Selecting index 0 chooses the placeholder, so the next UpdateData stores "" for that
        /// template. Senders that are not Buttons, or have other names, are ignored.
        /// </summary>
        private void RemoveGlobalTemplate_Click(object pmSender, RoutedEventArgs pmE) {
            Button lcIconButton = pmSender as Button;
            if (lcIconButton != null) {
                if (lcIconButton.Name == "btnRemoveGlobalTableTemplate") {
                    cmbGlobalTableTemplate.SelectedIndex = 0;
                } else if (lcIconButton.Name == "btnRemoveGlobalGraphTemplate") {
                    cmbGlobalGraphTemplate.SelectedIndex = 0;
                } else if (lcIconButton.Name == "btnRemoveGlobalTachoTemplate") {
                    cmbGlobalTachoTemplate.SelectedIndex = 0;
                } else if (lcIconButton.Name == "btnRemoveGlobalMapTemplate") {
                    cmbGlobalMapTemplate.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Reports that the data is valid without running any checks.
        /// </summary>
        public bool CheckUpdateData() {
            return true;
        }

        /// <summary>
        /// Runs the managed cleanup and suppresses finalization for this instance.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With pmDisposing false only the flag is set and the handle is left alone; the rtDisposed
        /// guard makes repeated calls no-ops.
        /// </summary>
        private void Dispose(Boolean pmDisposing) {
            if (rtDisposed)
                return;

            if (pmDisposing) {
                rtHandle.Dispose();
            }

            rtDisposed = true;
        }
    }
}
