/*
 * Comparison modes: implicit values 0 to 6, explicit ones 7 to 18, aliases of earlier members, and
 * YearShift at 24.
 */
namespace CalvoVia.MetaInfos
{
  public enum EStarComparison
    {
        /// <summary>
        /// No name has 19 to 23; NONE and None are distinct identifiers that share the value 0.
        /// </summary>
        None, PrevYear, PrevPeriod, Dataset, Free, PrevYearPlus, VIP, COMPMEANPERCENTCHANGE = 7, COMPMEANPERCENTPOINTSCHANGE = 8, COMPMEANZ = 9, COMPPERCENTCHANGE = 10, COMPTIMEFUNCTIONPLOT = 11, DifferencesAllDatasets = 12, DifferencesByTableDefinition = 13, DifferencesElementsSelection = 14, Differences_1minus1 = 15, Differences_1minust = 16, EStarComparison_YearForwardBackward = 17, Ignore = 18, NONE = None, NoComparison = None, PreviousPeriod = PrevPeriod, PreviousYear = PrevYear, PreviousYearPlus = PrevYearPlus, Scenario = Dataset, Vip = VIP, YearShift = 24
    }
}
