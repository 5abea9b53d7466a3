namespace TORREBEX.Core
{
    using System.ComponentModel;

    /// <summary>
    /// DockPanel窗体排列风格
    /// </summary>
    public enum DocumentStyle
    {
        /// <summary>
        /// 以嵌合的窗体样式排列
        /// </summary>
        DockingMdi,
        /// <summary>
        /// 以平面Dock窗体样式排列
        /// </summary>
        DockingWindow,
        /// <summary>
        /// 以平面Dock顶级窗体样式排列
        /// </summary>
        [Browsable(false)]
        DockingSdi,
        /// <summary>
        /// 以层叠的窗体样式排列
        /// </summary>
        [Browsable(false)]
        SystemMdi
    }
}
