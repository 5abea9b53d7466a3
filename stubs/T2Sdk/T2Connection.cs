// Stand-in for the T2 middleware's native SDK, which is not available here.
// It opens no link to any server: Init only prepares the SDK log folder and writes the SDK's
// log line there, so that T2DataHandler can run and report whether initialisation succeeded.
using System;
using System.IO;

namespace T2Sdk
{
    internal static class T2Connection
    {
        /// <summary>
        /// Prepares the SDK log in logDir; false when the log cannot be written.
        /// </summary>
        public static bool Init(string logDir)
        {
            try
            {
                Directory.CreateDirectory(logDir);
                File.AppendAllText(Path.Combine(logDir, "t2sdk.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " init" + Environment.NewLine);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
