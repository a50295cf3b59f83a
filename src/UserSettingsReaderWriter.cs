/*
 * Stores and reads key/value settings in the appSettings section of standalone XML configuration
 * files opened through ConfigurationManager, and keeps a ".bak" copy beside each file.
 * UserSettingsReaderWriter encrypts or decrypts a fixed set of sensitive keys around
 * MainReaderWriterofConfigurationFiles.Read and Write, using the Enc_type value held in the same
 * file. SelectiveSyncReaderWriter fixes two per-user list files when it is built, a server list
 * and an unselected list, and reads, replaces or prunes their entries. Every open first makes sure
 * a "©" entry is in the file. Most operations retry on failure with short sleeps and
 * Application.DoEvents, several of them with no attempt limit, so they hold the calling thread
 * until the file can be opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Forms;

namespace Sync
{
    /// <summary>
    /// Static entry points for single settings. Callers pass the configuration file path on every
    /// call, so no state is kept between calls.
    /// </summary>
    public class UserSettingsReaderWriter
    {

        /// <summary>
        /// Writes a value for the given key to the configuration file, encrypting sensitive keys first
        /// </summary>
        /// <param name="Configurationfilepath"> File path to write</param>
        /// <param name="KeyOfConfig">Key name which is to be written</param>
        /// <param name="ValueofKey">Value to be written for the key</param>
        public static void SetConfigurationValue(string Configurationfilepath, ConfigurationKey KeyOfConfig, string ValueofKey)
        {
            // This key set must match the one in GetConfigurationValue exactly. A key encrypted on
            // write but not decrypted on read, or the reverse, would come back as stored text
            // rather than the value that was set.
            if (KeyOfConfig == ConfigurationKey.CurrentAccount || KeyOfConfig == ConfigurationKey.SPassword
                || KeyOfConfig == ConfigurationKey.EncodedPassword || KeyOfConfig == ConfigurationKey.EncryptionKey
                || KeyOfConfig == ConfigurationKey.EncodedEncryptionKey || KeyOfConfig == ConfigurationKey.UserIdforProxy || KeyOfConfig == ConfigurationKey.PasswordforProxy)
            {
              // Enc_type is read through GetConfigurationValue, which does not recurse because
              // Enc_type is not in the sensitive set. If the file lacks Enc_type, the NoFileorKey
              // marker text is what gets passed to Encrypt.
              string Enc_type = GetConfigurationValue(Configurationfilepath, ConfigurationKey.Enc_type);
              ValueofKey = EncryptionDecryption.Encrypt(ValueofKey, Enc_type);
            }
            // The enum name becomes the XML key, so ConfigurationKey.SPassword is stored under
            // "SPassword". Write returns normally even when all its attempts fail, so this method
            // gives the caller no signal of a lost value.
            MainReaderWriterofConfigurationFiles.Write(Configurationfilepath, Convert.ToString(KeyOfConfig), ValueofKey);
           

        }

        /// <summary>
        /// Reads the value of the given key from the configuration file, decrypting sensitive keys
        /// </summary>
        /// <param name="Configurationfilepath"> File path to read</param>
        /// <param name="KeyOfConfig">Key name which is to be read</param>
        public static string GetConfigurationValue(string Configurationfilepath, ConfigurationKey KeyOfConfig)
        {
            // A missing path, a missing key or repeated read failures come back as the text of
            // ConfigurationKey.NoFileorKey, not null, so callers compare against that marker.
            string valueofKey = MainReaderWriterofConfigurationFiles.Read(Configurationfilepath, Convert.ToString(KeyOfConfig));
            //Sensitive keys are stored encrypted, so decrypt them
            if (KeyOfConfig == ConfigurationKey.CurrentAccount ||
                KeyOfConfig == ConfigurationKey.SPassword ||
                KeyOfConfig == ConfigurationKey.EncodedPassword ||
                KeyOfConfig == ConfigurationKey.EncryptionKey || KeyOfConfig == ConfigurationKey.EncodedEncryptionKey || KeyOfConfig == ConfigurationKey.UserIdforProxy || KeyOfConfig == ConfigurationKey.PasswordforProxy)
            {
                // Decryption uses the Enc_type present at read time. A value written under one
                // Enc_type and read after Enc_type changes is decrypted with the new one. For a
                // missing sensitive key, the NoFileorKey marker is what reaches Decrypt.
                string encType = GetConfigurationValue(Configurationfilepath, ConfigurationKey.Enc_type);
                valueofKey = EncryptionDecryption.Decrypt(valueofKey, encType);
            }

            return valueofKey;
        }
        /// <summary>
        /// Holds the two list-file paths of one user and reads, overwrites or prunes their entries.
        /// The paths are set once in the constructor, and every method works on them.
        /// </summary>
        public class SelectiveSyncReaderWriter
        {
            /// <summary>
            /// Full path of SelSyncServer.config in the user's ID folder, fixed by the constructor.
            /// </summary>
            internal string XmlPathServerList;
            /// <summary>
            /// Full path of the UnSel_&lt;name&gt;.config file. The constructor chooses the name
            /// part.
            /// </summary>
            internal string XmlPathUnSelectedList;

            /// <summary>
            /// Builds both paths from the folder returned by PathEngine.GetUserIDFolderPath. It
            /// reads UProfile_Desktop from the sync configuration file to pick the name used in the
            /// unselected list file.
            /// </summary>
            public SelectiveSyncReaderWriter(string BriveDorUserName)
            {
                string IDrivefilepath = PathEngine.GetUserIDFolderPath(BriveDorUserName);
                XmlPathServerList =IDrivefilepath+ "\\SelSyncServer.config";
                
                string fileForOS = PathEngine.GetSyncConfigFullFilePath(BriveDorUserName);
                // UProfile_Desktop is not in the sensitive set, so it is read as stored. When it
                // is absent it arrives as the NoFileorKey marker, which the check below rejects.
                string win8UserName = UserSettingsReaderWriter.GetConfigurationValue(fileForOS, ConfigurationKey.UProfile_Desktop);
                //If the user is in Win 8 Desktop
                if (!win8UserName.Equals(System.Environment.UserName) && !string.IsNullOrEmpty(win8UserName) && !win8UserName.Equals(ConfigurationKey.NoFileorKey.ToString()))
                {
                    // Example: if UProfile_Desktop holds "desk1" while the current user is
                    // "local1", the path is <ID folder>\UnSel_desk1.config. An empty value, the
                    // marker, or a value equal to the current user name falls through to the else
                    // branch.
                    XmlPathUnSelectedList = IDrivefilepath + "\\UnSel_" + win8UserName + ".config";
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "[UnSel_Path] " + XmlPathUnSelectedList);
                }
                else
                {
                    // Default case: the name part is the current user name from
                    // Environment.UserName.
                    XmlPathUnSelectedList = IDrivefilepath + "\\UnSel_" + System.Environment.UserName + ".config";
                }
            }

            /// <summary>
            /// Writes a single entry to the unselected list file
            /// </summary>
            /// <param name="keyFilePath">Entry key</param>
            /// <param name="statusOfFile">Entry value</param>
            /// <returns></returns>
            public bool SingleStatusWriteToUncheckedXMLList(string keyFilePath, string statusOfFile)
            {
                // Returns false only when Write lets an exception escape. Write traces and returns
                // normally after using up its attempts, so true does not prove the entry was
                // saved.
                return SingleStatusWriteToUncheckedXMLListWhereAndWhat(XmlPathUnSelectedList, keyFilePath, statusOfFile);
            }


            public string SingleStatusReadFromUncheckedXMLList(string keyFilePath)
            {
                // Returns the stored status, or the NoFileorKey marker text when the file or entry
                // is missing or cannot be read after Read's retries.
                return SingleStatusReadFromUncheckedXMLListWhereAndWhat(XmlPathUnSelectedList, keyFilePath);
            }

            private string SingleStatusReadFromUncheckedXMLListWhereAndWhat(string xmlPath, string keyFilePath)
            {
                return MainReaderWriterofConfigurationFiles.Read(xmlPath, keyFilePath);
            }


            /// <summary>
            /// Writes one entry through MainReaderWriterofConfigurationFiles.Write, which replaces
            /// any existing value stored under the same key.
            /// </summary>
            private bool SingleStatusWriteToUncheckedXMLListWhereAndWhat(string xmlPath, string keyFilePath, string statusOfFile)
            {
                try
                {
                    MainReaderWriterofConfigurationFiles.Write(xmlPath, keyFilePath, statusOfFile);
                    return true;

                }
                catch (Exception ex)
                {
                    // The exception text and stack trace go to the trace log. The caller only sees
                    // false.
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception in SingleStatusWriteToUncheckedXMLListWhereAndWhat: " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                    return false;
                }
            }


            /// <summary>
            /// Permenantly remove a single file entry from the server list.
            /// eg.  "C:\\WINDOWS\\winxp.bmp" would be removed.
            /// </summary>
            /// <param name="pathAsKey">full path of file to remove</param>
            public void RemoveSingleEntryFromServerXML(string pathAsKey)
            {
                // The loop has no attempt limit. It leaves only after the entry is removed and the
                // file saved, retrying every 10 ms while pumping UI messages through
                // Application.DoEvents.
                string serverListPath = XmlPathServerList;
                ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();
                configMap.ExeConfigFilename = serverListPath;
                while (true)
                {
                    Configuration config;
                    try
                    {
                        config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
                        try
                        {
                            // When "©" is absent, the collection indexer returns null and reading
                            // ElementInformation throws, so the catch below is the branch that
                            // adds the entry. The if branch adds it only when an entry exists that
                            // ElementInformation reports as not present in the file.
                            if (!config.AppSettings.Settings["©"].ElementInformation.IsPresent)
                            {
                                config.AppSettings.Settings.Add("©", "©");
                                config.Save(ConfigurationSaveMode.Modified);
                                ConfigurationManager.RefreshSection("AppSettings");
                            }

                        }
                        catch (Exception)
                        {
                            // Adding and saving "©" gives the appSettings section content, so the
                            // file on disk is written before the removal below.
                            config.AppSettings.Settings.Add("©", "©");
                            config.Save(ConfigurationSaveMode.Modified);
                            ConfigurationManager.RefreshSection("AppSettings");
                        }
                        // Removes the entry for this path and saves. The "©" entry stays in the
                        // file, and the break after this block ends the loop.
                        config.AppSettings.Settings.Remove(pathAsKey);
                        config.Save(ConfigurationSaveMode.Modified);
                        ConfigurationManager.RefreshSection("AppSettings");
                        configMap = null;
                        config = null;
                    }
                    catch (ConfigurationErrorsException configException)
                    {
                        // A file with no XML root cannot be opened. Deleting it lets the next pass
                        // open the path as a new file holding only "©", with no prior entries, so
                        // the removal then succeeds.
                        if (configException.Message.Contains("Root element is missing"))
                        {
                            try
                            {
                                // Only the server-list file, whose name the constructor fixes, is
                                // deleted here.
                                if (serverListPath.Contains("\\SelSyncServer.config"))
                                {
                                    File.Delete(serverListPath);
                                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "### Root element is missing exception in RemoveSingleEntryFromServerXML.Path is : " + serverListPath);
                                }
                            }
                            catch (Exception)
                            {
                                // A failed delete is retried on the next pass after the same 10 ms
                                // pause.
                                config = null;
                                System.Threading.Thread.Sleep(10);
                                System.Windows.Forms.Application.DoEvents();
                                continue;
                            }
                        }
                        // Any other configuration error, and the pass after a successful delete,
                        // waits 10 ms and pumps UI messages before reopening the file.
                        config = null;
                        System.Threading.Thread.Sleep(10);
                        System.Windows.Forms.Application.DoEvents();
                        continue;
                    }
                    catch (Exception)
                    {
                        // Failures that are not configuration errors are retried the same way,
                        // also with no limit.
                        config = null;
                        System.Threading.Thread.Sleep(10);
                        System.Windows.Forms.Application.DoEvents();
                        continue;
                    }
                    break;
                }
            }

            /// <summary>
            /// Permenantly remove a single file entry from the unselected list.
            /// eg.  "C:\\WINDOWS\\winxp.bmp" would be removed.
            /// </summary>
            /// <param name="pathAsKey">full path of file to remove</param>
            public void RemoveSingleEntryFromUncheckedXML(string pathAsKey)
            {
                // Uses the same retry loop as RemoveSingleEntryFromServerXML, applied to the
                // unselected list file: unbounded attempts, with a 10 ms pause and
                // Application.DoEvents between them.
                string unselectedListPath = XmlPathUnSelectedList;
                ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();
                configMap.ExeConfigFilename = unselectedListPath;
                while (true)
                {
                    Configuration config;
                    try
                    {
                        config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
                        try
                        {
                            if (!config.AppSettings.Settings["©"].ElementInformation.IsPresent)
                            {
                                config.AppSettings.Settings.Add("©", "©");
                                config.Save(ConfigurationSaveMode.Modified);
                                ConfigurationManager.RefreshSection("AppSettings");
                            }
                        }
                        catch (Exception)
                        {
                            config.AppSettings.Settings.Add("©", "©");
                            config.Save(ConfigurationSaveMode.Modified);
                            ConfigurationManager.RefreshSection("AppSettings");
                        }

                        // Only the entry for pathAsKey is removed. Other unselected entries and
                        // "©" are kept.
                        config.AppSettings.Settings.Remove(pathAsKey);
                        config.Save(ConfigurationSaveMode.Modified);
                        ConfigurationManager.RefreshSection("AppSettings");
                        configMap = null;
                        config = null;
                    }
                    catch (ConfigurationErrorsException configException)
                    {
                        // When the file has no root element, it is deleted if the guard below
                        // allows it, and the loop then reopens the path.
                        if (configException.Message.Contains("Root element is missing"))
                        {
                            try
                            {
                                if (!unselectedListPath.Contains("\\UnSel+" + System.Environment.UserName + ".config"))
                                {
                                    File.Delete(unselectedListPath);
                                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "### Root element is missing exception in RemoveSingleEntryFromUncheckedXML.Path is : " + unselectedListPath);
                                }

                            }
                            catch (Exception)
                            {
                                config = null;
                                System.Threading.Thread.Sleep(10);
                                System.Windows.Forms.Application.DoEvents();
                                continue;
                            }
                        }
                        config = null;
                        System.Threading.Thread.Sleep(10);
                        System.Windows.Forms.Application.DoEvents();
                        continue;
                    }
                    catch (Exception)
                    {
                        config = null;
                        System.Threading.Thread.Sleep(10);
                        System.Windows.Forms.Application.DoEvents();
                        continue;
                    }
                    break;
                }
            }



            /// <summary>
            /// Returns the unselected list as key/status pairs sorted by key, without the "©"
            /// entry, or null when FullListWhereAndWhat finds no file.
            /// </summary>
            public SortedDictionary<string, string> GetUncheckedFullList()
            {
                return FullListWhereAndWhat(XmlPathUnSelectedList);
            }

            /// <summary>
            /// Same as GetUncheckedFullList, but for the server list file.
            /// </summary>
            public SortedDictionary<string,string> GetServerFullList()
            {
                return FullListWhereAndWhat(XmlPathServerList);
            }


            /// <summary>
            /// Replaces the unselected list file with exactly the given entries; see
            /// UnCheckedWriteWhereAndWhat.
            /// </summary>
            public void UnSelectedWrite(SortedDictionary<string, string> unSelected)
            {
                UnCheckedWriteWhereAndWhat(unSelected);

            }

            /// <summary>
            /// Replaces the server list file with exactly the given entries; see
            /// SelectiveSyncServerWriteWhereAndWhat.
            /// </summary>
            public void SelectiveSyncServerWrite(SortedDictionary<string, string> ServerDict)
            {
                SelectiveSyncServerWriteWhereAndWhat(ServerDict);

            }

            /// <summary>
            /// Deletes the file before writing, so the result holds only the dictionary's entries
            /// plus "©". WriteDictionary alone would keep entries that are absent from the
            /// dictionary.
            /// </summary>
            private void UnCheckedWriteWhereAndWhat(SortedDictionary<string, string> unSelected)
            {
                string Configurationfilepath = XmlPathUnSelectedList;
                try
                {
                    // File.Delete does nothing when the file does not exist, so a first write goes
                    // straight on. If the delete throws, the method returns without writing and
                    // the old list stays in place.
                    File.Delete(Configurationfilepath);
                }
                catch (Exception ex)
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, "UnselectedList Xml file failed to delete: " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                    return;
                }
                // WriteDictionary loops until the save succeeds, so this call can block
                // indefinitely. Afterwards it replaces the .bak copy with the newly written file.
                MainReaderWriterofConfigurationFiles mainwriteobj = new MainReaderWriterofConfigurationFiles();
                mainwriteobj.WriteDictionary(Configurationfilepath, unSelected);
                mainwriteobj = null;
            }
            private void SelectiveSyncServerWriteWhereAndWhat(SortedDictionary<string, string> ServerDict)
            {
                // Uses the same delete-then-write steps as UnCheckedWriteWhereAndWhat, applied to
                // the server list file.
                string Configurationfilepath = XmlPathServerList;
                try
                {
                    File.Delete(Configurationfilepath);
                }
                catch (Exception ex)
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, "UnselectedList Xml file failed to delete: " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                    return;
                }
                MainReaderWriterofConfigurationFiles mainwriteobj = new MainReaderWriterofConfigurationFiles();
                mainwriteobj.WriteDictionary(Configurationfilepath, ServerDict);
                mainwriteobj = null;
            }



            /// <summary>
            /// Reads every appSettings entry of the given file into a sorted dictionary. It retries
            /// without limit every 10 ms until an open succeeds.
            /// </summary>
            private static SortedDictionary<string, string> FullListWhereAndWhat(string Configurationfilepath)
            {
                // Validate create can work, else create the file.
                ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();
                configMap.ExeConfigFilename = Configurationfilepath;
                Configuration config;
                SortedDictionary<string, string> readDictionary;
                while (true)
                {
                    try
                    {
                        config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
                        try
                        {
                            if (!config.AppSettings.Settings["©"].ElementInformation.IsPresent)
                            {
                                config.AppSettings.Settings.Add("©", "©");
                                config.Save(ConfigurationSaveMode.Modified);
                                ConfigurationManager.RefreshSection("AppSettings");
                            }

                        }
                        catch (Exception)
                        {
                            config.AppSettings.Settings.Add("©", "©");
                            config.Save(ConfigurationSaveMode.Modified);
                            ConfigurationManager.RefreshSection("AppSettings");
                        }
                        // Returns null when the configuration reports no backing file, so callers
                        // must handle null as well as an empty dictionary.
                        if (config.HasFile == false)
                            return null;


                        readDictionary = new SortedDictionary<string, string>();
                        // The index runs from 0 to AllKeys.LongLength - 1. The "©" entry is
                        // skipped, so a file holding only "©" yields an empty dictionary.
                        for (long i = 0; i <= config.AppSettings.Settings.AllKeys.LongLength - 1; i++)
                        {
                            if (config.AppSettings.Settings.AllKeys[i] != "©")
                            {
                                string presentKey = config.AppSettings.Settings.AllKeys[i];
                                readDictionary.Add(presentKey, config.AppSettings.Settings[presentKey].Value);
                            }
                        }
                    }
                    catch (ConfigurationErrorsException configException)
                    {
                        TraceWriter.Write(TraceWriter.TraceType.FAILURE, "FullListWhereAndWhat(1) : " + configException.Message + System.Environment.NewLine + configException.StackTrace);
                        // A file with no XML root is deleted so that the next pass starts from a
                        // new file. The entries it held are gone after that.
                        if (configException.Message.Contains("Root element is missing"))
                        {
                            try
                            {
                                File.Delete(Configurationfilepath);
                            }
                            catch (Exception ex)
                            {
                                // If the delete fails, the same pause applies and the whole read
                                // is repeated.
                                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "FullListWhereAndWhat(2) : " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                                config = null;
                                readDictionary = null;
                                System.Threading.Thread.Sleep(10);
                                System.Windows.Forms.Application.DoEvents();
                                continue;
                            }
                        }
                        config = null;
                        readDictionary = null;
                        System.Threading.Thread.Sleep(10);
                        System.Windows.Forms.Application.DoEvents();
                        continue;
                    }
                    catch (Exception ex)
                    {
                        // Any other failure is traced and retried the same way, with no limit.
                        TraceWriter.Write(TraceWriter.TraceType.FAILURE, "FullListWhereAndWhat(3) : " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                        config = null;
                        readDictionary = null;
                        System.Threading.Thread.Sleep(10);
                        System.Windows.Forms.Application.DoEvents();
                        continue;
                    }
                    break;
                }
                return readDictionary;
            }
        }

    }
    /// <summary>
    /// For reading and writing to configuration files and Selective Sync files
    /// </summary>
    class MainReaderWriterofConfigurationFiles
    {
        /// <summary>
        /// Read value from the key given from the given configuration file, stored in its appSettings section.
        /// </summary>
        /// <param name="configurationFilePath"></param>
        /// <param name="keyToBeRead"></param>
        /// <returns></returns>
        public static string Read(string configurationFilePath, string keyToBeRead)
        {
            #region configPathCheck
            // Empty paths and paths containing the NoFileorKey marker return the marker without
            // touching the disk. A failed path lookup upstream therefore becomes a missing value
            // rather than an exception.
            if (string.IsNullOrEmpty(configurationFilePath))
            {
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Config file path is null, exiting Read.");
                return ConfigurationKey.NoFileorKey.ToString();
            }

            if (configurationFilePath.Contains(ConfigurationKey.NoFileorKey.ToString()))
            {
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Config path contains NoFileorKey, exiting Read.");
                return ConfigurationKey.NoFileorKey.ToString();
            }
            #endregion

            // Set only when a backup restore succeeds. A restore is tried at most once, on the
            // third failure, and a failed restore is not repeated on later attempts.
            bool backupUsed = false; // track retry state

            // Five attempts in all. Example: if opens fail on attempts 1 to 3, TryRestoreBackup
            // runs after attempt 3, and attempts 4 and 5 read the restored file. If all five fail,
            // the marker is returned after about 500 ms of sleeps.
            for (int retryCounter = 0; retryCounter < 5; retryCounter++)
            {
                try
                {
                    var configFileMap = new ExeConfigurationFileMap
                    {
                        ExeConfigFilename = configurationFilePath
                    };

                    var configFile = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);

                    try
                    {
                        // Makes sure "©" is present as the other methods do, so even a read saves
                        // the file when the entry is missing.
                        if (!configFile.AppSettings.Settings["©"].ElementInformation.IsPresent)
                        {
                            configFile.AppSettings.Settings.Add("©", "©");
                            configFile.Save(ConfigurationSaveMode.Modified);
                            ConfigurationManager.RefreshSection("AppSettings");
                        }
                    }
                    catch
                    {
                        configFile.AppSettings.Settings.Add("©", "©");
                        configFile.Save(ConfigurationSaveMode.Modified);
                        ConfigurationManager.RefreshSection("AppSettings");
                    }

                    // A missing file, section or key returns the marker text. A found key returns
                    // its value, which may be an empty string.
                    if (configFile.HasFile && configFile.AppSettings != null && configFile.AppSettings.Settings != null && configFile.AppSettings.Settings[keyToBeRead] != null)
                    {
                        string valueRead = configFile.AppSettings.Settings[keyToBeRead].Value;
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Successfully read key '{keyToBeRead}' from config.");
                        return valueRead;
                    }
                    else
                    {
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Key '{keyToBeRead}' not found in config.");
                        return ConfigurationKey.NoFileorKey.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one from saving "©", counts as a failed attempt.
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"Attempt {retryCounter + 1}: Error reading config: {ex.Message}");

                    if (retryCounter == 2 && !backupUsed)
                    {
                        //Attempt Backup now.
                        TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Restoring backup after 3 failed attempts.");
                        backupUsed = TryRestoreBackup(configurationFilePath);
                    }

                    // Sleeps 100 ms and pumps UI messages between attempts, so a caller on the UI
                    // thread keeps handling messages during retries.
                    Thread.Sleep(100); // Wait briefly before retry
                    System.Windows.Forms.Application.DoEvents();
                }
            }

            TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Unable to read key from configuration file after all retries.");
            return ConfigurationKey.NoFileorKey.ToString();
        }

        /// <summary>
        /// Copies filePath + ".bak" over the configuration file, up to three times with 10 ms
        /// pauses. Returns true on the first successful copy, and false when no backup exists or
        /// every copy fails.
        /// </summary>
        private static bool TryRestoreBackup(string filePath)
        {
            string backupPath = filePath + ".bak";
            if (!File.Exists(backupPath))
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"Backup file not found: {backupPath}");
                return false;
            }

            const int maxRetries = 3;

            for (int attempt = 0; attempt < maxRetries; attempt++)
            {
                try
                {
                    File.Copy(backupPath, filePath, true);
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Backup file successfully restored: {backupPath}");
                    return true;
                }
                catch (IOException ioEx)
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"IO error while restoring backup: {ioEx.Message}");
                    
                }
                catch (UnauthorizedAccessException authEx)
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"Access denied while restoring backup: {authEx.Message}");

                }
                catch (Exception ex)
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"Unexpected error during backup restore: {ex.Message}");

                }
                Thread.Sleep(10); // Wait before retry
            }
            return false;
        }

        /// <summary>
        /// Writes a new value to a key in the config file. Updates or adds the key,
        /// restores the file from its backup when it is corrupt and refreshes the backup when needed.
        /// </summary>
        public static void Write(string Configurationfilepath, string KeyTobeModified, string ValueOftheKey)
        {
            #region Initial Checks
            // Same path guards as Read. These return silently, leaving only a trace line.
            if (string.IsNullOrEmpty(Configurationfilepath))
            {
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Write(): Configuration file path is null or empty. Exiting.");
                return;
            }

            if (Configurationfilepath.Contains(ConfigurationKey.NoFileorKey.ToString()))
            {
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Write(): File path contains '{ConfigurationKey.NoFileorKey}', skipping write.");
                return;
            }
            #endregion

            #region Handle Special Backup Key
            // For the BackUp key no value is written. The call only copies the current file to the
            // .bak file, through CreateBackupFile's forced-backup branch.
            if (KeyTobeModified.Equals(ConfigurationKey.BackUp.ToString()))
            {
                CreateBackupFile(Configurationfilepath, KeyTobeModified);
                return;
            }
            #endregion

            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Write(): Starting to write key '{KeyTobeModified}' to config '{Configurationfilepath}'.");
            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = Configurationfilepath };
            Configuration configFile = null;
            bool success = false;

            // Allows up to five attempts. timeoutMs is the pause in milliseconds used after failed
            // attempts and between delete retries.
            const int maxRetries = 5;
            const int timeoutMs = 10;

            for (int attempt = 0; attempt < maxRetries && !success; attempt++)
            {
                try
                {
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Attempt {attempt + 1}: Opening configuration file.");
                    configFile = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

                    #region Ensure © key
                    try
                    {
                        // Same "©" check as elsewhere. A missing entry makes the indexer return
                        // null, the property access throws, and the catch adds and saves the
                        // entry.
                        if (!configFile.AppSettings.Settings["©"].ElementInformation.IsPresent)
                        {
                            configFile.AppSettings.Settings.Add("©", "©");
                            configFile.Save(ConfigurationSaveMode.Modified);
                            ConfigurationManager.RefreshSection("AppSettings");
                            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Unicode © character added to config successfully.");
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceWriter.Write(TraceWriter.TraceType.CRITICAL, $"Write(): Failed while writing unicode © char: {ex.Message}");
                        configFile.AppSettings.Settings.Add("©", "©");
                        configFile.Save(ConfigurationSaveMode.Modified);
                        ConfigurationManager.RefreshSection("AppSettings");

                    }
                    #endregion

                    #region Write or Update Key/Value
                    if (configFile != null && configFile.AppSettings != null && configFile.AppSettings.Settings != null)
                    {
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Updating key '{KeyTobeModified}' with new value.");
                        // Removing first means the key ends up holding exactly the new value.
                        configFile.AppSettings.Settings.Remove(KeyTobeModified);
                        configFile.AppSettings.Settings.Add(KeyTobeModified, ValueOftheKey);
                    }
                    #endregion

                    #region Save Config
                    // success is set only after Save returns. An exception from Save sends control
                    // to the catch blocks, and the loop tries again.
                    configFile.Save(ConfigurationSaveMode.Modified);
                    success = true;
                    ConfigurationManager.RefreshSection("AppSettings");
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Write(): Configuration saved successfully for key '{KeyTobeModified}'.");

                    #endregion

                    #region Backup Creation
                    // Trigger backup only if the save succeeded
                    if (success)
                    {
                        // Here CreateBackupFile acts only for the AllUptoDate key, because BackUp
                        // returned earlier. Writes of other keys leave the .bak file unchanged.
                        CreateBackupFile(Configurationfilepath, KeyTobeModified);
                       
                    }
                    #endregion

                }


                catch (ConfigurationErrorsException ex)
                {
                    // Only a missing root element triggers recovery. Other
                    // ConfigurationErrorsException messages go straight to the next attempt with
                    // no pause.
                    if (ex.Message.Contains("Root element is missing"))
                    {
                        TraceWriter.Write(TraceWriter.TraceType.CRITICAL, $"Write(): Root element is missing in config. Attempting to recover from backup. Exception: {ex.Message}");

                        string backupFile = Configurationfilepath + ".bak";
                        bool restored = false;

                        #region Attempt Restore from Backup
                        // Copies the .bak file over the config up to five times, with no pause
                        // between tries. If the backup is missing, every copy fails.
                        for (int retry = 0; retry < maxRetries; retry++)
                        {
                            try
                            {
                                File.Copy(backupFile, Configurationfilepath, true);
                                restored = true;
                                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Write(): Successfully restored config from backup.");
                                break;
                            }
                            catch (Exception copyEx)
                            {
                                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Write(): Failed to copy backup. Retry {retry + 1}: {copyEx.Message}");
                            }
                        }
                        #endregion

                        #region If All Backup Restores Fail, Delete
                        // Without a restored file the config is deleted, in up to three tries with
                        // 10 ms pauses. The next attempt then opens the path as a new file and
                        // adds "©" and this key; all other keys are gone.
                        if (!restored)
                        {
                            TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Write(): Failed to restore from backup. Deleting possibly corrupt config.");
                            for (int retry = 0; retry < 3 && File.Exists(Configurationfilepath); retry++)
                            {
                                Thread.Sleep(timeoutMs);
                                File.Delete(Configurationfilepath);
                            }
                        }
                        #endregion

                        Thread.Sleep(timeoutMs);
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
                catch (Exception ex)
                {
                    TraceWriter.Write(TraceWriter.TraceType.CRITICAL, $"Write(): Unexpected exception occurred: {ex.Message}\n{ex.StackTrace}");
                    Thread.Sleep(timeoutMs);
                    System.Windows.Forms.Application.DoEvents();
                }
            }

            // Callers are not told of the failure. The method returns normally, and only this
            // trace line records it.
            if (!success)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"Write(): Max retries reached. Failed to write key '{KeyTobeModified}' to '{Configurationfilepath}'.");
            }
        }
        /// <summary>
        /// Copies the configuration file to configPath + ".bak" when the key calls for it: always
        /// for BackUp, and for AllUptoDate only when the backup is at least two hours old or its
        /// timestamp cannot be read.
        /// </summary>
        private static void CreateBackupFile(string configPath, string key)
        {
            string backupFile = configPath + ".bak";
            bool shouldBackup = false;

            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"CreateBackupForKey(): Backup check started for key '{key}'.");

            // Force backup immediately for specific keys
            if (ConfigurationKey.BackUp.ToString() == key)
            {
                shouldBackup = true;
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"CreateBackupForKey(): Key '{key}' requires immediate backup.");
            }

            // Check if backup needs periodic refresh (once per 2 hours)
            if (ConfigurationKey.AllUptoDate.ToString() == key)
            {
                try
                {
                    // File.GetLastWriteTime does not throw for a missing file; it returns a fixed,
                    // very early default time, so a missing backup counts as older than two hours.
                    // Example: with a backup written at 09:00, an AllUptoDate write at 10:30 is
                    // 1.5 hours later and makes no copy, while one at 11:05 is 2.08 hours later
                    // and makes a copy.
                    DateTime lastModified = File.GetLastWriteTime(backupFile);
                    if ((DateTime.Now - lastModified).TotalHours >= 2)
                    {
                        shouldBackup = true;
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"CreateBackupForKey(): Backup is older than 2 hours (Last modified: {lastModified}). Refreshing backup.");
                    }
                    else
                    {
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"CreateBackupForKey(): Backup file is recent (Last modified: {lastModified}). No action required.");
                    }
                }
                catch (Exception ex)
                {
                    // If backup doesn't exist or timestamp check fails, force backup creation
                    shouldBackup = true;
                    TraceWriter.Write(TraceWriter.TraceType.CRITICAL, $"CreateBackupForKey(): Could not read backup file timestamp. Proceeding with backup. Exception: {ex.Message}");
                }
            }

            if (shouldBackup)
            {

                // Retries the overwriting copy up to 100 times with 10 ms pauses, about one second
                // in all, then gives up with a trace line and no exception.
                int loopCount = 0;
                while (true)
                {
                    try
                    {
                        File.Copy(configPath, backupFile, true);
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"CreateBackupForKey(): Backup successfully created at '{backupFile}'.");
                        break;
                    }
                    catch (Exception ex)
                    {
                        loopCount++;
                        TraceWriter.Write(TraceWriter.TraceType.CRITICAL, $"CreateBackupForKey(): Attempt {loopCount} failed while backing up. Exception: {ex.Message}");
                        if (loopCount >= 100)
                        {
                            TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"CreateBackupForKey(): Backup failed after 100 retries for key '{key}'.");
                            break;
                        }
                        Thread.Sleep(10);
                    }
                }
            }

        }
        /// <summary>
        /// Writes every entry of the given dictionary to the configuration file, used for the Selective Sync lists,
        /// and replaces the backup file with a copy of the written file.
        /// </summary>
        /// <param name="Configurationfilepath">The path where the config file is present</param>
        /// <param name="ItemList">Entries to write</param>
        public void WriteDictionary(string Configurationfilepath, SortedDictionary<string, string> ItemList)
        {
            // Paths containing the NoFileorKey marker are skipped with a trace line, and nothing
            // is written.
            if (Configurationfilepath.Contains(ConfigurationKey.NoFileorKey.ToString()))
            {
                TraceWriter.Write(TraceWriter.TraceType.CRITICAL, "Configuration file path contained NOFILEORKEY, so exiting write dictionary");
                return;
            }

            ExeConfigurationFileMap ConfigMap = new ExeConfigurationFileMap();
            ConfigMap.ExeConfigFilename = Configurationfilepath;

            // The outer loop has no attempt limit. It only ends after a successful save and the
            // backup steps, so a file that never opens keeps the caller here, pumping UI messages
            // every 10 ms.
            while (true)
            {
                Configuration _config;
                try
                {
                    _config = ConfigurationManager.OpenMappedExeConfiguration(ConfigMap, ConfigurationUserLevel.None);
                    try
                    {
                        if (!_config.AppSettings.Settings["©"].ElementInformation.IsPresent)
                        {
                            _config.AppSettings.Settings.Add("©", "©");
                            _config.Save(ConfigurationSaveMode.Modified);
                            ConfigurationManager.RefreshSection("AppSettings");

                        }

                    }
                    catch (Exception)
                    {
                        _config.AppSettings.Settings.Add("©", "©");
                        _config.Save(ConfigurationSaveMode.Modified);
                        ConfigurationManager.RefreshSection("AppSettings");
                    }
                    // Each dictionary entry replaces any existing value. Entries already in the
                    // file but not in the dictionary stay, which is why the list writers delete
                    // the file first.
                    foreach (string ItemName in ItemList.Keys)
                    {
                        _config.AppSettings.Settings.Remove(ItemName);
                        _config.AppSettings.Settings.Add(ItemName, ItemList[ItemName]);
                    }
                    // A single save writes all entries. If it throws, the loop writes the whole
                    // dictionary again on the next pass.
                    _config.Save(ConfigurationSaveMode.Modified);

                    ConfigurationManager.RefreshSection("AppSettings");


                    // Free uo config file and configMap file, to avoid lock
                    ConfigMap = null;
                    _config = null;

                    #region Backup Related
                    //Now to Handle backup file. First delete all backup
                    string backupPath = Configurationfilepath + ".bak";
                    // Deleting the old backup before copying means no .bak file exists for a
                    // moment. The copy below recreates it from the newly saved file.
                    int loopCounter = 0;
                    // The delete is retried up to 100 times with 10 ms pauses, then given up with a
                    // trace line.
                    while (File.Exists(backupPath))
                    {
                        try
                        {
                            File.Delete(backupPath);
                            break;
                        }
                        catch (Exception ex)
                        {
                            loopCounter = loopCounter + 1;
                            if (loopCounter >= 100)
                            {
                                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "###  Backup file deletion failed for  : " + System.IO.Path.GetFileName(Configurationfilepath)
                                 + " Loop: " + loopCounter + System.Environment.NewLine + "Exception: " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                                break;
                            }
                            Thread.Sleep(10);
                        }


                    }

                    //Need to backup as the main file now forms a backup
                    loopCounter = 0;
                    // The copy is retried up to 100 times with 10 ms pauses. After that it gives
                    // up with a trace line, and the list write still counts as done.
                    while (true)
                    {
                        try
                        {
                            File.Copy(Configurationfilepath, Configurationfilepath + ".bak", true);
                            break;
                        }
                        catch (Exception ex)
                        {
                            loopCounter = loopCounter + 1;
                            if (loopCounter >= 100)
                            {
                                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "###Backup file write failed for : " + System.IO.Path.GetFileName(Configurationfilepath)
                                + " Loop: " + loopCounter + System.Environment.NewLine + "Exception: " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                                break;
                            }
                            Thread.Sleep(10);
                        }
                    }

                    #endregion

                }


                catch (ConfigurationErrorsException configException)
                {

                    #region BackupHandling
                    // When the file has no root, the .bak copy is copied over it and the loop
                    // reopens it. The dictionary is then written over the restored contents on the
                    // next pass.
                    if (configException.Message.Contains("Root element is missing"))
                    {
                        try
                        {
                            TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Exception Root element is missing during Write dictionary normal in " + System.IO.Path.GetFileName(Configurationfilepath));
                            // May be the file got corrupt and the root missing, just try to get file from backup.
                            string backupPath = Configurationfilepath + ".bak";
                            int loopCounter = 0;
                            while (File.Exists(backupPath))
                            {
                                try
                                {
                                    File.Copy(backupPath, Configurationfilepath, true);
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    loopCounter = loopCounter + 1;
                                    if (loopCounter >= 100)
                                    {
                                        TraceWriter.Write(TraceWriter.TraceType.FAILURE, "### Backup file Retrieving failed during Copy  : " + System.IO.Path.GetFileName(Configurationfilepath) 
                                            + " Loop: " + loopCounter + System.Environment.NewLine + "Exception: " + ex.Message + System.Environment.NewLine + ex.StackTrace);
                                    }
                                    
                                }
                            }
                        }
                        catch (Exception)
                        {
                            _config = null;
                            System.Threading.Thread.Sleep(10);
                            System.Windows.Forms.Application.DoEvents();
                            continue;
                        }
                    }
                    #endregion
                    // Every failure path pauses 10 ms and pumps UI messages before the next pass.
                    _config = null;
                    System.Threading.Thread.Sleep(10);
                    System.Windows.Forms.Application.DoEvents();
                    continue;
                }
                catch (Exception)
                {
                    _config = null;
                    System.Threading.Thread.Sleep(10);
                    System.Windows.Forms.Application.DoEvents();
                    continue;
                }
                // Reached only after a full successful pass, including both backup steps.
                break;
            }



        }
    }
}
