/*
 * Which window control button is meant: none, minimize, maximize or close.
 */
namespace TORREBEX.Core.Skin
{
    /// <summary>
    /// 窗口控制按钮类型
    /// </summary>
    public enum ControlBoxStyle
    {
        None,
        Minimize,
        Maximize,
        Close
    }
}
