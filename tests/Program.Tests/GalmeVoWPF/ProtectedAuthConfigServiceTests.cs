/*
 * Exercises ProtectedAuthConfigService, which writes an auth config under
 * AppDataLanravanFolderPath and reads it back, falling back to ConnectionHelper.DefaultConfigFile.
 * Each test builds a unique file name from a Guid and deletes its files in finally, so runs never
 * share a file. Tests that change the static ConnectionHelper.DefaultConfigFile or FileHandling
 * restore them afterwards, because later tests read the same statics. The tests show this read
 * order: a user file that is present and long enough is read first, otherwise the cfg file is
 * read. CopyAlways makes the cfg file win even over a valid user file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BelveRio.Models;
using System.Xml.Serialization;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Services;
using Xunit;

namespace Program.Tests.GalmeVoWPF
{
    public class ProtectedAuthConfigServiceTests
    {
        [Fact]
        public async Task WriteThenReadGivesTheSettingsBackWithoutUserNames()
        {
            // The "N" format gives 32 hex digits with no dashes, so the name is unique per run and
            // holds no path-unsafe characters.
            var fileName = "Auth-" + Guid.NewGuid().ToString("N") + ".cfg";
            var service = new ProtectedAuthConfigService(fileName);
            // The service is given only the bare file name, so the test builds the full path
            // itself for cleanup.
            var path = Path.Combine(ProtectedAuthConfigService.AppDataLanravanFolderPath, fileName);
            try
            {
                // No file anywhere: a default model, not null.
                var initial = await service.ReadAsync();
                Assert.NotNull(initial);
                Assert.Null(initial!.Project);

                var model = new AuthConfigModelEx
                {
                    Project = "Sales",
                    AutoLogin = true,
                    Urls = new List<string> { "http://localhost:5000" },
                    UserNames = new List<string> { "anna" },
                    LoginConnections = new List<LoginConnection>()
                };
                // WriteAsync reports success as an empty string. It also sets UserNames on the
                // passed model to null, so user names never reach the file.
                Assert.Equal("", await service.WriteAsync(model));
                Assert.Null(model.UserNames);

                var read = await service.ReadAsync();
                Assert.NotNull(read);
                Assert.Equal("Sales", read!.Project);
                Assert.True(read.AutoLogin);
                Assert.Equal(new[] { "http://localhost:5000" }, read.Urls);
                // The ?? lets the assertion accept either a null list or an empty one after the
                // round trip.
                Assert.Empty(read.UserNames ?? new List<string>());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public async Task AWriteThatCannotSerialiseTheModelReportsTheError()
        {
            var fileName = "Auth-" + Guid.NewGuid().ToString("N") + ".cfg";
            var service = new ProtectedAuthConfigService(fileName);
            var path = Path.Combine(ProtectedAuthConfigService.AppDataLanravanFolderPath, fileName);
            try
            {
                // A control character cannot be written to XML, so the file is left empty; the
                // write must not report success.
                var model = new AuthConfigModelEx { Project = "Sales\u0001", LoginConnections = new List<LoginConnection>() };
                // Only a non-empty error text is required here; its wording is not checked.
                Assert.NotEqual("", await service.WriteAsync(model));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public async Task MissingUserFileFallsBackToTheCfgFileArgument()
        {
            var fileName = "Auth-" + Guid.NewGuid().ToString("N") + ".cfg";
            var cfgFile = Path.Combine(Path.GetTempPath(), "Auth-" + Guid.NewGuid().ToString("N") + ".cfg");
            // Saved so that finally can put back the static default that other tests rely on.
            var oldDefaultConfigFile = ConnectionHelper.DefaultConfigFile;
            try
            {
                // The cfg file is written with a plain XmlSerializer, so the service is expected
                // to read unprotected XML from it.
                using (var stream = new FileStream(cfgFile, FileMode.Create))
                {
                    new XmlSerializer(typeof(AuthConfigModelEx)).Serialize(stream, new AuthConfigModelEx { Project = "FromCfgFile" });
                }
                ConnectionHelper.DefaultConfigFile = cfgFile;

                // No user file exists under this fresh name, so ReadAsync falls through to
                // DefaultConfigFile.
                var read = await new ProtectedAuthConfigService(fileName).ReadAsync();

                Assert.NotNull(read);
                Assert.Equal("FromCfgFile", read!.Project);
            }
            finally
            {
                ConnectionHelper.DefaultConfigFile = oldDefaultConfigFile;
                File.Delete(cfgFile);
            }
        }

        [Fact]
        public async Task CopyAlwaysReadsTheCfgFileOverAValidUserFile()
        {
            var fileName = "Auth-" + Guid.NewGuid().ToString("N") + ".cfg";
            var cfgFile = Path.Combine(Path.GetTempPath(), "Auth-" + Guid.NewGuid().ToString("N") + ".cfg");
            var service = new ProtectedAuthConfigService(fileName);
            var oldDefaultConfigFile = ConnectionHelper.DefaultConfigFile;
            try
            {
                // The user file is written first, so the read before the switch to CopyAlways
                // shows that the default handling prefers a valid user file.
                await service.WriteAsync(new AuthConfigModelEx { Project = "FromUserFile", Urls = new List<string> { "http://localhost:5000" }, LoginConnections = new List<LoginConnection>() });
                using (var stream = new FileStream(cfgFile, FileMode.Create))
                {
                    new XmlSerializer(typeof(AuthConfigModelEx)).Serialize(stream, new AuthConfigModelEx { Project = "FromCfgFile" });
                }
                ConnectionHelper.DefaultConfigFile = cfgFile;
                Assert.Equal("FromUserFile", (await service.ReadAsync())!.Project);

                // /FH:CopyAlways
                Enum.TryParse<ConnectionHelper.FileHandlings>("CopyAlways", true, out ConnectionHelper.FileHandling);
                Assert.Equal("FromCfgFile", (await service.ReadAsync())!.Project);
            }
            finally
            {
                // Resets to CopyMissing; leaving CopyAlways set would make later tests read the
                // cfg file instead of their user file.
                ConnectionHelper.FileHandling = ConnectionHelper.FileHandlings.CopyMissing;
                ConnectionHelper.DefaultConfigFile = oldDefaultConfigFile;
                // This test created its user file through WriteAsync, so the path is rebuilt here
                // for deletion.
                File.Delete(Path.Combine(ProtectedAuthConfigService.AppDataLanravanFolderPath, fileName));
                File.Delete(cfgFile);
            }
        }

        [Fact]
        public async Task ShortUserFileIsSkippedAndAnUnreadableCfgFileGivesNull()
        {
            var fileName = "Auth-" + Guid.NewGuid().ToString("N") + ".cfg";
            var userFile = Path.Combine(ProtectedAuthConfigService.AppDataLanravanFolderPath, fileName);
            var cfgFile = Path.Combine(Path.GetTempPath(), "Auth-" + Guid.NewGuid().ToString("N") + ".cfg");
            var oldDefaultConfigFile = ConnectionHelper.DefaultConfigFile;
            try
            {
                // A valid but short (under 250 bytes) user file does not count as a config file.
                Directory.CreateDirectory(ProtectedAuthConfigService.AppDataLanravanFolderPath);
                File.WriteAllText(userFile, "<?xml version=\"1.0\"?><AuthConfigModelEx><Project>Short</Project></AuthConfigModelEx>");
                File.WriteAllText(cfgFile, "not xml");
                ConnectionHelper.DefaultConfigFile = cfgFile;

                // The cfg file is read instead; it cannot be parsed, so the result is null, not a
                // default model.
                Assert.Null(await new ProtectedAuthConfigService(fileName).ReadAsync());
            }
            finally
            {
                ConnectionHelper.DefaultConfigFile = oldDefaultConfigFile;
                File.Delete(userFile);
                File.Delete(cfgFile);
            }
        }
    }
}
