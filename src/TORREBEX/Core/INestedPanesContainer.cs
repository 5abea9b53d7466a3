/*
 * Container of nested panes that exposes all panes and the visible ones, its dock state, its
 * display rectangle and a float flag.
 */
namespace TORREBEX.Core
{
    using System.Drawing;

    public interface INestedPanesContainer
    {
        DockState DockState { get; }
        Rectangle DisplayingRectangle { get; }
        NestedPaneCollection NestedPanes { get; }
        VisibleNestedPaneCollection VisibleNestedPanes { get; }
        bool IsFloat { get; }
    }
}
