/*
 * A docking pane control that keeps an ordered list of dock contents as tabs and shows only the
 * active content's form. That form fills the area left after an optional caption and the tab
 * strip. The pane sits inside a nested-panes container, with a splitter between it and its
 * previous pane. Contents enter through AddContent and leave through RemoveContent, which moves
 * activation to the most recently used remaining content and closes the pane once it is empty and
 * the panel does not keep it. Activation always runs through SetActiveContent, which calls the
 * cancellable deactivating callback, then the deactivated and activated callbacks. Nearly every
 * change ends in RefreshChanges, which redraws the strip and lays out the pane, its container and
 * the panel again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DragControls;
using Splitters;

namespace TORREBEX.Core
{
    /// <summary>
    /// 窗格：以标签页方式持有若干内容，显示其中的活动内容
    /// </summary>
    public class DockPane : UserControl, ISplitterDrag
    {
        /// <summary>
        /// 窗格外观
        /// </summary>
        public enum AppearanceStyle
        {
            ToolWindow,
            Document
        }

        /// <summary>
        /// The owning panel: the constructor registers the pane with it and Close unregisters it.
        /// </summary>
        private readonly PluginPanel dockPanel;
        /// <summary>
        /// List order is tab order; hidden contents stay in the list and are only filtered out by
        /// DisplayingContents.
        /// </summary>
        private readonly List<IDockContent> contents = new List<IDockContent>();
        private readonly NestedDockingStatus nestedDockingStatus = new NestedDockingStatus();
        private readonly DockPaneStripBase tabStrip;
        /// <summary>
        /// Changed only by SetActiveContent and by RemoveContent; OnLayout shows the form of this
        /// content alone.
        /// </summary>
        private IDockContent activeContent;
        private DockState dockState;
        /// <summary>
        /// Null while the pane is outside any container, for example midway through a DockState
        /// change or after Close.
        /// </summary>
        private INestedPanesContainer container;
        /// <summary>
        /// Created on first use by SetNestedBounds and disposed in Close; it is parented to the
        /// container host, not to the pane.
        /// </summary>
        private PaneSplitter splitter;
        /// <summary>
        /// Multicast delegates combined and split by the Add/Remove methods below; a null field
        /// means no handler is registered.
        /// </summary>
        private Action<IDockContent, EventArgs> contentActived;
        private Action<IDockContent, PluginOperEventArgs> contentDeactiving;
        private Action<IDockContent, EventArgs> contentDeactived;

        /// <summary>
        /// The pane has no container yet; a later SetContainer call places it. ResizeRedraw makes
        /// every resize repaint the caption gradient.
        /// </summary>
        internal DockPane(PluginPanel dockPanel, DockState dockState)
        {
            this.dockPanel = dockPanel;
            this.dockState = dockState;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            tabStrip = new DockingUi.HostedForm(this);
            Controls.Add(tabStrip);
            dockPanel.AddPane(this);
        }

        public PluginPanel DockPanel
        {
            get { return dockPanel; }
        }

        /// <summary>
        /// 窗格中的所有内容
        /// </summary>
        public ReadOnlyCollection<IDockContent> Contents
        {
            get { return contents.AsReadOnly(); }
        }

        /// <summary>
        /// 窗格中未隐藏的内容，即显示为标签的内容
        /// </summary>
        public ReadOnlyCollection<IDockContent> DisplayingContents
        {
            // Builds a new list on every call, so tab indices taken from it shift whenever a
            // content is hidden or shown.
            get { return contents.Where(c => !c.DockHandler.IsHidden).ToList().AsReadOnly(); }
        }

        public AppearanceStyle Appearance
        {
            get { return dockState == DockState.Document ? AppearanceStyle.Document : AppearanceStyle.ToolWindow; }
        }

        /// <summary>
        /// 没有显示中的内容时窗格隐藏（面板设置为无插件时也显示标签栏的文档窗格除外）
        /// </summary>
        public bool IsHidden
        {
            // Example: two contents, both hidden, and KeepsEmptyPane false gives true; any visible
            // content gives false.
            get { return !contents.Any(c => !c.DockHandler.IsHidden) && !dockPanel.KeepsEmptyPane(this); }
        }

        public bool IsFloat
        {
            get { return dockState == DockState.Float; }
        }

        public bool IsAutoHide
        {
            get { return CoreUtils.DockHelpers.IsAutoHide(dockState); }
        }

        /// <summary>
        /// 是否为面板当前的文档窗格
        /// </summary>
        public bool IsActiveDocumentPane
        {
            get { return dockPanel.ActiveDocumentPane == this; }
        }

        /// <summary>
        /// 窗格所在的浮动窗口，停靠时为null
        /// </summary>
        public FloatWindow FloatWindow
        {
            get { return container as FloatWindow; }
        }

        public INestedPanesContainer NestedPanesContainer
        {
            get { return container; }
        }

        public NestedDockingStatus NestedDockingStatus
        {
            get { return nestedDockingStatus; }
        }

        /// <summary>
        /// 活动内容：设置时激活该内容
        /// </summary>
        public IDockContent ActiveContent
        {
            get { return activeContent; }
            set
            {
                // A non-null content that is not in this pane is ignored. A non-null content is
                // activated through the panel. Null goes straight to SetActiveContent, where a
                // deactivating handler can still refuse it.
                if (value == null)
                    SetActiveContent(null);
                else if (contents.Contains(value))
                    dockPanel.ActivateContent(value);
            }
        }

        /// <summary>
        /// 停靠状态：设置时窗格及其内容一起移到新的位置
        /// </summary>
        public DockState DockState
        {
            get { return dockState; }
            set
            {
                if (value == dockState)
                    return;
                // The pane leaves its old container while dockState still holds the old value,
                // then joins the target under the new value. When the container does not change,
                // only the state is updated.
                INestedPanesContainer target = dockPanel.GetContainer(value, this);
                if (target != container)
                {
                    SetContainer(null, null, DockAlignment.None, 0.5);
                    dockState = value;
                    SetContainer(target, null, DockAlignment.None, 0.5);
                }
                else
                    dockState = value;
                // Iterates a copy, so changes that SetDockState makes to the list cannot break the
                // enumeration.
                foreach (IDockContent content in contents.ToList())
                    content.DockHandler.SetDockState(value);
                // 不再自动隐藏时收回滑出的窗口
                if (!IsAutoHide && dockPanel.ActiveAutoHideContent != null && contents.Contains(dockPanel.ActiveAutoHideContent))
                    dockPanel.ActiveAutoHideContent = null;
                tabStrip.RefreshChanges();
                dockPanel.RefreshAutoHideStrip();
                dockPanel.PerformLayout();
            }
        }

        /// <summary>
        /// 窗格的标签栏
        /// </summary>
        internal DockPaneStripBase TabStripControl()
        {
            return tabStrip;
        }

        /// <summary>
        /// 放入容器，从previousPane的alignment一侧按proportion分割；container为null时移出原容器
        /// </summary>
        internal void SetContainer(INestedPanesContainer target, DockPane previousPane, DockAlignment alignment, double proportion)
        {
            // The old container is laid out straight away, so it stops reserving space for this
            // pane. With a null target the pane leaves the container, but its Parent is left
            // unchanged.
            if (container != null)
            {
                container.NestedPanes.Remove(this);
                ((Control)container).PerformLayout();
            }
            container = target;
            if (target == null)
                return;
            target.NestedPanes.Add(this, previousPane, alignment, proportion);
            Control host = (Control)target;
            // The splitter is a sibling of the pane and uses host coordinates, so it moves to the
            // new host with the pane.
            Parent = host;
            if (splitter != null)
                splitter.Parent = host;
            host.PerformLayout();
        }

        /// <summary>
        /// 布局容器中的窗格：隐藏的窗格不显示，其余按分割关系排列
        /// </summary>
        internal static void LayoutNestedPanes(INestedPanesContainer container, Control host)
        {
            // Returning on an empty list matters because the splitter width is read through
            // NestedPanes[0].
            if (container.NestedPanes.Count == 0)
                return;
            foreach (DockPane pane in container.NestedPanes)
            {
                // 滑出显示在自动隐藏窗口中的窗格不参与布局
                if (pane.Parent != host)
                    continue;
                // Auto-hide panes are kept invisible in the layout even while they are still
                // parented to the host.
                bool visible = !pane.IsHidden && !pane.IsAutoHide;
                pane.Visible = visible;
                if (!visible && pane.splitter != null)
                    pane.splitter.Visible = false;
            }
            // Only the visible nested panes receive bounds; CalculateBounds assigns them from the
            // container's displaying rectangle.
            container.VisibleNestedPanes.CalculateBounds(container.DisplayingRectangle, container.NestedPanes[0].dockPanel.PluginSpliterWidth);
        }

        /// <summary>
        /// 从自动隐藏窗口收回到所在容器
        /// </summary>
        internal void ReturnToContainer()
        {
            // A pane with no container has nowhere to return to and stays where it is.
            if (container == null)
                return;
            Parent = (Control)container;
            ((Control)container).PerformLayout();
        }

        /// <summary>
        /// 布局结果：窗格位置，以及与前一窗格之间的分割条
        /// </summary>
        internal void SetNestedBounds(Rectangle bounds)
        {
            Bounds = bounds;
            // Empty splitter bounds mean there is no previous pane, so the splitter is hidden and
            // nothing else changes.
            Rectangle splitterBounds = nestedDockingStatus.SplitterBounds;
            if (splitterBounds.IsEmpty)
            {
                if (splitter != null)
                    splitter.Visible = false;
                return;
            }
            if (splitter == null)
            {
                splitter = new PaneSplitter(this, dockPanel);
                splitter.Parent = Parent;
            }
            // Left, Right and None count as vertical and get VSplit; Top and Bottom get HSplit.
            // BringToFront keeps the splitter above the neighbouring panes.
            splitter.Cursor = ((ISplitterDrag)this).IsVertical ? Cursors.VSplit : Cursors.HSplit;
            splitter.Bounds = splitterBounds;
            splitter.Visible = true;
            splitter.BringToFront();
        }

        /// <summary>
        /// 加入内容：index小于0时加在最后
        /// </summary>
        internal void AddContent(IDockContent content, int index)
        {
            // Removing first turns a repeat add into a move and keeps the list free of duplicates.
            // The index is checked against the count after removal. Example: with 3 contents,
            // re-adding the first one at index 5 leaves a count of 2, and 5 > 2 appends it. The
            // form becomes a borderless hidden child; adding a content does not activate it.
            contents.Remove(content);
            if (index < 0 || index > contents.Count)
                contents.Add(content);
            else
                contents.Insert(index, content);
            Form form = content.DockHandler.Form;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Parent = this;
            form.Visible = false;
            RefreshChanges();
        }

        /// <summary>
        /// 移出内容；移出的是活动内容时，改为最近激活过的内容；没有内容时窗格关闭
        /// </summary>
        internal void RemoveContent(IDockContent content)
        {
            // Contents that are not in the pane are ignored, and the tab cache entry is dropped.
            if (!contents.Remove(content))
                return;
            tabStrip.GetTabs().Remove(content);
            if (activeContent == content)
            {
                // Clearing the field first means SetActiveContent sees no old content, so the
                // removed content gets no deactivating or deactivated call.
                activeContent = null;
                IDockContent next = dockPanel.MostRecentContent(DisplayingContents);
                if (next != null)
                    SetActiveContent(next);
            }
            if (contents.Count == 0 && !dockPanel.KeepsEmptyPane(this))
                Close();
            else
                RefreshChanges();
        }

        /// <summary>
        /// 恢复布局后仍没有内容的窗格关闭
        /// </summary>
        internal void RemoveEmpty()
        {
            if (contents.Count == 0 && !dockPanel.KeepsEmptyPane(this))
                Close();
        }

        /// <summary>
        /// 窗格不再有内容：移出容器和面板
        /// </summary>
        private void Close()
        {
            // Order: leave the container, leave the panel, then dispose the splitter. The splitter
            // is not a child of the pane, so disposing the pane would not take it along.
            SetContainer(null, null, DockAlignment.None, 0.5);
            dockPanel.RemovePane(this);
            if (splitter != null)
                splitter.Dispose();
            Dispose();
        }

        /// <summary>
        /// 切换窗格的活动内容：原内容可在切出开始事件中取消切换
        /// </summary>
        internal bool SetActiveContent(IDockContent content)
        {
            // Returns false only when a deactivating handler sets Cancel; activeContent is then
            // unchanged. Null is allowed and simply clears activation after the old content's
            // callbacks.
            if (content == activeContent)
                return true;
            IDockContent old = activeContent;
            if (old != null && contentDeactiving != null)
            {
                PluginOperEventArgs args = new PluginOperEventArgs(false);
                contentDeactiving(old, args);
                if (args.Cancel)
                    return false;
            }
            activeContent = content;
            if (old != null && contentDeactived != null)
                contentDeactived(old, EventArgs.Empty);
            // The refresh runs after the field changes, so OnLayout shows the new form and a
            // floating window can show the new title.
            RefreshChanges();
            if (FloatWindow != null)
                FloatWindow.RefreshTitle();
            if (content != null)
            {
                tabStrip.EnsureTabVisible(content);
                if (contentActived != null)
                    contentActived(content, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>
        /// 内容或状态改变后重新布局并刷新标签栏
        /// </summary>
        internal void RefreshChanges()
        {
            // Skipped once the pane is disposed, as happens after Close.
            if (IsDisposed)
                return;
            tabStrip.RefreshChanges();
            PerformLayout();
            if (container != null)
                ((Control)container).PerformLayout();
            // 四边的停靠窗口随窗格的有无显示或隐藏，自动隐藏标签随内容更新
            if (IsAutoHide)
                dockPanel.RefreshAutoHideStrip();
            dockPanel.PerformLayout();
        }

        /// <summary>
        /// 把内容移到指定的标签位置
        /// </summary>
        public void SetContentIndex(IDockContent content, int index)
        {
            // Unknown contents are ignored. The index is clamped after removal. Example: with 4
            // contents, moving one to 10 leaves a count of 3 and places it last; a negative index
            // places it first.
            if (!contents.Remove(content))
                return;
            contents.Insert(Math.Max(0, Math.Min(index, contents.Count)), content);
            RefreshChanges();
        }

        /// <summary>
        /// 激活下一个标签（最后一个之后回到第一个）
        /// </summary>
        public void SelectNextContent()
        {
            IList<IDockContent> displaying = DisplayingContents;
            if (displaying.Count == 0)
                return;
            // IndexOf gives -1 when nothing is active or the active content is hidden, so (−1+1) %
            // n selects the first tab. Example: with 3 tabs and the active one at 2, (2+1) % 3 = 0
            // wraps around.
            int index = displaying.IndexOf(activeContent);
            ActiveContent = displaying[(index + 1) % displaying.Count];
        }

        /// <summary>
        /// 按方向排列：与前一个窗格改为左右或上下并排（没有前一个窗格时，改从本窗格分割出来的窗格）
        /// </summary>
        public void DockTo(Orientation orien)
        {
            // Horizontal means Right, anything else means Bottom. A pane with a previous pane
            // changes only its own alignment. A first pane instead changes every pane that was
            // split off from it.
            DockAlignment alignment = orien == Orientation.Horizontal ? DockAlignment.Right : DockAlignment.Bottom;
            if (container == null)
                return;
            foreach (DockPane pane in container.NestedPanes)
            {
                if (nestedDockingStatus.PreviousPane != null ? pane == this : pane.nestedDockingStatus.PreviousPane == this)
                    pane.nestedDockingStatus.Alignment = alignment;
            }
            ((Control)container).PerformLayout();
        }

        /// <summary>
        /// Removing a delegate that was never added leaves the handler unchanged.
        /// </summary>
        public void AddParentContentActived(Action<IDockContent, EventArgs> action)
        {
            contentActived += action;
        }

        public void AddParentContentDeactiving(Action<IDockContent, PluginOperEventArgs> action)
        {
            contentDeactiving += action;
        }

        public void AddParentContentDeactived(Action<IDockContent, EventArgs> action)
        {
            contentDeactived += action;
        }

        public void RemoveParentContentActived(Action<IDockContent, EventArgs> action)
        {
            contentActived -= action;
        }

        public void RemoveParentContentDeactiving(Action<IDockContent, PluginOperEventArgs> action)
        {
            contentDeactiving -= action;
        }

        public void RemoveParentContentDeactived(Action<IDockContent, EventArgs> action)
        {
            contentDeactived -= action;
        }

        /// <summary>
        /// 停靠的工具窗格的标题栏（浮动窗口有自己的标题栏）：高度为文字高度加上下间距，间距为0时不显示
        /// </summary>
        private Rectangle CaptionRectangle
        {
            get
            {
                // Example: a font height of 12 with a gap of 3 gives a caption 18 pixels tall.
                // Document panes, floating panes and a gap ≤ 0 give Rectangle.Empty.
                int gap = dockPanel.ToolWindowCaptionHeightGap;
                if (Appearance != AppearanceStyle.ToolWindow || IsFloat || gap <= 0)
                    return Rectangle.Empty;
                return new Rectangle(0, 0, ClientRectangle.Width, dockPanel.Skin.DockPaneStripSkin.TextFont.Height + gap * 2);
            }
        }

        /// <summary>
        /// 标签栏在文档窗格的上方（或设置的下方）、工具窗格的下方，其余区域显示活动内容
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            // Example: a client area 200 tall with an 18-pixel caption and a 24-pixel strip at the
            // bottom puts the strip at Y 176 and the content at Y 18 with a height of 158.
            Rectangle rect = ClientRectangle;
            Rectangle caption = CaptionRectangle;
            rect.Y += caption.Height;
            rect.Height -= caption.Height;
            int height = tabStrip.MeasureHeight();
            bool stripOnTop = Appearance == AppearanceStyle.Document && dockPanel.DocumentTabStripLocation == DocumentTabStripLocation.Top;
            if (stripOnTop)
            {
                tabStrip.Bounds = new Rectangle(rect.X, rect.Y, rect.Width, height);
                rect.Y += height;
            }
            else
                tabStrip.Bounds = new Rectangle(rect.X, rect.Bottom - height, rect.Width, height);
            rect.Height -= height;
            // A measured height of 0 hides the strip and leaves the full area to the content.
            tabStrip.Visible = height > 0;

            foreach (IDockContent content in contents)
            {
                Form form = content.DockHandler.Form;
                // Forms that are disposed or now parented elsewhere are left alone.
                if (form.IsDisposed || form.Parent != this)
                    continue;
                if (content == activeContent)
                {
                    form.Bounds = rect;
                    form.Visible = true;
                }
                else
                    form.Visible = false;
            }
            base.OnLayout(e);
        }

        /// <summary>
        /// 标题栏：活动窗格与非活动窗格用不同的渐变，显示活动内容的标题
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Only the caption is drawn here. Its gradient depends on whether the panel's
            // ActivePane is this pane, and the active content's TabText is cut with an ellipsis.
            base.OnPaint(e);
            Rectangle caption = CaptionRectangle;
            if (caption.Width <= 0 || caption.Height <= 0)
                return;
            Skins.DockPaneStripToolWindowGradient skin = dockPanel.Skin.DockPaneStripSkin.ToolWindowGradient();
            Skins.TabGradient gradient = dockPanel.ActivePane == this ? skin.ActiveCaptionGradient() : skin.InactiveCaptionGradient();
            using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(caption, gradient.StartColor, gradient.EndColor, gradient.GradientMode()))
                e.Graphics.FillRectangle(brush, caption);
            if (activeContent != null)
                TextRenderer.DrawText(e.Graphics, activeContent.DockHandler.TabText, dockPanel.Skin.DockPaneStripSkin.TextFont, caption, gradient.TextColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Clicking the caption activates the shown content through its handler.
            if (activeContent != null && CaptionRectangle.Contains(e.Location))
                activeContent.DockHandler.Activate();
        }

        /// <summary>
        /// 双击标题栏弹出为浮动窗口（浮动时停靠回去）
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (activeContent != null && dockPanel.DoubleClickedPluginToFloat && CaptionRectangle.Contains(e.Location))
                activeContent.DockHandler.IsFloat = !activeContent.DockHandler.IsFloat;
        }

        #region ISplitterDrag

        Control IDragControlHost.DragControl
        {
            get { return this; }
        }

        bool ISplitterDrag.IsVertical
        {
            // Any alignment other than Top or Bottom, including None, counts as vertical.
            get { return nestedDockingStatus.Alignment != DockAlignment.Top && nestedDockingStatus.Alignment != DockAlignment.Bottom; }
        }

        Rectangle ISplitterDrag.DragLimitBounds
        {
            get { return nestedDockingStatus.LogicalBounds; }
        }

        void ISplitterDrag.BeginDrag(Rectangle dragLimitBounds)
        {
        }

        void ISplitterDrag.EndDrag()
        {
        }

        /// <summary>
        /// 拖动与前一窗格之间的分割条，改变本窗格所占比例
        /// </summary>
        void ISplitterDrag.MoveSplitter(int offset)
        {
            // The total is the logical extent minus one splitter width. The offset is added for
            // Left/Top alignment and subtracted otherwise, clamped to [0, total] and stored as a
            // fraction. Example: width 410 and splitter 4 give a total of 406; a 200-wide
            // Right-aligned pane dragged +30 gives 170/406 ≈ 0.419.
            bool vertical = ((ISplitterDrag)this).IsVertical;
            Rectangle all = nestedDockingStatus.LogicalBounds;
            int total = (vertical ? all.Width : all.Height) - dockPanel.PluginSpliterWidth;
            if (total <= 0)
                return;
            bool grows = nestedDockingStatus.Alignment == DockAlignment.Left || nestedDockingStatus.Alignment == DockAlignment.Top;
            int size = (vertical ? Width : Height) + (grows ? offset : -offset);
            nestedDockingStatus.Proportion = Math.Max(0, Math.Min(total, size)) / (double)total;
            if (container != null)
                ((Control)container).PerformLayout();
        }

        #endregion
    }
}
