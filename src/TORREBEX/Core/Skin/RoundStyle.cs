/*
 * Which corners or sides of a shape are rounded, including a single bottom corner.
 */
namespace TORREBEX.Core.Skin
{
    public enum RoundStyle
    {
        None,
        All,
        Left,
        Right,
        Top,
        Bottom,
        BottomLeft,
        BottomRight
    }
}
