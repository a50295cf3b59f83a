namespace Sync
{
    public class XMLogWriter
    {
        /// <summary>
        /// The sync operations that keep a daily log file of their own.
        /// </summary>
        public enum OperationType
        {
            SyncUp,
            SyncDown,
            SyncDel,
            SyncRen
        }
    }
}
