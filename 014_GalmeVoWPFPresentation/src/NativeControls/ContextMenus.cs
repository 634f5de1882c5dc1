/*
 * Builds a context menu holding one localized item for showing a toolbar. The item's DataContext
 * holds a string key rather than a data object.
 */
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Presentation.MainPage;
using GalmeVo.WPF.StaticHelpers;
using Syncfusion.Windows.Shared;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    public class ContextMenus
    {

        private ContextMenu GetContextMenuExcelObject(StarObj starObj)
        {
            ContextMenu contextMenu = new ContextMenu();
            // A scale of 1 on both axes leaves the menu at its normal size.
            contextMenu.RenderTransform = new ScaleTransform() { ScaleX = 1, ScaleY = 1 };

            //hiding and Showing Toolbar
            MenuItem subMenuToolbarItem3 = new MenuItem();
            subMenuToolbarItem3.Header = "Toolbar zeigen".GetLocalized();
            subMenuToolbarItem3.DataContext = "ShowExcelToolbar";
            contextMenu.Items.Add(subMenuToolbarItem3);


            return contextMenu;
        }

    }
}
