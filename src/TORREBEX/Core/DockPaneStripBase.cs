/*
 * Abstract base for a pane's tab strip. It keeps its pane and caches Tab objects by content, and
 * leaves tab creation, height, outlines, scrolling and hit testing to subclasses. A left-button
 * press activates the tab under the mouse and starts a TabDrag. WndProc then passes mouse moves to
 * that drag and drops it when the button goes up. A right-button press shows the content's tab
 * menu, and a double click toggles floating. Tab indices follow the pane's DisplayingContents.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TORREBEX.Core
{
    /// <summary>
    /// 窗格标签栏基类：持有窗格和每个内容的标签，处理单击激活
    /// </summary>
    public abstract class DockPaneStripBase : Control
    {
        private readonly DockPane dockPane;
        private readonly TabCollection tabs;

        protected internal DockPaneStripBase(DockPane pane)
        {
            dockPane = pane;
            tabs = new TabCollection(this);
            // A strip that is not selectable does not take focus when clicked.
            SetStyle(ControlStyles.Selectable, false);
        }

        protected internal DockPane DockPane
        {
            get { return dockPane; }
        }

        protected internal DockPane.AppearanceStyle Appearance
        {
            get { return DockPane.Appearance; }
        }

        /// <summary>
        /// 窗格中显示的内容对应的标签
        /// </summary>
        protected internal TabCollection GetTabs()
        {
            return tabs;
        }

        protected internal abstract Tab CreateTab(IDockContent content);

        protected internal abstract int MeasureHeight();

        protected internal abstract GraphicsPath GetOutline(int index);

        protected internal abstract void EnsureTabVisible(IDockContent content);

        protected internal abstract int HitTest(Point point);

        /// <summary>
        /// Hook for subclasses, called by RefreshChanges; the base does nothing.
        /// </summary>
        protected virtual void OnRefreshChanges()
        {
        }

        /// <summary>
        /// 窗格内容或状态改变后刷新标签栏
        /// </summary>
        internal void RefreshChanges()
        {
            if (IsDisposed)
                return;
            OnRefreshChanges();
        }

        /// <summary>
        /// 按下鼠标：先看是否按在标签的关闭按钮上；右键显示标签菜单；左键激活标签并准备拖动
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The panel's tab-closing flag is reset on every press before anything else runs.
            DockPane.DockPanel.SetTabClosing(false);
            DockingUi.HostedForm hosted = this as DockingUi.HostedForm;
            // Close buttons are checked only on HostedForm strips, in screen coordinates. A press
            // on a close button neither activates the tab nor starts a drag.
            if (e.Button == MouseButtons.Left && hosted != null && hosted.TryPressCloseButton(PointToScreen(e.Location)))
                return;
            int index = HitTest(e.Location);
            if (index < 0)
                return;
            IDockContent content = tabs.TabAt(index).Content;
            if (e.Button == MouseButtons.Right)
            {
                // A right-button press shows the menu without changing the active content.
                ShowTabMenu(content, e.Location);
                return;
            }
            if (e.Button != MouseButtons.Left)
                return;
            // Goes through the ActiveContent setter, so activation runs through the panel. The
            // drag keeps the press point so later moves can be measured from it.
            DockPane.ActiveContent = content;
            drag = new TabDrag(this, content, e.Location);
        }

        /// <summary>
        /// 标签的右键菜单：菜单的Tag为单击的内容，使用面板的右键菜单颜色和字体
        /// </summary>
        private void ShowTabMenu(IDockContent content, Point location)
        {
            // Only DockContent instances that have a tab menu show one. Tag gives the menu's item
            // handlers the content that was clicked. A new renderer is set on every show, so
            // current panel colours apply.
            DockContent dockContent = content as DockContent;
            if (dockContent == null || dockContent.TabPageContextMenuStrip == null)
                return;
            ContextMenuStrip menu = dockContent.TabPageContextMenuStrip;
            PluginPanel panel = DockPane.DockPanel;
            menu.Tag = content;
            menu.BackColor = panel.ContextMenuBackColor;
            menu.Font = panel.ContextMenuFont;
            menu.Renderer = new ToolStripProfessionalRenderer(new TabMenuColorTable(panel));
            foreach (ToolStripItem item in menu.Items)
                item.ForeColor = panel.ContextMenuFontColor;
            menu.Show(this, location);
        }

        /// <summary>
        /// 拖动标签：按下后移动超过拖动距离开始，松开时放下
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // The drag is captured before base processing, and a left-button-up message clears the
            // field first. Later messages cannot reach a finished drag.
            TabDrag current = drag;
            if (m.Msg == WM_LBUTTONUP)
                drag = null;
            base.WndProc(ref m);
            if (current == null || (m.Msg != WM_MOUSEMOVE && m.Msg != WM_LBUTTONUP))
                return;
            // 放下后本标签栏所在的窗格可能已空而关闭，所以在消息处理之后放下
            if (m.Msg == WM_LBUTTONUP)
            {
                current.Drop();
                return;
            }
            // Low word is x and high word is y; the short casts keep negative client coordinates
            // when the mouse is left of or above the strip.
            int lParam = unchecked((int)(long)m.LParam);
            current.Move(new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF)));
        }

        private const int WM_MOUSEMOVE = 0x200;
        private const int WM_LBUTTONUP = 0x202;

        /// <summary>
        /// Set in OnMouseDown and cleared by WndProc on left-button up.
        /// </summary>
        private TabDrag drag;

        /// <summary>
        /// 标签菜单选中项的颜色
        /// </summary>
        private class TabMenuColorTable : ProfessionalColorTable
        {
            private readonly PluginPanel panel;

            public TabMenuColorTable(PluginPanel panel)
            {
                this.panel = panel;
            }

            public override Color MenuItemSelected
            {
                get { return panel.ContextMenuSelectedBackColor; }
            }

            public override Color ToolStripDropDownBackground
            {
                get { return panel.ContextMenuBackColor; }
            }
        }

        /// <summary>
        /// 双击标签弹出为浮动窗口（浮动时停靠回去）
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int index = HitTest(e.Location);
            // A double click outside every tab, or with floating on double click turned off in the
            // panel, does nothing.
            if (index >= 0 && DockPane.DockPanel.DoubleClickedPluginToFloat)
            {
                DockContentHandler handler = tabs.TabAt(index).Content.DockHandler;
                handler.IsFloat = !handler.IsFloat;
            }
        }

        /// <summary>
        /// 标签：一个内容一个，布局状态保存在标签中
        /// </summary>
        protected internal class Tab
        {
            private readonly IDockContent content;

            public Tab(IDockContent content)
            {
                this.content = content;
            }

            public IDockContent Content
            {
                get { return content; }
            }
        }

        /// <summary>
        /// 窗格显示中的内容的标签，按内容缓存标签对象
        /// </summary>
        protected internal sealed class TabCollection : IEnumerable<Tab>
        {
            private readonly DockPaneStripBase strip;
            /// <summary>
            /// Tab objects are created on first use and reused. Entries stay while a content is
            /// only hidden and are dropped by Remove when the pane removes the content.
            /// </summary>
            private readonly Dictionary<IDockContent, Tab> cache = new Dictionary<IDockContent, Tab>();

            internal TabCollection(DockPaneStripBase strip)
            {
                this.strip = strip;
            }

            private IList<IDockContent> Contents
            {
                get { return strip.DockPane.DisplayingContents; }
            }

            public int Count
            {
                // Recomputed from the pane on every call, as is each index lookup.
                get { return Contents.Count; }
            }

            public Tab TabAt(int index)
            {
                // The index refers to displaying contents, not all contents; an index out of range
                // throws.
                IDockContent content = Contents[index];
                Tab tab;
                if (!cache.TryGetValue(content, out tab))
                {
                    tab = strip.CreateTab(content);
                    cache.Add(content, tab);
                }
                return tab;
            }

            public int IndexOf(Tab tab)
            {
                return tab == null ? -1 : IndexOfContent(tab.Content);
            }

            public int IndexOfContent(IDockContent content)
            {
                return Contents.IndexOf(content);
            }

            public bool ContainsContent(IDockContent content)
            {
                return IndexOfContent(content) >= 0;
            }

            /// <summary>
            /// 去掉已不在窗格中的内容的标签
            /// </summary>
            internal void Remove(IDockContent content)
            {
                cache.Remove(content);
            }

            public IEnumerator<Tab> GetEnumerator()
            {
                // Each step re-reads Count and calls TabAt, and both build DisplayingContents
                // again.
                for (int i = 0; i < Count; i++)
                    yield return TabAt(i);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
