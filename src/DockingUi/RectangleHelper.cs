using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DockingUi
{
    /// <summary>
    /// 从右到左布局的坐标变换和标签外框
    /// </summary>
    internal static class RectangleHelper
    {
        /// <summary>
        /// 控件为从右到左布局时，在其客户区内水平翻转
        /// </summary>
        public static Rectangle RtlTransform(Control control, Rectangle rect)
        {
            if (control.RightToLeft != RightToLeft.Yes)
                return rect;
            return new Rectangle(control.ClientRectangle.Right - rect.Right, rect.Y, rect.Width, rect.Height);
        }

        public static Point RtlTransform(Control control, Point point)
        {
            if (control.RightToLeft != RightToLeft.Yes)
                return point;
            return new Point(control.ClientRectangle.Right - point.X, point.Y);
        }

        /// <summary>
        /// 工具窗格标签外框：左、下、右三边，上边与窗格相连；closed为true时闭合上边
        /// </summary>
        public static void AddTabOutline(GraphicsPath path, Rectangle rect, bool closed)
        {
            path.Reset();
            path.AddLine(rect.Left, rect.Top, rect.Left, rect.Bottom);
            path.AddLine(rect.Left, rect.Bottom, rect.Right, rect.Bottom);
            path.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Top);
            if (closed)
                path.CloseFigure();
        }
    }

    /// <summary>
    /// 标签外框共用的绘图路径
    /// </summary>
    internal static class PathFactory
    {
        private static GraphicsPath sharedPath;

        /// <summary>
        /// 每次返回同一路径，使用前由调用者重置
        /// </summary>
        public static GraphicsPath GetSharedPath()
        {
            if (sharedPath == null)
                sharedPath = new GraphicsPath();
            return sharedPath;
        }
    }
}
