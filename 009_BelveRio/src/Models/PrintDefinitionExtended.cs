/*
 * A set of page print definitions with an added short caption. The constructor fills the inherited
 * Caption, PrintDefs and IterationSubsetFirst and stores the given list object itself rather than
 * a copy.
 */
using CalvoVia.SerialPdf;
using System.Collections.Generic;


namespace BelveRio.Models
{
    public class PrintDefinitionExtended :StarPresentationPagePrintDefs
    {

        #region constructor
        public  PrintDefinitionExtended(string shortCaption, string caption, List<StarPresentationPagePrintDef> definitions,bool iterationSubsetFirst)
        {
            ShortCaption  = shortCaption;
            Caption = caption;
            PrintDefs =definitions;
            IterationSubsetFirst = iterationSubsetFirst;
        }
        #endregion constructor

        #region persistent properties
        public string ShortCaption { get; set; }

        #endregion persistent properties


    }
}
