/*
 * Units numbered 0 to 37 by position; X1 to X10 are 16 to 25.
 */
namespace CalvoVia.MetaInfos
{
    public enum EStarVarMemUnit
    {
        None,
        Currency,
        Percent,
        Pieces,
        Hours,
        Days,
        Months,
        Years,
        QM,
        Persons,
        KW,
        Kwh,
        L,
        HL,
        KG,
        Tons,
        X1,
        X2,
        X3,
        X4,
        X5,
        X6,
        X7,
        X8,
        X9,
        X10,
        Sonder,
        LineX,
        Sonder3,
        T25,
        Real,
        Einer,
        Thousand,
        Million,
        Milliard,
        Billiard,
        /// <summary>
        /// Month = 36 follows Billiard (35), and it is a separate value from Months (6).
        /// </summary>
        Month = 36,
        vuEuro = 37
    }
}
