/*
 * Edits the script handler of a server action on the one selected designer object, reusing the
 * page-script editing flow of its base class. The command is enabled only with exactly one
 * selection and a ServerAction parameter, and it refreshes that state on selection changes. It
 * overrides how the handler name is built and how a missing handler is added to the script.
 */
using System.Runtime.InteropServices;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using Microsoft.Win32.SafeHandles;
using System.Linq;
using VelnoNia.PresInterfaces;
using CalvoVia.Server;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class EditObjectScriptCommand : EditPageScriptCommand
    {
        protected readonly DashboardDesignerSelectionManager _selectionManager;
        protected readonly DashboardDesignerEvents _designerEvents;
        private bool _disposedValue;
        private SafeHandle _safeHandle = new SafeFileHandle(IntPtr.Zero, true);

        public EditObjectScriptCommand(IStarSettings starSettings, StarMainPage starMainPage, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager) : base(starSettings, starMainPage)
        {
            _selectionManager = selectionManager;
            _designerEvents = designerEvents;
            _designerEvents.SelectionChanged += _designerEvents_SelectionChanged;
        }

        private void _designerEvents_SelectionChanged(object sender, IEnumerable<StarObjectViewModelWrapper> e)
        {
            InvokeCanExecuteChanged(null, null);
        }

        public override bool CanExecute(object parameter)
        {

            return base.CanExecute(parameter) && _selectionManager.SelectedCount == 1 && parameter != null  && parameter is ServerAction;

        }

        protected override string GetMethodSuffix(object parameter)
        {
            // Single() needs exactly one selected item, which CanExecute checks.
            var obj = _selectionManager.SelectedItems.Single();
            var action = (ServerAction)parameter;
            // For example, an object named Button1, an action event whose first name is Click and
            // a UiD starting with abc give Button1_Click_abc. The UiD needs at least three
            // characters.
            return $"{obj.StarObject.PresObj.Name}_{CalvoVia.Functions.EnumUtils.FirstName(action.ActionEvent)}_{action.UiD.Substring(0, 3)}";

        }


        protected override string AddMethodIfNeeded(string scriptContent, string methodName, out bool useAlterName, string? alterName = null, bool addPageName = true)
        {

            // The method name is looked up first, then the alternative name; this override does
            // not use addPageName.
            var pos = scriptContent.IndexOf(methodName);
            useAlterName = false;
            if (pos < 0 && alterName != null)
            {
                pos = scriptContent.IndexOf(alterName);
                if (pos >= 0)
                {
                    useAlterName = true;
                }
            }
            if (pos < 0)
            {
                var posEndSub = scriptContent.IndexOf("End Sub");
                if (posEndSub > 0)
                {

                    string strMethodContent = "\r\nPublic Sub " + methodName + " (ByVal sender As System.Object, ByVal e As RoutedEventArgs)" + "\r\n " + "\r\nEnd Sub\r\n\r\n";
                    // The stub goes after the first End Sub: adding 9 skips its seven letters and
                    // the CRLF after it, so an End Sub at index 100 gives an insert at 109. If no
                    // End Sub is found after index 0, the script is returned unchanged.
                    scriptContent = scriptContent.Insert(posEndSub + 9, strMethodContent);
                }
            }
            return scriptContent;
        }
        public void RaiseCanExecuteChanged()
        {
            InvokeCanExecuteChanged(null, null);
        }
        protected override void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _safeHandle.Dispose();
                    _designerEvents.SelectionChanged -= _designerEvents_SelectionChanged;
                }

                _disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
