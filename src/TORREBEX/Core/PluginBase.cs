/*
 * Base class for docked plugins. It places the plugin in a docking panel, raises plugin-level
 * events around opening, switching, floating and closing, and records a load status that repaints
 * the title when it changes. ShowPlugin chooses a target pane or float rectangle, then wraps the
 * placement between OnContentOpening and OnContentOpend; the second of these runs OnInit, raises
 * PluginOpened and sets the status to 1. Every pane that becomes active is recorded once in
 * mSubscribedPanes, and its content-switch callbacks are filtered down to this plugin's own
 * activation events; OnClosed unhooks them. Parameters handed in through SetParams are read back
 * by type, and WndProc handles two custom messages for menu hiding and keyboard shortcuts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TORREBEX.Log;

namespace TORREBEX.Core
{
    /// <summary>
    /// 此基类主要定义了插件的打开、关闭、切换状态、浮动、停靠等状态及事件
    /// 开发者开发的插件一定要继承此基类
    /// </summary>
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class PluginBase : DockContent
    {
        /// <summary>
        /// 插件传入的参数
        /// </summary>
        [Browsable(false)]
        [Description("插件参数数组")]
        public IList<Object> InnerParams { get; private set; }

        /// <summary>
        /// 插件dll名称
        /// </summary>
        [Description("Dll名称")]
        [Browsable(false)]
        public String DllName { get { return this.DllInfo; } internal set { this.DllInfo = value; } }

        /// <summary>
        /// 插件的类全名
        /// </summary>
        [Description("插件的类全名，命名空间.类名")]
        [Browsable(false)]
        public String ClassFullName { get; internal set; }

        /// <summary>
        /// 插件的ID，此ID是插件的唯一标志，框架依据此ID关联插件
        /// </summary>
        [Browsable(false)]
        [Description("获取插件ID，插件的唯一ID")]
        public String PluginID { get { return this.ContentID; } set { this.ContentID = value; } }

        /// <summary>
        /// 获取的插件是否是拖出状态
        /// </summary>
        [Browsable(false)]
        [Description("插件是否为拖出状态")]
        public bool IsDragged { get { return IsFloat; } }

        /// <summary>   
        /// 插件加载状态
        /// 1 插件加载完成状态
        /// 2 插件加载异常状态
        /// </summary>
        public int PluginStatusFlag
        {
            get
            {
                return mPluginStatusFlag;
            }

            // Setting the flag logs a message for status 1 or 2. When the status moves from a
            // nonzero value to a different one, the setter also repaints the pane so the title can
            // reflect the new state.
            set
            {
                // The previous value is kept so the repaint happens only on a real change. For
                // example, 1 to 2 repaints, while 0 to 1 or 1 to 1 does not.
                int oldValue = mPluginStatusFlag;

                mPluginStatusFlag = value;

                if (mPluginStatusFlag == 1)
                    UcfContext.LogInfo("插件状态改变，插件加载完成！");

                if (mPluginStatusFlag == 2)
                    UcfContext.LogInfo("插件状态改变，插件加载异常！");

                if (oldValue != 0 && oldValue != mPluginStatusFlag)
                {
                    UcfContext.LogInfo("插件状态改变，重绘制插件标题");
                    // A plugin that has no pane yet has nothing to repaint, so the refresh is
                    // skipped.
                    if (Pane != null)
                        Pane.Refresh();
                    UcfContext.LogInfo("插件状态改变，插件标题重绘制完成");
                }
            }
        }

        /// <summary>   
        /// 获取插件是否是激活状态
        /// </summary>
        [Browsable(false)]
        public bool IsActivated { get; private set; }

        /// <summary>
        /// 设置事件
        /// </summary>
        protected event Action<IEnumerable<object>> EventParamsSet;

        /// <summary>
        /// 插件打开开始事件
        /// </summary>
        [Description("插件打开开始事件")]
        public event EventHandler PluginOpening;

        /// <summary>
        /// 插件打开结束事件
        /// </summary>
        [Description("插件打开结束事件")]
        public event EventHandler PluginOpened;

        /// <summary>
        /// 插件标题
        /// </summary>
        [Description("插件标题")]
        public String PluginTitle { get { if (mMethodInvokeLisener != null) { object retvalue = mMethodInvokeLisener("PluginTitle_get"); return retvalue as string; } else return base.Text; } set { if (mMethodInvokeLisener != null) { object retvalue = mMethodInvokeLisener("PluginTitle_set", value); } else base.Text = value; } }

        /// <summary>
        /// 插件标题
        /// </summary>
        [Description("插件标题")]
        public override string Text { get { return this.PluginTitle; } set { this.PluginTitle = value; } }

        /// <summary>
        /// 插件类型
        /// </summary>
        [DefaultValue(PluginType.WpfPlugin)]
        [Browsable(false)]
        internal PluginType PluginKind { get; set; }

        /// <summary>
        /// 默认构造
        /// </summary>
        public PluginBase()
        {
            // Both the old and the new value are 0 here, so the setter neither logs nor repaints
            // during construction.
            this.PluginStatusFlag = 0;
            // The list must exist before any pane-activation callback arrives, because
            // OnDockPaneActived searches it.
            this.mSubscribedPanes = new List<DockPane>();
            // Inside a designer host, the global pane listener and the Load hookup are both
            // skipped, so no runtime wiring runs in the form designer.
            if (!DesignMode)
            {
                // Each pane that becomes active is reported to OnDockPaneActived, which subscribes
                // this plugin to that pane's content-switch callbacks the first time it sees the
                // pane.
                DockHandler.AddDockPaneActivedListeners(new Action<DockPane>(OnDockPaneActived));
                // The tab context menu is built when the form loads, not in the constructor.
                Load += new EventHandler(PluginBase_Load);
            }
        }

        /// <summary>
        /// 插件开始初始化事件，触发时机为插件第一次打开前，此时插件的参数已经被传入
        /// </summary>
        protected virtual void OnInit()
        {
            // Called from OnContentOpend after placement has succeeded, and also reachable by name
            // through InvokePluginBaseMethod; nothing is done in design mode.
            if (!DesignMode)
            {
                InitMethodInvokeLisener();
            }
        }

        /// <summary>
        /// 是否处于设计时状态
        /// </summary>
        protected bool DesignMode
        {
            // Checks the license usage mode and the process name instead of a site, so it gives an
            // answer even when read from the constructor.
            get
            {
                bool retValue = false;
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                {
                    retValue = true;
                }
                else if (Process.GetCurrentProcess().ProcessName.ToUpper().Equals("DEVENV"))
                {
                    // A host process named devenv, compared after upper-casing so case does not
                    // matter, is also treated as design time.
                    retValue = true;
                }
                return retValue;
            }
        }

        private void InitMethodInvokeLisener()
        {
        }

        /// <summary>
        /// 加载tab页菜单
        /// </summary>
        protected virtual void LoadTabMenuStrip()
        {

            // Builds the tab's right-click menu. Entries switched on in PluginContextMenuVisible
            // are added as new items after any items already in the strip taken from the panel's
            // tab menu.
            try
            {
                // Keys are the menu captions and values their click handlers; each caption is
                // added at most once.
                Dictionary<String, EventHandler> tabMenusDic = new Dictionary<string, EventHandler>();

                if (this.PluginContextMenuVisible.CloseThisMenuVisible)
                    tabMenusDic.Add("关闭此窗口", OnCloseThisMenuClick);

                if (this.PluginContextMenuVisible.CloseAllMenuExceptThisVisible)
                    tabMenusDic.Add("关闭除此窗口以外的所有窗口", OnCloseOthersMenuClick);

                // This entry closes all plugins through the shared plugin operator rather than
                // through this instance.
                if (this.PluginContextMenuVisible.CloseAllMenuVisible)
                    tabMenusDic.Add("关闭所有窗口", delegate { UcfContext.PluginOper.CloseAll(); });

                if (this.PluginContextMenuVisible.PupMenuAndMaximumVisible)
                    tabMenusDic.Add("弹出当窗口并最大化", OnFloatMaximizeMenuClick);

                ContextMenuStrip tmpcms = null;

                // When the panel has a non-empty tab menu, the strip returned by TabPageMenuClone
                // receives this plugin's entries, so the panel's items come first.
                if (this.DockPanel != null)
                    if (!this.DockPanel.TabPageMenuIsNull())
                        tmpcms = this.DockPanel.TabPageMenuClone();

                // With no panel, or an empty panel menu, a fresh strip holds only this plugin's
                // entries.
                if (tmpcms == null)
                    tmpcms = new ContextMenuStrip();

                foreach (KeyValuePair<String, EventHandler> vp in tabMenusDic)
                {
                    var tsmi = new ToolStripMenuItemEx(vp.Key);
                    tsmi.Click += vp.Value;
                    tmpcms.Items.Add(tsmi);
                }

                // Assigning replaces whatever strip was set before, each time Load fires.
                this.TabPageContextMenuStrip = tmpcms;
            }
            catch (Exception ex)
            {
                // Any failure while building the menu is rethrown as a PluginException with the
                // original exception inside.
                throw new PluginException(Strings.Plugin_PluginBase_LoadTabMenuStripException, ex);
            }
        }

        /// <summary>
        /// Places this plugin in the panel. It can float centred on the primary screen, sit next to
        /// the content named by precContentID, join the first visible docked non-tool pane when a
        /// document is asked for, or dock by the mapped state. Opening and opened hooks wrap the
        /// whole placement.
        /// </summary>
        internal void ShowPlugin(PluginPanel dockPanel, string precContentID = null, DockDirection dockDirection = DockDirection.None, bool isFloat = false)
        {
            try
            {
                // If the panel's strip is not ready yet, showing is deferred: a handler repeats
                // this same call once the strip-without-plugins display completes.
                if (!dockPanel.IsShowStripWithoutPlugin)
                {
                    dockPanel.ShowStripWithoutPluginCompleted += (ee, oo) =>
                      {
                          var openedpligs = UcfContext.PluginOper.GetOpendPlugins();

                          // The retry is dropped when an open plugin already has this PluginID, so
                          // a plugin opened in the meantime is not shown a second time.
                          if (openedpligs != null && openedpligs.Count(p=>p.PluginID.Equals(this.PluginID))>0)
                              return;

                          // The retry goes through the panel form's Invoke, so it runs on that
                          // form's UI thread whichever thread raised the completion event.
                          dockPanel.FindForm().Invoke(new Action(() =>
                              {
                                  this.ShowPlugin(dockPanel, precContentID, dockDirection, isFloat);
                              }));
                      };
                    // Nothing else happens now; PluginOpening is not raised until the deferred
                    // retry runs.
                    return;
                }

                // pane stays null unless one of the cases below finds a target; content is the
                // existing neighbour passed to Show(pane, content).
                DockPane pane = null;
                IDockContent content = null;
                OnContentOpening();//插件打开开始

                if (isFloat)
                {
                    Rectangle a = Screen.PrimaryScreen.Bounds;
                    // Centres the plugin's current size on the primary screen. For example, a
                    // 1920x1080 screen and an 800x600 plugin give a rectangle at (560, 240).
                    Rectangle b = new Rectangle(a.Width / 2 - this.Width / 2, a.Height / 2 - this.Height / 2, this.Width, this.Height);
                    this.ShowNewFloat(dockPanel, b);
                }
                else
                {
                    //第一种情形，如果需要显示在某已存在插件的下侧、上侧、左侧、右侧
                    if (!string.IsNullOrWhiteSpace(precContentID))
                    {
                        // Contents are matched by ContentID; an unknown ID leaves pane null and
                        // lets the next case run.
                        content = dockPanel.Contents.FirstOrDefault(s => s.ContentID == precContentID);
                        if (content != null)
                            pane = content.DockHandler.Pane;
                    }

                    //第二种情形,默认在树形节点显示面板下侧显示
                    if (pane == null && CoreUtils.DockHelpers.ToDockState(dockDirection) == DockState.Document)
                    {
                        //如果存在非隐藏、非浮动、非标签样式的面板，则说明存在树形导航类面板,该面板一般为垂直停靠的
                        var tmppane = dockPanel.Panes.FirstOrDefault(p => !p.IsHidden && !p.IsFloat && p.Appearance != DockPane.AppearanceStyle.ToolWindow);
                        // When several panes qualify, the first one in Panes order is taken.
                        if (tmppane != null)
                            pane = tmppane;
                    }

                    if (pane != null)
                    {
                        //此处应该判断pane的状态，因为pane的状态会随着插件的状态可能更改，比如说如果插件的pane是autohide状态，
                        //则需要将pane的状态重新显示设置为正常状态，不设置的话，可能出现异常。
                        switch (pane.DockState)
                        {
                            // Each auto-hide state is switched to its pinned counterpart; any
                            // other state is left unchanged.
                            case DockState.DockBottomAutoHide:
                                pane.DockState = DockState.DockBottom;
                                break;
                            case DockState.DockTopAutoHide:
                                pane.DockState = DockState.DockTop;
                                break;
                            case DockState.DockLeftAutoHide:
                                pane.DockState = DockState.DockLeft;
                                break;
                            case DockState.DockRightAutoHide:
                                pane.DockState = DockState.DockRight;
                                break;
                            default:
                                break;
                        }

                        // With no direction, or when the pane shows no contents, the plugin is
                        // added to that pane through Show(pane, content).
                        if (dockDirection == DockDirection.None || pane.DisplayingContents.Count <= 0)
                            Show(pane, content);
                        else
                        {
                            // A side direction aimed at a document-style pane docks the plugin to
                            // that side of the whole panel instead. Otherwise the found pane is
                            // split on the requested side at a proportion of 0.5.
                            if (CoreUtils.DockHelpers.ToDockState(dockDirection) != DockState.Document && pane.Appearance == DockPane.AppearanceStyle.Document)
                                this.Show(dockPanel, CoreUtils.DockHelpers.ToDockState(dockDirection));
                            else
                                Show(pane, CoreUtils.DockHelpers.ToDockAlignment(dockDirection), 0.5);//显示在此插件所在碎片的某个位置
                        }
                    }
                    else
                    {
                        // When no target pane was found, a Document direction opens the plugin as
                        // a document and any other direction docks it by the mapped state.
                        if (CoreUtils.DockHelpers.ToDockState(dockDirection) == DockState.Document)
                            this.Show(dockPanel);
                        else
                            this.Show(dockPanel, CoreUtils.DockHelpers.ToDockState(dockDirection));
                    }

                }

                // This is reached only when placement did not throw.
                this.IsOpenNoActive = false;
                // Because this runs only after a successful placement, status 1 is set only for
                // plugins that actually showed.
                OnContentOpend(); //插件打开结束
            }
            catch (Exception ex)
            {
                // On failure the plugin is marked as a load exception before the error is
                // rethrown.
                IsLoadException = true;
                // Under any document style other than DockingMdi, the half-opened plugin is marked
                // ready to close and the panel is laid out again.
                if (DockPanel != null && DockPanel.DocumentStyle != DocumentStyle.DockingMdi)
                    RefreshPluginDocStyle();

                throw new PluginException(Strings.Plugin_PluginBase_ShowPluginException, ex);
            }
        }

        /// <summary>
        /// Marks the dock handler ready to close, then forces the panel to perform layout with that
        /// state; does nothing when there is no handler.
        /// </summary>
        private void RefreshPluginDocStyle()
        {
            if (this.DockHandler != null)
            {
                this.DockHandler.SetPluginReadyToClose();
                this.DockPanel.PerformLayout();
            }
        }

        /// <summary>
        /// 插件打开开始
        /// </summary>
        /// <param name="e">事件的参数</param>
        protected virtual void OnPluginOpening(EventArgs e)
        {
            // Raised from OnContentOpening, or directly through InvokePluginBaseMethod.
            if (PluginOpening != null)
                PluginOpening(this, e);
        }

        /// <summary>
        /// 插件打开结束
        /// </summary>
        /// <param name="e">事件的参数</param>
        protected virtual void OnPluginOpened(EventArgs e)
        {
            if (PluginOpened != null)
            {
                PluginOpened(this, e);
            }
        }

        /// <summary>
        /// 插件打开
        /// </summary>
        internal override void OnContentOpend()
        {
            // Order matters. Base bookkeeping runs first, then OnInit, then the PluginOpened
            // event, and only then status 1, which logs and may repaint the title.
            base.OnContentOpend();
            OnInit();
            OnPluginOpened(new EventArgs());
            UcfContext.LogInfo("插件第一次打开结束！");
            this.PluginStatusFlag = 1;

        }

        /// <summary>
        /// 插件打开开始
        /// </summary>
        internal override void OnContentOpening()
        {
            // Base work runs before subscribers of PluginOpening are notified.
            base.OnContentOpening();
            OnPluginOpening(new EventArgs());
        }

        /// <summary>
        /// 插件切出开始事件,插件关闭的时候，不触发此事件
        /// </summary>
        [Description("插件切出开始事件,插件关闭的时候，不触发此事件")]
        public event PluginOperEventHandler PluginDeactiving;

        /// <summary>
        /// 插件切出结束事件
        /// </summary>
        [Description("插件切出结束事件")]
        public event EventHandler PluginDeactived;

        /// <summary>
        /// 插件切入事件
        /// </summary>
        [Description("插件切入结束事件")]
        public event EventHandler PluginActived;

        /// <summary>
        /// Pane callbacks fire for any content in a subscribed pane. This and the next two window
        /// handlers act only when the content is this plugin's own.
        /// </summary>
        private void OnDockPanelWindowDeactiving(IDockContent content, PluginOperEventArgs e)
        {
            if (DockHandler.Content == content)
            {
                OnPluginDeactiving(e);
            }
        }

        /// <summary>
        /// 切出此插件
        /// </summary>
        /// <param name="e">事件的参数</param>
        protected virtual void OnPluginDeactiving(PluginOperEventArgs e)
        {
            if (PluginDeactiving != null)
            {
                PluginDeactiving(this, e);
            }
        }

        private void OnDockPanelWindowDeactived(IDockContent content, EventArgs e)
        {
            if (this.DockHandler.Content == content)
            {
                OnPluginDeactived(e);
                // IsActivated is cleared after the PluginDeactived handlers run, so those handlers
                // still see it as true.
                this.IsActivated = false;
            }
        }

        /// <summary>
        /// 切出此插件
        /// </summary>
        /// <param name="e">事件的参数</param>
        protected virtual void OnPluginDeactived(EventArgs e)
        {
            if (PluginDeactived != null)
            {
                PluginDeactived(this, e);
            }
        }

        private void OnDockPanelWindowActived(IDockContent content, EventArgs e)
        {
            if (this.DockHandler.Content == content)
            {
                OnPluginActived(e);
                // Set after the PluginActived handlers run, so those handlers see the previous
                // value.
                this.IsActivated = true;
            }
        }
        /// <summary>
        /// 切入此插件
        /// </summary>
        /// <param name="e">事件的参数</param>
        protected virtual void OnPluginActived(EventArgs e)
        {
            // The log entry and the title repaint are nested inside the subscriber check.
            if (PluginActived != null)
            {
                PluginActived(this, e);
                UcfContext.LogInfo("插件切入结束！");
                if (this.Pane != null)
                {
                    // The title pane is repainted only once the status flag is no longer 0.
                    if (this.PluginStatusFlag != 0)
                    {
                        this.Pane.Refresh();
                        UcfContext.LogInfo("插件切入过程中，重绘制标题面板！");
                    }
                }

            }
        }

        /// <summary>
        /// 插件浮动事件
        /// </summary>
        [Description("插件浮动事件")]
        public event EventHandler PluginFloated;

        /// <summary>
        /// Raises PluginFloated whenever a dock-state change leaves the plugin floating.
        /// </summary>
        protected override void OnDockStateChanged(EventArgs e)
        {
            base.OnDockStateChanged(e);
            if (this.IsFloat)
            {
                this.OnPluginFloated(e);
            }
        }

        /// <summary>
        /// 插件浮动
        /// </summary>
        /// <param name="e">事件的参数</param>
        protected virtual void OnPluginFloated(EventArgs e)
        {
            if (PluginFloated != null)
            {
                PluginFloated(this, e);
            }
        }

        /// <summary>
        /// 插件关闭开始
        /// </summary>
        [Description("插件关闭开始事件")]
        public event PluginOperEventHandler PluginClosing;

        /// <summary>
        /// 插件关闭结束
        /// </summary>
        [Description("插件关闭结束事件")]
        public event EventHandler PluginClosed;

        /// <summary>
        /// Sealed, so subclasses take part in closing through OnPluginClosing. The cancel flag is
        /// copied into PluginOperEventArgs and back, so a PluginClosing handler that sets Cancel
        /// stops the close; Ctrl+F4 and the close menu both pass through here.
        /// </summary>
        protected sealed override void OnClosing(CancelEventArgs e)
        {
            PluginOperEventArgs args = new PluginOperEventArgs(e.Cancel);
            OnPluginClosing(args);
            e.Cancel = args.Cancel;
            // The base call comes after the plugin handlers, so subscribers to the form's own
            // Closing event see the final Cancel value.
            base.OnClosing(e);
        }

        /// <summary>
        /// 插件关闭开始
        /// </summary>
        /// <param name="e">事件的参数</param>
        protected virtual void OnPluginClosing(PluginOperEventArgs e)
        {
            if (PluginClosing != null)
            {
                PluginClosing(this, e);
            }
        }

        /// <summary>
        /// 插件正常关闭标志，当父窗口关闭的时候，需要触发子窗口的关闭事件，此标志表示子插件是否已经得到了完整触发，
        /// 这样当OnClose事件时，也得触发插件关闭事件，判断标志位，防止重复触发插件关闭事件
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        internal bool IsClosed { get; set; }

        /// <summary>
        /// Sealed. PluginClosed is raised after the base Closed processing, then this plugin
        /// unhooks from every pane it subscribed to.
        /// </summary>
        protected sealed override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            OnPluginClosed(e);
            // 关闭后从到过的窗格上移除切换处理，窗格不再引用此插件
            foreach (DockPane pane in mSubscribedPanes)
            {
                pane.RemoveParentContentActived(new Action<IDockContent, EventArgs>(OnPaneContentActived));
                pane.RemoveParentContentDeactiving(new Action<IDockContent, PluginOperEventArgs>(OnPaneContentDeactiving));
                pane.RemoveParentContentDeactived(new Action<IDockContent, EventArgs>(OnPaneContentDeactived));
            }
            // Emptied so that after closing the list refers to no panes.
            mSubscribedPanes.Clear();
            // Set last, after the handlers have run and the panes are unhooked.
            IsClosed = true;
        }

        /// <summary>
        /// 插件关闭结束
        /// </summary>
        /// <param name="e">事件的参数</param>
        protected virtual void OnPluginClosed(EventArgs e)
        {
            if (PluginClosed != null)
            {
                PluginClosed(this, e);
            }
        }

        /// <summary>
        /// 用于给插件上传参数，此方法被系统PluginOper的内部调用，
        /// 插件可以重写此方法，并保存传入参数，以供插件使用
        /// </summary>
        /// <param name="innerParams">插件的参数，为一系列的对象类型</param>
        public virtual void SetParams(object[] innerParams)
        {
            // The list is created on first use and reused; every call replaces its previous
            // contents.
            if (InnerParams == null)
                InnerParams = new List<object>();

            InnerParams.Clear();

            // A null argument leaves the list empty, and EventParamsSet is not raised.
            if (innerParams == null)
                return;

            foreach (var item in innerParams)
            {
                InnerParams.Add(item);
            }

            // Subscribers receive the InnerParams list object itself.
            if (EventParamsSet != null)
            {
                this.EventParamsSet(this.InnerParams);
            }
        }

        /// <summary>
        /// 获取插件参数集合
        /// </summary>
        /// <typeparam name="T">泛型类型</typeparam>
        /// <returns>参数集合</returns>
        protected virtual IEnumerable<T> GetParams<T>()
        {
            // Returns null before SetParams has ever run. After that, the result is a list that is
            // empty when nothing matches.
            if (this.InnerParams == null)
                return null;

            List<T> tmpParams = new List<T>();

            foreach (var item in this.InnerParams)
            {
                // Null entries are skipped, and matching checks the runtime type of each entry
                // with InheritsFrom.
                if (item != null && CoreUtils.DockHelpers.InheritsFrom(item.GetType(), typeof(T)))
                {
                    tmpParams.Add((T)item);
                }
            }

            return tmpParams;
        }

        /// <summary>
        /// 获取插件参数
        /// </summary>
        /// <typeparam name="T">泛型类型</typeparam>
        /// <returns>参数</returns>
        protected virtual T GetParam<T>()
        {
            if (this.InnerParams == null)
                return default(T);

            // Only the first match in list order is returned.
            var parama = this.InnerParams.FirstOrDefault(s => s != null && CoreUtils.DockHelpers.InheritsFrom(s.GetType(), typeof(T)));
            // For a value-type T with no match, default(T) such as 0 is returned, so a missing
            // parameter cannot be told apart from a stored default.
            if (parama == null)
                return default(T);

            return (T)parama;
        }

        /// <summary>
        /// 拦截控件字符事件
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // Base processing runs first; the two custom messages are handled after it.
            base.WndProc(ref m);
            // Hides the tab menu and any visible overflow menu on hosted tab strips across all
            // panes of the panel.
            if (m.Msg == 0x500)
            {
                //如果点击了此插件，插入菜单等菜单需要隐藏
                if (TabPageContextMenuStrip != null)
                {
                    if (TabPageContextMenuStrip.Visible)
                    {
                        TabPageContextMenuStrip.Visible = false;
                    }

                    foreach (var item in DockPanel.Panes)
                    {
                        if (item.TabStripControl() is DockingUi.HostedForm)
                        {
                            // Strips that are disposed or being disposed are skipped before their
                            // overflow menu is touched.
                            if (item.TabStripControl() != null && !item.TabStripControl().Disposing && !item.TabStripControl().IsDisposed)
                            {
                                var istripClose = item.TabStripControl() as DockingUi.HostedForm;
                                if (istripClose != null)
                                    if (!istripClose.IsDisposed)
                                        if (istripClose.OverflowMenu().Visible)
                                            istripClose.OverflowMenu().Visible = false;
                            }
                        }
                    }
                }

            }
            else if (m.Msg == 0x501)//快捷键响应消息
            {

                //如果IsTaskSwitch为true的话，说明切出了窗体，此时插件不应该触发响应快捷键消息
                if (this.IsTaskSwitch)
                {
                    // The flag is consumed here: the first shortcut message after a task switch is
                    // dropped and the flag is reset.
                    this.IsTaskSwitch = false;
                    return;
                }

                PluginPanel dockPanel = DockPanel;
                // WParam carries the key code. F11 toggles full screen, but only when the panel
                // enables it.
                if (m.WParam.ToInt32() == (int)(Keys.F11))
                {
                    if (dockPanel.EnableF11)
                    {
                        if (dockPanel.IsFullScreen())
                            dockPanel.OnCancelFullScreenKeyPressed(new EventArgs());
                        else
                            dockPanel.OnFullScreenKeyPressed(new EventArgs());
                    }
                }
                else if ((int)m.WParam == (int)(Shortcut.CtrlF4))
                {
                    // Ctrl+F4 goes through Close, so a PluginClosing handler can still cancel it.
                    if (dockPanel.EnableCtrlF4)
                    {
                        Close();
                    }
                }
                else if ((int)m.WParam == (int)(Keys.Control | Keys.Tab))
                {
                    // Ctrl+Tab selects the next content in the panel's active pane, which need not
                    // be the pane holding this plugin.
                    if (dockPanel.EnableCtrlTab)
                    {
                        if (dockPanel.ActivePane != null)
                        {
                            dockPanel.ActivePane.SelectNextContent();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 获取当前窗口中，可显示的插件ID
        /// </summary>
        /// <returns></returns>
        internal List<string> GetFloatingPluginIds()
        {
            // Returns null when this plugin is not floating.
            if (!this.IsFloat)
                return null;

            try
            {
                Form form = null;
                //注意，插件中只有浮动窗口时，插件面板的find才能找到form，否则无法找到窗口
                form = this.Pane.FindForm();

                // The pane's form is used as a FloatWindow, and IDs are gathered across all of its
                // visible nested panes.
                FloatWindow floatWindow = form as FloatWindow;

                List<string> tmpidlist = new List<string>();
                foreach (var item in floatWindow.VisibleNestedPanes)
                {
                    foreach (var idoc in item.Contents)
                    {
                        DockContentHandler handler = idoc.DockHandler;
                        // A content is listed only if it is floating, not ready to close, not
                        // hidden, and its form is neither disposing nor disposed.
                        if (handler.IsFloat && !handler.IsReadyToClose() && !handler.IsHidden && !handler.Form.Disposing && !handler.Form.IsDisposed)
                        {
                            tmpidlist.Add(idoc.ContentID);
                        }
                    }
                }

                return tmpidlist;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a PluginException with the original exception inside.
                throw new PluginException(Strings.Plugin_PluginBase_GetCurWndPluginsException, ex);
            }
        }

        //***************动态反射调用相关开始************************************************

        /// <summary>
        /// 动态反射调用插件类方法
        /// </summary>
        /// <param name="methodName">方法调用名称</param>
        /// <param name="param">方法参数数组</param>
        public void InvokePluginBaseMethod(string methodName, params object[] param)
        {
            // Dispatches a hook by name. Unknown names, and calls with no first argument, do
            // nothing. An argument of the wrong type reaches the hook as null because of the
            // as-cast.
            switch (methodName)
            {
                case "OnInit":
                    {
                        this.OnInit();
                        break;
                    }
                case "OnPluginOpening":
                    {
                        if (param.Length > 0)
                        {
                            EventArgs args = param[0] as EventArgs;
                            this.OnPluginOpening(args);
                        }
                        break;
                    }
                case "OnPluginOpened":
                    {
                        if (param.Length > 0)
                        {
                            EventArgs args = param[0] as EventArgs;
                            this.OnPluginOpened(args);
                        }
                        break;
                    }
                case "OnPluginDeactiving":
                    {
                        if (param.Length > 0)
                        {
                            PluginOperEventArgs args = param[0] as PluginOperEventArgs;
                            this.OnPluginDeactiving(args);
                        }
                        break;
                    }
                case "OnPluginDeactived":
                    {
                        if (param.Length > 0)
                        {
                            EventArgs args = param[0] as EventArgs;
                            this.OnPluginDeactived(args);
                        }
                        break;
                    }
                case "OnPluginActived":
                    {
                        if (param.Length > 0)
                        {
                            EventArgs args = param[0] as EventArgs;
                            this.OnPluginActived(args);
                        }
                        break;
                    }
                case "OnPluginFloated":
                    {
                        if (param.Length > 0)
                        {
                            EventArgs args = param[0] as EventArgs;
                            this.OnPluginFloated(args);
                        }
                        break;
                    }
                case "OnPluginClosing":
                    {
                        if (param.Length > 0)
                        {
                            PluginOperEventArgs args = param[0] as PluginOperEventArgs;
                            this.OnPluginClosing(args);
                        }
                        break;
                    }
                case "OnPluginClosed":
                    {
                        if (param.Length > 0)
                        {
                            EventArgs args = param[0] as EventArgs;
                            this.OnPluginClosed(args);
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 插件方法调用监听接口
        /// </summary>
        private event MethodInvokeLisener mMethodInvokeLisener;

        /// <summary>
        /// 添加插件方法调用监听器
        /// </summary>
        /// <param name="methodInvokeLisener">插件方法调用监听器</param>
        public void AddEventHandler(MethodInvokeLisener methodInvokeLisener)
        {
            // Null listeners are ignored. Once any listener is attached, PluginTitle and Text
            // reads and writes are routed to it under the names PluginTitle_get and
            // PluginTitle_set instead of using the base Text.
            if (methodInvokeLisener != null)
                mMethodInvokeLisener += methodInvokeLisener;
        }

        //***************动态反射调用相关结束************************************************

        private void OnDockPaneActived(DockPane pane)
        {
            // Each pane is subscribed at most once per plugin, and it is recorded so OnClosed can
            // unhook it.
            var finddefaultpane = mSubscribedPanes.FirstOrDefault(s => s.Equals(pane));
            if (finddefaultpane == null)
            {
                mSubscribedPanes.Add(pane);
                pane.AddParentContentActived(new Action<IDockContent, EventArgs>(OnPaneContentActived));
                pane.AddParentContentDeactiving(new Action<IDockContent, PluginOperEventArgs>(OnPaneContentDeactiving));
                pane.AddParentContentDeactived(new Action<IDockContent, EventArgs>(OnPaneContentDeactived));
            }
        }

        /// <summary>
        /// These three adapters give the pane callbacks targets with the delegate shapes the pane
        /// expects, and forward to the content-filtered window handlers.
        /// </summary>
        private void OnPaneContentActived(IDockContent content, EventArgs e)
        {
            OnDockPanelWindowActived(content, e);
        }

        private void OnPaneContentDeactiving(IDockContent content, PluginOperEventArgs e)
        {
            OnDockPanelWindowDeactiving(content, e);
        }

        private void OnPaneContentDeactived(IDockContent content, EventArgs e)
        {
            OnDockPanelWindowDeactived(content, e);
        }

        /// <summary>
        /// 加载/重新加载，右键菜单加载内容处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PluginBase_Load(object sender, EventArgs e)
        {
            // Runs on each Load, rebuilding the tab menu from the current visibility settings.
            LoadTabMenuStrip();
        }

        /// <summary>
        /// When the menu's Tag holds a DockContent, the action targets that tab; otherwise it
        /// targets this plugin. Either way the tab closes only if its close button is shown.
        /// </summary>
        private void OnCloseThisMenuClick(object sender, EventArgs e)
        {
            if (TabPageContextMenuStrip.Tag != null)
            {
                var intab = TabPageContextMenuStrip.Tag as DockContent;
                if (intab.ShowTabCloseButton)
                    intab.Close();
            }
            else
            {
                if (ShowTabCloseButton)
                    this.Close();
            }
        }

        /// <summary>
        /// Closes every plugin except the targeted one, identified by the tab's ContentID or this
        /// PluginID.
        /// </summary>
        private void OnCloseOthersMenuClick(object sender, EventArgs e)
        {
            if (TabPageContextMenuStrip.Tag != null)
            {
                var intab = TabPageContextMenuStrip.Tag as DockContent;
                UcfContext.PluginOper.CloseButThis(intab.ContentID);
            }
            else
            {
                UcfContext.PluginOper.CloseButThis(this.PluginID);
            }
        }

        /// <summary>
        /// Floats the targeted tab, or this plugin when the Tag is empty, then maximizes the float
        /// window of its FloatPane.
        /// </summary>
        private void OnFloatMaximizeMenuClick(object sender, EventArgs e)
        {
            if (TabPageContextMenuStrip.Tag != null)
            {
                var intab = TabPageContextMenuStrip.Tag as DockContent;
                // IsFloat is set before FloatPane is read, so the window being maximized is the
                // one the plugin now floats in.
                intab.IsFloat = true;
                intab.FloatPane.FloatWindow.WindowState = FormWindowState.Maximized;
            }
            else
            {
                this.IsFloat = true;

                this.FloatPane.FloatWindow.WindowState = FormWindowState.Maximized; //设置当前窗口为最大化

            }
        }

        /// <summary>
        /// Backing field for PluginStatusFlag; writes that go through the property setter get the
        /// logging and title repaint.
        /// </summary>
        private int mPluginStatusFlag;
        /// <summary>
        /// Panes whose switch callbacks this plugin has subscribed to; OnDockPaneActived fills it
        /// and OnClosed unhooks and empties it.
        /// </summary>
        private List<DockPane> mSubscribedPanes;
    }
}
