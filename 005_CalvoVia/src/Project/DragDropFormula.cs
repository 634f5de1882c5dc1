/*
 * Empty class with no fields, properties or methods.
 */
using CalvoVia.MetaInfos;

namespace CalvoVia.Project
{ 
    public class DragDropFormula
    {

    }

}
