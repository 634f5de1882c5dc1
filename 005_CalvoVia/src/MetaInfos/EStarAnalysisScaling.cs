/*
 * Scaling choices 0 to 4, running from None to Milliard.
 */
namespace CalvoVia.MetaInfos
{
public enum EStarAnalysisScaling
    { None, Auto, Thousand, Million, Milliard}
}
