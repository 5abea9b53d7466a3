using System;

namespace TORREBEX.Core
{
    /// <summary>
    /// 插件实例化后的结果
    /// </summary>
    public class PluginResult
    {
        /// <summary>
        /// Kept as a field behind internal Get/Set methods, so code outside this assembly can read
        /// the plugin type from neither.
        /// </summary>
        private Type pluginType;

        /// <summary>
        /// 获取实例化是否成功
        /// </summary>
        public bool IsSuccess { get; internal set; }
        /// <summary>
        /// 获取提示消息
        /// </summary>
        public string Message { get; internal set; }
       
        /// <summary>
        /// 获取dll文件名
        /// </summary>
        public string DllName { get; internal set; }
        /// <summary>
        /// 获取类的完整名称
        /// </summary>
        public string ClassFullName { get; internal set; }

        /// <summary>
        /// 获取 Form 的 Handle
        /// </summary>
        public int intPtr { get; internal set; }

        /// <summary>
        /// 获取被实例化的类类型
        /// </summary>
        internal Type GetPluginType()
        {
            // Returns null until SetPluginType has been called.
            return pluginType;
        }

        /// <summary>
        /// 设置被实例化的类类型
        /// </summary>
        internal void SetPluginType(Type value)
        {
            pluginType = value;
        }

    }
}
