/*
 * Blends a color toward white by a percentage and keeps its alpha: each channel moves amount
 * percent of its remaining distance to 255.
 */
using System.Drawing;

namespace TORREBEX.Core.ThemeForm.MyGraphics
{
    /// <summary>
    /// 颜色计算
    /// </summary>
    internal static class ColorHelper
    {
        /// <summary>
        /// 向白色变亮amount个百分点，透明度不变
        /// </summary>
        public static Color GetLighterColor(Color color, int amount)
        {
            // For R=100 and amount=50, integer math gives 100 + 155*50/100 = 177. An amount above
            // 100 pushes a channel past 255, and Color.FromArgb rejects that with
            // ArgumentException.
            return Color.FromArgb(color.A,
                color.R + (255 - color.R) * amount / 100,
                color.G + (255 - color.G) * amount / 100,
                color.B + (255 - color.B) * amount / 100);
        }
    }
}
