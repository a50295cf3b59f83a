/*
 * Builds the file and folder paths the sync client uses for a Windows account and for a named
 * account. Each path starts from a base folder whose text is read from IBLocalAppPath.txt beside
 * the executable, followed by IBCOMMON. The account-specific getters also record the last account
 * name in shared static state, which TraceFilePath reads afterwards. GetBriveDorSyncExplorerPath
 * resolves, persists and creates the local sync folder from the configuration, a session copy of
 * it, or defaults under the user profile. Getters mostly trace failures and return null or an
 * empty string instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Sync
{
    public class PathEngine
    {
        /// <summary>
        /// Static fields are set once when the type first initialises, so the Windows user name
        /// baked into the file names is the one current at that moment.
        /// </summary>
        internal struct PathEngineValues
        {
            public static string SyncConfigFileName = @"Sync_" + Environment.UserName + ".config";
            public static string BandWidthFileName = @"backupBW";
            /// <summary>
            /// Shared mutable state: every account-taking getter except the selective-sync helpers
            /// overwrites it, and TraceFilePath reads whatever was set last.
            /// </summary>
            public static string BriveDorUserName = "";
            public static string SyncAppDataFileName = @"Sync_" + Environment.UserName + ".appdata";
        }

        public static string GetSyncConfigFullFilePath(string BriveDorUserName)
        {
            try
            {
                PathEngineValues.BriveDorUserName = BriveDorUserName;
                // The pointer file is read as UTF-16 and used verbatim, so its text must end with
                // a backslash and carry no trailing newline. For example, "D:\Data\" with account
                // "acct" and Windows user "bob" gives "D:\Data\IBCOMMON\acct\Sync_bob.config".
                string syncConfigFolderPath = File.ReadAllText(Application.StartupPath + @"\IBLocalAppPath.txt",Encoding.Unicode) + "IBCOMMON\\";
                return syncConfigFolderPath + BriveDorUserName + "\\" + PathEngineValues.SyncConfigFileName;
            }
            catch (Exception ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in GetSyncConfigFullFilePath: " + ex.Message + Environment.NewLine + ex.StackTrace);
                return null;
            }
        }

        public static string GetSyncAppDataFullFilePath(string BriveDorUserName)
        {
            try
            {
                PathEngineValues.BriveDorUserName = BriveDorUserName;
                string syncConfigFolderPath = File.ReadAllText(Application.StartupPath + @"\IBLocalAppPath.txt", Encoding.Unicode) + "IBCOMMON\\";
                // Same folder as the config file, with the .appdata name instead, e.g.
                // "D:\Data\IBCOMMON\acct\Sync_bob.appdata".
                return syncConfigFolderPath + BriveDorUserName + "\\" + PathEngineValues.SyncAppDataFileName;
            }
            catch (Exception ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Exception in GetSyncAcctInfoFullFilePath: " + ex.Message + Environment.NewLine + ex.StackTrace);
                return null;
            }
        }

        public static string GetCommonConfigFullFilePath()
        {
            try
            {
                string syncConfigFolderPath = File.ReadAllText(Application.StartupPath + @"\IBLocalAppPath.txt", Encoding.Unicode) + "IBCOMMON\\";
                // No account subfolder here, and the shared account name is left untouched, e.g.
                // "D:\Data\IBCOMMON\Sync_bob.config".
                return syncConfigFolderPath + PathEngineValues.SyncConfigFileName;
            }
            catch (Exception ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in GetCommonConfigFullFilePath: " + ex.Message + Environment.NewLine + ex.StackTrace);
                return null;
            }
        }

        public static string GetUserIDFolderPath(string BriveDorUserName)
        {
            try
            {
                PathEngineValues.BriveDorUserName = BriveDorUserName;
                string syncConfigFolderPath = File.ReadAllText(Application.StartupPath + @"\IBLocalAppPath.txt", Encoding.Unicode) + "IBCOMMON\\";
                // The result ends with a backslash, so callers append file or folder names
                // directly.
                return syncConfigFolderPath + BriveDorUserName + "\\";
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string GetLOGXMLFullFilePath(string BriveDorUserName, XMLogWriter.OperationType OpType)
        {
            try
            {
                PathEngineValues.BriveDorUserName = BriveDorUserName;
                string syncConfigFolderPath = "";
                // Reads the desktop-profile user stored in the account's config to decide which
                // folder the log files go under.
                string SyncConfigFileFullPath = GetSyncConfigFullFilePath(BriveDorUserName);

                string LoggedInUser = UserSettingsReaderWriter.GetConfigurationValue(SyncConfigFileFullPath, ConfigurationKey.UProfile_Desktop);

                string filename = "";
                // A null value throws at the first Equals, ends in the catch and returns null. An
                // empty value, the NoFileorKey marker, or the current Windows user all fall back
                // to Environment.UserName.
                if (!LoggedInUser.Equals(Environment.UserName) && !string.IsNullOrEmpty(LoggedInUser) && !LoggedInUser.Equals(ConfigurationKey.NoFileorKey.ToString()))
                {
                    filename = LoggedInUser;
                }
                else
                {
                    filename = Environment.UserName;
                }
                // One file per operation type per local day, named with the month-day-year date,
                // e.g. "...\IBCOMMON\bob\Session\LOGXML\<MM-dd-yyyy>_SyncDn.xml". An operation
                // type not listed below leaves the result as an empty string.
                switch (OpType)
                {
                    case XMLogWriter.OperationType.SyncUp:
                        syncConfigFolderPath = File.ReadAllText(Application.StartupPath + @"\IBLocalAppPath.txt", Encoding.Unicode) + "IBCOMMON\\" + filename + "\\Session\\LOGXML\\" + DateTime.Now.ToString("MM-dd-yyyy") + "_SyncUp.xml";
                        break;

                    case XMLogWriter.OperationType.SyncDown:
                        syncConfigFolderPath = File.ReadAllText(Application.StartupPath + @"\IBLocalAppPath.txt", Encoding.Unicode) + "IBCOMMON\\" + filename + "\\Session\\LOGXML\\" + DateTime.Now.ToString("MM-dd-yyyy") + "_SyncDn.xml";
                        break;

                    case XMLogWriter.OperationType.SyncDel:
                        syncConfigFolderPath = File.ReadAllText(Application.StartupPath + @"\IBLocalAppPath.txt", Encoding.Unicode) + "IBCOMMON\\" + filename + "\\Session\\LOGXML\\" + DateTime.Now.ToString("MM-dd-yyyy") + "_SyncDel.xml";
                        break;

                    case XMLogWriter.OperationType.SyncRen:
                        syncConfigFolderPath = File.ReadAllText(Application.StartupPath + @"\IBLocalAppPath.txt", Encoding.Unicode) + "IBCOMMON\\" + filename + "\\Session\\LOGXML\\" + DateTime.Now.ToString("MM-dd-yyyy") + "_SyncRen.xml";
                        break;
                }
                return syncConfigFolderPath;
            }
            catch (Exception ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in GetLOGXMLFolderPath: " + ex.Message + Environment.NewLine + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Depends on PathEngineValues.BriveDorUserName having been set by an earlier getter.
        /// Before that it is "", so the trace path lands directly under IBCOMMON.
        /// </summary>
        public static string TraceFilePath()
        {
            string TraceFilePath = "";
            try
            {
                // The outer catch only guards this call and the append, and returns null.
                TraceFilePath = PathEngine.GetUserIDFolderPath(PathEngineValues.BriveDorUserName);
                TraceFilePath += @"Log\TrayTrace.txt";
            }
            catch (Exception)
            {
                return null;
            }
            return TraceFilePath;
        }

        public static string SelectiveSyncServerListXmlPath(string briveDorUserName)
        {
            // Uses the account argument directly and does not update the shared account name.
            return PathEngine.GetUserIDFolderPath(briveDorUserName) + @"\SelSyncServer.config";
        }

        public static string SelectiveSyncUnselectedListXmlPath(string briveDorUserName)
        {
            // The file name carries the Windows user name, so each Windows user on the machine
            // gets a separate list under the same account folder.
            return PathEngine.GetUserIDFolderPath(briveDorUserName) + @"\UnSel_" + Environment.UserName + ".config";
        }

        public static string GetBackupBandWidthFilePath(string SyncConfigFileFullPath)
        {
            // Swaps the config file name for the bandwidth file name, e.g.
            // "...\acct\Sync_bob.config" becomes "...\acct\backupBW". A null argument throws here,
            // since nothing catches it.
            string BackupLocation = SyncConfigFileFullPath.Replace(PathEngineValues.SyncConfigFileName,PathEngineValues.BandWidthFileName);
            return BackupLocation;
        }

        public static string GetBriveDorIniPath()
        {
            try
            {
                // This getter reads the pointer file as UTF-8, not UTF-16 as the others do.
                string syncConfigFolderPath = File.ReadAllText(Application.StartupPath + @"\IBLocalAppPath.txt", Encoding.UTF8) + "IBCOMMON\\";
                return syncConfigFolderPath + "brivedor.ini";
            }
            catch (Exception ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in GetBriveDorAppDataPath: " + ex.Message + Environment.NewLine + ex.StackTrace);
                // Unlike the other getters, failure yields an empty string rather than null.
                return "";
            }
        }

        public static string GetBriveDorSyncExplorerPath(string configurationPath, string brivedorUserName)
        {
            string syncExplorerPath = string.Empty;
            string cloudDrivePath = string.Empty;
            PathEngineValues.BriveDorUserName = brivedorUserName;
            // Resolution order: the stored value in the config, then the same key in the session
            // copy, then a default chosen from the folders on disk. NoFileorKey is the marker for
            // a missing file or key.
            syncExplorerPath = UserSettingsReaderWriter.GetConfigurationValue(configurationPath, ConfigurationKey.SyncExplorerPath);
            if (string.IsNullOrEmpty(syncExplorerPath) || syncExplorerPath.Equals(ConfigurationValue.NoFileorKey.ToString()))
            {
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Fresh Installation or clean installation");
                string syncExplorerPathSessionPath = string.Empty;
                if (!string.IsNullOrEmpty(configurationPath))
                {
                    // The session copy's path is the config path with a character 'S' appended,
                    // e.g. "Sync_bob.config" becomes "Sync_bob.configS".
                    syncExplorerPathSessionPath = UserSettingsReaderWriter.GetConfigurationValue(configurationPath + 'S', ConfigurationKey.SyncExplorerPath);
                }
                if (string.IsNullOrEmpty(syncExplorerPathSessionPath) || syncExplorerPathSessionPath.Equals(ConfigurationValue.NoFileorKey.ToString()))
                {
                    syncExplorerPath = Environment.GetEnvironmentVariable("userprofile");
                    if (!string.IsNullOrEmpty(syncExplorerPath))
                    {
                        cloudDrivePath = syncExplorerPath + "\\" + "Cloud-Drive";
                        syncExplorerPath += "\\" + "BriveDor-Sync";
                    }
                    else
                    {
                        // Fallback when the userprofile variable is empty: the Desktop folder's
                        // parent plus a backslash.
                        syncExplorerPath = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.Desktop)) + "\\";
                        cloudDrivePath = syncExplorerPath + "Cloud-Drive";
                        syncExplorerPath = syncExplorerPath + "BriveDor-Sync";
                    }
                    string syncPathWithUserName = syncExplorerPath + "_" + brivedorUserName;
                    string cloudPathWithUserName = cloudDrivePath + "_" + brivedorUserName;

                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Default BriveDor-Sync   = " + syncExplorerPath);
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Default Cloud-Drive   = " + cloudDrivePath);
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "BriveDor-Sync_username  = " + syncPathWithUserName);
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Cloud-Drive_username  = " + cloudPathWithUserName);
                    
                    // Existing user-suffixed folders win, for example
                    // "C:\Users\bob\BriveDor-Sync_alice". This keeps a previous install's folder
                    // for the same account.
                    if (Directory.Exists(syncPathWithUserName))
                    {
                        syncExplorerPath = syncPathWithUserName;
                    }
                    else if (Directory.Exists(cloudPathWithUserName))
                    {
                        syncExplorerPath = cloudPathWithUserName;
                    }
                    else if (!Directory.Exists(cloudDrivePath) && !Directory.Exists(syncExplorerPath))
                    {
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Both Default folders not exists ");
                        syncExplorerPath = cloudDrivePath;
                    }
                    else if (!Directory.Exists(cloudDrivePath) && Directory.Exists(syncExplorerPath))
                    {
                        syncExplorerPath = string.Empty;
                    }
                    else if (Directory.Exists(cloudDrivePath) && !Directory.Exists(syncExplorerPath))
                    {
                        syncExplorerPath = string.Empty;
                    }
                    else if (Directory.Exists(cloudDrivePath) && Directory.Exists(syncExplorerPath))
                    {
                        syncExplorerPath = string.Empty;
                    }
                }
                else
                {
                    syncExplorerPath = syncExplorerPathSessionPath;
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Sync Explorer path from configS");
                }
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "GetBriveDorSyncExplorerPath will return = " + syncExplorerPath);
                // The chosen value, even an empty string, is written back to the main config, so
                // the next call takes the stored-value branch.
                UserSettingsReaderWriter.SetConfigurationValue(configurationPath, ConfigurationKey.SyncExplorerPath, syncExplorerPath);
            }
            else if (!string.IsNullOrEmpty(configurationPath))
            {
                // Keeps the session copy in step with the main config whenever the two differ.
                string syncExplorerPathSession = UserSettingsReaderWriter.GetConfigurationValue(configurationPath + 'S', ConfigurationKey.SyncExplorerPath);
                if (!syncExplorerPath.Equals(syncExplorerPathSession))
                {
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Writing into configS = " + syncExplorerPath);
                    UserSettingsReaderWriter.SetConfigurationValue(configurationPath + 'S', ConfigurationKey.SyncExplorerPath, syncExplorerPath);
                }
            }
            try
            {
                // The folder is created only for a non-empty path. If creation fails, such as on
                // an invalid path or denied access, the empty string is returned instead.
                if (!string.IsNullOrEmpty(syncExplorerPath))
                {
                    if (!Directory.Exists(syncExplorerPath))
                    {
                        Directory.CreateDirectory(syncExplorerPath);
                    }
                }
            }
            catch (Exception ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.CRITICAL, "Sync Container Path is INVALID.. Value Returned is " + syncExplorerPath + "Exception is " +  ex.Message + "   "+ ex.StackTrace);
                syncExplorerPath = string.Empty;
            }
            return syncExplorerPath;
        }

        public static bool SetCacheFolderPermissions(string FolderPath)
        {
            try
            {
                if (!Directory.Exists(FolderPath))
                {
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Cache folder don't exist");
                    return false;
                }
                DirectoryInfo dirinfo = new DirectoryInfo(FolderPath);
                // Assignment replaces every existing attribute with just Hidden and System. Access
                // rights are not changed.
                dirinfo.Attributes = FileAttributes.Hidden | FileAttributes.System;
                dirinfo.Refresh();
                dirinfo = null;
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Cache folder permission done");
                return true;
            }
            catch (Exception ex)
            {
                // Errors are traced at INFORMATION level and reported as false, the same result as
                // a missing folder.
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Exception SetCacheFolderPermissions: " + ex.StackTrace + Environment.NewLine + ex.Message);
                return false;
            }
        }
    }
}
