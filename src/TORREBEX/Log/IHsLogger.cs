/*
 * Logging contract that HsLogger implements. It covers level-tagged text messages with an optional
 * location, exceptions in simple or detailed form, a changeable log directory and user tag, and an
 * IO log level that can be saved to config.
 */
using System;

namespace TORREBEX.Log
{
    /// <summary>
    /// 日志接口
    /// </summary>
    public interface IHsLogger
    {
        /// <summary>
        /// 日志目录
        /// </summary>
        string LogDir { get; }

        /// <summary>
        /// 设置日志目录
        /// </summary>
        void SetLogDir(string dir);

        /// <summary>
        /// 设置写入后续日志的用户标记
        /// </summary>
        void SetUserName(string userName);

        /// <summary>
        /// location is a free-text tag written next to the message; in HsLogger a null location
        /// leaves that field empty.
        /// </summary>
        void LogError(string msg, string location = null);

        void LogWarn(string msg, string location = null);

        void LogDebug(string msg, string location = null);

        void LogInfo(string msg, string location = null);

        void LogException(Exception ex, string location = null);

        /// <summary>
        /// This overload has no default for format, so a two-argument call picks the overload
        /// above, which logs in the simple form.
        /// </summary>
        void LogException(Exception ex, string location, HSLogFormat format);

        /// <summary>
        /// IO日志级别
        /// </summary>
        HSLogLevel IoLogLevel { get; }

        /// <summary>
        /// 设置IO日志级别，saveToAppConfig为true时写入配置文件
        /// </summary>
        void SetIoLogLevel(HSLogLevel level, bool saveToAppConfig = false);
    }
}
