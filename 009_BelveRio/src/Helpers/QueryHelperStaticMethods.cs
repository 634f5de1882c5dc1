using System.Linq;

namespace BelveRio.Helpers
{
    public class QueryHelperStaticMethods
    {
        /// <summary>
        /// If either argument is null, the server result is returned unchanged. Otherwise the
        /// server object itself is modified and returned.
        /// </summary>
        public static CalvoVia.AllPower.AllPowerResult? PreservePresDefs(CalvoVia.AllPower.AllPowerResult? pmUsedAllPowerResult, CalvoVia.AllPower.AllPowerResult? pmServerActionAllPowerResult)
        {
            if (pmServerActionAllPowerResult == null || pmUsedAllPowerResult == null)
                return pmServerActionAllPowerResult;

            // The editing of Lanravan provides support for moving pres-defs from one place to another. In this case, we should ask the server for the page AND POINT to the used page-def when we use this
            if (pmUsedAllPowerResult.GraphDef != null)
            {
                // MultiDocDef is copied whenever GraphDef is present, even if it is null in the
                // used result.
                pmServerActionAllPowerResult.GraphDef = PrinoVia.Helpers.ProtobufHelper.Clone(pmUsedAllPowerResult.GraphDef);
                pmServerActionAllPowerResult.MultiDocDef = PrinoVia.Helpers.ProtobufHelper.Clone(pmUsedAllPowerResult.MultiDocDef);
            }
            // A def that is null in the used result leaves the server's def in place. The copies
            // come from ProtobufHelper.Clone rather than sharing the used instances.
            if (pmUsedAllPowerResult.TableDef != null)
            {
                pmServerActionAllPowerResult.TableDef = PrinoVia.Helpers.ProtobufHelper.Clone(pmUsedAllPowerResult.TableDef);
            }
            if (pmUsedAllPowerResult.MapDef != null)
            {
                pmServerActionAllPowerResult.MapDef = PrinoVia.Helpers.ProtobufHelper.Clone(pmUsedAllPowerResult.MapDef);
            }
            if (pmUsedAllPowerResult.TachoDef != null)
            {
                pmServerActionAllPowerResult.TachoDef = PrinoVia.Helpers.ProtobufHelper.Clone(pmUsedAllPowerResult.TachoDef);
            }
            return pmServerActionAllPowerResult;
        }

        /// <summary>
        /// This always returns true.
        /// </summary>
        public static bool NeedsKeys
        {
            get
            {
                return true;
            }
        }
    }
}
