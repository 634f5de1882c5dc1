/*
 * WPF user-control code-behind that hands all settings work to the view model found in
 * DataContext. SetData passes settings in, and Init has the view model fill the configurator.
 * UpdateData has the view model gather its values and then gives the resulting StarGenSettings to
 * the caller's callback. Navigation calls go straight to the view model.
 */
using BelveRio.CommonControls;
using BelveRio.Config.ViewModels;
using BelveRio.Infrastructure;
using CalvoVia.MetaInfos;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using GalmeVo.WPF.Localization;


namespace GalmeVo.WPF.Config.Controls
{
    /// <summary>
    /// Logique d'interaction pour ConfiguratorLogin.xaml
    /// </summary>
    public sealed partial class ConfiguratorLogin : UserControl, IConfiguratorLogin, IInitializableSettingsView, IProvideNavigationToFrom
    {
        #region "Constructor"
        bool rtDisposed = false;
        /// <summary>
        /// Released by Dispose(bool), which runs at most once because of rtDisposed.
        /// </summary>
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Creates a new instance of configuratorLogin class.
        /// </summary>
        public ConfiguratorLogin()
        {
            
            InitializeComponent();
        }
        #endregion

        #region "Properties"

        /// <summary>
        /// A DataContext of another type makes this cast throw InvalidCastException. A null
        /// DataContext gives null, so every member below needs the view model to be set first.
        /// </summary>
        public ConfiguratorLoginViewModel ViewModel => (ConfiguratorLoginViewModel)DataContext;

        #endregion
      
        #region "IConfiguratorLogin"

        /// <summary>
        /// The callback runs only after ViewModel.UpdateData, so it receives the settings after
        /// they have been updated.
        /// </summary>
        public void UpdateData(Action<StarGenSettings> afterUpdateAction)
        {
            ViewModel.UpdateData();             
            afterUpdateAction(ViewModel.StarGenSettings);
        }

        public void UpdateDataTileControl()
        {
            //nothing to do, data is updated by datacontext
        }

        public void SetData(StarGenSettings starGenSettings)
        {
            ViewModel.SetStarGenSettings(starGenSettings);
        }
        #endregion

        #region "ISettingsView"
        public void Init()
        {
            ViewModel.FillConfigurator();
        }
		
		public void OnNavigatedTo(object param)
		{
            ViewModel.OnNavigatedTo(param);
		}

		public void OnNavigatedFrom(object param)
		{
			ViewModel.OnNavigatedFrom(param);

		}
        #endregion


        public bool CheckUpdateData()
        {
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool pmDisposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first one.
            if (rtDisposed)
                return;

            if (pmDisposing)
                rtHandle.Dispose();

            rtDisposed = true;
        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears the login message by setting the view model's value to null.
            ViewModel.LoginTextboxLoginMessageValue = null;
        }
    }
}
