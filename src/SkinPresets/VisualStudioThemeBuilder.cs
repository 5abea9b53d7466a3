/*
 * Builds the docking-pane colour theme: it always returns a freshly built theme and ignores the
 * requested style. Each call sets the colours for the auto-hide strip, the document tabs, and the
 * tool-window tabs and captions.
 */
using TORREBEX.Core.Skins;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SkinPresets
{
    internal static class VisualStudioThemeBuilder
    {
        /// <summary>
        /// The style argument is never read, so every style gets the same theme.
        /// </summary>
        public static DockPaneTheme GetThemeForStyle(Style style)
        {
            return VisualStudioThemeBuilder.CreateVisualStudio2005Theme();
        }
        private static DockPaneTheme CreateVisualStudio2005Theme()
        {
            // A new instance is built on each call, so a caller that changes the returned theme
            // does not affect later calls.
            DockPaneTheme theme = new DockPaneTheme();
            // Start and end colours match here and in most pairs below, so those areas are filled
            // with one flat colour rather than a visible gradient.
            theme.AutoHideStripSkin.DockStripGradient().StartColor = SystemColors.ControlLight;
            theme.AutoHideStripSkin.DockStripGradient().EndColor = SystemColors.ControlLight;
            theme.AutoHideStripSkin.TabGradient().TextColor = SystemColors.ControlDarkDark;
            // Document tabs get their own strip and tab colours, separate from the tool-window set
            // that follows.
            theme.DockPaneStripSkin.DocumentGradient().DockStripGradient().StartColor = Color.FromArgb(224, 34, 34);
            theme.DockPaneStripSkin.DocumentGradient().DockStripGradient().EndColor = Color.FromArgb(224, 34, 34);
            theme.DockPaneStripSkin.DocumentGradient().ActiveTabGradient().StartColor = SystemColors.ControlLightLight;
            theme.DockPaneStripSkin.DocumentGradient().ActiveTabGradient().EndColor = SystemColors.ControlLightLight;
            theme.DockPaneStripSkin.DocumentGradient().ActiveTabGradient().TextColor = Color.FromArgb(51, 51, 51);
            theme.DockPaneStripSkin.DocumentGradient().InactiveTabGradient().StartColor = Color.Pink;
            theme.DockPaneStripSkin.DocumentGradient().InactiveTabGradient().EndColor = Color.Pink;
            theme.DockPaneStripSkin.DocumentGradient().InactiveTabGradient().TextColor = Color.FromArgb(115, 115, 115);
            theme.DockPaneStripSkin.ToolWindowGradient().DockStripGradient().StartColor = SystemColors.ControlLight;
            theme.DockPaneStripSkin.ToolWindowGradient().DockStripGradient().EndColor = SystemColors.ControlLight;
            theme.DockPaneStripSkin.ToolWindowGradient().ActiveTabGradient().StartColor = SystemColors.Control;
            theme.DockPaneStripSkin.ToolWindowGradient().ActiveTabGradient().EndColor = SystemColors.Control;
            // Inactive tool-window tabs get a transparent fill, so the strip colour set above
            // shows behind them and only their text colour stands out.
            theme.DockPaneStripSkin.ToolWindowGradient().InactiveTabGradient().StartColor = Color.Transparent;
            theme.DockPaneStripSkin.ToolWindowGradient().InactiveTabGradient().EndColor = Color.Transparent;
            theme.DockPaneStripSkin.ToolWindowGradient().InactiveTabGradient().TextColor = SystemColors.ControlDarkDark;
            // The captions are the only real gradients in this theme, running from the system
            // gradient-caption colour to the plain caption colour.
            theme.DockPaneStripSkin.ToolWindowGradient().ActiveCaptionGradient().StartColor = SystemColors.GradientActiveCaption;
            theme.DockPaneStripSkin.ToolWindowGradient().ActiveCaptionGradient().EndColor = SystemColors.ActiveCaption;
            // The vertical mode makes the caption colour change from top to bottom instead of the
            // default direction.
            theme.DockPaneStripSkin.ToolWindowGradient().ActiveCaptionGradient().SetGradientMode(LinearGradientMode.Vertical);
            theme.DockPaneStripSkin.ToolWindowGradient().ActiveCaptionGradient().TextColor = Color.FromArgb(51, 51, 51);
            theme.DockPaneStripSkin.ToolWindowGradient().InactiveCaptionGradient().StartColor = SystemColors.GradientInactiveCaption;
            theme.DockPaneStripSkin.ToolWindowGradient().InactiveCaptionGradient().EndColor = SystemColors.InactiveCaption;
            theme.DockPaneStripSkin.ToolWindowGradient().InactiveCaptionGradient().SetGradientMode(LinearGradientMode.Vertical);
            theme.DockPaneStripSkin.ToolWindowGradient().InactiveCaptionGradient().TextColor = Color.FromArgb(115, 115, 115);
            return theme;
        }
    }
}
