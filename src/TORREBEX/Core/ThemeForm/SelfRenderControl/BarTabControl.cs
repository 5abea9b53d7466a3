/*
 * Enums for bar tab controls: the kinds of mouse action, and whether bar buttons sit at the left
 * or after the last tab.
 */
namespace TORREBEX.Core.ThemeForm.SelfRenderControl
{
    /// <summary>
    /// 按钮鼠标操作类型
    /// </summary>
    public enum MouseOperationType
    {
        Move,
        Down,
        Up,
        Hover,
        Leave
    }

    /// <summary>
    /// 按钮按照Xy轴方向
    /// </summary>
    public enum BarButtonAlignmentType
    {
        Left,
        AfterLastTab
    }
}
