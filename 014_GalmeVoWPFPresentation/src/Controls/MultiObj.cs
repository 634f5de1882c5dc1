/*
 * Pairs a star object with its main page for multi-document use and holds a settable MultiDocDef.
 */
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Controls.MultiDoc;

namespace GalmeVo.WPF.Presentation.Controls
{
    public class MultiObj : StarLightLanravanObj, IMultiObj
    {
        public CalvoVia.Controls.MultiDoc.PresMultiDocDef MultiDocDef { get; set; }

        public MultiObj(IStarMainPage starmainpageIn, IStarObj starobjIn)
        {
            // The "as" cast leaves StarMainPage null, instead of throwing, when the page passed in
            // is not a StarMainPage.
            this.StarMainPage = starmainpageIn as StarMainPage;
            this.StarObj = starobjIn;
        }
    }
}
