/*
 * Sets a theme preset with a one-unit border, a caption height of 38 and square corners. Its
 * caption and border colours are plain, and a single colour table is used for the close, minimize
 * and maximize/restore boxes.
 */
using TORREBEX.Core.ThemeForm.MyGraphics;
using System.Drawing;
using TORREBEX.Core.ThemeForm.SelfRenderControl;

namespace TORREBEX.Core.ThemeForm.Theme
{
    public class ThemeVS2013 : ThemeBase
    {
        public ThemeVS2013()
            : base()
        {
            ThemeName = "VS2013";

            BorderWidth = 1;
            CaptionHeight = 38;

            // The minimize, maximize and restore boxes share one size, so the three boxes line up
            // evenly.
            MinBoxSize = MaxBoxSize = RestoreBoxSize = new Size(34, 27);
            ActiveButtonSize = new Size(22, 22);
            ActiveButtonLocation = new Point(1, 1);
            ActiveButtonSpace = 1;

            MinBoxOffset = 6;
            AutoDrawButtonImage = false;
            // The caption and border start with one colour here, through a single chained
            // assignment.
            CaptionGradientTopColor = CaptionGradientBottomColor = BorderColor = Color.FromArgb(214, 219, 233);
            CornerStyle = RoundStyle.None;

            CaptionTitleColor = Color.FromArgb(0, 0, 0);
            FixBorderThickness = false;
            CaptionForeColor = Color.FromArgb(0, 0, 0);
            ButtonForeActiveColor = Color.FromArgb(42, 58, 86);

            // The minimize and maximize/restore boxes reuse the value built for the close box, so
            // all three share one colour table rather than each having its own.
            CloseBoxColorTable = ButtonColorTable.GetColorTableVs2013Theme();
            MaxRestoreBoxColorTable = MinBoxColorTable = CloseBoxColorTable;
        }
    }
}
