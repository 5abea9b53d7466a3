using TORREBEX.Core.ThemeForm.MyGraphics;
using System.Drawing;

namespace TORREBEX.Core.ThemeForm.Theme
{
    public class ThemeNew : ThemeBase
    {
        public ThemeNew()
            : base()
        {
            ThemeName = "UMES HDZ";
            AutoDrawButtonImage = false;

            BorderWidth = 2;
            CaptionHeight = 36;
            ActiveButtonSize = new Size(24, 24);
            ActiveButtonLocation = new Point(6, 9);
            ActiveButtonSpace = 2;

            MinBoxSize = MaxBoxSize = RestoreBoxSize = new Size(32, 18);

            // The border colour is derived from the caption colour, so the caption colour must be
            // set before it. It is a one-time copy: changing the caption colour later leaves the
            // border as it is.
            MinBoxOffset = 4;
            CaptionGradientTopColor = CaptionGradientBottomColor = Color.LightSlateGray;
            BorderColor = ColorHelper.GetLighterColor(CaptionGradientTopColor, 40);
            CornerStyle = RoundStyle.None;

            CaptionTitleColor = Color.Black;
            // An alpha of 200 out of 255 makes this white blend colour about 78% opaque.
            BlendBackColor = Color.FromArgb(200, Color.White);
            FixBorderThickness = false;
        }
    }
}
