/*
 * Builds GraphicsPath outlines for caption-button glyphs (close cross, maximize box, restore
 * double box, minimize bar, lock), builds rounded rectangles with a choice of corners, and paints
 * images into a rectangle by ImageLayout. Every glyph builder first shrinks the button bounds to a
 * centered square through GetFlagRect, so glyphs scale with the button. Each builder returns a new
 * GraphicsPath that the caller owns and disposes. DrawLayoutImage clips to the target rectangle
 * and puts the previous clip back when done. CreateLayoutImage wraps it to paint into a bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TORREBEX.Core.ThemeForm.MyGraphics
{
    /// <summary>
    /// 绘图路径：控制按钮的图标、圆角矩形和按布局绘制图片
    /// </summary>
    internal static class GraphicsPathHelper
    {
        /// <summary>
        /// 按钮中间的图标区域
        /// </summary>
        private static Rectangle GetFlagRect(Rectangle rect)
        {
            // The square's side is 2/5 of the shorter edge, never less than 4. A 30x20 button
            // gives 20*2/5 = 8, placed at offset ((30-8)/2, (20-8)/2) = (11, 6).
            int size = Math.Max(Math.Min(rect.Width, rect.Height) * 2 / 5, 4);
            return new Rectangle(rect.X + (rect.Width - size) / 2, rect.Y + (rect.Height - size) / 2, size, size);
        }

        /// <summary>
        /// 关闭图标："X"
        /// </summary>
        public static GraphicsPath CreateCloseFlagPath(Rectangle rect)
        {
            Rectangle r = GetFlagRect(rect);
            GraphicsPath path = new GraphicsPath();
            path.AddLine(r.Left, r.Top, r.Right, r.Bottom);
            // StartFigure keeps the second diagonal from being joined to the end of the first.
            // Without it an extra edge from bottom-right to top-right turns the cross into a Z
            // shape.
            path.StartFigure();
            path.AddLine(r.Right, r.Top, r.Left, r.Bottom);
            return path;
        }

        /// <summary>
        /// 最大化图标：方框
        /// </summary>
        public static GraphicsPath CreateMaximizeFlagPath(Rectangle rect)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(GetFlagRect(rect));
            return path;
        }

        /// <summary>
        /// 还原图标：两个重叠的方框
        /// </summary>
        public static GraphicsPath CreateRestoreFlagPath(Rectangle rect)
        {
            Rectangle r = GetFlagRect(rect);
            // The offset between the two boxes is a quarter of the glyph, at least 2. For an
            // 8-pixel glyph d = 2, so the front box is 6x6 and starts 2 pixels down.
            int d = Math.Max(r.Width / 4, 2);
            Rectangle front = new Rectangle(r.X, r.Y + d, r.Width - d, r.Height - d);
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(front);
            path.StartFigure();
            // Only the visible part of the back box is drawn. The line runs up from the front
            // box's top, across the top, down the right side to d above the bottom, then left to
            // the front box's right edge. The back box therefore sits d right and d up from the
            // front one.
            path.AddLines(new[] { new Point(r.X + d, front.Top), new Point(r.X + d, r.Y), new Point(r.Right, r.Y), new Point(r.Right, front.Bottom - d), new Point(front.Right, front.Bottom - d) });
            return path;
        }

        /// <summary>
        /// 最小化图标：横线
        /// </summary>
        public static GraphicsPath CreateMinimizeFlagPath(Rectangle rect)
        {
            Rectangle r = GetFlagRect(rect);
            GraphicsPath path = new GraphicsPath();
            // Rectangle.Bottom is one past the last row, so Bottom - 1 keeps the bar inside the
            // glyph square.
            path.AddLine(r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
            return path;
        }

        /// <summary>
        /// 锁定图标：锁身和锁环（锁定、解锁共用）
        /// </summary>
        public static GraphicsPath CreateLockWidnowFlagPath(Rectangle rect)
        {
            Rectangle r = GetFlagRect(rect);
            // The lower half is the lock body. The shackle is the top half of an ellipse that
            // fills the upper half and spans the middle half of the width, so its ends sit midway
            // down the upper half.
            int half = r.Height / 2;
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(new Rectangle(r.X, r.Y + half, r.Width, r.Height - half));
            path.StartFigure();
            path.AddArc(new Rectangle(r.X + r.Width / 4, r.Y, r.Width / 2, half), 180, 180);
            return path;
        }

        /// <summary>
        /// 圆角矩形，style指定哪些角为圆角；correction为true时宽高各减1，供画笔描边使用
        /// </summary>
        public static GraphicsPath CreateRoundedRect(Rectangle rect, int radius, RoundStyle style, bool correction)
        {
            // Shrinking by one keeps a 1-pixel pen stroke along Right and Bottom inside the
            // original rectangle, not one pixel past it.
            if (correction)
            {
                rect.Width--;
                rect.Height--;
            }
            GraphicsPath path = new GraphicsPath();
            // The arc diameter is twice the radius, capped by the shorter side so opposite arcs
            // never overlap. Radius 10 on a 30x15 rectangle gives d = 15. A zero radius or an
            // empty rectangle falls back to a plain rectangle.
            int d = Math.Min(radius * 2, Math.Min(rect.Width, rect.Height));
            if (style == RoundStyle.None || d <= 0)
            {
                path.AddRectangle(rect);
                return path;
            }
            // A corner is rounded when the style is All or names a side that touches it. A style
            // that matches none of these conditions rounds no corner.
            bool tl = style == RoundStyle.All || style == RoundStyle.Top || style == RoundStyle.Left;
            bool tr = style == RoundStyle.All || style == RoundStyle.Top || style == RoundStyle.Right;
            bool br = style == RoundStyle.All || style == RoundStyle.Bottom || style == RoundStyle.Right;
            bool bl = style == RoundStyle.All || style == RoundStyle.Bottom || style == RoundStyle.Left;
            // Corners are added clockwise from top-left with start angles 180, 270, 0 and 90.
            // GraphicsPath joins each arc or point to the next with a straight edge, so the result
            // is one outline.
            AddCorner(path, tl, new Rectangle(rect.X, rect.Y, d, d), 180, new Point(rect.X, rect.Y));
            AddCorner(path, tr, new Rectangle(rect.Right - d, rect.Y, d, d), 270, new Point(rect.Right, rect.Y));
            AddCorner(path, br, new Rectangle(rect.Right - d, rect.Bottom - d, d, d), 0, new Point(rect.Right, rect.Bottom));
            AddCorner(path, bl, new Rectangle(rect.X, rect.Bottom - d, d, d), 90, new Point(rect.X, rect.Bottom));
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// A square corner is a zero-length line at the corner point. It gives the path a vertex
        /// there, so the two neighbouring edges meet at a right angle.
        /// </summary>
        private static void AddCorner(GraphicsPath path, bool round, Rectangle arc, float startAngle, Point corner)
        {
            if (round)
                path.AddArc(arc, startAngle, 90);
            else
                path.AddLine(corner, corner);
        }

        /// <summary>
        /// 将source按布局绘制到已确定大小的target中
        /// </summary>
        public static void CreateLayoutImage(Bitmap source, Bitmap target, ImageLayout layout)
        {
            // The source is laid out over the whole of target, whose size stays as it is, and the
            // Graphics is released straight away.
            using (Graphics g = Graphics.FromImage(target))
                DrawLayoutImage(g, new Rectangle(Point.Empty, target.Size), source, layout);
        }

        /// <summary>
        /// 将图片按布局(None/Tile/Center/Stretch/Zoom)绘制到矩形中
        /// </summary>
        public static void DrawLayoutImage(Graphics g, Rectangle rect, Image image, ImageLayout layout)
        {
            if (image == null || rect.Width <= 0 || rect.Height <= 0) return;
            // Intersecting the clip with rect keeps Tile, Center and None from painting outside
            // rect. The saved clip is assigned back at the end.
            Region clip = g.Clip;
            g.SetClip(rect, CombineMode.Intersect);
            switch (layout)
            {
                case ImageLayout.Tile:
                    using (TextureBrush brush = new TextureBrush(image, WrapMode.Tile))
                    {
                        // Translating the brush puts the first tile at rect's top-left instead of
                        // at the Graphics origin.
                        brush.TranslateTransform(rect.X, rect.Y);
                        g.FillRectangle(brush, rect);
                    }
                    break;
                case ImageLayout.Center:
                    // An image larger than rect gets a negative offset, and the clip crops it
                    // equally on both sides.
                    g.DrawImage(image, rect.X + (rect.Width - image.Width) / 2, rect.Y + (rect.Height - image.Height) / 2, image.Width, image.Height);
                    break;
                case ImageLayout.Stretch:
                    g.DrawImage(image, rect);
                    break;
                case ImageLayout.Zoom:
                    // The smaller scale keeps the aspect ratio. A 200x100 image in a 100x100 rect
                    // gets scale 0.5 and is drawn 100x50 at vertical offset 25.
                    float scale = Math.Min((float)rect.Width / image.Width, (float)rect.Height / image.Height);
                    int w = (int)(image.Width * scale), h = (int)(image.Height * scale);
                    g.DrawImage(image, rect.X + (rect.Width - w) / 2, rect.Y + (rect.Height - h) / 2, w, h);
                    break;
                default:
                    // None, and any layout not handled above, draws the image at its natural size
                    // from the top-left, cropped by the clip.
                    g.DrawImage(image, rect.X, rect.Y, image.Width, image.Height);
                    break;
            }
            g.Clip = clip;
        }
    }
}
