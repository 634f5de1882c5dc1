/*
 * Internal enum listing three color kinds: Standard, Predefined and Custom.
 */
using CalvoVia.Controls.Table;

namespace SolriNia.WPF.GraphicOptions
{
    internal enum EColorType
    {
        Standard,
        Predefined,
        Custom,
    }

}
