/*
 * Holds the configuration surface of the panel that hosts docked plugins, along with helpers that
 * size and place auto-hide windows. Most setters ignore a value equal to the current one and
 * silently drop invalid input such as Color.Empty, null or out-of-range numbers. After storing a
 * value, many setters push it to live panes, dock windows or floating windows by re-laying them
 * out, repainting them, or setting a property on them by name through reflection. Other setters
 * only store the flag. AutoHideWindowRectangle derives an auto-hide window's area from the host's
 * dock state and the active content's AutoHidePortion. GetAutoHideWindowBounds then maps that area
 * into parent client coordinates for the MDI document styles.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using TORREBEX.Core.FloatForm;
namespace TORREBEX.Core
{
    /// <summary>
    /// Represents form acting as a root control for <see cref="DockPane"/> items.
    /// </summary>
    /// <remarks>
    /// DockPanel consists of one or more <see cref="DockPane"/> items.
    /// </remarks>
    public partial class PluginPanel : Panel
    {
        /// <summary>
        /// 是否支持Ctrl+F4为关闭插件快捷键
        /// </summary>
        [DefaultValue(true)]
        [Description("是否支持Ctrl+F4为关闭插件快捷键")]
        public bool EnableCtrlF4
        {
            get { return enableCtrlF4; }
            set
            {
                // The setter only stores the flag and triggers no layout or repaint, so the change
                // shows wherever enableCtrlF4 is next read.
                if (value == enableCtrlF4)
                    return;
                enableCtrlF4 = value;
            }
        }

        /// <summary>
        /// 是否支持ctrl+Tab切换到下一个插件,默认true
        /// </summary>
        [Description("是否支持ctrl+Tab切换到下一个插件")]
        [DefaultValue(true)]
        public bool EnableCtrlTab
        {
            get { return enableCtrlTab; }
            set
            {
                // Like EnableCtrlF4, this only stores the flag and has no other side effect.
                if (value == enableCtrlTab)
                    return;
                enableCtrlTab = value;
            }
        }

        /// <summary>
        /// 折叠下拉菜单的背景色
        /// </summary>
        [Description("折叠下拉菜单的背景色")]
        [DefaultValue(typeof(Color), "56, 64, 66")]
        public Color OverFlowMenuBackColor
        {
            get { return overFlowMenuBackColor; }
            set
            {
                // Color.Empty is rejected, so assigning it keeps the previous colour instead of
                // clearing it. No repaint is triggered here.
                if (value != Color.Empty && overFlowMenuBackColor != value)
                    overFlowMenuBackColor = value;
            }
        }

        /// <summary>
        /// 折叠下拉菜单选中菜单背景颜色
        /// </summary>
        [Description("折叠下拉菜单选中菜单背景颜色")]
        [DefaultValue(typeof(Color), "224, 34, 34")]
        public Color OverFlowMenuSelectedBackColor
        {
            get { return overFlowMenuSelectedBackColor; }
            set
            {
                // The same rule as OverFlowMenuBackColor applies: Empty and unchanged values are
                // ignored, and nothing is repainted.
                if (value != Color.Empty && value != overFlowMenuSelectedBackColor)
                    overFlowMenuSelectedBackColor = value;
            }
        }

        /// <summary>
        /// 折叠下拉菜单上分割线的颜色
        /// </summary>
        [Description("折叠下拉菜单上分割线的颜色")]
        [DefaultValue(typeof(Color), "61, 69, 71")]
        public Color OverFlowMenuUpSeptalLineColor
        {
            get { return overFlowMenuUpSeptalLineColor; }
            set
            {
                if (value != Color.Empty && value != overFlowMenuUpSeptalLineColor)
                    overFlowMenuUpSeptalLineColor = value;
            }
        }

        /// <summary>
        /// 折叠下拉菜单下分割线的颜色
        /// </summary>
        [Description("折叠下拉菜单下分割线的颜色")]
        [DefaultValue(typeof(Color), "52, 61, 63")]
        public Color OverFlowMenuDownSeptalLineColor
        {
            get { return overFlowMenuDownSeptalLineColor; }
            set
            {
                if (value != Color.Empty && value != overFlowMenuDownSeptalLineColor)
                    overFlowMenuDownSeptalLineColor = value;
            }
        }

        /// <summary>
        /// 折叠下拉菜单字体前景色
        /// </summary>
        [Description("折叠下拉菜单字体前景色")]
        [DefaultValue(typeof(Color), "White")]
        public Color OverFlowMenuFontColor
        {
            get { return overFlowMenuFontColor; }
            set
            {
                if (value != Color.Empty && value != overFlowMenuFontColor)
                    overFlowMenuFontColor = value;
            }
        }

        /// <summary>
        /// 折叠下拉菜单字体
        /// </summary>
        [Description("折叠下拉菜单字体")]
        [DefaultValue(typeof(Font), "微软雅黑, 9pt")]
        public Font OverFlowMenuFont
        {
            get { return overFlowMenuFont; }
            set
            {
                // Null is ignored. Font.Equals compares family, size, style and unit, so an equal
                // but distinct Font instance is not stored and the old instance is kept.
                if (value != null && !value.Equals(overFlowMenuFont))
                    overFlowMenuFont = value;
            }
        }

        /// <summary>
        /// Tab标签右键菜单的背景色
        /// </summary>
        [Description("Tab标签右键菜单的背景色")]
        [DefaultValue(typeof(Color), "246, 246, 246")]
        public Color ContextMenuBackColor
        {
            get { return contextMenuBackColor; }
            set
            {
                // The context-menu colours follow the same pattern: Color.Empty is ignored and
                // there is no repaint.
                if (value != Color.Empty && value != contextMenuBackColor)
                    contextMenuBackColor = value;
            }
        }

        /// <summary>
        /// Tab标签右键菜单选中项的背景色
        /// </summary>
        [Description("Tab标签右键菜单选中项的背景色")]
        [DefaultValue(typeof(Color), "254, 231, 145")]
        public Color ContextMenuSelectedBackColor
        {
            get { return contextMenuSelectedBackColor; }
            set
            {
                if (value != Color.Empty && value != contextMenuSelectedBackColor)
                    contextMenuSelectedBackColor = value;
            }
        }

        /// <summary>
        /// Tab标签右键菜单的前景色，用于显示文本
        /// </summary>
        [Description("Tab标签右键菜单的前景色，用于显示文本")]
        [DefaultValue(typeof(Color), "68, 68, 68")]
        public Color ContextMenuFontColor
        {
            get { return contextMenuFontColor; }
            set
            {
                if (value != Color.Empty && value != contextMenuFontColor)
                    contextMenuFontColor = value;
            }
        }

        /// <summary>
        /// Tab标签右键菜单的字体
        /// </summary>
        [Description("Tab标签右键菜单的字体")]
        [DefaultValue(typeof(Font), "微软雅黑, 9pt")]
        public Font ContextMenuFont
        {
            get { return contextMenuFont; }
            set
            {
                // Null or an equal font leaves the current Font instance in place.
                if (value != null && !value.Equals(contextMenuFont))
                    contextMenuFont = value;
            }
        }

        /// <summary>
        /// 方形样式Tab标签间隔宽度
        /// </summary>
        [Description("方形样式Tab标签间隔宽度")]
        [DefaultValue(2)]
        public int TabIntervalWidth
        {
            get { return tabIntervalWidth; }
            set
            {
                // A negative value is not rejected but reset to 2. For example, -5 stores 2 and
                // repaints, even when the width was already 2. A non-negative value equal to the
                // current one does nothing.
                if (value >= 0 && value != tabIntervalWidth)
                {
                    tabIntervalWidth = value;
                    Refresh();
                }
                else if (value < 0)
                {
                    tabIntervalWidth = 2;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Tab标签宽度(设置的值大于等于50)，当TabIsFixedLength=true时,Tab标签宽度固定,表示Tab标签宽度,当TabIsFixedLength=false时,Tab标签宽度自适应,表示Tab标签最大宽度
        /// </summary>
        [Description("Tab标签宽度(设置的值大于等于50)，当TabIsFixedLength=true时,Tab标签宽度固定,表示Tab标签宽度,当TabIsFixedLength=false时,Tab标签宽度自适应,表示Tab标签最大宽度")]
        [DefaultValue(150)]
        public int TabMaxLength
        {
            get { return tabMaxLength; }
            set
            {
                // Values below 50 clamp to 50. For example, 30 stores 50 and calls Refresh, even
                // if the field already held 50. A value of 50 or more that equals the current one
                // is a no-op.
                if (value >= 50 && value != tabMaxLength)
                {
                    tabMaxLength = value;
                    Refresh();
                }
                else if (value < 50)
                {
                    tabMaxLength = 50;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// Tab标签长度是否为固定值
        /// </summary>
        [Description("Tab标签长度是否为固定值")]
        [DefaultValue(false)]
        public bool TabIsFixedLength
        {
            get { return tabIsFixedLength; }
            set
            {
                // This flag decides whether TabMaxLength is read as the fixed width or as the
                // upper bound of an adaptive width, so the panel repaints when it changes.
                if (value != tabIsFixedLength)
                {
                    tabIsFixedLength = value;
                    Refresh();
                }
            }
        }


        /// <summary>
        /// 是否显示全屏按钮
        /// </summary>
        [Description("是否显示全屏按钮")]
        [DefaultValue(true)]
        public bool ShowFullScreenButton
        {
            get { return showFullScreenButton; }
            set
            {
                if (value != showFullScreenButton)
                {
                    showFullScreenButton = value;
                    // Each pane's tab strip is asked to lay itself out again with the new flag.
                    // Panes are not repainted directly.
                    foreach (DockPane pane in Panes)
                        pane.TabStripControl().PerformLayout();
                }
            }
        }

        /// <summary>
        /// 允许分割窗口右键菜单选项
        /// </summary>
        internal bool AllowSplitWindowRightMenu
        {
            // These internal flags are plain field wrappers with no validation or side effects.
            // Callers own the meaning of each state change.
            get { return allowSplitWindowRightMenu; }
            set { allowSplitWindowRightMenu = value; }
        }

        internal bool AutoHideActive
        {
            get { return autoHideActive; }
            set { autoHideActive = value; }
        }

        internal bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; }
        }

        internal bool SplitterDragging
        {
            get { return splitterDragging; }
            set { splitterDragging = value; }
        }

        /// <summary>
        /// The property is found on the runtime type, not the declared one, so properties that
        /// exist only on the concrete floating-window type are reachable. Every public property
        /// whose name matches exactly (case-sensitive) is set. If none matches, the call silently
        /// does nothing. If the value's type does not fit, PropertyInfo.SetValue throws.
        /// </summary>
        private void SetPropertyValue(object target, string propertyName, object value)
        {
            Type type = target.GetType();
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (property.Name.Equals(propertyName))
                    property.SetValue(target, value, null);
            }
        }

        /// <summary>
        /// 浮动窗口是否显示锁定按钮,如果设置FloatWindowStyle=Native,此属性不可用
        /// </summary>
        [DefaultValue(false)]
        [Description("浮动窗口是否显示锁定按钮,如果设置FloatWindowStyle=Native,此属性不可用")]
        public bool ShowFloatWindowLockButton
        {
            get { return showFloatWindowLockButton; }
            set
            {
                if (value == showFloatWindowLockButton)
                    return;

                showFloatWindowLockButton = value;
                // Only panes that currently have a FloatWindow receive the new value. A window
                // whose type has no ShowLock property is left untouched by SetPropertyValue.
                foreach (DockPane pane in Panes)
                {
                    if (pane.FloatWindow != null)
                        SetPropertyValue(pane.FloatWindow, "ShowLock", showFloatWindowLockButton);
                }
            }
        }

        /// <summary>
        /// 浮动窗口标题栏高度,设置的值大于等于0,如果设置FloatWindowStyle=Native,此属性不可用
        /// </summary>
        [Description("浮动窗口标题栏高度,设置的值大于等于0,如果设置FloatWindowStyle=Native,此属性不可用")]
        [DefaultValue(32)]
        public int FloatWindowCaptionHeight
        {
            get { return floatWindowCaptionHeight; }
            set
            {
                // Zero and negative heights are dropped silently rather than clamped. This differs
                // from TabMaxLength, which clamps.
                if (value == floatWindowCaptionHeight || value <= 0)
                    return;
                floatWindowCaptionHeight = value;
                // Existing floating windows get the new caption height by name through reflection.
                // Windows created later do not pass through this loop.
                foreach (DockPane pane in Panes)
                {
                    if (pane.FloatWindow != null)
                        SetPropertyValue(pane.FloatWindow, "CaptionHeight", floatWindowCaptionHeight);
                }
            }
        }

        /// <summary>
        /// 浮动窗口标题栏背景颜色,如果设置FloatWindowStyle=Native,此属性不可用
        /// </summary>
        [DefaultValue(typeof(Color), "75, 159, 216")]
        [Description("浮动窗口标题栏背景颜色,如果设置FloatWindowStyle=Native,此属性不可用")]
        public Color FloatWindowCaptionBackColor
        {
            get { return floatWindowCaptionBackColor; }
            set
            {
                // Color.Empty is rejected along with unchanged values, and the colour is then
                // copied by name to each existing floating window.
                if (value == floatWindowCaptionBackColor || value == Color.Empty)
                    return;
                floatWindowCaptionBackColor = value;
                foreach (DockPane pane in Panes)
                {
                    if (pane.FloatWindow != null)
                        SetPropertyValue(pane.FloatWindow, "CaptionBackColor", floatWindowCaptionBackColor);
                }
            }
        }

        /// <summary>
        /// 浮动窗口边框宽度,如果设置FloatWindowStyle=Native,此属性不可用
        /// </summary>
        [DefaultValue(6)]
        [Description("浮动窗口边框宽度,如果设置FloatWindowStyle=Native,此属性不可用")]
        public int FloatWindowBorderWidth
        {
            get { return floatWindowBorderWidth; }
            set
            {
                // A border width of zero or less is ignored, so the width always stays positive
                // once set through this property.
                if (value == floatWindowBorderWidth || value <= 0)
                    return;
                floatWindowBorderWidth = value;
                foreach (DockPane pane in Panes)
                {
                    if (pane.FloatWindow != null)
                        SetPropertyValue(pane.FloatWindow, "BorderWidth", floatWindowBorderWidth);
                }
            }
        }

        /// <summary>
        /// 浮动窗口边框背景颜色,如果设置FloatWindowStyle=Native,此属性不可用
        /// </summary>
        [Description("浮动窗口边框背景颜色,如果设置FloatWindowStyle=Native,此属性不可用")]
        [DefaultValue(typeof(Color), "75, 159, 216")]
        public Color FloatWindowBorderBackColor
        {
            get { return floatWindowBorderBackColor; }
            set
            {
                // The border colour is pushed the same way as the caption colour, by reflection on
                // each pane's FloatWindow.
                if (value == floatWindowBorderBackColor || value == Color.Empty)
                    return;
                floatWindowBorderBackColor = value;
                foreach (DockPane pane in Panes)
                {
                    if (pane.FloatWindow != null)
                        SetPropertyValue(pane.FloatWindow, "BorderBackColor", floatWindowBorderBackColor);
                }
            }
        }

        /// <summary>
        /// 是否在浮动窗体的标题栏中显示“最小化”按钮
        /// </summary>
        [Description("是否在浮动窗体的标题栏中显示“最小化”按钮")]
        [DefaultValue(true)]
        public bool FloatWindowMinimizeBox
        {
            get { return floatWindowMinimizeBox; }
            set
            {
                if (value == floatWindowMinimizeBox)
                    return;
                floatWindowMinimizeBox = value;
                // MinimizeBox is assigned directly on FloatWindow rather than through
                // SetPropertyValue. Panes without a floating window are skipped.
                foreach (DockPane pane in Panes)
                {
                    if (pane.FloatWindow != null)
                        pane.FloatWindow.MinimizeBox = floatWindowMinimizeBox;
                }
            }
        }

        /// <summary>
        /// 是否在浮动窗体的标题栏中显示“最大化”按钮
        /// </summary>
        [DefaultValue(true)]
        [Description("是否在浮动窗体的标题栏中显示“最大化”按钮")]
        public bool FloatWindowMaximizeBox
        {
            get { return floatWindowMaximizeBox; }
            set
            {
                if (value == floatWindowMaximizeBox)
                    return;

                floatWindowMaximizeBox = value;
                // This mirrors FloatWindowMinimizeBox for the maximize button, applied only to
                // panes that have a FloatWindow.
                foreach (DockPane pane in Panes)
                {
                    if (pane.FloatWindow != null)
                        pane.FloatWindow.MaximizeBox = floatWindowMaximizeBox;
                }
            }
        }

        /// <summary>
        /// 获取或设置自动隐藏窗口标题栏自动隐藏按钮和选项按钮是否可见,当值为false时,可以将窗口拖拽回来,为true时,只有单击自动隐藏按钮回到原来打开的位置
        /// </summary>
        [Browsable(false)]
        [Obsolete("过时的属性，不再使用")]
        [Description("自动隐藏窗口标题栏自动隐藏按钮和选项按钮是否可见")]
        [DefaultValue(true)]
        public bool ToolWindowToolButtonVisible
        {
            // Although marked obsolete and hidden from the property grid, the setter still forces
            // each pane's tab strip to redo its layout.
            get { return toolWindowToolButtonVisible; }
            set
            {
                if (value == toolWindowToolButtonVisible)
                    return;
                toolWindowToolButtonVisible = value;
                foreach (DockPane pane in Panes)
                    pane.TabStripControl().PerformLayout();
            }
        }

        /// <summary>
        /// 获取或设置自动隐藏窗口标题栏高度控制,值必须大于等于0,等于0表示不绘制标题栏,大于0表示标题栏文本和按钮的上间距和下间距大小
        /// </summary>
        [Description("获取或设置自动隐藏窗口标题栏高度控制,值必须大于等于0,等于0表示不绘制标题栏,大于0表示标题栏文本和按钮的上间距和下间距大小")]
        [DefaultValue(6)]
        public int ToolWindowCaptionHeightGap
        {
            get { return toolWindowCaptionHeightGap; }
            set
            {
                // Unchanged and negative values are ignored. Zero is accepted because, per the
                // description, it means no caption is drawn. Each pane then re-lays itself out.
                if (value == toolWindowCaptionHeightGap)
                    return;
                if (value < 0)
                    return;
                toolWindowCaptionHeightGap = value;
                foreach (DockPane pane in Panes)
                    pane.PerformLayout();
            }
        }

        /// <summary>
        /// 获取或设置插件之间间隔线宽度
        /// </summary>
        [DefaultValue(4)]
        [Description("获取或设置插件之间间隔线宽度")]
        public int PluginSpliterWidth
        {
            get { return pluginSpliterWidth; }
            set
            {
                // Zero or negative widths are ignored. Because the splitter width affects panes,
                // dock windows, floating windows and this panel, all four are re-laid out in turn.
                if (value == pluginSpliterWidth || value <= 0)
                    return;
                pluginSpliterWidth = value;
                foreach (DockPane pane in Panes)
                    pane.PerformLayout();
                foreach (DockWindow window in DockWindows)
                    window.PerformLayout();
                foreach (FloatWindow window in FloatWindows)
                    window.PerformLayout();
                PerformLayout();
            }
        }

        /// <summary>
        /// 获取或设置插件之间间隔线背景颜色
        /// </summary>
        [Description("获取或设置插件之间间隔线背景颜色")]
        [DefaultValue(typeof(Color), "Control")]
        public Color PluginSpliterBackColor
        {
            get { return pluginSpliterBackColor; }
            set
            {
                if (value == pluginSpliterBackColor || value == Color.Empty)
                    return;
                // Panes, dock windows and the panel itself are repainted with Refresh. Floating
                // windows get PerformLayout instead.
                pluginSpliterBackColor = value;
                foreach (DockPane pane in Panes)
                    pane.Refresh();

                foreach (DockWindow window in DockWindows)
                    window.Refresh();
                foreach (FloatWindow window in FloatWindows)
                    window.PerformLayout();
                Refresh();
            }
        }

        /// <summary>
        /// 双击插件Tab或标题栏是否将插件弹出为浮动窗口
        /// </summary>
        [Description("双击插件Tab或标题栏是否将插件弹出为浮动窗口")]
        [DefaultValue(true)]
        public bool DoubleClickedPluginToFloat
        {
            // Stored only. No pane or window is updated when this flag changes.
            get { return doubleClickedPluginToFloat; }
            set { doubleClickedPluginToFloat = value; }
        }

        /// <summary>
        /// 是否设置浮动窗体的拥有者窗体
        /// </summary>
        [Description("是否设置浮动窗体的拥有者窗体")]
        [DefaultValue(false)]
        public bool FloatWindowSetOwnerMainForm
        {
            // This and FloatWindowShowInTaskbar only store a flag and do not touch floating
            // windows that already exist.
            get { return floatWindowSetOwnerMainForm; }
            set { floatWindowSetOwnerMainForm = value; }
        }

        /// <summary>
        /// 是否设置浮动窗体最小化后在任务栏显示
        /// </summary>
        [Description("是否设置浮动窗体最小化后在任务栏显示")]
        [DefaultValue(true)]
        public bool FloatWindowShowInTaskbar
        {
            get { return floatWindowShowInTaskbar; }
            set { floatWindowShowInTaskbar = value; }
        }

        /// <summary>
        /// 浮动窗口样式,Native:原生默认窗体,Theme:主题样式窗体
        /// </summary>
        [DefaultValue(FloatWindowStyle.Theme)]
        [Description("浮动窗口样式,Native:原生默认窗体,Theme:主题样式窗体")]
        public FloatWindowStyle FloatWindowStyle
        {
            // The setter neither checks for a change nor updates existing floating windows.
            get { return floatWindowStyle; }
            set
            { floatWindowStyle = value; }
        }

        /// <summary>
        /// 浮动窗口主题信息
        /// </summary>
        [Description("浮动窗口主题信息")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FloatWindowTheme FloatWindowTheme
        {
            // Because serialization visibility is Content, the designer writes out the theme's own
            // properties rather than replacing the object. The setter accepts any value, including
            // null.
            get { return floatWindowTheme; }
            set
            { floatWindowTheme = value; }
        }

        /// <summary>
        /// Host and HostControl both return the same pluginHost field. Host exposes it as
        /// PluginHost for private use, and HostControl exposes it as a plain Control internally.
        /// </summary>
        private PluginHost Host
        {
            get { return pluginHost; }
        }

        internal Control HostControl
        {
            get { return pluginHost; }
        }

        internal void RefreshHost()
        {
            // This delegates to the host's RefreshContent. It dereferences pluginHost without a
            // null check.
            Host.RefreshContent();
        }

        /// <summary>
        /// 自动隐藏窗口所在区域
        /// </summary>
        internal Rectangle AutoHideWindowRectangle
        {
            // Host.DockState and DockArea are read before the early exits, so those reads happen
            // even when the result is Empty. With no active auto-hide content, or no parent, the
            // area is empty.
            get
            {
                DockState state = Host.DockState;
                Rectangle area = DockArea;
                if (ActiveAutoHideContent == null)
                    return Rectangle.Empty;
                if (Parent == null)
                    return Rectangle.Empty;

                Rectangle rect = Rectangle.Empty;
                // An AutoHidePortion below 1 is a fraction of the dock area. A portion of 1 or
                // more is taken as a pixel size.
                double portion = ActiveAutoHideContent.DockHandler.AutoHidePortion;
                if (state == DockState.DockLeftAutoHide)
                {
                    // For example, in an area 800 wide, a portion of 0.25 gives 200 pixels. 0.3
                    // against a width of 801 gives 240.3, which the int cast truncates to 240.
                    if (portion < 1)
                        portion = area.Width * portion;
                    // The size is capped so that at least 24 pixels of the area remain uncovered.
                    // For example, a portion of 900 in an 800-wide area becomes 776.
                    if (portion > area.Width - 24)
                        portion = area.Width - 24;
                    rect.X = area.X;
                    rect.Y = area.Y;
                    rect.Width = (int)portion;
                    rect.Height = area.Height;
                }
                else if (state == DockState.DockRightAutoHide)
                {
                    if (portion < 1)
                        portion = area.Width * portion;
                    if (portion > area.Width - 24)
                        portion = area.Width - 24;
                    // The right-docked window is anchored to the area's right edge. With area.X 0,
                    // width 800 and a portion of 200, the window starts at X 600.
                    rect.X = area.X + area.Width - (int)portion;
                    rect.Y = area.Y;
                    rect.Width = (int)portion;
                    rect.Height = area.Height;
                }
                else if (state == DockState.DockTopAutoHide)
                {
                    // Top and bottom states apply the same fraction-or-pixels rule and the
                    // 24-pixel cap, using the area's height instead of its width.
                    if (portion < 1)
                        portion = area.Height * portion;
                    if (portion > area.Height - 24)
                        portion = area.Height - 24;
                    rect.X = area.X;
                    rect.Y = area.Y;
                    rect.Width = area.Width;
                    rect.Height = (int)portion;
                }
                else if (state == DockState.DockBottomAutoHide)
                {
                    if (portion < 1)
                        portion = area.Height * portion;
                    if (portion > area.Height - 24)
                        portion = area.Height - 24;
                    rect.X = area.X;
                    // The bottom-docked window is anchored to the area's bottom edge. With area.Y
                    // 0, height 600 and a portion of 0.5, the window is 300 high and starts at Y
                    // 300.
                    rect.Y = area.Y + area.Height - (int)portion;
                    rect.Width = area.Width;
                    rect.Height = (int)portion;
                }

                // Any dock state other than the four auto-hide states leaves rect as
                // Rectangle.Empty.
                return rect;
            }
        }

        internal Rectangle GetAutoHideWindowBounds(Rectangle rectAutoHideWindow)
        {
            // In SystemMdi and DockingMdi styles, the rectangle is converted from this panel's
            // client coordinates to screen coordinates and then into the parent's client
            // coordinates. Without a parent, the result is Empty. Other styles return the
            // rectangle unchanged.
            if (DocumentStyle == DocumentStyle.SystemMdi || DocumentStyle == DocumentStyle.DockingMdi)
                return (Parent == null) ? Rectangle.Empty : Parent.RectangleToClient(RectangleToScreen(rectAutoHideWindow));
            else
                return rectAutoHideWindow;
        }

        internal void RefreshAutoHideStrip()
        {
            // This forwards to the auto-hide strip's RefreshChanges and adds no logic of its own.
            AutoHideStripControl.RefreshChanges();
        }
    }
}
