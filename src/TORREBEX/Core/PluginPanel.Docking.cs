/*
 * This is the docking core of PluginPanel: it owns the five DockWindows, the float windows, every
 * pane and content, and the activation state. Activation flows from a content into
 * ActivateContent, which lets the pane switch its active content and records the content in the
 * DockContentListManager history. It then raises the deactivate and activate events and sets or
 * clears ActiveAutoHideContent. Layout sizes the edge windows from dockWindowSizes, and each
 * window lays out its own panes. Contents leave through RemoveContent, which keeps the active
 * fields and the history consistent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DockContentManagement;
using SkinPresets;
using TORREBEX.Core.FloatForm;
using TORREBEX.Core.Skins;

namespace TORREBEX.Core
{
    /// <summary>
    /// 停靠面板：停靠窗口、窗格、内容和激活，标签栏的外观设置
    /// </summary>
    public partial class PluginPanel : IMessageFilter
    {
        /// <summary>
        /// 标签样式
        /// </summary>
        public enum TabStyle
        {
            VS2005,
            Trapezoid,
            TORREBEXStyle
        }

        #region 属性字段

        private bool enableCtrlF4 = true;
        private bool enableCtrlTab = true;
        private Color overFlowMenuBackColor = Color.FromArgb(56, 64, 66);
        private Color overFlowMenuSelectedBackColor = Color.FromArgb(224, 34, 34);
        private Color overFlowMenuUpSeptalLineColor = Color.FromArgb(61, 69, 71);
        private Color overFlowMenuDownSeptalLineColor = Color.FromArgb(52, 61, 63);
        private Color overFlowMenuFontColor = Color.White;
        private Font overFlowMenuFont = new Font("微软雅黑", 9f);
        private Color contextMenuBackColor = Color.FromArgb(246, 246, 246);
        private Color contextMenuSelectedBackColor = Color.FromArgb(254, 231, 145);
        private Color contextMenuFontColor = Color.FromArgb(68, 68, 68);
        private Font contextMenuFont = new Font("微软雅黑", 9f);
        private int tabIntervalWidth = 2;
        private int tabMaxLength = 150;
        private bool tabIsFixedLength;
        private bool showFullScreenButton = true;
        private bool allowSplitWindowRightMenu;
        private bool autoHideActive;
        private bool isBusy;
        private bool splitterDragging;
        private bool showFloatWindowLockButton;
        private int floatWindowCaptionHeight = 32;
        private Color floatWindowCaptionBackColor = Color.FromArgb(75, 159, 216);
        private int floatWindowBorderWidth = 6;
        private Color floatWindowBorderBackColor = Color.FromArgb(75, 159, 216);
        private bool floatWindowMinimizeBox = true;
        private bool floatWindowMaximizeBox = true;
        private bool toolWindowToolButtonVisible = true;
        private int toolWindowCaptionHeightGap = 6;
        private int pluginSpliterWidth = 4;
        private Color pluginSpliterBackColor = SystemColors.Control;
        private bool doubleClickedPluginToFloat = true;
        private bool floatWindowSetOwnerMainForm;
        private bool floatWindowShowInTaskbar = true;
        private FloatWindowStyle floatWindowStyle = FloatWindowStyle.Theme;
        private FloatWindowTheme floatWindowTheme = new FloatWindowTheme();
        private PluginHost pluginHost;

        #endregion

        private readonly List<DockPane> panes = new List<DockPane>();
        private readonly List<IDockContent> contents = new List<IDockContent>();
        private readonly List<DockWindow> dockWindows = new List<DockWindow>();
        private readonly List<FloatWindow> floatWindows = new List<FloatWindow>();
        /// <summary>
        /// Size of each edge window. A value below 1 is a fraction of the dock area's width or
        /// height; 1 or more is a pixel count. Each edge starts at 0.25, and SetDockWindowSize
        /// replaces the value with pixels after a splitter drag.
        /// </summary>
        private readonly Dictionary<DockState, double> dockWindowSizes = new Dictionary<DockState, double>();
        private readonly DockContentListManager contentListManager;
        private readonly AutoHideStrip autoHideStrip;
        private DockPane activePane;
        private DockPane activeDocumentPane;
        /// <summary>
        /// Compared in KeepsEmptyPane.
        /// </summary>
        private DockPane stripPane;
        /// <summary>
        /// activePane and activeContent change together in ActivateContent; RemovePane clears the
        /// pane fields and GiveUpFocus clears activeContent.
        /// </summary>
        private IDockContent activeContent;
        private IDockContent activeAutoHideContent;
        /// <summary>
        /// Backing field of preActiveDocument.
        /// </summary>
        private IDockContent preActive;
        private bool fullScreen;
        private bool f11TipPending = true;
        private Form hostForm;
        private bool tabClosing;

        /// <summary>
        /// 创建面板：文档窗口和四边的停靠窗口、自动隐藏窗口和标签栏，并注册到插件操作类
        /// </summary>
        public PluginPanel()
        {
            Skin = VisualStudioThemeBuilder.GetThemeForStyle(Style.VisualStudio2005);
            DocumentStyle = DocumentStyle.DockingWindow;
            DocumentTabStripLocation = DocumentTabStripLocation.Top;
            DocumentStripGapTop = 3;
            DocumentTabGapTop = 4;
            ShowDocumentCloseIcon = true;
            EnableF11 = true;
            TabBorderBackColor = SystemColors.ControlDark;
            TabSeptalLineColor = SystemColors.ControlDark;
            TabStripBottomSeptalLineHeight = 1;
            TabStripBottomSeptalLineBackColor = SystemColors.ControlDark;
            contentListManager = new DockContentListManager(this);

            // Layout is suspended while the children are added, so the panel lays out once at
            // ResumeLayout.
            SuspendLayout();
            pluginHost = new PluginHost(this);
            Controls.Add(pluginHost);
            // Order matters for docking: WinForms docks the last-added control first. Left and
            // Right are therefore docked before Top and Bottom and take the full height, and the
            // Fill document window, added first, takes what is left.
            foreach (DockState state in new[] { DockState.Document, DockState.DockBottom, DockState.DockTop, DockState.DockRight, DockState.DockLeft })
            {
                DockWindow window = new DockWindow(this, state);
                dockWindows.Add(window);
                Controls.Add(window);
                // Document has no size entry, and OnLayout skips it.
                if (state != DockState.Document)
                    dockWindowSizes[state] = 0.25;
            }
            autoHideStrip = new AutoHideStrip(this);
            Controls.Add(autoHideStrip);
            // SendToBack puts the strip at the bottom of the z-order, beneath the dock windows
            // that share the client area with it.
            autoHideStrip.SendToBack();
            ResumeLayout();

            // The panel filters application messages until Dispose removes it; the application
            // holds a reference to the filter until then.
            Application.AddMessageFilter(this);
            PluginOper.SetDockPanel(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Application.RemoveMessageFilter(this);
            base.Dispose(disposing);
        }

        #region 窗格、内容和窗口

        /// <summary>
        /// 面板中的所有窗格
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCollection<DockPane> Panes
        {
            // A read-only wrapper over the live list, so callers see later additions but cannot
            // change the list.
            get { return panes.AsReadOnly(); }
        }

        /// <summary>
        /// 面板中的所有内容
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCollection<IDockContent> Contents
        {
            get { return contents.AsReadOnly(); }
        }

        [Browsable(false)]
        public ReadOnlyCollection<DockWindow> DockWindows
        {
            get { return dockWindows.AsReadOnly(); }
        }

        [Browsable(false)]
        public ReadOnlyCollection<FloatWindow> FloatWindows
        {
            get { return floatWindows.AsReadOnly(); }
        }

        /// <summary>
        /// 最近激活的窗格
        /// </summary>
        [Browsable(false)]
        public DockPane ActivePane
        {
            get { return activePane; }
        }

        /// <summary>
        /// 最近激活的内容
        /// </summary>
        [Browsable(false)]
        public IDockContent ActiveContent
        {
            get { return activeContent; }
        }

        /// <summary>
        /// 最近激活的文档窗格，新文档显示在其中
        /// </summary>
        [Browsable(false)]
        public DockPane ActiveDocumentPane
        {
            get { return activeDocumentPane; }
        }

        /// <summary>
        /// 停靠区域：客户区去掉自动隐藏标签栏
        /// </summary>
        [Browsable(false)]
        public Rectangle DockArea
        {
            get { return DisplayRectangle; }
        }

        [DefaultValue(DocumentStyle.DockingWindow)]
        [Description("文档窗口排列风格")]
        public DocumentStyle DocumentStyle { get; set; }

        /// <summary>
        /// 皮肤
        /// </summary>
        [Browsable(false)]
        public DockPaneTheme Skin { get; set; }

        internal DockWindow GetDockWindow(DockState state)
        {
            // First throws if no window has that state; the constructor creates one window for
            // Document and one for each edge.
            return dockWindows.First(w => w.DockState == state);
        }

        /// <summary>
        /// 停靠状态对应的容器：文档和四边（含自动隐藏）为停靠窗口，浮动为窗格所在或新建的浮动窗口
        /// </summary>
        internal INestedPanesContainer GetContainer(DockState state, DockPane pane)
        {
            // Auto-hide states share the window of their edge, so an auto-hidden pane stays in
            // that window's nested panes, where VisibleNestedPanes skips it.
            switch (state)
            {
                case DockState.DockLeft:
                case DockState.DockLeftAutoHide:
                    return GetDockWindow(DockState.DockLeft);
                case DockState.DockRight:
                case DockState.DockRightAutoHide:
                    return GetDockWindow(DockState.DockRight);
                case DockState.DockTop:
                case DockState.DockTopAutoHide:
                    return GetDockWindow(DockState.DockTop);
                case DockState.DockBottom:
                case DockState.DockBottomAutoHide:
                    return GetDockWindow(DockState.DockBottom);
                case DockState.Float:
                    if (pane != null && pane.FloatWindow != null)
                        return pane.FloatWindow;
                    // A pane without a float window gets a new 300 by 300 window, offset 50 pixels
                    // right and down from the corner of the primary screen's working area.
                    return CreateFloatWindow(new Rectangle(Screen.PrimaryScreen.WorkingArea.Location + new Size(50, 50), new Size(300, 300)));
                // Any other state, including Unknown, maps to the document window.
                default:
                    return GetDockWindow(DockState.Document);
            }
        }

        /// <summary>
        /// 按FloatWindowStyle新建浮动窗口
        /// </summary>
        internal FloatWindow CreateFloatWindow(Rectangle bounds)
        {
            FloatWindow window = FloatWindowStyle == FloatWindowStyle.Native ? new FloatWindow(this, bounds) : new ThemeFloatWindow(this, bounds);
            floatWindows.Add(window);
            // The list drops a window when it is disposed, so FloatWindows and SuspendLayout(bool)
            // only see live windows.
            window.Disposed += (s, e) => floatWindows.Remove(window);
            return window;
        }

        /// <summary>
        /// 设置四边停靠窗口的大小（像素）
        /// </summary>
        internal void SetDockWindowSize(DockState state, int size)
        {
            // Stores a pixel count; OnLayout uses values of 1 or more unchanged.
            dockWindowSizes[state] = size;
            PerformLayout();
        }

        /// <summary>
        /// 面板设置为无插件时也显示标签栏，保留的文档窗格
        /// </summary>
        internal bool KeepsEmptyPane(DockPane pane)
        {
            return ShowStripWithoutPlugin && pane == stripPane;
        }

        internal void AddPane(DockPane pane)
        {
            panes.Add(pane);
        }

        internal void RemovePane(DockPane pane)
        {
            // Clearing these keeps the activation fields from pointing at a removed pane; nothing
            // else is activated here.
            panes.Remove(pane);
            if (activePane == pane)
                activePane = null;
            if (activeDocumentPane == pane)
                activeDocumentPane = null;
        }

        internal void AddContent(IDockContent content)
        {
            // Adding the same content twice is ignored, so it appears once in contents and once in
            // the history.
            if (contents.Contains(content))
                return;
            contents.Add(content);
            contentListManager.AddToList(content);
        }

        /// <summary>
        /// 内容离开面板：是活动内容时激活此前最近激活过的内容
        /// </summary>
        internal void RemoveContent(IDockContent content, DockPane pane)
        {
            // Read before any removal step runs, and used afterwards to give up focus.
            bool wasActive = activeContent == content;
            contents.Remove(content);
            if (pane != null)
                pane.RemoveContent(content);
            // Clearing through the property also runs RefreshHost.
            if (activeAutoHideContent == content)
                ActiveAutoHideContent = null;
            if (preActive == content)
                preActive = null;
            if (wasActive)
                GiveUpFocus(content);
            contentListManager.RemoveFromList(content);
            RefreshAutoHideStrip();
        }

        /// <summary>
        /// 激活内容：先通知各内容有窗格被激活，窗格切换活动内容（可被取消），再记入激活历史
        /// </summary>
        internal void ActivateContent(IDockContent content)
        {
            // Content with no pane cannot be activated and is ignored.
            DockPane pane = content.DockHandler.Pane;
            if (pane == null)
                return;
            // Every content is told of the pane activation, iterating over a copy so a handler can
            // add or remove contents. This happens even if the pane then refuses the switch.
            foreach (IDockContent item in contents.ToList())
                item.DockHandler.RaiseDockPaneActived(pane);
            // A refused switch returns before any active field, history entry or event changes.
            if (!pane.SetActiveContent(content))
                return;
            IDockContent old = activeContent;
            // Only a change of pane needs repainting; reactivating content within the same pane
            // skips it.
            if (activePane != pane)
            {
                // 标题栏随活动窗格改变颜色
                if (activePane != null)
                    activePane.Invalidate();
                pane.Invalidate();
            }
            activePane = pane;
            // Only document panes become activeDocumentPane, so activating a tool window leaves it
            // unchanged.
            if (pane.DockState == DockState.Document)
                activeDocumentPane = pane;
            activeContent = content;
            contentListManager.Activate(content);
            // The deactivate and activate events fire only on a real change, old content before
            // new.
            if (old != content)
            {
                if (old != null)
                    old.OnDeactivate(EventArgs.Empty);
                content.OnActivated(EventArgs.Empty);
            }
            // Activating content in a pane that is not auto-hide clears any active auto-hide
            // content.
            ActiveAutoHideContent = pane.IsAutoHide ? content : null;
        }

        internal void GiveUpFocus(IDockContent content)
        {
            if (activeContent == content)
                activeContent = null;
            // The history manager is told even when the content was not the active one.
            contentListManager.GiveUpFocus(content);
        }

        /// <summary>
        /// 候选内容中最近激活过的一个
        /// </summary>
        internal IDockContent MostRecentContent(IEnumerable<IDockContent> candidates)
        {
            return contentListManager.MostRecent(candidates);
        }

        /// <summary>
        /// 暂停（true）或恢复（false）面板及其窗口的布局，恢复时布局一次
        /// </summary>
        public void SuspendLayout(bool suspend)
        {
            // The window list is rebuilt on each call from the windows that exist at that moment.
            Control[] windows = dockWindows.Cast<Control>().Concat(floatWindows).ToArray();
            if (suspend)
            {
                SuspendLayout();
                foreach (Control window in windows)
                    window.SuspendLayout();
            }
            else
            {
                // Windows resume before the panel, and each ResumeLayout(true) performs any
                // pending layout.
                foreach (Control window in windows)
                    window.ResumeLayout(true);
                ResumeLayout(true);
            }
        }

        /// <summary>
        /// 四边的停靠窗口没有显示中的窗格时隐藏，其余按设置的大小
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            Rectangle area = DockArea;
            foreach (DockWindow window in dockWindows)
            {
                if (window.DockState == DockState.Document)
                    continue;
                // An edge window with no visible pane is hidden, so it takes no dock space.
                window.Visible = window.VisibleNestedPanes.Count > 0;
                double size = dockWindowSizes[window.DockState];
                bool vertical = window.DockState == DockState.DockLeft || window.DockState == DockState.DockRight;
                int length = vertical ? area.Width : area.Height;
                // Example: a size of 0.25 with a dock area 800 wide gives a 200-pixel left window;
                // a stored 230 gives 230 pixels.
                int pixels = (int)(size < 1 ? length * size : size);
                if (vertical)
                    window.Width = pixels;
                else
                    window.Height = pixels;
            }
            // The strip is assigned only near the end of the constructor, so it is tested for null
            // here; once created, it spans the whole client area.
            if (autoHideStrip != null)
                autoHideStrip.Bounds = ClientRectangle;
            // Base layout then applies the Dock styles to the resized windows.
            base.OnLayout(levent);
        }

        #endregion

        #region 自动隐藏

        /// <summary>
        /// 滑出的自动隐藏内容，为null时收回
        /// </summary>
        [Browsable(false)]
        public IDockContent ActiveAutoHideContent
        {
            get { return activeAutoHideContent; }
            set
            {
                // Setting the same value does nothing, so RefreshHost runs only on a change.
                if (value == activeAutoHideContent)
                    return;
                activeAutoHideContent = value;
                AutoHideActive = value != null;
                RefreshHost();
            }
        }

        internal AutoHideStrip AutoHideStripControl
        {
            get { return autoHideStrip; }
        }

        /// <summary>
        /// 要滑出显示的自动隐藏插件
        /// </summary>
        internal IDockContent preActiveDocument
        {
            get { return preActive; }
            set
            {
                preActive = value;
                // The content becomes the slid-out one only when its pane is auto-hide; otherwise
                // it is just remembered, and RemoveContent clears it when the content leaves.
                if (value != null && value.DockHandler.Pane != null && value.DockHandler.Pane.IsAutoHide)
                    ActiveAutoHideContent = value;
            }
        }

        #endregion
    }
}
