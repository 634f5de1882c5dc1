/*
 * Cuts the designer's current selection. The selected objects are put on the shared designer
 * clipboard marked as a cut, and each one is then removed from the active page's presentation
 * object list, from the active page and from the main page. Finally the selection is cleared and
 * an objects-removed event is raised.
 */
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia;
using VelnoNia.PresInterfaces;
using System.Linq;
using static GalmeVo.WPF.Helpers.DesignerObjectsClipboard;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class CutObjectsCommand : ASelectedObjectsCommand, IDisposable
    {
        private readonly IStarMainPage _starMainPage;
        private readonly DesignerObjectsClipboard _designerClipboard;



        public CutObjectsCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager, DesignerObjectsClipboard designerClipboard,
            IStarMainPage starMainPage) : base(starSettings, designerEvents, selectionManager)
        {
            _starMainPage = starMainPage;
            _designerClipboard = designerClipboard;

        }

        public override void Execute(object parameter, object parameter2)
        {
        }

        public override void Execute(object parameter)
        {
            // The list is taken before anything is removed, so the clipboard and the removal event
            // still get the objects after the selection is cleared.
            var objects = _selectionManager.SelectedItems.Select(x => x.StarObject).ToList();
            _designerClipboard.AddToClipboard(objects, ClipboardObjectsSource.Cut);
            foreach (var item in _selectionManager.SelectedItems)
            {
                _starMainPage.ActPage.PresPage.PageObjects.Remove(item.StarObject.PresObj);

                _starMainPage.ActPage.Remove(item.StarObject);
                ((StarMainPage)_starMainPage).RemoveObject(item.StarObject);
                _starMainPage.ActPageContentChanged = true;

            }
            _selectionManager.ClearSelection();
            _designerEvents.InvokeObjectsRemoved(objects);

        }
    }
}
