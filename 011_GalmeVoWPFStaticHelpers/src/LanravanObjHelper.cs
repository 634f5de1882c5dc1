/*
 * Answers whether an object, directly or through its LanravanObj, has a non-null StarDataset under
 * AllPowerData, with DataSetOk and DatasetOk pairs that differ only in how they treat a null
 * argument.
 */
namespace GalmeVo.WPF.StaticHelpers
{
    using VelnoNia.PresInterfaces;

    public class LanravanObjHelper
    {
        #region access dataset

        /// <summary>
        /// Throws if pmStarObjIn itself is null; DatasetOk(IStarObj) is the variant that returns
        /// false instead.
        /// </summary>
        public static bool DataSetOk(IStarObj pmStarObjIn)
        {
            if (pmStarObjIn.LanravanObj == null) return false;
            if (pmStarObjIn.LanravanObj.AllPowerData == null) return false;
            return pmStarObjIn.LanravanObj.AllPowerData.StarDataset != null;
        }

        /// <summary>
        /// starLanravanObj must be non-null; only AllPowerData is allowed to be null here.
        /// </summary>
        public static bool DataSetOk(IStarLightLanravanObj starLanravanObj)
        {
            return starLanravanObj.AllPowerData?.StarDataset != null;
        }
        /// <summary>
        /// Same chain of checks as DataSetOk(IStarObj), but a null argument at any level gives
        /// false.
        /// </summary>
        public static bool DatasetOk(IStarObj starObjIn)
        {
            bool result = false;
            if (starObjIn != null)
            {
                if (starObjIn.LanravanObj != null)
                {
                    if (starObjIn.LanravanObj.AllPowerData != null)
                    {
                        if (starObjIn.LanravanObj.AllPowerData.StarDataset != null)
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Null-tolerant counterpart of DataSetOk(IStarLightLanravanObj): a null argument,
        /// AllPowerData or StarDataset all give false.
        /// </summary>
        public static bool DatasetOk(IStarLightLanravanObj? lanravanObjIn)
        {
            bool result = false;
            if (lanravanObjIn != null)
            {
                if (lanravanObjIn.AllPowerData != null)
                {
                    if (lanravanObjIn.AllPowerData.StarDataset != null)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
