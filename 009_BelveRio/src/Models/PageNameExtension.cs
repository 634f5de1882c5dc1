/*
 * A PageName that also keeps a text for serial printing. The constructor passes textIn to the base
 * and sets the inherited Alias and TextOld.
 */
using CalvoVia.Project;


namespace BelveRio.Models
{
    public class PageNameExtension : PageName
    {

        #region constructor

        public  PageNameExtension(string textForPrinting, string textIn, string alias, string textOld) : base(textIn)
        {
            PageNameForSerialPrinting  = textForPrinting;
            Alias = alias;
            TextOld = textOld;
        }
        #endregion constructor

        #region persistent properties

        public string PageNameForSerialPrinting { get; set; }
        #endregion persistent properties

    }
}
