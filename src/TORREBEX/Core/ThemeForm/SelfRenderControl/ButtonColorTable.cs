/*
 * Holds the back and fore colors a self-drawn button uses in each state, and maps a ButtonState to
 * one of them. Normal and Pressed have their own colors; every other state, such as Hover or
 * PressLeave, uses the Hover colors. Static factories build fixed palettes through the private
 * Create helper, and each call returns a new table.
 */
using System.Drawing;

namespace TORREBEX.Core.ThemeForm.SelfRenderControl
{
    /// <summary>
    /// 按钮各状态的背景色和前景色
    /// </summary>
    internal class ButtonColorTable
    {
        public Color BackColorNormal { get; set; }
        public Color BackColorHover { get; set; }
        public Color BackColorPressed { get; set; }
        public Color ForeColorNormal { get; set; }
        public Color ForeColorHover { get; set; }
        public Color ForeColorPressed { get; set; }

        /// <summary>
        /// 按状态取背景色，按下后离开按鼠标经过处理
        /// </summary>
        public Color GetBackColor(ButtonState state)
        {
            // Pressed is tested first, then Normal. Any other state falls through to the hover
            // color, so PressLeave looks the same as Hover.
            return state == ButtonState.Pressed ? BackColorPressed : state == ButtonState.Normal ? BackColorNormal : BackColorHover;
        }

        /// <summary>
        /// 按状态取前景色
        /// </summary>
        public Color GetForeColor(ButtonState state)
        {
            return state == ButtonState.Pressed ? ForeColorPressed : state == ButtonState.Normal ? ForeColorNormal : ForeColorHover;
        }

        /// <summary>
        /// The argument order is back normal, hover, pressed, then fore normal, hover, pressed, as
        /// the factory calls below pass them.
        /// </summary>
        private static ButtonColorTable Create(Color backNormal, Color backHover, Color backPressed, Color foreNormal, Color foreHover, Color forePressed)
        {
            return new ButtonColorTable()
            {
                BackColorNormal = backNormal,
                BackColorHover = backHover,
                BackColorPressed = backPressed,
                ForeColorNormal = foreNormal,
                ForeColorHover = foreHover,
                ForeColorPressed = forePressed
            };
        }

        /// <summary>
        /// 默认主题关闭按钮：鼠标经过时红色背景
        /// </summary>
        public static ButtonColorTable GetDevWhiteThemeCloseBtnColor()
        {
            // The normal back is transparent, so the caption background shows through until the
            // pointer enters. The fore color is white in every state.
            return Create(Color.Transparent, Color.FromArgb(232, 17, 35), Color.FromArgb(241, 112, 122), Color.White, Color.White, Color.White);
        }

        /// <summary>
        /// 默认主题最小化、最大化、还原、锁定按钮
        /// </summary>
        public static ButtonColorTable GetDevWhiteThemeMinMaxBtnColor()
        {
            // Hover and pressed backs are white at alpha 60 and 100, so the caption color shows
            // through them, more faintly when pressed.
            return Create(Color.Transparent, Color.FromArgb(60, Color.White), Color.FromArgb(100, Color.White), Color.White, Color.White, Color.White);
        }

        /// <summary>
        /// 通用按钮
        /// </summary>
        public static ButtonColorTable DefaultTable()
        {
            // Same scheme with black overlays and black glyphs.
            return Create(Color.Transparent, Color.FromArgb(40, Color.Black), Color.FromArgb(80, Color.Black), Color.Black, Color.Black, Color.Black);
        }

        /// <summary>
        /// VS2013主题按钮
        /// </summary>
        public static ButtonColorTable GetColorTableVs2013Theme()
        {
            // The fore color differs in all three states, and the hover fore color equals the
            // pressed back color.
            return Create(Color.Transparent, Color.FromArgb(252, 252, 253), Color.FromArgb(0, 122, 204), Color.FromArgb(30, 30, 30), Color.FromArgb(0, 122, 204), Color.White);
        }
    }
}
