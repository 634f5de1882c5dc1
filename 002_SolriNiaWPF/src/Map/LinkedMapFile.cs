/*
 * Holds the two captions of one linked map file entry, a main one and an alternative one, as plain
 * settable values.
 */
using Syncfusion.Windows.Controls.Grid;
using System.Windows.Controls;
using CalvoVia.Controls.Map;

namespace SolriNia.WPF.Map;

public class LinkedMapFile
{
    private string caption;
    private string captionAlternative;

    public string Caption
    {
        get => caption;
        set => caption = value;
    }

    public string CaptionAlternative
    {
        get => captionAlternative;
        set => captionAlternative = value;
    }
}
