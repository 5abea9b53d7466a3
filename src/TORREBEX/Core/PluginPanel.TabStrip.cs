/*
 * Holds the panel's tab strip appearance, the shared tab menus, the paint hooks, the empty-strip
 * startup, and full screen and keyboard handling. Every appearance setter goes through
 * SetStripValue, which stores the value and has each pane refresh, so a change appears on all
 * panes at once. The paint events also act as switches: strip code can ask the UseDefault methods
 * whether anyone subscribed and raises each event through its internal On method. Keyboard and
 * mouse input reach the active plugin as panel messages, from ProcessCmdKey through SendShortcut
 * and from the message filter. Full screen moves the document dock window between this panel and
 * its host form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TORREBEX.Core
{
    /// <summary>
    /// 面板的标签栏设置：外观、菜单、绘制事件和全屏
    /// </summary>
    public partial class PluginPanel
    {
        #region 外观

        /// <summary>
        /// These are the backing fields for the appearance properties below. The DefaultValue
        /// attributes on those properties only tell the designer what to leave out when
        /// serializing; they do not initialize these fields.
        /// </summary>
        private TabStyle tabPageStyle;
        private int documentStripGapTop;
        private int documentTabGapTop;
        private int toolWindowStripGapTop;
        private DocumentTabStripLocation documentTabStripLocation;
        private bool showDocumentIcon;
        private bool showDocumentCloseIcon;
        private bool showTabBorder;
        private Color tabBorderBackColor;
        private bool showTabSeptalLine;
        private Color tabSeptalLineColor;
        private bool showTabStripBottomSeptalLine;
        private int tabStripBottomSeptalLineHeight;
        private Color tabStripBottomSeptalLineBackColor;
        private Image tabStripBackgroundImage;
        private ImageLayout tabStripBackgroundImageLayout;
        private Image activeTabTileBackgroundImage;
        private ImageLayout activeTabTileBackgroundImageLayout;
        private Image activeTabBackgroundImage;
        private ImageLayout activeTabBackgroundImageLayout;
        private Image inactiveTabTileBackgroundImage;
        private ImageLayout inactiveTabTileBackgroundImageLayout;
        private Image inactiveTabBackgroundImage;
        private ImageLayout inactiveTabBackgroundImageLayout;
        private Image activeTabLeftBackgroundImage;
        private Image activeTabRightBackgroundImage;
        private Image inactiveTabLeftBackgroundImage;
        private Image inactiveTabRightBackgroundImage;
        private Image tabCloseButtonBackgroundImage;
        private Image tabCloseButtonMouseOverBackgroundImage;
        private Image tabCloseButtonMouseClickedBackgroundImage;
        private ImageLayout tabCloseButtonBackgroundImageLayout;

        /// <summary>
        /// 设置标签栏外观：各窗格的标签栏重新布局并重绘
        /// </summary>
        private void SetStripValue<T>(ref T field, T value)
        {
            // Passing the field by ref lets one generic helper serve int, bool, Color, Image and
            // enum fields alike. The value is stored and every pane is refreshed even when the new
            // value equals the old one, so each assignment relays out all panes.
            field = value;
            foreach (DockPane pane in panes)
                pane.RefreshChanges();
        }

        [DefaultValue(TabStyle.VS2005)]
        [Description("Tab标签样式")]
        public TabStyle TabPageStyle
        {
            get { return tabPageStyle; }
            set { SetStripValue(ref tabPageStyle, value); }
        }

        [DefaultValue(3)]
        [Description("文档标签栏上方的间距")]
        public int DocumentStripGapTop
        {
            get { return documentStripGapTop; }
            set { SetStripValue(ref documentStripGapTop, value); }
        }

        [DefaultValue(4)]
        [Description("文档标签上方的间距")]
        public int DocumentTabGapTop
        {
            get { return documentTabGapTop; }
            set { SetStripValue(ref documentTabGapTop, value); }
        }

        [DefaultValue(0)]
        [Description("工具窗格标签栏上方的间距")]
        public int ToolWindowStripGapTop
        {
            get { return toolWindowStripGapTop; }
            set { SetStripValue(ref toolWindowStripGapTop, value); }
        }

        [DefaultValue(DocumentTabStripLocation.Top)]
        [Description("文档标签栏的位置")]
        public DocumentTabStripLocation DocumentTabStripLocation
        {
            get { return documentTabStripLocation; }
            set { SetStripValue(ref documentTabStripLocation, value); }
        }

        [DefaultValue(false)]
        [Description("是否在标签上显示插件图标")]
        public bool ShowDocumentIcon
        {
            get { return showDocumentIcon; }
            set { SetStripValue(ref showDocumentIcon, value); }
        }

        [DefaultValue(true)]
        [Description("是否在标签上显示关闭按钮")]
        public bool ShowDocumentCloseIcon
        {
            get { return showDocumentCloseIcon; }
            set { SetStripValue(ref showDocumentCloseIcon, value); }
        }

        [DefaultValue(false)]
        [Description("是否绘制标签边框")]
        public bool ShowTabBorder
        {
            get { return showTabBorder; }
            set { SetStripValue(ref showTabBorder, value); }
        }

        [Description("标签边框颜色")]
        public Color TabBorderBackColor
        {
            get { return tabBorderBackColor; }
            set { SetStripValue(ref tabBorderBackColor, value); }
        }

        [DefaultValue(false)]
        [Description("梯形标签之间是否绘制分隔线")]
        public bool ShowTabSeptalLine
        {
            get { return showTabSeptalLine; }
            set { SetStripValue(ref showTabSeptalLine, value); }
        }

        [Description("梯形标签之间分隔线的颜色")]
        public Color TabSeptalLineColor
        {
            get { return tabSeptalLineColor; }
            set { SetStripValue(ref tabSeptalLineColor, value); }
        }

        [DefaultValue(false)]
        [Description("标签栏底部是否绘制分隔线")]
        public bool ShowTabStripBottomSeptalLine
        {
            get { return showTabStripBottomSeptalLine; }
            set { SetStripValue(ref showTabStripBottomSeptalLine, value); }
        }

        [DefaultValue(1)]
        [Description("标签栏底部分隔线的高度")]
        public int TabStripBottomSeptalLineHeight
        {
            get { return tabStripBottomSeptalLineHeight; }
            set { SetStripValue(ref tabStripBottomSeptalLineHeight, value); }
        }

        [Description("标签栏底部分隔线的颜色")]
        public Color TabStripBottomSeptalLineBackColor
        {
            get { return tabStripBottomSeptalLineBackColor; }
            set { SetStripValue(ref tabStripBottomSeptalLineBackColor, value); }
        }

        [DefaultValue(null)]
        [Description("标签栏背景图片")]
        public Image TabStripBackgroundImage
        {
            // The setter stores the Image reference exactly as given.
            get { return tabStripBackgroundImage; }
            set { SetStripValue(ref tabStripBackgroundImage, value); }
        }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout TabStripBackgroundImageLayout
        {
            get { return tabStripBackgroundImageLayout; }
            set { SetStripValue(ref tabStripBackgroundImageLayout, value); }
        }

        [DefaultValue(null)]
        [Description("活动标签平铺背景图片")]
        public Image ActiveTabTileBackgroundImage
        {
            get { return activeTabTileBackgroundImage; }
            set { SetStripValue(ref activeTabTileBackgroundImage, value); }
        }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout ActiveTabTileBackgroundImageLayout
        {
            get { return activeTabTileBackgroundImageLayout; }
            set { SetStripValue(ref activeTabTileBackgroundImageLayout, value); }
        }

        [DefaultValue(null)]
        [Description("活动标签背景图片")]
        public Image ActiveTabBackgroundImage
        {
            get { return activeTabBackgroundImage; }
            set { SetStripValue(ref activeTabBackgroundImage, value); }
        }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout ActiveTabBackgroundImageLayout
        {
            get { return activeTabBackgroundImageLayout; }
            set { SetStripValue(ref activeTabBackgroundImageLayout, value); }
        }

        [DefaultValue(null)]
        [Description("非活动标签平铺背景图片")]
        public Image InactiveTabTileBackgroundImage
        {
            get { return inactiveTabTileBackgroundImage; }
            set { SetStripValue(ref inactiveTabTileBackgroundImage, value); }
        }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout InactiveTabTileBackgroundImageLayout
        {
            get { return inactiveTabTileBackgroundImageLayout; }
            set { SetStripValue(ref inactiveTabTileBackgroundImageLayout, value); }
        }

        [DefaultValue(null)]
        [Description("非活动标签背景图片")]
        public Image InactiveTabBackgroundImage
        {
            get { return inactiveTabBackgroundImage; }
            set { SetStripValue(ref inactiveTabBackgroundImage, value); }
        }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout InactiveTabBackgroundImageLayout
        {
            get { return inactiveTabBackgroundImageLayout; }
            set { SetStripValue(ref inactiveTabBackgroundImageLayout, value); }
        }

        [DefaultValue(null)]
        [Description("梯形活动标签左侧图片")]
        public Image ActiveTabLeftBackgroundImage
        {
            get { return activeTabLeftBackgroundImage; }
            set { SetStripValue(ref activeTabLeftBackgroundImage, value); }
        }

        [DefaultValue(null)]
        [Description("梯形活动标签右侧图片")]
        public Image ActiveTabRightBackgroundImage
        {
            get { return activeTabRightBackgroundImage; }
            set { SetStripValue(ref activeTabRightBackgroundImage, value); }
        }

        [DefaultValue(null)]
        [Description("梯形非活动标签左侧图片")]
        public Image InactiveTabLeftBackgroundImage
        {
            get { return inactiveTabLeftBackgroundImage; }
            set { SetStripValue(ref inactiveTabLeftBackgroundImage, value); }
        }

        [DefaultValue(null)]
        [Description("梯形非活动标签右侧图片")]
        public Image InactiveTabRightBackgroundImage
        {
            get { return inactiveTabRightBackgroundImage; }
            set { SetStripValue(ref inactiveTabRightBackgroundImage, value); }
        }

        [DefaultValue(null)]
        [Description("标签关闭按钮图片")]
        public Image TabCloseButtonBackgroundImage
        {
            get { return tabCloseButtonBackgroundImage; }
            set { SetStripValue(ref tabCloseButtonBackgroundImage, value); }
        }

        [DefaultValue(null)]
        [Description("鼠标经过时的标签关闭按钮图片")]
        public Image TabCloseButtonMouseOverBackgroundImage
        {
            get { return tabCloseButtonMouseOverBackgroundImage; }
            set { SetStripValue(ref tabCloseButtonMouseOverBackgroundImage, value); }
        }

        [DefaultValue(null)]
        [Description("按下时的标签关闭按钮图片")]
        public Image TabCloseButtonMouseClickedBackgroundImage
        {
            get { return tabCloseButtonMouseClickedBackgroundImage; }
            set { SetStripValue(ref tabCloseButtonMouseClickedBackgroundImage, value); }
        }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout TabCloseButtonBackgroundImageLayout
        {
            get { return tabCloseButtonBackgroundImageLayout; }
            set { SetStripValue(ref tabCloseButtonBackgroundImageLayout, value); }
        }

        #endregion

        #region 菜单

        /// <summary>
        /// 所有插件共用的标签页右键菜单，插件使用其副本
        /// </summary>
        [DefaultValue(null)]
        [Description("所有插件共用的标签页右键菜单")]
        public ContextMenuStrip TabPageContextMenu { get; set; }

        /// <summary>
        /// TabPageMenuClone reads TabPageContextMenu.Items with no null check, so callers test this
        /// first.
        /// </summary>
        public bool TabPageMenuIsNull()
        {
            return TabPageContextMenu == null;
        }

        /// <summary>
        /// 共用菜单的副本：菜单项文字和图片相同，单击时执行原菜单项的单击
        /// </summary>
        public ContextMenuStrip TabPageMenuClone()
        {
            // Each call builds a new menu with new items, because in WinForms a ToolStripItem can
            // belong to only one ToolStrip at a time.
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (ToolStripItem item in TabPageContextMenu.Items)
            {
                // The item is copied into a loop-local variable so that each click handler
                // captures its own item rather than a single shared loop variable.
                ToolStripItem source = item;
                if (source is ToolStripSeparator)
                    menu.Items.Add(new ToolStripSeparator());
                else
                    menu.Items.Add(source.Text, source.Image, (s, e) => source.PerformClick());
            }
            return menu;
        }

        /// <summary>
        /// 自定义的折叠菜单，为null时使用默认菜单
        /// </summary>
        [DefaultValue(null)]
        [Description("自定义的折叠下拉菜单")]
        public ContextMenuStrip CustomOverflowMenu { get; set; }

        /// <summary>
        /// The result is null when no custom menu is set, and UseDefaultOverflowMenu is the test
        /// for that case.
        /// </summary>
        public ContextMenuStrip GetCustomOverflowMenu()
        {
            return CustomOverflowMenu;
        }

        public bool UseDefaultOverflowMenu()
        {
            return CustomOverflowMenu == null;
        }

        #endregion

        #region 绘制事件

        [Description("绘制文档标签")]
        public event TabPaintEventHandler DocumentTabPaint;

        [Description("绘制工具窗格标签，处理后不再默认绘制")]
        public event TabPaintEventHandler ToolWindowTabPaint;

        [Description("绘制标签关闭按钮，处理后不再默认绘制")]
        public event PluginPanelPaintEventHandler TabCloseButtonPaint;

        [Description("绘制折叠下拉菜单，处理后不再默认绘制")]
        public event PaintEventHandler OverflowMenuPaint;

        [Description("绘制折叠下拉菜单项，处理后不再默认绘制")]
        public event PaintEventHandler OverflowItemPaint;

        [Description("绘制工具窗格标签栏")]
        public event PaintEventHandler ToolWindowStripPaint;

        /// <summary>
        /// Each UseDefault method is true while its event has no subscriber. DocumentTabPaint and
        /// ToolWindowStripPaint have no such switch.
        /// </summary>
        public bool UseDefaultToolWindowTabPainting()
        {
            return ToolWindowTabPaint == null;
        }

        public bool UseDefaultCloseButtonPainting()
        {
            return TabCloseButtonPaint == null;
        }

        public bool UseDefaultOverflowMenuPainting()
        {
            return OverflowMenuPaint == null;
        }

        public bool UseDefaultOverflowItemPainting()
        {
            return OverflowItemPaint == null;
        }

        internal void OnDocumentTabPaint(object tab, TabPaintEventArgs e)
        {
            // Each On method raises its event only when someone has subscribed, and does nothing
            // otherwise.
            if (DocumentTabPaint != null)
                DocumentTabPaint(tab, e);
        }

        internal void OnToolWindowTabPaint(object tab, TabPaintEventArgs e)
        {
            if (ToolWindowTabPaint != null)
                ToolWindowTabPaint(tab, e);
        }

        internal void OnTabCloseButtonPaint(object tab, PluginPanelPaintEventArgs e)
        {
            if (TabCloseButtonPaint != null)
                TabCloseButtonPaint(tab, e);
        }

        internal void OnOverflowMenuPaint(object sender, PaintEventArgs e)
        {
            if (OverflowMenuPaint != null)
                OverflowMenuPaint(sender, e);
        }

        internal void OnOverflowItemPaint(object sender, PaintEventArgs e)
        {
            if (OverflowItemPaint != null)
                OverflowItemPaint(sender, e);
        }

        internal void OnToolWindowStripPaint(object sender, PaintEventArgs e)
        {
            if (ToolWindowStripPaint != null)
                ToolWindowStripPaint(sender, e);
        }

        #endregion

        #region 无插件时的标签栏

        /// <summary>
        /// 没有插件时是否也显示文档标签栏
        /// </summary>
        [DefaultValue(false)]
        [Description("没有插件时是否也显示文档标签栏")]
        public bool ShowStripWithoutPlugin { get; set; }

        /// <summary>
        /// 面板已就绪，可以显示插件
        /// </summary>
        [Browsable(false)]
        public bool IsShowStripWithoutPlugin { get; private set; }

        /// <summary>
        /// 面板就绪
        /// </summary>
        public event EventHandler ShowStripWithoutPluginCompleted;

        /// <summary>
        /// 句柄创建后面板就绪：设置了无插件也显示标签栏时先建好空的文档窗格
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            // This runs on every handle creation, including when the handle is recreated, and the
            // guards below keep the work from repeating.
            base.OnHandleCreated(e);
            WatchHostForm();
            // The stripPane null check stops a recreated handle from adding a second empty
            // document pane. ShowStripWithoutPlugin only takes effect here if it is set before the
            // handle exists. The empty pane is placed in the document dock window and becomes the
            // active document pane.
            if (ShowStripWithoutPlugin && stripPane == null)
            {
                stripPane = new DockPane(this, DockState.Document);
                stripPane.SetContainer(GetDockWindow(DockState.Document), null, DockAlignment.None, 0.5);
                activeDocumentPane = stripPane;
            }
            // This flag makes the ready event fire only once, even if the handle is created again.
            if (IsShowStripWithoutPlugin)
                return;
            IsShowStripWithoutPlugin = true;
            if (ShowStripWithoutPluginCompleted != null)
                ShowStripWithoutPluginCompleted(this, EventArgs.Empty);
        }

        #endregion

        #region 全屏和快捷键

        /// <summary>
        /// 是否支持F11全屏
        /// </summary>
        [DefaultValue(true)]
        [Description("是否支持F11全屏")]
        public bool EnableF11 { get; set; }

        public event EventHandler<EventArgs> FullScreenRequested;

        public event EventHandler<EventArgs> CancelFullScreenRequested;

        /// <summary>
        /// 在标签栏以外单击
        /// </summary>
        public event EventHandler<EventArgs> OutsideClicked;

        /// <summary>
        /// These methods only read and write the flags: EnterFullScreen and ExitFullScreen do not
        /// touch fullScreen.
        /// </summary>
        public bool IsFullScreen()
        {
            return fullScreen;
        }

        public void SetFullScreen(bool value)
        {
            fullScreen = value;
        }

        public bool IsF11TipPending()
        {
            return f11TipPending;
        }

        public void SetF11TipPending(bool value)
        {
            f11TipPending = value;
        }

        /// <summary>
        /// 标签关闭按钮正被单击
        /// </summary>
        public void SetTabClosing(bool value)
        {
            // This only records the flag, which this file never reads.
            tabClosing = value;
        }

        /// <summary>
        /// 请求全屏
        /// </summary>
        public void OnFullScreenKeyPressed(EventArgs e)
        {
            // This only raises the request; moving the document window is done by EnterFullScreen.
            if (FullScreenRequested != null)
                FullScreenRequested(this, e);
        }

        /// <summary>
        /// 请求退出全屏
        /// </summary>
        public void OnCancelFullScreenKeyPressed(EventArgs e)
        {
            if (CancelFullScreenRequested != null)
                CancelFullScreenRequested(this, e);
        }

        internal void OnOutsideClicked(EventArgs e)
        {
            if (OutsideClicked != null)
                OutsideClicked(this, e);
        }

        /// <summary>
        /// 快捷键（F11、Ctrl+F4、Ctrl+Tab，各自允许时）以0x501消息交给活动插件
        /// </summary>
        internal bool SendShortcut(Keys keyData)
        {
            DockContent content = activeContent as DockContent;
            // Shortcut.CtrlF4 has the same value as Keys.Control | Keys.F4, so the cast compares
            // like with like. Each key counts only while its Enable flag is on.
            bool shortcut = (keyData == Keys.F11 && EnableF11) || (keyData == (Keys)Shortcut.CtrlF4 && EnableCtrlF4) || (keyData == (Keys.Control | Keys.Tab) && EnableCtrlTab);
            // With no active DockContent, or with any other key, returning false lets normal key
            // processing continue.
            if (content == null || !shortcut)
                return false;
            // keyData is sent as the message argument so the plugin can tell which shortcut was
            // pressed.
            content.SendPanelMessage(0x501, (int)keyData);
            return true;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Because of the short-circuit, base processing runs only when SendShortcut did not
            // take the key.
            return SendShortcut(keyData) || base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// 单击：点在插件上时激活插件并给它发0x500消息；不在标签栏上时通知OutsideClicked
        /// </summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            // Only these three message codes are handled, and every other message passes straight
            // through.
            if (m.Msg != 0x201 && m.Msg != 0x204 && m.Msg != 0x207)
                return false;
            // FromChildHandle finds the control that owns the handle, walking up parent windows if
            // needed. Handles that belong to no control are ignored.
            Control control = Control.FromChildHandle(m.HWnd);
            if (control == null)
                return false;
            DockContent content = null;
            bool onStrip = false;
            // The loop walks all the way to the top. Any ancestor that is a DockPaneStripBase
            // marks the click as on the strip, and the nearest DockContent ancestor is the target.
            // Example: for a click in a text box inside a plugin, the plugin is found among the
            // parents and no strip is in the chain, so the plugin is activated and messaged and
            // OutsideClicked also fires.
            for (Control c = control; c != null; c = c.Parent)
            {
                onStrip |= c is DockPaneStripBase;
                if (content == null)
                    content = c as DockContent;
            }
            // A message filter sees clicks for the whole application thread, so contents that
            // belong to other panels are left alone.
            if (content != null && content.DockPanel == this)
            {
                // Activate is called only when the clicked plugin is not already the active one.
                if (activeContent != content)
                    content.DockHandler.Activate();
                content.SendPanelMessage(0x500, 0);
            }
            if (!onStrip)
                OnOutsideClicked(EventArgs.Empty);
            // The filter always returns false, so the message still reaches its control and the
            // filter only observes it.
            return false;
        }

        /// <summary>
        /// 所在窗体切出时，活动插件忽略下一个快捷键
        /// </summary>
        private void WatchHostForm()
        {
            // This is called on every handle creation, and the hostForm check subscribes to
            // Deactivate only once per form. A panel that is not yet on a form does nothing and
            // tries again on the next handle creation.
            Form form = FindForm();
            if (form == null || form == hostForm)
                return;
            hostForm = form;
            // When the form loses activation, the DockContent that is active at that moment gets
            // IsTaskSwitch set.
            form.Deactivate += (s, e) =>
            {
                DockContent content = activeContent as DockContent;
                if (content != null)
                    content.IsTaskSwitch = true;
            };
        }

        /// <summary>
        /// 文档区域铺满所在窗体
        /// </summary>
        public void EnterFullScreen(EventArgs e)
        {
            Form form = FindForm();
            DockWindow document = GetDockWindow(DockState.Document);
            // Nothing happens when there is no host form or the document window is already on it,
            // so repeated calls change nothing.
            if (form == null || document.Parent == form)
                return;
            // Reparenting takes the document window out of the panel's docking. Dock None, the
            // form's client rectangle and anchoring on all four sides keep the window covering the
            // form as it resizes, and BringToFront places it above the form's other controls.
            document.Parent = form;
            document.Dock = DockStyle.None;
            document.Bounds = form.ClientRectangle;
            document.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            document.BringToFront();
        }

        /// <summary>
        /// 文档区域回到面板
        /// </summary>
        public void ExitFullScreen(EventArgs e)
        {
            DockWindow document = GetDockWindow(DockState.Document);
            // If the panel already owns the document window, nothing changes, so repeated calls
            // are harmless.
            if (document.Parent == this)
                return;
            // 铺满的文档窗口在最前，最后停靠，四边的窗口先停靠
            document.Parent = this;
            // The anchor goes back to top-left so the four-side anchoring set by EnterFullScreen
            // does not linger.
            document.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            document.Dock = DockStyle.Fill;
            document.BringToFront();
        }

        #endregion
    }
}
