/*
 * Runs a utility executable from the application folder and provides account helpers around it.
 * ExecuteEvsExe and ExecuteEvsExeForVersion pick one of two executables from the DedupAccount
 * setting and start it with no window and redirected streams. Both poll until it exits while
 * pumping Windows messages. The first collects standard output in a static buffer; the second
 * drives a progress form from XML lines it receives. The other static helpers build proxy strings,
 * image metadata summaries, device identifiers and encoded strings, and pass account, sharing and
 * video work to ScriptHandler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Sync
{
    public class EVSAPI
    {
        /// <summary>
        /// Accumulates the standard output lines of ExecuteEvsExe. Because it is static, every call
        /// and instance shares it, so ExecuteEvsExe clears it before starting and again after
        /// copying it. Lines are joined without separators: "a" then "b" gives "ab".
        /// </summary>
        private static string tempOutPutReadLine = "";

        /// <summary>
        /// Progress form that ExecuteEvsExeForVersion and its output handler update. Only the
        /// internal constructor sets it; an instance from the public constructor leaves it null,
        /// and ExecuteEvsExeForVersion then throws when it writes Tag.
        /// </summary>
        internal FormProgressforVersion formProgressVersion;

        /// <summary>
        /// Set true by the version output handler when the output stream closes.
        /// ExecuteEvsExeForVersion resets it before Start and waits on it after the process exits.
        /// </summary>
        private bool versionOutputEnded;

        public EVSAPI()
        {
        }

        internal EVSAPI(FormProgressforVersion formProgress)
        {
            formProgressVersion = formProgress;
        }

        /// <summary>
        /// Runs the utility with the given arguments and returns all of its standard output joined
        /// together. It returns an empty string if the process cannot start, so an empty result
        /// means either no output or a failed start. Standard error lines go only to the trace log.
        /// </summary>
        internal static string ExecuteEvsExe(string StartInfoArguments)
        {
            tempOutPutReadLine = "";
            using (Process pEVSExe = new Process())
            {
                ProcessStartInfo pstartInfo;
                string strConfigPath = PathEngine.GetSyncConfigFullFilePath(PathEngine.PathEngineValues.BriveDorUserName);
                string strDedupAccnt = UserSettingsReaderWriter.GetConfigurationValue(strConfigPath, ConfigurationKey.DedupAccount);
                // Only the exact string "True" selects the UtilexeSdutil executable; any other
                // value selects UtilexeName.
                if (strDedupAccnt == "True")
                {
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "[ExecuteEvsExe] Info: DEDUP ACCOUNT");
                    pstartInfo = new ProcessStartInfo(Application.StartupPath + "\\" + Properties.Resources.UtilexeSdutil, StartInfoArguments);
                }
                else
                {
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "[ExecuteEvsExe] [Info][NON - DEDUP ACCOUNT]");
                    pstartInfo = new ProcessStartInfo(Application.StartupPath + "\\" + Properties.Resources.UtilexeName, StartInfoArguments);
                }

                // Set UseShellExecute to false for redirection.
                pstartInfo.LoadUserProfile = true;
                pstartInfo.UseShellExecute = false;

                pstartInfo.RedirectStandardError = true;
                pstartInfo.RedirectStandardInput = true;
                pstartInfo.RedirectStandardOutput = true;
                pstartInfo.CreateNoWindow = true;
                // Standard output is decoded as UTF-8; standard error keeps the default encoding
                // here, unlike ExecuteEvsExeForVersion.
                pstartInfo.StandardOutputEncoding = Encoding.UTF8;

                pEVSExe.StartInfo = pstartInfo;
                // Handlers are attached before Start and before BeginOutputReadLine, so no line
                // arrives without a handler.
                pEVSExe.OutputDataReceived +=
                    server_details_OutputDataReceived;
                pEVSExe.ErrorDataReceived +=
                    server_details_ErrorDataReceivedExecuteEvsExe;

                try
                {
                    tempOutPutReadLine = "";
                    pEVSExe.Start();
                }
                catch (Exception ex)
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Exception while executing Evs Exe: " +
                                                                     Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
                    return "";
                }

                // Reading both streams asynchronously keeps the child from blocking on a full pipe
                // while this thread only polls HasExited.
                pEVSExe.BeginOutputReadLine();
                pEVSExe.BeginErrorReadLine();

                // Polls every 10 ms. Refresh discards cached process information, and DoEvents
                // processes pending window messages so a calling UI thread stays responsive.
                while (!pEVSExe.HasExited)
                {
                    Thread.Sleep(10);
                    pEVSExe.Refresh();
                    Application.DoEvents();
                }
                // Waits for the asynchronous readers to deliver the last lines of output.
                pEVSExe.WaitForExit();
                pstartInfo = null;
                // The buffer is copied and then cleared, so the next call starts from an empty
                // string.
                string toreturn = tempOutPutReadLine;
                tempOutPutReadLine = "";
                return toreturn;
            }
        }

        /// <summary>
        /// Collects the output of the utility
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void server_details_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // A null Data marks the end of the stream and adds nothing; every other line is
            // appended without a newline.
            if (e.Data != null)
            {
                tempOutPutReadLine = tempOutPutReadLine + (e.Data);
            }
        }

        /// <summary>
        /// Writes each standard error line of ExecuteEvsExe to the trace log as a failure, skipping
        /// the null end-of-stream event.
        /// </summary>
        private static void server_details_ErrorDataReceivedExecuteEvsExe(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "###Execute EVS exe: " + e.Data + " ###");
            }
        }

        /// <summary>
        /// Runs the utility for a version download and drives formProgressVersion from its output
        /// lines. It returns the trimmed remaining standard output, or an empty string if reading
        /// it throws.
        /// </summary>
        internal string ExecuteEvsExeForVersion(string Userid, string Password, string StartInfoArguments)
        {
            using (Process pEVSExe = new Process())
            {
                ProcessStartInfo pstartInfo;
                string strConfigPath = PathEngine.GetSyncConfigFullFilePath(PathEngine.PathEngineValues.BriveDorUserName);
                string strDedupAccnt = UserSettingsReaderWriter.GetConfigurationValue(strConfigPath, ConfigurationKey.DedupAccount);
                if (strDedupAccnt == "True")
                {
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "[ExecuteEvsExeForVersion] Info: DEDUP ACCOUNT");
                    pstartInfo = new ProcessStartInfo(Application.StartupPath + "\\" + Properties.Resources.UtilexeSdutil, StartInfoArguments);
                }
                else
                {
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "[ExecuteEvsExeForVersion] [Info][NON - DEDUP ACCOUNT]");
                    pstartInfo = new ProcessStartInfo(Application.StartupPath + "\\" + Properties.Resources.UtilexeName, StartInfoArguments);
                }

                // Set UseShellExecute to false for redirection.
                pstartInfo.LoadUserProfile = true;
                pstartInfo.UseShellExecute = false;

                pstartInfo.RedirectStandardError = true;
                pstartInfo.RedirectStandardInput = true;
                pstartInfo.RedirectStandardOutput = true;
                pstartInfo.CreateNoWindow = true;
                pstartInfo.StandardOutputEncoding = Encoding.UTF8;
                // Both streams are decoded as UTF-8.
                pstartInfo.StandardErrorEncoding = Encoding.UTF8;

                pEVSExe.StartInfo = pstartInfo;
                pEVSExe.OutputDataReceived +=
                    server_details_OutputDataReceivedforVersion;
                pEVSExe.ErrorDataReceived +=
                    server_details_ErrorDataReceived;
                // Reset before Start, so a true value left over from an earlier run does not end
                // the second wait loop at once.
                versionOutputEnded = false;
                // Unlike ExecuteEvsExe, a failure to start is not caught here and propagates to
                // the caller.
                pEVSExe.Start();
                //adding this so that we can know the id of the process and accordingly
                //kill it if needed
                formProgressVersion.Tag = pEVSExe.Id;

                pEVSExe.BeginOutputReadLine();
                pEVSExe.BeginErrorReadLine();

                // The output handler calls Invoke on the form's controls from reader threads, and
                // Invoke waits for the control's thread. When this method runs on that UI thread,
                // these DoEvents loops are what let it process those calls.
                while (!pEVSExe.HasExited)
                {
                    Thread.Sleep(10);
                    pEVSExe.Refresh();
                    Application.DoEvents();
                }
                // Keeps pumping messages until the progress handler has had the last line of output.
                while (!versionOutputEnded)
                {
                    Thread.Sleep(10);
                    Application.DoEvents();
                }
                pstartInfo = null;
                try
                {
                    // Any exception while reading the rest of standard output is swallowed, and
                    // the method falls through to return an empty string.
                    return pEVSExe.StandardOutput.ReadToEnd().Trim();
                }
                catch (Exception)
                {
                }

                return "";
            }
        }

        /// <summary>
        /// Logs errors of the version download
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void server_details_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "###File Version Download error: " + e.Data + " ###");
            }
        }

        /// <summary>
        /// Updates the version download progress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void server_details_OutputDataReceivedforVersion(object sender, DataReceivedEventArgs e)
        {
            // A null Data means the output stream has closed, which releases the second wait loop
            // in ExecuteEvsExeForVersion. The handler still continues, but the XML step below
            // needs non-null data.
            if (e.Data == null)
            {
                versionOutputEnded = true;
            }
            try
            {
                // Looks up the process id stored in Tag only to test that the process still
                // exists, and disposes the returned handle at once. When the process is gone,
                // GetProcessById throws ArgumentException, and the bar is set to 100% instead of
                // parsing the line.
                Process.GetProcessById((int)formProgressVersion.Tag).Dispose();
            }
            catch (ArgumentException)
            {
                try
                {
                    // The update is marshalled to the control's thread when InvokeRequired,
                    // otherwise it is set directly; any failure is ignored.
                    if (formProgressVersion.ProgressBarVersion.InvokeRequired)
                    {
                        formProgressVersion.ProgressBarVersion.Invoke(
                            (ThreadStart)delegate
                             {
                                 formProgressVersion.ProgressBarVersion.Value = 100;
                                 formProgressVersion.ProgressBarVersion.Text = "100%";
                             });
                    }
                    else
                    {
                        formProgressVersion.ProgressBarVersion.Value = 100;
                        formProgressVersion.ProgressBarVersion.Text = "100%";
                    }
                }
                catch (Exception)
                {
                }
                return;
            }

            // Only lines containing '<' are treated as progress XML; other lines are dropped.
            if (e.Data != null && e.Data.Contains("<"))
            {
                try
                {
                    // The connecting label is hidden as soon as a progress line arrives, and only
                    // if it is still visible.
                    if (formProgressVersion.LabelConnecting.InvokeRequired)
                    {
                        formProgressVersion.LabelConnecting.Invoke((ThreadStart)
                            (delegate { if (formProgressVersion.LabelConnecting.Visible) { formProgressVersion.LabelConnecting.Visible = false; } }));
                    }
                    else
                    {
                        if (formProgressVersion.LabelConnecting.Visible)
                            formProgressVersion.LabelConnecting.Visible = false;
                    }

                    //get the xml string
                    XmlDocument doc = new XmlDocument();
                    // A line such as <x><item per="45%"/></x> loads here. Malformed XML throws
                    // into the empty catch, and the line is skipped.
                    doc.LoadXml(e.Data);

                    if (formProgressVersion.ProgressBarVersion.InvokeRequired)
                    {
                        formProgressVersion.ProgressBarVersion.Invoke(
                            (ThreadStart)
                            delegate
                            {
                                // The first item's per attribute becomes the value with '%'
                                // removed, so "45%" gives 45 while the text stays "45%". A missing
                                // item or attribute, a non-number, or a value the control rejects
                                // throws; Invoke rethrows it here and the outer catch ignores it.
                                formProgressVersion.ProgressBarVersion.Value = Convert.ToInt32
                                    (doc.SelectNodes("//item")[0].Attributes["per"].Value.Replace("%", ""));


                                formProgressVersion.ProgressBarVersion.Text = doc.SelectNodes("//item")[0].Attributes["per"].Value;
                            }
                            );
                    }
                    else
                    {
                        formProgressVersion.ProgressBarVersion.Value = Convert.ToInt32
                                (doc.SelectNodes("//item")[0].Attributes["per"].Value.Replace("%", ""));


                        formProgressVersion.ProgressBarVersion.Text = doc.SelectNodes("//item")[0].Attributes["per"].Value;
                    }


                    doc = null;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Always returns true; no check is made.
        /// </summary>
        public static bool GetLinkStatus()
        {
            return true;
        }

        /// <summary>
        /// Returns Image Details space sep string
        /// </summary>
        /// <param name="strImagePath"></param>
        /// <returns></returns>
        public static string GetImageAttributes(string strImagePath)
        {
            // Builds "Dt:<date>|Lt:<latitude>,Lg:<longitude>|Dev:<maker>" from ImageMetaData. It
            // returns an empty string when the file does not exist or ImageMetaData cannot be
            // constructed for it.
            string DateTaken = "";
            string Latitude = "";
            string Longitude = "";
            string CameraMaker = "";

            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Fetching MetaData for : " + strImagePath);

            if (File.Exists(strImagePath))
            {
                ImageMetaData imgMetaData = null;
                try
                {
                    imgMetaData = new ImageMetaData(strImagePath);
                }
                catch (Exception)
                {
                    // File exists but validation fails. May be not an image. So return empty metadata details in that case
                    return "";
                }
                // Each part keeps its fixed prefix, so a field that comes back empty or null still
                // appears, for example as "Lt:".
                DateTaken = "Dt:" + imgMetaData.DateTaken();
                Latitude = "Lt:" + imgMetaData.GPSLatitude();
                Longitude = "Lg:" + imgMetaData.GPSLongitude();
                CameraMaker = "Dev:" + imgMetaData.CameraMaker();
                string strAttribute = DateTaken + "|" + Latitude + "," + Longitude + "|" + CameraMaker;
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Metadata is : " + strAttribute);
                imgMetaData = null;
                return strAttribute;
            }

            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Image does not exists : " + strImagePath);
            return "";
        }

        /// <summary>
        /// Api function to call Video conversion
        /// </summary>
        /// <param name="FilePaths"></param>
        /// <param name="UserId"></param>
        /// <param name="Password"></param>
        /// <param name="ConfigFilePath"></param>
        public static void ConvertVideoFiles(string FilePaths, string UserId, string Password, string ConfigFilePath)
        {
            // FilePaths must not be null, since Length is read directly; an empty string is only
            // logged as critical and nothing is posted.
            if (FilePaths.Length > 0)
            {
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Video Conversion initiated by Backend");
                ScriptHandler obj = new ScriptHandler();
                try
                {
                    // Exceptions from ScriptHandler are logged and not rethrown.
                    obj.ScriptPostForVideoConversion(FilePaths, UserId, Password, ConfigFilePath);
                }
                catch (Exception e)
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Caught while video conversion: " + e.Message);
                    return;
                }
                obj = null;
            }
            else
            {
                TraceWriter.Write(TraceWriter.TraceType.CRITICAL, "video path is null");
                return;
            }
        }

        /// <summary>
        /// Returns the proxy string in the format - Username:Password@ProxyServer:ProxyPortNo
        /// </summary>
        /// <param name="configFilePath"></param>
        /// <returns></returns>
        public static string MakeProxyString(string configFilePath)
        {
            // Only the Manual and AutoDetect settings produce a proxy string; any other value
            // yields an empty string.
            string strProxyEnabled = UserSettingsReaderWriter.GetConfigurationValue(configFilePath, ConfigurationKey.ProxySettings);

            if (strProxyEnabled == ConfigurationValue.Manual.ToString() || strProxyEnabled == ConfigurationValue.AutoDetect.ToString())
            {
                string strProxyUserId = UserSettingsReaderWriter.GetConfigurationValue(configFilePath, ConfigurationKey.UserIdforProxy);
                string strProxyPwd = UserSettingsReaderWriter.GetConfigurationValue(configFilePath, ConfigurationKey.PasswordforProxy);
                string strProxyServer = UserSettingsReaderWriter.GetConfigurationValue(configFilePath, ConfigurationKey.ProxyServer);
                string strProxyPort = UserSettingsReaderWriter.GetConfigurationValue(configFilePath, ConfigurationKey.ProxyPort);

                // The string form of ConfigurationKey.NoFileorKey is treated as "not configured".
                // Missing credentials become empty, which gives, for example, ":@proxy:8080".
                if (strProxyUserId == ConfigurationKey.NoFileorKey.ToString())
                {
                    strProxyUserId = "";
                }
                if (strProxyPwd == ConfigurationKey.NoFileorKey.ToString())
                {
                    strProxyPwd = "";
                }

                if ((strProxyServer == ConfigurationKey.NoFileorKey.ToString()) || (strProxyPort == ConfigurationKey.NoFileorKey.ToString()))
                {                           //proxy server and port must both be configured
                   TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "One of proxy parameters equal to NoFileorKey");
                    return ""; //so if one of the value is not configured - we use empty proxy
                }   // End of if - proxy settings *

                // User "u", password "p", server "proxy" and port "8080" give "u:p@proxy:8080";
                // the parts are inserted as stored, without escaping.
                string strProxyToUse = (strProxyUserId) + ":" +
                                        (strProxyPwd) +
                                        "@" + (strProxyServer) + ":" + (strProxyPort);

                return strProxyToUse;
            }

            return "";

        }

        /// <summary>
        /// Returns the account information reported by the server
        /// </summary>
        /// <returns></returns>
        public static string GetSyncAccountInfo(string SyncUserName, string SyncPassword, string ConfigPath)
        {
            string strAccInfo = "";
            ScriptHandler obj = new ScriptHandler();
            try
            {
                // Returns the ScriptHandler response, or an empty string if that call throws.
                strAccInfo = obj.ScriptPostAccInfo(SyncUserName, SyncPassword, Properties.Resources.AccountDetailsUrl, false, ConfigPath);
            }
            catch (Exception e)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Caught while GetSyncAccountInfo: " + e.Message);
                return strAccInfo;
            }
            return strAccInfo;
        }



        /// <summary>
        /// Shares an item and opens its web link in the browser
        /// </summary>
        /// <param name="BriveDorUserName"></param>
        /// <param name="FilePathToShare"></param>
        /// <param name="ConfigPath"></param>
        /// <returns></returns>
        public static string ShareItemOnBrivedor(string BriveDorUserName, string FilePathToShare, string ConfigPath)
        {
            // Sets the shared PathEngine user name first. Lookups that read
            // PathEngineValues.BriveDorUserName, such as the config path in ExecuteEvsExe, then
            // use this user.
            PathEngine.PathEngineValues.BriveDorUserName = BriveDorUserName;
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "ShareItemOnBrivedor Entered for Path" + " = " + FilePathToShare);
            ScriptHandler obj = new ScriptHandler();
            string strActualHash = "";
            try
            {
                // Reading or decoding the password file can throw, for example when the file is
                // missing; the catch below then returns the still-empty result.
                string sBriveDorPwd = GetBriveDorPassword(BriveDorUserName);
                // Backslashes become forward slashes, so "a\b\c.txt" is sent as "a/b/c.txt".
                strActualHash = obj.ShareItemOnBrivedor(BriveDorUserName, sBriveDorPwd, FilePathToShare.Replace('\\', '/'), ConfigPath);
                if (!string.IsNullOrEmpty(strActualHash) && strActualHash.Contains("SUCCESS"))
                {
                    // Every "SUCCESS:" is removed and the rest is appended to the LaunchBrowser
                    // resource before Process.Start, so "SUCCESS:abc" opens LaunchBrowser + "abc".
                    // The full response is returned either way.
                    var UrlToOpen = strActualHash.Replace("SUCCESS:", "");
                    var LaunchUrl = Properties.Resources.LaunchBrowser + UrlToOpen;
                    Process.Start(LaunchUrl);
                }
                else
                {
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE,
                               "Failure response rcvd by for web access is  " + strActualHash);
                }
            }
            catch (Exception e)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Caught while GetSyncAccountInfo: " + e.Message);
                return strActualHash;
            }
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "ShareItemOnBrivedor Exited for Path" + " = " + FilePathToShare);
            return strActualHash;
        }

        public static string GetBriveDorPassword(string BriveDorUserName)
        {

            string BrivedorPwd = string.Empty;
            // The password file is the user folder path plus the name plus ".txt". It is read as
            // UTF-16 (Encoding.Unicode) and decoded by DecryptPwd, and a missing file throws to
            // the caller.
            string strPasswordFilePath = PathEngine.GetUserIDFolderPath(BriveDorUserName) + BriveDorUserName + ".txt";
            string strPasswordFromFile = File.ReadAllText(strPasswordFilePath, Encoding.Unicode);
            BrivedorPwd = (DecryptPwd(strPasswordFromFile));
            return BrivedorPwd;

        }


        //Common DE-cryption
        private static string DecryptPwd(string strText)
        {
            // Reverses a per-character shift: each character code minus the key character at
            // (index + 1) mod key length, kept to its low 8 bits. Index 0 uses key[1], and the
            // last key position wraps to key[0]. A code of 10 with a key code of 30 gives -20, and
            // -20 & 0xFF = 236. Any exception yields an empty string.
            try
            {
                int intAsc, intMatrix;
                string strEncrypted = "";

                //default value
                string key = "PWD_KEY";

                // An empty input returns empty. A null input fails the comparison, throws at Trim,
                // and the catch returns empty.
                if (strText == "")
                    return "";

                // Leading and trailing CR/LF are trimmed before decoding, and again on the result.
                string trun = strText.Trim(new char[] { '\n', '\r' });

                if (trun.Length > 0)
                {
                    for (int index = 0; index < trun.Length; index++)
                    {
                        intAsc = trun[index];
                        intMatrix = key[(index + 1) % key.Length];
                        intAsc = intAsc - intMatrix;
                        strEncrypted = strEncrypted + Convert.ToChar(intAsc & 0xFF);
                    }
                }
                else
                    strEncrypted = trun;

                strEncrypted = strEncrypted.Trim(new char[] { '\n', '\r' });

                return strEncrypted;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the Signature of the first disk that WMI reports for Win32_DiskDrive. The loop
        /// body returns on its first pass, so later disks are not read. If that value is empty, no
        /// disk is listed, or WMI or a null property throws, the result is the user name plus
        /// BriveDorUserId, so "user1" and "42" give "user142".
        /// </summary>
        public static string GetHDDSignature(string BriveDorUserId)
        {
            try
            {
                ManagementClass wmi = new ManagementClass("Win32_DiskDrive");
                ManagementObjectCollection disks = wmi.GetInstances();

                foreach (ManagementObject disk in disks)
                {
                    string returnValue = disk["Signature"].ToString();
                    if (!string.IsNullOrEmpty(returnValue))
                    {
                        return returnValue;
                    }
                    return Environment.UserName + BriveDorUserId;
                }
            }
            catch (Exception e)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Exception caught in HDD Signature: " + e.Message + Environment.NewLine + "Returning Signature: " + Environment.UserName + BriveDorUserId);
            }
            return Environment.UserName + BriveDorUserId;
        }

        /// <summary>
        /// Works like the one-argument overload, but every fallback reads Device_ID_Ver from the
        /// config file. A trimmed value of "1" prefixes the machine name, so "PC1", "user1" and
        /// "42" give "PC1user142"; any other value gives "user142".
        /// </summary>
        public static string GetHDDSignature(string BriveDorUserId, string sConfigPath)
        {

            try
            {
                ManagementClass wmi = new ManagementClass("Win32_DiskDrive");
                ManagementObjectCollection disks = wmi.GetInstances();

                foreach (ManagementObject disk in disks)
                {
                    string sDiskSig = disk["Signature"].ToString();
                    if (!string.IsNullOrEmpty(sDiskSig))
                    {
                        return sDiskSig;
                    }

                    string sRetVal;
                    if (UserSettingsReaderWriter.GetConfigurationValue(sConfigPath, ConfigurationKey.Device_ID_Ver).Trim() == "1")
                    {
                        sRetVal = Environment.MachineName + Environment.UserName + BriveDorUserId;
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "[GetHDDSignature New] Device_ID_Ver = 1 ");
                    }
                    else
                    {
                        sRetVal = Environment.UserName + BriveDorUserId;
                    }

                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Returning Signature: " + sRetVal);
                    return sRetVal;
                }
            }
            catch (Exception e)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Exception caught in HDD Signature New: " + e.Message);
            }

            // Reached when no disk is listed or an exception was caught; applies the same
            // Device_ID_Ver rule.
            if (UserSettingsReaderWriter.GetConfigurationValue(sConfigPath, ConfigurationKey.Device_ID_Ver).Trim() == "1")
            {
                var sFinalRetVal = Environment.MachineName + Environment.UserName + BriveDorUserId;
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "[GetHDDSignature New] Device_ID_Ver = 1 ");
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Returning Signature: " + sFinalRetVal);
                return sFinalRetVal;
            }

            var sfinal = Environment.UserName + BriveDorUserId;
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Returning Signature: " + sfinal);
            return sfinal;
        }

        /// <summary>
        /// Encrypts a string passed to it
        /// </summary>
        /// <param name="stringToEncrypt">string to encyrpt</param>
        /// <returns></returns>
        public static string EncryptString(string stringToEncrypt)
        {
            int leftAppend;
            long lstringLen;
            try
            {
                // Example: "abcdef" has length 6, 6 % 4 = 2, so 2 '#' characters are added and the
                // text becomes "2" + "0000000006" + "abcdef##" before the two Base64 passes. A
                // length already divisible by four gets prefix "0" and no padding. A null input
                // throws, and the catch rethrows it.
                leftAppend = stringToEncrypt.Length % 4;
                lstringLen = stringToEncrypt.Length;
                if (leftAppend != 0)
                {
                    leftAppend = 4 - leftAppend;
                    stringToEncrypt += new string('#', leftAppend);
                }
                stringToEncrypt = leftAppend + lstringLen.ToString().PadLeft(10, '0') + stringToEncrypt;
                // it prefixes the padding count and the original length before the padded string
                stringToEncrypt = Convert.ToBase64String(Encoding.UTF8.GetBytes(stringToEncrypt));
                // first pass of base64 conversion
                stringToEncrypt = Convert.ToBase64String(Encoding.UTF8.GetBytes(stringToEncrypt));// second pass
            }
            catch
            {
                throw;
            }
            return stringToEncrypt;
        }


        /// <summary>
        /// With isRightShift, "abcd" becomes "dabc"; otherwise it becomes "bcda". Integer division
        /// drops any characters after the last full block of four, so "abcdef" yields only the
        /// rotated "abcd".
        /// </summary>
        private static string ShiftString(string originalString, bool isRightShift)
        {
            string shiftedString = string.Empty;

            //rotates each block of four characters by one position

            shiftedString = Enumerable.Range(0, originalString.Length / 4).Select(i => originalString.Substring(i * 4, 4))
                .ToList().Aggregate(shiftedString, (current, eachString) =>
                                        {
                                            if (isRightShift == true)
                                            {
                                                current = current + (eachString[3] + eachString.Remove(3, 1));
                                            }
                                            else
                                            {
                                                char tempHoldChar = eachString[0];

                                                current = current + (eachString.Remove(0, 1) + tempHoldChar);
                                            }

                                            return current;
                                        });

            return shiftedString;
        }
    }
}
