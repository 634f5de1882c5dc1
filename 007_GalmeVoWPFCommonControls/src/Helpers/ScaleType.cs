/*
 * Wraps one StarAnalysisOptions.EScaleType value so it can be shown by a localized name, and
 * ScaleTypes fills a list with one wrapper per scale value. ToString maps the stored value to a
 * resource key and looks it up through LocalizationFuncs.GetTs with this instance's
 * ResourceManager. Equals and GetHashCode both key on the stored enum value.
 */
using System.Collections.Generic;
using System.Resources;
using CalvoVia.AllPower;
using GalmeVo.WPF.Localization.Localization;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public class ScaleType
    {
        /// <summary>
        /// Each ScaleType creates its own ResourceManager, which reads the StringsToTranslate
        /// resources from the assembly that contains CellFormat.
        /// </summary>
        private readonly ResourceManager rm = new("GalmeVo.WPF.Localization.Localization.StringsToTranslate", typeof(CellFormat).Assembly);

        internal StarAnalysisOptions.EScaleType TypeOfScale
        {
            get;
            set;
        }

        internal string ScaleTypeName
        {
            get
            {
                return ToString();
            }
        }

        public override string ToString()
        {
            // Stays empty when TypeOfScale matches none of the five cases below.
            var timestringH = "";

            switch (TypeOfScale)
            {
                case StarAnalysisOptions.EScaleType.Auto:
                    timestringH = (LocalizationFuncs.GetTs(rm, "Auto"));
                    break;
                case StarAnalysisOptions.EScaleType.KeineSkalierung:
                    timestringH = (LocalizationFuncs.GetTs(rm, "Keine"));
                    break;
                case StarAnalysisOptions.EScaleType.Tausend:
                    timestringH = (LocalizationFuncs.GetTs(rm, "Tausend"));
                    break;
                case StarAnalysisOptions.EScaleType.Million:
                    timestringH = (LocalizationFuncs.GetTs(rm, "Million"));
                    break;
                case StarAnalysisOptions.EScaleType.Milliarde:
                    timestringH = (LocalizationFuncs.GetTs(rm, "Milliarde"));
                    break;
            }

            return timestringH;
        }

        public override bool Equals(object obj)
        {
            // Only a bare EScaleType value can match; any other object, including another
            // ScaleType, gives false.
            if (obj is StarAnalysisOptions.EScaleType scale)
            {
                if (TypeOfScale == scale)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return TypeOfScale.GetHashCode();
        }
    }

    public class ScaleTypes : List<ScaleType>
    {
        public ScaleTypes()
        {
            // The order of these calls is the order of the list, from Auto first to Milliarde
            // last.
            Add(StarAnalysisOptions.EScaleType.Auto);
            Add(StarAnalysisOptions.EScaleType.KeineSkalierung);
            Add(StarAnalysisOptions.EScaleType.Tausend);
            Add(StarAnalysisOptions.EScaleType.Million);
            Add(StarAnalysisOptions.EScaleType.Milliarde);
        }

        private void Add(StarAnalysisOptions.EScaleType specIn)
        {
            var scaleType = new ScaleType()
            {
                TypeOfScale = specIn
            };
            // The argument is a ScaleType, so this call resolves to the inherited List Add instead
            // of recursing into this overload.
            Add(scaleType);
        }
    }
}
