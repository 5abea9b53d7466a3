using System.ComponentModel;

namespace TORREBEX.Core
{
    /// <summary>
    /// 提供对子插件进行操作的可取消事件数据
    /// </summary>
    public class PluginOperEventArgs : CancelEventArgs
    {
        /// <summary>
        /// 创建对象
        /// </summary>
        /// <param name="cancel">设置是否取消事件发生</param>
        public PluginOperEventArgs(bool cancel) : base(cancel) { }
        /// <summary>
        /// 创建对象
        /// </summary>
        public PluginOperEventArgs() : base() { }

    }
}
