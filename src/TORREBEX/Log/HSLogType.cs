namespace TORREBEX.Log
{
    /// <summary>
    /// 日志类型
    /// </summary>
    public enum HSLogType
    {
        /// <summary>
        /// 业务文件日志
        /// </summary>
        File,
        /// <summary>
        /// 异常日志
        /// </summary>
        Ex
    }

    /// <summary>
    /// 日志级别
    /// </summary>
    public enum HSLogLevel
    {
        Off,
        Error,
        Warn,
        Info,
        Debug
    }

    /// <summary>
    /// 异常日志格式
    /// </summary>
    public enum HSLogFormat
    {
        /// <summary>
        /// 只记录异常信息
        /// </summary>
        Simple,
        /// <summary>
        /// 记录异常类型、堆栈及内部异常
        /// </summary>
        Detail
    }
}
