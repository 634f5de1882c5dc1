/*
 * Checks the adhoc and themes config services against real files in the local app data folder: a
 * missing file, writing, reading back through a fresh service, caching, and which file a named
 * config goes to. Each test keeps or uniquely names its files so the user's own files survive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BelveRio.Models;
using GalmeVo.WPF.Config;
using Xunit;

namespace Program.Tests.GalmeVoWPF
{
    /// <summary>
    /// The local config files that the program reads and writes back at start (App.InitConfigFiles),
    /// without the server repository. The user's own files are put back afterwards.
    /// </summary>
    public class ConfigServicesTests
    {
        [Fact]
        public void AdhocConfigIsReadBackAfterTheRewriteAndCachedUntilForced()
        {
            // This first instance holds the cache that the last assert compares by reference.
            var service = new AdhocConfigService();
            var path = Path.Combine(service.AppDataLanravanFolderPath, "Adhoc.cfg");
            // The user's file is kept as bytes so that the finally block can put it back exactly,
            // or delete the test's file when there was none.
            var saved = File.Exists(path) ? File.ReadAllBytes(path) : null;
            try
            {
                // No file: a default model, not an error.
                Directory.CreateDirectory(service.AppDataLanravanFolderPath);
                File.Delete(path);
                Assert.NotNull(service.Read(forceReadIn: true, skipRepositoryIn: true));

                var model = new AdhocConfigModel { MaxDocs = 7, ExcelPath = "C:\\Excel", ShowInfoLog = true, OpenDocs = new List<string> { "Sales" } };
                // Write reports success with an empty string.
                Assert.Equal("", service.Write(model));

                // A new service has no cache, so this read proves the values reached the file.
                var read = new AdhocConfigService().Read(forceReadIn: true, skipRepositoryIn: true);
                Assert.Equal(7, read.MaxDocs);
                Assert.Equal("C:\\Excel", read.ExcelPath);
                Assert.Equal(new[] { "Sales" }, read.OpenDocs);

                // Without force the cached model comes back, even after the file was removed.
                File.Delete(path);
                // The cache holds the model that Write was given, so the same instance comes back.
                Assert.Same(model, service.Read());
            }
            finally
            {
                if (saved != null) File.WriteAllBytes(path, saved); else File.Delete(path);
            }
        }

        [Fact]
        public void ThemesConfigUnderANameIsReadBackAndANetTcpNamePrefersItsSpaceFreeFile()
        {
            var service = new ThemesConfigService();
            // A fresh GUID in the name keeps the test away from any real themes file.
            var id = Guid.NewGuid().ToString("N");
            var name = "net.tcp host " + id + ".cfg";
            // This is the same name with its spaces removed.
            var spaceFree = Path.Combine(service.AppDataLanravanFolderPath, "net.tcphost" + id + ".cfg");
            try
            {
                Directory.CreateDirectory(service.AppDataLanravanFolderPath);
                // Before the space-free file exists, the name is used as given. A null name falls
                // back to Themes.cfg.
                Assert.Equal(Path.Combine(service.AppDataLanravanFolderPath, name), service.FullFilename(name));
                Assert.Equal(Path.Combine(service.AppDataLanravanFolderPath, "Themes.cfg"), service.FullFilename(null));

                var model = new ThemesConfigModel();
                model.ThemesConfig.SortedThemeNames = new List<SimpleTheme> { new SimpleTheme("Blue", "1"), new SimpleTheme("Red", "2") };
                // Close releases the file handle so that the service can write the file.
                File.Create(spaceFree).Close();
                Assert.Equal("", service.Write(model, name, false));

                // The space-free file exists, so the model went there.
                Assert.Equal(spaceFree, service.FullFilename(name));
                // The themes keep their order on the way through the file.
                var read = new ThemesConfigService().Read(name, forceReadIn: true, skipRepositoryIn: true);
                Assert.Equal(new[] { "Blue", "Red" }, read.ThemesConfig.SortedThemeNames.ConvertAll(t => t.Caption));
            }
            finally
            {
                // Both candidate files are removed, whichever one the write used.
                File.Delete(spaceFree);
                File.Delete(Path.Combine(service.AppDataLanravanFolderPath, name));
            }
        }
    }
}
