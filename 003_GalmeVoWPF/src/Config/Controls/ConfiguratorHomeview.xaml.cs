/*
 * Edits the home page part of a StarGenSettings object: colours and fonts for adhoc and project
 * tiles, the homepage background, page-number hiding and the homepage mode. SetData must supply
 * the settings object before Init, because Init fills the controls from it without a null check
 * and uses defaults for empty values. Each colour is held only as the Background brush of its
 * button. The colour picker dialog and the reset buttons change it, and after each change the
 * tooltips are refreshed to show the colour name. UpdateData writes the controls back into the
 * same settings object and then passes it to the caller's callback.
 */
namespace GalmeVo.WPF.Config.Controls
{
    using GalmeVo.WPF.CommonControls.Controls;
    using GalmeVo.WPF.CommonControls.Controls.Subset;
    using GalmeVo.WPF.Localization;
    using GalmeVo.WPF.StaticHelpers;
    using GalmeVo.WPF.Wiring;

    using BelveRio.CommonControls;
    using BelveRio.Infrastructure;

    using VelnoNia.PresInterfaces;

    using PrinoVia.Helpers;

    using CalvoVia.Appearance;
    using CalvoVia.MetaInfos;

    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Unity;

    using WinFontData = CalvoVia.Appearance.PresAppearance.WinFontData;

    /// <summary>
    /// Interaction logic for ConfiguratorHomeview.xaml
    /// </summary>
    public partial class ConfiguratorHomeview : UserControl, IConfiguratorHomeview
    {
        #region Private Constants

        /// <summary>
        /// ARGB hex defaults used both when the stored settings are empty and by the reset buttons,
        /// so both paths give the same colour.
        /// </summary>
        private const string DefaultAdhocColor = "#FF7BB6F8";
        private const string DefaultProjectColor = "#FFD2E575";

        private const string DefaultHomepageBgColor = "#FFFFFFFF";

        #endregion

        #region Private Attributes

        private readonly IDialogService _dialogService;
        /// <summary>
        /// Held by reference from SetData. UpdateConfigurator writes into this instance in place,
        /// and UpdateData passes the same instance to its callback.
        /// </summary>
        private StarGenSettings rtStarGenSettings;
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call does nothing.
        /// </summary>
        private bool rtDisposed = false;

        #endregion

        #region Private RunTime Attributes

        /// <summary>
        /// Disposed in Dispose(bool) when that method is called with true.
        /// </summary>
        private readonly System.Runtime.InteropServices.SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, ownsHandle: true);

        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfiguratorHomeview"/> class.
        /// </summary>
        public ConfiguratorHomeview()
        {
            this.InitializeComponent();
            // Resolved from the shared Unity container, so the container must be configured before
            // this control is constructed.
            _dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
            // Holds every value of EStarHomepageMode, taken from Enum.GetValues. The combo box
            // lists these, and UpdateSettingControls selects the stored mode among them.
            this.HomepageMode = new ObservableCollection<EStarHomepageMode>(Enum.GetValues(typeof(EStarHomepageMode)).Cast<EStarHomepageMode>());
            this.cbHomepageMode.ItemsSource = this.HomepageMode;
        }

        #endregion

        #region Public Properties

        public ObservableCollection<EStarHomepageMode> HomepageMode { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Inits this instance.
        /// </summary>
        public void Init()
        {
            // The controls must be filled first: SetToolTipsColors reads the button backgrounds
            // that UpdateSettingControls has just set.
            this.UpdateSettingControls();
            this.SetToolTipsColors();
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="starGenSettings">The star gen settings.</param>
        public void SetData(StarGenSettings starGenSettings)
        {
            this.rtStarGenSettings = starGenSettings;
        }

        /// <summary>
        /// Updates the data.
        /// </summary>
        /// <param name="afterUpdateAction">The after update action.</param>
        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            // If SetData was never called, UpdateConfigurator skips every write and the callback
            // receives null.
            this.UpdateConfigurator();
            afterUpdateAction(this.rtStarGenSettings);
        }

        public void UpdateDataTileControl()
        {
        }

        #endregion

        private void ColorButton_OnClick(object pmSender, RoutedEventArgs pmEventArgs)
        {
            // The button's current background, cast to SolidColorBrush, seeds the picker so that
            // it opens on the colour already chosen.
            if(pmSender is Button vlButton)
            {
                ColorPickerDialog vlColorPickerDialog = new ();
                vlColorPickerDialog.Init(((SolidColorBrush)vlButton.Background).GetArgbColorFromBrush());
                // The handler waits on the task's awaiter until the dialog closes, so the result
                // is known before it goes on.
                var vlResult = _dialogService.ShowDialogWithResultAsync(new DialogPar
                                                                             {
                                                                                 DialogType = DialogType.Custom,
                                                                                 Content = vlColorPickerDialog,
                                                                                 Width = 680,
                                                                                 Height = 540,
                                                                                 CanResize = false,
                                                                                 CanMaximize = false
                                                                             })
                                                                                   .ConfigureAwait(true)
                                                                                   .GetAwaiter()
                                                                                   .GetResult();
                // On any result other than OK, the button keeps its old colour and the tooltips
                // are left unchanged.
                if (vlResult == DialogResult.OK)
                {
                    vlButton.Background = vlColorPickerDialog.GetData().GetSolidColorBrushFromArgbColor();
                    this.SetToolTipsColors();
                }
            }
        }

        private void ConfiguratorHomeview_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Each step has its own try block, so a failure while setting tooltips is logged and
            // localization still runs.
            try
            {
                this.SetToolTipsColors();
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
            }

            try
            {
                this.Localize();
            }
            catch (Exception pmEx)
            {
                Logger.Log(pmEx);
            }
        }

        private void FillColorAppearance(string pmColorIn,
                                    Button pmButtonIn,
                                    WinFontData pmFontDataIn,
                                    FontDataPanel pmFontPanelIn,
                                    bool pmFillBackgroundIn)
        {
            // A null colour leaves the button unchanged, and a null panel skips the font setup.
            // The background-only calls rely on this by passing null for both font arguments.
            if (pmColorIn != null)
            {
                // Every call in this file passes true, so all colours go to Background. This
                // includes the text-colour buttons, whose Background is what UpdateConfigurator
                // reads back as the text colour.
                if (pmFillBackgroundIn) { pmButtonIn.Background = StyleHelper.GetSolidColorBrushFromHexValue(pmColorIn); } else { pmButtonIn.Foreground = StyleHelper.GetSolidColorBrushFromHexValue(pmColorIn); }
            }

            pmFontPanelIn?.Init(pmFontDataIn);
        }

        #region Localization

        private void Reset_OnClick(object pmSender, RoutedEventArgs pmE)
        {
            // Picks the action by the sender's Name, compared with the names of the three reset
            // controls. Any other name changes nothing, but the tooltips are still refreshed
            // below.
            switch ((pmSender as Control).Name)
            {
                case nameof(this.AdhocAppearanceReset):
                    this.BtnAdhocBackgroundColor.Background = StyleHelper.GetSolidColorBrushFromHexValue(DefaultAdhocColor);
                    // Resets the text colour to the same fixed value that UpdateSettingControls
                    // uses for an empty stored text colour. The font resets to 14 pt Segoe UI,
                    // with Bold, Italic and Underline left at their defaults.
                    this.BtnAdhocTextColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("#FF000000");
                    this.AdhocTilesFontData.Init(new()
                    {
                        SizeInPoints = 14,
                        Name ="Segoe UI"

                    });
                    break;
                case nameof(this.ProjectAppearanceReset):
                    this.BtnProjectBackgroundColor.Background = StyleHelper.GetSolidColorBrushFromHexValue(DefaultProjectColor);
                    this.BtnProjectTextColor.Background = StyleHelper.GetSolidColorBrushFromHexValue("#FF000000");
                    this.ProjectTilesFontData.Init(new()
                    {
                        SizeInPoints = 14,
                        Name = "Segoe UI"

                    });
                    break;
                case nameof(this.HomepageBackgroundReset):
                    this.BtnHomepageBackgroundColor.Background = StyleHelper.GetSolidColorBrushFromHexValue(DefaultHomepageBgColor);
                    break;
                default:
                    break;
            }

            this.SetToolTipsColors();
        }

        /// <summary>
        /// Each colour button's Background must be a SolidColorBrush, because it is cast before its
        /// colour name is asked for; that name becomes the tooltip text.
        /// </summary>
        private void SetToolTipsColors()
        {
            ToolTipService.SetToolTip(this.BtnProjectTextColor, ((SolidColorBrush)this.BtnProjectTextColor.Background).GetColorName());
            ToolTipService.SetToolTip(this.BtnProjectBackgroundColor, ((SolidColorBrush)this.BtnProjectBackgroundColor.Background).GetColorName());
            ToolTipService.SetToolTip(this.BtnAdhocTextColor, ((SolidColorBrush)this.BtnAdhocTextColor.Background).GetColorName());
            ToolTipService.SetToolTip(this.BtnAdhocBackgroundColor, ((SolidColorBrush)this.BtnAdhocBackgroundColor.Background).GetColorName());
            ToolTipService.SetToolTip(this.BtnHomepageBackgroundColor, ((SolidColorBrush)this.BtnHomepageBackgroundColor.Background).GetColorName());
        }

        private void UpdateConfigurator()
        {
            // Without settings from SetData nothing is written; the controls keep their values.
            if (this.rtStarGenSettings != null)
            {
                var vlFontData = this.AdhocTilesFontData.GetFontData();
                // Math.Round uses its default round-half-to-even rule here, so a size of 14.5 is
                // stored as 14, 15.5 as 16 and 14.6 as 15.
                this.rtStarGenSettings.AdhocTileFontSize = Convert.ToInt32(Math.Round(vlFontData.SizeInPoints));
                // The weight is stored as the string "Bold" or "Normal". UpdateSettingControls
                // reads it back with a case-insensitive comparison.
                this.rtStarGenSettings.AdhocTileFontWeight = vlFontData.Bold ? "Bold" : "Normal";
                this.rtStarGenSettings.AdhocTileFontFamily = vlFontData.Name;
                this.rtStarGenSettings.AdhocTileFontItalic = vlFontData.Italic;
                this.rtStarGenSettings.AdhocTileFontUnderline = vlFontData.Underline;
                // Each colour comes from its button's background brush and is stored as a hex
                // string built from its A, R, G and B components.
                ArgbColor vlColor = this.BtnAdhocBackgroundColor.Background.GetArgbColorFromBrush();
                this.rtStarGenSettings.AdhocTileBackgroundColor = StyleHelper.GetHexValueFromArgb(Convert.ToInt32(vlColor.A), Convert.ToInt32(vlColor.R), Convert.ToInt32(vlColor.G),
                                                                                           Convert.ToInt32(vlColor.B));
                ArgbColor vlColorText = this.BtnAdhocTextColor.Background.GetArgbColorFromBrush();
                this.rtStarGenSettings.AdhocTileTextColor = StyleHelper.GetHexValueFromArgb(Convert.ToInt32(vlColorText.A),
                                                                                     Convert.ToInt32(vlColorText.R),
                                                                                     Convert.ToInt32(vlColorText.G),
                                                                                     Convert.ToInt32(vlColorText.B));
                // The project tile block repeats the adhoc mapping, reusing the same local
                // variables.
                vlFontData = this.ProjectTilesFontData.GetFontData();
                this.rtStarGenSettings.ProjectTileFontSize = Convert.ToInt32(Math.Round(vlFontData.SizeInPoints));
                this.rtStarGenSettings.ProjectTileFontWeight = vlFontData.Bold ? "Bold" : "Normal";
                this.rtStarGenSettings.ProjectTileFontFamily = vlFontData.Name;
                this.rtStarGenSettings.ProjectTileFontItalic = vlFontData.Italic;
                this.rtStarGenSettings.ProjectTileFontUnderline = vlFontData.Underline;
                vlColor = this.BtnProjectBackgroundColor.Background.GetArgbColorFromBrush();
                this.rtStarGenSettings.ProjectTileBackgroundColor = StyleHelper.GetHexValueFromArgb(Convert.ToInt32(vlColor.A), Convert.ToInt32(vlColor.R), Convert.ToInt32(vlColor.G),
                                                                                             Convert.ToInt32(vlColor.B));
                vlColorText = this.BtnProjectTextColor.Background.GetArgbColorFromBrush();
                this.rtStarGenSettings.ProjectTileTextColor = StyleHelper.GetHexValueFromArgb(Convert.ToInt32(vlColorText.A),
                                                                                       Convert.ToInt32(vlColorText.R),
                                                                                       Convert.ToInt32(vlColorText.G),
                                                                                       Convert.ToInt32(vlColorText.B));
                // An indeterminate check box (null) is stored as false.
                this.rtStarGenSettings.HidePageNumbers = this.CbHidePageNumbers.IsChecked ?? false;
                vlColor = this.BtnHomepageBackgroundColor.Background.GetArgbColorFromBrush();
                this.rtStarGenSettings.HomepageBackgroundColor = StyleHelper.GetHexValueFromArgb(Convert.ToInt32(vlColor.A),
                                                                                          Convert.ToInt32(vlColor.R),
                                                                                          Convert.ToInt32(vlColor.G),
                                                                                          Convert.ToInt32(vlColor.B));
                // SelectedItem is unboxed to the enum, so an item must be selected when this runs.
                this.rtStarGenSettings.HomepageMode = (EStarHomepageMode)this.cbHomepageMode.SelectedItem;
            }
        }

        /// <summary>
        /// Requires rtStarGenSettings to be set. Empty values fall back to defaults: for example,
        /// AdhocTileFontSize 0 gives 14, AdhocTileFontWeight "BOLD" gives Bold true, and an empty
        /// font family gives Segoe UI.
        /// </summary>
        private void UpdateSettingControls()
        {
            WinFontData vlFontData = new ()
                                     {
                                         SizeInPoints = this.rtStarGenSettings.AdhocTileFontSize > 0 ? this.rtStarGenSettings.AdhocTileFontSize : 14,
                                         Bold = !string.IsNullOrEmpty(this.rtStarGenSettings.AdhocTileFontWeight) &&  this.rtStarGenSettings.AdhocTileFontWeight.Equals("Bold", StringComparison.CurrentCultureIgnoreCase),
                                         Name = !string.IsNullOrEmpty(this.rtStarGenSettings.AdhocTileFontFamily) ? this.rtStarGenSettings.AdhocTileFontFamily : "Segoe UI",
                                         Italic = this.rtStarGenSettings.AdhocTileFontItalic,
                                         Underline = this.rtStarGenSettings.AdhocTileFontUnderline
                                     };

            // An empty or null stored text colour falls back to the same value that Reset_OnClick
            // uses for text colours.
            string vlColor = !string.IsNullOrEmpty(this.rtStarGenSettings.AdhocTileTextColor)
                                         ? this.rtStarGenSettings.AdhocTileTextColor
                                         : "#FF000000";
            this.FillColorAppearance(vlColor, this.BtnAdhocTextColor, vlFontData, this.AdhocTilesFontData, true);

            vlColor = !string.IsNullOrEmpty(this.rtStarGenSettings.AdhocTileBackgroundColor)
                          ? this.rtStarGenSettings.AdhocTileBackgroundColor
                          : DefaultAdhocColor;
            // This button is colour only, so nulls are passed for the font data and panel.
            this.FillColorAppearance(vlColor, this.BtnAdhocBackgroundColor, null, null, true);

            vlColor = !string.IsNullOrEmpty(this.rtStarGenSettings.HomepageBackgroundColor)
                          ? this.rtStarGenSettings.HomepageBackgroundColor
                          : DefaultHomepageBgColor;
            this.FillColorAppearance(vlColor, this.BtnHomepageBackgroundColor, null, null, true);

            // The same defaults are applied to the project tile settings.
            vlFontData = new()
                         {
                             SizeInPoints = this.rtStarGenSettings.ProjectTileFontSize > 0 ? this.rtStarGenSettings.ProjectTileFontSize : 14,
                             Bold = !string.IsNullOrEmpty(this.rtStarGenSettings.ProjectTileFontWeight) && this.rtStarGenSettings.ProjectTileFontWeight.Equals("Bold", StringComparison.CurrentCultureIgnoreCase),
                             Name = !string.IsNullOrEmpty(this.rtStarGenSettings.ProjectTileFontFamily) ? this.rtStarGenSettings.ProjectTileFontFamily : "Segoe UI",
                             Italic = this.rtStarGenSettings.ProjectTileFontItalic,
                             Underline = this.rtStarGenSettings.ProjectTileFontUnderline
                         };
            vlColor = !string.IsNullOrEmpty(this.rtStarGenSettings.ProjectTileTextColor)
                                         ? this.rtStarGenSettings.ProjectTileTextColor
                                         : "#FF000000";
            this.FillColorAppearance(vlColor, this.BtnProjectTextColor, vlFontData, this.ProjectTilesFontData, true);

            vlColor = !string.IsNullOrEmpty(this.rtStarGenSettings.ProjectTileBackgroundColor)
                          ? this.rtStarGenSettings.ProjectTileBackgroundColor
                          : DefaultProjectColor;
            this.FillColorAppearance(vlColor, this.BtnProjectBackgroundColor, null, null, true);

            this.CbHidePageNumbers.IsChecked = this.rtStarGenSettings.HidePageNumbers;

            // Selecting by value finds the matching enum entry in HomepageMode, which holds every
            // value of the enum.
            this.cbHomepageMode.SelectedValue = this.rtStarGenSettings.HomepageMode;
        }

        private void Localize()
        {
            // Only these two column headers are set here, from their resource keys.
            this.ProjectColumnTiles.Text = "ProjectTiles".GetLocalized();
            this.AdhocColumnTiles.Text = "AdhocTile".GetLocalized();
           
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// The guard makes cleanup run once. Managed members are released only when called with
        /// true, which the public Dispose passes.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (rtDisposed)
                return;

            if (pmDisposing)
            {
                rtHandle.Dispose();
                // Free any other managed objects here. 
                ProjectTilesFontData?.Dispose();
            }

            rtDisposed = true;
        }


        /// <summary>
        /// Always returns true, because no validation of the controls happens here.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool pmDisposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
