/*
 * Sets a theme preset in which the caption, border and blend background are white and the corners
 * are square. The caption height is 30 and the border width 2, and custom button colours are
 * enabled.
 */
using TORREBEX.Core.ThemeForm.MyGraphics;
using System.Drawing;

namespace TORREBEX.Core.ThemeForm.Theme
{
    public class ThemeDevExpress : ThemeBase
    {
        public ThemeDevExpress()
            : base()
        {
            ThemeName = "DevExpress";

            BorderWidth = 2;
            CaptionHeight = 30;
            ActiveButtonSize = new Size(16, 16);
            ActiveButtonLocation = new Point(8, 8);
            ActiveButtonSpace = 2;
            MinBoxOffset = 4;
            AutoDrawButtonImage = false;
            // The gradient's top and bottom colours are equal, which gives a flat caption in the
            // same white as the border.
            CaptionGradientTopColor = CaptionGradientBottomColor = Color.White;
            BorderColor = Color.White;
            CornerStyle = RoundStyle.None;

            CaptionTitleColor = Color.FromArgb(0, 144, 198);
            BlendBackColor = Color.White;
            FixBorderThickness = false;
            UseCustomButtonColor = true;

            CaptionForeColor = Color.FromArgb(102, 102, 102);
            ButtonForeActiveColor = Color.White;
        }
    }
}
