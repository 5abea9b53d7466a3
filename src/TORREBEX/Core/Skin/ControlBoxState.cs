/*
 * Visual state of a window control button, including pressed and then left.
 */
namespace TORREBEX.Core.Skin
{
    /// <summary>
    /// 状态
    /// </summary>
    public enum ControlBoxState
    {
        Normal,
        Hover,
        Pressed,
        PressedLeave
    }
}
