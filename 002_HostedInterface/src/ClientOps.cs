/*
 * Exposes the native DataSyncClientOps library to managed code: direct P/Invoke entry points for
 * starting, running and stopping sync and for reading its status, plus public wrappers for the
 * native calls that fill text buffers. Each wrapper allocates a StringBuilder of fixed capacity,
 * lets the native function write into it and returns its text, so callers never handle raw
 * buffers. The two connection-string wrappers also hand back the native integer result unchanged.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace HostedInterface
{
    public static class ClientOps
    {
        /// <summary>
        /// Every import uses default DllImport marshaling, so string arguments and StringBuilder
        /// buffers are marshaled with the default ANSI character set.
        /// </summary>
        [DllImport("DataSyncClientOps.dll")]
        public static extern int InitializeCOM();

        [DllImport("DataSyncClientOps.dll")]
        public static extern void InitializeSync(string inifile, bool allowListenerMode);

        [DllImport("DataSyncClientOps.dll")]
        public static extern void ShutdownDataSync();

        /// <summary>
        /// This import takes no size argument, so the only bound on its buffer is the capacity the
        /// GetSiteCode() wrapper allocates.
        /// </summary>
        [DllImport("DataSyncClientOps.dll")]
        private static extern void GetSiteCode(StringBuilder sitecodeBuffer);

        [DllImport("DataSyncClientOps.dll")]
        public static extern void StopSync();

        [DllImport("DataSyncClientOps.dll")]
        public static extern void RunSyncOut(string syncFolder);

        [DllImport("DataSyncClientOps.dll")]
        public static extern void RunSyncIn(string syncFolder);

        [DllImport("DataSyncClientOps.dll")]
        public static extern void SetServerResult(int serverResult);

        [DllImport("DataSyncClientOps.dll")]
        public static extern bool IsSyncRunning();

        [DllImport("DataSyncClientOps.dll")]
        public static extern int GetStatusCode();

        [DllImport("DataSyncClientOps.dll")]
        public static extern int GetLastSyncResult();

        [DllImport("DataSyncClientOps.dll")]
        public static extern int GetLastSyncGeneration();

        [DllImport("DataSyncClientOps.dll")]
        public static extern int GetStatusMessageCounter();

        /// <summary>
        /// The private buffer-filling imports are reached through the same-named parameterless
        /// overloads below; a StringBuilder is marshaled as an in/out buffer that the native side
        /// writes into.
        /// </summary>
        [DllImport("DataSyncClientOps.dll")]
        private static extern void GetErrorMessage(StringBuilder messageBuffer, int bufferSize);

        [DllImport("DataSyncClientOps.dll")]
        private static extern void GetStatusMessage(StringBuilder messageBuffer, int bufferSize);

        [DllImport("DataSyncClientOps.dll")]
        private static extern void GetLogFilePath(StringBuilder pathBuffer, int bufferSize);

        [DllImport("DataSyncClientOps.dll")]
        public static extern void WriteLog(string logText);

        [DllImport("DataSyncClientOps.dll")]
        private static extern void GetSyncServerGuidString(StringBuilder buffer);

        [DllImport("DataSyncClientOps.dll")]
        private static extern void GetSyncSiteGuidString(StringBuilder buffer);

        [DllImport("DataSyncClientOps.dll")]
        private static extern int GetDatabaseConnectionInfo2(StringBuilder connstringbuffer, int buffersize);

        [DllImport("DataSyncClientOps.dll")]
        private static extern int LoadIniGetDatabaseConnectionInfo(string inifile, StringBuilder connstringbuffer, int buffersize);

        [DllImport("DataSyncClientOps.dll")]
        public static extern void SetResultMessage(int resultcode);

        [DllImport("DataSyncClientOps.dll")]
        public static extern bool IsAdditionalSyncNeeded();

        public static string GetErrorMessage()
        {
            // Capacity and size argument are both 400, so the native side is told exactly the
            // space that was allocated; change them together.
            var buffer = new StringBuilder(400);
            GetErrorMessage(buffer, 400);
            return buffer.ToString();
        }

        public static string GetStatusMessage()
        {
            var buffer = new StringBuilder(400);
            GetStatusMessage(buffer, 400);
            return buffer.ToString();
        }

        public static string GetLogFilePath()
        {
            // Capacity and size argument stay equal at 260, as in the other sized wrappers.
            var buffer = new StringBuilder(260);
            GetLogFilePath(buffer, 260);
            return buffer.ToString();
        }

        public static string GetSyncServerGuidString()
        {
            // The GUID imports take no size, so a capacity of 40 is the whole space the native
            // side can use.
            var buffer = new StringBuilder(40);
            GetSyncServerGuidString(buffer);
            return buffer.ToString();
        }

        public static string GetSyncSiteGuidString()
        {
            var buffer = new StringBuilder(40);
            GetSyncSiteGuidString(buffer);
            return buffer.ToString();
        }

        public static int GetDbConnectionInfo(out string connectionString)
        {
            var buffer = new StringBuilder(400);
            // The native integer result is returned as is, while the buffer text is copied into
            // the out parameter whatever that result is.
            var result = GetDatabaseConnectionInfo2(buffer, 400);
            connectionString = buffer.ToString();
            return result;
        }

        public static int LoadIniGetDbConnectionInfo(string inifile, out string connectionString)
        {
            var buffer = new StringBuilder(400);
            // Same as GetDbConnectionInfo, but the native call is given the ini file path to load
            // first.
            var result = LoadIniGetDatabaseConnectionInfo(inifile, buffer, 400);
            connectionString = buffer.ToString();
            return result;
        }

        public static string GetSiteCode()
        {
            // Capacity 12, with no size passed to the native call.
            var buffer = new StringBuilder(12);
            GetSiteCode(buffer);
            return buffer.ToString();
        }
    }
}
