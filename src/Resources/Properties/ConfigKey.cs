namespace Resources.Properties
{
    /// <summary>
    /// 配置文件中的键
    /// </summary>
    internal static class ConfigKey
    {
        /// <summary>
        /// 插件目录，多个目录以';'分隔，相对于程序目录
        /// </summary>
        internal const string PluginDir = "PluginDir";

        /// <summary>
        /// 布局文件目录
        /// </summary>
        internal const string LayoutsDir = "LayoutsDir";

        /// <summary>
        /// 最多打开的插件数量
        /// </summary>
        internal const string MaxPluginCount = "MaxPluginCount";

        /// <summary>
        /// 保存的IO日志级别
        /// </summary>
        internal const string IoLogLevel = "IoLogLevel";

        /// <summary>
        /// 保存的应用皮肤
        /// </summary>
        internal const string AppTheme = "AppTheme";
    }
}
