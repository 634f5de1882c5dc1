/*
 * Each value comes from nameof, so it equals the constant's own name, and renaming a constant
 * changes the key it looks up.
 */
namespace GalmeVo.WPF.Localization
{
    /// <summary>
    /// Resource keys of StringsToTranslate, as names to look up with GetLocalized.
    /// </summary>
    public static class ResKeys
    {
        public const string AcceptChanges = nameof(AcceptChanges);
        /// <summary>
        /// The lowercase spelling is part of the key, since ResourceManager matches names
        /// case-sensitively unless IgnoreCase is set.
        /// </summary>
        public const string cancel = nameof(cancel);
        public const string chosen = nameof(chosen);
        /// <summary>
        /// These values equal DataType's same-named constants, so either class gives the same
        /// lookup.
        /// </summary>
        public const string ComparisonNone = nameof(ComparisonNone);
        public const string ComparisonPrevPeriodNotAvailable = nameof(ComparisonPrevPeriodNotAvailable);
        public const string ComparisonPreviousPeriod = nameof(ComparisonPreviousPeriod);
        public const string ComparisonPreviousYear = nameof(ComparisonPreviousYear);
        public const string ComparisonPreviousYearPlus = nameof(ComparisonPreviousYearPlus);
        public const string ComparisonScenario = nameof(ComparisonScenario);
        public const string ElementSelectionPrevYearPlus = nameof(ElementSelectionPrevYearPlus);
        public const string ElementSelectionScenario = nameof(ElementSelectionScenario);
    }
}
