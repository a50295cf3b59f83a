using System.IO;
using Xunit;

namespace Sync.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SensitiveValueRoundTripsAndIsStoredEncrypted()
        {
            string config = PathEngine.GetSyncConfigFullFilePath(Host.NewUser());

            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.SPassword, "s3cret-pass");

            Assert.Equal("s3cret-pass", UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.SPassword));
            string onDisk = File.ReadAllText(config);
            Assert.DoesNotContain("s3cret-pass", onDisk);
            Assert.Contains(EncryptionDecryption.Encrypt("s3cret-pass", "NoFileorKey"), onDisk);
            Assert.Equal("NoFileorKey", UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.ProxyServer));
        }
    }
}
