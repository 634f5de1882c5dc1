using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BelveRio.Models;
using GalmeVo.WPF.Services;
using Xunit;

namespace Program.Tests.GalmeVoWPF
{
    public class ProtectedAuthConfigServiceTests
    {
        [Fact]
        public async Task WriteThenReadGivesTheSettingsBackWithoutUserNames()
        {
            var fileName = "Auth-" + Guid.NewGuid().ToString("N") + ".cfg";
            var service = new ProtectedAuthConfigService(fileName);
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
                Assert.Equal("", await service.WriteAsync(model));
                Assert.Null(model.UserNames);

                var read = await service.ReadAsync();
                Assert.NotNull(read);
                Assert.Equal("Sales", read!.Project);
                Assert.True(read.AutoLogin);
                Assert.Equal(new[] { "http://localhost:5000" }, read.Urls);
                Assert.Empty(read.UserNames ?? new List<string>());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
