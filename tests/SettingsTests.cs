/*
 * Exercises the config, selective sync list and INI readers and writers on files under a new
 * user's folder. Config tests cover encrypted values, the BackUp key that copies the file to a
 * .bak, and recovery from that .bak when the config loses its root element. They also cover a save
 * that fails while the file is locked. The list tests check that a full write replaces the whole
 * list and that single entries can be added or removed. Host.ReturnsInTime catches a locked backup
 * or an empty list file that would otherwise hang the test.
 */
using System.Collections.Generic;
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

            // A password key reads back as plain text even though the file holds only ciphertext.
            Assert.Equal("s3cret-pass", UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.SPassword));
            string onDisk = File.ReadAllText(config);
            Assert.DoesNotContain("s3cret-pass", onDisk);
            // The ciphertext is expected to match encryption under "NoFileorKey", the same literal
            // the reader returns for a key that was never set, as the ProxyServer check shows.
            Assert.Contains(EncryptionDecryption.Encrypt("s3cret-pass", "NoFileorKey"), onDisk);
            Assert.Equal("NoFileorKey", UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.ProxyServer));
        }

        [Fact]
        public void BackUpKeyCopiesTheConfigToItsBak()
        {
            string config = PathEngine.GetSyncConfigFullFilePath(Host.NewUser());
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.PNS, "pns.local");
            Assert.False(File.Exists(config + ".bak"));

            // Setting BackUp copies the config to <config>.bak and does not store a value, so
            // reading the key back gives "NoFileorKey".
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.BackUp, "True");

            Assert.Equal(File.ReadAllText(config), File.ReadAllText(config + ".bak"));
            Assert.Equal("NoFileorKey", UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.BackUp));
        }

        [Fact]
        public void ConfigWithoutRootIsRestoredFromBakOnReadAndOnWrite()
        {
            string config = PathEngine.GetSyncConfigFullFilePath(Host.NewUser());
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.PNS, "pns.local");
            // Writing AllUptoDate also leaves a .bak beside the config, which the recovery steps
            // below depend on.
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.AllUptoDate, "True");
            Assert.True(File.Exists(config + ".bak"));

            // Emptying the file removes the root element, and the next read is expected to restore
            // the content from the .bak.
            File.WriteAllText(config, "");
            Assert.Equal("pns.local", UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.PNS));

            File.WriteAllText(config, "");
            // A write to a rootless file also restores from the .bak first, so older keys survive
            // next to the new one.
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.DedupAccount, "True");
            Assert.Equal("pns.local", UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.PNS));
            Assert.Equal("True", UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.DedupAccount));
        }

        [Fact]
        public void FailedSaveIsRetriedAndTraced()
        {
            string config = PathEngine.GetSyncConfigFullFilePath(Host.NewUser());
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.PNS, "pns.local");
            // While the config is locked, the write is expected to fail without throwing, keep the
            // old value and log the key and path in the trace file.
            Host.Lock(config, true);
            try
            {
                UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.PNS, "pns.other");
            }
            finally
            {
                Host.Lock(config, false);
            }

            Assert.Equal("pns.local", UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.PNS));
            Assert.Contains("Failed to write key 'PNS' to '" + config + "'", File.ReadAllText(PathEngine.TraceFilePath()));
        }

        [Fact]
        public void UnselectedListWritesReadsReplacesAndRemoves()
        {
            var lists = new UserSettingsReaderWriter.SelectiveSyncReaderWriter(Host.NewUser());
            // A single status write returns true once the entry is stored in the unselected list.
            Assert.True(lists.SingleStatusWriteToUncheckedXMLList(@"C:\Docs\old.txt", "0"));
            Assert.Equal("0", lists.SingleStatusReadFromUncheckedXMLList(@"C:\Docs\old.txt"));

            // A full write replaces the list, so the entry for old.txt is gone afterwards.
            lists.UnSelectedWrite(new SortedDictionary<string, string> { { @"C:\Docs\a.txt", "1" }, { @"C:\Docs\b.txt", "0" } });
            Assert.Equal(new SortedDictionary<string, string> { { @"C:\Docs\a.txt", "1" }, { @"C:\Docs\b.txt", "0" } }, lists.GetUncheckedFullList());

            lists.RemoveSingleEntryFromUncheckedXML(@"C:\Docs\a.txt");
            Assert.Equal(new SortedDictionary<string, string> { { @"C:\Docs\b.txt", "0" } }, lists.GetUncheckedFullList());

            // A backup that can't be replaced is given up on; the list is still written.
            Host.Lock(lists.XmlPathUnSelectedList + ".bak", true);
            try
            {
                // ReturnsInTime fails the test if the write hangs while it tries to replace the
                // locked backup.
                Assert.True(Host.ReturnsInTime(() => lists.UnSelectedWrite(new SortedDictionary<string, string> { { @"C:\Docs\c.txt", "1" } })));
            }
            finally
            {
                Host.Lock(lists.XmlPathUnSelectedList + ".bak", false);
            }
            Assert.Equal(new SortedDictionary<string, string> { { @"C:\Docs\c.txt", "1" } }, lists.GetUncheckedFullList());
        }

        [Fact]
        public void ServerListWritesReadsAndRemoves()
        {
            var lists = new UserSettingsReaderWriter.SelectiveSyncReaderWriter(Host.NewUser());
            // The server list holds server-side slash paths, while the unselected list holds local
            // paths.
            lists.SelectiveSyncServerWrite(new SortedDictionary<string, string> { { "/Docs/a.txt", "1" }, { "/Docs/b.txt", "1" } });
            Assert.Equal(new SortedDictionary<string, string> { { "/Docs/a.txt", "1" }, { "/Docs/b.txt", "1" } }, lists.GetServerFullList());

            lists.RemoveSingleEntryFromServerXML("/Docs/b.txt");
            Assert.Equal(new SortedDictionary<string, string> { { "/Docs/a.txt", "1" } }, lists.GetServerFullList());

            // A server list without a root element is deleted, not retried forever.
            File.WriteAllText(lists.XmlPathServerList, "");
            // Removing from an emptied file must return in time, and afterwards the list reads as
            // empty.
            Assert.True(Host.ReturnsInTime(() => lists.RemoveSingleEntryFromServerXML("/Docs/a.txt")));
            Assert.Empty(lists.GetServerFullList());
        }

        [Fact]
        public void DesktopProfileNamesTheUnselectedList()
        {
            string user = Host.NewUser();
            // The desktop profile name stored in the config replaces Environment.UserName in the
            // unselected list's file name.
            UserSettingsReaderWriter.SetConfigurationValue(PathEngine.GetSyncConfigFullFilePath(user), ConfigurationKey.UProfile_Desktop, "desktopuser");

            new UserSettingsReaderWriter.SelectiveSyncReaderWriter(user).SingleStatusWriteToUncheckedXMLList(@"C:\Docs\a.txt", "0");

            Assert.True(File.Exists(Path.Combine(Host.UserFolder(user), "UnSel_desktopuser.config")));
        }

        [Fact]
        public void IniValuesAreWrittenAndReadThroughBothOverloads()
        {
            // Host.NewUser is called only to switch the ini location, because GetBriveDorIniPath
            // takes no user.
            Host.NewUser();
            string ini = PathEngine.GetBriveDorIniPath();
            ReadWriteINI.IniWriteValue(ReadWriteINI.INISection.BriveDorSync, ReadWriteINI.INIKey.Syncfolder, "/old/folder", ini);
            // A second write to the same section and key overwrites the first, so only one
            // Syncfolder value is read back.
            ReadWriteINI.IniWriteValue(ReadWriteINI.INISection.BriveDorSync, ReadWriteINI.INIKey.Syncfolder, "/home/alice/Sync", ini);
            ReadWriteINI.IniWriteValue(ReadWriteINI.INISection.BriveDor, ReadWriteINI.INIKey.UserName, "alice", ini);

            Assert.Equal("/home/alice/Sync", ReadWriteINI.IniReadValue(ReadWriteINI.INISection.BriveDorSync, ReadWriteINI.INIKey.Syncfolder, ini));
            // The section can be given as an enum value or as its name in plain text.
            Assert.Equal("alice", ReadWriteINI.IniReadValue("BriveDor", ReadWriteINI.INIKey.UserName, ini));
            // A key that was never written reads as an empty string.
            Assert.Equal("", ReadWriteINI.IniReadValue(ReadWriteINI.INISection.BriveDor, ReadWriteINI.INIKey.Paused, ini));
        }
    }
}
