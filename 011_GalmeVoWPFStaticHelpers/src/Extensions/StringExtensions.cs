namespace GalmeVo.WPF.StaticHelpers.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True when the string holds more than white space.
        /// </summary>
        public static bool isFilled(this string s)
        {
            return !string.IsNullOrWhiteSpace(s);
        }
    }
}
