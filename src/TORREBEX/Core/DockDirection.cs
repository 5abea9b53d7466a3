/*
 * Docking directions: None, then each side in a plain form and an Out form.
 */
namespace TORREBEX.Core
{
    public enum DockDirection
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
        OutLeft,
        OutRight,
        OutTop,
        OutBottom
    }
}
