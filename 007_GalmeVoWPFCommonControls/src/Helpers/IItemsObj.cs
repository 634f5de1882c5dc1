using System.Threading.Tasks;
using System.Windows;
using CalvoVia.Controls.ItemObjects;
using CalvoVia.MetaInfos;
using CalvoVia.Project;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    /// <summary>
    /// A list-like page object (combo box, list, tree) as the controls and the page see it: its
    /// dimension and item settings, the text it starts with and the element selected in it.
    /// </summary>
    public interface IItemsObj
    {
        /// <summary>The presentation object the items object was built from.</summary>
        ItemsBasisObj ItemsBasisObj { get; set; }

        /// <summary>The dimension whose elements are listed.</summary>
        StarDim StarDim { get; set; }

        /// <summary>Where the items come from.</summary>
        PresItemInfos ItemInfos { get; set; }

        /// <summary>The text the object shows before anything is selected.</summary>
        string BaseText { get; set; }

        /// <summary>The control that shows the items on the page.</summary>
        FrameworkElement Control { get; set; }

        /// <summary>Position of the selected item in the control.</summary>
        int SelectedIndex { get; set; }

        /// <summary>Caption of the selected item; null clears the selection.</summary>
        string SelectedItem { get; set; }

        /// <summary>The selected element; setting it selects the element.</summary>
        StarElement SelectedElement { get; set; }

        int Height { get; set; }

        int Width { get; set; }

        /// <summary>Selects the element and lets the page react to the change.</summary>
        Task SelectElement(StarElement value);

        /// <summary>Goes back to the element selected before the last selection.</summary>
        void UndoSelection(bool blockevents);
    }
}
