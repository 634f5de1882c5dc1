/*
 * Dataset kinds numbered 0 to 33 by position, so a numbered name does not equal its number: Plan1
 * is 4, Forecast1 is 15 and Projection4 is 33.
 */
namespace CalvoVia.Planner
{
    public enum EStarDatasetType
    {
        None,
        Actual,
        ActivePlan,
        Plan,
        Plan1,
        Plan2,
        Plan3,
        Plan4,
        Plan5,
        Plan6,
        Plan7,
        Plan8,
        Plan9,
        Plan10,
        Forecast,
        Forecast1,
        Forecast2,
        Forecast3,
        Forecast4,
        Forecast5,
        Forecast6,
        Forecast7,
        Forecast8,
        Forecast9,
        Forecast10,
        Prognosis,
        /// <summary>
        /// Prognosis has no 1 variant; Prognosis2 is 26, directly after Prognosis (25).
        /// </summary>
        Prognosis2,
        Prognosis3,
        Prognosis4,
        Actual2,
        Projection,
        Projection2,
        Projection3,
        Projection4
    }
    
}
