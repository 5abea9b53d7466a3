/*
 * Gives a drag operation the control it works with.
 */
namespace DragControls
{
    using System.Windows.Forms;

    internal interface IDragControlHost
    {
        Control DragControl { get; }
    }
}
