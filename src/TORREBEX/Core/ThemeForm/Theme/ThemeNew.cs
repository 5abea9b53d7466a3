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

            MinButtonSize = MaxButtonSize = RestoreButtonSize = new Size(32, 18);

            // The border colour is derived from the caption colour, so ActiveCaptionColor must be
            // set before it, and changing the caption colour changes the border too.
            MinBoxOffset = 4;
            ActiveCaptionColor = Color.LightSlateGray;
            ActiveBorderColor = ColorHelper.GetLighterColor(ActiveCaptionColor, 40);
            RoundStyle = RoundStyle.None;

            CaptionTitleColor = Color.Black;
            // An alpha of 200 out of 255 makes this white blend colour about 78% opaque.
            BlendBackColor = Color.FromArgb(200, Color.White);
            FixBorderThickness = false;
        }
    }
}
