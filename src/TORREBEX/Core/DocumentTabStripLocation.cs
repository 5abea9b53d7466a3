/*
 * Whether the document tab strip sits at the top or the bottom.
 */
namespace TORREBEX.Core
{
    public enum DocumentTabStripLocation
    {
        Top,
        Bottom
    }
}
