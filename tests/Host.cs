using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Sync.Tests
{
    /// <summary>
    /// Does the installer's and the login's part: IBLocalAppPath.txt and the utilities beside the
    /// program (Application.StartupPath), the user's folder under IBCOMMON, the password file.
    /// </summary>
    internal static class Host
    {
        public static readonly string DataFolder = Install();
        private static int userCount;

        private static string Install()
        {
            string dataFolder = Path.Combine(Path.GetTempPath(), "sync-tests-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dataFolder);
            File.WriteAllText(Path.Combine(Application.StartupPath, "IBLocalAppPath.txt"), dataFolder, Encoding.Unicode);
            foreach (string utility in new[] { "evsutil.exe", "sdutil.exe" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, utility), Path.Combine(Application.StartupPath, utility), true);
            }
            return dataFolder;
        }

        /// <summary>A new user with its folder, so that no test sees another's files.</summary>
        public static string NewUser(string name = "user")
        {
            string user = name + (++userCount);
            Directory.CreateDirectory(Path.Combine(DataFolder, "IBCOMMON", user));
            return user;
        }

        public static string UserFolder(string user)
        {
            return Path.Combine(DataFolder, "IBCOMMON", user);
        }

        /// <summary>
        /// Makes a file unchangeable even for root (chattr +i), as a file locked by another
        /// process is on Windows; false undoes it.
        /// </summary>
        public static void Lock(string file, bool locked)
        {
            using (var chattr = System.Diagnostics.Process.Start("chattr", (locked ? "+i \"" : "-i \"") + file.Replace('\\', '/') + "\""))
            {
                chattr.WaitForExit();
            }
        }

        /// <summary>Runs the call on a worker thread; false when it has not returned within 30 s.</summary>
        public static bool ReturnsInTime(Action call)
        {
            Thread worker = new Thread(() => call()) { IsBackground = true };
            worker.Start();
            return worker.Join(TimeSpan.FromSeconds(30));
        }

        /// <summary>Writes the password file in the form EVSAPI.GetBriveDorPassword reads it.</summary>
        public static void WritePasswordFile(string user, string password)
        {
            const string key = "PWD_KEY";
            StringBuilder encoded = new StringBuilder();
            for (int index = 0; index < password.Length; index++)
            {
                encoded.Append((char)(password[index] + key[(index + 1) % key.Length]));
            }
            File.WriteAllText(Path.Combine(UserFolder(user), user + ".txt"), encoded.ToString(), Encoding.Unicode);
        }
    }
}
