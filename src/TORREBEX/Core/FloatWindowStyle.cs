namespace TORREBEX.Core
{
    /// <summary>
    /// 浮动窗体风格
    /// </summary>
    public enum FloatWindowStyle
    {
        /// <summary>
        /// 悬浮窗口风格以原生模式设置
        /// </summary>
        Native,
        /// <summary>
        /// 悬浮窗口风格以皮肤模式设置
        /// </summary>
        Theme,
        /// <summary>
        /// 悬浮窗口风格以自定义模式设置
        /// </summary>
        Custom
    }
}
