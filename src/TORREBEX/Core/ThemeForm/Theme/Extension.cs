/*
 * Decides whether two images hold the same pixels. The same reference counts as equal, including
 * two nulls. One null, or different sizes, counts as not equal. Otherwise both are compared pixel
 * by pixel.
 */
using System.Drawing;

namespace TORREBEX.Core.ThemeForm.Theme
{
    /// <summary>
    /// 图片比较
    /// </summary>
    internal static class Extension
    {
        /// <summary>
        /// 两张图片的尺寸和像素是否相同（都为null时相同）
        /// </summary>
        public static bool ImageEquals(Image a, Image b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a == null || b == null || a.Size != b.Size)
                return false;
            // Both images are copied to new Bitmaps so GetPixel works on any Image type. The scan
            // stops at the first pixel that differs.
            using (Bitmap x = new Bitmap(a))
            using (Bitmap y = new Bitmap(b))
            {
                for (int i = 0; i < x.Width; i++)
                    for (int j = 0; j < x.Height; j++)
                        if (x.GetPixel(i, j) != y.GetPixel(i, j))
                            return false;
            }
            return true;
        }
    }
}
