using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.Wiring;
using CalvoVia;
using CalvoVia.Server;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Win32.SafeHandles;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    /// <summary>
    /// Edit command that refreshes its can-execute state whenever the designer selection changes.
    /// </summary>
    public class EditObjectCommand : ADesignerModeCommand, IDisposable
    {
        private bool _disposedValue;
        /// <summary>
        /// The handle wraps a zero pointer and is released only in Dispose.
        /// </summary>
        private SafeHandle _safeHandle = new SafeFileHandle(IntPtr.Zero, true);
        protected readonly DashboardDesignerSelectionManager _selectionManager;
        protected readonly TabSelectionViewModel _tabSelectionViewModel;
        protected readonly DashboardDesignerEvents _designerEvents;
        protected readonly StarObjectEditor _starObjectEditor;
        protected readonly DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;


        public EditObjectCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager, StarMainPage starMainPage, TabSelectionViewModel tabSelectionViewModel, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel) : base(starSettings)
        {
            _dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;
            _starObjectEditor = new StarObjectEditor(starMainPage, designerEvents, dashboardDesignerMenuViewModel);
            _selectionManager = selectionManager;
            _designerEvents = designerEvents;
            _tabSelectionViewModel = tabSelectionViewModel;
            // The subscription keeps this command alive as long as the events object; Dispose
            // removes it.
            _designerEvents.SelectionChanged += _designerEvents_SelectionChanged;
        }

        private void _designerEvents_SelectionChanged(object sender, IEnumerable<StarObjectViewModelWrapper> e)
        {
            InvokeCanExecuteChanged(null, null);
        }

        public override void Execute(object parameter, object parameter2)
        {
        }
        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls release the handle and remove the handler
            // only once.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _safeHandle.Dispose();
                    _designerEvents.SelectionChanged -= _designerEvents_SelectionChanged;
                }

                _disposedValue = true;
            }
            // The base class is called on every call, including repeated ones.
            base.Dispose(disposing);
        }

    }
}
