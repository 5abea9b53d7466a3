/*
 * Rounding choice that shares names with Skin.RoundStyle but not numbers, e.g. Top is 2 here and 4
 * there.
 */
namespace TORREBEX.Core.ThemeForm.MyGraphics
{
    public enum RoundStyle
    {
        None,
        All,
        Top,
        Bottom,
        Left,
        Right
    }
}
