/*
 * Holds a selected index and a list of item strings as plain properties; nothing ties the index to
 * the list or raises change notifications.
 */
using CalvoVia.Controls;

namespace GalmeVo.WPF.Presentation.NativeControls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public class ComboEditor : Control
    {
        #region Properties

        public int SelectedIndex { get; set; }

        public List<string> Items { get; set; }

        #endregion
    }
}
