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

        [DefaultValue(TabStyle.VS2005)]
        [Description("Tab标签样式")]
        public TabStyle TabPageStyle { get; set; }

        [DefaultValue(3)]
        [Description("文档标签栏上方的间距")]
        public int DocumentStripGapTop { get; set; }

        [DefaultValue(4)]
        [Description("文档标签上方的间距")]
        public int DocumentTabGapTop { get; set; }

        [DefaultValue(0)]
        [Description("工具窗格标签栏上方的间距")]
        public int ToolWindowStripGapTop { get; set; }

        [DefaultValue(DocumentTabStripLocation.Top)]
        [Description("文档标签栏的位置")]
        public DocumentTabStripLocation DocumentTabStripLocation { get; set; }

        [DefaultValue(false)]
        [Description("是否在标签上显示插件图标")]
        public bool ShowDocumentIcon { get; set; }

        [DefaultValue(true)]
        [Description("是否在标签上显示关闭按钮")]
        public bool ShowDocumentCloseIcon { get; set; }

        [DefaultValue(false)]
        [Description("是否绘制标签边框")]
        public bool ShowTabBorder { get; set; }

        [Description("标签边框颜色")]
        public Color TabBorderBackColor { get; set; }

        [DefaultValue(false)]
        [Description("梯形标签之间是否绘制分隔线")]
        public bool ShowTabSeptalLine { get; set; }

        [Description("梯形标签之间分隔线的颜色")]
        public Color TabSeptalLineColor { get; set; }

        [DefaultValue(false)]
        [Description("标签栏底部是否绘制分隔线")]
        public bool ShowTabStripBottomSeptalLine { get; set; }

        [DefaultValue(1)]
        [Description("标签栏底部分隔线的高度")]
        public int TabStripBottomSeptalLineHeight { get; set; }

        [Description("标签栏底部分隔线的颜色")]
        public Color TabStripBottomSeptalLineBackColor { get; set; }

        [DefaultValue(null)]
        [Description("标签栏背景图片")]
        public Image TabStripBackgroundImage { get; set; }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout TabStripBackgroundImageLayout { get; set; }

        [DefaultValue(null)]
        [Description("活动标签平铺背景图片")]
        public Image ActiveTabTileBackgroundImage { get; set; }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout ActiveTabTileBackgroundImageLayout { get; set; }

        [DefaultValue(null)]
        [Description("活动标签背景图片")]
        public Image ActiveTabBackgroundImage { get; set; }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout ActiveTabBackgroundImageLayout { get; set; }

        [DefaultValue(null)]
        [Description("非活动标签平铺背景图片")]
        public Image InactiveTabTileBackgroundImage { get; set; }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout InactiveTabTileBackgroundImageLayout { get; set; }

        [DefaultValue(null)]
        [Description("非活动标签背景图片")]
        public Image InactiveTabBackgroundImage { get; set; }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout InactiveTabBackgroundImageLayout { get; set; }

        [DefaultValue(null)]
        [Description("梯形活动标签左侧图片")]
        public Image ActiveTabLeftBackgroundImage { get; set; }

        [DefaultValue(null)]
        [Description("梯形活动标签右侧图片")]
        public Image ActiveTabRightBackgroundImage { get; set; }

        [DefaultValue(null)]
        [Description("梯形非活动标签左侧图片")]
        public Image InactiveTabLeftBackgroundImage { get; set; }

        [DefaultValue(null)]
        [Description("梯形非活动标签右侧图片")]
        public Image InactiveTabRightBackgroundImage { get; set; }

        [DefaultValue(null)]
        [Description("标签关闭按钮图片")]
        public Image TabCloseButtonBackgroundImage { get; set; }

        [DefaultValue(null)]
        [Description("鼠标经过时的标签关闭按钮图片")]
        public Image TabCloseButtonMouseOverBackgroundImage { get; set; }

        [DefaultValue(null)]
        [Description("按下时的标签关闭按钮图片")]
        public Image TabCloseButtonMouseClickedBackgroundImage { get; set; }

        [DefaultValue(ImageLayout.None)]
        public ImageLayout TabCloseButtonBackgroundImageLayout { get; set; }

        #endregion

        #region 菜单

        /// <summary>
        /// 所有插件共用的标签页右键菜单，插件使用其副本
        /// </summary>
        [DefaultValue(null)]
        [Description("所有插件共用的标签页右键菜单")]
        public ContextMenuStrip TabPageContextMenu { get; set; }

        public bool TabPageMenuIsNull()
        {
            return TabPageContextMenu == null;
        }

        /// <summary>
        /// 共用菜单的副本：菜单项文字和图片相同，单击时执行原菜单项的单击
        /// </summary>
        public ContextMenuStrip TabPageMenuClone()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (ToolStripItem item in TabPageContextMenu.Items)
            {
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
            base.OnHandleCreated(e);
            if (ShowStripWithoutPlugin && stripPane == null)
            {
                stripPane = new DockPane(this, DockState.Document);
                stripPane.SetContainer(GetDockWindow(DockState.Document), null, DockAlignment.None, 0.5);
                activeDocumentPane = stripPane;
            }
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
            tabClosing = value;
        }

        /// <summary>
        /// 请求全屏
        /// </summary>
        public void OnFullScreenKeyPressed(EventArgs e)
        {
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
        /// 文档区域铺满所在窗体
        /// </summary>
        public void EnterFullScreen(EventArgs e)
        {
            Form form = FindForm();
            DockWindow document = GetDockWindow(DockState.Document);
            if (form == null || document.Parent == form)
                return;
            document.Parent = form;
            document.BringToFront();
        }

        /// <summary>
        /// 文档区域回到面板
        /// </summary>
        public void ExitFullScreen(EventArgs e)
        {
            DockWindow document = GetDockWindow(DockState.Document);
            if (document.Parent == this)
                return;
            document.Parent = this;
            document.SendToBack();
            autoHideStrip.SendToBack();
        }

        #endregion
    }
}
