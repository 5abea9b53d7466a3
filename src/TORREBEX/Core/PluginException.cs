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
                // Read at each access, so this is the thread reading the property, not necessarily
                // the one that threw.
                int n = Thread.CurrentThread.ManagedThreadId;
                return n;
            }
        }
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
