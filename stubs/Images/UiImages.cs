// Placeholder for the missing title-bar box art (close, maximize, restore, minimize): each
// getter returns a new blank 25x25 bitmap.
using System.Drawing;

namespace ImageResources
{
    /// <summary>
    /// Nothing is cached, so two calls never return the same object, and each caller owns the
    /// Bitmap it receives.
    /// </summary>
    internal static class UiImages
    {
        public static Bitmap BitmapResource02() { return new Bitmap(25, 25); }

        public static Bitmap BitmapResource03() { return new Bitmap(25, 25); }

        public static Bitmap BitmapResource04() { return new Bitmap(25, 25); }

        public static Bitmap BitmapResource05() { return new Bitmap(25, 25); }

        public static Bitmap BitmapResource06() { return new Bitmap(25, 25); }

        public static Bitmap BitmapResource07() { return new Bitmap(25, 25); }

        public static Bitmap BitmapResource08() { return new Bitmap(25, 25); }

        public static Bitmap BitmapResource09() { return new Bitmap(25, 25); }

        public static Bitmap BitmapResource10() { return new Bitmap(25, 25); }

        public static Bitmap BitmapResource11() { return new Bitmap(25, 25); }

        public static Bitmap BitmapResource12() { return new Bitmap(25, 25); }

        public static Bitmap BitmapResource13() { return new Bitmap(25, 25); }
    }
}
