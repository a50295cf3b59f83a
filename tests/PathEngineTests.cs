/*
 * Checks where PathEngine puts the sync client's files for a user created by Host.NewUser. Fixed
 * getters are compared with paths built from Host.DataFolder, the IBCOMMON folder and the OS user
 * name. Other tests show how values in the user's config change a path: the desktop profile key
 * renames the log folder. The sync explorer folder comes first from the config, then from its
 * session copy, then from folders under the user profile. The cache permission call is expected to
 * fail on a missing folder.
 */
using System;
using System.IO;
using Xunit;

namespace Sync.Tests
{
    public class PathEngineTests
    {
        [Fact]
        public void GettersBuildPathsUnderTheInstallFolder()
        {
            string user = Host.NewUser();
            // Every per-user folder sits under DataFolder\IBCOMMON\<user id>\, and each one ends
            // in a backslash, so a file name can be appended directly.
            string common = Host.DataFolder + "IBCOMMON\\";
            string userFolder = common + user + "\\";
            // Config and appdata names carry the OS account name, not the sync user id.
            string config = userFolder + "Sync_" + Environment.UserName + ".config";

            Assert.Equal(config, PathEngine.GetSyncConfigFullFilePath(user));
            Assert.Equal(userFolder + "Sync_" + Environment.UserName + ".appdata", PathEngine.GetSyncAppDataFullFilePath(user));
            Assert.Equal(common + "Sync_" + Environment.UserName + ".config", PathEngine.GetCommonConfigFullFilePath());
            Assert.Equal(userFolder, PathEngine.GetUserIDFolderPath(user));
            // TraceFilePath takes no user, yet it is expected under the folder of the user that
            // Host.NewUser has just created.
            Assert.Equal(userFolder + "Log\\TrayTrace.txt", PathEngine.TraceFilePath());
            Assert.Equal(userFolder + "\\SelSyncServer.config", PathEngine.SelectiveSyncServerListXmlPath(user));
            Assert.Equal(userFolder + "\\UnSel_" + Environment.UserName + ".config", PathEngine.SelectiveSyncUnselectedListXmlPath(user));
            // Here the argument is the config file path, not the user id, and the result is a file
            // named backupBW beside that config.
            Assert.Equal(userFolder + "backupBW", PathEngine.GetBackupBandWidthFilePath(config));
            Assert.Equal(common + "brivedor.ini", PathEngine.GetBriveDorIniPath());
        }

        [Fact]
        public void LogXmlFileIsNamedByOperationAndDesktopProfile()
        {
            string user = Host.NewUser();
            // The log folder is named by the OS user, not the sync user id, and each file name
            // begins with the current date in MM-dd-yyyy form.
            string logFolder = Host.DataFolder + "IBCOMMON\\" + Environment.UserName + "\\Session\\LOGXML\\" + DateTime.Now.ToString("MM-dd-yyyy");
            Assert.Equal(logFolder + "_SyncUp.xml", PathEngine.GetLOGXMLFullFilePath(user, XMLogWriter.OperationType.SyncUp));
            Assert.Equal(logFolder + "_SyncDn.xml", PathEngine.GetLOGXMLFullFilePath(user, XMLogWriter.OperationType.SyncDown));
            Assert.Equal(logFolder + "_SyncDel.xml", PathEngine.GetLOGXMLFullFilePath(user, XMLogWriter.OperationType.SyncDel));
            Assert.Equal(logFolder + "_SyncRen.xml", PathEngine.GetLOGXMLFullFilePath(user, XMLogWriter.OperationType.SyncRen));

            // Once UProfile_Desktop is set in the user's config, that profile name takes the place
            // of Environment.UserName in the log path.
            UserSettingsReaderWriter.SetConfigurationValue(PathEngine.GetSyncConfigFullFilePath(user), ConfigurationKey.UProfile_Desktop, "desktopuser");
            Assert.Equal(Host.DataFolder + "IBCOMMON\\desktopuser\\Session\\LOGXML\\" + DateTime.Now.ToString("MM-dd-yyyy") + "_SyncUp.xml",
                PathEngine.GetLOGXMLFullFilePath(user, XMLogWriter.OperationType.SyncUp));
        }

        [Fact]
        public void SyncExplorerPathComesFromConfigThenSessionCopy()
        {
            string user = Host.NewUser();
            string config = PathEngine.GetSyncConfigFullFilePath(user);
            string chosen = Path.Combine(Host.DataFolder, user + "-sync");
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.SyncExplorerPath, chosen);

            // The getter returns the configured path and creates that folder. It also writes the
            // value into the session copy, which is the config path with 'S' appended.
            Assert.Equal(chosen, PathEngine.GetBriveDorSyncExplorerPath(config, user));
            Assert.True(Directory.Exists(chosen));
            Assert.Equal(chosen, UserSettingsReaderWriter.GetConfigurationValue(config + 'S', ConfigurationKey.SyncExplorerPath));

            string fromSession = Path.Combine(Host.DataFolder, user + "-session");
            UserSettingsReaderWriter.SetConfigurationValue(config + 'S', ConfigurationKey.SyncExplorerPath, fromSession);
            // With the main config value emptied, the getter must fall back to the session copy
            // and write that value back into the main config.
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.SyncExplorerPath, "");

            Assert.Equal(fromSession, PathEngine.GetBriveDorSyncExplorerPath(config, user));
            Assert.Equal(fromSession, UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.SyncExplorerPath));
        }

        [Fact]
        public void SyncExplorerPathDefaultsUnderTheUserProfile()
        {
            string profile = Path.Combine(Host.DataFolder, "profile-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(profile);
            // The getter reads the userprofile variable, so the test points it at a scratch folder
            // and restores the previous value in finally.
            string previous = Environment.GetEnvironmentVariable("userprofile");
            Environment.SetEnvironmentVariable("userprofile", profile);
            try
            {
                string known = Host.NewUser();
                // An existing BriveDor-Sync_<user> folder in the profile is taken as the default
                // before anything else is tried.
                Directory.CreateDirectory(Path.Combine(profile, "BriveDor-Sync_" + known));
                Assert.Equal(profile + "\\BriveDor-Sync_" + known,
                    PathEngine.GetBriveDorSyncExplorerPath(PathEngine.GetSyncConfigFullFilePath(known), known));

                string fresh = Host.NewUser();
                string config = PathEngine.GetSyncConfigFullFilePath(fresh);
                // For a user without that folder, Cloud-Drive under the profile is created,
                // returned and saved to the user's config.
                Assert.Equal(profile + "\\Cloud-Drive", PathEngine.GetBriveDorSyncExplorerPath(config, fresh));
                Assert.True(Directory.Exists(Path.Combine(profile, "Cloud-Drive")));
                Assert.Equal(profile + "\\Cloud-Drive", UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.SyncExplorerPath));
            }
            finally
            {
                Environment.SetEnvironmentVariable("userprofile", previous);
            }
        }

        [Fact]
        public void SetCacheFolderPermissionsNeedsAnExistingFolder()
        {
            // The call returns false for a folder that does not exist and true for an existing
            // one.
            Assert.False(PathEngine.SetCacheFolderPermissions(Path.Combine(Host.DataFolder, "no-cache")));
            Assert.True(PathEngine.SetCacheFolderPermissions(Host.DataFolder));
        }
    }
}
