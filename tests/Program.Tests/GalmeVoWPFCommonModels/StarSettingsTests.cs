/*
 * Tests StarSettings' file helpers and change events. Read turns the requested name into a file
 * name, for example "viewmodel(de).xml" into "viewmodelde_xml", and returns the bytes or null.
 * WriteBytesEncrypted creates the folder and writes bytes that Encryption2 decrypts back with the
 * same password. DesignerModeChanged fires only when the value changes, while
 * DeveloperOwnsProjectChanged fires on every set.
 */
using GalmeVo.WPF.CommonModels.PresModels;
using PrinoVia.Helpers;
using VelnoNia.PresInterfaces;
using Xunit;

namespace Program.Tests.GalmeVoWPFCommonModels
{
    public class StarSettingsTests
    {
        [Fact]
        public void ReadFindsTheFileUnderItsMangledNameAndGivesNullWhenItIsMissing()
        {
            // A fresh temp folder per run, removed recursively in finally.
            var dir = Directory.CreateTempSubdirectory("h004-read-").FullName;
            try
            {
                File.WriteAllBytes(Path.Combine(dir, "viewmodelde_xml"), new byte[] { 7, 8 });
                var settings = new StarSettings();

                Assert.Equal(new byte[] { 7, 8 }, settings.Read(dir, "viewmodel(de).xml"));
                // A name whose mapped file does not exist gives null instead of throwing.
                Assert.Null(settings.Read(dir, "viewmodel(en).xml"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void WriteBytesEncryptedCreatesTheFolderAndWritesWhatDecryptsBackWithThePassword()
        {
            var root = Directory.CreateTempSubdirectory("h004-write-").FullName;
            var folder = Path.Combine(root, "User");
            var content = new byte[] { 1, 2, 3, 250 };
            try
            {
                new StarSettings().WriteBytesEncrypted(folder, "settings", content, "pw");

                var written = File.ReadAllBytes(Path.Combine(folder, "settings"));
                // Shows that the stored bytes differ from the input, so the content is not written
                // as plain bytes.
                Assert.NotEqual(content, written);
                using var aes = new Encryption2("<encryption-key>", "<encryption-iv>");
                Assert.Equal(content, aes.DecryptBytes(written, "pw"));
                // The caller's array must still hold its original values after the write.
                Assert.Equal(new byte[] { 1, 2, 3, 250 }, content);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void DesignerModeReportsOnlyChangesWhileOwnershipReportsEverySet()
        {
            var settings = new StarSettings();
            var modes = new List<EDesignerMode>();
            var owns = new List<bool>();
            settings.DesignerModeChanged += (sender, mode) => modes.Add(mode);
            settings.DeveloperOwnsProjectChanged += (sender, value) => owns.Add(value);

            settings.DesignerMode = EDesignerMode.DesignerMode;
            settings.DesignerMode = EDesignerMode.DesignerMode;
            settings.DeveloperOwnsProject = true;
            settings.DeveloperOwnsProject = true;

            // The second set to the same mode raises no event, so only one entry is recorded.
            Assert.Equal(new[] { EDesignerMode.DesignerMode }, modes);
            // Both sets to true are reported, even though the second changes nothing.
            Assert.Equal(new[] { true, true }, owns);
        }
    }
}
