// Stand-in for the storage utility (evsutil.exe, and sdutil.exe for dedup accounts); the real one
// is not available here. It copies a source file to a destination in steps of a tenth and prints
// one progress line per step, as EVSAPI reads them: <item per="NN%" .../>.
using System;
using System.IO;
using System.Security;
using System.Threading;

namespace EvsUtil
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Started as "folder\evsutil.exe", Mono names the program by all that follows the last '/'.
            string utilityName = AppDomain.CurrentDomain.FriendlyName;
            utilityName = utilityName.Substring(utilityName.LastIndexOf('\\') + 1);
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: " + utilityName + " <source file> <destination file>");
                return 2;
            }
            try
            {
                using (FileStream source = File.OpenRead(args[0]))
                using (FileStream destination = File.Create(args[1]))
                {
                    long step = Math.Max(1, (source.Length + 9) / 10);
                    byte[] buffer = new byte[step];
                    int read;
                    do
                    {
                        read = source.Read(buffer, 0, buffer.Length);
                        destination.Write(buffer, 0, read);
                        long percent = source.Length == 0 ? 100 : destination.Length * 100 / source.Length;
                        Console.WriteLine("<item per=\"" + percent + "%\" file=\"" + SecurityElement.Escape(args[0])
                            + "\" utility=\"" + SecurityElement.Escape(utilityName) + "\"/>");
                        // A transfer takes time; the caller follows the progress while it runs.
                        Thread.Sleep(20);
                    }
                    while (destination.Length < source.Length);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(utilityName + ": " + ex.Message);
                return 1;
            }
        }
    }
}
