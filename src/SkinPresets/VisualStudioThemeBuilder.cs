using TORREBEX.Core.Skins;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SkinPresets
{
    /// <summary>
    /// Builds the fixed docking-panel color theme.
    /// </summary>
    internal static class VisualStudioThemeBuilder
    {
        public static DockPaneTheme GetThemeForStyle(Style style)
        {
            return VisualStudioThemeBuilder.CreateVisualStudio2005Theme();
        }
        /// <summary>
        /// Where start and end colors are equal, that strip or tab fills with one flat color.
        /// SystemColors values follow the user's Windows color settings, while the FromArgb and
        /// named colors stay fixed.
        /// </summary>
        private static DockPaneTheme CreateVisualStudio2005Theme()
        {
            DockPaneTheme theme = new DockPaneTheme();
            theme.AutoHideStripSkin.GetDockStripGradient().StartColor = SystemColors.ControlLight;
            theme.AutoHideStripSkin.GetDockStripGradient().EndColor = SystemColors.ControlLight;
            theme.AutoHideStripSkin.GetTabGradient().TextColor = SystemColors.ControlDarkDark;
            theme.DockPaneStripSkin.GetDocumentGradient().GetDockStripGradient().StartColor = Color.FromArgb(224, 34, 34);
            theme.DockPaneStripSkin.GetDocumentGradient().GetDockStripGradient().EndColor = Color.FromArgb(224, 34, 34);
            theme.DockPaneStripSkin.GetDocumentGradient().GetActiveTabGradient().StartColor = SystemColors.ControlLightLight;
            theme.DockPaneStripSkin.GetDocumentGradient().GetActiveTabGradient().EndColor = SystemColors.ControlLightLight;
            theme.DockPaneStripSkin.GetDocumentGradient().GetActiveTabGradient().TextColor = Color.FromArgb(51, 51, 51);
            theme.DockPaneStripSkin.GetDocumentGradient().GetInactiveTabGradient().StartColor = Color.Pink;
            theme.DockPaneStripSkin.GetDocumentGradient().GetInactiveTabGradient().EndColor = Color.Pink;
            theme.DockPaneStripSkin.GetDocumentGradient().GetInactiveTabGradient().TextColor = Color.FromArgb(115, 115, 115);
            theme.DockPaneStripSkin.GetToolWindowGradient().GetDockStripGradient().StartColor = SystemColors.ControlLight;
            theme.DockPaneStripSkin.GetToolWindowGradient().GetDockStripGradient().EndColor = SystemColors.ControlLight;
            theme.DockPaneStripSkin.GetToolWindowGradient().GetActiveTabGradient().StartColor = SystemColors.Control;
            theme.DockPaneStripSkin.GetToolWindowGradient().GetActiveTabGradient().EndColor = SystemColors.Control;
            theme.DockPaneStripSkin.GetToolWindowGradient().GetInactiveTabGradient().StartColor = Color.Transparent;
            theme.DockPaneStripSkin.GetToolWindowGradient().GetInactiveTabGradient().EndColor = Color.Transparent;
            theme.DockPaneStripSkin.GetToolWindowGradient().GetInactiveTabGradient().TextColor = SystemColors.ControlDarkDark;
            theme.DockPaneStripSkin.GetToolWindowGradient().GetActiveCaptionGradient().StartColor = SystemColors.GradientActiveCaption;
            theme.DockPaneStripSkin.GetToolWindowGradient().GetActiveCaptionGradient().EndColor = SystemColors.ActiveCaption;
            // Caption gradients run top to bottom from GradientActiveCaption to ActiveCaption.
            theme.DockPaneStripSkin.GetToolWindowGradient().GetActiveCaptionGradient().SetLinearGradientMode(LinearGradientMode.Vertical);
            theme.DockPaneStripSkin.GetToolWindowGradient().GetActiveCaptionGradient().TextColor = Color.FromArgb(51, 51, 51);
            theme.DockPaneStripSkin.GetToolWindowGradient().GetInactiveCaptionGradient().StartColor = SystemColors.GradientInactiveCaption;
            theme.DockPaneStripSkin.GetToolWindowGradient().GetInactiveCaptionGradient().EndColor = SystemColors.InactiveCaption;
            // Same vertical top-to-bottom direction for the inactive caption.
            theme.DockPaneStripSkin.GetToolWindowGradient().GetInactiveCaptionGradient().SetLinearGradientMode(LinearGradientMode.Vertical);
            theme.DockPaneStripSkin.GetToolWindowGradient().GetInactiveCaptionGradient().TextColor = Color.FromArgb(115, 115, 115);
            return theme;
        }
    }
}
