using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TORREBEX.Core
{
    /// <summary>
    /// 内容的停靠处理：所在面板、窗格和停靠状态，显示、激活和关闭
    /// </summary>
    public class DockContentHandler
    {
        private readonly Form form;
        private Action<DockPane> dockPaneActived;
        private DockState dockState = DockState.Unknown;
        private bool isHidden;
        private bool readyToClose;
        private DockPane panelPane;
        private DockState panelState = DockState.Document;
        private int panelIndex = -1;

        public DockContentHandler(Form form)
        {
            this.form = form;
            CloseButton = true;
            AutoHidePortion = 0.25;
            // 关闭或释放后从面板中移除
            form.FormClosed += (s, e) => Release();
            form.Disposed += (s, e) => Release();
            // 标签和浮动窗口的标题随内容的标题
            form.TextChanged += (s, e) =>
            {
                if (Pane == null)
                    return;
                Pane.RefreshChanges();
                // 停靠窗格的标题栏也显示标题
                Pane.Invalidate();
                if (Pane.FloatWindow != null)
                    Pane.FloatWindow.RefreshTitle();
            };
            // 焦点进入内容时激活它
            form.Enter += (s, e) =>
            {
                if (DockPanel != null && DockPanel.ActiveContent != Content)
                    Activate();
            };
        }

        public Form Form
        {
            get { return form; }
        }

        public IDockContent Content
        {
            get { return form as IDockContent; }
        }

        public PluginPanel DockPanel { get; private set; }

        /// <summary>
        /// 当前所在的窗格
        /// </summary>
        public DockPane Pane { get; private set; }

        /// <summary>
        /// 浮动时所在的窗格
        /// </summary>
        public DockPane FloatPane
        {
            get { return IsFloat ? Pane : null; }
        }

        public DockState DockState
        {
            get { return dockState; }
        }

        /// <summary>
        /// 设置为true时弹出到新的浮动窗口，设置为false时停靠回原来的位置（窗口锁定时不停靠）
        /// </summary>
        public bool IsFloat
        {
            get { return dockState == DockState.Float; }
            set
            {
                if (value == IsFloat || DockPanel == null || Pane == null)
                    return;
                if (value)
                {
                    panelPane = Pane;
                    panelState = DockState;
                    panelIndex = Pane.Contents.IndexOf(Content);
                    Float(new Rectangle(form.PointToScreen(Point.Empty), form.Size));
                }
                else
                    DockBack();
            }
        }

        /// <summary>
        /// 隐藏的内容不显示为标签
        /// </summary>
        public bool IsHidden
        {
            get { return isHidden; }
            set
            {
                if (value == isHidden)
                    return;
                isHidden = value;
                if (Pane == null)
                    return;
                DockPane pane = Pane;
                if (value && pane.ActiveContent == Content)
                {
                    pane.SetActiveContent(DockPanel.MostRecentContent(pane.DisplayingContents));
                    if (DockPanel.ActiveContent == Content)
                        DockPanel.GiveUpFocus(Content);
                }
                else if (!value && pane.ActiveContent == null)
                    pane.SetActiveContent(Content);
                pane.RefreshChanges();
                DockPanel.PerformLayout();
            }
        }

        /// <summary>
        /// 标签文字
        /// </summary>
        public string TabText
        {
            get { return form.Text; }
        }

        public string ToolTipText { get; set; }

        public Icon Icon
        {
            get { return form.Icon; }
        }

        /// <summary>
        /// 是否允许关闭
        /// </summary>
        public bool CloseButton { get; set; }

        /// <summary>
        /// 自动隐藏窗口的大小：小于1为停靠区域的比例，否则为像素
        /// </summary>
        public double AutoHidePortion { get; set; }

        /// <summary>
        /// 插件显示失败，准备关闭
        /// </summary>
        public bool IsReadyToClose()
        {
            return readyToClose;
        }

        public void SetPluginReadyToClose()
        {
            readyToClose = true;
        }

        /// <summary>
        /// 有窗格被激活时调用
        /// </summary>
        public void AddDockPaneActivedListeners(Action<DockPane> listener)
        {
            dockPaneActived += listener;
        }

        internal void RaiseDockPaneActived(DockPane pane)
        {
            if (dockPaneActived != null)
                dockPaneActived(pane);
        }

        /// <summary>
        /// 通过窗体关闭，触发窗体的关闭事件
        /// </summary>
        public void Close()
        {
            // 未显示过的窗体没有句柄，关闭时只释放而不触发关闭事件：先创建句柄
            if (!form.IsHandleCreated && !form.IsDisposed)
            {
                IntPtr handle = form.Handle;
            }
            form.Close();
        }

        /// <summary>
        /// 在面板中激活
        /// </summary>
        public void Activate()
        {
            if (DockPanel == null || Pane == null)
                return;
            if (IsHidden)
                IsHidden = false;
            DockPanel.ActivateContent(Content);
        }

        /// <summary>
        /// 作为文档显示
        /// </summary>
        public void Show(PluginPanel dockPanel)
        {
            SetDockPanel(dockPanel);
            DockPane pane = dockPanel.ActiveDocumentPane;
            if (pane == null || pane.IsDisposed)
            {
                pane = new DockPane(dockPanel, DockState.Document);
                pane.SetContainer(dockPanel.GetContainer(DockState.Document, pane), null, DockAlignment.None, 0.5);
            }
            ShowIn(pane, -1);
        }

        /// <summary>
        /// 停靠到面板的一侧（或作为文档）
        /// </summary>
        public void Show(PluginPanel dockPanel, DockState dockState)
        {
            if (dockState == DockState.Document)
            {
                Show(dockPanel);
                return;
            }
            SetDockPanel(dockPanel);
            INestedPanesContainer container = dockPanel.GetContainer(dockState, null);
            DockPane pane = container.NestedPanes.FirstOrDefault(p => p.DockState == dockState);
            if (pane == null)
            {
                pane = new DockPane(dockPanel, dockState);
                pane.SetContainer(container, null, DockAlignment.None, 0.5);
            }
            ShowIn(pane, -1);
        }

        /// <summary>
        /// 作为窗格的标签显示，放在beforeContent之前（为null时放在最后）
        /// </summary>
        public void Show(DockPane pane, IDockContent beforeContent)
        {
            SetDockPanel(pane.DockPanel);
            ShowIn(pane, beforeContent == null ? -1 : pane.Contents.IndexOf(beforeContent));
        }

        /// <summary>
        /// 从窗格的alignment一侧按proportion分割出新窗格显示
        /// </summary>
        public void Show(DockPane pane, DockAlignment alignment, double proportion)
        {
            SetDockPanel(pane.DockPanel);
            if (Pane == pane && pane.Contents.Count == 1)
            {
                Activate();
                return;
            }
            DockPane newPane = new DockPane(pane.DockPanel, pane.DockState);
            newPane.SetContainer(pane.NestedPanesContainer, pane, alignment, proportion);
            ShowIn(newPane, -1);
        }

        /// <summary>
        /// 停靠到窗格的一侧
        /// </summary>
        public void DockTo(DockPane pane, DockAlignment alignment, double proportion)
        {
            Show(pane, alignment, proportion);
        }

        /// <summary>
        /// 恢复布局时放入窗格，不激活
        /// </summary>
        internal void ShowInLayout(DockPane pane)
        {
            SetDockPanel(pane.DockPanel);
            MoveTo(pane, -1);
        }

        /// <summary>
        /// 在新的浮动窗口中显示
        /// </summary>
        public void ShowNewFloat(PluginPanel dockPanel, Rectangle floatBounds)
        {
            SetDockPanel(dockPanel);
            panelPane = null;
            panelState = DockState.Document;
            Float(floatBounds);
        }

        private void Float(Rectangle bounds)
        {
            FloatWindow window = DockPanel.CreateFloatWindow(bounds);
            DockPane pane = new DockPane(DockPanel, DockState.Float);
            pane.SetContainer(window, null, DockAlignment.None, 0.5);
            ShowIn(pane, -1);
            window.RefreshTitle();
            window.Show();
        }

        /// <summary>
        /// 回到浮动前的窗格，该窗格已关闭时停靠到原来的位置
        /// </summary>
        private void DockBack()
        {
            FloatWindow window = Pane.FloatWindow;
            if (window != null && window.LockFloatWindowPlugin)
                return;
            if (panelPane != null && !panelPane.IsDisposed && DockPanel.Panes.Contains(panelPane))
            {
                MoveTo(panelPane, panelIndex);
                Activate();
            }
            else
                Show(DockPanel, panelState == DockState.Float || panelState == DockState.Unknown ? DockState.Document : panelState);
        }

        private void SetDockPanel(PluginPanel dockPanel)
        {
            if (DockPanel == dockPanel)
                return;
            DockPanel = dockPanel;
            dockPanel.AddContent(Content);
        }

        private void ShowIn(DockPane pane, int index)
        {
            MoveTo(pane, index);
            if (!Content.IsOpenNoActive)
                Activate();
            else if (pane.ActiveContent == null && !IsHidden)
                pane.SetActiveContent(Content);
        }

        /// <summary>
        /// 移到窗格的index位置
        /// </summary>
        internal void MoveTo(DockPane pane, int index)
        {
            DockPane old = Pane;
            Pane = pane;
            // 先放入新窗格（窗体换了父控件），原窗格空了关闭时不会连带释放窗体
            pane.AddContent(Content, index);
            if (old != null && old != pane)
                old.RemoveContent(Content);
            SetDockState(pane.DockState);
        }

        /// <summary>
        /// 停靠状态改变时通知内容
        /// </summary>
        internal void SetDockState(DockState value)
        {
            if (value == dockState)
                return;
            dockState = value;
            DockContent content = form as DockContent;
            if (content != null)
                content.RaiseDockStateChanged();
        }

        /// <summary>
        /// 关闭或释放后离开面板
        /// </summary>
        private void Release()
        {
            PluginPanel panel = DockPanel;
            if (panel == null)
                return;
            DockPane pane = Pane;
            DockPanel = null;
            Pane = null;
            panel.RemoveContent(Content, pane);
        }
    }
}
