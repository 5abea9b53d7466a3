namespace TORREBEX.Core
{
    /// <summary>
    /// 表示一个Panel的停靠状态。
    /// </summary>
    public enum DockState
    {
        /// <summary>
        /// 未知停靠状态。
        /// </summary>
        Unknown,
        /// <summary>
        /// Panel为浮动窗口。
        /// </summary>
        Float,
        /// <summary>
        /// Panel为自动隐藏模式，且停靠在顶端。
        /// </summary>
        DockTopAutoHide,
        /// <summary>
        /// Panel为自动隐藏模式，且停靠在左端。
        /// </summary>
        DockLeftAutoHide,
        /// <summary>
        /// Panel为自动隐藏模式，且停靠在底端。
        /// </summary>
        DockBottomAutoHide,
        /// <summary>
        /// Panel为自动隐藏模式, 且停靠在右端。
        /// </summary>
        DockRightAutoHide,
        /// <summary>
        /// Panel为文档窗口。
        /// </summary>
        Document,
        /// <summary>
        /// Panel为文档停靠窗口，且停靠在顶端。
        /// </summary>
        DockTop,
        /// <summary>
        /// Panel为文档停靠窗口，且停靠在左端。
        /// </summary>
        DockLeft,
        /// <summary>
        /// Panel为文档停靠窗口，且停靠在底端
        /// </summary>
        DockBottom,
        /// <summary>
        /// Panel为文档停靠窗口, 且停靠在右端。
        /// </summary>
        DockRight,
        /// <summary>
        /// Panel处于隐藏状态
        /// </summary>
        Hidden
    }
}
