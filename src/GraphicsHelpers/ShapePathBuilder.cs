/*
 * Builds a closed trapezoid path: the top edge is inset by radius at each end, and the bottom edge
 * spans the rectangle's full width.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GraphicsHelpers
{
    static class ShapePathBuilder
    {
        public static GraphicsPath CreateTrapezoidPath(Rectangle rect, int radius)
        {
            GraphicsPath gp = new GraphicsPath();

            Point p11 = new Point(rect.X + radius, rect.Y);
            Point p12 = new Point(rect.Right - radius, rect.Y);
            Point p21 = new Point(rect.Right, rect.Bottom);
            Point p22 = new Point(rect.X, rect.Bottom);

            gp.AddLine(p11, p12);
            // GraphicsPath joins p12 to p21, forming the right slant.
            gp.AddLine(p21, p22);

            gp.CloseFigure();

            return gp;
        }
    }
}
