using TORREBEX.Log;

namespace TORREBEX.Communication
{
    /// <summary>
    /// 通讯模块日志
    /// </summary>
    internal static class LogHelper
    {
        /// <summary>
        /// T2日志
        /// </summary>
        public static IHsLogger LogT2 { get; set; }

        /// <summary>
        /// 消息中心日志
        /// </summary>
        public static IHsLogger LogMC { get; set; }
    }
}
