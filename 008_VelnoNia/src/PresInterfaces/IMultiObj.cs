using CalvoVia.Controls.MultiDoc;

namespace VelnoNia.PresInterfaces
{
    /// <summary>
    /// Gives access to the definition of a multi document.
    /// </summary>
    public interface IMultiObj
    {
        PresMultiDocDef MultiDocDef { get; set; }
    }
}
