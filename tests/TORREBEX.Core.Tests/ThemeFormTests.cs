/*
 * Tests the themed form's caption boxes, hit testing and theme painting by sending mouse events,
 * hit tests and paints straight to a small subclass that exposes the protected handlers. Every
 * form is built by NewForm, which forces its window handle to exist, and each test runs on the UI
 * thread through UiThread.Run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORREBEX.Core.ThemeForm.Forms;
using TORREBEX.Core.ThemeForm.Theme;
using Xunit;

namespace TORREBEX.Core.Tests
{
    public class ThemeFormTests
    {
        /// <summary>
        /// 以鼠标事件单击主题窗体上的点
        /// </summary>
        class ClickableForm : ThemeFormBase
        {
            /// <summary>
            /// Moves to the middle of the box, then presses and releases the left button there, so
            /// the form reacts to the box under the pointer as it would to a real click.
            /// </summary>
            public void ClickAt(Rectangle box)
            {
                Point p = new Point(box.X + box.Width / 2, box.Y + box.Height / 2);
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }

            public int HitAt(Point p)
            {
                // Returns the form's own hit-test code for a client point.
                return HitTest(p);
            }

            public Bitmap Render()
            {
                // Paints the whole client area into a new bitmap that the caller must dispose.
                Bitmap bmp = new Bitmap(ClientSize.Width, ClientSize.Height);
                using (Graphics g = Graphics.FromImage(bmp))
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                return bmp;
            }
        }

        private static ClickableForm NewForm(ThemeBase theme = null)
        {
            // LockWindowBox adds the lock box to the caption next to the usual control boxes.
            var form = new ClickableForm { Size = new Size(400, 300), LockWindowBox = true, Text = "title" };
            if (theme != null) form.XTheme = theme;
            // Reading Handle creates the window, so later changes to WindowState and clicks act on
            // a real window.
            IntPtr handle = form.Handle;
            return form;
        }

        [Fact]
        public void ControlBoxes_EachClickDoesItsJob()
        {
            UiThread.Run(() =>
            {
                var form = NewForm();
                bool closing = false;
                form.FormClosing += (s, e) => closing = true;

                form.ClickAt(form.GetMinBoxBounds());
                Assert.Equal(FormWindowState.Minimized, form.WindowState);
                // Restores the normal state before trying the maximize box.
                form.WindowState = FormWindowState.Normal;

                // 最大化后同一位置是还原按钮：隐藏的最大化按钮不再响应
                form.ClickAt(form.GetMaxBoxBounds());
                Assert.Equal(FormWindowState.Maximized, form.WindowState);
                // A second click at the same bounds hits the restore box and brings the form back
                // to normal.
                form.ClickAt(form.GetMaxBoxBounds());
                Assert.Equal(FormWindowState.Normal, form.WindowState);

                form.ClickAt(form.GetCloseBoxBounds());
                Assert.True(closing);
                // The close box raises FormClosing and then disposes the form.
                Assert.True(form.IsDisposed);
            });
        }

        [Fact]
        public void LockBox_OneClickTogglesOnce()
        {
            UiThread.Run(() =>
            {
                var form = NewForm();

                form.ClickAt(form.GetLockBoxBounds());
                // Each click flips LockFloatWindowPlugin exactly once, so two clicks return it to
                // false.
                Assert.True(form.LockFloatWindowPlugin);
                form.ClickAt(form.GetLockBoxBounds());
                Assert.False(form.LockFloatWindowPlugin);
                form.Dispose();
            });
        }

        [Fact]
        public void ThemeBoxSizes_PlaceTheBoxes()
        {
            UiThread.Run(() =>
            {
                var form = NewForm(new ThemeVS2013());
                int width = form.ClientSize.Width;

                // 关闭25x25，最小化/最大化34x27，间距6，偏移(4,4)
                Assert.Equal(new Rectangle(width - 4 - 25, 4, 25, 25), form.GetCloseBoxBounds());
                Assert.Equal(new Rectangle(width - 29 - 6 - 34, 4, 34, 27), form.GetMaxBoxBounds());
                Assert.Equal(new Rectangle(width - 69 - 6 - 34, 4, 34, 27), form.GetMinBoxBounds());
                Assert.Equal(new Rectangle(width - 109 - 6 - 34, 4, 34, 27), form.GetLockBoxBounds());

                form.MinimizeBox = false;
                // Once MinimizeBox is off, a click where the minimize box would be leaves the
                // window state unchanged.
                form.ClickAt(new Rectangle(width - 69 - 6 - 34, 4, 34, 27));
                Assert.Equal(FormWindowState.Normal, form.WindowState);
                form.Dispose();
            });
        }

        [Fact]
        public void ChangingTheme_RepaintsCaptionAndBorder()
        {
            UiThread.Run(() =>
            {
                var form = NewForm();
                using (Bitmap before = form.Render())
                    Assert.Equal(new ThemeBase().CaptionGradientTopColor.ToArgb(), before.GetPixel(200, 16).ToArgb());

                form.XTheme = new ThemeNew();
                using (Bitmap after = form.Render())
                {
                    // After the theme changes, the next paint uses the new theme's caption and
                    // border colors, without any other step.
                    Assert.Equal(Color.LightSlateGray.ToArgb(), after.GetPixel(200, 18).ToArgb());
                    Assert.Equal(new ThemeNew().BorderColor.ToArgb(), after.GetPixel(0, 150).ToArgb());
                }
                form.Dispose();
            });
        }

        [Fact]
        public void HitTest_CaptionMovesBordersResizeBoxesClick()
        {
            UiThread.Run(() =>
            {
                var form = NewForm();

                // The codes follow Win32 hit testing: the caption gives 2, the client area 1, the
                // left border 10 and the bottom-right corner 17.
                Assert.Equal(2, form.HitAt(new Point(100, 16)));
                Assert.Equal(1, form.HitAt(new Point(100, 100)));
                Assert.Equal(10, form.HitAt(new Point(2, 100)));
                Assert.Equal(17, form.HitAt(new Point(form.ClientSize.Width - 2, form.ClientSize.Height - 2)));
                Rectangle close = form.GetCloseBoxBounds();
                // The close box reports client, so clicks on it reach the form's own mouse
                // handlers instead of the system caption.
                Assert.Equal(1, form.HitAt(new Point(close.X + 5, close.Y + 5)));
                form.Dispose();
            });
        }
    }
}
