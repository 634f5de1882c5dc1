/*
 * Hosts the general settings page, a view whose DataContext must be a
 * ConfiguratorGeneralViewModel. It forwards settings loading, saving and navigation to that view
 * model. SetData hands a StarGenSettings object to the view model. Init has the view model fill
 * the page and then rebuilds the background image preview from the stored bytes. UpdateData pushes
 * edits back before handing the settings to a caller's callback, while button handlers load or
 * clear a background image, keeping the view model's path, its bytes and the preview border in
 * step, or clear the tab caption.
 */
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Config.ViewModels;
using BelveRio.Infrastructure;
using BelveRio.MVVM;
using BelveRio.Models;
using Microsoft.Win32;
using CalvoVia.MetaInfos;
using Syncfusion.SfInput;
using System;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Helpers;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Syncfusion.Edit.Wpf;
using System.Windows;
using GalmeVo.WPF.Localization;
using System.Windows.Controls;
using BelveRio.CommonControls;
using System.Xml.Serialization;
using System.Windows.Shapes;

namespace GalmeVo.WPF.Config.Controls
{
    /// <summary>
    /// Interaction logic for ConfiguratorGeneral.xaml
    /// </summary>
    public sealed partial class ConfiguratorGeneral : UserControl, IConfiguratorGeneral, ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView, IProvideNavigationToFrom
    {
        /// <summary>
        /// Resource Handle
        /// </summary>
        readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

        /// <summary>
        /// Resource Disposed
        /// </summary>
        private bool rtDisposed = false;


        #region CTOR
        /// <summary>
        /// Standard CTor
        /// </summary>
        public ConfiguratorGeneral()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// The corresponding <see cref="ConfiguratorGeneralViewModel"/>
        /// </summary>
        public ConfiguratorGeneralViewModel ViewModel
        {
            // The hard cast throws InvalidCastException if DataContext holds another type and
            // yields null when DataContext is unset, so every member below needs the view model
            // bound before it is called.
            get
            {
                return (ConfiguratorGeneralViewModel)DataContext;
            }
        }

        /// <inheritdoc />
        public void UpdateData(System.Action<StarGenSettings> afterUpdateAction)
        {
            // The view model commits its edits first so the callback sees current values;
            // afterUpdateAction is invoked without a null check, so a null argument throws.
            ViewModel.UpdateData();
            afterUpdateAction(ViewModel.StarGenSettings);
        }

        /// <inheritdoc />
        public void UpdateDataTileControl()
        {
            //Nothing to do
        }

        /// <inheritdoc />
        public void SetData(StarGenSettings starGenSettings)
        {
            ViewModel.SetStarGenSettings(starGenSettings);
        }

        /// <inheritdoc />
        public void Init()
        {
            ViewModel.FillConfigurator();
            // The preview is rebuilt only when image bytes exist; with null bytes the border keeps
            // whatever child it already had.
            if (ViewModel.GeneralBackgroundImage != null)
            {
                var bitmapSource = BitmapImageHelper.ByteArrayToBitmapSource(ViewModel.GeneralBackgroundImage);
                ImageBrush myBrush = new ImageBrush
                {
                    Stretch = System.Windows.Media.Stretch.UniformToFill, // or other Stretch options
                    ImageSource = bitmapSource
                };
                // Create a rectangle with the brush
                ImagePreviewRect.Child = new Rectangle
                {
                    Fill = myBrush,
                    Margin = new Thickness(0),
                    Width = 250,
                    Height = 250
                };
            }
        }
        #region INavigationLifecycle Imp


        /// <inheritdoc />
        public void OnNavigatedTo(object param)
        {
            ViewModel.OnNavigatedTo(param);
        }

        /// <inheritdoc />
        public void OnNavigatedFrom(object param)
        {
            ViewModel.OnNavigatedFrom(param);
        }
        #endregion

        /// <summary>
        /// Always returns true, so this page never blocks a save.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        private void BtnOpenImage_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.CheckFileExists = true;
            openFileDialog.Filter = ".png|*.png|.bmp|*.bmp|.jpg|*.jpg|.jpeg|*.jpeg|.ico|*.ico|" +
            "All files|*.png;*.bmp;*.jpg;*.jpeg;*.ico";
            // FilterIndex is 1-based and the filter string has six description/pattern pairs, so 6
            // preselects the combined All files entry covering all five extensions.
            openFileDialog.FilterIndex = 6;
            openFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
            openFileDialog.CustomPlaces.Add(FileDialogCustomPlaces.Pictures);
            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                BitmapImage bitmapImage;
                // The bitmap and preview are built while the chosen file's stream is open; the
                // stream is closed before the bytes are extracted below.
                using (var stream = openFileDialog.OpenFile())
                {
                    bitmapImage = BitmapImageHelper.ToBitmapImage(stream);
                    ImageBrush myBrush = new ImageBrush
                    {
                        Stretch = System.Windows.Media.Stretch.UniformToFill, // or other Stretch options
                        ImageSource = bitmapImage
                    };
                    // Create a rectangle with the brush
                    ImagePreviewRect.Child = new Rectangle
                    {
                        Fill = myBrush,
                        Margin = new Thickness(1),
                        Width = 250,
                        Height = 250
                    };
                }
                // Path and bytes are stored together, and it is the bytes that Init later uses to
                // redisplay the preview without reopening the file.
                this.ViewModel.GeneralBackgroundImagePath = openFileDialog.FileName;
                this.ViewModel.GeneralBackgroundImage = BitmapImageHelper.BitmapImageToBytes(bitmapImage);
            }
        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            // Clearing both fields and the preview keeps them consistent; with the image null, a
            // later Init skips rebuilding the preview.
            this.ViewModel.GeneralBackgroundImagePath = string.Empty;
            this.ViewModel.GeneralBackgroundImage = null;
            this.ImagePreviewRect.Child = null;
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose()"/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// rtDisposed makes repeat calls return early; the handle is released only on the
        /// pmDisposing path, which is the one Dispose() takes.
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
                // Free any other managed objects here.  
            }

            rtDisposed = true;
        }

        private void BtnClearTitle_Click(object sender, RoutedEventArgs e)
        {
            // Only the caption is cleared; the image path, bytes and preview are left as they are.
            this.ViewModel.GeneralBackgroundImageTabCaption = string.Empty;
        }
    }


  
}
