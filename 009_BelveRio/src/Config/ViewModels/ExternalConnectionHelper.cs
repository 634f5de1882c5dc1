using System;

namespace BelveRio.Config.ViewModels
{
    /// <summary>
    /// Converts an external connection entry to and from the string kept in
    /// StarGenSettings.ExternalConnectionList: name, database type, server, user, password and the
    /// system authentication flag, separated by ';'.
    /// </summary>
    public static class ExternalConnectionHelper
    {
        private const char Separator = ';';
        private const int FieldCount = 6;

        public static string ToString(ExternalConnectionListEntry entry)
        {
            return string.Join(Separator.ToString(),
                entry.Name,
                entry.DbType,
                entry.Server,
                entry.Username,
                entry.Password,
                entry.Sysauth.ToString());
        }

        /// <summary>
        /// Throws a FormatException when the string does not hold the six fields.
        /// </summary>
        public static ExternalConnectionListEntry Parse(string value)
        {
            var parts = value?.Split(Separator);
            if (parts == null || parts.Length != FieldCount || !bool.TryParse(parts[5], out var sysauth))
            {
                throw new FormatException($"Invalid external connection entry: '{value}'");
            }

            return new ExternalConnectionListEntry(parts[0], parts[1], parts[2], parts[3], parts[4], sysauth);
        }
    }
}
