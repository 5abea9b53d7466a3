/*
 * Paint state of an element under the mouse: normal, over or clicked.
 */
namespace TORREBEX.Core
{
    /// <summary>
    /// 绘制状态
    /// </summary>
    public enum PaintState
    {
        Normal,
        MouseOver,
        MouseClicked
    }
}
