/*
 * Command-line driver that prepares a data folder and a user, then runs one Sync call chosen by
 * its arguments and prints what it returns. Main checks that there are at least three arguments
 * and builds the data folder path. It creates IBCOMMON/<user> under that folder, records the path
 * in IBLocalAppPath.txt beside the executable, and asks PathEngine for the user's configuration
 * file. Run then picks the call from the command name together with the number of remaining
 * arguments. Exit code 0 means the command ran; 1 means a usage error, including an
 * ArgumentException thrown while running it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Sync;

namespace Example
{
    /// <summary>
    /// Runs one public call of Sync and prints what comes back. It first does the host's part:
    /// IBLocalAppPath.txt beside the program, the user's folder, and on "login" the password file.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Each listed command must get exactly the arguments shown; Run matches on the count, so a
        /// missing or extra argument prints this text.
        /// </summary>
        private const string Usage = @"usage: Example.exe <data folder> <user> <command> [arguments]
  login <password>        account <password>       share <path>
  convert <password> <path1||path2...>             proxy
  set <key> <value>       get <key>                image <file>
  signature               encrypt <text>           syncfolder
  ini <key> [<value>]     unselect <path> <status> unselected
  message <text> <caption> <buttons> <icon>  (MessageBoxButtons and MessageBoxIcon names)";

        /// <summary>
        /// Needed because the "message" command opens a Windows Forms dialog, which needs a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // Data folder, user and command are all required; extra arguments are checked later
            // per command.
            if (args.Length < 3)
            {
                Console.WriteLine(Usage);
                return 1;
            }
            string user = args[1];
            // Trailing '/' characters are trimmed and exactly one is added back, so "data//" and
            // "data" both end up as the full path followed by one '/'.
            string dataFolder = Path.GetFullPath(args[0]).TrimEnd('/') + "/";
            // CreateDirectory does nothing when the folder already exists, so running a command
            // twice for the same user is harmless.
            Directory.CreateDirectory(Path.Combine(dataFolder, "IBCOMMON", user));
            // The path is written as UTF-16 and overwrites the previous file, so the last run
            // decides which data folder is used.
            File.WriteAllText(Path.Combine(Application.StartupPath, "IBLocalAppPath.txt"), dataFolder, Encoding.Unicode);
            string config = PathEngine.GetSyncConfigFullFilePath(user);
            // These are the command's own arguments; their count is part of the switch key in Run.
            string[] a = args.Skip(3).ToArray();

            try
            {
                // Only ArgumentException is caught, which is what Enum.Parse throws for an unknown
                // name; any other exception leaves Main uncaught.
                return Run(user, config, args[2], a);
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine(ex.Message + Environment.NewLine + Usage);
                return 1;
            }
        }

        private static int Run(string user, string config, string command, string[] a)
        {
            // The key joins command and argument count, so "get ProxyPort" becomes "get/1", while
            // "login" with no password becomes "login/0" and falls to the default usage branch.
            switch (command + "/" + a.Length)
            {
                case "login/1":
                    // The file name is built by plain concatenation onto the user ID folder path,
                    // then written as UTF-16 in the form produced by EncodePassword.
                    File.WriteAllText(PathEngine.GetUserIDFolderPath(user) + user + ".txt", EncodePassword(a[0]), Encoding.Unicode);
                    Console.WriteLine("password file written for " + user);
                    break;
                case "account/1":
                    Console.WriteLine(EVSAPI.GetSyncAccountInfo(user, a[0], config));
                    break;
                case "share/1":
                    Console.WriteLine(EVSAPI.ShareItemOnBrivedor(user, a[0], config));
                    break;
                case "convert/2":
                    // The paths argument goes first and the password third, the reverse of their
                    // order on the command line.
                    EVSAPI.ConvertVideoFiles(a[1], user, a[0], config);
                    Console.WriteLine("conversion requested; see: account <password>");
                    break;
                case "proxy/0":
                    // The quotes make an empty result visible; the tests show an empty string when
                    // no server or port is configured.
                    Console.WriteLine("proxy: \"" + EVSAPI.MakeProxyString(config) + "\"");
                    break;
                case "set/2":
                    UserSettingsReaderWriter.SetConfigurationValue(config, Key(a[0]), a[1]);
                    // The value is read back from the file rather than echoed, so the output shows
                    // what was actually stored.
                    Console.WriteLine(a[0] + " = " + UserSettingsReaderWriter.GetConfigurationValue(config, Key(a[0])));
                    break;
                case "get/1":
                    Console.WriteLine(a[0] + " = " + UserSettingsReaderWriter.GetConfigurationValue(config, Key(a[0])));
                    break;
                case "image/1":
                    // An empty quoted string means the file could not be read as an image.
                    Console.WriteLine("\"" + EVSAPI.GetImageAttributes(a[0]) + "\"");
                    break;
                case "signature/0":
                    Console.WriteLine(EVSAPI.GetHDDSignature(user, config));
                    break;
                case "encrypt/1":
                    Console.WriteLine(EVSAPI.EncryptString(a[0]));
                    break;
                case "syncfolder/0":
                    Console.WriteLine(PathEngine.GetBriveDorSyncExplorerPath(config, user));
                    break;
                case "ini/1":
                case "ini/2":
                    // Enum.Parse is case-sensitive, so the name must match an INIKey member
                    // exactly; a mismatch throws ArgumentException and prints usage.
                    ReadWriteINI.INIKey iniKey = (ReadWriteINI.INIKey)Enum.Parse(typeof(ReadWriteINI.INIKey), a[0]);
                    // With a value the key is written first; in both forms the value is then read
                    // back and printed.
                    if (a.Length == 2)
                    {
                        ReadWriteINI.IniWriteValue(ReadWriteINI.INISection.BriveDorSync, iniKey, a[1], PathEngine.GetBriveDorIniPath());
                    }
                    Console.WriteLine(a[0] + " = " + ReadWriteINI.IniReadValue(ReadWriteINI.INISection.BriveDorSync, iniKey, PathEngine.GetBriveDorIniPath()));
                    break;
                case "unselect/2":
                    // The status text is passed on unchanged; no check is made here on what it may
                    // contain.
                    new UserSettingsReaderWriter.SelectiveSyncReaderWriter(user).SingleStatusWriteToUncheckedXMLList(a[0], a[1]);
                    Console.WriteLine(a[0] + " = " + a[1]);
                    break;
                case "unselected/0":
                    foreach (KeyValuePair<string, string> entry in new UserSettingsReaderWriter.SelectiveSyncReaderWriter(user).GetUncheckedFullList())
                    {
                        Console.WriteLine(entry.Key + " = " + entry.Value);
                    }
                    break;
                case "message/4":
                    // The returned DialogResult is printed by its enum name, for example "Yes".
                    Console.WriteLine(FrmMessagebox.Show(a[0], a[1],
                        (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), a[2]),
                        (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), a[3])));
                    break;
                // Reached both for unknown commands and for known commands given the wrong number
                // of arguments.
                default:
                    Console.WriteLine(Usage);
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// The name must match a ConfigurationKey member exactly, including case; otherwise the
        /// ArgumentException reaches Main's handler.
        /// </summary>
        private static ConfigurationKey Key(string name)
        {
            return (ConfigurationKey)Enum.Parse(typeof(ConfigurationKey), name);
        }

        /// <summary>The password file's form, as EVSAPI.GetBriveDorPassword reads it back.</summary>
        private static string EncodePassword(string password)
        {
            const string key = "PWD_KEY";
            StringBuilder encoded = new StringBuilder();
            for (int index = 0; index < password.Length; index++)
            {
                // Each character is shifted by the key character at (index + 1) mod 7, so the
                // first password character uses the key's second character, and the key's first
                // character is used only at index 6, 13 and so on.
                encoded.Append((char)(password[index] + key[(index + 1) % key.Length]));
            }
            return encoded.ToString();
        }
    }
}
