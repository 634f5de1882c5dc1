using System;
using System.IO;
using System.Reflection;

namespace GalmeVo.WPF.Presentation.Helpers;

/// <summary>
///     This static class provides helper methods to get the build date of an assembly.
/// </summary>
public static class AssemblyHelper
{
    /// <summary>
    ///     A simple extension method which returns the time that the assembly was build/linked.
    /// </summary>
    /// <param name="assembly">The assembly object on which the extension method is executed.</param>
    /// <param name="target">A target time zone to which the result should be converted.</param>
    /// <returns>A DateTime which represents the time the assembly was linked. The result is converted to the target time zone.</returns>
    public static DateTime GetLinkerTime(this Assembly assembly, TimeZoneInfo target = null)
    {
        // The file is read from disk, so an assembly with an empty Location (loaded from bytes or
        // single-file bundled) cannot be opened here.
        var filePath = assembly.Location;
#pragma warning disable CS8632 // Anmerkung für nullbare Verweistypen ist nur in einem Kontext mit "#nullable" zulässig.
        var buffer = new byte[2048];

        FileStream file = null;
        try
        {
            file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            file.Read(buffer, 0, 2048);
        }
        finally
        {
            file?.Close();
        }

        var linkerTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // Offset 0x3C of the DOS header holds the position of the PE signature; the COFF
        // TimeDateStamp sits 8 bytes after it (4-byte signature, 2-byte machine, 2-byte section
        // count).
        var headerPos = BitConverter.ToInt32(buffer, 0x3c);
        // Both reads must fall within the 2048 bytes read; a header position above 2040 throws.
        var seconds = BitConverter.ToInt32(buffer, headerPos + 8);
        // The stamp counts seconds since 1970 UTC, e.g. 86400 gives 2 January 1970.
        linkerTime = linkerTime.AddSeconds(Math.Abs(seconds));
#pragma warning restore CS8632 // Anmerkung für nullbare Verweistypen ist nur in einem Kontext mit "#nullable" zulässig.

        // A null target converts to the local time zone.
        return TimeZoneInfo.ConvertTimeFromUtc(linkerTime, target ?? TimeZoneInfo.Local);
    }

    /// <summary>
    /// returns the build date
    /// </summary>
    /// <param name="assembly">The assembly whose build date is read.</param>
    /// <returns>DateTime</returns>
    public static DateTime GetBuildDate(this Assembly assembly)
    {

        var filePath = assembly.Location;

#pragma warning disable CS8632 // Anmerkung für nullbare Verweistypen ist nur in einem Kontext mit "#nullable" zulässig.
        var buffer = new byte[2048];

        Stream stream = null;
        try
        {
            stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            stream.Read(buffer, 0, 2048);
        }
        finally
        {
            stream?.Close();
        }

        // Offset 60 is 0x3C, the same PE header pointer that GetLinkerTime reads.
        int headerPos = BitConverter.ToInt32(buffer, 60);
        var secondsSince1970 = BitConverter.ToInt32(buffer, headerPos + 8);
        // This DateTime is created with Kind Unspecified, not Utc.
        var dt = new DateTime(1970, 1, 1, 0, 0, 0);
        dt = dt.AddSeconds(secondsSince1970);
        // Only whole hours of the offset are added, so a zone at UTC+5:30 gains 5 hours, not 5.5.
        dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
        return dt;
#pragma warning restore CS8632 // Anmerkung für nullbare Verweistypen ist nur in einem Kontext mit "#nullable" zulässig.
    }
}
