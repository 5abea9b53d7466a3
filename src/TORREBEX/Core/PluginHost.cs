/*
 * A slide-out window for auto-hide content. It shows the pane of the panel's ActiveAutoHideContent
 * by reparenting that pane into itself, and hands the pane back to its container when that content
 * changes or is cleared.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TORREBEX.Core
{
    /// <summary>
    /// 自动隐藏窗口：从面板边上滑出，显示自动隐藏的活动内容所在的窗格
    /// </summary>
    internal class PluginHost : Control
    {
        private readonly PluginPanel dockPanel;
        private DockPane pane;

        public PluginHost(PluginPanel dockPanel)
        {
            this.dockPanel = dockPanel;
            Visible = false;
        }

        /// <summary>
        /// 滑出的一侧
        /// </summary>
        public DockState DockState
        {
            get { return pane == null ? DockState.Unknown : pane.DockState; }
        }

        /// <summary>
        /// 按面板的自动隐藏活动内容显示或收回
        /// </summary>
        public void RefreshContent()
        {
            IDockContent content = dockPanel.ActiveAutoHideContent;
            DockPane newPane = content == null ? null : content.DockHandler.Pane;
            // The previous pane is handed back before switching, except when it is the same pane
            // or has already been disposed.
            if (pane != null && pane != newPane && !pane.IsDisposed)
                pane.ReturnToContainer();
            pane = newPane;
            if (pane == null)
            {
                Visible = false;
                return;
            }
            // The rectangle is computed by the panel from its AutoHideWindowRectangle.
            Bounds = dockPanel.GetAutoHideWindowBounds(dockPanel.AutoHideWindowRectangle);
            pane.Parent = this;
            pane.Bounds = ClientRectangle;
            pane.Visible = true;
            Visible = true;
            // Brought to the front so the slid-out pane lies over the panel's other children.
            BringToFront();
            pane.PerformLayout();
        }

        /// <summary>
        /// 焦点离开时收回
        /// </summary>
        protected override void OnLeave(System.EventArgs e)
        {
            base.OnLeave(e);
            // Losing focus clears the panel's active auto-hide content.
            dockPanel.ActiveAutoHideContent = null;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // The pane is resized only while it is still a child of this host; after
            // ReturnToContainer it can have another parent.
            if (pane != null && pane.Parent == this)
                pane.Bounds = ClientRectangle;
            base.OnLayout(levent);
        }
    }
}
