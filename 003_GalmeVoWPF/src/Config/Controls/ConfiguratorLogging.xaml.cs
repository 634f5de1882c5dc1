/*
 * Edits logging options. Init loads the adhoc config model from IAdhocConfigService and the global
 * warning and error flags from IStarSettings into check boxes and a numeric field. UpdateData
 * writes the control values back into those same objects, then calls the caller's callback with
 * the StarGenSettings stored by SetData. Init must run before UpdateData, because the config model
 * is only set in Init. IsAdmin enables or disables the two global check boxes.
 */
namespace GalmeVo.WPF.Config.Controls
{
    using GalmeVo.WPF.Localization;
    using GalmeVo.WPF.Wiring;

    using BelveRio.CommonControls;
    using BelveRio.Infrastructure;

    using VelnoNia.PresInterfaces;

    using PrinoVia.Helpers;

    using CalvoVia.MetaInfos;

    using System;
    using System.Windows;
    using System.Windows.Controls;

    using Unity;

    /// <summary>
    /// Interaction logic for ConfiguratorLogging.xaml
    /// </summary>
    public partial class ConfiguratorLogging : UserControl, IConfiguratorLogging
    {
        private StarHelper rtStarHelper;
        /// <summary>
        /// Only stored and passed to the UpdateData callback; this view does not change it.
        /// </summary>
        private StarGenSettings _starGenSettings;
        private IStarSettings _starSettings;
        #region Private Attributes

        private readonly IAdhocConfigService _adhocConfigService;
        /// <summary>
        /// Null until Init runs; UpdateData changes this model in place.
        /// </summary>
        private BelveRio.Models.AdhocConfigModel config;
        private bool HasSyreVoAdmin;

        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConfiguratorLogging" /> class.
        /// </summary>
        public ConfiguratorLogging()
        {
            this.InitializeComponent();
            // Both services come from the shared Unity container, which must be configured before
            // construction.
            _starSettings = WpfContainerManager.Container.Resolve<IStarSettings>();
            this._adhocConfigService = WpfContainerManager.Container.Resolve<IAdhocConfigService>();
        }

        #endregion

        #region IConfiguratorLogging

        bool ISettingsView<StarGenSettings>.CheckUpdateData()
        {
            return true;
        }
        #endregion 

        #region ISettingsView<StarGenSettings> methods

        void IInitializableSettingsView.Init()
        {
            // Reads the config as writable, so UpdateData can change the same model instance.
            // forceReadIn false may return a previously loaded model.
            this.config = _adhocConfigService.Read(forceReadIn: false);

            this.NupdMaxLines.Value = this.config.MaxRowsInfoLog;

            this.CbShowInfoLog.IsChecked = config.ShowInfoLog;
            this.CbShowStatusLog.IsChecked = config.LogIntoBar;
            this.CbShowTrafficLog.IsChecked = config.ShowTrafficLog;
            this.cbShowScriptErrors.IsChecked = config.ShowScriptErrors;
            this.cbShowWarnings.IsChecked = config.ShowWarnings;
            this.cbShowErrors.IsChecked = config.ShowErrors;
            // The global boxes show the ShowOrig flags of the star settings, not values from the
            // config model.
            this.cbGlobalShowWarnings.IsChecked = _starSettings.ShowOrigWarnings;
            this.cbGlobalShowErrors.IsChecked = _starSettings.ShowOrigErrors;
        }

        void ISettingsView<StarGenSettings>.SetData(StarGenSettings starGenSettings)
        {
            this._starGenSettings = starGenSettings;
        }

        void IConfiguratorLogging.IsAdmin(bool HasSyreVoAdmin)
        {
            // One flag enables or disables both global boxes together.
            this.cbGlobalShowErrors.IsEnabled = this.cbGlobalShowWarnings.IsEnabled = HasSyreVoAdmin;
        }

        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            // Reading .Value requires every check box to be checked or unchecked rather than null.
            // The global boxes are written to ShowWarnings and ShowErrors of the star settings.
            this._starSettings.ShowWarnings = cbGlobalShowWarnings.IsChecked.Value;
            this._starSettings.ShowErrors = cbGlobalShowErrors.IsChecked.Value;
            // The cast truncates, so 150.7 becomes 150. The ValueChanged handler keeps Value from
            // being null here.
            this.config.MaxRowsInfoLog = (int)this.NupdMaxLines.Value.Value;
            this.config.ShowScriptErrors = this.cbShowScriptErrors.IsChecked.Value;
            this.config.ShowWarnings = this.cbShowWarnings.IsChecked.Value;
            this.config.ShowErrors = this.cbShowErrors.IsChecked.Value;
            this.config.ShowInfoLog = this.CbShowInfoLog.IsChecked.Value;
            this.config.ShowTrafficLog = this.CbShowTrafficLog.IsChecked.Value;
            this.config.LogIntoBar = this.CbShowStatusLog.IsChecked.Value;
            afterUpdateAction.Invoke(_starGenSettings);
        }

        public void UpdateDataTileControl()
        {
        }

        #endregion

        private void NupdMaxLines_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // Clearing the field restores 100, so UpdateData always finds a number.
            if(!NupdMaxLines.Value.HasValue)
            {
                NupdMaxLines.Value = 100;
            }
        }
        #region IDisposable Support

        void IConfiguratorLogging.SetStarHelper(StarHelper pmStarHelper)
        {
            this.rtStarHelper = pmStarHelper;
        }

        void IDisposable.Dispose()
        {
        }
        #endregion
    }
}
