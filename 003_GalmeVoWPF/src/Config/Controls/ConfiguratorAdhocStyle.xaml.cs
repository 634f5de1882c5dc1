/*
 * Edits the ad hoc style settings: theme text and background colors, splitter, docking manager and
 * document colors, the icon variant and several GUI flags. SetData must run first, because it
 * stores the settings object and links the four PresAppearance fields to entries in its
 * AppGuiAppearances list, creating any that are missing. ColorButton_Click and Reset_OnClick then
 * change those shared entries in place. UpdateData copies only the checkbox flags back. Reset
 * replaces entries and calls SetData again to repaint the swatches and preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.Wiring;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Appearance;
using static CalvoVia.Controls.PresBaseObj;
using CalvoVia.MetaInfos;
using Unity;
using Color = System.Windows.Media.Color;

namespace GalmeVo.WPF.Config.Controls
{
    public partial class ConfiguratorAdhocStyle : IConfiguratorAdhocStyle, IDisposable
    {
        /// <summary>
        /// Settings object handed in by SetData and changed in place by UpdateData,
        /// ColorButton_Click and Reset_OnClick, so all three fail with a null reference if called
        /// before SetData.
        /// </summary>
        private StarGenSettings              _starGenSettings;
        private IDialogService               _dialogService;
        /// <summary>
        /// Each of the four appearance fields is the object stored in the settings list under one
        /// AppKey ("AdhocStyle", "AdhocSplitterStyle", "AdhocDockingmanager",
        /// "AdhocDocumentStyle"), so assigning its colors updates the settings directly.
        /// </summary>
        private PresAppearance               presAppearanceThemes;
        private PresAppearance               presAppearanceSplitter;
        private PresAppearance               presAppearanceDocument;
        private PresAppearance               presAppearanceDockingmanager;
        public  List<DefaultDashboardValue> DefaultDashboardValues;
        /// <summary>
        /// Set once Dispose(bool) has run, so later Dispose calls return at once.
        /// </summary>
        private bool                         rtDisposed;
        /// <summary>
        /// Handle owned by this control and released only on the disposing path of Dispose(bool).
        /// </summary>
        private readonly SafeHandle          rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Builds the XAML tree before touching named elements, then takes the dialog service from
        /// the container for the color picker and the reset question.
        /// </summary>
        public ConfiguratorAdhocStyle()
        {
            InitializeComponent();
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();

            // These labels join a localized "BackgroundColor" word with a fixed suffix, e.g. the
            // localized word plus " Splitter".
            tbSplitter.Text              = ResourceExtensions.GetLocalized("BackgroundColor") + " Splitter";
            tbDockingManager.Text        = ResourceExtensions.GetLocalized("BackgroundColor") + " Docking Manager";
            tbBackgroundColorDocument.Text = ResourceExtensions.GetLocalized("BackgroundColor") + " " + ResourceExtensions.GetLocalized("Document");
        }

        /// <summary>
        /// Performs no validation, so callers always see the data as ready to save.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        public void Init()
        {
        }

        /// <summary>
        /// Loads the settings into the controls and links the appearance fields; Reset_OnClick
        /// calls it again after replacing entries.
        /// </summary>
        public void SetData(StarGenSettings starGenSettings)
        {
            _starGenSettings = starGenSettings;
            // Only the unchecked case sets the image here; cbDarkIcons_Checked shows the black
            // variant.
            if (_starGenSettings.AppGuiUseDarkIcons)
            {
                cbDarkIcons.IsChecked = true;
            }
            else
            {
                image.Source = StyleHelper.GetThemeBitmapIcon("folder-25_white.png").Source;
            }
            #region Style

            // With no appearance list at all, four fresh appearances with empty colors are added;
            // the swatch and preview painting below runs only in the else branch.
            if (_starGenSettings.AppGuiAppearances == null)
            {
                presAppearanceThemes = new PresAppearance    { AppKey = "AdhocStyle" };
                _starGenSettings.AddAppGuiAppearances(presAppearanceThemes);
                presAppearanceSplitter = new PresAppearance  { AppKey = "AdhocSplitterStyle" };
                _starGenSettings.AddAppGuiAppearances(presAppearanceSplitter);
                presAppearanceDockingmanager = new PresAppearance  { AppKey = "AdhocDockingmanager" };
                _starGenSettings.AddAppGuiAppearances(presAppearanceDockingmanager);
                presAppearanceDocument = new PresAppearance { AppKey                                   = "AdhocDocumentStyle" };
                _starGenSettings.AddAppGuiAppearances(presAppearanceDocument);
            }
            else
            {
                // FirstOrDefault takes the first entry with a matching key and yields null when
                // there is none; any duplicate keys after the first are ignored.
                presAppearanceThemes         = _starGenSettings.AppGuiAppearances.Where(x => x.AppKey == "AdhocStyle").FirstOrDefault();
                presAppearanceSplitter       = _starGenSettings.AppGuiAppearances.Where(x => x.AppKey == "AdhocSplitterStyle").FirstOrDefault();
                presAppearanceDockingmanager = _starGenSettings.AppGuiAppearances.Where(x => x.AppKey == "AdhocDockingmanager").FirstOrDefault();
                presAppearanceDocument       = _starGenSettings.AppGuiAppearances.Where(x => x.AppKey == "AdhocDocumentStyle").FirstOrDefault();
                #region Standard Daten übernehmen wenn es nicht vorhanden ist

                // Each missing key gets a fresh default entry, so none of the four fields is null
                // afterwards and ColorButton_Click can read them safely.
                if (presAppearanceThemes == null)
                {
                    presAppearanceThemes = new PresAppearance    { AppKey = "AdhocStyle" };
                    _starGenSettings.AddAppGuiAppearances(presAppearanceThemes);
                }
                if (presAppearanceSplitter == null)
                {
                    presAppearanceSplitter = new PresAppearance  { AppKey = "AdhocSplitterStyle" };
                    _starGenSettings.AddAppGuiAppearances(presAppearanceSplitter);
                }
                if (presAppearanceDockingmanager == null)
                {
                    presAppearanceDockingmanager = new PresAppearance  { AppKey = "AdhocDockingmanager" };
                    _starGenSettings.AddAppGuiAppearances(presAppearanceDockingmanager);
                }
                if (presAppearanceDocument == null)
                {
                    presAppearanceDocument = new PresAppearance { AppKey = "AdhocDocumentStyle" };
                    _starGenSettings.AddAppGuiAppearances(presAppearanceDocument);
                }

                #endregion

                // An empty ForeColor paints the preview text and swatch with a fixed fallback
                // brush and leaves the tooltip as it was; a set color also puts its name in the
                // tooltip.
                if (!presAppearanceThemes.ForeColor.isEmpty)
                {
                    tbPreviewText.Foreground = bTextColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearanceThemes.ForeColor);
                    ToolTipService.SetToolTip(bTextColor, ResourceExtensions.GetLocalized("TextColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)bTextColor.Background)));
                }
                else tbPreviewText.Foreground = bTextColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("#FFDDDDDD");
                // The theme background drives three elements at once: its swatch, the preview
                // panel and the preview text background.
                if (!presAppearanceThemes.BackColor.isEmpty)
                {
                    bBackgroundColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearanceThemes.BackColor);
                    spPreview.Background = tbPreviewText.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearanceThemes.BackColor);
                    ToolTipService.SetToolTip(bBackgroundColor, ResourceExtensions.GetLocalized("BackgroundColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)bBackgroundColor.Background)));
                }
                else bBackgroundColor.Background = spPreview.Background = tbPreviewText.Background = StyleHelper.GetSolidColorBrushFromHexValue("#FFDDDDDD");

                // The splitter appearance only uses BackColor; its ForeColor is never shown or
                // edited here.
                if (!presAppearanceSplitter.BackColor.isEmpty)
                {
                    bSplitterColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearanceSplitter.BackColor);
                    ToolTipService.SetToolTip(bSplitterColor, ResourceExtensions.GetLocalized("BackgroundColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)bSplitterColor.Background)));
                }
                else bSplitterColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("#FFDDDDDD");
                // The docking manager is the only appearance besides the theme with both a
                // foreground and a background swatch.
                if (!presAppearanceDockingmanager.ForeColor.isEmpty)
                {
                    bDockingColorForeground.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearanceDockingmanager.ForeColor);
                    ToolTipService.SetToolTip(bDockingColorForeground, ResourceExtensions.GetLocalized("ForegroundColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)bDockingColorForeground.Background)));
                }
                else bDockingColorForeground.Background = StyleHelper.GetSolidColorBrushFromHexValue("#FFDDDDDD");

                if (!presAppearanceDockingmanager.BackColor.isEmpty)
                {
                    bDockingColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearanceDockingmanager.BackColor);
                    ToolTipService.SetToolTip(bDockingColor, ResourceExtensions.GetLocalized("BackgroundColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)bDockingColor.Background)));
                }
                else bDockingColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("#FFDDDDDD");

                if (!presAppearanceDocument.BackColor.isEmpty)
                {
                    bBackgroundColorDocument.Background = StyleHelper.GetSolidColorBrushFromArgbColor(presAppearanceDocument.BackColor);
                    ToolTipService.SetToolTip(bBackgroundColorDocument, ResourceExtensions.GetLocalized("BackgroundColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)bBackgroundColorDocument.Background)));
                }
                else bBackgroundColorDocument.Background = StyleHelper.GetSolidColorBrushFromHexValue("#FFDDDDDD");
            }


            #endregion

            // Flags are copied to the checkboxes in both branches, after the appearances are
            // settled.
            cbUseWhiteAsForegroundColor.IsChecked = _starGenSettings.AppGuiUseWhiteAsForegroundColor;
            cbAllowTableGraphSwitch.IsChecked     = _starGenSettings.AppGuiAllowTableGraphSwitch;
            cbAllowPrivacy.IsChecked              = _starGenSettings.AllowPrivacyMode;
            cbHideSidebarInformationArea.IsChecked = _starGenSettings.AppGuiHideSidebarInformationArea;
            cbShowNotSupportedDocumentTypes.IsChecked = _starGenSettings.ShowNotSupportedDocumentTypes;
        }

        public void SetStarHelper(string pmDatabaseName, StarHelper pmStarHelper)
        {
        }

        /// <summary>
        /// Colors are not copied here, because ColorButton_Click already wrote them into the shared
        /// appearance objects when they were picked.
        /// </summary>
        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            // A null IsChecked (indeterminate state) counts as false, as in every flag below.
            _starGenSettings.AppGuiUseDarkIcons            = cbDarkIcons.IsChecked != null && (bool) cbDarkIcons.IsChecked;
            _starGenSettings.AppGuiUseWhiteAsForegroundColor = cbUseWhiteAsForegroundColor.IsChecked != null && (bool)cbUseWhiteAsForegroundColor.IsChecked;
            _starGenSettings.AppGuiAllowTableGraphSwitch   = cbAllowTableGraphSwitch.IsChecked != null && (bool)cbAllowTableGraphSwitch.IsChecked;
            _starGenSettings.AllowPrivacyMode              = cbAllowPrivacy.IsChecked != null && (bool)cbAllowPrivacy.IsChecked;
            _starGenSettings.AppGuiHideSidebarInformationArea = cbHideSidebarInformationArea.IsChecked != null && (bool)cbHideSidebarInformationArea.IsChecked;
            _starGenSettings.ShowNotSupportedDocumentTypes = cbShowNotSupportedDocumentTypes.IsChecked != null && (bool)cbShowNotSupportedDocumentTypes.IsChecked;
        }

        public void UpdateDataTileControl()
        {
        }

        /// <summary>
        /// Swaps the preview icon so it matches the chosen icon variant while the checkbox changes.
        /// </summary>
        private void cbDarkIcons_Checked(object sender, RoutedEventArgs e)
        {
            image.Source = StyleHelper.GetThemeBitmapIcon("folder-25_black.png").Source;
        }

        private void cbDarkIcons_UnChecked(object sender, RoutedEventArgs e)
        {
            image.Source = StyleHelper.GetThemeBitmapIcon("folder-25_white.png").Source;
        }

        /// <summary>
        /// Shared click handler for every color swatch; the button's Name selects which appearance
        /// color is edited.
        /// </summary>
        private void ColorButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                var button = (Button)sender;
                #region Farbauswahl

                ArgbColor color;
                var       cpd = new ColorPickerDialog();
                // Any name not listed here falls through to the splitter background as the
                // starting color.
                if (button.Name.Equals("bTextColor")) color                     = presAppearanceThemes.ForeColor;
                else if (button.Name.Equals("bBackgroundColor")) color          = presAppearanceThemes.BackColor;
                else if (button.Name.Equals("bDockingColorForeground")) color   = presAppearanceDockingmanager.ForeColor;
                else if (button.Name.Equals("bDockingColor")) color             = presAppearanceDockingmanager.BackColor;
                else if (button.Name.Equals("bBackgroundColorDocument")) color  = presAppearanceDocument.BackColor;
                else color                                                      = presAppearanceSplitter.BackColor;

                // The picker opens on the currently stored color; an empty color is passed as it
                // is.
                cpd.Init(color);

                // The dialog task is waited on synchronously with GetResult, so this handler does
                // not return until the 680 by 540 fixed-size dialog closes.
                if (_dialogService.ShowDialogWithResultAsync(new DialogPar { DialogType = DialogType.CustomWithOKCancel, Content = cpd, Width = 680, Height = 540, CanResize = false, CanMaximize = false}).ConfigureAwait(true).GetAwaiter().GetResult() == DialogResult.OK)
                {
                    // Only on OK is the picked color read and stored; Cancel leaves both the
                    // settings and the swatch untouched.
                    color = cpd.GetData();

                    // This second name check lists each button explicitly. For example, a button
                    // named otherwise would open the picker with the splitter color but store
                    // nothing.
                    if (button.Name.Equals("bTextColor"))
                    {
                        presAppearanceThemes.ForeColor = color;
                        tbPreviewText.Foreground    = bTextColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(color);
                        ToolTipService.SetToolTip(button, ResourceExtensions.GetLocalized("TextColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)bTextColor.Background)));
                    }
                    else if (button.Name.Equals("bBackgroundColor"))
                    {
                        presAppearanceThemes.BackColor = color;
                        // The chosen background goes to the preview panel and preview text as well
                        // as the swatch, matching what SetData paints.
                        spPreview.Background = tbPreviewText.Background = bBackgroundColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(color);
                        ToolTipService.SetToolTip(button, ResourceExtensions.GetLocalized("BackgroundColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)bBackgroundColor.Background)));
                    }
                    else if (button.Name.Equals("bSplitterColor"))
                    {
                        presAppearanceSplitter.BackColor = color;
                        bSplitterColor.Background = bSplitterColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(color);
                        ToolTipService.SetToolTip(button, ResourceExtensions.GetLocalized("BackgroundColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)bSplitterColor.Background)));
                    }
                    else if (button.Name.Equals("bDockingColorForeground"))
                    {
                        presAppearanceDockingmanager.ForeColor = color;
                        bDockingColorForeground.Background = bDockingColorForeground.Background = StyleHelper.GetSolidColorBrushFromArgbColor(color);
                        ToolTipService.SetToolTip(button, ResourceExtensions.GetLocalized("ForegroundColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)button.Background)));
                    }
                    else if (button.Name.Equals("bDockingColor"))
                    {
                        presAppearanceDockingmanager.BackColor = color;
                        bDockingColor.Background = bDockingColor.Background = StyleHelper.GetSolidColorBrushFromArgbColor(color);
                        ToolTipService.SetToolTip(button, ResourceExtensions.GetLocalized("BackgroundColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)bDockingColor.Background)));
                    }
                    else if (button.Name.Equals("bBackgroundColorDocument"))
                    {
                        presAppearanceDocument.BackColor = color;
                        bBackgroundColorDocument.Background = bBackgroundColorDocument.Background = StyleHelper.GetSolidColorBrushFromArgbColor(color);
                        ToolTipService.SetToolTip(button, ResourceExtensions.GetLocalized("BackgroundColor") + "\n" + StyleHelper.GetColorName(((SolidColorBrush)button.Background)));
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Asks the reset question and continues only when the dialog returns DialogResult.OK; the
        /// sender's Name decides which appearance pair is reset.
        /// </summary>
        async void Reset_OnClick(object pmSender, RoutedEventArgs pmE)
        {
            if (await _dialogService.ShowDialogWithResultAsync(new DialogPar { Content = ResourceExtensions.GetLocalized("ResetStylesQuestion"), DialogType = DialogType.YesNoCancel,
                                                                       DialogIcon = DialogIcon.Question, Width = 500 }).ConfigureAwait(true) == DialogResult.OK)
            {
                // Checkbox states are saved first because SetData, called below, reloads the
                // checkboxes from the settings; without this, unsaved ticks would revert.
                // AppGuiUseWhiteAsForegroundColor is not copied, so it returns to its stored
                // value.
                _starGenSettings.AppGuiUseDarkIcons            = cbDarkIcons.IsChecked != null && (bool)cbDarkIcons.IsChecked;
                _starGenSettings.AppGuiAllowTableGraphSwitch = cbAllowTableGraphSwitch.IsChecked != null && (bool)cbAllowTableGraphSwitch.IsChecked;
                _starGenSettings.AllowPrivacyMode = cbAllowPrivacy.IsChecked != null && (bool)cbAllowPrivacy.IsChecked; 
                _starGenSettings.AppGuiHideSidebarInformationArea = cbHideSidebarInformationArea.IsChecked != null && (bool)cbHideSidebarInformationArea.IsChecked;
                _starGenSettings.ShowNotSupportedDocumentTypes = cbShowNotSupportedDocumentTypes.IsChecked != null && (bool)cbShowNotSupportedDocumentTypes.IsChecked;
                #region Appearance
                // A sender with any other name, or one that is not a Control, saves only the
                // checkbox states above.
                switch ((pmSender as Control)?.Name)
                {
                    case "btnThemeAppearanceReset":
                        // The first entry with the key is removed and a fresh default with empty
                        // colors is added, so the field and the list refer to the same new object.
                        _starGenSettings.AppGuiAppearances.Remove(_starGenSettings.AppGuiAppearances.Where(x => x.AppKey == "AdhocStyle").FirstOrDefault());
                        presAppearanceThemes = new PresAppearance { AppKey = "AdhocStyle" };
                        _starGenSettings.AddAppGuiAppearances(presAppearanceThemes);
                        _starGenSettings.AppGuiAppearances.Remove(_starGenSettings.AppGuiAppearances.Where(x => x.AppKey == "AdhocSplitterStyle").FirstOrDefault());
                        presAppearanceSplitter = new PresAppearance { AppKey                                                = "AdhocSplitterStyle" };
                        _starGenSettings.AddAppGuiAppearances(presAppearanceSplitter);
                        // Repaints from the fresh entries; their empty colors make the theme and
                        // splitter swatches show the fixed fallback brush.
                        SetData(_starGenSettings);
                        break;
                    // Resets the docking manager and document appearances the same way, leaving
                    // the theme and splitter untouched.
                    case "btnDocumentAppearanceReset":
                        _starGenSettings.AppGuiAppearances.Remove(_starGenSettings.AppGuiAppearances.Where(x => x.AppKey == "AdhocDockingmanager").FirstOrDefault());
                        presAppearanceDockingmanager = new PresAppearance { AppKey                                                = "AdhocDockingmanager" };
                        _starGenSettings.AddAppGuiAppearances(presAppearanceDockingmanager);
                        _starGenSettings.AppGuiAppearances.Remove(_starGenSettings.AppGuiAppearances.Where(x => x.AppKey == "AdhocDocumentStyle").FirstOrDefault());
                        presAppearanceDocument = new PresAppearance { AppKey                                              = "AdhocDocumentStyle" };
                        _starGenSettings.AddAppGuiAppearances(presAppearanceDocument);
                        SetData(_starGenSettings);
                        break;
                }
                #endregion
            }
        }

        /// <summary>
        /// Runs the disposing path and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Idempotent through rtDisposed; the handle is released only when called from Dispose(),
        /// not with pmDisposing false.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
            {
                return;
            }
            if (pmDisposing)
            {
                rtHandle.Dispose();
            }
            rtDisposed = true;
        }

        /// <summary>
        /// Holds one dashboard entry's key, object type, visibility and print flags, and its own
        /// appearance.
        /// </summary>
        public class DefaultDashboardValue
        {
            /// <summary>
            /// The key, appearance and object type can only be set by the constructor, while the
            /// three flags stay freely settable.
            /// </summary>
            public string         AppKey         { get; private set; }
            public bool           IsEnabled      { get; set; }
            public bool           IsVisible      { get; set; }
            public bool           IsPrintable    { get; set; }
            public PresAppearance presAppearance { get; private set; }
            public EObjectType    ObjectType     { get; private set; }

            public DefaultDashboardValue()
            {
            }

            /// <summary>
            /// Gives each entry its own empty PresAppearance; the parameterless constructor leaves
            /// key, appearance and object type at their defaults.
            /// </summary>
            public DefaultDashboardValue(string _key, EObjectType _objectType)
            {
                AppKey         = _key;
                ObjectType     = _objectType;
                presAppearance = new PresAppearance();
            }
        }
    }
}
