/*
 * Reads and writes INI file values through the Win32 private-profile functions, naming sections
 * and keys by their enum member names.
 */
using System.Text;
using System.Runtime.InteropServices;


namespace Sync
{
    public class ReadWriteINI
    {

        /// <summary>
        /// Member names become the key text in the file through ToString, so renaming a member
        /// changes which key is read or written.
        /// </summary>
        public enum INIKey
        {
            Connected,
            Paused,
            Syncfolder,
            PrivateEnc,
            ReConnected,
            UserName,
            BANDWIDTH,
            CurrentLanguage
        }

        public enum INISection
        {
            BriveDorSync,
            BriveDor
        }

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val,string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal,int size, string filePath);

        public static void IniWriteValue(INISection Section, INIKey Key, string  Value, string INIPath)
        {
            // The native return value is discarded, so a failed write goes unreported.
            WritePrivateProfileString(Section.ToString(), Key.ToString(), Value, INIPath);
        }

        public static string IniReadValue(INISection Section, INIKey Key, string INIPath)
        {
            // The buffer holds 255 characters, so longer values come back truncated. A missing
            // section, key or file yields the default empty string.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section.ToString(), Key.ToString(), "", temp, 255, INIPath);
            return temp.ToString();
        }

        /// <summary>
        /// Same read, but the section is a free-form string instead of an enum member.
        /// </summary>
        public static string IniReadValue(string Section, INIKey Key, string INIPath)
        {
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key.ToString(), "", temp, 255, INIPath);
            return temp.ToString();
        }
    }
}
