/*
 * Pairs a page name with a list of StarElement items as plain settable data, with no logic of its
 * own.
 */
using System.Collections.Generic;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.Presentation.MainPage
{
    public class PdfQueue
    {
        public string PageName { get; set; }

        public List<StarElement> StarElements { get; set; }
    }
}
