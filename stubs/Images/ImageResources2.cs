// Placeholder for the missing strip and box art: tab close, full-screen and overflow buttons
// (blank 16x16 bitmaps) and the lock and unlock boxes (blank 25x25 bitmaps).
using System.Drawing;

namespace Ui.Images
{
    /// <summary>
    /// Every getter creates a fresh Bitmap on each call and caches nothing, so each caller owns and
    /// must dispose its own instance.
    /// </summary>
    internal static class ImageResources2
    {
        public static Bitmap GetBitmap21() { return new Bitmap(16, 16); }

        public static Bitmap GetBitmap22() { return new Bitmap(16, 16); }

        public static Bitmap GetBitmap25() { return new Bitmap(16, 16); }

        public static Bitmap GetBitmap26() { return new Bitmap(16, 16); }

        public static Bitmap GetBitmap27() { return new Bitmap(16, 16); }

        public static Bitmap GetBitmap28() { return new Bitmap(16, 16); }

        public static Bitmap GetBitmap29() { return new Bitmap(16, 16); }

        public static Bitmap GetBitmap33() { return new Bitmap(16, 16); }

        public static Bitmap GetBitmap34() { return new Bitmap(16, 16); }

        public static Bitmap GetBitmap35() { return new Bitmap(25, 25); }

        public static Bitmap GetBitmap36() { return new Bitmap(25, 25); }

        public static Bitmap GetBitmap37() { return new Bitmap(25, 25); }

        public static Bitmap GetBitmap38() { return new Bitmap(25, 25); }

        public static Bitmap GetBitmap39() { return new Bitmap(25, 25); }

        public static Bitmap GetBitmap40() { return new Bitmap(25, 25); }

        public static Bitmap GetCloseBitmap() { return new Bitmap(16, 16); }
    }
}
