/*
 * Splitter drag contract built on the drag host: a drag begins with a limit rectangle, moves by an
 * offset, and then ends, and the splitter reports whether it is vertical.
 */
namespace Splitters
{
    using DragControls;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 分割条接口
    /// </summary>
    internal interface ISplitterDrag : IDragControlHost
    {
        void BeginDrag(Rectangle dragLimitBounds);
        void EndDrag();
        bool IsVertical { get; }
        Rectangle DragLimitBounds { get; }
        void MoveSplitter(int offset);
    }
}
