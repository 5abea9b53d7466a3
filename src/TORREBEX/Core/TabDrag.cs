using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace TORREBEX.Core
{
    /// <summary>
    /// 拖动标签：显示放下后的位置；放在另一窗格的标签栏或中部成为其标签，
    /// 放在窗格的边上分割该窗格，放在面板外弹出为浮动窗口
    /// </summary>
    internal class TabDrag
    {
        private readonly DockPaneStripBase strip;
        private readonly IDockContent content;
        private readonly Point start;
        private Form outline;
        private bool dragging;
        private Point current;

        public TabDrag(DockPaneStripBase strip, IDockContent content, Point start)
        {
            this.strip = strip;
            this.content = content;
            this.start = start;
        }

        /// <summary>
        /// 移动：超过拖动距离后显示放下的位置
        /// </summary>
        public void Move(Point point)
        {
            if (!dragging)
            {
                Size size = SystemInformation.DragSize;
                if (System.Math.Abs(point.X - start.X) <= size.Width && System.Math.Abs(point.Y - start.Y) <= size.Height)
                    return;
                // 锁定的浮动窗口中的内容不能拖走
                FloatWindow window = content.DockHandler.Pane.FloatWindow;
                if (window != null && window.LockFloatWindowPlugin)
                    return;
                dragging = true;
            }
            current = strip.PointToScreen(point);
            ShowOutline(GetOutline(current));
        }

        /// <summary>
        /// 松开：移到最后移动到的位置（外框窗口在鼠标下面，松开的坐标不一定相对于标签栏）
        /// </summary>
        public void Drop()
        {
            HideOutline();
            if (!dragging)
                return;
            Point screen = current;
            DockPane pane;
            DockAlignment alignment = Target(screen, out pane);
            DockContentHandler handler = content.DockHandler;
            if (pane == null)
            {
                handler.IsFloat = true;
                if (handler.Pane.FloatWindow != null)
                    handler.Pane.FloatWindow.Location = screen;
            }
            else if (alignment == DockAlignment.None)
            {
                if (pane != handler.Pane)
                    handler.Show(pane, null);
            }
            else
                handler.DockTo(pane, alignment, 0.5);
        }

        /// <summary>
        /// 放下的位置：面板外为浮动（pane为null）；窗格标签栏或中部为加入该窗格（None）；
        /// 窗格四边各四分之一为分割该窗格的那一侧
        /// </summary>
        private DockAlignment Target(Point screen, out DockPane pane)
        {
            PluginPanel panel = strip.DockPane.DockPanel;
            pane = panel.Panes.FirstOrDefault(p => p.Visible && p.RectangleToScreen(p.ClientRectangle).Contains(screen));
            if (pane == null)
            {
                if (panel.RectangleToScreen(panel.ClientRectangle).Contains(screen))
                    pane = strip.DockPane;
                return DockAlignment.None;
            }
            DockPaneStripBase target = pane.TabStripControl();
            if (target.Visible && target.RectangleToScreen(target.ClientRectangle).Contains(screen))
                return DockAlignment.None;
            Rectangle rect = pane.RectangleToScreen(pane.ClientRectangle);
            double x = (screen.X - rect.X) / (double)rect.Width, y = (screen.Y - rect.Y) / (double)rect.Height;
            if (x < 0.25) return DockAlignment.Left;
            if (x > 0.75) return DockAlignment.Right;
            if (y < 0.25) return DockAlignment.Top;
            if (y > 0.75) return DockAlignment.Bottom;
            return DockAlignment.None;
        }

        /// <summary>
        /// 放下位置的外框（屏幕坐标）：加入窗格时为该窗格标签栏给出的标签和窗格外框
        /// </summary>
        private GraphicsPath GetOutline(Point screen)
        {
            DockPane pane;
            DockAlignment alignment = Target(screen, out pane);
            GraphicsPath path = new GraphicsPath();
            if (pane == null)
            {
                path.AddRectangle(new Rectangle(screen, content.DockHandler.Form.Size));
                return path;
            }
            if (alignment == DockAlignment.None)
            {
                DockPaneStripBase target = pane.TabStripControl();
                if (target.GetTabs().Count > 0)
                    return target.GetOutline(System.Math.Max(0, target.GetTabs().IndexOfContent(pane.ActiveContent)));
                path.AddRectangle(pane.RectangleToScreen(pane.ClientRectangle));
                return path;
            }
            Rectangle rect = pane.RectangleToScreen(pane.ClientRectangle);
            switch (alignment)
            {
                case DockAlignment.Left: rect.Width /= 2; break;
                case DockAlignment.Right: rect.X += rect.Width / 2; rect.Width /= 2; break;
                case DockAlignment.Top: rect.Height /= 2; break;
                default: rect.Y += rect.Height / 2; rect.Height /= 2; break;
            }
            path.AddRectangle(rect);
            return path;
        }

        private void ShowOutline(GraphicsPath path)
        {
            Rectangle bounds = Rectangle.Round(path.GetBounds());
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            if (outline == null)
            {
                outline = new Form
                {
                    FormBorderStyle = FormBorderStyle.None,
                    ShowInTaskbar = false,
                    StartPosition = FormStartPosition.Manual,
                    BackColor = SystemColors.Highlight,
                    Opacity = 0.5,
                    TopMost = true
                };
            }
            using (Matrix matrix = new Matrix())
            {
                matrix.Translate(-bounds.X, -bounds.Y);
                path.Transform(matrix);
            }
            outline.Bounds = bounds;
            outline.Region = new Region(path);
            if (!outline.Visible)
                outline.Show();
        }

        private void HideOutline()
        {
            if (outline != null)
                outline.Dispose();
            outline = null;
        }
    }
}
