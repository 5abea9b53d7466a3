/*
 * Kind of mouse action being handled: move, down, up, leave or hover.
 */
namespace TORREBEX.Core.Skin
{
    /// <summary>
    /// 鼠标操作
    /// </summary>
    public enum MouseOperate
    {
        Move,
        Down,
        Up,
        Leave,
        Hover
    }
}
