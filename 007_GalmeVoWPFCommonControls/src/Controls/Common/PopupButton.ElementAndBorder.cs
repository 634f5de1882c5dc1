using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GalmeVo.WPF.CommonControls.Helpers;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.Common
{
    /// <summary>
    /// What a slicer button carries besides its caption: the element it stands for and the page
    /// object it belongs to.
    /// </summary>
    public partial class PopupButton
    {
        /// <summary>Id of the element the button shows.</summary>
        public ElementId ElementId { get; set; }

        /// <summary>The list-like page object the slicer button belongs to, if any.</summary>
        public IItemsObj ItemsObj { get; set; }

        /// <summary>The element the button shows.</summary>
        public StarElement SelectedStarElement { get; set; }

        /// <summary>
        /// Takes the border of the application resource "CubeMenuItemBorderAppearance", a
        /// dictionary whose "BorderThickness" is a double and whose "BorderBrush" is a brush;
        /// entries of another type are left alone.
        /// </summary>
        public void ApplyStyleFromBorderAppearance()
        {
            if (Application.Current?.TryFindResource("CubeMenuItemBorderAppearance") is not Dictionary<string, object> borderAppearance)
            {
                return;
            }

            if (borderAppearance.TryGetValue("BorderThickness", out var thickness) && thickness is double width)
            {
                BorderThickness = new Thickness(width);
            }

            if (borderAppearance.TryGetValue("BorderBrush", out var brush) && brush is Brush borderBrush)
            {
                BorderBrush = borderBrush;
            }
        }
    }
}
