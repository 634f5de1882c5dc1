using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
#region Usings mikproject
using GalmeVo.WPF.CommonControls.Controls.ElementTree;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Infrastructure;
using VelnoNia;
using CalvoVia.MetaInfos;
using Unity;

#endregion

#region Usings Localization
using GalmeVo.WPF.Localization;

#endregion

namespace GalmeVo.WPF.CommonControls.Controls.Subset
{
    /// <summary>
    /// Interaction logic for SubsetElementSelectorControl.xaml
    /// </summary>
    public partial class SubsetElementSelectorControl : UserControl, IDisposable
    {
        /// <summary>
        /// Defaults to Visible. Setting it to Collapsed hides the whole first grid row, including
        /// the caption and the selection button.
        /// </summary>
        public static readonly DependencyProperty DimSelectionVisibilityProperty = DependencyProperty.Register("DimSelectionVisibility", typeof(Visibility), typeof(SubsetElementSelectorControl), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// The services are resolved from the shared container on first use and then cached, so
        /// constructing the control does not require the container to be ready.
        /// </summary>
        private IDialogService? _dialogService;

        private IDispatcherHelper? _dispatcher;
        private IWcfConnector? _wcfConnector;
        public Visibility DimSelectionVisibility
        {
            get => (Visibility)GetValue(DimSelectionVisibilityProperty);
            set => SetValue(DimSelectionVisibilityProperty, value);
        }

        private string? _level;
        private StarDim? _lanravanDim;
        private StarDims? _slicersToBeShown;
        private StarCube? _starCube;
        private List<DimId>? _markSlicerDimIds;
        private bool _showAllViews;

        public SubsetElementSelectorControl()
        {
            // DataContext is set before InitializeComponent so the XAML bindings resolve against
            // this view model straight away. The ViewModel property casts DataContext, so
            // assigning any other DataContext makes that property throw.
            DataContext = new SubsetElementSelectorViewModel();
            InitializeComponent();
        }

        /// <summary>
        /// OnDimViewChanged
        /// </summary>
        public event EventHandler<SelectedStarDimEventArgs>? OnDimViewChanged;

        /// <summary>
        /// ElementTreeControl
        /// </summary>
        public ElementTreeControl ElementTreeControl
        {
            get
            {
                return CtlElementTree;
            }

            set
            {
                CtlElementTree = value;
            }
        }

        /// <summary>
        ///     Gets or sets the extra content.
        /// </summary>
        /// <value>
        ///     The extra content.
        /// </value>
        public Control? ExtraContent
        {
            get
            {
                return ExtraContentControl.Content as Control;
            }

            set
            {
                ExtraContentControl.Content = value;
            }
        }

        /// <summary>
        /// ViewModel
        /// </summary>
        public SubsetElementSelectorViewModel ViewModel
        {
            get => (SubsetElementSelectorViewModel)DataContext;
        }

        private IDialogService _DialogService
        {
            get
            {
                // Resolved once and kept for the lifetime of the control.
                return _dialogService ??= _container.Resolve<IDialogService>();
            }
        }

        private IWcfConnector _WcfConnector
        {
            get
            {
                return _wcfConnector ??= _container.Resolve<IWcfConnector>();
            }
        }

        private IUnityContainer _container
        {
            get
            {
                return CommonControlsStaticInstances.Container;
            }
        }

        private IDispatcherHelper _DispatcherHelper
        {
            get
            {
                return _dispatcher ??= _container.Resolve<IDispatcherHelper>();
            }
        }

        /// <summary>
        /// Initializes the specified star cube.
        /// </summary>
        /// <param name="starCube">The star cube.</param>
        /// <param name="lanravanDim">The lanravanDim.</param>
        /// <param name="slicersToBeShown">The slicers present.</param>
        /// <param name="withSelectionDialog"></param>
        /// <param name="level">The level.</param>
        public void Init(StarCube? starCube, StarDim? lanravanDim, StarDims? slicersToBeShown, string? level, List<DimId>? markSlicerDimIdsIn = null, bool showAllViewsIn = true, bool withSelectionDialog = false)
        {
            // The selection button is clickable only when withSelectionDialog is true, and that
            // parameter defaults to false.
            OpenSelectionDialogButton.IsEnabled = withSelectionDialog;

            _starCube = starCube;
            _lanravanDim = lanravanDim;
            _slicersToBeShown = slicersToBeShown;
            _level = level;
            _markSlicerDimIds = markSlicerDimIdsIn;
            _showAllViews = showAllViewsIn;

            // The caption and tooltip change only when a dim is passed in. A null dim leaves the
            // previous text showing.
            if (_lanravanDim != null)
            {
                // The view model is updated through the dispatcher helper rather than directly on
                // the calling thread.
                _DispatcherHelper.Run(() =>
                {
                    ViewModel.CurrentViewSelectionText = _lanravanDim.Caption;
                    ViewModel.CurrentViewSelectionTextToolTip = _lanravanDim.Caption;
                });
            }
        }

        /// <summary>
        /// Initializes the specified star cube.
        /// </summary>
        /// <param name="starCube">The star cube.</param>
        /// <param name="lanravanDim">The lanravanDim.</param>
        /// <param name="slicersToBeShown">The slicers present.</param>
        /// <param name="withSelectionDialog"></param>
        /// <param name="level">The level.</param>
        public void Init(StarCube? starCube, StarDim? lanravanDim, StarDims? slicersToBeShown, string? level, bool withSelectionDialog)
        {
            // This overload passes no slicer dims to mark and always shows all views.
            Init(starCube, lanravanDim, slicersToBeShown, level, null, true, withSelectionDialog);
        }

        /// <summary>
        ///     Localizes this instance.
        /// </summary>
        public void Localize()
        {
            _DispatcherHelper.Run(() =>
            {
                DimViewTextBlock.Text = "DimView".GetLocalized();
                LocalizeViewnodes();

                // The database caption is added only when there is more than one database, so
                // cubes from different databases can be told apart. If any link in the chain is
                // null, the comparison is false and the tooltip is not set.
                if (_WcfConnector?.ExtendedUserInfos?.MetaData?.Databases?.Count > 1 && _starCube != null)
                {
                    OpenSelectionDialogButton.ToolTip = $"{"ViewSelection".GetLocalized()}: {_starCube.Caption} ({_starCube.CubeId.DatabaseCaption})";
                }
            });
        }

        /// <summary>
        /// Localizes the viewnodes.
        /// </summary>
        private void LocalizeViewnodes()
        {
            _DispatcherHelper.Run(() =>
            {
                ViewNodeTextBlock.Text = "ViewNodes".GetLocalized();
                if (_lanravanDim != null)
                {
                    var elementCount = _lanravanDim.Elements.Count;
                    // A leading abstract element is left out of the count. For example, 5 elements
                    // with an abstract first element show 4.
                    if (_lanravanDim.Elements.Count > 0 && _lanravanDim.Elements[0].isAbstract)
                    {
                        elementCount--;
                    }

                    ViewNodeTextBlockCount.Text = string.Format("CountViewNodes".GetLocalized(), elementCount);
                }
            });
        }

        /// <summary>
        /// Initializes the specified pm star cube.
        /// </summary>
        /// <param name="pmStarCube">The pm star cube.</param>
        /// <param name="pmStarDim">The pm star dim.</param>
        /// <param name="pmStarHelper">The pm star helper.</param>
        /// <param name="pmStarDims">The pm star dims.</param>
        public void Init(StarCube pmStarCube, StarDim? pmStarDim, IStarHelper pmStarHelper, StarDims? pmStarDims = null)
        {
            // This overload fills the element tree and the node count but leaves the caption text
            // and the button state unchanged.
            ElementTreeControl.Init(pmStarCube, pmStarDim, pmStarHelper, pmStarDims);
            _lanravanDim = pmStarDim;
            LocalizeViewnodes();
        }

        /// <summary>
        /// Handles the OnClick event of the OpenSelectionDialogButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private async void OpenSelectionDialogButton_OnClick(object sender, RoutedEventArgs e)
        {
            var message = "Select".GetLocalized();
            var noButtonText = "cancel".GetLocalized();

            // If the level is null or not a number, TryParse fails and level stays 0.
            int.TryParse(_level, out var level);

            // When no dim has been chosen yet, the dialog starts on the first dim in the list of
            // slicers to show.
            var dimSelectDialog = new DimSelectDialogView(_starCube, _slicersToBeShown, _lanravanDim ?? _slicersToBeShown.FirstOrDefault(), level, _showAllViews,_markSlicerDimIds);
            try
            {
                // The dialog is 400 by 500, and its OK action is enabled only while
                // CanExecuteOkFunc allows it.
                var dialogResult = await _DialogService.ShowDialogWithResultAsync(dimSelectDialog, string.Empty, message, noButtonText, 400, 500, dimSelectDialog.CanExecuteOkFunc);

                if (dialogResult == DialogResult.OK)
                {
                    // The selection is applied only when GetData succeeds. Otherwise an OK result
                    // changes nothing.
                    if (dimSelectDialog.GetData())
                    {
                        _lanravanDim = dimSelectDialog.SelectedDim;
                        ViewModel.CurrentViewSelectionText = dimSelectDialog.SelectedDim.Caption;
                        ViewModel.CurrentViewSelectionTextToolTip = dimSelectDialog.SelectedDim.Caption;

                        // The event is raised after the field and caption are updated, so handlers
                        // already see the new view.
                        OnDimViewChanged?.Invoke(this, new SelectedStarDimEventArgs(dimSelectDialog.SelectedDim));
                    }
                }
            }
            finally
            {
                // Runs even when showing the dialog throws, so the dialog is always disposed.
                dimSelectDialog?.Dispose();
            }
        }

        /// <summary>
        /// Handles the OnLoaded event of the SubsetElementSelectorControl control.
        /// </summary>
        /// <param name="pmSender">The source of the event.</param>
        /// <param name="pmE">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void SubsetElementSelectorControl_OnLoaded(object pmSender, RoutedEventArgs pmE)
        {
            // Loaded can fire again each time the control is reattached to the visual tree, so
            // localization runs again each time.
            Localize();
        }

        /// <summary>
        /// Pm Safe handle
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// This flag makes repeated Dispose calls do nothing after the first one.
        /// </summary>
        private bool rtDisposed = false;

        /// <summary>
        /// Perform cleanup necessary its resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed due to cleanup.
        /// If disposing equals false, dispose called from Finalizer only
        /// Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="pmDisposing"></param>
        private void Dispose(Boolean pmDisposing)
        {
            // Check to see if Dispose has already been called.
            if (!rtDisposed)
            {
                // If disposing equals true, dispose all managed,
                // and unmanaged resources.
                if (pmDisposing)
                {
                    // Dispose managed resources.
                    rtHandle.Dispose();

                    CtlElementTree?.Dispose();
                    // Clearing the event drops every subscriber, so handlers no longer keep their
                    // owners reachable through this control.
                    OnDimViewChanged = null;
                }

                // Note disposing has been done.
                rtDisposed = true;
            }
        }
    }

    /// <summary>
    /// 
    /// </summary>
    public class SubsetElementSelectorViewModel : BelveRio.MVVM.ViewModelBase
    {
        private string? _CurrentViewSelectionText;
        /// <summary>
        /// Gets or sets the current view selection text.
        /// </summary>
        /// <value>
        /// The current view selection text.
        /// </value>
        public string? CurrentViewSelectionText
        {
            get
            {
                return _CurrentViewSelectionText;
            }

            set
            {
                Set(ref _CurrentViewSelectionText, value);
            }
        }

        private string? _CurrentViewSelectionTextToolTip;
        /// <summary>
        /// Gets or sets the current view selection text tool tip.
        /// </summary>
        /// <value>
        /// The current view selection text tool tip.
        /// </value>
        public string? CurrentViewSelectionTextToolTip
        {
            get
            {
                return _CurrentViewSelectionTextToolTip;
            }

            set
            {
                Set(ref _CurrentViewSelectionTextToolTip, value);
            }
        }
    }
}
