/*
 * A float window styled with the panel's FloatWindowTheme, which copies the panel's caption,
 * border and lock-button settings when it is created. Each appearance setter writes into the
 * XTheme object and then assigns that same theme back to XTheme, so the change also passes through
 * XTheme's assignment and does not stay only on the object.
 */
using System.ComponentModel;
using System.Drawing;
using TORREBEX.Core.ThemeForm.Theme;

namespace TORREBEX.Core.FloatForm
{
    /// <summary>
    /// 主题样式的浮动窗口：PluginPanel按属性名设置这些外观
    /// </summary>
    public class ThemeFloatWindow : FloatWindow
    {
        internal ThemeFloatWindow(PluginPanel dockPanel, Rectangle bounds)
            : base(dockPanel, bounds)
        {
            // XTheme must be assigned first, because the setters that follow write into it.
            XTheme = dockPanel.FloatWindowTheme;
            ShowLock = dockPanel.ShowFloatWindowLockButton;
            CaptionHeight = dockPanel.FloatWindowCaptionHeight;
            CaptionBackColor = dockPanel.FloatWindowCaptionBackColor;
            BorderWidth = dockPanel.FloatWindowBorderWidth;
            BorderBackColor = dockPanel.FloatWindowBorderBackColor;
        }

        /// <summary>
        /// 是否显示锁定按钮
        /// </summary>
        [Browsable(false)]
        public bool ShowLock
        {
            // ShowLock is another name for LockWindowBox.
            get { return LockWindowBox; }
            set { LockWindowBox = value; }
        }

        /// <summary>
        /// 标题栏高度
        /// </summary>
        [Browsable(false)]
        public int CaptionHeight
        {
            get { return XTheme.CaptionHeight; }
            set
            {
                XTheme.CaptionHeight = value;
                XTheme = XTheme;
            }
        }

        /// <summary>
        /// 标题栏背景颜色
        /// </summary>
        [Browsable(false)]
        public Color CaptionBackColor
        {
            get { return XTheme.CaptionGradientTopColor; }
            set
            {
                // The top and bottom gradient colours are set to the same value, so the caption
                // gradient has a single colour; the getter returns the top one.
                XTheme.CaptionGradientTopColor = XTheme.CaptionGradientBottomColor = value;
                XTheme = XTheme;
            }
        }

        /// <summary>
        /// 边框宽度
        /// </summary>
        [Browsable(false)]
        public int BorderWidth
        {
            get { return XTheme.BorderWidth; }
            set
            {
                XTheme.BorderWidth = value;
                XTheme = XTheme;
            }
        }

        /// <summary>
        /// 边框颜色
        /// </summary>
        [Browsable(false)]
        public Color BorderBackColor
        {
            get { return XTheme.BorderColor; }
            set
            {
                XTheme.BorderColor = value;
                XTheme = XTheme;
            }
        }
    }

    /// <summary>
    /// 浮动窗口的默认主题
    /// </summary>
    public class FloatWindowTheme : ThemeBase
    {
    }
}
