/*
 * Copies the presentation objects behind every selected wrapper into the designer clipboard,
 * tagged as a copy. Its enabled state comes from the selection base: Advanced mode and at least
 * one selected item.
 */
using GalmeVo.WPF.Helpers;
using VelnoNia.PresInterfaces;
using System;
using System.Linq;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner.Commands
{
    public class CopyObjectsCommand : ASelectedObjectsCommand, IDisposable
    {
        private readonly DesignerObjectsClipboard _designerClipboard;

        public CopyObjectsCommand(IStarSettings starSettings, DashboardDesignerEvents designerEvents, DashboardDesignerSelectionManager selectionManager, DesignerObjectsClipboard designerClipboard) 
            : base(starSettings, designerEvents, selectionManager)
        {
            _designerClipboard = designerClipboard;
        }

        public override void Execute(object parameter, object parameter2)
        {
            //not used for that overload
        }

        public override void Execute(object parameter)
        {
            // Select is deferred, so the wrapped objects are read when the clipboard enumerates
            // the sequence.
            _designerClipboard.AddToClipboard(_selectionManager.SelectedItems.Select(x => x.StarObject), DesignerObjectsClipboard.ClipboardObjectsSource.Copy);
        }
    }
}
