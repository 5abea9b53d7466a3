/*
 * Tab context-menu item that only passes its text to ToolStripMenuItem and adds no behaviour.
 */
using System.Windows.Forms;

namespace TORREBEX.Core
{
    /// <summary>
    /// 标签页右键菜单项
    /// </summary>
    internal class ToolStripMenuItemEx : ToolStripMenuItem
    {
        public ToolStripMenuItemEx(string text)
            : base(text)
        {
        }
    }
}
