namespace TORREBEX.Core
{
    /// <summary>
    /// 对齐方式
    /// </summary>
    public enum DockAlignment
    {
        /// <summary>
        /// Dock窗体对齐方式  
        /// </summary>
        None,
        /// <summary>
        /// Dock左对齐
        /// </summary>
        Left,
        /// <summary>
        /// Dock右对齐
        /// </summary>
        Right,
        /// <summary>
        /// Dock上对齐
        /// </summary>
        Top,
        /// <summary>
        /// Dock下对齐
        /// </summary>
        Bottom
    }
}
