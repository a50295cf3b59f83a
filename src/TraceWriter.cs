using System;
using System.IO;

namespace Sync
{
    /// <summary>
    /// Appends timestamped lines to the trace file of PathEngine.TraceFilePath().
    /// </summary>
    internal class TraceWriter
    {
        internal enum TraceType
        {
            INFORMATION,
            FAILURE,
            CRITICAL
        }

        private static readonly object traceLock = new object();

        /// <summary>
        /// Writes one line and creates the trace folder when it is missing. A failure is dropped,
        /// so tracing never throws into the caller.
        /// </summary>
        public static void Write(TraceType type, string text)
        {
            try
            {
                lock (traceLock)
                {
                    string traceFile = PathEngine.TraceFilePath();
                    int folderEnd = traceFile.LastIndexOfAny(new char[] { '\\', '/' });
                    if (folderEnd > 0)
                    {
                        Directory.CreateDirectory(traceFile.Substring(0, folderEnd));
                    }
                    File.AppendAllText(traceFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + type + "] " + text + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
