/*
 * Drives the storage service's account, share, video conversion, link and push calls and checks
 * the XML text they return. Each test reads a fresh config path from a field, so settings written
 * by one test do not leak into another. Link and unlink calls are checked in order, because each
 * status answer depends on the call before it. Push tests compare the server's running held
 * counter and do not use absolute values. A loopback listener standing in for a manual proxy shows
 * that a push travels as an HTTPS CONNECT.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Sync.Tests
{
    /// <summary>
    /// Calls of the storage service, answered by the stand-in of stubs/server (started by the
    /// README's test command) with the accounts of its accounts.json.
    /// </summary>
    public class ServiceTests
    {
        /// <summary>
        /// Credentials of an account the server knows. The second account used below has its own
        /// password.
        /// </summary>
        private readonly string user = "alice";
        private readonly string password = "alice-pass";
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own new user and
        /// config path.
        /// </summary>
        private readonly string config = PathEngine.GetSyncConfigFullFilePath(Host.NewUser());

        [Fact]
        public void AccountInfoNeedsTheRightPassword()
        {
            string info = EVSAPI.GetSyncAccountInfo(user, password, config);
            Assert.StartsWith("<root><item status=\"SUCCESS\" username=\"alice\" name=\"Alice Example\"", info);

            // A wrong password is reported in the returned text rather than by an exception.
            Assert.Contains("invalid username or password", EVSAPI.GetSyncAccountInfo(user, "wrong", config));
        }

        [Fact]
        public void ShareReturnsALinkToTheSharedFileOrFolder()
        {
            string shareUser = "bob";
            // The share call takes no password, so the second account needs its user folder and
            // password file written first.
            Directory.CreateDirectory(Host.UserFolder(shareUser));
            Host.WritePasswordFile(shareUser, "bob-pass");

            // The backslash path is expected to come back as /Docs/report.txt, and a trailing
            // slash marks the item as a folder.
            string file = EVSAPI.ShareItemOnBrivedor(shareUser, @"\Docs\report.txt", config);
            string folder = EVSAPI.ShareItemOnBrivedor(shareUser, "/Photos/", config);

            Assert.StartsWith("SUCCESS:", file);
            Assert.Equal("<root><item status=\"SUCCESS\" owner=\"bob\" type=\"file\" path=\"/Docs/report.txt\"/></root>", Fetch(file));
            Assert.Equal("<root><item status=\"SUCCESS\" owner=\"bob\" type=\"folder\" path=\"/Photos/\"/></root>", Fetch(folder));
        }

        private string Fetch(string shared)
        {
            // Strips the "SUCCESS:" prefix to leave the share link, appends it to the
            // LaunchBrowser address and posts an empty body to read what the link points at.
            return new ScriptHandler().CallScriptPost(Properties.Resources.LaunchBrowser + shared.Replace("SUCCESS:", ""), "", config);
        }

        [Fact]
        public void ConvertVideoFilesQueuesOneConversionPerPath()
        {
            // A unique stamp in the file names keeps this run's queued conversions apart from
            // those left by earlier runs on the same server.
            string stamp = Guid.NewGuid().ToString("N");
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.EncryptionKey, "DEFAULT");

            // Several paths go in one string separated by "||". A backslash path is expected to be
            // queued in slash form.
            EVSAPI.ConvertVideoFiles(@"\Videos\" + stamp + "-a.mov||/Videos/" + stamp + "-b.mp4", user, password, config);

            string info = EVSAPI.GetSyncAccountInfo(user, password, config);
            Assert.Contains("<conversion path=\"/Videos/" + stamp + "-a.mov\" status=\"queued\"/>", info);
            Assert.Contains("<conversion path=\"/Videos/" + stamp + "-b.mp4\" status=\"queued\"/>", info);
            // Conversions are listed only for the account that queued them.
            Assert.DoesNotContain(stamp, EVSAPI.GetSyncAccountInfo("bob", "bob-pass", config));
        }

        [Fact]
        public void LinkStatusFollowsLinkAndUnlink()
        {
            ScriptHandler script = new ScriptHandler();
            // The expected device id joins the machine name, the OS user name and the account name
            // with no separator.
            string device = "device_id=\"" + Environment.MachineName + Environment.UserName + user + "\"";

            Assert.Contains(device, script.CallScriptForLink(user, password, config));
            Assert.Contains("linked=\"true\"", script.CallScriptForGetComputerStatus(user, password, config));
            Assert.Contains("status=\"SUCCESS\" " + device, script.CallScriptForUnLink(user, password, config));
            Assert.Contains("linked=\"false\"", script.CallScriptForGetComputerStatus(user, password, config));
            // Unlinking a device that is no longer linked reports "device not linked".
            Assert.Contains("device not linked", script.CallScriptForUnLink(user, password, config));
        }

        [Fact]
        public void PnsPushGoesToTheConfiguredHost()
        {
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.PNS, "localhost");
            ScriptHandler script = new ScriptHandler();

            // The server keeps one held counter that other tests also raise, so only the step of
            // one between two pushes in a row is checked.
            int first = Held(script.ScriptPostForSetVersionPNS("<version file=\"a.txt\"/>", config));
            int second = Held(script.ScriptPostForSetVersionPNS("<version file=\"b.txt\"/>", config));

            Assert.Equal(first + 1, second);
        }

        [Fact]
        public void ManualProxyWithoutCredentialsCarriesThePush()
        {
            // Port 0 lets the OS pick a free loopback port, which is then written into the proxy
            // settings.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            // The process-wide default proxy is saved and restored so that whatever the push
            // leaves there does not reach later tests.
            IWebProxy systemProxy = WebRequest.DefaultWebProxy;
            try
            {
                UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.ProxySettings, "Manual");
                UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.ProxyServer, "localhost");
                UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.ProxyPort, ((IPEndPoint)proxy.LocalEndpoint).Port.ToString());
                UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.PNS, "pns.sync.test");

                string answer = null;
                // The push runs on a background thread because it blocks while the listener holds
                // the connection without replying.
                Thread push = new Thread(() => answer = new ScriptHandler().ScriptPostForSetVersionPNS("<version file=\"a.txt\"/>", config)) { IsBackground = true };
                push.Start();
                IAsyncResult accepting = proxy.BeginAcceptTcpClient(null, null);
                Assert.True(accepting.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30)), "the push did not go to the proxy");
                using (TcpClient client = proxy.EndAcceptTcpClient(accepting))
                {
                    // Only the first request line is read: a CONNECT to the PNS host on port 443
                    // shows the push was tunnelled through the manual proxy.
                    Assert.StartsWith("CONNECT pns.sync.test:443 ", new StreamReader(client.GetStream()).ReadLine());
                }
                Assert.True(push.Join(TimeSpan.FromSeconds(30)));
                // When the proxy closes without an answer, the push returns an empty string
                // instead of throwing.
                Assert.Equal("", answer);
            }
            finally
            {
                WebRequest.DefaultWebProxy = systemProxy;
                proxy.Stop();
            }
        }

        private static int Held(string answer)
        {
            // Takes the digits of held="N" from a SUCCESS answer. If nothing matches, int.Parse
            // gets an empty string and throws, which fails the test.
            return int.Parse(Regex.Match(answer, "status=\"SUCCESS\" held=\"([0-9]+)\"").Groups[1].Value);
        }
    }
}
