using CalvoVia.Controls.MultiDoc;

namespace VelnoNia.PresInterfaces
{
    /// <summary>
    /// Gives access to the definition of a multi document.
    /// </summary>
    public interface IMultiObj
    {
        PresMultiDocDef MultiDocDef { get; set; }

        /// <summary>
        /// The object type of the multi document object.
        /// </summary>
        CalvoVia.Controls.PresBaseObj.EObjectType ObjectType { get; set; }
    }
}
