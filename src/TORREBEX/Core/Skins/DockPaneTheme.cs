using System.Drawing;
using System.Drawing.Drawing2D;

namespace TORREBEX.Core.Skins
{
    /// <summary>
    /// 停靠面板皮肤：自动隐藏标签栏和窗格标签栏的颜色、字体
    /// </summary>
    public class DockPaneTheme
    {
        public DockPaneTheme()
        {
            AutoHideStripSkin = new AutoHideStripSkin();
            DockPaneStripSkin = new DockPaneStripSkin();
        }

        /// <summary>
        /// 自动隐藏标签栏皮肤
        /// </summary>
        public AutoHideStripSkin AutoHideStripSkin { get; private set; }

        /// <summary>
        /// 窗格标签栏皮肤
        /// </summary>
        public DockPaneStripSkin DockPaneStripSkin { get; private set; }
    }

    /// <summary>
    /// 自动隐藏标签栏皮肤
    /// </summary>
    public class AutoHideStripSkin
    {
        private readonly DockPanelGradient dockStripGradient = new DockPanelGradient();
        private readonly TabGradient tabGradient = new TabGradient();

        public AutoHideStripSkin()
        {
            TextFont = SystemFonts.MenuFont;
        }

        public Font TextFont { get; set; }

        public DockPanelGradient DockStripGradient()
        {
            return dockStripGradient;
        }

        public TabGradient TabGradient()
        {
            return tabGradient;
        }
    }

    /// <summary>
    /// 窗格标签栏皮肤：文档窗格和工具窗格各有一组渐变
    /// </summary>
    public class DockPaneStripSkin
    {
        private readonly DockPaneStripGradient documentGradient = new DockPaneStripGradient();
        private readonly DockPaneStripToolWindowGradient toolWindowGradient = new DockPaneStripToolWindowGradient();

        public DockPaneStripSkin()
        {
            TextFont = SystemFonts.MenuFont;
        }

        public Font TextFont { get; set; }

        public DockPaneStripGradient DocumentGradient()
        {
            return documentGradient;
        }

        public DockPaneStripToolWindowGradient ToolWindowGradient()
        {
            return toolWindowGradient;
        }
    }

    /// <summary>
    /// 标签栏背景、活动标签和非活动标签的渐变
    /// </summary>
    public class DockPaneStripGradient
    {
        private readonly DockPanelGradient dockStripGradient = new DockPanelGradient();
        private readonly TabGradient activeTabGradient = new TabGradient();
        private readonly TabGradient inactiveTabGradient = new TabGradient();

        public DockPanelGradient DockStripGradient()
        {
            return dockStripGradient;
        }

        public TabGradient ActiveTabGradient()
        {
            return activeTabGradient;
        }

        public TabGradient InactiveTabGradient()
        {
            return inactiveTabGradient;
        }
    }

    /// <summary>
    /// 工具窗格另有活动和非活动标题栏的渐变
    /// </summary>
    public class DockPaneStripToolWindowGradient : DockPaneStripGradient
    {
        private readonly TabGradient activeCaptionGradient = new TabGradient();
        private readonly TabGradient inactiveCaptionGradient = new TabGradient();

        public TabGradient ActiveCaptionGradient()
        {
            return activeCaptionGradient;
        }

        public TabGradient InactiveCaptionGradient()
        {
            return inactiveCaptionGradient;
        }
    }

    /// <summary>
    /// 渐变：起止颜色和方向（默认水平）
    /// </summary>
    public class DockPanelGradient
    {
        private LinearGradientMode gradientMode = LinearGradientMode.Horizontal;

        public DockPanelGradient()
        {
            StartColor = SystemColors.Control;
            EndColor = SystemColors.Control;
        }

        public Color StartColor { get; set; }

        public Color EndColor { get; set; }

        public LinearGradientMode GradientMode()
        {
            return gradientMode;
        }

        public void SetGradientMode(LinearGradientMode mode)
        {
            gradientMode = mode;
        }
    }

    /// <summary>
    /// 带文字颜色的渐变（标签和标题栏）
    /// </summary>
    public class TabGradient : DockPanelGradient
    {
        public TabGradient()
        {
            TextColor = SystemColors.ControlText;
        }

        public Color TextColor { get; set; }
    }
}
