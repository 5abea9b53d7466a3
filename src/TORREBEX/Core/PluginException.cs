using System;
using System.Threading;

namespace TORREBEX.Core
{
    /// <summary>
    /// 插件异常类,用于插件在操作中抛出的异常
    /// </summary>
    public class PluginException : Exception
    {
        /// <summary>
        /// 获取抛出异常的线程ID
        /// </summary>
        public int ThreadID
        {
            get
            {
                // Recorded when the exception is created, which is on the thread that throws it.
                int n = threadID;
                return n;
            }
        }
        private readonly int threadID = Thread.CurrentThread.ManagedThreadId;
        /// <summary>
        /// 初始化 PluginException 实例
        /// </summary>
        /// <param name="msg">错误信息</param>
        public PluginException(string msg) : base(msg) { }
        /// <summary>
        /// 初始化 PluginException 实例
        /// </summary>
        /// <param name="msg">错误信息</param>
        /// <param name="inner">内部异常</param>
        public PluginException(string msg, Exception inner) : base(msg, inner) { }
    }
}
