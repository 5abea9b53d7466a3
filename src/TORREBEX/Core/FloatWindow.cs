/*
 * A top-level form that holds floating panes for a PluginPanel, either as a native sizable tool
 * window or as the themed base form. Layout arranges the nested panes and closes the window once
 * the last pane has left. Closing runs the other way: it closes every content first and keeps the
 * window open if any pane survives. The closing and hadPanes flags coordinate the two paths so
 * that a close is queued at most once and a new, still-empty window is not closed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TORREBEX.Core.ThemeForm.Forms;

namespace TORREBEX.Core
{
    /// <summary>
    /// 浮动窗口：持有浮动的窗格。Native样式为带系统边框的普通窗体，
    /// Theme样式（FloatForm.ThemeFloatWindow）为自绘的主题窗体。
    /// </summary>
    public class FloatWindow : ThemeFormBase, INestedPanesContainer
    {
        private readonly PluginPanel dockPanel;
        private readonly NestedPaneCollection nestedPanes;
        /// <summary>
        /// Set once a close is queued or under way; it stops OnLayout from queuing another.
        /// </summary>
        private bool closing;
        /// <summary>
        /// Becomes true after the first layout that sees a pane, so a window created empty is not
        /// closed before panes are added.
        /// </summary>
        private bool hadPanes;
        private bool customTitle;

        internal FloatWindow(PluginPanel dockPanel, Rectangle bounds)
        {
            this.dockPanel = dockPanel;
            nestedPanes = new NestedPaneCollection(this);
            if (dockPanel.FloatWindowStyle == FloatWindowStyle.Native)
            {
                FormBorderStyle = FormBorderStyle.SizableToolWindow;
                Padding = Padding.Empty;
            }
            // A manual start position makes the form keep the bounds passed in.
            StartPosition = FormStartPosition.Manual;
            Bounds = bounds;
            MinimizeBox = dockPanel.FloatWindowMinimizeBox;
            MaximizeBox = dockPanel.FloatWindowMaximizeBox;
            ShowInTaskbar = dockPanel.FloatWindowShowInTaskbar;
            // An owned form stays above its owner.
            if (dockPanel.FloatWindowSetOwnerMainForm)
                Owner = dockPanel.FindForm();
        }

        public PluginPanel DockPanel
        {
            get { return dockPanel; }
        }

        public DockState DockState
        {
            get { return DockState.Float; }
        }

        public bool IsFloat
        {
            get { return true; }
        }

        public NestedPaneCollection NestedPanes
        {
            get { return nestedPanes; }
        }

        public VisibleNestedPaneCollection VisibleNestedPanes
        {
            get { return nestedPanes.VisibleNestedPanes; }
        }

        /// <summary>
        /// 放窗格的区域：客户区去掉标题栏和边框
        /// </summary>
        public Rectangle DisplayingRectangle
        {
            get { return DisplayRectangle; }
        }

        /// <summary>
        /// 设置标题，之后不再随活动内容改变
        /// </summary>
        internal void SetTitle(string title)
        {
            customTitle = true;
            Text = title;
        }

        /// <summary>
        /// 标题为活动内容的标题
        /// </summary>
        internal void RefreshTitle()
        {
            // Uses the first visible pane, in split order, that has an active content; hidden and
            // auto-hide panes are skipped, and the title is unchanged if no pane has one.
            DockPane pane = VisibleNestedPanes.FirstOrDefault(p => p.ActiveContent != null);
            if (!customTitle && pane != null)
                Text = pane.ActiveContent.DockHandler.TabText;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // 基类构造时窗格集合还未创建
            if (nestedPanes == null)
                return;
            DockPane.LayoutNestedPanes(this, this);
            // 最后一个窗格离开后窗口关闭
            if (nestedPanes.Count > 0)
                hadPanes = true;
            else if (hadPanes && !closing && !IsDisposed)
                BeginInvokeClose();
        }

        private void BeginInvokeClose()
        {
            // The close is posted rather than called, so it runs after the current layout pass
            // returns. Without a window handle nothing can be posted, so the form is disposed
            // directly instead.
            closing = true;
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(Close));
            else
                Dispose();
        }

        /// <summary>
        /// 关闭窗口时先逐个关闭其中的内容，有内容取消关闭时窗口保留
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            closing = true;
            // The contents are copied first because closing a content can change the pane
            // collections while the loop runs.
            foreach (IDockContent content in nestedPanes.SelectMany(p => p.Contents).ToList())
                content.DockHandler.Close();
            // If any pane is still present, for example because a content did not close, the
            // window stays open. Cancel is set before base is called, so FormClosing handlers see
            // it and can override it.
            e.Cancel = nestedPanes.Count > 0;
            base.OnFormClosing(e);
            // After a cancelled close the flag is reset, so a later OnLayout can still close the
            // window once it empties.
            closing = !e.Cancel;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return dockPanel.SendShortcut(keyData) || base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// 锁定的窗口不能拖动或改变大小
        /// </summary>
        protected override int HitTest(Point p)
        {
            // While LockFloatWindowPlugin is true, every hit-test result other than 1 is turned
            // into 1, so no other hit code reaches the form.
            int hit = base.HitTest(p);
            return LockFloatWindowPlugin && hit != 1 ? 1 : hit;
        }
    }
}
