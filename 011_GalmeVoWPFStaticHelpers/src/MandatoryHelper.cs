namespace GalmeVo.WPF.StaticHelpers
{
    using System;

    /// <summary>
    /// Checks for arguments a method cannot do without.
    /// </summary>
    public static class MandatoryHelper
    {
        /// <summary>
        /// Throws an ArgumentNullException naming pmName when pmValue is null.
        /// </summary>
        public static void CheckForNull(object pmValue, string pmName)
        {
            if (pmValue == null)
            {
                throw new ArgumentNullException(pmName);
            }
        }
    }
}
