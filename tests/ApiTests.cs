/*
 * xUnit tests of EVSAPI's string and configuration calls. Each test that writes settings uses a
 * fresh user from Host.NewUser, so it starts from an empty configuration file. Expected values are
 * built by hand to show each result's format.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace Sync.Tests
{
    public class ApiTests
    {
        /// <summary>
        /// UTF-8 Base64, applied twice below to build EncryptString's expected value.
        /// </summary>
        private static string Base64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void EncryptStringPadsToFourAndPrefixesPaddingAndLength()
        {
            // "abcde" has length 5 and is padded with three '#' to 8 characters, giving "3" for
            // the padding, then "0000000005" for the length, then the text; that whole string is
            // Base64-encoded twice.
            Assert.Equal(Base64(Base64("30000000005abcde###")), EVSAPI.EncryptString("abcde"));
            // A length of 4 needs no padding, so the prefix starts with "0".
            Assert.Equal(Base64(Base64("00000000004abcd")), EVSAPI.EncryptString("abcd"));
        }

        [Fact]
        public void MakeProxyStringNeedsServerAndPort()
        {
            string manual = PathEngine.GetSyncConfigFullFilePath(Host.NewUser());
            UserSettingsReaderWriter.SetConfigurationValue(manual, ConfigurationKey.ProxySettings, "Manual");
            UserSettingsReaderWriter.SetConfigurationValue(manual, ConfigurationKey.UserIdforProxy, "proxyuser");
            UserSettingsReaderWriter.SetConfigurationValue(manual, ConfigurationKey.PasswordforProxy, "proxypwd");
            UserSettingsReaderWriter.SetConfigurationValue(manual, ConfigurationKey.ProxyServer, "proxy.local");
            UserSettingsReaderWriter.SetConfigurationValue(manual, ConfigurationKey.ProxyPort, "3128");
            // With manual settings the result is user:password@server:port.
            Assert.Equal("proxyuser:proxypwd@proxy.local:3128", EVSAPI.MakeProxyString(manual));

            string noPort = PathEngine.GetSyncConfigFullFilePath(Host.NewUser());
            UserSettingsReaderWriter.SetConfigurationValue(noPort, ConfigurationKey.ProxySettings, "AutoDetect");
            UserSettingsReaderWriter.SetConfigurationValue(noPort, ConfigurationKey.ProxyServer, "proxy.local");
            // A server without a port yields an empty string, even though AutoDetect is set.
            Assert.Equal("", EVSAPI.MakeProxyString(noPort));

            // A user with no configuration file also yields an empty string.
            Assert.Equal("", EVSAPI.MakeProxyString(PathEngine.GetSyncConfigFullFilePath(Host.NewUser())));
        }

        [Fact]
        public void GetImageAttributesReadsExifAndIgnoresOtherFiles()
        {
            string photo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "photo.jpg");
            // Date, signed latitude and longitude, and maker are joined in this form; "S" makes
            // the latitude negative.
            Assert.Equal("Dt:2024:03:15 10:20:30|Lt:-33.8568,Lg:151.2153|Dev:TestCam", EVSAPI.GetImageAttributes(photo));

            string text = Path.Combine(Host.DataFolder, "notes.jpg");
            File.WriteAllText(text, "not an image");
            // A text file with an image extension and a missing file both give "" rather than
            // throwing.
            Assert.Equal("", EVSAPI.GetImageAttributes(text));
            Assert.Equal("", EVSAPI.GetImageAttributes(Path.Combine(Host.DataFolder, "missing.jpg")));
        }

        [Fact]
        public void GetHDDSignatureFallsBackByDeviceIdVersion()
        {
            string user = Host.NewUser();
            string config = PathEngine.GetSyncConfigFullFilePath(user);
            // Without Device_ID_Ver, the signature is user name plus Sync user, with or without a
            // config path.
            Assert.Equal(Environment.UserName + user, EVSAPI.GetHDDSignature(user));
            Assert.Equal(Environment.UserName + user, EVSAPI.GetHDDSignature(user, config));

            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.Device_ID_Ver, "1");
            // Device_ID_Ver "1" puts the machine name in front.
            Assert.Equal(Environment.MachineName + Environment.UserName + user, EVSAPI.GetHDDSignature(user, config));
        }

        [Fact]
        public void GetBriveDorPasswordDecodesThePasswordFile()
        {
            string user = Host.NewUser();
            Host.WritePasswordFile(user, "Pa55-word!");
            // Round trip with Host.WritePasswordFile, which shifts characters by the same key.
            Assert.Equal("Pa55-word!", EVSAPI.GetBriveDorPassword(user));
        }

        [Fact]
        public void GetLinkStatusIsTrue()
        {
            Assert.True(EVSAPI.GetLinkStatus());
        }
    }
}
