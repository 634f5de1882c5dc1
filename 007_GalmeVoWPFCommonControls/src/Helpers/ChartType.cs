/*
 * Turns an EChartType value into a localized display name and provides a short preset list of
 * chart types. ToString maps each enum value to a resource key and passes it to
 * LocalizationFuncs.GetTs, using a ResourceManager whose base name is resolved in this assembly.
 * Some calls pass a second string besides the key, for example "Saeulen" together with "Säulen".
 * ChartTypes builds one wrapper per offered type, in display order.
 */
using System.Collections.Generic;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Localization.Localization;
using CalvoVia.AllPower;

namespace GalmeVo.WPF.CommonControls.Helpers
{
    public class ChartType
    {
        /// <summary>
        /// ChartType does not override Equals or GetHashCode, so two instances holding the same
        /// GalleryType are different items for Contains, IndexOf and selection matching.
        /// </summary>
        public EChartType GalleryType
        {
            get;
            set;
        }

        /// <summary>
        /// This is recomputed through ToString on every read, which lets a binding show the
        /// localized name.
        /// </summary>
        public string ChartTypeName => ToString();

        public override string ToString()
        {
            // Any enum value without a case below returns this empty string.
            var fmtName = "";

            switch (GalleryType)
            {
                case EChartType.Area:
                    fmtName = LocalizationFuncs.GetTs(rm, "Fläche");
                    break;
                case EChartType.Column:
                    fmtName = LocalizationFuncs.GetTs(rm, "Saeulen", "Säulen");
                    break;
                case EChartType.Portfolio:
                    fmtName = LocalizationFuncs.GetTs(rm, "Portfolio");
                    break;
                case EChartType.Candlestick:
                    fmtName = LocalizationFuncs.GetTs(rm, "Candlestick");
                    break;
                case EChartType.Contour:
                    fmtName = LocalizationFuncs.GetTs(rm, "Contour");
                    break;
                case EChartType.Cube:
                    fmtName = LocalizationFuncs.GetTs(rm, "Würfel");
                    break;
                case EChartType.Curve:
                    fmtName = LocalizationFuncs.GetTs(rm, "Kurve", "Kurve");
                    break;
                case EChartType.LineArea:
                    fmtName = LocalizationFuncs.GetTs(rm, "LinienFlaeche", "Linien / Fläche");
                    break;
                case EChartType.CurveWithArea:
                    fmtName = LocalizationFuncs.GetTs(rm, "Fläche / Kurve");
                    break;
                case EChartType.Doughnut:
                    fmtName = LocalizationFuncs.GetTs(rm, "Doughnut");
                    break;
                case EChartType.Funnel:
                    fmtName = LocalizationFuncs.GetTs(rm, "Funnel");
                    break;
                case EChartType.HorizontalBar:
                    fmtName = LocalizationFuncs.GetTs(rm, "Balken");
                    break;
                case EChartType.HighLowClose:
                    fmtName = LocalizationFuncs.GetTs(rm, "HighLowClose");
                    break;
                // Bar is shown under the "Linien" key, while HorizontalBar has its own "Balken"
                // key.
                case EChartType.Bar:
                    fmtName = LocalizationFuncs.GetTs(rm, "Linien");
                    break;
                case EChartType.None:
                    fmtName = LocalizationFuncs.GetTs(rm, "Keine");
                    break;
                case EChartType.OpenHighLowClose:
                    fmtName = LocalizationFuncs.GetTs(rm, "OpenHighLowClose");
                    break;
                case EChartType.Pareto:
                    fmtName = LocalizationFuncs.GetTs(rm, "Pareto");
                    break;
                case EChartType.Pie:
                    fmtName = LocalizationFuncs.GetTs(rm, "Kuchen");
                    break;
                case EChartType.Polar:
                    fmtName = LocalizationFuncs.GetTs(rm, "Polar");
                    break;
                case EChartType.Pyramid:
                    fmtName = LocalizationFuncs.GetTs(rm, "Pyramide");
                    break;
                case EChartType.Scatter:
                    fmtName = LocalizationFuncs.GetTs(rm, "Scatter");
                    break;
                case EChartType.Step:
                    fmtName = LocalizationFuncs.GetTs(rm, "Stufen");
                    break;
                case EChartType.Surface:
                    fmtName = LocalizationFuncs.GetTs(rm, "Oberfläche");
                    break;
            }

            return fmtName;
        }

        /// <summary>
        /// Each instance builds its own ResourceManager; this base name is not the one CellFormat
        /// uses.
        /// </summary>
        private readonly System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Lanravan.StarLight.AdHoc.StringsToTranslateAdHoc", typeof(ChartType).Assembly);
    }

    public class ChartTypes : List<ChartType>
    {
        /// <summary>
        /// Only five types are offered, in this order, with None last; every other EChartType value
        /// has a name in ToString but is not listed.
        /// </summary>
        public ChartTypes()
        {
		AddOne(EChartType.Column);
		AddOne(EChartType.Bar);
		AddOne(EChartType.LineArea);
		AddOne(EChartType.Curve);
		AddOne(EChartType.None);
        }

        /// <summary>
        /// Each call adds a new wrapper without checking for duplicates.
        /// </summary>
        private void AddOne(EChartType specIn)
        {
            ChartType tmpCf = new ChartType { GalleryType = specIn };
            Add(tmpCf);
        }
    }
}
