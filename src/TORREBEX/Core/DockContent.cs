using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TORREBEX.Core
{
    /// <summary>
    /// 可停靠的内容窗体，插件的基类
    /// </summary>
    public class DockContent : Form, IDockContent
    {
        private readonly DockContentHandler dockHandler;

        public DockContent()
        {
            dockHandler = new DockContentHandler(this);
            TopLevel = false;
            ShowTabCloseButton = true;
            PluginContextMenuVisible = new PluginContextMenuVisibleObject();
        }

        [Browsable(false)]
        public DockContentHandler DockHandler
        {
            get { return dockHandler; }
        }

        /// <summary>
        /// 内容唯一标识
        /// </summary>
        [Browsable(false)]
        public string ContentID { get; set; }

        /// <summary>
        /// 插件的Dll
        /// </summary>
        [Browsable(false)]
        public string DllInfo { get; internal set; }

        /// <summary>
        /// 不激活方式显示
        /// </summary>
        [Browsable(false)]
        public bool IsOpenNoActive { get; internal set; }

        [Browsable(false)]
        public PluginPanel DockPanel
        {
            get { return dockHandler.DockPanel; }
        }

        [Browsable(false)]
        public DockPane Pane
        {
            get { return dockHandler.Pane; }
        }

        [Browsable(false)]
        public DockPane FloatPane
        {
            get { return dockHandler.FloatPane; }
        }

        [Browsable(false)]
        public DockState DockState
        {
            get { return dockHandler.DockState; }
        }

        /// <summary>
        /// 是否浮动：设置为true时弹出为浮动窗口，false时停靠回去
        /// </summary>
        [Browsable(false)]
        public bool IsFloat
        {
            get { return dockHandler.IsFloat; }
            set { dockHandler.IsFloat = value; }
        }

        [Browsable(false)]
        public bool IsHidden
        {
            get { return dockHandler.IsHidden; }
            set { dockHandler.IsHidden = value; }
        }

        /// <summary>
        /// 是否显示标签的关闭按钮和关闭菜单
        /// </summary>
        [DefaultValue(true)]
        [Description("是否显示标签的关闭按钮")]
        public bool ShowTabCloseButton { get; set; }

        /// <summary>
        /// 标签页右键菜单
        /// </summary>
        [Browsable(false)]
        public ContextMenuStrip TabPageContextMenuStrip { get; set; }

        /// <summary>
        /// 标签页右键菜单项是否显示
        /// </summary>
        [Description("标签页右键菜单项是否显示")]
        public PluginContextMenuVisibleObject PluginContextMenuVisible { get; set; }

        /// <summary>
        /// 显示时发生异常
        /// </summary>
        [Browsable(false)]
        public bool IsLoadException { get; set; }

        /// <summary>
        /// 窗体已切出，下一次快捷键消息不处理
        /// </summary>
        [Browsable(false)]
        public bool IsTaskSwitch { get; set; }

        /// <summary>
        /// 设置参数之前的原始大小
        /// </summary>
        [Browsable(false)]
        public Size Size0 { get; set; }

        /// <summary>
        /// 关闭：未显示过的内容同样经过关闭事件
        /// </summary>
        public new void Close()
        {
            dockHandler.Close();
        }

        public void Show(PluginPanel dockPanel)
        {
            dockHandler.Show(dockPanel);
        }

        public void Show(PluginPanel dockPanel, DockState dockState)
        {
            dockHandler.Show(dockPanel, dockState);
        }

        public void Show(DockPane pane, IDockContent beforeContent)
        {
            dockHandler.Show(pane, beforeContent);
        }

        public void Show(DockPane pane, DockAlignment alignment, double proportion)
        {
            dockHandler.Show(pane, alignment, proportion);
        }

        public void DockTo(DockPane pane, DockAlignment alignment, double proportion)
        {
            dockHandler.DockTo(pane, alignment, proportion);
        }

        public void ShowNewFloat(PluginPanel dockPanel, Rectangle floatBounds)
        {
            dockHandler.ShowNewFloat(dockPanel, floatBounds);
        }

        /// <summary>
        /// 锁定所在的浮动窗口
        /// </summary>
        public void LockFloatWindow()
        {
            if (Pane != null && Pane.FloatWindow != null)
                Pane.FloatWindow.LockFloatWindowPlugin = true;
        }

        /// <summary>
        /// 解锁所在的浮动窗口
        /// </summary>
        public void UnLockFloatWindow()
        {
            if (Pane != null && Pane.FloatWindow != null)
                Pane.FloatWindow.LockFloatWindowPlugin = false;
        }

        /// <summary>
        /// 设置所在浮动窗口的标题
        /// </summary>
        public void SetFloatWndTitle(string title)
        {
            if (Pane != null && Pane.FloatWindow != null)
                Pane.FloatWindow.SetTitle(title);
        }

        /// <summary>
        /// 在面板中激活
        /// </summary>
        public new void Activate()
        {
            dockHandler.Activate();
        }

        /// <summary>
        /// 打开开始
        /// </summary>
        internal virtual void OnContentOpening()
        {
        }

        /// <summary>
        /// 打开结束
        /// </summary>
        internal virtual void OnContentOpend()
        {
        }

        /// <summary>
        /// 停靠状态改变
        /// </summary>
        protected virtual void OnDockStateChanged(EventArgs e)
        {
        }

        internal void RaiseDockStateChanged()
        {
            OnDockStateChanged(EventArgs.Empty);
        }

        /// <summary>
        /// 把面板的消息（0x500单击，0x501快捷键）交给窗体的消息处理
        /// </summary>
        internal void SendPanelMessage(int msg, int wParam)
        {
            Message m = Message.Create(IsHandleCreated ? Handle : IntPtr.Zero, msg, (IntPtr)wParam, IntPtr.Zero);
            WndProc(ref m);
        }

        void IDockContent.OnActivated(EventArgs e)
        {
            OnActivated(e);
        }

        void IDockContent.OnDeactivate(EventArgs e)
        {
            OnDeactivate(e);
        }
    }
}
