namespace GalmeVo.WPF.Localization
{
    /// <summary>
    /// Resource keys of the unit, comparison and scaling texts, to be passed to GetLocalized.
    /// </summary>
    public static class DataType
    {
        public const string Tsd = nameof(Tsd);
        public const string Mio = nameof(Mio);
        public const string Mrd = nameof(Mrd);

        public const string ComparisonNone = nameof(ComparisonNone);
        public const string ComparisonPreviousYear = nameof(ComparisonPreviousYear);
        public const string ComparisonPreviousYearPlus = nameof(ComparisonPreviousYearPlus);
        public const string ComparisonPreviousPeriod = nameof(ComparisonPreviousPeriod);
        public const string ComparisonScenario = nameof(ComparisonScenario);
        public const string ComparisonVIP = nameof(ComparisonVIP);

        /// <summary>
        /// Keys of the scaling choices, in the order of EStarAnalysisScaling.
        /// </summary>
        public static class AnalysisScalingOptions
        {
            public const string None = nameof(None);
            public const string Auto = nameof(Auto);
            public const string Thousand = nameof(Thousand);
            public const string Million = nameof(Million);
            public const string Milliard = nameof(Milliard);
        }
    }
}
