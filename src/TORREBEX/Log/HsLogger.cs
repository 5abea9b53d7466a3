/*
 * Appends timestamped lines to a file per day and per log type in a log directory, and every
 * member catches its own exceptions, so logging never throws to the caller. All level methods go
 * through Write, which formats one line and appends it under a lock shared by the whole process.
 * LogException first turns the exception into text, optionally with its inner chain and stack
 * traces. The IO log level is read from config in the constructor and can be changed and
 * optionally saved back. It is only stored and returned here; none of the Log methods check it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Resources.Properties;

namespace TORREBEX.Log
{
    /// <summary>
    /// 文件日志：每条日志一行，包含时间、级别、用户标记、位置和消息。
    /// 所有成员都不抛出异常，也不访问UcfContext（UcfContext的静态构造会创建日志）。
    /// </summary>
    public class HsLogger : IHsLogger
    {
        /// <summary>
        /// The lock is static, so every HsLogger instance in the process takes turns appending. It
        /// does not coordinate with other processes.
        /// </summary>
        private static readonly object fileLock = new object();

        private readonly HSLogType logType;
        private string logDir;
        private string userName;
        private HSLogLevel ioLogLevel;

        /// <summary>
        /// 创建日志
        /// </summary>
        /// <param name="type">日志类型</param>
        public HsLogger(HSLogType type)
        {
            logType = type;
            // The default directory is a Log folder under the application base directory.
            logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            try
            {
                // 配置文件中保存的IO日志级别
                HSLogLevel saved;
                // A config value that is missing or cannot be parsed leaves ioLogLevel at the
                // enum's zero value. Any exception from reading the config is ignored.
                if (Enum.TryParse(CoreUtils.DockHelpers.ReadConfigValue(ConfigKey.IoLogLevel), out saved))
                    ioLogLevel = saved;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 日志目录
        /// </summary>
        public string LogDir
        {
            get { return logDir; }
        }

        /// <summary>
        /// 当前日志文件
        /// </summary>
        private string LogFile
        {
            // The name is worked out again on every write from the local date as yyyyMMdd, an
            // underscore and the HSLogType name, so writes move to a new file when the date
            // changes.
            get { return Path.Combine(logDir, DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "_" + logType + ".log"); }
        }

        public HSLogLevel IoLogLevel
        {
            get { return ioLogLevel; }
        }

        public void SetLogDir(string dir)
        {
            if (string.IsNullOrWhiteSpace(dir))
                return;
            try
            {
                // Path.Combine resolves a relative dir under the base directory, and an absolute
                // dir replaces the base entirely. The folder is created on the next write, not
                // here.
                logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir);
            }
            catch (Exception)
            {
            }
        }

        public void SetUserName(string userName)
        {
            // Stored as given; a null name is written as empty brackets in later lines.
            this.userName = userName;
        }

        public void LogError(string msg, string location = null)
        {
            Write("ERROR", msg, location);
        }

        public void LogWarn(string msg, string location = null)
        {
            Write("WARN", msg, location);
        }

        public void LogDebug(string msg, string location = null)
        {
            Write("DEBUG", msg, location);
        }

        public void LogInfo(string msg, string location = null)
        {
            Write("INFO", msg, location);
        }

        public void LogException(Exception ex, string location = null)
        {
            LogException(ex, location, HSLogFormat.Simple);
        }

        public void LogException(Exception ex, string location, HSLogFormat format)
        {
            if (ex == null)
                return;
            // The Simple format logs only the top-level message.
            StringBuilder sb = new StringBuilder(ex.Message);
            if (format == HSLogFormat.Detail)
            {
                // 详细格式：逐层记录异常类型、消息和堆栈
                for (Exception e = ex; e != null; e = e.InnerException)
                {
                    // The first pass skips the InnerException label because ex.Message is already
                    // in the builder. Every level then adds its full type name and, when present,
                    // its stack trace.
                    if (e != ex)
                        sb.Append(Environment.NewLine).Append("InnerException: ").Append(e.Message);
                    sb.Append(Environment.NewLine).Append(e.GetType().FullName);
                    if (e.StackTrace != null)
                        sb.Append(Environment.NewLine).Append(e.StackTrace);
                }
            }
            Write("EXCEPTION", sb.ToString(), location);
        }

        public void SetIoLogLevel(HSLogLevel level, bool saveToAppConfig = false)
        {
            ioLogLevel = level;
            if (!saveToAppConfig)
                return;
            try
            {
                // A failed save is logged rather than thrown, and by then ioLogLevel has already
                // changed in memory.
                CoreUtils.DockHelpers.WriteConfigValue(ConfigKey.IoLogLevel, level.ToString());
            }
            catch (Exception ex)
            {
                LogException(ex, "HsLogger.SetIoLogLevel");
            }
        }

        private void Write(string level, string msg, string location)
        {
            try
            {
                // The fields are local time with milliseconds, level, user name, location and
                // message. msg is not escaped, so detailed exceptions and other multi-line
                // messages take up several lines in the file.
                string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] [{2}] [{3}] {4}{5}",
                    DateTime.Now, level, userName, location, msg, Environment.NewLine);
                lock (fileLock)
                {
                    // The directory is created on every write, so a deleted or newly set log
                    // folder comes back. CreateDirectory does nothing when the folder already
                    // exists.
                    Directory.CreateDirectory(logDir);
                    // The file path is computed inside the lock, and AppendAllText opens, writes
                    // and closes the file for each line.
                    File.AppendAllText(LogFile, line, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
