/*
 * Reads and writes a ThemesConfigModel, optionally for a named file, with re-read and repository
 * flags. It also expands file names to full ones and reports whether the theme order of a file was
 * modified.
 */
using BelveRio.Models;

namespace BelveRio.Infrastructure
{
    public interface IThemesConfigService
    {
        ThemesConfigModel Read(bool forceReadIn = false, bool skipRepositoryIn = false);
        string Write(ThemesConfigModel themesConfigModelIn, bool saveToRepositoryIn = false);
        string ThemesFileConfigPath { get; set; }
        ThemesConfigModel Read(string filenameIn, bool forceReadIn = false, bool skipRepositoryIn = false);
        string Write(ThemesConfigModel themesConfigModelIn, string fileName, bool saveToRepositoryIn = false);
        bool IsThemesOrderModified(string fileName);
        string FullFilename(string filenameIn);
    }
}
