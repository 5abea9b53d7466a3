namespace TORREBEX.Core
{
    /// <summary>
    /// 子插件数量超过最大子插件定义
    /// </summary>
    public class OutOfMaxPluginCountException : PluginException
    {
        /// <summary>
        /// 获取或设置系统提供的,最大插件数量
        /// </summary>
        public int MaxPluginCount { get; set; }
        /// <summary>
        /// 创建异常类
        /// </summary>
        /// <param name="msg">错误提示</param>
        public OutOfMaxPluginCountException(string msg) : base(msg) { }
        /// <summary>
        /// 创建异常类
        /// </summary>
        /// <param name="msg">错误提示</param>
        /// <param name="count">最大插件数量</param>
        public OutOfMaxPluginCountException(string msg, int count) : this(msg)
        {
            // Set after the single-argument constructor runs; that constructor alone leaves
            // MaxPluginCount at 0.
            MaxPluginCount = count;
        }
    }
}
